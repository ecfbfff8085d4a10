/*
 * Estimates sound intensity from two pressure signals recorded a set distance apart, frame by
 * frame, and reports it per octave, third-octave or 1/24-octave band together with the pressure
 * level of the two channels. The static entry points cut the signals into overlapping frames,
 * build one instance and call SetParams before feeding it each frame. The instance keeps running
 * averages in its own buffer and in the two AcousticsSP analyzers, so every frame updates all
 * three. Because each frame's results overwrite the previous ones, the returned values are those
 * of the last frame, which hold the average so far.
 */
using System;

namespace Algorithm
{
    public class AcousticsSI
    {
        /// <summary>
        /// Count used by linear averaging; it starts at 1 so the first frame is taken as it is.
        /// </summary>
        private int m_nAvetimes = 1;

        private int m_nfft = 1024;
        private int m_nhalfspec = 401;
        private double m_fs = 1000.0;
        private double m_BETA = 0.0;
        private double m_Distance = 12.0;
        private WIN_TYPE m_nWinType = WIN_TYPE.WIN_TYPE_RECTANGLE;
        private AVERAGE_TYPE m_nAveType = AVERAGE_TYPE.AVERAGE_MODE_NONE;


        /// <summary>
        /// Window coefficients for one frame; null until SetParams runs, so the instance methods
        /// need SetParams first.
        /// </summary>
        private double[] m_pwincoef = null;
        /// <summary>
        /// Averaged intensity spectrum shared across frames, one value per half-spectrum bin;
        /// SetParams and ResetAvetimes zero it.
        /// </summary>
        private double[] m_pAvetmp = null;


        /// <summary>
        /// One pressure analyzer per channel; each keeps its own average, set up in SetParams.
        /// </summary>
        private AcousticsSP sp1 = new AcousticsSP();
        private AcousticsSP sp2 = new AcousticsSP();

        /// <summary>
        /// Demonstration run with a 20 Hz sine on one channel and a 40 Hz sine on the other: 10000
        /// samples with 256-point frames and no overlap give 39 frames. The results are not used
        /// afterwards.
        /// </summary>
        public static void exampleSI()
        {
            float fs = 1000.0F;
            int FFTNUM = 256;
            WIN_TYPE nWinType = WIN_TYPE.WIN_TYPE_RECTANGLE;
            AVERAGE_TYPE nAveType = AVERAGE_TYPE.AVERAGE_MODE_LINEAR;
            int nOverlap = 0;
            double dbdistance = 1;
            OCTAVE_TYPE nBandType = OCTAVE_TYPE.TYPE_ONE_OCTAVE;
            WEIGHT_TYPE nWeightType = WEIGHT_TYPE.WEIGHT_TYPE_NONE;
            int ndnpos = 0;
            int nuppos = 10;
            double RSI = 1.0;
            double RSP = 20.0;
            bool bIsChooseNegative = false;

            int datalen = 10000;

            float[] s1 = new float[datalen];
            float[] s2 = new float[datalen];


            for (int i = 0; i < datalen; i++)
            {
                s1[i] = (float)Math.Sin(2 * Math.PI * 20 * i / fs);
                s2[i] = (float)Math.Sin(2 * Math.PI * 40 * i / fs);
            }

            bool[] pbisplus = null;
            double[] Liwithsign, Li, DeltaPI0, Ld;
            double TotalSIL, BandTotalSIL;

            SIAnalysis(fs, FFTNUM, nWinType, nAveType, nOverlap,
                        dbdistance, nBandType, nWeightType, ndnpos, nuppos, RSI, RSP, bIsChooseNegative,
                        s1, s2, out pbisplus, out Liwithsign, out Li, out DeltaPI0, out Ld, out TotalSIL, out BandTotalSIL);
        }

        /// <summary>
        /// Returns false on null or unequal-length signals, on signals shorter than one frame, or
        /// as soon as any frame fails; the outputs then hold whatever the failing call set.
        /// </summary>
        public static bool SIAnalysis(float fs, int nFFTSize, WIN_TYPE nWinType, AVERAGE_TYPE nAveType, int nOverlap,
                                      double dbdistance, OCTAVE_TYPE nBandType, WEIGHT_TYPE nWeightType, int ndnpos, int nuppos, double RSI, double RSP, bool bIsChooseNegative,
                                      float[] signal1, float[] signal2,
                                      out bool[] pbisplus, out double[] Liwithsign, out double[] Li,
                                      out double[] DeltaPI0, out double[] Ld, out double TotalSIL, out double BandTotalSIL)

