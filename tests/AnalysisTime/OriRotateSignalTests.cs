using Algorithm;
using Xunit;

namespace Tests.AnalysisTimeTests
{
    public class OriRotateSignalTests
    {
        [Fact]
        public void RawSpeedIsScaledByTheSignalCoefficients()
        {
            OriRotateSignal signal = new OriRotateSignal();
            signal.GetAttri().m_ACoief = 2f;
            signal.GetAttri().m_OffsetCoief = 1f;
            Assert.Equal(21f, signal.CalData(10f));
            float[] data = { 1f, 2f, 3f, 4f };
            signal.CalData(data, 1, 2);
            Assert.Equal(new[] { 1f, 5f, 7f, 4f }, data);
        }
    }
}
