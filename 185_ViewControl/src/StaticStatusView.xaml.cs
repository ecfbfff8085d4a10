/*
 * Hosts the settings panel of a static-status view. It copies the shared StaticStatusParam and the
 * trigger condition of its AnalysisMTS into list and combo-box controls, and pushes user choices
 * back to them, to the MTS query object and to the MainPanel. The StaticStatusParam property must
 * be assigned before SetParam, which stores the controller and MTS query and then calls
 * ResetParam. StartSample, StopSample, SetChat and the display-type handler also end in
 * ResetParam. ResetParam detaches the handlers listed in AddEvent, rebuilds the controls from
 * current state and then re-attaches them, so control values set during a reset don't reach those
 * handlers. ResetSampleStatus reads the MTS's current sample status back onto the UI thread.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

using ObdeVio;
using Algorithm;
using Display;
using FenbeVel;
using Common;

namespace ViewControl
{
    /// <summary>
    /// StaticStatusView.xaml 的交互逻辑
    /// </summary>
    public partial class StaticStatusView : UserControl, IParamControl
    {
        /// <summary>
        /// True while sampling saves data; in collect-data mode 0 it disables the sample-status
        /// group, see SetSampleStatus.
        /// </summary>
        private bool m_IsSavingData;
        /// <summary>
        /// Analysis mode shows the filter and export groups and hides the sample-status group and
        /// the Get Value button.
        /// </summary>
        private bool m_IsAnalysis;
        private MainPanel m_MainPanel;
        private StaticStatusParam m_StaticStatusParam;
        public event Action DisplayTypeChanged;

        public StaticStatusView()
        {
            InitializeComponent();
            m_IsSavingData = false;
            m_IsAnalysis = false;
        }

        /// <summary>
        /// Only the saving flag changes here; ResetParam then recomputes which controls are enabled
        /// from it.
        /// </summary>
        public void StartSample(bool isSavingData)
        {
            m_IsSavingData = isSavingData;

            ResetParam();
        }

        /// <summary>
        /// Clearing the flag lets SetSampleStatus re-enable the sample-status group in collect-data
        /// mode 0.
        /// </summary>
        public void StopSample()
        {
            m_IsSavingData = false;

            ResetParam();
        }

        IMainController m_MainController = null;
        StaticStatusChat m_Chat;
        IMTS m_MTS;

        public void SetParam(MainPanel mainPanel, IMainController iMainController,
            ILookupSignal lookUpSignal, bool isAnalysis, bool isSaveData)
        {
            m_IsAnalysis = isAnalysis;
            m_MainPanel = mainPanel;
            m_IsSavingData = isSaveData;
            m_MainController = iMainController;
            // Later sample-status changes and manual triggers go through this query object.
            m_MTS = iMainController.GetMTSQuery();
            // lstMTS is bound to the same collection that SetLstWpfMTS rebuilds, so lstMTS.Items
            // mirrors WpfMTSStatusItems row for row.
            lstMTS.ItemsSource = m_StaticStatusParam.WpfMTSStatusItems;
            cmbSampleStatus.DataContext = m_StaticStatusParam;
            ResetParam();
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            // A chat of any other type is ignored and the previous m_Chat is kept; the clear-all
            // and add-all handlers dereference m_Chat.
            if (chat is StaticStatusChat)
            {
                m_Chat = chat as StaticStatusChat;
            }

            ResetParam();
        }

        public void ResetParam()
        {
            // Handlers are detached first so the SelectedIndex and IsChecked writes below don't
            // run their click or selection logic; AddEvent at the end restores them.
            RemoveEvent();

            SetLstWpfMTS();
            // Hand-trigger capability is queried from the hardware on each reset and decides below
            // whether Get Value is clickable.
            m_StaticStatusParam.m_IsCanHandleTrig = m_MainController.GetHardWareCtrl().IsCanHandTrig();
            cmbDiplayDataType.SelectedIndex = (int)m_StaticStatusParam.m_DisplayDataType;
            rbShowLine.IsChecked = m_StaticStatusParam.m_IsShowLine;
            SetCmbSwitchData();
            ResetCmbSampleStatus();
            SetSampleStatus();
            // In analysis mode or Zenvonia control mode the manual Get Value button is hidden.
            bool ISZenvonia = (m_MainController.GetCSControlMode() == CSControlID.CSControlID_Zenvonia);
            btnGetValue.Visibility = (m_IsAnalysis || ISZenvonia) ? Visibility.Collapsed : Visibility.Visible;
            btnGetValue.IsEnabled = m_StaticStatusParam.m_IsCanHandleTrig;
            gbFilter.Visibility = m_IsAnalysis ? Visibility.Visible : Visibility.Collapsed;
            gbExport.Visibility = m_IsAnalysis ? Visibility.Visible : Visibility.Collapsed;

            AddEvent();
        }

        private void AddEvent()
        {
            btnSampleStatusSet.Click += btnSampleStatusSet_Click;
            btnGetValue.Click += btnGetValue_Click;
            cmbDiplayDataType.SelectionChanged += cmbDiplayDataType_SelectionChanged;
            rbShowLine.Click += rbShowLine_Click;
            btnExportStaticData.Click += btnExportStaticData_Click;
            btnExportFatigueData.Click += btnExportFatigueData_Click;
            btnFilterData.Click += btnFilterData_Click;
            cmbSwitchData.SelectionChanged += cmbSwitchData_SelectionChanged;
            btnClearAll.Click += btnClearAll_Click;
            btnAddAll.Click += btnAddAll_Click;
            // The AnalysisMTS subscriptions are made only when it exists; RemoveEvent checks the
            // same way, so the add and remove calls stay paired.
            if (m_StaticStatusParam.AnalysisMTS != null)
            {
                m_StaticStatusParam.AnalysisMTS.EventDataModeChanged += AnalysisMTS_EventDataModeChanged;
                m_StaticStatusParam.AnalysisMTS.EventSelMTSIDChanged += AnalysisMTS_EventSelMTSIDChanged;
            }
        }

        private void RemoveEvent()
        {
            btnSampleStatusSet.Click -= btnSampleStatusSet_Click;
            btnGetValue.Click -= btnGetValue_Click;
            cmbDiplayDataType.SelectionChanged -= cmbDiplayDataType_SelectionChanged;
            rbShowLine.Click -= rbShowLine_Click;
            btnExportStaticData.Click -= btnExportStaticData_Click;
            btnExportFatigueData.Click -= btnExportFatigueData_Click;
            btnFilterData.Click -= btnFilterData_Click;
            cmbSwitchData.SelectionChanged -= cmbSwitchData_SelectionChanged;
            btnClearAll.Click -= btnClearAll_Click;
            btnAddAll.Click -= btnAddAll_Click;

            if (m_StaticStatusParam.AnalysisMTS != null)
            {
                m_StaticStatusParam.AnalysisMTS.EventDataModeChanged -= AnalysisMTS_EventDataModeChanged;
                m_StaticStatusParam.AnalysisMTS.EventSelMTSIDChanged -= AnalysisMTS_EventSelMTSIDChanged;
            }
        }

        /// <summary>
        /// The selected channel set changed, so the check list is rebuilt and the panel's data is
        /// cleared before SetIsDeal(true) is set on its timer.
        /// </summary>
        private void AnalysisMTS_EventSelMTSIDChanged()
        {
            //主线程调用
            SetLstWpfMTS();
            m_MainPanel.ClearData();
            m_MainPanel.GetTimer().SetIsDeal(true);
        }

        /// <summary>
        /// A data-mode change affects both the sample-status group's enabled state and whether the
        /// loaded-data choice is offered.
        /// </summary>
        private void AnalysisMTS_EventDataModeChanged()
        {
            //主线程调用
            SetSampleStatus();
            SetCmbSwitchData();
        }

        private void SetCmbSwitchData()
        {
            //主线程调用
            if (!m_IsAnalysis && m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_CollectDataMode == 0)
            {
                cbItemLoadData.Visibility = Visibility.Collapsed;
                m_StaticStatusParam.m_IsShowSourcData = true;
            }
            else
            {
                cbItemLoadData.Visibility = Visibility.Visible;
            }
            // Index 0 means source data and index 1 loaded data, matching
            // cmbSwitchData_SelectionChanged.
            cmbSwitchData.SelectedIndex = m_StaticStatusParam.m_IsShowSourcData ? 0 : 1;
        }

        private void SetSampleStatus()
        {
            //主线程调用
            bool ISZenvonia = (m_MainController.GetCSControlMode() == CSControlID.CSControlID_Zenvonia);
            sampleStatusGroupBox.Visibility = (m_IsAnalysis || ISZenvonia) ? Visibility.Collapsed : Visibility.Visible;

            // Mode 0 locks the group while saving. Mode 2 with event mode 1 and
            // m_UseMTSSampleStatus locks it always. Every other combination unlocks it.
            if (m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_CollectDataMode == 0)
            {
                sampleStatusGroupBox.IsEnabled = !m_IsSavingData;
            }
            else if (m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_CollectDataMode == 2 
                && m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_EventMode == 1
                && m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_UseMTSSampleStatus)
            {
                sampleStatusGroupBox.IsEnabled = false;
            }
            else
            {
                sampleStatusGroupBox.IsEnabled = true;
            }
        }

        private void SetLstWpfMTS()
        {
            //主线程调用

            if (m_StaticStatusParam.m_DisplayDataType == (DisplayDataType.YBH))
            {
                lstMTS.Visibility = Visibility.Collapsed;
                return;
            }

            if (m_StaticStatusParam.AnalysisMTS == null)
            {
                return;
            }

            // SIGIDs of the rows checked now are kept so the checks survive the rebuild below.
            List<string> lstSelId = new List<string>(); ;
            List<MTSChn> lstMTSChn = m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_SelMTSID;

            foreach (WpfMTSStatus item in m_StaticStatusParam.WpfMTSStatusItems)
            {
                if (item.IsChecked)
                {
                    lstSelId.Add(item.SIGID);
                }
            }

            // Clearing and refilling the bound collection also refreshes lstMTS.
            m_StaticStatusParam.WpfMTSStatusItems.Clear();

            // The first row has no SIGID or unit; CheckBox_Click recognises it by this same
            // localized name and uses it to check or uncheck every row.
            WpfMTSStatus wpf = new WpfMTSStatus(null, MultiLanguage.GetText(50883), null);
            m_StaticStatusParam.WpfMTSStatusItems.Add(wpf);

            WpfMTSStatus wpf1;

            int count = 0;
            // One row per channel in the trigger condition's m_SelMTSID, in that order, re-checked
            // when its SIGID was checked before the rebuild.
            for (int i = 0; i < lstMTSChn.Count; i++)
            {
                MTSChn mtsChn = lstMTSChn[i];

                wpf1 = new WpfMTSStatus(mtsChn.m_SIGID, mtsChn.m_Name, mtsChn.m_Unit);
                if (lstSelId.Contains(mtsChn.m_SIGID))
                {
                    count++;
                   
                    wpf1.IsChecked = true;
                }
                m_StaticStatusParam.WpfMTSStatusItems.Add(wpf1);
            }

            (lstMTS.Items[0] as WpfMTSStatus).IsChecked = (count == (m_StaticStatusParam.WpfMTSStatusItems.Count - 1));

            // Only the header row left means there are no channels, so the list is hidden.
            if (m_StaticStatusParam.WpfMTSStatusItems.Count == 1)
            {
                lstMTS.Visibility = Visibility.Collapsed;
            }
            else
            {
                lstMTS.Visibility = Visibility.Visible;
            }

            lstSelId.Clear();
            lstSelId = null;
        }

        private void ResetCmbSampleStatus()
        {
            // Each stored status string becomes an item whose index is its position in the list.
            List<string> lstSampleStatus = m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_lstSampleStatus;
            List<WpfSampleStatus> lstWpf = new List<WpfSampleStatus>();
            for (int i = 0; i < lstSampleStatus.Count; i++)
            {
                WpfSampleStatus wpf = new WpfSampleStatus(i, lstSampleStatus[i]);
                lstWpf.Add(wpf);
            }
            m_StaticStatusParam.FillSampleStatus(lstWpf);

            string CurSampleStatus = m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_CurSampleStatus;
            // The item equal to the trigger condition's current status is selected, compared by
            // string.
            foreach (WpfSampleStatus item in m_StaticStatusParam.SampleStatusItems)
            {
                if (item.SampleStatus == CurSampleStatus)
                {
                    cmbSampleStatus.SelectedItem = item;
                    break;
                }
            }

            // When no item matched, the first one is chosen instead.
            if (cmbSampleStatus.SelectedIndex == -1)
            {
                cmbSampleStatus.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 触发事件处理中改变AnalysisMTS，在事件处理完成后，改变控制条件，避免产生死锁
        /// </summary>
        public void ResetSampleStatus()
        {
            // Invoke runs the body synchronously on the UI thread, so this method can be called
            // from a non-UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (m_StaticStatusParam.SampleStatusItems.Count > 0)
                {
                    string index = m_MTS.GetSampleStatusIndex();
                    string CurIndex = m_StaticStatusParam.m_CurrentSampleStatus;
                    // The combo box is moved only when the MTS reports a status different from the
                    // last one stored, and that status is then remembered.
                    if (index != CurIndex)
                    {
                        foreach (WpfSampleStatus item in m_StaticStatusParam.SampleStatusItems)
                        {
                            if (item.SampleStatus == index)
                            {
                                cmbSampleStatus.SelectedItem = item;
                                break;
                            }
                        }

                        m_StaticStatusParam.m_CurrentSampleStatus = index;
                    }
                }

                // This re-enables Get Value after btnGetValue_Click disabled it, provided the
                // hardware still allows hand triggering.
                bool bOn = m_MainController.GetHardWareCtrl().IsCanHandTrig();
                btnGetValue.IsEnabled = bOn;
            }));
        }

        private void cmbSwitchData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection index 0 means source data and any other index means loaded data.
            m_StaticStatusParam.m_IsShowSourcData = cmbSwitchData.SelectedIndex == 0;
            m_MainPanel.ChangeSelectLine(0);
        }

        private void btnExportStaticData_Click(object sender, RoutedEventArgs e)
        {
            bool bSuccess = false;
            string fileName = "";
            // The callback runs only when SaveFile gets a file name from the user, so fileName
            // stays empty and no message is shown when it never runs.
            WpfUtil.SaveFile(FileType.Csv, ValteRio.Desktop, (A) =>
            {
                fileName = A;
                bSuccess = m_MainPanel.SaveStaticData(A);
            }, 4066, isOpen:false);

            if (!string.IsNullOrEmpty(fileName))
            {
                if (bSuccess)
                {
                    // After a successful save the user is asked before the file is opened with
                    // Process.Start.
                    if (File.Exists(fileName) && DHMsgBox.Show(3711, DHMsgBoxIcon.Question))
                    {
                        Process.Start(fileName);
                    }
                }
                else
                {
                    DHMsgBox.Show(19411, DHMsgBoxIcon.Error);
                }
            }
        }

        private void btnExportFatigueData_Click(object sender, RoutedEventArgs e)
        {
            bool bSuccess = false;
            string fileName = "";

            // Same save-and-open flow as the static export, with fatigue data written by
            // MainPanel.SaveFatigueData.
            WpfUtil.SaveFile(FileType.Csv, ValteRio.Desktop, (A) =>
            {
                fileName = A;
                bSuccess = m_MainPanel.SaveFatigueData(A);
            }, 4066, isOpen: false);

            if (!string.IsNullOrEmpty(fileName))
            {

                if (bSuccess)
                {
                    if (File.Exists(fileName) && DHMsgBox.Show(3711,DHMsgBoxIcon.Question))
                    {
                        Process.Start(fileName);
                    }
                }
                else
                {
                    DHMsgBox.Show(19411, DHMsgBoxIcon.Error);
                }
            }
        }

        private void rbShowLine_Click(object sender, RoutedEventArgs e)
        {
            m_StaticStatusParam.m_IsShowLine = rbShowLine.IsChecked.Value;
            m_MainPanel.ChangeSelectLine(0);
        }

        private void cmbDiplayDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // True when the old or the new type is YBH, so DisplayTypeChanged is raised only on a
            // switch into or out of YBH, or when YBH is chosen again.
            bool bLastIsYBH = (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YBH ||
                cmbDiplayDataType.SelectedIndex == (int)DisplayDataType.YBH);
            //切换到新的类型
            m_StaticStatusParam.m_DisplayDataType = (DisplayDataType)cmbDiplayDataType.SelectedIndex;

            if (DisplayTypeChanged != null)
            {
                if (bLastIsYBH)
                {
                    DisplayTypeChanged();
                }
            }

            if (m_IsAnalysis)
            {
                //如果选择的是包含休止角类型，行数就会是最大值的一半
                if (m_StaticStatusParam.m_DisplayDataType != DisplayDataType.YLData)
                {
                    // YLData halves the buffer row count by integer division; e.g. a column count
                    // of 101 gives 50.
                    m_StaticStatusParam.m_MaxBuffCount = CommonDefine.AnalysisMTSMaxColumnCount;
                }
                else
                {
                    m_StaticStatusParam.m_MaxBuffCount = CommonDefine.AnalysisMTSMaxColumnCount / 2;
                }
            }

            // ResetParam detaches and re-attaches this handler too, so its writes to
            // cmbDiplayDataType don't call it again.
            ResetParam();

            //刷新UI
            m_MainPanel.RefreshUI(false);

            if (m_IsAnalysis)
            {
                // A base value is re-applied only when one is set and its index is valid (not -1),
                // before paging is rebuilt from the new show count.
                if (m_StaticStatusParam.m_IsSetBaseValue && m_StaticStatusParam.m_BaseValueIndex != -1)
                {
                    m_MainPanel.ChangeBaseValue();
                }
                m_MainPanel.InitPageInfo(m_StaticStatusParam.GetTotalShowCount());
            }
            else
            {
                // In live mode, data is refreshed for every mode except collect-data mode 0.
                if (m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_CollectDataMode != 0)
                {
                    m_MainPanel.RefreshSampleStatusData(RefreshType.All, true);
                }
            }
        }

        private void btnSampleStatusSet_Click(object sender, RoutedEventArgs e)
        {
            //前台采集的时候这个按钮不可用
            if (m_MainController.IsSampling())
            {
                return;
            }

            // The dialog edits a copy of the items and writes nothing back unless the user
            // confirms.
            List<WpfSampleStatus> lstWpf = m_StaticStatusParam.SampleStatusItems.ToList();
            SampleStatusMgrWindow window = new SampleStatusMgrWindow();
            window.SetParam(lstWpf);
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
            if (window.DialogResult == true)
            {
                // The confirmed list replaces the param items and the trigger condition's string
                // list, in dialog order, and is sent to the MTS as one string.
                m_StaticStatusParam.FillSampleStatus(window.GetSampleStatus());
                m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_lstSampleStatus.Clear();

                foreach (WpfSampleStatus item in window.GetSampleStatus())
                {
                    m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_lstSampleStatus.Add(item.SampleStatus);
                }
                m_MTS.ModifySampleStatusList(m_StaticStatusParam.GetSampleStatusListString());

                if (window.GetSampleStatus().Count > 0)
                {

                    cmbSampleStatus.SelectedIndex = 0;
                }

                // Selecting the first item and then committing the combo box text makes that text
                // the current status in the trigger condition and the MTS; an empty list leaves
                // the text empty, and the commit then does nothing.
                cmbSampleStatus_LostFocus(null, null);
            }
        }

        private void btnFilterData_Click(object sender, RoutedEventArgs e)
        {
            // The panel gathers all sample statuses first; then one status per shown position,
            // starting at position 0, is read from file for the filter dialog.
            m_MainPanel.GetAllSampleStatus();

            CMTSSampleStatus[] sampleStatusList;
            m_StaticStatusParam.AnalysisMTS.ReadSampleStatusFromFile(0, m_StaticStatusParam.m_lstShowPos.Count, out sampleStatusList);

            SampleStatusFilterWindow window = new SampleStatusFilterWindow();
            window.SetParam(sampleStatusList, m_StaticStatusParam);
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
            if (window.DialogResult == true)
            {
                // Only a confirmed filter rebuilds paging, from the show count of the filtered
                // result.
                m_MainPanel.InitPageInfo(m_StaticStatusParam.GetTotalShowCount());
            }
        }

        private void btnGetValue_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled after a trigger until ResetSampleStatus re-enables it.
            btnGetValue.IsEnabled = false;
            m_MTS.HandleTrig();
        }

        private void cmbSampleStatus_KeyDown(object sender, KeyEventArgs e)
        {
            // Return commits typed text the same way as leaving the combo box.
            if (e.Key == Key.Return)
            {
                cmbSampleStatus_LostFocus(sender, null);
            }
        }

        private void cmbSampleStatus_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = cmbSampleStatus.Text;
            // Empty text is ignored, so clearing the box never sets an empty status.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_CurSampleStatus = text;
            m_MTS.ChangeSampleStatus(text);
        }

        private void cmbSampleStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null or non-WpfSampleStatus selection, such as the moment the items are refilled,
            // is ignored.
            WpfSampleStatus wpf = cmbSampleStatus.SelectedItem as WpfSampleStatus;
            if (wpf == null)
            {
                return;
            }

            m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_CurSampleStatus = wpf.SampleStatus;
            m_MTS.ChangeSampleStatus(wpf.SampleStatus);
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            if (chk == null)
            {
                return;
            }

            WpfMTSStatus status = chk.DataContext as WpfMTSStatus;
            if (status == null)
            {
                return;
            }

            // The header row is identified by its localized name; its state is copied to every
            // row, itself included.
            if (status.Name == MultiLanguage.GetText(50883))
            {
                for (int i = 0; i < m_StaticStatusParam.WpfMTSStatusItems.Count; i++)
                {
                    m_StaticStatusParam.WpfMTSStatusItems[i].IsChecked = status.IsChecked;
                }
            }
            else
            {
                int count = 0;
                // Any other row recounts checked channel rows from index 1 so the header reflects
                // them; e.g. 2 of 3 checked leaves it unchecked.
                for (int i = 1; i < m_StaticStatusParam.WpfMTSStatusItems.Count; i++)
                {
                    if (m_StaticStatusParam.WpfMTSStatusItems[i].IsChecked)
                    {
                        count++;
                    }
                }

                (lstMTS.Items[0] as WpfMTSStatus).IsChecked = (count == (m_StaticStatusParam.WpfMTSStatusItems.Count - 1));
            }

            // The panel re-reads the channel selection after any change to the checks.
            m_MainPanel.ResetMTSChannel();
        }

        private void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            // The loop includes the header row, so it is unchecked as well.
            foreach (WpfMTSStatus item in m_StaticStatusParam.WpfMTSStatusItems)
            {
                item.IsChecked = false;
            }
            m_MainPanel.ResetMTSChannel();
            // All lines are deleted through the chat, and a StaticStatusControl parent is then
            // told the signal set changed.
            ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_DEL_ALLLINE);
            if (m_Chat.m_Parent is StaticStatusControl)
                (m_Chat.m_Parent as StaticStatusControl).FireSignalChanged();
        }

        private void btnAddAll_Click(object sender, RoutedEventArgs e)
        {
            // The header row is checked too, keeping it consistent with all channel rows checked.
            foreach (WpfMTSStatus item in m_StaticStatusParam.WpfMTSStatusItems)
            {
                item.IsChecked = true;
            }
            m_MainPanel.ResetMTSChannel();
            // Existing lines are deleted before a StaticStatusControl parent adds all signals
            // again.
            ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_DEL_ALLLINE);

            if (m_Chat.m_Parent is StaticStatusControl)
                (m_Chat.m_Parent as StaticStatusControl).AddAllSignal();


        }

        /// <summary>
        /// Must be set before SetParam or ResetParam, which dereference it; the setter also makes
        /// it the DataContext for the XAML bindings.
        /// </summary>
        public StaticStatusParam StaticStatusParam
        {
            set
            {
                m_StaticStatusParam = value;
                this.DataContext = m_StaticStatusParam;
            }
            get { return m_StaticStatusParam; }
        }

        #region IParamControl成员扩展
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
        /// Detaching the handlers, including the AnalysisMTS subscriptions, stops this control from
        /// receiving further callbacks.
        /// </summary>
        public void DisposeControl()
        {
            RemoveEvent();
        }

        #endregion
    }
}
