/*
 * Two separate base classes, each with one empty virtual DrawLine hook; the second is for
 * tangents.
 */
using System.Drawing;
namespace Display
{
    //此接口类用于在图谱类中画线，如断点，拟合A,B,C,D四点，切线等
    public class IDrawLine
    {
        public virtual void DrawLine(Graphics graph)
        {

        }
    }
    //黄颜色线，专用于画切线
    public class IDrawYellowLine
    {
        public virtual void DrawLine(Graphics g)
        {

        }
    }
}
