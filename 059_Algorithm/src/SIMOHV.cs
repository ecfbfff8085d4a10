/*
 * Estimates a frequency response, a coherence-like value and an impulse response for each of
 * m_nOut response channels against one reference channel. SetParams stores the settings and builds
 * the reference estimator. CheckBuffer then allocates the per-channel CrossSpecForMIMO estimators
 * and work arrays, once after each SetParams, at the start of the first CalcH. CalcH runs the
 * reference-auto, response-auto and cross estimators and copies the first m_nhalfspec lines to the
 * caller. For each line it solves a 2x2 eigenproblem to get Hv, then inverse-transforms Hv into an
 * impulse response.
 */
using System;

namespace Algorithm
{
    public class SIMOHV
    {
        //Member variables of class
        //############################
        protected bool m_isRefMoveDC;
	    /// <summary>
	    /// In CalcH each auto estimator gets its own channel's flag for both DC arguments; the
	    /// cross estimator gets the reference flag first and the response flag second.
	    /// </summary>
	    protected bool m_isNorefMoveDC;

        private fcomplex[] m_pRefAutoSpec;			//Auto CPSD buffer of reference data
        private fcomplex[][] m_pNorefAutoSpec;	//Auto CPSD buffer of nonreference data
        private fcomplex[][] m_pCrossSpec;		//Cross CPSD buffer 

        private CrossSpecForMIMO m_pCpsdRefAuto;
        private CrossSpecForMIMO[] m_pCpsdNorefAuto;
        private CrossSpecForMIMO[] m_pCpsdCross;

        /// <summary>
        /// Full-length (m_nfft) spectrum for one channel, built from Hv plus its mirrored
        /// conjugates before the inverse FFT.
        /// </summary>
        private fcomplex[] m_pHvtmp;
        /// <summary>
        /// Real and imaginary parts of the 2x2 matrix for one spectral line, four entries each,
        /// passed to the eigen routine.
        /// </summary>
        private double[] m_pHvEigre;
        private double[] m_pHvEigim;
        /// <summary>
        /// Eigenvalue parts (two entries) and eigenvector parts (four entries) returned by the
        /// eigen routine for the current line.
        /// </summary>
        private double[] m_pWre;
        private double[] m_pWim;
        private double[] m_pVre;
        private double[] m_pVim;

        //Dimensions of the 2x2 matrix of MIMO function
        private int[] m_pHv;

        //FFT size
        private int m_nfft;

        //spectral lines = m_nfft*100/256+1
        private int m_nhalfspec;

        //actual output number
        private int m_nOut;

        //Average type which using for cpsd, same as cpsd class
        private AVERAGE_TYPE m_nAvetype;

        //Window type which using for cpsd, same as cpsd class
        private WIN_TYPE m_nnorefWintype, m_nrefWintype;

        //Window parameter 1
        private double m_fPara1;

        //Overlap rate of MIMO function
        private double m_fPara2;

        //Exponential average weight number
        private float m_fltExp;

        //Sample frequency
        private float m_SampleFreq;

        //Class object of fft
        private KKFFT m_kkfft;

        //whether buffer need rebuild
        private bool m_IsNeedResetBuffer;
        //Member functions of class	
        //###########################

        public bool isRefMoveDC
        {
            get { return m_isRefMoveDC; }
            set { m_isRefMoveDC = value; }
        }
        public bool isNorefMoveDC
        {
            get { return m_isNorefMoveDC; }
            set { m_isNorefMoveDC = value; }
        }

        public void releasebuffer()
        {

            m_pRefAutoSpec = null;
            m_pNorefAutoSpec = null;
            m_pCrossSpec = null;
            m_pWre = null;
            m_pWim = null;
            m_pVre = null;
            m_pVim = null;
            m_pCpsdRefAuto = null;
            m_pCpsdNorefAuto = null;
            m_pCpsdCross = null;
            m_pHvtmp = null;
            m_pHvEigre = null;
            m_pHvEigim = null;
            m_kkfft = null;
        }

