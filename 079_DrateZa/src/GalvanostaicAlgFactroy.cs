/*
 * Chooses one of the galvanostatic generators from the text of an initial current, constructs it
 * with the absolute value, and calls Reset before returning it. The text is first normalized, then
 * matched against fixed spellings of each power of ten from 100 down to 1e-6 and their negatives.
 * Anything else is parsed and placed by magnitude band and sign, and the result is null when no
 * band applies.
 */
using System;

namespace DrateZa
{
    /// <summary>
    /// 恒流假波工厂类
    /// </summary>
    class GalvanostaicAlgFactroy
    {
        /// <summary>
        /// 创建恒流假波算法
        /// </summary>
        /// <param name="strInitCurrent">假波初始值</param>
        /// <returns>恒流假波算法</returns>
        public static GalvanostaicAlg CreateGalvanostaicAlg(string strInitCurrent)
        {
            // All exact comparisons below use the normalized text, not the caller's original
            // string.
            strInitCurrent = FakeExtension.ConvertNumberString(strInitCurrent);
            float curr = ObdeVio.ExtFun.ToFloat(strInitCurrent);
            // Generators receive only the magnitude. A negative sign is expressed by picking a
            // _Negative class.
            float currVal = Math.Abs(curr);
            GalvanostaicAlg alg = null;

            // Exact decade spellings pick their generator directly. So "100" maps to
            // GalvanostaicAlg1, even though the band test below needs a value above 100 for that
            // class.
            if (strInitCurrent == "100" || strInitCurrent == "1e2") 
            {
                alg = new GalvanostaicAlg1(currVal);
            }
            else if (strInitCurrent == "-100" || strInitCurrent == "-1e2")
            {
                alg = new GalvanostaicAlg1_Negative(currVal);
            }
            else if (strInitCurrent == "10" || strInitCurrent == "1e1") 
            {
                alg = new GalvanostaicAlg2(currVal);
            }
            else if (strInitCurrent == "-10" || strInitCurrent == "-1e1")
            {
                alg = new GalvanostaicAlg2_Negative(currVal);
            }
            else if (strInitCurrent == "1")
            {
                alg = new GalvanostaicAlg3(currVal);
            }
            else if (strInitCurrent == "-1")
            {
                alg = new GalvanostaicAlg3_Negative(currVal);
            }
            else if (strInitCurrent == "0.1" || strInitCurrent == "1e-1")
            {
                alg = new GalvanostaicAlg4(currVal);
            }
            else if (strInitCurrent == "-0.1" || strInitCurrent == "-1e-1")
            {
                alg = new GalvanostaicAlg4_Negative(currVal);
            }
            else if (strInitCurrent == "0.01" || strInitCurrent == "1e-2")
            {
                alg = new GalvanostaicAlg5(currVal);
            }
            else if (strInitCurrent == "-0.01" || strInitCurrent == "-1e-2")
            {
                alg = new GalvanostaicAlg5_Negative(currVal);
            }
            else if (strInitCurrent == "0.001" || strInitCurrent == "1e-3")
            {
                alg = new GalvanostaicAlg6(currVal);
            }
            else if (strInitCurrent == "-0.001" || strInitCurrent == "-1e-3")
            {
                alg = new GalvanostaicAlg6_Negative(currVal);
            }
            else if (strInitCurrent == "0.0001" || strInitCurrent == "1e-4")
            {
                alg = new GalvanostaicAlg7(currVal);
            }
            else if (strInitCurrent == "-0.0001" || strInitCurrent == "-1e-4")
            {
                alg = new GalvanostaicAlg7_Negative(currVal);
            }
            else if (strInitCurrent == "0.00001" || strInitCurrent == "1e-5")
            {
                alg = new GalvanostaicAlg8(currVal);
            }
            else if (strInitCurrent == "-0.00001" || strInitCurrent == "-1e-5")
            {
                alg = new GalvanostaicAlg8_Negative(currVal);
            }
            else if (strInitCurrent == "0.000001" || strInitCurrent == "1e-6")
            {
                alg = new GalvanostaicAlg9(currVal);
            }
            else if (strInitCurrent == "-0.000001" || strInitCurrent == "-1e-6")
            {
                alg = new GalvanostaicAlg9_Negative(currVal);
            }
            else
            {
                // Band fallback, where each generator covers values above its decade up to the
                // next one. For example, 50 passes curr > 10 and gets GalvanostaicAlg2 with 50,
                // producing about 50 - 1.1e-4. A decade value written in a spelling not listed
                // above, such as "100.0" if it reaches this point, lands in the lower band.
                if (curr > 0)
                {
                    // All values above 100 use GalvanostaicAlg1, with no upper limit.
                    if (curr > 100)
                    {
                        alg = new GalvanostaicAlg1(currVal);
                    }
                    else if (curr > 10)
                    {
                        alg = new GalvanostaicAlg2(currVal);
                    }
                    else if (curr > 1)
                    {
                        alg = new GalvanostaicAlg3(currVal);
                    }
                    else if (curr > 0.1)
                    {
                        alg = new GalvanostaicAlg4(currVal);
                    }
                    else if (curr > 0.01)
                    {
                        alg = new GalvanostaicAlg5(currVal);
                    }
                    else if (curr > 0.001)
                    {
                        alg = new GalvanostaicAlg6(currVal);
                    }
                    else if (curr > 0.0001)
                    {
                        alg = new GalvanostaicAlg7(currVal);
                    }
                    else if (curr > 0.00001)
                    {
                        alg = new GalvanostaicAlg8(currVal);
                    }
                    else if (curr > 0.000001)
                    {
                        // Positive values at or below 0.000001 match no band and leave alg null.
                        alg = new GalvanostaicAlg9(currVal);
                    }
                }
                else if (curr < 0)
                {
                    // Mirror of the positive bands. For example, -0.5 passes curr < -0.1 and gets
                    // GalvanostaicAlg4_Negative with 0.5, giving a base of 0.499845 that is
                    // written as -0.499845.
                    if (curr < -100)
                    {
                        alg = new GalvanostaicAlg1_Negative(currVal);
                    }
                    else if (curr < -10)
                    {
                        alg = new GalvanostaicAlg2_Negative(currVal);
                    }
                    else if (curr < -1)
                    {
                        alg = new GalvanostaicAlg3_Negative(currVal);
                    }
                    else if (curr < -0.1)
                    {
                        alg = new GalvanostaicAlg4_Negative(currVal);
                    }
                    else if (curr < -0.01)
                    {
                        alg = new GalvanostaicAlg5_Negative(currVal);
                    }
                    else if (curr < -0.001)
                    {
                        alg = new GalvanostaicAlg6_Negative(currVal);
                    }
                    else if (curr < -0.0001)
                    {
                        alg = new GalvanostaicAlg7_Negative(currVal);
                    }
                    else if (curr < -0.00001)
                    {
                        alg = new GalvanostaicAlg8_Negative(currVal);
                    }
                    else if (curr < -0.000001)
                    {
                        alg = new GalvanostaicAlg9_Negative(currVal);
                    }
                }
            }

            // alg is null when the value is 0, or when its magnitude is at most 0.000001 without
            // an exact spelling match; callers must handle that.
            if (alg != null)
            {
                // Arms the first-sample branch of the stateful generators. Without it, their base
                // value would stay 0.
                alg.Reset();
            }

            return alg;
        }
    }
}
