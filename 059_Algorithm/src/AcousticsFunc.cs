/*
 * Turns multichannel acoustic recordings into band levels and derived acoustic indicators. The
 * first group builds a grid of points on a plane facing a sensor array: CalcRowsAndCols sizes the
 * grid, CalcTimeDelay fills per-point, per-sensor sample delays, JudgeTimeDelay checks that enough
 * samples remain after the largest delay, and CalcTimeData averages the delay-aligned channels for
 * one point. The pressure group averages band levels over measurement points, optionally weighted
 * by area, then subtracts the K1 and K2 corrections to reach a surface level and adds area to
 * reach sound power. CalcNormCoef, GetNormLw and GetSpecialLw shift power levels for temperature
 * and pressure. The intensity group sums signed band levels and computes the F1 to F4 spread
 * indicators, and the last methods give block A-weighted levels, percentile statistics and
 * loudness.
 */
using System;
using System.Runtime.CompilerServices;
namespace Algorithm
{
    /// <summary>
    /// Every member is static and there are no fields, so no state is shared between calls. Each
    /// method takes its inputs as arguments and hands results back through return values or out/ref
    /// parameters. A multi-step computation therefore depends only on feeding one method's outputs
    /// into the next, for example LpAve into GetK1 and SPProjectEasyCalcLpSurface, then LpSurface
    /// into SPProjectEasyCalcSPower.
    /// </summary>
    public class AcousticsFunc
    {
        /// <summary>
        /// Counts grid points on each axis with both edges included: steps that fit, plus one. With
        /// height 1.0 and step 0.1, the float quotient can fall just below 10. The 0.000001 nudge
        /// lifts it back to 10 before truncation, giving 11 rows. A width of 1.05 gives 10.5,
        /// truncated to 10, so 11 columns; CalcTimeDelay then moves the last column onto the true
        /// edge.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalcRowsAndCols(float fltHeight, float fltWidth, float fltStep, ref int nRows, ref int nCols)
        {
            nRows = ((int)((fltHeight / fltStep) + 0.000001f)) + 1;
            nCols = ((int)((fltWidth / fltStep) + 0.000001f)) + 1;
        }

        /// <summary>
        /// Fills nTimeDelay[row][column][sensor] with the whole-sample travel delay from each grid
        /// point to each sensor and returns the largest delay. The caller allocates the jagged
        /// array as nRows × nCols × nSensorNum, using the counts from CalcRowsAndCols. pXdata and
        /// pYdata must each hold at least nSensorNum sensor coordinates. The return value is meant
        /// for JudgeTimeDelay, and one row of delays per point is meant for CalcTimeData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CalcTimeDelay(int[][][] nTimeDelay, int nRows, int nCols, int nSensorNum, double[] pXdata, double[] pYdata,
                                float fltHeight,float fltWidth, float fltStep, float fltDistance, float fltFs)
        {
            double dbldeltaDis;
            int ntimedelaymax = 0;
            // Factor that turns a path length into samples: fs / 100 / 343, where 331 + 0.6 × 20 =
            // 343. Because of the /100, one path unit counts as a hundredth of the length unit of
            // that speed. For example, fs 51200 and a path of 343 units give 343 × 51200 / 100 /
            // 343 = 512 samples.
            double dblC = fltFs / 100 / (331 + 0.6 * 20);

            // Grid coordinates are centred on the middle of the plane. x runs left to right from
            // −W/2 in steps of fltStep, and y runs top to bottom from +H/2. Both arrays need at
            // least one entry, because the edge assignments below index nCols − 1 and nRows − 1.
            double[] dblPx = new double[nCols];
            double[] dblPy = new double[nRows];

            for (int i = 0; i < nCols; i++)
            {
                dblPx[i] = -fltWidth / 2 + fltStep * i;
            }
            // Puts the last column exactly on +W/2 even when the width is not a multiple of the
            // step. With W = 1.05 and step 0.1, column 10 would sit at −0.525 + 1.0 = 0.475; it is
            // moved to 0.525, so the grid always spans the full plane.
            dblPx[nCols - 1] = fltWidth / 2;
            for (int i = 0; i < nRows; i++)
            {
                dblPy[i] = fltHeight / 2 - fltStep * i;
            }
            // Does the same for the bottom row, so it lies on exactly −H/2 however the height
            // divides by the step.
            dblPy[nRows - 1] = -(fltHeight / 2);

            // For each sensor, column and row, computes the straight-line distance from the grid
            // point to the sensor: the squared x and y offsets plus the square of fltDistance, the
            // separation between the two planes. It converts that distance with dblC and truncates
            // to int, so delays round down and points whose paths differ by less than one sample
            // share a delay.
            for (int i = 0; i < nSensorNum; i++)
            {
                for (int j = 0; j < nCols; j++)
                {
                    for (int k = 0; k < nRows; k++)
                    {  
                        dbldeltaDis = (dblPx[j] - pXdata[i]) * (dblPx[j] - pXdata[i]);
                        dbldeltaDis += (dblPy[k] - pYdata[i]) * (dblPy[k] - pYdata[i]);
                        dbldeltaDis += fltDistance * fltDistance;
                        nTimeDelay[k][j][i] = (int)(Math.Sqrt(dbldeltaDis) * dblC);
                    }
                }
            }

            // A second pass scans every stored delay for the maximum. Since the running maximum
            // starts at 0, an empty grid or zero sensors returns 0.
            for (int i = 0; i < nRows; i++)
            {
                for (int j = 0; j < nCols; j++)
                {
                    for (int k = 0; k < nSensorNum; k++)
                    {
                        if (nTimeDelay[i][j][k] > ntimedelaymax)
                        {
                            ntimedelaymax = nTimeDelay[i][j][k];
                        }
                    }
                }
            }

            return ntimedelaymax;
        }

        /// <summary>
        /// Computes how many samples stay usable in every channel once the largest delay is
        /// skipped: nCutOffLen = nSignalLen − ndelaymax. For example, 8192 samples with a maximum
        /// delay of 300 leave 7892, which is at least an nfft of 4096, so the result is true. When
        /// fewer than nfft samples remain it returns false, but nCutOffLen is still written and may
        /// be negative.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool JudgeTimeDelay(int ndelaymax,int nSignalLen,int nfft,ref int nCutOffLen)
        {
            nCutOffLen = nSignalLen - ndelaymax;
            if (nCutOffLen < nfft)
                return false;
            return true;
        }

        /// <summary>
        /// Delay-and-sum for one grid point. nTimeDelay is that point's per-sensor delay row, such
        /// as nTimeDelay[row][col] from CalcTimeDelay. Output sample j is the mean over sensors of
        /// pTimeData[i][j + delay_i]. pTimeDataTmp must hold nCutOffLen values, and each channel
        /// needs nCutOffLen plus its own delay in samples. A cutoff from JudgeTimeDelay meets that
        /// when every channel has nSignalLen samples.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalcTimeData(float[] pTimeDataTmp, float[][] pTimeData, int nSensorNum, int[] nTimeDelay,int nCutOffLen)
        {
            for (int i = 0; i < nCutOffLen; ++i)
                pTimeDataTmp[i] = 0;
            for (int i = 0; i < nSensorNum; ++i)
            {
                // The first sensor overwrites rather than adds, so the zeroing loop above only
                // matters when nSensorNum is 0. In that case every output becomes 0/0, which is
                // NaN in float arithmetic.
                if (i==0)
                {
                    for (int j = 0; j < nCutOffLen; ++j)
                    {
                        pTimeDataTmp[j] = pTimeData[0][j + nTimeDelay[0]];
                    }
                }
                else
                {
                    for (int j = 0; j < nCutOffLen; ++j)
                    {
                        pTimeDataTmp[j] += pTimeData[i][j + nTimeDelay[i]];
                    }
                }
            }
            // Dividing by the sensor count turns the aligned sum into a mean. Two sensors whose
            // aligned samples are 1.0 and 3.0 give 2.0.
            for (int i = 0; i < nCutOffLen; ++i)
                pTimeDataTmp[i] /= nSensorNum; 
        }

