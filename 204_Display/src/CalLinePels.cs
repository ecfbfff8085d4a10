/*
 * Holds the shared objects a line renderer works on and converts reference lines into screen
 * points. The per-curve pixel work is left to virtual hooks, whose base bodies do nothing or
 * return null, false or an empty array. CalReferenceLinePels takes the x range from
 * m_Condition.m_Scale and clips each polyline in m_MiddleData.m_ReferenceLineInfo to it,
 * interpolating edge points. It maps every kept point through m_CalXPels and m_CalYPels and adds
 * one Point array per line to m_PelsPosition.m_ReferenceLinePels. m_CalXPels is used without a
 * check, so it must be assigned first.
 */
#define DEBUG
#define TRACE

using System;
using System.Drawing;//Point类
using System.Collections.Generic;


namespace Display
{
    /// <summary>
    /// 计算线条的屏幕位置数据类
    /// </summary>
    public class CalLinePels
    {
        /// <summary>
        /// 在x轴为线性时计算X轴的屏数据，包括：
        /// 1-计算X轴的点的屏幕坐标；
        /// 2-计算X轴的一些参数：X轴方向上点的个数，获取的数据实际的开始位置，获取的数据实际的终止位置，获取的数据实际的终止位置等等。
        /// </summary>
        public CalXPels m_CalXPels;
        /// <summary>
        /// 计算Y轴的屏数据类，包括：
        /// 1-计算Y轴的点的屏幕坐标；
        /// 2-计算Y轴的一些参数信息：X轴方向上点的个数，获取的数据实际的开始位置，获取的数据实际的终止位置，获取的数据实际的终止位置等等。
        /// </summary>
        public CalYPels m_CalYPels = new CalYPels();
        /// <summary>
        /// 曲线位置数据
        /// </summary>
        public PelsPosition m_PelsPosition;
        /// <summary>
        /// 各种条件数据
        /// </summary>
        public Condition m_Condition;
        /// <summary>
        /// 线坐标数据类，共享类
        /// </summary>
        public LineCoordData m_LineCoordData;
        /// <summary>
        /// /共享区类
        /// </summary>
        public SingleLineArea m_LineArea = new SingleLineArea();
        /// <summary>
        /// 保存数据，参考线等
        /// </summary>
        public MiddleData m_MiddleData;
        /// <summary>
        /// /增量模式下是否需要偏移标志位
        /// </summary>
        public bool m_bUseDelta;
        /// <summary>
        /// Base body does nothing; derived classes supply the curve pixel calculation.
        /// </summary>
        public virtual void CalLinePelsData()
        { }
        /// <summary>
        /// 读取参考线的屏幕显示数据
        /// </summary>
        public void CalReferenceLinePels()
        {
            double dbMinX, dbMaxX;
            int nReferenceLine;//参考线的数量
            List<DbPOS> dataList, pInLine;
            bool bStart;
            int nPos;
            double y;
            DbPOS point;
            Point[] drawPoint;
            int i;
            // A missing shared object returns before the clear below, so m_ReferenceLinePels keeps
            // its old content.
            if (m_Condition == null)
            {
                return;
            }
            if (m_MiddleData == null)
            {
                return;
            }
            if (m_PelsPosition == null)
            {
                return;
            }
            // Cleared before the m_DrawReferenceLine test, so turning reference lines off also
            // removes the previously computed ones.
            m_PelsPosition.m_ReferenceLinePels.Clear();
            if (m_MiddleData.m_DrawReferenceLine == false)
                return;
            dbMinX = m_Condition.m_Scale.m_dbSingleMinX;
            dbMaxX = m_Condition.m_Scale.m_dbSingleMaxX;

            // One array is added per reference line, in m_ReferenceLineInfo order, even when
            // clipping leaves it empty.
            for (nReferenceLine = 0; nReferenceLine < m_MiddleData.m_ReferenceLineInfo.Count; nReferenceLine++)
            {
                dataList = new List<DbPOS>();
                pInLine = m_MiddleData.m_ReferenceLineInfo[nReferenceLine].Points;
                // bStart stays true until the first point at or right of dbMinX has been emitted,
                // and it decides whether an edge point at dbMinX is still owed.
                bStart = true;
                // Points are taken in ascending x, since the loop stops at the first point past
                // dbMaxX. For example, with range 0..10 and points (-2,0),(2,4),(12,14), the
                // output is (0,2),(2,4),(10,12).
                for (nPos = 0; nPos < pInLine.Count; nPos++)
                {
                    if (pInLine[nPos].x < dbMinX)
                    {
                        // A point left of the range is never kept itself. Only when its successor
                        // lies right of dbMinX is the segment cut at dbMinX: (-2,0) to (2,4) gives
                        // y = 2*4/4 + 0 = 2.
                        if (bStart && (nPos + 1 < pInLine.Count) && (pInLine[nPos + 1].x > dbMinX))
                        {
                            y = (dbMinX - pInLine[nPos].x) *
                                (pInLine[nPos + 1].y - pInLine[nPos].y) /
                                (pInLine[nPos + 1].x - pInLine[nPos].x) +
                                pInLine[nPos].y;
                            point = new DbPOS();
                            point.x = dbMinX;
                            point.y = y;
                            dataList.Add(point);
                            bStart = false;
                        }
                        continue;
                    }
                    else if (pInLine[nPos].x > dbMaxX)
                    {
                        // Cuts at dbMaxX from the previous point: (2,4) to (12,14) gives y =
                        // 8*10/10 + 4 = 12. The cut is skipped when the previous point sat exactly
                        // on dbMaxX, because that point was already kept. If the first point is
                        // already past dbMaxX, the line stays empty.
                        if ((nPos > 0) && (pInLine[nPos - 1].x != dbMaxX))
                        {
                            y = (dbMaxX - pInLine[nPos - 1].x) *
                                (pInLine[nPos].y - pInLine[nPos - 1].y) /
                                (pInLine[nPos].x - pInLine[nPos - 1].x) +
                                pInLine[nPos - 1].y;
                            DbPOS nextPoint = new DbPOS();
                            nextPoint.x = dbMaxX;
                            nextPoint.y = y;
                            dataList.Add(nextPoint);
                        }
                        break;
                    }
                    else if (bStart == false)
                    {
                        dataList.Add(pInLine[nPos]);
                    }
                    else
                    {
                        // For the first point in range, a point exactly on dbMinX is kept as is.
                        // Otherwise an edge point is interpolated from the previous point, or the
                        // point is kept when it starts the list.
                        bStart = false;
                        if (pInLine[nPos].x == dbMinX)
                        {
                            dataList.Add(pInLine[nPos]);
                        }
                        else if (nPos > 0)
                        {
                            y = (dbMinX - pInLine[nPos - 1].x) *
                                (pInLine[nPos].y - pInLine[nPos - 1].y) /
                                (pInLine[nPos].x - pInLine[nPos - 1].x) +
                                pInLine[nPos - 1].y;
                            point = new DbPOS();
                            point.x = dbMinX;
                            point.y = y;
                            dataList.Add(point);
                        }
                        else
                        {
                            dataList.Add(pInLine[nPos]);
                        }
                    }
                }

                // Point is a value type, so the new array holds zeroed elements whose X and Y are
                // set in place.
                drawPoint = new Point[dataList.Count];

                for (i = 0; i < dataList.Count; i++)
                {
                    drawPoint[i].X = m_CalXPels.GetXAxisScreenPosition(dataList[i].x);
                    drawPoint[i].Y = m_CalYPels.GetYAxisScreenPosition(dataList[i].y);

                }
                m_PelsPosition.m_ReferenceLinePels.Add(drawPoint);
            }
        }

