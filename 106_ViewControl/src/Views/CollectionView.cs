/*
 * Shows the data collection page: a grid of collected rows and a waveform preview hosted from
 * WinForms. InitUI must run before any button handler or Dispose, because it creates m_Records,
 * binds it to the grid, stores the model and builds the preview host. The zero button refreshes
 * zero data through m_DataTable, and the data button has m_DataTable append a row to m_Records.
 * The back and delete-all buttons remove rows from both m_Records and the model's WorkingData,
 * keeping HasWorking in step with whether rows remain.
 */
using MSOffice;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace ViewControl.Views
{

    /// <summary>
    /// 数据采集视图。
    /// </summary>
    public partial class CollectionView : UserControl, IDisposable
    {
        private List<Algorithm.Signal> signals = new List<Algorithm.Signal>();
        /// <summary>
        /// Holds the rows shown in the grid; it stays null until InitUI creates it.
        /// </summary>
        private ObservableCollection<Working> m_Records;
        private LoadingModel m_LoadingModel = null;

        //显示波形控件相关
        private PreviewControl.CommonPreview m_CommonPreview = null;
        private WindowsFormsHost m_Host = null;

        /// <summary>
        /// 采集视图。构造方法。
        /// </summary>
        public CollectionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 获取采集表格。
        /// </summary>
        /// <returns>返回数据采集列表。</returns>
        public DataTable GetDataTable()
        {
            return m_DataTable;
        }

        /// <summary>
        /// 初始化视图控件。
        /// </summary>
        public void InitUI(LoadingModel loading, DataMgr datamgr)
        {
            m_LoadingModel = loading;
            m_DataTable.InitUI(loading, datamgr);
            // m_Records must exist before InitDataGrid, which clears it through ClearRecords;
            // reversing these steps would throw a NullReferenceException.
            m_Records = new ObservableCollection<Working>();
            datagrid.ItemsSource = m_Records;
            InitDataGrid();
            this.DataContext = loading;
            InitCommonPreview(datamgr);
        }
        /// <summary>
        /// 初始化视图右侧的波形显示控件。
        /// </summary>
        private void InitCommonPreview(DataMgr datamgr)
        {
            m_CommonPreview = CreateCommonChart();
            // The WinForms chart is placed in a WindowsFormsHost so it can sit in the WPF
            // signalGrid.
            m_Host = new WindowsFormsHost();
            m_Host.Margin = new Thickness(10, 3, 10, 3);
            m_Host.Child = m_CommonPreview;

            signalGrid.Children.Add(m_Host);
            List<WpfSignal> wpfSignals = datamgr.GetSignals();
            // The preview takes the underlying Algorithm.Signal objects, so each WpfSignal is
            // unwrapped through m_Signal, in the order GetSignals returns them.
            List<Algorithm.Signal> lstSignals = new List<Algorithm.Signal>();
            foreach (WpfSignal signal in wpfSignals)
            {
                lstSignals.Add(signal.m_Signal);
            }
            m_CommonPreview.ChangeSelectLine(lstSignals, true);
        }

        /// <summary>
        /// 创建波形显示控件。
        /// </summary>
        private PreviewControl.CommonPreview CreateCommonChart()
        {
            PreviewControl.CommonPreview chart = new PreviewControl.CommonPreview();
            // The chart is initialised first; only then are commands and the default style sent to
            // the object GetChat returns.
            chart.InitChat(null);

            ExtFun.SendCmd(chart.GetChat(), 178, false, null);
            ExtFun.SendCmd(chart.GetChat(), 100, false, null);
            ExtFun.SendCmd(chart.GetChat(), 573, true, null);

            Common.ChartStyleParamSet cs = new Common.ChartStyleParamSet();
            cs.SetStyle(Display.CHART_STYLE.DEFAULT, true);

            chart.GetChat().SetStyleParam(cs.GetStyle());
            return chart;
        }

        public void InitDataGrid()
        {
            // Empties the grid and leaves HasWorking false.
            ClearRecords();

            m_LoadingModel.HasWorking = false;
        }

        private void ClearRecords()
        {
            m_Records.Clear();
            m_LoadingModel.HasWorking = false;
        }

        #region 释放

        /// <summary>
        /// 释放使用对象。
        /// </summary>
        public void Dispose()
        { 
            signals.Clear();
            
            // Removes the host from the grid before disposing the host and the chart. All of these
            // are created in InitUI, so Dispose needs InitUI to have run.
            signalGrid.Children.Remove(m_Host);

            m_Records.Clear();
            m_DataTable.Dispose();
           
            m_CommonPreview.Dispose();
            m_Host.Dispose();
        }

        #endregion

        #region 按钮事件

        /// <summary>
        /// 处理零采按钮点击事件。
        /// </summary>
        private void ZeroButton_Click(object sender, RoutedEventArgs e)
        {
            m_DataTable.UpdateZeroData();
            // Sets the model's CanGetData flag once the zero data have been updated.
            m_LoadingModel.CanGetData = true;
        }

        /// <summary>
        /// 处理采集按钮按钮点击事件。
        /// </summary>
        private void DataButton_Click(object sender, RoutedEventArgs e)
        {
            m_DataTable.UpdateWorkingCondition(m_Records);
            m_LoadingModel.HasWorking = true;

            datagrid.SelectionUnit = DataGridSelectionUnit.FullRow;
            // Selects the newest row and scrolls to it; with no rows, Count - 1 is -1, which
            // clears the selection.
            datagrid.SelectedIndex = m_Records.Count - 1;
            datagrid.ScrollIntoView(datagrid.SelectedItem);
        }

        /// <summary>
        /// 处理除采按钮点击事件。
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_Records.Count>0)
            {
                // The last row is removed from WorkingData by reference first, then from
                // m_Records. Remove returns false without throwing if WorkingData does not hold
                // that row.
                m_LoadingModel.LoadParamModel.WorkingData.Remove(m_Records[m_Records.Count-1]);
                m_Records.RemoveAt(m_Records.Count - 1);
            }

            // HasWorking follows whether rows remain: three rows become two and it stays true,
            // while one row becomes none and it turns false.
            if (m_Records.Count>0)
            {
                m_LoadingModel.HasWorking = true;
            }
            else
            {
                m_LoadingModel.HasWorking = false;
            }
        }

        /// <summary>
        /// 处理删除全部按钮点击事件。
        /// </summary>
        private void DelAllButton_Click(object sender, RoutedEventArgs e)
        {
            m_LoadingModel.LoadParamModel.WorkingData.Clear();
            m_Records.Clear();

            m_LoadingModel.HasWorking = false;
        }
        #endregion

    }

}
