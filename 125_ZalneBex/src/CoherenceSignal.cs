/*
 * Wraps a stored coherence result as a signal. The constructor installs transfer-style attribute
 * and header objects and tags both with the same signal type, and the other overrides read their
 * settings from those objects. Offline reads pull Y values block by block from the data operator
 * and then fill the matching X values, while real-time reads go to the base class. The buffer
 * depth is set from a configuration value.
 */
using Algorithm;

namespace ZalneBex
{
    /// <summary>
    /// 相干函数
    /// </summary>
    public class CoherenceSignal : Signal
    {
        /// <summary>
        /// 相干函数信号类
        /// </summary>
        public CoherenceSignal()
        {
            // Both objects are created as transfer types so that the as-casts in GetTransferAttri
            // and GetTransferHeader return non-null.
            m_SignalAttri = new TransferAttri();
            m_Header = new TransferHeader();
            m_SignalAttri.m_SignalType = 27;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;//不是中间数据，可以存储数据
            m_SignalAttri.m_IsStoreData = true;
        }

        /// <summary>
        /// 获取传递函数属性
        /// </summary>
        /// <returns></returns>
        public TransferAttri GetTransferAttri()
        {
            return m_SignalAttri as TransferAttri;
        }
        /// <summary>
        /// 获取传递函数头
        /// </summary>
        /// <returns></returns>
        public TransferHeader GetTransferHeader()
        {
            return m_Header as TransferHeader;
        }

        public override int GetDataIndex()
        {
            return GetTransferAttri().m_nDataIndex;
        }

        public override int GetMaxScreenSize()
        {
            // Example: an analysis block size of 1024 gives 1024 / 2.56 = 400, plus 1 = 401.
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
        }

        public override int GetOverlap()
        {
            TransferAttri tAttri = GetTransferAttri();
            if (tAttri.m_FRFAlgParam.m_nStoreType == 0)
                return tAttri.m_FRFAlgParam.m_FFTAlgParam.m_nOverlap;
            else
                return 0;
        }

        public override string GetXUnit()
        {
            return "Hz";
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData,
            ref float[] lstXData)
        {

            //若是在线数据，直接读取
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);

            // nCount is replaced by the count actually read, so CalXData fills X values for
            // exactly that many points.
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1);
            CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }


        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            return AlgoUtil.CalXData(m_SignalAttri, iStart, nCount, ref lstXData);
        }


        /// <summary>
        /// 初始化内存的大小
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            string FFTBufferCount = m_Query.GetDataValue("FRFBufferCount");
            int nSize = 0;
            if (!string.IsNullOrEmpty(FFTBufferCount))
            {
                int.TryParse(FFTBufferCount, out nSize);
            }

            // A missing, empty or unparsable setting leaves nSize at 0, and any value below 2,
            // such as 0 or 1, is raised to 2, while 8 stays 8.
            if (nSize < 2)
                nSize = 2;

            m_DataBuffer.SetBlockBufferSize(nSize, 0);
        }





    }
}
