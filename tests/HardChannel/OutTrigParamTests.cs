using Channel;
using Xunit;

namespace Tests.HardChannelTests
{
    public class OutTrigParamTests
    {
        // The DO edit window keeps a clone to restore on cancel: edits to the original, alarm conditions included, leave the clone as it was.
        [Fact]
        public void CloneIsIndependentOfLaterEdits()
        {
            OutTrigParam param = new OutTrigParam() { m_nOutIndex = 2, m_fltKeepTime = 1.5f };
            param.m_lstAlarmInfo[0].m_fltAlarmValue = 1;

            OutTrigParam backup = param.Clone();
            param.m_fltKeepTime = 9;
            param.m_lstAlarmInfo[0].m_fltAlarmValue = 0;
            param.ResetAlarmInfo();

            Assert.Equal(2, backup.m_nOutIndex);
            Assert.Equal(1.5f, backup.m_fltKeepTime);
            Assert.Equal(OutTrigParam.ALARM_COUNT, backup.m_lstAlarmInfo.Length);
            Assert.Equal(1, backup.m_lstAlarmInfo[0].m_fltAlarmValue);
        }
    }
}
