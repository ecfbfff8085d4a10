/*
 * Computes statistics for a time curve over the index range between the first two cursor
 * positions. Unless the direction flag hands the work to CalJumpDataMaxMin, it clamps and orders
 * the cursor indices and runs the inherited max, min, average and Vir calculations. It then fills
 * several m_fltStatValue entries: MiddleData.m_CalSpeedDisplace divided by the range duration, a
 * CalArea result, a CalcHunXiang value for one signal type, and a remainder of two entries picked
 * by MiddleData.m_TowStat.
 */
using Algorithm;
namespace Display
{
    #region 类定义
    /// <summary>
    /// 类名：CalTimeDblCursorStatInfo
    /// 创建日期：2008-04-
    /// 类说明：         
    ///         包含下列标题统计项:  
    ///               平均值 最大值  最小值  峰峰值   瞬时值相位 这几个统计项
    /// 修改记录：
    ///日    期        版本    修改人  修改内容
    ///2008-07-28        v1.0            文件创建 
    /// 
    ///</summary>
    public class CalTimeDblCursorStatInfo : CalTimeStatInfo
    {        
        public override void GetStatInfo()
        {
            int nNumber;
            long nStart;
            long nEnd;
            long TempBegin;
            bool bCalResult;
            
            double m_fltTimes;

            if (null == m_LineCoordData)
            {
                return;
            }
            if (null == m_Information)
            {
                return;
            }
            // When the direction flag is set, CalJumpDataMaxMin does all the work and none of the
            // steps below run.
            if (m_PelsPosition.m_bDirection == true)
            {
                CalJumpDataMaxMin();
                return;
            }

            nNumber = m_LineCoordData.Length;
            if (0 == nNumber)
            {
                return;
            }
            m_Cal.Delta = m_LineCoordData.m_dbDelta;
            m_Condition.m_Cursor.GetCursorCount();
            // Both indices are clamped into 0 to nNumber - 1 and swapped if reversed: with 100
            // points, cursors at 120 and -5 become 99 and 0, giving the range 0 to 99.
            nStart = m_Condition.m_Cursor.GetCursorPos(0);
            nEnd = m_Condition.m_Cursor.GetCursorPos(1);

            //边界
            if (nStart <= 0)
            {
                nStart = 0;
            }
            if (nStart >= nNumber)
            {
                nStart = nNumber - 1;
            }
            if (nEnd < 0)
            {
                nEnd = 0;
            }
            if (nEnd >= nNumber)
            {
                nEnd = nNumber - 1;

            }
            if (nStart > nEnd)
            {
                TempBegin = nStart;

                nStart = nEnd;
                nEnd = TempBegin;
            }

            bCalResult = CalMaxMinAve(nStart, nEnd, m_LineCoordData.m_aYLineCoordData);
            CalVirAndOtherInfo(nStart, nEnd, m_LineCoordData.m_aYLineCoordData);
            // Max, min and average are copied from m_Cal only when CalMaxMinAve returns false.
            if (bCalResult == false)
            {
                m_Information.m_fltValueMax = m_Cal.m_fltValueMax;
                m_Information.m_fltValueMin = m_Cal.m_fltValueMin;
                m_Information.m_fltValueAve = m_Cal.m_fltValueAve;
            }

            // The duration counts both ends: indices 0 to 99 with a delta of 0.001 give 100
            // samples and 0.1.
            m_fltTimes = (nEnd - nStart + 1) * m_LineCoordData.m_dbDelta;
            m_Information.m_fltStatValue[22] = MiddleData.m_CalSpeedDisplace / m_fltTimes;

            // Entry 15 is reset first so that a disabled item reads 0 rather than an earlier
            // result.
            m_Information.m_fltStatValue[15] = 0;
            if (m_Condition.m_bStatItem[15] == true)
            {                    
                 m_Information.m_fltStatValue[15] = CalArea(nStart, nEnd, m_LineCoordData.m_dbDelta, m_LineCoordData.m_aYLineCoordData);
            }
            m_Information.m_fltStatValue[16] = 0;

            if (m_Condition.m_bStatItem[23] == true && m_Condition.m_YSignalType == 101)
            {
                m_Information.m_fltStatValue[23] = Algorithm.CalStatInfo.CalcHunXiang(nStart, nEnd, m_LineCoordData.m_aYLineCoordData);
            }
            ValueToArray();

            if (m_Condition.m_bStatItem[24] == true)
            {
                // Entry 24 is written after ValueToArray has run; without exactly two indices in
                // m_TowStat it is left unchanged.
                if (MiddleData.m_TowStat.Count != 2)
                {
                    return;
                }
                // 角度 相位差
                if (0 == m_Information.m_fltStatValue[MiddleData.m_TowStat[0]])
                {
                    m_Information.m_fltStatValue[24] = 0;
                }
                else
                {
                    // A zero divisor yields 0; otherwise the result is the floating-point
                    // remainder, whose sign follows the dividend, e.g. 370 % 360 gives 10.
                    m_Information.m_fltStatValue[24] = m_Information.m_fltStatValue[MiddleData.m_TowStat[1]] % m_Information.m_fltStatValue[MiddleData.m_TowStat[0]];
                }
            }
        }

        /// <summary>
        /// 函 数 名：CalArea(long nStart, long nEnd, double dbDelta, float[] pYLineCoordData)
        /// 功    能：计算游标区间内曲线与区间最小值之间的面积
        /// 算法实现：          
        /// 全局变量：
        /// 输入参数：
        ///           nStart  游标的开始逻辑量
        ///           nEnd    游标的结束逻辑量
        ///           dbDelta 坐标周期
        ///           pYLineCoordData 线数据体
        /// 返 回 值：num = sum1 - sum2
        ///           其中sum1为坐标数据线段与横轴之间所围成区域面积总和，
        ///           sum2为以区间最小值为高、游标区间为宽的矩形的面积
        /// 修改记录：
        ///日     期        版本     修改人         修改内容
        ///2008-08-04        v1.0                文件创建
        /// </summary>
        protected double CalArea(long nStart, long nEnd, double dbDelta, float[] pYLineCoordData)
        {
            double num = 0.0;
            float A;
            // Returns 0 when the range is empty or reversed, the array has fewer than two points,
            // or nEnd lies past its end.
            if (nStart >= nEnd)
            {
                return num;
            }
            if (pYLineCoordData.Length > 1)
            {
                if (pYLineCoordData.Length > nEnd)
                {
                    A = pYLineCoordData[nStart];
                    // Each pass adds a pair of neighbours for the trapezoid rule and tracks the
                    // minimum over nStart to nEnd, seeded with the first value. For y = 1, 3, 2
                    // over 0 to 2 with delta 1, the sum 9 gives 4.5, and the minimum 1 removes a
                    // 1-by-2 rectangle, returning 2.5.
                    for (long i = nStart; i < nEnd; i++) // 累和 求多边形与两坐标轴围成的面积
                    {
                        num += pYLineCoordData[i]+ pYLineCoordData[i+1];
                        if (A > pYLineCoordData[i + 1])
                        {
                            A = pYLineCoordData[i + 1];
                        }
                    }
                     //减去以最小值为高的矩形面积
                    num = num * dbDelta / 2 - A * (nEnd - nStart) * dbDelta;               
                }
                else
                {
                    return num;
                }                
            }
            return num;
        }
    }
    #endregion
}
