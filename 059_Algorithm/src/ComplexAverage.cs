/*
 * Keeps a per-bin running average of complex frames of length m_nDataCount, stored in two parallel
 * float arrays either as real and imaginary parts or, when m_bAmpPha is set, as amplitude and
 * phase in radians. One of the SetAttribute overloads, or SetPrepResult, must run first to fix the
 * format, averaging mode and buffer size. SetOrginalData then folds each new frame in with linear,
 * exponential, peak-hold or no averaging, counting frames in m_nAverageCountFinsihed. The Get
 * methods convert the stored pair into rectangular or polar values in caller-supplied arrays, and
 * ResetAverage and Clear restart or discard the state.
 */
using System;

namespace Algorithm
{
    public class ComplexAverage : Average
    {
        /// <summary>
        /// Parallel to m_aReAverageData and of the same length: holds imaginary parts when
        /// m_bAmpPha is false and phases in radians when it is true.
        /// </summary>
        float[] m_aImAverageData;

        /// <summary>
        /// Reset
        /// </summary>
        public void ResetAverage()
        {
            int i;

            // Zeroing the count makes the next SetOrginalData call take the first-frame path,
            // which overwrites the buffers instead of blending into them.
            m_nAverageCountFinsihed = 0;
            if (m_aReAverageData == null)
                return;

            for (i = 0; i < m_nDataCount; i++)
            {
                m_aReAverageData[i] = 0;
                m_aImAverageData[i] = 0;
            }
        }

        /// <summary>
        /// Clear
        /// </summary>
        public void Clear()
        {
            // With the count at zero, the next AllocBuffer call reallocates for any positive size,
            // and every getter returns false until then.
            m_nDataCount = 0;
            m_aImAverageData = null;
            m_aReAverageData = null;
        }

        /// <summary>
        /// Get the calculated Data
        /// </summary>
        public bool GetAverageData(fcomplex[] aAverageData)
        {
            int i, j;

            if (m_aReAverageData == null || m_aImAverageData == null)
                return false;
            if (m_nDataCount <= 0)
                return false;

            // In rectangular storage the two arrays are copied as they are; in polar storage each
            // bin is rebuilt as amplitude times cos and sin of the phase. For example, amplitude 2
            // and phase pi/2 give roughly (0, 2).
            if (m_bAmpPha == false)
            {
                for (i = 0; i < m_nDataCount; i++)
                    aAverageData[i].re = m_aReAverageData[i];
                for (i = 0; i < m_nDataCount; i++)
                    aAverageData[i].im = m_aImAverageData[i];
            }
            else
            {
                for (j = 0; j < m_nDataCount; j++)
                {
                    aAverageData[j].re = (float)(m_aReAverageData[j] * Math.Cos(m_aImAverageData[j]));
                    aAverageData[j].im = (float)(m_aReAverageData[j] * Math.Sin(m_aImAverageData[j]));
                }
            }

            return true;
        }

        /// <summary>
        /// Get the Amplitude data
        /// </summary>
        public bool GetAmp(float[] fltAmp)
        {
            int i;

            if (m_aReAverageData == null || m_aImAverageData == null)
                return false;
            if (m_nDataCount <= 0)
                return false;

            if (m_bAmpPha == false)
            {
                // Magnitude is sqrt(re² + im²); for example, re 3 and im 4 give 5.
                for (i = 0; i < m_nDataCount; i++)
                    fltAmp[i] = (float)Math.Sqrt(m_aReAverageData[i] * m_aReAverageData[i] + m_aImAverageData[i] * m_aImAverageData[i]);
            }
            else
            {
                for (i = 0; i < m_nDataCount; i++)
                    fltAmp[i] = m_aReAverageData[i];
            }

            return true;
        }

