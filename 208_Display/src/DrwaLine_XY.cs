/*
 * Draws an XY graph line through shared base helpers, after the reference line. DrawLine creates a
 * pen from the line colour and width and, for non-empty point data, calls DrawDesultoryLine. That
 * method derives a drawing pen and fill brush from the pen and decides whether and how to draw
 * markers, flagging single-point data. It then draws with DrawLineAndSharp, using the single-line
 * area's line, render and size settings, and releases the derived pen and brush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Display
{
	/// <summary>
	/// XY线绘制
	/// </summary>
	public class DrwaLine_XY:DrawLineBase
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

            //绘制参考线
            DrawReferenceLine(graph);

            // Null or empty point data leaves only the reference line drawn.
            if (m_PelsPosition.m_aLinePelsData == null)
                return;

            if (m_PelsPosition.m_aLinePelsData.Length > 0)
                DrawDesultoryLine(graph, pen);
            else
                return;

            pen.Dispose();
            pen = null;
        }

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
                pen.DashPattern = ls.GetLineStyle(m_Graph.m_LineStyle);
            }

            Color lineColor = m_Graph.GetLineColor();

            Color subColor = Color.FromArgb(lineColor.A, 255 - m_Graph.GetLineColor().R, 255 - m_Graph.GetLineColor().G, 255 - m_Graph.GetLineColor().B);
            Pen blackPen = new Pen(subColor, m_Graph.m_BoldLine);

            Point[] Point_Data = m_PelsPosition.m_aLinePelsData;

            Brush fBrush = null;
            Pen dPen = null;
            GetPenBrush(false, pen, out fBrush, out dPen);

            bool bIsDrawSharp = false;
            SHARP_TYPR sharpType = default(SHARP_TYPR);
            // The first argument is true only when the data holds exactly one point.
            GetIsDrawSharpAndSharpType(Point_Data != null && Point_Data.Length == 1, out bIsDrawSharp, out sharpType);
            DrawLineAndSharp(Point_Data, g, dPen, fBrush, m_SingleLineArea.m_IsDrawLine, bIsDrawSharp, sharpType, m_SingleLineArea.m_SharpRenderType, m_SingleLineArea.m_SharpSize);
            DisposePenBrush(dPen, fBrush);
        }
	}
}
