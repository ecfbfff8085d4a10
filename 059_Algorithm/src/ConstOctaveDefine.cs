using System;

namespace Algorithm
{
    /// <summary>
    /// 倍频程中心频率表与计权表。中心频率以10为底:1/b倍频程第x个频带为 10^(0.3x/b) Hz(x=0即1Hz),
    /// 与 Octave 的带宽系数 10^(±0.3/(2b)) 相配。
    /// 1/1倍频程 1Hz~16kHz(15个),1/3倍频程 0.02Hz~20kHz(61个),1/6、1/12、1/24倍频程 1Hz~20kHz;
    /// Show表为显示用标称值(落在1/3倍频程上的取R10优选数,其余取3位/2位有效数字)。
    /// 计权表(dB)按1/3倍频程排列,起点与 Octave.GetCoief 的偏移一致:
    /// A/B/C 10Hz~20kHz(IEC 61672);WK 1Hz~80Hz(ISO 2631-1 Wk);WK2 1Hz~80Hz(ISO 2631:1985 铅垂向,GB 10071);
    /// WD 0.1Hz~400Hz(ISO 2631-1 Wd);WA、WV 0.2Hz~400Hz(EN 12299 Wa 频带限制、Wb 铅垂向)
    /// </summary>
    public class ConstOctaveDefine
    {
        public const float OCTAVE_L_VALUE = -10000f;
        public const float OCTAVE_WEIGHT_VALUE = -20000f;

        // R10优选数,须在下面各表之前初始化
        private static readonly decimal[] R10 = { 1m, 1.25m, 1.6m, 2m, 2.5m, 3.15m, 4m, 5m, 6.3m, 8m };

        public static readonly double[] m_dbOctaveCenterFreq = GetFreqs(1, 0, 14, false);
        public static readonly double[] m_dbShowOctaveCenterFreq = GetFreqs(1, 0, 14, true);
        public static readonly double[] m_dbThirdOctaveCenterFreq = GetFreqs(3, -17, 43, false);
        public static readonly double[] m_dbThirdShowOctaveCenterFreq = GetFreqs(3, -17, 43, true);
        public static readonly double[] m_dbSixthOctaveCenterFreq = GetFreqs(6, 0, 86, false);
        public static readonly double[] m_dbSixthShowOctaveCenterFreq = GetFreqs(6, 0, 86, true);
        public static readonly double[] m_dbTwelfthOctaveCenterFreq = GetFreqs(12, 0, 172, false);
        public static readonly double[] m_dbTwelfthShowOctaveCenterFreq = GetFreqs(12, 0, 172, true);
        public static readonly double[] m_dbTwentyFourthOctaveFreq = GetFreqs(24, 0, 344, false);
        public static readonly double[] m_dbTwentyFourthShowOctaveFreq = GetFreqs(24, 0, 344, true);

        public static readonly double[] m_dbWeightA = GetWeights(10, 43, f => Math.Round(GetSoundWeight(WEIGHT_TYPE.WEIGHT_TYPE_A, f), 1));
        public static readonly double[] m_dbWeightB = GetWeights(10, 43, f => Math.Round(GetSoundWeight(WEIGHT_TYPE.WEIGHT_TYPE_B, f), 1));
        public static readonly double[] m_dbWeightC = GetWeights(10, 43, f => Math.Round(GetSoundWeight(WEIGHT_TYPE.WEIGHT_TYPE_C, f), 1));
        public static readonly double[] m_dbWeightWK = GetWeights(0, 19, f => GetIsoWeight(f, 0.4, 100, 12.5, 12.5, 0.63, 2.37, 0.91, 3.35, 0.91, 1));
        public static readonly double[] m_dbWeightWK2 = GetWeights(0, 19, f => GetVerticalWeight1985(f));
        public static readonly double[] m_dbWeightWD = GetWeights(-10, 26, f => GetIsoWeight(f, 0.4, 100, 2, 2, 0.63, 0, 0, 0, 0, 1));
        public static readonly double[] m_dbWeightWA = GetWeights(-7, 26, f => GetIsoWeight(f, 0.4, 100, 0, 0, 0, 0, 0, 0, 0, 1));
        public static readonly double[] m_dbWeightWV = GetWeights(-7, 26, f => GetIsoWeight(f, 0.4, 100, 16, 16, 0.63, 2.5, 0.8, 4, 0.8, 1.024));