        /// <summary>
        /// Returns one band-total level for a single channel. Linear averaging needs at least
        /// nFFTSize samples; no averaging needs exactly nFFTSize. A null input, any other
        /// AVERAGE_TYPE or a failed analysis returns 0.0f, the same value a genuine 0 dB result
        /// would give. Both paths analyse from 0 Hz up to fs / 2.56, apply the band, weighting,
        /// band range and RSP reference through SPMeterWeighting, and keep only its final out
        /// value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float CalcSPL(float[] pTimeData,  float fs, int nFFTSize, WIN_TYPE nWinType, AVERAGE_TYPE nAveType, int nOverlap, double RSP
            ,OCTAVE_TYPE nOctaveType, WEIGHT_TYPE nWeightType, int ndnpos, int nuppos)
        {
            float fltLp = 0.0f;
            if (pTimeData == null)
            {
                return fltLp;
            }

            if (nAveType == AVERAGE_TYPE.AVERAGE_MODE_LINEAR)
            {
                if (pTimeData.Length < nFFTSize)
                {
                    return fltLp;
                }
                AcousticsSP spObj = new AcousticsSP();
                AcousticsSP spRef = null;
                double[] pFreq = null;
                double dblLpTotal;
                double dblLpCenterTotal;
                double[] py = null;

                // The linear path uses the SPAnalysis overload that takes every setting inline and
                // also returns spRef, which the matching SPMeterWeighting overload needs. The
                // no-averaging path below configures the object with SetParams first and uses the
                // shorter overloads.
                bool bOk = spObj.SPAnalysis(pTimeData, fs, nFFTSize, nWinType, nAveType, 125, nOverlap, 0, fs / 2.56, out py, out pFreq, out dblLpTotal, out dblLpCenterTotal, out spRef);
                if (!bOk)
                    return fltLp;
                double[] py2 = null;
                // py2 and the first total from this call are discarded; fltLp takes only the last
                // out value.
                spObj.SPMeterWeighting(spRef, py, nOctaveType, nWeightType, ndnpos, nuppos, RSP, out py2, out dblLpTotal, out dblLpCenterTotal);
                fltLp = (float)dblLpCenterTotal;
            }
            else if (nAveType == AVERAGE_TYPE.AVERAGE_MODE_NONE)
            {
                if (pTimeData.Length != nFFTSize)
                {
                    return fltLp;
                }
                //单数据块分析
                double[] pLp = null;
                double dblLpTotal;
                double dblLpCenterTotal;
                AcousticsSP spobj2 = new AcousticsSP();
                spobj2.SetParams(fs, nFFTSize, nOverlap, nWinType, nAveType, 125);
                if (!spobj2.SPAnalysis(pTimeData, 0, fs / 2.56, out pLp, out dblLpTotal, out dblLpCenterTotal))
                    return fltLp;
                double[] p2 = null;
                spobj2.SPMeterWeighting(pLp, nOctaveType, nWeightType, ndnpos, nuppos, RSP, out p2, out dblLpTotal, out dblLpCenterTotal);
                fltLp = (float)dblLpCenterTotal;
            }

            return fltLp;
        }

        /// <summary>
        /// Energy-averages band levels over numPoints channels with equal weight. Each channel is
        /// analysed and weighted into bands, each band level L becomes 10^(0.1·L), the values are
        /// summed per band, divided by numPoints and turned back into dB. TotalSPL is the energy
        /// sum over all bands and BandTotalSPL the sum over ndnpos..nuppos inclusive. It returns
        /// false for a null signal, an unsupported band type or a length that does not fit the
        /// average mode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SPProjectEasyCalcLpAve(float[][] signal, 
            int numPoints, 
            int lenSignal, 
            int lenNFFT, 
            float fs, 
            WIN_TYPE winType, AVERAGE_TYPE aveType, 
            int nOverlap, 
            double RSP,
            OCTAVE_TYPE nBandType,
            WEIGHT_TYPE nWeightType, 
            int ndnpos, 
            int nuppos, 
            out double[] LpAve,
            out double TotalSPL,
            out double BandTotalSPL)
        {
            int npoints;
            double[] Lptmp;
            AcousticsSP[] obj;
            double[] LpPerPoint;
            double[] Lptmp2;
            double SPLTotal;
            LpAve = null;
            TotalSPL = 0;
            BandTotalSPL = 0;
            if (signal == null)
            {
                return false;
            }

            // The band count that SPMeterWeighting must return for the chosen band type. A channel
            // whose weighted result has any other length is skipped, and an unlisted OCTAVE_TYPE
            // makes the method return false with LpAve still null.
            switch (nBandType)
            {
                case OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    {
                        npoints = 11;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    {
                        npoints = 31;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    {
                        npoints = 120;
                    }
                    break;
                default:
                    {
                        npoints = 0;
                    }
                    break;
            }

            if (npoints == 0)
            {
                return false;
            }

            // Lptmp accumulates linear band energy across points, and obj holds one analyser per
            // point. Accumulating energy instead of dB keeps the average energetic: levels cannot
            // simply be added in the log domain.
            Lptmp = new double[npoints];
            obj = new AcousticsSP[numPoints];
            LpPerPoint = null;
            for (int i = 0; i < npoints; ++i)
            {
                Lptmp[i] = 0;
            }

            if (aveType == AVERAGE_TYPE.AVERAGE_MODE_NONE)
            {
                if (lenSignal != lenNFFT)
                {
                    return false;
                }
                // Per point, a failed analysis or a result of the wrong length skips that point
                // with continue. The divisor below is still numPoints, so a skipped point counts
                // as silence. For example, one valid point at 90 dB out of two gives 10·log10(1e9
                // / 2) ≈ 87.0 dB.
                for (int i = 0; i < numPoints; ++i)
                {
                    LpPerPoint = null;
                    Lptmp2 = null;
                    obj[i] = new AcousticsSP();
                    obj[i].SetParams(fs, lenNFFT, nOverlap, winType, aveType, 125);
                    // TotalSPL and BandTotalSPL serve as scratch outputs for every per-point call.
                    // Their final values are computed again from the averaged energies after the
                    // loop.
                    if (!obj[i].SPAnalysis(signal[i], 0, fs / 2.56, out LpPerPoint, out TotalSPL, out BandTotalSPL))
                    {
                        continue;
                    }
                    obj[i].SPMeterWeighting(LpPerPoint, nBandType, nWeightType, ndnpos, nuppos, RSP, out Lptmp2, out TotalSPL, out BandTotalSPL);
                    if (npoints != Lptmp2.Length)
                    {
                        continue;
                    }
                    for (int j = 0; j < npoints; ++j)
                    {
                        // A band level of exactly 0 means no data for that band and adds nothing,
                        // instead of adding 10^0 = 1.
                        if (Lptmp2[j] == 0)
                        {
                            Lptmp[j] += 0;
                        }
                        else
                        {
                            // Example: two points at 80 dB and 90 dB in one band add 1e8 + 1e9 =
                            // 1.1e9. After division by 2 that is 5.5e8, which converts back to
                            // 10·log10(5.5e8) ≈ 87.4 dB.
                            Lptmp[j] += Math.Pow(10, 0.1 * Lptmp2[j]);
                        }
                    }
                }
            }
            else if (aveType == AVERAGE_TYPE.AVERAGE_MODE_LINEAR)
            {
                // Linear averaging splits the signal into FFT blocks, so it needs at least one
                // full block of lenNFFT samples, whereas the no-averaging mode above needs exactly
                // one.
                if (lenSignal < lenNFFT)
                {
                    return false;
                }
                double[] pFreq = null;
                AcousticsSP spRef = null;
                Lptmp2 = null;
                for (int i = 0; i < numPoints; i++)
                {
                    obj[i] = new AcousticsSP();
                    spRef = null;
                    LpPerPoint = null;
                    pFreq = null;
                    Lptmp2 = null;

                    if (!obj[i].SPAnalysis(signal[i],
                                        fs,
                                        lenNFFT,
                                        winType,
                                        aveType,
                                        125,
                                        nOverlap,
                                        0,
                                        fs / 2.56,
                                        out LpPerPoint,
                                        out pFreq,
                                        out TotalSPL,
                                        out BandTotalSPL,
                                        out spRef))
                    {
                        continue;
                    }
                    // The spRef returned by this overload of SPAnalysis must go to the matching
                    // SPMeterWeighting overload together with LpPerPoint.
                    obj[i].SPMeterWeighting(spRef, LpPerPoint, nBandType, nWeightType, ndnpos, nuppos, RSP, out Lptmp2, out TotalSPL, out BandTotalSPL);
                    if (npoints != Lptmp2.Length)
                    {
                        continue;
                    }
                    for (int j = 0; j < npoints; ++j)
                    {
                        if (Lptmp2[j] == 0)
                        {
                            Lptmp[j] += 0;
                        }
                        else
                        {
                            Lptmp[j] += Math.Pow(10, 0.1 * Lptmp2[j]);
                        }
                    }
                }
            }

            // Divides each band's energy sum by numPoints and converts back to dB. A band with
            // non-positive energy is reported as 0 rather than −Infinity, so 0 means empty here as
            // it does on input.
            LpAve = new double[npoints];
            SPLTotal = 0;
            for (int i = 0; i < npoints; i++)
            {
                Lptmp[i] /= numPoints;
                SPLTotal += Lptmp[i];
                if (Lptmp[i] <= 0)
                {
                    LpAve[i] = 0;
                }
                else
                {
                    LpAve[i] = 10 * Math.Log10(Lptmp[i]);
                }
            }
            // Sums the averaged energies of all bands. Two bands at 5.5e8 each give 1.1e9, or
            // 10·log10(1.1e9) ≈ 90.4 dB; zero energy gives 0.
            if (SPLTotal > 0)
            {
                TotalSPL = 10 * Math.Log10(SPLTotal);
            }
            else
            {
                TotalSPL = 0;
            }
            SPLTotal = 0;
            // The band range is inclusive on both ends. ndnpos and nuppos must lie within
            // 0..npoints−1, otherwise Lptmp[i] throws IndexOutOfRangeException.
            for (int i = ndnpos; i <= nuppos; ++i)
            {
                SPLTotal += Lptmp[i];
            }
            if (SPLTotal > 0)
            {
                BandTotalSPL = 10 * Math.Log10(SPLTotal);
            }
            else
            {
                BandTotalSPL = 0;
            }
            return true;
        }

        /// <summary>
        /// Builds a synthetic five-channel test and runs the area-weighted average on it; the
        /// outputs are discarded. Areas are 2, 4, 6, 8 and 10. Signals have 10000 samples at fs
        /// 1000 with a 256-point FFT, a rectangle window, linear averaging, RSP 20, third-octave
        /// bands, no weighting and band range 0..5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void example1()
        {
            int numPoints;
            int lenSignal;
            int lenFFT;
            float[][] signal;
            float fs;
            WIN_TYPE win_type;
            AVERAGE_TYPE ave_type;
            int nOverlap;
            double rsp;
            OCTAVE_TYPE nOctaveType;
            WEIGHT_TYPE nWeight;
            int ndnpos;
            int nuppos;
            double[] Sarea;
            numPoints = 5;
            signal = new float[numPoints][];
            Sarea = new double[5];
            for (int i = 0; i < 5; ++i)
            {
                Sarea[i] = 2 * (i + 1);
            }
            lenSignal = 10000;
            lenFFT = 256;
            for (int i = 0; i < numPoints; ++i)
            {
                signal[i] = new float[lenSignal];
                for (int j = 0; j < lenSignal; ++j)
                {
                    // Channel i is a sine of 30·i Hz with amplitude 100·(i+1). Channel 0 therefore
                    // has 0 Hz and is all zero, because sin(0) = 0 for every sample.
                    signal[i][j] = 100 * (i + 1) * (float)Math.Sin(2 * Math.PI * 30 * i * j / 1000.0);
                }
            }
            fs = 1000.0f;
            win_type = WIN_TYPE.WIN_TYPE_RECTANGLE;
            ave_type = AVERAGE_TYPE.AVERAGE_MODE_LINEAR;
            nOverlap = 0;
            rsp = 20.0;
            nOctaveType = OCTAVE_TYPE.TYPE_THIRD_OCTAVE;
            nWeight = WEIGHT_TYPE.WEIGHT_TYPE_NONE;
            ndnpos = 0;
            nuppos = 5;
            double[] lpave2;
            double TotalSPl;
            double BandTotalSPL;
            // Passing Sarea selects the area-weighted overload of SPProjectEasyCalcLpAve.
            SPProjectEasyCalcLpAve(signal, numPoints, lenSignal, lenFFT, fs, win_type, ave_type, nOverlap, rsp, nOctaveType, nWeight, ndnpos, nuppos, Sarea, out lpave2, out TotalSPl, out BandTotalSPL);

        }

        /// <summary>
        /// Area-weighted variant of the average above. Each point's band energy 10^(0.1·L) is
        /// multiplied by SArea[i], summed, and divided by the total area of all numPoints. For
        /// example, areas 2 and 4 with levels 80 and 90 dB give (2e8 + 4e9) / 6 = 7e8, which is
        /// about 88.5 dB, closer to the larger-area point. SArea must hold at least numPoints
        /// entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SPProjectEasyCalcLpAve(float[][] signal,
            int numPoints,
            int lenSignal,
            int lenNFFT,
            float fs,
            WIN_TYPE winType, AVERAGE_TYPE aveType,
            int nOverlap,
            double RSP,
            OCTAVE_TYPE nBandType,
            WEIGHT_TYPE nWeightType,
            int ndnpos,
            int nuppos,
            double[] SArea,
            out double[] LpAve,
            out double TotalSPL,
            out double BandTotalSPL)
        {
            int npoints;
            double[] Lptmp;
            AcousticsSP[] obj;
            double[] LpPerPoint;
            double[] Lptmp2;
            double SAreaTotal;
            double SPLTotal;
            LpAve = null;
            TotalSPL = 0;
            BandTotalSPL = 0;
            if (signal == null)
            {
                return false;
            }

            switch (nBandType)
            {
                case OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    {
                        npoints = 11;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    {
                        npoints = 31;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    {
                        npoints = 120;
                    }
                    break;
                default:
                    {
                        npoints = 0;
                    }
                    break;
            }
            if (npoints == 0)
            {
                return false;
            }

            Lptmp = new double[npoints];
            obj = new AcousticsSP[numPoints];
            LpPerPoint = null;
            for (int i = 0; i < npoints; ++i)
            {
                Lptmp[i] = 0;
            }

            if (aveType == AVERAGE_TYPE.AVERAGE_MODE_NONE)
            {
                if (lenSignal != lenNFFT)
                {
                    return false;
                }
                for (int i = 0; i < numPoints; ++i)
                {
                    LpPerPoint = null;
                    Lptmp2 = null;
                    obj[i] = new AcousticsSP();
                    obj[i].SetParams(fs, lenNFFT, nOverlap, winType, aveType, 125);
                    if (!obj[i].SPAnalysis(signal[i], 0, fs / 2.56, out LpPerPoint, out TotalSPL, out BandTotalSPL))
                    {
                        continue;
                    }
                    obj[i].SPMeterWeighting(LpPerPoint, nBandType, nWeightType, ndnpos, nuppos, RSP, out Lptmp2, out TotalSPL, out BandTotalSPL);
                    if (npoints != Lptmp2.Length)
                    {
                        continue;
                    }
                    for (int j = 0; j < Lptmp2.Length; ++j)
                    {
                        // A zero band level (no data) or a zero area contributes nothing to the
                        // weighted energy sum.
                        if ((Lptmp2[j] == 0) || (SArea[i] == 0))
                        {
                            Lptmp[j] += 0;
                        }
                        else
                        {
                            // The weighted contribution is energy × area. A 90 dB band on area 4
                            // adds 4e9.
                            Lptmp[j] += Math.Pow(10, 0.1 * Lptmp2[j]) * SArea[i];
                        }
                    }
                }
            }
            else if (aveType == AVERAGE_TYPE.AVERAGE_MODE_LINEAR)
            {
                if (lenSignal < lenNFFT)
                {
                    return false;
                }
                double[] pFreq = null;
                AcousticsSP spRef = null;
                Lptmp2 = null;
                for (int i = 0; i < numPoints; i++)
                {
                    obj[i] = new AcousticsSP();
                    spRef = null;
                    LpPerPoint = null;
                    pFreq = null;
                    Lptmp2 = null;

                    if (!obj[i].SPAnalysis(signal[i],
                                        fs,
                                        lenNFFT,
                                        winType,
                                        aveType,
                                        125,
                                        nOverlap,
                                        0,
                                        fs / 2.56,
                                        out LpPerPoint,
                                        out pFreq,
                                        out TotalSPL,
                                        out BandTotalSPL,
                                        out spRef))
                    {
                        continue;
                    }
                    obj[i].SPMeterWeighting(spRef, LpPerPoint, nBandType, nWeightType, ndnpos, nuppos, RSP, out Lptmp2, out TotalSPL, out BandTotalSPL);
                    if (npoints != Lptmp2.Length)
                    {
                        continue;
                    }
                    for (int j = 0; j < Lptmp2.Length; ++j)
                    {
                        if ((Lptmp2[j] == 0) || (SArea[i] == 0))
                        {
                            Lptmp[j] += 0;
                        }
                        else
                        {
                            Lptmp[j] += Math.Pow(10, 0.1 * Lptmp2[j]) * SArea[i];
                        }
                    }
                }
            }

            // The divisor sums the areas of all numPoints, including points skipped above, so a
            // skipped point dilutes the average in proportion to its area.
            SAreaTotal = 0;
            for (int i = 0; i < numPoints; ++i)
            {
                SAreaTotal += SArea[i];
            }
            LpAve = new double[npoints];
            SPLTotal = 0;
            for (int i = 0; i < npoints; i++)
            {
                Lptmp[i] /= SAreaTotal;
                SPLTotal += Lptmp[i];
                // Log10 of zero energy gives −Infinity, which the test below replaces with 0. The
                // assignment must stay before the check so that the override wins.
                LpAve[i] = 10 * Math.Log10(Lptmp[i]);
                if (Lptmp[i] == 0)
                {
                    LpAve[i] = 0;
                }
            }
            // Total over all bands, again computed first and replaced by 0 when the energy sum is
            // exactly zero.
            TotalSPL = 10 * Math.Log10(SPLTotal);
            if (SPLTotal == 0)
            {
                TotalSPL = 0;
            }
            SPLTotal = 0;
            // Inclusive band range; ndnpos and nuppos must be valid indices into Lptmp.
            for (int i = ndnpos; i <= nuppos; ++i)
            {
                SPLTotal += Lptmp[i];
            }
            BandTotalSPL = 10 * Math.Log10(SPLTotal);
            if (SPLTotal == 0)
            {
                BandTotalSPL = 0;
            }
            return true;
        }

        /// <summary>
        /// Per-band background-noise correction from the level difference ΔL = LpAve − LpNoise: K1
        /// = −10·log10(1 − 10^(−0.1·ΔL)). For ΔL = 10 this is −10·log10(0.9) ≈ 0.46 dB, and it
        /// grows as ΔL shrinks. A negative ΔL yields specialValue. Null inputs or arrays of
        /// different lengths return null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[] GetK1(double[] LpAve, double[] LpNoise, float specialValue)
        {
            double[] K1;
            K1 = null;
            if (LpAve == null)
            {
                return K1;
            }
            if ((LpNoise == null) || (LpNoise.Length != LpAve.Length))
            {
                return K1;
            }
            K1 = new double[LpAve.Length];
            for (int i = 0; i < LpAve.Length; ++i)
            {
                if (LpAve[i] - LpNoise[i] < 0)
                {
                    K1[i] = specialValue;
                }
                else
                {
                    // At ΔL = 0 the inner term is 1 − 1 = 0, so log10 gives −Infinity and K1
                    // becomes +Infinity. The IsInfinity check turns that into 0. Math.Abs keeps
                    // log10 away from negative arguments caused by rounding.
                    K1[i] = -10 * Math.Log10(Math.Abs(1 - Math.Pow(10, -0.1 * (LpAve[i] - LpNoise[i]))));
                    if (double.IsInfinity(K1[i]))
                    {
                        K1[i] = 0;
                    }
                }
            }
            return K1;
        }

        /// <summary>
        /// Environment correction K2 = 10·log10(1 + 4·SEArea / A). With SEArea 10 and A 40 this is
        /// 10·log10(2) ≈ 3.01 dB. Any non-positive SEArea or A gives 0, meaning no correction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetK2(double SEArea, double A)
        {
            double K2;
            if ((SEArea > 0) && (A > 0))
            {
                K2 = 10 * Math.Log10(Math.Abs(1 + 4 * SEArea / A));
            }
            else
            {
                K2 = 0;
            }
            return K2;
        }

        /// <summary>
        /// Surface level per band: LpSurface = LpAve − K1 − K2. A band where LpAve and K1 are both
        /// 0 is treated as empty and stays 0. Both totals are energy sums converted to dB, the band
        /// total over ndnpos..nuppos inclusive. LpAve and K1 must be non-null and of equal length;
        /// on the early returns LpSurface is null and BandTotalSPLSurface keeps the caller's value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SPProjectEasyCalcLpSurface(double[] LpAve,
            double[] K1,
            double K2, 
            int ndnpos,
            int nuppos, 
            out double[] LpSurface,
            ref double TotalSPLSurface,
            ref double BandTotalSPLSurface)
        {
            LpSurface = null;
            TotalSPLSurface = 0;
            int npoints = LpAve.Length;
            if (npoints <= 0)
            {
                return;
            }
            if (LpAve.Length != K1.Length)
            {
                return;
            }
            LpSurface = new double[npoints];
            double SPLTotal = 0;
            for (int i = 0; i < npoints; ++i)
            {
                LpSurface[i] = LpAve[i] - K1[i] - K2;
                // Only the pair LpAve = 0 and K1 = 0 marks an empty band. Other zero results still
                // go through the energy sum, where 0 dB adds 1.
                if ((LpAve[i] == K1[i]) && (LpAve[i] == 0))
                {
                    LpSurface[i] = 0;
                    SPLTotal += 0;
                    continue;
                }
                SPLTotal += Math.Pow(10, 0.1 * LpSurface[i]);
            }
            // Log10 of a zero sum is −Infinity, replaced with 0. The 1E-20 test also zeroes any
            // negative total, which occurs when the total energy is below 1 (below 0 dB).
            TotalSPLSurface = 10 * Math.Log10(SPLTotal);
            if (SPLTotal == 0)
            {
                TotalSPLSurface = 0;
            }
            if (TotalSPLSurface < 1E-20)
            {
                TotalSPLSurface = 0;
            }
            SPLTotal = 0;
            // Unlike the loop above, this one skips every zero surface level, so a band that comes
            // out at exactly 0 dB adds nothing to the band total.
            for (int i = ndnpos; i <= nuppos; ++i)
            {
                if (LpSurface[i] == 0)
                {
                    SPLTotal += 0;
                    continue;
                }
                SPLTotal += Math.Pow(10, 0.1 * LpSurface[i]);
            }
            // When the band sum is zero the method returns after setting 0; otherwise the same
            // negative-to-zero clamp as for the total applies.
            BandTotalSPLSurface = 10 * Math.Log10(SPLTotal);
            if (SPLTotal == 0)
            {
                BandTotalSPLSurface = 0;
                return;
            }
            if (BandTotalSPLSurface < 1E-20)
            {
                BandTotalSPLSurface = 0;
            }

        }

        /// <summary>
        /// Sound power per band from surface level and measurement area: Lw =
        /// 10·log10(10^(0.1·LpSurface) · SEArea), which equals LpSurface + 10·log10(SEArea). Empty
        /// (0) bands stay 0. TotalSWE covers all bands and BandTotalSWE ndnpos..nuppos. A null
        /// LpSurface or non-positive SEArea returns with Lw null and both totals 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SPProjectEasyCalcSPower(double[] LpSurface,int ndnpos, int nuppos, double SEArea, out double[] Lw, out double TotalSWE,out double BandTotalSWE)
        {
            double SPowerTotal;
            double SPowerBand;
            Lw = null;
            TotalSWE = 0;
            BandTotalSWE = 0;
            if ((LpSurface == null) || (SEArea <= 0))
            {
                return;
            }
            SPowerTotal = 0;
            SPowerBand = 0;
            Lw = new double[LpSurface.Length];
           
            for (int i = 0; i < LpSurface.Length; i++)
            {
                // Example: LpSurface 80 dB on 10 units of area gives 1e8 × 10 = 1e9 in linear
                // form, which becomes 90 dB after the conversion below.
                Lw[i] = Math.Pow(10, 0.1 * LpSurface[i]) * SEArea;
                if (LpSurface[i] == 0)
                {
                    Lw[i] = 0;
                }
                SPowerTotal += Lw[i];
                if ((i >= ndnpos) && (i <= nuppos))
                {
                    SPowerBand += Lw[i];
                }
                // The linear value is added to the totals first and converted to dB afterwards. A
                // band forced to 0 keeps 0 rather than becoming log10(0).
                if (Lw[i] > 0)
                {
                    Lw[i] = 10 * Math.Log10(Lw[i]);
                }
            }
            // The totals are energy sums in dB. A non-positive sum, or a result below 1E-20
            // (negative dB), is reported as 0.
            TotalSWE = 10 * Math.Log10(SPowerTotal);
            if ((SPowerTotal <= 0) || (TotalSWE < 1E-20))
            {
                TotalSWE = 0;
            }
            BandTotalSWE = 10 * Math.Log10(SPowerBand);
            if ((SPowerBand <= 0) || (BandTotalSWE < 1E-20))
            {
                BandTotalSWE = 0;
            }
        }

        /// <summary>
        /// Returns a copy of the signal scaled by the single constant cos(omiga·t). Every sample
        /// gets the same factor, so this is a gain, not a modulation. omiga·t = π gives factor −1
        /// and inverts the signal; a null signal returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float[] GetModifyTimeData(float[] signal,float omiga,float t)
        {
            float[] signal2;
            if (signal == null)
            {
                signal2 = null;
                return signal2;
            }
            signal2 = new float[signal.Length];
            float at;
            at = (float)Math.Cos(omiga * t);
            for (int i = 0; i < signal.Length; ++i)
            {
                signal2[i] = signal[i] * at;
            }
            return signal2;
        }

        /// <summary>
        /// Band levels for one channel, written to LpPerPoint by SPMeterWeighting; the totals are
        /// computed but not returned. The length rules match CalcSPL: exactly lenNFFT samples
        /// without averaging, at least lenNFFT with linear averaging, otherwise false. A null
        /// signal returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SPPrecisionCalcLpAve(float[] signal,
            int lenSignal,
            int lenNFFT,
            float fs,
            WIN_TYPE winType,
            AVERAGE_TYPE aveType,
            int nOverlap,
            double RSP,
            OCTAVE_TYPE nBandType,
            WEIGHT_TYPE nWeightType,
            int ndnpos,
            int nuppos,
            out double[] LpPerPoint)
        {
            LpPerPoint = null;
            if (signal == null)
            {
                return false;
            }
            AcousticsSP obj = new AcousticsSP();
            double[] Lptemp = null;
            double TotalSPL = 0;
            double BandTotalSPL = 0;
            if (aveType == AVERAGE_TYPE.AVERAGE_MODE_NONE)
            {
                if (lenSignal != lenNFFT)
                {
                    return false;
                }
                // The no-averaging path must call SetParams before the short SPAnalysis overload,
                // because that overload takes no sample rate, FFT size or window.
                obj.SetParams(fs, lenNFFT, nOverlap, winType, aveType, 125);
                if (!obj.SPAnalysis(signal,
                                        0,
                                        fs / 2.56,
                                        out Lptemp,
                                        out TotalSPL,
                                        out BandTotalSPL))
                {
                    return true;
                }
                obj.SPMeterWeighting(Lptemp, nBandType, nWeightType, ndnpos, nuppos, RSP, out LpPerPoint, out TotalSPL, out BandTotalSPL);
            }
            else if (aveType == AVERAGE_TYPE.AVERAGE_MODE_LINEAR)
            {
                if (lenSignal < lenNFFT)
                {
                    return false;
                }
                double[] pFreq = null;
                AcousticsSP spRef = null;

                if (!obj.SPAnalysis(signal,
                                        fs,
                                        lenNFFT,
                                        winType,
                                        aveType,
                                        125,
                                        nOverlap,
                                        0,
                                        fs / 2.56,
                                        out Lptemp,
                                        out pFreq,
                                        out TotalSPL,
                                        out BandTotalSPL,
                                        out spRef))
                {
                    return true;
                }
                obj.SPMeterWeighting(Lptemp, nBandType, nWeightType, ndnpos, nuppos, RSP, out LpPerPoint, out TotalSPL, out BandTotalSPL);
            }

            return true;
        }

        /// <summary>
        /// Removes the background correction from the averaged levels: LpModify = LpAve − K1 per
        /// band. It also forms energy totals over all bands and over ndnpos..nuppos. LpAve and K1
        /// must be non-null and of equal length. On early return LpModify is null and both ref
        /// totals keep the caller's values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SPPrecisionCalcLpModify(double[] LpAve,
            double[] K1,
            int ndnpos, 
            int nuppos, 
            out double[] LpModify,
            ref double TotalSPLModify,
            ref double BandTotalSPLModify)
        {
            LpModify = null;
            int npoints = LpAve.Length;
            if (npoints <= 0)
            {
                return;
            }
            if (K1.Length != npoints)
            {
                return;
            }
            LpModify = new double[npoints];
            double SElectricPower = 0;
            double SElectricPowerBand = 0;
            for (int i = 0; i < npoints; ++i)
            {
                LpModify[i] = LpAve[i] - K1[i];
                // A band where LpAve and K1 are both 0 is empty: it stays 0 and adds nothing to
                // either total.
                if ((LpAve[i] == K1[i]) && (K1[i] == 0))
                {
                    LpModify[i] = 0;
                    continue;
                }
                SElectricPower += Math.Pow(10, 0.1 * LpModify[i]);
                if ((i >= ndnpos) && (i <= nuppos))
                {
                    SElectricPowerBand += Math.Pow(10, 0.1 * LpModify[i]);
                }
            }
            // Converts the accumulated energies to dB. A zero sum, which would give −Infinity, or
            // a negative dB result is reported as 0.
            TotalSPLModify = 10 * Math.Log10(SElectricPower);
            if ((TotalSPLModify < 1E-20) || (SElectricPower <= 0))
            {
                TotalSPLModify = 0;
            }
            BandTotalSPLModify = 10 * Math.Log10(SElectricPowerBand);
            if ((BandTotalSPLModify < 1E-20) || (SElectricPowerBand <= 0))
            {
                BandTotalSPLModify = 0;
            }
        }

        /// <summary>
        /// Energy mean of several points' band levels with equal weight. For each band it keeps a
        /// running mean of 10^(0.1·L) over the point index, then converts to dB and forms totals.
        /// LpModify must hold numPoints rows of at least nLpLen values. A null LpModify returns
        /// with LpSurface null and the ref totals unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SPPrecisionCalcLpSurface(double[][] LpModify,
            int numPoints,
            int nLpLen,
            int ndnpos,
            int nuppos,
            out double[] LpSurface,
            ref double TotalSPLSurface,
            ref double BandTotalSPLSurface)
        {
            LpSurface = null;
            if (LpModify == null)
            {
                return;
            }
            LpSurface = new double[nLpLen];

            double SElectricPower = 0;
            double SElectricPowerBand = 0;
            for (int i = 0; i < numPoints; ++i)
            {
                for (int j = 0; j < nLpLen; ++j)
                {
                    // Skipped only while both the incoming level and the running mean are still
                    // zero, so leading empty points do not pull the mean.
                    if ((LpModify[i][j] == LpSurface[j]) && (LpSurface[j] == 0))
                    {
                        continue;
                    }
                    // Running mean m += (x − m) / (i + 1). For levels 80 and 90 dB: after point 0,
                    // m = 1e8; after point 1, m = 1e8 + (1e9 − 1e8) / 2 = 5.5e8, which is 87.4 dB.
                    // This matches SPProjectEasyCalcLpAve without needing a separate sum.
                    LpSurface[j] += (Math.Pow(10, 0.1 * LpModify[i][j]) - LpSurface[j]) / (i + 1);
                }
            }

            // The totals add the linear means before each band is converted to dB in place, so
            // this order must be kept. Bands with non-positive energy become 0.
            for (int j = 0; j < nLpLen; ++j)
            {
                SElectricPower += LpSurface[j];
                if ((j >= ndnpos) && (j <= nuppos))
                {
                    SElectricPowerBand += LpSurface[j];
                }
                if (LpSurface[j] <= 0)
                {
                    LpSurface[j] = 0;
                    continue;
                }
                LpSurface[j] = 10 * Math.Log10(LpSurface[j]);
            }

            TotalSPLSurface = 10 * Math.Log10(SElectricPower);
            if ((TotalSPLSurface < 1E-20) || (SElectricPower <= 0))
            {
                TotalSPLSurface = 0;
            }
            BandTotalSPLSurface = 10 * Math.Log10(SElectricPowerBand);
            if ((BandTotalSPLSurface < 1E-20) || (SElectricPowerBand <= 0))
            {
                BandTotalSPLSurface = 0;
            }

        }

        /// <summary>
        /// Area-weighted version: sums 10^(0.1·L)·SArea[i] over points per band and divides by the
        /// total area of all numPoints. For example, 80 dB on area 2 and 90 dB on area 4 give 7e8,
        /// about 88.5 dB. SArea needs numPoints entries; zero levels or zero areas add nothing, but
        /// their areas still count in the divisor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SPPrecisionCalcLpSurface(double[][] LpModify,
            int numPoints,
            int nLpLen,
            int ndnpos,
            int nuppos,
            double[] SArea,
            out double[] LpSurface,
            ref double TotalSPLSurface,
            ref double BandTotalSPLSurface)
        {
            LpSurface = null;
            if (LpModify == null)
            {
                return;
            }
            LpSurface = new double[nLpLen];

            double SEArea = 0;
            double SElectricPower = 0;
            double SElectricPowerBand = 0;
            for (int i = 0; i < numPoints; ++i)
            {
                for (int j = 0; j < nLpLen; ++j)
                {
                    if ((LpModify[i][j] == 0) || (SArea[i] == 0))
                    {
                        LpSurface[j] += 0;
                        continue;
                    }
                    LpSurface[j] += Math.Pow(10, 0.1 * LpModify[i][j]) * SArea[i];
                }
                SEArea += SArea[i];
            }
            for (int j = 0; j < nLpLen; ++j)
            {
                // A total area of zero makes every band 0/0, which is NaN.
                LpSurface[j] /= SEArea;
            }

            for (int j = 0; j < nLpLen; ++j)
            {
                // The totals are summed from the area-averaged linear energies before the in-place
                // conversion to dB; non-positive bands become 0.
                SElectricPower += LpSurface[j];
                if ((j >= ndnpos) && (j <= nuppos))
                {
                    SElectricPowerBand += LpSurface[j];
                }
                if (LpSurface[j] <= 0)
                {
                    LpSurface[j] = 0;
                    continue;
                }
                LpSurface[j] = 10 * Math.Log10(LpSurface[j]);
            }

            TotalSPLSurface = 10 * Math.Log10(SElectricPower);
            if ((TotalSPLSurface < 1E-20) || (SElectricPower <= 0))
            {
                TotalSPLSurface = 0;
            }
            BandTotalSPLSurface = 10 * Math.Log10(SElectricPowerBand);
            if ((BandTotalSPLSurface < 1E-20) || (SElectricPowerBand <= 0))
            {
                BandTotalSPLSurface = 0;
            }

        }

        /// <summary>
        /// Correction in dB for measurement area, barometric pressure B and air temperature T in
        /// °C. It adds 10·log10(S/S0) and subtracts 10·log10 and 15·log10 of
        /// (B/B0)·sqrt(Tref/(273.15+T)) for two reference temperatures. For S = 1, B = 101325 and T
        /// = 23, the 296.15 term is log10(1) = 0 and the 313.15 term gives
        /// −10·log10(sqrt(313.15/296.15)) ≈ −0.12 dB. Inputs at or below absolute zero, or
        /// non-positive S or B, return 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcNormCoef(float T,float S,float B,float S0=1,float B0=101325)
        {
            if (T <= -273.15)
            {
                return 0;
            }
            if (S <= 0)
            {
                return 0;
            }
            if (B <= 0)
            {
                return 0;
            }
            double normcoef;
            normcoef = 10 * Math.Log10(S / S0);
            normcoef += -10 * Math.Log10(B / B0 * Math.Sqrt(313.15 / (273.15 + T)));
            normcoef += -15 * Math.Log10(B / B0 * Math.Sqrt(296.15 / (273.15 + T)));
            return normcoef;
        }

        /// <summary>
        /// Adds the normalisation coefficient to every non-empty band. Bands at 0 are skipped and
        /// keep the array's default 0, so empty bands stay empty. A null Lw returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[] GetNormLw(double[] Lw,double normcoef)
        {
            double[] normlw;
            if (Lw == null)
            {
                normlw = null;
                return normlw;
            }
            normlw = new double[Lw.Length];
            for (int i = 0; i < Lw.Length; ++i)
            {
                if (Lw[i] == 0)
                {
                    continue;
                }
                normlw[i] = Lw[i] + normcoef;
            }
            return normlw;
        }

        /// <summary>
        /// Applies only the pressure and temperature term −15·log10((B/B0)·sqrt(296.15/(273.15+T)))
        /// to each non-empty band. At B = B0 and T = 23 the term is 0 and Lw comes back unchanged.
        /// An invalid T or B, or a null Lw, returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[] GetSpecialLw(double[] Lw, float T, float B, float B0=101325)
        {
            if (T <= -273.15)
            {
                return null;
            }
            if (B <= 0)
            {
                return null;
            }
            double[] speciallw;
            if (Lw == null)
            {
                speciallw = null;
                return speciallw;
            }
            speciallw = new double[Lw.Length];
            for (int i = 0; i < Lw.Length; ++i)
            {
                if (Lw[i] == 0)
                {
                    continue;
                }
                speciallw[i] = Lw[i] - 15 * Math.Log10(B / B0 * Math.Sqrt(296.15 / (273.15 + T)));
            }
            return speciallw;
        }
      
        /// <summary>
        /// Sound power from intensity over numPoints probe positions. Each position's pair of
        /// signals gives a linear intensity spectrum through AcousticsSI.SIAnalysis. The spectrum
        /// is multiplied by that position's area and summed line by line, so opposite-signed
        /// contributions cancel. ComFunc.SIMeterWeighting turns the summed spectrum into band
        /// levels, sign flags and totals. Only the first pair of signals is checked for equal
        /// length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SWEbySI(float[][] signal1, float[][] signal2, int numPoints, float fs, int lenNFFT, double dbdistance, double[] SEArea, WIN_TYPE winType, int nOverlap, bool bIsChooseNegative, double RSW, OCTAVE_TYPE nBandType, WEIGHT_TYPE nWeightType, int ndnpos, int nuppos, out bool[] pbisplus, out double[] LwWithSign, out double[] Lw, out double TotalSWE, out double BandTotalSWE)
        {
            pbisplus = null;
            LwWithSign = null;
            Lw = null;
            TotalSWE = 0;
            BandTotalSWE = 0;
            if (signal1 == null)
            {
                return false;
            }
            if (signal2 == null)
            {
                return false;
            }
            if (signal1[0].Length != signal2[0].Length)
            {
                return false;
            }
            int lenSignal;
            // lenSignal is the spectrum line count returned by GetHalfSpecNum, not a time length.
            // Each si returned for a position must have at least that many entries, and SEArea
            // needs numPoints values.
            lenSignal = ComFunc.GetHalfSpecNum(lenNFFT);
            double[] Lwtemp;
            double[] si;
            Lwtemp = new double[lenSignal];
            si = null;
            for (int i = 0; i < lenSignal; ++i)
            {
                Lwtemp[i] = 0;
            }
            for (int j = 0; j < numPoints; ++j)
            {
                bool b;
                si = null;

                b = AcousticsSI.SIAnalysis(fs,
                                            lenNFFT,
                                            winType,
                                            AVERAGE_TYPE.AVERAGE_MODE_LINEAR,
                                            nOverlap,
                                            dbdistance,
                                            signal1[j],
                                            signal2[j],
                                            out si);
                if (!b)
                {
                    continue;
                }
                if (si == null)
                {
                    continue;
                }
                for (int i = 0; i < lenSignal; ++i)
                {
                    // Intensity × area is a signed power contribution per spectral line. A
                    // position with a failed analysis is skipped and adds nothing.
                    Lwtemp[i] += si[i] * SEArea[j];
                }


            }
            // Converts the summed line spectrum into bands. Lw holds magnitudes and pbisplus marks
            // the bands whose summed power is positive; bIsChooseNegative and the other settings
            // are passed straight through.
            ComFunc.SIMeterWeighting(fs,
                                    lenNFFT,
                                    winType,
                                    Lwtemp,
                                    nBandType,
                                    nWeightType,
                                    ndnpos,
                                    nuppos,
                                    RSW,
                                    bIsChooseNegative,
                                    out pbisplus,
                                    out Lw,
                                    out TotalSWE,
                                    out BandTotalSWE);
            // Copies Lw with a minus sign wherever the flag is false. For example, an 85 dB band
            // with a negative sum is stored as −85, so the sign survives in one array.
            LwWithSign = new double[Lw.Length];

            for (int i = 0; i < Lw.Length; ++i)
            {
                if (pbisplus[i] == false)
                {
                    LwWithSign[i] = -Lw[i];
                    continue;
                }

                LwWithSign[i] = Lw[i];
            }

            return true;
        }

        /// <summary>
        /// Runs CalcF1 on two 100000-sample sines at 20 Hz and 40 Hz with fs 1000, third-octave
        /// bands, RSI 1 and distance 12; the result is discarded. With fs 1000 CalcF1 picks an
        /// 8192-point FFT and uses the first 10 of the 12 whole blocks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void exampleF1()
        {
            int nFFTSize;
            float[] signal1;
            float[] signal2;
            double RSI;
            OCTAVE_TYPE nBandType;
            double dbdistance;
            float fs;
            double[] F1;
            nFFTSize = 100000;
            signal1 = new float[nFFTSize];
            signal2 = new float[nFFTSize];
            for (int i = 0; i < nFFTSize; ++i)
            {
                signal1[i] = (float)Math.Sin(2 * Math.PI * 20 * i / 1000);
                signal2[i] = (float)Math.Sin(2 * Math.PI * 40 * i / 1000);
            }
            RSI = 1;
            nBandType = OCTAVE_TYPE.TYPE_THIRD_OCTAVE;
            dbdistance = 12;
            fs = 1000;
            CalcF1(signal1, signal2, RSI, nBandType, dbdistance, fs,out F1);

        }
        /// <summary>
        /// Variation over time of the intensity band levels for one pair of signals. The signals
        /// are cut into ntimes consecutive blocks of nFFTSize, at least 2 and at most 10. Each
        /// block gives band levels Lw2 through SIAnalysis and SIMeterWeighting, and F1 per band is
        /// the sample standard deviation across blocks divided by the mean. The signals must be
        /// equally long and the band type supported; otherwise the method returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CalcF1(float[] signal1, float[] signal2, double RSI, OCTAVE_TYPE nBandType, double dbdistance, float fs, out double[] F1)
        {
            int ntimes;
            float[] tempsignal1;
            float[] tempsignal2;
            int npoints;
            double[] Lw;
            double[] Lw2;
            double[] Lwn;
            int nFFTSize;
            WIN_TYPE nWinType;
            int ntestlen;
            int noverlap;
            AVERAGE_TYPE naveType;
            F1 = null;
            if ((signal1 == null) || (signal2 == null))
            {
                return false;
            }
            if (signal1.Length != signal2.Length)
            {
                return false;
            }
            ntestlen = signal2.Length;
            // The FFT size is derived from fs·8. For large rates it is the next multiple of 32768
            // above fs·8, using integer division. For example, fs = 51200 gives 409600 / 32768 =
            // 12, plus 1 = 13, so nFFTSize = 13 × 32768 = 425984. ntimes is the signal length
            // divided by 13 and then by 32768.
            if (fs * 8 >= 32768)
            {
                ntimes = ntestlen / ((int)fs * 8 / 32768 + 1) / 32768;
                if (ntimes < 2)
                {
                    return false;
                }
                if (ntimes > 10)
                {
                    ntimes = 10;
                }
                nFFTSize = ((int)fs * 8 / 32768 + 1) * 32768;
            }
            else
            {
                nFFTSize = 1;
                // Doubles from 2 until fs·8 lies in [n, 2n), up to 15 doublings, then doubles once
                // more unless fs·8 equals n exactly. For fs = 1000, fs·8 = 8000 stops at n = 4096,
                // which is then doubled to 8192. For fs = 512, fs·8 = 4096 stays at 4096.
                for (int i = 0; i < 15; ++i)
                {
                    nFFTSize *= 2;
                    if ((fs * 8 >= nFFTSize) && (fs * 8 < nFFTSize * 2))
                    {
                        break;
                    }
                }
                if ((int)(fs * 8 + 0.000001f) != nFFTSize)
                {
                    nFFTSize *= 2;
                }
                // Only whole blocks are used, and any remainder is ignored. 100000 / 8192 = 12,
                // capped to 10. Fewer than 2 blocks returns false, because the standard deviation
                // divides by ntimes − 1.
                ntimes = ntestlen / nFFTSize;
                if (ntimes < 2)
                {
                    return false;
                }
                if (ntimes > 10)
                {
                    ntimes = 10;
                }
            }
            switch (nBandType)
            {
                case OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    {
                        npoints = 11;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    {
                        npoints = 31;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    {
                        npoints = 120;
                    }
                    break;
                default:
                    {
                        npoints = 0;
                    }
                    break;
            }
            if (npoints == 0)
            {
                return false;
            }
            tempsignal1 = new float[nFFTSize];
            tempsignal2 = new float[nFFTSize];
            Lw = null;
            Lw2 = null;
            // Lwn is a flat ntimes × npoints table indexed i·npoints + j. A block whose analysis
            // fails or has the wrong band count leaves zeros, and those zeros still enter the mean
            // and spread below.
            Lwn = new double[npoints * ntimes];
            nWinType = WIN_TYPE.WIN_TYPE_RECTANGLE;
            naveType = AVERAGE_TYPE.AVERAGE_MODE_LINEAR;
            noverlap = 0;

            for (int i = 0; i < ntimes; ++i)
            {
                for (int j = 0; j < nFFTSize; ++j)
                {
                    // Blocks are taken back to back from the start without overlap. Block i covers
                    // samples i·nFFTSize to (i+1)·nFFTSize − 1.
                    tempsignal1[j] = signal1[i * nFFTSize + j];
                    tempsignal2[j] = signal2[i * nFFTSize + j];
                }

                Lw = null;
                if (!AcousticsSI.SIAnalysis(fs, nFFTSize, nWinType, naveType, noverlap, dbdistance, tempsignal1, tempsignal2, out Lw))
                {
                    continue;
                }
                Lw2 = null;
                AcousticsSI.SIMeterWeighting(Lw, nFFTSize, fs, nWinType, nBandType, RSI, out Lw2);
                if (Lw2 == null)
                {
                    continue;
                }
                if (Lw2.Length != npoints)
                {
                    continue;
                }

                for (int j = 0; j < npoints; ++j)
                {
                    Lwn[i * npoints + j] = Lw2[j];
                }
             
            }
          
            double[] ncoef;
            double[] y;
            ncoef = new double[npoints];
            for (int i = 0; i < ntimes; ++i)
            {
                for (int j = 0; j < npoints; ++j)
                {
                    // Running mean per band over blocks: m += (x − m) / (i + 1), giving the plain
                    // average of the ntimes values.
                    ncoef[j] += (Lwn[i * npoints + j] - ncoef[j]) / (i + 1);
                }
            }
            y = new double[npoints];
            for (int i = 0; i < ntimes; ++i)
            {
                for (int j = 0; j < npoints; ++j)
                {
                    // Sums squared deviations from the completed mean. The mean must be finished
                    // first, so the two loops cannot be merged.
                    y[j] += (Lwn[i * npoints + j] - ncoef[j]) * (Lwn[i * npoints + j] - ncoef[j]);
                }
            }
            F1 = new double[npoints];
            for (int i = 0; i < npoints; ++i)
            {
                // Divides by ntimes − 1, the sample variance, and takes the square root. Levels 80
                // and 82 give a mean of 81 and a standard deviation of sqrt((1 + 1) / 1) ≈ 1.414.
                y[i] /= ntimes - 1;
                y[i] = Math.Sqrt(y[i]);
                // A mean within 1E-20 of zero is replaced by 1 to avoid division by zero, so F1
                // for that band is the bare standard deviation. In the example above F1 = 1.414 /
                // 81 ≈ 0.0175.
                if (Math.Abs(ncoef[i]) < 1E-20)
                {
                    ncoef[i] = 1;
                }
                F1[i] = y[i] / ncoef[i];
            }
       
            return true;
        }

        /// <summary>
        /// Builds five pairs of 10000-sample signals at fs 1000 and passes them to CalcF2, CalcF3
        /// and CalcF4 with a 256-point FFT, RSP 20, RSI 1, third-octave bands and distance 12. Pair
        /// i uses sines of 20·i and 30·i Hz with amplitude 100·(i+1), so pair 0 is all zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void exampleF234()
        {
            int nmeasure;
            int lenSignal;
            int nFFTSize;
            float[][] signal1;
            float[][] signal2;
            float fs;
            double RSP;
            double RSI;
            OCTAVE_TYPE nBandType;
            double dbdistance;
            double[] F2;
            double[] F3;
            double[] F4;
            nmeasure = 5;
            lenSignal = 10000;
            signal1 = new float[nmeasure][];
            signal2 = new float[nmeasure][];
            for (int i = 0; i < nmeasure; ++i)
            {
                signal1[i] = new float[lenSignal];
                signal2[i] = new float[lenSignal];
                for (int j = 0; j < lenSignal; ++j)
                {
                    signal1[i][j] = 100 * (i + 1) * (float)Math.Sin(2 * Math.PI * 20 * i * j / 1000);
                    signal2[i][j] = 100 * (i + 1) * (float)Math.Sin(2 * Math.PI * 30 * i * j / 1000);
                }
            }
            nFFTSize = 256;
            fs = 1000;
            RSP = 20;
            RSI = 1;
            nBandType = OCTAVE_TYPE.TYPE_THIRD_OCTAVE;
            dbdistance = 12;
            {
                CalcF2(signal1, signal2, nmeasure, nFFTSize, fs, RSP, RSI, nBandType, dbdistance, out F2);

            }
            {
                CalcF3(signal1, signal2, nmeasure, nFFTSize, fs, RSP, RSI, nBandType, dbdistance, out F3);

            }
            {
                CalcF4(signal1, signal2, nmeasure, nFFTSize, dbdistance, RSI, nBandType, fs, out F4);

            }

        }

        /// <summary>
        /// Compares pressure level with intensity level per band over numPoints positions. y is the
        /// running mean of 10^(0.1·(Lp1 + Lp2) / 2), the energy of the mean of the two channels'
        /// pressure levels. ncoef is the running mean of |Lw| from intensity. F2 = 10·log10(y) −
        /// 10·log10(ncoef). Only the band type is validated before the loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CalcF2(float[][] signal1, float[][] signal2, int numPoints, int nFFTSize, float fs, double RSP, double RSI, OCTAVE_TYPE nBandType, double dbdistance,
            out double[] F2)
        {
            double[] Lp;
            double[] Lp1;
            double[] Lp2;
            double[] Lw;
            int npoints;
            double[] y;
            double[] ncoef;
            F2 = null;
            Lp = null;
            Lp1 = null;
            Lp2 = null;
            Lw = null;
            switch (nBandType)
            {
                case OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    {
                        npoints = 11;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    {
                        npoints = 31;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    {
                        npoints = 120;
                    }
                    break;
                default:
                    {
                        npoints = 0;
                    }
                    break;
            }
            if (npoints == 0)
            {
                return false;
            }

            y = new double[npoints];
            ncoef = new double[npoints];
            for (int i = 0; i < numPoints; ++i)
            {
                // Uses the static SPAnalysis and SPMeterWeighting overloads with the settings
                // fixed: rectangle window, linear averaging, zero overlap and no frequency
                // weighting. Only the band type and RSP come from the caller.
                AcousticsSP.SPAnalysis(signal1[i], fs, nFFTSize, WIN_TYPE.WIN_TYPE_RECTANGLE, AVERAGE_TYPE.AVERAGE_MODE_LINEAR, 125, 0, out Lp);
                if (Lp != null)
                {
                    AcousticsSP.SPMeterWeighting(Lp, nFFTSize, fs, WIN_TYPE.WIN_TYPE_RECTANGLE, nBandType, WEIGHT_TYPE.WEIGHT_TYPE_NONE, RSP, out Lp1);
                }
                AcousticsSP.SPAnalysis(signal2[i], fs, nFFTSize, WIN_TYPE.WIN_TYPE_RECTANGLE, AVERAGE_TYPE.AVERAGE_MODE_LINEAR, 125, 0, out Lp);
                if (Lp != null)
                {
                    AcousticsSP.SPMeterWeighting(Lp, nFFTSize, fs, WIN_TYPE.WIN_TYPE_RECTANGLE, nBandType, WEIGHT_TYPE.WEIGHT_TYPE_NONE, RSP, out Lp2);
                }
                if ((Lp1 != null) && (Lp2 != null) && (Lp1.Length == Lp2.Length) && (npoints == Lp1.Length))
                {
                    for (int j = 0; j < npoints; ++j)
                    {
                        // Example: Lp1 = 80 and Lp2 = 82 give 0.1 × 162 / 2 = 8.1, so this point
                        // adds 10^8.1 to the running mean.
                        y[j] += (Math.Pow(10, 0.1 * (Lp1[j] + Lp2[j]) / 2) - y[j]) / (i + 1);
                    }
                }
                AcousticsSI.SIAnalysis(fs, nFFTSize, WIN_TYPE.WIN_TYPE_RECTANGLE, AVERAGE_TYPE.AVERAGE_MODE_LINEAR, 0, dbdistance, signal1[i], signal2[i], out Lp);
                if (Lp != null)
                {
                    AcousticsSI.SIMeterWeighting(Lp, nFFTSize, fs, WIN_TYPE.WIN_TYPE_RECTANGLE, nBandType, RSI, out Lw);
                }
                if ((Lw != null) && (npoints == Lw.Length))
                {
                    for (int j = 0; j < npoints; ++j)
                    {
                        // Intensity band levels enter the mean as absolute values, so the sign of
                        // Lw plays no part in F2.
                        ncoef[j] += (Math.Abs(Lw[j]) - ncoef[j]) / (i + 1);
                    }
                }
            }
            F2 = new double[npoints];
            for (int i = 0; i < npoints; ++i)
            {
                // Values below 1E-20 are replaced by 1, whose log is 0, so an empty band
                // contributes 0 dB instead of −Infinity.
                if (y[i] < 1E-20)
                {
                    y[i] = 1;
                }
                if (ncoef[i] < 1E-20)
                {
                    ncoef[i] = 1;
                }
                F2[i] = 10 * Math.Log10(y[i]) - 10 * Math.Log10(ncoef[i]);
            }
            return true;
        }

        /// <summary>
        /// Same procedure as CalcF2, except that the intensity levels are averaged with their
        /// signs. The absolute value is taken only at the end, so positive and negative positions
        /// can cancel in ncoef before F3 is formed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CalcF3(float[][] signal1, float[][] signal2, int numPoints, int nFFTSize, float fs, double RSP, double RSI, OCTAVE_TYPE nBandType, double dbdistance,out double[] F3)
        {
            double[] Lp;
            double[] Lp1;
            double[] Lp2;
            double[] Lw;
            int npoints;
            double[] y;
            double[] ncoef;
            F3 = null;
            Lp = null;
            Lp1 = null;
            Lp2 = null;
            Lw = null;
            switch (nBandType)
            {
                case OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    {
                        npoints = 11;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    {
                        npoints = 31;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    {
                        npoints = 120;
                    }
                    break;
                default:
                    {
                        npoints = 0;
                    }
                    break;
            }
            if (npoints == 0)
            {
                return false;
            }

            y = new double[npoints];
            ncoef = new double[npoints];
            for (int i = 0; i < numPoints; ++i)
            {
                AcousticsSP.SPAnalysis(signal1[i], fs, nFFTSize, WIN_TYPE.WIN_TYPE_RECTANGLE, AVERAGE_TYPE.AVERAGE_MODE_LINEAR, 125, 0, out Lp);
                if (Lp != null)
                {
                    AcousticsSP.SPMeterWeighting(Lp, nFFTSize, fs, WIN_TYPE.WIN_TYPE_RECTANGLE, nBandType, WEIGHT_TYPE.WEIGHT_TYPE_NONE, RSP, out Lp1);
                }
                AcousticsSP.SPAnalysis(signal2[i], fs, nFFTSize, WIN_TYPE.WIN_TYPE_RECTANGLE, AVERAGE_TYPE.AVERAGE_MODE_LINEAR, 125, 0, out Lp);
                if (Lp != null)
                {
                    AcousticsSP.SPMeterWeighting(Lp, nFFTSize, fs, WIN_TYPE.WIN_TYPE_RECTANGLE, nBandType, WEIGHT_TYPE.WEIGHT_TYPE_NONE, RSP, out Lp2);
                }
                if ((Lp1 != null) && (Lp2 != null) && (Lp1.Length == Lp2.Length) && (npoints == Lp1.Length))
                {
                    for (int j = 0; j < npoints; ++j)
                    {
                        y[j] += (Math.Pow(10, 0.1 * (Lp1[j] + Lp2[j]) / 2) - y[j]) / (i + 1);
                    }
                }
                AcousticsSI.SIAnalysis(fs, nFFTSize, WIN_TYPE.WIN_TYPE_RECTANGLE, AVERAGE_TYPE.AVERAGE_MODE_LINEAR, 0, dbdistance, signal1[i], signal2[i], out Lp);
                if (Lp != null)
                {
                    AcousticsSI.SIMeterWeighting(Lp, nFFTSize, fs, WIN_TYPE.WIN_TYPE_RECTANGLE, nBandType, RSI, out Lw);
                }
                if ((Lw != null) && (npoints == Lw.Length))
                {
                    for (int j = 0; j < npoints; ++j)
                    {
                        // Signed running mean. Levels 80 and −80 average to 0, which the floor
                        // below then replaces with 1.
                        ncoef[j] += (Lw[j] - ncoef[j]) / (i + 1);
                    }
                }
            }
            F3 = new double[npoints];
            for (int i = 0; i < npoints; ++i)
            {
                if (y[i] < 1E-20)
                {
                    y[i] = 1;
                }
                if (Math.Abs(ncoef[i]) < 1E-20)
                {
                    ncoef[i] = 1;
                }
                // The absolute value makes a mean that is negative overall usable in log10.
                F3[i] = 10 * Math.Log10(y[i]) - 10 * Math.Log10(Math.Abs(ncoef[i]));
            }
            return true;
        }

        /// <summary>
        /// Spread of intensity band levels across numPoints positions instead of across time. F4
        /// per band is the sample standard deviation divided by the mean, computed as in CalcF1. At
        /// least two positions are required, both signal sets must be non-null, and the first pair
        /// must have equal length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CalcF4(float[][] signal1, float[][] signal2, int numPoints, int nFFTSize, double dbdistance, double RSI, OCTAVE_TYPE nBandType, float fs, out double[] F4)
        {
            int npoints;
            F4 = null;
            if (numPoints < 2)
            {
                return false;
            }
            if ((signal1 == null) || (signal2 == null))
            {
                return false;
            }
            if ((signal1[0].Length != signal2[0].Length))
            {
                return false;
            }
            switch (nBandType)
            {
                case OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    {
                        npoints = 11;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    {
                        npoints = 31;
                    }
                    break;
                case OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    {
                        npoints = 120;
                    }
                    break;
                default:
                    {
                        npoints = 0;
                    }
                    break;
            }
            if (npoints == 0)
            {
                return false;
            }

            double[] Lw;
            double[] Lw2;
            double[] Lwn;
            double[] y;
            double[] ncoef;
            Lw = null;
            Lw2 = null;
            // Flat numPoints × npoints table. Positions with a failed analysis or the wrong band
            // count stay zero and still count in the mean and the n − 1 divisor.
            Lwn = new double[npoints * numPoints];
            int noverlap;
            WIN_TYPE winType;
            winType = WIN_TYPE.WIN_TYPE_RECTANGLE;
            noverlap = 0;
            for (int i = 0; i < numPoints; ++i)
            {
                bool b;
                b = AcousticsSI.SIAnalysis(fs,
                                        nFFTSize,
                                        winType,
                                        AVERAGE_TYPE.AVERAGE_MODE_LINEAR,
                                        noverlap,
                                        dbdistance,
                                        signal1[i],
                                        signal2[i],
                                        out Lw);
                if (!b)
                {
                    continue;
                }
                Lw2 = null;
                AcousticsSI.SIMeterWeighting(Lw, nFFTSize, fs, winType, nBandType, RSI, out Lw2);
                if (Lw2 == null)
                {
                    continue;
                }
                if (Lw2.Length != npoints)
                {
                    continue;
                }
                for (int j = 0; j < npoints; ++j)
                {
                    Lwn[i * npoints + j] = Lw2[j];
                }
            }
            ncoef = new double[npoints];
            for (int i = 0; i < numPoints; ++i)
            {
                for (int j = 0; j < npoints; ++j)
                {
                    ncoef[j] += (Lwn[i * npoints + j] - ncoef[j]) / (i + 1);
                }
            }
            y = new double[npoints];
            for (int i = 0; i < numPoints; ++i)
            {
                for (int j = 0; j < npoints; ++j)
                {
                    y[j] += (Lwn[i * npoints + j] - ncoef[j]) * (Lwn[i * npoints + j] - ncoef[j]);
                }
            }
            F4 = new double[npoints];
            for (int i = 0; i < npoints; ++i)
            {
                // Sample variance over positions, then its root. A mean within 1E-20 of zero is
                // replaced by 1, so F4 falls back to the raw standard deviation.
                y[i] /= numPoints - 1;
                y[i] = Math.Sqrt(y[i]);
                if (Math.Abs(ncoef[i]) < 1E-20)
                {
                    ncoef[i] = 1;
                }
                F4[i] = y[i] / ncoef[i];
            }
          
            return true;
        }

        /// <summary>
        /// Combines ntimes signed band-level sets into one per band. It adds +10^(0.1·L) or
        /// −10^(0.1·L) according to each set's flag, then reports 10·log10 of the magnitude and a
        /// flag that is true only for a positive sum. For example, +90 and −80 give 1e9 − 1e8 =
        /// 9e8, which is 89.5 dB and positive. pbisplusn must match Lwn in shape, with every row as
        /// long as Lwn[0].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalcLwi(double[][] Lwn, bool[][] pbisplusn, int ntimes, out double[] Lwi, out double[] LwiWithSign, out bool[] pbisplusi)
        {
            int npoints;
            double sum1;
            LwiWithSign = null;
            Lwi = null;
            pbisplusi = null;
            if (Lwn == null)
            {
                return;
            }
            if (Lwn.Length != ntimes)
            {
                return;
            }
            npoints = Lwn[0].Length;
            Lwi = new double[npoints];
            pbisplusi = new bool[npoints];
            for (int i = 0; i < npoints; ++i)
            {
                sum1 = 0;
                for (int j = 0; j < ntimes; ++j)
                {
                    // A level of exactly 0 marks an empty entry and is skipped, whatever its flag.
                    if (Lwn[j][i] == 0)
                    {
                        continue;
                    }
                    if (pbisplusn[j][i] == false)
                    {
                        sum1 -= Math.Pow(10, 0.1 * Lwn[j][i]);
                        continue;

                    }
                    sum1 += Math.Pow(10, 0.1 * Lwn[j][i]);
                }
                if (sum1 > 0)
                {
                    pbisplusi[i] = true;
                }
                else
                {
                    pbisplusi[i] = false;
                }
                // A sum that cancels to exactly zero gives level 0, and its flag stays false
                // because 0 is not greater than 0.
                if (Math.Abs(sum1) == 0)
                {
                    Lwi[i] = 0;
                    continue;
                }
                Lwi[i] = 10 * Math.Log10(Math.Abs(sum1));
            }
            // Same sign convention as SWEbySI: bands with a false flag are stored negated.
            LwiWithSign = new double[Lwi.Length];
            for (int i = 0; i < Lwi.Length; ++i)
            {
                if (pbisplusi[i] == false)
                {
                    LwiWithSign[i] = -Lwi[i];
                }
                else
                {
                    LwiWithSign[i] = Lwi[i];
                }
            }

        }

        /// <summary>
        /// Sums signed band levels over nFaceNum faces into a total with a sign flag, as CalcLwi
        /// does, and adds indicator F. F = 10·log10(unsigned energy sum / |signed sum|), which is 0
        /// when all faces agree in sign and grows as they cancel. For example, +90 and −80 give
        /// 1.1e9 / 9e8, which is 0.87 dB. Tpbisplusi must match TLwi in shape.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalcLw(double[][] TLwi, bool[][] Tpbisplusi, int nFaceNum, out double[] F, out double[] TLwWithSign, out double[] TLw, out bool[] Tpbisplus)
        {
            int npoints;
            double sum2;
            double sum1;
            F = null;
            TLw = null;
            TLwWithSign = null;
            Tpbisplus = null;
            if (TLwi == null)
            {
                return;
            }
            if (TLwi.Length != nFaceNum)
            {
                return;
            }
            npoints = TLwi[0].Length;
            F = new double[npoints];
            TLw = new double[npoints];
            Tpbisplus = new bool[npoints];
            for (int i = 0; i < npoints; ++i)
            {
                sum1 = 0;
                sum2 = 0;
                for (int j = 0; j < nFaceNum; ++j)
                {
                    if (TLwi[j][i] == 0)
                    {
                        continue;
                    }
                    if (Tpbisplusi[j][i])
                    {
                        sum1 += Math.Pow(10, 0.1 * TLwi[j][i]);
                    }
                    else
                    {
                        sum1 -= Math.Pow(10, 0.1 * TLwi[j][i]);
                    }
                    // sum2 adds every face's energy regardless of sign, so it is never smaller
                    // than |sum1|.
                    sum2 += Math.Pow(10, 0.1 * TLwi[j][i]);
                }
                if (sum1 > 0)
                {
                    Tpbisplus[i] = true;
                }
                else
                {
                    Tpbisplus[i] = false;
                }
                // Full cancellation gives TLw = 0 and F = 0, since the ratio would need a division
                // by zero.
                if (Math.Abs(sum1) == 0)
                {
                    TLw[i] = 0;
                    F[i] = 0;
                    continue;
                }
                TLw[i] = 10 * Math.Log10(Math.Abs(sum1));
                if (sum2 > 0)
                {
                    F[i] = 10 * Math.Log10(sum2 / Math.Abs(sum1));
                }
            }
            TLwWithSign = new double[TLw.Length];
            for (int j = 0; j < TLw.Length; ++j)
            {
                if (Tpbisplus[j])
                {
                    TLwWithSign[j] = TLw[j];

                }
                else
                {
                    TLwWithSign[j] = -TLw[j];
                }
       
            }
       
        }

        /// <summary>
        /// Per-band indicator FpI = Lp − TLw + 10·log10(SETotalArea / S0). For example, Lp 85, TLw
        /// 90, area 10 and S0 1 give 85 − 90 + 10 = 5 dB. A band where both levels are 0 is
        /// reported as 0. A null input, unequal lengths or a non-positive area returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalcFpI(double[] Lp, double[] TLw, double SETotalArea, double S0, out double[] FpI)
        {
            FpI = null;
            if (Lp == null)
            {
                return;
            }
            int Lpi_npoints;
            if (TLw == null)
            {
                return;
            }
            if (Lp.Length != TLw.Length)
            {
                return;
            }
            if (SETotalArea <= 0)
            {
                return;
            }
            Lpi_npoints = Lp.Length;
            FpI = new double[Lpi_npoints];
            double fpi;

            for (int i = 0; i < Lpi_npoints; ++i)
            {
                if ((Lp[i] == 0) && (TLw[i] == 0))
                {
                    FpI[i] = 0;
                    continue;
                }

                fpi = Lp[i] - TLw[i] + 10 * Math.Log10(SETotalArea / S0);

                FpI[i] = fpi;
            }
           
         
        }

        /// <summary>
        /// Splits the signal into whole blocks of nFFTSize, dropping the remainder, and computes
        /// one level per block. The line spectrum's power is grouped into 11 bands whose edges come
        /// from AcousticsConst.limit. Each band becomes 10·log10(power / ref²) plus
        /// AcousticsConst.valAWeight for that band, and the band energies are summed into a block
        /// level. It returns false as soon as a block has no usable energy; earlier blocks are then
        /// already filled in Lp.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CalcLp(float[] ptimedata, int nFFTSize, float fs, WIN_TYPE nWinType, double rsp, out float[] Lp)
        {
            int ncount;
            int narrynum;
            float[] tmp;
            int nsigfft;
            float[] w_coe;
            double[] freq;
            float[] Winre;
            double fBandWidth;
            float k;
            float Pa2;
            int nBand;
            int nn;

            Lp = null;
            if (ptimedata == null)
            {
                return false;
            }
            if (ptimedata.Length < nFFTSize)
            {
                return false;
            }
            ncount = ptimedata.Length / nFFTSize;
            Lp = new float[ncount];
            // The level reference is rsp × 1e-6, so rsp 20 gives 2e-5. Its square is both the dB
            // reference and the value assigned to bands the spectrum never reaches.
            fBandWidth = rsp * 1e-6;
            // Eleven bands, so AcousticsConst.limit needs at least 12 edges and valAWeight at
            // least 11 entries.
            narrynum = 11;

            tmp = new float[nFFTSize];
            Winre = new float[narrynum];
            nsigfft = ComFunc.GetHalfSpecNum(nFFTSize);
            w_coe = new float[nsigfft];
            freq = null;
            ComFunc.F_Conversion(fs, out freq, nFFTSize);
            // The window parameter passed to GetSPLineSpec is 6 for the Kaiser window and 1 for
            // every other window type.
            if (nWinType == WIN_TYPE.WIN_TYPE_KAISER)
            {
                k = 6.0f;
            }
            else
            {
                k = 1;
            }

            for (int i = 0; i < ncount; ++i)
            {
                for (int r = 0; r < narrynum; r++)
                {
                    Winre[r] = 0;   //注意矩阵数组每个变量初始化
                }
                for (int j = 0; j < nFFTSize; ++j)
                {
                    tmp[j] = ptimedata[i * nFFTSize + j];
                }
                ComFunc.GetSPLineSpec(tmp, nFFTSize, nWinType, k, w_coe);

                nBand = 1;
                nn = 0;
                Pa2 = 0;
                int r2 = 0;
                // Walks the spectrum lines once. Lines below the lowest edge are skipped, and
                // lines inside [limit[nn], limit[nBand]) add their squared magnitude. When a line
                // reaches the upper edge, the band is closed, scaled by the window coefficient and
                // the next band begins. r2 is not advanced then, so the same line is tested
                // against the next band.
                while ((r2 < nsigfft) && (nBand < 12))
                {
                    if (freq[r2] < AcousticsConst.limit[nn])
                    {
                        r2++;
                        continue;
                    }
                    if (freq[r2] < AcousticsConst.limit[nBand])
                    {
                        Pa2 += w_coe[r2] * w_coe[r2];
                        r2++;
                        continue;
                    }
                    Winre[nn] = Pa2 / (float)ComFunc.GetWinBandCoef(nWinType);
                    Pa2 = 0;
                    nn++;
                    nBand++;
                }
                // If the spectrum ends before all bands are closed, the partial band is stored and
                // each remaining band is set to ref². Those bands convert to 0 dB plus their
                // valAWeight offset in the loop below.
                if ((r2 >= nsigfft) && (nn < narrynum))
                {
                    Winre[nn] = Pa2 / (float)ComFunc.GetWinBandCoef(nWinType);
                    for (; nBand < narrynum; nBand++)
                    {
                        Winre[nBand] = (float)(fBandWidth * fBandWidth);
                    }
                }

                Pa2 = 0;
                for (int h = 0; h < narrynum; h++)
                {
                    // Bands below ref² would give negative dB and are left out of the energy sum
                    // entirely.
                    if (Winre[h] >= fBandWidth * fBandWidth)
                    {
                        Winre[h] = (float)(10 * Math.Log10(Winre[h] / fBandWidth / fBandWidth) + AcousticsConst.valAWeight[h]);
                        Pa2 += (float)Math.Pow(10, 0.1 * Winre[h]);
                    }
                }
                // A block with no usable energy, or an overflowing or NaN sum, stops the whole
                // computation with false.
                if ((Pa2 <= 1e-20f) || float.IsInfinity(Pa2))
                {
                    return false;
                }
                if (float.IsNaN(Pa2))
                {
                    return false;
                }
                // Block levels below 0 dB are clamped to 0.
                Lp[i] = 10 * (float)Math.Log10(Pa2);
                if (Lp[i] < 0)
                {
                    Lp[i] = 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Statistical levels over Lp[offset, offset+length). The slice is sorted in descending
        /// order in place, which changes the caller's array. Then Ln is read as the value exceeded
        /// by n% of the entries: with offset 0 and length 100, L5 = Lp[5], L10 = Lp[10] and so on.
        /// A null Lp returns a default SoundQuality.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SoundQuality GetSQ(float RandPercent,float[] Lp,int offset,int length)
        {
            SoundQuality sq = default(SoundQuality);
            float dblTemp;
            int nTemp1, nTemp2, LSize;
            if (Lp == null)
            {
                return sq;
            }
            LSize = length;
            // Exchange sort on the slice: each position is swapped with any later larger value,
            // leaving the largest first. Cost grows with length².
            for (nTemp1 = offset; nTemp1 < offset + LSize - 1; nTemp1++)
            {
                for (nTemp2 = nTemp1 + 1; nTemp2 < offset + LSize; nTemp2++)
                {
                    if (Lp[nTemp1] < Lp[nTemp2])
                    {
                        dblTemp = Lp[nTemp1];
                        Lp[nTemp1] = Lp[nTemp2];
                        Lp[nTemp2] = dblTemp;
                    }
                }
            }
            // The percentile indices are taken relative to offset.
            nTemp1 = offset + (int)(LSize * 0.05);
            sq.L5 = Lp[nTemp1];
            nTemp1 = offset + (int)(LSize * 0.1);
            sq.L10 = Lp[nTemp1];
            nTemp1 = offset + (int)(LSize * 0.5);
            sq.L50 = Lp[nTemp1];
            nTemp1 = offset + (int)(LSize * 0.9);
            sq.L90 = Lp[nTemp1];
            nTemp1 = offset + (int)(LSize * 0.95);
            sq.L95 = Lp[nTemp1];
            // Lr is taken at the fraction RandPercent of the sorted slice, clamped to 0..length−1.
            // RandPercent 0.3 with length 100 reads Lp[offset + 30].
            nTemp1 = (int)(LSize * RandPercent);
            if (nTemp1 < 0)
            {
                nTemp1 = 0;
            }
            if (nTemp1 >= LSize)
            {
                nTemp1 = LSize - 1;
            }
            sq.Lr = Lp[offset + nTemp1];
            // TNI = L90 + 4·(L10 − L90) − 30 and LNP = L50 + d + d²/60 with d = L10 − L90. With
            // L10 = 70, L50 = 60 and L90 = 50: TNI = 50 + 80 − 30 = 100 and LNP = 60 + 20 + 400/60
            // ≈ 86.7.
            sq.TNI = sq.L90 + 4 * (sq.L10 - sq.L90) - 30;
            sq.LNP = sq.L50 + (sq.L10 - sq.L90) + (sq.L10 - sq.L90) * (sq.L10 - sq.L90) / 60;
            return sq;
        }

        /// <summary>
        /// Loudness and sharpness of a signal. ComFunc.loudness_1991 writes the total into Loudness
        /// and a 240-value pattern into N_single, and sharpness_Fastl derives Sharpness and N_sharp
        /// from that pattern. N_xdata is the matching axis. On any failure the method returns false
        /// with N_sharp still null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CalcLoudAndSharp(float[] ptimedata, int ncount, float Pref, float Fs, int Mod, ref float Loudness, ref float Sharpness, out float[] N_single, out float[] N_sharp,out float[] N_xdata)
        {
            int i, j;
            const int nnSize = 240;
            N_single = new float[nnSize];
            N_xdata = new float[nnSize];
            N_sharp = null;
            if (!ComFunc.loudness_1991(ptimedata, ncount, Pref, Fs, Mod, ref Loudness, N_single))
            {
                return false;
            }


            // A single infinite or NaN value in the pattern rejects the result before the
            // sharpness step uses it.
            for (i = 0; i < nnSize; i++)
            {
                if (float.IsInfinity(N_single[i]))
                {

                    return false;
                }
                if (float.IsNaN(N_single[i]))
                {
                    return false;
                }
            }
            Sharpness = ComFunc.sharpness_Fastl(N_single, 240, out N_sharp);
            for (j = 0; j < 240; j++)
            {
                // The axis runs from 0.1 to 24.0 in steps of 0.1, one value for each of the 240
                // pattern entries.
                N_xdata[j] = 0.1f * (j + 1);
            }
            return true;
        }
    }
}
