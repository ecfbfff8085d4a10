/*
 * Estimates, for a system with several reference inputs and several outputs, the frequency
 * response matrix, the multiple coherence of each output, the auto and cross spectra and the
 * impulse responses from blocks of time data. SetParams stores the sizes and spectral settings and
 * marks the buffers stale. The next CalcH then calls CheckBuffer, which allocates one
 * CrossSpecForMIMO per channel pair and the matrices used per frequency line. CalcH fills the
 * input-input, output-output and input-output spectra, then for each output and line builds an
 * augmented spectral matrix, takes the eigenvector of its smallest eigenvalue to get H, and
 * derives coherence from two determinants. Finally it inverse-transforms H into impulse responses,
 * and BackBlock forwards to every spectral estimator and succeeds only once the buffers exist.
 */
using System;

namespace Algorithm
{
    public class MIMOHV
    {
        /// <summary>
        /// Forwarded to CalcCPSD for each reference-channel argument, both in input-input pairs and
        /// as the first signal of input-output pairs.
        /// </summary>
        protected bool m_isRefMoveDC;
        public bool isRefMoveDC
        {
            set { m_isRefMoveDC = value; }
            get { return m_isRefMoveDC; }
        }
        /// <summary>
        /// Forwarded to CalcCPSD for each output-channel argument, both in output-output pairs and
        /// as the second signal of input-output pairs.
        /// </summary>
        protected bool m_isNorefMoveDC;
        public bool isNorefMoveDC
        {
            set { m_isNorefMoveDC = value; }
            get { return m_isNorefMoveDC; }
        }

        /// <summary>
        /// Drops the references to the spectral, matrix and FFT buffers so they can be reclaimed;
        /// SetParams sets m_IsNeedResetBuffer after calling this, so CheckBuffer allocates them
        /// again on the next CalcH. m_pHv is not cleared because SetParams replaces it.
        /// </summary>
        public void releasebuffer()
        {
            do
            {
                if (m_pRefAutoSpec != null)
                    m_pRefAutoSpec = null;
            } while (false);
            do
            {
                if (m_pNorefAutoSpec != null)
                    m_pNorefAutoSpec = null;
            } while (false);
            do
            {
                if (m_pCrossSpec != null)
                    m_pCrossSpec = null;
            } while (false);
            do
            {
                if (m_pCpsdRefAuto != null)
                    m_pCpsdRefAuto = null;
            } while (false);
            do
            {
                if (m_pCpsdNorefAuto != null)
                    m_pCpsdNorefAuto = null;
            } while (false);
            do
            {
                if (m_pCpsdCross != null)
                    m_pCpsdCross = null;
            } while (false);
            do
            {
                if (m_pHvEigre != null)
                    m_pHvEigre = null;
            } while (false);
            do
            {
                if (m_pHvEigim != null)
                    m_pHvEigim = null;
            } while (false);
            do
            {
                if (m_pMCor1 != null)
                    m_pMCor1 = null;
            } while (false);
            do
            {
                if (m_pMCor2 != null)
                    m_pMCor2 = null;
            } while (false);
            do
            {
                if (m_pHvtmp != null)
                    m_pHvtmp = null;
            } while (false);
            do
            {
                if (m_pWre != null)
                    m_pWre = null;
            } while (false);
            do
            {
                if (m_pWim != null)
                    m_pWim = null;
            } while (false);
            do
            {
                if (m_pVre != null)
                    m_pVre = null;
            } while (false);
            do
            {
                if (m_pVim != null)
                    m_pVim = null;
            } while (false);
            do
            {
                if (m_kkfft != null)
                    m_kkfft = null;
            } while (false);
        }

