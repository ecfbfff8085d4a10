/*
 * Computes, for one block of time samples, a real cepstrum, a complex cepstrum, and the block
 * rebuilt from that complex cepstrum. SetWindowType and SetSizeFreq store the window settings,
 * block size and sample rate. BeginCalc must run after them to allocate the arrays and fetch
 * window coefficients from AddWindow, and only then can CalCepstrum be called. CalCepstrum removes
 * the block mean, applies the window, and hands the result to DHRCEPS and DHCCEPS. All transforms
 * share the scratch arrays m_xr, m_xi, m_yr and m_yi, so the steps run one after another and an
 * instance serves one caller at a time.
 */
using System;

namespace Algorithm
{
    public class Cepstrum
    {
        private int m_nFFTBlockSize;

        private WIN_TYPE m_winType;

        private AddWindow m_AddWindow;

        private float m_startWinWidth;
        private float m_endWinWidth;

        private float m_fltSampleFrequency;

        //final result
        public float[] m_ppfltxx;
        /// <summary>
        /// Complex cepstrum written by CALC_DHCCEPS. The real cepstrum from DHRCEPS goes in
        /// m_ppfltxx.
        /// </summary>
        public float[] m_ppfltyy;
        /// <summary>
        /// Block rebuilt from m_ppfltyy by CALC_DHICCEPS.
        /// </summary>
        public float[] m_ppfltcohe;

        /// <summary>
        /// Scratch arrays of block length. Every transform overwrites them, so no result may be
        /// left in them between calls.
        /// </summary>
        private float[] m_xr;
        private float[] m_xi;
        private float[] m_yr;
        private float[] m_yi;

        private float[] m_pfltWinCoef;
        /// <summary>
        /// Allocated at twice the block length, but CalCepstrum writes only the first N entries.
        /// </summary>
        private float[] m_ppfltSrcData;

        public Cepstrum()
        {
            m_AddWindow = new AddWindow();
        }

        public void SetWindowType(int win_type, float startWinWidth, float endWinWidth)
        {
            m_winType = (WIN_TYPE)win_type;

            m_startWinWidth = startWinWidth;
            m_endWinWidth = endWinWidth;
        }

        public void SetSizeFreq(int fftBlockSize, float freq)
        {
            m_nFFTBlockSize = fftBlockSize;
            m_fltSampleFrequency = freq;
        }

        public void BeginCalc()
        {/* 启动计算，分配内存空间 */
            int nDataCountx2;
            WindowParam param = null;

            nDataCountx2 = m_nFFTBlockSize * 2;

            // Arrays are reallocated only when the block size changes. After the first call
            // m_pfltWinCoef refers to AddWindow's coefficients, so the length check compares
            // against that array.
            if (m_pfltWinCoef == null || m_pfltWinCoef.Length != m_nFFTBlockSize)
            {
                m_pfltWinCoef = new float[m_nFFTBlockSize];

                m_ppfltxx = new float[m_nFFTBlockSize];

                m_ppfltyy = new float[m_nFFTBlockSize];

                m_ppfltcohe = new float[m_nFFTBlockSize];

                m_ppfltSrcData = new float[nDataCountx2];

                System.Array.Clear(m_ppfltxx, 0, m_nFFTBlockSize);
                System.Array.Clear(m_ppfltyy, 0, m_nFFTBlockSize);
                System.Array.Clear(m_ppfltcohe, 0, m_nFFTBlockSize);
                System.Array.Clear(m_ppfltSrcData, 0, nDataCountx2);

                m_xr = new float[m_nFFTBlockSize];
                m_xi = new float[m_nFFTBlockSize];
                m_yr = new float[m_nFFTBlockSize];
                m_yi = new float[m_nFFTBlockSize];
            }

            param = new WindowParam();
            param.m_fltStartWinWidth = m_startWinWidth;
            param.m_fltEndWinWidth = m_endWinWidth;
            param.m_nWinType = m_winType;

            m_AddWindow.SetAttribute(param, m_nFFTBlockSize, m_fltSampleFrequency);

            // Taken after SetAttribute so that the coefficients match the current size, rate and
            // window settings.
            m_pfltWinCoef = m_AddWindow.m_fltCoief;
        }

