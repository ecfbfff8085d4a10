/*
 * Estimates a cable's fundamental vibration frequency from the real and imaginary parts of an FFT
 * spectrum, then turns it into a tension value with a formula chosen by bridge cable type.
 * InitCableInfo must run first, because both spectrum entry points read the block size, analysis
 * frequency and cable parameters it stores. CalAutoCableAndFreq squares the magnitudes,
 * autocorrelates a window around the strongest peak, takes the first qualifying apex as the base
 * line and refines it in AdjustBasePos. FLDCalAutoCableAndFreq instead takes the largest magnitude
 * inside a given band. GetBasePos recurses through instance fields that CalAutoCableAndFreq resets
 * before each signal, so calls on one instance share that state.
 */
using System;

namespace Algorithm
{
    public class NewCable
    {
        #region 参数定义
        /// <summary>
        /// Cable length, density, elastic modulus, diameter and type read by CalCableData; filled
        /// member by member in InitCableInfo.
        /// </summary>
        private CABLE_INFO m_CableInfo; //描述索信息

        /// <summary>
        /// Position passed between GetBasePos recursion levels: each level writes its raw
        /// autocorrelation result here, and when the comparison branch recurses, the deeper result
        /// reaches the outer level only through this field.
        /// </summary>
        private int m_nMaxPos;          //峰值位置墙
        /// <summary>
        /// Newest and previous positions compared by GetBasePos; both start at 32768 for each
        /// signal, so the first ratio is tiny and the first comparison recurses unless the new
        /// position exceeds 49152.
        /// </summary>
        private int m_nbefpos, m_nbefbefpos; //峰值整位置记录
        /// <summary>
        /// Remaining budget of comparison recursions in GetBasePos; set to 20 per signal and
        /// decremented on each such recursion.
        /// </summary>
        private int m_nCycleNum;
        /// <summary>
        /// Matched against CABLE_INFO.nCableType in CalCableData; any other type value yields a
        /// tension of 0.
        /// </summary>
        private const int CABLE_TYPE_ARCH_BRIDGE = 0; //拱桥类型
        private const int CABLE_TYPE_SKEW_BRIDGE = 1;    //斜拉桥主梁
        private const int CABLE_TYPE_POISE_BRIDGE_MAIN = 2;    //索桥整体
        private const int CABLE_TYPE_POISE_BRIDGE_DROP = 3;    //索桥吊杆
        /// <summary>
        /// Upper bound on fixed-point iterations in the cable-stayed branch of CalCableData, which
        /// then keeps the last iterate.
        /// </summary>
        private const int MAX_CYCLE = 1000; //最大迭代次数
        /// <summary>
        /// Sets the spectrum line count MAX_POINTCOUNT, and must be positive for either analysis
        /// entry point.
        /// </summary>
        private int m_nTimeBlockSize; //时程段长度

        /// <summary>
        /// Divided by MAX_POINTCOUNT to get the line spacing; also an exclusive upper bound on
        /// frequencies that CalCableData accepts.
        /// </summary>
        private float m_fltAnalysisFreq; //分析频率
        #endregion

        #region 公开成员函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public NewCable()
        {
        }

        /// <summary>
        /// 全局索参数转为本类参数
        /// </summary>
        public void InitCableInfo(int nTimeBlockSize, float fltAnalysisFreq, float fltCableLenth, float fltCableDensity, float fltElas, float fltCableDia, int nCableType) 
        {
            // Values are only stored here; the positivity checks happen in the analysis methods.
            m_fltAnalysisFreq = fltAnalysisFreq;
            m_nTimeBlockSize = nTimeBlockSize;

            m_CableInfo.fltCableLenth = fltCableLenth;	m_CableInfo.fltCableDensity = fltCableDensity; 
		    m_CableInfo.fltElas = fltElas; m_CableInfo.fltCableDia = fltCableDia; 
		    m_CableInfo.nCableType = nCableType; 
        }

