/*
 * Computes a windowed cross power spectrum between a reference channel block and a non-reference
 * channel block, and keeps a running average of it across calls. SetParams builds both window
 * tables and the FFT object and clears the work arrays, so AllocateBuffer must run after it and
 * before CalcCPSD. Each CalcCPSD call first saves the current average, then folds in one new block
 * and raises the block count. BackBlock can then put back that saved average.
 */
using System;
using System.Linq;

namespace Algorithm
{
    class CrossSpecForMIMO
    {
        private int m_nfft;
        /// <summary>
        /// AVERAGE_MODE_NONE makes each CalcCPSD result replace the previous one; any other mode
        /// averages.
        /// </summary>
        private AVERAGE_TYPE m_nAvetype;

        /// <summary>
        /// Window tables of length m_nfft for the reference and non-reference channels, filled by
        /// SetParams.
        /// </summary>
        private float[] m_prefWincoef;
        private float[] m_pnorefWincoef;

        private float[] m_pfftrefreal;
        private float[] m_pfftrefimag;
        private float[] m_pfftnorefreal;
        private float[] m_pfftnorefimag;
        private float[] m_ptimetmp;

        /// <summary>
        /// m_pbuffer holds the average that CalcCPSD returns; m_pbufferback is the copy taken at
        /// the start of each CalcCPSD, which BackBlock restores.
        /// </summary>
        private fcomplex[] m_pbuffer;
        private fcomplex[] m_pbufferback;
        private fcomplex[] m_pdatatmp;

        /// <summary>
        /// Blocks already in the average; the next block is weighted by 1/(m_navetimes + 1).
        /// </summary>
        private int m_navetimes;

        private FFT m_fft;
        /// <summary>
        /// Divides every spectral product; both the constructor and SetParams set it to 1, so no
        /// scaling is applied here.
        /// </summary>
        private float m_fcoef;
        public CrossSpecForMIMO()
        {
            m_navetimes = 0;
            ReleaseBuffer();
            m_nAvetype = AVERAGE_TYPE.AVERAGE_MODE_NONE;
            m_fcoef = 1.0f;
            m_nfft = 1024;
        }
        public void ReleaseBuffer()
        {
            m_pfftrefreal = null;
            m_pfftrefimag = null;
            m_pfftnorefreal = null;
            m_pfftnorefimag = null;

            m_pbufferback = null;
            m_ptimetmp = null;
            m_pnorefWincoef = null;

            m_pdatatmp = null;
            m_prefWincoef = null;

            m_pbuffer = null;
        }


