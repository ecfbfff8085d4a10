/*
 * Maps a ShapeType to a newly created shape object through a chain of equality checks, returning a
 * new instance on each call.
 */
using System;

namespace TallaVio
{
    public class ShapeFactory
    {
        /// <summary>
        /// YOscilloscope produces a YOscilloscopeCloud. ShapeType.None, like any value not listed,
        /// reaches the else branch and throws NotSupportedException, so callers must replace None
        /// with a concrete type before calling.
        /// </summary>
        public D3Shape CreateShape(ShapeType shapetype)
        {
            if (shapetype == ShapeType.YPolyline)
            {
                return new YPolyline();
            }
            else if (shapetype == ShapeType.ZPolyline)
            {
                return new ZPolyline();
            }
            else if (shapetype == ShapeType.ZCloud)
            {
                return new ZCloud();
            }
            else if (shapetype == ShapeType.YOscilloscope)
            {
                return new YOscilloscopeCloud();
            }
            else if (shapetype == ShapeType.PointedLine)
            {
                return new PointedLine();
            }
            else if (shapetype == ShapeType.Polyline)
            {
                return new Polyline();
            }
            else if (shapetype == ShapeType.ZCloud2D)
            {
                return new ZCloud2D();
            }
            else if (shapetype == ShapeType.Point)
            {
                return new PointShape();
            }
            else
            {
                throw new NotSupportedException("尚未支持当前形状类型的数据！");
            }
        }
    }
}
