using TallaVio;
using Xunit;

namespace Tests.TallaVioTests
{
    public class Range3DTests
    {
        [Fact]
        public void FrameRedrawTriggersCompareEveryAxisExactly()
        {
            var range = new Range3D(4, -4, 2, -2, 9, 1);
            Assert.True(range == new Range3D { XMax = 4, XMin = -4, YMax = 2, YMin = -2, ZMax = 9, ZMin = 1 });
            Assert.True(range != new Range3D(4, -4, 2, -2, 9, 1.0000001));
            Assert.True(new Size3D(500, 500, 300) == new Size3D(500, 500, 300));
            Assert.True(new Size3D(500, 500, 300) != new Size3D(500, 500, 300.5));
        }
    }
}