        /// <summary>
        /// Get the Imaginary part.
        /// </summary>
        public bool GetImg(float[] fltImg)
        {
            int i;

            if (m_aReAverageData == null || m_aImAverageData == null)
                return false;
            if (m_nDataCount <= 0)
                return false;

            if (m_bAmpPha == false)
            {
                for (i = 0; i < m_nDataCount; i++)
                    fltImg[i] = m_aImAverageData[i];
            }
            else
            {
                // Polar storage gives the imaginary part as amplitude times sin(phase).
                for (i = 0; i < m_nDataCount; i++)
                    fltImg[i] = (float)(m_aReAverageData[i] * Math.Sin(m_aImAverageData[i]));
            }

            return true;
        }

        /// <summary>
        /// Get the real part
        /// </summary>
        public bool GetReal(float[] fltReal)
        {
            int i;

            if (m_aReAverageData == null || m_aImAverageData == null)
                return false;
            if (m_nDataCount <= 0)
                return false;

            if (m_bAmpPha == false)
            {
                for (i = 0; i < m_nDataCount; i++)
                    fltReal[i] = m_aReAverageData[i];
            }
            else
            {
                // Polar storage gives the real part as amplitude times cos(phase).
                for (i = 0; i < m_nDataCount; i++)
                    fltReal[i] = (float)(m_aReAverageData[i] * Math.Cos(m_aImAverageData[i]));
            }

            return true;
        }

        /// <summary>
        /// Get the Phase part
        /// </summary>
        public bool GetPhase(float[] aPhase)
        {
            int i, j, k;

            if (m_aReAverageData == null || m_aImAverageData == null)
                return false;
            if (m_nDataCount <= 0)
                return false;

            if (m_bAmpPha == false)
            {
                for (i = 0; i < m_nDataCount; i++)
                    aPhase[i] = (float)Math.Atan2(m_aImAverageData[i], m_aReAverageData[i]);
            }
            else
            {
                for (i = 0; i < m_nDataCount; i++)
                    aPhase[i] = m_aImAverageData[i];
            }

            // Bin 0 is forced to zero phase, and the upper half is overwritten with the negated
            // lower half, so the result is odd-symmetric. With 4 bins, j is 2, so only aPhase[3] =
            // -aPhase[1] is written, and bin 2 is then zeroed because the count is even.
            aPhase[0] = 0;
            for (j = (m_nDataCount + 1) / 2, i = 1; i < j; i++)
            {
                aPhase[m_nDataCount - i] = -aPhase[i];
            }
            if (m_nDataCount % 2 == 0)
                aPhase[m_nDataCount / 2] = 0;

            // The radian-to-degree scaling runs over the whole length of aPhase, not just the
            // first m_nDataCount entries.
            for (k = 0; k < aPhase.Length; k++)
            {
                aPhase[k] *= (float)(180 / Math.PI);
            }

            return true;
        }

