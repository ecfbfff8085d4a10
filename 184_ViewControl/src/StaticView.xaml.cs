/*
 * Provides the WPF panel for static-measurement parameters, backed by the shared StaticGlobal in
 * m_StaticGlobal. Each control's change handler pushes its new value into that object, and
 * ResetParam pulls every value back into the controls. ResetParam detaches the handlers, refreshes
 * through InitUI and reattaches them, so filling controls in code does not echo back as user
 * edits. The constructor attaches no handlers; they go live at the first ResetParam, through
 * SetChat, SetIsStoring or a direct call. m_StaticGlobal must be set before any of them fires.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 代码中使用Wpf
    /// </summary>
    public partial class StaticView : UserControl, IParamControl
    {
        #region 变量
        /// <summary>
        /// 全局类
        /// </summary>
        public StaticGlobal m_StaticGlobal;

        private bool m_IsStoring;

        #endregion

        public StaticView()
        {
            InitializeComponent();
            m_IsStoring = false;
            var digitalCount = new List<int>();
            // Offers 0 through 10 decimal places as eleven boxed ints, so SelectedItem casts
            // straight back to int in cmbDigital_SelectionChanged and InitUI can select the entry
            // equal to m_DigitalCount.
            for (int i = 0; i <= 10; i++)
            {
                digitalCount.Add(i);
            }
            cmbDigital.ItemsSource = digitalCount;
        }

        public UserControl GetParamControl()
        {
            // The control itself serves as the parameter panel handed back to the host.
            return this;
        }
        /// <summary>  
        /// 设置通道号  
        /// </summary>  
        /// <param name="chat"></param>
        /// <param name="control"></param>
        public void SetChat(Display.Chat chat, CommonControl control)
        {
            // Both arguments are ignored; the only effect is to reload the controls from
            // m_StaticGlobal and attach the handlers.
            ResetParam();
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            // Every subscription here needs a matching removal in RemoveEvent; otherwise each
            // ResetParam adds another copy and the handler runs several times per change.
            cmbDigital.SelectionChanged += cmbDigital_SelectionChanged;
            cmbDataTakenWay.SelectionChanged += cmbDataTakenWay_SelectionChanged;
            cmbValueType.SelectionChanged += cmbValueType_SelectionChanged;
            tbDataTakenInterval.LostFocus += tbDataTakenInterval_LostFocus;
            tbDataTakenInterval.KeyDown += tbDataTakenInterval_KeyDown;
            cbSetAutoGetValueTimes.Checked += cbSetAutoGetValueTimes_Checked;
            cbSetAutoGetValueTimes.Unchecked += cbSetAutoGetValueTimes_UnChecked;
            tbAutoGetValueTimes.LostFocus += tbAutoGetValueTimes_LostFocus;
            tbAutoGetValueTimes.KeyDown += tbAutoGetValueTimes_KeyDown;

            tbAveDataTakenInterval.LostFocus += tbAveDataTakenInterval_LostFocus;
            tbAveDataTakenInterval.KeyDown += tbAveDataTakenInterval_KeyDown;
            cbVOutput.Checked += cbVOutput_Checked;
            cbVOutput.Unchecked += cbVOutput_Unchecked;
            cbDemarcateLib.Click += cbDemarcateLib_Click;
            cmbDemarcateLibWay.SelectionChanged += cmbDemarcateLibWay_SelectionChanged;
            cmbDisplayType.SelectionChanged += cmbDisplayType_SelectionChanged;
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            // Removing a handler that was never added does nothing for C# events, so this can run
            // before the first AddEvent without error.
            cmbDigital.SelectionChanged -= cmbDigital_SelectionChanged;
            cmbDataTakenWay.SelectionChanged -= cmbDataTakenWay_SelectionChanged;
            cmbValueType.SelectionChanged -= cmbValueType_SelectionChanged;
            tbDataTakenInterval.LostFocus -= tbDataTakenInterval_LostFocus;
            tbDataTakenInterval.KeyDown -= tbDataTakenInterval_KeyDown;
            cbSetAutoGetValueTimes.Checked -= cbSetAutoGetValueTimes_Checked;
            cbSetAutoGetValueTimes.Unchecked -= cbSetAutoGetValueTimes_UnChecked;
            tbAutoGetValueTimes.LostFocus -= tbAutoGetValueTimes_LostFocus;
            tbAutoGetValueTimes.KeyDown -= tbAutoGetValueTimes_KeyDown;


            tbAveDataTakenInterval.LostFocus -= tbAveDataTakenInterval_LostFocus;
            tbAveDataTakenInterval.KeyDown -= tbAveDataTakenInterval_KeyDown;
            cbVOutput.Checked -= cbVOutput_Checked;
            cbVOutput.Unchecked -= cbVOutput_Unchecked;
            cbDemarcateLib.Click -= cbDemarcateLib_Click;
            cmbDemarcateLibWay.SelectionChanged -= cmbDemarcateLibWay_SelectionChanged;
            cmbDisplayType.SelectionChanged -= cmbDisplayType_SelectionChanged;
        }

        private void cmbDisplayType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is cast straight to DisplayDataType, so the combo items must follow
            // the enum order; RefreshData then redraws with the new choice.
            m_StaticGlobal.ChangeDisplayDataType((DisplayDataType)cmbDisplayType.SelectedIndex);
            m_StaticGlobal.RefreshData();
        }

        /// <summary>
        /// 设置横向输出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbVOutput_Unchecked(object sender, RoutedEventArgs e)
        {
            m_StaticGlobal.SetOutputIsVertical(false);
        }

        /// <summary>
        /// 设置纵向输出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbVOutput_Checked(object sender, RoutedEventArgs e)
        {
            m_StaticGlobal.SetOutputIsVertical(true);
        }

        /// <summary>
        /// 设置记录数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbSetAutoGetValueTimes_Checked(object sender, RoutedEventArgs e)
        {
            // Only the on/off state goes out here; the count itself is sent when
            // tbAutoGetValueTimes loses focus or gets Enter.
            m_StaticGlobal.SetIsSetDataTakenTimes(true);
        }

        /// <summary>
        /// 取消记录数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbSetAutoGetValueTimes_UnChecked(object sender, RoutedEventArgs e)
        {
            m_StaticGlobal.SetIsSetDataTakenTimes(false);
        }

        /// <summary>
        /// 标定应用勾选改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbDemarcateLib_Click(object sender, RoutedEventArgs e)
        {
            if (cbDemarcateLib.IsChecked.Value)
            {
                m_StaticGlobal.SetIsUseDemarcateLib(true);
            }
            else
            {
                m_StaticGlobal.SetIsUseDemarcateLib(false);
            }
            // ResetParam lets InitUI hide the vertical-output box and enable the calibration-mode
            // combo when calibration is on, and reverse both when it is off.
            ResetParam();
        }

        /// <summary>  
        /// 标定方式改变
        /// </summary>  
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbDemarcateLibWay_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 means nothing is selected; returning avoids casting -1 to DemarcateLibWay.
            if (cmbDemarcateLibWay.SelectedIndex == -1)
            {
                return;
            }
            // As with the display type, the combo order must match the DemarcateLibWay enum order.
            m_StaticGlobal.SetDemarcateLibWay((DemarcateLibWay)cmbDemarcateLibWay.SelectedIndex);
        }

        /// <summary>
        /// 小数位数变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbDigital_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when nothing is selected, and the int cast would then throw.
            if (cmbDigital.SelectedItem == null)
            {
                return;
            }
            int digitalCount = (int)cmbDigital.SelectedItem;
            m_StaticGlobal.SetDigitalCount(digitalCount);
        }

        /// <summary>
        /// 数据获取方式变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbDataTakenWay_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbDataTakenWay.SelectedIndex == -1)
            {
                return;
            }
            // The raw index is passed on, so each position's meaning comes from the combo's item
            // order.
            m_StaticGlobal.SetDataTakenWay(cmbDataTakenWay.SelectedIndex);
        }

        /// <summary>
        /// 数值类型变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbValueType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbValueType.SelectedIndex == -1)
            {
                return;
            }
            m_StaticGlobal.SetValueType(cmbValueType.SelectedIndex);
            // The refresh lets InitUI show the average-interval panel only when the value type
            // index is 1.
            ResetParam();
        }

        /// <summary>
        /// 间隔值失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbDataTakenInterval_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = tbDataTakenInterval.Text;
            float val;
            // Rejects empty text, non-numbers and values at or below zero: "2.5" is stored, while
            // "0" or "abc" shows a message and restores the last stored interval. Parsing follows
            // the current culture's number format.
            if (!string.IsNullOrEmpty(str) && float.TryParse(str, out val) && val > 0)
            {
                m_StaticGlobal.SetDataTakenInterval(val);
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText((int)LType.LangStaticMainView.TipLessThanZero));
                tbDataTakenInterval.Text = m_StaticGlobal.m_DataTakenInterval.ToString();
            }
        }

        /// <summary>
        /// 间隔值按下回车键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbDataTakenInterval_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter commits the text the same way losing focus does; KeyEventArgs derives from
                // RoutedEventArgs, so e can be passed on.
                tbDataTakenInterval_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// 记录次数失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbAutoGetValueTimes_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = tbAutoGetValueTimes.Text;
            int val;
            // Only positive whole numbers pass: "5" is stored, while "1.5", "0" or "-3" shows a
            // message and restores m_DataTakenTimes.
            if (!string.IsNullOrEmpty(str) && int.TryParse(str, out val) && val > 0)
            {
                m_StaticGlobal.SetDataTakenTimes(val);
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText((int)LType.LangStaticMainView.TipPositiveInt));
                tbAutoGetValueTimes.Text = m_StaticGlobal.m_DataTakenTimes.ToString();
            }
        }

        /// <summary>
        /// 记录次数按下回车键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbAutoGetValueTimes_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbAutoGetValueTimes_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// 平均间隔值失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbAveDataTakenInterval_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = tbAveDataTakenInterval.Text;
            float val;
            // Same rule as the sampling interval: positive floats only, otherwise the stored
            // average interval comes back.
            if (!string.IsNullOrEmpty(str) && float.TryParse(str, out val) && val > 0)
            {
                m_StaticGlobal.SetAveDataTakenInterval(val);
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText((int)LType.LangStaticMainView.TipLessThanZero));
                tbAveDataTakenInterval.Text = m_StaticGlobal.m_AveDataTakenInterval.ToString();
            }
        }

        /// <summary>
        /// 平均间隔值按下回车键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbAveDataTakenInterval_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbAveDataTakenInterval_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// The order matters: InitUI sets SelectedIndex, SelectedItem and IsChecked, which raise
        /// SelectionChanged and Checked. With handlers attached, these would write the values
        /// straight back into m_StaticGlobal, and the value-type handler would re-enter ResetParam.
        /// </summary>
        public void ResetParam()
        {
            RemoveEvent();
            InitUI();
            AddEvent();
        }

        private void InitUI()
        {
            // Before m_StaticGlobal is assigned there is nothing to show, though ResetParam still
            // reattaches the handlers afterwards.
            if (m_StaticGlobal == null)
            {
                return;
            }
            cmbDigital.SelectedItem = m_StaticGlobal.m_DigitalCount;
            cmbDataTakenWay.SelectedIndex = m_StaticGlobal.m_DataTakenWay;
            cmbValueType.SelectedIndex = m_StaticGlobal.m_ValueType;
            tbDataTakenInterval.Text = m_StaticGlobal.m_DataTakenInterval.ToString();

            cbSetAutoGetValueTimes.IsChecked = m_StaticGlobal.IsSetDataTakenTimes;
            tbAutoGetValueTimes.Text = m_StaticGlobal.m_DataTakenTimes.ToString();

            tbAveDataTakenInterval.Text = m_StaticGlobal.m_AveDataTakenInterval.ToString();
            // Collapsed rather than disabled, so the entry takes no space when balance-result
            // display is unsupported.
            balanceResultItem.Visibility = m_StaticGlobal.m_IsSupportBalanceReresultDisplay ? Visibility.Visible : Visibility.Collapsed;
            cmbDisplayType.SelectedIndex = (int)m_StaticGlobal.m_DisplayDataType;
            cbDemarcateLib.IsChecked = m_StaticGlobal.m_IsUseDemarcateLibWay;
            cmbDemarcateLibWay.SelectedIndex = (int)m_StaticGlobal.m_DemarcateLibWay;
            // Vertical output is offered only while calibration is off, the opposite of the
            // calibration-mode combo's enabled state set below.
            cbVOutput.Visibility = m_StaticGlobal.m_IsUseDemarcateLibWay ? Visibility.Collapsed : Visibility.Visible;
            // The calibration panel needs both conditions: not in analysis mode, and static
            // calibration supported globally.
            if (!m_StaticGlobal.m_IsAnalysis && StaticGlobal.IsSupportStaticDemarcate)
            {
                spDemarcateLib.Visibility = Visibility.Visible;
            }
            else
            {
                spDemarcateLib.Visibility = Visibility.Collapsed;
            }
            cmbDemarcateLibWay.IsEnabled = m_StaticGlobal.m_IsUseDemarcateLibWay;

            if (m_StaticGlobal.m_ValueType == 1)
            {
                spGetAveValueInterval.Visibility = Visibility.Visible;
            }
            else
            {
                spGetAveValueInterval.Visibility = Visibility.Collapsed;
            }
            //分析模式不支持自动获取
            cbiAuto.Visibility = m_StaticGlobal.m_IsAnalysis ? Visibility.Collapsed : Visibility.Visible;
        }

        public void SetIsStoring(bool isStoring)
        {
            m_IsStoring = isStoring;
            ResetParam();
        }

        public void SetStackPannelsIsEnabled()
        {
            bool isEnabled;
            // Locks the five acquisition panels while the bottom table is auto-acquiring and
            // unlocks them otherwise; nothing here checks m_StaticGlobal or its main panel for
            // null.
            if (m_StaticGlobal.m_MainPanel.GetBottomTable().IsAutoGettingValue)
            {
                isEnabled = false;
                spGetValueMode.IsEnabled = isEnabled;
                spValueype.IsEnabled = isEnabled;
                spGetValueInterval.IsEnabled = isEnabled;
                spGetAveValueInterval.IsEnabled = isEnabled;
                spAutoGetValueTimes.IsEnabled = isEnabled;
            }
            else
            {
                isEnabled = true;
                spGetValueMode.IsEnabled = isEnabled;
                spValueype.IsEnabled = isEnabled;
                spGetValueInterval.IsEnabled = isEnabled;
                spGetAveValueInterval.IsEnabled = isEnabled;
                spAutoGetValueTimes.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Sync, child controls and disposal have no behaviour in this panel; these methods only
        /// satisfy IParamControl.
        /// </summary>
        public void SetViewSync(bool bSync)
        {

        }

        public void AddChildControl(UserControl control)
        {

        }

        public CheckBox GetViewSyncCheckBox()
        {
            // This view has no sync checkbox, so callers receive null.
            return null;
        }

        public void DisposeControl()
        {
        }
    }
}
