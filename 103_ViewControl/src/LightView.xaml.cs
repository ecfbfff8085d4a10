/*
 * Parameter panel for the lamp chart, holding a single column-count combo box. SetChat binds it to
 * a LightChat, and ResetParam shows that chat's current column count. The selection handler is
 * detached while the box is filled, so this programmatic selection is not written back. It is then
 * reattached so that a user's choice calls SetColumm and relays out the lamps. The sync and
 * child-control members of IParamControl do nothing here.
 */
using Display;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.Generic;

namespace ViewControl
{
    /// <summary>
    /// 灯的参数设置类
    /// </summary>
    [ComVisible(false)]
    public partial class LightView : UserControl, IParamControl
    {
        private LightChat m_LightChat;
        public LightView()
        {
            InitializeComponent();

            //列
            List<int> columnList = new List<int>() { 1, 2, 4, 8, 16 };
            // These are the only column counts offered; each choice is passed straight to
            // LightChat.SetColumm.
            cmbColumn.ItemsSource = columnList;
        }
        public System.Windows.Controls.UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            m_LightChat = chat as LightChat;

            ResetParam();
        }

        /// <summary>
        /// 参数设置
        /// </summary>
        public void ResetParam()
        {
            if (m_LightChat == null)
                return;

            // Detaching first keeps the assignment below from firing cmbColumn_SelectionChanged
            // and relaying out the chat.
            DeleteEvents();

            cmbColumn.SelectedItem = m_LightChat.GetColumn();


            AddEvents();
        }

        /// <summary>
        /// 同步参数到其它图
        /// </summary>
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

        /// <summary>
        /// 释放设置界面
        /// </summary>
        public void DisposeControl()
        {
            // Detaches the handler so that a released panel no longer changes the chat's column
            // count.
            DeleteEvents();
        }

        #region 事件添加和释放
        private void AddEvents()
        {
            cmbColumn.SelectionChanged += cmbColumn_SelectionChanged;
        }

        private void DeleteEvents()
        {
            cmbColumn.SelectionChanged -= cmbColumn_SelectionChanged;
        }
        #endregion

        /// <summary>
        /// 更改列
        /// </summary>
        void cmbColumn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection is ignored; otherwise the item is one of the ints from the list,
            // so the cast matches.
            if (cmbColumn.SelectedItem == null)
                return;

            m_LightChat.SetColumm((int)cmbColumn.SelectedItem);
        }


    }
}
