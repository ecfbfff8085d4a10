/*
 * Computes a single score from one block of sound samples by comparing band levels against
 * level-dependent thresholds. SetParam must run first: it fixes the sample rate and FFT size,
 * builds the window coefficients and sizes the averaging buffer that SPAnalysis reads. CalResult
 * then takes two paths. One path turns the overall RMS level into per-band thresholds (GetResult1,
 * GetResult2). The other windows and transforms the block, sums the spectrum into nine bands and
 * converts them to weighted dB (SPAnalysis, SPMeterWeighting, SPLWeighting). The
 * threshold-minus-level gaps are clamped per band, summed and scaled into the returned value.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// SPMeter의 interface files & function
    /// SPNBS는 Displacement Spectrum (Pa-> dB SPL로 conversion되기 전)
    /// </summary>
    public class LanguageDefinitionAlg
    {
        /// <summary>
        /// Reference amplitude, used with a 1e-06 factor, so dB values here are relative to 20e-6
        /// in the samples' own units.
        /// </summary>
        private const float RSP = 20.0f;
        private const float FreqWidth = 1.0f;

        /// <summary>
        /// Nine band centres. Their count sets the length of Lp and of every per-band array, and
        /// GetFreqIndex matches start and end frequencies against these entries.
        /// </summary>
        public static readonly float[] CenterFreq = new float[] {
            0.25f,
            0.5f,
            1.0f,
            2.0f,
            3.0f,
            4.0f,
            5.0f,
            6.0f,
            8.0f
        };

        /// <summary>
        /// Band edges in the same units as CenterFreq. SPMeterWeighting reads them in sequence: band i
        /// collects spectrum lines from entry i up to, but not including, entry i+1.
        /// </summary>
        private static readonly float[] CenterFreqLimit = new float[] {
            0.25f,
            0.35f,
            0.7f,
            1.4f,
            2.45f,
            3.5f,
            4.5f,
            5.5f,
            7f,
            9f
        };

        /// <summary>
        /// Added to band levels in SPLWeighting. Only the first CenterFreqCount (nine) entries are
        /// indexed there.
        /// </summary>
        private static readonly double[] CWeightValue = new double[] {
            -2.000,
            -1.300,
            -0.800,
            -0.500,
            -0.300,
            -0.200,
            -0.100,
            0.000,
            0.000,
            0.000,
            0.000,
            -0.100,
            -0.200,
            -0.300,
            -0.500,
            -0.800,
            -1.300,
            -2.000
        };

        /// <summary>
        /// Per-band offsets that GetResult2 shifts by the level-dependent amount. There is one per
        /// CenterFreq entry.
        /// </summary>
        private static readonly float[] ValueA = new float[]{
            27.1f,
           27.0f,
           23.3f,
           18.3f,
           13.8f,
           14.9f,
           15.0f,
           14.8f,
           14.4f
           };

        /// <summary>
        /// Per-band values subtracted from band levels in GetResult5. This array is indexed in step
        /// with CenterFreq.
        /// </summary>
        private static readonly float[] ValueB = new float[]{
            13.2f,
            13.6f,
            12.4f,
            11.7f,
            10.9f,
            10.4f,
            10.0f,
             9.5f,
             9.0f
           };

        private int m_FFTBlockSize;                         // FFT block 갯수
        private double m_SampleFreq;                         // sampling frequency

        private AVERAGE_TYPE m_nAveType;                     // 에버리지 방식
        /// <summary>
        /// Squared spectrum magnitudes, one per half-spectrum line, which SPAnalysis reads to build
        /// SPNBS. The length is set by SetParam.
        /// </summary>
        private double[] m_pAvetmp;                          // 평균을 낼때 계산된 값을 저장해 놓는 공간

        private WIN_TYPE m_nWinType;                         // Window 종류
        private double[] m_pwincoef;                         // Window 함수를 곱했을 때 나오는 계수들
        private float m_StartFreq;                        // Octave 시작주파수
        private float m_EndFreq;                          // Octave 끝주파수

        public int CenterFreqCount => CenterFreq.Length;

        /// <summary>
        /// Must be called before CalResult, because the later FFT block length has to equal
        /// nFFTSize and the window and buffer arrays are created only here.
        /// </summary>
        public void SetParam(float fs, int nFFTSize, WIN_TYPE nWinType, AVERAGE_TYPE nAveType, float startFreq, float endFreq)
        {
            double windowaux = 0;

            m_SampleFreq = fs;
            m_FFTBlockSize = nFFTSize;

            m_nWinType = nWinType;
            m_nAveType = nAveType;

            m_StartFreq = startFreq;
            m_EndFreq = endFreq;

            // Only the Kaiser window gets a nonzero shape parameter (6) passed to GetWinCoef.
            // Every other window type gets 0.
            if (m_nWinType == WIN_TYPE.WIN_TYPE_KAISER)
            {
                windowaux = 6;
            }
            else
            {
                windowaux = 0;
            }

            // The window is precomputed once per configuration, so SPAnalysis only multiplies each
            // sample by its coefficient.
            m_pwincoef = new double[nFFTSize];
            for (int i = 0; i < nFFTSize; i++)
            {
                m_pwincoef[i] = ComFunc.GetWinCoef(m_nWinType, nFFTSize, i, windowaux);
            }

            // m_pAvetmp 구성
            int nHalfSpecNum = ComFunc.GetHalfSpecNum(nFFTSize);

            // Starts at zero. When the averaging mode is not NONE, SPAnalysis never writes it, so
            // SPNBS keeps these contents.
            m_pAvetmp = new double[nHalfSpecNum];
            // Average 값 초기화
            for (int i = 0; i < nHalfSpecNum; i++)
            {
                m_pAvetmp[i] = 0;
            }
        }

        /// <summary>
        /// <para>
        ///           처리하고자 하는 신호, Noise신호가 들어갈 array을 생성하여 함수를 call합니다.
        /// </para>
        /// </summary>
        /// <param name="soundData">처리하고자하는 Data array pointer(소리 Data)</param>
        /// <param name="noiseData">Noise Data array pointer</param>
        public float CalResult(float[] soundData, float[] noiseData)
        {
            // Empty or null sound data, or noise data that is null or of a different length,
            // yields 0 instead of a score.
            if (soundData == null || soundData.Length == 0)
            {
                return 0;
            }
            if (noiseData == null || noiseData.Length != soundData.Length)
            {
                return 0;
            }

            // The level path: the overall level in dB picks a per-band threshold set.
            float result1 = GetResult1(soundData);
            var result2 = GetResult2(result1);

            float[] result6, result10;
            float result;

            double[] SPNBS, Lp;
            double Ptotal, PbandTotal;

            // Band totals from SPAnalysis are overwritten by SPMeterWeighting's out parameters on
            // the next line.
            SPAnalysis(soundData, m_StartFreq, m_EndFreq, out SPNBS, out Ptotal, out PbandTotal);
            // Start and end frequencies become band indices for the band-total sum. A value not
            // found in CenterFreq maps to index 0.
            SPMeterWeighting(SPNBS, GetFreqIndex(m_StartFreq), GetFreqIndex(m_EndFreq), 20.0, out Lp, out Ptotal, out PbandTotal);

            // Converts the nine weighted band levels to float for the float-based encoding steps.
            var result4_1 = new float[Lp.Length];
            for (int k = 0; k < Lp.Length; k++)
            {
                result4_1[k] = ((float)Lp[k]);
            }

            // The band level minus ValueB decides, in GetResult6, whether a band gets extra level
            // added.
            var result5 = GetResult5(result4_1);
            result6 = GetResult6(result5, ref result4_1);
            result10 = GetResult10(result6, result2);
            result = GetResult(result10);

            return result;
        }

        private static float GetResult1(float[] soundData)
        {
            // encoding part A1
            var length = soundData.Length;

            // Sums squares in double to limit rounding over long blocks.
            var result1 = 0.0;
            for (int i = 0; i < length; i++)
            {
                result1 = result1 + Math.Pow(soundData[i], 2);
            }

            // RMS level in dB re 20e-6. For example, an RMS of 0.02 gives 20*log10(0.02/2e-5) =
            // 60.
            result1 = 20 * Math.Log10(Math.Sqrt(result1 / length) / (RSP * 1e-06));

            return (float)result1;
        }

        private static float[] GetResult2(float result1)
        {
            // encoding part A2
            var result2 = new float[ValueA.Length];
            double temp;

            // Piecewise-linear remapping of the level. For example, 100 falls in the [100,105)
            // branch: 0.2*100+73 = 93. Levels outside 85 to 130 pass through unchanged.
            if ((result1 >= 85.0f) && (result1 < 90.0f))
            {
                temp = 0.6 * result1 + 34;
            }
            else if ((result1 >= 90.0f) && (result1 < 95.0f))
            {
                temp = 0.6 * result1 + 34;
            }
            else if ((result1 >= 95.0f) && (result1 < 100.0f))
            {
                temp = 0.4 * result1 + 53;
            }
            else if ((result1 >= 100.0f) && (result1 < 105.0f))
            {
                temp = 0.2 * result1 + 73;
            }
            else if ((result1 >= 105.0f) && (result1 < 110.0f))
            {
                temp = 0.2 * result1 + 73;
            }
            else if ((result1 >= 110.0f) && (result1 < 115.0f))
            {
                temp = 0.2 * result1 + 73;
            }
            else if ((result1 >= 115.0f) && (result1 < 120.0f))
            {
                temp = 0.2 * result1 + 73;
            }
            else if ((result1 >= 120.0f) && (result1 < 125.0f))
            {
                temp = 0.2 * result1 + 73;
            }
            else if ((result1 >= 125.0f) && (result1 <= 130.0f))
            {
                temp = 0.4 * result1 + 48;
            }
            else
            {
                temp = result1;
            }

            // Offset relative to 65. Continuing the example, 93-65 = 28, so band 0 becomes 27.1+28
            // = 55.1.
            float result1_1 = (float)(temp - 65);

            for (int i = 0; i < result2.Length; i++)
            {
                result2[i] = ValueA[i] + result1_1;
            }
            return result2;
        }

        private static float[] GetResult5(float[] result4_1)
        {
            // encoding part A5
            var result5 = new float[result4_1.Length];
            for (int i = 0; i < result5.Length; i++)
            {
                result5[i] = result4_1[i] - ValueB[i];
            }
            return result5;
        }

        private static float[] GetResult6(float[] result5,ref float[] result4_1)
        {
            // encoding part A6
            var result6 = new float[result5.Length];
            for (int i = 0; i < result5.Length; i++)
            {
                // Only the excess over 80 contributes, at one fifth. For example, result5 = 90
                // raises the band level by 2.
                if (result5[i] > 80)
                {
                    result6[i] = result4_1[i] + (float)((result5[i] - 80) * 0.2);
                }
                else
                {
                    result6[i] = result4_1[i];
                }
            }
            return result6;
        }

        private static float[] GetResult10(float[] result9, float[] result2)
        {
            // encoding part A 10
            var result10 = new float[result9.Length];
            for (int i = 0; i < result2.Length; i++)
            {
                // The gap between threshold and band level is clamped to [0,30]. A band at or
                // above its threshold contributes nothing.
                float dummy = result2[i] - result9[i];

                if (dummy <= 0)
                {
                    result10[i] = 0;
                }
                else if (dummy > 30)
                {
                    result10[i] = 30;
                }
                else
                {
                    result10[i] = dummy;
                }
            }

            return result10;
        }

        private static float GetResult(float[] result10)
        {
            //output값
            float result = 0;
            for (int i = 0; i < result10.Length; i++)
            {
                result += result10[i];
            }

            // With nine bands each capped at 30, the sum is at most 270, so the result is at most
            // 0.45.
            result = result / 600;
            return result;
        }

        /// <summary>
        /// Produces a single-sided amplitude spectrum of one block. It returns false and leaves
        /// SPNBS null if SetParam has not run or the block length differs from the FFT size.
        /// </summary>
        private bool SPAnalysis(float[] signal, double dbStartFreq, double dbEndFreq, out double[] SPNBS, out double TotalSPL, out double BandTotalSPL)
        {
            SPNBS = null;
            TotalSPL = 0;
            BandTotalSPL = 0;

            if (signal == null || m_pwincoef == null)
            {
                return false;
            }
            if (signal.Length != m_FFTBlockSize)
            {
                return false;
            }

            // The block mean is subtracted before windowing, so a DC offset does not leak into the
            // low lines.
            double mean = 0;
            for (int i = 0; i < signal.Length; i++)
            {
                mean += signal[i];
            }

            int length = signal.Length;
            mean = mean / length;


            var X = new dcomplex[length];
            for (int i = 0; i < length; i++)
            {
                X[i].re = (signal[i] - mean) * m_pwincoef[i];
                X[i].im = 0.0;
            }

            int nHalfSpecNum = ComFunc.GetHalfSpecNum(length);
            var absReal = new double[nHalfSpecNum];

            // In-place FFT on X. After this call X holds the complex spectrum.
            ComFunc.spfftc(X);

            //일단 스펙트럼 구함
            absReal[0] = Math.Sqrt(X[0].re * X[0].re + X[0].im * X[0].im) / length;

            // Bin 0 is divided directly by the length. The other bins are scaled by
            // ComFunc.amplitude.
            for (int i = 1; i < nHalfSpecNum; i++)
            {
                absReal[i] = ComFunc.amplitude(X[i], length);
            }

            var AVER_MODE = m_nAveType;

            // Only the NONE mode refreshes the buffer, with squared magnitudes. The square root
            // below then returns the plain amplitudes.
            if (AVER_MODE == AVERAGE_TYPE.AVERAGE_MODE_NONE)
            {
                for (int j = 0; j < nHalfSpecNum; j++)
                {
                    m_pAvetmp[j] = absReal[j] * absReal[j];
                }
            }

            SPNBS = new double[nHalfSpecNum];
            for (int i = 0; i < nHalfSpecNum; i++)
            {
                SPNBS[i] = Math.Sqrt(m_pAvetmp[i]);
            }

            double power = 0;
            TotalSPL = Math.Sqrt(power / ComFunc.GetWinBandCoef(m_nWinType));
            if (TotalSPL < 1e-20)
            {
                TotalSPL = 0;
            }

            BandTotalSPL = Math.Sqrt(power / ComFunc.GetWinBandCoef(m_nWinType));
            if (BandTotalSPL < 1e-20)
            {
                BandTotalSPL = 0;
            }

            return true;
        }

        private void SPMeterWeighting(double[] SPNBS, int ndnpos, int nuppos, double RSP, out double[] Lp, out double TotalSPL, out double BandTotalSPL)
        {
            Lp = null;
            TotalSPL = 0;
            BandTotalSPL = 0;

            // Converts the reference to the sample units. SPLWeighting squares it to 4e-10, the
            // power floor that maps to 0 dB.
            double rsp = RSP * 1e-06;
            int upper = 1;
            int lower = 0;
            int pos = 0;
            double x = 0;

            int halfSampleCount = ComFunc.GetHalfSpecNum(m_FFTBlockSize);
            // Divides the caller's SPNBS array in place by the square root of the window's band
            // coefficient.
            double winBand = Math.Sqrt(ComFunc.GetWinBandCoef(m_nWinType));
            for (int j = 0; j < halfSampleCount; j++)
            {
                SPNBS[j] /= winBand;
            }

            double[] k;
            // k gives the frequency of each spectrum line and is compared against CenterFreqLimit,
            // so both must use the same units.
            ComFunc.F_Conversion(m_SampleFreq, out k, m_FFTBlockSize);

            int length = CenterFreqCount;
            Lp = new double[length];
            for (int i = 0; i < length; i++)
            {
                Lp[i] = 0;
            }

            // Lines below the current lower edge are skipped. Lines inside the band are
            // accumulated. The first line at or above the upper edge stores the band sum and moves
            // on to the next band's edges without advancing pos.
            while (pos < halfSampleCount && upper < CenterFreqLimit.Length)
            {
                if (k[pos] < CenterFreqLimit[lower])
                {
                    pos++;
                }
                else if (k[pos] >= CenterFreqLimit[lower] && k[pos] < CenterFreqLimit[upper])
                {
                    x += SPNBS[pos] * SPNBS[pos];
                    pos++;
                }
                else if (k[pos] >= CenterFreqLimit[upper])
                {
                    // For example, with lines at 0.2, 0.3 and 0.5: 0.2 is skipped, 0.3 adds to
                    // band 0, 0.5 closes band 0, then sums into band 1 after the switch.
                    Lp[lower] = x;
                    x = 0;
                    lower += 1;
                    upper += 1;
                }
            }

            // When the spectrum runs out mid-band, the partial sum is still stored, and the
            // remaining band slots stay 0.
            if (pos >= halfSampleCount && lower < CenterFreqLimit.Length)
            {
                Lp[lower] = x;
            }

            // Lp holds summed powers here. After this call it holds weighted dB values.
            SPLWeighting(length, CWeightValue, ndnpos, nuppos, rsp, Lp, ref TotalSPL, ref BandTotalSPL);

            // A sample rate too low to cover even the first band edge gives -1, and all bands are
            // cleared.
            int upFreqIndex = GetUpFreqIndex(m_SampleFreq);
            if (upFreqIndex < 0)
            {
                for (int i = 0; i < Lp.Length; i++)
                {
                    Lp[i] = 0;
                }
                return;
            }

            // Bands above the usable upper limit, and bands whose weighted level went negative,
            // are reported as 0.
            for (int i = 0; i < Lp.Length; i++)
            {
                if (Lp[i] < 0 || i > upFreqIndex)
                {
                    Lp[i] = 0;
                }
            }
        }

        /// <summary>
        /// Converts band powers to dB re rsp and adds the per-band weight. It also computes the
        /// energetic sum over all bands and over ndnpos..nuppos inclusive.
        /// </summary>
        private static void SPLWeighting(int length, double[] valWeight, int ndnpos, int nuppos, double rsp, double[] Lp, ref double TotalSPL, ref double BandTotalSPL)
        {
            double sum = 0;
            double bb = rsp * rsp;

            for (int i = 0; i < length; i++)
            {
                // Powers below the reference floor are raised to it, so Log10 never sees zero. A
                // floored band becomes 0 dB plus its weight.
                if (Lp[i] < bb)
                {
                    Lp[i] = bb;
                }
                // For example, a power of 4e-8 against 4e-10 gives 10*log10(100) = 20 dB, and then
                // the weight is added.
                Lp[i] = 10 * Math.Log10(Lp[i] / bb) + valWeight[i];
                sum += Math.Pow(10, 0.1 * Lp[i]);
            }

            TotalSPL = 10 * Math.Log10(sum);
            if (TotalSPL < 1e-20)
            {
                TotalSPL = 0;
            }

            sum = 0;
            // The inclusive range must lie within Lp. GetFreqIndex only returns indices 0 to 8.
            for (int i = ndnpos; i <= nuppos; i++)
            {
                sum += Math.Pow(10, 0.1 * Lp[i]);
            }

            BandTotalSPL = 10 * Math.Log10(sum);
            if (BandTotalSPL < 1e-20)
            {
                BandTotalSPL = 0;
            }
        }

        /// <summary>
        /// Returns the index whose centre is within 1e-05 of the argument, or 0 when none matches.
        /// </summary>
        private static int GetFreqIndex(float centerFreq)
        {
            int index = 0;
            for (int i = 0; i < CenterFreq.Length; i++)
            {
                if (Math.Abs(centerFreq - CenterFreq[i]) < 1e-05)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Returns the index just below the first band edge at or above fs/2.56. For example, fs =
        /// 10 gives 3.90625, the first edge at or above it is 4.5 at index 6, so 5 is returned. If
        /// no edge qualifies, the last edge index is returned.
        /// </summary>
        private int GetUpFreqIndex(double fs)
        {
            double condition = fs / 2.56;
            int upFreqIndex = CenterFreqLimit.Length - 1;
            for (int i = 0; i < CenterFreqLimit.Length; i++)
            {
                if (condition <= CenterFreqLimit[i])
                {
                    upFreqIndex = i - 1;
                    break;
                }
            }

            return upFreqIndex;
        }
    }
}
