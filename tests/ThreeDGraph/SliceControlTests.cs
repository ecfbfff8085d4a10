using System.Drawing;
using ThreeDGraph;
using Xunit;

namespace Tests.ThreeDGraphTests
{
    public class SliceControlTests
    {
        [Fact]
        public void DrawLinePlotsTheSliceOverTheDataXRangeAndTheGivenYRange()
        {
            using (var c = new SliceControl { Size = new Size(200, 150) })
            {
                c.GetGraphPane().YAxis.Scale.Max = 2;
                var points = new PointPairList();
                points.Add(1, 0, 0);
                points.Add(2, 1, 0);
                points.Add(3, 2, 0);
                c.DrawLine(points);
                using (var bmp = new Bitmap(200, 150))
                {
                    c.DrawToBitmap(bmp, new Rectangle(0, 0, 200, 150));
                    // plot area (50,20)-(190,120): X 1..3 from the data, Y 0..2 as set
                    Assert.Equal(1, c.GetGraphPane().XAxis.Scale.Min);
                    Assert.Equal(3, c.GetGraphPane().XAxis.Scale.Max);
                    Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(120, 70).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(100, 110).ToArgb());
                }
            }
        }
    }
}
