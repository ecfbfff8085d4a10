using System;

namespace Algorithm
{
    /// <summary>
    /// 声学分析(声压、声强、声功率、声品质)用的频带与计权表,中心频率以10为底:
    /// 1/1倍频程 16Hz~16kHz(11个,limit为12个边界),1/3倍频程 20Hz~20kHz(31个,ot_limit为32个边界),
    /// 1/24倍频程 120个(按IEC 61260偶数b的中心频率,每8个正好铺满一个1/3倍频程,覆盖20Hz~500Hz的15个1/3倍频程,
    /// 故计权时取 ot_val*Weight[b/8])。计权值(dB)为各中心频率上的A/B/C(IEC 61672)、D(IEC 537)、Z(0)计权。
    /// 倍频程数据末位为总值,横坐标以 OCTAVE_WEIGHT_VALUE 标记。
    /// </summary>
    public class AcousticsConst
    {
        public const int NUMBER1024 = 1024;

        public static readonly float[] two = GetNominal(12, 42, 3);
        public static readonly float[] three = GetNominal(13, 43, 1);
        public static readonly double[] twentyfour = GetTwentyFourth();

        public static readonly double[] limit = GetEdges(12, 3);
        public static readonly double[] ot_limit = GetEdges(13, 1);

        public static readonly double[] valAWeight = GetWeights(WEIGHT_TYPE.WEIGHT_TYPE_A, 12, 42, 3);
        public static readonly double[] valBWeight = GetWeights(WEIGHT_TYPE.WEIGHT_TYPE_B, 12, 42, 3);
        public static readonly double[] valCWeight = GetWeights(WEIGHT_TYPE.WEIGHT_TYPE_C, 12, 42, 3);
        public static readonly double[] valDWeight = GetWeights(WEIGHT_TYPE.WEIGHT_TYPE_D, 12, 42, 3);
        public static readonly double[] valZWeight = new double[11];
        public static readonly double[] ot_valAWeight = GetWeights(WEIGHT_TYPE.WEIGHT_TYPE_A, 13, 43, 1);
        public static readonly double[] ot_valBWeight = GetWeights(WEIGHT_TYPE.WEIGHT_TYPE_B, 13, 43, 1);
        public static readonly double[] ot_valCWeight = GetWeights(WEIGHT_TYPE.WEIGHT_TYPE_C, 13, 43, 1);
        public static readonly double[] ot_valDWeight = GetWeights(WEIGHT_TYPE.WEIGHT_TYPE_D, 13, 43, 1);
        public static readonly double[] ot_valZWeight = new double[31];

        /// <summary>
        /// 清晰度指数(ANSI S3.5-1969,1/3倍频程法)的15个频带:200Hz~5kHz
        /// </summary>
        public static readonly float[] Sharpness_Center_Freq_Oct3 = GetNominal(23, 37, 1);
        /// <summary>
        /// 各频带每dB的权重,合计0.0333,30dB满贡献时清晰度指数为1
        /// </summary>
        public static readonly double[] Sharpness_Spec_W = { 0.0004, 0.0010, 0.0010, 0.0014, 0.0014, 0.0020, 0.0020, 0.0024, 0.0030, 0.0037, 0.0038, 0.0034, 0.0034, 0.0024, 0.0020 };
        /// <summary>
        /// 总声级65dB时的语言频带声级:ANSI S3.5-1997 标准语言谱(正常发声,总级62.35dB)的谱级加10lg(带宽),再升到65dB
        /// </summary>
        public static readonly double[] Sharpness_Spec_B = GetSpeechBandLevels(new double[] { 34.48, 34.75, 33.98, 34.59, 34.27, 32.06, 28.30, 25.01, 23.00, 20.15, 17.32, 13.18, 11.55, 9.33, 5.31 });

        /// <summary>
        /// 第t0起每隔step个1/3倍频程(t=0即1Hz)的标称中心频率,至t1
        /// </summary>
        private static float[] GetNominal(int t0, int t1, int step)
        {
            float[] freqs = new float[(t1 - t0) / step + 1];
            for (int i = 0; i < freqs.Length; i++)
                freqs[i] = (float)ConstOctaveDefine.GetNominalThird(t0 + i * step);
            return freqs;
        }

