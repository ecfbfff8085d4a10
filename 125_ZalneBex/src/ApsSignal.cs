/*
 * Sets up a Signal subclass with transfer header and attributes, signal type 75, a one-block
 * buffer and data storage on, and answers frequency-axis queries in Hz. Real-time block reads go
 * to the base class; other reads come from the data operator, with X values computed by AlgoUtil.
 */
using System;

using Algorithm;

namespace ZalneBex
{
    public class ApsSignal : Signal
    {
        public ApsSignal() : base()
        {
            m_Header = new TransferHeader();
            m_SignalAttri = new TransferAttri();
            m_Header.m_SignalType = 75;
            m_SignalAttri.m_SignalType = m_Header.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public TransferAttri GetTransferAttri()
        {
            return (TransferAttri)m_SignalAttri;
        }

        public TransferHeader GetTransferHeader()
        {
            return (TransferHeader)m_Header;
        }

        public override int GetDataIndex()
        {
            return this.GetTransferAttri().m_nDataIndex;
        }

        public override int GetMaxScreenSize()
        {
            // Block size divided by 2.56, plus one; e.g. a block size of 1024 gives 400 + 1 = 401.
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
        }

        public override int GetOverlap()
        {
            TransferAttri att = this.GetTransferAttri();
            // Only FRF store type 0 reports the FFT overlap; any other store type reports 0.
            return (att.m_FRFAlgParam.m_nStoreType == 0) ? att.m_FRFAlgParam.m_FFTAlgParam.m_nOverlap : 0;
        }

        public override string GetXUnit()
        {
            return "Hz";
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref Single[] lstYData, ref Single[] lstXData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }

            // nCount becomes the count actually read, so X values cover only returned points.
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            CalXData(iStart, nCount, ref lstXData);

            return nCount;
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            return AlgoUtil.CalXData(m_SignalAttri, iStart, nCount, ref lstXData, null);
        }

        public override void InitMemoryBufferCount()
        {
            string strFRFBufferCount = m_Query.GetDataValue("FRFBufferCount");
            int nBufferCount = 0;
            if (!String.IsNullOrEmpty(strFRFBufferCount))
            {
                Int32.TryParse(strFRFBufferCount, out nBufferCount);
            }
            // A missing, empty or unparsable setting leaves 0, and anything below 2 becomes 2.
            if (nBufferCount < 2)
            {
                nBufferCount = 2;
            }
            m_DataBuffer.SetBlockBufferSize(nBufferCount, 0);
        }
    }
}