        /// <summary>
        /// Insert data to Average.
        /// </summary>
        public bool SetOrginalData(fcomplex[] aCompData)
        {
            int i;
            double tpVal, tpValReal, tpValOld;

            if (m_nDataCount <= 0)
                return false;
            // The input frame must hold at least m_nDataCount bins; extra bins are ignored.
            if (m_aReAverageData == null || m_aImAverageData == null
              || aCompData == null || aCompData.Length < m_nDataCount)
                return false;

            //First average
            if (m_nAverageCountFinsihed == 0 || m_nAverageType == AVERAGE_TYPE.AVERAGE_MODE_NONE)
            {
                // The first frame seeds the buffers in the storage format. In polar storage the
                // amplitude comes from sqrt(re² + im²) and the phase from Atan2(im, re).
                if (m_bAmpPha == true)
                {
                    for (i = 0; i < m_nDataCount; i++)
                    {
                        m_aReAverageData[i] = (float)Math.Sqrt(aCompData[i].re * aCompData[i].re + aCompData[i].im * aCompData[i].im);
                        m_aImAverageData[i] = (float)Math.Atan2(aCompData[i].im, aCompData[i].re);
                    }
                }
                else
                {
                    for (i = 0; i < m_nDataCount; i++)
                    {
                        m_aReAverageData[i] = aCompData[i].re;
                        m_aImAverageData[i] = aCompData[i].im;
                    }
                }

                m_nAverageCountFinsihed++;
                return true;
            }

            //continuous average
            switch (m_nAverageType)
            {
                case AVERAGE_TYPE.AVERAGE_MODE_LINEAR:
                    if (m_bAmpPha == true)
                    {
                        for (i = 0; i < m_nDataCount; i++)
                        {
                            tpValReal = Math.Sqrt(aCompData[i].re * aCompData[i].re + aCompData[i].im * aCompData[i].im);
                            // Polar linear mode keeps a running RMS amplitude, sqrt((x² +
                            // n·old²)/(n+1)), and discards phase. For example, old 3 with n = 1
                            // and new 5 gives sqrt((25 + 9)/2) ≈ 4.12.
                            m_aReAverageData[i] = (float)((tpValReal * tpValReal + m_nAverageCountFinsihed * m_aReAverageData[i] * m_aReAverageData[i]) / (m_nAverageCountFinsihed + 1));
                            m_aReAverageData[i] = (float)Math.Sqrt(m_aReAverageData[i]);
                            m_aImAverageData[i] = 0;
                        }
                    }
                    else
                    {
                        for (i = 0; i < m_nDataCount; i++)
                        {
                            // Rectangular linear mode is an incremental mean: old += (x −
                            // old)/(n+1). For example, old 2 with n = 1 and new 4 gives 3.
                            m_aReAverageData[i] += (aCompData[i].re - m_aReAverageData[i]) / (m_nAverageCountFinsihed + 1);
                            m_aImAverageData[i] += (aCompData[i].im - m_aImAverageData[i]) / (m_nAverageCountFinsihed + 1);
                        }
                    }

                    break;

                case AVERAGE_TYPE.AVERAGE_MODE_EXPONENT:
                    // A zero factor is replaced by 2 before it is used as a divisor, so the next
                    // loop never divides by zero.
                    if (m_expValue == 0)
                        m_expValue = 2;

                    // Converts input to amplitude and phase when m_bAmpPha is true; otherwise
                    // real and imaginary parts are smoothed directly.
                    for (i = 0; i < m_nDataCount; i++)
                    {
                        tpValReal = m_bAmpPha ? Math.Sqrt(aCompData[i].re * aCompData[i].re + aCompData[i].im * aCompData[i].im) : aCompData[i].re;
                        tpVal = m_bAmpPha ? Math.Atan2(aCompData[i].im, aCompData[i].re) : aCompData[i].im;
                        // Each stored value moves 1/m_expValue of the way toward the new value.
                        // With a factor of 2, a stored 0 and an input of 4 become 2.
                        m_aReAverageData[i] += (float)((tpValReal - m_aReAverageData[i]) / m_expValue);
                        m_aImAverageData[i] += (float)((tpVal - m_aImAverageData[i]) / m_expValue);
                    }

                    break;

                case AVERAGE_TYPE.AVERAGE_MODE_NONE:
                    m_nAverageCountFinsihed = 0;
                    break;

                case AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD:

                    for (i = 0; i < m_nDataCount; i++)
                    {
                        tpValReal = Math.Sqrt(aCompData[i].re * aCompData[i].re + aCompData[i].im * aCompData[i].im);
                        // Compares magnitudes taken from the stored values in their current
                        // format. The new frame replaces the stored one per bin only when
                        // it is strictly larger.
                        tpValOld = m_bAmpPha ? m_aReAverageData[i] : Math.Sqrt(m_aReAverageData[i] * m_aReAverageData[i] + m_aImAverageData[i] * m_aImAverageData[i]);

                        if (tpValReal > tpValOld)
                        {
                            m_aReAverageData[i] = m_bAmpPha ? (float)tpValReal : aCompData[i].re;
                            m_aImAverageData[i] = m_bAmpPha ? (float)Math.Atan2(aCompData[i].im, aCompData[i].re) : aCompData[i].im;
                        }
                    }

                    break;
            }

            // The count grows on every call with no upper bound here, and the linear mode uses it
            // as the weight of the existing average.
            m_nAverageCountFinsihed++;
            return true;
        }

