/*
 * Turns a set of FIR coefficients into a sampled frequency response, storing the results in fields
 * inherited from the base filter class. Both response getters go through freqrespone, which fills
 * the frequency, amplitude and phase arrays in one pass. Whichever getter runs first computes all
 * three arrays, and later calls reuse them. Design here sets no coefficients, so both getters
 * return null until m_pCoeffic is assigned.
 */
using System;
using System.Linq;

namespace Algorithm
{
    public class FIRFilter : ClassicFilter
    {
        /// <summary>
        /// 滤波器的系数
        /// </summary>
        protected double[] m_pCoeffic = null;

        /// <summary>
        /// 计算间频率点上的滤波器的系数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual int Design()
        {
            return 0;
        }

        /// <summary>
        /// 获取幅频响应
        /// </summary>
        /// <param name="nFrePoint"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override double[] CalAmpFreqresponse(ref int nFrePoint)
        {
            // On a non-positive point count the method returns before writing nFrePoint, so the
            // caller's value stays as passed in.
            if (m_nfreqPoints <= 0)
            {
                return null;
            }
            nFrePoint = m_nfreqPoints;
            if (m_pCoeffic == null)
            {
                return null;
            }
            // The cached array already holds decibel values, so repeat calls return it without
            // recomputing.
            if (m_pAmple != null)
            {
                return m_pAmple;
            }
            return freqrespone();
        }

        /// <summary>
        /// 获取相频响应
        /// </summary>
        /// <param name="nFreqPoint"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override double[] GetPhaFreqresponse(ref int nFreqPoint)
        {
            if (m_nfreqPoints <= 0)
            {
                return null;
            }
            if (m_pCoeffic == null)
            {
                return null;
            }
            nFreqPoint = m_nfreqPoints;
            // freqrespone fills phase and amplitude together, so this call also fills the
            // amplitude cache.
            if (m_pPhase == null)
            {
                freqrespone();
            }
            return m_pPhase;
        }

        /// <summary>
        /// 获取滤波器系数
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override double[] GetNumerator()
        {
            return m_pCoeffic;
        }

        /// <summary>
        /// 获取滤波器系数的个数
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetNumeratorCount()
        {
            // Returns m_order, the number of terms freqrespone sums, which is not necessarily
            // m_pCoeffic.Length.
            return m_order;
        }

        /// <summary>
        /// 计算频率响应
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected double[] freqrespone()
        {
            double[] tempResReal = null;
            double[] tempResImag = null;
            double tempOmega = 0.0;
            double tempFre = 0.0;
            double tempMax = 0.0;
            int i = 0;
            int j = 0;
            int p = 0;

            m_pFreq = new double[m_nfreqPoints];
            m_pAmple = new double[m_nfreqPoints];
            m_pPhase = new double[m_nfreqPoints];
            tempResReal = new double[m_nfreqPoints];
            tempResImag = new double[m_nfreqPoints];

            // N points cover angles from 0 up to just below pi; for example, N=4 gives 0, pi/4,
            // pi/2 and 3pi/4.
            tempOmega = Math.PI / m_nfreqPoints;
            Array.Clear(tempResReal, 0, m_nfreqPoints);
            Array.Clear(tempResImag, 0, m_nfreqPoints);

            // This is the same grid in frequency units: point j sits at j*m_dfN/(2N). With
            // m_dfN=1000 and N=4 that gives 0, 125, 250 and 375.
            tempFre = 0.5 * m_dfN / m_nfreqPoints;
            for (j = 0; j < m_nfreqPoints; j++)
            {
                // Sums h[p]·e^(-iωp) for each grid angle; m_pCoeffic must hold at least m_order
                // values.
                for (p = 0; p < m_order; p++)
                {
                    tempResReal[j] += m_pCoeffic[p] * Math.Cos(tempOmega * p * j);
                    tempResImag[j] += -m_pCoeffic[p] * Math.Sin(tempOmega * p * j);
                }
                m_pFreq[j] = tempFre * j;
                m_pAmple[j] = Math.Sqrt(Math.Pow(tempResReal[j], 2.0) + Math.Pow(tempResImag[j], 2.0));
                // Atan2 keeps the quadrant, so the phase lies in (-pi, pi].
                m_pPhase[j] = Math.Atan2(tempResImag[j], tempResReal[j]);
            }

            // Dividing by the peak puts the largest amplitude at 0 dB and every other point below
            // it. A zero amplitude becomes negative infinity, and all-zero coefficients give 0/0,
            // making every entry NaN.
            tempMax = m_pAmple.Max();
            for (i = 0; i < m_nfreqPoints; i++)
            {
                m_pAmple[i] = 20.0 * (Math.Log10(m_pAmple[i] / tempMax));
            }
            // Returns the same decibel array that CalAmpFreqresponse later serves from its cache.
            return m_pAmple;
        }
    }
}
