/*
 * Draws a step histogram where each point closes a bar running from the previous X to its own X,
 * topped at the previous point's Y. The first bar starts at the graph's left edge with the first
 * point's height, and a final bar runs from the last point to the right edge. Bars reach down to
 * the graph bottom, filled with a half-transparent line colour and outlined in the line colour.
 */
using System.Drawing;

namespace Display
{
    /// <summary>
    /// Histogram 直线图。
    /// </summary>
    public class DrawLine_Histogram : DrawLineBase
    {
        /// <summary>
        /// 画直线图。
        /// </summary>
        public override void DrawLine(Graphics graph)
        {
            Pen  penLine  = null;
            Brush brush = null;

            int nFrom = 0, nTo = 0;	        // 柱形的左边界与上边界
        
            Rectangle rcLine;               // 柱形矩形

            int nCurrent = 0;				// 当前处理的点
            int nPelsLen = 0;				// Pel 的个数
            int nEndPel = 0;				// 图形区的下边界
            int nTemp = 0;                  // 柱形的右边界
            bool bReturn = false;           // 左右边界重合
            Rectangle rcBar;                // 最后一个柱形矩形

            if (m_PelsPosition.m_aLinePelsData.Length == 0)
                return;

            penLine = new Pen(m_Graph.GetLineColor());
            // Alpha 128 makes the fill half transparent.
            brush = new SolidBrush(Color.FromArgb(128, m_Graph.GetLineColor()));

            nFrom = m_SingleLineArea.GetFGraphLeft();
            nTo = m_PelsPosition.m_aLinePelsData[0].Y;
            nEndPel = m_SingleLineArea.GetFGraphBottom();
            nPelsLen = m_PelsPosition.m_aLinePelsData.Length;

            for (nCurrent = 0; nCurrent < nPelsLen; nCurrent++)
            {
                nTemp = m_PelsPosition.m_aLinePelsData[nCurrent].X;
                bReturn = false;

                // A zero-width bar is widened to 1 pixel so it still shows, e.g. left edge 10 and
                // first point X 10 give a bar from 10 to 11.
                if (nTemp == nFrom)
                {
                    bReturn = true;
                    nTemp++;
                }

                rcLine = new Rectangle(nFrom, nTo, nTemp - nFrom, nEndPel - nTo);
                graph.DrawRectangle(penLine, rcLine);
                graph.FillRectangle(brush, rcLine);

                // The height is taken after the bar is drawn, so the next bar uses this point's Y.
                nTo = m_PelsPosition.m_aLinePelsData[nCurrent].Y;

                if (bReturn == true)
                {
                    // The widening is undone so the next bar starts at the point's true X.
                    nTemp--;
                }

                nFrom = nTemp;
            }

            // 到轨迹的终点了
            nFrom = m_PelsPosition.m_aLinePelsData[nPelsLen - 1].X;
            nTo = m_PelsPosition.m_aLinePelsData[nPelsLen - 1].Y;
            nTemp = m_SingleLineArea.GetFGraphRight();
            // With points (10, 50) and (20, 40), this last bar spans X 20 to the right edge with
            // its top at 40.
            rcBar = Rectangle.FromLTRB(nFrom, nTo, nTemp, nEndPel);
            graph.FillRectangle(brush, rcBar);
            graph.DrawRectangle(penLine, rcBar);

            penLine = null;
            brush = null;
        }
    }
}
