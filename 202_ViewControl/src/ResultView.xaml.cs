/*
 * Result page of the vibration/shock chat. It embeds a WinForms chart and shows a checkable
 * channel list whose rows are the output signals of the model's vibration and shock "Intergral"
 * groups. Selection is kept twice: as signal objects here and as signal indices in the model,
 * which saves them with the layout. After every change the selection is sorted and pushed to the
 * chart through ChangeSelectLine. SetParam must run before the list is used, and Dispose detaches
 * the chart before it tears down the chart's host panel.
 */
using Display;
using ObdeVio;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using Algorithm;
using System.Windows.Threading;
using System.Drawing.Drawing2D;

namespace ViewControl
{
    /// <summary>
    /// ResultView.xaml 的交互逻辑
    /// </summary>
    public partial class ResultView : UserControl
    {
        #region <<字段>>

        #region <<系统自带>>
        /// <summary>
        /// Upper limit on the number of selected signals; both the select-all path and the
        /// single-row path enforce it.
        /// </summary>
        int MAX_SIGNALCOUNT = 16;
        #endregion

        #region <<非系统>>
        /// <summary>
        /// The most recently selected signal; when the limit is reached and another row is ticked,
        /// this one is dropped to make room.
        /// </summary>
        WpfSignal m_LastSelItem;
        /// <summary>
        /// View-side selection, sorted by Index after each click; the model's m_lstSelSignal holds
        /// the matching indices.
        /// </summary>
        List<WpfSignal> m_lstSelSignal;

        protected IMainController m_MainController;
        protected IProject m_Project;

        /// <summary>
        /// Rows bound to the list box: position 0 is the select-all row with Id -1, followed by one
        /// row per signal in m_lstSignal order.
        /// </summary>
        List<ChannelCheckedItem> m_lstChnItems;
        /// <summary>
        /// Signals collected by SetAnalysis, numbered from 1 in the order they were found.
        /// </summary>
        List<WpfSignal> m_lstSignal;
        
