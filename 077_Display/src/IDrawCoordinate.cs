/*
 * Base class for axis drawing: the virtual draw hook does nothing, and the four index lookups from
 * a Point return -1 unless a subclass overrides them.
 */
using System.Drawing;
namespace Display
{
    //用于画坐标的接口类
    public class IDrawCoordinate
    {
        public virtual void DrawCoordinate(Graphics graph)
        {

        }
        public virtual int GetXMaxCoordIndex(Point point)
        {
            return -1;
        }
        public virtual int GetXMinCoordIndex(Point point)
        {
            return -1;
        }
        public virtual int GetYMaxCoordIndex(Point point)
        {
            return -1;
        }
        public virtual int GetYMinCoordIndex(Point point)
        {
            return -1;
        }
    }
}
