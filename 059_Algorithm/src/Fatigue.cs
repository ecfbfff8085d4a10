/*
 * Static routines for strain-based fatigue on float signals: cleaning a record (outlier
 * replacement, detrending, peak-valley picking, amplitude filtering), pairing points into cycles
 * by a four-point range test, turning nominal strain histories into stress through a cyclic curve
 * and a hysteresis branch with optional Kt notch correction, and solving strain-life equations for
 * cycle counts that are summed into damage and years. Strain arguments are scaled by 1e-6 inside
 * the equations. Most equations share one solver pattern: a bracket, a 200-step scan, then
 * bisection, with 0 returned on failure. The class holds no state, and arrays passed by ref must
 * be allocated by the caller.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace Algorithm
{
    
    /// <summary>
    /// 疲劳算法
    /// </summary>
    public class Fatigue
    {        
        /// <summary>
        /// 应变
        /// </summary>
        /// <param name="N">反向圈数</param>
        /// <param name="Sigmam">平均应力</param>
        /// <param name="Epsilonf">疲劳应变延展系数</param>
        /// <param name="Sigmaf">疲劳强度系数</param>
        /// <param name="E">弹性模量可回弹</param>
        /// <param name="b">疲劳应力指数</param>
        /// <param name="c">疲劳应变指数</param>
        /// <param name="Epsilona">应变幅值</param>
        /// <returns>成功或失败</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool CalcEpsilona(float[] N, float Sigmam, float Epsilonf, float Sigmaf, float E, float b, float c, ref float[] Epsilona)
        {
            // Returns false only for a null or empty N. Epsilona is written in place, so the
            // caller must size it to at least N.Length; no other argument is checked.
            if (N == null || N.Length <= 0)
                return false;

            int nCount = N.Length;
            for(int i = 0; i < nCount; ++i)
            {
                // Elastic coefficient of the strain-life equation: the gap between the fatigue
                // strength coefficient and the mean stress, divided by E. A higher mean stress
                // therefore lowers only the elastic term.
                float dEe = (Sigmaf - Sigmam) / E;
                // The elastic term times (2N)^b plus the plastic term Epsilonf times (2N)^c,
                // scaled by 1e6 so the result is in units of 1e-6. Example: Sigmaf 1000, Sigmam 0,
                // E 200000, b -0.1, Epsilonf 0.5, c -0.6 and N 500 give 2N = 1000 and 0.005·0.501
                // + 0.5·0.0158 ≈ 0.01043, which is stored as about 10430.
                Epsilona[i] = (float)(dEe * Math.Pow((2 * N[i]), b) + Epsilonf * Math.Pow(2 * N[i], c)) * 1e6f;
            }
            return true;
        }

        /// <summary>
        /// 由疲劳应力应变曲线取值，调用此函数用于拟合，目的是为了画图
        /// </summary>
        /// <param name="yingbian1">曲线上点1应变</param>
        /// <param name="yingli1">曲线上点1应力</param>
        /// <param name="yingbian2">曲线上点2应变</param>
        /// <param name="yingli2">曲线上点2应力</param>
        /// <param name="ncount">两个点之间的点数</param>
        /// <param name="pxdata">存储返回应变值的数组</param>
        /// <param name="pydata">存储返回应力值的数组</param>
        /// <returns>两点应变相同时返回false</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool GetInterData(float yingbian1, float yingli1, float yingbian2, float yingli2, 
                                        int ncount, ref float[] pxdata, ref float[] pydata)
        {
            // Builds ncount points on a parabolic arc from point 1 to point 2 for plotting. The
            // chord is laid on a local x axis centred at its midpoint. A parabola is sampled that
            // is zero at both ends and one seventh of the chord deep at the centre. Each sample is
            // then rotated by the chord angle and shifted back. ncount must be at least 2 so that
            // the spacing chord/(ncount-1) is finite, and both arrays need ncount slots. Which
            // point has the larger strain decides the branch.
            if (yingbian1 > yingbian2)
            {
                // The local x axis points from point 2 towards point 1, so x runs from +width down
                // to -width to travel from point 1 to point 2.
                float theta = (float)Math.Atan2(yingli1 - yingli2, yingbian1 - yingbian2);
                float centerX = (yingbian1 + yingbian2) / 2f;
                float centerY = (yingli1 + yingli2) / 2f;
                // c becomes the chord length. h is the spacing between samples along the chord,
                // and width is half the chord.
                float c = (yingli1 - yingli2) * (yingli1 - yingli2) + (yingbian1 - yingbian2) * (yingbian1 - yingbian2);
                c = (float)Math.Sqrt(c);
                float h = c / (ncount - 1);
                float width = c / 2f;
                for (int i = 0; i < ncount; ++i)
                {
                    float x = width - h * i;
                    // This parabola is 0 at x = ±width and -width² at the centre; the next line
                    // rescales the centre depth to -c/7.
                    float y = x * x - width * width;
                    y *= c / 7f / width / width;
                    // Taking the polar angle and adding theta rotates the local point into the
                    // global axes. At i = 0 the point is (width, 0), which rotates onto point 1;
                    // at the last index it is (-width, 0), which lands on point 2. Negative y puts
                    // the bulge on the left of travel from point 1 to point 2.
                    float angle = (float)Math.Atan2(y, x);
                    pxdata[i] = (float)Math.Cos(angle + theta);
                    pxdata[i] *= (float)Math.Sqrt(x * x + y * y);
                    pxdata[i] += centerX;
                    pydata[i] = (float)Math.Sin(angle + theta);
                    pydata[i] *= (float)Math.Sqrt(x * x + y * y);
                    pydata[i] += centerY;
                }
            }
            else if (yingbian1 < yingbian2)
            {
                //对另外一侧进行拟合
                float theta = (float)Math.Atan2(yingli2 - yingli1, yingbian2 - yingbian1);
                // Mirror of the first branch for rising strain. The local x axis now points from
                // point 1 to point 2, so x runs from -r/2 to +r/2, and the bulge is positive y,
                // again on the left of travel. Example: points (0, 0) and (2, 0) with ncount 3
                // give theta 0, r 2, step 1 and the points (0, 0), (1, 0.2857), (2, 0).
                float centerX = (yingbian1 + yingbian2) / 2f;
                float centerY = (yingli1 + yingli2) / 2f;
                float r = (yingli1 - yingli2) * (yingli1 - yingli2) + (yingbian1 - yingbian2) * (yingbian1 - yingbian2);
                r = (float)Math.Sqrt(r);
                float changeb = r / (ncount - 1);
                float negoffset = -r / 2f;
                for (int i = 0; i < ncount; ++i)
                {
                    float x = negoffset + changeb * i;
                    // This parabola opens downward: it is zero at both ends and negoffset² at the
                    // centre. The next line rescales the centre height to r/7.
                    float y = -x * x + negoffset * negoffset;
                    y *= r / 7f / negoffset / negoffset;
                    float angle = (float)Math.Atan2(y, x);
                    pxdata[i] = (float)Math.Cos(angle + theta);
                    pxdata[i] *= (float)Math.Sqrt(x * x + y * y);
                    pxdata[i] += centerX;
                    pydata[i] = (float)Math.Sin(angle + theta);
                    pydata[i] *= (float)Math.Sqrt(x * x + y * y);
                    pydata[i] += centerY;
                }
            }
            else
            {
                // Equal strains give the arc no direction, so nothing is written to pxdata or
                // pydata.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 计算新的应变数组，从最大值处开始重新排列
        /// </summary>
        /// <param name="oldYingbian">原始应变数组</param>
        /// <returns>新的应变数组</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static float[] CalcNewYingbian(float[] oldYingbian)
        {
            // Rotates the sequence so that it starts at its largest value and closes on it again.
            // The result has one more element than the input, and its first and last entries are
            // equal. The input must hold at least one element. Example: {1, 5, 3} has its maximum
            // at index 1 and becomes {5, 3, 1, 5}.
            if (oldYingbian == null)
                return null;
            int nMaxPos = 0;
            float b = oldYingbian[0];
            int nCount = oldYingbian.Length;
            for(int i = 0; i < nCount; ++i)
            {
                // The strict comparison keeps the first occurrence when the maximum repeats.
                if (b < oldYingbian[i])
                {
                    b = oldYingbian[i];
                    nMaxPos = i;
                }
            }
            float[] newYingbian = new float[nCount + 1];
            for(int i = nMaxPos; i < nCount; ++i)
            {
                newYingbian[i - nMaxPos] = oldYingbian[i];
            }
            // Wraps the head of the input after the tail, including the maximum itself. j =
            // nMaxPos writes the closing copy into the extra last slot.
            for(int j = 0; j <= nMaxPos; ++j)
            {
                newYingbian[nCount - nMaxPos + j] = oldYingbian[j];
            }
            //最大值不为正时取绝对值
            if (b <= 0.0f)
            {
                // When even the maximum is zero or negative, every value is non-positive. The
                // whole closed sequence, extra slot included, is then replaced by absolute values.
                for (int i = 0; i <= nCount; ++i)
                {
                    newYingbian[i] = Math.Abs(newYingbian[i]);
                }
            }
            return newYingbian;
        }

        /// <summary>
        /// 获取绘图数据
        /// </summary>
        /// <param name="yingbian">应变</param>
        /// <param name="yingli">应力</param>
        /// <param name="nPerNum">每两个点之间无拆分数量</param>
        /// <param name="E">弹性模量</param>
        /// <param name="K">系数</param>
        /// <param name="N">系数</param>
        /// <param name="drawYingbian">应变数据</param>
        /// <param name="drawYingli">应力数据</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void GetInterData(float[] yingbian, float[] yingli, int nPerNum, float E, float K, float N,
                                        out float[] drawYingbian, out float[] drawYingli)
        {
            // Both outputs start as null, so every rejected input (null arrays, unequal lengths,
            // fewer than two points) returns null for both.
            drawYingbian = null;
            drawYingli = null;
            if (yingbian == null || yingli == null || yingbian.Length != yingli.Length)
                return;
            if (yingbian.Length <= 1) return;
            int a = yingbian.Length;
            float change = 0;
            // Each of the a-1 segments gets nPerNum samples, plus one closing sample: 3 points
            // with nPerNum 4 give 2·4+1 = 9 entries. nPerNum must be at least 1 because it divides
            // the strain step.
            drawYingbian = new float[(a - 1) * nPerNum + 1];
            drawYingli = new float[(a - 1) * nPerNum + 1];
            for (int i = 0; i < a - 1; ++i)
            {
                // change is the strain step within segment i. Strains 0 and 100 with nPerNum 4
                // give samples 0, 25, 50 and 75; the segment end is written as the start of the
                // next segment.
                change = (yingbian[i + 1] - yingbian[i]) / nPerNum;
                for (int j = 0; j < nPerNum; ++j)
                {
                    drawYingbian[i * nPerNum + j] = yingbian[i] + change * j;
                }
            }
            // The final sample closes the curve on the first input point rather than the last,
            // which matches sequences that begin and end on the same value.
            drawYingbian[(a-1)*nPerNum] = yingbian[0];
            drawYingli[(a-1)*nPerNum] = yingli[0];
            
            for (int i = 0; i < a - 1; ++i)
            {
                // Segment starts copy the given stresses. Interior samples follow the hysteresis
                // branch from the segment start, and each is solved from that start point rather
                // than from the previous sample. A failed solve therefore leaves a single 0 that
                // does not affect its neighbours.
                drawYingli[i * nPerNum] = yingli[i];
                for (int j = 0; j < nPerNum - 1; ++j)
                {
                    drawYingli[i * nPerNum + j + 1] = CalcdSigma(drawYingbian[i * nPerNum], drawYingbian[i * nPerNum + j + 1], drawYingli[i * nPerNum], E, K, N);
                }
            }
        }

        /// <summary>
        /// 由应变计算应力
        /// </summary>
        /// <param name="yingbian">应变</param>
        /// <param name="E">弹性模量</param>
        /// <param name="K">系数</param>
        /// <param name="N">系数</param>
        /// <param name="yingli">应力</param>
        /// <returns>求解失败的点数</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int CalcYingli(float[] yingbian, float E, float K, float N, ref float[] yingli)
        {
            // Chains stresses along a strain sequence. The first point comes from the cyclic
            // curve, and each later point comes from the hysteresis branch starting at its
            // predecessor. The result counts how many solves returned 0. yingli must be at least
            // as long as yingbian, and yingbian must not be empty.
            int nCount = 0;
            yingli[0] = (float)CalcSigma(yingbian[0], E, K, N);
            if (yingli[0] == 0)
                nCount++;
            for (int i = 0; i < yingbian.Length - 1; ++i)
            {
                // Each step starts from the stress already computed for the previous point. A
                // failure (0) therefore enters the next step as a start stress of 0.
                yingli[i + 1] = CalcdSigma(yingbian[i], yingbian[i + 1], yingli[i], E, K, N);
                if (yingli[i + 1] == 0)
                    nCount++;
            }
            // The last entry is overwritten with the first stress, closing the loop for sequences
            // whose last strain repeats the first. A 0 counted at that position stays in the
            // count.
            yingli[yingbian.Length - 1] = yingli[0];
            return nCount;
        }

        /// <summary>
        /// 由应变1的应力和应变变化量计算应变2处的应力
        /// </summary>
        /// <param name="Epsilon1">应变1</param>
        /// <param name="Epsilon2">应变2</param>
        /// <param name="E">弹性模量</param>
        /// <param name="K">系数</param>
        /// <param name="N">系数</param>
        /// <returns>应变2处的应力，失败时为0</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static float CalcdSigma(float Epsilon1, float Epsilon2, float E, float K, float N)
        {
            // Solves fun2(dSigma) = |Epsilon2 - Epsilon1|·1e-6 for the stress range. The range is
            // then added to or subtracted from the cyclic-curve stress at Epsilon1, depending on
            // the direction of the strain change. A result of 0 means failure.
            double de = Math.Abs(Epsilon1 - Epsilon2);
            // Bracket for the root: at xStart the elastic term dSigma/E equals half the strain
            // range, and at xEnd the plastic term 2(dSigma/2K)^(1/N) does. Both terms grow with
            // dSigma. At the smaller end one term is half the range and the other at most half; at
            // the larger end one is half and the other at least half. So for positive E, K and N
            // the root lies between them.
            double xStart = de * E * 1e-6 / 2;
            double xEnd = Math.Pow(de * 1e-6 / 4, N) * 2 * K;
            if (xStart > xEnd)
            {
                double temp = xStart;
                xStart = xEnd;
                xEnd = temp;
            }
            int nIndex = 0;
            // The scan uses 200 cells across the bracket. The scan and the bisection need xEnd
            // above xStart.
            double dblStep = (xEnd - xStart) / 200;
            double dSigma = GetRoot2(de, E, K, N, ref nIndex, 1, xStart, xEnd, dblStep, 1e-6);
            // A zero range (equal strains) makes both bracket ends 0. The solver then finds its
            // root at 0, and this line reports failure, so equal strains return 0 rather than the
            // start stress.
            if (dSigma == 0)
                return 0f;
            // The start stress comes from the cyclic curve at Epsilon1, not from any earlier
            // result; the other overload takes it as an argument instead.
            double sigma1 = CalcSigma(Epsilon1, E, K, N);
            if (sigma1 == 0)
                return 0f;
            // Rising strain adds the range; falling or equal strain subtracts it.
            if (Epsilon2 > Epsilon1)
                return (float)(sigma1 + dSigma);
            else
                return (float)(sigma1 - dSigma);
        }

        /// <summary>
        /// 由应变1处的应力和应变变化量计算应变2处的应力
        /// </summary>
        /// <param name="Epsilon1">应变1</param>
        /// <param name="Epsilon2">应变2</param>
        /// <param name="Sigma1">应变1处的应力</param>
        /// <param name="E">弹性模量</param>
        /// <param name="K">系数</param>
        /// <param name="N">系数</param>
        /// <returns>应变2处的应力，失败时为0</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static float CalcdSigma(float Epsilon1, float Epsilon2, float Sigma1, float E, float K, float N)
        {
            // Same range solve as the five-argument overload, but the branch starts from the
            // supplied Sigma1. Only the range solve can fail here, and a Sigma1 of 0 is accepted.
            double de = Math.Abs(Epsilon1 - Epsilon2);
            double xStart = de * E * 1e-6 / 2;
            double xEnd = Math.Pow(de * 1e-6 / 4, N) * 2 * K;
            if (xStart > xEnd)
            {
                double temp = xStart;
                xStart = xEnd;
                xEnd = temp;
            }
            int nIndex = 0;
            double dblStep = (xEnd - xStart) / 200;
            double dSigma = GetRoot2(de, E, K, N, ref nIndex, 1, xStart, xEnd, dblStep, 1e-6);
            if (dSigma == 0)
                return 0f;
            if (Epsilon2 > Epsilon1)
                return (float)(Sigma1 + dSigma);
            else
                return (float)(Sigma1 - dSigma);
        }

        /// <summary>
        /// 由应变计算应力
        /// </summary>
        /// <param name="Epsilon">应变</param>
        /// <param name="E">弹性模量</param>
        /// <param name="K">系数</param>
        /// <param name="N">系数</param>
        /// <returns>应力</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double CalcSigma(float Epsilon, float E, float K, float N)
        {
            // Solves fun1(sigma) = Epsilon·1e-6 on the cyclic curve, with the same half-and-half
            // bracket: at xStart the elastic term is half the strain, and at xEnd the plastic term
            // (sigma/K)^(1/N) is. For a negative Epsilon with a non-integer N, Math.Pow returns
            // NaN, the scan condition fails at once, and 0 comes back.
            double xStart = Epsilon * E * 1e-6 / 2;
            double xEnd = Math.Pow(Epsilon * 1e-6 / 2, N) * K;
            if (xStart > xEnd)
            {
                double temp = xStart;
                xStart = xEnd;
                xEnd = temp;
            }
            int nIndex = 0;
            double dblStep = (xEnd - xStart) / 200;
            // The root counter is discarded, so the caller sees only the root or 0.
            return GetRoot1(Epsilon, E, K, N, ref nIndex, 1, xStart, xEnd, dblStep, 1e-6);
        }

        /// <summary>
        /// 计算疲劳寿命
        /// </summary>
        /// <param name="Epsilonaj">应变</param>
        /// <param name="Sigmamj">平均应力</param>
        /// <param name="Epsilonf">弹性延展系数</param>
        /// <param name="Sigmaf">强度系数</param>
        /// <param name="E">弹性模量</param>
        /// <param name="b">应力指数</param>
        /// <param name="c">应变指数</param>
        /// <param name="nj">寿命</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool CalcNj(float Epsilonaj, float Sigmamj, float Epsilonf, float Sigmaf, float E, float b, float c,
                                  out double nj)
        {
            // Finds the cycle count Nj at which the elastic term (Sigmaf - Sigmamj)/E·(2Nj)^b plus
            // the plastic term Epsilonf·(2Nj)^c equals Epsilonaj·1e-6. nj stays 0 whenever false
            // is returned. The mean stress, compared with Sigmaf, picks one of three paths.
            nj = 0;
            //平均应力等于强度系数时只剩塑性项
            if (Math.Abs(Sigmaf - Sigmamj) < 1e-10)
            {
                // With the elastic term gone, Epsilonf·(2N)^c = Epsilonaj·1e-6 solves in closed
                // form. Example: Epsilonaj 5000, Epsilonf 0.5 and c -0.5 give 0.01^(-2)/2 = 5000
                // cycles.
                nj = Math.Pow(Epsilonaj * 1e-6 / Epsilonf, 1f / c) / 2;
                return true;
            }

            double xStart;
            double xEnd;
            double dblStep;
            int nIndex;
            double root;
            if (Sigmaf > Sigmamj)
            {
                //估计解区域
                xStart = Math.Pow(Epsilonaj * 1e-6 * E / 2 / (Sigmaf - Sigmamj), 1f / b) / 2;
                xEnd = Math.Pow(Epsilonaj * 1e-6 / 2 / Epsilonf, 1f / c) / 2;
                // xStart is the life at which the elastic term alone equals half the strain; xEnd
                // is the life at which the plastic term does. With negative b and c both terms
                // fall as life grows. The residual is then non-negative at the smaller end and
                // non-positive at the larger one, so the root lies between them.
                if (xStart > xEnd)
                {
                    double temp = xStart;
                    xStart = xEnd;
                    xEnd = temp;
                }
                nIndex = 0;
                // The bracket can span decades, so each of the 200 cells may be wide; bisection
                // then narrows the cell whose ends change sign.
                dblStep = (xEnd - xStart) / 200;
                //通用的Bisection方法
                root = GetRoot5(Epsilonaj, Epsilonf, Sigmaf, Sigmamj, E, b, c, ref nIndex, 1, xStart, xEnd, dblStep, 1e-6);
                // GetRoot5 returns 0 when it meets no near-zero residual and no sign change; that
                // is reported as failure.
                if (root == 0)
                    return false;
                nj = root;
                return true;
            }

            // With the mean stress above Sigmaf the elastic term turns negative, so the bracket
            // rule above no longer applies, and the root is located by probing powers of two
            // instead. funcleft minus funcright is the negative of the fun5 residual, so its sign
            // changes at the same life.
            if (Sigmaf < Sigmamj)
            {
                double left = funcleft(1, Epsilonaj, Sigmaf, Sigmamj, E, b);
                double right = funcright(1, Epsilonf, c);
                // fStart is the residual at one cycle; every later probe is compared in sign
                // against it.
                double fStart = left - right;

                //寻找不溢出的最大区间
                int m = 100;
                // Starts at 2^100 cycles and lowers the exponent until each side evaluates to a
                // finite number. The two sides are checked in turn, and m reaching 1 is treated as
                // failure.
                left = funcleft(Math.Pow(2, m), Epsilonaj, Sigmaf, Sigmamj, E, b);
                while ((double.IsInfinity(left) || double.IsNaN(left)) && m > 1)
                {
                    m--;
                    left = funcleft(Math.Pow(2, m), Epsilonaj, Sigmaf, Sigmamj, E, b);
                }
                if (m == 1)
                    return false;
                right = funcright(Math.Pow(2, m), Epsilonf, c);
                while ((double.IsInfinity(right) || double.IsNaN(right)) && m > 1)
                {
                    m--;
                    right = funcright(Math.Pow(2, m), Epsilonf, c);
                }
                if (m == 1)
                    return false;
                // The left side is evaluated again because m may have dropped while the loop
                // searched for a finite right side.
                left = funcleft(Math.Pow(2, m), Epsilonaj, Sigmaf, Sigmamj, E, b);
                double fEnd = left - right;
                // Unless the residuals at 1 and 2^m cycles have opposite signs, no root is known
                // to lie between them.
                if (fStart * fEnd >= 0)
                    return false;

                //估计解区域
                xStart = 1;
                // Walks up through powers of two to the first one whose residual no longer shares
                // fStart's sign, and starts the bracket one power below it. p = 0 is the one-cycle
                // point itself, which shares that sign, so the first hit has p ≥ 1 and xStart ≥ 1.
                for (int p = 0; p <= m; ++p)
                {
                    left = funcleft(Math.Pow(2, p), Epsilonaj, Sigmaf, Sigmamj, E, b);
                    right = funcright(Math.Pow(2, p), Epsilonf, c);
                    if (fStart * (left - right) <= 0)
                    {
                        xStart = Math.Pow(2, p - 1);
                        break;
                    }
                }
                xEnd = Math.Pow(2, m);
                // Walks down from 2^m to the first power whose residual has the opposite sign from
                // fEnd, and ends the bracket one power above it. Example: a single sign change
                // between 1024 and 2048 cycles gives p = 11 and xStart 1024, then r = 10 and xEnd
                // 2048.
                for (int r = m; r >= 0; --r)
                {
                    left = funcleft(Math.Pow(2, r), Epsilonaj, Sigmaf, Sigmamj, E, b);
                    right = funcright(Math.Pow(2, r), Epsilonf, c);
                    if (fEnd * (left - right) <= 0)
                    {
                        xEnd = Math.Pow(2, r + 1);
                        break;
                    }
                }
                // With several sign changes the two walks can stop at different crossings and
                // cross over; that case is rejected.
                if (xEnd < xStart)
                    return false;

                //二分缩小解区域
                double xMid = (xEnd + xStart) / 2;
                // Halves the bracket and keeps the half whose lower end shares fStart's sign. It
                // stops when the bracket is at most 200 cycles wide or after 50 halvings. In the
                // example the width goes 1024 → 512 → 256 → 128, so the final scan steps by 0.64
                // cycles.
                for (int s = 1; s <= 50 && xEnd - xStart > 200; ++s)
                {
                    left = funcleft(xMid, Epsilonaj, Sigmaf, Sigmamj, E, b);
                    right = funcright(xMid, Epsilonf, c);
                    if ((left - right) * fStart >= 0)
                        xStart = xMid;
                    else
                        xEnd = xMid;
                    xMid = (xEnd + xStart) / 2;
                }

                nIndex = 0;
                // The scan over the narrowed bracket then locates the root itself.
                dblStep = (xEnd - xStart) / 200;
                root = GetRoot5(Epsilonaj, Epsilonf, Sigmaf, Sigmamj, E, b, c, ref nIndex, 1, xStart, xEnd, dblStep, 1e-6);
                if (root == 0)
                    return false;
                nj = root;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 计算总寿命
        /// </summary>
        /// <param name="Nj">寿命数组</param>
        /// <param name="N">总寿命</param>
        /// <param name="D">总损伤</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool CalcN(double[] Nj, out double N, out double D)
        {
            // Sums damage D as 1/Nj over the usable lives and returns the equivalent life 1/D.
            // Example: lives 1000 and 4000 give D = 0.00125 and N = 800. Null returns false. An
            // empty or all-skipped array returns true with N = D = 0.
            if (Nj == null)
            {
                N = 0.0;
                D = 0.0;
                return false;
            }

            int n = Nj.Length;
            N = 0;
            D = 0;
            for(int i = 0; i < n; ++i)
            {
                // 0 is CalcNj's failure value and would make 1/Nj infinite. Infinite and NaN lives
                // are skipped as well, so D stays finite.
                if (Nj[i] == 0)
                    continue;
                if (double.IsInfinity(Nj[i]))
                    continue;
                if (double.IsNaN(Nj[i]))
                    continue;
                D = D + 1 / Nj[i];
            }
            // Math.Abs keeps N positive when negative lives drive D below zero.
            if (D == 0)
                N = 0;
            else
                N = Math.Abs(1 / D);
            return true;
        }

        /// <summary>
        /// 计算总寿命
        /// </summary>
        /// <param name="totalN1"></param>
        /// <param name="totalN2"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double CalcCumN(double totalN1, double totalN2)
        {
            // Combines two lives harmonically, 1/(1/N1 + 1/N2), in float precision: 1000 and 4000
            // give 800. A zero life makes its reciprocal infinite and the result 0.
            return 1f / (1f / (float)totalN1 + 1f / (float)totalN2);
        }

        /// <summary>
        /// Left side of the rearranged life equation: the strain target plus the elastic term moved
        /// across with its sign flipped, (Sigmamj - Sigmaf)/E·(2Nj)^b.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double funcleft(double Nj, double Epsilonaj, double Sigmaf, double Sigmamj, double E,
                               double b)
        {
            return (Epsilonaj * 1e-6 + (Sigmamj - Sigmaf) / E * Math.Pow((2 * Nj), b));
        }

        /// <summary>
        /// Right side of the rearranged life equation: the plastic term Epsilonf·(2Nj)^c.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double funcright(double Nj, double Epsilonf,
                               double c)
        {
            return (Epsilonf * Math.Pow((2 * Nj), c));
        }

        //计算总方程
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double fun5(double Nj,double Epsilonaj, double Epsilonf, double Sigmaf, double Sigmamj, double E,
                               double b, double c)
        {
            // Residual of the life equation. It is positive when the strain amplitude predicted at
            // life Nj exceeds Epsilonaj·1e-6. With positive Sigmaf - Sigmamj and negative b and c,
            // it decreases as Nj grows.
            double ret = 0;


            ret += (Sigmaf - Sigmamj) * Math.Pow((2 * Nj), b) / E;
            ret += Epsilonf * Math.Pow((2 * Nj), c);
            ret -= Epsilonaj * 1e-6;
            return ret;
        }

        /// <summary>
        /// 求解寿命方程
        /// </summary>
        /// <param name="Epsilonaj"></param>
        /// <param name="Epsilonf"></param>
        /// <param name="Sigmaf"></param>
        /// <param name="Sigmamj"></param>
        /// <param name="E"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="n"></param>
        /// <param name="nNumRoots"></param>
        /// <param name="xStart"></param>
        /// <param name="xEnd"></param>
        /// <param name="dblStep"></param>
        /// <param name="eps"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double GetRoot5(double Epsilonaj, double Epsilonf, double Sigmaf, double Sigmamj, double E,
                               double b, double c, ref int n, int nNumRoots, double xStart,
                               double xEnd, double dblStep, double eps) //二分法
        {
            // Scan-and-bisect root finder; GetRoot1 through GetRoot4 repeat it for other
            // residuals. The range from xStart is walked in cells of dblStep. A residual below eps
            // at a cell end is taken as a root, a sign change between the ends is bisected, and
            // cells whose ends share a sign are skipped. The scan stops after nNumRoots roots and
            // returns the last one, or 0 if none is found; the count comes back through n.
            double root = 0;
            double x0;
            double x1;
            double f0;
            double f1;
            double xm;
            double fm;
            bool bFound;
            // n is reset here, so any value passed in by ref is ignored.
            n = 0; //初始化根的计数器

            //求出每个小区间端点处的y值
            x0 = xStart;
            f0 = fun5(x0, Epsilonaj, Epsilonf, Sigmaf, Sigmamj, E, b, c);
            // The half-step slack keeps the scan running when rounding in the repeated additions
            // leaves x0 just above xEnd, so the bracket end is still covered.
            while (x0 <= xEnd + dblStep / 2)
            {
                // Callers ask for one root, so the first hit ends the scan.
                if (n == nNumRoots)
                    break;
                //如果端点本身是根，则直接保存根的坐标，不必进一步求解
                if (Math.Abs(f0) < eps)
                {
                    n = n + 1;
                    root = x0;
                    // After a root the scan resumes half a cell further on, so the same root is
                    // not reported twice.
                    x0 += dblStep / 2;
                    f0 = fun5(x0, Epsilonaj, Epsilonf, Sigmaf, Sigmamj, E, b, c);
                    continue;
                }
                //求出下一个小区间端点处的y值
                x1 = x0 + dblStep;
                f1 = fun5(x1, Epsilonaj, Epsilonf, Sigmaf, Sigmamj, E, b, c);
                if (Math.Abs(f1) < eps)
                {
                    n = n + 1;
                    root = x1;
                    x0 = x1 + dblStep / 2;
                    f0 = fun5(x0, Epsilonaj, Epsilonf, Sigmaf, Sigmamj, E, b, c);
                    continue;
                }
                //如果该小区间内没有根，则进行下一小区间的求解
                if (f0 * f1 > 0)
                {
                    // The ends share a sign, so the cell is skipped. A cell with two crossings
                    // inside also shows no sign change and is skipped as well.
                    f0 = f1;
                    x0 = x1;
                    continue;
                }
                //y值异号，根必在该小区间内，对小区间反复二分
                bFound = false;
                while (!bFound)
                {
                    // eps serves both as the width at which bisection stops and as the residual
                    // tolerance. Here both are absolute: one in cycles, the other in strain.
                    if (Math.Abs(x1 - x0) < eps)
                    {
                        //小区间足够小，以中点作为根值
                        n = n + 1;
                        root = (x1 + x0) / 2;
                        x0 = x1 + dblStep / 2;
                        f0 = fun5(x0, Epsilonaj, Epsilonf, Sigmaf, Sigmamj, E, b, c);
                        bFound = true;
                    }
                    else
                    {
                        //求出小区间中点处的y值
                        xm = (x1 + x0) / 2;
                        fm = fun5(xm, Epsilonaj, Epsilonf, Sigmaf, Sigmamj, E, b, c);
                        if (Math.Abs(fm) < eps)
                        {
                            root = xm;
                            n = n + 1;
                            x0 = xm + dblStep / 2;
                            f0 = fun5(x0, Epsilonaj, Epsilonf, Sigmaf, Sigmamj, E, b, c);
                            bFound = true;
                        }
                        else if (f0 * fm < 0)
                        {
                            //舍去无根的一半
                            x1 = xm;
                            f1 = fm;
                        }
                        else
                        {
                            x0 = xm;
                            f0 = fm;
                        }
                    }
                }
            }
            // A root at exactly 0 looks the same as no root, which is why callers treat 0 as
            // failure.
            return root;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static bool GetRoot10(ref double Nj, double Epsilonaj, double Epsilonf, double Sigmaf, double Sigmamj, 
                              double E, double b, double c, int nMaxIt = 60, double eps = 1e-6)
        {
            // Accelerated fixed-point iteration on fun5. Each round applies fun5 twice. Unless the
            // two results already agree within eps, the estimate is replaced by the extrapolation
            // x2 - (x2 - x1)²/(x2 - 2x1 + xn). Nj is updated only when no estimate drops to zero
            // or below.
            int it = 0;
            double xn = Nj;
            bool bDone = false;
            while (!bDone && it != nMaxIt)
            {
                it++;
                double x1 = fun5(xn, Epsilonaj, Epsilonf, Sigmaf, Sigmamj, E, b, c);
                double x2 = fun5(x1, Epsilonaj, Epsilonf, Sigmaf, Sigmamj, E, b, c);
                if (Math.Abs(x1 - x2) < eps)
                {
                    xn = x2;
                    bDone = true;
                }
                else
                {
                    xn = x2 - (x2 - x1) * (x2 - x1) / (x2 - 2 * x1 + xn);
                    if (xn <= 0)
                        return false;
                }
            }
            Nj = xn;
            // Returns true only when the rounds used stay below nMaxIt.
            return nMaxIt > it;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static void GetRoot11(ref double Nj, double Epsilonaj, double Epsilonf, double Sigmaf, double Sigmamj, double E,
                            double b, double c, double xStart, int nControlB, double eps)
        {
            // Random local search on |fun5|. Each trial point is drawn within ±h of the current
            // best, and an improvement is accepted at once. After nControlB trials in a row
            // without improvement, h is halved. The search ends when |fun5| drops below eps or h
            // falls below eps, and the best point is left in Nj.
            int n = 1;
            double h = xStart;
            double r = 1;
            double x0 = Nj;
            double y0 = fun5(x0, Epsilonaj, Epsilonf, Sigmaf, Sigmamj, E, b, c);
            double x1;
            double y1;
            while (h >= eps)
            {
                double rd = rnd(r);
                // rd lies in [0, 1), so the offset -h + 2h·rd spans [-h, h).
                x1 = x0 + (-h + 2 * h * rd);
                y1 = fun5(x1, Epsilonaj, Epsilonf, Sigmaf, Sigmamj, E, b, c);
                n++;
                if (Math.Abs(y1) >= Math.Abs(y0))
                {
                    if (n > nControlB)
                    {
                        n = 1;
                        h /= 2;
                    }
                }
                else
                {
                    n = 1;
                    x0 = x1;
                    y0 = y1;
                    if (Math.Abs(y0) < eps)
                    {
                        Nj = x0;
                        return;
                    }
                }
            }
            Nj = x0;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double rnd(double r)
        {
            // Linear congruential step modulo 65536. r is reduced mod 65536, mapped to 2053·r +
            // 13849, reduced again, and divided by 65536 to give a value in [0, 1). From r = 1 the
            // result is 15902/65536 ≈ 0.2426.
            int n;
            double k = 65536;
            double c = 2053f;
            double d = 13849.0f;
            n = (int)(r / k);
            r -= n * k;
            r = c * r + d;
            n = (int)(r / k);
            r -= n * k;
            double a = r / k;
            return a;
        }

        /// <summary>
        /// 求解一元方程 fun1(Sigma) = Epsilon
        /// </summary>
        /// <param name="Epsilon">应变</param>
        /// <param name="E">弹性模量</param>
        /// <param name="K">系数</param>
        /// <param name="N">系数</param>
        /// <param name="n">找到的根数</param>
        /// <param name="nNumRoots">需要的根数</param>
        /// <param name="xStart">区间起点</param>
        /// <param name="xEnd">区间终点</param>
        /// <param name="dblStep">步长</param>
        /// <param name="eps">精度</param>
        /// <returns>根</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double GetRoot1(double Epsilon, float E, float K, float N,
                               ref int n, int nNumRoots, double xStart, double xEnd, double dblStep, double eps) //一元方程
        {
            // Same scan-and-bisect as GetRoot5, applied to fun1(x) - Epsilon·1e-6. The residual is
            // in strain, so eps = 1e-6 accepts any point within one unit of the input strain
            // scale.
            double root = 0;
            double x0;
            double x1;
            double f0;
            double f1;
            double xm;
            double fm;
            bool bFound;
            n = 0; //初始化根的计数器

            //求出每个小区间端点处的y值
            x0 = xStart;
            // f0 holds the residual at the left end of the current cell throughout the scan.
            f0 = fun1(x0, E, K, N) - Epsilon * 1e-6;
            while (x0 <= xEnd + dblStep / 2)
            {
                if (n == nNumRoots)
                    break;
                //如果端点本身是根，则直接保存根的坐标，不必进一步求解
                if (Math.Abs(f0) < eps)
                {
                    n = n + 1;
                    root = x0;
                    x0 += dblStep / 2;
                    f0 = fun1(x0, E, K, N) - Epsilon * 1e-6;
                    continue;
                }
                //求出下一个小区间端点处的y值
                x1 = x0 + dblStep;
                f1 = fun1(x1, E, K, N) - Epsilon * 1e-6;
                if (Math.Abs(f1) < eps)
                {
                    n = n + 1;
                    root = x1;
                    x0 = x1 + dblStep / 2;
                    f0 = fun1(x0, E, K, N) - Epsilon * 1e-6;
                    continue;
                }
                //如果该小区间内没有根，则进行下一小区间的求解
                if (f0 * f1 > 0)
                {
                    f0 = f1;
                    x0 = x1;
                    continue;
                }
                //y值异号，根必在该小区间内，对小区间反复二分
                bFound = false;
                while (!bFound)
                {
                    if (Math.Abs(x1 - x0) < eps)
                    {
                        //小区间足够小，以中点作为根值
                        n = n + 1;
                        root = (x1 + x0) / 2;
                        x0 = x1 + dblStep / 2;
                        f0 = fun1(x0, E, K, N) - Epsilon * 1e-6;
                        bFound = true;
                    }
                    else
                    {
                        //求出小区间中点处的y值
                        xm = (x1 + x0) / 2;
                        fm = fun1(xm, E, K, N) - Epsilon * 1e-6;
                        if (Math.Abs(fm) < eps)
                        {
                            root = xm;
                            n = n + 1;
                            x0 = xm + dblStep / 2;
                            f0 = fun1(x0, E, K, N) - Epsilon * 1e-6;
                            bFound = true;
                        }
                        else if (f0 * fm < 0)
                        {
                            //舍去无根的一半
                            x1 = xm;
                            f1 = fm;
                        }
                        else
                        {
                            x0 = xm;
                            f0 = fm;
                        }
                    }
                }
            }
            return root;
        }

        /// <summary>
        /// 循环应力应变曲线
        /// </summary>
        /// <param name="Sigma">应力</param>
        /// <param name="E">弹性模量</param>
        /// <param name="K">系数</param>
        /// <param name="N">系数</param>
        /// <returns>应变</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double fun1(double Sigma, float E, float K, float N)
        {
            // Cyclic stress-strain curve in Ramberg–Osgood form: elastic strain Sigma/E plus
            // plastic strain (Sigma/K)^(1/N). For a negative Sigma with a non-integer 1/N, the
            // plastic term is NaN.
            return Sigma / E + Math.Pow(Sigma / K, 1f / N);
        }

        /// <summary>
        /// Hysteresis branch made by doubling the cyclic curve: the strain range for a stress range
        /// dSigma is dSigma/E + 2(dSigma/2K)^(1/N).
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double fun2(double dSigma, float E, float K, float N)
        {
            return dSigma / E + 2 * Math.Pow(dSigma / K / 2, 1.0f/N);
        }

        /// <summary>
        /// 求解迟滞回线方程 fun2(dSigma) = dEpsilon
        /// </summary>
        /// <param name="dEpsilon">应变变化量</param>
        /// <param name="E">弹性模量</param>
        /// <param name="K">系数</param>
        /// <param name="N">系数</param>
        /// <param name="n">找到的根数</param>
        /// <param name="nNumRoots">需要的根数</param>
        /// <param name="xStart">区间起点</param>
        /// <param name="xEnd">区间终点</param>
        /// <param name="dblStep">步长</param>
        /// <param name="eps">精度</param>
        /// <returns>根</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double GetRoot2(double dEpsilon, float E, float K, float N,
                               ref int n, int nNumRoots, double xStart, double xEnd, double dblStep, double eps) //一元方程
        {
            // Same scan-and-bisect as GetRoot5, applied to fun2(x) - dEpsilon·1e-6. dEpsilon
            // arrives as an absolute strain range, so the root sought is a non-negative stress
            // range.
            double root = 0;
            double x0;
            double x1;
            double f0;
            double f1;
            double xm;
            double fm;
            bool bFound;
            n = 0; //初始化根的计数器

            //求出每个小区间端点处的y值
            x0 = xStart;
            f0 = fun2(x0, E, K, N) - dEpsilon * 1e-6;
            while (x0 <= xEnd + dblStep / 2)
            {
                if (n == nNumRoots)
                    break;
                //如果端点本身是根，则直接保存根的坐标，不必进一步求解
                if (Math.Abs(f0) < eps)
                {
                    n = n + 1;
                    root = x0;
                    x0 += dblStep / 2;
                    f0 = fun2(x0, E, K, N) - dEpsilon * 1e-6;
                    continue;
                }
                //求出下一个小区间端点处的y值
                x1 = x0 + dblStep;
                f1 = fun2(x1, E, K, N) - dEpsilon * 1e-6;
                if (Math.Abs(f1) < eps)
                {
                    n = n + 1;
                    root = x1;
                    x0 = x1 + dblStep / 2;
                    f0 = fun2(x0, E, K, N) - dEpsilon * 1e-6;
                    continue;
                }
                //如果该小区间内没有根，则进行下一小区间的求解
                if (f0 * f1 > 0)
                {
                    f0 = f1;
                    x0 = x1;
                    continue;
                }
                //y值异号，根必在该小区间内，对小区间反复二分
                bFound = false;
                while (!bFound)
                {
                    if (Math.Abs(x1 - x0) < eps)
                    {
                        //小区间足够小，以中点作为根值
                        n = n + 1;
                        root = (x1 + x0) / 2;
                        x0 = x1 + dblStep / 2;
                        f0 = fun2(x0, E, K, N) - dEpsilon * 1e-6;
                        bFound = true;
                    }
                    else
                    {
                        //求出小区间中点处的y值
                        xm = (x1 + x0) / 2;
                        fm = fun2(xm, E, K, N) - dEpsilon * 1e-6;
                        if (Math.Abs(fm) < eps)
                        {
                            root = xm;
                            n = n + 1;
                            x0 = xm + dblStep / 2;
                            f0 = fun2(x0, E, K, N) - dEpsilon * 1e-6;
                            bFound = true;
                        }
                        else if (f0 * fm < 0)
                        {
                            //舍去无根的一半
                            x1 = xm;
                            f1 = fm;
                        }
                        else
                        {
                            x0 = xm;
                            f0 = fm;
                        }
                    }
                }
            }
            return root;
        }

        /// <summary>
        /// 从疲劳应力应变中读取插入数据
        /// </summary>
        /// <param name="yingbian">应变</param>
        /// <param name="realYingbian">真实应变</param>
        /// <param name="realYingli">真实应力</param>
        /// <param name="nPerNum">应变段个数</param>
        /// <param name="E">弹性模量</param>
        /// <param name="K">系数</param>
        /// <param name="N">系数</param>
        /// <param name="Kt">应力集中系数</param>
        /// <param name="drawYingbian">插入的应变值</param>
        /// <param name="drawRealYingbian">插入的真实应变值</param>
        /// <param name="drawRealYingli">插入的真实应力值</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void GetInterData(float[] yingbian, float[] realYingbian, float[] realYingli, int nPerNum, 
                                        float E, float K, float N, float Kt, out float[] drawYingbian, out float[] drawRealYingbian, out float[] drawRealYingli)
        {
            // Notch version of the drawing data. Nominal strains are interpolated linearly as in
            // the other overload, while local strain and stress come from the Kt-corrected branch.
            // Segment starts copy realYingbian and realYingli. Each interior sample is solved from
            // its segment start, not from the previous sample. All three arrays must have equal
            // length of at least two, otherwise all three outputs are null.
            drawYingbian = null;
            drawRealYingbian = null;
            drawRealYingli = null;
            if (yingbian == null) return;
            if (realYingli == null) return;
            if (realYingbian == null) return;
            if (yingbian.Length != realYingli.Length) return;
            if (yingbian.Length != realYingbian.Length) return;
            if (realYingbian.Length != realYingli.Length) return;
            if (yingbian.Length <= 1) return;
   
            int a = yingbian.Length;
            float change = 0f;
            // Array elements are passed directly as out arguments below, so a failed solve leaves
            // 0 in that slot.
            drawRealYingbian = new float[(a - 1) * nPerNum + 1];
            drawRealYingli = new float[(a - 1) * nPerNum + 1];
            drawYingbian = new float[(a - 1) * nPerNum + 1];
            for (int i = 0; i < a - 1; ++i)
            {
                drawRealYingbian[i * nPerNum] = realYingbian[i];
                drawRealYingli[i * nPerNum] = realYingli[i];
                change = (yingbian[i + 1] - yingbian[i]) / nPerNum;
                for (int j = 0; j < nPerNum; ++j)
                {
                    drawYingbian[i * nPerNum + j] = yingbian[i] + change * j;
                }
                // There are nPerNum - 1 interior samples per segment; index i·nPerNum + nPerNum
                // belongs to the next segment start.
                for (int j = 0; j < nPerNum -1; ++j)
                {
                    CalcSigmaEpsilon(drawYingbian[i * nPerNum], drawYingbian[i * nPerNum + j + 1], E, K, N, Kt,
                                     drawRealYingbian[i * nPerNum], drawRealYingli[i * nPerNum],
                                     out drawRealYingbian[i * nPerNum + j + 1], out drawRealYingli[i * nPerNum + j + 1]);
                }
            }
            // The closing sample repeats the first input point in all three outputs.
            drawYingbian[(a - 1) * nPerNum] = yingbian[0];
            drawRealYingli[(a - 1) * nPerNum] = realYingli[0];
            drawRealYingbian[(a - 1) * nPerNum] = realYingbian[0];
        }

        /// <summary>
        /// 计算应力
        /// </summary>
        /// <param name="yingbian">应变</param>
        /// <param name="E">弹性模量</param>
        /// <param name="K">系数</param>
        /// <param name="N">系数</param>
        /// <param name="Kt">应力集中系数</param>
        /// <param name="realYingbian">真实应变</param>
        /// <param name="realYingli">真实应力</param>
        /// <returns>求解失败的点数</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int CalcYingli(float[] yingbian, float E, float K, float N, float Kt, ref float[] realYingbian, ref float[] realYingli)
        {
            // Chains local notch strain and stress along a nominal strain sequence. The first
            // point comes from CalcSE on the cyclic curve; each later one adds the Kt-corrected
            // range to its predecessor. Returns the number of failed solves. Both output arrays
            // must be at least as long as yingbian, and yingbian must not be empty.
            int n = 0;
            bool bIsRight = CalcSE(yingbian[0], E, K, N, Kt, out realYingbian[0], out realYingli[0]);
            if (!bIsRight)
                n++;
            int a = yingbian.Length;
            for (int i = 0; i < a - 1; ++i)
            {
                bIsRight = CalcSigmaEpsilon(yingbian[i], yingbian[i + 1], E, K, N, Kt, realYingbian[i], realYingli[i],
                                            out realYingbian[i + 1], out realYingli[i + 1]);
                if (!bIsRight)
                    n++;
            }
            // The last entry is set equal to the first, closing the loop.
            realYingbian[a - 1] = realYingbian[0];
            realYingli[a - 1] = realYingli[0];
            return n;
        }

        /// <summary>
        /// Takes the local state at e1 from CalcSE and adds or subtracts the local range for |e2 -
        /// e1| from CalcdSE, signed by the direction of the nominal change. If either solve fails,
        /// the outputs stay 0 and the result is false.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool CalcSigmaEpsilon(float e1, float e2, float E, float K, float N, float Kt, out float Epsilon, out float Sigma)
        {
            double epsilon, sigma, de, depsilon, dsigma;
            Epsilon = 0f;
            Sigma = 0f;

            if (!CalcSE(e1, E, K, N, Kt, out epsilon, out sigma))
                return false;
            // Only the size of the change goes to CalcdSE; the sign is applied below from e2 > e1.
            de = Math.Abs(e2 - e1);
            if (!CalcdSE(de, E, K, N, Kt, out depsilon, out dsigma))
                return false;

            if (e2 > e1)
            {
                Epsilon = (float)(epsilon + depsilon);
                Sigma = (float)(sigma + dsigma);
            }
            else
            {
                Epsilon = (float)(epsilon - depsilon);
                Sigma = (float)(sigma - dsigma);
            }

            return true;
        }

        /// <summary>
        /// Same as the overload above, but the branch starts from a given local state (Epsilon1,
        /// Sigma1) instead of solving one at e1, so only the range solve can fail.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool CalcSigmaEpsilon(float e1, float e2, float E, float K, float N, float Kt, 
                                            float Epsilon1, float Sigma1, out float Epsilon, out float Sigma)
        {
            Epsilon = 0f;
            Sigma = 0f;
            double de = Math.Abs(e2 - e1);
            double depsilon, dsigma;
            if (!CalcdSE(de, E, K, N, Kt, out depsilon, out dsigma))
                return false;

            if (e2 > e1)
            {
                Epsilon = (float)(Epsilon1 + depsilon);
                Sigma = (float)(Sigma1 + dsigma);
            }
            else
            {
                Epsilon = (float)(Epsilon1 - depsilon);
                Sigma = (float)(Sigma1 - dsigma);
            }
            return true;
        }


        /// <summary>
        /// 由应变计算sigma和epsilon
        /// </summary>
        /// <param name="e1"></param>
        /// <param name="E"></param>
        /// <param name="K"></param>
        /// <param name="N"></param>
        /// <param name="Kt"></param>
        /// <param name="Epsilon"></param>
        /// <param name="Sigma"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool CalcSE(float e1, float E, float K, float N, float Kt, out float Epsilon, out float Sigma)
        {
            // Notch correction for one nominal strain. The nominal stress a comes from the cyclic
            // curve. The local stress is the root of fun3, which makes local strain on the same
            // curve times local stress equal Kt²·e1·1e-6·a. The local strain then follows from
            // that product. Both outputs are 0 when either solve fails.
            Epsilon = 0f;
            Sigma = 0f;
            // a is 0 both for a failed curve solve and for a zero nominal strain, since the curve
            // solve at 0 finds its root at 0.
            double a = CalcSigma(e1, E, K, N);
            if (a == 0)
                return false;
            // Lower candidate: the local stress if the local response were purely elastic, from
            // sigma²/E = Kt²·e1·a·1e-6.
            double b = Math.Sqrt(Kt * Kt * e1 * a * E * 1e-6);
            // Other candidate: the stress at which the plastic term (sigma/K)^(1/N) equals 5e-7.
            // The two are swapped if needed so the scan runs upward.
            double c = Math.Pow(5e-7, N) * K;
            if (b > c)
            {
                double temp = b;
                b = c;
                c = temp;
            }
            int nIndex = 0;
            double dblStep = (c - b) / 200;
            Sigma = (float)GetRoot3(e1, Kt, a, E, K, N, ref nIndex, 1, b, c, dblStep, 1e-6);
            if (Sigma == 0)
                return false;
            // Local strain from the product rule, without the 1e-6 factor, so it is returned in
            // the same scale as e1. Example: Kt 2, e1 1000, a 200 and Sigma 500 give
            // 4·1000·200/500 = 1600.
            Epsilon = (float)(Kt * Kt * e1 * a / Sigma);
            return true;
        }

        /// <summary>
        /// Same solve as the float overload, with double outputs; CalcSigmaEpsilon uses these for
        /// its range chaining.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool CalcSE(float e1, float E, float K, float N, float Kt, out double Epsilon, out double Sigma)
        {
            Epsilon = 0;
            Sigma = 0;
            double a = CalcSigma(e1, E, K, N);
            if (a == 0)
                return false;
            double b = Math.Sqrt(Kt * Kt * e1 * a * E * 1e-6);
            double c = Math.Pow(5e-7, N) * K;
            if (b > c)
            {
                double temp = b;
                b = c;
                c = temp;
            }
            int nIndex = 0;
            double dblStep = (c - b) / 200;
            Sigma = GetRoot3(e1, Kt, a, E, K, N, ref nIndex, 1, b, c, dblStep, 1e-6);
            if (Sigma == 0)
                return false;
            Epsilon = Kt * Kt * e1 * a / Sigma;
            return true;
        }


        /// <summary>
        /// Notch residual: local strain on the cyclic curve minus the strain the product rule
        /// demands, Kt²·e1·S1·1e-6 divided by the trial stress. A trial stress of 0 makes that last
        /// term a division by zero.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double fun3(double Sigma, float e1, float Kt, double S1, float E, float K, float N)
        {
            return Sigma / E + Math.Pow(Sigma / K, 1f / N) - Kt * Kt * e1 * S1 * 1e-6 / Sigma;
        }

        /// <summary>
        /// 获取真实应力应变值
        /// </summary>
        /// <param name="e1">应变值</param>
        /// <param name="Kt">应力集中系数</param>
        /// <param name="S1">应力</param>
        /// <param name="E">弹性模量</param>
        /// <param name="K">系数</param>
        /// <param name="N">系数</param>
        /// <param name="n"></param>
        /// <param name="nNumRoots"></param>
        /// <param name="xStart"></param>
        /// <param name="xEnd"></param>
        /// <param name="dblStep"></param>
        /// <param name="eps"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double GetRoot3(float e1, float Kt, double S1, float E, float K, float N,
                               ref int n, int nNumRoots, double xStart, double xEnd, double dblStep, double eps) //一元方程
        {
            // Same scan-and-bisect as GetRoot5, applied to fun3.
            double root = 0;
            double x0;
            double x1;
            double f0;
            double f1;
            double xm;
            double fm;
            bool bFound;
            n = 0; //初始化根的计数器

            //求出每个小区间端点处的y值
            x0 = xStart;
            f0 = fun3(x0, e1, Kt, S1, E, K, N);
            while (x0 <= xEnd + dblStep / 2)
            {
                if (n == nNumRoots)
                    break;
                //如果端点本身是根，则直接保存根的坐标，不必进一步求解
                if (Math.Abs(f0) < eps)
                {
                    n = n + 1;
                    root = x0;
                    x0 += dblStep / 2;
                    f0 = fun3(x0, e1, Kt, S1, E, K, N);
                    continue;
                }
                //求出下一个小区间端点处的y值
                x1 = x0 + dblStep;
                f1 = fun3(x1, e1, Kt, S1, E, K, N);
                if (Math.Abs(f1) < eps)
                {
                    n = n + 1;
                    root = x1;
                    x0 = x1 + dblStep / 2;
                    f0 = fun3(x0, e1, Kt, S1, E, K, N);
                    continue;
                }
                //如果该小区间内没有根，则进行下一小区间的求解
                if (f0 * f1 > 0)
                {
                    f0 = f1;
                    x0 = x1;
                    continue;
                }
                //y值异号，根必在该小区间内，对小区间反复二分
                bFound = false;
                while (!bFound)
                {
                    if (Math.Abs(x1 - x0) < eps)
                    {
                        //小区间足够小，以中点作为根值
                        n = n + 1;
                        root = (x1 + x0) / 2;
                        x0 = x1 + dblStep / 2;
                        f0 = fun3(x0, e1, Kt, S1, E, K, N);
                        bFound = true;
                    }
                    else
                    {
                        //求出小区间中点处的y值
                        xm = (x1 + x0) / 2;
                        fm = fun3(xm, e1, Kt, S1, E, K, N);
                        if (Math.Abs(fm) < eps)
                        {
                            root = xm;
                            n = n + 1;
                            x0 = xm + dblStep / 2;
                            f0 = fun3(x0, e1, Kt, S1, E, K, N);
                            bFound = true;
                        }
                        else if (f0 * fm < 0)
                        {
                            //舍去无根的一半
                            x1 = xm;
                            f1 = fm;
                        }
                        else
                        {
                            x0 = xm;
                            f0 = fm;
                        }
                    }
                }
            }
            return root;
        }


        /// <summary>
        /// Range version of CalcSE. The nominal stress range dS for strain range de is solved on
        /// the doubled branch. The local stress range is then the root of fun4 with product
        /// Kt²·de·dS·1e-6, and the local strain range follows from that product. Outputs stay 0 and
        /// false is returned when either solve yields 0, which includes de = 0.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static bool CalcdSE(double de, float E, float K, float N, float Kt, out double dEpsilon, out double dSigma)
        {
            dEpsilon = 0;
            dSigma = 0;
            // Same half-and-half bracket as CalcdSigma: the elastic term and then the doubled
            // plastic term, each equal to half of de at its end.
            double a = de * E * 1e-6 / 2;
            double b = Math.Pow(de * 1e-6 / 4, N) * 2 * K;
            double c;
            if (a > b)
            {
                c = a;
                a = b;
                b = c;
            }
            int n = 0;
            double e = (b - a) / 200;
            //名义应力变化量
            double dS = GetRoot2(de, E, K, N, ref n, 1, a, b, e, 1e-6);
            // dS is also 0 for de = 0, because both bracket ends are then zero.
            if (dS == 0)
                return false;

            // Elastic-only local range from sigma²/E = Kt²·de·dS·1e-6. The other end is where the
            // doubled plastic term 2(sigma/2K)^(1/N) equals 5e-7.
            a = Math.Sqrt(Kt * Kt * de * dS * E * 1e-6);
            b = Math.Pow(2.5e-7, N) * K * 2;
            if (a > b)
            {
                c = a;
                a = b;
                b = c;
            }
            n = 0;
            e = (b - a) / 200;
            dSigma = GetRoot4(de, Kt, dS, E, K, N, ref n, 1, a, b, e, 1e-6);
            if (dSigma == 0)
                return false;

            // As in CalcSE, the local strain range stays in the scale of de.
            dEpsilon = Kt * Kt * de * dS / dSigma;
            return true;
        }

        /// <summary>
        /// Doubled-branch counterpart of fun3, for ranges: the strain range on the hysteresis
        /// branch minus the product rule's demand divided by the trial range.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double fun4(double Sigma, double de, float Kt, double dS, float E, float K, float N)
        {
            return Sigma / E + 2 * Math.Pow(Sigma / 2 / K, 1.0f / N) - Kt * Kt * de * dS * 1e-6 / Sigma;
        }

        /// <summary>
        /// 获取真实应力应变值
        /// </summary>
        /// <param name="de">应变值</param>
        /// <param name="Kt">应力集中系数</param>
        /// <param name="dS">应力</param>
        /// <param name="E">弹性模量</param>
        /// <param name="K">系数</param>
        /// <param name="N">系数</param>
        /// <param name="n"></param>
        /// <param name="nNumRoots"></param>
        /// <param name="xStart"></param>
        /// <param name="xEnd"></param>
        /// <param name="dblStep"></param>
        /// <param name="eps"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double GetRoot4(double de, float Kt, double dS, float E, float K, float N,
                               ref int n, int nNumRoots, double xStart, double xEnd, double dblStep, double eps) //一元方程
        {
            // Same scan-and-bisect as GetRoot5, applied to fun4.
            double root = 0;
            double x0;
            double x1;
            double f0;
            double f1;
            double xm;
            double fm;
            bool bFound;
            n = 0; //初始化根的计数器

            //求出每个小区间端点处的y值
            x0 = xStart;
            f0 = fun4(x0, de, Kt, dS, E, K, N);
            while (x0 <= xEnd + dblStep / 2)
            {
                if (n == nNumRoots)
                    break;
                //如果端点本身是根，则直接保存根的坐标，不必进一步求解
                if (Math.Abs(f0) < eps)
                {
                    n = n + 1;
                    root = x0;
                    x0 += dblStep / 2;
                    f0 = fun4(x0, de, Kt, dS, E, K, N);
                    continue;
                }
                //求出下一个小区间端点处的y值
                x1 = x0 + dblStep;
                f1 = fun4(x1, de, Kt, dS, E, K, N);
                if (Math.Abs(f1) < eps)
                {
                    n = n + 1;
                    root = x1;
                    x0 = x1 + dblStep / 2;
                    f0 = fun4(x0, de, Kt, dS, E, K, N);
                    continue;
                }
                //如果该小区间内没有根，则进行下一小区间的求解
                if (f0 * f1 > 0)
                {
                    f0 = f1;
                    x0 = x1;
                    continue;
                }
                //y值异号，根必在该小区间内，对小区间反复二分
                bFound = false;
                while (!bFound)
                {
                    if (Math.Abs(x1 - x0) < eps)
                    {
                        //小区间足够小，以中点作为根值
                        n = n + 1;
                        root = (x1 + x0) / 2;
                        x0 = x1 + dblStep / 2;
                        f0 = fun4(x0, de, Kt, dS, E, K, N);
                        bFound = true;
                    }
                    else
                    {
                        //求出小区间中点处的y值
                        xm = (x1 + x0) / 2;
                        fm = fun4(xm, de, Kt, dS, E, K, N);
                        if (Math.Abs(fm) < eps)
                        {
                            root = xm;
                            n = n + 1;
                            x0 = xm + dblStep / 2;
                            f0 = fun4(x0, de, Kt, dS, E, K, N);
                            bFound = true;
                        }
                        else if (f0 * fm < 0)
                        {
                            //舍去无根的一半
                            x1 = xm;
                            f1 = fm;
                        }
                        else
                        {
                            x0 = xm;
                            f0 = fm;
                        }
                    }
                }
            }
            return root;
        }

        /// <summary>
        /// 获取循环单元，数据从最大值处开始重新排列
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pRing"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int CalcStressRing(float[] pData, out STRESSRING[] pRing)
        {
            // Pairs points into cycles with a four-point range test, after rotating the data to
            // start and end at its largest value. Returns the number of cycles. It returns 0, with
            // pRing left null, for null input, fewer than 4 points or no cycle. Example: {10, 2,
            // 6, 4} becomes 10, 2, 6, 4, 10. The window 2, 6, 4, 10 yields (6, 4), the remaining
            // 10, 2, 10 yields (10, 2), and 2 is returned.
            pRing = null;
            if (pData == null || pData.Length < 4)
                return 0;
            int nMaxPos = 0;
            int nCount = pData.Length;
            float fMaxValue = pData[0];
            // Starting at index 1 with a strict comparison keeps the first maximum when it
            // repeats.
            for (int nPos = 1; nPos < nCount; ++nPos)
            {
                if (pData[nPos] > fMaxValue)
                {
                    fMaxValue = pData[nPos];
                    nMaxPos = nPos;
                }
            }
            SCRDATA sdata = new SCRDATA();
            List<SCRDATA> datas = new List<SCRDATA>();
            List<STRESSRING> tempRings = new List<STRESSRING>();
            // SCRDATA is a struct, so each Add stores its own copy of the current fields. nIndex
            // keeps the position in pData, so ring endpoints can be traced back after the
            // rotation.
            for (int i = nMaxPos; i < nCount; ++i)
            {
                sdata.nIndex = i;
                sdata.fValue = pData[i];
                datas.Add(sdata);
            }
            // k = nMaxPos appends the maximum a second time, closing the sequence on the value it
            // started from.
            for (int k = 0; k <= nMaxPos; ++k)
            {
                sdata.nIndex = k;
                sdata.fValue = pData[k];
                datas.Add(sdata);
            }

            // Passes repeat until one full pass removes nothing or fewer than four points remain;
            // the initial 100 only lets the first pass begin.
            int nRemoved = 100;
            while (datas.Count >= 4 && nRemoved != 0)
            {
                // Each pass restarts the window at the front with four consecutive indices.
                int nfirst = 0;
                int second = 1;
                int third = 2;
                int next = 3;
                nRemoved = 0;
                while (datas.Count >= 4 && next < datas.Count)
                {
                    SCRDATA d1 = datas[nfirst];
                    SCRDATA d2 = datas[second];
                    SCRDATA d3 = datas[third];
                    SCRDATA d4 = datas[next];
                    // fs, st and tn are the ranges of the three consecutive pairs. When the middle
                    // range is no larger than either neighbour, the middle pair forms a closed
                    // cycle inside the outer swing.
                    float fs = Math.Abs(d1.fValue - d2.fValue);
                    float st = Math.Abs(d3.fValue - d2.fValue);
                    float tn = Math.Abs(d3.fValue - d4.fValue);
                    if (fs >= st && tn >= st)
                    {
                        //中间两点构成一个循环，移除这两个数据
                        STRESSRING ring = new STRESSRING();
                        ring.data1 = d2;
                        ring.data2 = d3;
                        // Once the second point is gone, the third has moved down to index third -
                        // 1, which the next call removes.
                        datas.Remove(datas[second]);
                        datas.Remove(datas[third - 1]);
                        tempRings.Add(ring);
                        // After a removal the window keeps its first point and takes the next
                        // three survivors, so a cycle exposed by the removal is tested at once.
                        second = nfirst + 1;
                        third = second + 1;
                        next = third + 1;
                        nRemoved++;
                    }
                    else
                    {
                        // No cycle found, so the window slides one point to the right.
                        nfirst = second;
                        second = third;
                        third = next;
                        next++;
                    }
                }
            }

            // Nothing closed: pRing stays null and 0 is returned.
            if (tempRings.Count <= 0)
            {
                tempRings.Clear();
                datas.Clear();
                return 0;
            }
            int total = tempRings.Count;
            //剩余三个点时，前两点构成最后一个循环
            if (datas.Count == 3)
                total = tempRings.Count + 1;
            // When exactly three points survive, the first two become one more cycle, stored last;
            // any other remainder is not counted.
            pRing = new STRESSRING[total];
            for (int j = 0; j < tempRings.Count; ++j)
            {
                pRing[j] = tempRings[j];
            }
            if (datas.Count == 3)
            {
                pRing[total - 1].data1 = datas[0];
                pRing[total - 1].data2 = datas[1];
            }
            tempRings.Clear();
            datas.Clear();
            return total;
        }

        /// <summary>
        /// 获取循环单元
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pRing"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int CalcStressRingEx(float[] pData, out STRESSRING[] pRing)
        {
            // Same cycle extraction as CalcStressRing, but on the data in its given order, without
            // rotating to the maximum or appending a closing point. Example: {10, 2, 6, 4} has
            // window ranges 8, 4, 2 in its only window, finds no cycle and returns 0.
            pRing = null;
            if (pData == null || pData.Length < 4)
                return 0;
            int nCount = pData.Length;
            SCRDATA sdata = new SCRDATA();
            List<SCRDATA> datas = new List<SCRDATA>();
            List<STRESSRING> tempRings = new List<STRESSRING>();
            for (int i = 0; i < nCount; ++i)
            {
                sdata.nIndex = i;
                sdata.fValue = pData[i];
                datas.Add(sdata);
            }

            int nRemoved = 100;
            while (datas.Count >= 4 && nRemoved != 0)
            {
                int nfirst = 0;
                int second = 1;
                int third = 2;
                int next = 3;
                nRemoved = 0;
                while (datas.Count >= 4 && next < datas.Count)
                {
                    SCRDATA d1 = datas[nfirst];
                    SCRDATA d2 = datas[second];
                    SCRDATA d3 = datas[third];
                    SCRDATA d4 = datas[next];
                    float fs = Math.Abs(d1.fValue - d2.fValue);
                    float st = Math.Abs(d3.fValue - d2.fValue);
                    float tn = Math.Abs(d3.fValue - d4.fValue);
                    if (fs >= st && tn >= st)
                    {
                        // 移除这个数据
                        STRESSRING ring = new STRESSRING();
                        ring.data1 = d2;
                        ring.data2 = d3;
                        datas.Remove(datas[second]);
                        datas.Remove(datas[third - 1]);
                        tempRings.Add(ring);
                        second = nfirst + 1;
                        third = second + 1;
                        next = third + 1;
                        nRemoved++;
                    }
                    else
                    {
                        nfirst = second;
                        second = third;
                        third = next;
                        next++;
                    }
                }
            }

            if (tempRings.Count <= 0)
            {
                tempRings.Clear();
                datas.Clear();
                return 0;
            }
            int a = tempRings.Count;
            if (datas.Count == 3)
                a = tempRings.Count + 1;
            pRing = new STRESSRING[a];
            for (int k = 0; k < tempRings.Count; ++k)
            {
                pRing[k] = tempRings[k];
            }
            if (datas.Count == 3)
            {
                pRing[a - 1].data1 = datas[0];
                pRing[a - 1].data2 = datas[1];
            }
            tempRings.Clear();
            datas.Clear();
            return a;
        }

        /// <summary>
        /// 计算应变幅值
        /// </summary>
        /// <param name="pEpsilon">应变数组</param>
        /// <returns>应变幅值</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static float CalcEpsilona(float[] pEpsilon)
        {
            // Half the spread between the largest and smallest value. A single value is returned
            // as it is, and an empty array makes pEpsilon[0] throw. Example: {100, -300, 200}
            // gives (200 + 300)/2 = 250.
            if (pEpsilon == null) return 0.0f;

            int n = pEpsilon.Length;

            if (n == 1)
                return pEpsilon[0];
            float max = pEpsilon[0];
            float min = pEpsilon[0];
            for(int i = 0; i < n; ++i)
            {
                if(max < pEpsilon[i])
                {
                    max = pEpsilon[i];
                }
                if(min > pEpsilon[i])
                {
                    min = pEpsilon[i];
                }
            }
            return (max - min) / 2;
        }

        /// <summary>
        /// 计算平均应力
        /// </summary>
        /// <param name="pSigma">应力数组</param>
        /// <returns>平均应力</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static float CalcSigmam(float[] pSigma)
        {
            // Midpoint of the largest and smallest value: {100, -300, 200} gives -50. Null,
            // single-value and empty input are handled as in CalcEpsilona.
            if (pSigma == null) return 0.0f;
            int n = pSigma.Length;
            if (n == 1)
                return pSigma[0];
            float max = pSigma[0];
            float min = pSigma[0];
            for (int i = 0; i < n; ++i)
            {
                if (max < pSigma[i])
                {
                    max = pSigma[i];
                }
                if (min > pSigma[i])
                {
                    min = pSigma[i];
                }
            }
            return (max + min)/ 2;
        }

        /// <summary>
        /// 计算年寿命 
        /// </summary>
        /// <param name="N">周期数</param>
        /// <param name="tstart">开始时间</param>
        /// <param name="tend">结束时间</param>
        /// <param name="hours">小时</param>
        /// <param name="days">天数</param>
        /// <param name="worktime">已工作年数</param>
        /// <param name="TotalYears">总年寿命</param>
        /// <param name="RemainYears">剩余年寿命</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void CalcTYear(double N, float tstart, float tend, float hours, float days, float worktime, 
                                     out double TotalYears, out double RemainYears)
        {
            // Scales N repeats of the span tend - tstart: the total is divided by 3600, then by
            // hours and by days. Example: N 10000, a span of 360, hours 8 and days 250 give
            // 3.6e6/3600 = 1000, then 0.5. RemainYears is that value minus worktime and may be
            // negative.
            TotalYears = N * (tend - tstart) / 3600.0f / hours / days;
            RemainYears = TotalYears - worktime;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void CalcUnusualPoint(float[] ptimedata, out float[] pDealData)
        {
            // Replaces outliers in a copy of the signal. From index 2 on, any point more than
            // three sample standard deviations from the mean is replaced by the straight-line
            // extension 2·x[i-1] - x[i-2] of the two preceding input values. Inputs with at most
            // two points are copied unchanged.
            pDealData = null;
            if (ptimedata == null)
                return;
            int n = ptimedata.Length;
            if (n <= 2)
            {
                pDealData = new float[n];
                for (int j = 0; j < n; ++j)
                {
                    pDealData[j] = ptimedata[j];
                }
                return;
            }
            double dExpect = 0;
            for(int i = 0; i < n; ++i)
            {
                dExpect += ptimedata[i];
            }
            dExpect /= n;
            double dSum = 0;
            for(int i = 0;i < n; ++i)
            {
                dSum += (ptimedata[i] - dExpect) * (ptimedata[i] - dExpect);
            }
            // Sample standard deviation, dividing by n - 1. No point can lie more than (n - 1)/√n
            // standard deviations from the mean, so with 10 or fewer points nothing exceeds 3 and
            // no value is replaced.
            double ds = Math.Sqrt(dSum / (n - 1));
            pDealData = new float[n];
            pDealData[0] = ptimedata[0];
            pDealData[1] = ptimedata[1];
            // The first two points are kept because the extension needs two predecessors.
            // Extensions read the original neighbours, even when those were outliers themselves.
            for(int i = 2; i < n; ++i)
            {
                if(Math.Abs(ptimedata[i] - dExpect) > 3 * ds)
                {
                    //异常值按前两点的趋势外推替换
                    pDealData[i] = 2f * ptimedata[i - 1] - ptimedata[i - 2];
                }
                else
                {
                    pDealData[i] = ptimedata[i];
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void CalcUnusualPoint(float[] pScrDst)
        {
            // In-place variant of the overload above, with the same mean and three-sigma test.
            // Each replacement reads pScrDst[i-1] and pScrDst[i-2] after earlier replacements, so
            // consecutive outliers are extended from values already corrected.
            double fM = 0.0;
            double fType = 0.0;
            int i = 0;
            if (pScrDst == null)
                return;
            int n = pScrDst.Length;
            if (n <= 2)
            {
                return;
            }
            for (i = 0; i < n; i++)
            {
                fM += pScrDst[i];
            }
            fM /= n;
            for (i = 0; i < n; i++)
            {
                fType += (pScrDst[i] - fM) * (pScrDst[i] - fM);
            }
            // The mean and deviation are computed once, from the unmodified data, before any
            // replacement.
            fType = Math.Sqrt(fType / (n - 1));

            for (i = 2; i < n; i++)
            {
                if (Math.Abs(pScrDst[i] - fM) > 3 * fType)
                {
                    pScrDst[i] = 2 * pScrDst[i - 1] - pScrDst[i - 2];
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void CalcTrend(int k, float[] ptimedata, out float[] pDealData)
        {
            // Removes a trend of order k (0 to 3) from a copy of the signal; any other k, or a
            // null signal, leaves pDealData null. Order 0 subtracts the mean. Higher orders build
            // a Polynomial with k, give it the samples through SetData, and subtract the values of
            // the object returned by GetPoly.
            pDealData = null;
            if (k < 0 || k > 3)
                return;
            if (ptimedata == null) return;
            int n = ptimedata.Length;
            pDealData = new float[n];
            if (k == 0)
            {
                //零阶趋势，减去平均值
                float yexp = 0f;
                for (int j = 0; j < n; j++)
                    yexp += ptimedata[j];
                yexp /= n;
                for (int j = 0; j < n; j++)
                    pDealData[j] = ptimedata[j] - yexp;
                return;
            }

            float[] xdata = new float[n];
            for (int i = 0; i < n; ++i)
            {
                // The abscissas are sample indices shifted by n/2 with integer division, so they
                // stay centred near zero: n = 5 gives -2..2 and n = 4 gives -2..1.
                xdata[i] = i - n / 2;
            }
            Polynomial poly = new Polynomial(k);
            poly.SetData(xdata, ptimedata, n);
            poly = poly.GetPoly();
            for (int i = 0; i < n; ++i)
            {
                pDealData[i] = ptimedata[i] - (float)poly.GetValue(xdata[i]);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void CalcTrend(int k, float[] pScrDst)
        {
            // In-place variant of the overload above: same order check and centred abscissas, but
            // the trend is subtracted from pScrDst itself.
            if (k < 0 || k > 3 || pScrDst == null)
                return;
            int n = pScrDst.Length;
            if (k == 0)
            {
                //零阶趋势，减去平均值
                float yexp = 0.0f;
                for (int j = 0; j < n; j++)
                    yexp += pScrDst[j];
                yexp /= n;
                for (int j = 0; j < n; j++)
                    pScrDst[j] -= yexp;
                return;
            }

            float[] xdata = new float[n];
            for (int i = 0; i < n; ++i)
            {
                xdata[i] = i - n / 2;
            }
            Polynomial poly = new Polynomial(k);
            poly.SetData(xdata, pScrDst, n);
            poly = poly.GetPoly();
            for (int i = 0; i < n; ++i)
            {
                pScrDst[i] -= (float)poly.GetValue(xdata[i]);
            }
        }

        /// <summary>
        /// 查找峰谷值
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="yData">峰谷值</param>
        /// <param name="findType">2:峰值和谷值 1:谷值 其他:峰值</param>
        /// <returns>峰谷值个数</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int CalcPV(float[] data, out float[] yData, int findType = 2)
        {
            // Picks turning points, never the endpoints. findType 2 records alternating peaks and
            // valleys, 1 records strict local minima, and any other value records strict local
            // maxima. The count is returned, and yData holds the picked values. yData stays null
            // when nothing is found or the input has fewer than three points.
            yData = null;
            int nNt = 0;
            if (data == null) return nNt;
            if (data.Length <= 2) return nNt;
            int len = data.Length;
            // The direction flag says whether the signal was last rising. The threshold 1e-16 is
            // far below float resolution for ordinary values, so in practice only exact equality
            // counts as flat.
            bool bBool = data[1] > data[0] + 1e-16;
            float[] pvData = null;
            // Strict minima, or strict maxima, cannot sit at adjacent indices, so len/2 + 1 slots
            // suffice for the one-sided modes.
            if (findType == 2)
                pvData = new float[len];
            else
                pvData = new float[len / 2 + 1];

            for(int i = 1; i < len - 1; ++i)
            {
                // Until the first turning point is found, flat steps are skipped and the flag
                // follows the last non-flat step, so a flat lead-in does not look like a turn.
                if (nNt == 0)
                {
                    if (Math.Abs(data[i] - data[i - 1]) < 1e-16)
                        continue;
                    bBool = data[i] > data[i - 1];
                }

                switch(findType)
                {
                    case 2:
                        // Rising after a fall marks a valley, and falling after a rise marks a
                        // peak. The flag is reset only at a recorded point, so once a first point
                        // exists, a plateau's turn is recorded at its last sample. Example: 0, 3,
                        // 1, 4, 2 gives 3, 1, 4.
                        if (data[i + 1] > data[i] & !bBool)
                        {
                            pvData[nNt] = data[i];
                            nNt++;
                            bBool = data[i + 1] > data[i];
                        }
                        else if (data[i + 1] < data[i] & bBool)
                        {
                            pvData[nNt] = data[i];
                            nNt++;
                            bBool = data[i + 1] > data[i];
                        }
                        break;

                    case 1:
                        // Both comparisons are strict, so a flat-bottomed minimum or flat-topped
                        // maximum is not recorded in the one-sided modes.
                        if (data[i - 1] > data[i] && data[i] < data[i + 1])
                        {
                            pvData[nNt] = data[i];
                            nNt++;
                        }
                        break;

                    default:
                        if (data[i - 1] < data[i] && data[i] > data[i + 1])
                        {
                            pvData[nNt] = data[i];
                            nNt++;
                        }
                        break;
                }
            }
            if (nNt <= 0)
                return nNt;
            yData = new float[nNt];
            for (int j = 0; j < nNt; ++j)
            {
                yData[j] = pvData[j];
            }
            return nNt;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int CalcPV(float[] pScrDst, out List<int> lstIndex, int findType = 2)
        {
            // Same turning-point search as the overload above, but positions go to lstIndex and
            // the picked values overwrite the first entries of pScrDst. Entries after the count
            // keep their old values. lstIndex is always created, and is empty on early return.
            lstIndex = new List<int>();
            int a = 0;
            if (pScrDst == null) return a;
            if (pScrDst.Length <= 2) return a;
            int b = pScrDst.Length;
            bool bFlag = pScrDst[1] > pScrDst[0] + 1e-16;
            float[] yData = null;
            if (findType == 2)
                yData = new float[b];
            else
                yData = new float[b / 2 + 1];
            for (int i = 1; i < b - 1; ++i)
            {
                if (a == 0)
                {
                    if (Math.Abs(pScrDst[i] - pScrDst[i - 1]) < 1e-16)
                        continue;
                    bFlag = pScrDst[i] > pScrDst[i - 1];
                }

                switch(findType)
                {
                    case 2:
                        if (pScrDst[i + 1] > pScrDst[i] & !bFlag)
                        {
                            yData[a] = pScrDst[i];
                            lstIndex.Add(i);
                            a++;
                            bFlag = pScrDst[i + 1] > pScrDst[i];
                        }
                        else if (pScrDst[i + 1] < pScrDst[i] & bFlag)
                        {
                            yData[a] = pScrDst[i];
                            lstIndex.Add(i);
                            a++;
                            bFlag = pScrDst[i + 1] > pScrDst[i];
                        }
                        break;

                    case 1:
                        if (pScrDst[i - 1] > pScrDst[i] && pScrDst[i] < pScrDst[i + 1])
                        {
                            yData[a] = pScrDst[i];
                            lstIndex.Add(i);
                            a++;
                        }
                        break;
                    default:
                        if (pScrDst[i - 1] < pScrDst[i] && pScrDst[i] > pScrDst[i + 1])
                        {
                            yData[a] = pScrDst[i];
                            lstIndex.Add(i);
                            a++;
                        }
                        break;
                }
            }
            // The values are written back only after the scan, so the search reads the unmodified
            // signal.
            for(int j = 0; j < a; ++ j)
            {
                pScrDst[j] = yData[j];
            }
            return a;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void CalcInvalidAmp(int n, float[] ptimedata, out float[] pDealData)
        {
            // Keeps, in order, only samples whose absolute value is at most n percent of the
            // signal's peak-to-peak range. Example: {-50, 10, 40, 100} with n 20 has range 150 and
            // limit 30, so only 10 is kept. A negative n returns null, and an empty array makes
            // ptimedata[0] throw.
            pDealData = null;
            if (ptimedata == null) return;
            if (n < 0) return;
            int a = ptimedata.Length;
            float max = ptimedata[0],min = ptimedata[0];
            for(int i = 0; i < a; ++i)
            {
                if (max < ptimedata[i])
                    max = ptimedata[i];
                if (min > ptimedata[i])
                    min = ptimedata[i];
            }

            // The threshold is compared with absolute sample values, not with distances from the
            // mean or the minimum.
            float changev = (max - min) * n / 100.0f;
            float[] xCopy = new float[a];
            int nh = 0;
            for(int i = 0; i < a;++i)
            {
                if(Math.Abs(ptimedata[i]) <= changev)
                {
                    xCopy[nh] = ptimedata[i];
                    nh++;
                }
            }
            pDealData = new float[nh];
            for(int j = 0; j < nh; ++j)
            {
                pDealData[j] = xCopy[j];
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int CalcInvalidAmp(int n, float[] pScrDst)
        {
            // In-place variant: kept samples move to the front of pScrDst and their count is
            // returned; the rest of the array keeps its old values.
            int a = 0;
            if (pScrDst == null) return a;
            if (n < 0) return a;
            int b = pScrDst.Length;
            float changev = 0.0f, max = pScrDst[0], min = pScrDst[0];
            float[] xCopy = null;
            for (int i = 0; i < b; ++i)
            {
                if (max < pScrDst[i])
                {
                    max = pScrDst[i];
                }
                if (min > pScrDst[i])
                {
                    min = pScrDst[i];
                }
            }
            changev = (max - min) * n / 100.0f;
            xCopy = new float[b];
            a = 0;
            for (int i = 0; i < b; ++i)
            {
                if (Math.Abs(pScrDst[i]) <= changev)
                {
                    xCopy[a] = pScrDst[i];
                    a++;
                }
            }
            for (int j = 0; j < a; ++j)
            {
                pScrDst[j] = xCopy[j];
            }
            return a;
        }


        /// <summary>
        /// 求d
        /// </summary>
        /// <param name="ni"></param>
        /// <param name="Ni"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static float CalcD(float[] ni, float[] Ni)
        {
            // Sums ni[i]/Ni[i] over matching entries, in float: cycles {100, 200} against lives
            // {1000, 4000} give 0.1 + 0.05 = 0.15. Null arrays or different lengths return 0,
            // which looks the same as no damage.
            if (ni == null || Ni == null)
            {
                return 0f;
            }
            if (ni.Length != Ni.Length)
            {
                return 0f;
            }

            float d = 0f;
            for (int i = 0; i < ni.Length; i++)
            {
                d += ni[i] / Ni[i];
            }

            return d;
        }

        /// <summary>
        /// 应力修正goodman准则，拉伸区
        /// </summary>
        /// <param name="sigma1">当前应力值</param>
        /// <param name="sigmam">平均应力值</param>
        /// <param name="sigmab">强度值</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static float CalcGoodman(float sigma1, float sigmam, float sigmab)
        {
            // Scales the stress by 1 - sigmam/sigmab: 200 with mean 100 and strength 500 gives
            // 160. A mean equal to sigmab gives 0, and a larger mean gives a negative result.
            return sigma1 * (1 - sigmam / sigmab);
        }

        /// <summary>
        /// 应力修正，gerber准准则，拉伸区
        /// </summary>
        /// <param name="sigma1"></param>
        /// <param name="sigmam"></param>
        /// <param name="sigmab"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static float CalcGerber(float sigma1, float sigmam, float sigmab)
        {
            // The mean-stress ratio is squared, so the same example gives 200·(1 - 0.04) = 192,
            // and the sign of sigmam has no effect.
            return sigma1 * (1 - sigmam * sigmam / sigmab / sigmab);
        }

        /// <summary>
        /// 应力修正,soderberrg 准则拉伸区
        /// </summary>
        /// <param name="sigma1"></param>
        /// <param name="sigmam"></param>
        /// <param name="sigmas"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static float CalcSoderberrg(float sigma1, float sigmam, float sigmas)
        {
            // Same linear form as CalcGoodman, with sigmas as the limiting stress.
            return sigma1 * (1 - sigmam / sigmas);
        }

        /// <summary>
        /// 应力修正，morrow准则，拉伸区
        /// </summary>
        /// <param name="sigma1"></param>
        /// <param name="sigmam"></param>
        /// <param name="sigmaf"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static float CalcMorrow(float sigma1, float sigmam, float sigmaf)
        {
            // Same linear form again, with sigmaf as the limiting stress.
            return sigma1 * (1 - sigmam / sigmaf);
        }

        /// <summary>
        /// 应力修正，依据极限准则，拉伸区
        /// </summary>
        /// <param name="sigma1"></param>
        /// <param name="Kf"></param>
        /// <param name="epsilon"></param>
        /// <param name="beta"></param>
        /// <param name="Cl"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static float LimitModify(float sigma1, float Kf, float epsilon, float beta, float Cl)
        {
            // Multiplies the stress by the three factors and divides by Kf; a Kf of 0 gives
            // infinity or NaN under float division.
            return sigma1 * epsilon * beta * Cl / Kf;
        }

        /// <summary>
        /// Manson-Coffin-Morrow法计算E-N参数
        /// </summary>
        /// <param name="E"></param>
        /// <param name="sigmab"></param>
        /// <param name="sigmaf"></param>
        /// <param name="epsilonf"></param>
        /// <param name="K"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void CalceNParams(float E, float sigmab, out float sigmaf, out float epsilonf, out float K)
        {
            // Estimates the strain-life parameters from E and sigmab alone. Example: E 200000 and
            // sigmab 1000 give a ratio of 0.005, sigmaf ≈ 1539, epsilonf ≈ 0.325 and K ≈ 1927.
            sigmaf = 0.632f * E * (float)(Math.Pow((sigmab / E), 0.832));
            epsilonf = 0.0196f * (float)Math.Pow((sigmab / E), -0.53);
            // K is σf divided by εf raised to 0.2.
            K = sigmaf / (float)Math.Pow(epsilonf, 0.2);
        }

        /// <summary>
        /// Plain value type without behaviour; its fields default to zero, and assignment copies
        /// all of them.
        /// </summary>
        public struct RCCDCRSUMMARY
        {
            public float YingbianStart;
            public float YingbianEnd;
            public float YingbianMax;
            public float YingbianMin;
            public float YingliMax;
            public float YingliMin;
            public float EpsilonA;
            public float SigmaM;
            public int Nf;
            public double Di;
        }

        /// <summary>
        /// One sample handed to the cycle routines: nIndex is its position in the input array, and
        /// fValue is its value.
        /// </summary>
        public struct SCRDATA
        {
            public int nIndex;
            public float fValue;
        }

        /// <summary>
        /// One extracted cycle: the two points removed together, with data1 ahead of data2 in the
        /// processed sequence.
        /// </summary>
        public struct STRESSRING
        {
            public SCRDATA data1;
            public SCRDATA data2;
        }
         
    }

}
