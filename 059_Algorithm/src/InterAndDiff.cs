/*
 * Static integration and differentiation of a sampled signal, each writing nDataCount results into
 * a caller-supplied array and returning false on rejected input. Integral passes a copy through
 * CommonFunc.MoveDC, integrates by the trapezoid rule and subtracts a least-squares straight line.
 * Didderential uses central differences. Both finish by multiplying every output by zoom.
 */
using System;
namespace Algorithm
{
    /// <summary>
    /// 积分微分运算
    /// </summary>
    public class InterAndDiff
    {
        /// <summary>
        /// 积分
        /// </summary>
        /// <param name="fltSampleFrequency">采样率</param>
        /// <param name="aSrcData">原始数据数组</param>
        /// <param name="aDesData">目标数据数组</param>
        /// <param name="zoom">缩放倍数</param>
        /// <param name="nDataCount">数据个数</param>
        /// <returns>成功失败</returns>
        public static bool Integral(float fltSampleFrequency, float[] aSrcData, float[] aDesData, float zoom, int nDataCount)
        {
            // The destination must be at least as long as the source, and the source must hold
            // nDataCount samples; the result is built in place in aDesData.
            if (aSrcData == null || aDesData == null || aSrcData.Length > aDesData.Length || aSrcData.Length < nDataCount)
            {
                return false;
            }
            //去直流处理
            Array.Copy(aSrcData, aDesData, nDataCount);
            if (!CommonFunc.MoveDC(aDesData, nDataCount))
            {
                return false;
            }

            double a = 0;
            double b = 0;
            double c = 0;
            double d = 0;
            double m = 0;
            double x;
            double prev;
            double cur;
            //积分过程，同时累加线性拟合所需的参数
            prev = aDesData[0];
            aDesData[0] = 0;
            for (int i = 1; i < nDataCount; i++)
            {
                cur = aDesData[i];
                aDesData[i] = aDesData[i - 1] + (float)((prev + cur) / fltSampleFrequency / 2);
                prev = cur;
                x = i / fltSampleFrequency;
                m += x;
                a += aDesData[i];
                b += x * aDesData[i];
                c += x * x;
            }
            //获得积分需要修正的参数C和D 
            double e;
            // e and d are the intercept and slope of the least-squares line through the points (i
            // / fs, aDesData[i]). Point 0 is (0, 0), so it adds nothing to the sums but is counted
            // in nDataCount. Subtracting this line removes the linear drift that integration
            // builds up.
            e = (a * c - m * b) / (nDataCount * c - m * m);
            d = (nDataCount * b - m * a) / (nDataCount * c - m * m);

            for (int j = 0; j < nDataCount; j++)
            {
                aDesData[j] += (float)(-e - d * j / fltSampleFrequency);
            }

            //对幅值进行缩放
            for (int i = 0; i < nDataCount; i++)
            {
                aDesData[i] = aDesData[i] * zoom;
            }
            return true;
        }

        /// <summary>
        /// 微分
        /// </summary>
        /// <param name="fltSampleFrequency">采样率</param>
        /// <param name="aSrcData">原始数据数组</param>
        /// <param name="aDesData">目标数据数组</param>
        /// <param name="zoom">缩放倍数</param>
        /// <param name="nDataCount">数据个数</param>
        /// <returns>成功失败</returns>
        public static bool Didderential(float fltSampleFrequency, float[] aSrcData, float[] aDesData, float zoom, int nDataCount)
        {
            if (aSrcData == null || aDesData == null || aSrcData.Length > aDesData.Length)
            {
                return false;
            }
            double a = 0;
            double b;
            // g is twice the sample interval, so (next - previous) / g is the central-difference
            // slope. The first point uses the one-sided three-point form, which reads samples 0 to
            // 2.
            double d, e, f, g = 2.0 / fltSampleFrequency;
            d = aSrcData[0];
            e = aSrcData[1];
            f = aSrcData[2];
            aDesData[0] = (float)((-3 * d + 4 * e - f) / g);
            //找峰值
            for (int i = 1; i < nDataCount - 1; i++)
            {
                f = aSrcData[i + 1];
                b = (f - d) / g;
                aDesData[i] = (float)b;
                a = Math.Abs(b) > a ? Math.Abs(b) : a;
                d = e;
                e = f;
            }
            aDesData[nDataCount - 1] = 0;                   //将最后两个点进行归零
            aDesData[nDataCount - 2] = 0;
            for (int i = 0; i < nDataCount; i++)            //对所有数据进行缩放处理
            {
                aDesData[i] = aDesData[i] * zoom;
            }
            return true;
        }
    }
}
