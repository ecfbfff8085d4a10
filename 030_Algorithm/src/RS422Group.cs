/*
 * Keeps one RS422 algorithm per channel in the inherited m_Algorithms list and routes work to it.
 * Each algorithm is created with the group's channel-group ID, machine IP and association flag,
 * then initialised and added to the list. Incoming byte blocks are matched to an algorithm by
 * channel ID, which then picks or saves them. CalProcessData and FireAllAlgDataChangeEvent walk
 * the same list to compute results and then notify listeners. GetOneSecondNeedSaveBytes adds up an
 * estimate of the bytes stored per second.
 */
using System.Windows.Forms;


namespace Algorithm
{
    public class RS422Group : HardWareGroup
    {
        public RS422Group()
        {
            m_GroupType = (int)DataConvert.DHAlgorithmType.RS422;
        }

        /// <summary>
        /// Only TimeDefine.RS422_ALGORITHM produces an algorithm, which is created on machine 0 and
        /// channel 0; any other type returns null.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm Alg = null;
            switch (t)
            {
                case TimeDefine.RS422_ALGORITHM:
                    Alg = CreateRS422Algorithm(0, 0);
                    break;
            }
            return Alg;
        }

        //删除RS422Algorithm算法
        public void DelRS422Algorithm(int nChannelID)
        {
            // Nothing happens when no algorithm has this channel ID.
            RS422Algorithm algo = FindRS422Algo(nChannelID);
            if (algo != null)
            {
                DeleteAlgorithm(algo);
            }
        }

        //创建RS422Algorithm算法
        public RS422Algorithm CreateRS422Algorithm(int nMachineID, int nChannelID)
        {
            RS422Algorithm pRS422Algorithm = new RS422Algorithm();
            // The identity is set before InitialAlgorithm and AddAlgorithm, so the algorithm is
            // already stamped with its channel when it enters the list that FindRS422Algo
            // searches.
            pRS422Algorithm.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);
            InitialAlgorithm(pRS422Algorithm);
            AddAlgorithm(pRS422Algorithm);
            return pRS422Algorithm;
        }


        //查找RS422Algorithm算法
        public RS422Algorithm FindRS422Algo(int nChannelID)
        {
            // The foreach casts each element to RS422Algorithm, so the list must hold only that
            // type. The first algorithm with a matching channel ID wins, which hides any later
            // duplicate.
            foreach (RS422Algorithm algColor in m_Algorithms)
            {
                RS422Algorithm pAlgorithm = algColor;
                if (pAlgorithm != null && pAlgorithm.GetChannelID() == nChannelID)
                {
                    return pAlgorithm;
                }
            }
            return null;
        }




        public bool PickRS422Data(int nChannelID, int nBlockIndex, long datapos, int nPerChnCount, byte[] data, int nBytesCount)
        {
            RS422Algorithm pRS422Algorithm = FindRS422Algo(nChannelID);
            // False means only that no algorithm owns the channel. Once one is found the result is
            // true, whatever Pick422Data does.
            if (pRS422Algorithm == null)
            {
                return false;
            }
            pRS422Algorithm.Pick422Data(nBlockIndex, datapos, nPerChnCount, data, nBytesCount);
            return true;
        }


        /// <summary>   
        ///   RS422 Algorithm 保存数据                                       
        /// </summary>   
        public bool SaveRS422Data(int nChannelID, int nBlockIndex, long datapos, int nPerChnCount, byte[] data, int nBytesCount)
        {
            RS422Algorithm pRS422Algorithm = FindRS422Algo(nChannelID);
            if (pRS422Algorithm == null)
            {
                return false;
            }
            // Unlike PickRS422Data, this passes on the algorithm's own save result.
            return pRS422Algorithm.Save422Data(nBlockIndex, datapos, nPerChnCount, data, nBytesCount);
        }


        /// <summary>   
        ///   RS422 Algorithm 计算并保存                                       
        /// </summary>   
        public override void CalProcessData()
        {
            foreach (RS422Algorithm algColor in m_Algorithms)
            {
                RS422Algorithm pAlgorithm = algColor;
                if (pAlgorithm != null)
                {
                    pAlgorithm.Cal422Data();
                }
            }
        }

        /// <summary>
        /// Meant to follow CalProcessData, so listeners see freshly computed values.
        /// </summary>
        public override void FireAllAlgDataChangeEvent()
        {
            foreach (RS422Algorithm algColor in m_Algorithms)
            {
                RS422Algorithm pAlgorithm = algColor;
                if (pAlgorithm != null)
                {
                    pAlgorithm.FireAllDataChangeEvent();
                }
            }
        }

        public override long GetOneSecondNeedSaveBytes()
        {
            long nInstantSaveBytes = 0;
            foreach (RS422Algorithm algColor in m_Algorithms)
            {
                RS422Algorithm pAlgorithm = algColor;
                if (pAlgorithm != null)
                {
                    float fSampleFreq = pAlgorithm.GetSampleFreq();
                    // The rate is capped at 100 per second for the estimate. For example,
                    // SplitCount 8 at 1000 Hz counts as 8*4*100 = 3200 bytes, and at 50 Hz as
                    // 8*4*50 = 1600 bytes.
                    if (fSampleFreq > 100)
                    {
                        fSampleFreq = 100;
                    }
                    // Each algorithm's share is truncated to int before it is added to the long
                    // total.
                    nInstantSaveBytes += (int)(pAlgorithm.SplitCount * 4 * fSampleFreq);   //计算该组通道每秒钟最大数据存储量 
                }
            }
            return nInstantSaveBytes;
        }
    }
}
