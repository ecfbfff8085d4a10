/*
 * Hands grid and border drawing to the optional X and Y drawers and skips any that are null. The
 * grid is drawn X then Y. The border is drawn in the other order: the Y drawer's top and bottom
 * lines first, then the X drawer's left and right lines.
 */
using System.Drawing;
namespace Display
{
    public class DrawGridBase:IDrawGrid
    {
        public DrawGridX m_DrawXGrid;
        public DrawGridY m_DrawYGrid;
        public override void DrawGrid(Graphics graph)
        {
            if (m_DrawXGrid != null)
            {
                m_DrawXGrid.DrawX(graph);
            }
            if (m_DrawYGrid != null)
            {
                m_DrawYGrid.DrawY(graph);
            }
        }
        public override void DrawBorder(Graphics g)
        {
            if (m_DrawYGrid != null)
            {
                m_DrawYGrid.DrawTopBottomLine(g);
            }
            if (m_DrawXGrid != null)
            {
                m_DrawXGrid.DrawLeftRightLine(g);
            }
        }
    }
}
