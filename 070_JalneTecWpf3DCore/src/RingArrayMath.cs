/*
 * Prepares count - 1 RotateMath objects, each set with p1, p2 and the angle spacingAngle * i, so
 * count 4 with 90 gives 90, 180 and 270 and the unrotated original is left out; Transform returns
 * null until SetTranfrom has run.
 */
namespace JalneTec.Wpf3D.Core
{
    using System.Collections.Generic;
    using System.Windows.Media.Media3D;

    public class RingArrayMath
    {
        private IList<RotateMath> rotateMaths;

        internal RingArrayMath()
        {
        }

        public void SetTranfrom(Point3D p1, Point3D p2, int count, double spacingAngle)
        {
            rotateMaths = new List<RotateMath>();

            for (int i = 1; i < count; i++)
            {
                RotateMath math = Math3D.CreateRotateMath();
                math.SetTranfrom(p1, p2, spacingAngle * i);
                rotateMaths.Add(math);
            }
        }

        public IList<RotateMath> Transform()
        {
            return rotateMaths;
        }
    }
}
