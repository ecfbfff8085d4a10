/*
 * Rotates points about the X, Y and Z axes through the origin, using the matrix last built by
 * SetTranfrom.
 */
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Core
{
    public class RotateSelfMath
    {

        Matrix3D matrix;

        internal RotateSelfMath()
        {

        }
        /// <summary>
        /// Angles are in degrees, as WPF's axis-angle Quaternion expects. Rotate appends, so a
        /// point turns about X, then Y, then Z. Zero angles are skipped, and each call starts a new
        /// matrix, discarding earlier angles.
        /// </summary>
        public void SetTranfrom(double xTheta, double yTheta, double zTheta)
        {
            matrix = new Matrix3D();
            matrix.M11 = 1;
            matrix.M22 = 1;
            matrix.M33 = 1;

            if (xTheta != 0)
            {
                Quaternion q1 = new Quaternion(new Vector3D(1, 0, 0), xTheta);
                matrix.Rotate(q1);
            }
            if (yTheta != 0)
            {
                Quaternion q1 = new Quaternion(new Vector3D(0, 1, 0), yTheta);
                matrix.Rotate(q1);
            }
            if (zTheta != 0)
            {
                Quaternion q1 = new Quaternion(new Vector3D(0, 0, 1), zTheta);
                matrix.Rotate(q1);
            }
        }
        public Point3D Transform(Point3D src)
        {
            return matrix.Transform(src);

        }
    }
}
