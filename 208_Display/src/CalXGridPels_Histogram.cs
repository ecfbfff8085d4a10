/*
 * Places vertical grid lines at the edges of equal-width histogram bars across the graph. It
 * divides the graph width by the number of entries in m_LineCoordData. When there are no entries,
 * or the bars would be narrower than 20 pixels, it leaves the lists empty.
 */
using System.Drawing;
using System.Runtime.CompilerServices;


namespace Display
{
    public class CalXGridPels_Histogram : CalXGridPels
    {
        public LineCoordData m_LineCoordData;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalGridPels()
        {
            m_PelsPosition.m_aXGridPels.Clear();
            m_PelsPosition.m_vecXPSLine.Clear();
            int nCount = 0;
            int nTotal = m_LineCoordData.Length;
            if(nTotal == 0)
            {
                return;
            }

            int nLineWidth = m_LineArea.GetGraphWidth();
            float blockWidth = nLineWidth / (float)nTotal;
            if (blockWidth < 20)
            {
                return;
            }

            // The `<=` test also adds the right edge, so n bars give n+1 lines. For example, a
            // width of 400 with 10 entries gives 40-pixel bars and 11 lines, from left to
            // left+400.
            while (nCount <= nTotal)
            {
                Point aPoint = Point.Empty;
                // The product is computed as a float before truncation, so rounding errors don't
                // build up from bar to bar.
                aPoint.X = (int)(m_LineArea.GetFGraphLeft() + nCount * blockWidth);
                aPoint.Y = m_LineArea.GetFGraphBottom();
                m_PelsPosition.m_aXGridPels.Add(aPoint);
                m_PelsPosition.m_vecXPSLine.Add(true);
                nCount++;

            }

        }

    }
}
