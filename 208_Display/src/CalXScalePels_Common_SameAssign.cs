/*
 * Spreads the horizontal ticks evenly over the graph width, ignoring their values, and places each
 * one just below the graph bottom.
 */
using System.Drawing;

namespace Display
{
    //横轴 Raman拉曼图 独特的等间距
    public class CalXScalePels_Common_SameAssign : CalXScalePels
    {
        public override void CalXPels()
        {
            int nCount, nAvgPels;
            int nScaleLength = 4;
            System.Drawing.Point ptPoint = new Point();
            int i = 0;

            nCount = m_PelsPosition.m_aCoordScaleX.Count;
            m_PelsPosition.m_aCoordScalePelsX.Clear();
            // Integer division: width 600 with 4 ticks gives 200 px, so ticks sit at left+0, 200,
            // 400 and 600; a single tick gets spacing 0.
            nAvgPels = (nCount > 1) ? m_SingleLineArea.GetGraphWidth() / (nCount - 1) : 0;

            for (i = 0; i < nCount; i++)
            {
                ptPoint = Point.Empty;

                ptPoint.X = m_SingleLineArea.GetFGraphLeft() + i * nAvgPels;
                ptPoint.Y = m_SingleLineArea.GetFGraphBottom() + nScaleLength;

                m_PelsPosition.m_aCoordScalePelsX.Add(ptPoint);
            }
        }
    }
}
