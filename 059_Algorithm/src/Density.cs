/*
 * Builds a histogram of a sample array over equal-width bins from its minimum to its maximum, and
 * returns either the raw count in each bin or the running totals. Both public entry points check
 * the caller's output length and then use one shared counting routine. That routine counts into an
 * instance buffer sized by PrePareNeedCalInfo, and SetCalFFTPlan can also supply that buffer.
 * Because the buffer belongs to the instance, calls on one object must not overlap.
 */
using System;

namespace Algorithm
{
    public class Density
    {
        /// <summary>
        /// Bin count the shared buffer was last sized for; if a call asks for a different count,
        /// PrePareNeedCalInfo reallocates the buffer.
        /// </summary>
        int m_nBins;
        float[] m_pfloatResult;
        public void SetCalFFTPlan(int nBins, float[] pfloatResult)
        {
            m_nBins = nBins;
            m_pfloatResult = pfloatResult;
        }
        // <summary>
        // 概率密度
        // </summary>
        public bool ProbabilityDensity(float[] aData, int nBins, float[] aProb)
        {

            // The output holds raw counts, not fractions, so its first nBins entries add up to the
            // number of samples placed, not to 1.
            if (aProb.Length < nBins)
            {
                return false;
            }
            if (!DHDensity(aData, nBins, aProb, null))
            {
                return false;
            }
            return true;
        }

        // <summary>
        // 累计概率密度
        // </summary>
        public bool CumulationDensity(float[] aData, int nBins, float[] aCumu)
        {
            // The last cumulative entry equals the total number of samples counted.
            if (aCumu.Length < nBins)
            {
                return false;
            }
            if (!DHDensity(aData, nBins, null, aCumu))
            {
                return false;
            }
            return true;
        }
        // <summary>
        // 准备需要计算的信息
        // </summary>
        public void PrePareNeedCalInfo(int nBins)
        {
            // A new buffer is created only when the bin count changes; otherwise the existing
            // buffer is cleared before counting.
            if (null == m_pfloatResult || m_nBins != nBins)
            {
                m_nBins = nBins;
                m_pfloatResult = new float[nBins];
            }
            else
            {
                Array.Clear(m_pfloatResult, 0, m_pfloatResult.Length);
            }
        }
        // <summary>
        // 概率密度与累计概率密度同时计算
        // </summary>
        bool DHDensity(float[] aData, int nBins, float[] aProb, float[] aCumu)
        {
            if (nBins <= 0)
            {
                return false;
            }

            int nCount = aData.Length;
            int nID = 0;
            float max = 0;
            float min = 0;
            PrePareNeedCalInfo(nBins);
            // The bin range comes from the data's own extremes, taken through the ref arguments.
            CommonFunc.GetMaxMin(aData, aData.Length, ref max, ref min);
            // Bin width; when every value is equal it is zero and all samples go to the first bin.
            double dDx = Math.Abs((max - min) / nBins);
            for (nID = 0; nID < nCount; nID++)
            {
                // Example: min 0, max 10 and nBins 5 give a width of 2, so 3 lands in bin 1 and 9
                // in bin 4.
                int nInx = dDx > 0 ? (int)((aData[nID] - min) / dDx) : 0; // 分组索引位置
                if (nInx < 0 || nInx > nBins)
                {
                    continue;
                }
                // Only the maximum itself produces index nBins, and it is folded into the last bin
                // so the top edge counts; in the example above, 10 goes to bin 4.
                if (nBins != nInx)
                {
                    m_pfloatResult[nInx] += 1;
                }
                else
                {
                    m_pfloatResult[nInx - 1] += 1;
                }
            }

            if (null != aProb)
            {
                Array.Copy(m_pfloatResult, aProb, nBins);
            }

            if (null != aCumu)
            {
                // Running sum: counts 2, 1, 3 become 2, 3, 6.
                aCumu[0] = m_pfloatResult[0];
                for (int i = 1; i < nBins; i++)
                {
                    aCumu[i] = aCumu[i - 1] + m_pfloatResult[i];
                }
            }
            return true;
        }
    }
}
