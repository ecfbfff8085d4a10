using Algorithm;
using Xunit;

namespace Tests.DHMathTests
{
    public class FilterUserTests
    {
        [Fact]
        public void WindowMethodLowPassHasUnitDcGainAndStopsThreeTimesTheCutoff()
        {
            FilterUser fu = new FilterUser();
            fu.Init();
            fu.setFilterParameter((int)FilterUser.FILTER_TYPE.LOW_PASS, (int)FilterUser.DESIGN_METHOD.WINDOW_FILTER, 100, 150, 200, 250, 1000, 51);
            fu.setWindowType((int)WIN_TYPE.WIN_TYPE_HAMMING);
            fu.DesignFilter();
            Assert.True(fu.m_bStability);
            double sum = 0;
            foreach (double c in fu.m_pUseFilter.GetNumerator())
                sum += c;
            Assert.Equal(1.0, sum, 2);
            // 2048 点频响覆盖 0~500 Hz, 第1229点约 300 Hz
            Assert.True(fu.m_pUseFilter.m_pAmple[1229] < -40);
        }
    }
}