        /// <summary>
        /// Effective Rsult
        /// </summary>
        public void SetPrepResult(fcomplex[] aPrep, int nDataCount, int nCalcBlock)
        {
            int i;
            double tp, ph;
            int nDataNum;

            // Buffers are reallocated only when the size changes; otherwise they are overwritten
            // in place below.
            AllocBuffer(nDataCount);

            if (m_bAmpPha == true)
            {
                for (i = 0; i < nDataCount; i++)
                {
                    tp = Math.Sqrt(aPrep[i].re * aPrep[i].re + aPrep[i].im * aPrep[i].im);
                    ph = Math.Atan2(aPrep[i].im, aPrep[i].re);

                    m_aReAverageData[i] = (float)tp;
                    m_aImAverageData[i] = (float)ph;
                }
            }
            else
            {
                for (nDataNum = 0; nDataNum < nDataCount; nDataNum++)
                {
                    m_aReAverageData[nDataNum] = aPrep[nDataNum].re;
                    m_aImAverageData[nDataNum] = aPrep[nDataNum].im;
                }
            }

            // Setting the count to nCalcBlock makes later linear averaging treat this preloaded
            // frame as nCalcBlock frames. For example, with 4, the next frame is weighted 1/5.
            m_nAverageCountFinsihed = nCalcBlock;
        }

        /// <summary>
        /// allocate
        /// </summary>
        private void AllocBuffer(int n)
        {
            int i;

            // An unchanged size keeps the existing arrays and their contents, and a non-positive
            // size leaves everything as it was.
            if (n == m_nDataCount || n <= 0)
                return;

            // The new arrays start at zero, and the count is updated before allocation so that
            // both arrays share the new length.
            m_nDataCount = n;
            m_aReAverageData = new float[m_nDataCount];
            m_aImAverageData = new float[m_nDataCount];
            for (i = 0; i < m_nDataCount; i++)
                m_aReAverageData[i] = 0;
            for (i = 0; i < m_nDataCount; i++)
                m_aImAverageData[i] = 0;
        }

        public void SetAttribute(int nDataCount, AVERAGE_TYPE nAverageType, int nMaxAverageCount)
        {
            m_nAverageType = nAverageType;
            m_nMaxAverageTimes = nMaxAverageCount;
            m_nAverageCountFinsihed = 0;

            // This overload picks the format itself: linear and exponential modes store amplitude
            // and phase, while peak-hold and none store real and imaginary parts.
            if (m_nAverageType == AVERAGE_TYPE.AVERAGE_MODE_LINEAR || m_nAverageType == AVERAGE_TYPE.AVERAGE_MODE_EXPONENT)
                m_bAmpPha = true;
            else
                m_bAmpPha = false;

            AllocBuffer(nDataCount);
            // The count is assigned even when AllocBuffer returned early. A non-positive count is
            // therefore stored, which makes SetOrginalData and the getters return false.
            m_nDataCount = nDataCount;
        }

        /// <summary>
        /// Unlike the other overload, the caller chooses the storage format here, and it applies to
        /// whatever data is already in the buffers.
        /// </summary>
        public void SetAttribute(bool bAmpPha, int nDataCount, AVERAGE_TYPE nAverageType, int nMaxAverageCount)
        {
            m_nAverageCountFinsihed = 0;
            AllocBuffer(nDataCount);
            m_nMaxAverageTimes = nMaxAverageCount;
            m_nAverageType = nAverageType;
            m_bAmpPha = bAmpPha;
            m_nDataCount = nDataCount;
        }
    }
}
