using Channel;
using Common;

namespace ParamSetup
{
    /// <summary>
    /// CAN配置信息发生改变：把通道参数下发到硬件层，并记下工程的通道参数已改变（取消编辑时再置回false）
    /// </summary>
    public static class ChangeChannel
    {
        public static void ChangeChannelInfo(IMainController mainController, IHardWareCtrl hardWareCtrl, HardChannel hardChannel)
        {
            hardWareCtrl.ChangeChannelInfo(hardChannel);
            mainController.GetParamOperator().SetChannelParamChange(true);
        }
    }
}
