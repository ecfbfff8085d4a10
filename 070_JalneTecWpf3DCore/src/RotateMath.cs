using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// Rotates points about the axis through p1 and p2; the angle is in degrees, right-handed about
    /// the direction p1 to p2.
    /// </summary>
    public class RotateMath
    {
        Matrix3D matrix;

        internal RotateMath()
        {
        }

        public void SetTranfrom(Point3D p1, Point3D p2, double angle)
        {
            matrix = Matrix3D.Identity;
            matrix.RotateAt(new Quaternion(p2 - p1, angle), p1);
        }

        public Point3D Transform(Point3D src)
        {
            return matrix.Transform(src);
        }
    }
}
