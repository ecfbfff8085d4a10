/*
 * Base class for cursor drawing; by default nothing is drawn, the nearest cursor is 0 and the pair
 * index is -1.
 */
using System.Drawing;

namespace Display
{
    //用于绘制光标的接口类
    public class IDrawCursor
    {
        public virtual void DrawCursor(Graphics graph)
        {

        }
        public virtual int GetNearestCursor(int nPelsX)
        {
            return 0;
        }
        public virtual int GetCursorPairIndex(Point pt)
        {
            return -1;
        }
    }
}
