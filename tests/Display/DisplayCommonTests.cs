using System.Collections.Generic;
using Display;
using DC = Display.DisplayCommon;
using Xunit;

namespace Tests.DisplayTests
{
    public class DisplayCommonTests
    {
        [Fact]
        public void CheckCoordMinMaxOrdersWidensAndClamps()
        {
            double min = 50, max = 50;
            DC.CheckCoordMinMax(ref min, ref max);
            Assert.Equal(new[] { 50.0, 55.0 }, new[] { min, max });

            min = 10; max = -10;
            DC.CheckCoordMinMax(ref min, ref max);
            Assert.Equal(new[] { -10.0, 10.0 }, new[] { min, max });

            min = 2e15; max = 3e15;
            DC.CheckCoordMinMax(ref min, ref max);
            Assert.Equal(1e15, max);
            Assert.Equal(1e15 - 0.01, min, 3);
        }

        [Fact]
        public void AutoMaxMinScaleRoundsOutwardToTheTick()
        {
            double min = 3, max = 37;
            double tick = DC.GetAutoMaxMinScale(ref min, ref max);
            Assert.Equal(4.0, tick);
            Assert.Equal(0.0, min);
            Assert.Equal(40.0, max);

            min = -3.5; max = 3.2;
            Assert.Equal(1.0, DC.GetAutoMaxMinScale(ref min, ref max));
            Assert.Equal(new[] { -4.0, 4.0 }, new[] { min, max });
        }

        [Fact]
        public void ScaleEntriesIsTheDecimalMagnitude()
        {
            Assert.Equal(2, DC.GetScaleEntries(350));
            Assert.Equal(-3, DC.GetScaleEntries(0.005));
            Assert.Equal(-10, DC.GetScaleEntries(0));
        }

        [Fact]
        public void SameAssignSplitsTheRangeEvenly()
        {
            List<double> ticks = new List<double>();
            Assert.Equal(25.0, DC.GetAutoCoordScale_SameAssign(100, 0, 4, ref ticks));
            Assert.Equal(new[] { 0.0, 25, 50, 75, 100 }, ticks);
        }

        [Fact]
        public void ZeroScaleCountsFromZeroWhenTheRangeCrossesIt()
        {
            List<double> ticks = new List<double>();
            Assert.Equal(10.0, DC.GetAutoCoordScale_ZeroScale(-25, 35, 6, ref ticks));
            Assert.Equal(new[] { -25.0, -20, -10, 0, 10, 20, 30, 35 }, ticks);

            Assert.Equal(5.0, DC.GetAutoCoordScale_ZeroScale(10, 30, 4, ref ticks));
            Assert.Equal(new[] { 10.0, 15, 20, 25, 30 }, ticks);
        }

        [Fact]
        public void VAListPicksTheFinestFittingSpacing()
        {
            List<double> ticks = new List<double>();
            Assert.True(new Capulation().GetAutoCoordScale_VAList(false, 0, 100, true, false, ref ticks));
            Assert.Equal(new[] { 0.0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 }, ticks);

            ticks.Clear();
            new Capulation().GetAutoCoordScale_VAList(true, -2.5, 2.5, true, false, ref ticks);
            Assert.Equal(new[] { -2.5, -2, -1, 0, 1, 2, 2.5 }, ticks);
        }
    }
}
