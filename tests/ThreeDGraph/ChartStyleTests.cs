using System.Collections.Generic;
using ThreeDGraph;
using Xunit;

namespace Tests.ThreeDGraphTests
{
    public class ChartStyleTests
    {
        static DataSeries Rows()
        {
            var ds = new DataSeries();
            for (int r = 0; r < 3; r++)
            {
                ds.PointArray.Add(new[] { new Point3(0, r, r, 0, 10 + r), new Point3(1, r, 5 * r, 0, 10 + r) });
            }
            return ds;
        }

        [Fact]
        public void SelectXAxisPointTakesOneColumnFromEveryRow()
        {
            Point3[] col = new ChartStyle().SelectXAxisPoint(1, Rows());
            Assert.Equal(new float[] { 0, 5, 10 }, System.Array.ConvertAll(col, p => p.Z));
            Assert.Equal(0f, new ChartStyle().SelectXAxisPoint(5, Rows())[2].X);
        }

        [Fact]
        public void SelectXAxisPointFallsBackToColumnZeroAtTheRowLength()
        {
            Point3[] col = new ChartStyle().SelectXAxisPoint(2, Rows());
            Assert.Equal(new float[] { 0, 0, 0 }, System.Array.ConvertAll(col, p => p.X));
        }

        [Fact]
        public void SelectYLineHitsWithinFivePixels()
        {
            var screen = new List<Point3[]>();
            for (int r = 0; r < 3; r++)
            {
                screen.Add(new[] { new Point3(100, 300 - 50 * r, 0, 0, 0), new Point3(200, 300 - 50 * r, 0, 0, 0) });
            }
            var cs = new ChartStyle();
            Assert.Equal(12, cs.SelectYLine(Rows(), new System.Drawing.Point(197, 203), screen));
            Assert.Equal(10, cs.SelectYLine(Rows(), new System.Drawing.Point(150, 150), screen));
            cs.IsAnalysis = true;
            Assert.Equal(1, cs.SelectYLine(Rows(), new System.Drawing.Point(104, 248), screen));
            Assert.Equal(0, cs.SelectYLine(Rows(), new System.Drawing.Point(104, 248), null));
        }
    }
}
