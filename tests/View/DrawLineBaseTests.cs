using System.Drawing;
using Display;
using Xunit;

namespace Tests.ViewTests
{
    public class DrawLineBaseTests
    {
        [Fact]
        public void FilledMarkersAreDrawnAtThePoints()
        {
            using (Bitmap bmp = new Bitmap(40, 40))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Pen pen = new Pen(Color.Red))
            using (Brush brush = new SolidBrush(Color.Blue))
            {
                g.Clear(Color.White);
                Point[] pts = { new Point(10, 10), new Point(30, 30) };
                DrawLineBase.DrawLineAndSharp(pts, g, pen, brush, false, true, SHARP_TYPR.RECTANGLE, SHARP_RENDERTYPE.Fill, 6);
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(10, 10).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(30, 30).ToArgb());
                // no line between the markers
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(20, 20).ToArgb());
            }
        }

        [Fact]
        public void SelectedLineWithoutMarkerTypeGetsCircles()
        {
            SingleLineArea area = new SingleLineArea();
            bool draw;
            SHARP_TYPR type;
            DrawLineBase.GetIsDrawSharpAndSharpType(true, area, out draw, out type);
            Assert.True(draw);
            Assert.Equal(SHARP_TYPR.ROTUNDITY, type);
        }
    }
}
