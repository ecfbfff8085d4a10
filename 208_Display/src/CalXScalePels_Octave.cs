/*
 * Computes tick positions for a band chart: the graph width is split into one slot per data item,
 * and each tick sits at its slot's centre.
 */
using System.Drawing;

namespace Display
{
    public class CalXScalePels_Octave : CalXScalePels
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

            for (i = 0; i < nCount; i++)
            {
                ptPoint = Point.Empty;

                // Offset by half a slot: width 300 with 3 bands gives 100 px slots and ticks at
                // left+50, 150 and 250.
                ptPoint.X = (int)(m_SingleLineArea.GetFGraphLeft() + (i + 0.5) * fAvgPels);
                ptPoint.Y = m_SingleLineArea.GetFGraphBottom() + nScaleLength;

                m_PelsPosition.m_aCoordScalePelsX.Add(ptPoint);
            }
        }
    }
}
