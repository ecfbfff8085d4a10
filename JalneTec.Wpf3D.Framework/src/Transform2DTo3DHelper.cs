using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Framework
{
    /// <summary>
    /// 把视口上的二维点换成三维点：从相机穿过该点的射线，与过相机目标点（Position + LookDirection）、
    /// 垂直于视线的平面相交
    /// </summary>
    public class Transform2DTo3DHelper
    {
        public static Point3D? Transform(Viewport3D vp, Point p)
        {
            ProjectionCamera camera = vp.Camera as ProjectionCamera;
            double w = vp.ActualWidth, h = vp.ActualHeight;
            if (camera == null || w <= 0 || h <= 0)
                return null;
            Vector3D look = camera.LookDirection;
            Vector3D z = -look;
            z.Normalize();
            Vector3D x = Vector3D.CrossProduct(camera.UpDirection, z);
            x.Normalize();
            Vector3D y = Vector3D.CrossProduct(z, x);
            double nx = 2 * p.X / w - 1, ny = 1 - 2 * p.Y / h, aspect = w / h;
            Point3D origin = camera.Position;
            Vector3D dir;
            PerspectiveCamera pc = camera as PerspectiveCamera;
            if (pc != null)
            {
                double t = Math.Tan(pc.FieldOfView * Math.PI / 360);
                dir = x * (nx * t) + y * (ny * t / aspect) - z;
            }
            else
            {
                double half = ((OrthographicCamera)camera).Width / 2;
                origin = origin + x * (nx * half) + y * (ny * half / aspect);
                dir = -z;
            }
            double d = Vector3D.DotProduct(dir, look);
            if (d == 0)
                return null;
            Point3D target = camera.Position + look;
            return origin + dir * (Vector3D.DotProduct(target - origin, look) / d);
        }

        public void To3D(Viewport3D vp, Point p, Action<Point3D> action)
        {
            Point3D? p3 = Transform(vp, p);
            if (p3 != null && action != null)
            {
                action(p3.Value);
            }
        }
    }
}
