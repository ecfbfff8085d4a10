/*
 * Parameter panel that mirrors one LoadExperimentParam object into its controls and writes user
 * edits back into it, with MainPanel carrying out the effects. SetParam must run first, since
 * every handler uses m_MainPanel, and it hands the same parameter object to MainPanel. In
 * collection mode, a get-value click disables its button and calls MainPanel.AddValue, and
 * MainPanel's finish event re-enables the button and moves to the next sample status. ResetParam
 * detaches the handlers while it fills the controls, and it runs again from SetParam and SetChat.
 * In analysis mode, different groups are visible.
 */
extern alias ExperimentChat;
using Algorithm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Display;
using ObdeVio;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// LoadExpritmentView.xaml 的交互逻辑
    /// </summary>
    public partial class LoadExpritmentView : UserControl, IParamControl
    {
        #region 成员
        /// <summary>
        /// Chooses which groups SetVisibility shows and whether SetParam subscribes to the finish
        /// event.
        /// </summary>
        private bool m_IsAnalysis = false;
        private MainPanel m_MainPanel = null;
        /// <summary>
        /// The same instance goes to MainPanel in SetParam, so every field written by the handlers
        /// here is visible there without copying.
        /// </summary>
        private LoadExperimentParam m_LoadExperimentParam = null;
        #endregion

        #region 构造函数
        public LoadExpritmentView()
        {
            InitializeComponent();

            m_LoadExperimentParam = new LoadExperimentParam();
            // The combo box binds to this collection itself. The sample-status dialog refills it
            // in place, so the binding stays valid.
            cmbSampleStatus.ItemsSource = m_LoadExperimentParam.m_SampleStatus;
        }
        #endregion

        #region IParamControl
        public void SetParam(MainPanel mainPanel, IProject iProject, Algorithm.ILookupSignal lookUpSignal, bool isAnalysis, bool isSaveData)
        {
            m_IsAnalysis = isAnalysis;
            m_MainPanel = mainPanel;
            m_MainPanel.SetParam(lookUpSignal, iProject, m_LoadExperimentParam, isAnalysis);
            if (!isAnalysis)
            {
                // Only collection mode listens for the finish event. DisposeControl removes the
                // handler in either mode, and removing one that was never added has no effect.
                m_MainPanel.FinishGetValueEvent += MainPanel_FinishGetValue;
            }
            SetSaveData(isSaveData);

            ResetParam();
        }

        public void SetSaveData(bool isSaveData)
        {
            // The two buttons are always set to opposite enabled states.
            this.btnSampleStatusSet.IsEnabled = !isSaveData;
            this.btnGetValue.IsEnabled = isSaveData;
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Display.Chat chat, CommonControl control)
        {
            // Both arguments are ignored; the panel only reloads its controls from the parameter
            // object.
            this.ResetParam();
        }

        public void ResetParam()
        {
            // Without detaching, setting IsChecked and SelectedIndex below would fire the
            // handlers, write back into the parameters and call MainPanel. Re-adding them at the
            // end also avoids double subscription across repeated calls.
            this.RemoveEvent();

            if (m_LoadExperimentParam.m_IsSignleSample)
            {
                this.rbSignle.IsChecked = true;
            }
            else
            {
                this.rbAve.IsChecked = true;
            }
            this.txtAveCount.Text = m_LoadExperimentParam.m_AveCount.ToString();

            this.cbDataModify.IsChecked = m_LoadExperimentParam.m_IsModifyData;

            // Enum values are used directly as indexes, so the combo items must be in the same
            // order as NameType and, below, DisplayDataType.
            this.cmbSwitchName.SelectedIndex = (int)m_LoadExperimentParam.m_NameType;

            this.cmbDiplayDataType.SelectedIndex = (int)m_LoadExperimentParam.m_DisplayDataType;
            this.cbSignleYBH.IsChecked = m_LoadExperimentParam.m_IsSignlePianYBH;
            this.rbShowLine.IsChecked = m_LoadExperimentParam.m_IsShowLine;
            this.cbVertical.IsChecked = m_LoadExperimentParam.m_IsVertical;
            // Index 0 means source data and any other index means the other data view, as in
            // cmbSwitchData_SelectionChanged.
            this.cmbSwitchData.SelectedIndex = m_LoadExperimentParam.m_IsShowSourcData ? 0 : 1;

            this.SetVisibility();

            this.AddEvent();
        }

        private void SetVisibility()
        {
            // Everything mode-specific is collapsed first, and then only the set for the current
            // mode is shown.
            this.sampleStatusGroupBox.Visibility = Visibility.Collapsed;
            this.aveGroupBox.Visibility = Visibility.Collapsed;
            this.modifyDataGroupBox.Visibility = Visibility.Collapsed;
            this.cmbDiplayDataType.Visibility = Visibility.Collapsed;
            this.btnGetValue.Visibility = Visibility.Collapsed;
            this.cbYBHResult.Visibility = Visibility.Collapsed;

            if (m_IsAnalysis)
            {
                this.modifyDataGroupBox.Visibility = Visibility.Visible;
                this.cmbDiplayDataType.Visibility = Visibility.Visible;
                this.cbYBHResult.Visibility = Visibility.Visible;
            }
            else
            {
                this.sampleStatusGroupBox.Visibility = Visibility.Visible;
                this.aveGroupBox.Visibility = Visibility.Visible;
                this.btnGetValue.Visibility = Visibility.Visible;
            }
            SetSignleYBHVisibility();
        }

        private void SetSignleYBHVisibility()
        {
            // The checkbox shows only in analysis mode while the YBH display type is selected. The
            // display-type handler calls this again.
            this.cbSignleYBH.Visibility = Visibility.Collapsed;

            if (m_IsAnalysis)
            {
                if (m_LoadExperimentParam.m_DisplayDataType == DisplayDataType.YBH)
                {
                    this.cbSignleYBH.Visibility = Visibility.Visible;
                }
            }
        }
        #endregion

        #region 事件
        private void AddEvent()
        {
            this.btnSampleStatusSet.Click += btnSampleStatusSet_Click;
            this.btnGetValue.Click += btnGetValue_Click;

            this.cbDataModify.Click += cbDataModify_Click;
            this.btnHuiGui.Click += btnHuiGui_Click;
            this.btnHuiGuiCheXiao.Click += btnHuiGuiCheXiao_Click;

            this.cmbSwitchName.SelectionChanged += cmbSwitchName_SelectionChanged;

            this.cmbDiplayDataType.SelectionChanged += cmbDiplayDataType_SelectionChanged;
            this.cbSignleYBH.Click += cbSignleYBH_Click;
            this.rbShowLine.Click += rbShowLine_Click;
            this.btnExportData.Click += btnExportData_Click;

            this.cbVertical.Click += cbVertical_Click;
            this.cmbSwitchData.SelectionChanged += cmbSwitchData_SelectionChanged;
        }

        private void RemoveEvent()
        {
            this.btnSampleStatusSet.Click -= btnSampleStatusSet_Click;
            this.btnGetValue.Click -= btnGetValue_Click;

            this.cbDataModify.Click -= cbDataModify_Click;
            this.btnHuiGui.Click -= btnHuiGui_Click;
            this.btnHuiGuiCheXiao.Click -= btnHuiGuiCheXiao_Click;

            this.cmbSwitchName.SelectionChanged -= cmbSwitchName_SelectionChanged;

            this.cmbDiplayDataType.SelectionChanged -= cmbDiplayDataType_SelectionChanged;
            this.cbSignleYBH.Click -= cbSignleYBH_Click;
            this.rbShowLine.Click -= rbShowLine_Click;
            this.btnExportData.Click -= btnExportData_Click;

            this.cbVertical.Click -= cbVertical_Click;
            this.cmbSwitchData.SelectionChanged -= cmbSwitchData_SelectionChanged;
        }

        private void cmbSwitchData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_LoadExperimentParam.m_IsShowSourcData = this.cmbSwitchData.SelectedIndex == 0;
            m_MainPanel.ChangeSelectLine();
        }

        private void cbVertical_Click(object sender, RoutedEventArgs e)
        {
            // Only the parameter is stored. Unlike the other handlers, this one does not notify
            // MainPanel.
            m_LoadExperimentParam.m_IsVertical = this.cbVertical.IsChecked.Value;
        }

        private void btnExportData_Click(object sender, RoutedEventArgs e)
        {
            bool isSuccess = false;
            string fileName = "";
            // The callback records the chosen path and runs the save. If it never runs, fileName
            // stays empty and no message is shown afterwards.
            WpfUtil.SaveFile(4431, ValteRio.Desktop, p => {
                fileName = p;
                isSuccess = m_MainPanel.SaveData(p);
            }, 4066);


            if (!string.IsNullOrEmpty(fileName))
            {
                if (isSuccess)
                {
                    if (DHMsgBox.Show(3711, DHMsgBoxIcon.Question) == true)
                    {
                        // After the user confirms, the saved file is opened through the shell with
                        // its default program.
                        System.Diagnostics.Process.Start(fileName);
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
            m_LoadExperimentParam.m_IsShowLine = this.rbShowLine.IsChecked.Value;
            m_MainPanel.ChangeSelectLine();
        }

        private void cbSignleYBH_Click(object sender, RoutedEventArgs e)
        {
            m_LoadExperimentParam.m_IsSignlePianYBH = this.cbSignleYBH.IsChecked.Value;
            m_MainPanel.RefreshUI();
        }

        private void cmbDiplayDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_LoadExperimentParam.m_DisplayDataType = (DisplayDataType)(this.cmbDiplayDataType.SelectedIndex);
            SetSignleYBHVisibility();
            m_MainPanel.RefreshUI();
        }

        private void btnHuiGuiCheXiao_Click(object sender, RoutedEventArgs e)
        {
            m_MainPanel.HuiGuiCheXiao();
        }

        private void btnHuiGui_Click(object sender, RoutedEventArgs e)
        {
            m_MainPanel.HuiGui();
        }

        private void cbDataModify_Click(object sender, RoutedEventArgs e)
        {
            m_LoadExperimentParam.m_IsModifyData = this.cbDataModify.IsChecked.Value;
            m_MainPanel.ChangeModifyDataType();
        }

        private void cmbSwitchName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_LoadExperimentParam.m_NameType = (NameType)(this.cmbSwitchName.SelectedIndex);
            m_MainPanel.SwitchName();
        }

        private void btnSampleStatusSet_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives a copy, so the shared collection is only replaced after the
            // dialog closes. That happens whatever the dialog returns.
            List<string> lstString = this.m_LoadExperimentParam.m_SampleStatus.ToList();
            ExperimentChat::ViewControl.SampleStatusMgrWindow sampleStatusMgr = new ExperimentChat::ViewControl.SampleStatusMgrWindow();
            sampleStatusMgr.SetParam(lstString);
            sampleStatusMgr.Owner = Application.Current.MainWindow;
            sampleStatusMgr.ShowDialog();

            // The selection is captured before Clear, because clearing the bound collection would
            // lose it.
            string selectString = "";
            if (this.cmbSampleStatus.SelectedItem != null)
            {
                selectString = (string)this.cmbSampleStatus.SelectedItem;
            }
            m_LoadExperimentParam.m_SampleStatus.Clear();
            List<string> lst = sampleStatusMgr.GetSampleStatus();
            foreach (string s in lst)
            {
                m_LoadExperimentParam.m_SampleStatus.Add(s);
            }
            // The previous selection is kept if it still exists, otherwise the first item is
            // selected. For example, if "B" was selected and the new list is [A, B, C], the index
            // becomes 1. If "B" was removed, the index becomes 0.
            if (lst.Count > 0)
            {
                int index = 0;
                if (lst.Contains(selectString))
                {
                    index = lst.IndexOf(selectString);
                }
                this.cmbSampleStatus.SelectedIndex = index;
            }
        }

        private void btnGetValue_Click(object sender, RoutedEventArgs e)
        {
            // A sample status is required because it is passed to MainPanel.AddValue as the row
            // label.
            if (this.cmbSampleStatus.SelectedItem == null)
            {
                ShowMessage.WinMsgBox(33172, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            bool isSignleSample = this.rbSignle.IsChecked.Value;
            int aveCount = 0;
            if (!isSignleSample)
            {
                string s = this.txtAveCount.Text;
                // Averaging needs a parseable non-negative integer. A single sample keeps aveCount
                // at 0.
                if (string.IsNullOrEmpty(s) || !int.TryParse(s, out aveCount) || aveCount < 0)
                {
                    ShowMessage.WinMsgBox(33196, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
            }
            // Stored in the shared parameters only after validation passes, and before
            // MainPanel.AddValue is called.
            m_LoadExperimentParam.m_IsSignleSample = isSignleSample;
            m_LoadExperimentParam.m_AveCount = aveCount;

            // FinishGetValue re-enables the button when MainPanel signals completion, which blocks
            // a second request in the meantime.
            this.btnGetValue.IsEnabled = false;
            m_MainPanel.AddValue((string)this.cmbSampleStatus.SelectedItem);
        }

        private void MainPanel_FinishGetValue()
        {
            FinishGetValue();
        }

        private void FinishGetValue()
        {
            // Advances to the next status when one exists. For example, with 3 statuses, index 1
            // moves to 2, while index 2 stays because 3 is not less than the count. With no
            // selection (-1), the index moves to 0.
            int index = this.cmbSampleStatus.SelectedIndex;
            int nextIndex = index + 1;
            if (this.m_LoadExperimentParam.m_SampleStatus.Count > nextIndex)
            {
                this.cmbSampleStatus.SelectedIndex = nextIndex;
            }
            this.btnGetValue.IsEnabled = true;
        }
        #endregion

        #region IBaseChat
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

        public void DisposeControl()
        {
            // Detaches the control handlers and the MainPanel subscription so MainPanel no longer
            // calls back into this panel.
            RemoveEvent();
            if (m_MainPanel != null)
            {
                m_MainPanel.FinishGetValueEvent -= MainPanel_FinishGetValue;
            }
        }
        #endregion
    }
}
