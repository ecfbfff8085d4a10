/*
 * Hardware group of type 7 that creates and owns video algorithms, one per machine and channel.
 * New algorithms get the group's channel group ID, machine IP and association flag, then the
 * shared group parameters, before being registered with the group. Incoming video data is routed
 * by channel ID to the first video algorithm that has a destination signal on that channel.
 */
namespace Algorithm
{
    public class VideoGroup:HardWareGroup
    {
        public VideoGroup()
        {
            m_GroupType = 7;
        }

        /// <summary>
        /// Only type 10 produces an algorithm (machine 0, channel 0); any other value returns null.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm alg = null;
            switch (t)
            {
                case 10:
                    alg  = CreateVideoAlgorithm(0, 0);
                    break;
                default:
                    break;
            }
            return alg;
        }

          /// <summary>
        /// 增加一路新的视频算法处理过程
        /// </summary>
        /// <returns></returns>
        public VideoAlgorithm CreateVideoAlgorithm(int nMachineID, int nChannelID)
        {
            VideoAlgorithm alg = new VideoAlgorithm();
            alg.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);
            //将所有通道共有的相关参数做为算法参数，
            InitialAlgorithm(alg);
            // Registered only after initialisation, so the group never holds a half-configured
            // algorithm.
            AddAlgorithm(alg);
            return alg;
        }
        /// <summary>
        /// 保存相应通道的视频数据
        /// </summary>
        public void SaveVideoData(int nChannelID, int nFileIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            // Data for a channel with no matching algorithm is dropped without error.
            VideoAlgorithm alg = FindVideoAlgorithm(nChannelID);
            if (null == alg)
            {
                return;
            }
            alg.SaveVideoData(nFileIndex, nDataPos, buffer, nBytesCount);
        }
        public VideoAlgorithm FindVideoAlgorithm(int nChannelID)
        {
            foreach (DHAlgorithm  alg in m_Algorithms)
            {
                VideoAlgorithm video = alg as VideoAlgorithm;
                if (null == video)
                {
                    continue;
                }
                 // Matches on the signal's machine channel ID; the first video algorithm with any
                 // such signal wins.
                 var matched = alg.DesSignals.Find(delegate(Signal signal) { return signal.GetMacChnID() == nChannelID; });
                 if (null != matched)
                 {
                     return video;
                 }
            }
            return null;
        }
    }
}
