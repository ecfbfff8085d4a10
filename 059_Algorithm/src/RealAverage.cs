/*
 * Keeps a running per-point average of float frames that are fed in one at a time. SetAttribute
 * picks the mode and frame size and allocates the buffers. SetOrginalData then folds each frame
 * into the averaged buffer, using linear mean, exponential smoothing or peak hold. Before each
 * fold it snapshots the previous average so RebackData can undo that one step. GetAverageData
 * copies the result out, and ResetAverage restarts the count.
 */
namespace Algorithm
{
    using System;           //Buffer.BlockCopy

    public class RealAverage : Average
    {
        private float[] m_LastAverageData;

        /// <summary>
        /// Release runs before AllocBuffer because it zeroes m_nDataCount, so AllocBuffer's
        /// same-size shortcut cannot skip reallocation. The buffers are therefore always fresh and
        /// zero-filled.
        /// </summary>
        public void SetAttribute(int nDataCount, AVERAGE_TYPE nAverageType,
            int nMaxAverageCount, float _expvalue = 2.0f)
        {
            m_nAverageType = nAverageType;
            m_nMaxAverageTimes = nMaxAverageCount;
            m_bAmpPha = false;
            if (AVERAGE_TYPE.AVERAGE_MODE_LINEAR == nAverageType)
            {
                m_bAmpPha = true;
            }
            m_nAverageCountFinsihed = 0;
            Release();
            AllocBuffer(nDataCount);
            m_nDataCount = nDataCount;
            SetExpValue(_expvalue);
            return;
        }

        public void RebackData()
        {
            // Only one snapshot is kept, so this reverts at most the most recent fold into the
            // average.
            if (m_LastAverageData != null && m_aReAverageData != null)
            {
                if (m_LastAverageData.Length == m_aReAverageData.Length && m_nAverageCountFinsihed > 0)
                {
                    // BlockCopy counts bytes, so the 4 is the size of a float.
                    Buffer.BlockCopy(m_LastAverageData, 0, m_aReAverageData, 0, 4 * m_nDataCount);
                    m_nAverageCountFinsihed--;
                }
            }
        }
        public bool SetOrginalData(float[] aOriginalData)
        {
            int i = 0;
            if (m_nDataCount <= 0)
            {
                return false;
            }
            if (m_aReAverageData == null || aOriginalData==null)
            {
                return false;
            }
            if (aOriginalData.Length < m_nDataCount)
            {
                return false;
            }
            // The first frame after a reset or wrap seeds the average directly, because there is
            // nothing yet to blend it with.
            if (0 == m_nAverageCountFinsihed || AVERAGE_TYPE.AVERAGE_MODE_NONE == m_nAverageType)
            {
                for(i=0;i<m_nDataCount;i++)
                {
                    m_aReAverageData[i] = aOriginalData[i];
                }
                m_nAverageCountFinsihed++;
                return (true);
            }

            // Saves the pre-update average for RebackData.
            Buffer.BlockCopy(m_aReAverageData, 0, m_LastAverageData, 0,4* m_nDataCount);
            switch (m_nAverageType)
            {
                case AVERAGE_TYPE.AVERAGE_MODE_NONE:
                    m_nAverageCountFinsihed = 0;
                    break;
                case AVERAGE_TYPE.AVERAGE_MODE_EXPONENT:
                    for (i = 0; i < m_nDataCount; i++)
                    {
                        // Moves the average a fraction 1/m_expValue toward the new sample, e.g.
                        // average 10, sample 20 and exp 2 give 15.
                        m_aReAverageData[i] +=(aOriginalData[i]- m_aReAverageData[i]) / m_expValue;
                    }
                    break;
                case AVERAGE_TYPE.AVERAGE_MODE_LINEAR:
                    for (i = 0; i < m_nDataCount; i++)
                    {
                        // With m_nAverageCountFinsihed frames already averaged, this gives the
                        // cumulative mean, e.g. after 1 frame with average 10, sample 20 gives 10
                        // + 10/2 = 15.
                        m_aReAverageData[i] += (aOriginalData[i] - m_aReAverageData[i]) / (m_nAverageCountFinsihed + 1);
                    }
                    break;
                case AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD:
                    for (i = 0; i < m_nDataCount; i++)
                    {
                        if (m_aReAverageData[i] < aOriginalData[i])
                        {
                            m_aReAverageData[i] = aOriginalData[i];
                        }
                    }
                    break;
                default:
                    break;
            }
            m_nAverageCountFinsihed++;
            // When a limit is set, reaching it zeroes the count, so the next frame restarts the
            // average. With limit 4, the fifth frame replaces the data outright.
            if (m_nMaxAverageTimes > 0 && m_nAverageCountFinsihed >= m_nMaxAverageTimes)
            {
                m_nAverageCountFinsihed = 0;
            }
            return (true);
        }
        public bool GetAverageData(float[] aAverageData)
        {
            int i;
            if ((m_aReAverageData == null) || (m_nDataCount <= 0))
            {
                return false;
            }
            // aAverageData must hold at least m_nDataCount elements.
            for (i = 0; i < m_nDataCount; i++)
            {
                aAverageData[i] = m_aReAverageData[i];
            }
            return (true);
        }  

        public void ResetAverage()
        {
            int i;
            // Zeroing the count makes the next frame seed the average. m_LastAverageData is left
            // as it was.
            m_nAverageCountFinsihed = default(int);
            if (m_aReAverageData != null)
            {
                for (i = 0; i < m_nDataCount; i++)
                {
                    m_aReAverageData[i] = default(float);
                }
            }
        }

        private void AllocBuffer(int n)
        {
            int i;
            if (n <= 0) { return; }
            // A same-size request keeps the existing buffers and their contents.
            if (n == m_nDataCount) { return; }
            m_nDataCount = n;
            m_aReAverageData = new float[m_nDataCount];
            m_LastAverageData = new float[m_nDataCount];
            for (i = 0; i < m_nDataCount; i++)
            {
                m_aReAverageData[i] = 0;
                m_LastAverageData[i] = 0;
            }
        }
        public void Release()
        {
            m_nDataCount = 0;
            m_aReAverageData = null;
            m_LastAverageData = null;
        }
    }

}