        /// <summary>
        /// Spectra indexed [channel][channel][line]: input-input is nIn×nIn, output-output
        /// nOut×nOut and input-output nIn×nOut, each entry holding the array last returned by
        /// CalcCPSD.
        /// </summary>
        private fcomplex[][][] m_pRefAutoSpec;
        private fcomplex[][][] m_pNorefAutoSpec;
        private fcomplex[][][] m_pCrossSpec;
        /// <summary>
        /// One spectral estimator object per channel pair, shaped like the matching spectrum array.
        /// </summary>
        private CrossSpecForMIMO[][] m_pCpsdRefAuto;
        private CrossSpecForMIMO[][] m_pCpsdNorefAuto;
        private CrossSpecForMIMO[][] m_pCpsdCross;
        /// <summary>
        /// Row-major (nIn+1)×(nIn+1) augmented spectral matrix handed to the eigen solver, with
        /// real and imaginary parts split.
        /// </summary>
        private double[] m_pHvEigre;
        private double[] m_pHvEigim;
        /// <summary>
        /// m_pMCor1 is the nIn×nIn input spectral matrix at one line; m_pMCor2 holds the same
        /// augmented matrix as m_pHvEigre/m_pHvEigim in dcomplex form, for the coherence
        /// determinants.
        /// </summary>
        private dcomplex[][] m_pMCor1;
        private dcomplex[][] m_pMCor2;
        private fcomplex[] m_pHvtmp;
        /// <summary>
        /// Eigenvalues (nIn+1 of them) and row-major eigenvector matrices from the solver; the
        /// eigenvector for eigenvalue k is read down column k.
        /// </summary>
        private double[] m_pWre;
        private double[] m_pWim;
        private double[] m_pVre;
        private double[] m_pVim;
        /// <summary>
        /// Dimensions {nIn+1, nIn+1} of the augmented matrix, passed to the eigen solver.
        /// </summary>
        private int[] m_pHv;
        private int m_nfft;
        /// <summary>
        /// Number of frequency lines processed and exported, m_nfft*100/256+1.
        /// </summary>
        private int m_nhalfspec;
        private int m_nIn;
        private int m_nOut;
        private WIN_TYPE m_nnorefWintype;
        private AVERAGE_TYPE m_nAvetype;
        private WIN_TYPE m_nrefWintype;

        int nhalfspeclines = 0;
        double m_fPara1;
        double m_fPara2;
        float m_fltExp;

        /// <summary>
        /// Returns false, changing nothing, when there are fewer than two inputs or outputs. The
        /// parameter nhalfspeclines shadows the field of the same name, so the assignment below
        /// writes the line count back to the caller. fPara1, fPara2 and fltExp are forwarded
        /// unchanged to every CrossSpecForMIMO.
        /// </summary>
        public bool SetParams(int nin,int nout,int nFFT,float fs,
            WIN_TYPE nnorefWintype, AVERAGE_TYPE nAvetype, WIN_TYPE nrefWintype, ref int nhalfspeclines,
            double fPara1 = 0.0,double fPara2 = 0.99, float fltExp = -3.0f)
        {
            if (nin < 2) return false;
            if (nout < 2) return false;

            releasebuffer();
            int nsize = nin + 1;

            m_nIn = nin;
            m_nOut = nout;
            m_nfft = nFFT;

            m_SampleFreq = fs;
            m_nnorefWintype = nnorefWintype;
            m_nAvetype = nAvetype;
            m_nrefWintype = nrefWintype;
            m_fPara1 = fPara1;
            m_fPara2 = fPara2;
            m_fltExp = fltExp;

            // Integer arithmetic: nFFT=256 gives 256*100/256+1 = 101 lines, and nFFT=1024 gives
            // 401.
            m_nhalfspec = m_nfft * 100 / 256 + 1;
            nhalfspeclines = m_nhalfspec;

            m_pHv = new int[2] { nsize, nsize };

            m_kkfft = new KKFFT();

            // Allocation is deferred to CheckBuffer at the start of the next CalcH, so BackBlock
            // called before any CalcH fails its Check on the null arrays.
            m_IsNeedResetBuffer = true;
            return true;
        }

        private float m_SampleFreq;
        private KKFFT m_kkfft;
        private bool m_IsNeedResetBuffer;

