/*
 * Reflects points across the plane through three given points. SetTranfrom computes the reflection
 * matrix once and Transform applies it, so SetTranfrom must be called before Transform.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Core
{
    public class MirrorMath
    {
        Matrix3D matrix;
        internal MirrorMath()
        { }

        public void SetTranfrom(System.Windows.Media.Media3D.Point3D p1, System.Windows.Media.Media3D.Point3D p2, System.Windows.Media.Media3D.Point3D p3)
        {
            //此平面过以上三个顶点，因此镜像要使用P1作为参考点
            Vector3D v1 = p1 - p2,
                    v2 = p2 - p3;

            // n is the unit normal of the plane. If the three points are collinear, the cross
            // product is zero and normalizing yields NaN components.
            Vector3D n = Vector3D.CrossProduct(v1, v2);
            n.Normalize();//单位法矢量
            Point3D origin = new Point3D(0, 0, 0);//坐标原点
            Vector3D vpt = origin - p1;//空间内任一点到平面内一点的矢量
            // dist is the signed distance along n from p1 to the origin. Because n is unit length,
            // the division leaves it unchanged.
            double dist = Vector3D.DotProduct(n, vpt) / n.Length;
            // The upper 3x3 block is I - 2nnᵀ, and the offsets -2·n·dist move the mirror plane
            // from the origin to p1. Example: for the plane z=1, n=(0,0,1) and dist=-1, so M33=-1,
            // OffsetZ=2, and (0,0,0) maps to (0,0,2).
            matrix.M11 = 1 - 2 * n.X * n.X;
            matrix.M12 = -2 * n.X * n.Y;
            matrix.M13 = -2 * n.X * n.Z;
            matrix.M14 = 0;
            matrix.M21 = -2 * n.X * n.Y;
            matrix.M22 = 1 - 2 * n.Y * n.Y;
            matrix.M23 = -2 * n.Y * n.Z;
            matrix.M24 = 0;
            matrix.M31 = -2 * n.X * n.Z;
            matrix.M32 = -2 * n.Y * n.Z;
            matrix.M33 = 1 - 2 * n.Z * n.Z;
            matrix.M34 = 0;
            matrix.OffsetX = -2 * n.X * dist;
            matrix.OffsetY = -2 * n.Y * dist;
            matrix.OffsetZ = -2 * n.Z * dist;
            matrix.M44 = 1;
        }

        public Point3D Transform(Point3D src)
        {
            return matrix.Transform(src);
        }
    }
}
