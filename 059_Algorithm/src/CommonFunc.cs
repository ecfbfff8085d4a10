/*
 * Static helpers for float sample buffers that remove the mean, multiply by window coefficients,
 * or find the extreme values. Each works only on the first nDataCount entries. The first two
 * change the caller's array in place and report success as a bool, while GetMaxMin returns its
 * results through ref parameters.
 */
using System;

namespace Algorithm
{
    public static class CommonFunc
    {
        public static bool MoveDC(float[] fltValue, int nDataCount)
        {
            //去直流
            double avg = 0;
            int j, i;
            if (fltValue != null)
            {
                avg = 0;
                for (i = 0; i < nDataCount; i++)
                    avg += fltValue[i];

                // The mean is taken in double precision; e.g. {1, 2, 3} gives 2, so the buffer
                // becomes {-1, 0, 1}.
                avg /= nDataCount;
                for (j = 0; j < nDataCount; j++)
                    fltValue[j] = Convert.ToSingle(fltValue[j] - avg);
                return true;
            }

            return false;
        }

        public static bool AddWin(float[] fltValue, float[] fltwincoef, int nDataCount)
        {
            // Returns false without touching the data when either array is null or shorter than
            // nDataCount.
            if (fltValue != null 
                && fltwincoef != null 
                && fltValue.Length >= nDataCount 
                && fltwincoef.Length >= nDataCount)
            {
                for (int i = 0; i < nDataCount; i++)
                    fltValue[i] *= fltwincoef[i];

                return true;
            }
            return false;
        }

        public static void GetMaxMin(float[] aData, int nDataCount, ref float max, ref float min)
        {
            if (aData != null && aData.Length > 0 && aData.Length >= nDataCount)
            {
                // When the checks fail, max and min keep whatever values the caller passed in.
                max = min = aData[0];
                for (int i = 1; i < nDataCount; i++)
                {
                    // A value above max can't also be below min, so the else-if skips only a test
                    // that could not succeed.
                    if (aData[i] > max)
                        max = aData[i];
                    else if (aData[i] < min)
                        min = aData[i];
                }
            }
        }
    }

}
