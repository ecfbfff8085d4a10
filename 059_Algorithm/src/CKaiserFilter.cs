/*
 * Designs the time-domain coefficients of a linear-phase FIR filter with a Kaiser window, for
 * low-pass, high-pass, band-pass or band-stop bands. Callers set the band type, the raw edge
 * frequencies, the sample rate, the attenuation and the transition width. CalcOrderAndBeta turns
 * attenuation and transition width into the window beta and an odd filter length. Design then
 * builds an ideal impulse response with GetHGood or GetHBetter, multiplies it by a window built
 * from BesselFunction, and copies the result into the caller's array and m_pCoeffic. Edge
 * frequencies are divided by m_dfN only when they are used, so SetRate may be called before or
 * after them.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 凯赛尔滤波器类。设计FIR滤波器的时域系数。
    /// </summary>
    public class CKaiserFilter
    {
        // order 滤波器阶数（滤波器长度减 1）
        private int m_order;

        // 滤波器长度
        private int m_dFilterLen;

        // 滤波器类型：1 低通，2 高通，3 带通，4 带阻
        private int m_nBand;

        // 频域点数
        private int m_freqPoints;

        // 凯赛窗参数beta
        private double m_dBeta;

        // 频率点Fwc1
        private double m_df1;

        // 频率点Fwc2
        private double m_df2;

        // 频率点Fws1
        private double m_df3;

        // 频率点Fws2
        private double m_df4;

        // 采样率的一半
        private double m_dfN;

        // 衰减度。凯赛窗可调参数，决定波纹系数
        private double m_datten;

        // 过渡带，决定阶数N
        private double m_dtrband;

        // 凯赛尔滤波器的时域系数
        private double[] m_pCoeffic; // double[m_dFilterLen]

        // 凯赛尔滤波器复频域系数  
        private Double[] m_pAmple; // double[m_freqPoints]

        /// <summary>
        /// 构造函数
        /// </summary>
        public CKaiserFilter()
        {
            // The defaults agree with each other: order 100 gives length 101, beta 4.55126 equals
            // 0.1102*(50-8.7) for attenuation 50, and the transition 0.0597728 is m_df3 - m_df1
            // with m_dfN of 1.
            m_order = 100;
            m_dFilterLen = 101;   //窗口函数的长度，奇数
            m_dBeta = 4.55126;
            m_df1 = 0.2;        //频率点Fwc1                  
            m_df2 = 0;
            m_df3 = 0.25977283398396; //频率点Fws1


            m_df4 = 0;
            m_dfN = 1.0; //采样率的一半
            m_nBand = 2;           //滤波器类型
            m_datten = 50;        //衰减度。凯赛窗可调参数，决定波纹系数
            m_dtrband = 0.05977283398396; //过渡带，决定阶数N
            //凯赛尔滤波器的时域系数
            m_pCoeffic = null;   // double[m_dFilterLen] 
            //凯赛尔滤波器复频域系数
            m_pAmple = null;   // double[m_freqPoints] 
            m_freqPoints = 512;
        }

        /// <summary>
        /// 设置采样率
        /// </summary>
        /// <param name="dFs"></param>
        public void SetRate(double dFs)
        {
            // Stores half the sample rate, and every edge frequency is divided by it. With dFs =
            // 1000, m_dfN is 500, so an edge of 100 becomes 0.2. The default of 1.0 means the
            // edges are taken as already normalized.
            m_dfN = 0.5 * dFs;
        }

        /// <summary>
        /// 设置截止频率Fwc1
        /// </summary>
        /// <param name="df1">截止频率Fwc1，使用时除以采样率的一半</param>
        public void SetFreq1(double df1)
        {
            m_df1 = df1;
        }

        /// <summary>
        /// 设置截止频率Fwc2
        /// </summary>
        /// <param name="df2">截止频率Fwc2，使用时除以采样率的一半</param>
        public void SetFreq2(double df2)
        {
            m_df2 = df2;
        }

        /// <summary>
        /// 设置滤波器类型
        /// </summary>
        /// <param name="nBand">滤波器类型：1 低通，2 高通，3 带通，4 带阻</param>
        public void SetBand(int nBand)
        {
            m_nBand = nBand;
        }

        /// <summary>
        /// 设置衰减度
        /// </summary>
        /// <param name="natten">衰减度</param>
        public void SetAtten(double natten)
        {
            m_datten = natten;
        }

        /// <summary>
        /// 设置过渡带
        /// </summary>
        /// <param name="tr">过渡带</param>
        public void SetTrBand(double tr)
        {
            m_dtrband = tr;
        }

        /// <summary>
        /// 设置截止频率Fws1
        /// </summary>
        /// <param name="df3">截止频率Fws1，使用时除以采样率的一半</param>
        public void SetFreq3(double df3)
        {
            m_df3 = df3;
        }

        /// <summary>
        /// 设置截止频率Fws2
        /// </summary>
        /// <param name="df4">截止频率Fws2，使用时除以采样率的一半</param>
        public void SetFreq4(double df4)
        {
            m_df4 = df4;
        }

        /// <summary>
        /// 获取滤波器长度
        /// </summary>
        public int GetFilterlen()
        {
            return m_dFilterLen;
        }

        /// <summary>
        /// 获取beta
        /// </summary> 
        public double GetBeta()
        {
            return m_dBeta;
        }

        /// <summary>
        /// 计算过渡带
        /// </summary> 
        private void CalcTrband()
        {
            double aa, bb;

            switch (m_nBand)
            {
                case 1:
                    // Normalized distance between a passband edge and its stop edge. For example,
                    // df1 = 0.2, df3 = 0.2598 and dfN = 1 give 0.0598. Any m_nBand outside 1 to 4
                    // leaves m_dtrband unchanged.
                    m_dtrband = Math.Abs((m_df3 - m_df1) / m_dfN);
                    break;
                case 2:
                    m_dtrband = Math.Abs((m_df3 - m_df1) / m_dfN);
                    break;
                case 3:
                    aa = Math.Abs((m_df3 - m_df1) / m_dfN);
                    bb = Math.Abs((m_df4 - m_df2) / m_dfN);
                    // With two transitions, the narrower one is kept.
                    m_dtrband = aa <= bb ? aa : bb;
                    break;
                case 4:
                    aa = Math.Abs((m_df3 - m_df1) / m_dfN);
                    bb = Math.Abs((m_df4 - m_df2) / m_dfN);
                    m_dtrband = aa <= bb ? aa : bb;
                    break;
            }
        }

        /// <summary>
        /// 计算阶数和beta
        /// </summary>
        /// <returns>滤波器长度，参数错误时返回0</returns>
        public int CalcOrderAndBeta()
        {
            // Invalid input returns 0 and leaves beta, order and length unchanged.
            if (m_datten <= 0 || m_dtrband <= 0 || m_dtrband >= 1) return 0;
            if (m_datten >= 50)
            {
                // Kaiser's empirical beta formulas, chosen by attenuation range. For example,
                // attenuation 60 gives 0.1102*51.3 = 5.65326.
                m_dBeta = 0.1102 * (m_datten - 8.7);
                // The constant is 2.285*2π. Doubling the truncated value keeps the order even and
                // the length odd, so the centre tap (len-1)/2 is a whole index. With attenuation
                // 60 and transition 0.1: 52.05/1.4357 = 36.25, plus 1 is 37.25, truncated to 37,
                // giving order 74 and length 75.
                m_order = 2 * (int)((m_datten - 7.95) / (14.357078426905355 * m_dtrband) + 1);
            }
            else if (m_datten <= 21)
            {
                m_dBeta = 0;
                // Beta 0 makes the window rectangular. With transition 0.1: 9.222+1 = 10.222,
                // truncated to 10, giving order 20 and length 21.
                m_order = 2 * (int)((0.9222 / m_dtrband) + 1);
            }
            else
            {
                // For attenuation 30: 0.5842*9^0.4 + 0.07886*9 ≈ 1.407 + 0.710 = 2.117.
                m_dBeta = 0.5842 * Math.Pow(m_datten - 21, 0.4) + 0.07886 * (m_datten - 21);
                m_order = 2 * (int)((m_datten - 7.95) / (14.357078426905355 * m_dtrband) + 1);
            }
            m_dFilterLen = m_order + 1;
            return m_dFilterLen;

        }

        /// <summary>
        /// 设置beta
        /// </summary> 
        private void SetBeta(double beta)
        {
            this.m_dBeta = beta;
        }

        /// <summary>
        /// 设置滤波器长度
        /// </summary> 
        private void SetFilterLen(int len)
        {
            m_dFilterLen = len;
        }

        /// <summary>
        /// 计算过渡带和衰减度
        /// </summary> 
        private void CalcTrbandAndAtten()
        {
            // Inverse of CalcOrderAndBeta. It works only for odd lengths, and only when beta is at
            // least 4.55126, the beta for attenuation 50, where the linear formula applies.
            if (m_dFilterLen % 2 == 0)
            {
                return;
            }
            if (m_dBeta >= 4.55126)
            {
                m_datten = (m_dBeta / 0.1102) + 8.7;
                // (len-1)/2 - 1 undoes order = 2*(x+1). For length 101 and beta 4.55126 this gives
                // attenuation 50 and 42.05/(49*14.357) ≈ 0.05977, which are the constructor
                // defaults.
                m_dtrband = (m_datten - 7.95) / ((((double)(m_dFilterLen - 1.0) / 2) - 1.0) * 2.285 * Math.PI * 2);
            }
        }

        /// <summary>
        /// 获取衰减度
        /// </summary>
        private double GetAtten()
        {
            return this.m_datten;
        }

        /// <summary>
        /// 获取过渡带
        /// </summary>
        private double GetTrband()
        {
            return this.m_dtrband;
        }

        /// <summary>
        /// 设计设计凯赛尔滤波器
        /// </summary>
        /// <param name="filtercoef">输出参数。滤波器的时域系数,长度是m_dFilterLen</param>
        /// <param name="Htype">输入参数。默认设计类型 = 0, 理想滤波器系数;1, 按过渡带修正的系数;其他值不设计</param>
        public void Design(double[] filtercoef, int Htype = 0)
        {
            int n;
            double[] h, pW;
            double bb, b0;

            // Any Htype other than 0 or 1 returns without writing filtercoef. filtercoef must hold
            // at least m_dFilterLen values, so the length must be set first, normally by
            // CalcOrderAndBeta.
            if (m_nBand < 0 || m_nBand > 4 || Htype < 0 || Htype > 1)
            {
                return;
            }

            //公式为 f = I0(Beta*Sqrt(1-(2*i/(M-1) - 1)^2))/ I0(Beta)
            b0 = BesselFunction(m_dBeta);
            pW = new double[this.m_dFilterLen];  //加窗用							
            for (int i = 0; i < this.m_dFilterLen; i++)
            {
                // The argument 2i/(L-1)-1 runs from -1 to 1, so the window falls symmetrically
                // from the centre towards both ends.
                bb = m_dBeta * Math.Sqrt(1 - sqr(2 * i / (m_dFilterLen - 1d) - 1));

                // Forcing 0 at the last index gives it exactly the same weight as index 0,
                // 1/I0(beta), instead of a rounding residue from the square root.
                if (i == this.m_dFilterLen - 1) //最后一位容易消0,特殊处理一下
                    bb = 0;

                pW[i] = BesselFunction(bb) / b0;
            }

            h = new double[this.m_dFilterLen];
            m_pCoeffic = new double[this.m_dFilterLen]; //凯赛尔窗的时域系数					
            for (n = 0; n < m_dFilterLen; n++)
            {
                h[n] = 0;
                m_pCoeffic[n] = 0;
            }

            // Type 0 puts the cutoffs at the given edges. Type 1 moves each cutoff half the
            // transition band towards its stop band.
            if (Htype == 0)
            {
                GetHGood(h); //计算滤波器的时域系数        
            }
            else
            {
                GetHBetter(h);
            }
            //开始加窗，以下计算Hi*w[i],即得到加窗后实际的凯赛尔滤波器的时域系数
            for (n = 0; n < this.m_dFilterLen; n++)
            {
                // m_pCoeffic keeps its own copy because freqresponse reads the coefficients from
                // the object, not from the caller's array.
                h[n] = h[n] * pW[n];
                m_pCoeffic[n] = h[n]; //赋值时域系数
                filtercoef[n] = h[n];
            }
        }

        /// <summary>
        /// 设计频域点数
        /// </summary>
        /// <param name="nfp">频域点数</param>
        private void SetFreqPoint(int nfp)
        {
            this.m_freqPoints = nfp;
        }

        /// <summary>
        /// 计算滤波器频域系数
        /// </summary>
        /// <param name="Amplitude">输出参数。滤波器的频域系数，长度是m_freqPoints</param>
        private void CalAmpFreqresponse(double[] Amplitude)
        {
            // The response comes from m_pCoeffic, so Design must have run first.
            freqresponse();
            for (int i = 0; i < m_freqPoints; i++)
            {
                Amplitude[i] = m_pAmple[i];
            }
        }

        /// <summary>
        /// sqr算法
        /// </summary>
        private double sqr(double x)
        {
            return (x * x);
        }

        /// <summary>
        /// 求贝塞尔函数值
        /// </summary>
        /// <param name="x">宗量</param>
        /// <returns></returns>
        private double BesselFunction(double x)
        {
            // Sums the power series of the zeroth-order modified Bessel function, I0(x) =
            // Σ((x/2)^r/r!)^2. dfp holds (x/2)^r, fac holds r!, and each term is squared.
            double sn, df, dfd, dfp, fac;
            int n;
            // I0(x)=1+ SUM [ ((x/2)^r / r!)^2 ] [r=1..00]
            // 当某一项小于 det 10(-8) 时停止求和
            df = 0.5 * x; //x/2
            dfp = df; //(x/2)^r 初值
            fac = 1; //r! 初值
            dfd = sqr(dfp); //第二项初值
            // The r = 0 and r = 1 terms are taken up front. For x = 0 the first term is 0, so the
            // loop is skipped and the result is 1.
            sn = 1 + dfd; //求和初始化
            n = 2; //级数编号初始化
            // Stops once a term is no larger than 1e-8. For x = 2 the terms are 1, 1, 0.25,
            // 0.0278, and so on, summing to about 2.2796.
            while (dfd > (1E-08)) //求级数的值，当 dfd <= det时，终止循环
            {
                dfp = dfp * df;
                fac = fac * n;
                dfd = sqr(dfp / fac);
                sn = sn + dfd; //求级数
                n = n + 1;
            }
            return sn;
        }

        /// <summary>
        /// 计算滤波器的频域系数
        /// </summary>
        private void freqresponse()
        {
            double z, pi;
            double[] a, b;
            int n, f;
            // Once m_pAmple exists, later calls return at once, so the stored response belongs to
            // the coefficients present on the first call.
            if (m_pAmple != null)
            {
                return;
            }
            m_pAmple = new double[m_freqPoints];
            pi = 4 * Math.Atan(1);
            a = new double[m_freqPoints];
            b = new double[m_freqPoints];
            // Bin f is evaluated at ω = πf/N, from 0 up to just below half the sample rate.
            z = pi / m_freqPoints;  //将pi分成m_freqPoints份
            for (f = 0; f < m_freqPoints; f++)
            {
                a[f] = 0;  //初始化
            }
            for (f = 0; f < m_freqPoints; f++)
            {
                b[f] = 0;  //初始化
            }
            for (f = 0; f < m_freqPoints; f++)
            {
                for (n = 0; n < m_dFilterLen; n++)
                {
                    // Direct DTFT: a holds the real part and b the imaginary part of Σ
                    // h[n]e^(-jωn).
                    a[f] = a[f] + m_pCoeffic[n] * Math.Cos(z * n * f);
                    b[f] = b[f] + (-m_pCoeffic[n]) * Math.Sin(z * n * f);
                }
                m_pAmple[f] = Math.Sqrt(Math.Pow(a[f], 2) + Math.Pow(b[f], 2)); //得到幅频系数
                // A bin with zero magnitude gives negative infinity from Log10.
                m_pAmple[f] = 20 * Math.Log10(m_pAmple[f]); //化成dB
            }
        }

        /// <summary>
        /// 计算滤波器的时域系数
        /// </summary>
        /// <param name="pH">输出参数。滤波器的时域系数，长度是m_dFilterLen</param>
        private int GetHGood(double[] pH)
        {
            double wc, wd;  //wc->fwc1; wd->fwc2
            int m, i;

            // Edges are normalized so that 1 means half the sample rate.
            wc = m_df1 / m_dfN;
            wd = m_df2 / m_dfN;
            // m is the centre index that each sinc is shifted to. An odd length puts it on a tap.
            m = (m_dFilterLen - 1) / 2;
            switch (m_nBand)
            {
                case 1: // lp
                    for (i = 0; i < m_dFilterLen; i++)
                    {
                        if (i == m)
                        {
                            // At i = m, sin(kπwc)/(πk) tends to wc, so the limit is stored to
                            // avoid dividing by zero. Away from the centre, for wc = 0.2 and k =
                            // 1: sin(0.2π)/π ≈ 0.1871.
                            pH[i] = wc;
                        }
                        else
                        {
                            pH[i] = Math.Sin((i - m) * wc * Math.PI) / (Math.PI * (i - m));
                        }
                    }
                    break;
                case 2: // hp
                    for (i = 0; i < m_dFilterLen; i++)
                    {
                        if (i == m)
                        {
                            pH[i] = 1 - wc;
                        }
                        else
                        {
                            // An all-pass impulse minus a low-pass. sin(kπ) is zero apart from
                            // rounding for whole k, which leaves only the low-pass term with its
                            // sign reversed.
                            pH[i] = (Math.Sin((i - m) * Math.PI) - Math.Sin((i - m) * wc * Math.PI)) / (Math.PI * (i - m));
                        }
                    }
                    break;
                case 4: // bs
                    for (i = 0; i < m_dFilterLen; i++)
                    {
                        if (i == m)
                        {
                            pH[i] = wc + 1 - wd;
                        }
                        else
                        {
                            // A low-pass at wc plus a high-pass at wd. The centre value wc + 1 -
                            // wd follows from the same limits, and wc is expected to lie below wd.
                            pH[i] = (Math.Sin((i - m) * wc * Math.PI) - Math.Sin((i - m) * wd * Math.PI) + Math.Sin((i - m) * Math.PI)) / (Math.PI * (i - m));
                        }
                    }
                    break;
                case 3: // bp
                    for (i = 0; i < m_dFilterLen; i++)
                    {
                        if (i == m)
                        {
                            pH[i] = wd - wc;
                        }
                        else
                        {
                            // The difference of two low-passes, at wd and at wc, with centre value
                            // wd - wc.
                            pH[i] = (Math.Sin((i - m) * wd * Math.PI) - Math.Sin((i - m) * wc * Math.PI)) / (Math.PI * (i - m));
                        }
                    }
                    break;
            }
            // The result is always 1.
            return 1;
        }

        /// <summary>
        /// Same construction as GetHGood, but each cutoff is moved by half of m_dtrband, which is
        /// already normalized and is not divided by m_dfN again. For df = 0.2 and a transition of
        /// 0.0598, the low-pass cutoff becomes 0.2299.
        /// </summary>
        private int GetHBetter(double[] pH)
        {
            double df;
            int i, m;

            df = m_df1 / m_dfN;
            m = (m_dFilterLen - 1) / 2;
            switch (m_nBand)
            {
                case 1: // lp
                    for (i = 0; i < m_dFilterLen; i++)
                    {
                        if (i == m)
                        {
                            pH[i] = df + m_dtrband / 2;
                        }
                        else
                        {
                            pH[i] = Math.Sin((i - m) * (df + m_dtrband / 2) * Math.PI) / (Math.PI * (i - m));
                        }
                    }
                    break;
                case 2: // hp
                    for (i = 0; i < m_dFilterLen; i++)
                    {
                        if (i == m)
                        {
                            // For the high-pass, the cutoff moves down to df - Δ/2, so the centre
                            // is 1 minus that.
                            pH[i] = 1 - (df - m_dtrband / 2);
                        }
                        else
                        {
                            pH[i] = (Math.Sin((i - m) * Math.PI) - Math.Sin((i - m) * (df - m_dtrband / 2) * Math.PI)) / (Math.PI * (i - m));
                        }
                    }
                    break;
                case 4: // bs
                    for (i = 0; i < m_dFilterLen; i++)
                    {
                        if (i == m)
                        {
                            // For the band-stop, the lower cutoff moves up and the upper one moves
                            // down, which narrows the rejected band by one transition width.
                            pH[i] = 1 + (df + m_dtrband / 2) - (m_df2 / m_dfN - m_dtrband / 2);
                        }
                        else
                        {
                            pH[i] = (Math.Sin((i - m) * (df + m_dtrband / 2) * Math.PI) - Math.Sin((i - m) * (m_df2 / m_dfN - m_dtrband / 2) * Math.PI) + Math.Sin((i - m) * Math.PI)) / (Math.PI * (i - m));
                        }
                    }
                    break;
                case 3: // bp
                    for (i = 0; i < m_dFilterLen; i++)
                    {
                        if (i == m)
                        {
                            // For the band-pass, the upper edge moves up and the lower edge moves
                            // down, which widens the passband by one transition width. The value
                            // returned below is always 1.
                            pH[i] = m_df2 / m_dfN + m_dtrband / 2 - (df - m_dtrband / 2);
                        }
                        else
                        {
                            pH[i] = (Math.Sin((i - m) * (m_df2 / m_dfN + m_dtrband / 2) * Math.PI) - Math.Sin((i - m) * (df - m_dtrband / 2) * Math.PI)) / (Math.PI * (i - m));
                        }
                    }
                    break;
            }
            return 1;
        }
    }
}
