/*
 * Defines a stored, non-inside signal of type 21 whose blocks are read from file through the data
 * operator and paired with computed X values.
 */
using Microsoft.Win32;
using ZalneBex;
using AnalysisInterface;

namespace Algorithm
{
    class Correlation2Signal : Signal
    {
        public Correlation2Signal()
        {
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;

            // The header copies the type from the attributes so both describe the same signal.
            m_SignalAttri.m_SignalType = 21;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            RefreshSignalAttriPara(this);

            m_DataBuffer = new DataBuffer(1);
        }

        // brings the header's sample parameters in line with the attributes just set
        private static void RefreshSignalAttriPara(Signal signal)
        {
            signal.ChangeHeaderAttriSameParam();
        }

        public override int GetMaxScreenSize()
        {
            // Correlating two blocks of N points yields 2N-1 lags, so a block size of 512 allows
            // 1023 points on screen.
            int nMaxScreenSize = m_SignalAttri.m_AnalysisBlockSize * 2 - 1;

            return nMaxScreenSize;
        }

        public override string GetXUnit()
        {
            return "";
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // Real-time signals fall back to the base class reading path.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }

            // nCount is replaced by the number of points actually read, so X values are computed
            // only for those.
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            CalXData(iStart, nCount, ref lstXData);

            return nCount;
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            return AlgoUtil.CalXData(m_SignalAttri, GetSampleFreq(), iStart, nCount, ref lstXData);
        }
    }
}
