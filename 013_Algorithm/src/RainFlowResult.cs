/*
 * Keeps the buffers for one block of rain-flow results, namely strain ranges and averages, plus
 * samples carried over for the next block. PrePareAlg sizes and zeroes the buffers. GetSourceData
 * puts any carried samples in front of a new block.
 */
namespace Algorithm
{
    class RainFlowResult
    {
        public float[] m_fltStrainRange;
        public float[] m_fltStrainAve;
        public float[] m_LeftData;
        public int m_LeftDataCount;

        public RainFlowResult()
        {
            m_fltStrainRange = null;
            m_fltStrainAve = null;
            m_LeftData = null;
            m_LeftDataCount = 0;
        }

        /// <summary>
        /// Each array is reallocated only when it is missing or its length differs, then all are
        /// zeroed, so repeated calls with the same size reuse storage.
        /// </summary>
        public void PrePareAlg(int analysisBlockSize)
        {
            if (m_fltStrainRange == null || m_fltStrainRange.Length != analysisBlockSize)
            {
                m_fltStrainRange = new float[analysisBlockSize];
            }
            if (m_fltStrainAve == null || m_fltStrainAve.Length != analysisBlockSize)
            {
                m_fltStrainAve = new float[analysisBlockSize];
            }
            if (m_LeftData == null || m_LeftData.Length != analysisBlockSize)
            {
                m_LeftData = new float[analysisBlockSize];
            }

            ClearZero();
        }

        /// <summary>
        /// Array.Clear throws on a null array, so PrePareAlg must run first.
        /// </summary>
        public void ClearZero()
        {
            System.Array.Clear(m_fltStrainRange, 0, m_fltStrainRange.Length);
            System.Array.Clear(m_fltStrainAve, 0, m_fltStrainAve.Length);
            System.Array.Clear(m_LeftData, 0, m_LeftData.Length);
            m_LeftDataCount = 0;
        }

        public float[] GetSourceData(float[] sourceData)
        {
            // With nothing carried over, the caller's own array is returned rather than a copy.
            if (m_LeftDataCount == 0)
                return sourceData;

            // For example, 3 carried samples and a 10-sample block give 13 elements, carried
            // samples first.
            float[] tempData = new float[m_LeftDataCount + sourceData.Length];
            System.Array.Copy(m_LeftData, 0, tempData, 0, m_LeftDataCount);
            System.Array.Copy(sourceData, 0, tempData, m_LeftDataCount, sourceData.Length);
            return tempData;
        }
    }
}
