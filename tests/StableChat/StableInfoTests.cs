extern alias StableChat;
using System.Collections.Generic;
using Algorithm;
using RunGongliLine;
using Xunit;
using StableInfo = StableChat::ViewControl.StableInfo;
using StableStat = StableChat::ViewControl.StableStat;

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

        /// <summary>The stat points a stored channel gives over the preview area.</summary>
        class StoredStat : Signal
        {
            public float[] X, Y;
            public override long ReadStatDataFromFile(int instantIndex, long start, long count, out float[] y, out float[] x, out List<float[]> z)
            {
                x = X; y = Y; z = new List<float[]>();
                return X.Length;
            }
        }

        [Fact]
        public void GetSpeedLevelStat_PairsEachChannelPointWithTheSpeedAtItsTime()
        {
            // speed once a second: 60, 60, 80, 80 km/h; the channel twice a second
            StoredStat speed = new StoredStat { X = new float[] { 0, 1, 2, 3 }, Y = new float[] { 60, 60, 80, 80 } };
            StoredStat channel = new StoredStat { X = new float[] { 0, 0.5f, 1, 1.5f, 2, 2.5f, 3, 3.5f }, Y = new float[] { 1, 2, 3, 4, 5, 6, 7, 8 } };
            StableInfo info = new StableInfo();
            info.SetPreviewArea(0, 0, 4, 0);

            StableStat stat = new StableStat();
            Assert.True(info.GetSpeedLevelStat(channel, speed, 80, ref stat));
            Assert.Equal(8f, stat.fltMax);
            Assert.Equal(6.5f, stat.fltAve);
        }
    }
}
