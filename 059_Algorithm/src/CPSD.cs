using System;
namespace Algorithm
{
    /// <summary>
    /// Estimates the cross power spectral density between a reference and a non-reference signal,
    /// one block of m_nfft samples per call, optionally as a running mean over calls, and exposes
    /// the result as amplitude, phase in degrees, or real and imaginary parts.
    /// </summary>
    public class CPSD
    {
        /// <summary>
        /// Number of blocks folded into m_pbuffer; it divides each new block's contribution in the
        /// running mean.
        /// </summary>
        private int m_navetimes;
        private int m_nfft;
        /// <summary>
        /// Divisor applied to every spectrum product, set in SetParams from the non-reference
        /// window only.
        /// </summary>
        private float m_fcoef;
        private float m_fs;
        private FFT m_fft;
        private WIN_TYPE m_nrefWintype;
        private WIN_TYPE m_nnorefWintype;
        private AVERAGE_TYPE m_nAvetype;
        private float[] m_prefWincoef;
        private float[] m_pnorefWincoef;
        private float[] m_pfftrefreal;
        private float[] m_pfftrefimag;
        private float[] m_pfftnorefreal;
        private float[] m_pfftnorefimag;
        private float[] m_ptimetmp;

        /// <summary>
        /// Current (averaged) spectrum, returned by reference from CalcCPSD, so callers see later
        /// updates in place.
        /// </summary>
        private fcomplex[] m_pbuffer;
        /// <summary>
        /// Copy of m_pbuffer taken at the start of each CalcCPSD, so BackBlock can restore the
        /// state before the last block.
        /// </summary>
        private fcomplex[] m_pbufferback;

        /// <summary>
        /// Must run before any other call, because it allocates every buffer. Release runs after
        /// m_nfft is set, and both windows and m_fcoef are recomputed, so changing the sizes or
        /// windows discards the accumulated average.
        /// </summary>
        public void SetParams(int nFFT, float fs, WIN_TYPE nnorefWintype, AVERAGE_TYPE nAvetype, WIN_TYPE nrefWintype, double fPara1 = 0.0f, double fPara2 = 0.99, float fltExp = -3.0f)
        {
            m_navetimes = 0;
            m_nfft = nFFT;
            m_nAvetype = nAvetype;
            Release();

            m_nrefWintype = nrefWintype;
            m_prefWincoef = new float[m_nfft];
            WindowCoef.GetWindowCoef(m_prefWincoef, nrefWintype, fPara1, fPara2, fs, fltExp, true);
            m_nnorefWintype = nnorefWintype;

            m_pnorefWincoef = new float[m_nfft];
            WindowCoef.GetWindowCoef(m_pnorefWincoef, nnorefWintype, fPara1, fPara2, fs, fltExp, true);

            m_pfftrefreal = new float[m_nfft];
            m_pfftrefimag = new float[m_nfft];
            m_pfftnorefreal = new float[m_nfft];
            m_pfftnorefimag = new float[m_nfft];
            m_ptimetmp = new float[m_nfft];

            m_pbuffer = new fcomplex[m_nfft];
            m_pbufferback = new fcomplex[m_nfft];

            m_fft = new FFT();
            m_fs = fs;
            // Squared band coefficient times bin width. For example, a coefficient of 1.5 with fs
            // 1000 and nFFT 500 gives 2.25 * 2 = 4.5.
            m_fcoef = Spectrum.GetWinBandCoef((int)nnorefWintype) * Spectrum.GetWinBandCoef((int)nnorefWintype) * fs / nFFT;
        }

        public void Release()
        {
            m_pfftrefreal = null;
            m_pfftrefimag = null;
            m_pfftnorefreal = null;
            m_pfftnorefimag = null;
            m_ptimetmp = null;

            if(m_fft != null)
                m_fft.Releasefftw();
            m_fft = null;

            m_pnorefWincoef = null;
            m_prefWincoef = null;

            m_pbuffer = null;
            m_pbufferback = null;
           
        }

        public int GetAverageCount()
        {
            return m_navetimes;
        }


        public void ResetAverage()
        {
            m_navetimes = 0;
            for (int i = 0; i < m_nfft; i++)
            {
                m_pbuffer[i].re = 0.0f;
                m_pbuffer[i].im = 0.0f;
            }
        }

        /// <summary>
        /// Undoes only the most recent block: the snapshot is overwritten on every CalcCPSD, and a
        /// second call restores the same snapshot again while still decrementing the count.
        /// </summary>
        public bool BackBlock()
        {
            if (m_navetimes <= 0)
            {
                return false;
            }
            if (m_pbuffer == null)
            {
                return false;
            }

            if (m_pbufferback == null)
            {
                return false;
            }

            for (int i = 0; i < m_nfft; i++)
            {
                m_pbuffer[i] = m_pbufferback[i];
            }
            m_navetimes--;

            return true;
        }


