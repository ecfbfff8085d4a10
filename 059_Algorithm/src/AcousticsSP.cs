/*
 * Turns a sampled time signal into an averaged single-sided amplitude spectrum, then groups that
 * spectrum into octave, third-octave or 1/24-octave bands with A, B, C, D or Z weighting.
 * SetParams fills the window coefficients, the exponential weight and a zeroed accumulator. The
 * per-frame SPAnalysis then removes the mean, applies the window, runs the FFT, folds the squared
 * amplitudes into the accumulator according to the averaging mode, and returns the square root as
 * the spectrum, together with overall and band totals. The multi-frame SPAnalysis overloads cut a
 * long signal into overlapping frames and feed them one by one to a fresh instance, so the
 * spectrum from the last frame carries the average over all frames. The SPMeterWeighting overloads
 * scale such a spectrum in place by the window correction, sum line energies per band, pass them
 * to ComFunc.SPLWeighting, and then clear bands above the limit from ComFunc.GetUpFreqIndex.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 	功能：频谱分析
    /// </summary>
    public class AcousticsSP
    {
        //声学功能需要
        private int m_nAvetimes;       //平均次数

        #region 成员变量

        /// <summary>
        /// FFT length; it also fixes the number of half-spectrum lines through
        /// ComFunc.GetHalfSpecNum, and every frame given to the per-frame SPAnalysis must have
        /// exactly this many samples.
        /// </summary>
        private int m_nfft;          //fft长度
        /// <summary>
        /// Sample rate in Hz; the line spacing is m_fs / m_nfft, e.g. 1000 / 1024 ≈ 0.977 Hz.
        /// </summary>
        private double m_fs;             //采样率
        /// <summary>
        /// Passed to ComFunc.GetWinCoef; SetParams sets it to 6 for the Kaiser window and 0 for
        /// every other window.
        /// </summary>
        private double m_BETA;           //凯泽窗参数
        /// <summary>
        /// After SetParams this holds the per-frame weight kept from the old accumulator in
        /// exponential and timing averaging, not the time constant itself.
        /// </summary>
        private double m_ExpIndex;       //指数窗时间常数
        /// <summary>
        /// Selects both the window coefficients and the energy correction from
        /// ComFunc.GetWinBandCoef.
        /// </summary>
        private WIN_TYPE m_nWinType;     //窗函数类型
        private AVERAGE_TYPE m_nAveType;   //平均类型
        /// <summary>
        /// One coefficient per sample, length m_nfft; it is null until SetParams runs, and the
        /// per-frame SPAnalysis returns false while it is null.
        /// </summary>
        private double[] m_pwincoef;    //窗函数系数
        /// <summary>
        /// Accumulator of squared line amplitudes, one per half-spectrum line; it carries state
        /// between frames, so the average covers every frame since SetParams or ResetAvetimes.
        /// </summary>
        private double[] m_pAvetmp;     //临时平均值数组
        #endregion

        /// <summary>
        /// The defaults describe a rectangular window with no averaging, but no buffers are
        /// allocated, so SetParams must be called before any frame is analysed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AcousticsSP()
        {
            m_fs = 1000;
            m_ExpIndex = 0;
            m_nAvetimes = 1;
            m_nfft = 1024;
            m_BETA = 0;
            m_nWinType = WIN_TYPE.WIN_TYPE_RECTANGLE;
            m_nAveType = AVERAGE_TYPE.AVERAGE_MODE_NONE;
            m_pwincoef = null;
            m_pAvetmp = null;
        }

        #region 接口实现
        /// <summary>
        /// 	功能：频谱分析
        /// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public bool SPAnalysis(float[] signal, float fs, int nFFTSize, WIN_TYPE nWinType, AVERAGE_TYPE nAveType,
                               int nTimeWeight, int nOverlap, double dbStartFreq, double dbEndFreq, out double[] SPNBS,
                               out double[] pXdata, out double TotalSPL, out double BandTotalSPL, out AcousticsSP sp)
        {
            // All outputs are cleared first, so a false return leaves them null or zero.
            SPNBS = null;
            pXdata = null;
            TotalSPL = 0;
            BandTotalSPL = 0;
            sp = null;
            // A signal shorter than one FFT frame cannot supply a single frame.
            if (signal == null || signal.Length < nFFTSize)
            {
                return false;
            }

            int length = signal.Length;
            // Overlap is given in percent and converted to samples with integer division, e.g.
            // 1024 * 50 / 100 = 512.
            int noverlap = nFFTSize * nOverlap / 100;
            // Number of whole frames that fit with a hop of nFFTSize - noverlap; e.g. 4096 samples
            // with frame 1024 and overlap 512 gives (4096 - 512) / 512 = 7 frames starting at 0,
            // 512, …, 3072, and a tail shorter than one hop is dropped.
            int N = (length - noverlap) / (nFFTSize - noverlap);
            // One buffer is reused for every frame; the per-frame analysis requires its length to
            // equal nFFTSize.
            float[] signaltmp = new float[nFFTSize];

            //设置参数
            sp = new AcousticsSP();
            // A fresh instance is configured on every call, so averaging starts from an empty
            // accumulator, and the caller gets the instance back through sp for the sp-based
            // SPMeterWeighting or for further frames.
            sp.SetParams(fs, nFFTSize, nOverlap, nWinType, nAveType, nTimeWeight);

            // Each call overwrites SPNBS and the totals; with an averaging mode other than NONE,
            // the accumulator inside sp makes the last output the average over all N frames, while
            // with AVERAGE_MODE_NONE only the last frame remains.
            for (int i = 0; i < N; i++)
            {
                //数据存储
                Array.Copy(signal, (nFFTSize - noverlap) * i, signaltmp, 0, nFFTSize);

                //频谱分析
                sp.SPAnalysis(signaltmp, dbStartFreq, dbEndFreq, out SPNBS, out TotalSPL, out BandTotalSPL);
            }

            // The signal holds at least one frame, so N is at least 1 whenever the overlap is
            // under 100 percent, and SPNBS has been assigned by this point.
            pXdata = new double[SPNBS.Length];
            for (int i = 0; i < SPNBS.Length; i++)
            {
                pXdata[i] = (fs / nFFTSize) * i;
            }
            return true;
        }


        /// <summary>
        /// 	功能：计音频感觉加权及计算感觉声压级
        /// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public  void SPMeterWeighting(AcousticsSP sp, double[] SPNBS, OCTAVE_TYPE nBandType, WEIGHT_TYPE nWeightType,
                                      int ndnpos, int nuppos, double RSP, out double[] Lp, out double TotalSPL,
                                      out double BandTotalSPL)
        {
            // FFT size, window and sample rate are read from the passed sp rather than from this
            // instance, so sp should be the analyser that produced SPNBS.
            Lp = null;
            TotalSPL = 0;
            BandTotalSPL = 0;
            // RSP is scaled by 1e-6 and handed to SPLWeighting as the reference pressure.
            double Prs = RSP * 1e-6;                   //基准声压

            int i = 0;          //谱线序号
            int j = 0;          //频带序号
            // n always equals j + 1, so the band being filled spans the edges at positions j and n
            // of the edge table.
            int n = 1;          //频带上限序号
            double temp = 0;
            // Only the first half-spectrum lines are corrected and grouped; SPNBS must hold at
            // least this many values.
            int length = ComFunc.GetHalfSpecNum(sp.m_nfft);

            //窗函数能量修正
            double SPINBS = Math.Sqrt(ComFunc.GetWinBandCoef(sp.m_nWinType));
            // Divides the caller's array in place by the square root of the window's band
            // coefficient; the caller's spectrum is changed, and passing the same array again
            // corrects it twice.
            for (int k = 0; k < length; k++)
            {
                SPNBS[k] /= SPINBS;
            }

            double[] xdata;
            // xdata gives the frequency of each line and is compared against the band edge tables
            // below.
            ComFunc.F_Conversion(sp.m_fs, out xdata, sp.m_nfft);

            int nBandNum;
            switch (nBandType)
            {
                case OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    // Eleven octave bands use the edges in AcousticsConst.limit, read up to index
                    // 11, so that table needs at least twelve entries.
                    nBandNum = 11;
                    Lp = new double[nBandNum];
                    // Walks the lines once in rising frequency. Lines below the current lower edge
                    // are skipped, and lines in [lower, upper) add their squared amplitude to
                    // temp. The first line at or above the upper edge closes the band, stores its
                    // energy and moves on to the next band without consuming that line. E.g. with
                    // edges 22, 44, 88, a line at 30 Hz adds to band 0, while a line at 50 Hz
                    // first closes band 0 and then adds to band 1.
                    while (i < length && n < 12)
                    {
                        if (xdata[i] < AcousticsConst.limit[j])
                        {
                            i++;
                        }
                        else if (xdata[i] < AcousticsConst.limit[n])
                        {
                            temp += SPNBS[i] * SPNBS[i];
                            i++;
                        }
                        else
                        {
                            Lp[j] = temp;
                            temp = 0;
                            j++;
                            n++;
                        }
                    }
                    // If the lines ran out before the last edge, the partly filled band is stored
                    // and later bands stay zero; if every band was closed, j equals nBandNum and
                    // this step is skipped.
                    if (i >= length && j < nBandNum)
                    {
                        Lp[j] = temp;
                        for (; n < nBandNum; n++)
                            Lp[n] = 0;
                    }
                    //感觉加权
                    switch (nWeightType)
                    {
                        case WEIGHT_TYPE.WEIGHT_TYPE_A:
                            // At this point Lp holds summed squared amplitudes per band;
                            // SPLWeighting gets the A table, the band range ndnpos to nuppos and
                            // the reference pressure, and fills TotalSPL and BandTotalSPL.
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valAWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_B:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valBWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_C:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valCWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_D:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valDWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_NONE:
                            // WEIGHT_TYPE_NONE maps to the Z table, so unweighted results go
                            // through the same call; a weight type not listed leaves Lp as raw
                            // band energies and the totals at zero.
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valZWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                    }
                    break;

                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    // Thirty-one third-octave bands use AcousticsConst.ot_limit, read up to index
                    // 31, so that table needs at least thirty-two entries.
                    nBandNum = 31;
                    Lp = new double[nBandNum];
                    // Same single-pass grouping of lines into bands as the octave case, bounded by
                    // n < 32.
                    while (i < length && n < 32)
                    {
                        if (xdata[i] < AcousticsConst.ot_limit[j])
                        {
                            i++;
                        }
                        else if (xdata[i] < AcousticsConst.ot_limit[n])
                        {
                            temp += SPNBS[i] * SPNBS[i];
                            i++;
                        }
                        else
                        {
                            Lp[j] = temp;
                            temp = 0;
                            j++;
                            n++;
                        }
                    }
                    // A partial last band is kept and the remaining bands are left at zero, as in
                    // the octave case.
                    if (i >= length && j < nBandNum)
                    {
                        Lp[j] = temp;
                        for (; n < nBandNum; n++)
                            Lp[n] = 0;
                    }
                    //感觉加权
                    switch (nWeightType)
                    {
                        case WEIGHT_TYPE.WEIGHT_TYPE_A:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valAWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_B:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valBWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_C:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valCWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_D:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valDWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_NONE:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valZWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                    }
                    break;

                case OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    nBandNum = 120;
                    Lp = new double[nBandNum];
                    //修正数据
                    double[] twenty = new double[121];
                    for (int k = 0; k < 120; k++)
                    {
                        twenty[k] = AcousticsConst.twentyfour[k] * 0.985711900900616;
                    }
                    twenty[120] = AcousticsConst.twentyfour[119] * 1.014495208068736;
                    // Same grouping as above, with n reaching at most 120, the index of the top
                    // edge.
                    while (i < length && n < 121)
                    {
                        if (xdata[i] < twenty[j])
                        {
                            i++;
                        }
                        else if (xdata[i] < twenty[n])
                        {
                            temp += SPNBS[i] * SPNBS[i];
                            i++;
                        }
                        else
                        {
                            Lp[j] = temp;
                            temp = 0;
                            j++;
                            n++;
                        }
                    }
                    if (i >= length && j < nBandNum)
                    {
                        Lp[j] = temp;
                        for (; n < nBandNum; n++)
                            Lp[n] = 0;
                    }
                    //感觉加权
                    switch (nWeightType)
                    {
                        case WEIGHT_TYPE.WEIGHT_TYPE_A:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valAWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_B:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valBWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_C:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valCWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_D:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valDWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_NONE:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valZWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                    }
                    break;
            }

            // Lp is null only when nBandType matches none of the three cases, and then nothing is
            // cleared.
            if (Lp != null)
            {
                // Bands with an index above up_index, as returned by ComFunc.GetUpFreqIndex for
                // this sample rate and band type, are cleared, as are negative values; a negative
                // up_index clears every band.
                int up_index = ComFunc.GetUpFreqIndex(sp.m_fs, nBandType);
                if (up_index >= 0)
                {
                    for (int s = 0; s < Lp.Length; s++)
                    {
                        if (Lp[s] < 0 || s > up_index)
                            Lp[s] = 0;
                    }
                }
                else
                {
                    for (int s = 0; s < Lp.Length; s++)
                    {
                        Lp[s] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 计算线性频谱
        /// </summary>
        /// <param name="signal">时域信号</param>
        /// <param name="fs">采样率</param>
        /// <param name="nFFTSize">FFT 大小</param>
        /// <param name="nWinType">窗函数类型</param>
        /// <param name="nAveType">平均类型</param>
        /// <param name="nTimeWeight">指数时间加权常数</param>
        /// <param name="nOverlap">overlap值</param>
        /// <param name="SPNBS">输出的谱值</param>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static bool SPAnalysis(float[] signal, float fs, int nFFTSize, WIN_TYPE nWinType, AVERAGE_TYPE nAveType,
                                      int nTimeWeight, int nOverlap, out double[] SPNBS)
        {
            // SPNBS stays null when false is returned.
            SPNBS = null;
            if (signal == null || signal.Length < nFFTSize)
            {
                return false;
            }
            double SPLdata;
            double BandSPLdata;

            double fStart = 0.00;
            // The analysed band runs from 0 Hz to fs / 2.56, e.g. 0 to 390.625 Hz at fs 1000; only
            // the spectrum is returned, and the totals are discarded.
            double dbEndFreq = fs/2.56;

            int length = signal.Length;
            int noverlap = nFFTSize*nOverlap/100;
            // Same framing arithmetic as the instance overload: whole frames with a hop of
            // nFFTSize - noverlap, and the tail dropped.
            int N = (length - noverlap)/(nFFTSize - noverlap);

            float[] signaltmp = new float[nFFTSize];
            //设置参数
            AcousticsSP sp = new AcousticsSP();
            // A local analyser is created and dropped at the end of the call, so no averaging
            // state outlives the call and later frames start a fresh average.
            sp.SetParams(fs, nFFTSize, nOverlap, nWinType, nAveType, nTimeWeight);

            // Each frame overwrites SPNBS; because the accumulator persists across iterations, the
            // last output holds the average of all frames.
            for (int i = 0; i < N; i++)
            {
                Array.Copy(signal, (nFFTSize - noverlap)*i, signaltmp, 0, nFFTSize);
                sp.SPAnalysis(signaltmp, fStart, dbEndFreq, out SPNBS, out SPLdata, out BandSPLdata);
            }
            return true;
        }

        /// <summary>
        /// 进行计权
        /// </summary>
        /// <param name="Lp">声压值</param>
        /// <param name="fs">采样率</param>
        /// <param name="nWinType">窗函数类型</param>
        /// <param name="nBandType">1/1、1/3、1/24倍频</param>
        /// <param name="nWeightType">计权类型</param>
        /// <param name="RSP">基准声压</param>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void SPMeterWeighting(double[] SPNBS, int nfft, float fs, WIN_TYPE nWinType, OCTAVE_TYPE nBandType, WEIGHT_TYPE nWeightType, double RSP, out double[] Lp)
        {
            // Works from the explicit nfft, fs and nWinType instead of stored fields, so it can
            // follow the static SPAnalysis; the totals SPLWeighting computes stay local and are
            // not returned.
            Lp = null;
            double SPLdata = 0;
            double BandSPLdata = 0;

            int ndnpos = 0;
            int nuppos;
            // nuppos is the index of the last band for the band type (30 for third octave, 119 for
            // 1/24 octave, otherwise 10), so SPLWeighting gets the full band range starting at 0.
            switch (nBandType)
            {
                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    nuppos = 30;
                    break;
                case OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    nuppos = 119;
                    break;
                default:
                    nuppos = 10;
                    break;
            }

            double Prs = RSP*1e-6;                   //基准声压

            int i = 0;          //谱线序号
            int j = 0;          //频带序号
            int n = 1;          //频带上限序号
            double temp = 0;
            // SPNBS must hold at least the half-spectrum line count for nfft.
            int length = ComFunc.GetHalfSpecNum(nfft);

            //窗函数能量修正
            double SPINBS = Math.Sqrt(ComFunc.GetWinBandCoef(nWinType));
            // As in the sp-based overload, the caller's array is scaled in place.
            for (int k = 0; k < length; k++)
            {
                SPNBS[k] /= SPINBS;
            }

            double[] xdata;
            // Line frequencies come from the given fs and nfft, so they must match those used to
            // produce SPNBS.
            ComFunc.F_Conversion(fs, out xdata, nfft);

            int nBandNum;
            switch (nBandType)
            {
                case OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    nBandNum = 11;
                    Lp = new double[nBandNum];
                    // Same single-pass grouping as in the sp-based overload, with octave edges
                    // from AcousticsConst.limit.
                    while (i < length && n < 12)
                    {
                        if (xdata[i] < AcousticsConst.limit[j])
                        {
                            i++;
                        }
                        else if (xdata[i] < AcousticsConst.limit[n])
                        {
                            temp += SPNBS[i] * SPNBS[i];
                            i++;
                        }
                        else
                        {
                            Lp[j] = temp;
                            temp = 0;
                            j++;
                            n++;
                        }
                    }
                    // Stores the partial last band when the lines run out early.
                    if (i >= length && j < nBandNum)
                    {
                        Lp[j] = temp;
                        for (; n < nBandNum; n++)
                            Lp[n] = 0;
                    }
                    //感觉加权
                    switch (nWeightType)
                    {
                        case WEIGHT_TYPE.WEIGHT_TYPE_A:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valAWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_B:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valBWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_C:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valCWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_D:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valDWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_NONE:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valZWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                    }
                    break;

                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE: //1/3倍频
                    nBandNum = 31;
                    Lp = new double[nBandNum];
                    // Third-octave grouping against ot_limit, as above.
                    while (i < length && n < 32)
                    {
                        if (xdata[i] < AcousticsConst.ot_limit[j])
                        {
                            i++;
                        }
                        else if (xdata[i] < AcousticsConst.ot_limit[n])
                        {
                            temp += SPNBS[i] * SPNBS[i];
                            i++;
                        }
                        else
                        {
                            Lp[j] = temp;
                            temp = 0;
                            j++;
                            n++;
                        }
                    }
                    if (i >= length && j < nBandNum)
                    {
                        Lp[j] = temp;
                        for (; n < nBandNum; n++)
                            Lp[n] = 0;
                    }
                    //感觉加权
                    switch (nWeightType)
                    {
                        case WEIGHT_TYPE.WEIGHT_TYPE_A:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valAWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_B:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valBWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_C:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valCWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_D:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valDWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_NONE:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valZWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                    }
                    break;

                case OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE: //1/24倍频
                    nBandNum = 120;
                    Lp = new double[nBandNum];
                    //修正数据
                    double[] twenty = new double[121];
                    // Same scaled 121-edge table as in the sp-based overload.
                    for (int k = 0; k < 120; k++)
                    {
                        twenty[k] = AcousticsConst.twentyfour[k] * 0.985711900900616;
                    }
                    twenty[120] = AcousticsConst.twentyfour[119] * 1.014495208068736;
                    while (i < length && n < 121)
                    {
                        if (xdata[i] < twenty[j])
                        {
                            i++;
                        }
                        else if (xdata[i] < twenty[n])
                        {
                            temp += SPNBS[i] * SPNBS[i];
                            i++;
                        }
                        else
                        {
                            Lp[j] = temp;
                            temp = 0;
                            j++;
                            n++;
                        }
                    }
                    if (i >= length && j < nBandNum)
                    {
                        Lp[j] = temp;
                        for (; n < nBandNum; n++)
                            Lp[n] = 0;
                    }
                    //感觉加权
                    switch (nWeightType)
                    {
                        case WEIGHT_TYPE.WEIGHT_TYPE_A:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valAWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_B:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valBWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_C:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valCWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_D:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valDWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_NONE:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valZWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref SPLdata, ref BandSPLdata);
                            break;
                    }
                    break;
            }

            // Same upper-band clearing as in the sp-based overload, based on the given fs.
            if (Lp != null)
            {
                int up_index = ComFunc.GetUpFreqIndex(fs, nBandType);
                if (up_index >= 0)
                {
                    for (int s = 0; s < Lp.Length; s++)
                    {
                        if (Lp[s] < 0 || s > up_index)
                            Lp[s] = 0;
                    }
                }
                else
                {
                    for (int s = 0; s < Lp.Length; s++)
                    {
                        Lp[s] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 重置平均
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ResetAvetimes()
        {
            // Fails without changing anything if SetParams has not allocated the accumulator or
            // its size no longer matches the current FFT length.
            int nHalf = ComFunc.GetHalfSpecNum(m_nfft);
            if (m_pAvetmp == null || m_pAvetmp.Length != nHalf)
            {
                return false;
            }
            // Restarting the counter at 1 makes the next linear average take the next frame's
            // value in full.
            m_nAvetimes = 1;
            for (int i = 0; i < nHalf; i++)
            {
                m_pAvetmp[i] = 0;
            }
            return true;
        }

        /// <summary>
        /// 设置分析参数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetParams(float fs, int nFFTSize, int overLap, WIN_TYPE nWinType, AVERAGE_TYPE nAveType, int nTimeWeight = 125)
        {
            // Resets the linear-average counter; the accumulator is also reallocated below, so any
            // earlier average is lost.
            m_nAvetimes = 1;
            m_fs = fs;
            m_nfft = nFFTSize;
            m_nWinType = nWinType;
            m_nAveType = nAveType;

            //凯泽窗参数
            if (m_nWinType == WIN_TYPE.WIN_TYPE_KAISER)
                m_BETA = 6;
            else
                m_BETA = 0;

            //指数加权系数
            m_ExpIndex = nTimeWeight / 1000d * m_fs;
            // The line above converts the time weight in ms to a time constant in samples (125 ms
            // at 1000 Hz gives 125). This line raises 1 - 1/125 to the hop size in samples, giving
            // the decay over one hop. With nfft 1024 and 50 percent overlap the hop is 512 and the
            // weight is about 0.016.
            m_ExpIndex = Math.Pow(1 - 1 / m_ExpIndex, m_nfft * (1f - overLap / 100f));

            //窗函数系数
            m_pwincoef = new double[m_nfft];
            // Coefficients are computed once here and reused for every frame; the Kaiser beta set
            // above is passed through.
            for (int i = 0; i < m_nfft; i++)
            {
                m_pwincoef[i] = ComFunc.GetWinCoef(m_nWinType, m_nfft, i, m_BETA);
            }

            // The accumulator is sized to the half spectrum and zeroed, so averaging starts empty.
            int nHalf = ComFunc.GetHalfSpecNum(m_nfft);
            m_pAvetmp = new double[nHalf];
            for (int i = 0; i < nHalf; i++)
            {
                m_pAvetmp[i] = 0;
            }
        }

        /// <summary>
        /// 计算频率坐标
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float[] GetXdata(float fs, int nFFTSize)
        {
            // Returns the frequency of each half-spectrum line as float, the same axis the
            // multi-frame SPAnalysis returns in pXdata.
            int nHalf = ComFunc.GetHalfSpecNum(nFFTSize);
            float[] xdata = new float[nHalf];
            for (int i = 0; i < nHalf; i++)
            {
                // fs / nFFTSize is evaluated first in float, then multiplied by i, e.g. 1000 /
                // 1024 * 3 ≈ 2.93 Hz.
                xdata[i] = fs / nFFTSize * i;
            }
            return xdata;
        }

        /// <summary>
        /// 	功能：单帧频谱分析
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SPAnalysis(float[] signal, double dbStartFreq, double dbEndFreq, out double[] SPNBS, out double TotalSPL, out double BandTotalSPL)
        {
            // Outputs are cleared first so a false return leaves them null or zero.
            SPNBS = null;
            TotalSPL = 0;
            BandTotalSPL = 0;
            // SetParams must have run, and the frame must be exactly m_nfft samples long; any
            // other length returns false.
            if (signal == null || m_pwincoef == null || signal.Length != m_nfft)
            {
                return false;
            }

            int length = signal.Length;

            //去直流
            double temp = 0;
            // The mean of the frame is computed and subtracted before windowing, so a constant
            // offset is removed from the data that is transformed.
            for (int i = 0; i < length; i++)
            {
                temp += signal[i];
            }
            temp /= length;

            //加窗
            dcomplex[] spec = new dcomplex[length];
            // Builds a real-valued complex input; ComFunc.spfftc transforms spec, and its elements
            // are read back as the spectrum.
            for (int i = 0; i < length; i++)
            {
                spec[i].re = (signal[i] - temp) * m_pwincoef[i];
                spec[i].im = 0;
            }

            ComFunc.spfftc(spec);
            int nHalf = ComFunc.GetHalfSpecNum(length);
            double[] amp = new double[nHalf];
            amp[0] = Math.Sqrt(spec[0].re * spec[0].re + spec[0].im * spec[0].im) / length;
            for (int i = 1; i < nHalf; i++)
            {
                amp[i] = ComFunc.amplitude(spec[i], length);
            }

            //平均
            switch (m_nAveType)
            {
                // Averaging works on squared amplitudes; NONE simply overwrites the accumulator
                // with the current frame.
                case AVERAGE_TYPE.AVERAGE_MODE_NONE:
                    for (int i = 0; i < nHalf; i++)
                    {
                        m_pAvetmp[i] = amp[i] * amp[i];
                    }
                    break;
                case AVERAGE_TYPE.AVERAGE_MODE_LINEAR:
                    for (int i = 0; i < nHalf; i++)
                    {
                        // Running mean: with m_nAvetimes at 1 the first frame replaces the zero
                        // start, the second gives (p1 + p2) / 2, and the k-th adds (pk - avg) / k.
                        m_pAvetmp[i] += (amp[i] * amp[i] - m_pAvetmp[i]) / m_nAvetimes;
                    }
                    break;
                case AVERAGE_TYPE.AVERAGE_MODE_EXPONENT:
                case AVERAGE_TYPE.AVERAGE_MODE_TIMING:
                    for (int i = 0; i < nHalf; i++)
                    {
                        // Exponential and timing modes share one recursion, new = a * old + (1 -
                        // a) * current, with a = m_ExpIndex from SetParams; e.g. a = 0.016 keeps
                        // 1.6 percent of the previous value each frame.
                        m_pAvetmp[i] = m_ExpIndex * m_pAvetmp[i] + (1 - m_ExpIndex) * amp[i] * amp[i];
                    }
                    break;
                case AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD:
                    for (int i = 0; i < nHalf; i++)
                    {
                        // Peak hold keeps the largest squared amplitude per line since the last
                        // SetParams or ResetAvetimes.
                        if (m_pAvetmp[i] < amp[i] * amp[i])
                            m_pAvetmp[i] = amp[i] * amp[i];
                    }
                    break;
            }
            // Incremented in every mode, though only the linear mean reads it.
            m_nAvetimes++;

            SPNBS = new double[nHalf];
            for (int i = 0; i < nHalf; i++)
            {
                // The output is the square root of the averaged power, so it is an amplitude
                // again.
                SPNBS[i] = Math.Sqrt(m_pAvetmp[i]);
            }

            //总值
            temp = 0;
            for (int i = 0; i < nHalf; i++)
            {
                temp += SPNBS[i] * SPNBS[i];
            }
            // Overall value: the root of the summed line powers divided by the window band
            // coefficient; results below 1e-20 are forced to 0.
            TotalSPL = Math.Sqrt(temp / ComFunc.GetWinBandCoef(m_nWinType));
            if (TotalSPL < 1e-20)
                TotalSPL = 0;

            //频带总值
            double df = m_fs / m_nfft;
            int nEnd = (int)(dbEndFreq / df + 1e-6);
            if (nEnd >= nHalf)
                nEnd = nHalf - 1;
            // Start line is rounded up so only lines at or above dbStartFreq count: 10 Hz / 0.977
            // = 10.24 gives 10, whose 9.77 Hz is below 10 Hz, so it becomes 11.
            int nStart = (int)(dbStartFreq / df);
            if (nStart * df < dbStartFreq)
                nStart++;
            if (nStart < 0)
                nStart = 0;
            if (nStart >= nHalf)
                nStart = nHalf - 1;
            // Reversed limits are swapped rather than rejected, and both end lines are included in
            // the sum.
            if (nStart > nEnd)
            {
                int tmp = nStart;
                nStart = nEnd;
                nEnd = tmp;
            }
            temp = 0;
            for (int i = nStart; i <= nEnd; i++)
            {
                temp += SPNBS[i] * SPNBS[i];
            }
            // Band value uses the same window correction and 1e-20 floor as the overall value.
            BandTotalSPL = Math.Sqrt(temp / ComFunc.GetWinBandCoef(m_nWinType));
            if (BandTotalSPL < 1e-20)
                BandTotalSPL = 0;
            return true;
        }

        /// <summary>
        /// 	功能：计音频感觉加权及计算感觉声压级
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SPMeterWeighting(double[] SPNBS, OCTAVE_TYPE nBandType, WEIGHT_TYPE nWeightType, int ndnpos, int nuppos, double RSP, out double[] Lp, out double TotalSPL, out double BandTotalSPL)
        {
            // Same band grouping as the sp-based overload, but using this instance's FFT size,
            // window and sample rate, so it belongs after this instance's own SPAnalysis.
            Lp = null;
            TotalSPL = 0;
            BandTotalSPL = 0;
            double Prs = RSP * 1e-6;                   //基准声压

            int i = 0;          //谱线序号
            int j = 0;          //频带序号
            int n = 1;          //频带上限序号
            double temp = 0;
            // SPNBS must hold at least the half-spectrum line count for m_nfft.
            int length = ComFunc.GetHalfSpecNum(m_nfft);

            //窗函数能量修正
            double SPINBS = Math.Sqrt(ComFunc.GetWinBandCoef(m_nWinType));
            // The caller's array is scaled in place here as well.
            for (int k = 0; k < length; k++)
            {
                SPNBS[k] /= SPINBS;
            }

            double[] xdata;
            ComFunc.F_Conversion(m_fs, out xdata, m_nfft);

            int nBandNum;
            switch (nBandType)
            {
                case OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    nBandNum = 11;
                    Lp = new double[nBandNum];
                    // Octave grouping against AcousticsConst.limit, one pass over the lines.
                    while (i < length && n < 12)
                    {
                        if (xdata[i] < AcousticsConst.limit[j])
                        {
                            i++;
                        }
                        else if (xdata[i] < AcousticsConst.limit[n])
                        {
                            temp += SPNBS[i] * SPNBS[i];
                            i++;
                        }
                        else
                        {
                            Lp[j] = temp;
                            temp = 0;
                            j++;
                            n++;
                        }
                    }
                    if (i >= length && j < nBandNum)
                    {
                        Lp[j] = temp;
                        for (; n < nBandNum; n++)
                            Lp[n] = 0;
                    }
                    //感觉加权
                    switch (nWeightType)
                    {
                        case WEIGHT_TYPE.WEIGHT_TYPE_A:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valAWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_B:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valBWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_C:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valCWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_D:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valDWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_NONE:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.valZWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                    }
                    break;

                case OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    nBandNum = 31;
                    Lp = new double[nBandNum];
                    // Third-octave grouping against ot_limit, one pass over the lines.
                    while (i < length && n < 32)
                    {
                        if (xdata[i] < AcousticsConst.ot_limit[j])
                        {
                            i++;
                        }
                        else if (xdata[i] < AcousticsConst.ot_limit[n])
                        {
                            temp += SPNBS[i] * SPNBS[i];
                            i++;
                        }
                        else
                        {
                            Lp[j] = temp;
                            temp = 0;
                            j++;
                            n++;
                        }
                    }
                    if (i >= length && j < nBandNum)
                    {
                        Lp[j] = temp;
                        for (; n < nBandNum; n++)
                            Lp[n] = 0;
                    }
                    //感觉加权
                    switch (nWeightType)
                    {
                        case WEIGHT_TYPE.WEIGHT_TYPE_A:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valAWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_B:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valBWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_C:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valCWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_D:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valDWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_NONE:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valZWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                    }
                    break;

                case OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    nBandNum = 120;
                    Lp = new double[nBandNum];
                    //修正数据
                    double[] twenty = new double[121];
                    // Same scaled 121-edge table as the other overloads.
                    for (int k = 0; k < 120; k++)
                    {
                        twenty[k] = AcousticsConst.twentyfour[k] * 0.985711900900616;
                    }
                    twenty[120] = AcousticsConst.twentyfour[119] * 1.014495208068736;
                    while (i < length && n < 121)
                    {
                        if (xdata[i] < twenty[j])
                        {
                            i++;
                        }
                        else if (xdata[i] < twenty[n])
                        {
                            temp += SPNBS[i] * SPNBS[i];
                            i++;
                        }
                        else
                        {
                            Lp[j] = temp;
                            temp = 0;
                            j++;
                            n++;
                        }
                    }
                    if (i >= length && j < nBandNum)
                    {
                        Lp[j] = temp;
                        for (; n < nBandNum; n++)
                            Lp[n] = 0;
                    }
                    //感觉加权
                    switch (nWeightType)
                    {
                        case WEIGHT_TYPE.WEIGHT_TYPE_A:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valAWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_B:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valBWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_C:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valCWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_D:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valDWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                        case WEIGHT_TYPE.WEIGHT_TYPE_NONE:
                            ComFunc.SPLWeighting(nBandNum, AcousticsConst.ot_valZWeight, ndnpos, nuppos, Prs, Lp,
                                                 ref TotalSPL, ref BandTotalSPL);
                            break;
                    }
                    break;
            }

            // Bands above the index given for this instance's sample rate are cleared, and a
            // negative index clears all bands.
            if (Lp != null)
            {
                int up_index = ComFunc.GetUpFreqIndex(m_fs, nBandType);
                if (up_index >= 0)
                {
                    for (int s = 0; s < Lp.Length; s++)
                    {
                        if (Lp[s] < 0 || s > up_index)
                            Lp[s] = 0;
                    }
                }
                else
                {
                    for (int s = 0; s < Lp.Length; s++)
                    {
                        Lp[s] = 0;
                    }
                }
            }
        }

        #endregion
    }
}
