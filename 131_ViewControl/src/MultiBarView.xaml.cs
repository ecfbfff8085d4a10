/*
 * Parameter panel for a multi-bar chart. SetChat stores the chart and calls ResetParam, which
 * copies the alarm limits, the JingZai value, the mode and the data type from the MultiBarParam
 * into the controls and then attaches the change handlers. Edits go to the chart through its
 * Change methods; text that fails validation makes ResetParam refill the whole panel. The mode
 * decides whether the page list or the data-type combo is visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Display;

namespace ViewControl
{
    /// <summary>
    /// MultiBarView.xaml 的交互逻辑
    /// </summary>
    public partial class MultiBarView : UserControl, IParamControl
    {
        /// <summary>
        /// Null until SetChat, and null if the chart passed is not a MultiBarChat. Handlers are
        /// attached only by ResetParam, first reached through SetChat.
        /// </summary>
        private MultiBarChat m_MultiBarChat;
        /// <summary>
        /// Source of the values ResetParam shows; the alarm handlers check new input against its
        /// current m_Alarm1 and m_Alarm2.
        /// </summary>
        private MultiBarParam m_MultiBarParam;

        public MultiBarView(MultiBarParam multiBarParam)
        {
            InitializeComponent();
            m_MultiBarParam = multiBarParam;
            this.m_ListPageSelect.ItemsSource = multiBarParam.m_lstPages;
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            this.m_MultiBarChat = chat as MultiBarChat;
            this.ResetParam();
        }

        public void ResetParam()
        {
            // Handlers are detached while the controls are filled so setting SelectedIndex does
            // not call back into the chart; detaching first also keeps repeated ResetParam calls
            // from subscribing twice, and removing an absent handler is a no-op.
            RemoveEvent();
            txtAlarm1.Text = m_MultiBarParam.m_Alarm1.ToString();
            txtAlarm2.Text = m_MultiBarParam.m_Alarm2.ToString();
            txtJingZaiValue.Text = m_MultiBarParam.m_JingZaiValue.ToString();

            // The enum value is used as the item index, so the combo items must follow the enum
            // order.
            cmbMode.SelectedIndex = (int)m_MultiBarParam.m_JianCeMode;
            this.ChangeJianCeMode();
            
            m_CmbFeiJianCeDataType.SelectedIndex = (int)m_MultiBarParam.m_FeiJianCeModeDataType;
            
            AddEvent();
        }

        /// <summary>
        /// 修改检测模式
        /// </summary>
        private void ChangeJianCeMode()
        {
            // Both are hidden first, then ShiJiJianCe shows the page list and any other mode shows
            // the data-type combo.
            m_ListPageSelect.Visibility = Visibility.Hidden;
            m_CmbFeiJianCeDataType.Visibility = Visibility.Hidden;
            switch (m_MultiBarParam.m_JianCeMode)
            {
                case JianCeMode.ShiJiJianCe:
                    m_ListPageSelect.Visibility = Visibility.Visible;
                    break;
                default:
                    m_CmbFeiJianCeDataType.Visibility = Visibility.Visible;
                    break;
            }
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

        #region 事件
        private void AddEvent()
        {
            // A new delegate for the same method compares equal, which is what lets RemoveEvent's
            // -= detach these.
            cmbMode.SelectionChanged += new SelectionChangedEventHandler(cmbMode_SelectionChanged);
            m_CmbFeiJianCeDataType.SelectionChanged += new SelectionChangedEventHandler(m_CmbFeiJianCeDataType_SelectionChanged);
            
            txtAlarm1.KeyDown += new KeyEventHandler(txtAlarm1_KeyDown);
            txtAlarm1.LostFocus += new RoutedEventHandler(txtAlarm1_LostFocus);
            
            txtAlarm2.KeyDown += new KeyEventHandler(txtAlarm2_KeyDown);
            txtAlarm2.LostFocus += new RoutedEventHandler(txtAlarm2_LostFocus);
            txtJingZaiValue.KeyDown += new KeyEventHandler(txtJingZaiValue_KeyDown);
            txtJingZaiValue.LostFocus+=new RoutedEventHandler(txtJingZaiValue_LostFocus);
        }

        private void RemoveEvent()
        {
            cmbMode.SelectionChanged -= new SelectionChangedEventHandler(cmbMode_SelectionChanged);
            m_CmbFeiJianCeDataType.SelectionChanged -= new SelectionChangedEventHandler(m_CmbFeiJianCeDataType_SelectionChanged);
            
            txtAlarm1.KeyDown -= new KeyEventHandler(txtAlarm1_KeyDown);
            txtAlarm1.LostFocus -= new RoutedEventHandler(txtAlarm1_LostFocus);
            
            txtAlarm2.KeyDown -= new KeyEventHandler(txtAlarm2_KeyDown);
            txtAlarm2.LostFocus -= new RoutedEventHandler(txtAlarm2_LostFocus);
            txtJingZaiValue.KeyDown -= new KeyEventHandler(txtJingZaiValue_KeyDown);
            txtJingZaiValue.LostFocus -= new RoutedEventHandler(txtJingZaiValue_LostFocus);
        }

        private void cmbMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 means the selection was cleared; nothing is sent to the chart.
            if (cmbMode.SelectedIndex == -1) return;

            if (m_MultiBarChat != null)
            {
                m_MultiBarChat.ChangeJianCeMode((JianCeMode)cmbMode.SelectedIndex);
            }
            // The visibility update reads the mode from m_MultiBarParam, not from the combo.
            ChangeJianCeMode();
        }

        private void PageRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext is taken as a WpfPage, whose page index is passed
            // to the chart.
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            if (element.DataContext == null) return;
            
            WpfPage page = element.DataContext as WpfPage;
            if (this.m_MultiBarChat != null)
            {
                this.m_MultiBarChat.ChangeCurrentPageIndex(page.m_PageIndex);
            }
        }

        private void m_CmbFeiJianCeDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_CmbFeiJianCeDataType.SelectedIndex == -1) return;
            if (m_MultiBarChat != null)
            {
                this.m_MultiBarChat.ChangeFeiJianCeModeDataType((FeiJianCeDataType)m_CmbFeiJianCeDataType.SelectedIndex);
            }
        }

        private void txtAlarm1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter commits the same way as leaving the box; the null arguments are not read.
                txtAlarm1_LostFocus(null, null);
            }
        }

        private void txtAlarm1_LostFocus(object sender, RoutedEventArgs e)
        {
            string txt = txtAlarm1.Text;
            float fResult;
            // Accepted only if it parses as a float in the current culture and stays below Alarm2;
            // with Alarm2 at 80, typing 90 fails and ResetParam restores the old text.
            if (!string.IsNullOrEmpty(txt) && float.TryParse(txt, out fResult) && fResult < m_MultiBarParam.m_Alarm2)
            {
                m_MultiBarChat.ChangeAlarm1(fResult);
                return;
            }
            this.ResetParam();
        }

        private void txtAlarm2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtAlarm2_LostFocus(null, null);
            }
        }

        private void txtAlarm2_LostFocus(object sender, RoutedEventArgs e)
        {
            string txt = txtAlarm2.Text;
            float fResult;
            // Mirror of the Alarm1 rule: the new value must exceed the current Alarm1.
            if (!string.IsNullOrEmpty(txt) && float.TryParse(txt, out fResult) && fResult > m_MultiBarParam.m_Alarm1)
            {
                m_MultiBarChat.ChangeAlarm2(fResult);
                return;
            }
            this.ResetParam();
        }

        private void txtJingZaiValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtJingZaiValue_LostFocus(null, null);
            }
        }

        private void txtJingZaiValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string txt = txtJingZaiValue.Text;
            float fResult;
            // Any float that parses is accepted; there is no range check.
            if (!string.IsNullOrEmpty(txt) && float.TryParse(txt, out fResult) )
            {
                m_MultiBarChat.ChangeJingZaiValue(fResult);
                return;
            }
            // ResetParam rewrites every control from m_MultiBarParam, so unsaved text in the other
            // boxes is replaced too.
            this.ResetParam();
        }
        #endregion 结束
    }
}
