/*
 * Draws a graph's line from pixel-space points, after its reference line. DrawLine builds a pen
 * from the graph's line colour and width, hands off to DrawDirection when the position data is in
 * direction mode, and otherwise passes non-empty point data to DrawDesultoryLine. That method
 * splits the points into runs at the indices in the no-data list, so a point at a break index is
 * never joined to the point before it. While a cross or double cursor has a user selection,
 * segments inside the cursor span use the colour-inverted pen.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Display
{
	/// <summary>
	/// 绘制常规线
	/// </summary>
	public class DrawLine_General:DrawLineBase
	{
        /// <summary>
        /// 游标对象
        /// </summary>
        public CURSOR m_Cursor;
	
		/// <summary>
		/// 绘制线
		/// </summary>
		/// <param name="graph">图形对象</param>
		public override void DrawLine(Graphics graph)
		{
            Pen pen = new Pen(m_Graph.GetLineColor(), m_Graph.m_BoldLine);
            SolidBrush brush = new SolidBrush(m_Graph.GetLineColor());

            //绘制参考线;
            DrawReferenceLine(graph);

            // Direction mode draws with the brush and ignores the point data, so the line style
            // and cursor colouring below do not apply.
            if (m_PelsPosition.m_bDirection)
            {
                DrawDirection(graph, brush);
                return;
            }

            // Null and empty point arrays both end here, with only the reference line drawn.
            if (m_PelsPosition.m_aLinePelsData == null)
                return;

            if (m_PelsPosition.m_aLinePelsData.Length > 0)
                DrawDesultoryLine(graph, pen);
            else
                return;

            pen.Dispose();
            pen = null;
		}

		#region 绘制数据坐标点之间的线条
        /// <summary>
        /// 绘制数据坐标点之间的线条
        /// </summary>
        /// <param name="g">画布对象</param>
        /// <param name="pen">画笔对象</param>
        private void DrawDesultoryLine(Graphics g, Pen pen)
        {
            //加粗画线
            if (m_Graph.m_LineStyle > 0)
            {
                LineStyle ls = new LineStyle();
                pen.DashStyle = DashStyle.Custom;
                // Any style index above zero takes its dash pattern from LineStyle; zero keeps the
                // pen solid.
                pen.DashPattern = ls.GetLineStyle(m_Graph.m_LineStyle);
            }

            Color lineColor = m_Graph.GetLineColor();

            // Alpha is kept and each channel flipped, e.g. RGB (255, 0, 64) becomes (0, 255, 191).
            Color subColor = Color.FromArgb(lineColor.A, 255 - m_Graph.GetLineColor().R, 255 - m_Graph.GetLineColor().G, 255 - m_Graph.GetLineColor().B);
            Pen blackPen = new Pen(subColor, m_Graph.m_BoldLine);

            Point[] Point_Data = m_PelsPosition.m_aLinePelsData;
            List<int> noDataPos = m_PelsPosition.m_lstPelsNoDataPos;

            CURSOR_TYPE cursorType = m_Cursor.GetCursorType();
            if ((cursorType == CURSOR_TYPE.CURSOR_TYPE_CROSS || cursorType == CURSOR_TYPE.CURSOR_TYPE_DOUBLE) && m_Cursor.m_bUserSelect)
            {
                //游标区间内的线条使用反色画笔
                int start = 0;
                if (noDataPos != null && noDataPos.Count > 0)
                {
                    for (int i = 0; i < noDataPos.Count; i++)
                    {
                        // j stops before the break index, so the segment ending at the break point
                        // is skipped; indices past the array end are skipped by the check below.
                        for (int j = start + 1; j < noDataPos[i]; j++)
                        {
                            if (j >= Point_Data.Length)
                                continue;

                            // The test uses the X of the segment's right end, so a segment
                            // entering the cursor span is already inverted.
                            if (m_Cursor.IsInCursorMiddle(Point_Data[j].X))
                                g.DrawLine(blackPen, Point_Data[j - 1].X, Point_Data[j - 1].Y, Point_Data[j].X, Point_Data[j].Y);
                            else
                                g.DrawLine(pen, Point_Data[j - 1].X, Point_Data[j - 1].Y, Point_Data[j].X, Point_Data[j].Y);
                        }
                        start = noDataPos[i];
                    }
                }

                for (int k = start + 1; k < Point_Data.Length; k++)
                {
                    if (m_Cursor.IsInCursorMiddle(Point_Data[k].X))
                        g.DrawLine(blackPen, Point_Data[k - 1].X, Point_Data[k - 1].Y, Point_Data[k].X, Point_Data[k].Y);
                    else
                        g.DrawLine(pen, Point_Data[k - 1].X, Point_Data[k - 1].Y, Point_Data[k].X, Point_Data[k].Y);
                }
                return;
            }

            int begin = 0;
            if (noDataPos != null && noDataPos.Count > 0)
            {
                for (int i = 0; i < noDataPos.Count; i++)
                {
                    // Runs longer than two points are joined segment by segment; shorter ones go
                    // to DrawOnePointRect with start and length, e.g. begin 3 and break 5 give
                    // length 2.
                    if (noDataPos[i] - begin > 2)
                    {
                        for (int j = begin + 1; j < noDataPos[i]; j++)
                        {
                            if (j < Point_Data.Length)
                                g.DrawLine(pen, Point_Data[j - 1].X, Point_Data[j - 1].Y, Point_Data[j].X, Point_Data[j].Y);
                        }
                    }
                    else
                    {
                        DrawOnePointRect(g, pen, Point_Data, begin, noDataPos[i] - begin);
                    }
                    begin = noDataPos[i];
                }
            }

            // begin is still 0 when the break loop never moved it, and the whole array is drawn as
            // one polyline; a single point draws nothing here.
            if (begin == 0)
            {
                if (Point_Data.Length > 1)
                    g.DrawLines(pen, Point_Data);
            }
            else if (Point_Data.Length - begin > 2)
            {
                // Example: break list [5] with 10 points joins 0–4 in the loop and 5–9 here,
                // leaving 4 and 5 unjoined.
                for (int j = begin + 1; j < Point_Data.Length; j++)
                    g.DrawLine(pen, Point_Data[j - 1].X, Point_Data[j - 1].Y, Point_Data[j].X, Point_Data[j].Y);
            }
            else
            {
                DrawOnePointRect(g, pen, Point_Data, begin, Point_Data.Length - begin);
            }
        }

        #endregion

	}
}