        /// <summary>
        /// Allocates every buffer from the stored settings, but only when SetParams has flagged
        /// them stale. If an fcomplex allocation throws, it returns with the flag still set, so the
        /// next CalcH tries again; the buffers after that point stay null.
        /// </summary>
        private void CheckBuffer()
        {
            if (!m_IsNeedResetBuffer)
                return;

            int nsize = m_nIn + 1;
            int n = m_nIn;
            int nfreq = m_nfft;
            float fs = m_SampleFreq;
            int nt = m_nOut;
            WIN_TYPE nWinType = m_nnorefWintype;
            AVERAGE_TYPE nAveType = m_nAvetype;
            WIN_TYPE nRefWinType = m_nrefWintype;
            double fPara1 = m_fPara1;
            double fPara2 = m_fPara2;
            float fExp = m_fltExp;

            int l, m, t, u;

            try
            {
                m_pRefAutoSpec = new fcomplex[n][][];
                for (l = 0; l < n; l++)
                {
                    m_pRefAutoSpec[l] = new fcomplex[n][];
                    for (m = 0; m < n; m++)
                    {
                        m_pRefAutoSpec[l][m] = new fcomplex[m_nfft];
                    }
                }
            }
            catch
            {
                return;
            }

            m_pCpsdRefAuto = new CrossSpecForMIMO[n][];
            for (l = 0; l < n; l++)
            {
                m_pCpsdRefAuto[l] = new CrossSpecForMIMO[n];
                for (m = 0; m < n; m++)
                {
                    m_pCpsdRefAuto[l][m] = new CrossSpecForMIMO();
                    // Input-input pairs use the reference window for both signals.
                    m_pCpsdRefAuto[l][m].SetParams(nfreq, fs, nRefWinType, nAveType, nRefWinType, fPara1, fPara2, fExp);
                    m_pCpsdRefAuto[l][m].AllocateBuffer();
                }
            }

            try
            {
                m_pNorefAutoSpec = new fcomplex[nt][][];
                for (l = 0; l < nt; l++)
                {
                    m_pNorefAutoSpec[l] = new fcomplex[nt][];
                    for (m = 0; m < nt; m++)
                    {
                        m_pNorefAutoSpec[l][m] = new fcomplex[m_nfft];
                    }
                }
            }
            catch
            {
                return;
            }

            m_pCpsdNorefAuto = new CrossSpecForMIMO[nt][];
            for (l = 0; l < nt; l++)
            {
                m_pCpsdNorefAuto[l] = new CrossSpecForMIMO[nt];
                for (m = 0; m < nt; m++)
                {
                    m_pCpsdNorefAuto[l][m] = new CrossSpecForMIMO();
                    // Output-output pairs use the non-reference window for both signals.
                    m_pCpsdNorefAuto[l][m].SetParams(nfreq, fs, nWinType, nAveType, nWinType, fPara1, fPara2, fExp);
                    m_pCpsdNorefAuto[l][m].AllocateBuffer();
                }
            }

            try
            {
                m_pCrossSpec = new fcomplex[n][][];
                for (t = 0; t < n; t++)
                {
                    m_pCrossSpec[t] = new fcomplex[nt][];
                    for (u = 0; u < nt; u++)
                    {
                        m_pCrossSpec[t][u] = new fcomplex[m_nfft];
                    }
                }
            }
            catch
            {
                return;
            }

            m_pCpsdCross = new CrossSpecForMIMO[n][];
            for (t = 0; t < n; t++)
            {
                m_pCpsdCross[t] = new CrossSpecForMIMO[nt];
                for (u = 0; u < nt; u++)
                {
                    m_pCpsdCross[t][u] = new CrossSpecForMIMO();
                    // Input-output pairs pass the non-reference window first and the reference
                    // window last, while in CalcH the reference signal is the first CalcCPSD
                    // argument.
                    m_pCpsdCross[t][u].SetParams(nfreq, fs, nWinType, nAveType, nRefWinType, fPara1, fPara2, fExp);
                    m_pCpsdCross[t][u].AllocateBuffer();
                }
            }

            // Flat nsize*nsize arrays: element (row, col) sits at row*nsize+col.
            m_pHvEigre = new double[nsize * nsize];
            m_pHvEigim = new double[nsize * nsize];

            m_pMCor1 = new dcomplex[m_nIn][];
            for (u = 0; u < m_nIn; u++)
            {
                m_pMCor1[u] = new dcomplex[m_nIn];
            }

            m_pMCor2 = new dcomplex[nsize][];
            for (u = 0; u < nsize; u++)
            {
                m_pMCor2[u] = new dcomplex[nsize];
            }

            m_pWre = new double[nsize];
            m_pWim = new double[nsize];
            m_pVre = new double[nsize * nsize];
            m_pVim = new double[nsize * nsize];
            m_pHvtmp = new fcomplex[m_nfft];

            // Cleared only once every allocation above has completed.
            m_IsNeedResetBuffer = false;
        }