        /// <summary>
        /// 自动计算拉索索力和频率
        /// </summary>
        /// <param name="fltFreqReal">由FFT计算得出的频率实部数组</param>
        /// <param name="fltFreqIme">由FFT计算得出的频率虚部数组</param>
        /// <param name="nFreqCount">频率数组长度(nFreqCount=nTimeBlockSize/2+1)</param>
        /// <param name="fltBaseFreq">索力对应基频率（单位：赫兹）</param>
        /// <param name="fltCableData">索拉力（单位：吨）</param>
        /// <returns>True:正确, False:基频率计算错误</returns>
        public bool CalAutoCableAndFreq(float[] fltFreqReal, float[] fltFreqIme, int nFreqCount, out float fltBaseFreq, out float fltCableData)
        {
            float[] pPower = null;

            // Outputs are zeroed first so every false return leaves them at 0.
            fltBaseFreq = 0;
            fltCableData = 0;

            // fltFreqReal and fltFreqIme need at least nFreqCount entries, and nFreqCount must be
            // at least MAX_POINTCOUNT because GetBasePos reads that many magnitudes; a 1024-sample
            // block gives 401 points, below the 513 spectrum lines.
            if (nFreqCount <= 0 || this.m_nTimeBlockSize <= 0)
            {
                return false;
            }

            // 频谱图频率对应的值
            int MAX_POINTCOUNT = (int)(this.m_nTimeBlockSize / 256f * 100f + 1f);

            if (this.m_fltAnalysisFreq <= 1e-20)
            {
                return false;
            }
            pPower = new float[nFreqCount];

            int i;
            // Only the first MAX_POINTCOUNT magnitudes are used afterwards, by GetBasePos.
            for (i = 0; i < nFreqCount; i++)
            {
                //取各频率上的幅值
                pPower[i] = (float)Math.Sqrt(fltFreqReal[i] * fltFreqReal[i] + fltFreqIme[i] * fltFreqIme[i]);
            }

            //计算基频率对应点
            m_nMaxPos = -1;
            // These four fields must be reset before each GetBasePos call; otherwise the history
            // and budget of the previous signal would steer the new search.
            m_nbefpos = 32768;
            m_nbefbefpos = 32768;
            m_nCycleNum = 20;
            // Uses the default interpolation factor 32 with full preprocessing; the position may
            // be negative when no apex is found.
            int pos = this.GetBasePos(pPower, MAX_POINTCOUNT);
            // Example: analysis frequency 100 with 401 points gives a spacing of about 0.2494, so
            // position 20 maps to about 4.99 Hz.
            float fltDf = this.m_fltAnalysisFreq / MAX_POINTCOUNT;   // 频谱谱线间隔
            fltBaseFreq = pos * fltDf;
            // A negative position becomes frequency 0, for which CalCableData returns 0; the
            // method still returns true in that case.
            if (fltBaseFreq < 0)
            {
                fltBaseFreq = 0;
            }
            fltCableData = CalCableData(fltBaseFreq);
            pPower = null;
            return true;
        }

