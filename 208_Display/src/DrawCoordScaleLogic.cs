/*
 * Draws scale lines for both axes from pixel points already stored in m_PelsPosition. Each X point
 * gives a vertical line down to the plot area's bottom edge. Each Y point gives a horizontal line
 * across to its left edge. Nothing is drawn when the matching show flag is off or the point list
 * is empty. Pen colour and width come from m_Graph's scale settings.
 */
using System.Drawing;

namespace Display
{
    /// <summary>
    /// 描绘x方向的坐标刻度
    /// </summary>
    public class DrawCoordScaleX : DrawCoordScaleBase
    {
        /// <summary>
        ///描绘坐标刻度
        /// </summary>
        /// <param name="graph">GDI+绘图对象</param>
        public override void DrawCoordScale(Graphics graph)
        {
            // The show flag must be on and the list non-empty; only then is the pen created.
            if (m_PelsPosition.m_bShowXCoord)
            {
                if (m_PelsPosition.m_aCoordScalePelsX.Count != 0)
                {
                    Pen axisPen = new Pen(m_Graph.m_clrScale, m_Graph.m_BoldScale);
                    int nX, nY;

                    Point pt = new Point();
                    for (int n = 0; n < m_PelsPosition.m_aCoordScalePelsX.Count; n++)
                    {
                        pt = m_PelsPosition.m_aCoordScalePelsX[n];
                        nX = pt.X;
                        nY = pt.Y;

                        // The bottom edge is read again for each point. For example, point (120,
                        // 40) with bottom 300 draws from (120, 40) to (120, 300).
                        int nBottom = m_SingleLineArea.GetFGraphBottom();
                        //描绘刻度线
                        graph.DrawLine(axisPen,
                                nX,
                                nY,
                                nX,
                                nBottom);
                    }
                    axisPen = null;
                }
            }
        }
    }


    /// <summary>
    /// 描绘y方向的坐标刻度
    /// </summary>
    public class DrawCoordScaleY : DrawCoordScaleBase
    {
        /// <summary>
        ///描绘坐标刻度
        /// </summary>
        /// <param name="graph">GDI+绘图对象</param>
        public override void DrawCoordScale(Graphics graph)
        {
            if (m_PelsPosition.m_bShowYCoord)
            {
                if (m_PelsPosition.m_aCoordScalePelsY.Count != 0)
                {
                    Pen axisPen = new Pen(m_Graph.m_clrScale, m_Graph.m_BoldScale);

                    int nX, nY;

                    for (int n = 0; n < m_PelsPosition.m_aCoordScalePelsY.Count; n++)
                    {
                        Point pt = m_PelsPosition.m_aCoordScalePelsY[n];
                        nX = pt.X;
                        nY = pt.Y;

                        // For example, point (350, 80) with left edge 50 draws from (350, 80) back
                        // to (50, 80).
                        int nLeft = m_SingleLineArea.GetFGraphLeft();
                        //描绘刻度线
                        graph.DrawLine(axisPen,
                                nX,
                                nY,
                                nLeft,
                                nY);
                    }
                    axisPen = null;
                }
            }
        }
    }
}
