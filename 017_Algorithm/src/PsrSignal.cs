/*
 * Represents a signal whose attribute and header objects are SRS types. The constructor marks the
 * signal as stored data and not inside, gives it a new single-slot data buffer, and leaves it
 * without a data operator. Y values come from the data operator when the signal is real-time and
 * from the base class otherwise. X values are never read from storage; they are generated from the
 * SRS parameter block (data count, low boundary, octave).
 */
using System;

namespace Algorithm
{
    public class PSRSignal : Signal
    {
        // the signal type the SRS algorithm supports for this result
        public const int galTypePSRSignal = SignalType.PSR;
        public PSRSignal()
            : base()
        {
            m_SignalAttri = new SRSAttri();
            m_Header = new SRSHeader();
            m_SignalAttri.m_SignalType = 46;
            // The header copies its type from the attributes so both objects agree.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
			m_SignalAttri.m_IsStoreData = true;

            /*如果信号数据缓冲已经存在则删除掉*/
            if (null != m_DataBuffer)
            {
                // Any buffer already present is disposed before the new one is created, so it is
                // not leaked.
                this.m_DataBuffer.Dispose();
                m_DataBuffer = null;
            }

            /*初始化数据缓冲实例*/
            m_DataBuffer = new DataBuffer(1);
			m_SignalAttri.m_IsInside = false;
            this.InitDataOperator();
        }

        // the SRS algorithm hands the signal its store (SetDataOperator) when it opens its files; until then it has none
        private void InitDataOperator()
        {
            m_DataOperator = null;
        }

        public SRSAttri GetPsrAttri()
        {
            return (SRSAttri)m_SignalAttri;
        }

        public SRSHeader GetPsrHeader()
        {
            return (SRSHeader)m_Header;
        }

        public override string GetXUnit()
        {
            return "Hz";
        }

        public override int GetMaxScreenSize()
        {
            // The maximum screen size is the full SRS point count, so the whole spectrum fits on
            // one screen.
            return ((SRSAttri)m_SignalAttri).srsParam.nDataCount;
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // The real-time path uses m_DataOperator, so one must be assigned first. nCount
            // becomes the number of values actually read.
            if (m_SignalAttri.m_IsRealTime)
                nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            else
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            // X values are generated for exactly the count that was read.
            Int64 nXCount = CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }

        public override Int64 CalXData(Int64 iStart, Int64 nCount, ref float[] lstXData)
        {
            SRSParam srsParam = this.GetPsrAttri().srsParam;

            float fOctave = srsParam.Octave;
            float lowBoundary = srsParam.LowBoundary;
            // Each X value is derived from its index within the total nDataCount points, starting
            // at the low boundary and stepping by the octave setting.
            return SrsDataHelper.GetSrsXData(iStart, nCount, srsParam.nDataCount, lowBoundary, fOctave, ref lstXData);
        }
    }
}
