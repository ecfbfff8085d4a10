/*
 * Turns a flat list of 0-based position indices, read two at a time, into numbered Line3D objects
 * that refer to positions by their Id.
 */
namespace JalneTec.Wpf3D.Core
{
    using JalneTec.Wpf3D.Domain;
    using System.Collections.Generic;
    using System.Windows.Media;

    internal static class LineHelper
    {
        internal static List<Line3D> Translate(IList<Position3D> positions, Int32Collection endPointPairs)
        {
            // An odd count cannot form pairs and throws ArithmeticException.
            if (endPointPairs.Count % 2 != 0)
                throw new System.ArithmeticException();
            int lineCnt = endPointPairs.Count / 2;
            List<Line3D> lines = new List<Line3D>(lineCnt);
            for (int i = 0; i < lineCnt; i++)
            {
                Line3D line = new Line3D();
                line.Index = i + 1;
                line.LineVertexes.Add(positions[endPointPairs[i * 2]].Id);
                line.LineVertexes.Add(positions[endPointPairs[i * 2 + 1]].Id);
                lines.Add(line);
            }

            return lines;
        }
    }
}
