/*
 * Base class whose virtual mark-drawing hook ignores both arguments by default.
 */
using System.Drawing;

namespace Display
{
    public class IDrawEventMark
    {
        public virtual void DrawMark(Graphics g, bool isFromControlBitmap)
        {
        }
    }
}
