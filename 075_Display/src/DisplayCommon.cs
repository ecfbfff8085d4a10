/*
 * Stateless static helpers that turn a raw minimum and maximum into a usable axis range and tick
 * values. Each method that takes a pair of bounds first orders it through CompareDblData. One path
 * repairs a range in place by widening a zero width and limiting it to plus or minus 10^15.
 * Another picks a round tick step from the range's power of ten and pushes the bounds outward to
 * multiples of that step. The list-filling methods clear the caller's list and write ticks either
 * evenly from the low end or anchored on zero.
 */
using System;
using System.Collections.Generic;

namespace Display
{
    //显示过程用到的公共组件和函数
    /// <summary>
    /// 坐标刻度管理组件
    /// </summary>
    public class DisplayCommon
    {
        /// <summary>
        /// 校验坐标范围
        /// </summary>
        /// <param name="dbMin"></param>
        /// <param name="dbMax"></param>
        public static void CheckCoordMinMax(ref double dbMin, ref double dbMax) 
        {
            //从小到大排序（如果最大值小于最小值）
            CompareDblData(ref dbMax, ref dbMin);

            //坐标允许的上限和下限
            double dbUpper = Math.Pow(10.0, 15.0);
            // Coordinates are limited to plus or minus 10^15; each branch below fixes one bound
            // and returns at once.
            double dbLower = 0.0 - dbUpper;

            //坐标范围的最小差值
            const double dbEpsilon = 0.001;

            //如果最大值等于最小值，就拉大差值
            if (dbMin == dbMax)
            {
                // A zero-width range is widened upward by 10 percent of its value, or to 0..1 when
                // both are zero: 5,5 becomes 5,5.5 and -5,-5 becomes -5,-4.5.
                dbMax = (dbMax == 0.0) ? 1.0 : dbMin + Math.Abs(dbMin) * 0.1;
            }

            //最小值小于下限时修改最小值
            if (dbMin < dbLower)
            {
                dbMin = dbLower;
                // A range left narrower than 0.001 by the clamp is reopened to a width of 0.01, so
                // -2e15..-1.5e15 becomes -1e15..-1e15+0.01.
                if (dbMax - dbMin < dbEpsilon)
                {
                    dbMax = dbMin + dbEpsilon * 10.0;
                }
                return;
            }

            //最大值小于下限时修改最小值和最大值
            if (dbMax < dbLower)
            {
                dbMin = dbLower;
                dbMax = dbMin + dbEpsilon * 10.0;
                return;
            }

            //最大值大于上限时修改最大值
            if (dbMax > dbUpper)
            {
                dbMax = dbUpper;
                // Mirror of the lower-bound case, so 2e15..3e15 ends as 1e15-0.01..1e15.
                if (dbMax - dbMin < dbEpsilon)
                {
                    dbMin = dbMax - dbEpsilon * 10.0;
                }
                return;
            }

            //最小值大于上限时修改最大值和最小值
            if (dbMin > dbUpper)
            {
                dbMax = dbUpper;
                dbMin = dbMax - dbEpsilon * 10.0;
            }
        }

        //比较大小
        private static void CompareDblData(ref double dbMax, ref double dbMin)
        {
            // Swaps so that the first argument holds the larger value; equal values, or a NaN on
            // either side, are left in place.
            double db = 0.0;
            if (dbMax < dbMin)
            {
                db = dbMax;
                dbMax = dbMin;
                dbMin = db;
            }
        }
        #region 自动生成坐标轴相关算法

