// Stand-in for WaveletArithmetic.WaveletAnalyse, the wavelet library that WaveletChat (211) calls:
// a periodised multi-level discrete wavelet transform (signals of odd length repeat their last
// sample), its inverse, each level's own part of the signal, coefficient thresholds, and the
// histograms the chart shows. Only the members WaveletChat calls.
using System;

namespace WaveletArithmetic
{
    public static class WaveletAnalyse
    {
        /// <summary>
        /// Decomposes the first len samples over deep levels. The result holds, at full length, the
        /// part of the signal that each level carries: [a_deep, d_deep, ..., d_1] (they add up to
        /// the signal). reData gets the coefficients in the same order and lenData their lengths,
        /// then the signal length; deReCount is deep + 1.
        /// </summary>
        public static float[][] WaveletDeRe(float[] data, int len, WaveFilter filter, int deep, out float[][] reData, out int[] lenData, ref int deReCount)
        {
            FilterBank bank = WaveletFilters.Get(filter);
            double[] x = new double[len];
            for (int i = 0; i < len; i++) x[i] = data[i];
            double[][] coef = Decompose(x, bank, deep, out lenData);
            deReCount = coef.Length;
            reData = new float[coef.Length][];
            float[][] parts = new float[coef.Length][];
            for (int t = 0; t < coef.Length; t++)
            {
                reData[t] = ToFloat(coef[t]);
                double[][] only = new double[coef.Length][];
                for (int u = 0; u < coef.Length; u++)
                {
                    only[u] = u == t ? coef[u] : new double[coef[u].Length];
                }
                parts[t] = ToFloat(Reconstruct(only, lenData, bank));
            }
            return parts;
        }

        /// <summary>
        /// Stretches each coefficient level to len samples, each coefficient held over the span of
        /// the signal it stands for.
        /// </summary>
        public static float[][] ExtendDeData(float[][] reData, int deReCount, int deep, int len)
        {
            float[][] ext = new float[deReCount][];
            for (int t = 0; t < deReCount; t++)
            {
                ext[t] = new float[len];
                int n = reData[t].Length;
                for (int j = 0; j < len; j++)
                {
                    ext[t][j] = reData[t][Math.Min(n - 1, (int)((long)j * n / len))];
                }
            }
            return ext;
        }

        /// <summary>
        /// Rebuilds the signal from the coefficients with each detail level t (1..deep) clipped to
        /// +-absInOut[t]; the approximation is kept whole.
        /// </summary>
        public static float[] CalReDataFromDeData(float[][] reData, int[] lenData, float[] absInOut, int deep, WaveFilter filter, int len)
        {
            FilterBank bank = WaveletFilters.Get(filter);
            double[][] coef = new double[reData.Length][];
            for (int t = 0; t < reData.Length; t++)
            {
                coef[t] = new double[reData[t].Length];
                double limit = t == 0 ? double.MaxValue : Math.Abs(absInOut[t]);
                for (int j = 0; j < reData[t].Length; j++)
                {
                    coef[t][j] = Math.Max(-limit, Math.Min(limit, reData[t][j]));
                }
            }
            double[] x = Reconstruct(coef, lenData, bank);
            float[] r = new float[len];
            for (int i = 0; i < len && i < x.Length; i++) r[i] = (float)x[i];
            return r;
        }

        /// <summary>Share of the first count samples in each of diagramCount equal bins; xData gets
        /// the diagramCount + 1 bin edges.</summary>
        public static float[] CalProportionFromCount(float[] data, int count, int diagramCount, out float[] xData)
        {
            float[] y = new float[diagramCount];
            xData = Edges(data, count, diagramCount);
            if (count < 1)
            {
                return y;
            }
            float width = (xData[diagramCount] - xData[0]) / diagramCount;
            for (int i = 0; i < count; i++)
            {
                int bin = (int)((data[i] - xData[0]) / width);
                bin = Math.Max(0, Math.Min(diagramCount - 1, bin));
                y[bin] += 1f / count;
            }
            return y;
        }

        /// <summary>Cumulative share: the part of the first count samples up to each bin's right edge.</summary>
        public static float[] CalStatisticsFromCount(float[] data, int count, int diagramCount, out float[] xData)
        {
            float[] y = CalProportionFromCount(data, count, diagramCount, out xData);
            for (int i = 1; i < diagramCount; i++) y[i] += y[i - 1];
            return y;
        }

        /// <summary>The approximation at level deep: its coefficients when isDepData, else its part
        /// of the signal at full length. cutCount gets the length.</summary>
        public static float[] GetSingleLowData(float[] data, WaveFilter filter, int deep, bool isDepData, ref int cutCount)
        {
            return SingleLevel(data, filter, deep, isDepData, 0, ref cutCount);
        }

