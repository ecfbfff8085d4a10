extern alias CampbellChat;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using WinChartStyle = CampbellChat::CampbellChatControl.WinChartStyle;

namespace Tests.CampbellChatTests
{
    public class WinChartStyleTests
    {
        // 转速 600..3000 r/min 对应 1 阶 10 Hz 到 5 阶 250 Hz，映射到 (10,20) 起 200x100 的绘图框
        [Fact]
        public void NormalizePoint_MapsSpeedAndOrderFrequencyIntoFrame()
        {
            var cs = new WinChartStyle { WinControl = new Panel { Width = 300, Height = 300 }, WinRectangle = new Rectangle(10, 20, 200, 100) };
            cs.Xmin = 600;
            cs.Xmax = 3000;
            Assert.Equal(10f, cs.Ymin);
            Assert.Equal(250f, cs.Ymax);
            Assert.Equal(new PointF(10, 120), cs.NormalizePoint(new PointF(600, 10)));
            Assert.Equal(new PointF(210, 20), cs.NormalizePoint(new PointF(3000, 250)));
        }

        [Fact]
        public void TransZData_ScalesPixelsPerHertzAndGuardsEqualLimits()
        {
            var cs = new WinChartStyle();
            Assert.Equal(2.0 * 120 / 240, cs.TransZData(120, 250, 10, 2), 6);
            Assert.Equal(0.0, cs.TransZData(120, 10, 10, 2));
        }
    }
}
