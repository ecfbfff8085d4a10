/*
 * Computes one section of a Chebyshev low-pass filter for pole index k into caller-supplied d and
 * c: a first-order term for the real middle pole of an odd order, and a quadratic otherwise.
 */
using System;

namespace Algorithm
{
    public class ChebyiFilter : ChebshFilter
    {
        /// <summary>
        /// 切比雪夫 低通滤波器
        /// </summary>
        /// <param name="ln">低通滤波器阶数</param>
        /// <param name="k">取值范围为k=0、1、…、ln-1，且k=0、1、…、(ln-1)/2计算出的是极点</param>
        /// <param name="n">滤波器所需系数个数n=0、1、2</param>
        /// <param name="ws">为通带上限角频率</param>
	    /// <param name="att">为通带中的衰减常数，其值小于1，在确定ln和att的数值上可检验滤波性能并多次选取</param>
        /// <param name="d">把求出的极点写入d数组</param>
        /// <param name="c">滤波器参数c数组依次为Cn-2,Cn-1,Cn</param>
        public override void chebsh(int ln, int k, int n, double ws, double att, ref double[] d, ref double[] c)
        {
            double a = 0, pi = 0, r1 = 0, p1 = 0, p2 = 0;
            // Ripple constant rescaled by the order's Chebyshev value at ws, using the inherited
            // cosh1.
            a = att / Math.Cosh(ln * cosh1(ws));
            pi = 4 * Math.Atan(1);
            r1 = Math.Pow((1 + Math.Sqrt(1 + a * a)) / a, (1.0 / ln));
            // The angle (2k+1)π/(2ln) places pole k, and p2 and p1 are its two components.
            p2 = 0.5 * (1.0 / r1 - r1) * Math.Sin((2 * (k + 1) - 1) * pi / (2 * ln));
            p1 = 0.5 * (1.0 / r1 + r1) * Math.Cos((2 * (k + 1) - 1) * pi / (2 * ln));

            // Clears entries 0..n, so both arrays need at least n+1 elements.
            for (int j = 0; j <= n; j++)
            {
                d[j] = 0.0;
                c[j] = 0.0;
            }

            // Middle pole of an odd order, e.g. ln=5 and k=2, where the angle is π/2 and so p1 is
            // zero.
            if ((ln % 2) == 1 && k + 1 == (ln + 1) / 2)
            {
                d[0] = -p2;
                c[0] = d[0];
                c[1] = 1.0;
                return;
            }

            c[0] = p2 * p2 + p1 * p1;
            c[1] = -2 * p2;
            c[2] = 1.0;
            d[0] = c[0];
            // For even orders, only the first section's gain is scaled by 1/sqrt(1+a²).
            if (((ln % 2) == 0) && (k == 0))
            {
                d[0] = d[0] / Math.Sqrt(1 + a * a);
            }
        }
    }
}
