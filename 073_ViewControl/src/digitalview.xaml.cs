/*
 * A WPF settings panel that reads and edits a chat's X-axis calculation settings. SetChat binds
 * the chat and the sub-panels, then ReloadParam reads the current values through one shared
 * QueryCommand and fills the combo boxes and dot-length box while the event handlers are detached.
 * After that, each user change is sent straight back with command 404. ChangeCalType shows either
 * the dot-length, alarm and statistics sections or the time-type section, depending on the
 * selected calculation type.
 */
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using Display;
using System.Runtime.InteropServices;
namespace ViewControl
{
    [ComVisible(false)]
    public partial class DigitalView : UserControl, IParamControl
    {
        /// <summary>
        /// Set by SetChat; ReloadParam returns early while it is null.
        /// </summary>
        private Chat chat = null;
        /// <summary>
        /// Created on the first SetChat call, so DeleteEvents treats null as meaning that no
        /// handlers were ever attached.
        /// </summary>
        private ParamControlUtil pcUtil = null;
        /// <summary>
        /// Reused for both queries in ReloadParam, so each result must be read before the next
        /// query overwrites m_wParam.
        /// </summary>
        private QueryCommand qCmd = new QueryCommand(2);
        public DigitalView()
        {
            InitializeComponent();
            // The time-type section stays hidden until ChangeCalType sees calculation type 1.
            tbTimeType.Visibility = Visibility.Collapsed;
            commonSetup.ckbox_Sync.Uid = "02F83D6A-EA48-41CB-8276-3DC072F61581";
            commonSetup.SetupForUncommonChat(false);
            statDataType.SetDataType(MultiLanguage.GetText(2555), true);
            commonSetup.ShowDetail();
        }
        public void DisposeControl()
        {
            DeleteEvents();
        }


        public UserControl GetParamControl()
        {
            return this;
        }
        /// <summary>
        /// 设置Chat对象
        /// </summary>
        /// <param name="chat">Chat对象</param>
        /// <param name="control">曲线控件对象</param>
        public void SetChat(Chat chat, CommonControl control)
        {
            // Repeated calls keep the existing util and only rebind it to the new chat.
            if (null == pcUtil)
                pcUtil = new ParamControlUtil();
            if (null != pcUtil)
                pcUtil.SetChat(chat);
            this.chat = chat;
            commonSetup.ParamCtrlUtil = pcUtil;
            alarmSetup.SetChat(chat);
            statDataType.SetChat(chat);
            ReloadParam();
        }
        /// <summary>
        /// 视图是否同步显示
        /// </summary>
        /// <param name="bSync">是否同步</param>
        public void SetViewSync(bool bSync)
        {
            commonSetup.ckbox_Sync.IsChecked = bSync;
        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return commonSetup.ckbox_Sync;
        }
        public void AddChildControl(System.Windows.Controls.UserControl control)
        {

        }
        public void ResetParam()
        {
        }
        private void AddEvents()
        {
            cb_XCalType.SelectionChanged += cb_XCalType_SelectionChanged;
            statDataType.AddEvents();
            commonSetup.AddEvents();
            cb_DotLen.ValueChanged += cb_DotLen_ValueChanged;
            alarmSetup.AddEvents();
            cb_DTType.SelectionChanged += cb_DTType_SelectionChanged;
        }

        private void DeleteEvents()
        {
            // Before the first SetChat call no handlers were attached, so there is nothing to
            // remove.
            if (null == pcUtil)
                return;
            cb_XCalType.SelectionChanged -= cb_XCalType_SelectionChanged;
            commonSetup.DeleteEvents();
            alarmSetup.DeleteEvents();
            cb_DotLen.ValueChanged -= cb_DotLen_ValueChanged;
            cb_DTType.SelectionChanged -= cb_DTType_SelectionChanged;
            statDataType.DeleteEvents();
        }

        private void ReloadParam()
        {
            if (null == chat)
                return;
            // Detach the handlers so that the assignments below don't send 404 commands back to
            // the chat.
            DeleteEvents();
            ExtFun.QueryCmd(chat, qCmd, 60, null, null);
            // The first result is consumed here, before the next query overwrites qCmd.m_wParam.
            cb_XCalType.SelectedIndex = (int)qCmd.m_wParam;
            ExtFun.QueryCmd(chat, qCmd, 50, null, null);
            commonSetup.ReloadParam();
            alarmSetup.ReloadParam();
            statDataType.ReloadParam();
            // The second result means two things: for a nonzero calculation type it holds a
            // negative-encoded DT index, so -3 gives -(-3)-1 = 2; otherwise it is the dot length
            // itself.
            if (cb_XCalType.SelectedIndex != 0)
                cb_DTType.SelectedIndex = ((int)qCmd.m_wParam) * -1 - 1;
            else
                cb_DotLen.Value = (int)qCmd.m_wParam;
            ChangeCalType();
            // Handlers are reattached only after every control holds its loaded value.
            AddEvents();
        }
        private void ChangeCalType()
        {
            tbTimeType.Visibility = Visibility.Collapsed;
            if (cb_XCalType.SelectedIndex == 1)
            {

                tbDot.Visibility = Visibility.Collapsed;
                alarmSetup.Visibility = Visibility.Collapsed;
                statDataType.Visibility = Visibility.Collapsed;
                tbTimeType.Visibility = Visibility.Visible;
            }
            else
            {
                tbDot.Visibility = Visibility.Visible;
                alarmSetup.Visibility = Visibility.Visible;
                statDataType.Visibility = Visibility.Visible;
            }
        }
        private void cb_DTType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Encodes index k as -(k+1), the inverse of the decoding in ReloadParam, so index 2 is
            // sent as -3.
            ExtFun.SendCmd(chat, 404, 1, (1 + cb_DTType.SelectedIndex) * -1);
        }

        private void cb_XCalType_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Switching the type resends the value of the newly active mode, so the chat matches
            // what the panel now shows.
            if (cb_XCalType.SelectedIndex == 1)
            {
                ExtFun.SendCmd(chat, 404, 1, (1 + cb_DTType.SelectedIndex) * -1);
            }
            else
            {
                ExtFun.SendCmd(chat, 404, 0, cb_DotLen.Value);
            }
            ChangeCalType();
        }
        private void cb_DotLen_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Sent with second argument 0, the same as the branch of cb_XCalType_SelectionChanged
            // that is not type 1.
            ExtFun.SendCmd(chat, 404, 0, cb_DotLen.Value);
        }

    }
}
