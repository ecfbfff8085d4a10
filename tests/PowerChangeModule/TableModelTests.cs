extern alias PowerChangeModule;
using PowerChangeModule::MilaRix;
using Xunit;

namespace Tests.PowerChangeModuleTests
{
    public class TableModelTests
    {
        [Fact]
        public void TablesListTheirPositions_QualitySkips9ZAndStiffnessEndsAt6Z5Z()
        {
            QulityParam quality = new QulityParam();
            Assert.Equal(17, quality.m_lstParam.Count);
            Assert.Equal("8Z+", quality.m_lstParam[7].Position);
            Assert.Equal("10Z+", quality.m_lstParam[8].Position);

            RigidityParam rigidity = new RigidityParam();
            Assert.Equal(17, rigidity.m_lstParam.Count);
            Assert.Equal("2Z+ 1Z+", rigidity.m_lstParam[2].Position);
            Assert.Equal("6Z+ 5Z+", rigidity.m_lstParam[16].Position);
        }
    }
}
