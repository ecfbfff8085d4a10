/*
 * Four overrides of Cal each reduce the inclusive index range nStart to nEnd of lstData to one
 * total. Two return a root-sum-square and two a plain sum. Of these, TotalValue_EU and
 * TotalValue_EUEU divide by Spectrum.GetWinBandCoef for the inherited m_nWinType.
 */
using System;

namespace Algorithm
{
    public class TotalValue_EU : TotalValue
    {
        /// <summary>
        /// The result is the square root of the sum of squares divided by the window coefficient;
        /// for example, values 3 and 4 with coefficient 1 give 5. Both ends are inclusive, so nEnd
        /// must be below lstData.Length.
        /// </summary>
        public override float Cal(int nStart, int nEnd, float[] lstData)
        {
            double daSum = 0;
            float dCoef;
            if (true)
            {
                daSum = 0;
                for (int nIndex = nStart; nIndex <= nEnd; nIndex++)
                {
                    // Squares accumulate in a double to limit float rounding over long ranges.
                    daSum += lstData[nIndex] * lstData[nIndex];
                }
                dCoef = Spectrum.GetWinBandCoef(m_nWinType);
                daSum /= dCoef;
            }

            return (float)Math.Sqrt(daSum);
        }
    }

    public class TotalValue_EUEU : TotalValue
    {
        /// <summary>
        /// Sums values directly and divides by the window coefficient, with no square root.
        /// </summary>
        public override float Cal(int nStart, int nEnd, float[] lstData)
        {
            double daSum = 0;
            float dCoef;

            for (int nIndex = nStart; nIndex <= nEnd; nIndex++)
            {
                daSum += lstData[nIndex];
            }

            dCoef = Spectrum.GetWinBandCoef(m_nWinType);
            daSum /= dCoef;

            return (float)daSum;
        }
    }

    public class TotalValue_EUEUhz : TotalValue
    {
        /// <summary>
        /// A plain inclusive sum with no coefficient division.
        /// </summary>
        public override float Cal(int nStart, int nEnd, float[] lstData)
        {
            double daSum = 0;

            for (int nIndex = nStart; nIndex <= nEnd; nIndex++)
            {
                daSum += lstData[nIndex];
            }

            return (float)daSum;
        }
    }

    public class TotalValue_Octave_EU : TotalValue
    {
        /// <summary>
        /// Root-sum-square like TotalValue_EU, but without dividing by the window coefficient.
        /// </summary>
        public override float Cal(int nStart, int nEnd, float[] lstData)
        {
            double daSum = 0;
            if (true)
            {
                daSum = 0;
                for (int nIndex = nStart; nIndex <= nEnd; nIndex++)
                {
                    daSum += lstData[nIndex] * lstData[nIndex];
                }
            }

            return (float)Math.Sqrt(daSum);
        }
    }
}