        /// <summary>
        /// Both inputs need at least m_nfft samples, or Array.Copy throws. On an FFT failure it
        /// returns null; m_pbuffer is left as it was and m_navetimes is not incremented.
        /// </summary>
        public fcomplex[] CalcCPSD(float[] pRefdata, float[] pNorefdata)
        {
            if (pRefdata == null)
            {
                return null;
            }

            if (pNorefdata == null)
            {
                return null;
            }

            for (int i = 0; i < m_nfft; i++)
            {
                m_pbufferback[i] = m_pbuffer[i];
            }

            Array.Copy(pRefdata, 0, m_ptimetmp, 0, m_nfft);
            CommonFunc.AddWin(m_ptimetmp, m_prefWincoef, m_nfft);
            bool bRet = m_fft.fft(m_nfft, m_ptimetmp);
            if (!bRet)
            {
                return null;
            }

            m_fft.GetReal(m_pfftrefreal);
            m_fft.GetImag(m_pfftrefimag);

            Array.Copy(pNorefdata, 0, m_ptimetmp, 0, m_nfft);
            // Only the non-reference channel has its DC removed before windowing.
            CommonFunc.MoveDC(m_ptimetmp, m_nfft);
            CommonFunc.AddWin(m_ptimetmp, m_pnorefWincoef, m_nfft);
            bRet = m_fft.fft(m_nfft, m_ptimetmp);

            if (!bRet)
            {
                return null;
            }


            m_fft.GetReal(m_pfftnorefreal);
            m_fft.GetImag(m_pfftnorefimag);

            // The default enum value means no averaging: each block replaces the buffer. Any other
            // value keeps a running mean, old + (x - old)/(n+1). With n = 0 this stores x, and
            // with n = 1, old 2 and x 4, it gives 3.
            if (m_nAvetype != default(AVERAGE_TYPE))
            {
                for (int i = 0; i < m_nfft; i++)
                {
                    m_pbuffer[i].re += (GetRe(i) - m_pbuffer[i].re) / (m_navetimes + 1);
                }

                for (int i = 0; i < m_nfft; i++)
                {
                    m_pbuffer[i].im += (GetIM(i) - m_pbuffer[i].im) / (m_navetimes + 1);
                }
            }
            else
            {
                for (int i = 0; i < m_nfft; i++)
                {
                    m_pbuffer[i].re = GetRe(i);
                    m_pbuffer[i].im = GetIM(i);
                }
            }
            m_navetimes++;

            return m_pbuffer;

        }

        /// <summary>
        /// Real part of the non-reference spectrum times the conjugate of the reference spectrum:
        /// nr*rr + ni*ri.
        /// </summary>
        private float GetRe(int i)
        {
            return (m_pfftnorefreal[i] * m_pfftrefreal[i] + m_pfftnorefimag[i] * m_pfftrefimag[i]) / m_fcoef;
        }

        /// <summary>
        /// Imaginary part of that same product: ni*rr - nr*ri.
        /// </summary>
        private float GetIM(int i)
        {
            return (m_pfftnorefimag[i] * m_pfftrefreal[i] - m_pfftnorefreal[i] * m_pfftrefimag[i]) / m_fcoef;
        }



        /// <summary>
        /// The output array must hold m_nfft values; it is left untouched when SetParams has not
        /// been called.
        /// </summary>
        public void GetAmp(float[] pamp)
        {
            if (m_pbuffer == null)
            {
                return;
            }

            for (int i = 0; i < m_nfft; i++)
            {
                pamp[i] = (float)Math.Sqrt((double)(m_pbuffer[i].re * m_pbuffer[i].re + m_pbuffer[i].im * m_pbuffer[i].im));
            }
        }

        public void GetPha(float[] ppha)
        {
            if (m_pbuffer == null)
            {
                return;
            }

            for (int i = 0; i < m_nfft; i++)
            {
                // Atan2 gives radians in (-π, π], converted here to degrees in (-180, 180]; a zero
                // bin yields 0.
                ppha[i] = (float)(Math.Atan2(m_pbuffer[i].im, m_pbuffer[i].re) * 180.0f / Math.PI);
            }
        }

        public void GetReal(float[] preal)
        {
            if (m_pbuffer == null)
            {
                return;
            }

            for (int i = 0; i < m_nfft; i++)
            {
                preal[i] = m_pbuffer[i].re;
            }
        }



        public void GetImag(float[] pimag)
        {
            if (m_pbuffer == null)
            {
                return;
            }

            for (int i = 0; i < m_nfft; i++)
            {
                pimag[i] = m_pbuffer[i].im;
            }
        }
    }
}
