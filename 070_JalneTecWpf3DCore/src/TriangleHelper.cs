/*
 * Turns a flat list of 0-based position indices, read three at a time, into numbered Face3D
 * objects that refer to their corners by position Id.
 */
namespace JalneTec.Wpf3D.Core
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using JalneTec.Wpf3D.Domain;

    internal static class TriangleHelper
    {
        internal static List<Face3D> Translate(IList<Position3D> positions, Int32Collection endPointPairs)
        {
            // A count that is not a multiple of three throws ArithmeticException.
            if (endPointPairs.Count % 3 != 0)
                throw new System.ArithmeticException();
            int faceCnt = endPointPairs.Count / 3;
            List<Face3D> faces = new List<Face3D>(faceCnt);
            for (int i = 0; i < faceCnt; i++)
            {
                Face3D face = new Face3D();
                // Faces are numbered from 1, so indices 0,1,2,2,1,3 give face 1 on positions 0, 1,
                // 2 and face 2 on positions 2, 1, 3.
                face.Index = i + 1;
                face.TriangleIndices.Add(positions[endPointPairs[i * 3]].Id);
                face.TriangleIndices.Add(positions[endPointPairs[i * 3 + 1]].Id);
                face.TriangleIndices.Add(positions[endPointPairs[i * 3 + 2]].Id);
                faces.Add(face);
            }

            return faces;
        }
    }
}
