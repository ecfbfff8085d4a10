/*
 * A flow-document table under the result view that shows each curve's position label and its
 * computed Rigitidy slope. SetParam stores the model and controller and then calls InitUI, which
 * rebuilds the table. In analysis mode, InitUI processes every stored data block at once. During
 * sampling, it starts a one-second timer instead, and each tick picks up newly finished fixed-size
 * blocks. Both paths go through DealData. DealData appends each block's X/Y samples to the
 * WpfParam lists, refits a least-squares line over all the points collected so far, and writes the
 * slope to Rigitidy. The table cells are bound to Rigitidy, so they refresh on their own.
 */
using System.Windows.Controls;
using Common;
using Algorithm;
using Channel;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Threading;
using System;

namespace ViewControl
{
    /// <summary>
    /// BottomTable.xaml 的交互逻辑
    /// </summary>
    public partial class BottomTable : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Caps the number of columns, so the table wraps into further row groups instead of
        /// growing wider.
        /// </summary>
        private const int MaxColumn = 5;//每组最多显示5列
        /// <summary>
        /// The timer is created once in InitTimer and reused. StartTimer and StopTimer only start
        /// or stop it.
        /// </summary>
        private DispatcherTimer m_Timer;

        public BottomTable()
        {
            InitializeComponent();
        }

        protected IMainController m_MainController;
        private RigitidyCurvesModel m_RigitidyCurvesModel;

        public void SetParam(RigitidyCurvesModel model, IMainController maincontroller)
        {
            m_MainController = maincontroller;
            m_RigitidyCurvesModel = model;
            InitUI();
        }

        public void InitUI()
        {
            FillTable();
            if (!m_RigitidyCurvesModel.m_IsAnalysis)
            {
                InitTimer();
            }
            else
            {
                DealAnalysisData();
            }
        }
        private void FillTable()
        {
            m_DataTable.Columns.Clear();
            m_DataTable.RowGroups.Clear();
            if (m_RigitidyCurvesModel.m_WpfParams == null || m_RigitidyCurvesModel.m_WpfParams.Count == 0)
            {
                return;
            }
            int index = 0, nMaxColumn = 0;
            // The column count is the smaller of MaxColumn and the parameter count. With 12
            // parameters, 12/5 is 2, so the table has 5 columns. With 3 parameters, 3/5 is 0, so
            // it has 3 columns.
            if (m_RigitidyCurvesModel.m_WpfParams.Count / MaxColumn >= 1)
            {
                nMaxColumn = MaxColumn;
            }
            else
            {
                nMaxColumn = m_RigitidyCurvesModel.m_WpfParams.Count;
            }
            for (index = 0; index < nMaxColumn; index++)
            {
                m_DataTable.Columns.Add(new TableColumn());
            }

            List<WpfParam> lstSignal = new List<WpfParam>();
            for (int i = 0; i < m_RigitidyCurvesModel.m_WpfParams.Count; i++)
            {
                lstSignal.Add(m_RigitidyCurvesModel.m_WpfParams[i]);
                // A group is flushed after every nMaxColumn items and also after the last item.
                // With 12 parameters and 5 columns, groups are flushed at i = 4, 9 and 11, giving
                // groups of 5, 5 and 2 items.
                if ((i + 1) % nMaxColumn == 0 || i == m_RigitidyCurvesModel.m_WpfParams.Count - 1)
                {
                    InitTableRows(lstSignal);
                    lstSignal.Clear();
                }
            }
        }
        private void InitTableRows(List<WpfParam> lstSignal)
        {
            if(lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }
            // Each group gets two rows: the position labels on the theme's TableCellBrush, then
            // the Rigitidy values on white.
            var group = new TableRowGroup();
            m_DataTable.RowGroups.Add(group);

            Brush TableCellBrush = TryFindResource("TableCellBrush") as Brush;
            InitTableRow(group, lstSignal, "PositionExplain", TableCellBrush);
            InitTableRow(group, lstSignal, "Rigitidy", Brushes.White);
        }

