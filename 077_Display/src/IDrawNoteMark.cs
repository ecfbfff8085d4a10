/*
 * Base class whose single mark-drawing hook does nothing unless overridden.
 */
using System.Drawing;

namespace Display
{
    public class IDrawNoteMark
    {
        public virtual void DrawMark(Graphics g)
        {
        }
    }
}
