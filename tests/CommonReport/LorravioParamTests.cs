using System;
using System.Collections.Generic;
using CommonReport.Lorravio;
using Xunit;

namespace Tests.CommonReportTests
{
    public class LorravioParamTests
    {
        [Fact]
        public void GetSecondConvertsEachUnitAndTruncates()
        {
            Assert.Equal(86400, LorravioParam.GetSecond(1f, TimeType.Day));
            Assert.Equal(5400, LorravioParam.GetSecond(1.5f, TimeType.Hour));
            Assert.Equal(90, LorravioParam.GetSecond(1.5f, TimeType.Minute));
            Assert.Equal(0, LorravioParam.GetSecond(0.5f, TimeType.Second));
        }

        [Fact]
        public void GetTimeSplitsRangeAndEndsOnEndTime()
        {
            DateTime start = new DateTime(2020, 1, 1);
            List<DateTime> times = LorravioParam.GetTime(start, start.AddSeconds(25), 10);
            Assert.Equal(new[] { 0.0, 10, 20, 25 }, times.ConvertAll(t => (t - start).TotalSeconds));
            Assert.Empty(LorravioParam.GetTime(start, start, 10));
        }
    }
}
