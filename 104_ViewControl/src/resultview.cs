/*
 * Lets the user pick which load-deviation channels appear in an embedded WinForms recorder chart.
 * The constructor docks the chart inside the WinForms host panel. SetParam stores the model and
 * controller, then builds a checkbox list whose first entry toggles all channels and restores the
 * selection that the model keeps by GroupId in m_lstSelParam. Each click updates both the local
 * selection and m_lstSelParam, caps the selection at MAX_SIGNALCOUNT, sorts it by GroupId and
 * redraws the chart lines through ChangeSelectLine. Dispose detaches the chart before disposing
 * the host controls.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace ViewControl
{
    /// <summary>
    /// ResultView.xaml 的交互逻辑
    /// </summary>
    public partial class ResultView : UserControl
    {
        protected Common.IMainController m_MainController;
        /// <summary>
        /// Limit on checked channels, enforced in OnChannelClicked.
        /// </summary>
        private int MAX_SIGNALCOUNT = 16; //上限16条

        private CommonControl m_RecorderChart;//从上一页传下来的Chart

        private List<ChannelCheckedItem> m_lstChnItems;

        private LoadDeviationModel m_LoadDeviationModel;

        private List<WpfParam> m_lstSelItem;    //选中的通道
        private WpfParam m_LastSelItem;         //最后一个选中的通道，取消选择时从后往最前判断该接口是否被选中

        public ResultView(CommonControl xychart)
        {
            this.InitializeComponent();
            m_lstChnItems = new List<ChannelCheckedItem>();
            m_lstSelItem = new List<WpfParam>();

            m_RecorderChart = xychart;
            // Fill docking makes the chart occupy the whole host panel.
            m_RecorderChart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_WinFormPanel.Controls.Add(m_RecorderChart);

        }

        public void SetParam(LoadDeviationModel model, Common.IMainController maincontroller)
        {
            m_MainController = maincontroller;
            m_LoadDeviationModel = model;
            this.InitUI();
        }

        public void InitUI()
        {
            this.InitListBox();
            this.InitSelectSignal();
            m_RecorderChart.GetChat().m_bSampling = m_MainController.IsSampling();
        }

        public CommonControl GetChart()
        {
            return m_RecorderChart;
        }

        #region 界面通道显示
        private void InitListBox() // 初始化ListBox显示的通道列表
        {
            m_lstChnItems.Clear();
            m_lstSelItem.Clear();
            // Entry 0 is the All item with Id -1; OnChannelClicked reads it as Items[0] and starts
            // channel loops at 1.
            ChannelCheckedItem item = new ChannelCheckedItem
            {
                Id = -1,
                PositionExplain = MultiLanguage.GetText((int)LanguageText.LmDv_All),
                IsSelect = false
            };
            m_lstChnItems.Add(item);

            for (int i = 0; i < m_LoadDeviationModel.m_WpfParams.Count; i++)
            {
                // Parameters without a signal get no entry, and Id keeps the index into
                // m_WpfParams, so Ids can skip numbers.
                if(m_LoadDeviationModel.m_WpfParams[i].LoadSignal.Signal != null)
                {
                    ChannelCheckedItem chItem = new ChannelCheckedItem
                    {
                        Id = i,
                        Param = m_LoadDeviationModel.m_WpfParams[i],
                        PositionExplain = m_LoadDeviationModel.m_WpfParams[i].PositionExplain
                    };

                    // The selection survives rebuilding the list because it is stored as GroupIds
                    // in the model.
                    if (m_LoadDeviationModel.m_lstSelParam.Contains(m_LoadDeviationModel.m_WpfParams[i].GroupId))
                    {
                        chItem.IsSelect = true;
                        m_lstSelItem.Add(m_LoadDeviationModel.m_WpfParams[i]);
                        m_LastSelItem = m_LoadDeviationModel.m_WpfParams[i];
                    }
                    else
                    {
                        chItem.IsSelect = false;
                    }
                    m_lstChnItems.Add(chItem);
                }
            }

            // All starts checked when every listed channel is selected; with no channels the test
            // is 0 == 0, so it starts checked as well.
            item.IsSelect = m_lstSelItem.Count == m_lstChnItems.Count - 1;

            listBoxChannels.ItemsSource = m_lstChnItems;
            listBoxChannels.Items.Refresh();
        }

        private void InitSelectSignal()
        {
            List<WpfParam> lst = new List<WpfParam>();
            foreach (ChannelCheckedItem item in m_lstChnItems)
            {
                if (item.IsSelect && item.Param != null)
                {
                    lst.Add(item.Param);
                }
            }

            // With nothing selected, the chart's existing lines are left untouched.
            if (lst.Count > 0)
            {
                this.ChangeSelectLine(lst);
            }
        }

        private void OnChannelClicked(object sender, RoutedEventArgs e) // 选择通道后的响应函数
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null)
            {
                return;
            }

            ChannelCheckedItem item = cb.DataContext as ChannelCheckedItem;
            if (item == null)
            {
                return;
            }

            if (item.Id < 0)    // All选项
            {
                // The selection is rebuilt from scratch while walking entries 1 onward.
                m_lstSelItem.Clear();
                ChannelCheckedItem allItem = listBoxChannels.Items[0] as ChannelCheckedItem; // 全选选项

                for (int i = 1; i < listBoxChannels.Items.Count; i++)
                {
                    ChannelCheckedItem chitem = listBoxChannels.Items[i] as ChannelCheckedItem;
                    // Once 16 channels are collected while All is being checked, All is cleared
                    // and the remaining channels end unchecked. With 20 channels, for example, the
                    // first 16 stay checked and channels 17 to 20 do not.
                    if (m_lstSelItem.Count >= MAX_SIGNALCOUNT && item.IsSelect) // 勾选最大个数为16
                    {
                        allItem.IsSelect = false;
                        chitem.IsSelect = false;
                    }
                    else
                    {
                        chitem.IsSelect = allItem.IsSelect;
                        if (allItem.IsSelect)
                        {
                            m_lstSelItem.Add(chitem.Param);

                            m_LoadDeviationModel.m_lstSelParam.Add(chitem.Param.GroupId);
                            m_LastSelItem = chitem.Param;
                        }
                        else
                        {
                            // Unchecking All also drops each channel's GroupId from the model.
                            if (m_LoadDeviationModel.m_lstSelParam.Contains(chitem.Param.GroupId))
                            {
                                m_LoadDeviationModel.m_lstSelParam.Remove(chitem.Param.GroupId);
                            }
                        }
                    }
                }
            }
            else
            {
                // Checking a channel while MAX_SIGNALCOUNT are already selected first unchecks the
                // most recently selected one, located through m_LastSelItem, so the count stays at
                // the limit.
                if (m_lstSelItem.Count >= MAX_SIGNALCOUNT && item.IsSelect && m_LastSelItem != null)
                {
                    ChannelCheckedItem unselectitem = m_lstChnItems.FindLast(F => { return F.IsSelect && F.Id != -1 && F.Param == m_LastSelItem; });
                    if (unselectitem != null)
                    {
                        unselectitem.IsSelect = false;
                        m_lstSelItem.Remove(unselectitem.Param);
                        m_LoadDeviationModel.m_lstSelParam.Remove(unselectitem.Param.GroupId);
                    }
                }
                if (item.IsSelect)
                {
                    m_LoadDeviationModel.m_lstSelParam.Add(item.Param.GroupId);
                    m_lstSelItem.Add(item.Param);
                    m_LastSelItem = item.Param;
                }
                else
                {
                    if (m_LoadDeviationModel.m_lstSelParam.Contains(item.Param.GroupId))
                    {
                        m_LoadDeviationModel.m_lstSelParam.Remove(item.Param.GroupId);
                        m_lstSelItem.Remove(item.Param);
                    }
                }

                ChannelCheckedItem allItem = listBoxChannels.Items[0] as ChannelCheckedItem;
                // All is checked only when every listed channel is selected.
                allItem.IsSelect = m_lstSelItem.Count == listBoxChannels.Items.Count - 1;
            }

            // Sorting sends the lines to the chart in ascending GroupId order, whatever order the
            // clicks came in.
            m_lstSelItem.Sort(WPFPARAMSORT);

            this.ChangeSelectLine(m_lstSelItem);
        }

        /// <summary>
        /// Comparison for List.Sort: orders by GroupId ascending, returning 1, 0 or -1.
        /// </summary>
        static protected int WPFPARAMSORT(WpfParam first, WpfParam second)
        {
            if (first.GroupId > second.GroupId)
            {
                return 1;
            }
            else if (first.GroupId == second.GroupId)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        private void ChangeSelectLine(List<WpfParam> lstsignal)
        {
            // Removing every line first leaves the chart showing exactly the given list
            // afterwards.
            ExtFun.SendCmd(m_RecorderChart.GetChat(), Display.OPERATE_ID.OPERATE_DEL_ALLLINE, null, null);

            if (m_LoadDeviationModel.m_IsAnalysis)
            {
                // In analysis mode the lines carry the active run's serial number; without a
                // project or active run, the chart is left empty after the clear.
                if (m_MainController.GetIProject() != null && m_MainController.GetIProject().GetActiveIRun() != null)
                {
                    foreach (WpfParam p in lstsignal)
                    {
                        Algorithm.SignalInfo change = new Algorithm.SignalInfo(p.LoadSignal.Signal);
                        string runSerialNumber = m_MainController.GetIProject().GetActiveRunInfo().RunSerialNumber;
                        change.RunSerialNumber = runSerialNumber;

                        m_RecorderChart.ChangeSelectLine(change);
                    }
                }
            }
            else
            {
                foreach (WpfParam p in lstsignal)
                {
                    // 修改曲线选中
                    Algorithm.SignalInfo info = new Algorithm.SignalInfo(p.LoadSignal.Signal);
                    // Live lines are tagged with a fixed run serial number string instead of a
                    // run's own number.
                    info.RunSerialNumber = "OnLineRunSerialNumber";

                    m_RecorderChart.ChangeSelectLine(info);
                }
            }
        }
        #endregion 界面通道显示 -- 结束

        #region 数据处理
        public void RefreshChat()
        {
            // Invoke runs synchronously on the control's dispatcher, so a caller on another thread
            // waits until the refresh finishes.
            this.Dispatcher.Invoke(new Action(() =>
                {
                    if (m_RecorderChart != null)
                    {
                        m_RecorderChart.RefreshChat();
                    }
                }
             ));
        }
        #endregion 数据处理

        public void Dispose()
        {
            m_lstChnItems.Clear();

            if (m_RecorderChart != null)
            {
                // Removing the chart first keeps it out of the panel's disposal, since disposing a
                // WinForms control also disposes its child controls.
                m_WinFormPanel.Controls.Remove(m_RecorderChart);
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

        public void SetStyleParam(Display.StyleParamter param)
        {
            // Style changes are forwarded to the embedded chart, if there is one.
            if (m_RecorderChart != null)
            {
                m_RecorderChart.GetChat().SetStyleParam(param);
            }
        }
    }
}