        //自动计算坐标轴
        /// <summary>
        /// 自动计算坐标轴最大最小值及刻度的大小
        /// </summary>
        /// <param name="dbMin">最小值</param>
        /// <param name="dbMax">最大值</param>
        /// <returns>返回刻度</returns>
        public static double GetAutoMaxMinScale(ref double dbMin, ref double dbMax)
        {
            //dbEpsilon差值;dbTenth刻度大小
            double dbEpsilon, dbTenth;
            // This is a float literal, so it is only about 1e-7; a range not wider than it, NaN
            // included, returns a step of 0 and leaves dbMin and dbMax untouched.
            const double dbTolerance = 0.0000001f;

            long nTemp;
            double dbTemp;
            double vlMdfMax, vlMdfMin;

            vlMdfMax = dbMax;
            vlMdfMin = dbMin;

            //从小到大排序
            CompareDblData(ref vlMdfMax, ref vlMdfMin);

            dbEpsilon = vlMdfMax - vlMdfMin;
            dbTenth = 0.0;

            //差值太小时不计算刻度
            if (!(dbEpsilon > dbTolerance))
            {
                return dbTenth;
            }

            //按差值的数量级得到刻度，再进行细分
            dbTenth = Math.Pow(10.0, GetScaleEntries(dbEpsilon));
            ModifyPrecision(dbEpsilon, ref dbTenth);

            //最小值向下取整到刻度
            dbTemp = vlMdfMin / dbTenth;
            // The cast truncates toward zero, and for a negative quotient that lies above it, so
            // the decrement turns it into a floor: -3.7 becomes -4.
            nTemp = (long)dbTemp;
            if (dbTemp != nTemp)
            {
                if (nTemp > dbTemp)
                {
                    nTemp--;
                }

                dbMin = nTemp * dbTenth;
            }

            //最大值向上取整到刻度
            dbTemp = vlMdfMax / dbTenth;
            // This is the ceiling counterpart: with step 1, 7.6 truncates to 7 and is raised to 8,
            // while -3.2 truncates to -3, which is already its ceiling.
            nTemp = (long)dbTemp;
            if (dbTemp != nTemp)
            {
                if (nTemp < dbTemp)
                {
                    nTemp++;
                }

                dbMax = nTemp * dbTenth;
            }

            return dbTenth;
        }

        /// <summary>
        /// 根据差值内的刻度个数细分刻度大小
        /// </summary>
        /// <param name="dbDelta">最大值与最小值的差</param>
        /// <param name="dbTenth">刻度大小</param>
        /// <returns>刻度个数在1~10之间时返回true，反之为false</returns>
        private static bool ModifyPrecision(double dbDelta, ref double dbTenth)
        {
            // Counts the whole steps in the range; because the step is the range's own power of
            // ten, this is normally 1 to 9.
            int j;

            //差值内的刻度个数
            j = (int)(dbDelta / dbTenth);

            //刻度个数不在1~10之间时不修改刻度
            if (j < 1 || j > 10)
            {
                return false;
            }

            //刻度个数较少时把刻度分细
            switch (j)
            {
                // Few steps are split finer: one step becomes tenths and two become fifths, so
                // range 2.5 with step 1 gets 0.2. Three divides by 2.5, four or five halve it, and
                // 6 to 10 keep the step yet still return true.
                case 1:
                    dbTenth = dbTenth / 10.0;
                    break;
                case 2:
                    dbTenth = dbTenth / 5.0;
                    break;
                case 3:
                    dbTenth = dbTenth / 2.5;
                    break;
                case 4:
                case 5:
                    dbTenth = dbTenth / 2.0;
                    break;
            }

            return true;
        }

        /// <summary>
        /// 得到数据的数量级（范围为-10~101）
        /// </summary>
        /// <param name="dbData">数据</param>
        /// <returns>数据的数量级</returns>
        public static int GetScaleEntries(double dbData)
        {
            // Scans upward from 10^-10 for the j with 10^j <= dbData < 10^(j+1), so 250 gives 2
            // and 0.05 gives -2.
            int j;

            //小于10^-10的数据按-10处理
            if (dbData < Math.Pow(10.0, -10.0))
            {
                return -10;
            }

            j = -10; //最小的数量级

            //查找满足10^j <= dbData < 10^(j+1)的j
            while (dbData < Math.Pow(10.0, j) || dbData >= Math.Pow(10.0, j + 1))
            {
                j++;
                // Values at or above 10^101, infinity included, stop the scan at 101; a NaN fails
                // every comparison and returns -10.
                if (j > 100)
                {
                    break;
                }
            }

            return j;
        }
        //通过传入的最大值和最小值，及刻度个数来得到刻度之间最密的间距，间距以平均值的形式均匀分开
        /// <summary>
        /// 得到刻度（等值插入）
        /// </summary>
        /// <param name="dbMin">最小值</param>
        /// <param name="dbMax">最大值</param>
        /// <param name="scaleCount">刻度个数</param>
        /// <param name="listCoordData">刻度数组</param>
        /// <returns>返回刻度</returns>
        public static double GetAutoCoordScale_SameAssign(double dbMin, double dbMax, int scaleCount, ref List<double> listCoordData)  
        {
            double dbEpsilon; //差值
            double dbVal;//中间量
            double dbScale;//刻度（返回值）
            double dbLow, dbHigh;//排序后的最小值和最大值
            int i;//刻度序号
            
            const double dbTolerance = 0.0000001f;

            //坐标轴排序
            dbLow = dbMin;
            dbHigh = dbMax;
            CompareDblData(ref dbHigh, ref dbLow);

            //计算坐标轴长度
            dbEpsilon = (dbHigh - dbLow);

            // The step is the sorted range split evenly, so 0..10 with scaleCount 4 gives 2.5 and
            // the ticks 0, 2.5, 5, 7.5, 10, which is scaleCount + 1 values.
            dbScale = dbEpsilon / scaleCount;

            //分配坐标刻度
            listCoordData.Clear();

            if (dbEpsilon > dbTolerance)
            {
                for (i = 0; i <= scaleCount; i++)
                {
                    dbVal = dbLow + dbScale * i;
                    listCoordData.Add(dbVal);
                }
            }
            else
            {
                // A near-zero range gets just the two bounds in their given order, while the
                // returned step is still that tiny range divided by scaleCount.
                listCoordData.Add(dbMin);
                listCoordData.Add(dbMax);
            }

            return dbScale;
        }

