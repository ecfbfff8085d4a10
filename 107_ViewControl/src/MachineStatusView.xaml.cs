/*
 * WPF settings panel for a chart. SetChat binds it to a chart, and ResetParam copies the chart's
 * current settings into the controls. Each control's handler then writes edits straight back to
 * the chart. ResetParam detaches every handler before filling the controls and reattaches them
 * after, so setting control values from code does not echo back into the chart. The key-value and
 * line controls are shown only when the configuration enables machine-status threshold analysis. A
 * check box created in code and checked by default gets a Click event raised on load and is handed
 * out through GetViewSyncCheckBox.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenbeVel;
using ObdeVio;
using Display;
using CommonInterface;
using Algorithm;
using Common;

namespace ViewControl
{
    /// <summary>
    /// MachineStatusView.xaml 的交互逻辑
    /// </summary>
    public partial class MachineStatusView : UserControl, IParamControl
    {
        #region 成员

        /// <summary>
        /// Set by SetChat through an as-cast, so it is null when the chart is not a JallaLor, and
        /// ResetParam then skips filling the controls.
        /// </summary>
        private JallaLor m_Chat;
        private Common.IMainController m_MainContorller;
        /// <summary>
        /// Menu name captured when the chart is bound; on unload it is passed to IsInMeasureUI
        /// together with the controller's menu name at that time.
        /// </summary>
        private string m_InitMenuName;
        private CheckBox m_SyncCheckBox;

        #endregion

        #region 构造函数

        public MachineStatusView()
        {
            this.InitializeComponent();
            this.Unloaded += new RoutedEventHandler(MachineStatusView_Unloaded);
            this.Loaded += new RoutedEventHandler(MachineStatusView_Loaded);
            
            List<int> lstTemple = new List<int>();

            // Digit count choices are the ints 1 to 10.
            for (int i = 0; i < 10; ++i )
            {
                lstTemple.Add(i + 1);
            }
            cmbDigitalCount.ItemsSource = lstTemple;

            // These controls start collapsed and are shown only when the threshold-analysis
            // setting is on.
            btnLoadKeyValue.Visibility = Visibility.Collapsed;
            m_GetValueExpander.Visibility = Visibility.Collapsed;
            m_LineExpander.Visibility = Visibility.Collapsed;

            if (ConfigHelper.IsMahchineStatasThresholdAnalysis)
            {
                btnLoadKeyValue.Visibility = Visibility.Visible;
                m_GetValueExpander.Visibility = Visibility.Visible;
                m_LineExpander.Visibility = Visibility.Visible;
                // In threshold-analysis mode the alarm setup hides its second alarm level.
                alarmSetup.IsShowSecondLevelAlarm = false;
            }

            m_SyncCheckBox = new CheckBox();
            m_SyncCheckBox.IsChecked = true;
        }

        void MachineStatusView_Loaded(object sender, RoutedEventArgs e)
        {
            // Raising Click with the check box as source runs whatever handlers were attached to
            // it, once, when the view loads; raising the event this way does not toggle IsChecked,
            // so it stays true.
            RoutedEventArgs routeEvent = new RoutedEventArgs(CheckBox.ClickEvent, m_SyncCheckBox);
            m_SyncCheckBox.RaiseEvent(routeEvent);
        }

        private void MachineStatusView_Unloaded(object sender, RoutedEventArgs e)
        {
            ModuleAnalysisDefine.IsInMeasureUI(m_InitMenuName);
            // Relies on SetChat having run, since m_MainContorller is assigned only there.
            ModuleAnalysisDefine.IsInMeasureUI(m_MainContorller.GetMenuName());
        }

        #endregion

        #region IParamControl 成员

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            m_Chat = chat as JallaLor;
            // The chart's parent must be a MachineStatusControl; otherwise the cast gives null and
            // the call throws.
            m_MainContorller = (chat.m_Parent as MachineStatusControl).GetMainController();
            m_InitMenuName = m_MainContorller.GetMenuName();
            alarmSetup.SetChat(chat);
            this.ResetParam();
        }

        public void ResetParam()
        {
            // Handlers are detached while values are pushed in; otherwise setting
            // cmbDigitalCount.SelectedItem, for example, would call SetDigitalCount back on the
            // chart.
            this.RemoveEvent();
            if (m_Chat != null)
            {
                txtInterval.Text = m_Chat.GetDisplayInterval().ToString();
                DisplayType displayType = m_Chat.GetDisplayType();            

                // The chart's digit count is matched against the boxed ints 1 to 10 in the combo.
                cmbDigitalCount.SelectedItem = m_Chat.GetDigitalCount();
                ckShowMaxMin.IsChecked = m_Chat.GetIsShowMaxMinValue();
                ckCoord.IsChecked = m_Chat.GetIsShowSetCoordinate();
                nbMinValue.Value = m_Chat.GetMinCoordValue();
                nbMaxValue.Value = m_Chat.GetMaxCoordValue();
                // The combo's item order must match the DisplayType values, since index and enum
                // int are used interchangeably here and in its selection handler.
                m_CmbDisplayType.SelectedIndex = (int)displayType;  
                alarmSetup.ReloadParam();

                // Both tips are shown only when the chart has no SelectControl.
                tbAlarmTip.Visibility = tbParamTip.Visibility =
                    m_Chat.SelectControl == null ? Visibility.Visible : Visibility.Collapsed;

                var lstCheckBox = GetLineTypeCheckBox();
                for (int i = 0; i < lstCheckBox.Count; ++i)
                {
                    var ck = lstCheckBox[i];
                    // Each line-type check box carries the int value of its LineType in Tag.
                    var lineType = (LineType)(ObdeVio.ExtFun.ToInt(ck.Tag.ToString()));
                    ck.IsChecked = m_Chat.IsContainLineType(lineType);
                }

                txtLevel.Text = m_Chat.GetLevel().ToString();
                txtName.Text = m_Chat.GetChartName();
            }
            this.AddEvent();
        }


        public void SetViewSync(bool bSync)
        { }
        public void AddChildControl(UserControl control)
        { }
        public CheckBox GetViewSyncCheckBox() 
        {
            return m_SyncCheckBox;
        }

        public void DisposeControl()
        {
        }

        public void SetIsStoring(bool isStoring)
        {
        }
        #endregion

        #region 辅助
        
        /// <summary>
        /// Collects only direct children of m_LinePanel that are check boxes; check boxes nested
        /// deeper are not found.
        /// </summary>
        private List<CheckBox> GetLineTypeCheckBox()
        {
            var lstCheckBox = new List<CheckBox>();
            for (int i = 0; i < m_LinePanel.Children.Count; ++i)
            {
                var element = m_LinePanel.Children[i];
                if (element is CheckBox)
                {
                    var ck = element as CheckBox;
                    lstCheckBox.Add(ck);
                }
            }
            return lstCheckBox;
        }

        /// <summary>
        /// Must attach the same handlers that RemoveEvent detaches. Removing with a new delegate
        /// works because delegates compare equal by target and method. Calling AddEvent twice
        /// without RemoveEvent in between would fire each handler twice.
        /// </summary>
        private void AddEvent()
        {
            alarmSetup.AddEvents();
            this.ckShowMaxMin.Click += new RoutedEventHandler(ckShowMaxMin_Click);
            this.ckCoord.Click += new RoutedEventHandler(ckCoord_Click);
            this.nbMaxValue.ValueChanged += new RoutedEventHandler(nbMaxValue_ValueChanged);
            this.nbMinValue.ValueChanged += new RoutedEventHandler(nbMinValue_ValueChanged);
            this.btnLoadMachineImage.Click += new RoutedEventHandler(this.btnLoadMachineImage_Click);
            this.btnShowAlarmWindow.Click += new RoutedEventHandler(btnShowAlarmWindow_Click);
            this.m_CmbDisplayType.SelectionChanged += new SelectionChangedEventHandler(m_CmbDisplayType_SelectionChanged);
            this.txtInterval.KeyDown += new KeyEventHandler(txtInterval_KeyDown);
            this.txtInterval.LostFocus += new RoutedEventHandler(txtInterval_LostFocus);
            this.cmbDigitalCount.SelectionChanged += new SelectionChangedEventHandler(cmbDigitalCount_SelectionChanged);
            this.btnLoadKeyValue.Click += new RoutedEventHandler(btnLoadKeyValue_Click);
            this.btnGetValue.Click += new RoutedEventHandler(btnGetValue_Click);
            this.btnClearValue.Click += new RoutedEventHandler(btnClearValue_Click);
            this.txtLevel.KeyDown += new KeyEventHandler(txtLevel_KeyDown);
            this.txtLevel.LostFocus += new RoutedEventHandler(txtLevel_LostFocus);
            this.txtName.KeyDown += new KeyEventHandler(txtName_KeyDown);
            this.txtName.LostFocus += new RoutedEventHandler(txtName_LostFocus);

            var lstCheckBox = GetLineTypeCheckBox();
            for (int i = 0; i < lstCheckBox.Count; ++i)
            {
                var ck = lstCheckBox[i];
                ck.Click += new RoutedEventHandler(cbLineType_Click);
            }
        }

        private void RemoveEvent()
        {
            alarmSetup.DeleteEvents();
            this.ckShowMaxMin.Click -= new RoutedEventHandler(ckShowMaxMin_Click);
            this.ckCoord.Click -= new RoutedEventHandler(ckCoord_Click);
            this.nbMaxValue.ValueChanged -= new RoutedEventHandler(nbMaxValue_ValueChanged);
            this.nbMinValue.ValueChanged -= new RoutedEventHandler(nbMinValue_ValueChanged);
            this.btnLoadMachineImage.Click -= new RoutedEventHandler(this.btnLoadMachineImage_Click);
            this.btnShowAlarmWindow.Click -= new RoutedEventHandler(btnShowAlarmWindow_Click);
            this.m_CmbDisplayType.SelectionChanged -= new SelectionChangedEventHandler(m_CmbDisplayType_SelectionChanged);
            this.txtInterval.KeyDown -= new KeyEventHandler(txtInterval_KeyDown);
            this.txtInterval.LostFocus -= new RoutedEventHandler(txtInterval_LostFocus);
            this.cmbDigitalCount.SelectionChanged -= new SelectionChangedEventHandler(cmbDigitalCount_SelectionChanged);
            this.btnLoadKeyValue.Click -= new RoutedEventHandler(btnLoadKeyValue_Click);
            this.btnGetValue.Click -= new RoutedEventHandler(btnGetValue_Click);
            this.btnClearValue.Click -= new RoutedEventHandler(btnClearValue_Click);
            this.txtLevel.KeyDown -= new KeyEventHandler(txtLevel_KeyDown);
            this.txtLevel.LostFocus -= new RoutedEventHandler(txtLevel_LostFocus);
            this.txtName.KeyDown -= new KeyEventHandler(txtName_KeyDown);
            this.txtName.LostFocus -= new RoutedEventHandler(txtName_LostFocus);

            var lstCheckBox = GetLineTypeCheckBox();
            for (int i = 0; i < lstCheckBox.Count; ++i)
            {
                var ck = lstCheckBox[i];
                ck.Click -= new RoutedEventHandler(cbLineType_Click);
            }
        }

        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter commits the name the same way as leaving the box.
                txtName_LostFocus(sender, e);
            }
        }

        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            m_Chat.SetChartName(txtName.Text);
        }

        private void btnClearValue_Click(object sender, RoutedEventArgs e)
        {
            m_Chat.ClearValueAndFireSysEvent();
        }

        private void txtLevel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtLevel_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// The level text is read only in btnGetValue_Click, so nothing happens here.
        /// </summary>
        private void txtLevel_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void cbLineType_Click(object sender, RoutedEventArgs e)
        {
            var ck = sender as CheckBox;
            var lineType = (LineType)(ObdeVio.ExtFun.ToInt(ck.Tag.ToString()));
            // Value is read directly, which assumes a two-state check box whose IsChecked is never
            // null.
            if (ck.IsChecked.Value)
            {
                m_Chat.AddLineType(lineType);
            }
            else
            {
                m_Chat.RemoveLineType(lineType);
            }
        }

        private void cmbDigitalCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when nothing is selected, and no digit count is sent then.
            if (cmbDigitalCount.SelectedItem == null)
            {
                return;
            }
            // The selected item is a boxed int, turned to text and back to an int.
            m_Chat.SetDigitalCount(ObdeVio.ExtFun.ToInt(cmbDigitalCount.SelectedItem.ToString()));
        }

        private void txtInterval_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The lost-focus handler ignores its arguments, so nulls are passed.
                txtInterval_LostFocus(null, null);
            }
        }

        private void txtInterval_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = txtInterval.Text;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            float fInor;
            // Parsing uses the current culture; zero, negative or unparsable text is ignored and
            // left in the box.
            if (float.TryParse(text, out fInor) && fInor > 0)
            {
                m_Chat.SetDisplayInterval(fInor);
            }
        }

        private void m_CmbDisplayType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_Chat.ChangeDisplayType((DisplayType)(m_CmbDisplayType.SelectedIndex));
        }

        private void nbMinValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            double minValue = nbMinValue.Value;
            // The minimum must stay below the chart's current maximum; with a maximum of 20000,
            // entering 20000 or more is ignored.
            if (minValue >= m_Chat.GetMaxCoordValue())
            {
                return;
            }
            m_Chat.SetMinCoordValue(minValue);
        }

        private void nbMaxValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            double maxValue = nbMaxValue.Value;
            // The maximum must stay above the chart's current minimum, mirroring the check on the
            // minimum.
            if (maxValue <= m_Chat.GetMinCoordValue())
            {
                return;
            }
            m_Chat.SetMaxCoordValue(maxValue);
        }

        private void ckCoord_Click(object sender, RoutedEventArgs e)
        {
            m_Chat.SetShowSetCoordinat((bool)ckCoord.IsChecked);
        }

        private void ckShowMaxMin_Click(object sender, RoutedEventArgs e)
        {
            m_Chat.SetShowMaxMinValue((bool)ckShowMaxMin.IsChecked);
        }

        private void btnLoadMachineImage_Click(object sender, RoutedEventArgs e)
        {
            m_Chat.LoadBipmap();
        }

        private void btnShowAlarmWindow_Click(object sender, RoutedEventArgs e)
        {
            m_Chat.ShowAlarmWindow();
        }

        private void btnLoadKeyValue_Click(object sender, RoutedEventArgs e)
        {
            m_Chat.LoadKeyValue();
        }

        private void btnGetValue_Click(object sender, RoutedEventArgs e)
        {
            string sLevel = txtLevel.Text;
            float fLevel;
            // The level must parse and lie in 0 to 100 inclusive; "50" passes, while "150", "-1"
            // or "abc" shows message 34538 and nothing is sent.
            if (string.IsNullOrEmpty(sLevel) || !float.TryParse(sLevel, out fLevel) || fLevel < 0f || fLevel > 100f)
            {
                WpfUtil.WinMsgBox(34538, DHMsgBoxIcon.Exclamation);
                return;
            }
            m_Chat.GetValueAndFireSysEvent(fLevel);
        }
        #endregion
    }
}
