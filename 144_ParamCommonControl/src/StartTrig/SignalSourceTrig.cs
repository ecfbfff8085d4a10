using System.Windows.Controls;

namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// 开始条件为“信号源输出”时的视图：无需设置参数（同 HandTrig）。
    /// 该开始方式的编号树中无记载，选定为 5。
    /// </summary>
    public class SignalSourceTrig : IParamView
    {
        private const int START_SIGNAL_SOURCE = 5;

        public SignalSourceTrig()
        {
            Content = new Grid();
        }

        public override bool GetVisibility()
        {
            int nTeamID = GetCurrentTeamId();
            return m_InstrumentManage.GetStoreType() == 1 && m_InstrumentManage.GetStartStoreType(nTeamID) == START_SIGNAL_SOURCE;
        }
    }
}
