/*
 * Provides the parameter panel for a statistics table, with a rank text box, a table-type combo
 * box, and calculate and save buttons, each passing its action to the shared TableHelper in
 * m_TableHelper. SetChat and ResetParam both run ReloadParam, which copies the helper's rank and
 * type into the controls and only then attaches the handlers. User edits then flow back through
 * SetRank and SetTableType. m_TableHelper is assigned from outside and must be set before a
 * non-null chat is passed in.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Display;
using CommonControl = ViewControl.CommonControl;

namespace ViewControl
{
    /// <summary>
    /// StatTableView.xaml 的交互逻辑
    /// </summary>
    public partial class StatTableView : UserControl,IParamControl
    {
        /// <summary>
        /// Upper bound for the rank typed into txtRank; the lower bound is 1.
        /// </summary>
        private const int MaxLevel = 100;

        public StatTableView()
        {
            InitializeComponent();
        }

        public void AddChildControl(UserControl control)
        {
        }

        public void DisposeControl()
        {
        }

        /// <summary>
        /// Only checked for null, so ReloadParam does nothing until a chat has been set.
        /// </summary>
        private Chat m_Chat;

        public TableHelper m_TableHelper;

        public void SetChat(Chat chat, CommonControl control)
        {
            m_Chat = chat;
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
            if (m_Chat == null) { return; }

            // Handlers are detached while the controls are filled, so setting Text and
            // SelectedIndex does not call back into the helper. Detaching first also keeps each
            // handler attached once across repeated reloads.
            RemoveEvent();
            txtRank.Text = m_TableHelper.GetRank().ToString();
            // The combo box index is the TableType value, so the item order must match the enum
            // order.
            cmbTableType.SelectedIndex = (int)m_TableHelper.GetTableType();
            AddEvent();
        }

        private void AddEvent()
        {
            cmbTableType.SelectionChanged += cmbTableType_SelectionChanged;
            txtRank.LostFocus += tbRank_LostFocus;
            txtRank.KeyDown += tbRank_KeyDown;
            btnCal.Click += btnCal_Click;
            btnSave.Click += btnSave_Click;
        }

        private void RemoveEvent()
        {
            cmbTableType.SelectionChanged -= cmbTableType_SelectionChanged;
            txtRank.LostFocus -= tbRank_LostFocus;
            txtRank.KeyDown -= tbRank_KeyDown;
            btnCal.Click -= btnCal_Click;
            btnSave.Click -= btnSave_Click;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (m_TableHelper != null)
            {
                m_TableHelper.Save();
            }
        }

        private void btnCal_Click(object sender, RoutedEventArgs e)
        {
            if (m_TableHelper != null)
            {
                m_TableHelper.CalData();
            }
        }

        private void tbRank_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter commits the rank the same way leaving the box does.
                tbRank_LostFocus(sender, null);
            }
        }

        private void tbRank_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string temp = txtRank.Text;
            int number = 0;
            // Accepts only whole numbers from 1 to MaxLevel. For example, "0", "101" or "abc" go
            // to the else branch, and the box shows the helper's current rank again.
            if (int.TryParse(temp, out number) && number > 0 && number <= MaxLevel)
            {
                m_TableHelper.SetRank(number);
            }
            else
            {
                txtRank.Text = m_TableHelper.GetRank().ToString();
            }
        }


        #region 选择统计表类型

        private void cmbTableType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // -1 means no item is selected, which maps to no TableType.
            if (cmbTableType.SelectedIndex == -1) { return; }

            m_TableHelper.SetTableType((TableType)cmbTableType.SelectedIndex);
        }

        #endregion
    }
}
