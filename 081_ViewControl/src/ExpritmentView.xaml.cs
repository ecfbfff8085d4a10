/*
 * Code-behind for a WPF parameter panel that drives an experiment display. It creates one
 * LoadExperimentParam object and passes it to the MainPanel in SetParam, so the view and the panel
 * read and write the same settings. Control handlers write one setting into that object and then
 * ask the MainPanel to redraw, refresh or acquire. ResetParam works the other way: it copies the
 * object back into the controls and sets visibility from analysis mode, acquisition state and
 * display type. SetParam must run before any handler or Start/Stop call, since they all use the
 * MainPanel it stores.
 */
using Common;
using ObdeVio;
using FenbeVel;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace ViewControl {
    /// <summary>
    /// ExpritmentView.xaml 的交互逻辑
    /// </summary>
    public partial class ExpritmentView : UserControl, IParamControl {
        /// <summary>
        /// True between StartSample(true) and StopSample; ResetParam enables the acquisition
        /// buttons only while this is true and locks the display-type combo.
        /// </summary>
        private bool m_IsSavingData;
        /// <summary>
        /// Set while a serial, timed or averaged-serial acquisition runs; ResetParam then disables
        /// the sample-status and acquisition groups and switches the start/stop button text.
        /// </summary>
        private bool m_IsGetingValue;
        /// <summary>
        /// Analysis mode, from SetParam: hides acquisition controls and shows the data-processing
        /// buttons instead.
        /// </summary>
        private bool m_IsAnalysis;
        /// <summary>
        /// Queried once in SetParam; ResetParam reads it, so it must be set before the first
        /// ResetParam that follows SetParam.
        /// </summary>
        private bool m_IsSupportBalanceResult;   // 是否支持天平结果的显示
        private MainPanel m_MainPanel;
        /// <summary>
        /// The settings object shared with m_MainPanel; ResetParam treats it as the source of truth
        /// for every control value.
        /// </summary>
        private LoadExperimentParam m_LoadExperimentParam;
        private Common.IMainController m_MainController;
        public ExpritmentView() {
            InitializeComponent();
            this.m_IsSavingData = false;
            this.m_IsAnalysis = false;
            this.m_IsGetingValue = false;
            this.m_LoadExperimentParam = new LoadExperimentParam();
            this.cmbSampleStatus.DataContext = this.m_LoadExperimentParam;
            this.cmbMeasureType.DataContext = this.m_LoadExperimentParam;
            // DigitalList items are read back as int in cmbDigitalCount_SelectionChanged, so the
            // list must hold boxed ints.
            this.cmbDigitalCount.ItemsSource = this.m_LoadExperimentParam.DigitalList;
            this.m_MachineIdListBox.ItemsSource = this.m_LoadExperimentParam.Machines;
            // Tags each acquisition radio button with the GetValueType equal to its index. The
            // grid's children must all be RadioButtons in enum order: the first child gets Signle
            // (0) and the third gets Serial (2). ResetParam and rbGetValueType_Click rely on these
            // tags.
            for (int i = 0; i < getValueGrid.Children.Count; i++) {
                RadioButton rb = getValueGrid.Children[i] as RadioButton;
                rb.Tag = (GetValueType)i;
            }
        }
        /// <summary>
        /// Reports whether an acquisition started with the start/stop button is still running.
        /// </summary>
        public bool IsGetingVaue {
            get {
                return this.m_IsGetingValue;
            }
        }
        /// <summary>
        /// 开始采集样本数据，isSavingData 为 true 时保存采集到的数据
		/// </summary>
        public void StartSample(bool isSavingData) {
            // Sets the flag before ResetParam so the acquisition buttons are enabled when the
            // controls refresh.
            this.m_IsSavingData = isSavingData;
            this.ResetParam();
            this.m_MainPanel.StartSample(isSavingData);
        }
        /// <summary>
        /// 停止
        /// </summary>
        public void StopSample() {
            // The parameter file is written only when this session was saving data; the flag is
            // cleared afterwards so a second StopSample does not save again.
            if (this.m_IsSavingData) {
                this.m_MainPanel.SaveParamFile();
                this.m_IsSavingData = false;
            }
            // Both flags are cleared before ResetParam so the controls return to the idle state:
            // groups enabled, start text shown, buttons disabled.
            this.m_IsGetingValue = false;
            this.ResetParam();
            this.m_MainPanel.StopSample();
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public void SetParam(MainPanel mainPanel, IMainController iMainController, Algorithm.ILookupSignal lookUpSignal, bool isAnalysis, bool isSaveData) {
            this.m_IsAnalysis = isAnalysis;
            this.m_MainPanel = mainPanel;
            // Gives the panel a back-reference to this view, and hooks the panel's completion
            // events for timed and averaged acquisition.
            mainPanel.m_ExpritmentView = this;
            mainPanel.DingShiFinsishGetValue += mainPanel_DingShiFinsishGetValue;
            mainPanel.AveFinishGetValue += mainPanel_AveFinishGetValue;
            this.m_IsSavingData = isSaveData;
            this.m_MainController = iMainController;
            m_IsSupportBalanceResult = IsSupportBalanceReresultDisplay(iMainController);
            // The serial radio button appears only when the query value parses to exactly 1; see
            // GetBool.
            string value = iMainController.GetQuery().GetDataValue("IsShowSerialSample");
            rbSerial.Visibility = GetBool(value) ? Visibility.Visible : Visibility.Collapsed;
            // Passes the shared settings object, so the panel's later changes are visible here
            // when ResetParam runs.
            mainPanel.SetParam(lookUpSignal, iMainController, this.m_LoadExperimentParam, this.m_IsAnalysis);
            this.ResetParam();
        }
        /// <summary>
        /// Returns true only for text that parses to 1. Null, empty, non-numeric and other numbers
        /// such as "2" all give false, because the value stays 0 or is not 1.
        /// </summary>
        private bool GetBool(string str) {
            int value = 0;
            if (!string.IsNullOrEmpty(str)) {
                int.TryParse(str, out value);
            }
            return (value == 1);
        }

        public void ChangeLookUpSignal(Algorithm.ILookupSignal lookUpSignal) {
            this.m_MainPanel.ChangeLookupSignal(lookUpSignal);
            this.ResetParam();
        }

        /// <summary>
        /// Raised by the panel when timed acquisition ends on its own. Clearing the flag and
        /// refreshing re-enables the groups and restores the start text.
        /// </summary>
        private void mainPanel_DingShiFinsishGetValue() {
            this.m_IsGetingValue = false;
            this.ResetParam();
        }

        /// <summary>
        /// Handles the panel's averaged-value completion event and re-enables the single-value
        /// button disabled in btnGetValue_Click.
        /// </summary>
        void mainPanel_AveFinishGetValue() {
            btnGetValue.IsEnabled = true;
        }

        public UserControl GetParamControl() {
            return this;
        }

        /// <summary>
        /// 设置图表参数
        /// </summary>
        public void SetChat(Display.Chat chat, CommonControl control) {
            this.ResetParam();
        }
        /// <summary>
        /// 更新UI显示
        /// </summary>
        public void ResetParam() {
            // Handlers are detached while values are pushed into the controls, so setting
            // IsChecked, SelectedIndex or Value here does not fire handlers that write back into
            // the settings or call the panel. AddEvent at the end reattaches them, and removing
            // first keeps each handler attached once.
            this.RemoveEvent();
            foreach (RadioButton child in this.getValueGrid.Children) {
                GetValueType type = (GetValueType)child.Tag;
                child.IsChecked = type == this.m_LoadExperimentParam.m_GetValueType;
            }
            this.nbTimeInterval.Value = this.m_LoadExperimentParam.m_DingShiInterval;
            this.cbSetDingShiCount.IsChecked = this.m_LoadExperimentParam.m_IsCondiderDingShiCount;
            this.nbTimeCount.Value = this.m_LoadExperimentParam.m_DingShiCount;
            this.cmbSwitchName.SelectedIndex = (int)this.m_LoadExperimentParam.m_NameType;
            this.cmbDiplayDataType.SelectedIndex = (int)this.m_LoadExperimentParam.m_DisplayDataType;
            this.rbShowLine.IsChecked = this.m_LoadExperimentParam.m_IsShowLine;
            this.cbVertical.IsChecked = this.m_LoadExperimentParam.m_IsVertical;
            this.cmbSwitchData.SelectedIndex = (int)this.m_LoadExperimentParam.m_LineType;
            txtAveCount.Text = this.m_LoadExperimentParam.m_AveCount.ToString();
            // Hidden rather than Collapsed keeps the space of the averaging box in the layout, so
            // other controls do not shift when the acquisition type changes.
            m_AvePannel.Visibility = m_LoadExperimentParam.m_GetValueType == GetValueType.SerialAve || m_LoadExperimentParam.m_GetValueType == GetValueType.SignleAve ? Visibility.Visible : Visibility.Hidden;
            this.sampleStatusGroupBox.Visibility = this.m_IsAnalysis ? Visibility.Collapsed : System.Windows.Visibility.Visible;
            this.sampleStatusGroupBox.IsEnabled = !this.m_IsGetingValue;
            this.cmbDiplayDataType.IsEnabled = !this.m_IsSavingData;
            this.cmbAnalogItem.Visibility = System.Windows.Visibility.Collapsed;
            this.cmbBalanceItem.Visibility = System.Windows.Visibility.Collapsed;
            this.cmbYBHItem.Visibility = System.Windows.Visibility.Collapsed;
            // In analysis mode, time or balance-result display shows the analog and, if supported,
            // balance item lists; YBH display shows only the YBH list. In sampling mode all three
            // are shown, with balance still gated by support.
            if (this.m_IsAnalysis) {
                if (this.m_LoadExperimentParam.m_DisplayDataType == DisplayDataType.TimeData || this.m_LoadExperimentParam.m_DisplayDataType == DisplayDataType.BalanceResult) {
                    this.cmbAnalogItem.Visibility = System.Windows.Visibility.Visible;
                    this.cmbBalanceItem.Visibility = m_IsSupportBalanceResult ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                } else {
                    this.cmbYBHItem.Visibility = System.Windows.Visibility.Visible;
                }
            } else {
                this.cmbAnalogItem.Visibility = System.Windows.Visibility.Visible;
                this.cmbBalanceItem.Visibility = m_IsSupportBalanceResult ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                this.cmbYBHItem.Visibility = System.Windows.Visibility.Visible;
            }
            this.getValueGroupBox.Visibility = this.m_IsAnalysis ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            this.getValueGroupBox.IsEnabled = !this.m_IsGetingValue;
            // The digit-count and channel-display groups apply only to the non-YBH display types.
            this.digitalSetGroupBox.Visibility = (this.m_LoadExperimentParam.m_DisplayDataType == DisplayDataType.YBH) ? Visibility.Collapsed : Visibility.Visible;
            this.cmbDigitalCount.SelectedItem = this.m_LoadExperimentParam.m_DigitalCount;
            this.channelDisplayGroupBox.Visibility = (this.m_LoadExperimentParam.m_DisplayDataType == DisplayDataType.YBH) ? Visibility.Collapsed : Visibility.Visible;
            // Single and single-average use the one-shot button; serial, time and serial-average
            // use the start/stop toggle. Both are hidden in analysis mode and usable only while
            // data is being saved.
            this.btnGetValue.Visibility = this.m_IsAnalysis == false && (this.m_LoadExperimentParam.m_GetValueType == GetValueType.Signle || this.m_LoadExperimentParam.m_GetValueType == GetValueType.SignleAve) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.btnGetValue.IsEnabled = this.m_IsSavingData;
            this.btnStartOrStopGetValue.Visibility = this.m_IsAnalysis == false && (this.m_LoadExperimentParam.m_GetValueType == GetValueType.Serial || this.m_LoadExperimentParam.m_GetValueType == GetValueType.Time || this.m_LoadExperimentParam.m_GetValueType == GetValueType.SerialAve) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.btnStartOrStopGetValue.IsEnabled = this.m_IsSavingData;
            // The button text follows the acquisition state, so after a click it offers the
            // opposite action.
            if (this.m_IsGetingValue) {
                this.btnStartOrStopGetValue.Content = ObdeVio.MultiLanguage.GetText(38817);
            } else {
                this.btnStartOrStopGetValue.Content = ObdeVio.MultiLanguage.GetText(38816);
            }
            this.btnClearData.Visibility = this.m_IsAnalysis ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.btnDealCurrentCol.Visibility = this.m_IsAnalysis ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // In analysis mode the serial-data entry depends on whether serial data was sampled;
            // in sampling mode it depends on whether serial acquisition is selected.
            if (this.m_IsAnalysis) {
                this.serialDataItem.Visibility = this.m_LoadExperimentParam.m_IsSamplingSerialData ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            } else {
                this.serialDataItem.Visibility = (this.m_LoadExperimentParam.m_GetValueType == GetValueType.Serial) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
            this.AddEvent();
        }
        /// <summary>
        /// 事件注册方法
        /// </summary>
        private void AddEvent() {
            this.btnSampleStatusSet.Click += new RoutedEventHandler(this.btnSampleStatusSet_Click);
            this.btnGetValue.Click += new RoutedEventHandler(this.btnGetValue_Click);
            this.btnStartOrStopGetValue.Click += new RoutedEventHandler(this.btnStartOrStopGetValue_Click);
            this.cmbSwitchName.SelectionChanged += new SelectionChangedEventHandler(this.cmbSwitchName_SelectionChanged);
            this.cmbDiplayDataType.SelectionChanged += new SelectionChangedEventHandler(this.cmbDiplayDataType_SelectionChanged);
            this.rbShowLine.Click += new RoutedEventHandler(this.rbShowLine_Click);
            this.btnExportData.Click += new RoutedEventHandler(this.btnExportData_Click);
            this.cbVertical.Click += new RoutedEventHandler(this.cbVertical_Click);
            this.cmbSwitchData.SelectionChanged += new SelectionChangedEventHandler(this.cmbSwitchData_SelectionChanged);
            this.rbSignle.Click += new RoutedEventHandler(this.rbGetValueType_Click);
            this.rbTime.Click += new RoutedEventHandler(this.rbGetValueType_Click);
            this.rbSerial.Click += new RoutedEventHandler(this.rbGetValueType_Click);
            rbAve.Click += rbGetValueType_Click;
            rbAveSerial.Click += rbGetValueType_Click;
            this.nbTimeInterval.ValueChanged += new RoutedEventHandler(this.nbTimeInterval_ValueChanged);
            this.cbSetDingShiCount.Click += new RoutedEventHandler(this.cbSetDingShiCount_Click);
            this.nbTimeCount.ValueChanged += new RoutedEventHandler(this.nbTimeCount_ValueChanged);
            this.btnClearData.Click += new RoutedEventHandler(this.btnClearData_Click);
            this.cmbMeasureType.SelectionChanged += new SelectionChangedEventHandler(this.cmbMeasureType_SelectionChanged);
            this.cmbDigitalCount.SelectionChanged += new SelectionChangedEventHandler(this.cmbDigitalCount_SelectionChanged);
            this.btnDealCurrentCol.Click += new RoutedEventHandler(this.btnDealCurrentCol_Click);
            this.btnHuiFuDefault.Click += new RoutedEventHandler(btnHuiFuDefault_Click);
            txtAveCount.LostFocus += txtAveCount_LostFocus;
            txtAveCount.KeyDown += new System.Windows.Input.KeyEventHandler(txtAveCount_KeyDown);
        }


        /// <summary>
        /// 事件注销方法
        /// </summary>
        private void RemoveEvent() {
            this.btnSampleStatusSet.Click -= new RoutedEventHandler(this.btnSampleStatusSet_Click);
            this.btnGetValue.Click -= new RoutedEventHandler(this.btnGetValue_Click);
            this.btnStartOrStopGetValue.Click -= new RoutedEventHandler(this.btnStartOrStopGetValue_Click);
            this.cmbSwitchName.SelectionChanged -= new SelectionChangedEventHandler(this.cmbSwitchName_SelectionChanged);
            this.cmbDiplayDataType.SelectionChanged -= new SelectionChangedEventHandler(this.cmbDiplayDataType_SelectionChanged);
            this.rbShowLine.Click -= new RoutedEventHandler(this.rbShowLine_Click);
            this.btnExportData.Click -= new RoutedEventHandler(this.btnExportData_Click);
            this.cbVertical.Click -= new RoutedEventHandler(this.cbVertical_Click);
            this.cmbSwitchData.SelectionChanged -= new SelectionChangedEventHandler(this.cmbSwitchData_SelectionChanged);
            this.rbSignle.Click -= new RoutedEventHandler(this.rbGetValueType_Click);
            this.rbTime.Click -= new RoutedEventHandler(this.rbGetValueType_Click);
            this.rbSerial.Click -= new RoutedEventHandler(this.rbGetValueType_Click);
            rbAve.Click -= rbGetValueType_Click;
            rbAveSerial.Click -= rbGetValueType_Click;
            this.nbTimeInterval.ValueChanged -= new RoutedEventHandler(this.nbTimeInterval_ValueChanged);
            this.cbSetDingShiCount.Click -= new RoutedEventHandler(this.cbSetDingShiCount_Click);
            this.nbTimeCount.ValueChanged -= new RoutedEventHandler(this.nbTimeCount_ValueChanged);
            this.btnClearData.Click -= new RoutedEventHandler(this.btnClearData_Click);
            this.cmbMeasureType.SelectionChanged -= new SelectionChangedEventHandler(this.cmbMeasureType_SelectionChanged);
            this.cmbDigitalCount.SelectionChanged -= new SelectionChangedEventHandler(this.cmbDigitalCount_SelectionChanged);
            this.btnDealCurrentCol.Click -= new RoutedEventHandler(this.btnDealCurrentCol_Click);
            this.btnHuiFuDefault.Click -= new RoutedEventHandler(btnHuiFuDefault_Click);
            txtAveCount.LostFocus -= txtAveCount_LostFocus;
            txtAveCount.KeyDown -= new System.Windows.Input.KeyEventHandler(txtAveCount_KeyDown);
        }

        /// <summary>
        /// Enter commits the value the same way losing focus does.
        /// </summary>
        private void txtAveCount_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == System.Windows.Input.Key.Enter) {
                txtAveCount_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Accepts only positive integers. For "0", "-3", "abc" or empty text, the box is reset to
        /// the stored count, which stays unchanged.
        /// </summary>
        private void txtAveCount_LostFocus(object sender, RoutedEventArgs e) {
            string strCount = txtAveCount.Text;
            int count;
            if (!string.IsNullOrEmpty(strCount) && int.TryParse(strCount, out count) && count > 0) {
                m_LoadExperimentParam.m_AveCount = count;
            } else {
                txtAveCount.Text = m_LoadExperimentParam.m_AveCount.ToString();
            }
        }

        private void btnHuiFuDefault_Click(object sender, RoutedEventArgs e) {
            this.m_MainPanel.ChangeSelectLine(true);
        }
        /// <summary>
        /// 处理当前列点
        /// </summary>
        private void btnDealCurrentCol_Click(object sender, RoutedEventArgs e) {
            this.m_MainPanel.DealCurrentCol();
        }

        /// <summary>
        /// Only the instrument id from the default instrument is used for the support query; the
        /// second output is discarded.
        /// </summary>
        private bool IsSupportBalanceReresultDisplay(IMainController iMainController) {
            int instId = 0;
            int id = 0;
            iMainController.GetDefaultInstrumentInfo(out instId, out id);
            return iMainController.GetHardWareCtrl().IsSupportBalanceResultDisplay(instId);
        }

        /// <summary>
        /// 选择数字位数时触发
        /// </summary>
        private void cmbDigitalCount_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // A null selection is ignored so no zero or invalid count reaches the settings.
            if (this.cmbDigitalCount.SelectedItem == null) {
                return;
            }
            this.m_LoadExperimentParam.m_DigitalCount = (int)this.cmbDigitalCount.SelectedItem;
            this.m_MainPanel.ChangeDigitalCountOrMeasureType();
        }
        /// <summary>
        /// 选择测量方式变化时触发
        /// </summary>
        private void cmbMeasureType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (this.cmbMeasureType.SelectedItem == null) {
                return;
            }
            string strMeasureType = this.cmbMeasureType.SelectedItem.ToString();
            // Skips the panel refresh when the same measure type is selected again.
            if (this.m_LoadExperimentParam.CurrentMeasureType == strMeasureType) {
                return;
            }
            this.m_LoadExperimentParam.CurrentMeasureType = strMeasureType;
            this.m_MainPanel.ChangeDigitalCountOrMeasureType();
        }
        /// <summary>
        /// 开始/停止采集按钮点击时
        /// </summary>
        private void btnStartOrStopGetValue_Click(object sender, RoutedEventArgs e) {
            // The flag is flipped and the controls refreshed before the panel is called, so the
            // groups are locked and the button text switches at once.
            this.m_IsGetingValue = !m_IsGetingValue;
            this.ResetParam();
            long iPos;
            if (m_IsGetingValue) {
                iPos = m_MainPanel.StartGetValue();
            } else {
                iPos = m_MainPanel.StopGetValue();
            }
            // For serial acquisition, the position returned by the panel marks the start of the
            // series on start and is stored as the stop position on stop.
            if (this.m_LoadExperimentParam.m_GetValueType == GetValueType.Serial) {
                if (this.m_IsGetingValue) {
                    m_MainPanel.ChangeStartPos(true, iPos);
                } else {
                    this.m_LoadExperimentParam.m_StopSerialSamplePos = iPos;
                }
                this.m_MainPanel.ChangeSelectLine(false);
            }
        }

        /// <summary>
        /// 处理所有数据
        /// </summary>
        private void btnClearData_Click(object sender, RoutedEventArgs e) {
            // Despite the handler name, this asks the panel to process all data.
            this.m_MainPanel.DealAllData();
        }

        /// <summary>
        /// 定时间隔　值改变时执行
        /// </summary>
        private void nbTimeInterval_ValueChanged(object sender, RoutedEventArgs e) {
            double value = this.nbTimeInterval.Value;
            // Zero or negative input restores the stored interval and leaves it unchanged. A
            // positive value below 0.1 is stored as 0.1, so 0.05 saves 0.1 while the control may
            // still show 0.05. Writing Value here can raise ValueChanged again with the restored
            // value.
            if (value <= 0) {
                this.nbTimeInterval.Value = this.m_LoadExperimentParam.m_DingShiInterval;
                return;
            }
            if (value < 0.1) {
                value = 0.1;
            }
            this.m_LoadExperimentParam.m_DingShiInterval = value;
        }

        /// <summary>
        /// 定时次数　选择框状态变化时执行
        /// </summary>
        private void cbSetDingShiCount_Click(object sender, RoutedEventArgs e) {
            // IsChecked.Value assumes a two-state check box.
            this.m_LoadExperimentParam.m_IsCondiderDingShiCount = this.cbSetDingShiCount.IsChecked.Value;
        }
        /// <summary>
        /// 定时次数　值改变时执行
        /// </summary>
        private void nbTimeCount_ValueChanged(object sender, RoutedEventArgs e) {
            double value = this.nbTimeCount.Value;
            // Zero or negative input restores the stored count. Otherwise the value is truncated
            // to an integer, so 2.9 is stored as 2.
            if (value <= 0) {
                this.nbTimeCount.Value = this.m_LoadExperimentParam.m_DingShiCount;
                return;
            }
            this.m_LoadExperimentParam.m_DingShiCount = (int)value;
        }

        /// <summary>
        /// 采集值类型　选择状态改变时执行
        /// </summary>
        private void rbGetValueType_Click(object sender, RoutedEventArgs e) {
            // A sample status is required before the acquisition type can change. The click has
            // already checked the new radio button, so ResetParam re-checks the stored type before
            // the warning is shown.
            if (string.IsNullOrEmpty(m_LoadExperimentParam.CurrentSampleStatus)) {
                this.ResetParam();
                ShowMessage.WinMsgBox(38772, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            // The sender's tag, set in the constructor, gives the new type. Serial selects the
            // serial-data line and every other type selects the acquired-value line.
            this.m_LoadExperimentParam.m_GetValueType = (GetValueType)(sender as RadioButton).Tag;
            if (this.m_LoadExperimentParam.m_GetValueType == GetValueType.Serial) {
                this.m_LoadExperimentParam.m_LineType = LineType.SerialData;
            } else {
                this.m_LoadExperimentParam.m_LineType = LineType.GetValueData;
            }
            this.m_MainPanel.ChangeSelectLine(false);
            // Refreshes because the new type changes which buttons, the averaging box and the
            // serial entry are shown.
            this.ResetParam();
        }

        /// <summary>
        /// 切换显示数据时执行
        /// </summary>
        private void cmbSwitchData_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // The combo's item order must match the LineType enum order, since the index is cast
            // directly.
            this.m_LoadExperimentParam.m_LineType = (LineType)this.cmbSwitchData.SelectedIndex;
            this.m_MainPanel.ChangeSelectLine(true);
        }

        /// <summary>
        /// 数据竖直布局改变事件
        /// </summary>
        private void cbVertical_Click(object sender, RoutedEventArgs e) {
            this.m_LoadExperimentParam.m_IsVertical = cbVertical.IsChecked.Value;
        }

        /// <summary>
        /// 导出数据点击事件
        /// </summary>
        private void btnExportData_Click(object sender, RoutedEventArgs e) {
            // Asks for an export name and type; nothing is exported if the dialog is not
            // confirmed.
            DHFileName dlg = new DHFileName(4431);
            dlg.Owner = System.Windows.Application.Current.MainWindow;
            dlg.Title = MultiLanguage.GetText(4076);
            dlg.LabelName = MultiLanguage.GetText(4071);
            dlg.ShowDialog();
            if (dlg.ReturnResult == false) {
                return;
            }
            // Data goes into a subfolder named by the user under the export directory, created if
            // it does not exist.
            string strSaveDir = System.IO.Path.Combine(this.m_MainController.GetExportParam().CreateExportDir, dlg.ContentName);
            if (!System.IO.Directory.Exists(strSaveDir)) {
                System.IO.Directory.CreateDirectory(strSaveDir);
            }
            // The chosen save type decides between text and another format, as decided by
            // MainPanel.IsText.
            bool isTextType = MainPanel.IsText(dlg.SaveType);
            bool ret = this.m_MainPanel.SaveData(strSaveDir, isTextType);
            if (ret) {
                // On success the user may open the folder, which Process.Start shows in the shell;
                // a failure shows an error box.
                if (DHMsgBox.Show(3711, DHMsgBoxIcon.Information, null, false, 9)) {
                    System.Diagnostics.Process.Start(strSaveDir);
                }
            } else {
                DHMsgBox.Show(19411, DHMsgBoxIcon.Error, null, false, 9);
            }
        }

        /// <summary>
        /// 点击时切换是否显示曲线
        /// </summary>
        private void rbShowLine_Click(object sender, RoutedEventArgs e) {
            // Stores the show-line toggle and has the panel update the selected lines.
            this.m_LoadExperimentParam.m_IsShowLine = this.rbShowLine.IsChecked.Value;
            this.m_MainPanel.ChangeSelectLine(false);
        }

        /// <summary>
        /// 切换图形显示类型时触发
        /// </summary>
        private void cmbDiplayDataType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // The index maps onto DisplayDataType: 0 TimeData, 1 BalanceResult, 2 YBH. ResetParam
            // runs before RefreshUI because group and item-list visibility depends on this type.
            this.m_LoadExperimentParam.m_DisplayDataType = (DisplayDataType)this.cmbDiplayDataType.SelectedIndex;
            this.ResetParam();
            this.m_MainPanel.RefreshUI(true);
        }

        /// <summary>
        /// 切换命名方式时触发
        /// </summary>
        private void cmbSwitchName_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // The index is cast to NameType, so the combo order must match that enum.
            this.m_LoadExperimentParam.m_NameType = (NameType)this.cmbSwitchName.SelectedIndex;
            this.m_MainPanel.SwitchName();
        }

        /// <summary>
        /// 样本状态设置点击事件
        /// </summary>
        private void btnSampleStatusSet_Click(object sender, RoutedEventArgs e) {
            // The dialog edits a copy of the status list, which is written back after it closes;
            // its close button first puts back the list it was given.
            List<string> coll = this.m_LoadExperimentParam.SampleStatus.ToList();
            // The result list is written back even when the dialog is cancelled.
            SampleStatusMgrWindow dlg = new SampleStatusMgrWindow();
            dlg.SetParam(coll);
            dlg.Owner = System.Windows.Application.Current.MainWindow;
            dlg.ShowDialog();
            this.m_LoadExperimentParam.FillSampleStatus(dlg.GetSampleStatus());
        }

        /// <summary>
        /// 获取一个值或平均值
        /// </summary>
        private void btnGetValue_Click(object sender, RoutedEventArgs e) {
            // As with the type radio buttons, no value is taken until a sample status is chosen.
            if (string.IsNullOrEmpty(m_LoadExperimentParam.CurrentSampleStatus)) {
                ShowMessage.WinMsgBox(38772, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            if (m_LoadExperimentParam.m_GetValueType == GetValueType.SignleAve) { //这里禁用按钮，防止重复点击。而后台会再放开此按钮（平均值计算完成事件）
                btnGetValue.IsEnabled = false;
            }
            // For single-average, the panel re-enables the button through AveFinishGetValue.
            m_MainPanel.GetSignleOrAveValue();
        }
        /// <summary>
        /// 仪器编号点击事件
        /// </summary>
        private void MachineNo_Click(object sender, RoutedEventArgs e) {
            // Handles a routed click from the machine list; only clicks from a CheckBox bound to a
            // WpfMachine are processed, and the machine's check state is applied before the table
            // is refreshed.
            CheckBox cb = e.OriginalSource as CheckBox;
            if (cb == null || cb.DataContext == null) {
                return;
            }
            WpfMachine wpfMachine = cb.DataContext as WpfMachine;
            this.m_LoadExperimentParam.CheckMachineNumStatus(wpfMachine);
            this.m_MainPanel.RefreshTable();
        }

        /// <summary>
        /// Empty implementation of the interface member.
        /// </summary>
        public void SetViewSync(bool bSync) {

        }

        public void AddChildControl(UserControl control) {

        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public CheckBox GetViewSyncCheckBox() {
            return null;
        }

        /// <summary>
        /// Detaches the control handlers and the panel's completion events so the panel no longer
        /// calls back into this view.
        /// </summary>
        public void DisposeControl() {
            RemoveEvent();
            if (m_MainPanel != null) {
                this.m_MainPanel.DingShiFinsishGetValue -= mainPanel_DingShiFinsishGetValue;
                this.m_MainPanel.AveFinishGetValue -= mainPanel_AveFinishGetValue;
            }
        }
        
    }
    /// <summary>
    /// Combo indices are cast to this enum, so member order matters. RealTime is an alias of
    /// TimeData with the value 0, so it is not a separate display mode.
    /// </summary>
    public enum DisplayDataType {
        TimeData,    // 时变曲线
        BalanceResult,   // 天平结果显示
        YBH,
        RealTime = TimeData,
    }
    /// <summary>
    /// Non (-1) is never produced by the constructor's tagging, which starts at index 0; the other
    /// values must follow the radio buttons' order in getValueGrid.
    /// </summary>
    public enum GetValueType {
        Non = -1,    // 无
        Signle,     // 一个值
        Time,       // 时变
        Serial,     // 序列
        SignleAve,  // 一个值的平均值
        SerialAve,  //序列平均值
    }
}