        //零刻度算法
        //坐标轴跨0时，刻度从0开始向两边分配；否则等值插入刻度
        /// <summary>
        /// 产生包含零刻度的坐标刻度
        /// </summary>
        /// <param name="dbMin">最小值</param>
        /// <param name="dbMax">最大值</param>
        /// <param name="scaleCount">刻度数</param>
        /// <param name="listCoordData">刻度数组</param>
        /// <returns>刻度之间的差值</returns>
        public static double GetAutoCoordScale_ZeroScale(double dbMin, double dbMax, int scaleCount, ref List<double> listCoordData)
        {
            double dbScale;//刻度范围
            double dbEpsilon, dbVal;//最大值和最小值之间的差值
            double dbLow, dbHigh;//排序后的最小值和最大值
            int i, nZero;

            //两个刻度之间的最小距离
            const double dbTolerance = 0.00001;

            dbLow = dbMin;
            dbHigh = dbMax;
            CompareDblData(ref dbHigh, ref dbLow);

            dbEpsilon = dbHigh - dbLow;

            dbScale = dbEpsilon / scaleCount;

            // The product is negative only for strictly opposite signs; a bound of exactly 0 takes
            // the even-spacing path, whose end already lands on 0.
            if (dbHigh * dbLow < 0.0)
            {
                //创建的坐标元素清空
                listCoordData.Clear();

                //最小值到0之间的刻度
                nZero = (int)(Math.Abs(dbLow) / dbScale);
                listCoordData.Add(dbLow);

                // Ticks sit at whole multiples of the step counted down to 0 itself, and any tick
                // within 1e-5 of dbLow is dropped so that the bound is not repeated.
                for (i = nZero; i >= 0; i--)
                {
                    dbVal = 0.0 - dbScale * i;
                    if (System.Math.Abs(dbLow - dbVal) < dbTolerance)
                        continue;

                    listCoordData.Add(dbVal);
                }

                //0到最大值之间的刻度
                nZero = (int)(dbHigh / dbScale);

                for (i = 1; i <= nZero; i++)
                {
                    dbVal = 0.0 + dbScale * i;
                    if (System.Math.Abs(dbHigh - dbVal) < dbTolerance)
                        continue;

                    listCoordData.Add(dbVal);
                }

                // The end ticks may sit closer than one step: -3..7 with scaleCount 5 gives step 2
                // and the list -3, -2, 0, 2, 4, 6, 7.
                listCoordData.Add(dbHigh);

                return dbScale;
            }

            //创建的坐标元素清空
            listCoordData.Clear();

            // When the range does not cross zero, the same even spacing and degenerate fallback as
            // GetAutoCoordScale_SameAssign apply.
            if (dbEpsilon > 0.0000001f)
            {
                for (i = 0; i <= scaleCount; i++)
                {
                    dbVal = dbLow + dbScale * i;
                    listCoordData.Add(dbVal);
                }
            }
            else
            {
                listCoordData.Add(dbMin);
                listCoordData.Add(dbMax);
            }

            return dbScale;
        }
        #endregion
    }
}
