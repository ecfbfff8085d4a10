/*
 * Serves as the order view's parameter panel through IParamControl: it returns itself as the
 * control, keeps the chat handed to SetChat, offers no sync checkbox, and leaves its other members
 * empty.
 */
using Common;
using Display;
using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    /// <summary>
    /// OrderView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderView : UserControl, IParamControl
    {
        private Chat chat;

        public OrderView()
        {
            InitializeComponent();
        }

        #region IParamControl 成员

        public UserControl GetParamControl()
        {
            return this;
        }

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

        /// <summary>
        /// Returns null because this panel has no sync checkbox.
        /// </summary>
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
