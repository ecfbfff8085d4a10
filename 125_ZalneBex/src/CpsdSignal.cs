/*
 * Models a signal of type SIGNAL_TYPE_CPSD as an Algorithm.Signal whose header and attributes are
 * transfer types, which lets the accessors cast them back. The constructor fixes the signal type,
 * marks the signal as stored and not inside, and builds a DataBuffer with 1. InitMemoryBufferCount
 * later resizes it to at least 2. Reads go through the base class for real-time signals. Otherwise
 * they go through the data operator, with X values computed by AlgoUtil from the attributes.
 */
namespace ZalneBex
{
    public class CpsdSignal : Algorithm.Signal
    {
        public CpsdSignal()
        {
            // The transfer types must be set here because GetTransferAttri and GetTransferHeader
            // cast to them; storing any other type would make those casts throw.
            m_Header = new Algorithm.TransferHeader();
            m_SignalAttri = new Algorithm.TransferAttri();
            m_Header.m_SignalType = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_CPSD;
            m_SignalAttri.m_SignalType = m_Header.m_SignalType;
            m_DataBuffer = new Algorithm.DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }
        public Algorithm.TransferAttri GetTransferAttri()
        {
            return (Algorithm.TransferAttri)m_SignalAttri;
        }
        
        public Algorithm.TransferHeader GetTransferHeader()
        {
            return (Algorithm.TransferHeader)m_Header;
        }
        public override int GetDataIndex()
        {
            return GetTransferAttri().m_nDataIndex;
        }
        public override int GetMaxScreenSize()
        {
            // Converts the analysis block size to a line count with float division, truncation and
            // one extra point, e.g. 1024 / 2.56 = 400, giving 401.
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
        }
        public override int GetOverlap()
        {
            var attri = GetTransferAttri();

            // Only store type 0 reports the FFT overlap; every other store type reports 0.
            if (attri.m_FRFAlgParam.m_nStoreType == 0)
            {
                return attri.m_FRFAlgParam.m_FFTAlgParam.m_nOverlap;
            }
            else
            {
                return 0;
            }
        }
        public override void InitMemoryBufferCount()
        {
            string strMemoryBufferCount = m_Query.GetDataValue("FRFBufferCount");
            int nCount = 0;

            if (!string.IsNullOrEmpty(strMemoryBufferCount))
            {
                int.TryParse(strMemoryBufferCount, out nCount);
            }

            // A missing, empty or unparsable value leaves nCount at 0, so it becomes 2, as does a
            // configured 1; 5 stays 5.
            if (nCount < 2)
            {
                nCount = 2;
            }
            m_DataBuffer.SetBlockBufferSize(nCount);
        }
        public override string GetXUnit()
        {
            return "Hz";
        }
        /// <summary>
        /// 读取指定位置的数据
        /// </summary>
        /// <param name="nBlockIndex">块的索引</param>
        /// <param name="iStart">开始点</param>
        /// <param name="nCount">需要读取的数据个数</param>
        /// <param name="lstYData">缓存的数据列表</param>
        /// <param name="lstXData">缓存的X轴数据列表</param>
        /// <returns></returns>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {            
            // Real-time signals skip the block-cache read and use the base implementation
            // unchanged.
            if (m_SignalAttri.m_IsRealTime)
            {//现场记录
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            //计算点会改变nCount，故从文件操作类中得到实际count再计算X轴数据。
            //若为正在分析则按基本块缓存数据读取
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 2);
            // X values are computed from the returned count, not the requested one, so both arrays
            // cover the same points.
            CalXData(iStart, nCount, ref lstXData);//取出后计算X轴的取值
            return nCount;
        }
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            return AlgoUtil.CalXData(m_SignalAttri, iStart, nCount, ref lstXData);
        }
    }
}
