/*
 * Converts the samples in m_aValrolorYLineCoordData into screen points for a time-based line and
 * stores them in m_PelsPosition.m_aLinePelsData. CalLinePelsData first needs the X and Y pixel
 * calculators, the position holder, the coordinate data and the scale to be set, then refreshes
 * the reference lines. A series of up to 2000 samples maps each sample to one point. A longer
 * series is cut into buckets sized from ScreenDataCount, and each bucket is reduced to its low and
 * its high.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows;
using Display;
using Algorithm;
using Point = System.Drawing.Point;

namespace Display
{
    /// <summary>
    /// Same as the single-series drawing, but reads m_aValrolorYLineCoordData and has no direction
    /// branch.
    /// </summary>
    public class CalTimeLinePels_DoubleInstant : CalTimeLinePels_DoubleBoundary
    {

        ///用连续的直线点，将接口传来的采样点连接起来模拟曲线
        public override void CalLinePelsData()
        {
            // If any collaborator is missing, the method returns without touching m_aLinePelsData,
            // so the earlier points stay in place.
            if (m_CalXPels == null || m_CalYPels == null || m_PelsPosition == null || m_LineCoordData == null)
            {
                return;
            }
            if (m_Scale == null)
            {
                return;
            }
            // Reference lines are recalculated before the length check, so they are refreshed even
            // for an empty series.
            CalReferenceLinePels();

            long iScreenDataCount = m_LineCoordData.m_Position.ScreenDataCount; //每屏最大显示的采样点数

            long iLength = m_LineCoordData.Length;
            if (0 == iLength)
            {
                m_PelsPosition.m_aLinePelsData = new Point[0];
                return;
            }

            // The X of sample i is m_dbXFirstData + m_dbDataOffset + i * m_dbDelta, and both
            // branches build on this base.
            double dCoordX = m_LineCoordData.m_dbXFirstData + m_LineCoordData.m_dbDataOffset;
            List<Point> lstPoint = new List<Point>();

            // At 2000 samples or fewer, each sample becomes its own point in order, with no
            // reduction.
            if (iLength <= 2000)
            {
                //点到点的计算方式
                lstPoint = new List<Point>();

                //空采样区
                if (null != m_PelsPosition.m_lstPelsNoDataPos)
                {
                    // The no-data list is only emptied here and never filled, so no empty-sample
                    // regions are reported for this series.
                    m_PelsPosition.m_lstPelsNoDataPos.Clear();
                }

                for (long i = 0; i < iLength; i++)
                {
                    double dCoordX2 = dCoordX + m_LineCoordData.m_dbDelta * i;
                    lstPoint.Add(new Point(m_CalXPels.GetXAxisScreenPosition(dCoordX2), m_CalYPels.GetYAxisScreenPosition(m_LineCoordData.m_aValrolorYLineCoordData[i])));
                }
                m_PelsPosition.m_aLinePelsData = lstPoint.ToArray();
                return;
            }

            //以下使用新的曲线显示方式：分段取低点和高点
            double dPelsStep = iScreenDataCount / 2000d; //每段的采样点数
            lstPoint = new List<Point>();

            //空采样区
            if (null != m_PelsPosition.m_lstPelsNoDataPos)
            {
                m_PelsPosition.m_lstPelsNoDataPos.Clear();
            }

            // For example, ScreenDataCount 10000 gives a step of 5, so a 2500-sample series gives
            // 500 buckets and 1000 points. A series shorter than one step is forced to a single
            // bucket.
            int iNumber = (int)(iLength / dPelsStep);
            if (iNumber == 0)
            {
                iNumber = 1;
            }

            Algorithm.DPOS Lpos = new DPOS();   //低点
            Algorithm.DPOS Gpos = new DPOS();   //高点

            for (int iBoundary = 0; iBoundary < iNumber; iBoundary++)
            {
                // Bounds are truncated and the end is inclusive, so neighbouring buckets share a
                // boundary sample: with step 5, bucket 3 covers 15..20 and bucket 4 covers 20..25.
                // The last end is clamped to the final index.
                long iBeginPosition = (int)(iBoundary * dPelsStep);
                long iEndPosition = (int)((iBoundary + 1) * dPelsStep);
                if (iEndPosition >= iLength - 1)
                {
                    iEndPosition = iLength - 1;
                }

                double dCoordXPos = dCoordX + m_LineCoordData.m_dbDelta * iBeginPosition;
                // Both extremes start at the bucket's first sample, so a flat bucket yields that
                // sample twice.
                Gpos.x = dCoordXPos;
                Gpos.y = m_LineCoordData.m_aValrolorYLineCoordData[iBeginPosition];
                Lpos.x = dCoordXPos;
                Lpos.y = m_LineCoordData.m_aValrolorYLineCoordData[iBeginPosition];
                long iGposIndex = iBeginPosition;
                long iLposIndex = iBeginPosition;

                for (long k = iBeginPosition; k <= iEndPosition; k++)
                {
                    // Strict comparisons keep the earliest sample when a maximum or minimum value
                    // repeats.
                    if (m_LineCoordData.m_aValrolorYLineCoordData[k] > Gpos.y)
                    {
                        Gpos.x = dCoordXPos;
                        Gpos.y = m_LineCoordData.m_aValrolorYLineCoordData[k];
                        iGposIndex = k;
                    }
                    if (m_LineCoordData.m_aValrolorYLineCoordData[k] < Lpos.y)
                    {
                        Lpos.x = dCoordXPos;
                        Lpos.y = m_LineCoordData.m_aValrolorYLineCoordData[k];
                        iLposIndex = k;
                    }
                    // dCoordXPos follows the X of sample k, so each extreme records the time at
                    // which it occurred.
                    dCoordXPos += m_LineCoordData.m_dbDelta;
                }

                //按时间先后加入低点和高点
                if (iLposIndex <= iGposIndex)
                {
                    // The low occurred first, or both are the same sample, so it is added before
                    // the high and the line keeps time order.
                    lstPoint.Add(new Point(m_CalXPels.GetXAxisScreenPosition(Lpos.x), m_CalYPels.GetYAxisScreenPosition(Lpos.y)));
                    lstPoint.Add(new Point(m_CalXPels.GetXAxisScreenPosition(Gpos.x), m_CalYPels.GetYAxisScreenPosition(Gpos.y)));
                }
                else
                {
                    // The high occurred first in time, so it leads.
                    lstPoint.Add(new Point(m_CalXPels.GetXAxisScreenPosition(Gpos.x), m_CalYPels.GetYAxisScreenPosition(Gpos.y)));
                    lstPoint.Add(new Point(m_CalXPels.GetXAxisScreenPosition(Lpos.x), m_CalYPels.GetYAxisScreenPosition(Lpos.y)));
                }
            }
            // Each bucket adds exactly two points, giving 2 * iNumber points in total.
            m_PelsPosition.m_aLinePelsData = lstPoint.ToArray();
            return;
        }
    }
}