        /// <summary>
        /// Builds one row with one cell per WpfParam. Each cell's text is bound one-way to the
        /// named property of that WpfParam, so later changes to that property, such as a new
        /// Rigitidy from DealData, update the cell without rebuilding the table.
        /// </summary>
        private void InitTableRow(TableRowGroup group, List<WpfParam> lstSignal, string propertyName, Brush cellBrush)
        {
            TableRow row = new TableRow();
            group.Rows.Add(row);
            System.Windows.Media.FontFamily fontFamily = new System.Windows.Media.FontFamily("Microsoft YaHei");
            for (int i = 0; i < lstSignal.Count; i++)
            {
                WpfParam rigitidyParam = lstSignal[i];
                Binding binding = new Binding(propertyName);
                binding.Source = rigitidyParam;
                binding.Mode = BindingMode.OneWay;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                Run run = new Run();
                run.FontFamily = fontFamily;
                run.FontSize = 12;
                run.SetBinding(Run.TextProperty, binding);

                Paragraph content = new Paragraph();
                content.Inlines.Add(run);

                TableCell cell = new TableCell();
                cell.Background = cellBrush;
                cell.TextAlignment = TextAlignment.Center;
                cell.BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                cell.BorderBrush = Brushes.Black;
                cell.Blocks.Add(content);
                row.Cells.Add(cell);
            }
        }

        private void InitTimer()
        {
            if (m_Timer == null)
            {
                m_Timer = new DispatcherTimer();
                m_Timer.Interval = TimeSpan.FromSeconds(1);
                m_Timer.Tick += new EventHandler(m_Timer_Tick);
            }
            m_Timer.Start();
        }

        /// <summary>
        /// Unhooks the tick handler so no further ticks reach this control after Dispose.
        /// </summary>
        private void DisposeTimer()
        {
            if (m_Timer == null)
            {
                return;
            }
            m_Timer.Stop();
            m_Timer.Tick -= new EventHandler(m_Timer_Tick);
        }

        private Calibration m_Calibration = new Calibration();

        /// <summary>
        /// 处理分析数据
        /// </summary>
        private void DealAnalysisData()
        {
            // Clears the collected data first, so that rerunning the analysis does not append the
            // same blocks twice.
            m_RigitidyCurvesModel.ResetData();

            float freq = m_MainController.GetHardWareCtrl().GetSampleFreq();
            IRun run = m_MainController.GetIProject().GetActiveIRun();
            long totalcount = run.GetSampleDataCollect().GetTotalDataCount(freq);
            List<DATAPOS> lstDatapos;
            // Asks for data positions over the whole run, from sample 0 to the total. In analysis
            // mode every returned block is processed, with no check on its size.
            if (run.GetSampleDataCollect().GetExistDataInfo(freq, 0, totalcount, out lstDatapos) && totalcount > 0 && lstDatapos.Count > 0)
            {
                for (int i = 0; i < lstDatapos.Count; i++)
                {
                    Algorithm.DATAPOS datapos = lstDatapos[i];
                    m_lstTrigPos.Add(datapos);
                    DealData(datapos);
                }
            }
        }

        private long m_CycStopStoreBlockSize = 0;
        private long m_CurrentDataPos = 0;
        /// <summary>
        /// Runs once a second during sampling. The timer stops itself as soon as any of these
        /// holds: sampling has ended, the sample is a scope sample, the panel has left the Result
        /// step, or the stop-store mode is not cyclic segment triggering. A later StartTimer call
        /// restarts it.
        /// </summary>
        void m_Timer_Tick(object sender, EventArgs e)
        {
            if (!m_MainController.IsSampling() || m_MainController.IsScopeSample() || m_RigitidyCurvesModel.RigitidyCurvesStep != RigitidyCurvesStep.Result || m_MainController.GetOnLineGroupChannelManage().GetStopStoreType() != (int)Channel.ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_CYC)
            {
                StopTimer();
                return;
            }
            GroupChannelManage groupChannelManage = m_MainController.GetOnLineGroupChannelManage();
            float freq = m_MainController.GetHardWareCtrl().GetSampleFreq();
            IRun run = m_MainController.GetIProject().GetActiveIRun();
            long totalcount = run.GetSampleDataCollect().GetTotalDataCount(freq);
            List<DATAPOS> lstDatapos;
            // Only the data from m_CurrentDataPos onward is queried, so blocks handled on earlier
            // ticks are not fetched again.
            if (run.GetSampleDataCollect().GetExistDataInfo(freq, m_CurrentDataPos, totalcount - m_CurrentDataPos, out lstDatapos) && totalcount > 0 && lstDatapos.Count > 0)
            {
                for (int i = 0; i < lstDatapos.Count; i++)
                {
                    DATAPOS datapos = lstDatapos[i];
                    // A block is used only when its length equals the cyclic stop-store block size
                    // that InitStartSampleInfo computed. Blocks of any other length are skipped.
                    if (datapos.nPerDataCount == m_CycStopStoreBlockSize)
                    {
                        m_lstTrigPos.Add(datapos);
                        DealData(datapos);
                        // Moves the read position to the current end of data. The position moves
                        // only when at least one matching block was processed, so a tick that
                        // finds no full block looks at the same range again next time.
                        m_CurrentDataPos = totalcount;
                    }
                }
            }
        }

