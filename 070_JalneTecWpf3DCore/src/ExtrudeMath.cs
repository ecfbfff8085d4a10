/*
 * Scales points along x, y and z independently: SetTranfrom builds a fresh matrix whose diagonal
 * holds the three factors, so factors 2, 1, 0.5 map (1, 1, 1) to (2, 1, 0.5).
 */
using ObdeVio;
using System;
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Core
{
    public class ExtrudeMath
    {
        private Matrix3D matrix;

        internal ExtrudeMath() { }// no one could create it
        public void SetTranfrom(double xScale, double yScale, double zScale)
        {
            this.matrix = new Matrix3D();

            this.matrix.M11 = xScale;
            this.matrix.M22 = yScale;
            this.matrix.M33 = zScale;
        }
        public Point3D Transform(Point3D src)
        {
            // A zero factor would flatten an axis, so Transform throws with a localized message
            // instead.
            if (this.matrix.M11 == 0 || this.matrix.M22 == 0 || this.matrix.M33 == 0)
                throw new Exception(ObdeVio.MultiLanguage.GetText(19578));
            return this.matrix.Transform(src);
        }
    }//End Class
}
