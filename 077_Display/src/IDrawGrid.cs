/*
 * Base class whose grid and border drawing hooks both do nothing unless overridden.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Display
{
    //画格子的接口类
    public class IDrawGrid
    {
        public virtual void DrawGrid(Graphics graph) 
        {
            
        }
        public virtual void DrawBorder(Graphics g)
        {
        }
    }
}