        public bool SetParams(int nout, int nFFT, float fs, WIN_TYPE nnorefWintype, AVERAGE_TYPE nAvetype,
        WIN_TYPE nrefWintype, ref int nhalfspeclines, double fPara1 = 0.0, double fPara2 = 0.99, float fltExp = -3)
        {
            // Clearing every buffer first means CalcH cannot reuse arrays sized for earlier
            // settings; they are rebuilt because m_IsNeedResetBuffer is set below.
            releasebuffer();
            // Matrix dimensions handed to the eigen routine on every spectral line.
            m_pHv = new int[] { 2, 2 };
            m_nAvetype = nAvetype;
            m_SampleFreq = fs;
            m_nnorefWintype = nnorefWintype;
            m_kkfft = new KKFFT();
            m_pCpsdRefAuto = new CrossSpecForMIMO();
            // The reference estimator is given the reference window for both of its inputs.
            m_pCpsdRefAuto.SetParams(nFFT, fs, nrefWintype, nAvetype, nrefWintype, fPara1, fPara2, fltExp);
            m_nfft = nFFT;
            // Integer arithmetic: nFFT = 256 gives 25600/256+1 = 101 lines, and 1024 gives 401.
            // The count is also returned so the caller can size its output arrays.
            m_nhalfspec = nFFT * 100 / 256 + 1; nhalfspeclines = m_nhalfspec;
            m_nrefWintype = nrefWintype;
            m_fPara1 = fPara1;
            this.m_fPara2 = fPara2;
            this.m_fltExp = fltExp;
            m_nOut = nout;
            this.m_IsNeedResetBuffer = true;
            return true;
        }
        /// <summary>
        /// Runs only while m_IsNeedResetBuffer is set. It needs SetParams first, because it uses
        /// m_nOut, m_nfft and the reference estimator created there.
        /// </summary>
        private void CheckBuffer()
        {
            int nout;
            int k;
            if (m_IsNeedResetBuffer)
            {
                nout = m_nOut;
                m_pRefAutoSpec = new fcomplex[m_nfft];
                m_pNorefAutoSpec = new fcomplex[nout][];
                for (k = 0; k < nout; k++)
                {
                    m_pNorefAutoSpec[k] = new fcomplex[m_nfft];
                }
                m_pCrossSpec = new fcomplex[nout][];
                for (k = 0; k < nout; k++)
                {
                    m_pCrossSpec[k] = new fcomplex[m_nfft];
                }
                m_pHvtmp = new fcomplex[m_nfft];
                // Each of these arrays holds a 2x2 matrix, so it has four entries; the eigenvalue
                // arrays have two.
                m_pHvEigre = new double[4];
                m_pHvEigim = new double[4];
                m_pWre = new double[2];
                m_pWim = new double[2];
                m_pVre = new double[4];
                m_pVim = new double[4];
                int nfft = m_nfft;
                m_pCpsdRefAuto.AllocateBuffer();
                m_pCpsdNorefAuto = new CrossSpecForMIMO[nout];
                for (k = 0; k < nout; k++)
                {
                    m_pCpsdNorefAuto[k] = new CrossSpecForMIMO();
                    // Response estimators use the response window for both inputs; cross estimators
                    // are given the response window as their first window type and the reference
                    // window as their second.
                    m_pCpsdNorefAuto[k].SetParams(nfft, m_SampleFreq, m_nnorefWintype, m_nAvetype, m_nnorefWintype, m_fPara1, m_fPara2, m_fltExp);
                    m_pCpsdNorefAuto[k].AllocateBuffer();
                }
                m_pCpsdCross = new CrossSpecForMIMO[nout];
                for (k = 0; k < nout; k++)
                {
                    m_pCpsdCross[k] = new CrossSpecForMIMO();
                    m_pCpsdCross[k].SetParams(nfft, m_SampleFreq, m_nnorefWintype, m_nAvetype, m_nrefWintype, m_fPara1, m_fPara2, m_fltExp);
                    m_pCpsdCross[k].AllocateBuffer();
                }
                m_IsNeedResetBuffer = false;
            }
        }
        /// <summary>
        /// True only when the array exists and index i is inside it, so BackBlock can skip
        /// estimators that CheckBuffer has not yet created.
        /// </summary>
        private bool Check(CrossSpecForMIMO[] items, int i)
        {
            if (items != null) if (items.Length > i) return true;
            return false;
        }
        /// <summary>
        /// Asks the reference estimator first, then every response and cross estimator. It returns
        /// false at the first one that reports failure, leaving the rest untouched.
        /// </summary>
        public bool BackBlock()
        {
            int j, i;
            if (!m_pCpsdRefAuto.BackBlock()) return false;
            for (i = 0; i < m_nOut; i++)
            {
                if (!Check(m_pCpsdNorefAuto, i)) continue;
                if (!m_pCpsdNorefAuto[i].BackBlock()) return false;
            }
            for (j = 0; j < m_nOut; j++)
            {
                if (!Check(m_pCpsdCross, j)) continue;
                if (!m_pCpsdCross[j].BackBlock()) return false;
            }
            return true;
        }
        public void CalcH(float[] pRefdata, float[][] pNorefdata, ref fcomplex[][] Hv, ref float[][] MCor, ref float[] prefAutoSpec, ref float[][] pnorefAutoSpec, ref fcomplex[][] pCrossSpec, ref float[][] pImpulse)
        {
            // Allocation has to happen before any estimator is used; the per-channel estimators do
            // not exist until this call.
            CheckBuffer();
            bool isbackup = false;
            m_pRefAutoSpec = m_pCpsdRefAuto.CalcCPSD(pRefdata, pRefdata, isRefMoveDC,
                isRefMoveDC, isbackup);
            int c, d;
            for (d = 0; d < m_nhalfspec; d++)
            {
                // Only the real part of the reference auto spectrum is returned, for the first
                // m_nhalfspec lines.
                prefAutoSpec[d] = m_pRefAutoSpec[d].re;
            }
            int j;
            for (j = 0; j < m_nOut; j++)
            {
                m_pNorefAutoSpec[j] = m_pCpsdNorefAuto[j].CalcCPSD(pNorefdata[j], pNorefdata[j],
                    isNorefMoveDC, isNorefMoveDC, isbackup);
            }
            for (j = 0; j < m_nOut; j++)
            {
                m_pCrossSpec[j] = m_pCpsdCross[j].CalcCPSD(pRefdata, pNorefdata[j],
                    isRefMoveDC, isNorefMoveDC, isbackup);
            }
            int i, k;
            double f, h;
            for (c = 0; c < m_nOut; c++)
            {
                for (j = 0; j < m_nhalfspec; j++)
                {
                    pnorefAutoSpec[c][j] = m_pNorefAutoSpec[c][j].re;
                }
            }
            for (c = 0; c < m_nOut; c++)
            {
                for (d = 0; d < m_nhalfspec; d++)
                {
                    pCrossSpec[c][d] = m_pCrossSpec[c][d];
                }
            }
            for (i = 0; i < m_nOut; i++)
            {
                for (j = 0; j < m_nhalfspec; j++)
                {
                    if (j == 0)
                    {
                        Hv[i][j].re = 0;
                        Hv[i][j].im = 0;
                        MCor[i][j] = 1;
                        continue;
                    }
                    // The matrix is [[Gyy, conj(Gxy)], [Gxy, Gxx]], where Gyy is the response auto
                    // spectrum, Gxx the reference auto spectrum and Gxy the cross spectrum at line
                    // j.
                    m_pHvEigre[0] = m_pNorefAutoSpec[i][j].re;
                    m_pHvEigim[0] = 0.0;
                    m_pHvEigre[1] = m_pCrossSpec[i][j].re;
                    m_pHvEigim[1] = -m_pCrossSpec[i][j].im;
                    m_pHvEigre[2] = m_pCrossSpec[i][j].re;
                    m_pHvEigim[2] = m_pCrossSpec[i][j].im;
                    m_pHvEigre[3] = m_pRefAutoSpec[j].re;
                    m_pHvEigim[3] = 0.0;
                    Polylscf.VS_MIMO_mp_FCGEEV(m_pHv, m_pHvEigre, m_pHvEigim, m_pWre, m_pWim, m_pVre, m_pVim);
                    // Picks whichever of the two eigenvalues has the smaller real part. The
                    // response is then formed from the two components of that eigenvector: entry e
                    // of the upper row and entry 2+e of the lower row, with the upper one negated.
                    int e = m_pWre[0] < m_pWre[1] ? 0 : 1;
                    MIMOHV.CalcComplexDiv(m_pVre[0 + 2 + e], m_pVim[0 + 2 + e], -m_pVre[0 + 0 + e], -m_pVim[0 + 0 + e], ref Hv[i][j]);

                    // f is the real part of the determinant: entry 0 times entry 3, minus entry 1
                    // times entry 2. With the entries loaded above this is Gyy*Gxx - |Gxy|^2.
                    f = m_pHvEigre[0] * m_pHvEigre[3] - m_pHvEigim[0] * m_pHvEigim[3];
                    f -= (m_pHvEigre[1] * m_pHvEigre[2] - m_pHvEigim[1] * m_pHvEigim[2]);
                    h = Math.Abs(m_pHvEigre[0] * m_pRefAutoSpec[j].re);
                    // A near-zero product of the auto spectra would make the ratio meaningless, so
                    // coherence is set to 1.
                    if (h < 1e-20) { MCor[i][j] = 1; continue; }
                    // Example: Gyy = 4, Gxx = 1 and |Gxy|^2 = 2 give f = 2 and h = 4, so MCor = |1
                    // - 0.5| = 0.5. The result is then capped at 1.
                    MCor[i][j] = (float)(Math.Abs(1 - Math.Abs(f / h)));
                    MCor[i][j] = MCor[i][j] > 1 ? 1 : MCor[i][j];
                }
                //Convert spectrun to time impulse function
                for (k = 0; k < m_nhalfspec; k++)
                {
                    m_pHvtmp[k] = Hv[i][k];
                }
                // The upper half of the buffer is filled with conjugates of the lower half so that
                // the inverse FFT gives a real sequence. The mirror index is nfft-k,
                // so with nfft = 256 line 1 lands at 255.
                for (k = 1; k < m_nhalfspec; k++)
                {
                    m_pHvtmp[m_nfft - k].re = m_pHvtmp[k].re;
                    m_pHvtmp[m_nfft - k].im = -m_pHvtmp[k].im;
                }
                // The impulse response for channel i is the real part of the inverse transform,
                // written into pImpulse[i].
                m_kkfft.kkifft(m_nfft, m_pHvtmp);
                m_kkfft.GetReal(pImpulse[i]);
            }
        }
    }
}
