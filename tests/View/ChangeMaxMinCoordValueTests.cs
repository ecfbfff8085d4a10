using Display;
using Xunit;

namespace Tests.ViewTests
{
    public class ChangeMaxMinCoordValueTests
    {
        [Fact]
        public void AutoScaleWidensToNewJumpData()
        {
            ChangeMaxMinCoordValue_Y change = new ChangeMaxMinCoordValue_Y();
            change.m_Scale = new Scale();
            change.m_MiddleData = new MiddleData();
            change.m_Scale.m_dbSingleMinY = 0;
            change.m_Scale.m_dbSingleMaxY = 1;
            Algorithm.JUMPDATA[] data = new Algorithm.JUMPDATA[2];
            data[0].fltMax = 5; data[0].fltMin = 1;
            data[1].fltMax = 3; data[1].fltMin = -2;

            change.m_Scale.m_nYScaleType = SCALE_TYPE.SCALE_TYPE_FIXED;
            Assert.False(change.IsChangeMaxMinValue(data));

            change.m_Scale.m_nYScaleType = SCALE_TYPE.SCALE_TYPE_AUTO;
            Assert.True(change.IsChangeMaxMinValue(data));
            Assert.True(change.m_Scale.m_dbSingleMaxY >= 5);
            Assert.True(change.m_Scale.m_dbSingleMinY <= -2);
        }
    }
}
