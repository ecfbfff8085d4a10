/*
 * Two Signal subclasses for SRS and NSR results that differ only in the signal type they record.
 * Both store an SRSAttri and an SRSHeader, and the header's type is copied from the attributes.
 * When a block is read, a real-time signal uses the base Signal reading. Otherwise Y values come
 * from m_DataOperator and X values are rebuilt by CalXData. CalXData passes srsParam's point
 * count, LowBoundary and Octave to SrsDataHelper.GetSrsXData, so the same parameters set both the
 * screen size and the X axis.
 */
using Algorithm.Srs;

namespace Algorithm
{
    public class SRSSignal : Signal
    {
        // the signal type the SRS algorithm supports for this result
        public const int galTypeSRSSignal = SignalType.SRS;
        public SRSSignal()
        {
            m_SignalAttri = new SRSAttri();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_Header = new SRSHeader();
            m_SignalAttri.m_SignalType = SignalType.SRS;
            // The type is copied from the attributes, so this must run after the type is set just
            // above; otherwise the header would keep the attribute's earlier value.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }


        /// <summary>
        /// The cast holds because the constructor stores an SRSAttri; if m_SignalAttri is later
        /// replaced by another type, this throws InvalidCastException.
        /// </summary>
        public SRSAttri GetSrsAttri()
        {
            return (SRSAttri)m_SignalAttri;
        }

        public SRSHeader GetSrsHeader()
        {
            return (SRSHeader)m_Header;
        }

        public override string GetXUnit()
        {
            return "Hz";
        }

        public override int GetMaxScreenSize()
        {
            // Uses the same srsParam.nDataCount that CalXData hands to the helper as the total
            // point count.
            return ((SRSAttri)m_SignalAttri).srsParam.nDataCount;
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (((SRSAttri)m_SignalAttri).m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            // nCount is replaced by the number of points actually read, so X values are built and
            // counted only for those points.
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            SRSParam sp = GetSrsAttri().srsParam;
            float Octave = sp.Octave;
            float LowB = sp.LowBoundary;
            // Octave and LowBoundary are read from srsParam on every call, so a parameter change
            // affects the next block read.
            return SrsDataHelper.GetSrsXData(iStart, nCount, sp.nDataCount, LowB, Octave, ref lstXData);
        }
    }

    /// <summary>
    /// Same setup and reading path as SRSSignal, with NSR as the type; it still stores SRSAttri and
    /// SRSHeader, which GetNsrAttri and GetNsrHeader cast to.
    /// </summary>
    public class NSRSignal : Signal
    {
        // the signal type the SRS algorithm supports for this result
        public const int galTypeNSRSignal = SignalType.NSR;
        public NSRSignal()
        {
            m_SignalAttri = new SRSAttri();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_Header = new SRSHeader();
            m_SignalAttri.m_SignalType = SignalType.NSR;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }

        public SRSAttri GetNsrAttri()
        {
            return (SRSAttri)m_SignalAttri;
        }

        public SRSHeader GetNsrHeader()
        {
            return (SRSHeader)m_Header;
        }

        public override string GetXUnit()
        {
            return "Hz";
        }

        public override int GetMaxScreenSize()
        {
            return ((SRSAttri)m_SignalAttri).srsParam.nDataCount;
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (((SRSAttri)m_SignalAttri).m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            SRSParam sp = GetNsrAttri().srsParam;
            float Octave = sp.Octave;
            float LowB = sp.LowBoundary;
            return SrsDataHelper.GetSrsXData(iStart, nCount, sp.nDataCount, LowB, Octave, ref lstXData);
        }
    }
}
