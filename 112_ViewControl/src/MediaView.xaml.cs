/*
 * Parameter panel for a media chat that shows the frame rate, switches video scaling and sends a
 * capture command. SetChat must run first: it supplies the chat the capture button targets and
 * hooks frame-rate updates when that chat is a MediaChatView.
 */
using System.Windows.Controls;
using System.Windows;
using Display;
using ViewControl;
using WelviRex;
using DHMedia;


namespace ViewControl
{
    /// <summary>
    /// MediaView.xaml 的交互逻辑
    /// </summary>
    public partial class MediaView : UserControl, IParamControl
    {
        private Chat chat = null;

        public MediaView()
        {
            InitializeComponent();
            tbFPSTitle.Text = ObdeVio.MultiLanguage.GetText(7909);
            // Starts from the global video frame rate until the chat reports its own.
            tbFPSValue.Text = WelviRex.Video.FrameRate.ToString();
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat;
           
            MediaChatView mediaChatView = this.chat as MediaChatView;
            if (mediaChatView != null)
            {
                // Each FPSChanged event overwrites the shown value with the newly reported rate.
                mediaChatView.FPSChanged += (fps) => { tbFPSValue.Text = fps.ToString(); };
            }
        }

        public void ResetParam()
        {

        }

        public void SetViewSync(bool bSync)
        {
            
        }

        public void AddChildControl(UserControl control)
        {

        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void DisposeControl()
        {
            
        }

        private void cmbScaling_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Only index 0 enables proportional scaling; any other entry, or -1 when nothing is
            // selected, disables it.
            Video.IsProportional = 0 == cmbScaling.SelectedIndex;
        }

        /// <summary>
        /// 抓图
        /// </summary>
        private void Screenshot_Click(object sender, RoutedEventArgs e)
        {
            if (chat == null) return;
            ExtFun.SendCmd(chat, 197, null, null);

        }
    }
}
