/*
 * Shifts points by a stored offset set through SetTranfrom; until that call the offset is the zero
 * vector, so Transform returns its input unchanged.
 */
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Core
{
    public class TranslationMath
    {
        private Vector3D vectorOffset;

        /// <summary>
        /// The internal constructor means only code in this assembly can create instances.
        /// </summary>
        internal TranslationMath()
        {
        }

        public void SetTranfrom(double offsetX, double offsetY, double offsetZ)
        {
            this.vectorOffset = new Vector3D(offsetX, offsetY, offsetZ);
        }

        public Point3D Transform(Point3D src)
        {
            return src + this.vectorOffset;
        }
    }
}