        /// <summary>
        /// True when items exists and has an element at [i][j]; lets BackBlock fail instead of
        /// throwing on buffers CheckBuffer has not yet allocated.
        /// </summary>
        private bool Check(CrossSpecForMIMO[][] items,int i,int j)
        {
            if (items == null)
                return false;
            if (items.Length <= i)
                return false;
            if (items[i].Length <= j)
                return false;
            
            return true;
        }
        
        /// <summary>
        /// Calls BackBlock on the input-input, output-output and input-output estimators in that
        /// order. It stops with false at the first missing estimator or failing call, so earlier
        /// estimators may already have had BackBlock applied.
        /// </summary>
        public bool BackBlock()
        {
            int i, j, ii, jj;

            if (m_nIn < 2)
                return false;
            if (m_nOut < 2)
                return false;

            for (ii = 0; ii < m_nIn; ii++)
            {
                for (jj = 0; jj < m_nIn; jj++)
                {
                    if (!Check(m_pCpsdRefAuto, ii, jj))
                        return false;
                    if (!m_pCpsdRefAuto[ii][jj].BackBlock()) return false;
                }
            }

            for (i = 0; i < m_nOut; i++)
            {
                for (j = 0; j < m_nOut; j++)
                {
                    if (!Check(m_pCpsdNorefAuto, i, j))
                        return false;
                    if (!m_pCpsdNorefAuto[i][j].BackBlock()) return false;
                }
            }

            for (j = 0; j < m_nIn; j++)
            {
                for (i = 0; i < m_nOut; i++)
                {
                    if (!Check(m_pCpsdCross, j, i))
                        return false;
                    if (!m_pCpsdCross[j][i].BackBlock()) return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// pRefdata holds nIn input signals and pNorefdata nOut output signals. The caller supplies
        /// every output array: Hv and pCrossSpec indexed [input][output][line], MCor and
        /// pnorefAutoSpec [output][line], prefAutoSpec [input][line] and pImpulse [input][output].
        /// Only the first m_nhalfspec lines are written.
        /// </summary>
        public void CalcH(float[][] pRefdata, float[][] pNorefdata, ref fcomplex[][][] Hv,
            ref float[][] MCor,ref float[][] prefAutoSpec, ref float[][] pnorefAutoSpec,
            ref fcomplex[][][] pCrossSpec,ref float[][][] pImpulse)
        {
            int l, n, ii, jj, i, j, k, t, u, v;
            double minwre, den;
            bool flag;
            dcomplex det1, det2;

            CheckBuffer();
            flag = false;

            for (ii = 0; ii < m_nOut; ii++)
            {
                for (jj = 0; jj < m_nOut; jj++)
                {
                    // The array returned by CalcCPSD replaces the one allocated in CheckBuffer;
                    // only the real part of a diagonal (auto) spectrum is exported.
                    m_pNorefAutoSpec[ii][jj] = m_pCpsdNorefAuto[ii][jj].CalcCPSD(pNorefdata[ii], pNorefdata[jj], m_isNorefMoveDC, m_isNorefMoveDC, flag);
                    if (ii == jj)
                    {
                        for (l = 0; l < m_nhalfspec; l++)
                        {
                            pnorefAutoSpec[ii][l] = m_pNorefAutoSpec[ii][jj][l].re;
                        }
                    }
                }
            }

            for (ii = 0; ii < m_nIn; ii++)
            {
                for (jj = 0; jj < m_nIn; jj++)
                {
                    m_pRefAutoSpec[ii][jj] = m_pCpsdRefAuto[ii][jj].CalcCPSD(pRefdata[ii], pRefdata[jj], m_isRefMoveDC, m_isRefMoveDC, flag);
                    if (ii == jj)
                    {
                        for (l = 0; l < m_nhalfspec; l++)
                        {
                            prefAutoSpec[ii][l] = m_pRefAutoSpec[ii][jj][l].re;
                        }
                    }
                }
                for (i = 0; i < m_nOut; i++)
                {
                    // Cross spectrum of input ii against output i, exported as complex values over
                    // the half spectrum.
                    m_pCrossSpec[ii][i] = m_pCpsdCross[ii][i].CalcCPSD(pRefdata[ii], pNorefdata[i], m_isRefMoveDC, m_isNorefMoveDC, flag);
                    for (l = 0; l < m_nhalfspec; l++)
                    {
                        pCrossSpec[ii][i][l] = m_pCrossSpec[ii][i][l];
                    }
                }
            }

            for (n = 0; n < m_nOut; n++)
            {
                for (l = 0; l < m_nhalfspec; l++)
                {
                    if (l == 0)
                    {
                        MCor[n][l] = 1f;
                        continue;
                    }

                    for (ii = 0; ii < m_nIn; ii++)
                    {
                        for (jj = 0; jj < m_nIn; jj++)
                        {
                            // Input spectral matrix at this line, with diagonal imaginary parts
                            // forced to zero because auto spectra are real.
                            m_pMCor1[ii][jj].re = m_pRefAutoSpec[ii][jj][l].re;
                            m_pMCor1[ii][jj].im = m_pRefAutoSpec[ii][jj][l].im;
                            if (ii == jj)
                                m_pMCor1[ii][jj].im = 0d;
                        }
                    }

                    // Entry (0,0) is the output autospectrum, row 0 holds the conjugated
                    // input-output cross spectra, column 0 the unconjugated ones, and the
                    // lower-right block is the input matrix. With nIn=2 the size is 3, so t=1, u=2
                    // lands at index 1*3+2=5.
                    m_pHvEigre[0] = m_pNorefAutoSpec[n][n][l].re;
                    m_pHvEigim[0] = 0d;
                    m_pMCor2[0][0].re = m_pNorefAutoSpec[n][n][l].re;
                    m_pMCor2[0][0].im = 0d;

                    for (t = 1; t <= m_nIn; t++)
                    {
                        m_pHvEigre[t] = m_pCrossSpec[t - 1][n][l].re;
                        m_pHvEigim[t] = -m_pCrossSpec[t - 1][n][l].im;
                        m_pHvEigre[t * (m_nIn + 1)] = m_pCrossSpec[t - 1][n][l].re;
                        m_pHvEigim[t * (m_nIn + 1)] = m_pCrossSpec[t - 1][n][l].im;

                        m_pMCor2[0][t].re = m_pCrossSpec[t - 1][n][l].re;
                        m_pMCor2[0][t].im = -m_pCrossSpec[t - 1][n][l].im;
                        m_pMCor2[t][0].re = m_pCrossSpec[t - 1][n][l].re;
                        m_pMCor2[t][0].im = m_pCrossSpec[t - 1][n][l].im;

                        for (u = 1; u <= m_nIn; u++)
                        {
                            m_pHvEigre[t * (m_nIn + 1) + u] = m_pRefAutoSpec[t - 1][u - 1][l].re;
                            m_pHvEigim[t * (m_nIn + 1) + u] = m_pRefAutoSpec[t - 1][u - 1][l].im;
                            if (t == u)
                                m_pHvEigim[t * (m_nIn + 1) + u] = 0d;
                            m_pMCor2[t][u] = m_pMCor1[t - 1][u - 1];
                        }
                    }

                    // Eigen decomposition of the augmented matrix: eigenvalues go to m_pWre/m_pWim
                    // and eigenvectors to m_pVre/m_pVim.
                    Polylscf.VS_MIMO_mp_FCGEEV(m_pHv, m_pHvEigre, m_pHvEigim, m_pWre, m_pWim, m_pVre, m_pVim);

                    // Picks the eigenvalue with the smallest real part; on ties the first one
                    // stays because the comparison is strict.
                    k = 0;
                    minwre = m_pWre[0];
                    for (v = 1; v <= m_nIn; v++)
                    {
                        if (minwre > m_pWre[v])
                        {
                            minwre = m_pWre[v];
                            k = v;
                        }
                    }

                    // With v the eigenvector of that eigenvalue, H from input jj to output n is
                    // v[jj+1]/(-v[0]), which scales the output component to -1. If |v[0]|² <
                    // 1e-20, CalcComplexDiv returns v[jj+1] unchanged.
                    for (jj = 0; jj < m_nIn; jj++)
                    {
                        CalcComplexDiv(m_pVre[(jj + 1) * (m_nIn + 1) + k], m_pVim[(jj + 1) * (m_nIn + 1) + k], -m_pVre[k], -m_pVim[k], ref Hv[jj][n][l]);
                    }

                    // Multiple coherence of output n: by the Schur complement, det2 = det1·(Gyy −
                    // Gyx·Gxx⁻¹·Gxy), so det2/(Gyy·det1) is one minus the coherence. Only the real
                    // parts enter the ratio.
                    det1 = DetOfComplexMatrix(m_nIn, m_pMCor1);
                    det2 = DetOfComplexMatrix(m_nIn + 1, m_pMCor2);

                    den = System.Math.Abs(m_pMCor2[0][0].re * det1.re);
                    if (den < 1e-20)
                    {
                        MCor[n][l] = 1f;
                    }
                    else
                    {
                        // Example: a ratio of 0.1 gives 0.9; a ratio of 2.5 gives 1.5, which the
                        // clamp limits to 1. A near-zero denominator gives 1 instead.
                        MCor[n][l] = (float)System.Math.Abs(1d - System.Math.Abs(det2.re / den));
                        MCor[n][l] = MCor[n][l] > 1f ? 1f : MCor[n][l];
                    }
                }

                // The impulse response is built from the half spectrum by mirroring with
                // conjugates so the inverse FFT is real. The mirror index is nfft-j for j>0, so with
                // nfft=256, j=1 maps to 255. Bins from m_nhalfspec up to the mirrored range keep
                // whatever m_pHvtmp held from the previous input.
                for (i = 0; i < m_nIn; i++)
                {
                    for (j = 0; j < m_nhalfspec; j++)
                    {
                        m_pHvtmp[j] = Hv[i][n][j];
                        if (j > 0)
                        {
                            m_pHvtmp[m_nfft - j].re = m_pHvtmp[j].re;
                            m_pHvtmp[m_nfft - j].im = -m_pHvtmp[j].im;
                        }
                    }
                    // Inverse transform over all m_nfft points; the real part then goes to
                    // pImpulse[i][n]. This runs for each input once all lines of output n are
                    // done.
                    m_kkfft.kkifft(m_nfft, m_pHvtmp);
                    m_kkfft.GetReal(pImpulse[i][n]);
                }
            }
        }
        /// <summary>
        /// Multiplies two row-major complex matrices with split re/im, sized nr1×nc1 and nr2×nc2,
        /// into matrix[nr1][nc2]. When nc1 ≠ nr2 it returns and leaves matrix as it was. Each
        /// product term is rounded to float before it is added.
        /// </summary>
        private void CalcComplexMatrixMul(double[] matrix1re, double[] matrix1im, int nr1, int nc1, double[] matrix2re, double[] matrix2im, int nr2, int nc2, ref fcomplex[][] matrix)
        {
            int i, j, k;
            if (nc1 != nr2)
                return;
            for (i = 0; i < nr1; i++)
            {
                for (j = 0; j < nc2; j++)
                {
                    matrix[i][j].re = 0;
                    matrix[i][j].im = 0;
                    for (k = 0; k < nc1; k++)
                    {
                        matrix[i][j].re = matrix[i][j].re + (float)(matrix1re[i * nc1 + k] * matrix2re[k * nc2 + j] - matrix1im[i * nc1 + k] * matrix2im[k * nc2 + j]);
                        matrix[i][j].im = matrix[i][j].im + (float)(matrix1re[i * nc1 + k] * matrix2im[k * nc2 + j] + matrix1im[i * nc1 + k] * matrix2re[k * nc2 + j]);
                    }
                }
            }

        }
        /// <summary>
        /// Computes c1/c2 as c1·conj(c2)/|c2|². For example (1+2i)/(0+1i): den=1, re=1·0+2·1=2,
        /// im=2·0−1·1=−1, giving 2−i. When |c2|² &lt; 1e-20 the numerator is returned unchanged
        /// instead of dividing.
        /// </summary>
        public static void CalcComplexDiv(double cre1, double cim1, double cre2, double cim2, ref fcomplex fc)
        {
            double den, tempre, tempim;

            den = cre2 * cre2 + cim2 * cim2;

            if (den < 1e-20)
            {
                fc.re = (float)cre1;
                fc.im = (float)cim1;
                return;
            }

            tempre = cre1 * cre2 + cim1 * cim2;
            tempim = cim1 * cre2 - cre1 * cim2;
            fc.re = (float)(tempre / den);
            fc.im = (float)(tempim / den);
        }

        /// <summary>
        /// Double-precision form with the same near-zero rule: if |c2|² &lt; 1e-20 the result is
        /// c1.
        /// </summary>
        private void CalcComplexDiv(dcomplex c1, dcomplex c2, out dcomplex dc)
        {
            double den;
            den = c2.re * c2.re + c2.im * c2.im;
            if (den < 1e-20)
            {
                dc = c1;
                return;
            }
            dc.re = (c1.re * c2.re + c1.im * c2.im) / den;
            dc.im = (c1.im * c2.re - c1.re * c2.im) / den;
        }
        /// <summary>
        /// Complex product (a+bi)(c+di) = (ac−bd) + (ad+bc)i.
        /// </summary>
        private void CalcComplexMul(dcomplex c1, dcomplex c2, out dcomplex fc)
        {
            fc.re = c1.re * c2.re - c1.im * c2.im;
            fc.im = c1.re * c2.im + c1.im * c2.re;
        }
        /// <summary>
        /// Determinant by recursive cofactor expansion down column 0, so the cost grows factorially
        /// with n. For each row i the minor drops row i and column 0: rows above i copy directly
        /// and rows from i on shift up by one. Signs alternate +, −, + with i, so a 2×2 matrix
        /// yields a00·a11 − a10·a01. A 1×1 matrix returns its single entry.
        /// </summary>
        private dcomplex DetOfComplexMatrix(int n, dcomplex[][] a)
        {
            dcomplex[][] suba = new dcomplex[n][];
            int i, j, k, d;
            int e = 0;
            dcomplex r,h;
            for (i = 0; i < n; i++)
            {
                suba[i] = new dcomplex[n];
            }
            r.re = 0;
            r.im = 0;
            if (n == 1)
            {
                r = a[0][0];
                return r;
            }
            for (i = 0; i < n; i++)
            {
                if (i % 2 == 0)
                    e = 1;
                else
                    e = -1;
                for (j = 0; j < n - 1; j++)
                {
                    if (j < i)
                        d = 0;
                    else
                        d = 1;
                    for (k = 0; k < n - 1; k++)
                        suba[j][k] = a[j + d][k + 1];
                }
                // suba can be refilled for each i because the recursive call builds its own minor
                // and returns before the next refill.
                CalcComplexMul(a[i][0], DetOfComplexMatrix(n - 1, suba), out h);

                r.re = r.re + e * h.re;
                r.im = r.im + e * h.im;
            }
            return r;
        }
    }
}
