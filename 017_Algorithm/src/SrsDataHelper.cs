/*
 * Builds the frequency (X) axis of an SRS curve and converts acceleration values to velocity or
 * displacement. Frequencies grow geometrically, each point being the previous one times
 * 2^(1/octave); whenever a power of ten (10, 100, …) falls strictly between two successive points,
 * it is inserted and the series restarts from it. GetSrsDataCount applies that rule up to a high
 * boundary, GetSrsXData fills an array of a given length with the same rule, and its overload
 * copies a window out of the full array.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    internal class SrsDataHelper
    {
        
        /// <summary>
        /// 获得SRS曲线的X轴数据
        /// </summary>
        /// <param name="totalDataCount">数据的数量，X轴数据取这个数量的值</param>
        /// <param name="LowBoundary">下边界/频谱图起始频率</param>
        /// <param name="octave">频率的倍增为2^(1/octave)</param>
        /// <returns></returns>
        public static void GetSrsXData(int totalDataCount, float LowBoundary, float octave, ref float[] pXData)
        {
            int nDataCount = totalDataCount;
            float minXval = LowBoundary;
            float fOctave = octave;

            pXData = new float[nDataCount];

            float baseVaclue = minXval;
            int index = 0;


            // Example with LowBoundary 8 and octave 1: 8, then 10 is inserted between 8 and 16,
            // the series restarts at 10 giving 20, 40, 80, then 100 is inserted between 80 and
            // 160.
            for (int i = 0; i < nDataCount; )
            {
                float d1 = GetXValue(baseVaclue, index, fOctave);
                float d2 = GetXValue(baseVaclue, index + 1, fOctave);

                pXData[i] = d1;
                i++;
                index++;

                bool bInsertNumber = IsNeedReplace(d1, d2, out double dRet);

                // Here i has already advanced, so this just checks a slot is left; if not, the
                // power of ten is dropped and the loop ends.
                if (bInsertNumber && (i + 1) <= nDataCount)
                {
                    pXData[i] = (float)dRet;
                    i++;
                    baseVaclue = (float)dRet;
                    // Restarting at index 1 makes the next point base times one step, so the
                    // inserted value is not written twice.
                    index = 1;
                }
            } 
        }





        /// <summary>
        /// 根据min 和octave 计算出一个数据
        /// </summary>
        /// <param name="min"></param>
        /// <param name="index"></param>
        /// <param name="fOctave"></param>
        /// <returns></returns>
        private static float GetXValue(float min, int index, float fOctave)
        {
            return (float)(min * Math.Pow(2, index / fOctave));
        }

        /// <summary>
        /// 是否包含倍频10的次方数，若包含则需要插入该数据
        /// </summary>
        /// <param name="frontValue">10的次方数前面的数据</param>
        /// <param name="backValue">10的次方数后面的数据</param>
        /// <returns></returns>
        private static bool IsNeedReplace(float frontValue, float backValue , out double val)
        {
            val = 0.0;
            double pown = 10;
            // Starts at 10^1, so 1 is never inserted, and the strict comparisons skip a point that
            // already equals a power of ten.
            int index = 1;
            while(true)
            {
                pown = Math.Pow(10, index);
                if (pown > frontValue && pown < backValue)
                {
                    val = pown;
                    return true;
                }

                if (pown >= backValue)
                {
                    break;
                }

                index++;
            }

            return false;
        }


        /// <summary>
        /// 计算起始点为iStart， 数量为hCount的数据的x数据
        /// </summary>
        /// <param name="iStart"></param>
        /// <param name="nCount"></param>
        /// <param name="lstXData"></param>
        public static long GetSrsXData(long iStart, long nCount, int totalDataCount, float LowBoundary, float octave, 
            ref float[] lstXData)
        {
            float[] pXData = null;

            // 该数据的频率x轴数据
            SrsDataHelper.GetSrsXData(totalDataCount, LowBoundary, octave, ref pXData);

            // Positions past the end of the full axis stay 0, and the method returns nCount
            // whether or not they were filled.
            lstXData = new float[nCount];

            for (int i = 0; i < nCount; i++)
            {
                long index = iStart + i;
                if (pXData.Length > index)
                {
                    lstXData[i] = pXData[index];
                }
            }

            return nCount;
        }

        /// <summary>
        /// Works in place: the input array is overwritten and returned. dataType 0 leaves values
        /// unchanged, 1 gives velocity, and any other value gives displacement. xData must be at
        /// least as long as the input.
        /// </summary>
        public static float[] GetSrsData(int dataType, float[] jiasuDuData, float[] xData)
        {
            for (int i = 0; i < jiasuDuData.Length; i++)
            {
                float y = jiasuDuData[i];
                float x = xData[i];

                if (dataType == 1)
                {
                    // 如果是速度数据
                    double val = GetSudu(y, x);

                    y = (float)val;
                }
                else if (dataType != 0)
                {
                    // 如果是位移数据， 速度再除以 2 * PI * x
                    double dVal = GetSudu(y, x);
                    // Example: y 1 at x 10 gives velocity 1 / 62.83 × 9.8 ≈ 0.156, and
                    // displacement ≈ 0.156 / 62.83 ≈ 0.00248. At x 0 the division yields infinity
                    // or NaN.
                    dVal /= 6.283185307179586 * x;
                    y = (float)dVal;
                }

                jiasuDuData[i] = y;
            }

            return jiasuDuData;
        }



        /// <summary>
        /// 获得速度
        /// </summary>
        /// <param name="jiaSuDu"></param>
        /// <param name="xVal"></param>
        /// <returns></returns>
        private static double GetSudu(float jiaSuDu, float xVal)
        {
            return (jiaSuDu / (6.283185307179586 * xVal)) * 9.8;
        }





        /// <summary>
        /// 获得SRS数据点的个数
        /// </summary>
        /// <param name="LowBoundary"></param>
        /// <param name="highBoundary"></param>
        /// <param name="octave"></param>
        /// <returns></returns>
        public static int GetSrsDataCount(float LowBoundary, float highBoundary, float octave)
        {
            List<float> list = new List<float>();
            float baseVaclue = LowBoundary;
            int index = 0;

            while (true)
            {
                // The count stops on the first point at or above highBoundary, so that point is
                // included. With LowBoundary 8, highBoundary 50 and octave 1 the list is 8, 10,
                // 20, 40, 80, giving 5.
                if (list.Count != 0 && !(list[list.Count - 1] < highBoundary))
                {
                    return list.Count;
                }

                float d1 = GetXValue(baseVaclue, index, octave);
                float d2 = GetXValue(baseVaclue, index + 1, octave);
                list.Add(d1);
                index++;

                bool bInsertNumber = IsNeedReplace(d1, d2, out double dRet);
                // 说明有倍频n * 10这个数据
                if (bInsertNumber && list[list.Count - 1] < highBoundary)
                {
                    list.Add((float)dRet);
                    baseVaclue = (float)dRet;
                    index = 1;
                }
            }
        }
    }
}
