/*
 * Builds edge lines for mesh triangles and adds them to a set the caller supplies. Each Line3D
 * holds the Ids of its two end positions. The triangles are given as index arrays into the
 * positions list. One overload takes two triangles that share an edge and adds the four outer
 * edges of the quad they form, leaving out the shared diagonal. The other overload adds the three
 * edges of one triangle.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Media.Converters;
using JalneTec.Wpf3D.Domain;
using System.Collections.ObjectModel;

namespace JalneTec.Wpf3D.Domain
{
    public class LineBuilder
    {
        public static bool GetLines(IList<Position3D> positions, int[] tria1, int[] tria2, HashSet<Line3D> lines)
        {
            List<int> jiaoji = tria1.Intersect(tria2).ToList<int>();

            // tria1one and tria2one are the two corners opposite the shared edge; the lines below
            // join each of them to both shared corners.
            int tria1one = tria1.Except(jiaoji).First<int>();
            int tria2one = tria2.Except(jiaoji).First<int>();

            int tone = jiaoji[0];
            int ttwo = jiaoji[1];

            Position3D pp1 = positions[tria1one];
            Position3D pp2 = positions[tria2one];
            Position3D pp3 = positions[tone];
            Position3D pp4 = positions[ttwo];

           

            {               
                Line3D line = new Line3D();
                line.LineVertexes = new ObservableCollection<string>();
                line.LineVertexes.Add(pp1.Id);
                line.LineVertexes.Add(pp3.Id);               
                lines.Add(line);
            }
            {
                Line3D line = new Line3D();
                line.LineVertexes = new ObservableCollection<string>();
                line.LineVertexes.Add(pp2.Id);
                line.LineVertexes.Add(pp3.Id);               
                lines.Add(line);
            }
            {
                Line3D line = new Line3D();
                line.LineVertexes = new ObservableCollection<string>();
                line.LineVertexes.Add(pp1.Id);
                line.LineVertexes.Add(pp4.Id);               
                lines.Add(line);
            }
            {
                Line3D line = new Line3D();
                line.LineVertexes = new ObservableCollection<string>();
                line.LineVertexes.Add(pp2.Id);
                line.LineVertexes.Add(pp4.Id);               
                lines.Add(line);
            }

            return true;
        }

        /// <summary>
        /// trias must hold at least three indices; the lines added are 0-1, 1-2 and 0-2 in that
        /// array order.
        /// </summary>
        public static void GetLines(IList<Position3D> positions, int[] trias,HashSet<Line3D> lines)
        {

            Position3D pp1 = positions[trias[0]];
            Position3D pp2 = positions[trias[1]];
            Position3D pp3 = positions[trias[2]];


            {
               
                Line3D line = new Line3D();
                line.LineVertexes = new ObservableCollection<string>();
                line.LineVertexes.Add(pp1.Id);
                line.LineVertexes.Add(pp2.Id);               
                lines.Add(line);
            }
            {
                Line3D line = new Line3D();
                line.LineVertexes = new ObservableCollection<string>();
                line.LineVertexes.Add(pp2.Id);
                line.LineVertexes.Add(pp3.Id);               
                lines.Add(line);
            }
            {
                Line3D line = new Line3D();
                line.LineVertexes = new ObservableCollection<string>();
                line.LineVertexes.Add(pp1.Id);
                line.LineVertexes.Add(pp3.Id);               
                lines.Add(line);
            }
        }
    }
}