        public void CalCepstrum(float[] fltTimeData)
        {
            int i;
            float fltAve;

            // Removes the block mean before windowing. For example, [1,2,3,4] has mean 2.5 and
            // becomes [-1.5,-0.5,0.5,1.5]. fltTimeData must hold at least m_nFFTBlockSize samples.
            fltAve = 0;
            for (i = 0; i < m_nFFTBlockSize; i++)
            {
                fltAve += fltTimeData[i];
            }
            fltAve /= m_nFFTBlockSize;

            // 时域加窗
            for (i = 0; i < m_nFFTBlockSize; i++)
            {
                m_ppfltSrcData[i] = (fltTimeData[i] - fltAve) * m_pfltWinCoef[i];
            }

            // Both cepstra read the same windowed block. DHRCEPS does not change m_ppfltSrcData,
            // so the order here is free.
            DHRCEPS(m_ppfltSrcData, m_nFFTBlockSize, ref m_ppfltxx);

            DHCCEPS(m_ppfltSrcData, m_nFFTBlockSize, ref m_ppfltyy, ref m_ppfltcohe);
        }

        public void DHRCEPS(float[] pRawData, int nFFTBlockSize, ref float[] pRCeps)
        {
            int i;
            float[] pReal;
            float[] pImag;
            float[] pFFTReal;
            float[] pFFTImag;
            double dblTemp;

            pReal = m_xr;
            pImag = m_xi;
            pFFTReal = m_yr;
            pFFTImag = m_yi;

            /*将实序列和虚序列清0*/
            System.Array.Clear(pReal, 0, nFFTBlockSize);
            System.Array.Clear(pImag, 0, nFFTBlockSize);
            System.Array.Clear(pFFTReal, 0, nFFTBlockSize);
            System.Array.Clear(pFFTImag, 0, nFFTBlockSize);

            /* 将点数为nFFT的实时间序列的实部写入实序列中 */
            for (i = 0; i < nFFTBlockSize; i++)
            {
                pReal[i] = pRawData[i];
            }

            /*FFT变换，变换结果(频谱)放在pFFTReal和pFFTImag中*/
            KKFFT.kkfft(pReal, pImag, nFFTBlockSize, pFFTReal, pFFTImag, 0);

            for (i = 0; i < nFFTBlockSize; i++)
            {
                // nFFTBlockSize / 2 is integer division. N = 1024 scales by 512, and an odd N such
                // as 1023 scales by 511.
                pFFTReal[i] *= nFFTBlockSize / 2;
                pFFTImag[i] *= nFFTBlockSize / 2;
            }

            for (i = 0; i < nFFTBlockSize; i++)
            {
                // Log of the bin power. A bin of exactly zero gives negative infinity, which
                // spreads through the second transform.
                dblTemp = (pFFTReal[i] * pFFTReal[i] + pFFTImag[i] * pFFTImag[i]);
                dblTemp = System.Math.Log(dblTemp);

                pReal[i] = (float)dblTemp;
                pImag[i] = 0;
            }

            KKFFT.kkfft(pReal, pImag, nFFTBlockSize, pFFTReal, pFFTImag, 1);

            for (i = 0; i < nFFTBlockSize; i++)
            {
                // This multiply by N is cancelled by the divide by N below. The extra divide by 2
                // turns log power into log magnitude, since log(|X|²) = 2·log|X|. For example,
                // power 100 gives 4.605, and half of that is 2.303 = log 10.
                pFFTReal[i] *= nFFTBlockSize;
                pFFTImag[i] *= nFFTBlockSize;
            }

            for (i = 0; i < nFFTBlockSize; i++)
            {
                pRCeps[i] = pFFTReal[i] / nFFTBlockSize / 2.0f;
            }
        }