        /// <summary>
        /// 1/24倍频程中心频率 10^(3+0.0125(x+0.5)),x=-140~-21:首个下限与20Hz 1/3倍频程的下限10^1.25重合
        /// </summary>
        private static double[] GetTwentyFourth()
        {
            double[] freqs = new double[120];
            for (int k = 0; k < 120; k++)
                freqs[k] = Math.Pow(10, 3 + 0.0125 * (k - 140 + 0.5));
            return freqs;
        }

        /// <summary>
        /// 从第t0个1/3倍频程起、每step个一带(step=3为1/1倍频程)的频带边界,比频带数多一个
        /// </summary>
        private static double[] GetEdges(int t0, int step)
        {
            int n = (step == 3) ? 11 : 31;
            double[] edges = new double[n + 1];
            for (int i = 0; i <= n; i++)
                edges[i] = Math.Pow(10, (t0 + i * step - step / 2.0) / 10);
            return edges;
        }

        private static double[] GetWeights(WEIGHT_TYPE type, int t0, int t1, int step)
        {
            double[] values = new double[(t1 - t0) / step + 1];
            for (int i = 0; i < values.Length; i++)
                values[i] = Math.Round(ConstOctaveDefine.GetSoundWeight(type, Math.Pow(10, (t0 + i * step) / 10.0)), 1);
            return values;
        }

        private static double[] GetSpeechBandLevels(double[] spectrumLevels)
        {
            double[] levels = new double[spectrumLevels.Length];
            for (int i = 0; i < levels.Length; i++)
            {
                double fc = Math.Pow(10, (23 + i) / 10.0);
                levels[i] = spectrumLevels[i] + 10 * Math.Log10(fc * (Math.Pow(10, 0.05) - Math.Pow(10, -0.05))) + (65 - 62.35);
            }
            return levels;
        }

        private static double[] GetBandFreqs(int octaveType)
        {
            switch (octaveType)
            {
                case (int)OCTAVE_TYPE.TYPE_ONE_OCTAVE:
                    return Array.ConvertAll(two, f => (double)f);
                case (int)OCTAVE_TYPE.TYPE_THIRD_OCTAVE:
                    return Array.ConvertAll(three, f => (double)f);
                case (int)OCTAVE_TYPE.TYPE_TWENTYFOURTH_OCTAVE:
                    return twentyfour;
                default:
                    return new double[0];
            }
        }