        public void SetParams(int nFFT, float fs, WIN_TYPE nnorefWintype, AVERAGE_TYPE nAvetype, WIN_TYPE nrefWintype, 
            double fPara1 = 0, double fPara2 = 0.99, float fltExp = -3.0f)
        {
            // This nulls every work array, so AllocateBuffer has to be called again after
            // SetParams; CalcCPSD indexes those arrays without a null check.
            ReleaseBuffer();
            m_navetimes = 0;
            m_nfft = nFFT;
            m_nAvetype = nAvetype;

            m_prefWincoef = new float[nFFT];
            m_pnorefWincoef = new float[nFFT];

            WindowCoef.GetWindowCoef(m_pnorefWincoef, nnorefWintype, fPara1, fPara2, (double)fs, fltExp, true);
            WindowCoef.GetWindowCoef(m_prefWincoef, nrefWintype, fPara1, fPara2, (double)fs, fltExp, true);
            m_fft = new FFT();
            m_fcoef = 1;
        }
        public void AllocateBuffer()
        {
            m_pfftrefreal = new float[m_nfft];
            m_pfftrefimag = new float[m_nfft];
            m_pfftnorefreal = new float[m_nfft];
            m_pfftnorefimag = new float[m_nfft];
            m_ptimetmp = new float[m_nfft];
            m_pbuffer = new fcomplex[m_nfft];
            m_pbufferback = new fcomplex[m_nfft];
            m_pdatatmp = new fcomplex[m_nfft];
        }
        /// <summary>
        /// Undoes the last CalcCPSD by restoring its saved average and lowering the count. The
        /// backup is not refreshed here, so a second call copies the same data again while still
        /// lowering the count.
        /// </summary>
        public bool BackBlock()
        {
            if (m_navetimes > 0 && m_pbuffer != null && m_pbufferback != null)
            {
                m_navetimes--;
                for (int i = 0; i < m_nfft; i++)
                {
                    m_pbuffer[i] = m_pbufferback[i];
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the first m_nfft samples of each input, so Array.Copy throws if either input is
        /// shorter. The return value is m_pbuffer itself, so the caller's array changes on the next
        /// CalcCPSD or BackBlock.
        /// </summary>
        public fcomplex[] CalcCPSD(float[] pRefdata, float[] pNorefdata, 
            bool bisRefMoveDC = false, bool bisNoefMoveDC = false, bool bisAmpPhaAve = false)
        {


            if (pRefdata == null || pNorefdata == null)
            {
                return null;
            }

            int i = 0;
            int j = 0;
            int a = 0;
            double dBmp = 0;
            double dBcross = 0;
            double fAmp = 0;
            double fPhase = 0;

            //Keep the current average so that it can be restored
            for (a = 0; a < m_nfft; a++)
            {
                // Saves the average before it is updated, for BackBlock.
                m_pbufferback[a] = m_pbuffer[a];
            }

            //General Quick functions - start
            //Copy data from one array to another array
            Array.Copy(pRefdata, 0, m_ptimetmp, 0, m_nfft);
            //Move data to zero mean
            if (bisRefMoveDC == true)
            {
                CommonFunc.MoveDC(m_ptimetmp, m_nfft);
            }
            //Multiply each data item in data array with corresponding item in window array
            //Add Window
            CommonFunc.AddWin(m_ptimetmp, m_prefWincoef, m_nfft);

            //Make Fast Fourtier Transformation

            m_fft.fft(m_nfft, m_ptimetmp);

            //Get Real data
            m_fft.GetReal(m_pfftrefreal);
            //Get Image data
            m_fft.GetImag(m_pfftrefimag);

            //Copy data from one array to another array
            Array.Copy(pNorefdata, 0, m_ptimetmp, 0, m_nfft);
            //Move data to zero mean
            if (bisNoefMoveDC == true)
            {
                CommonFunc.MoveDC(m_ptimetmp, m_nfft);
            }
            //Multiply each data item in data array with corresponding item in window array
            CommonFunc.AddWin(m_ptimetmp, m_pnorefWincoef, m_nfft);

            //Make Fast Fourtier Transformation
            m_fft.fft(m_nfft, m_ptimetmp);

            //Get Real data
            m_fft.GetReal(m_pfftnorefreal);
            //Get Image data
            m_fft.GetImag(m_pfftnorefimag);

            //General Quick functions - end

            for (i = 0; i < m_nfft; i++)
            {
                // Forms the non-reference spectrum times the conjugate of the reference spectrum.
                // For example, reference 1+1i and non-reference 2+0i give re = 2*1 + 0*1 = 2 and
                // im = 0*1 - 2*1 = -2.
                m_pdatatmp[i].re = m_pfftnorefreal[i] * m_pfftrefreal[i] + m_pfftnorefimag[i] * m_pfftrefimag[i];
                m_pdatatmp[i].im = m_pfftnorefimag[i] * m_pfftrefreal[i] - m_pfftnorefreal[i] * m_pfftrefimag[i];
                m_pdatatmp[i].im = m_pdatatmp[i].im / m_fcoef;
                m_pdatatmp[i].re = m_pdatatmp[i].re / m_fcoef;
            }

            // The DC bin is always zeroed, whatever the MoveDC flags are.
            m_pdatatmp[0].re = 0.0f;
            m_pdatatmp[0].im = 0.0f;

            if (m_nAvetype == (int)AVERAGE_TYPE.AVERAGE_MODE_NONE)
            {
                for (int k = 0; k < m_nfft; k++)
                {
                    m_pbuffer[k] = m_pdatatmp[k];
                }
            }
            else if (bisAmpPhaAve == true)
            {
                // Magnitude and phase are averaged separately and then recombined. Atan2 gives
                // phases in (-π, π], so the mean is linear in that range: old 3.1 and new -3.1
                // with one prior block give 3.1 + (-6.2)/2 = 0.
                dBmp = 0.0;
                dBcross = 0.0;
                fAmp = 0.0;
                fPhase = 0.0;
                for (i = 0; i < m_nfft; i++)
                {
                    dBmp = Math.Sqrt(m_pdatatmp[i].re * m_pdatatmp[i].re + m_pdatatmp[i].im * m_pdatatmp[i].im);
                    fAmp = Math.Sqrt(m_pbuffer[i].re * m_pbuffer[i].re + m_pbuffer[i].im * m_pbuffer[i].im);
                    // With no prior blocks the divisor is 1, so fAmp becomes the new magnitude and
                    // the first block is copied straight in.
                    fAmp += (dBmp - fAmp) / (m_navetimes + 1);

                    dBcross = Math.Atan2(m_pdatatmp[i].im, m_pdatatmp[i].re);
                    fPhase = Math.Atan2(m_pbuffer[i].im, m_pbuffer[i].re);
                    fPhase += (dBcross - fPhase) / (m_navetimes + 1);

                    m_pbuffer[i].re = (float)(fAmp * Math.Cos(fPhase));
                    m_pbuffer[i].im = (float)(fAmp * Math.Sin(fPhase));
                }
            }
            else
            {
                for (j = 0; j < m_nfft; j++)
                {
                    //ADD(i,j)=ADD(i,j)+(DAD(i,j)-ADD(i,j))/p
                    m_pbuffer[j].re = m_pbuffer[j].re + (m_pdatatmp[j].re - m_pbuffer[j].re) / (m_navetimes + 1);
                    m_pbuffer[j].im = m_pbuffer[j].im + (m_pdatatmp[j].im - m_pbuffer[j].im) / (m_navetimes + 1);
                }
            }

            // The count rises in every mode, including NONE, so BackBlock works there too.
            m_navetimes++;

            return m_pbuffer;

        }

}
}
