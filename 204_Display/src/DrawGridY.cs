/*
 * Holds the graph attributes, pel positions and area used for the Y grid. DrawY and
 * DrawTopBottomLine do nothing in this base and are meant to be overridden.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Display
{
    public class DrawGridY
    {
        public GraphAttribute m_Graph;
        public PelsPosition m_PelsPosition;
        public SingleLineArea m_SingleLineArea;
        public virtual void DrawY(Graphics graph)
        {
        }
        public virtual void DrawTopBottomLine(Graphics g)
        {
        }
    }
}
