/*
 * Draws a cycle trace as one connected polyline, then marks selected points with filled circles in
 * the inverted colour. A point is marked when its X data divided by the data's delta, rounded,
 * leaves a remainder of nType - 1 modulo twice the cycle machine's order-up value. The marker
 * radius grows with the line width.
 */
using System;
using System.Drawing;

namespace Display
{
    /// <summary>
    /// Cyc 直线图。
    /// </summary>
    public class DrawLine_Cyc : DrawLineBase
    {
        /// <summary>
        /// 循环窗口数据。
        /// </summary>
        public LineCoordData m_LineData;
        /// <summary>
        /// 条件对象。
        /// </summary>
        public Condition m_Condition;

        /// <summary>
        /// 画直线图。
        /// </summary>
        public override void DrawLine(Graphics graph)
        {
            Pen penLine = new Pen(m_Graph.GetLineColor(), m_Graph.m_BoldLine);

            if (m_PelsPosition.m_aLinePelsData == null)
                return;

            if (m_PelsPosition.m_aLinePelsData.Length == 0)
                return;

            if (m_Graph.m_LineStyle > 0)
            {
                LineStyle ltpyle = new LineStyle();
                penLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                penLine.DashPattern = ltpyle.GetLineStyle(m_Graph.m_LineStyle);
            }

            Point[] ptsTemp = m_PelsPosition.m_aLinePelsData;

            // DrawLines needs at least two points, so a single point gets no line but can still
            // get a marker.
            if (ptsTemp.Length > 1)
            {
                graph.DrawLines(penLine, ptsTemp);                
            }

            Color clrLine = penLine.Color;

            #region 画圈
            // Inverting the ARGB value also flips alpha, so the outer FromArgb restores the pen's
            // alpha and only RGB ends up inverted.
            SolidBrush redBrush = new SolidBrush(Color.FromArgb(clrLine.A, Color.FromArgb(~penLine.Color.ToArgb())));
            #endregion
            
            // Radius is line width plus 2, e.g. width 1 gives circles 6 pixels across.
            int nOrder = m_Graph.m_BoldLine + 2;  
            
            double fMaxLine = m_LineData.m_dbDelta;
            int nType = m_Condition.m_CycleMachine.m_nOrderUp * 2;

            // Marker positions index the pixel array by the same i, so it must hold at least as
            // many points as the cycle data.
            for (int i = 0; i < m_LineData.Length; i++)
            {
                double dData = m_LineData.GetXData(i);
                // Points whose X data is exactly zero are never marked.
                if (dData == 0)
                    continue;

                double dPosi = m_LineData.GetXData(i) / fMaxLine;

                // Math.Round uses banker's rounding here, so 2.5 gives 2 and 3.5 gives 4.
                int nIndex = (int)Math.Round(dPosi, 0);
                // Order-up 1 gives nType 2 and marks indices 1, 3, 5; order-up 2 gives nType 4 and
                // marks 3, 7, 11.
                if (nIndex % nType == (nType - 1))   // 判断是否应该画图
                {
                    graph.FillEllipse(redBrush, ptsTemp[i].X - nOrder, ptsTemp[i].Y - nOrder, nOrder * 2, nOrder * 2);
                }
            }

            penLine.Dispose();
            penLine = null;
        }//void DrawLine
    }//class DrawLine_Cyc
}