        /// <summary>
        /// 计算拉索索力
        /// </summary>
        /// <param name="fltFn">基频率</param>
        /// <returns>拉索索力</returns>
        public float CalCableData(float fltFn)
        {
            float fltLength;
            float fltDensity;
            float fltElas;
            float fltDia;
            float fltFreq;
            float fltOrder;
            float T;//索力
            double dblParam;
            double cd;
            double fm;
            double fwn, fw1;
            int cnt;

            // Frequencies at or above the analysis frequency, or below 1e-6, give tension 0; this
            // covers the 0 substituted above for a failed search.
            if (fltFn >= this.m_fltAnalysisFreq)
            {
                return 0;
            }

            if (fltFn < 0.000001f)
            {
                return 0;
            }

            fltLength = m_CableInfo.fltCableLenth;
            fltDensity = m_CableInfo.fltCableDensity;
            fltElas = m_CableInfo.fltElas;
            fltDia = m_CableInfo.fltCableDia;
            fltFreq = fltFn;
            // The mode order is fixed at 1, so every formula below uses the frequency as given; cd
            // is pi truncated to seven decimals.
            fltOrder = 1f;
            dblParam = 0;
            T = 0;
            cd = 3.1415926;

            switch (m_CableInfo.nCableType)
            {
                case CABLE_TYPE_ARCH_BRIDGE://拱桥
                    // fm is 4·ρ·L²·f², e.g. 80000 for ρ = 50, L = 10, f = 2; dblParam is
                    // sqrt(fm/(E·cd·d⁴/64))·L and selects one of the three formulas below.
                    fm = 4f * fltDensity * fltLength * fltLength * fltFreq * fltFreq / (fltOrder * fltOrder);
                    dblParam = Math.Sqrt(fm / fltElas * 64d / cd / Math.Pow(fltDia, 4d)) * fltLength;
                    // Parameter up to 18: factor 3.432 instead of 4, minus a term in
                    // E/L²·cd·d⁴/64; above 210: fm unchanged; otherwise ρ times the square of
                    // 2·L·f minus a correction.
                    if (dblParam <= 18d)
                    {
                        T = (float)(3.432 * fltDensity * fltLength * fltLength * fltFreq * fltFreq / (fltOrder * fltOrder));
                        T -= (float)(45.191 * (fltElas / fltLength / fltLength) * (cd * Math.Pow(fltDia, 4d) / 64d));
                    }
                    else if (dblParam > 210d)
                    {
                        T = 4f * fltDensity * fltLength * fltLength * fltFreq * fltFreq / (fltOrder * fltOrder);
                    }
                    else
                    {
                        double val = 2f * fltLength * fltFreq / fltOrder - 2.363 / fltLength * Math.Sqrt(fltElas / fltDensity * cd * Math.Pow(fltDia, 4d) / 64d);
                        T = (float)(fltDensity * val * val);
                    }
                    break;
                case CABLE_TYPE_SKEW_BRIDGE://斜拉桥主梁
                    fm = 4f * fltDensity * fltLength * fltLength * fltFreq * fltFreq / (fltOrder * fltOrder);
                    // The arc length lengthens L by (ρ·9.8·L/fm)²/8, and dblParam combines that
                    // squared ratio with E·L/fm/arc length and cd·d²/4 to choose the formula.
                    double dblArcLen = fltLength * (1d + Math.Pow(fltDensity * 9.8 * fltLength / fm, 2d) / 8d);
                    dblParam = Math.Pow(fltDensity * 9.8 * fltLength / fm, 2d) * (fltElas * fltLength / fm / dblArcLen) * (cd * fltDia * fltDia / 4d);
                    // Parameter up to 0.17 keeps 4·ρ·L²·f²; from 4·cd² upward the value is
                    // ρ·L²·f², a quarter of it.
                    if (dblParam <= 0.17)
                    {
                        T = 4f * fltDensity * fltLength * fltLength * fltFreq * fltFreq / (fltOrder * fltOrder);
                    }
                    else if (dblParam >= 4d * cd * cd)
                    {
                        T = fltDensity * fltLength * fltLength * fltFreq * fltFreq / (fltOrder * fltOrder);
                    }
                    else
                    {
                        // Fixed-point iteration from fm: each step takes the signed cube root of
                        // ρ·L²·(4·f²·T² − 7.569·ρ·E·cd·d²/4), stopping when the relative change
                        // falls under 1% or once cnt exceeds MAX_CYCLE, and keeping the last value
                        // either way.
                        fwn = fm;
                        fw1 = CalCuberoot(fltDensity * fltLength * fltLength * (4d * Math.Pow(fltFreq / fltOrder, 2d) * Math.Pow(fwn, 2d) - 7.569 * fltDensity * fltElas * cd * Math.Pow(fltDia, 2d) / 4d));
                        cnt = 0;
                        while (Math.Abs((fw1 - fwn) / fwn) >= 0.01)
                        {
                            fwn = fw1;
                            fw1 = CalCuberoot(fltDensity * fltLength * fltLength * (4d * Math.Pow(fltFreq / fltOrder, 2d) * Math.Pow(fwn, 2d) - 7.569 * fltDensity * fltElas * cd * Math.Pow(fltDia, 2d) / 4d));
                            cnt++;
                            if (cnt > MAX_CYCLE)
                            {
                                break;
                            }
                        }
                        T = (float)fw1;
                    }
                    break;
                case CABLE_TYPE_POISE_BRIDGE_MAIN://索桥整体
                    // ρ·L²·f² minus a term 4·(cd/L)²·E·cd·d⁴/64; a negative result is made
                    // positive by the absolute value taken at the end.
                    T = (float)(fltDensity * fltLength * fltLength * fltFreq * fltFreq / (fltOrder * fltOrder) - 4d * Math.Pow(cd / fltLength, 2d) * fltElas * cd * Math.Pow(fltDia, 4d) / 64d);
                    break;
                case CABLE_TYPE_POISE_BRIDGE_DROP://索桥吊杆
                    // With ρ = 50, L = 10, f = 2 this returns 80000.
                    T = 4f * fltDensity * fltLength * fltLength * fltFreq * fltFreq / (fltOrder * fltOrder);
                    break;
                default:
                    T = 0;
                    break;
            }
            //取绝对值
            return (float)Math.Abs(T);

        }
        #endregion