        /// <summary>The detail at level deep: its coefficients when isDepData, else its part of the
        /// signal at full length. cutCount gets the length.</summary>
        public static float[] GetSingleHighData(float[] data, WaveFilter filter, int deep, bool isDepData, ref int cutCount)
        {
            return SingleLevel(data, filter, deep, isDepData, 1, ref cutCount);
        }

        private static float[] SingleLevel(float[] data, WaveFilter filter, int deep, bool isDepData, int index, ref int cutCount)
        {
            FilterBank bank = WaveletFilters.Get(filter);
            double[] x = new double[data.Length];
            for (int i = 0; i < data.Length; i++) x[i] = data[i];
            int[] lenData;
            double[][] coef = Decompose(x, bank, deep, out lenData);
            float[] r;
            if (isDepData)
            {
                r = ToFloat(coef[index]);
            }
            else
            {
                for (int u = 0; u < coef.Length; u++)
                {
                    if (u != index) coef[u] = new double[coef[u].Length];
                }
                r = ToFloat(Reconstruct(coef, lenData, bank));
            }
            cutCount = r.Length;
            return r;
        }

        private static float[] Edges(float[] data, int count, int bins)
        {
            float[] x = new float[bins + 1];
            if (count < 1)
            {
                return x;
            }
            float min = data[0], max = data[0];
            for (int i = 1; i < count; i++)
            {
                min = Math.Min(min, data[i]);
                max = Math.Max(max, data[i]);
            }
            if (max == min)
            {
                min -= 0.5f;
                max += 0.5f;
            }
            for (int i = 0; i <= bins; i++) x[i] = min + (max - min) * i / bins;
            return x;
        }

        private static float[] ToFloat(double[] d)
        {
            float[] r = new float[d.Length];
            for (int i = 0; i < d.Length; i++) r[i] = (float)d[i];
            return r;
        }

        /// <summary>Coefficients [a_deep, d_deep, ..., d_1]; lenData their lengths and the signal length.</summary>
        private static double[][] Decompose(double[] x, FilterBank bank, int deep, out int[] lenData)
        {
            deep = Math.Max(1, deep);
            double[][] coef = new double[deep + 1][];
            double[] cur = x;
            for (int level = 1; level <= deep; level++)
            {
                double[] a, d;
                Analyse(cur, bank, out a, out d);
                coef[deep + 1 - level] = d;
                cur = a;
            }
            coef[0] = cur;
            lenData = new int[deep + 2];
            for (int t = 0; t <= deep; t++) lenData[t] = coef[t].Length;
            lenData[deep + 1] = x.Length;
            return coef;
        }

        private static double[] Reconstruct(double[][] coef, int[] lenData, FilterBank bank)
        {
            int deep = coef.Length - 1;
            double[] a = coef[0];
            for (int t = 1; t <= deep; t++)
            {
                // the level above is as long as the next detail level, the last one as the signal
                int outLen = t < deep ? lenData[t + 1] : lenData[deep + 1];
                a = Synthesise(a, coef[t], bank, outLen);
            }
            return a;
        }

        private static void Analyse(double[] x, FilterBank bank, out double[] a, out double[] d)
        {
            int n = x.Length + (x.Length & 1);
            double[] s = new double[n];
            Array.Copy(x, s, x.Length);
            if (n > x.Length) s[n - 1] = x.Length > 0 ? x[x.Length - 1] : 0;
            int half = n / 2;
            a = new double[half];
            d = new double[half];
            for (int k = 0; k < half; k++)
            {
                a[k] = Correlate(s, bank.H, 2 * k + bank.HStart);
                d[k] = Correlate(s, bank.G, 2 * k + bank.GStart);
            }
        }

        private static double Correlate(double[] s, double[] f, int start)
        {
            int n = s.Length;
            double v = 0;
            for (int j = 0; j < f.Length; j++)
            {
                v += f[j] * s[Mod(start + j, n)];
            }
            return v;
        }

        private static double[] Synthesise(double[] a, double[] d, FilterBank bank, int outLen)
        {
            int n = 2 * a.Length;
            double[] x = new double[n];
            for (int k = 0; k < a.Length; k++)
            {
                for (int j = 0; j < bank.Hr.Length; j++) x[Mod(2 * k + bank.HrStart + j, n)] += a[k] * bank.Hr[j];
                for (int j = 0; j < bank.Gr.Length; j++) x[Mod(2 * k + bank.GrStart + j, n)] += d[k] * bank.Gr[j];
            }
            double[] r = new double[outLen];
            Array.Copy(x, r, Math.Min(outLen, n));
            return r;
        }

        private static int Mod(int i, int n)
        {
            int m = i % n;
            return m < 0 ? m + n : m;
        }
    }
}
