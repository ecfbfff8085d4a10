extern alias StableChat;
using System.Collections.Generic;
using RunGongliLine;
using Xunit;
using StableInfo = StableChat::ViewControl.StableInfo;

namespace Tests.StableChatTests
{
    public class StableInfoTests
    {
        static MileageInfo Segment(double start, double end, double speed)
        {
            return new MileageInfo { dbTimeStart = start, dbTimeEnd = end, dbSpeed = speed };
        }

        [Fact]
        public void GetSpeedLevelMileage_KeepsTheCurveSegmentsRunWithin2OfTheSpeedLevel()
        {
            StableInfo info = new StableInfo();
            info.m_dicCurveMileage[3] = new List<MileageInfo>
            {
                Segment(0, 10, 76), Segment(10, 20, 82), Segment(20, 30, 80), Segment(30, 40, 79.5),
            };

            List<MileageInfo> found = new List<MileageInfo>();
            Assert.True(info.GetSpeedLevelMileage(3, 78, ref found));
            Assert.Equal(new double[] { 76, 80, 79.5 }, found.ConvertAll(m => m.dbSpeed).ToArray());

            // no segment of that curve near 120, and no segments at all for another curve
            List<MileageInfo> none = new List<MileageInfo>();
            Assert.False(info.GetSpeedLevelMileage(3, 120, ref none));
            Assert.False(info.GetSpeedLevelMileage(4, 78, ref none));

            // a new preview area drops the segments looked up for the old one
            info.SetPreviewArea(0, 0, 40, 0);
            Assert.False(info.GetSpeedLevelMileage(3, 78, ref none));
        }
    }
}
