using System.Drawing;
using System.Linq;
using Display;
using Xunit;

namespace Tests.DisplayTests
{
    public class PelsPositionTests
    {
        static Point[] Points(int from, int count)
        {
            return Enumerable.Range(from, count).Select(i => new Point(i, i)).ToArray();
        }

        [Fact]
        public void AfterTheWindowShrinksTheNewestOldPointsStayBeforeTheNewOnes()
        {
            // an XY line scrolling on 120 screen points, then on 100 (SampleDataProcess_XY)
            PelsPosition pels = new PelsPosition();
            pels.AddLinePelsData_XY(120, Points(0, 120), 0);
            pels.AddLinePelsData_XY(100, Points(120, 10), 0);

            // old points 30..119, then the new 120..129: no gap in the line
            Assert.Equal(Points(30, 100), pels.m_aLinePelsData);
        }
    }
}
