using Display;
using Xunit;

namespace Tests.ViewFunctionTests
{
    public class PickupTests
    {
        [Fact]
        public void LinearTicksSpreadEvenly()
        {
            PickupY_Lin pick = new PickupY_Lin();
            pick.m_Scale = new Scale();
            pick.m_Scale.m_dbSingleMinY = 0;
            pick.m_Scale.m_dbSingleMaxY = 100;
            pick.m_PelsPosition = new PelsPosition();
            pick.PickY();
            int n = ViewDefine.Y_SCALE_COUNT;
            Assert.Equal(n + 1, pick.m_PelsPosition.m_aCoordScaleY.Count);
            Assert.Equal(0, pick.m_PelsPosition.m_aCoordScaleY[0]);
            Assert.Equal(100, pick.m_PelsPosition.m_aCoordScaleY[n], 9);
        }

        [Fact]
        public void LogTicksAreDecadesBetweenTheEnds()
        {
            PickupX_Log pick = new PickupX_Log();
            pick.m_Scale = new Scale();
            pick.m_Scale.m_dbSingleMinX = 3;
            pick.m_Scale.m_dbSingleMaxX = 5000;
            pick.m_Information = new Information();
            pick.m_Information.m_nSinglePrecisionLogX = 0;
            pick.m_PelsPosition = new PelsPosition();
            pick.PickX();
            Assert.Equal(new double[] { 3, 10, 100, 1000, 5000 }, pick.m_PelsPosition.m_aCoordScaleX.ToArray());
        }
    }
}
