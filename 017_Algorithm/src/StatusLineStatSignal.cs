/*
 * Describes a stored spectrum-curve signal with x values in Hz. The constructor fixes its
 * attribute and header types and its signal type. Block reads go to the data operator, with x
 * values computed afterwards, unless the signal is real-time, in which case the base class handles
 * them.
 */
namespace Algorithm
{
    internal class StatusLineStatSignal : Signal
    {
        public StatusLineStatSignal()
        {
            m_SignalAttri = new StatusLineAttri();
            m_Header = new StatusLineHeader();
            m_SignalAttri.m_IsStoreData = true;
            m_SignalAttri.m_SignalType = EM_SIGNALTYPE.ST_CURVE_SPECTRUM;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
        }

        /// <summary>
        /// The block size divided by 2.56 is truncated to an int and then one is added, so a block
        /// of 1024 gives 400 + 1 = 401.
        /// </summary>
        public override int GetMaxScreenSize()
        {
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
        }

        public StatusLineAttri GetStatusLineStatAttri()
        {
            return (StatusLineAttri)m_SignalAttri;
        }

        public StatusLineHeader StatusLineStatHeader()
        {
            return (StatusLineHeader)m_Header;
        }

        public override string GetXUnit()
        {
            return "Hz";
        }

        /// <summary>
        /// Non-real-time reads fill lstXData only for the count the data operator actually
        /// returned; real-time reads pass both arrays to the base class untouched.
        /// </summary>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (!m_SignalAttri.m_IsRealTime)
                nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            else
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);

            CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }


        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            return ZalneBex.AlgoUtil.CalXData(m_SignalAttri, iStart, nCount, ref lstXData, null);
        }
    }
}
