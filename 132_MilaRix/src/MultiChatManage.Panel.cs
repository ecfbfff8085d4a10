using System.Collections.Generic;
using ViewControl;

namespace MilaRix
{
    public partial class MultiChatManage
    {
        /// <summary>
        /// 按视图序列号创建(或取回已达创建上限的)视图及其参数控件，大小为视图区大小
        /// </summary>
        private void GetDefPanel(string chatSerialNo, bool bProjectChat, List<string> lstPrjControl,
            out CommonControl baseControl, out IParamControl paramControl, out bool isExist)
        {
            CreateViewPanel(m_PreviewControl.GetDataPreview(), chatSerialNo, bProjectChat, lstPrjControl,
                m_SplitContainerLayout.Width, m_SplitContainerLayout.Height, out baseControl, out paramControl, out isExist);
        }

        /// <summary>
        /// 从集合(及其窗体)中移除视图，解除 AddControl 挂上的事件并释放视图
        /// </summary>
        private void DisposeChart(CommonControl commonControl)
        {
            RemoveChartFromCollection(commonControl);
            if (commonControl.GetChat() != null)
            {
                commonControl.GetChat().EventSendSyncViewOperate -= SendOperateSyncView;
            }
            commonControl.MouseDown -= m_curViewValue_MouseDown;
            commonControl.Dispose();
        }
    }
}
