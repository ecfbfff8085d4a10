using System;

namespace Algorithm
{
    public class SoundEvaluate
    {
        // --- Private member data ---
        private int m_ntimes;           // 平均次数 Averaging times
        private int m_nfft;             // FFT点数 FFT size
        private int m_nhalfnfft;        // FFT结果只需要半谱，提高效率 Only half spectrum here, to improve the efficiency
        private float m_fs;             // 信号采样频率 Sample frequency
        private WIN_TYPE m_wintype;     // 窗函数类型 Window type
        private double m_rsp;           // 准则声压 Sound Pressure in Standard
        private double m_T0;            // 评价时间 Time about evaluate
        private float[] m_pLave = new float[11];        // 各频带平均值 Spectral line average value
        private float[] m_ptmp = new float[11];         // 临时变量区 Temporary area
        private float[] m_pSPNBS;       // 临时变量区 Temporary area
        private double[] m_pf;          // 频率轴 Frequency axis


        /// <summary>
        /// 重置记录过的平均结果
        /// </summary>
        /// <returns></returns>
        public void ResetAveTimes()
        {
            m_ntimes = 0;
            // Only the 11 band averages are cleared; parameters and buffers are kept.
            for (int i = 0; i < 11; i++)
                m_pLave[i] = 0f;
        }

        /// <summary>
        /// 设置评价参数
        /// </summary>
        /// <param name="nFFTSize"></param>
        /// <param name="fs"></param>
        /// <param name="winType"></param>
        /// <param name="rsp"></param>
        /// <param name="T0"></param>
        /// <returns></returns>
        public void SetParams(int nFFTSize, float fs, WIN_TYPE winType, double rsp, double T0)
        {
            m_ntimes = 0;
            m_nfft = nFFTSize;
            m_nhalfnfft = ComFunc.GetHalfSpecNum(m_nfft);
            m_fs = fs;
            m_wintype = winType;
            // rsp is scaled by 1e-6 here; every level is then taken relative to the square of this
            // value.
            m_rsp = rsp * 1e-6;
            m_T0 = T0;
            m_pSPNBS = new float[m_nhalfnfft];
            m_pf = null;
            ComFunc.F_Conversion(m_fs, out m_pf, m_nfft);  // 频率轴 Frequency axis
        }


        /// <summary>
        /// 计算分频声压
        /// </summary>
        /// <param name="ptimedata"></param>
        /// <returns></returns>
        /* 
           output:
           if successed return true,else return false
        */
        public bool Calc(float[] ptimedata)
        {
            float fatt = 1f;
            if (ptimedata == null)
                return false;
            if (ptimedata.Length < m_nfft)
                return false;
            if (m_wintype == WIN_TYPE.WIN_TYPE_KAISER)
                fatt = 6f;
            for (int n = 0; n < 11; n++)
                m_ptmp[n] = 0f;
            ComFunc.GetSPLineSpec(ptimedata, m_nfft, m_wintype, fatt, m_pSPNBS);
            int k = 1, i = 0, j = 0;
            float f = 0f;
            // Walks spectral lines and 11 bands together: j indexes lines, i is the band being
            // filled and k its upper edge, so AcousticsConst.limit needs at least 12 edges.
            while ((j < m_nhalfnfft) && (k < 12))
            {
                /* 低于当前频带下限 Below the lower frequency limit of the current band */
                if (m_pf[j] < AcousticsConst.limit[i])
                {
                    j++;
                    continue;
                }
                // Energy is summed as squared line amplitude; a line at or above the upper edge
                // closes band i without advancing j, so that line is counted in the next band.
                if (m_pf[j] < AcousticsConst.limit[k])
                {
                    f += this.m_pSPNBS[j] * this.m_pSPNBS[j];
                    j++;
                    continue;
                }
                /* 窗增益矫正 Consider gain correction of the window function */
                m_ptmp[i] = (f / (float)ComFunc.GetWinBandCoef(this.m_wintype));
                f = 0f;
                ++i;
                k++;
            }
            // Spectrum ended before all bands closed: the open band keeps its partial sum and each
            // higher band is set to the reference pressure squared.
            if ((j >= this.m_nhalfnfft) && (i < 11))
            {
                m_ptmp[i] = (f / (float)ComFunc.GetWinBandCoef(this.m_wintype));
                for (; k < 11; k++)
                    m_ptmp[k] = (float)(m_rsp * m_rsp);
            }
            for (int n = 0; n < 11; n++)
                m_pLave[n] += (m_ptmp[n] - m_pLave[n]) / (m_ntimes + 1);
            m_ntimes++;
            return true;
        }



        /// <summary>
        /// 获取结果
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="LAeqT"></param>
        /// <param name="LAE"></param>
        /// <param name="PSIL"></param>
        /// <param name="NR"></param>
        /// <returns></returns>
        /* 
            Output:
                nBlockIndex:  Index of the time data currently read 读到的时间数据序号/帧数
                if successed return true,else return false 
        */
        public bool GetData(int nBlockIndex, out float LAeqT, out float LAE, out float PSIL, out float NR)
        {
            LAeqT = 0.0f;
            LAE = 0.0f;
            PSIL = 0.0f;
            NR = 0.0f;
            if (m_pLave == null)
                return false;
            if (m_ptmp == null)
                return false;
            // Elapsed time in seconds for nBlockIndex + 1 frames, e.g. block 9 with 1024 points at
            // 10240 Hz gives 1 s.
            float t = (nBlockIndex + 1) * m_nfft / m_fs;
            double tmp = 0.0;
            int k;
            for (k = 0; k < 11; k++)
            {
                // Bands 5 to 8 of the current frame only, not the average; each is skipped unless
                // at least the reference pressure squared, and the sum is divided by 4 later.
                if ((k >= 5) && (k <= 8) && (m_ptmp[k] >= m_rsp * m_rsp))  // active rms pressure or not
                    PSIL += (float)((10.0 * Math.Log10(m_ptmp[k] / m_rsp / m_rsp) + AcousticsConst.valAWeight[k]));
                // Averaged bands below the reference pressure squared add nothing to the
                // A-weighted total.
                if (m_pLave[k] < m_rsp * m_rsp) // active rms pressure or not
                    continue;
                else
                    tmp += Math.Pow(10, 0.1 * (10.0 * Math.Log10(m_pLave[k] / m_rsp / m_rsp) + AcousticsConst.valAWeight[k]));
            }
            if (tmp > 1e-20)
            {
                if (double.IsInfinity(tmp) == true)
                    return false;
                LAeqT = 10.0f * (float)Math.Log10(tmp);
                // Exposure level adds 10 log10 of elapsed time, so 10 s of signal adds 10 dB.
                LAE = LAeqT + 10.0f * (float)Math.Log10(t);
                PSIL = PSIL / 4.0f;
                NR = LAeqT - 5.6f;
            }
            else   // No active rms pressure
            {
                return false;
            }

            return true;
        }
    }
}
