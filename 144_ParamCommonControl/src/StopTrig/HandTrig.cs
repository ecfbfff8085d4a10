using System.Windows.Controls;

namespace ParamCommonControl.StopTrig
{
    /// <summary>
    /// 结束条件为手动时的视图：无需设置参数（与开始条件的 HandTrig 对应）
    /// </summary>
    public class HandTrig : IParamView
    {
        public HandTrig()
        {
            Content = new Grid();
        }

        /// <summary>
        /// 采集类型为存储，结束条件为手动（0）
        /// </summary>
        public override bool GetVisibility()
        {
            return m_InstrumentManage.GetStoreType() == 1 && m_InstrumentManage.GetStopStoreType() == 0;
        }
    }
}
