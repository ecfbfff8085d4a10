/*
 * Draws one signal line for the slope view. While the owning SlopeControl reports a reversal, the
 * plain pixel line is replaced by the two halves from SlopeControl.GetIPOS, with the second half
 * in the complementary color. A box with the start, end and center values is also drawn; otherwise
 * the precomputed pixel data is drawn.
 */
using System;
using Display;
using Algorithm;
using ObdeVio;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ViewControl
{
    internal class SlopeDrawLine : DrawLineBase
    {
        public CURSOR m_Cursor;
        /// <summary>
        /// Set by the builder only when the area's window is a SlopeControl; both drawing methods
        /// read it.
        /// </summary>
        public SlopeControl m_SlopeControl;
        public BaseLineController m_LineController;


        private string m_StartStr;
        private string m_EndStr;
        private string m_CenterStr;

        public SlopeDrawLine()
            : base()
        {
            // The labels for the result box are fetched once, when the draw line is created.
            m_StartStr = MultiLanguage.GetText(26604);
            m_EndStr = MultiLanguage.GetText(26605);
            m_CenterStr = MultiLanguage.GetText(26606);
        }

        public override void DrawLine(Graphics graph)
        {
            // Nothing is drawn, including the result box, when there is no pixel data.
            if ((m_PelsPosition.m_aLinePelsData == null) || (m_PelsPosition.m_aLinePelsData.Length == 0))
            {
                return;
            }

            DrawDesultoryLine(graph);
            DrawResult(graph);
        }
        /// <summary>
        /// 绘制当前的数据线
        /// </summary>
        /// <param name="g"></param>
        private void DrawDesultoryLine(Graphics g)
        {
            // The configured dash style applies only to the source-half pen; the reversed half is
            // drawn with a solid pen.
            Color clrLine = m_Graph.GetLineColor();
            Pen pen = new Pen(m_Graph.GetLineColor(),m_Graph.m_BoldLine);

            // 用样式
            if (m_Graph.m_LineStyle > 0)
            {
                LineStyle dashStyleCreator = new LineStyle();
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = dashStyleCreator.GetLineStyle(m_Graph.m_LineStyle);
            }

            if (m_SlopeControl.IsReversal())
            {
                //设置颜色与通道颜色互补。
                Point[] PointsLeft, PointsRight;
                // Points come from the cached results, not from m_PelsPosition, so a signal
                // without computed results draws nothing while reversal is active.
                Boolean bExist = m_SlopeControl.GetIPOS(m_LineController.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal, out PointsLeft, out PointsRight);
                if (bExist)
                {
                    if (PointsLeft != null && PointsLeft.Length > 1)
                    {
                        // DrawLines needs at least two points, hence the length checks.
                        g.DrawLines(pen, PointsLeft);
                    }
                    if (PointsRight != null && PointsRight.Length > 1)
                    {
                        Color clr = Color.FromArgb(clrLine.A, 255 - clrLine.R, 255 - clrLine.G, 255 - clrLine.B);
                        Pen PenHere = new Pen(clr, m_Graph.m_BoldLine);
                        g.DrawLines(PenHere, PointsRight);
                        PenHere.Dispose();
                        PenHere = null;

                    }
                    
                }
            }
            else
            {
                Point[] aLinePelsData = m_PelsPosition.m_aLinePelsData;
                if (aLinePelsData.Length > 1)
                {
                    g.DrawLines(pen, aLinePelsData);
                }
            }
            pen.Dispose();
            pen = null;
        }

        /// <summary>
        /// 在图元中画结果。
        /// </summary>
        /// <param name="graph">图元</param>
        private void DrawResult(Graphics graph)
        {
            // The box appears only during reversal, and only for a line that has a controller and
            // a signal.
            if (!m_SlopeControl.IsReversal())
            {
                return;
            }

            if( m_LineController == null )
            {
                return;
            }

            Signal signal = m_LineController.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;
            if( signal == null )
            {
                return;
            }
            // The text uses the signal's own color rather than the graph's line color.
            Color clrLine = Color.FromArgb(signal.GetColor());
            SolidBrush brush = new SolidBrush(clrLine);
            Font infoFont = new Font("微软雅黑", 8, FontStyle.Regular);

            float Start, End, Center;
            m_SlopeControl.GetResult(signal, out Start, out End, out Center);

            SolidBrush bkBrush = new SolidBrush(m_Graph.m_clrInfoBack);
            // The 90 by 66 box sits 100 pixels left of the line area's right edge and 5 pixels
            // below its top, leaving 10 pixels on the right; the three text rows are 22 pixels
            // apart.
            int nRight = (this.m_SingleLineArea.m_SingleRect.Right - 100);
            int top = (this.m_SingleLineArea.m_SingleRect.Top + 5);
            int width = 90;
            int height = 66;
            Rectangle rectBk = new Rectangle(nRight, top, width, height);
            graph.FillRectangle(bkBrush, rectBk);
            graph.DrawString(this.m_StartStr + ":" + Start, infoFont, brush,new PointF(nRight + 3, top + 03));
            graph.DrawString(this.m_EndStr + ":" + End,infoFont, brush, new PointF(nRight + 3, top + 25));
            graph.DrawString(this.m_CenterStr + ":" + Center, infoFont, brush, new PointF(nRight + 3, top + 47));
            bkBrush.Dispose();
            bkBrush = null;
            brush.Dispose();
            infoFont.Dispose();
        }
    }
}
