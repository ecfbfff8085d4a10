/*
 * Chooses and resets a PotentiostaticAlg for a starting-voltage string. The string is first passed
 * through FakeExtension.ConvertNumberString and parsed to a float. Every algorithm receives the
 * absolute value, and a negative sign selects the _Negative variant. Exact spellings such as "1",
 * "0.1", "1e-2" or "0" are tested before any numeric band, so they decide the choice; "0.001" goes
 * to Potentiostatic5, which no band picks.
 */
using System;

namespace DrateZa
{
    class PotentiostaticAlgFactroy
    {
        public static PotentiostaticAlg CreatePotentiostaticAlg(string strInitVol)
        {
            strInitVol = FakeExtension.ConvertNumberString(strInitVol);
            float initVolt = ObdeVio.ExtFun.ToFloat(strInitVol);
            float initVol = Math.Abs(initVolt);
            PotentiostaticAlg alg = null;
            if (strInitVol == "1")
            {
                alg = new Potentiostatic2(initVol);
            }
            else if (strInitVol == "-1")
            {
                alg = new Potentiostatic2_Negative(initVol);
            }
            else if (strInitVol == "0.1" || strInitVol == "1e-1")
            {
                alg = new Potentiostatic3(initVol);
            }
            else if (strInitVol == "-0.1" || strInitVol == "-1e-1")
            {
                alg = new Potentiostatic3_Negative(initVol);
            }
            else if (strInitVol == "0.01" || strInitVol == "1e-2")
            {
                alg = new Potentiostatic4(initVol);
            }
            else if (strInitVol == "-0.01" || strInitVol == "-1e-2")
            {
                alg = new Potentiostatic4_Negative(initVol);
            }
            else if (strInitVol == "0.001" || strInitVol == "1e-3")
            {
                alg = new Potentiostatic5(initVol);
            }
            else if (strInitVol == "-0.001" || strInitVol == "-1e-3")
            {
                alg = new Potentiostatic5_Negative(initVol);
            }
            else if (strInitVol == "0")
            {
                alg = new Potentiostatic6(initVol);
            }
            else if (initVolt > 0)
            {
                // Bands are tested from the largest down: 2 gives Potentiostatic1, 0.5 gives
                // Potentiostatic2, 0.05 gives Potentiostatic3, 0.005 gives Potentiostatic4, and
                // smaller positive values give Potentiostatic6.
                if (initVolt > 1)
                {
                    alg = new Potentiostatic1(initVol);
                }
                else if (initVolt > 0.1)
                {
                    alg = new Potentiostatic2(initVol);
                }
                else if (initVolt > 0.01)
                {
                    alg = new Potentiostatic3(initVol);
                }
                else if (initVolt > 0.001)
                {
                    alg = new Potentiostatic4(initVol);
                }
                else
                {
                    alg = new Potentiostatic6(initVol);
                }
            }
            else if (initVolt < 0)
            {
                // Mirrors the positive bands; for example, -2 gives Potentiostatic1_Negative
                // constructed with 2.
                if (initVolt < -1)
                {
                    alg = new Potentiostatic1_Negative(initVol);
                }
                else if (initVolt < -0.1)
                {
                    alg = new Potentiostatic2_Negative(initVol);
                }
                else if (initVolt < -0.01)
                {
                    alg = new Potentiostatic3_Negative(initVol);
                }
                else if (initVolt < -0.001)
                {
                    alg = new Potentiostatic4_Negative(initVol);
                }
                else
                {
                    alg = new Potentiostatic6_Negative(initVol);
                }
            }
            // A value that parses to 0 without being the exact string "0", or one that is NaN,
            // matches no branch, so null is returned and Reset is skipped.
            if (alg != null)
                alg.Reset();
            return alg;
        }
    }
}
