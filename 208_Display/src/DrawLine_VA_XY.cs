/*
 * Draws the line split at m_LineCoordData's cut indices, then redraws each range from
 * m_DrawDataInfo as selected, with a red pen at m_SelectBoldLine width and also split at cut
 * indices. No reference line or direction mark is drawn.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Drawing.Drawing2D;
using Display;

namespace Display
{
    public class DrawLine_VA_XY : DrawLine_Stat
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawLine(Graphics graph)
        {
            Pen linePen = null;

            linePen = new Pen(m_Graph.GetLineColor(), m_Graph.m_BoldLine);
            Point[] linePels = m_PelsPosition.m_aLinePelsData;
            DrawDesultoryLine(graph, linePen, linePels, true, false);

            // draw all dash lines
            for (int i = 0; i < m_LineCoordData.m_DrawDataInfo.Count; i++)
            {
                List<Point> aDrawLoopPels = new List<Point>();
                int perDataCount = (int)m_LineCoordData.m_DrawDataInfo[i].nPerDataCount;
                for (int j = 0; j < perDataCount; j++)
                {
                    long nPos = m_LineCoordData.m_DrawDataInfo[i].nTotalDataPos + j;
                    if (linePels.Length <= nPos)
                        continue;
                    aDrawLoopPels.Add(linePels[nPos]);
                }
                // Color and width are changed on the shared pen and not restored; the full line
                // was already drawn with the original settings.
                linePen.Color = Color.Red;
                linePen.Width = m_Graph.m_SelectBoldLine;
                // The same cut indices are applied here to positions within the range's own array,
                // clamped to its length.
                DrawDesultoryLine(graph, linePen, aDrawLoopPels.ToArray(), true, true);
            }
            linePen.Dispose();
        }
    }
}
