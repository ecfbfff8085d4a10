/*
 * Shows load-deviation results for the model's parameters in a table and, during live sampling,
 * refreshes them once a second. SetParam stores the model and controller and builds the table,
 * binding every cell one way to a WpfParam property, so later updates only need to set
 * param.Result. Each timer tick works out which newly stored sample range to evaluate. It reads
 * that range for each valid signal through GetData, and DealData turns the range's max and min
 * into a percentage. StartTimer must follow SetParam: the timer is created only there, and
 * InitStartSampleInfo resets the read position, trigger list and model data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace ViewControl
{
    /// <summary>
    /// BottomTable.xaml 的交互逻辑
    /// </summary>
    public partial class BottomTable : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Upper bound on columns per row group; any further parameters wrap into further groups of
        /// this width.
        /// </summary>
        private const int MaxColumn = 5;
        private DispatcherTimer m_Timer;
        protected Common.IMainController m_MainController;
        private LoadDeviationModel m_LoadDeviationModel;
        /// <summary>
        /// Minimum length in samples that a multi-cycle block must reach before it is evaluated;
        /// computed in InitStartSampleInfo.
        /// </summary>
        private long m_CycStopStoreBlockSize;
        /// <summary>
        /// Records every range handed to DealData during the current run; cleared when a run
        /// starts.
        /// </summary>
        private List<Algorithm.DATAPOS> m_lstTrigPos = new List<Algorithm.DATAPOS>();
        /// <summary>
        /// Sample index up to which data has already been evaluated; each tick reads from here
        /// onward.
        /// </summary>
        private long m_CurrentDataPos;

        public BottomTable()
        {
            InitializeComponent();
        }

        public void SetParam(LoadDeviationModel model, Common.IMainController maincontroller)
        {
            m_MainController = maincontroller;
            m_LoadDeviationModel = model;
            this.InitUI();
        }

        public void InitUI()
        {
            this.FillTable();
            // In analysis mode the table is filled once and no timer is created.
            if (!m_LoadDeviationModel.m_IsAnalysis)
            {
                InitTimer();
            }
        }

        private void FillTable() // 每页显示5个通道的表格
        {
            // Clearing first lets FillTable run again without stacking old columns and rows on the
            // new ones.
            m_DataTable.Columns.Clear();
            m_DataTable.RowGroups.Clear();

            if (m_LoadDeviationModel.m_WpfParams == null || m_LoadDeviationModel.m_WpfParams.Count == 0)
            {
                return;
            }

            int columnCount = 0;
            // The column count is the smaller of the parameter count and MaxColumn: 3 parameters
            // give 3 columns, while 12 give 5.
            if (m_LoadDeviationModel.m_WpfParams.Count / MaxColumn >= 1)
            {
                columnCount = MaxColumn;
            }
            else
            {
                columnCount = m_LoadDeviationModel.m_WpfParams.Count;
            }

            for (int i = 0; i < columnCount; i++)
            {
                m_DataTable.Columns.Add(new TableColumn());
            }

            List<WpfParam> lst = new List<WpfParam>();
            for (int i = 0; i < m_LoadDeviationModel.m_WpfParams.Count; i++)
            {
                lst.Add(m_LoadDeviationModel.m_WpfParams[i]);
                // Flushes a group after every columnCount parameters and at the last one. For
                // example, 12 parameters give groups of 5, 5 and 2, and the last group leaves
                // three columns without cells.
                if ((i + 1) % columnCount == 0 || i == m_LoadDeviationModel.m_WpfParams.Count - 1)
                {
                    InitTableRows(lst);
                    lst.Clear();
                }
            }
        }

        private void InitTableRows(List<WpfParam> lstSignal)
        {
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }

            TableRowGroup group = new TableRowGroup();
            m_DataTable.RowGroups.Add(group);

            // Header cells use the TableCellBrush resource; if it is missing, TryFindResource
            // returns null and those cells get no background.
            Brush headerBrush = this.TryFindResource("TableCellBrush") as Brush;
            this.InitTableRow(group, lstSignal, "PositionExplain", headerBrush);
            this.InitTableRow(group, lstSignal, "Result", Brushes.White);
        }

        private void InitTableRow(TableRowGroup group, List<WpfParam> lstSignal, string propertyName, Brush cellBrush)
        {
            TableRow row = new TableRow();
            group.Rows.Add(row);
            FontFamily family = new FontFamily("Microsoft YaHei");

            for (int i = 0; i < lstSignal.Count; i++)
            {
                WpfParam param = lstSignal[i];
                // Each cell binds by property name to its own WpfParam, one way, so the table
                // never has to be rebuilt to show new values.
                Binding binding = new Binding(propertyName);
                binding.Source = param;
                binding.Mode = System.Windows.Data.BindingMode.OneWay;
                binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;

                Run cellRun = new Run();
                cellRun.FontFamily = family;
                cellRun.FontSize = 12;
                cellRun.SetBinding(Run.TextProperty, binding);

                Paragraph cellparagraph = new Paragraph();
                cellparagraph.Inlines.Add(cellRun);

                TableCell cell = new TableCell();
                cell.Background = cellBrush;
                cell.TextAlignment = TextAlignment.Center;
                cell.BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);   // 单元格边框
                cell.BorderBrush = Brushes.Black;
                cell.Blocks.Add(cellparagraph);
                row.Cells.Add(cell);
            }
        }

        private void InitTimer()
        {
            // Created once and reused; later calls only restart the same instance.
            if (m_Timer == null)
            {
                m_Timer = new DispatcherTimer();
                m_Timer.Interval = TimeSpan.FromSeconds(1);
                m_Timer.Tick += new EventHandler(m_Timer_Tick);
            }
            m_Timer.Start();
        }

        private void DisposeTimer()
        {
            if (m_Timer == null)
            {
                return;
            }
            m_Timer.Stop();
            // A freshly created delegate removes the earlier subscription because delegate
            // equality compares target and method.
            m_Timer.Tick -= new EventHandler(m_Timer_Tick);
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            // Stops itself once sampling ends, a scope sample is running, or the model has left
            // the Result step; StartTimer restarts it.
            if (!m_MainController.IsSampling() || m_MainController.IsScopeSample() || m_LoadDeviationModel.LoadDeviationStep != LoadDeviationStep.Result)
            {
                this.StopTimer();
                return;
            }

            // A store type of 0 selects the continuous path below.
            bool continuousStore = m_MainController.GetOnLineGroupChannelManage().GetStoreType() == 0;
            Channel.GroupChannelManage stopStore = m_MainController.GetOnLineGroupChannelManage();
            float frequency = m_MainController.GetHardWareCtrl().GetSampleFreq();
            Algorithm.IRun run = m_MainController.GetIProject().GetActiveIRun();

            Algorithm.CDataCollect collect = run.GetSampleDataCollect();
            long dataCount = collect.GetTotalDataCount(frequency);

            if (continuousStore)
            {
                // Continuous storage evaluates everything added since the last tick. With
                // m_CurrentDataPos 1000 and dataCount 1500, the range starts at 1000 with 500
                // samples, and the next tick starts at 1500.
                Algorithm.DATAPOS pos = new Algorithm.DATAPOS()
                {
                    nTotalDataPos = m_CurrentDataPos,
                    nPerDataCount = dataCount - m_CurrentDataPos
                };

                m_lstTrigPos.Add(pos);

                DealData(pos);

                m_CurrentDataPos = dataCount;
            }
            else if (stopStore.GetStopStoreType() == (int)Channel.ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_INSTANT)
            {
                // In instant segment-trigger mode the tick evaluates nothing.
                return;
            }
            else // 多周期采样
            {
                List<Algorithm.DATAPOS> lstExistDataPos = null;
                // Asks the collection which stored blocks exist between the last evaluated
                // position and the current total.
                bool bHaveTrig = collect.GetExistDataInfo(frequency, m_CurrentDataPos, dataCount - m_CurrentDataPos, out lstExistDataPos);
                if (bHaveTrig && dataCount > 0 && lstExistDataPos.Count > 0)
                {
                    for (int i = 0; i < lstExistDataPos.Count; i++)
                    {
                        Algorithm.DATAPOS pos = lstExistDataPos[i];
                        // Blocks shorter than m_CycStopStoreBlockSize are skipped and do not
                        // advance m_CurrentDataPos, so a later tick queries that range again.
                        if (pos.nPerDataCount >= m_CycStopStoreBlockSize)
                        {
                            m_lstTrigPos.Add(pos);
                            DealData(pos);

                            // Moves the read position just past this block's last sample.
                            m_CurrentDataPos = pos.nTotalDataPos + pos.nPerDataCount;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes Result for every valid parameter over the given range. It returns the sample
        /// count read for the last valid parameter, or 0 when no parameter is valid.
        /// </summary>
        private long DealData(Algorithm.DATAPOS datapos)
        {
            long nDataCount = 0;

            foreach (WpfParam param in m_LoadDeviationModel.m_WpfParams)
            {
                if (param.IsValid())
                {
                    Algorithm.Signal signal = param.LoadSignal.Signal;
                    float[] pArY = null;

                    nDataCount = this.GetData(signal, datapos, ref pArY);
                    if (nDataCount > 0)
                    {
                        param.SetMaxMinData(pArY);

                        float maxdata = param.m_MaxData;
                        float mindata = param.m_MinData;
                        // Deviation = |max − min| / (max + min + 2·DesignValue) × 100, rounded to
                        // 2 decimals. For example, max 110, min 90 and DesignValue 0 give 20 / 200
                        // × 100 = 10, shown as 10%.
                        float res = (float)Math.Round(Math.Abs(maxdata - mindata) / (maxdata + mindata + 2*param.DesignValue) * 100, 2); 
                        param.Result = res.ToString() + "%";
                    }
                }
            }

            return nDataCount;
        }

        private  long GetData(Algorithm.Signal signal, Algorithm.DATAPOS datapos, ref float[] yData)
        {
            float[] xData = null;
            // Reads nPerDataCount samples starting at nTotalDataPos into yData; the x buffer is
            // not used afterwards.
            long ndataCount = signal.ReadSerialDataFromFile(0, datapos.nTotalDataPos, datapos.nPerDataCount, ref yData, ref xData, false);

            return ndataCount;
        }

        private void InitStartSampleInfo()
        {
            Channel.GroupChannelManage saveInfo = m_MainController.GetOnLineGroupChannelManage();
            int timeType = saveInfo.m_SoftSampleParam.m_StopStoreParam.GetTimeType();
            Channel.TimeCondition time = saveInfo.m_SoftSampleParam.m_StopStoreParam.GetTeamCondition(0);
            // The block size comes from the first time condition, the stop-store time type and the
            // current hardware sample frequency.
            m_CycStopStoreBlockSize = saveInfo.m_SoftSampleParam.m_StopStoreParam.GetCycStopStoreBlockSize(time, timeType, m_MainController.GetHardWareCtrl().GetSampleFreq());

            // Resetting the position, trigger list and model data makes each sampling run evaluate
            // from sample 0.
            m_CurrentDataPos = 0;
            m_lstTrigPos.Clear();
            m_LoadDeviationModel.ResetData();
        }

        public void StartTimer()
        {
            if (!m_LoadDeviationModel.m_IsAnalysis)
            {
                // Only live mode has a timer, which InitUI created; in analysis mode this method
                // does nothing.
                this.InitStartSampleInfo();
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
            // Dispose only stops the timer and detaches its handler.
            this.DisposeTimer();
        }

        #region InotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion InotifyPropertyChanged
    }
}
