extern alias IdentifyModule;
using System.Drawing;
using Display;
using Xunit;
using XYPointChart = IdentifyModule::MilaRix.XYPointChart;
using XYPointItem = IdentifyModule::MilaRix.XYPointItem;

namespace Tests.IdentifyModuleTests
{
    /// <summary>
    /// The identification module's chart (100, Windows Forms): the view (IdentifyView, WPF) clears it and
    /// sets the sweep's frequency range at the start, adds the real and imaginary complex-power point of
    /// each swept frequency, then the identified frequency and damping; its "Image" button saves
    /// ExportImage.
    /// </summary>
    public class XYPointChartTests
    {
        const int Width = 600;

        static XYPointChart NewChart()
        {
            XYPointChart chart = new XYPointChart();
            chart.Size = new Size(Width, 400);
            chart.InitChat(null);
            chart.Init();
            chart.ClearPointItem();
            chart.SetMaxMinX(20, 10);
            return chart;
        }

        // where the chart puts a data point (the conversion the chart's markers are drawn with)
        static Point Pels(XYPointChart chart, float x, float y)
        {
            QueryCommand cmd = new QueryCommand(QUERY_ID.OPERATE_QUERY_PELS);
            cmd.m_wParam = new float[] { x };
            cmd.m_lParam = new float[] { y };
            Assert.True(chart.GetChat().Query(cmd));
            return ((Point[])cmd.m_wParam)[0];
        }

        // a pixel inside the result box (below the legend box) and clear of its text
        static Color ResultBoxPixel(Bitmap image)
        {
            return image.GetPixel(Width - 62, 138);
        }

        [Fact]
        public void SweptPointsAreMarkedWhereTheChartPutsThemAndTheIdentifiedResultIsShown()
        {
            using (XYPointChart chart = NewChart())
            {
                // a selected point is marked in gold; the imaginary part's marker is drawn last
                chart.AddXYPointItem(new XYPointItem { XValue = 12, YValue = 0.5f },
                                     new XYPointItem { XValue = 12, YValue = -0.3f, IsSelected = true });
                chart.AddRes(15.2f, 0.021f);

                Bitmap image = (Bitmap)chart.ExportImage;
                Point marker = Pels(chart, 12, -0.3f);
                Assert.Equal(Color.Gold.ToArgb(), image.GetPixel(marker.X, marker.Y).ToArgb());
                Assert.Equal(Color.Gray.ToArgb(), ResultBoxPixel(image).ToArgb());
            }
        }

        [Fact]
        public void ClearingForANewSweepHidesTheEarlierResult()
        {
            using (XYPointChart chart = NewChart())
            {
                chart.AddXYPointItem(new XYPointItem { XValue = 12, YValue = 0.5f }, new XYPointItem { XValue = 12, YValue = -0.3f });
                chart.AddRes(15.2f, 0.021f);
                Assert.Equal(Color.Gray.ToArgb(), ResultBoxPixel((Bitmap)chart.ExportImage).ToArgb());

                chart.ClearPointItem();
                Assert.NotEqual(Color.Gray.ToArgb(), ResultBoxPixel((Bitmap)chart.ExportImage).ToArgb());
            }
        }

        [Fact]
        public void AClickOnARealPartMarkerReportsItsFrequencyIndexAndAClickElsewhereNothing()
        {
            using (XYPointChart chart = NewChart())
            {
                XYPointItem first = new XYPointItem { XValue = 12, YValue = 0.5f, EllipseRect = new RectangleF(100, 100, 10, 10) };
                XYPointItem second = new XYPointItem { XValue = 14, YValue = 0.4f, EllipseRect = new RectangleF(200, 100, 10, 10) };
                // the imaginary part's rectangles are not hit-tested
                chart.AddXYPointItem(first, new XYPointItem { XValue = 12, YValue = -0.3f, EllipseRect = new RectangleF(300, 100, 10, 10) });
                chart.AddXYPointItem(second, new XYPointItem { XValue = 14, YValue = -0.2f });
                int clicked = -1;
                chart.ClickFreqPointEvent += i => clicked = i;

                Click(chart, 305, 105);
                Assert.Equal(-1, clicked);
                Click(chart, 205, 105);
                Assert.Equal(1, clicked);
            }
        }

        static void Click(XYPointChart chart, int x, int y)
        {
            typeof(System.Windows.Forms.Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(chart, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0) });
        }
    }
}
