/*
 * Static routines that reduce a sampled curve, given as parallel X and Y arrays, to a few figures;
 * each comes as a double and a float overload. The stress-slope and folded-curve calculations
 * treat the samples as a closed loop and rotate them so the extreme Y sample sits at index 0: the
 * minimum for the slope, the maximum for the fold. They then split or fold the rotated arrays at
 * n/2. The linearity/symmetry calculation takes the sample with the smallest |Y| as a center and
 * fits a line through it on each side. Ratios against In come back as percentages and become 0
 * when In is near zero. Mismatched array lengths give zeros and null outputs, not an exception.
 */
using System;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    /// Has no fields; every member is static and works only on its arguments, so calls share no
    /// state and can run in any order.
    /// </summary>
    public class Hydrovalve
    {
        #region 计算孔口应力集中
        /// <summary>
        /// 获取应力过渡区和零区平均长度百分比
        /// </summary>
        /// <param name="x">坐标数组，Excel中第一列坐标X</param>
        /// <param name="y">应力数组，对应坐标X的Y值，Excel中的第二列，应力Y</param>
        /// <param name="In">第三、四列第一行的值(单位0.01mm)，In=0就是没有Zero Point</param>
        /// <param name="dzeropartial">零区平均位置占In的百分比返回，In=0就是dzeropartial=0</param>
        /// <returns>Y最大值与最小值的0.4倍之差，除以前后两段中最接近这两个值的X坐标较小者之差</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetStressUpAndZeroPartial(float[] x, float[] y, double In, ref double dzeropartial)
        {
            // The result stays 0 on the length-mismatch path and when the two chosen X positions
            // coincide. Equal lengths are assumed to be non-zero: two empty arrays reach y[0]
            // below and throw IndexOutOfRangeException.
            double dstress = 0;
            #region 检查数据
            if (x.Length != y.Length)
            {
                dzeropartial = 0;
                return dstress;
            }
            #endregion

            #region 计算数据
            // 读取Y数组的最小值和最小值对应的位置
            int n = x.Length;
            // Strict > keeps the first occurrence when the minimum repeats, so tempx is the
            // earliest minimum index.
            double tempy = y[0];
            int tempx = 0;
            for (int i = 0; i < n; i++)
            {
                if (tempy > y[i])
                {
                    tempy = y[i];
                    tempx = i;
                }
            }
            // 快速Copy数组，将Y最小值所在位置移到数组开头
            double[] dtemp = new double[n];
            // These copies rotate the data left by tempx, treating it as cyclic: for n=5 and
            // tempx=3, x0..x4 becomes x3,x4,x0,x1,x2. Array.Copy widens each float to double. Both
            // arrays get the same shift, so each X stays paired with its Y.
            Array.Copy(x, tempx, dtemp, 0, n - tempx);
            Array.Copy(x, 0, dtemp, n - tempx, tempx);
            double[] dtemp1 = new double[n];
            Array.Copy(y, tempx, dtemp1, 0, n - tempx);
            Array.Copy(y, 0, dtemp1, n - tempx, tempx);
            // The rotated arrays are split at n/2; with odd n the second half gets the extra
            // sample.
            int index = n / 2;

            // 求Y的最大值和最小值，并取其0.4倍
            double dmax = dtemp1[0];
            double dmin = dtemp1[0];
            for (int i = 0; i < n; i++)
            {
                if (dmax < dtemp1[i])
                {
                    dmax = dtemp1[i];
                }
                if (dmin > dtemp1[i])
                {
                    dmin = dtemp1[i];
                }
            }
            // After scaling, dmax and dmin are the 40% levels searched for below. The returned
            // numerator dmax - dmin is therefore 0.4 times the full Y span, not the span itself.
            dmax *= 0.4;
            dmin *= 0.4;

            #region 一级部分
            // 前半段中最接近上限、下限和零点的位置
            double dUpDiff = Math.Abs(dmax - dtemp1[0]);
            double dDnDiff = Math.Abs(dmin - dtemp1[0]);
            double dZeroDiff = Math.Abs(dtemp1[0]);
            int upPos = 0;
            int dnPos = 0;
            int zeroPos = 0;
            for (int i = 0; i < index; i++)
            {
                if (dUpDiff > Math.Abs(dmax - dtemp1[i]))
                {
                    dUpDiff = Math.Abs(dmax - dtemp1[i]);
                    upPos = i;
                }
                if (dDnDiff > Math.Abs(dmin - dtemp1[i]))
                {
                    dDnDiff = Math.Abs(dmin - dtemp1[i]);
                    dnPos = i;
                }
                if (dZeroDiff > Math.Abs(dtemp1[i]))
                {
                    dZeroDiff = Math.Abs(dtemp1[i]);
                    zeroPos = i;
                }
            }
            // These are the X values at the three hits in the first half; the same three targets
            // are then looked up again in the second half.
            double dUpx1 = dtemp[upPos];
            double dDnx1 = dtemp[dnPos];
            double dzero1 = dtemp[zeroPos];
            #endregion

            #region 二级部分
            // 后半段中最接近上限、下限和零点的位置
            dUpDiff = Math.Abs(dmax - dtemp1[index]);
            dDnDiff = Math.Abs(dmin - dtemp1[index]);
            dZeroDiff = Math.Abs(dtemp1[index]);
            upPos = index;
            dnPos = index;
            zeroPos = index;
            for (int i = index; i < n; i++)
            {
                if (dUpDiff > Math.Abs(dmax - dtemp1[i]))
                {
                    dUpDiff = Math.Abs(dmax - dtemp1[i]);
                    upPos = i;
                }
                if (dDnDiff > Math.Abs(dmin - dtemp1[i]))
                {
                    dDnDiff = Math.Abs(dmin - dtemp1[i]);
                    dnPos = i;
                }
                if (dZeroDiff > Math.Abs(dtemp1[i]))
                {
                    dZeroDiff = Math.Abs(dtemp1[i]);
                    zeroPos = i;
                }
            }
            double dUpx2 = dtemp[upPos];
            double dDnx2 = dtemp[dnPos];
            double dzero2 = dtemp[zeroPos];
            #endregion
            #endregion

            #region 增加计算零区平均百分比
            // dzeropartial is the mean of the two near-zero X positions as a percentage of In.
            // Example: zero hits at X=2 and X=6 with In=8 give (2+6)/2/8*100 = 50. Any In below
            // 1e-12, including negative values, gives 0.
            if (In < 1e-12)
            {
                dzeropartial = 0;
            }
            else
            {
                dzeropartial = (dzero1 + dzero2) / 2 / In * 100;
            }
            #endregion

            // For each level the smaller X of the two halves is kept, separately for the upper and
            // the lower level, so dUpx and dDnx may come from different halves.
            double dUpx = dUpx1 < dUpx2 ? dUpx1 : dUpx2;
            double dDnx = dDnx1 < dDnx2 ? dDnx1 : dDnx2;
            // Trace: x=0..7 and y=-10,-5,0,5,10,5,0,-5. The minimum is at index 0, so there is no
            // rotation; the levels are 4 and -4, and index=4. The first half hits up at X=3 and
            // down at X=1; the second half hits up at X=5 and down at X=7. That gives dUpx=3,
            // dDnx=1 and a result of (4-(-4))/(3-1) = 4. A gap under 1e-12 returns 0 instead of
            // dividing.
            if (Math.Abs(dUpx - dDnx) < 1e-12)
            {
                dstress = 0;
            }
            else
            {
                dstress = (dmax - dmin) / (dUpx - dDnx);
            }

            return dstress;
        }
        /// <summary>
        /// 获取应力过渡区和零区平均长度百分比
        /// </summary>
        /// <param name="x">坐标数组，Excel中第一列坐标X</param>
        /// <param name="y">应力数组，对应坐标X的Y值，Excel中的第二列，应力Y</param>
        /// <param name="In">第三、四列第一行的值(单位0.01mm)，In=0就是没有Zero Point</param>
        /// <param name="dzeropartial">零区平均位置占In的百分比返回，In=0就是dzeropartial=0</param>
        /// <returns>Y最大值与最小值的0.4倍之差，除以前后两段中最接近这两个值的X坐标较小者之差</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetStressUpAndZeroPartial(float[] x, float[] y, float In, ref float dzeropartial)
        {
            // This float counterpart follows the double overload step for step. Only the
            // thresholds change to 1e-6, and the arithmetic stays in single precision.
            float dstress = 0;
            #region 检查数据
            if (x.Length != y.Length)
            {
                dzeropartial = 0;
                return dstress;
            }
            #endregion

            #region 计算数据
            // 读取Y数组的最小值和最小值对应的位置
            int n = x.Length;
            // Earliest minimum index, as in the double overload; empty input fails at y[0].
            float tempy = y[0];
            int tempx = 0;
            for (int i = 0; i < n; i++)
            {
                if (tempy > y[i])
                {
                    tempy = y[i];
                    tempx = i;
                }
            }
            // 快速Copy数组，将Y最小值所在位置移到数组开头
            float[] dtemp = new float[n];
            float[] dtemp1 = new float[n];
            // Same cyclic left rotation by tempx; source and target are both float, so no
            // conversion happens.
            Array.Copy(x, tempx, dtemp, 0, n - tempx);
            Array.Copy(x, 0, dtemp, n - tempx, tempx);
            Array.Copy(y, tempx, dtemp1, 0, n - tempx);
            Array.Copy(y, 0, dtemp1, n - tempx, tempx);
            int index = n / 2;

            // 求Y的最大值和最小值，并取其0.4倍
            float dmax = dtemp1[0];
            float dmin = dtemp1[0];
            for (int i = 0; i < n; i++)
            {
                if (dmax < dtemp1[i])
                {
                    dmax = dtemp1[i];
                }
                if (dmin > dtemp1[i])
                {
                    dmin = dtemp1[i];
                }
            }
            // The 0.4f literal keeps the scaling in float precision.
            dmax *= 0.4f;
            dmin *= 0.4f;

            #region 一级部分
            // 前半段中最接近上限、下限和零点的位置
            float dUpDiff = Math.Abs(dmax - dtemp1[0]);
            float dDnDiff = Math.Abs(dmin - dtemp1[0]);
            float dZeroDiff = Math.Abs(dtemp1[0]);
            int upPos = 0;
            int dnPos = 0;
            int zeroPos = 0;
            for (int i = 0; i < index; i++)
            {
                if (dUpDiff > Math.Abs(dmax - dtemp1[i]))
                {
                    dUpDiff = Math.Abs(dmax - dtemp1[i]);
                    upPos = i;
                }
                if (dDnDiff > Math.Abs(dmin - dtemp1[i]))
                {
                    dDnDiff = Math.Abs(dmin - dtemp1[i]);
                    dnPos = i;
                }
                if (dZeroDiff > Math.Abs(dtemp1[i]))
                {
                    dZeroDiff = Math.Abs(dtemp1[i]);
                    zeroPos = i;
                }
            }
            float dUpx1 = dtemp[upPos];
            float dDnx1 = dtemp[dnPos];
            float dzero1 = dtemp[zeroPos];
            #endregion

            #region 二级部分
            // 后半段中最接近上限、下限和零点的位置
            dUpDiff = Math.Abs(dmax - dtemp1[index]);
            dDnDiff = Math.Abs(dmin - dtemp1[index]);
            dZeroDiff = Math.Abs(dtemp1[index]);
            upPos = index;
            dnPos = index;
            zeroPos = index;
            for (int i = index; i < n; i++)
            {
                if (dUpDiff > Math.Abs(dmax - dtemp1[i]))
                {
                    dUpDiff = Math.Abs(dmax - dtemp1[i]);
                    upPos = i;
                }
                if (dDnDiff > Math.Abs(dmin - dtemp1[i]))
                {
                    dDnDiff = Math.Abs(dmin - dtemp1[i]);
                    dnPos = i;
                }
                if (dZeroDiff > Math.Abs(dtemp1[i]))
                {
                    dZeroDiff = Math.Abs(dtemp1[i]);
                    zeroPos = i;
                }
            }
            float dUpx2 = dtemp[upPos];
            float dDnx2 = dtemp[dnPos];
            float dzero2 = dtemp[zeroPos];
            #endregion
            #endregion

            #region 增加计算零区平均百分比
            // An In under 1e-6 gives 0 percent; otherwise the averaged zero-crossing X is divided
            // by In.
            if (In < 0.000001f)
            {
                dzeropartial = 0;
            }
            else
            {
                dzeropartial = (dzero2 + dzero1) / 2 / In * 100;
            }
            #endregion

            float dUpx = dUpx1 < dUpx2 ? dUpx1 : dUpx2;
            float dDnx = dDnx1 < dDnx2 ? dDnx1 : dDnx2;
            // The float gap is promoted to double for this comparison against 1e-06.
            if (Math.Abs(dUpx - dDnx) < 1e-06)
            {
                dstress = 0;
            }
            else
            {
                dstress = (dmax - dmin) / (dUpx - dDnx);
            }

            return dstress;
        }
        #endregion

        #region 滤波，求曲线
        /// <summary>
        /// 头部和尾部数据滤波
        /// </summary>
        /// <param name="x">坐标数组，Excel中第一列坐标X</param>
        /// <param name="y">应力数组，对应坐标X的Y值，Excel中的第二列，应力Y</param>
        /// <param name="In">第三、四列第一行的值(单位0.01mm)</param>
        /// <param name="dZhiHuan">诊断值，首尾对应点X坐标差的最大值占In的百分比</param>
        /// <param name="pydata">平均处理后的自定义值，Y的一半个数Y值，作为点的Y坐标</param>
        /// <returns>平均处理后的自定义值，Y的一半个数X值，作为点的X坐标</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[] GetNamialCurve(float[] x, float[] y, double In, ref double dZhiHuan, out double[] pydata)
        {
            // This stays null if the lengths differ, so callers must handle a null return together
            // with a null pydata.
            double[] _PFileData = null;
            #region 检查数据
            if (x.Length != y.Length)
            {
                dZhiHuan = 0;
                pydata = null;
                return _PFileData;
            }
            #endregion

            #region 计算数据
            // 读取Y数组的最大值和最大值对应的位置
            int n = x.Length;
            // Strict < picks the earliest maximum; n = 0 fails at y[0].
            double tempy = y[0];
            int tempx = 0;
            for (int i = 0; i < n; i++)
            {
                if (tempy < y[i])
                {
                    tempy = y[i];
                    tempx = i;
                }
            }
            // 快速Copy数组，将Y最大值所在位置移到数组开头
            double[] dtemp = new double[n];
            double[] dtemp1 = new double[n];
            // Cyclic left rotation by tempx puts the peak first and widens the floats to double.
            // The last rotated element is then the sample that came just before the peak in the
            // original order.
            Array.Copy(x, tempx, dtemp, 0, n - tempx);
            Array.Copy(x, 0, dtemp, n - tempx, tempx);
            Array.Copy(y, tempx, dtemp1, 0, n - tempx);
            Array.Copy(y, 0, dtemp1, n - tempx, tempx);
            // 初始化参数和返回的数组
            int index = n / 2;
            // There are index = n/2 output points. With odd n, the final rotated sample is never
            // paired and affects no output.
            _PFileData = new double[index];// 首尾平均后的X
            pydata = new double[index];// 首尾平均后的Y
            dZhiHuan = 0;
            // This folds the rotated data around the peak: element i pairs with element
            // 2*index-1-i, so for n=6 the pairs are (0,5), (1,4) and (2,3). Each output point is
            // the midpoint of its pair, and dZhiHuan tracks the widest X gap between partners.
            // Example: rotated X 0..5 gives midpoints 2.5, 2.5, 2.5 and gaps 5, 3, 1, so the
            // maximum is 5.
            for (int i = 0; i < index; i++)
            {
                double dtempt = System.Math.Abs(dtemp[i] - dtemp[index * 2 - i - 1]);
                if (dZhiHuan < dtempt)
                {
                    dZhiHuan = dtempt;
                }
                pydata[i] = (dtemp1[i] + dtemp1[index * 2 - i - 1]) / 2;
                _PFileData[i] = (dtemp[i] + dtemp[index * 2 - i - 1]) / 2;
            }
            // The largest gap is reported as a percentage of In: a gap of 5 with In=10 gives 50.
            // An In below 1e-12 forces 0, while both arrays are still returned.
            if (In < 1e-12)
            {
                dZhiHuan = 0;
            }
            else
            {
                dZhiHuan = dZhiHuan / In;
                dZhiHuan = dZhiHuan * 100;
            }

            #endregion
            return _PFileData;
        }
        /// <summary>
        /// 头部和尾部数据滤波
        /// </summary>
        /// <param name="x">坐标数组，Excel中第一列坐标X</param>
        /// <param name="y">应力数组，对应坐标X的Y值，Excel中的第二列，应力Y</param>
        /// <param name="In">第三、四列第一行的值(单位0.01mm)</param>
        /// <param name="dZhiHuan">诊断值，首尾对应点X坐标差的最大值占In的百分比</param>
        /// <param name="pydata">平均处理后的自定义值，Y的一半个数Y值，作为点的Y坐标</param>
        /// <returns>平均处理后的自定义值，Y的一半个数X值，作为点的X坐标</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float[] GetNamialCurve(float[] x, float[] y, float In, ref float dZhiHuan, out float[] pydata)
        {
            // Float counterpart: same rotation, pairing and percentage, with the In threshold at
            // 1e-6.
            float[] fPFileData = null;
            #region 检查数据
            if (x.Length != y.Length)
            {
                dZhiHuan = 0;
                pydata = null;
                return fPFileData;
            }
            #endregion

            #region 计算数据
            // 读取Y数组的最大值和最大值对应的位置
            int n = x.Length;
            // Earliest maximum, as in the double overload.
            float tempy = y[0];
            int tempx = 0;
            for (int i = 0; i < n; i++)
            {
                if (tempy < y[i])
                {
                    tempy = y[i];
                    tempx = i;
                }
            }

            // 快速Copy数组，将Y最大值所在位置移到数组开头
            float[] ftemp = new float[n];
            float[] ftemp1 = new float[n];
            // Both arrays take the same shift, so X and Y stay aligned after rotation.
            Array.Copy(x, tempx, ftemp, 0, n - tempx);
            Array.Copy(x, 0, ftemp, n - tempx, tempx);
            Array.Copy(y, tempx, ftemp1, 0, n - tempx);
            Array.Copy(y, 0, ftemp1, n - tempx, tempx);
            // 初始化参数和返回的数组
            int index = n / 2;
            fPFileData = new float[index];// 首尾平均后的X
            pydata = new float[index];// 首尾平均后的Y
            dZhiHuan = 0;
            // Same fold around the peak; here the midpoints are written before the gap check,
            // which changes no result.
            for (int i = 0; i < index; i++)
            {
                fPFileData[i] = (ftemp[i] + ftemp[index * 2 - i - 1]) / 2;
                pydata[i] = (ftemp1[i] + ftemp1[index * 2 - i - 1]) / 2;
                float ftempt = Math.Abs(ftemp[i] - ftemp[index * 2 - i - 1]);
                if (dZhiHuan < ftempt)
                {
                    dZhiHuan = ftempt;
                }
            }

            #endregion

            // This runs after the loop, so the maximum gap is final before it is converted to a
            // percentage.
            if (In < 1e-06)
            {
                dZhiHuan = 0;
            }
            else
            {
                dZhiHuan = dZhiHuan / In;
                dZhiHuan = dZhiHuan * 100;
            }

            return fPFileData;
        }
        #endregion

        #region 计算余量和对称度
        /// <summary>
        /// 以Y绝对值最小的点为中心，分别对左右两侧拟合直线，计算线性度和对称度
        /// </summary>
        /// <param name="x">坐标数组，Excel中第一列坐标X</param>
        /// <param name="y">坐标X对应的Y值数组</param>
        /// <param name="In">第三、四列第一行的值(单位0.01mm)，In=0就是线性度为0</param>
        /// <param name="pUpx">中心左侧(含中心)各点的X坐标</param>
        /// <param name="pUpy">中心左侧(含中心)拟合直线上的Y值</param>
        /// <param name="pDnx">中心右侧各点的X坐标</param>
        /// <param name="pDny">中心右侧拟合直线上的Y值</param>
        /// <param name="dLinear">线性度百分比返回</param>
        /// <param name="dSymmetry">对称度百分比返回</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetRunoffPlus(
            double[] x,
            double[] y,
            double In,
            out double[] pUpx,
            out double[] pUpy,
            out double[] pDnx,
            out double[] pDny,
            ref double dLinear,
            ref double dSymmetry)
        {
            #region 检查数据
            // On mismatched lengths, all four output arrays are null and both percentages are 0;
            // callers must check before using the arrays.
            if (x.Length != y.Length)
            {
                pUpx = null;
                pUpy = null;
                pDnx = null;
                pDny = null;
                dLinear = 0;
                dSymmetry = 0;
                return;
            }
            #endregion

            int num = x.Length;
            // 查找Y绝对值最小的点作为中心
            double ycenter = Math.Abs(y[0]);
            int xcenter = 0;
            for (int i = 0; i < num; ++i)
            {
                if (ycenter > Math.Abs(y[i]))
                {
                    ycenter = Math.Abs(y[i]);
                    xcenter = i;
                }
            }
            double dx = x[xcenter];
            double dy = y[xcenter];
            // The left side includes the center, so it holds xcenter+1 points, while the right
            // side holds num-xcenter-1. Together they cover all num samples exactly once.
            pUpx = new double[xcenter + 1];
            pUpy = new double[xcenter + 1];

            #region 左侧平均斜率
            // The left slope is the mean of the segment slopes over the stretch nearest the
            // center: segments low..xcenter-1 with low = floor(2*xcenter/3). For xcenter=7, low=4,
            // so segments 4-5, 5-6 and 6-7 are averaged.
            double k = 0;
            int nskip = 0;
            int low = (int)(xcenter * 2f / 3f);
            for (int i = low; i < xcenter; ++i)
            {
                double ddy = y[i + 1] - y[i];
                double ddx = x[i + 1] - x[i];
                // A segment with nearly equal X values would give a huge or infinite slope, so it
                // is skipped and left out of the divisor.
                if (Math.Abs(ddx) < 1e-12)
                {
                    nskip++;
                    continue;
                }
                k += ddy / ddx;
            }
            // If every segment was skipped, or there were none because xcenter is 0, the slope
            // falls back to 0 instead of dividing by zero.
            if (nskip != xcenter - low)
            {
                k /= xcenter - low - nskip;
            }
            else
            {
                k = 0;
            }
            // The intercept makes the line pass through the center point (dx, dy).
            double b = dy - k * dx;
            #endregion

            #region 左侧偏差
            // pUpy holds the fitted line at each X. The deviation is horizontal: x[i] minus the X
            // where the line reaches y[i], which is (y[i]-b)/k. Example: k=2, b=0 and point (3,5)
            // give 5/2 = 2.5, so d = 0.5. With a zero slope, d is |x[i]| itself.
            double d = 0;
            double dLeftMax = 0;
            for (int i = 0; i < xcenter + 1; ++i)
            {
                pUpx[i] = x[i];
                pUpy[i] = k * x[i] + b;
                if (k != 0)
                    d = Math.Abs(x[i] - (y[i] - b) / k);
                else
                    d = Math.Abs(x[i]);

                if (dLeftMax < d)
                    dLeftMax = d;
            }
            #endregion

            #region 右侧平均斜率
            // The right slope averages segments xcenter..high, roughly the first third of the
            // right side. high is clamped to num-2 so that y[i+1] stays in range. For num=10 and
            // xcenter=3: (10-1-3)/3 = 2, so high=5 and segments 3-4, 4-5 and 5-6 are averaged.
            pDnx = new double[num - xcenter - 1];
            pDny = new double[num - xcenter - 1];
            double kt = 0;
            nskip = 0;
            int high = Math.Min((int)((num - 1 - xcenter) / 3f) + xcenter, num - 2);
            for (int i = xcenter; i <= high; ++i)
            {
                double ddy = y[i + 1] - y[i];
                double ddx = x[i + 1] - x[i];
                if (Math.Abs(ddx) < 1e-12)
                {
                    nskip++;
                    continue;
                }
                kt += ddy / ddx;
            }
            // When the center is the last sample, high is num-2 and the segment count
            // high-xcenter+1 is 0. That equals nskip, so kt becomes 0 without a division.
            if (nskip != high - xcenter + 1)
            {
                kt /= high - xcenter + 1 - nskip;
            }
            else
            {
                kt = 0;
            }
            // The right line also passes through the center point, so the two lines meet there.
            double bt = dy - kt * dx;
            #endregion

            #region 右侧偏差
            double dRightMax = 0;
            // Same horizontal deviation as on the left, written into the output arrays from index
            // 0 upward.
            for (int i = xcenter + 1; i < num; ++i)
            {
                pDnx[i - xcenter - 1] = x[i];
                pDny[i - xcenter - 1] = kt * x[i] + bt;
                if (kt != 0)
                    d = Math.Abs(x[i] - (y[i] - bt) / kt);
                else
                    d = Math.Abs(x[i]);

                if (dRightMax < d)
                    dRightMax = d;
            }
            #endregion

            #region 计算线性度和对称度
            // Symmetry is the slope difference relative to the larger slope: k=2 and kt=1.6 give
            // (2-1.6)/2*100 = 20. A larger slope under 1e-12 in magnitude gives 0.
            double kmax = k > kt ? k : kt;
            double kmin = k < kt ? k : kt;
            if (Math.Abs(kmax) < 1e-12)
            {
                dSymmetry = 0;
            }
            else
            {
                dSymmetry = (kmax - kmin) / kmax * 100;
            }

            // Linearity is the worst horizontal deviation on either side as a percentage of In; an
            // In below 1e-12 gives 0.
            double dmax = dLeftMax > dRightMax ? dLeftMax : dRightMax;
            if (In < 1e-12)
            {
                dLinear = 0;
            }
            else
            {
                dLinear = dmax / In * 100;
            }
            #endregion
        }
        /// <summary>
        /// 以Y绝对值最小的点为中心，分别对左右两侧拟合直线，计算线性度和对称度
        /// </summary>
        /// <param name="x">坐标数组，Excel中第一列坐标X</param>
        /// <param name="y">坐标X对应的Y值数组</param>
        /// <param name="In">第三、四列第一行的值(单位0.01mm)，In=0就是线性度为0</param>
        /// <param name="pUpx">中心左侧(含中心)各点的X坐标</param>
        /// <param name="pUpy">中心左侧(含中心)拟合直线上的Y值</param>
        /// <param name="pDnx">中心右侧各点的X坐标</param>
        /// <param name="pDny">中心右侧拟合直线上的Y值</param>
        /// <param name="dLinear">线性度百分比返回</param>
        /// <param name="dSymmetry">对称度百分比返回</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetRunoffPlus(
           float[] x,
           float[] y,
           float In,
           out float[] pUpx,
           out float[] pUpy,
           out float[] pDnx,
           out float[] pDny,
           ref float dLinear,
           ref float dSymmetry)
        {
            #region 检查数据
            // Same null and zero outputs as the double overload when the lengths differ.
            if (x.Length != y.Length)
            {
                pUpx = null;
                pUpy = null;
                pDnx = null;
                pDny = null;
                dLinear = 0;
                dSymmetry = 0;
                return;
            }
            #endregion

            #region 计算数据

            // Unlike the double overload, the slopes here average every segment of each side, not
            // just the stretch nearest the center.
            int n = x.Length;
            // 查找Y绝对值最小的点作为中心
            float ycenter = Math.Abs(y[0]);
            int index = 0;
            for (int i = 0; i < n; ++i)
            {
                if (ycenter > Math.Abs(y[i]))
                {
                    ycenter = Math.Abs(y[i]);
                    index = i;
                }
            }
            float dx = x[index];
            float dy = y[index];
            pUpx = new float[index + 1];
            pUpy = new float[index + 1];

            #region 整体左侧平均斜率
            // This averages segments 0..index-1, index segments in all, minus any skipped for an X
            // step under 1e-6. With index 0, or with every segment skipped, the slope is 0.
            float dkey = 0;
            int nskip = 0;
            for (int i = 0; i < index; ++i)
            {
                float ddy = y[i + 1] - y[i];
                float ddx = x[i + 1] - x[i];
                if (Math.Abs(ddx) < 1e-06)
                {
                    nskip++;
                    continue;
                }
                dkey += ddy / ddx;
            }
            if (nskip != index)
            {
                dkey /= index - nskip;
            }
            else
            {
                dkey = 0;
            }
            // The intercept puts the left line through the center point.
            float dbeta = dy - dkey * dx;
            #endregion

            #region 整体左侧偏差
            float d = 0;
            float dLeftMax = 0;
            // Same horizontal deviation and zero-slope fallback as in the double overload.
            for (int i = 0; i < index + 1; ++i)
            {
                pUpx[i] = x[i];
                pUpy[i] = dkey * x[i] + dbeta;
                if (dkey != 0)
                    d = Math.Abs(x[i] - (y[i] - dbeta) / dkey);
                else
                    d = Math.Abs(x[i]);

                if (dLeftMax < d)
                    dLeftMax = d;
            }
            #endregion

            #region 整体右侧平均斜率
            // The right side excludes the center and holds n-index-1 points.
            pDnx = new float[n - index - 1];
            pDny = new float[n - index - 1];
            float dkey1 = 0;
            nskip = 0;
            // This uses segments index..n-2, n-index-1 of them; the bound n-1 keeps y[i+1] in
            // range. If the center is the last sample there are none, and dkey1 becomes 0.
            for (int i = index; i < n - 1; ++i)
            {
                float ddy = y[i + 1] - y[i];
                float ddx = x[i + 1] - x[i];
                if (Math.Abs(ddx) < 1e-06)
                {
                    nskip++;
                    continue;
                }
                dkey1 += ddy / ddx;
            }
            if (nskip != n - index - 1)
            {
                dkey1 /= n - index - 1 - nskip;
            }
            else
            {
                dkey1 = 0;
            }
            float dbeta1 = dy - dkey1 * dx;
            #endregion

            #region 整体右侧偏差
            float dRightMax = 0;
            for (int i = index + 1; i < n; ++i)
            {
                pDnx[i - index - 1] = x[i];
                pDny[i - index - 1] = dkey1 * x[i] + dbeta1;
                if (dkey1 != 0)
                    d = Math.Abs(x[i] - (y[i] - dbeta1) / dkey1);
                else
                    d = Math.Abs(x[i]);

                if (dRightMax < d)
                    dRightMax = d;
            }
            #endregion

            #region 计算线性度和对称度
            // Same symmetry formula, applied to the whole-side slopes, with a 1e-6 threshold.
            float kmax = dkey > dkey1 ? dkey : dkey1;
            float kmin = dkey < dkey1 ? dkey : dkey1;
            if (Math.Abs(kmax) < 1e-06)
            {
                dSymmetry = 0;
            }
            else
            {
                dSymmetry = (kmax - kmin) / kmax * 100;
            }

            float dmax = dLeftMax > dRightMax ? dLeftMax : dRightMax;
            // Linearity as a percentage of In, or 0 when In is under 1e-6.
            if (In < 1e-06)
            {
                dLinear = 0;
            }
            else
            {
                dLinear = dmax / In * 100;
            }
            #endregion
            #endregion
        }
        #endregion
    }

}
