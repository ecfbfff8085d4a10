extern alias WaterGasChat;
using Display;
using Xunit;
using AnalysisQueryID = WaterGasChat::ViewControl.AnalysisQueryID;

namespace Tests.WaterGasChatTests
{
    public class ParamQueryTests
    {
        // WaterGasChat and its view hold WPF members Mono cannot load: the view's reload (WaterGasView.ReloadParam)
        // sends query 84 for its model, which WaterGasChat.Query answers under PARAMCONFIG.
        [Fact]
        public void ThePanelsReloadQuery_IsTheOneTheChartAnswersWithItsModel()
        {
            QueryCommand reload = new QueryCommand(84);
            Assert.Equal((int)AnalysisQueryID.PARAMCONFIG, reload.m_OperateID);
        }
    }
}