        /// <summary>
        /// 1/b倍频程第x0~x1个频带的中心频率(bShow为标称值)
        /// </summary>
        private static double[] GetFreqs(int b, int x0, int x1, bool bShow)
        {
            double[] freqs = new double[x1 - x0 + 1];
            for (int x = x0; x <= x1; x++)
            {
                double f = Math.Pow(10, 0.3 * x / b);
                if (!bShow)
                    freqs[x - x0] = f;
                else if (x * 3 % b == 0)
                    freqs[x - x0] = GetNominalThird(x * 3 / b);
                else
                {
                    // 首位1~4保留3位有效数字,5~9保留2位
                    int e = (int)Math.Floor(Math.Log10(f) + 1e-9);
                    decimal m = (decimal)(f / Math.Pow(10, e));
                    m = Math.Round(m, m < 5m ? 2 : 1);
                    freqs[x - x0] = (double)(e >= 0 ? m * Pow10(e) : m / Pow10(-e));
                }
            }
            return freqs;
        }

        private static decimal Pow10(int e)
        {
            decimal p = 1m;
            for (int i = 0; i < e; i++)
                p *= 10m;
            return p;
        }

        /// <summary>
        /// 第t个1/3倍频程(t=0即1Hz,t=30即1kHz)的标称中心频率(R10优选数)
        /// </summary>
        internal static double GetNominalThird(int t)
        {
            int d = (int)Math.Floor(t / 10.0);
            decimal v = R10[t - d * 10];
            return (double)(d >= 0 ? v * Pow10(d) : v / Pow10(-d));
        }

        /// <summary>
        /// 第t0~t1个1/3倍频程中心频率上的计权值
        /// </summary>
        private static double[] GetWeights(int t0, int t1, Func<double, double> weight)
        {
            double[] values = new double[t1 - t0 + 1];
            for (int t = t0; t <= t1; t++)
                values[t - t0] = weight(Math.Pow(10, t / 10.0));
            return values;
        }

        /// <summary>
        /// 声学频率计权(dB):A/B/C 按 IEC 61672,D 按 IEC 537,其余为0
        /// </summary>
        internal static double GetSoundWeight(WEIGHT_TYPE type, double f)
        {
            double f2 = f * f;
            double c1 = 20.6 * 20.6, c4 = 12194.0 * 12194.0;
            switch (type)
            {
                case WEIGHT_TYPE.WEIGHT_TYPE_A:
                    return 20 * Math.Log10(c4 * f2 * f2 / ((f2 + c1) * Math.Sqrt((f2 + 107.7 * 107.7) * (f2 + 737.9 * 737.9)) * (f2 + c4))) + 2.0;
                case WEIGHT_TYPE.WEIGHT_TYPE_B:
                    return 20 * Math.Log10(c4 * f2 * f / ((f2 + c1) * Math.Sqrt(f2 + 158.5 * 158.5) * (f2 + c4))) + 0.17;
                case WEIGHT_TYPE.WEIGHT_TYPE_C:
                    return 20 * Math.Log10(c4 * f2 / ((f2 + c1) * (f2 + c4))) + 0.06;
                case WEIGHT_TYPE.WEIGHT_TYPE_D:
                    double h = (Math.Pow(1037918.48 - f2, 2) + 1080768.16 * f2) / (Math.Pow(9837328 - f2, 2) + 11723776 * f2);
                    return 20 * Math.Log10(f / 6.8966888496476e-5 * Math.Sqrt(h / ((f2 + 79919.29) * (f2 + 1345600))));
                default:
                    return 0;
            }
        }

        /// <summary>
        /// ISO 2631-1 / ISO 8041 振动计权(dB):频带限制(f1,f2)、加速度-速度过渡(f3,f4,Q4)、上升台阶(f5,Q5,f6,Q6),
        /// 频率为0的环节不参与
        /// </summary>
        private static double GetIsoWeight(double f, double f1, double f2, double f3, double f4, double q4,
            double f5, double q5, double f6, double q6, double k)
        {
            double q = Math.Sqrt(0.5);
            double s = f / f1;
            double w = s * s / Section(s, q) / Section(f / f2, q);
            if (f3 > 0)
                w *= Math.Sqrt(1 + f * f / (f3 * f3)) / Section(f / f4, q4);
            if (f5 > 0)
                w *= Section(f / f5, q5) / Section(f / f6, q6) * (f5 * f5) / (f6 * f6);
            return 20 * Math.Log10(w * k);
        }

        /// <summary>
        /// 二阶环节 1 + js/Q - s² 的模
        /// </summary>
        private static double Section(double s, double q)
        {
            return Math.Sqrt((1 - s * s) * (1 - s * s) + s * s / (q * q));
        }

        /// <summary>
        /// ISO 2631:1985(GB 10071)铅垂向计权(dB),按标称频率:1~4Hz 0.5√f,4~8Hz 1,8Hz以上 8/f
        /// </summary>
        private static double GetVerticalWeight1985(double f)
        {
            f = GetNominalThird((int)Math.Round(10 * Math.Log10(f)));
            double w = f < 4 ? 0.5 * Math.Sqrt(f) : (f <= 8 ? 1 : 8 / f);
            return 20 * Math.Log10(w);
        }
    }
}