        #region 内部私有函数
        /// <summary>
        /// 计算立方根
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>值的立方根</returns>
        private double CalCuberoot(double value)
        {
            // Math.Pow gives NaN for a negative base with a fractional exponent, so the sign is
            // removed and restored; -8 gives -2.
            if (value < 0)
            {
                return -Math.Pow(Math.Abs(value), (double)(1.0 / 3.0));
            }
            else
            {
                return Math.Pow(value, (double)(1.0 / 3.0));
            }
        }


        /**
         * 计算基频率对应的频谱位置
         * 
         * @param pData 频率对应的幅值数组
         * @param nCount 频率数组长度
         * @param nOrigMode 计算模式（0：全点计算模式 | 1：插值计算模式）
         * @param nmulti 插值倍数
         * @return 返回基频率位置
         */
        private int GetBasePos(float[] pData, int nCount, int nOrigMode = 0, int nmulti = 32)
        {
            int i;
            int k;
            double fltTtotal = 0;
            float[] fltfactor = null;
            double fltMax;
            int nPeakPos;
            int nInterval;
            int nStart;
            int nleng;
            int nBasePos;
            int nInsertCount;
            float fltRatio;

            // Recursion floor: at a factor of 1 or less, the position left in m_nMaxPos by the
            // previous level is returned unchanged.
            if (nmulti <= 1)
            {
                return m_nMaxPos;
            }

            if (nOrigMode == 0)
            {
                // The Pow/Log10 pair reproduces (nCount−1)·2.56, with +0.1 absorbing rounding
                // before truncation; for nCount = 401 this gives 1024, and nCount = 1 gives 0,
                // which returns -1.
                nInsertCount = (int)(Math.Pow(2, Math.Log10((nCount - 1) * 2.56f) / Math.Log10(2.0)) + 0.1);
                if (nInsertCount < 1)
                {
                    return -1;
                }

                // The factor is lowered so windows stay long: for 1024, 1024/64 = 16 < 128, so
                // nmulti becomes max(1, 1024/128/2) = 4 and each window is 1024/8 = 128 lines.
                if (nInsertCount / (2 * nmulti) < 128)
                {
                    nmulti = Math.Max(1, nInsertCount / 128 / 2);
                }

                // Only the first nCount entries receive squared magnitudes; the remainder of the
                // buffer stays 0 as padding.
                fltfactor = new float[nInsertCount]; //谱峰计算时的中间参数

                // init fltfactor by spectra data
                for (i = 0; i < nCount; i++)
                {   // calculate spectra power
                    fltfactor[i] = pData[i] * pData[i];
                    fltTtotal = fltTtotal + fltfactor[i];
                }

                // A weak spectrum is scaled so its mean power becomes 0.1: a total of 4 over 401
                // lines gives a factor of 0.1·401/4 ≈ 10.03.
                if (fltTtotal / nCount < 0.1)
                {
                    //调整幅值
                    double fltScale = 0.1 * nCount / fltTtotal;
                    for (i = 0; i < nCount; i++)
                    {
                        fltfactor[i] = (float)(fltfactor[i] * fltScale);
                    }
                }

                // From here on pData is the squared, padded buffer. nCount becomes 1024 when
                // (int)(1024/2.56)+1 = 401 fits within the original count; otherwise it becomes
                // (nCount−1)·2.56, truncated.
                pData = fltfactor;

                if ((int)(nInsertCount / 2.56) + 1 <= nCount)
                {
                    nCount = nInsertCount;
                }
                else
                {
                    nCount = (int)((nCount - 1) * 2.56);
                }
            }

            //找当前谱峰值
            fltMax = 0;
            nPeakPos = 0;
            // Finds the strongest strict local maximum below nCount/2.56; for nCount 1024, k stops
            // at 399 and reads pData[400] as its right neighbour.
            for (k = 1; k < nCount / 2.56; k++)
            {
                if (pData[k] > fltMax && pData[k] > pData[k - 1] && pData[k] > pData[k + 1])
                {
                    fltMax = pData[k];
                    nPeakPos = k;
                }
            }

            //插值区间
            nInterval = nmulti * 2;
            // The window starts nCount/300 lines (3 for 1024) before the peak and spans
            // nCount/nInterval lines; if it would pass nCount/2.56 it is pulled back, e.g. to
            // (int)(400−128−3) = 269, then clamped at 0.
            nStart = nPeakPos - nCount / 300;
            if (nStart + nCount / nInterval > nCount / 2.56)
            {
                //插值区间越界了
                nStart = (int)(nCount / 2.56 - nCount / nInterval - nCount / 300);
            }
            if (nStart < 0)
            {
                nStart = 0;
            }

            nleng = nCount / nInterval;
            //记录插值地址的数据
            float[] foceleng = new float[2 * nleng - 1];
            float[] fltinsert = new float[nCount / nInterval];
            // BlockCopy offsets and lengths are in bytes, hence the factor 4 per float; this
            // copies nleng lines starting at nStart.
            Buffer.BlockCopy(pData, nStart * 4, fltinsert, 0, nleng * 4);

            // Autocorrelates the window, scaled by 1/nleng, into 2·nleng−1 values with lag 0 at
            // index nleng−1; the return code is not checked.
            TDHCorrelation(fltinsert, null, nleng, foceleng, 2 * nleng - 1, 0, true);

            //计算基频对应位置
            Buffer.BlockCopy(foceleng, (nCount / nInterval - 1) * 4, fltinsert, 0, nleng * 4);
            // fltinsert now holds lags 0 to nleng−1; the first apex that qualifies gives the
            // repeat distance of the spectral peaks in lines.
            nBasePos = GetProbBasePos(fltinsert, nleng);
            m_nMaxPos = nBasePos;

            // When no apex is found, the method retries on the prepared buffer in mode 1, which
            // skips squaring and padding, with one less factor; for 1024, nInterval 6 yields
            // 170-line windows instead of 128.
            if (nBasePos <= 0)
            {
                return GetBasePos(pData, nCount, 1, nmulti - 1);
            }

            // Compares this result with the previous one. If the new position jumps by more than
            // 1.5 times, the earlier value is kept; otherwise it recurses with a wider window.
            // m_nCycleNum limits these recursions and is reset for each analysed signal.
            if (nmulti > 2 && m_nCycleNum > 0)
            {
                // The history is aged before the comparison, and both values are floored at 1 so
                // the ratio never divides by zero.
                m_nbefbefpos = m_nbefpos;
                m_nbefpos = nBasePos;
                if (m_nbefbefpos < 1)
                {
                    m_nbefbefpos = 1;
                }
                if (m_nbefpos < 1)
                {
                    m_nbefpos = 1;
                }

                fltRatio = m_nbefpos / (float)m_nbefbefpos;
                // Example: previous 20 and new 40 give a ratio of 2.0, so 20 is kept and no deeper
                // call runs; new 22 gives 1.1, so the deeper level runs and overwrites m_nMaxPos,
                // while its return value is discarded.
                if (fltRatio > 1.5)
                {
                    m_nMaxPos = m_nbefbefpos;
                }
                else
                {
                    m_nCycleNum--;
                    GetBasePos(pData, nCount, 1, nmulti - 1);
                }
            }

            // The position left in m_nMaxPos is refined by AdjustBasePos against the analysed
            // buffer.
            nBasePos = m_nMaxPos;
            AdjustBasePos(ref nBasePos, pData, nCount);
            return nBasePos;
        }

