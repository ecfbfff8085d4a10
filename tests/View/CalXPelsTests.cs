using Display;
using Xunit;

namespace Tests.ViewTests
{
    public class CalXPelsTests
    {
        [Fact]
        public void PixelIsTurnedBackIntoAnXValue()
        {
            CalXPels cal = new CalXPels();
            cal.m_Information = new Information();
            cal.m_Information.m_lGraphBaseLineX = 50;
            cal.m_Information.m_dbSingleRatioX = 2;
            double value;
            Assert.True(cal.GetXValueFromPels(150, out value));
            Assert.Equal(50, value);

            // no usable scale: fails with 0
            cal.m_Information.m_dbSingleRatioX = 0;
            Assert.False(cal.GetXValueFromPels(150, out value));
            Assert.Equal(0, value);
        }
    }
}
