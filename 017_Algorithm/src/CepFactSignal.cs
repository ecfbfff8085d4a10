/*
 * A stored, non-inside signal of type 22, built from CepAttri and CepHeader and measured in
 * seconds. Block reads defer to the base class in real-time mode; otherwise they read through the
 * data operator.
 */
namespace Algorithm
{
    public class CepFactSignal : Signal
    {
        public CepFactSignal()
        {
            m_SignalAttri = new CepAttri();
			m_SignalAttri.m_SignalType = 22;
            m_Header = new CepHeader();
            // The header type mirrors the attribute type, so both report 22.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsStoreData = true;
            m_SignalAttri.m_IsInside = false;
        }
        public CepAttri GetCepAttri()
        {
            // This cast fails with InvalidCastException if m_SignalAttri no longer holds a
            // CepAttri.
            return (CepAttri)m_SignalAttri;
        }
        public CepHeader GetCepHeader()
        {
            return (CepHeader)m_Header;
        }
        public override string GetXUnit()
        {
            return ("s");
        }
        public override int GetMaxScreenSize()
        {
            int nSize;

            nSize = m_SignalAttri.m_AnalysisBlockSize;

            return nSize;
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData,ref lstXData);
            }
            // nCount becomes the number of points actually read, so CalXData and the return value
            // cover only those points.
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            CalXData(iStart, nCount, ref lstXData);


            return nCount;
        }
    }
}