        /// <summary>
        /// 根据参数计算单行的象素位置（使用float类型的数据）
        /// </summary>
        /// <param name="nStartPos">数据起始位置</param>
        /// <param name="aXData">X方向的数据数组</param>
        /// <param name="aYData">Y方向的数据数组</param>
        /// <param name="aSamplePelsData">计算返回的数据数组</param>
        /// <returns>true-成功；false-失败</returns>
        public virtual bool CalSamplePelsData(int nStartPos, float[] aXData, float[] aYData, out Point[] aSamplePelsData)
        {
            // The base version outputs null and returns false, so callers must check the result
            // before using the array.
            aSamplePelsData = null;
            return false;
        }

        /// <summary>
        /// 根据参数计算单行的象素位置（使用double类型的数据）
        /// </summary>
        /// <param name="nStartPos">数据起始位置</param>
        /// <param name="aXData">X方向的数据数组</param>
        /// <param name="aYData">Y方向的数据数组</param>
        /// <param name="aSamplePelsData">计算返回的数据数组</param>
        /// <returns>true-成功；false-失败</returns>
        public virtual bool CalSamplePelsData(int nStartPos, float[] aXData, double[] aYData, out Point[] aSamplePelsData)
        {
            aSamplePelsData = null;
            return false;
        }


        /// <summary>
        /// 根据参数计算单行的象素位置（使用float类型的数据）
        /// </summary>
        /// <param name="nStartPos">数据起始位置</param>
        /// <param name="aXData">X方向的数据数组</param>
        /// <param name="aYData">Y方向的数据数组</param>
        /// <param name="aZData">Z方向的数据数组</param>
        /// <param name="aTimeData">时间方向的数据数组</param>
        /// <param name="aSamplePelsData">计算返回的数据数组</param>
        public virtual void CalSamplePelsData(int nStartPos, float[] aXData, float[] aYData, float[] aZData, float[] aTimeData, out Point[] aSamplePelsData)
        {
            // This overload returns nothing, so a caller can only see the missing result through
            // the null array.
            aSamplePelsData = null;
        }


        /// <summary>
        /// 计算出方向数据信息
        /// </summary>		
        public virtual void CalLineDirectionPelsData()
        { }

        /// <summary>
        /// 根据参数计算单行的象素位置数据
        /// </summary>
        /// <param name="nStartPos">数据起始位置</param>
        /// <param name="aData">需要计算的数据</param>
        /// <param name="aSamplePelsData">Point数组，用于接受计算出来的单一线条的象素位置数据</param>			
        public virtual void CalDirectionSamplePelsData(int nStartPos, Algorithm.JUMPDATA[] aData, out PointF[] aSamplePelsData)
        {
            // Unlike the Point[] hooks, the base outputs an empty array rather than null, so
            // callers can iterate it directly.
            aSamplePelsData = new PointF[0];
        }

    }
}
