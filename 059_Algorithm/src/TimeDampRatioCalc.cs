/*
 * Estimates the damped frequency, logarithmic decrement and damping ratio of a decaying
 * oscillation sampled at a fixed rate, and builds upper and lower envelopes for it. SetProjectData
 * tries five record lengths, each half the one before, and calls SetProjectData_Once for each.
 * SetProjectData_Once removes the mean and stores the length and rate in fields. It then lets
 * InitDampingRatio take the strongest FFT bin as the frequency and fit the log of per-period half
 * peak-to-valley amplitudes. The RMS gap between the fitted exponential envelopes and envelopes
 * interpolated through the raw peaks and valleys scores each length, and the best length is rerun
 * so the outputs match it.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;


namespace Algorithm
{
    /// <summary>
    /// An instance keeps the length, rate and damping values of its last calculation in fields, so
    /// concurrent calls on one instance would overwrite each other's state.
    /// </summary>
    public class TimeDampRatioCalc
    {
        /// <summary>
        /// Overwritten by SetProjectData_Once on every valid call; the 4096 default only matters if
        /// a helper runs first.
        /// </summary>
        int m_nDataCount = 4096;	//数据长度

        /// <summary>
        /// Samples per second; the default of 1 keeps divisions by it finite before the first call.
        /// </summary>
        float m_fSampleFreq = 1;//采样频率
        /// <summary>
        /// Frequency of the strongest FFT bin, j * rate / length, in the units of the sample rate.
        /// </summary>
        float m_fDampFreq;		//阻尼波的频率
        /// <summary>
        /// Logarithmic decrement per period, stored as a nonnegative value.
        /// </summary>
        float m_fLogSlope;		//对数斜率
        /// <summary>
        /// Decrement times damped frequency; the envelopes decay as exp(-m_fDampCoeff * t) with t
        /// in seconds.
        /// </summary>
        float m_fDampCoeff;		//阻尼系数
        float m_fDampRatio;		//阻尼比

        /// <summary>
        /// Undamped frequency fd / sqrt(1 - ζ²), written by InitDampingRatio and
        /// InitFreqDampmAndCorrelativeBuffer.
        /// </summary>
        float m_fNaturalFreq;

        /// <summary>
        /// Returns the chosen sample count, or -1 on invalid arguments; the envelope arrays and ref
        /// values come from the final run at that count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int SetProjectData(float[] pData, int nDataCount,float fSampleFreq,
		out float[] pUpBaoLuo,out float[] pDnBaoLuo,	//上包络和下包络
		ref float fDampRatio, ref float fLogSlope)			//fDampRatio:单位量纲,fLogSlope:没有量纲的
        {
            // Out parameters must be assigned before any return, so even the error path hands back
            // zero-filled envelopes.
            if (nDataCount > pData.Length
                || nDataCount <= 0
                || fSampleFreq <= 0)
            {
                fDampRatio = 0;
                fLogSlope = 0;

                pUpBaoLuo = new float[nDataCount];
                pDnBaoLuo = new float[nDataCount];
                for (int i = 0; i < nDataCount; i++)
                {
                    pUpBaoLuo[i] = 0;
                    pDnBaoLuo[i] = 0;
                }

                return -1;
            }

            float[] pResults = new float[5];
            // A score at or above 1e6 can never win.
            float fThreshold = 1000000.0f;

            // The full length is also what remains if every trial fails; the final run then fails
            // as well and leaves zeroed outputs.
            int nDataCountOptimization = nDataCount;
            // Integer division truncates: 1000 samples give trials of 1000, 500, 250, 125 and 62.
            for (int i = 0; i < 5; i++)
            {
                //每次都缩小2倍
                int nTempDataCount = nDataCount / ((int)System.Math.Pow(2.0, i));

                //20131028,取合适的数据长度
                pResults[i] = SetProjectData_Once(pData, nTempDataCount, fSampleFreq,
                     out pUpBaoLuo, out pDnBaoLuo, ref fDampRatio, ref fLogSlope);
                // A failing trial (e.g. a length holding under two periods) is skipped; the
                // other lengths still compete.
                if (pResults[i] < 0)
                {
                    continue;
                }

                // Only a strictly lower score moves the choice, so on a tie the earlier, longer
                // count is kept.
                if (pResults[i] < fThreshold)
                {
                    fThreshold = pResults[i];	//更新阈值
                    nDataCountOptimization = nTempDataCount;	//数据长度增加，计算精度提高,得到最后一个进入内部条件下的数据长度为最优长度
                }
            }

            //计算最优的数据长度下的其他参数
            SetProjectData_Once(pData, nDataCountOptimization, fSampleFreq, out pUpBaoLuo, out pDnBaoLuo, ref fDampRatio, ref fLogSlope);
            // Each trial overwrote the outputs, so the rerun above is what makes them belong to
            // this returned count.
            return nDataCountOptimization;
        }
        
        //传出所得的阻尼比
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float SetProjectData_Once(float[] pData, int nDataCount, float fSampleFreq,
		out float[] pUpBaoLuo, out float[] pDnBaoLuo,	//上包络和下包络
		ref float fDampRatio, ref float fLogSlope)			//fDampRatio:单位量纲,fLogSlope:没有量纲的
        {
            // Returns the RMS gap between the fitted exponential envelopes and the envelopes
            // interpolated through the raw peaks and valleys, or -1 when the arguments are invalid
            // or no damping can be estimated; a lower value means the model fits this length
            // better.
            if (nDataCount > pData.Length
                || nDataCount <= 0
                || fSampleFreq <= 0)
            {
                fDampRatio = 0;
                fLogSlope = 0;

                pUpBaoLuo = new float[nDataCount];
                pDnBaoLuo = new float[nDataCount];
                for (int i = 0; i < nDataCount; i++)
                {
                    pUpBaoLuo[i] = 0;
                    pDnBaoLuo[i] = 0;
                }

                return -1;
            }

            // These fields must be set before InitDampingRatio and the envelope helpers run,
            // because those helpers size their loops and time steps from the fields, not from the
            // arguments.
            m_nDataCount = nDataCount;
            m_fSampleFreq = fSampleFreq;

            //////////////////////////////////////////////////////////////////////////
            //求平均值
            float fAver = 0;
            float[] pCorrelativeData = new float[m_nDataCount];
            for (int i = 0; i < nDataCount; i++)
            {
                fAver += pData[i];
            }
            // Removing the mean keeps the DC bin out of the spectrum and centres peaks and valleys
            // on zero; the mean is added back to each output so it overlays the raw signal.
            fAver /= nDataCount;

            //去掉直流分量
            for (int i = 0; i < nDataCount; i++)
            {
                pCorrelativeData[i] = pData[i] - fAver;
            }

            // Some failure paths in InitDampingRatio leave older field values in place, so the ref
            // outputs are zeroed here instead of being read from the fields.
            if (false == InitDampingRatio(pCorrelativeData))
            {
                fDampRatio = 0;
                fLogSlope = 0;

                pUpBaoLuo = new float[nDataCount];
                pDnBaoLuo = new float[nDataCount];
                for (int i = 0; i < nDataCount; i++)
                {
                    pUpBaoLuo[i] = 0;
                    pDnBaoLuo[i] = 0;
                }

                return -1;
            }

            fDampRatio = m_fDampRatio;
            fLogSlope = m_fLogSlope;

            //////////////////////////////////////////////////////////////////////////
            //计算出拟合波形
            float[] pWave = new float[nDataCount];
            // The model wave is built on the zero-mean data and then shifted back up by the mean.
            CalcFittingWave(pCorrelativeData, ref pWave);
            for (int i = 0; i < nDataCount; i++)
            {
                pWave[i] = pWave[i] + fAver;
            }

            pUpBaoLuo = new float[nDataCount];
            pDnBaoLuo = new float[nDataCount];
            // These are exponential envelopes anchored at the largest and smallest zero-mean
            // samples, shifted back by the mean.
            CalcCorrelativeBuffer(pCorrelativeData, ref pUpBaoLuo, ref pDnBaoLuo);

            for (int i = 0; i < nDataCount; i++)
            {
                pUpBaoLuo[i] = pUpBaoLuo[i] + fAver;
                pDnBaoLuo[i] = pDnBaoLuo[i] + fAver;
            }

            ////////////////////////////////////////////////////////////////////////
            //求方差
            float[] pUpBaoLuo1 = new float[nDataCount];
            float[] pDnBaoLuo1 = new float[nDataCount];
            // Reference envelopes come from the raw data including its mean, so they sit on the
            // same level as the shifted model envelopes; if CalcBaoLuo fails they are all zero.
            CalcBaoLuo(pData, ref pUpBaoLuo1, ref pDnBaoLuo1);

            float fFangcha = 0;

            for (int i = 0; i < nDataCount; i++)
            {
                // Each sample adds both the upper and the lower squared gap. Example: two samples
                // with gaps (1, 0) above and (0, 1) below sum to 2, divided by 2 gives 1, and the
                // root is 1.
                fFangcha += (float)System.Math.Pow(System.Math.Abs(pUpBaoLuo[i] - pUpBaoLuo1[i]), 2) + (float)System.Math.Pow(System.Math.Abs(pDnBaoLuo[i] - pDnBaoLuo1[i]), 2);
            }
            fFangcha /= nDataCount;
            fFangcha = (float)System.Math.Sqrt(fFangcha); //开根号

            return fFangcha;
        }

        /// <summary>
        /// Needs zero-mean data of at least m_nDataCount samples and m_fSampleFreq already set; on
        /// success it fills the frequency, decrement, coefficient, ratio and natural-frequency
        /// fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InitDampingRatio(float[] pData)
        {
            if (m_nDataCount < 2)
            {
                return false;
            }

            //窗函数
            float[] pFreqRate = new float[m_nDataCount];
            // An all-ones window, so the transform sees the data unchanged.
            for (int i = 0; i < m_nDataCount; i++)
            {
                pFreqRate[i] = 1;
            }

            //快速付立叶变换
            dcomplex[] src_data = new dcomplex[m_nDataCount];
            dcomplex[] dest_data = new dcomplex[m_nDataCount];

            for (int i = 0; i < m_nDataCount; i++)
            {
                src_data[i].re = pData[i] * pFreqRate[i];
                src_data[i].im = 0;
                dest_data[i].re = 0;
                dest_data[i].im = 0;
            }

            //创建FFT计划
            IntPtr plan = KKFFT.fftw_create_plan(m_nDataCount, -1, 0);
            KKFFT.fftw_one(plan, ref src_data[0], ref dest_data[0]);
            KKFFT.fftw_destroy_plan(plan);

            for (int i = 0; i < m_nDataCount; i++)
            {
                // The magnitude is divided by n/2 in integer arithmetic; this scale does not
                // change which bin is largest.
                pFreqRate[i] =
                    (float)System.Math.Sqrt(dest_data[i].re * dest_data[i].re + dest_data[i].im * dest_data[i].im)
                    / (m_nDataCount / 2);
            }


            //找出最大值的位置
            int j;
            // The whole spectrum is searched and ties keep the lowest index. Bin 0 is moved to 1
            // so the frequency is never zero, and the last bin is rejected.
            j = SeeKMaxPos(pFreqRate, m_nDataCount);

            //修正频率
            if (j < 0 || j == m_nDataCount - 1)
            {
                //计算出现问题了
                return false;
            }
            else if (j == 0)
            {
                j = 1;
            }

            // Example: rate 1000, length 1024 and j = 10 give 10 * 1000 / 1024 ≈ 9.77.
            m_fDampFreq = j * m_fSampleFreq / m_nDataCount;

            //////////////////////////////////////////////////////////////////////////
            //求解出对数斜率
            float fLogSlope = 0;
            // A failed fit zeroes every derived field, so later envelope helpers would see no
            // decay.
            if (false == CalcLogSlope(pData, m_nDataCount, m_fDampFreq, ref fLogSlope))
            {
                m_fDampFreq = 0;
                m_fLogSlope = 0;
                m_fDampCoeff = 0;
                m_fDampRatio = 0;
                m_fNaturalFreq = 0;
                return false;
            }

            m_fLogSlope = fLogSlope;
            // Decrement per period times periods per second gives the decay rate per second used
            // by the exponential envelopes.
            m_fDampCoeff = m_fLogSlope * m_fDampFreq;
            // This is ζ = δ / sqrt(4π² + δ²). Example: δ = 0.5 gives 4π² / 0.25 ≈ 157.9, plus 1 is
            // 158.9, root ≈ 12.61, so ζ ≈ 0.0793. A zero δ divides to infinity and yields ζ = 0.
            m_fDampRatio = 1 / (float)System.Math.Sqrt(4 * System.Math.PI * System.Math.PI / (m_fLogSlope * m_fLogSlope) + 1);

            // For finite δ the ratio stays below 1, so the root is real and the natural frequency
            // lies slightly above the damped one.
            m_fNaturalFreq = m_fDampFreq / (float)System.Math.Sqrt(1 - m_fDampRatio * m_fDampRatio);
            return true;
        }

        /// <summary>
        /// Fits ln(half peak-to-valley amplitude) per period against the period index, and the
        /// absolute slope is the decrement. Example: amplitudes 1, 0.5 and 0.25 give logs 0, -0.693
        /// and -1.386, a slope of -0.693, and a decrement of 0.693.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CalcLogSlope(float[] pData, int nDataCount, float fDampFreq, ref float fLogSlope)
        {
            if (nDataCount < 2)
            {
                return false;
            }

            //计算出各点数据 及其对数
            float[] pPeak;
            float[] pLnPeak;
            int pointcount;

            int[] peakPos;
            int[] vallyPos;

            //找出波峰和波谷的位置
            peakPos = new int[nDataCount / 2 + 1];
            vallyPos = new int[nDataCount / 2 + 1];

            pointcount = FindPeakVallyPos(pData, nDataCount, peakPos, vallyPos);

            //计算出波峰点的数据值
            if (pointcount < 0)
            {
                fLogSlope = 0;
                return false;
            }
            pPeak = new float[pointcount];
            pLnPeak = new float[pointcount];
            for (int i = 0; i < pointcount; i++)
            {
                // The x value is the period index, so the slope is per period and not per second.
                pPeak[i] = i;
                // The peak and the valley come from the same period window.
                pLnPeak[i] = (pData[peakPos[i]] - pData[vallyPos[i]]) / 2;	//除以2是采用的时域包络线上的峰值
                pLnPeak[i] = (float)System.Math.Log(System.Math.Abs(pLnPeak[i]));
            }

            fLogSlope = System.Math.Abs(CalcSlope(pPeak, pLnPeak, pointcount));

            return true;
        }


        /// <summary>
        /// Writes each value as text on its own line in the system default encoding;
        /// FileMode.Create replaces an existing file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void WriteFile(string filename, int nDataCount, float[] data)
        {
            FileStream fileStream = new FileStream(filename, FileMode.Create);

            float[] pData = data;

            //将序列化的内容进行全部的写入
            string strContent = string.Join(System.Environment.NewLine, pData);


            byte[] buff;
            buff = System.Text.Encoding.Default.GetBytes(strContent);

            fileStream.Write(buff, 0, buff.Length);
            fileStream.Flush();
            fileStream.Close();
        }

        /// <summary>
        /// Fills pWave with amp * exp(-σt) * cos(2π fd t), where t = (j - i) / rate is the time
        /// from the largest sample i, so the model peaks exactly there. Before i, t is negative and
        /// the exponential exceeds 1, so the model grows backwards. Both arrays must hold
        /// m_nDataCount elements and the damping fields must be set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CalcFittingWave(float[] pData, ref float[] pWave)
        {
            if (pData.Length == 0 || pWave.Length == 0)
            {
                return false;
            }

            //找出振幅最高点
            int i = SeeKMaxPos(pData, m_nDataCount);
            float fAmpPt = pData[i];

            float v;
            double fPulse;

            int j;
            for (j = i; j < m_nDataCount; j++)
            {
                // Example: rate 1000, fd 10 and j - i = 25 give a phase of a quarter period, where
                // cos is 0.
                fPulse = 2 * System.Math.PI * (j - i) * m_fDampFreq / m_fSampleFreq;
                v = (float)(System.Math.Exp(-m_fDampCoeff * (j - i) / m_fSampleFreq) * System.Math.Cos(fPulse));
                pWave[j] = fAmpPt * v;
            }
            for (j = i - 1; j >= 0; j--)
            {
                fPulse = 2 * System.Math.PI * (j - i) * m_fDampFreq / m_fSampleFreq;
                v = (float)(System.Math.Exp(-m_fDampCoeff * (j - i) / m_fSampleFreq) * (System.Math.Cos(fPulse)));
                pWave[j] = fAmpPt * v;
            }

            return true;
        }


        /// <summary>
        /// The top envelope passes through the largest sample and the bottom one through the
        /// smallest, and both decay at m_fDampCoeff. Example: a maximum of 2 at index 100 with σ =
        /// 5 and rate 1000 gives 2 * exp(-1) ≈ 0.74 at index 300. The bottom anchor is normally
        /// negative, so that envelope rises toward zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CalcCorrelativeBuffer(float[] pData, ref float[] pTopBaoluo, ref float[] pBotBaoluo)
        {

            int i;
            //最大点的位置
            int maxpos;
            maxpos = SeeKMaxPos(pData, m_nDataCount);

            //最大点的值
            float pt;
            pt = pData[maxpos];
            //正向
            for (i = maxpos; i < m_nDataCount; i++)
            {
                pTopBaoluo[i] = pt * (float)(System.Math.Exp(-m_fDampCoeff * (i - maxpos) / m_fSampleFreq));
            }
            //反向
            for (i = maxpos - 1; i >= 0; i--)
            {
                pTopBaoluo[i] = pt * (float)(System.Math.Exp(-m_fDampCoeff * (i - maxpos) / m_fSampleFreq));
            }

            // maxpos is reused here to hold the position of the minimum.
            maxpos = SeeKMinPos(pData, m_nDataCount);
            pt = pData[maxpos];

            //正向
            for (i = maxpos; i < m_nDataCount; i++)
            {
                pBotBaoluo[i] = pt * (float)(System.Math.Exp(-m_fDampCoeff * (i - maxpos) / m_fSampleFreq));
            }

            //反向
            for (i = maxpos - 1; i >= 0; i--)
            {
                pBotBaoluo[i] = pt * (float)(System.Math.Exp(-m_fDampCoeff * (i - maxpos) / m_fSampleFreq));
            }

            //////////////////////////////////////////////////////////////////////////
            return true;
        }

        //设置每个点的时间间隔，达到放大图形的目的
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetXdata(int nEnlarge,int nDataCount,float fSample,ref float[] pXdata)
        {
            //  x轴置成时间
            for (int i = 0; i < nDataCount; i++)
            {
                // Index divided by the rate gives seconds, scaled by nEnlarge. Example: rate 100,
                // nEnlarge 2 and i = 50 give 1.0. pXdata must hold nDataCount elements.
                pXdata[i] = i / fSample * nEnlarge;
            }
        }

        //////////////////////////////////////////////////////////////////////////////
        //查找最大值和最小值的位置
        [MethodImpl(MethodImplOptions.NoInlining)]
        int SeeKMaxPos(float[] pBuffer, int nDataCount)
        {
            // Returns the first index of the largest value, or 0 when nDataCount is 1 or less.
            // Comparisons with NaN are false, so a NaN is chosen only when it sits at index 0.
            float max = pBuffer[0];
            int i;
            int k = 0;
            //寻找最大峰值（最大增幅）
            for (i = 1; i < nDataCount; i++)
            {
                if (pBuffer[i] > max)
                {
                    k = i;
                    max = pBuffer[k];
                }
            }

            return k;
        }


        //////////////////////////////////////////////////////////////////////////////
        //查找最大值和最小值的位置
        [MethodImpl(MethodImplOptions.NoInlining)]
        int SeeKMinPos(float[] pBuffer, int nDataCount)
        {
            // This mirrors SeeKMaxPos: the variable named max holds the running minimum, and ties
            // keep the first index.
            float max = pBuffer[0];
            int i;
            int k = 0;
            //寻找最小值
            for (i = 1; i < nDataCount; i++)
            {
                if (pBuffer[i] < max)
                {
                    k = i;
                    max = pBuffer[k];
                }
            }

            return k;
        }


        //////////////////////////////////////////////////////////////////////////
        //找波峰和波谷
        [MethodImpl(MethodImplOptions.NoInlining)]
        int FindPeakVallyPos(float[] pData, int nDataCount, int[] pPeakPos, int[] pVallyPos)
        {
            // Splits the data into whole-period windows of rate / damped-frequency samples and
            // records the first position of each window's largest and smallest sample. Returns the
            // window count, or -1 when a period spans fewer than two samples or fewer than two
            // whole periods fit.
            int spkdt, nPt, pt;//spkdt特征点的数据分布（理论上相邻点的分布时间间隔）
            int i, j;
            int maxpos;
            int minpos;

            int PkVyCount; //波峰和波谷的个数

            // The cast truncates: rate 1000 and fd 9.77 give 102 samples per window.
            spkdt = (int)(m_fSampleFreq / m_fDampFreq);

            if (spkdt < 2)	//计算数据长度/计算出来的频率单位，若小于2，则此时的数据无实际意义
            {
                return -1;
            }
            //计算波峰的数目
            PkVyCount = nDataCount / spkdt;
            if (PkVyCount < 2)
            {
                return -1;
            }
            
            for (i = 0; i < PkVyCount; i++)
            {
                nPt = i * spkdt;
                maxpos = nPt;
                for (j = 0; j < spkdt; j++)
                {
                    // pt stays below PkVyCount * spkdt, which is at most nDataCount, so it is in
                    // range.
                    pt = i * spkdt + j;
                    if (pData[pt] > pData[maxpos])
                    {
                        maxpos = pt;
                    }
                }
                // The windows are disjoint and in order, so positions increase strictly from one
                // period to the next, and the envelope interpolation never divides by a zero
                // spacing.
                pPeakPos[i] = maxpos;

                nPt = i * spkdt;
                minpos = nPt;
                for (j = 0; j < spkdt; j++)
                {
                    pt = i * spkdt + j;
                    if (pData[pt] < pData[minpos])
                    {
                        minpos = pt;
                    }
                }
                pVallyPos[i] = minpos;
            }

            return PkVyCount;
        }
        //////////////////////////////////////////////////////////////////////////

        //找波峰
        [MethodImpl(MethodImplOptions.NoInlining)]
        int SeeKPeakPos(float[] pBuffer, int nDataCount, int[] pPeakBuffer)
        {
            // Finds strict interior local maxima that exceed both neighbours by more than 1e-10;
            // endpoints and flat tops are not counted. Two such points are never adjacent, so
            // fewer than half the samples can be recorded, and pPeakBuffer must be sized for that.
            int nPeakCount = 0;
            int i = 1;

            while (i < nDataCount - 1)
            {
                if (pBuffer[i] > pBuffer[i + 1] + 0.0000000001
                    && pBuffer[i] > pBuffer[i - 1] + 0.0000000001)
                {

                    pPeakBuffer[nPeakCount++] = i;
                }

                i++;
            }

            return nPeakCount;
        }

        //找波谷
        [MethodImpl(MethodImplOptions.NoInlining)]
        int SeeKVallyPos(float[] pBuffer, int nDataCount, int[] pPeakBuffer)
        {
            // The same test mirrored for strict local minima; the buffer parameter keeps the peak
            // name.
            int nPeakCount = 0;
            int i = 1;

            while (i < nDataCount - 1)
            {
                if (pBuffer[i] < pBuffer[i + 1] - 0.0000000001
                    && pBuffer[i] < pBuffer[i - 1] - 0.0000000001)
                {
                    pPeakBuffer[nPeakCount++] = i;
                }

                i++;
            }

            return nPeakCount;
        }

        //求斜率
        [MethodImpl(MethodImplOptions.NoInlining)]
        float CalcSlope(float[] pXData, float[] pYData, int nDataCount)
        {
            // The points are copied into fresh arrays before going to Polynomial, and entry 1 of
            // the coefficients of the polynomial from GetPoly is read as the slope.
            float[] pPeak = new float[nDataCount];
            float[] pLnPeak = new float[nDataCount];
            for (int i = 0; i < nDataCount; i++)
            {
                pPeak[i] = pXData[i];
                pLnPeak[i] = pYData[i];
            }

            //求解时域波形的对数减幅系数的问题
            //就变成多项式拟合问题
            Polynomial poly = new Polynomial(1);
            poly.SetData(pPeak, pLnPeak, nDataCount);
            poly = poly.GetPoly();

            float fLogSlope = (float)poly.m_coefficient[1];
            return fLogSlope;
        }

        /// <summary>
        /// Builds piecewise-linear envelopes through the per-period peaks and valleys of pData over
        /// m_nDataCount samples. On any failure both arrays are zeroed and false is returned, so
        /// callers still get defined values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CalcBaoLuo(float[] pData, ref float[] pTopBaoluo, ref float[] pBotBaoluo)
        {
            //////////////////////////////////////////////////////////////////////////
            //找出波峰波谷的个数和位置   					
            int pkv_count;
            int[] peakpos = new int[m_nDataCount / 2 + 1];
            int[] vallypos = new int[m_nDataCount / 2 + 1];
            pkv_count = FindPeakVallyPos(pData, m_nDataCount, peakpos, vallypos);

            //////////////////////////////////////////////////////////////////////////
            //计算出那些点的数值
            float[] pPeak = null;
            float[] pVally = null;

            if (pkv_count < 0)
            {
                for (int i = 0; i < m_nDataCount; i++)
                {
                    pTopBaoluo[i] = 0;
                    pBotBaoluo[i] = 0;
                }
                return false;
            }

            //动态分配空间
            pPeak = new float[pkv_count];
            pVally = new float[pkv_count];

            for (int i = 0; i < pkv_count; i++)
            {
                pPeak[i] = pData[peakpos[i]];
                pVally[i] = pData[vallypos[i]];
            }

            //求出上包络点和下包络点
            if (false == CalcTopBaoluo(pPeak, peakpos, pkv_count, m_nDataCount, ref pTopBaoluo))
            {
                // FindPeakVallyPos returns at least two points, so the single-peak failure of
                // CalcTopBaoluo does not arise on this path.
                for (int i = 0; i < m_nDataCount; i++)
                {
                    pTopBaoluo[i] = 0;
                    pBotBaoluo[i] = 0;
                }
                return false;
            }

            if (false == CalcBotBaoluo(pVally, vallypos, pkv_count, m_nDataCount, ref pBotBaoluo))
            {
                for (int i = 0; i < m_nDataCount; i++)
                {
                    pTopBaoluo[i] = 0;
                    pBotBaoluo[i] = 0;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a piecewise-linear curve over nDataCont samples through the points (pPeakPos[k],
        /// pPeak[k]), whose positions must increase strictly. One point gives a flat line and
        /// returns false, and two points give one straight line over the whole range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CalcTopBaoluo(
            float[] pPeak,	//当前所求的包络的幅值
            int[] pPeakPos,	//当前所求的包络的位置
            int nPeakCount,	//当前所求的包络的个数
            int nDataCont,	//数据长度
            ref float[] pTopBaoluo)
        {
            double fslope1, fslopen;
            double fbase1;
            int i, j;

            if (nPeakCount == 1)
            {	//只有一个波峰点
                for (i = 0; i < nDataCont; i++)
                {
                    pTopBaoluo[i] = pPeak[0];
                }

                return false;
            }
            else if (nPeakCount == 2)
            {	//只有2个波峰点
                // Example: 10 at index 5 and 8 at index 15 give slope -0.2 and base 11, so index 0
                // holds 11.
                fslope1 = (pPeak[1] - pPeak[0]) / (pPeakPos[1] - pPeakPos[0]);
                fbase1 = pPeak[0] - fslope1 * pPeakPos[0];
                for (j = 0; j < nDataCont; j++)
                {
                    pTopBaoluo[j] = (float)(fslope1 * j + fbase1);
                }

                return true;
            }

            //对前部和尾部进行补充
            if (pPeakPos[0] != 0)
            {
                // The head value mirrors the second peak about the first, 2 * p0 - p1, without
                // scaling by distance. Example: 10 at index 5 and 8 at index 15 give 12 at index 0
                // and a slope of (10 - 12) / 5 = -0.4, reaching 10 at index 5.
                pTopBaoluo[0] = 2 * pPeak[0] - pPeak[1];
                fslopen = (pPeak[0] - pTopBaoluo[0]) / pPeakPos[0];
                for (i = 0; i <= pPeakPos[0]; i++)
                {
                    pTopBaoluo[i] = pTopBaoluo[0] + i * (float)fslopen;
                }
            }

            if (pPeakPos[nPeakCount - 1] != nDataCont - 1)
            {
                // The tail mirrors the same way: 2 * last - second-to-last goes at the final
                // index, joined to the last peak by a line.
                pTopBaoluo[nDataCont - 1] =
                    2 * pPeak[nPeakCount - 1] - pPeak[nPeakCount - 2];
                fslopen = (pTopBaoluo[nDataCont - 1] - pPeak[nPeakCount - 1])
                    / (nDataCont - 1 - pPeakPos[nPeakCount - 1]);

                j = 0;
                while (j <= nDataCont - 1 - pPeakPos[nPeakCount - 1])
                {
                    pTopBaoluo[pPeakPos[nPeakCount - 1] + j]
                        = pPeak[nPeakCount - 1] + j * (float)fslopen;
                    j++;
                }
            }

            //各波峰之间线性插值
            for (i = 0; i < nPeakCount - 1; i++)
            {
                // Each segment rewrites both of its end points, so every peak position holds its
                // peak value and the head and tail pieces join the interior.
                fslopen = (pPeak[i + 1] - pPeak[i]) / (pPeakPos[i + 1] - pPeakPos[i]);

                j = pPeakPos[i];
                while (j <= pPeakPos[i + 1])
                {
                    pTopBaoluo[j] = pPeak[i] + (j - pPeakPos[i]) * (float)fslopen;
                    j++;
                }
            }

            return true;
        }

        /// <summary>
        /// Valleys use the same piecewise-linear interpolation as peaks, over m_nDataCount samples.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CalcBotBaoluo(float[] pVally, int[] pVallyPos, int nVallyCount,
            int nDataCont, ref float[] pBotBaoluo)
        {
            return CalcTopBaoluo(pVally, pVallyPos, nVallyCount, m_nDataCount, ref pBotBaoluo);
        }


        /// <summary>
        /// Estimates a frequency from the windowed spectrum and stores it in m_fNaturalFreq. It
        /// also zeroes the envelope arrays and copies the data into pWave, and all of these must
        /// hold m_nDataCount elements.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool InitFreqDampmAndCorrelativeBuffer(float[] pData, ref float[] pTopBaoluo
            , ref float[] pBotBaoluo, ref float[] pWave)
        {
            int i;

            //////////////////////////////////////////////////////////////////////////
            //计算最佳拟合波形和幅值曲线
            if (m_nDataCount <= 0)
            {
                return false;
            }

            for (i = 0; i < m_nDataCount; i++)
            {
                pTopBaoluo[i] = 0;
                pBotBaoluo[i] = 0;
                pWave[i] = pData[i];
            }

            // fr stays 0, so the stored frequency is an exact multiple of rate / length.
            double fr = 0;
            float dw = (float)(2 * System.Math.PI / m_nDataCount);

            float[] correl_buffer = new float[m_nDataCount];
            for (i = 0; i < m_nDataCount; i++)
            {
                // 1 - cos(2πi/n) is a Hann shape at twice the usual height; its mean over the
                // record is 1, so the window's coherent gain is 1.
                correl_buffer[i] = (float)(1 - 1 * System.Math.Cos(dw * i));
            }

            //快速付立叶变换
            dcomplex[] src_data = new dcomplex[m_nDataCount];
            dcomplex[] dest_data = new dcomplex[m_nDataCount];

            for (i = 0; i < m_nDataCount; i++)
            {
                src_data[i].re = pData[i] * correl_buffer[i];
                src_data[i].im = 0;

                dest_data[i].re = 0;
                dest_data[i].im = 0;
            }

            //创建FFT计划
            IntPtr plan = KKFFT.fftw_create_plan(m_nDataCount, -1, 0);
            KKFFT.fftw_one(plan, ref src_data[0], ref dest_data[0]);
            KKFFT.fftw_destroy_plan(plan);

            //等幅值计算
            for (i = 0; i < m_nDataCount; i++)
            {
                correl_buffer[i] =
                    (float)System.Math.Sqrt(dest_data[i].re * dest_data[i].re + dest_data[i].im * dest_data[i].im)
                    / (m_nDataCount / 2);
            }

            //找出最大值的位置
            i = SeeKMaxPos(correl_buffer, m_nDataCount);

            //修正频率
            if (i < 0
                    || i == m_nDataCount - 1)
            {
                //计算出现问题了
                return false;
            }
            else if (i == 0)
            {
                i = 1;
            }

            //然后用滤波手段算出来最后的频率
            m_fNaturalFreq = (i + (float)fr) * m_fSampleFreq / m_nDataCount;

            return true;
        }
    }
}