        /**
         * 矫正递增序列基波峰值位置
         *
         * @param pOrig 原始数组
         * @param nCount 原始数组长度
         * @return 矫正后基波峰值位置
         */
        private int GetProbBasePos(float[] pOrig, int nCount)
        {
            double fAverage = 0;
            int nPos;
            int nSid;

            // The first sixteenth of lags, around the large zero-lag values, is left out of the
            // sum, yet the sum is divided by the full count: for 128 values, lags 8 to 127 are
            // summed and divided by 128.
            for (nSid = nCount / 16; nSid < nCount; nSid++)
            {
                fAverage = fAverage + pOrig[nSid];
            }

            fAverage = fAverage / nCount;

            // The lowest lag accepted by JudgeIsApex wins over larger ones; -1 is returned when
            // none qualifies.
            for (nPos = 0; nPos < nCount; nPos++)
            {
                if (JudgeIsApex(pOrig, nPos, nCount, fAverage))
                {
                    return nPos;
                }
            }

            return -1;
        }

        /// <summary>
        /// Computes correlation in the frequency domain: inputs are zero-padded to N = 2m−1, so the
        /// circular product equals the linear correlation. Both inputs are transformed and
        /// multiplied, x by its own conjugate when y is null, then transformed back with a 1/N
        /// factor.
        /// </summary>
        private int TDHCorrelation(float[] x, float[] y, int m, float[] corr, int n, int scaleopt, bool bSymm)
        {
            int i, j, l, p, q, s, t, u, v;
            double d;
            dcomplex[] xold, yold, xf, yf;
            int N;
            IntPtr plan;

            // Returns -1 for a missing input or output or m ≤ 0, -2 for scaleopt 2 with a zero-lag
            // value under 1e-20, and 0 otherwise.
            if (x == null || m <= 0 || corr == null)
            {
                return -1;
            }

            N = 2 * m - 1;
            xold = new dcomplex[N];
            xf = new dcomplex[N];
            yold = null;
            yf = null;

            for (j = 0; j < m; j++)
            {
                xold[j].re = x[j];
                xold[j].im = 0.0;
            }

            for (j = m; j < N; j++)
            {
                xold[j].re = 0.0;
                xold[j].im = 0.0;
            }

            // The sign argument -1 selects the forward transform here and 1 the inverse below;
            // this plan is destroyed only after y has reused it.
            plan = KKFFT.fftw_create_plan(N, -1, 0);//对x进行傅里叶变换
            KKFFT.fftw_one(plan, ref xold[0], ref xf[0]);

            if (y != null)
            {
                yold = new dcomplex[N];
                yf = new dcomplex[N];
                for (j = 0; j < m; j++)
                {
                    yold[j].re = y[j];
                    yold[j].im = 0.0;
                }
                for (j = m; j < N; j++)
                {
                    yold[j].re = 0.0;
                    yold[j].im = 0.0;
                }
                KKFFT.fftw_one(plan, ref yold[0], ref yf[0]);//对y进行傅里叶变换
            }
            KKFFT.fftw_destroy_plan(plan);

            if (y != null)
            {
                for (i = 0; i < N; i++)
                {
                    // Y·conj(X) divided by N.
                    xold[i].re = (yf[i].re * xf[i].re + yf[i].im * xf[i].im) / N;
                    xold[i].im = (yf[i].im * xf[i].re - yf[i].re * xf[i].im) / N;
                }
            }
            else
            {
                for (l = 0; l < N; l++)
                {
                    // |X|² is real, so the imaginary part is set to 0.
                    xold[l].re = (xf[l].re * xf[l].re + xf[l].im * xf[l].im) / N;
                    xold[l].im = 0.0;
                }
            }

            //计算x,y交叉相关,做ifft ,得到相关序列xf
            plan = KKFFT.fftw_create_plan(N, 1, 0);
            KKFFT.fftw_one(plan, ref xold[0], ref xf[0]);
            KKFFT.fftw_destroy_plan(plan);

            // A negative n selects the full length 2m−1.
            if (n < 0)
            {
                n = 2 * m - 1;
            }

            // Only real parts are scaled. Option 0 divides by m, option 1 divides lag q and its
            // mirror 2m−q−1 by the overlap m−q, option 2 divides by the zero-lag value, and other
            // values leave the sums unscaled.
            switch (scaleopt)
            {
                case 0:
                    for (p = 0; p < N; p++)
                    {
                        xf[p].re /= m;
                    }
                    break;
                case 1:
                    for (q = 0; q < m; q++)
                    {
                        xf[q].re /= (m - q);
                        if (q > 0)
                        {
                            xf[2 * m - q - 1].re /= (m - q);
                        }
                    }
                    break;
                case 2:
                    d = xf[0].re;
                    if (Math.Abs(d) < 1e-20)
                    {
                        return -2;
                    }
                    for (s = 0; s < N; s++)
                    {
                        xf[s].re /= d;
                    }
                    break;
                default:
                    break;
            }

            // With n = 2m−1, t = m, so index t−1 is the centre.
            t = (n + 1) / 2;

            //调整相关性顺序，使结果关于原点对称
            if (bSymm)
            {
                // Example m = 3: corr becomes [xf[2], xf[1], xf[0], xf[4], xf[3]], since
                // xf[2t−1−u] is xf[N−u]; lags of m or more are written as 0.
                corr[t - 1] = (float)xf[0].re;//the point t is t-1 in vector
                for (u = 1; u < t; u++)
                {
                    if (u >= m)
                    {
                        corr[t - 1 - u] = corr[t - 1 + u] = 0.0f;
                    }
                    else
                    {
                        corr[t - 1 - u] = (float)xf[u].re;
                        corr[t - 1 + u] = (float)xf[2 * t - 1 - u].re;
                    }
                }
            }
            else
            {
                // Lags 0 to m−1 are placed from the start, and the rest of n is filled with zeros.
                for (v = 0; v < n; v++)
                {
                    if (v < m)
                    {
                        corr[v] = (float)xf[v].re;
                    }
                    else
                    {
                        corr[v] = 0.0f;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// 判断是否存在峰值
        /// </summary>
        /// <param name="pOrig"></param>
        /// <param name="nPos"></param>
        /// <param name="nCount"></param>
        /// <param name="daverage"></param>
        /// <returns></returns>
        private bool JudgeIsApex(float[] pOrig, int nPos, int nCount, double daverage)
        {

            int i = 0;
            int m;
            bool bFind = false;


            // Guard band m = nCount/32 (4 for 128): positions closer than m to either end are
            // rejected, which keeps the neighbour and window reads in range when m is at least 1.
            m = nCount / 32;

            if (nPos < m || nPos >= (nCount - m))
            {
                return false;
            }

            if (pOrig[nPos] > pOrig[nPos - 1]
                && pOrig[nPos] > pOrig[nPos + 1]
                && pOrig[nPos] > 4.0 * daverage//峰值幅值要大于4倍的平均值
                )
            {
                // A candidate then needs a right neighbour above twice the average or either
                // neighbour below a fifth of its height, e.g. peak 10 with average 2 and right
                // neighbour 5. It must also be strictly higher than every other point within ±m,
                // so a tie rejects it.
                if (pOrig[nPos + 1] > 2 * daverage
                    || pOrig[nPos + 1] < (pOrig[nPos] / 5)
                    || pOrig[nPos - 1] < (pOrig[nPos] / 5))
                {
                    bFind = true;

                    for (i = nPos - m; i <= (nPos + m); i++)
                    {
                        if ((i != nPos) && (pOrig[nPos] <= pOrig[i]))
                        {
                            bFind = false;
                            break;
                        }
                    }
                }
            }

            return bFind;
        }

        /// <summary>
        /// 基频优化
        /// </summary>
        /// <param name="nBasePos"></param>
        /// <param name="fr"></param>
        /// <param name="nAnaLeng"></param>
        /// <returns></returns>
        private bool AdjustBasePos(ref int nBasePos, float[] fr, int nAnaLeng)
        {
            int i, k;
            int nMaxPos = 0;
            int nSpan;
            int nRange;
            int nCenter;
            int nPeakPos;
            int[] last;
            int nLastCount;
            float detc;
            double acm = 0.0;

            //查找分析区间内幅值最大的谱线
            for (i = 1; i < nAnaLeng / 2.56; i++)
            {
                if (fr[i] > acm)
                {
                    acm = fr[i];
                    nMaxPos = i;
                }
            }

            nSpan = nBasePos;
            last = new int[3];
            last[0] = nBasePos;
            nLastCount = 1;

            // Steps down from the strongest line by about one span, searching ±2% of the span
            // around nMaxPos−nSpan for a local peak. Each step found becomes the new span. The
            // walk stops below 1.02 spans, at index 0, or when no peak is found.
            while (nMaxPos >= (int)(nSpan * 1.02 + 0.5))
            {
                nRange = (int)(nSpan * 0.02 + 0.5);
                detc = 0f;
                nPeakPos = 0;
                nCenter = nMaxPos - nSpan;
                if (nCenter - nRange <= 0)
                {
                    break;
                }

                for (k = nCenter - nRange; k <= nCenter + nRange; k++)
                {
                    if (fr[k] > detc && fr[k] > fr[k - 1] && fr[k] > fr[k + 1])
                    {
                        // 谱线幅值最大
                        detc = fr[k];
                        nPeakPos = k;
                    }
                }

                if (nPeakPos == 0)
                {
                    break;
                }

                nSpan = nMaxPos - nPeakPos;
                nMaxPos = nPeakPos;
                // Only the three most recent spans are kept; the original base position is the
                // first entry until it is shifted out.
                if (nLastCount == 3)
                {
                    last[0] = last[1];
                    last[1] = last[2];
                    nLastCount--;
                }
                last[nLastCount] = nSpan;
                nLastCount++;
            }

            // The result is the integer mean of the kept spans: base 20 with later spans 21 and 20
            // gives 61/3 = 20.
            nBasePos = 0;
            for (i = 0; i < nLastCount; i++)
            {
                nBasePos = nBasePos + last[i];
            }
            nBasePos = nBasePos / nLastCount;

            return true;
        }
        #endregion


        /// <summary>
        /// Band-limited variant: takes the line with the largest magnitude between startFreq and
        /// endFreq and converts it with CalCableData, without GetBasePos or its recursion state.
        /// </summary>
        public bool FLDCalAutoCableAndFreq(float[] fltFreqReal, float[] fltFreqIme, int nFreqCount, float startFreq, float endFreq, out float fltBaseFreq, out float fltCableData)
        {
            float[] pPower = null;

            fltBaseFreq = 0;
            fltCableData = 0;

            if (nFreqCount <= 0 || this.m_nTimeBlockSize <= 0)
            {
                return false;
            }

            if (this.m_fltAnalysisFreq <= 1e-20)
            {
                return false;
            }
            pPower = new float[nFreqCount];

            // 频谱图频率对应的值
            int MAX_POINTCOUNT = (int)(this.m_nTimeBlockSize / 256f * 100f + 1f);

            float fltDf = this.m_fltAnalysisFreq / MAX_POINTCOUNT;   // 频谱谱线间隔

            int start, end;
            // start rounds up and end rounds down to whole lines: with spacing 0.25, startFreq 1.1
            // gives 4.4, truncated to 4 and raised to 5 because of the remainder; endFreq 3.0
            // gives 12.
            start = (int)(startFreq / fltDf);
            if ((startFreq % fltDf) > 0)
            {
                start += 1;
            }
            end = (int)(endFreq / fltDf);

            // A band narrower than one line can yield start > end, which returns false with zeroed
            // outputs.
            if (start > end)
            {
                return false;
            }

            int pos = -1;
            float maxValue = -1;
            // Only lines inside the band are computed, so those indices must exist in both input
            // arrays; the strict comparison keeps the lowest line among equal maxima.
            for (int j = start; j <= end; j++)
            {
                //取各频率上的幅值
                pPower[j] = (float)Math.Sqrt(fltFreqReal[j] * fltFreqReal[j] + fltFreqIme[j] * fltFreqIme[j]);
                if (pPower[j] > maxValue)
                {
                    maxValue = pPower[j];
                    pos = j;
                }
            }

            // pos stays -1 only if no magnitude exceeded -1.
            if (pos < 0)
            {
                fltBaseFreq = 0;
                fltCableData = 0;
            }
            else
            {
                fltBaseFreq = pos * fltDf;
                fltCableData = CalCableData(fltBaseFreq);
            }

            pPower = null;
            return true;
        }

    };
}
