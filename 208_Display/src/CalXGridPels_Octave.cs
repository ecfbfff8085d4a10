/*
 * Places vertical grid lines on the inner boundaries between equal-width octave bands, one band
 * for each entry in m_LineCoordData. It draws no lines when the bands would be narrower than 20
 * pixels.
 */
using System.Drawing;
using System.Runtime.CompilerServices;


namespace Display
{
    public class CalXGridPels_Octave : CalXGridPels
    {
        public LineCoordData m_LineCoordData;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalGridPels()
        {
            m_PelsPosition.m_aXGridPels.Clear();
            m_PelsPosition.m_vecXPSLine.Clear();

            // Starting at 1 and stopping before nCounts skips both outer edges, so n bands give
            // n-1 lines. For example, a width of 300 with 6 bands gives lines at left+50 through
            // left+250.
            int nCount = 1;
            int nLineWidth = m_LineArea.GetGraphWidth();
            int nCounts = m_LineCoordData.Length;
            float blockWidth = nLineWidth / (float)nCounts;

            if (blockWidth < 20)
            {
                return;
            }
            while (nCount < nCounts)
            {

                Point aPoint = Point.Empty;
                aPoint.X = (int)(m_LineArea.GetFGraphLeft() + nCount * blockWidth);
                aPoint.Y = m_LineArea.GetFGraphBottom();
                m_PelsPosition.m_aXGridPels.Add(aPoint);
                m_PelsPosition.m_vecXPSLine.Add(true);
                nCount++;

            }

        }
    }
}
