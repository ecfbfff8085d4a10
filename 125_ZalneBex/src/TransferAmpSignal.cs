/*
 * Wraps a stored transfer-function amplitude result as a signal, built on transfer attribute and
 * header objects that share one signal type. Offline block reads fetch Y values from the data
 * operator and then compute the matching X values, while real-time reads use the base class. The
 * buffer depth comes from the FRFBufferCount setting.
 */
using Algorithm;

namespace ZalneBex
{
    /// <summary>
    /// 传递函数的幅值
    /// </summary>
    public class TransferAmpSignal : Signal
    {
        /// <summary>
        /// 传递函数信号类
        /// </summary>
        public TransferAmpSignal()
        {
            // The header's type is set first and copied into the attributes, keeping both in
            // agreement. The getters' as-casts rely on these objects being transfer types.
            m_Header = new TransferHeader();
            m_SignalAttri = new TransferAttri();
            m_Header.m_SignalType = 62;
            m_SignalAttri.m_SignalType = m_Header.m_SignalType;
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
        /// 获取传递函数的文件头信息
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
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
        }

        public override int GetOverlap()
        {
            TransferAttri tAttri = GetTransferAttri();
            // Overlap applies only when the store type is 0; every other store type reports 0
            // overlap.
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

            // The returned count replaces nCount, so X values are computed only for the points
            // actually read.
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

            // A missing, blank or non-numeric setting gives 0, which, like 1, is raised to the
            // minimum of 2.
            if (nSize < 2)
                nSize = 2;

            m_DataBuffer.SetBlockBufferSize(nSize, 0);
        }


    }
}