        private List<DATAPOS> m_lstTrigPos = new List<DATAPOS>();
        /// <summary>
        /// 求刚度并画图
        /// </summary>
        private long DealData(DATAPOS datapos)
        {
            long totalCount = 0;
            foreach (WpfParam wpfParam in m_RigitidyCurvesModel.m_WpfParams)
            {
                if (!wpfParam.IsValid())
                {
                    continue;
                }
                Signal xSignal = wpfParam.XSignal.Signal;
                Signal ySignal = wpfParam.YSignal.Signal;
                float[] xdata = null;
                float[] ydata = null;
                long xcount = GetData(xSignal, datapos, ref xdata);
                long ycount = GetData(ySignal, datapos, ref ydata);
                // A pair is skipped when either side returns no data or the two sides differ in
                // length, because the fit needs matched X/Y points.
                if (xcount <= 0 || ycount <= 0 || xcount != ycount)
                {
                    continue;
                }
                totalCount = xcount;
                wpfParam.m_lstXdata.AddRange(xdata);
                wpfParam.m_lstYdata.AddRange(ydata);

                //最小二乘
                float tan, b;
                // LeastSquare returns the slope as tan and the intercept as b. Only the slope is
                // kept, as Rigitidy.
                m_Calibration.LeastSquare(wpfParam.m_lstXdata.ToArray(), wpfParam.m_lstYdata.ToArray(), wpfParam.m_lstXdata.Count, out tan, out b);
                wpfParam.Rigitidy = tan;
                //画图
                wpfParam.ShowSignal.SaveBlockDataToBuffer(0, wpfParam.m_lstXdata.Count, wpfParam.m_lstYdata.ToArray(), wpfParam.m_lstXdata.ToArray());
                wpfParam.ShowSignal.FireDataChangedEvent(false);
            }
            return totalCount;
        }

        private long GetData(Signal signal, DATAPOS datapos, ref float[] yData)
        {
            float[] timeArr = null;
            // Reads nPerDataCount samples starting at the block's nTotalDataPos into yData. The
            // accompanying time array is not used.
            long datacount = signal.ReadSerialDataFromFile(0, datapos.nTotalDataPos, datapos.nPerDataCount, ref yData, ref timeArr, false);
            return datacount;
        }
        /// <summary>
        /// 开始发送命令后触发此方法
        /// </summary>
        private void InitStartSampleInfo()
        {
            GroupChannelManage groupChannelManage = m_MainController.GetOnLineGroupChannelManage();
            EndStoreParam endStore = groupChannelManage.m_SoftSampleParam.m_StopStoreParam;
            int eType = endStore.GetTimeType();
            m_CycStopStoreBlockSize = endStore.GetCycStopStoreBlockSize(endStore.GetTeamCondition(0), eType, m_MainController.GetHardWareCtrl().GetSampleFreq());
            m_CurrentDataPos = 0;
            m_lstTrigPos.Clear();
            m_RigitidyCurvesModel.ResetData();
        }

        public void StartTimer()
        {
            if (!m_RigitidyCurvesModel.m_IsAnalysis)
            {
                InitStartSampleInfo();
                // This relies on InitUI having already created the timer, which it does whenever
                // the model is not in analysis mode.
                m_Timer.Start();
            }
        }
        public void StopTimer()
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
            }
        }

        public void Dispose()
        {
            DisposeTimer();
        }
        #region INotifyPropertyChanged 成员
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
