/*
 * WPF panel where the user picks a statistics data type and a time or cycle value; each choice is
 * forwarded to the attached Chat as numbered commands through ExtFun. SetDataType fills the combo
 * box, SetChat supplies the Chat that every command targets, and ReloadParam copies the Chat's
 * stored settings into the controls. AddEvents subscribes the handlers, each of which ends in
 * SetDataStatType sending command 405; DeleteEvents removes them again.
 */
using System.Windows;
using System.Windows.Controls;
using Display;

namespace ViewControl
{
    /// <summary>
    /// StatDataType.xaml 的交互逻辑
    /// </summary>
    public partial class StatDataType : UserControl
    {
        private Chat sdtChat;
        /// <summary>
        /// One query object is shared by both queries in ReloadParam; each read of m_wParam or
        /// m_lParam comes right after the QueryCmd call it belongs to.
        /// </summary>
        private QueryCommand qCmd = new QueryCommand(2);
        private bool isDigital = false;

        public StatDataType()
        {
            InitializeComponent();
        }

        public void SetChat(Chat chat)
        {
            this.sdtChat = chat;
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        public void AddEvents()
        {
            cmbDataType.SelectionChanged += new SelectionChangedEventHandler(cmbDataType_SelectionChanged);
            statCycle.Click += new RoutedEventHandler(statTimeCycle_Click);
            tbTime.ValueChanged += new RoutedEventHandler(tbTime_ValueChanged); 
            nrCycle.ValueChanged += new RoutedEventHandler(nrCycle_ValueChanged);
        }
        /// <summary>
        /// 删除事件
        /// </summary>
        public void DeleteEvents()
        {
            // Removal works with new delegate instances, because delegates with the same target
            // and method compare equal.
            cmbDataType.SelectionChanged -= new SelectionChangedEventHandler(cmbDataType_SelectionChanged);
            statCycle.Click -= new RoutedEventHandler(statTimeCycle_Click);
            tbTime.ValueChanged -= new RoutedEventHandler(tbTime_ValueChanged);
            nrCycle.ValueChanged -= new RoutedEventHandler(nrCycle_ValueChanged);
        }

        public void ReloadParam()
        {
            ExtFun.QueryCmd(sdtChat, qCmd, 61, null, null);
            // If the handlers are attached and the index changes, this assignment raises
            // SelectionChanged, which sends command 405 with double.MinValue.
            cmbDataType.SelectedIndex = (int)qCmd.m_wParam;

            // Index 0 collapses the dp panel and any other index shows it, the same rule used in
            // cmbDataType_SelectionChanged.
            if (cmbDataType.SelectedIndex == 0)
            {
                dp.Visibility = Visibility.Collapsed;
            }
            else
            {
                dp.Visibility = Visibility.Visible;
            }
         
            ExtFun.QueryCmd(sdtChat, qCmd, 63, null, null);

            // The time handler is detached around the assignment, so loading the stored value does
            // not send a 405 command back.
            tbTime.ValueChanged -= new RoutedEventHandler(tbTime_ValueChanged);

            tbTime.Value = ObdeVio.ExtFun.ToDouble(qCmd.m_lParam.ToString());

            tbTime.ValueChanged += new RoutedEventHandler(tbTime_ValueChanged);
        }

        public void SetDataType(string dt, bool isDigital = false)
        {
            this.isDigital = isDigital;
            // Items are appended without clearing, so each call adds its comma-separated names
            // after any existing ones; e.g. "A,B" adds two items.
            string[] strDataType = dt.Split(',');
            foreach (string s in  strDataType)
            {
                cmbDataType.Items.Add(s);
            }

            // Selecting index 0 raises SelectionChanged only if the handlers are already attached.
            cmbDataType.SelectedIndex = 0;
        }

        public void HideCycle()
        {
        }
        /// <summary>
        /// 切换统计数据类型
        /// </summary>
        private void cmbDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbDataType.SelectedIndex == 0)
            {
                dp.Visibility = Visibility.Collapsed;
            }
            else
            {
                dp.Visibility = Visibility.Visible;
            }
            // double.MinValue is sent as the value when only the data type changes.
            SetDataStatType(double.MinValue);
        }
        /// <summary>
        /// 按时间周期统计
        /// </summary>
        private void statTimeCycle_Click(object sender, RoutedEventArgs e)
        {
            // Resends the current time value as command 405, then sends command 414 with parameter
            // 0.
            tbTime_ValueChanged(null, null);
            ExtFun.SendCmd(sdtChat, 414, 0, null);
        }
        /// <summary>
        /// 时间值变化
        /// </summary>
        private void tbTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            SetDataStatType(tbTime.Value); 
        }
        /// <summary>
        /// 周波滚动按钮数值变化
        /// </summary>
        private void nrCycle_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The cycle count is sent negated, so 5 cycles go out as -5 while time values go out
            // as tbTime.Value unchanged.
            SetDataStatType((double)nrCycle.Value * -1); 
        }

        /// <summary>
        /// 数据统计类型
        /// </summary>
        /// <param name="value"></param>
        private void SetDataStatType(double value)
        {
            // Command 405 carries the selected combo index as its integer argument and the value
            // as its last argument.
            ExtFun.SendCmd(sdtChat, 405, cmbDataType.SelectedIndex, value);
        }
    }
}
