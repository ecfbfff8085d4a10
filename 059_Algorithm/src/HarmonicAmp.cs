using System;

namespace Algorithm
{
    /// <summary>
    /// 扫频谐波幅值:去掉直流和基频 fCurFreq 后其余各次谐波的合成幅值 sqrt(ΣAk²),k≥2。
    /// 由帕塞瓦尔定理,ΣAk²(k≥1) = 2*方差,故取 sqrt(2*方差 - A1²),A1 为基频单谱线DFT幅值
    /// </summary>
    public static class HarmonicAmp
    {
        /// <summary>
        /// 计算整段数据的谐波幅值
        /// </summary>
        public static void CalcHarmonicAmp(float[] pdata, float fCurFreq, float fs, ref float harmonic)
        {
            CalcHarmonicAmp(0, pdata.Length, pdata, fCurFreq, fs, ref harmonic);
        }

        /// <summary>
        /// 计算 pdata[nStart] 起 nNum 个点的谐波幅值
        /// </summary>
        public static void CalcHarmonicAmp(int nStart, int nNum, float[] pdata, float fCurFreq, float fs, ref float harmonic)
        {
            double mean = 0, var = 0, dCos = 0, dSin = 0;
            harmonic = 0;
            if (pdata == null || nNum <= 0 || fs <= 0)
                return;
            for (int q = 0; q < nNum; q++)
                mean += pdata[nStart + q];
            mean /= nNum;
            for (int q = 0; q < nNum; q++)
            {
                double x = pdata[nStart + q];
                double w = 2 * Math.PI * fCurFreq * q / fs;
                var += (x - mean) * (x - mean);
                dCos += x * Math.Cos(w);
                dSin += x * Math.Sin(w);
            }
            double a1 = 4 * (dCos * dCos + dSin * dSin) / ((double)nNum * nNum);
            harmonic = (float)Math.Sqrt(Math.Max(0, 2 * var / nNum - a1));
        }
    }
}
