/*
 * Draws the whole line in normal style, then redraws each range listed in
 * m_LineCoordData.m_DrawDataInfo over it in selected style, both through DrawDesultoryLine without
 * cut points. Unlike the base class, no reference line or direction mark is drawn.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Drawing.Drawing2D;
using Display;
using Algorithm;

namespace Display
{
    public class DrawLine_VA : DrawLine_Stat
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawLine(Graphics graph)
        {
            Pen linePen = null;
            // initialize the pen
            linePen = new Pen(m_Graph.GetLineColor(), m_Graph.m_BoldLine);
            Point[] linePels = m_PelsPosition.m_aLinePelsData;
            DrawDesultoryLine(graph, linePen, linePels, false, false);

            // draw all dash lines
            for (int i = 0; i < m_LineCoordData.m_DrawDataInfo.Count; i++)
            {
                List<Point> aDrawLoopPels = new List<Point>();
                int perDataCount = (int)m_LineCoordData.m_DrawDataInfo[i].nPerDataCount;
                for (int j = 0; j < perDataCount; j++)
                {
                    // Each range takes nPerDataCount points from nTotalDataPos; positions past the
                    // end of the pel array are skipped, so a range running off the end is
                    // shortened.
                    long nPos = m_LineCoordData.m_DrawDataInfo[i].nTotalDataPos + j;
                    if (linePels.Length <= nPos)
                        continue;
                    aDrawLoopPels.Add(linePels[nPos]);
                }
                DrawDesultoryLine(graph, linePen, aDrawLoopPels.ToArray(), false, true);
            }
            // destroy the pen
            linePen.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawLine_VA()
        {
        }
    }
}
