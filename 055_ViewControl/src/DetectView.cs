using System.Windows.Controls;
using Display;

namespace ViewControl
{
    /// <summary>
    /// 空调检测通道的参数面板：检测的设置都在 DetectControl 上，面板只带视图同步选项
    /// </summary>
    public class DetectView : UserControl, IParamControl
    {
        private CheckBox m_chkViewSync = new CheckBox();

        public DetectView()
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(m_chkViewSync);
            Content = panel;
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
        }

        public void ResetParam()
        {
        }

        public void SetViewSync(bool bSync)
        {
            m_chkViewSync.IsChecked = bSync;
        }

        public void AddChildControl(UserControl control)
        {
            ((StackPanel)Content).Children.Add(control);
        }

        public CheckBox GetViewSyncCheckBox()
        {
            return m_chkViewSync;
        }

        public void DisposeControl()
        {
        }
    }
}
