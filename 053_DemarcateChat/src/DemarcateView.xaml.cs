/*
 * Implements the parameter-control interface as a thin host: it returns itself as the parameter
 * control and keeps the chat passed to SetChat, while the other members do nothing or return null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Display;
namespace DemarcateChat
{
    /// <summary>
    /// Interaction logic for DemarcateView.xaml
    /// </summary>
    public partial class DemarcateView : UserControl, ViewControl.IParamControl
    {
        Chat chat;
        public DemarcateView()
        {
            InitializeComponent();
        }

        #region IParamControl 接口实现
        public UserControl GetParamControl()
        {
            return this;
        }

        /// <summary>
        /// Only the chat is stored; the CommonControl argument is not kept.
        /// </summary>
        public void SetChat(Chat chat, ViewControl.CommonControl control)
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

        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void DisposeControl()
        {
            
        }

        #endregion
    }
}