        /// <summary>
        /// Returns -1 for null input, a null output array or a size that is not positive, and 0
        /// otherwise. DHCCEPS ignores this code.
        /// </summary>
        private int CALC_DHCCEPS(float[] pRawData, int nFFTBlockSize, ref float[] pCCeps, ref int nTimes)
        {
            int i;
            int N;
            float[] pReal;
            float[] pImag;
            float[] pFFTReal;
            float[] pFFTImag;

            if (pRawData == null)
            {
                return (-1);
            }
            if (nFFTBlockSize <= 0)
            {
                return (-1);
            }
            if (pCCeps == null)
            {
                return (-1);
            }

            N = nFFTBlockSize;

            pReal = m_xr;
            pImag = m_xi;
            pFFTReal = m_yr;
            pFFTImag = m_yi;

            /*将虚序列清0，并将实时间序列写入实序列中*/
            System.Array.Clear(pImag, 0, N);
            System.Array.Copy(pRawData, pReal, N);

            KKFFT.kkfft(pReal, pImag, nFFTBlockSize, pFFTReal, pFFTImag, 0);

            for (i = 0; i < N; i++)
            {
                pFFTReal[i] *= N / 2;
                pFFTImag[i] *= N / 2;
            }

            for (i = 0; i < N; i++)
            {
                pReal[i] = (float)Math.Sqrt((double)(pFFTReal[i] * pFFTReal[i] + pFFTImag[i] * pFFTImag[i]));
                // A phase is computed only when the real part exceeds 1e-20 in size. Otherwise the
                // phase is set to 0, even if the imaginary part is not zero.
                if (Math.Abs(pFFTReal[i]) > 1.0E-020)
                {
                    pImag[i] = (float)Math.Atan2(pFFTImag[i], pFFTReal[i]);
                }
                else
                {
                    pImag[i] = 0;
                }
            }

            nTimes = 0;

            // Turns the phase into a continuous curve and removes a linear ramp. The ramp's
            // integer count comes back in nTimes and is needed later by CALC_DHICCEPS.
            DHUnwrap(pImag, N, ref nTimes);

            for (i = 0; i < N; i++)
            {
                // Log magnitude in the real part and unwrapped phase in the imaginary part form
                // the complex log spectrum. Only the real part of its transform back is kept.
                pReal[i] = (float)Math.Log(pReal[i]);
            }

            KKFFT.kkfft(pReal, pImag, N, pFFTReal, pFFTImag, 1);

            for (i = 0; i < N; i++)
            {
                pCCeps[i] = pFFTReal[i];
            }

            return (0);
        }

        /// <summary>
        /// Reverses CALC_DHCCEPS and uses the same return codes. It moves the cepstrum to the
        /// frequency domain, exponentiates the magnitude, restores the phase ramp, and transforms
        /// back.
        /// </summary>
        private int CALC_DHICCEPS(float[] pCCeps, int nFFTBlockSize, int nTimes, ref float[] pICceps)
        {
            int i;
            int N;
            float[] pReal;
            float[] pImag;
            float[] pFFTReal;
            float[] pFFTImag;
            int iSign;
            double dblCos;
            double dblTemp;

            if (pCCeps == null)
            {
                return (-1);
            }
            if (nFFTBlockSize <= 0)
            {
                return (-1);
            }
            if (pICceps == null)
            {
                return (-1);
            }

            N = nFFTBlockSize;

            pReal = m_xr;
            pImag = m_xi;
            pFFTReal = m_yr;
            pFFTImag = m_yi;

            System.Array.Clear(pImag, 0, N);
            System.Array.Clear(pReal, 0, N);

            for (i = 0; i < N; i++)
            {
                pReal[i] = pCCeps[i];
                pImag[i] = 0;
            }

            KKFFT.kkfft(pReal, pImag, nFFTBlockSize, pFFTReal, pFFTImag, 0);

            for (i = 0; i < N; i++)
            {
                pFFTReal[i] *= N / 2;
                pFFTImag[i] *= N / 2;
            }

            for (i = 0; i < N; i++)
            {
                // The cepstrum's spectrum carries log magnitude in its real part, so Exp restores
                // the magnitude. The imaginary part is carried over as the phase.
                pReal[i] = (float)Math.Exp(pFFTReal[i]);
                pImag[i] = pFFTImag[i];
            }

            // The 2π steps added by DHUnwrap are not removed here. They do not matter, because tan
            // and cos below repeat every 2π.
            DHWrap(pImag, N, nTimes);

            for (i = 0; i < N; i++)
            {
                dblTemp = Math.Tan(pImag[i]);

                dblCos = Math.Cos(pImag[i]);

                // Any cos below 1e-7 counts as negative. This includes values in [0, 1e-7), where
                // the phase is near ±π/2.
                if (dblCos < 0.0000001)
                {
                    iSign = -1;
                }
                else
                {
                    iSign = 1;
                }

                // mag/√(1+tan²φ) equals mag·|cos φ|. With the sign applied this gives mag·cos φ,
                // and the next line gives mag·sin φ. For example, mag 2 and φ = π/3 give tan
                // 1.732, real √(4/4) = 1 and imaginary 1.732.
                pReal[i] = (float)(Math.Sqrt(pReal[i] * pReal[i] / (1 + dblTemp * dblTemp)) * iSign);
                pImag[i] = (float)(pReal[i] * dblTemp);
            }

            KKFFT.kkfft(pReal, pImag, N, pFFTReal, pFFTImag, 1);

            for (i = 0; i < N; i++)
            {
                pICceps[i] = pFFTReal[i];
            }
            return (0);
        }

