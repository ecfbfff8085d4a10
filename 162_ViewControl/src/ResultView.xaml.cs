/*
 * Code-behind for a WPF result view. It hosts a WinForms CommonPreview chart in m_WinformPanel and
 * lists, as check boxes, the model's groups that have both an X and a Y signal. SetParam stores
 * the model and controller, then builds the chart once and refills the list. Sample start, sample
 * end and refresh calls are passed on to the chart. Checking an item makes it the only selection,
 * records its GroupId in the model's m_lstSelParam and highlights its ShowSignal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Display;
using ObdeVio;
using PreviewControl;
using System.Windows;
using System.Windows.Controls;
using Common;
using Algorithm;
using System.Windows.Forms;
using CheckBox = System.Windows.Controls.CheckBox;

namespace ViewControl
{
    /// <summary>
    /// ResultView.xaml 的交互逻辑
    /// </summary>
    public partial class ResultView
    {
        protected IMainController m_MainController;

        /// <summary>
        /// Rebuilt by InitListBox and reused as the ListBox source, so its entries are what the
        /// check boxes bind to.
        /// </summary>
        List<ChannelCheckedItem> m_lstChnItems;

        RigitidyCurvesModel m_RigitidyCurvesModel;

        /// <summary>
        /// The group whose ShowSignal was last passed to ChangeSelectLine; DelSelSignal passes it
        /// again before clearing it.
        /// </summary>
        WpfParam m_SelectParam;

        CommonPreview m_CommonChart;
        public ResultView()
        {
            InitializeComponent();

            m_lstChnItems = new List<ChannelCheckedItem>();
        }
        public void SetParam(RigitidyCurvesModel model, IMainController maincontroller)
        {
            m_MainController = maincontroller;
            m_RigitidyCurvesModel = model;
            InitUI();
        }

        public void InitUI()
        {
            if (m_CommonChart == null)
            {
                m_CommonChart = new CommonPreview();
                m_CommonChart.Dock = DockStyle.Fill;
                // The chart starts with a null query.
                m_CommonChart.InitChat((IQuery)null);
                this.m_WinformPanel.Controls.Add(m_CommonChart);

            }
            InitListBox();
        }
        public void PrepareSample(Sample_Info info)
        {
            if (m_CommonChart != null)
            {
                m_CommonChart.PrepareSample(info);
            }
        }
        /// <summary>
        /// m_CommonChart is set only in InitUI, so this expects SetParam to have run first.
        /// </summary>
        public void EndSample()
        {
            m_CommonChart.EndSample();
        }
        #region リストボックス内容を表示する列挙子

        /// <summary>
        /// Calls DelSelSignal first, then lists only groups with both signals set. Id is the index
        /// in m_WpfParams, not the GroupId, so it can skip numbers: if only groups 0 and 2 are
        /// complete, the Ids are 0 and 2. Groups whose GroupId is in m_lstSelParam start checked
        /// and highlighted. Refresh is needed because the same list instance may be reassigned.
        /// </summary>
        void InitListBox()
        {
            DelSelSignal();
            m_lstChnItems.Clear();
            for (int i = 0; i < m_RigitidyCurvesModel.m_WpfParams.Count; i++)
            {
                if (m_RigitidyCurvesModel.m_WpfParams[i].XSignal.Signal != null && m_RigitidyCurvesModel.m_WpfParams[i].YSignal.Signal != null)
                {
                    ChannelCheckedItem item = new ChannelCheckedItem();
                    item.Id = i;
                    item.Param = m_RigitidyCurvesModel.m_WpfParams[i];
                    item.PositionExplain = m_RigitidyCurvesModel.m_WpfParams[i].PositionExplain;
                    if (m_RigitidyCurvesModel.m_lstSelParam.Contains(m_RigitidyCurvesModel.m_WpfParams[i].GroupId))
                    {
                        item.IsSelect = true;
                        ChangeSelectLine(item.Param.ShowSignal);
                        m_SelectParam = item.Param;
                    }
                    else
                    {
                        item.IsSelect = false;
                    }

                    m_lstChnItems.Add(item);
                }
            }
            listBoxChannels.ItemsSource = m_lstChnItems;
            listBoxChannels.Items.Refresh();

        }

        /// <summary>
        /// Reads the clicked item's new IsSelect, clears every item and the model's selection, then
        /// restores that value on the clicked item. At most one item stays checked, and unchecking
        /// leaves m_lstSelParam empty.
        /// </summary>
        private void OnChannelClicked(object sender, RoutedEventArgs e)
        {
            CheckBox cbx = sender as CheckBox;
            if (cbx == null)
            {
                return;

            }
            ChannelCheckedItem item = cbx.DataContext as ChannelCheckedItem;
            if (item == null)
            {
                return;
            }
            bool isSelect = item.IsSelect;
            m_lstChnItems.ForEach(F =>
            {
                F.IsSelect = false;

            });
            m_RigitidyCurvesModel.m_lstSelParam.Clear();
            item.IsSelect = isSelect;
            if (isSelect)
            {

                m_SelectParam = item.Param;
                ChangeSelectLine(item.Param.ShowSignal);
                m_RigitidyCurvesModel.m_lstSelParam.Add(item.Param.GroupId);
            }
        }

        void ChangeSelectLine(Signal signal)
        {
            m_CommonChart.ChangeSelectLine(new List<Signal>() { signal }, true);
        }

        void DelSelSignal()
        {
            if (m_SelectParam != null)
            {
                ChangeSelectLine(m_SelectParam.ShowSignal);
                m_SelectParam=null;
            }
        }
        #endregion


        /// <summary>
        /// Runs the chart refresh synchronously on the view's dispatcher thread, so it can be
        /// called from another thread.
        /// </summary>
        public void RefreshChat()
        {
            this.Dispatcher.Invoke(new Action(() =>
                {
                    if (m_CommonChart != null)
                    {
                        m_CommonChart.GetChat().RefreshChat();
                    }
                }));
        }

        /// <summary>
        /// Clears the list and the panel's controls, disposes the WinForms host, then closes and
        /// drops the chart.
        /// </summary>
        public void Dispose()
        {
            m_lstChnItems.Clear();
            m_WinformPanel.Controls.Clear();

            m_WinformHost.Dispose();
            m_WinformHost.Child = null;
            if (m_CommonChart != null)
            {
                m_CommonChart.CloseChat();
                m_CommonChart = null;
            }
        }
    }
}
