using Display;
using Xunit;

namespace Tests.ViewFunctionTests
{
    public class CalYPelsTests
    {
        static SingleLineArea Area()
        {
            SingleLineArea area = new SingleLineArea();
            area.m_BrtPoint.Y = 0;      // top
            area.m_FlbPoint.Y = 400;    // bottom
            return area;
        }

        [Fact]
        public void LinearValueAndPixelMapBothWays()
        {
            CalLinearYPels cal = new CalLinearYPels();
            cal.m_LineArea = Area();
            cal.m_Information = new Information();
            cal.m_Information.m_lGraphBaseLineY = 300;
            cal.m_Information.m_dbSingleRatioY = 2;
            Assert.Equal(280, cal.GetYAxisScreenPosition(10));
            // clamped to the plot area
            Assert.Equal(0, cal.GetYAxisScreenPosition(1000));
            double value;
            Assert.True(cal.GetValueFromPels(280, out value));
            Assert.Equal(10, value);
        }

        [Fact]
        public void LogValueAndPixelMapBothWays()
        {
            CalLogYPels cal = new CalLogYPels();
            cal.m_LineArea = Area();
            cal.m_LineArea.m_FlbPoint.Y = 400;
            cal.m_Information = new Information();
            cal.m_Information.m_dbSingleRatioY = 100;   // px per decade
            cal.m_Information.m_nSinglePrecisionLogY = -3;
            cal.m_Scale = new Scale();
            cal.m_Scale.m_dbSingleMinY = 1;
            Assert.Equal(200, cal.GetYAxisScreenPosition(100));
            double value;
            Assert.True(cal.GetValueFromPels(200, out value));
            Assert.Equal(100, value, 6);
        }
    }
}
