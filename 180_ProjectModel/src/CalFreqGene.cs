/*
 * Computes a relative bandwidth value from a spectrum. Cal finds the peak and measures in dB how
 * far it stands above the higher of the two side minima, capped at WpfSpoilageGene.DefaultDB. It
 * then measures the peak width at the matching amplitude ratio. That width in bins is scaled by
 * the bin spacing, divided by the peak frequency and multiplied by a Q factor. fltDB is both input
 * and output: auto mode overwrites it with the measured level, otherwise it is only lowered.
 */
using System;
using System.Linq;

namespace ProjectModel
{
    class CalFreqGene
    {

        /// <summary>
        /// 
        /// 计算规则如下
        ///当DB<3时，则振幅比(K)为：K=10^(DB/20);
        /// 
        ///当DB>=3时，则K等于 0.7071。
        ///
        ///如果计算出的DB大于3，将DB置为3，然后重新计算。
        /// </summary>
        /// <param name="fltDB"></param>
        /// <param name="freq"></param>
        /// <param name="pValue"></param>
        /// <returns></returns>
        public static bool Cal(ref float fltDB, 
            float[] freq, float[] pValue, out float geneValue,
            out float freqValue, bool bIsAutoDB, int maxPos = -1)
        {
            geneValue = 0;
            freqValue = 0;
            // Rejects a non-positive starting dB, fewer than three points or arrays of different
            // length; both outputs are already 0 when false is returned.
            if (fltDB <= 0 || freq.Length < 3 || freq.Length != pValue.Length)
            {
                return false;
            }

            int count = freq.Length;
            int i;

            int nMaxPos = 0;
            float pMax = 0.0f;
            // A caller-supplied maxPos inside the array is taken as the peak without checking that
            // it is the maximum; otherwise the first largest value wins on ties.
            if(maxPos >= 0 && maxPos < count)
            {
                pMax = pValue[maxPos];
                nMaxPos = maxPos;
            }
            else
            {
                pMax = pValue[0];
                for (i = 1; i < count; i++)
                {
                    if (pMax < pValue[i])
                    {
                        pMax = pValue[i];
                        nMaxPos = i;
                    }
                }
            }

            // A peak on either edge has no side to measure, so the call fails.
            if (nMaxPos == 0 || nMaxPos == count - 1)
            {
                return false;
            }

            float pMin = pMax;
            float temp = pMax;


            for (i = 0; i < nMaxPos; i++)
            {
                if (pValue[i] < pMin)
                {
                    pMin = pValue[i];
                }
            }
            for (i = nMaxPos + 1; i < count; i++)
            {
                if (pValue[i] < temp)
                {
                    temp = pValue[i];
                }
            }
            // The reference floor is the higher of the left and right minima, so the shallower
            // side limits the dB level.
            float baseInv = Math.Max(pMin, temp);

            // Example: pMax 10 and a floor of 5 give 20*log10(2) ≈ 6.02 dB, which the cap below
            // cuts to 3.
            float dB = (float)(20 * Math.Log10(pMax / baseInv));
            if (dB > WpfSpoilageGene.DefaultDB)
            {
                dB = WpfSpoilageGene.DefaultDB;
            }

            if (bIsAutoDB)
            {
                fltDB = dB;
            }
            else
            {
                if (fltDB > dB)
                {
                    fltDB = dB;
                }
            }
            
            float fltK; // 振幅比
            float fltQ;
            // At the cap the ratio is fixed to 0.7071 and Q to 1; the formula below at exactly 3
            // dB would give K ≈ 0.708 and Q ≈ 1.002.
            if (fltDB >= WpfSpoilageGene.DefaultDB)
            {
                fltK = 0.70710677f;
                fltQ = 1.0f;
            }
            else
            {
                // Example: fltDB 2 gives v ≈ 1.259, K ≈ 0.794 and Q = 1/sqrt(1.585 - 1) ≈ 1.31.
                double fltv = (double)Math.Pow(10, fltDB / 20);
                fltK = (1 / (float)fltv);
                fltQ = (float)(1 / Math.Sqrt(fltv * fltv - 1));
            }

            // Threshold level at which the width is measured; e.g. pMax 10 at 3 dB gives 7.071.
            float fltMax = pMax * fltK;

            float? nStart = nMaxPos;  // 开始节点
            float? nEnd = nMaxPos;    // 结束节点

            // 左边                         
            for (i = nMaxPos; i >= 0; i--)
            {
                // Walking left from the peak, the first downward crossing of the threshold is
                // interpolated; if none is found, index 0 is used.
                if (i == 0)
                {
                    nStart = 0;
                    break;
                }
                if (pValue[i] - fltMax > 0 && pValue[i - 1] - fltMax < 0)
                {
                    // Linear interpolation between i-1 and i; e.g. values 2 and 6 around threshold
                    // 4 give i - 0.5.
                    nStart = (fltMax - pValue[i - 1]) / (pValue[i] - pValue[i - 1]) + i - 1;
                    break;
                }
                if (pValue[i] == fltMax)
                {
                    nStart = i;
                    break;
                }
            }

            // 右边
            for (i = nMaxPos; i < count; i++)
            {
                if (i == count - 1)
                {
                    nEnd = i;
                    break;
                }
                if (pValue[i] - fltMax > 0 && pValue[i + 1] - fltMax < 0)
                {
                    // Mirror of the left case; values 6 then 2 around threshold 4 give i + 0.5.
                    nEnd = ((fltMax - pValue[i + 1]) / (pValue[i] - pValue[i + 1]) * -1) + i + 1;
                    break;
                }
                if (pValue[i] == fltMax)
                {
                    nEnd = i;
                    break;
                }
            }
            // Bin spacing comes from the first two points only, so the frequency axis must be
            // evenly spaced.
            float fltMinFreq = Math.Abs(freq[1] - freq[0]);
            freqValue = freq[nMaxPos];
            // Example: start 9.5, end 10.5, spacing 10 Hz, peak at 100 Hz and Q 1 give 1 * 1 * 10
            // / 100 = 0.1.
            geneValue = fltQ * Math.Abs(nEnd.Value - nStart.Value) 
                        * fltMinFreq / freqValue;
            return true;
        }
    }
}
