/*
 * Renders a plotted line from precomputed pixel positions onto a GDI+ Graphics surface. DrawLine
 * draws the reference line, then either a direction mark or the line itself, and hands the points
 * to DrawDesultoryLine, which subclasses also call for their own point sets. DrawDesultoryLine
 * takes one of three paths: a single point drawn in selected style, pieces split at
 * m_LineCoordData's cut indices, or a column-by-column walk that thins points sharing an X. Each
 * piece gets its own pen and brush from GetPenBrush, disposed right after it is drawn.
 */
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Display
{
    public class DrawLine_Stat : DrawLineBase
    {
        /// <summary>
        /// Supplies the cut indices read in cut-point mode and, in subclasses, the ranges redrawn
        /// as selected; it is dereferenced without a null check on those paths.
        /// </summary>
        public LineCoordData m_LineCoordData;

        // draw curve by pels
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawLine(Graphics graph)
        {
            Pen linePen = null;
            SolidBrush brush = null;

            // create a pen
            linePen = new Pen(m_Graph.GetLineColor(), m_Graph.m_BoldLine);
            brush = new SolidBrush(m_Graph.GetLineColor());
            base.DrawReferenceLine(graph);
            // In direction mode only the mark is drawn and the line points are not read at all.
            if (m_PelsPosition.m_bDirection == true)
            {
                // draw direction mark
                base.DrawDirection(graph, brush);
                return;
            }

            Point[] linePels = m_PelsPosition.m_aLinePelsData;
            if (linePels == null || linePels.Length == 0)
                return;
            // The base class draws the whole line unsplit and unselected.
            DrawDesultoryLine(graph, linePen, linePels, false, false);

            // destroy the pen
            linePen.Dispose();
        }

        // draw desultory line(s)
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DrawDesultoryLine(Graphics g, Pen pen, Point[] pPels, bool bUseCutPoint, bool isSelectLine)
        {
            // prepare the dash style of the pen
            if (m_Graph.m_LineStyle > 0)
            {
                // A positive style overwrites the dash pattern on the caller's pen object, so the
                // change stays on that pen for any later call that reuses it.
                LineStyle lineStyle = new LineStyle();
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = lineStyle.GetLineStyle(m_Graph.m_LineStyle);
            }

            if (pPels == null || pPels.Length == 0)
                return;

            // prepare for draw line and sharp
            Pen pSharpPen;
            Brush pSharpBrush;
            bool bIsDrawSharp;
            SHARP_TYPR sharpType;

            // if only one point, then draw it as selected
            if (pPels.Length == 1)
            {
                // A lone point cannot form a segment, so it always gets the selected pen, brush
                // and marker settings whatever isSelectLine says.
                GetPenBrush(true, pen, out pSharpBrush, out pSharpPen);
                GetIsDrawSharpAndSharpType(true, out bIsDrawSharp, out sharpType);
                DrawLineBase.DrawLineAndSharp(pPels, g,
                    pSharpPen, pSharpBrush, m_SingleLineArea.m_IsDrawLine, bIsDrawSharp, sharpType,
                    m_SingleLineArea.m_SharpRenderType, m_SingleLineArea.m_SharpSize);
                DrawLineBase.DisposePenBrush(pSharpPen, pSharpBrush);
                return;
            }

            if (bUseCutPoint)// prepare for draw cut point
            {
                int nLastCutPointIndex = 0; // the pels' index between of the last cut point and the current 
                // The loop runs one step past the cut array so the tail after the last cut forms a
                // final piece ending at the last pel.
                for (int i = 0; i <= m_LineCoordData.m_CutPointIndex.Length; i++)
                {
                    int nCurrCutPointIndex = 0;
                    if (i == m_LineCoordData.m_CutPointIndex.Length)
                    {
                        nCurrCutPointIndex = pPels.Length - 1;
                    }
                    else
                        nCurrCutPointIndex = m_LineCoordData.m_CutPointIndex[i];
                    // Cut indices beyond the array are clamped to the last pel.
                    if (nCurrCutPointIndex >= pPels.Length)
                        nCurrCutPointIndex = pPels.Length - 1;

                    // Each piece spans from one past the previous cut to the current cut
                    // inclusive; with 10 pels and cuts {3, 6} the pieces are 0–3, 4–6 and 7–9.
                    int len = nCurrCutPointIndex - nLastCutPointIndex + 1;
                    Point[] tempPels = new Point[len];
                    for (int j = nLastCutPointIndex; j <= nCurrCutPointIndex; j++)
                    {
                        tempPels[j - nLastCutPointIndex] = pPels[j];
                    }

                    GetPenBrush(isSelectLine, pen, out pSharpBrush, out pSharpPen);
                    GetIsDrawSharpAndSharpType(isSelectLine, out bIsDrawSharp, out sharpType);
                    // draw line and sharp together
                    DrawLineBase.DrawLineAndSharp(tempPels, g,
                        pSharpPen, pSharpBrush, m_SingleLineArea.m_IsDrawLine, bIsDrawSharp, sharpType,
                        m_SingleLineArea.m_SharpRenderType, m_SingleLineArea.m_SharpSize);
                    // destroy the pen
                    DrawLineBase.DisposePenBrush(pSharpPen, pSharpBrush);
                    // The next piece starts after the cut pel, so pieces do not share an end point
                    // and are drawn unconnected.
                    nLastCutPointIndex = nCurrCutPointIndex + 1;
                }
                return;
            }

            // draw the pels column by column, the pels with the same X are reduced to the highest and lowest one
            bool bFirst = true;
            // Holds the previous column's last pel so each later column's polyline starts there
            // and joins the one before.
            Point lastPel = pPels[0];
            int nPos = 0;
            while (nPos < pPels.Length)
            {
                int nX = pPels[nPos].X;
                int nSameXCount = 0;
                // Counts only the consecutive followers with the same X; a later pel with that X
                // starts a new column.
                for (int k = nPos + 1; k < pPels.Length; k++)
                {
                    if (pPels[k].X != nX)
                        break;
                    nSameXCount++;
                }

                Point[] drawPels;
                if (bFirst)
                {
                    // With more than two followers, only the first pel, the follower with the
                    // largest Y and the one with the smallest Y are kept, in that order; Ys 10, 4,
                    // 9, 1, 7 start as [9, 4], then 1 replaces 4, giving 10, 9, 1.
                    if (nSameXCount > 2)
                    {
                        drawPels = new Point[3];
                        drawPels[0] = pPels[nPos];
                        if (pPels[nPos + 1].Y > pPels[nPos + 2].Y)
                        {
                            drawPels[1] = pPels[nPos + 1];
                            drawPels[2] = pPels[nPos + 2];
                        }
                        else
                        {
                            drawPels[1] = pPels[nPos + 2];
                            drawPels[2] = pPels[nPos + 1];
                        }
                        // Scans the followers from the third on, that is positions nPos+3 to
                        // nPos+nSameXCount.
                        for (int k = 2; k < nSameXCount; k++)
                        {
                            Point pel = pPels[nPos + k + 1];
                            if (pel.Y > drawPels[1].Y)
                                drawPels[1] = pel;
                            else if (pel.Y < drawPels[2].Y)
                                drawPels[2] = pel;
                        }
                    }
                    else
                    {
                        // Two or fewer followers are kept as they are, in input order.
                        drawPels = new Point[nSameXCount + 1];
                        drawPels[0] = pPels[nPos];
                        for (int k = 0; k < nSameXCount; k++)
                        {
                            drawPels[k + 1] = pPels[nPos + k + 1];
                        }
                    }
                    bFirst = false;
                }
                else
                {
                    // Same reduction as the first column, shifted one slot so lastPel sits at
                    // index 0.
                    if (nSameXCount > 2)
                    {
                        drawPels = new Point[4];
                        drawPels[0] = lastPel;
                        drawPels[1] = pPels[nPos];
                        if (pPels[nPos + 1].Y > pPels[nPos + 2].Y)
                        {
                            drawPels[2] = pPels[nPos + 1];
                            drawPels[3] = pPels[nPos + 2];
                        }
                        else
                        {
                            drawPels[2] = pPels[nPos + 2];
                            drawPels[3] = pPels[nPos + 1];
                        }
                        for (int k = 2; k < nSameXCount; k++)
                        {
                            Point pel = pPels[nPos + k + 1];
                            if (pel.Y > drawPels[2].Y)
                                drawPels[2] = pel;
                            else if (pel.Y < drawPels[3].Y)
                                drawPels[3] = pel;
                        }
                    }
                    else
                    {
                        drawPels = new Point[2 + nSameXCount];
                        drawPels[0] = lastPel;
                        drawPels[1] = pPels[nPos];
                        for (int k = 0; k < nSameXCount; k++)
                        {
                            drawPels[k + 2] = pPels[nPos + k + 1];
                        }
                    }
                }
                // The join point is the column's last pel in input order, not its reduced largest
                // or smallest Y.
                lastPel = pPels[nPos + nSameXCount];

                // A fresh pen and brush is made for each column and disposed after it is drawn.
                GetPenBrush(isSelectLine, pen, out pSharpBrush, out pSharpPen);
                GetIsDrawSharpAndSharpType(isSelectLine, out bIsDrawSharp, out sharpType);
                // draw line and sharp together
                DrawLineBase.DrawLineAndSharp(drawPels, g,
                    pSharpPen, pSharpBrush, m_SingleLineArea.m_IsDrawLine, bIsDrawSharp, sharpType,
                    m_SingleLineArea.m_SharpRenderType, m_SingleLineArea.m_SharpSize);
                // destroy the pen
                DrawLineBase.DisposePenBrush(pSharpPen, pSharpBrush);

                // Advancing by the follower count lands on the column's last pel rather than past
                // it, so that pel starts the next pass as a one-point column joined to itself;
                // with X values 5, 5, 5, 6 passes start at 0, 2 and 3.
                if (nSameXCount == 0)
                    nSameXCount = 1;
                nPos += nSameXCount;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawLine_Stat()
        {
        }
    }
}