        /// <summary>
        /// Carries nTimes from the forward step to the inverse step, so the ramp removed in one is
        /// added back in the other.
        /// </summary>
        private void DHCCEPS(float[] pRawData, int nFFTBlockSize, ref float[] pCCeps, ref float[] pICceps)
        {
            int nTimes = 0;

            CALC_DHCCEPS(pRawData, nFFTBlockSize, ref pCCeps, ref nTimes);
            CALC_DHICCEPS(pCCeps, nFFTBlockSize, nTimes, ref pICceps);
        }

        private void DHUnwrap(float[] pfltData, int nSize, ref int nTime)
        {
            int index;
            float delta = 0;
            int nIndex;
            double dblTemp;

            index = 1;
            while (index < nSize)
            {
                delta = pfltData[index] - pfltData[index - 1];

                // A jump of more than π between neighbours shifts that sample and every later one
                // by 2π against the jump. For example, [3.0, -3.0] has delta -6.0, so 2π is added
                // and the second sample becomes 3.283.
                if (Math.Abs(delta) > Math.PI)
                {
                    if (delta > 1.0E-020)
                    {
                        delta = -2 * (float)Math.PI;
                    }
                    else
                    {
                        delta = 2 * (float)Math.PI;
                    }

                    for (nIndex = index; nIndex < nSize; nIndex++)
                    {
                        pfltData[nIndex] += delta;
                    }
                }
                index++;
            }

            // Midpoint floor((N+1)/2), with the phase read one sample after it. For N = 1024 this
            // is 512, and sample 513 is read.
            nIndex = (int)Math.Floor((double)((nSize + 1) / (double)2.0));
            dblTemp = pfltData[nIndex + 1] / Math.PI;

            // Rounds to the nearest integer, with ties going up. For example, 3.3 gives 3, 3.5
            // gives 4 and -2.5 gives -2.
            if ((dblTemp - Math.Floor(dblTemp)) < (Math.Ceiling(dblTemp) - dblTemp))
            {
                nTime = (int)Math.Floor(dblTemp);
            }
            else
            {
                nTime = (int)Math.Ceiling(dblTemp);
            }

            for (index = 0; index < nSize; index++)
            {
                // Subtracts the ramp π·nTime·index/nIndex, which reaches nTime·π at the midpoint.
                pfltData[index] -= (float)(Math.PI * nTime * index / nIndex);
            }
        }

        /// <summary>
        /// Adds back the ramp that DHUnwrap removed, using the same nTime.
        /// </summary>
        private void DHWrap(float[] pfltImag, int nSize, int nTime)
        {
            int nIndex;
            int nIndMax;

            nIndMax = (int)Math.Floor((double)((nSize + 1) / (double)2.0));

            for (nIndex = 0; nIndex < nSize; nIndex++)
            {
                // Adds the ramp back. The divisor here is Floor((nSize+1)/2), the same one that
                // DHUnwrap divides by. For N = 1024 this is 512.
                pfltImag[nIndex] += (float)(nTime * nIndex * Math.PI / nIndMax);
            }
        }
    }
}
