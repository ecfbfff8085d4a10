/*
 * Parameter panel for the oscilloscope. SetChat stores the chart logic, and the line-detach
 * checkbox sends command 100 with its checked state, which the chart view applies as the
 * independent-display flag. The other IParamControl members are empty or return null or the panel
 * itself.
 */
using System.Windows;
using System.Windows.Controls;
using Display;

namespace ViewControl
{
    /// <summary>
    /// OscilloscopeView.xaml 的交互逻辑
    /// </summary>
    public partial class OscilloscopeView: UserControl, IParamControl
    {
        private Chat chat = null;

        public OscilloscopeView()
        {
            InitializeComponent();
            
        }

        public void AddChildControl(UserControl control)
        {
        }

        public void DisposeControl()
        {
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat;
            // ReloadParam is empty, so this only stores the chart.
            ReloadParam();
        }

        public void SetViewSync(bool bSync)
        {
            
        }

        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void ResetParam()
        {
            ReloadParam();
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        private void ReloadParam()
        {
        }

        private void cbLineDetach_Click(object sender, RoutedEventArgs e)
        {
            // Clicks made before SetChat has supplied a chart send nothing.
            if (null != chat)
            {
                ExtFun.SendCmd(chat, 100, cbLineDetach.IsChecked,null);
            }
        }
    }
}