        private CommonControl m_RecorderChart;
        private VibrationShockModel m_VibrationShockModel; 
        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// Docks the chart to fill the WinForms panel; the list stays empty until SetParam supplies
        /// the model and main controller.
        /// </summary>
        public ResultView(CommonControl xychart)
        {
            InitializeComponent();
            m_lstChnItems = new List<ChannelCheckedItem>();
            m_lstSignal = new List<WpfSignal>();
            m_lstSelSignal = new List<WpfSignal>();
            this.m_RecorderChart = xychart;
            m_RecorderChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_WinFormPanel.Controls.Add(m_RecorderChart);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Caches the project from the controller and then rebuilds the channel list, so the model
        /// must hold its group serial numbers and saved selection first.
        /// </summary>
        public void SetParam(VibrationShockModel model, IMainController maincontroller)
        {
            this.m_MainController = maincontroller;
            m_Project = m_MainController.GetIProject();
            m_VibrationShockModel = model;
            InitUI();
        }

        public void InitUI()
        {
            InitListBox();
            // Copies the controller's sampling state into the chart each time the UI is rebuilt.
            m_RecorderChart.GetChat().m_bSampling = m_MainController.IsSampling();
        }

        /// <summary>
        /// 获取图表的引用
        /// </summary>
        /// <returns>获取图表的引用</returns>
        public CommonControl GetChart()
        {
            return m_RecorderChart;
        }

        /// <summary>
        /// Rebuilds every row from scratch: it gathers the signals, restores the ticks from the
        /// model's saved indices, and sends the restored selection to the chart.
        /// </summary>
        private void InitListBox()
        {
            SetAnalysis();

            m_lstChnItems.Clear();
            m_lstSelSignal.Clear();
            ChannelCheckedItem item = new ChannelCheckedItem();
            item.Id = -1;
            item.Name = ObdeVio.MultiLanguage.GetText(51932);
            item.IsSelect = false;
            m_lstChnItems.Add(item);

            ChannelCheckedItem selectedItem;
            foreach (WpfSignal wpfSignal in m_lstSignal)
            {
                selectedItem = new ChannelCheckedItem();
                selectedItem.Name = wpfSignal.Signal.GetName();
                selectedItem.WpfSignal = wpfSignal;
                selectedItem.Id = wpfSignal.Index;
                // Selection is restored by matching Index numbers, so it only comes back correctly
                // while SetAnalysis enumerates the same signals in the same order.
                if (m_VibrationShockModel.m_lstSelSignal.Contains(wpfSignal.Index))
                {
                    selectedItem.IsSelect = true;
                    m_lstSelSignal.Add(wpfSignal);
                    // Rows are visited in ascending Index order, so after the loop this holds the
                    // highest-indexed restored signal.
                    m_LastSelItem = wpfSignal;
                }
                else
                {
                    selectedItem.IsSelect = false;
                }
                m_lstChnItems.Add(selectedItem);
            }
            // Select-all is ticked only when every signal row is selected; with no signals, 0 ==
            // 0, so it shows as ticked.
            item.IsSelect = m_lstSelSignal.Count == (m_lstChnItems.Count - 1);

            listBoxChannels.ItemsSource = m_lstChnItems;
            listBoxChannels.Items.Refresh();
            ChangeSelectLine(m_lstSelSignal);
        }

        /// <summary>
        /// 从分析中查找数据
        /// </summary>
        private bool SetAnalysis()
        {
            // In analysis mode, signals come from the active run's analysis; otherwise they come
            // from the online analysis. The method returns false, with m_lstSignal left empty,
            // when no run is active or the analysis is not found.
            m_lstSignal.Clear();
            bool result = false;
            Algorithm.Analysis analysis;
            if (m_VibrationShockModel.m_IsAnalysis)
            {
                if (m_Project.GetActiveIRun()==null)
                {
                    return result;
                }
                analysis = m_Project.GetActiveIRun().GetAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
            }
            else
            {
                analysis = m_MainController.GetOnlineAnalysisTime().m_AnalysisManage.FindAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
            }
            if (analysis != null)
            {
                // Numbering runs on across groups and algorithms, e.g. two matching groups with 3
                // and 2 output signals give indices 1–3 and 4–5.
                int index = 1;
                foreach (Algorithm.Group group in analysis.GetAllGroup())
                {
                    // Only groups named "Intergral" whose serial number matches the model's
                    // vibration or shock serial number contribute signals.
                    if (group.GroupName == "Intergral" && (group.SerialNumber == m_VibrationShockModel.m_ShockGroupSerialNumber || group.SerialNumber == m_VibrationShockModel.m_VibrationGroupSerialNumber))
                    {
                        foreach (DHAlgorithm alg in group.Algorithms)
                        {
                            if (alg.DesSignals.Count > 0)
                            {
                                alg.DesSignals.ForEach(F =>
                                {
                                    m_lstSignal.Add(new WpfSignal(F, index));
                                    index++;                                    
                                });
                            }
                        }
                    }
                }
                result = true;
            }
            return result;
        }

        private void OnChannelClicked(object sender, RoutedEventArgs e)
        {
            var btn = sender as System.Windows.Controls.CheckBox;
            if (btn == null)
            {
                return;
            }

            var selitem = btn.DataContext as ChannelCheckedItem;
            if (selitem == null)
            {
                return;
            }

            // An Id below zero means the select-all row was clicked, so the whole selection is
            // rebuilt from that row's new state.
            if (selitem.Id < 0)
            {
                m_lstSelSignal.Clear();
                #region 处理全选
                var firstItem = listBoxChannels.Items[0] as ChannelCheckedItem;
                for (int i = 1; i < listBoxChannels.Items.Count; i++)
                {
                    var item = listBoxChannels.Items[i] as ChannelCheckedItem;
                    // Once MAX_SIGNALCOUNT rows are taken while selecting all, each remaining row
                    // is unticked and its index removed from the model, and the select-all row is
                    // unticked too; e.g. with 20 signals, rows 1–16 stay selected and 17–20 are
                    // cleared.
                    if (m_lstSelSignal.Count >= MAX_SIGNALCOUNT && selitem.IsSelect == true)
                    {
                        firstItem.IsSelect = false;
                        item.IsSelect = false;
                        m_VibrationShockModel.m_lstSelSignal.Remove(item.WpfSignal.Index);
                        continue;
                    }
                    // Each row copies the select-all row's current state.
                    item.IsSelect = firstItem.IsSelect;

                    if (firstItem.IsSelect)
                    {
                        m_lstSelSignal.Add(item.WpfSignal);
                        // This check keeps indices that were already selected before the click
                        // from being added to the model twice.
                        if (!m_VibrationShockModel.m_lstSelSignal.Contains(item.WpfSignal.Index))
                        {
                            m_VibrationShockModel.m_lstSelSignal.Add(item.WpfSignal.Index);
                        }
                        m_LastSelItem = item.WpfSignal;
                    }
                    else
                    {
                        if (m_VibrationShockModel.m_lstSelSignal.Contains(item.WpfSignal.Index))
                        {
                            m_VibrationShockModel.m_lstSelSignal.Remove(item.WpfSignal.Index);
                        }
                    }
                }
                #endregion
            }
            else
            {
                #region 处理选择的相同通道
                // If the limit is already reached and another row is ticked, the last-selected row
                // is unticked and removed from both lists, so the count stays at MAX_SIGNALCOUNT
                // after the new row is added.
                if (m_lstSelSignal.Count >= MAX_SIGNALCOUNT && selitem.IsSelect == true && m_LastSelItem != null)
                {
                    // FindLast skips the select-all row (Id -1) and matches the last-selected
                    // signal by Signal reference through Equal.
                    var lastItem = m_lstChnItems.FindLast(F => F.IsSelect == true && F.Id != -1 && F.WpfSignal.Equal(m_LastSelItem));
                    if (lastItem != null)
                    {
                        lastItem.IsSelect = false;
                        m_lstSelSignal.Remove(lastItem.WpfSignal);
                        m_VibrationShockModel.m_lstSelSignal.Remove(lastItem.WpfSignal.Index);
                    }
                }
                #endregion
                if (selitem.IsSelect)
                {
                    m_VibrationShockModel.m_lstSelSignal.Add(selitem.WpfSignal.Index);
                    m_lstSelSignal.Add(selitem.WpfSignal);
                    m_LastSelItem = selitem.WpfSignal;
                }
                else
                {
                    // Both lists are updated only when the model holds the index.
                    if (m_VibrationShockModel.m_lstSelSignal.Contains(selitem.WpfSignal.Index))
                    {
                        m_VibrationShockModel.m_lstSelSignal.Remove(selitem.WpfSignal.Index);
                        m_lstSelSignal.Remove(selitem.WpfSignal);
                    }
                }

                var firstItem1 = listBoxChannels.Items[0] as ChannelCheckedItem;
                // The select-all row is ticked again only when every signal row is selected.
                firstItem1.IsSelect = m_lstSelSignal.Count == (listBoxChannels.Items.Count - 1);
            }
            // The chart receives lines in ascending Index order, whatever order the rows were
            // clicked in.
            m_lstSelSignal.Sort(WPFSIGNALSORT);
            ChangeSelectLine(m_lstSelSignal);
        }

        /// <summary>
        /// Comparison for List.Sort, ascending by Index; e.g. Index 3 against 5 gives -1, and equal
        /// indices give 0.
        /// </summary>
        protected static int WPFSIGNALSORT(WpfSignal first, WpfSignal second)
        {
            if (first.Index > second.Index)
            {
                return 1;
            }
            else if (first.Index == second.Index)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Sends operate ID 170 to the chart first, then passes each selected signal to
        /// ChangeSelectLine. In analysis mode each signal is tagged with the active run's serial
        /// number, and nothing is added when there is no project or active run. Otherwise each
        /// signal is tagged with the fixed "OnLineRunSerialNumber" value.
        /// </summary>
        private void ChangeSelectLine(List<WpfSignal> lstsignal)
        {
            ExtFun.SendCmd(m_RecorderChart.GetChat(), 170, null, null);

            if (m_VibrationShockModel.m_IsAnalysis)
            {
                if (m_MainController.GetIProject() != null && m_MainController.GetIProject().GetActiveIRun() != null)
                {
                    foreach (WpfSignal item in lstsignal)
                    {
                        m_RecorderChart.ChangeSelectLine(new SignalInfo(item.Signal) { RunSerialNumber = m_MainController.GetIProject().GetActiveRunInfo().RunSerialNumber});
                    }
                }
            }
            else
            {
                foreach (WpfSignal item in lstsignal)
                {
                    m_RecorderChart.ChangeSelectLine(new SignalInfo(item.Signal) { RunSerialNumber = "OnLineRunSerialNumber" });
                }
            }
        }

        /// <summary>
        /// 聊天内容刷新
        /// </summary>
        public void RefreshChat()
        {             
            // Dispatcher.Invoke runs the refresh synchronously on the UI thread, so this can be
            // called from another thread, and the caller waits until the refresh finishes.
            this.Dispatcher.Invoke(() =>
            {
                if (m_RecorderChart != null)
                {
                    m_RecorderChart.RefreshChat();
                }
            });
        }

        /// <summary>
        /// The chart is removed from the panel before the panel is disposed, because disposing a
        /// WinForms panel also disposes its child controls; this keeps the chart itself from being
        /// disposed here.
        /// </summary>
        public void Dispose()
        {
            m_lstChnItems.Clear();
            if (m_RecorderChart != null)
            {
                m_WinFormPanel.Controls.Remove(this.m_RecorderChart);
            }         

            if (m_WinFormPanel != null && !m_WinFormPanel.IsDisposed)
            {
                m_WinFormPanel.Dispose();
                m_WinFormPanel = null;
            }
            if (m_WinFormHost != null)
            {
                m_WinFormHost.Dispose();
                m_WinFormHost = null;
            }
        }
        /// <summary>
        /// Style changes are applied only when a chart is present.
        /// </summary>
        public void SetStyleParam(StyleParamter param)
        {
            if (m_RecorderChart!= null)
            {
                m_RecorderChart.GetChat().SetStyleParam(param);
            }
        }
        #endregion
    }
}
