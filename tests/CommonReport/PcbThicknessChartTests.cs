using CommonReport.Pcb;
using Xunit;

namespace Tests.CommonReportTests
{
    public class PcbThicknessChartTests
    {
        [Fact]
        public void StrainLimitFallsWithThicknessAndLogOfX()
        {
            Assert.Equal(1600, PcbThicknessChart.GetStrainValue(2.35f, 10), 2);
            Assert.Equal(1300, PcbThicknessChart.GetStrainValue(2.35f, 100), 2);
            Assert.True(PcbThicknessChart.GetStrainValue(4.7f, 10) < 1600);
        }
    }
}
