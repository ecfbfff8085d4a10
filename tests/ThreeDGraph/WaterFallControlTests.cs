using System.Collections.Generic;
using System.Linq;
using ThreeDGraph;
using Xunit;

namespace Tests.ThreeDGraphTests
{
    public class WaterFallControlTests
    {
        [Fact]
        public void SeriesKeepsTheXWindowClampsZAndEndsEachLineOnTheFloor()
        {
            using (var c = new WaterFallControl())
            {
                ChartStyle cs = c.GetChartStyle();
                cs.SetXMin = 10;
                cs.SetXMax = 40;
                cs.DefaultZMin = 0;
                cs.DefaultZMax = 100;
                var line = new FFTData { XData = new float[] { 0, 10, 20, 30, 40, 50 }, YData = 7, ZData = new float[] { 5, 50, 150, -20, 60, 70 } };
                DataSeries raw = null;
                DataSeries ds = c.GetOrginalData(new List<FFTData> { line }, ref raw);

                Assert.Equal(new float[] { 10, 20, 30, 40, 40 }, ds.PointArray[0].Select(p => p.X));
                Assert.Equal(new float[] { 50, 100, 0, 60, 0 }, ds.PointArray[0].Select(p => p.Z));
                Assert.Equal(new float[] { 50, 150, -20, 60 }, raw.PointArray[0].Take(4).Select(p => p.Z));
                Assert.Equal(7f, ds.PointArray[0][0].W);
                Assert.Equal(10f, cs.XMin);
                Assert.Equal(40f, cs.XMax);
                Assert.Null(c.GetOrginalData(new List<FFTData>(), ref raw));
            }
        }

        [Fact]
        public void ShorterLineTrimmedAtTheStartEndsAtItsLastSample()
        {
            using (var c = new WaterFallControl())
            {
                c.GetChartStyle().SetXMin = 10;
                var longLine = new FFTData { XData = new float[] { 0, 10, 20, 30, 40, 50 }, ZData = new float[] { 1, 2, 3, 4, 5, 6 } };
                var shortLine = new FFTData { XData = new float[] { 0, 10, 20, 30 }, YData = 1, ZData = new float[] { 1, 2, 3, 4 } };
                DataSeries raw = null;
                DataSeries ds = c.GetOrginalData(new List<FFTData> { longLine, shortLine }, ref raw);

                Assert.Equal(new float[] { 10, 20, 30 }, ds.PointArray[1].Take(3).Select(p => p.X));
                Assert.Equal(4, ds.PointArray[1].Length);
            }
        }

        [Fact]
        public void DecibelsFollowTheReferenceAndHalveForPowerSpectra()
        {
            using (var c = new WaterFallControl())
            {
                float[] v = { 100f, 0f };
                c.ProcessCoordData(ref v);
                Assert.Equal(40f, v[0], 3);
                Assert.Equal(-400f, v[1], 3);

                c.GetChartStyle().SpectrumType = 2;
                c.GetChartStyle().dBReference = 10;
                v = new[] { 1000f };
                c.ProcessCoordData(ref v);
                Assert.Equal(20f, v[0], 3);
            }
        }

        [Fact]
        public void ChartBoxProjectsInsideTheControlForLinearAndLogZ()
        {
            using (var c = new WaterFallControl { Width = 600, Height = 400 })
            {
                ChartStyle cs = c.GetChartStyle();
                cs.XMin = 0; cs.XMax = 100; cs.YMin = 0; cs.YMax = 10; cs.ZMin = 0; cs.ZMax = 1000;
                foreach (bool log in new[] { false, true })
                {
                    Point3[] v = cs.CoordinatesOfChartBox();
                    for (int i = 0; i < v.Length; i++)
                    {
                        if (log) v[i].LogTransform(Matrix3.LogSetXYAngle(cs.XYAngle), c, cs);
                        else v[i].Transform(Matrix3.SetXYAngle(cs.XYAngle), c, cs);
                        Assert.InRange(v[i].X, 0, 600);
                        Assert.InRange(v[i].Y, 0, 400);
                    }
                    // X runs to the right, Z up, and Y recedes up and to the right.
                    Assert.True(v[1].X > v[2].X && v[3].Y < v[2].Y);
                    Assert.True(v[0].X > v[1].X && v[0].Y < v[1].Y);
                }
            }
        }
    }
}
