/*
 * Represents a pulse-type signal that reuses the transfer-function header and attribute types. The
 * constructor sets the pulse type on both header and attributes and flags the signal for data
 * storage. Reads go to the base class for real-time signals and otherwise to the data operator,
 * with x values in seconds derived from the sample frequency. The block buffer size comes from the
 * "FRFBufferCount" setting with a floor of 2.
 */
namespace ZalneBex
{
    using Algorithm;

    public class PulseSignal : Signal
    {
        public PulseSignal()
        {
            m_Header = new TransferHeader();
            m_SignalAttri = new TransferAttri();
            m_DataBuffer = new DataBuffer(1);
            m_Header.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_PULSE;
            // Keeps the attribute's signal type equal to the header's.
            m_SignalAttri.m_SignalType = m_Header.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        /// <summary>
        /// 返回传递函数属性
        /// </summary>
        public TransferAttri GetTransferAttri()
        {
            // The cast relies on the constructor having created a TransferAttri; the header
            // accessor below relies on it likewise.
            return (TransferAttri)m_SignalAttri;
        }

        /// <summary>
        /// 返回传递函数头部
        /// </summary>
        public TransferHeader GetTransferHeader()
        {
            return (TransferHeader)m_Header;
        }

        public override int GetDataIndex()
        {
            TransferAttri transAttri = GetTransferAttri();
            return transAttri.m_nDataIndex;
        }

        public override int GetMaxScreenSize()
        {
            return base.GetMaxScreenSize();
        }

        public override int GetOverlap()
        {
            TransferAttri transAttri = GetTransferAttri();
            // Overlap is reported only for store type 0; every other store type gives 0.
            if (transAttri.m_FRFAlgParam.m_nStoreType == 0) //时间窗
            {
                return transAttri.m_FRFAlgParam.m_FFTAlgParam.m_nOverlap;
            }
            return 0;
        }

        public override string GetXUnit()
        {
            return "s";
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // Real-time signals use the base read path unchanged.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            // nCount becomes the number actually read, and only that many x values are computed.
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            float freq = GetSampleFreq();
            // Sample F maps to (iStart + F) / freq seconds; e.g. iStart 100 and F 0 at 1000 Hz
            // give 0.1 s.
            return AlgoUtil.CalXData(m_SignalAttri, iStart, nCount, ref lstXData, F => (1.0f * (iStart + F)) / freq);
        }

        public override void InitMemoryBufferCount()
        {
            // A missing or unparsable setting leaves nBufferCount at 0; any value below 2 becomes
            // 2, e.g. "1" or "abc" both yield 2.
            string strBufferCount = m_Query.GetDataValue("FRFBufferCount");
            int nBufferCount = 0;
            if (!string.IsNullOrEmpty(strBufferCount))
            {
                int.TryParse(strBufferCount, out nBufferCount);
            }
            if (nBufferCount < 2)
            {
                nBufferCount = 2;
            }
            m_DataBuffer.SetBlockBufferSize(nBufferCount, 0);
        }
    }
}
