using System.Collections.Generic;
using JalneTec.Wpf3D.Domain;
using Xunit;

namespace Tests.JalneTec.Wpf3D.DomainTests
{
    public class Line3DEqualityComparerTests
    {
        private static Line3D Line(string a, string b)
        {
            Line3D l = new Line3D();
            l.LineVertexes.Add(a);
            l.LineVertexes.Add(b);
            return l;
        }

        [Fact]
        public void EdgeSetKeepsEachEdgeOnceWhateverItsDirection()
        {
            var edges = new HashSet<Line3D>(new Line3DEqualityComparer());
            edges.Add(Line("1", "2"));
            edges.Add(Line("2", "1"));
            edges.Add(Line("2", "3"));
            Assert.Equal(2, edges.Count);
        }

        [Fact]
        public void EdgeSetKeepsTheEdgesOfACollapsedTriangle()
        {
            // Triangle (1,1,2) has two corners on one point: its edges are 1-1, 1-2 and 1-2 again.
            var edges = new HashSet<Line3D>(new Line3DEqualityComparer());
            edges.Add(Line("1", "1"));
            edges.Add(Line("1", "2"));
            edges.Add(Line("1", "2"));
            Assert.Equal(2, edges.Count);
        }
    }
}