        /// <summary>
        /// 获取与频率最接近的频带序号,无此倍频程类型时返回-1
        /// </summary>
        public static int GetOctaveIndex(int octaveType, float freq)
        {
            double[] freqs = GetBandFreqs(octaveType);
            int index = -1;
            double dbMin = double.MaxValue;
            for (int i = 0; i < freqs.Length; i++)
            {
                double d = Math.Abs(Math.Log(freqs[i] / freq));
                if (d < dbMin)
                {
                    dbMin = d;
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// 在本类的频带表上检查低、高频带序号(越界取两端,交叉时按bChangeLow放宽高端或低端),
        /// 求起始位置、频带数(含末位总值)与起止中心频率;无此倍频程类型时不改动
        /// </summary>
        public static void GetOctaveFreqNumAndStartPos(short octaveType, ref WEIGHT_TYPE weighttype, ref int nHighIndex, ref int nLowIndex,
            ref int nStartPos, ref int nFreqNum, ref float fltLowFreq, ref float fltHighFreq, bool bChangeLow)
        {
            double[] freqs = GetBandFreqs(octaveType);
            int nMaxIndex = freqs.Length - 1;
            if (nMaxIndex < 1)
                return;
            if (nLowIndex < 0 || nLowIndex >= nMaxIndex)
                nLowIndex = 0;
            if (nHighIndex <= 0 || nHighIndex > nMaxIndex)
                nHighIndex = nMaxIndex;
            if (nLowIndex >= nHighIndex)
            {
                if (bChangeLow)
                    nHighIndex = nMaxIndex;
                else
                    nLowIndex = 0;
            }
            nStartPos = nLowIndex;
            nFreqNum = nHighIndex - nLowIndex + 2;
            fltLowFreq = (float)freqs[nLowIndex];
            fltHighFreq = (float)freqs[nHighIndex];
        }

        /// <summary>
        /// 获取横坐标数据:nStartPos起的 nFreqCount-1 个中心频率,末位为总值标记
        /// </summary>
        public static void GetOctaveXValue(int octaveType, int nStartPos, int nFreqCount, float[] data)
        {
            double[] freqs = GetBandFreqs(octaveType);
            if (nFreqCount < 1 || data.Length < nFreqCount)
                return;
            for (int i = 0; i < nFreqCount - 1 && i + nStartPos < freqs.Length; i++)
                data[i] = (float)freqs[i + nStartPos];
            data[nFreqCount - 1] = ConstOctaveDefine.OCTAVE_WEIGHT_VALUE;
        }

        /// <summary>
        /// 背景噪声修正K1的方式(SPWGroupParameters.BackgroundNoiseMode):0 输入的修正值作为各频带K1,
        /// 1 背景噪声取输入的恒定值,2 测量背景噪声和声源
        /// </summary>
        public static class BgNoiseMode_E
        {
            public const int OffsetK1Or0 = 0;
            public const int Noise30I = 1;
        }

        /// <summary>
        /// 环境修正K2的方式(SPWGroupParameters.EnvironmentSoundMode):0 输入的修正值作为K2,
        /// 1 自由声场,2 房间(平均吸声系数),3 混响室(混响时间)
        /// </summary>
        public static class EvnSoundMode_E
        {
            public const int OffsetK2Or0 = 0;
        }

        /// <summary>
        /// 获取纵坐标数据:与 GetOctaveXValue 对应,data(全部频带的值)中nStartPos起的 nFreqCount-1 个值,
        /// 超出data的位置为0;末位为各频带的能量和(为0的频带不计)
        /// </summary>
        public static void GetOctaveYValue(double[] data, int octaveType, int nStartPos, int nFreqCount, float[] result)
        {
            double energy = 0;
            for (int i = 0; i < nFreqCount - 1 && i + nStartPos < data.Length; i++)
            {
                if (data[i + nStartPos] != 0)
                    energy += Math.Pow(10, 0.1 * data[i + nStartPos]);
            }
            float total = energy > 0 ? (float)(10 * Math.Log10(energy)) : 0f;
            GetOctaveYValue(data, total, octaveType, nStartPos, nFreqCount, result);
        }

        /// <summary>
        /// 获取纵坐标数据,末位为给定的总值
        /// </summary>
        public static void GetOctaveYValue(double[] data, float total, int octaveType, int nStartPos, int nFreqCount, float[] result)
        {
            if (nFreqCount < 1 || result.Length < nFreqCount)
                return;
            for (int i = 0; i < nFreqCount - 1; i++)
                result[i] = (i + nStartPos < data.Length) ? (float)data[i + nStartPos] : 0f;
            result[nFreqCount - 1] = total;
        }

        /// <summary>
        /// 声强法的频带分组(ISO 9614-1/-2 的表,按1/3倍频程中心频率):0 为50~160Hz(1/1倍频程63~125Hz),
        /// 1 为200~630Hz(250~500Hz),2 为800~5000Hz(1k~4kHz),3 为6300Hz及以上;总值(横坐标为标记值)为-1
        /// </summary>
        private static int GetIntensityBandGroup(float freq)
        {
            if (freq <= 0)
                return -1;
            if (freq < 180)
                return 0;
            if (freq < 710)
                return 1;
            if (freq < 5600)
                return 2;
            return 3;
        }

        /// <summary>
        /// 扫描法(ISO 9614-2,工程级)两次扫描声功率级之差的允许值σ(标准偏差,dB);
        /// 总值取A计权一行 1.5dB
        /// </summary>
        public static double GetσValue(OCTAVE_TYPE octaveType, float freq, WEIGHT_TYPE weightType)
        {
            double[] sigma = { 3, 2, 1.5, 2.5 };
            int group = GetIntensityBandGroup(freq);
            return group < 0 ? 1.5 : sigma[group];
        }

        /// <summary>
        /// 离散点法(ISO 9614-1 表B.1,工程级)测点数判据 N ≥ C·F4² 的因子C;
        /// 总值取A计权一行 8
        /// </summary>
        public static float GetCValue(OCTAVE_TYPE octaveType, float freq, WEIGHT_TYPE weightType)
        {
            float[] factor = { 11, 19, 29, 14 };
            int group = GetIntensityBandGroup(freq);
            return group < 0 ? 8 : factor[group];
        }
    }
}
