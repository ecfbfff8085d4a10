/*
 * Holds the graph attributes, pel positions and area used for the X grid. Both drawing methods are
 * empty here and are meant to be overridden.
 */
using System.Drawing;
namespace Display
{
   public class DrawGridX
    {
        public GraphAttribute m_Graph;
        public PelsPosition m_PelsPosition;
        public SingleLineArea m_SingleLineArea;
        public virtual void DrawX(Graphics graph)
        {
        }
        public virtual void DrawLeftRightLine(Graphics g)
        {

        }
    }
}
