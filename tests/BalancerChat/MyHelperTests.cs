extern alias BalancerChat;
using System;
using Xunit;
using MyHelper = BalancerChat::ViewControl.MyHelper;

namespace Tests.BalancerChatTests
{
    public class MyHelperTests
    {
        // A rotor whose plane responds with C = 2 ∠ 30° per gram: original run 10 ∠ 0°,
        // a 5 g trial weight at 90° adds C·W = 10 ∠ 120°, so the trial run reads 10 ∠ 60°.
        // (BalanceData, BalanceHelper's input, holds a WPF-typed map and can't load under Mono;
        // MainBalance's MyHelper runs the same single-plane path.)
        private static MyHelper SinglePlaneRun(bool keepTrialWeight)
        {
            MyHelper data = new MyHelper();
            data.InitOneFace_amplitude = 10f;
            data.InitOneFacephase = 0f;
            data.WeighUpOne = 5f;
            data.WeighPositionOne = 90f;
            data.OneFaceAmplitude_TryFirst = 10f;
            data.OneFacePhase_TryFirst = 60f;
            data.IsKeep1 = keepTrialWeight;
            return data;
        }

        private static double AngleDiff(double a, double b)
        {
            double d = (a - b) % 360;
            if (d < -180) d += 360;
            if (d > 180) d -= 360;
            return Math.Abs(d);
        }

        [Fact]
        public void SinglePlane_CorrectionWeightCancelsTheOriginalUnbalance()
        {
            MyHelper data = SinglePlaneRun(false);

            MyHelper.CalSingleCoeif(data);
            Assert.Equal(2.0, data.APointToOneFace1, 3);
            Assert.True(AngleDiff(30, data.APointToOneFace2) < 0.01);

            MyHelper.CalSignalWeight(data);
            // -A0 / C = 5 g at 150°
            Assert.Equal(5.0, data.BalanceAPoint_Weight, 3);
            Assert.True(AngleDiff(150, data.BalanceAPoint_Phase) < 0.01);
        }

        [Fact]
        public void SinglePlane_KeptTrialWeight_CorrectsTheTrialRunReading()
        {
            // With the trial weight left on, what remains to cancel is the trial run, 10 ∠ 60°: -A1 / C = 5 g at 210°.
            MyHelper data = SinglePlaneRun(true);
            MyHelper.CalSingleCoeif(data);
            MyHelper.CalSignalWeight(data);
            Assert.Equal(5.0, data.BalanceAPoint_Weight, 3);
            Assert.True(AngleDiff(210, data.BalanceAPoint_Phase) < 0.01);
        }

        [Fact]
        public void CorrectionSplitOntoTwoFixedPositions()
        {
            // 5 g at 150° placed as two weights at 120° and 180°: each 5 / (2 cos 30°) = 2.887 g.
            MyHelper data = new MyHelper();
            data.BalanceAPoint_Weight = 5f;
            data.BalanceAPoint_Phase = 150f;
            data.VectorOneFace_Phase1 = 120f;
            data.VectorOneFace_Phase2 = 180f;
            MyHelper.CalAngle(data, 0);
            Assert.Equal(2.887, data.VectorOneFace_Weight1, 3);
            Assert.Equal(2.887, data.VectorOneFace_Weight2, 3);
        }

        [Fact]
        public void SplitOntoTheSameDirectionTwice_GivesZeroInsteadOfInfinity()
        {
            // sin(120° - 120°) = 0: the split is undefined and Validate turns NaN/∞ into 0.
            MyHelper data = new MyHelper();
            data.BalanceAPoint_Weight = 5f;
            data.BalanceAPoint_Phase = 150f;
            data.VectorOneFace_Phase1 = 120f;
            data.VectorOneFace_Phase2 = 120f;
            MyHelper.CalAngle(data, 0);
            Assert.Equal(0f, data.VectorOneFace_Weight1);
            Assert.Equal(0f, data.VectorOneFace_Weight2);
        }
    }
}
