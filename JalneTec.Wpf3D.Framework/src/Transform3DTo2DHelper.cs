using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Framework
{
    /// <summary>
    /// 把三维点按视口的相机投影到视口的二维坐标（左上角为原点）
    /// </summary>
    public static class Transform3DTo2DHelper
    {
        public static Point Transform(Viewport3D vp, Point3D p)
        {
            ProjectionCamera camera = vp.Camera as ProjectionCamera;
            if (camera == null)
                return new Point(double.NaN, double.NaN);
            Point3D v = GetViewMatrix(camera).Transform(p);
            double w = vp.ActualWidth, h = vp.ActualHeight;
            double aspect = h > 0 ? w / h : 1;
            double nx, ny;
            PerspectiveCamera pc = camera as PerspectiveCamera;
            if (pc != null)
            {
                // 视场角是水平方向的
                double t = Math.Tan(pc.FieldOfView * Math.PI / 360);
                nx = v.X / (-v.Z * t);
                ny = v.Y * aspect / (-v.Z * t);
            }
            else
            {
                double half = ((OrthographicCamera)camera).Width / 2;
                nx = v.X / half;
                ny = v.Y * aspect / half;
            }
            return new Point((nx + 1) / 2 * w, (1 - ny) / 2 * h);
        }

        public static Matrix3D GetViewMatrix(ProjectionCamera camera)
        {
            Vector3D z = -camera.LookDirection;
            z.Normalize();
            Vector3D x = Vector3D.CrossProduct(camera.UpDirection, z);
            x.Normalize();
            Vector3D y = Vector3D.CrossProduct(z, x);
            Vector3D pos = (Vector3D)camera.Position;
            return new Matrix3D(
                x.X, y.X, z.X, 0,
                x.Y, y.Y, z.Y, 0,
                x.Z, y.Z, z.Z, 0,
                -Vector3D.DotProduct(x, pos), -Vector3D.DotProduct(y, pos), -Vector3D.DotProduct(z, pos), 1);
        }
    }
}
