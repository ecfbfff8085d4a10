/*
 * A parameter panel meeting the IParamControl contract with mostly empty members. It keeps the
 * chat handed to SetChat, returns itself as the parameter control, and supports neither view sync
 * nor child controls.
 */
using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    /// <summary>
    /// NormalModesView.xaml 的交互逻辑
    /// </summary>
    public partial class NormalModesView : UserControl, IParamControl
    {
        public NormalModesView()
        {
            InitializeComponent();
        }

        #region 幸存
        Display.Chat chat;

        public void AddChildControl(UserControl control)
        {

        }
        public void DisposeControl()
        {
        }



        /// <summary>
        /// Only the chat is kept; the control argument is not stored.
        /// </summary>
        public void SetChat(Display.Chat chat, CommonControl control)
        {
            this.chat = chat;
            ReloadParam();
        }

        public void SetViewSync(bool bSync)
        {
        }

        /// <summary>
        /// No sync checkbox is offered, so callers always receive null.
        /// </summary>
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
        #endregion
        private void ReloadParam()
        {
            if (chat == null)
            {
                return;
            }
        }
    }
}
