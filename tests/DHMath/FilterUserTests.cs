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

        [Fact]
        public void WindowMethodWithAnEvenLength_KeepsAllItsTapsAfterTheFirstSample()
        {
            // length 50 is designed as 51 taps; an impulse, fed as FilterAlgorithm feeds a block, gives the taps back
            FilterUser fu = new FilterUser();
            fu.Init();
            fu.setFilterParameter((int)FilterUser.FILTER_TYPE.LOW_PASS, (int)FilterUser.DESIGN_METHOD.WINDOW_FILTER, 100, 150, 200, 250, 1000, 50);
            fu.setWindowType((int)WIN_TYPE.WIN_TYPE_HAMMING);
            fu.DesignFilter();
            double[] b = fu.m_pUseFilter.GetNumerator();
            Assert.Equal(51, b.Length);
            float[] x = new float[60];
            x[0] = 1;
            float[] y = new float[60];
            fu.setFirstInputState(true);
            fu.FilterData(b, fu.m_pUseFilter.GetDenominator(), x, 0, ref y, x.Length);
            for (int n = 0; n < 60; n++)
                Assert.Equal(n < 51 ? b[50 - n] : 0, y[n], 1e-6);
        }
    }
}
