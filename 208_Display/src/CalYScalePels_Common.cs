/*
 * Computes the vertical tick positions from the scale values, using the assigned scale method with
 * the first value as the minimum and the bottom edge as the origin.
 */
using System.Drawing;

namespace Display
{
    //竖轴 普通线性坐标
    public class CalYScalePels_Common : CalYScalePels
    {
        public override void CalYPels()
        {
            int nCount = 0;
            int nTop, nLeft, nRight;
            int nScaleLength = 4;

            double dbAvgUnit, dbRatio;
            int i = 0;

            m_PelsPosition.m_aCoordScalePelsY.Clear();

            nCount = m_PelsPosition.m_aCoordScaleY.Count;
            if (0 == nCount)
                return;

            dbRatio = m_Information.m_dbSingleRatioY;

            nTop = m_SingleLineArea.GetFGraphTop();
            nLeft = m_SingleLineArea.GetFGraphLeft();
            nRight = m_SingleLineArea.GetFGraphRight();

            Point ptPoint = new Point();

            int nBottom = m_SingleLineArea.GetFGraphBottom();
            // The first scale value is the minimum, so it lands exactly on the bottom.
            dbAvgUnit = m_PelsPosition.m_aCoordScaleY[0];

            ptPoint = Point.Empty;

            int nScalePels;
            for (i = 0; i < nCount; i++)
            {
                nScalePels = m_CalScaleMethod.GetCoordScalePels(m_PelsPosition.m_aCoordScaleY[i], dbAvgUnit, dbRatio, nBottom);
                // The last tick is pinned to the top: linear, ratio 2, bottom 400, top 200, values
                // 0, 50, 100 give 400, 300, 200.
                ptPoint.Y = (i == nCount - 1) ? nTop : nScalePels;

                // Any tick computed above the top edge is clamped to it.
                if (ptPoint.Y < nTop)
                {
                    ptPoint.Y = nTop;
                }

                ptPoint.X = nLeft - nScaleLength;
                m_PelsPosition.m_aCoordScalePelsY.Add(ptPoint);
            }
        }
    }
}
