/*
 * Fills the IParamControl role for the audio view with no real settings. It returns itself as the
 * parameter panel and stores the chat it is given. Reset, sync, child-control and dispose calls do
 * nothing, and it offers no view-sync check box because GetViewSyncCheckBox returns null.
 */
using System.Windows;
using System.Windows.Controls;

using ObdeVio;
using Algorithm;
using System.Windows.Threading;
using Display;

namespace ViewControl
{
    /// <summary>
    /// Interaction logic for AudioView.xaml
    /// </summary>
    public partial class AudioView : UserControl, IParamControl
    {
        public AudioView()
        {
            InitializeComponent();
        }
        #region IParamControl 成员
        Chat chat = null;
        public UserControl GetParamControl()
        {
            return this;
        }
        /// <summary>
        /// Only the chat is kept, and the CommonControl argument is not stored.
        /// </summary>
        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat;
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
        #endregion
    }
}
