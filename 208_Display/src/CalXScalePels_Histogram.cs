/*
 * Computes tick positions for a vertical bar chart: the graph width is split into one slot per
 * data item, and a tick is placed on every slot boundary.
 */
using System.Drawing;

namespace Display
{
    //垂直Bar图
    public class CalXScalePels_Histogram : CalXScalePels
    {
        public LineCoordData m_LineCoordData;

        public override void CalXPels()
        {
            int nCount = 0;
            int nScaleLength = 4;

            float fAvgPels = 0;
            int i = 0;
            Point ptPoint = new Point();
            m_PelsPosition.m_aCoordScalePelsX.Clear();
            nCount = m_LineCoordData.Length;
            if (0 != nCount)
                fAvgPels = (float)m_SingleLineArea.GetGraphWidth() / nCount;
            else
                return;

            // Runs to nCount inclusive, giving nCount+1 edges: width 500 with 5 bars gives ticks
            // at left+0, 100, … 500.
            for (i = 0; i <= nCount; i++)
            {
                ptPoint = Point.Empty;

                ptPoint.X = (int)(m_SingleLineArea.GetFGraphLeft() + i * fAvgPels);
                ptPoint.Y = m_SingleLineArea.GetFGraphBottom() + nScaleLength;

                m_PelsPosition.m_aCoordScalePelsX.Add(ptPoint);
            }
        }
    }
}