        {
            pbisplus = null;
            Liwithsign = null;
            Li = null;
            DeltaPI0 = null;
            Ld = null;
            TotalSIL = 0;
            BandTotalSIL = 0;

            if (signal1 == null || signal2 == null || signal1.Length != signal2.Length)
            {
                return false;
            }

            int datalen = signal1.Length;
            if (datalen < nFFTSize) return false;

            // nOverlap is a percentage of the frame, and it must stay below 100 so the hop is
            // positive. Example: 256-point frames at 50 % give an overlap of 128 and a hop of 128,
            // so 10000 samples give (10000-128)/128 = 77 frames.
            int nOverlapnum = nFFTSize * nOverlap / 100;
            // This count makes sure the last frame, starting at hop*(AveNum-1), ends within the
            // data.
            int AveNum = (datalen - nOverlapnum) / (nFFTSize - nOverlapnum);

            float[] pf1 = new float[nFFTSize];
            float[] pf2 = new float[nFFTSize];
            AcousticsSI aSI = new AcousticsSI();
            aSI.SetParams(fs, nFFTSize, nOverlap, nWinType, nAveType, dbdistance);

            for (int i = 0; i < AveNum; i++)
            {
                Array.Copy(signal1, (nFFTSize - nOverlapnum) * i, pf1, 0, nFFTSize);
                Array.Copy(signal2, (nFFTSize - nOverlapnum) * i, pf2, 0, nFFTSize);
                if (!aSI.SIAnalysis(pf1, pf2,
                        nBandType, nWeightType, ndnpos, nuppos, RSI, RSP, bIsChooseNegative,
                        out pbisplus, out Liwithsign, out Li,
                        out DeltaPI0, out Ld, out TotalSIL, out BandTotalSIL))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Same framing as the overload above, but it returns only the averaged intensity spectrum
        /// of the last frame, before any band summing.
        /// </summary>
        public static bool SIAnalysis(float fs, int nFFTSize, WIN_TYPE nWinType, AVERAGE_TYPE nAveType, int nOverlap,
                                      double dbdistance,
                                      float[] signal1, float[] signal2,
                                      out double[] SINBS)
        {
            SINBS = null;
            if (signal1 == null || signal2 == null || signal1.Length != signal2.Length)
            {
                return false;
            }
            int datalen = signal1.Length;
            if (datalen < nFFTSize) return false;

            int nOverlapnum = nFFTSize * nOverlap / 100;
            int AveNum = (datalen - nOverlapnum) / (nFFTSize - nOverlapnum);

            float[] pf1 = new float[nFFTSize];
            float[] pf2 = new float[nFFTSize];
            AcousticsSI aSI = new AcousticsSI();
            aSI.SetParams(fs, nFFTSize, nOverlap, nWinType, nAveType, dbdistance);

            for (int j = 0; j < AveNum; j++)
            {
                Array.Copy(signal1, (nFFTSize - nOverlapnum) * j, pf1, 0, nFFTSize);
                Array.Copy(signal2, (nFFTSize - nOverlapnum) * j, pf2, 0, nFFTSize);
                if (!aSI.SIAnalysis(pf1, pf2, out SINBS))
                    return false;
            }

            return true;
        }

        public AcousticsSI()
        {
        }

        /// <summary>
        /// Restarts averaging for both pressure analyzers and the intensity buffer. It fails if an
        /// analyzer fails or if SetParams has not yet sized the buffer.
        /// </summary>
        public bool ResetAvetimes()
        {
            if (!sp1.ResetAvetimes())
            {
                return false;
            }

            if (!sp2.ResetAvetimes())
            {
                return false;
            }

            if (m_pAvetmp == null)
            {
                return false;
            }

            if (m_pAvetmp.Length != m_nhalfspec)
            {
                return false;
            }

            m_nAvetimes = 1;

            for (int i = 0; i < m_nhalfspec; i++)
            {
                m_pAvetmp[i] = 0;
            }

            return true;
        }

        /// <summary>
        /// Must run before any analysis. It precomputes the window, sizes and zeros the average
        /// buffer from the FFT size, and sets up both channel analyzers with the same frame
        /// settings.
        /// </summary>
        public void SetParams(float fs, int nFFTSize, int overLap, WIN_TYPE nWinType, AVERAGE_TYPE nAveType, double dbdistance = 12.0)
        {
            m_fs = fs;
            m_nfft = nFFTSize;
            m_nWinType = nWinType;
            m_nAveType = nAveType;

            if (m_nWinType == WIN_TYPE.WIN_TYPE_KAISER)
            {
                m_BETA = 6.0; // determines the sidelobe attenuation of the window;
            }
            else
            {
                m_BETA = 0.0;
            }
            m_Distance = dbdistance;

            // The window is evaluated once here and applied to every frame by the private
            // SIAnalysis.
            m_pwincoef = new double[m_nfft];
            for (int k = 0; k < m_nfft; k++)
            {
                m_pwincoef[k] = ComFunc.GetWinCoef(m_nWinType, m_nfft, k, m_BETA);
            }

            m_nhalfspec = ComFunc.GetHalfSpecNum(m_nfft);
            m_pAvetmp = new double[m_nhalfspec];
            for (int t = 0; t < m_nhalfspec; t++)
            {
                m_pAvetmp[t] = 0;
            }
            m_nAvetimes = 1;

            sp1.SetParams(fs, nFFTSize, overLap, nWinType, nAveType, 125);
            sp2.SetParams(fs, nFFTSize, overLap, nWinType, nAveType, 125);
        }


        /// <summary>
        /// Analyzes one frame of both channels. Each call advances the average in sp1, sp2 and the
        /// intensity buffer once. Outputs stay null or zero when it returns false.
        /// </summary>
        public bool SIAnalysis(float[] signal1, float[] signal2,
                               OCTAVE_TYPE nBandType, WEIGHT_TYPE nWeightType, int ndnpos, int nuppos, double RSI, double RSP, bool bIsChooseNegative,
                               out bool[] pbisplus, out double[] Liwithsign, out double[] Li,
                               out double[] DeltaPI0, out double[] Ld, out double TotalSIL, out double BandTotalSIL)
        {
            Liwithsign = null;
            Li = null;
            DeltaPI0 = null;
            Ld = null;
            pbisplus = null;
            TotalSIL = 0;
            BandTotalSIL = 0;

            double[] spectrum = null;
            double sps, sppeak;
            // Passes 0 and m_fs/2.56 as the frequency range of the first channel's pressure
            // spectrum.
            if (!sp1.SPAnalysis(signal1, 0, m_fs / 2.56, out spectrum, out sps, out sppeak))
                return false;

            double[] SINBS = null;
            // Despite its name, SINBS here holds the band values of the first channel's pressure.
            sp1.SPMeterWeighting(spectrum, nBandType, nWeightType, ndnpos, nuppos, RSP, out SINBS, out sps, out sppeak);
            if (SINBS == null)
                return false;

            spectrum = null;
            if (!sp2.SPAnalysis(signal2, 0, m_fs / 2.56, out spectrum, out sps, out sppeak))
                return false;

            double[] DeltaPI = null;
            sp2.SPMeterWeighting(spectrum, nBandType, nWeightType, ndnpos, nuppos, RSP, out DeltaPI, out sps, out sppeak);
            if (DeltaPI == null)
            {
                return false;
            }
            else if (DeltaPI.Length != SINBS.Length)
            {
                return false;
            }

            // average sound pressure level of both channels
            double[] SINBS_tmp = new double[SINBS.Length];
            for (int j = 0; j < SINBS.Length; j++)
            {
                // Arithmetic mean of the two channels' band values, e.g. 80 and 84 give 82.
                SINBS_tmp[j] = (SINBS[j] + DeltaPI[j]) / 2;
            }

            double[] SISpectrum;
            // The intensity spectrum comes from the same frame; the private overload checks that
            // it has exactly m_nfft samples.
            if (!SIAnalysis(signal1, signal2, out SISpectrum))
                return false;

            double[] LIn;
            SIMeterWeighting(SISpectrum, nBandType, nWeightType, ndnpos, nuppos, RSI, bIsChooseNegative,
                            out pbisplus, out Li, out LIn, out TotalSIL, out BandTotalSIL);

            if (LIn == null)
            {
                return false;
            }

            if (LIn.Length != SINBS_tmp.Length)
            {
                return false;
            }

            DeltaPI0 = new double[LIn.Length];
            Ld = new double[LIn.Length];
            for (int j = 0; j < LIn.Length; j++)
            {
                // Pressure minus the size of the intensity band value, floored at 0. Example: 82 -
                // 75 gives 7, and 82 - 60 gives 22.
                DeltaPI0[j] = SINBS_tmp[j] - Math.Abs(LIn[j]);
                if (DeltaPI0[j] < 0)
                    DeltaPI0[j] = 0;

                // Subtracts 10 and floors at 0, so 7 becomes 0 and 22 becomes 12.
                Ld[j] = DeltaPI0[j] - 10.0;
                if (Ld[j] < 0)
                    Ld[j] = 0;
            }

            // Li has already been cleared of negatives, so the sign comes only from pbisplus,
            // which is true where the band's signed sum was positive.
            Liwithsign = new double[Li.Length];
            for (int j = 0; j < Li.Length; j++)
            {
                if (pbisplus[j])
                    Liwithsign[j] = Li[j];
                else
                    Liwithsign[j] = -Li[j];
            }

            return true;
        }

        /// <summary>
        /// Turns one frame pair into an intensity spectrum and folds it into m_pAvetmp according to
        /// the averaging type. Returns a copy, so callers cannot change the running average.
        /// </summary>
        private bool SIAnalysis(float[] signal1, float[] signal2, out double[] SINBS)
        {
            SINBS = null;
            if (signal1 == null || signal2 == null || signal1.Length != signal2.Length)
            {
                return false;
            }
            if (signal1.Length != m_nfft)
            {
                return false;
            }

            double meanfft;
            double meanabs;
            dcomplex[] fft0, fft1;

            fft0 = new dcomplex[m_nfft];
            fft1 = new dcomplex[m_nfft];

            // Each channel's mean is removed before windowing so the DC offset does not spread
            // into nearby bins.
            meanfft = meanabs = 0;
            for (int i = 0; i < m_nfft; i++)
            {
                meanfft = meanfft + signal1[i];
                meanabs = meanabs + signal2[i];
            }
            meanfft = meanfft / m_nfft;
            meanabs = meanabs / m_nfft;

            for (int i = 0; i < m_nfft; i++)
            {
                fft0[i].re = (signal1[i] - meanfft) * m_pwincoef[i];
                fft0[i].im = 0;
                fft1[i].re = (signal2[i] - meanabs) * m_pwincoef[i];
                fft1[i].im = 0;
            }

            // The transforms work in place on fft0 and fft1.
            ComFunc.spfftc(fft0);
            ComFunc.spfftc(fft1);

            // imaginary part of the cross spectrum, scaled by air density and microphone distance
            double[] SPSI_tmp = new double[m_nhalfspec];
            // Bin 0 is fixed at 0, and the loop below starts at 1, because it divides by the bin
            // index.
            SPSI_tmp[0] = 0;
            double rhodistance = 2 * Math.PI * m_Distance * 1.205;

            double tmp;
            for (int i = 1; i < m_nhalfspec; i++)
            {
                // With X0 = a+ib and X1 = c+id this is a·d − b·c, the imaginary part of
                // conj(X0)·X1, doubled for the one-sided spectrum and divided by N squared.
                tmp = 2 * (fft0[i].re * fft1[i].im - fft0[i].im * fft1[i].re)
                        / m_nfft / m_nfft;
                // Divides by the bin index i times 2π·distance·1.205, not by a frequency in hertz.
                SPSI_tmp[i] = tmp / (rhodistance * i);
            }

            // Average Process
            switch (m_nAveType)
            {
                case AVERAGE_TYPE.AVERAGE_MODE_NONE:
                    Array.Copy(SPSI_tmp, m_pAvetmp, m_nhalfspec);
                    break;

                case AVERAGE_TYPE.AVERAGE_MODE_LINEAR:
                    for (int i = 0; i < m_nhalfspec; i++)
                    {
                        // Running mean: with n = 1 the value becomes x1, and with n = 2 it becomes
                        // (x1+x2)/2, without keeping a separate sum.
                        m_pAvetmp[i] += (SPSI_tmp[i] - m_pAvetmp[i]) / m_nAvetimes;
                    }
                    m_nAvetimes++;
                    break;

                case AVERAGE_TYPE.AVERAGE_MODE_EXPONENT:
                    break;

                case AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD:
                    // Keeps the per-bin maximum; since the buffer starts at zeros, a bin whose
                    // values stay negative keeps 0.
                    for (int i = 0; i < m_nhalfspec; i++)
                    {
                        if (m_pAvetmp[i] < SPSI_tmp[i])
                        {
                            m_pAvetmp[i] = SPSI_tmp[i];
                        }
                    }
                    break;
            }

            SINBS = new double[m_nhalfspec];
            Array.Copy(m_pAvetmp, SINBS, m_nhalfspec);

            return true;
        }

        /// <summary>
        /// Converts the intensity spectrum into band values. Li holds the signed sum of each band
        /// and LIn the sum of the absolute values. Both are weighted, and bands above the usable
        /// upper frequency or below zero are set to 0. For an unknown band type all outputs stay
        /// null.
        /// </summary>
        private void SIMeterWeighting(double[] SINBS, OCTAVE_TYPE nBandType, WEIGHT_TYPE nWeightType,
                                      int ndnpos, int nuppos, double RSI, bool bIsChooseNegative,
                                      out bool[] pbisplus, out double[] Li, out double[] LIn,
                                      out double TotalSIL, out double BandTotalSIL)
        {
            Li = null;
            LIn = null;
            pbisplus = null;
            TotalSIL = 0;
            BandTotalSIL = 0;

            // Reference value passed to the weighting routine, RSI scaled by 1e-6.
            double i2 = RSI * 0.000001;

            double deltaomega = Math.Sqrt(ComFunc.GetWinBandCoef(m_nWinType));
            for (int i = 0; i < m_nhalfspec; i++)
            {
                // Divides the caller's array in place by the square root of the window's band
                // coefficient.
                SINBS[i] /= deltaomega;
            }

            double[] f = null;
            ComFunc.F_Conversion(m_fs, out f, m_nfft);

            int nFs;
            double[] valWeight;
            if (nBandType == OCTAVE_TYPE.TYPE_ONE_OCTAVE) // 1/1 oct
            {
                nFs = 11;
                Li = new double[nFs];
                LIn = new double[nFs];
                pbisplus = new bool[nFs];
                SumBandEnergy(SINBS, f, m_nhalfspec, AcousticsConst.limit, nFs, Li, LIn, pbisplus);
                valWeight = GetWeightTable(nWeightType, true);
            }
            else if (nBandType == OCTAVE_TYPE.TYPE_THIRD_OCTAVE) // 1/3 oct
            {
                nFs = 31;
                Li = new double[nFs];
                LIn = new double[nFs];
                pbisplus = new bool[nFs];
                SumBandEnergy(SINBS, f, m_nhalfspec, AcousticsConst.ot_limit, nFs, Li, LIn, pbisplus);
                valWeight = GetWeightTable(nWeightType, false);
            }
            else if (nBandType == OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE) // 1/24 oct
            {
                nFs = 120;
                Li = new double[nFs];
                LIn = new double[nFs];
                pbisplus = new bool[nFs];
                SumBandEnergy(SINBS, f, m_nhalfspec, GetTwentyFourthLimits(), nFs, Li, LIn, pbisplus);
                // For 1/24 octave this passes false, so it uses the third-octave weighting tables.
                valWeight = GetWeightTable(nWeightType, false);
            }
            else
            {
                return;
            }

            // An unknown weighting type yields a null table, and then weighting is skipped and
            // totals stay 0.
            if (valWeight != null)
            {
                ComFunc.SILWeighting(nFs, valWeight, ndnpos, nuppos, i2, LIn);
                ComFunc.SILWeighting(nFs, valWeight, ndnpos, nuppos, i2, bIsChooseNegative, Li, ref TotalSIL, ref BandTotalSIL);
            }

            // clear negative values and bands above the highest usable frequency
            int fupindex = ComFunc.GetUpFreqIndex(m_fs, nBandType);
            for (int t = 0; t < Li.Length; t++)
            {
                if (fupindex < 0 || t > fupindex || Li[t] < 0)
                    Li[t] = 0;
            }
            for (int u = 0; u < LIn.Length; u++)
            {
                if (fupindex < 0 || u > fupindex || LIn[u] < 0)
                    LIn[u] = 0;
            }
        }


        /// <summary>
        /// Static variant that only sums bands and divides each band sum by RSI² × 1e-12; no
        /// weighting or clearing. It divides SINBS in place and leaves Li null for an unknown band
        /// type.
        /// </summary>
        public static void SIMeterWeighting(double[] SINBS, int nfft, float fs, WIN_TYPE nWinType,
                                       OCTAVE_TYPE nBandType, double RSI,
                                       out double[] Li)
        {
            Li = null;

            double a = RSI * RSI * 1e-12;

            double deltaomega = Math.Sqrt(ComFunc.GetWinBandCoef(nWinType));
            int m_nhalfspec = ComFunc.GetHalfSpecNum(nfft);
            for (int i = 0; i < m_nhalfspec; i++)
            {
                SINBS[i] /= deltaomega;
            }

            double[] f = null;
            ComFunc.F_Conversion(fs, out f, nfft);

            if (nBandType == OCTAVE_TYPE.TYPE_ONE_OCTAVE) // 1/1 oct
            {
                Li = new double[11];
                SumBandEnergy(SINBS, f, m_nhalfspec, AcousticsConst.limit, 11, Li, null, null);
            }
            else if (nBandType == OCTAVE_TYPE.TYPE_THIRD_OCTAVE) // 1/3 oct
            {
                Li = new double[31];
                SumBandEnergy(SINBS, f, m_nhalfspec, AcousticsConst.ot_limit, 31, Li, null, null);
            }
            else if (nBandType == OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE) // 1/24 oct
            {
                Li = new double[120];
                SumBandEnergy(SINBS, f, m_nhalfspec, GetTwentyFourthLimits(), 120, Li, null, null);
            }

            if (Li == null)
            {
                return;
            }

            for (int n = 0; n < Li.Length; n++)
            {
                Li[n] /= a;
            }
        }

        /// <summary>
        /// Walks bins and bands together. limits holds nFs+1 edges, and band k covers [limits[k],
        /// limits[k+1]). A bin at or above the upper edge closes the band without being consumed,
        /// so it is tested again against the next band. Example: edges 10, 20, 40 with bins at 0,
        /// 5, 10, 15, 20: the bins at 0 and 5 are skipped, 10 and 15 go to band 0, and 20 closes it
        /// and starts band 1.
        /// </summary>
        private static void SumBandEnergy(double[] SINBS, double[] f, int nhalfspec, double[] limits, int nFs,
                                          double[] Li, double[] LIn, bool[] pbisplus)
        {
            int low = 0;
            int up = 1;
            int i = 0;
            double sum = 0;
            double sumabs = 0;

            while (i < nhalfspec && up <= nFs)
            {
                if (f[i] < limits[low])
                {
                    i++;
                }
                else if (f[i] < limits[up])
                {
                    sum += SINBS[i];
                    sumabs += Math.Abs(SINBS[i]);
                    i++;
                }
                else
                {
                    Li[low] = sum;
                    if (LIn != null)
                        LIn[low] = sumabs;
                    if (pbisplus != null && sum > 0)
                        pbisplus[low] = true;

                    sum = 0;
                    sumabs = 0;
                    low++;
                    up++;
                }
            }

            // If the bins run out inside a band, its partial sums are stored, but its sign flag is
            // left false. Later bands keep the zeros of their fresh arrays.
            if (i >= nhalfspec && low < nFs)
            {
                Li[low] = sum;
                if (LIn != null)
                    LIn[low] = sumabs;
            }
        }

        /// <summary>
        /// Builds 121 edges for the 120 centres: each lower edge is a centre times a factor below
        /// 1, and the top edge is the last centre times a factor above 1.
        /// </summary>
        private static double[] GetTwentyFourthLimits()
        {
            double[] limits = new double[121];
            for (int t = 0; t < 120; t++)
            {
                limits[t] = AcousticsConst.twentyfour[t] * 0.985711900900616;
            }
            limits[120] = AcousticsConst.twentyfour[119] * 1.014495208068736;
            return limits;
        }

        /// <summary>
        /// Picks the one-octave or third-octave table for the weighting type, and returns null for
        /// any other type.
        /// </summary>
        private static double[] GetWeightTable(WEIGHT_TYPE nWeightType, bool bOneOctave)
        {
            switch (nWeightType)
            {
                case WEIGHT_TYPE.WEIGHT_TYPE_NONE:
                    return bOneOctave ? AcousticsConst.valZWeight : AcousticsConst.ot_valZWeight;
                case WEIGHT_TYPE.WEIGHT_TYPE_A:
                    return bOneOctave ? AcousticsConst.valAWeight : AcousticsConst.ot_valAWeight;
                case WEIGHT_TYPE.WEIGHT_TYPE_B:
                    return bOneOctave ? AcousticsConst.valBWeight : AcousticsConst.ot_valBWeight;
                case WEIGHT_TYPE.WEIGHT_TYPE_C:
                    return bOneOctave ? AcousticsConst.valCWeight : AcousticsConst.ot_valCWeight;
                case WEIGHT_TYPE.WEIGHT_TYPE_D:
                    return bOneOctave ? AcousticsConst.valDWeight : AcousticsConst.ot_valDWeight;
                default:
                    return null;
            }
        }
    }
}
