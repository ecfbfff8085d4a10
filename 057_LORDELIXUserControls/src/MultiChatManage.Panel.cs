using System.Collections.Generic;
using Algorithm;
using ViewControl;

namespace LORDELIX.UserControls
{
    public partial class MultiChatManage
    {
        /// <summary>
        /// 按视图序列号创建(或取回已达创建上限的)视图及其参数控件，大小为视图区大小
        /// </summary>
        private void GetDefPanel(string chatSerialNo, bool bProjectChat, List<string> lstPrjControl,
            out ViewControl.CommonControl baseControl, out IParamControl paramControl, out bool isExist)
        {
            CreateViewPanel(m_PreviewControl.GetDataPreview(), chatSerialNo, bProjectChat, lstPrjControl,
                m_SplitContainerLayout.Width, m_SplitContainerLayout.Height, out baseControl, out paramControl, out isExist);
        }

        /// <summary>
        /// 从面板布局中移除视图(AddPanel 的反向)，释放其参数控件，解除 AddControl 挂上的事件并释放视图
        /// </summary>
        private void RemovePanel(ViewControl.CommonControl baseControl)
        {
            if (baseControl == null)
                return;
            m_Controls.Remove(baseControl);
            m_SplitContainerLayout.Controls.Remove(baseControl);
            IParamControl param;
            if (m_dicParamControl.TryGetValue(baseControl, out param))
            {
                if (param != null)
                    param.DisposeControl();
                m_dicParamControl.Remove(baseControl);
            }
            if (baseControl.GetChat() != null)
                baseControl.GetChat().EventSendSyncViewOperate -= SendOperateSyncView;
            baseControl.MouseDown -= m_curViewValue_MouseDown;
            baseControl.Dispose();
        }
    }
}
