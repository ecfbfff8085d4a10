extern alias ACSpecialityChat;
using System;
using Xunit;
using CalStatInfo = ACSpecialityChat::ViewControl.CalStatInfo;

namespace Tests.ACSpecialityChatTests
{
    public class ACSpecialityTests
    {
        [Fact]
        public void CalStat_OfASampledPhase_GivesItsDcLevelAndRms()
        {
            // 5 cycles of 0.5 + 2 sin(wt), 20 samples a cycle: mean 0.5, RMS sqrt(0.25 + 2) = 1.5,
            // as MainPanel's CalDirectCurrent (sum / count) and CalAC (sqrt(square sum / count)) take them
            float[] data = new float[100];
            for (int i = 0; i < data.Length; i++)
                data[i] = (float)(0.5 + 2 * Math.Sin(2 * Math.PI * i / 20));

            CalStatInfo stat = new CalStatInfo();
            stat.CalStat(0, data.Length - 1, data);

            Assert.Equal(0.5, stat.m_fltValueSum / data.Length, 3);
            Assert.Equal(1.5, Math.Sqrt(stat.m_fltValuePPowSum / data.Length), 3);
        }

        [Fact]
        public void CalStat_CountsBothEndsOfTheRange()
        {
            CalStatInfo stat = new CalStatInfo();
            stat.CalStat(2, 4, new float[] { 1, 2, 3, 4, 5 });

            Assert.Equal(12f, stat.m_fltValueSum);
            Assert.Equal(50f, stat.m_fltValuePPowSum);
        }

        [Fact]
        public void CalStat_EndPastTheDataOrNoData_KeepsThePreviousSums()
        {
            float[] data = { 1, 2, 3 };
            CalStatInfo stat = new CalStatInfo();
            stat.CalStat(0, 2, data);

            stat.CalStat(0, 3, data);
            stat.CalStat(0, 0, null);
            stat.CalStat(0, 0, new float[0]);

            Assert.Equal(6f, stat.m_fltValueSum);
            Assert.Equal(14f, stat.m_fltValuePPowSum);
        }
    }
}
