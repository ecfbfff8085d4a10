/*
 * Produces translation offsets for copies laid out in a straight row along one axis; Transform
 * returns null until SetTranfrom has run.
 */
namespace JalneTec.Wpf3D.Core
{
    using System.Collections.Generic;
    using System.Windows.Media.Media3D;

    public class RectangleArrayMath
    {
        private IList<Vector3D> offsets;

        internal RectangleArrayMath()
        {
        }

        /// <summary>
        /// Builds partCount - 1 offsets, each a further spilterLength along the axis, starting at
        /// one spacing so the zero offset is left out; for example X, 3 and 10 give (10,0,0) and
        /// (20,0,0). A partCount of 1 or less yields an empty list.
        /// </summary>
        public void SetTranfrom(AccordinateDirection direction, int partCount, double spilterLength)
        {
            offsets = new List<Vector3D>();

            switch (direction)
            {
                case AccordinateDirection.X:
                    for (int i = 1; i < partCount; i++)
                    {
                        Vector3D offset = new Vector3D(spilterLength * i, 0, 0);
                        offsets.Add(offset);
                    }

                    break;
                case AccordinateDirection.Y:

                    for (int i = 1; i < partCount; i++)
                    {
                        Vector3D offset = new Vector3D(0, spilterLength * i, 0);
                        offsets.Add(offset);
                    }

                    break;
                case AccordinateDirection.Z:

                    for (int i = 1; i < partCount; i++)
                    {
                        Vector3D offset = new Vector3D(0, 0, spilterLength * i);
                        offsets.Add(offset);
                    }

                    break;
                // Any other direction leaves the list empty.
                default:
                    break;
            }
        }

        public IList<Vector3D> Transform()
        {
            return offsets;
        }
    }
}
