extern alias TPAManager;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ColorControl = TPAManager::MilaRix.ColorControl;
using TPAGraphData = TPAManager::MilaRix.TPAGraphData;
using WpfLeftGraphParam = TPAManager::MilaRix.WpfLeftGraphParam;

namespace Tests.TPAManagerTests
{
    /// <summary>
    /// The transfer-path result chart (WeiGraph's Windows Forms chart): one strip per path, each
    /// spectral line a cell coloured from blue (smallest) to red (largest); a click picks the line
    /// whose values per path go to the left table.
    /// </summary>
    public class ColorControlTests
    {
        static TPAGraphData Path(string name, float y0, float y1)
        {
            return new TPAGraphData
            {
                m_Name = name,
                xDatas = new[] { 0f, 10f },
                yDatas = new[] { y0, y1 },
                xiangweiData = new[] { 0.5f, -0.5f },
                InspireData = new[] { 2f, 3f },
            };
        }

        [Fact]
        public void PathStripsAreColouredByAmplitudeAndAClickReportsThatLine()
        {
            var paths = new List<TPAGraphData> { Path("P1-X", 0f, 10f), Path("P2-X", 10f, 0f) };
            List<WpfLeftGraphParam> shown = null;
            using (ColorControl chart = ColorControl.CreatColorControlChart(paths, "N"))
            using (var bmp = new Bitmap(400, 300))
            {
                chart.Size = new Size(400, 300);
                chart.SelectLineChanged += lst => shown = new List<WpfLeftGraphParam>(lst);
                chart.DrawToBitmap(bmp, new Rectangle(0, 0, 400, 300));

                // two 40 px strips centred in the plot: y 107-147 and 150-190; two cells each
                Color p1Low = bmp.GetPixel(100, 127), p1High = bmp.GetPixel(300, 127);
                Color p2High = bmp.GetPixel(100, 170), p2Low = bmp.GetPixel(300, 170);
                Assert.True(p1Low.B == 255 && p1Low.R == 0, p1Low.ToString());
                Assert.True(p1High.R == 255 && p1High.B == 0, p1High.ToString());
                Assert.Equal(p1High.ToArgb(), p2High.ToArgb());
                Assert.Equal(p1Low.ToArgb(), p2Low.ToArgb());

                // the first paint reports line 0
                Assert.Equal(2, shown.Count);
                Assert.Equal("0", shown[0].m_FrequencyValue);
                Assert.Equal("10.0000", shown[1].ResultData);

                // a click over the second cell picks line 1 (10 Hz)
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 300, 127, 0) });
                chart.DrawToBitmap(bmp, new Rectangle(0, 0, 400, 300));
                Assert.Equal("P1-X", shown[0].PathDataName);
                Assert.Equal("10", shown[0].m_FrequencyValue);
                Assert.Equal("10.0000", shown[0].ResultData);
                Assert.Equal("-0.5000", shown[0].XiangWeiData);
                Assert.Equal("3.0000", shown[0].InspiritData);
                Assert.Equal("0.0000", shown[1].ResultData);
            }
        }
    }
}
