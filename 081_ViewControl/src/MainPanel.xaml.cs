/*
 * Shows experiment readings as a table (TimeTable or YBHTable) with an optional chart of the
 * selected channels, takes values on demand or on DispatcherTimers, and stores each record as one
 * line appended to a result text file in the active run's folder. SetParam and ChangeLookupSignal
 * set the context and call RefreshUI, which rebuilds the table and the m_BaseChannels list through
 * RefreshMeasureUI. Taking a value goes through AddValue or AddAveValue into every channel;
 * AddOneRecord then writes the row, raises the record count and advances the sample status. Paging
 * reads MaxRowCount lines per page back from the file and matches record entries to channels by
 * position. SetParam must run before the other public methods, because most of them read
 * m_LoadExperimentParam and m_MainController.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using Algorithm;
using Channel;
using Common;
using Display;
using ObdeVio;
using FenbeVel;
using PreviewControl;
namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// 实验参数文件名
        /// </summary>
        private const string ParamFileName = "ExperimentParam.txt";

        /// <summary>
        /// 结果记录文件名
        /// </summary>
        private const string ResultFileName = "Result.txt";

        /// <summary>
        /// 控制窗口
        /// </summary>
        public ExperimentControl ExperimentControl { get; set; }

        /// <summary>
        /// 实验参数
        /// </summary>
        private LoadExperimentParam m_LoadExperimentParam;

        /// <summary>
        /// 通道实体列表
        /// </summary>
        private List<BaseChannel> m_BaseChannels = new List<BaseChannel>();

        /// <summary>
        /// 主程序控制接口
        /// </summary>
        private IMainController m_MainController;

        /// <summary>
        /// 通道查询接口，用于查询曲线缓冲
        /// </summary>
        private ILookupSignal m_ILookupSignal;

        /// <summary>
        /// 刷新实时值的定时器
        /// </summary>
        private DispatcherTimer m_RefershTimer;
        /// <summary>
        /// 定时获取数据定时器
        /// </summary>
        private DispatcherTimer m_DingShiTimer;
        /// <summary>
        /// 等间隔获取数据定时器
        /// </summary>
        private DispatcherTimer m_SerialTimer;
        /// <summary>
        /// 平均定时获取数据定时器
        /// </summary>
        private DispatcherTimer m_AveTimer;
        /// <summary>
        /// 平均等间隔定时获取数据定时器
        /// </summary>
        private DispatcherTimer m_AveSerialTimer;

        /// <summary>
        /// 表格
        /// </summary>
        private BaseTable m_Table;
        /// <summary>
        /// 是否分析模式
        /// </summary>
        private bool m_IsAnalysis = false;

        /// <summary>
        /// Chat窗口
        /// </summary>
        private CommonPreview m_Chart;

        /// <summary>
        /// Read by ChangeSelectLine to choose which signal a serial-data curve shows, so it must be
        /// set before that path runs.
        /// </summary>
        public ExpritmentView m_ExpritmentView;
     
        /// <summary>
        /// 定时采样结束事件
        /// </summary>
        public event Action DingShiFinsishGetValue;
        /// <summary>
        /// 平均值点数取数完成事件
        /// </summary>
        public event Action AveFinishGetValue;

        /// <summary>
        /// 天平数据值列表
        /// </summary>
        private List<string> m_lstBalanceResult;


        /// <summary>
        /// 总记录条数
        /// </summary>
        private long m_TotalRecordCount = 0;

        /// <summary>
        /// 保存记录展示的信号
        /// </summary>
        private List<string> m_LastSignalName;


        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public MainPanel()
        {
            InitializeComponent();
            // Timers are created before anything can start them; InitChart then adds the chart to
            // the host panel.
            InitTimer();
            InitChart();
            DingShiFinsishGetValue = null;
            AveFinishGetValue = null;
            m_BaseChannels = new List<BaseChannel>();
            m_lstBalanceResult = new List<string>();
            m_LastSignalName = new List<string>();
            // Besides setting a zero count, this attaches the page-change handler for the first
            // time, because SetDataTotalCount detaches and reattaches it.
            SetDataTotalCount(0, false);
        }

        /// <summary>
        /// 点击切换记录表事件处理
        /// </summary>
        private void PageSelectView_PageIndexChanged(long pageIndex)
        {
            // The table columns and the values held by each channel are cleared first, so that
            // only the chosen page is shown afterwards.
            if (m_Table != null)
                m_Table.ClearColumn();
            foreach (BaseChannel channel in m_BaseChannels)
            {
                channel.ClearData(false);
            }
            // ReadRecord treats 1 as the first page, so the selector's index is passed plus one:
            // index 0 reads the first MaxRowCount lines of the file.
            var data = ReadRecord(pageIndex + 1);
            AddValue(data);
        }


        /// <summary>
        /// 初始化chat
        /// </summary>
        private void InitChart()
        {
            m_Chart = new CommonPreview();
            // The chart fills the WinForms host panel.
            m_Chart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Chart.InitChat(null);
            m_Panel.Controls.Add(m_Chart);
        }

        #endregion

        #region 定时器部分

        /// <summary>
        /// 初始化定时器
        /// </summary>
        private void InitTimer()
        {
            m_RefershTimer = new DispatcherTimer();
            // Live values are refreshed once a second while sampling.
            m_RefershTimer.Interval = TimeSpan.FromSeconds(1);
            m_RefershTimer.Tick += m_RefershTimer_Tick;

            m_DingShiTimer = new DispatcherTimer();
            m_DingShiTimer.Tick += m_DingShiTimer_Tick;
            // Each tag carries the per-mode state (start position, time, frequency, interval and
            // counts) that StartGetValue or GetSignleOrAveValue fills in and the tick handlers
            // read; these timers get their intervals only then.
            m_DingShiTimer.Tag = new TimerTag(0, "", 1000, 1, true, 10);

            m_SerialTimer = new DispatcherTimer();
            m_SerialTimer.Tick += m_SerialTimer_Tick;
            m_SerialTimer.Tag = new TimerTag(0, "", 1000, 1, false, 10);

            m_AveTimer = new DispatcherTimer();
            m_AveTimer.Tick += m_AveTimer_Tick;
            m_AveTimer.Tag = new TimerTag(0, "", 1000, 1, false, 0);

            m_AveSerialTimer = new DispatcherTimer();
            m_AveSerialTimer.Tick += m_AveSerialTimer_Tick;
            // Only this tag sets m_IsGetAveValue, which marks it as the continuous averaged timer.
            m_AveSerialTimer.Tag = new TimerTag(0, "", 1000, 1, false, 0)
            {
                m_IsGetAveValue = true
            };
            
        }

        /// <summary>
        /// 刷新实时值定时处理
        /// </summary>
        private void m_RefershTimer_Tick(object sender, EventArgs e)
        {
            RefreshRealOrBalanceValue();
        }

        #endregion

        #region 处理菜单部分

        /// <summary>
        /// 删除选中的列
        /// </summary>
        public void DealCurrentCol()
        {
            // Indexes of the records selected in the table; with none selected an information box
            // is shown and nothing is deleted.
            var lstIndex = m_Table.GetSelectRecordIndex();
            if (lstIndex.Count == 0)
            {
                WpfUtil.WinMsgBox(38830, DHMsgBoxIcon.Information);
                return;
            }
            // Deletion goes ahead only when the question box is confirmed.
            if (WpfUtil.WinMsgBox(38831, DHMsgBoxIcon.Question))
            {
                // The lines are removed from the record file first, then the count is lowered,
                // keeping the old page if possible; e.g. 250 records with 3 selected leaves 247.
                // RefreshUI(true) then reloads the current page and the stat buffers from the
                // file.
                DeleteRecords(lstIndex);
                SetDataTotalCount(m_TotalRecordCount - lstIndex.Count, true);
                RefreshUI(true);
            }
            return;
        }

        /// <summary>
        /// 删除选中的所有列
        /// </summary>
        public void DealAllData()
        {
            // After confirmation, ClearData resets the count and the view, and DeleteRecordFile
            // removes the file, so later records start a new file.
            if (WpfUtil.WinMsgBox(38832, DHMsgBoxIcon.Question))
            {
                ClearData();
                DeleteRecordFile();
            }
        }

        /// <summary>
        /// 只更新实时值或者统计值
        /// </summary>
        public void RefreshRealOrBalanceValue()
        {
            // Updates each channel's shown value and then the table's display; no record is added.
            foreach (BaseChannel channel in m_BaseChannels)
            {
                channel.RefreshRealOrBalanceValue();
            }
            if (m_Table != null)
            {
                m_Table.RefreshRealOrBalanceValue();
            }
        }

        #endregion 

        #region 处理参数设置

        /// <summary>
        /// 获得最新的天平测量值
        /// </summary>
        public void GetNewBalanceData()
        {
            // The YBH display has no balance values, so the list keeps its previous contents.
            if (m_LoadExperimentParam.m_DisplayDataType == DisplayDataType.YBH)
                return;
            //先置零
            m_MainController.GetHardWareCtrl().GetAllChannelZeroValue();

            // The list is rebuilt from empty so that index i lines up with signal i below.
            m_lstBalanceResult.Clear();

            List<Signal> lstSignal = new List<Signal>();
            List<Channel.HardChannel> lstHard = new List<Channel.HardChannel>();
            // Both lists are filled in step, so signal i belongs to hardware channel i.
            GetHardChanndlAndSignal(ref lstSignal, ref lstHard);
            for (int i = 0; i < lstSignal.Count; i++)
            {
                var signal = lstSignal[i];
                var hard =lstHard[i];
                // Each pair is turned into the string stored for that channel.
                string strValue = TimeChannel.GetBalanceData(hard, signal);
                m_lstBalanceResult.Add(strValue);
            }
        }

        /// <summary>
        /// 设置天平数据
        /// </summary>
        public void SetBalanceData()
        {
            // Entry i of the balance list goes to m_BaseChannels[i] only when that channel is a
            // TimeChannel and the list has that many entries; a shorter list leaves later channels
            // untouched. This depends on both lists following the same signal order.
            for (int i = 0; i < m_BaseChannels.Count; i++)
            {
                if (m_BaseChannels[i] is TimeChannel)
                {
                    TimeChannel channel = m_BaseChannels[i] as TimeChannel;
                    if (m_lstBalanceResult.Count > i)
                    {
                        channel.SetBalanceData(m_lstBalanceResult[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 获得所有的信号
        /// </summary>
        private void GetSignal(ref List<Signal> lstSignal, List<int> lstId)
        {
            // FindSignal fills the full list for the ids; only signals whose status is on are
            // appended to the caller's list, which is not cleared first.
            List<Signal> lstAllSignal = new List<Signal>();
            //这是两个函数，两个含义不一样，第二个参数很重要！不能取错
            m_ILookupSignal.FindSignal(lstId, ref lstAllSignal, true, false);
            foreach (var signal in lstAllSignal)
            {
                if(signal.IsSignalStatusON())
                    lstSignal.Add(signal);
            }
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="isAnalysis">是否分析模式</param>
        public void SetParam(ILookupSignal ilookUpSignal, IMainController iMainController, LoadExperimentParam loadParam, bool isAnalysis)
        {
            // Controller, parameters and mode are stored before ChangeLookupSignal, because its
            // RefreshUI call reads all three.
            m_MainController = iMainController;
            m_LoadExperimentParam = loadParam;
            m_IsAnalysis = isAnalysis;
            ChangeLookupSignal(ilookUpSignal);
        }

        /// <summary>
        /// 切换工程处理
        /// </summary>
        public void ChangeLookupSignal(ILookupSignal ilookUpSignal)
        {
            // A null lookup leaves everything unchanged, including the lookup already held.
            if (ilookUpSignal == null)
                return;
            m_ILookupSignal = ilookUpSignal;

            RemoveEvent();
            // The name snapshot is taken from the new context, so IsSignalListChanged later
            // compares against it.
            ReFillSignalName();
            // Analysis reloads parameters, balance values and the record count from the run
            // folder; measurement starts with no records.
            if (m_IsAnalysis)
            {
                LoadLayOut();
            }
            else
            {
                m_TotalRecordCount = 0;
            }
            // The count is pushed to the page selector without keeping the old page, and the UI is
            // rebuilt for the new context.
            SetDataTotalCount(m_TotalRecordCount);
            RefreshUI();
            AddEvent();
        }

        /// <summary>
        /// 开始采样处理
        /// </summary>
        public void StartSample(bool isSavingData)
        {
            // Live refresh runs only in measurement mode.
            if (!m_IsAnalysis)
            {
                m_RefershTimer.Start();
            }
            // Paging is disabled while data is being saved; StopSample enables it again.
            m_PageSelectView.SetIsEnable(!isSavingData);
        }

        /// <summary>
        /// 采样结束处理
        /// </summary>
        public void StopSample()
        {
            // Stops the three repeating value timers, the live refresh and any pending single
            // average.
            StopGetValueTimer();
            m_RefershTimer.Stop();
            m_AveTimer.Stop();
            m_PageSelectView.SetIsEnable(true);
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        public void RefreshUI(bool isConsiderLastValue = false)
        {
            try
            {
                // A tip is shown during the rebuild and hidden in finally, even when a step
                // throws; exceptions are swallowed, so a failed rebuild can leave a partly built
                // view.
                m_MainController.ShowTip(MultiLanguage.GetText(38825), false);
                if (m_IsAnalysis)
                {
                    RefreshAnalysisUI();
                }
                else
                {
                    // Measurement rebuilds the table and channels, then takes fresh balance values
                    // from hardware and applies them.
                    RefreshMeasureUI();
                    //新增加需求，测量界面的时候也要刷新天平数据
                    GetNewBalanceData();
                    SetBalanceData();                   
                    RefreshRealOrBalanceValue();
                    // With isConsiderLastValue the current page is read back from the file and
                    // every page is replayed into the stat buffers, as after a deletion.
                    if (isConsiderLastValue)
                    {
                        var data = ReadRecord(m_PageSelectView.GetCurrentPage());
                        AddValue(data);
                        FillStatSiganlBuffer();
                        ChangeSelectLine();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                m_MainController.HideTip();
            }
        }

        /// <summary>
        /// 填充统计值时域数据
        /// </summary>
        private void FillStatSiganlBuffer()
        {
            // Reads every page from the file, so the time taken grows with the number of records.
            long totalPageCount = m_PageSelectView.TotalPageCount;
            int index = 0;
            for (long page = 0; page < totalPageCount; page++)
            {
                List<List<SignalValue>> data = ReadRecord(page + 1);
                for (int i = 0; i < m_BaseChannels.Count; i++)
                {
                    BaseChannel channel = m_BaseChannels[i];
                    for (int j = 0; j < data.Count; j++)
                    {
                        // Rows with fewer entries than the channel list add nothing for the
                        // missing channels.
                        if (data[j].Count > i)
                            channel.AddStatSignalBuffer(data[j][i].YValue, index + j + 1);
                    }
                }
                index += data.Count;
            }
        }

        /// <summary>
        /// 填充显示的硬件通道和对应信号
        /// </summary>
        private void FillHardChannelAndSignals(GroupChannelManage mgr, Algorithm.AnalysisTime analysisTime,
           ref List<Channel.HardChannel> lstHard, ref List<Signal> lstSignal)
        {
            // Only shown analog channels whose mapped signal exists and is on are kept, added to
            // both lists together.
            List<Channel.HardChannel> lstAnalogChannel = mgr.GetShowAnalogChannels();
            Signal signal;
            foreach (var analogChannel in lstAnalogChannel)
            {
                signal = analysisTime.GetSignalBaseHardChannel(analogChannel);
                if (signal != null && signal.IsSignalStatusON())
                {
                    lstHard.Add(analogChannel);
                    lstSignal.Add(signal);
                }
            }
            // If the counts ever differ both lists are emptied, so callers indexing them in
            // parallel see no entries.
            if (lstHard.Count != lstSignal.Count)
            {
                lstHard.Clear();
                lstSignal.Clear();
            }
        }

        /// <summary>
        /// 获取所有信号,包含模拟通道和数字通道
        /// </summary>
        private void GetHardChanndlAndSignal(ref List<Signal> lstSignal, ref List<Channel.HardChannel> lstHard)
        {
            // Both lists are cleared, so the caller's contents are replaced.
            lstSignal.Clear();
            lstHard.Clear();
            if (m_IsAnalysis)
            {
                // Analysis uses the channel group and time analysis of the active run; measurement
                // uses the online ones.
                Common.IRunEx irun = m_MainController.GetIProject().GetActiveIRun() as IRunEx;
                FillHardChannelAndSignals(irun.GetChannelGroupManage(), 
                    irun.GetITimeAnalysis() as Algorithm.AnalysisTime,
                    ref lstHard, ref lstSignal);
            }
            else
            {
                FillHardChannelAndSignals(m_MainController.GetOnLineGroupChannelManage(), 
                    m_MainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime,
                    ref lstHard, ref lstSignal);
            }
        }

        /// <summary>
        /// 是否时间表
        /// </summary>
        private bool IsTimeTable()
        {
            // True only when a table exists and it is a TimeTable.
            if (m_Table != null && m_Table is TimeTable)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 重置采样状态
        /// </summary>
        public void RestartSampleStatus()
        {
            m_LoadExperimentParam.RestartSampleStatus();
        }
        #endregion

        #region 界面相关

        /// <summary>
        /// 获取需要显示的信号名
        /// </summary>
        public void GetDisplaySignalName(ref List<string> lstSignalName)
        {
            List<Signal> lstSignal;
            List<Channel.HardChannel> lstHard;
            // The hardware list is dropped; only the names are kept, in display order.
            GetHardChannelAndSignals(m_LoadExperimentParam.m_DisplayDataType, out lstSignal, out lstHard);
            // Clearing after the lookup lets the caller pass m_LastSignalName itself as the
            // target.
            lstSignalName.Clear();
            foreach (var signal in lstSignal)
            {
                lstSignalName.Add(signal.GetName());
            }
        }

        #region 刷新显示信号

        /// <summary>
        /// 刷新当前显示的信号
        /// 这个方法 会在工程改变，测量与分析切换时被调用
        /// </summary>
        public void ReFillSignalName()
        {
            GetDisplaySignalName(ref m_LastSignalName);
        }

        /// <summary>
        /// 分析通道是否发生了改变
        /// </summary>
        public bool IsSignalListChanged()
        {
            // 被分析过后的信号可以根据信号名来进行过滤
            List<string> lstSignalName = new List<string>();
            GetDisplaySignalName(ref lstSignalName);
            bool isSignalListChanged = false;

            // A different count means a change.
            if (m_LastSignalName.Count != lstSignalName.Count)
            {
                isSignalListChanged = true;
            }
            else
            {
                // With equal counts each old name must appear in the new list; order is ignored,
                // so [A, B] against [B, A] counts as unchanged.
                for (int i = 0; i < m_LastSignalName.Count; i++)
                {
                    if (!lstSignalName.Contains(m_LastSignalName[i]))
                    {
                        isSignalListChanged = true;
                        break;
                    }
                }
            }

            return isSignalListChanged;
        }

        #endregion


        /// <summary>
        /// 获取需要显示的信号列表
        /// </summary>
        private void GetHardChannelAndSignals(DisplayDataType displayDataType, out List<Signal> lstSignal, out List<Channel.HardChannel> lstHard)
        {
            lstSignal = new List<Signal>();
            lstHard = new List<Channel.HardChannel>();
            // RealTime and BalanceResult use hardware-backed signals; any other type collects the
            // destination signals of every algorithm in the statistic groups and leaves lstHard
            // empty.
            if (displayDataType == DisplayDataType.RealTime
                || displayDataType == DisplayDataType.BalanceResult)
            {
                GetHardChanndlAndSignal(ref lstSignal, ref lstHard);
            }
            else
            {
                List<Group> lstYBHGroup = GetYBHGroup();
                foreach (var ybhGroup in lstYBHGroup)
                {
                    foreach (var framework in ybhGroup.Algorithms)
                    {
                        lstSignal.AddRange(framework.DesSignals);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the analysis with this fixed id, from the active run in analysis mode or from the
        /// online analyses otherwise, and returns its groups of the statistic operation type; a
        /// missing run or analysis gives an empty list.
        /// </summary>
        private List<Group> GetYBHGroup()
        {

            Analysis analysis = null;
            if (m_IsAnalysis)
            {
                Algorithm.IRun Run = m_MainController.GetIProject().GetActiveIRun();
                if (Run != null)
                {
                    analysis = Run.GetAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
                }
            }
            else
            {
                analysis = m_MainController.GetOnlineAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
            }
            if (analysis == null)
            {
                return new List<Group>();
            }
            List<Group> GetYBHGroup = analysis.FindGroup((int)OperationType.Statistic);
            return GetYBHGroup;
            
        }

        /// <summary>
        /// Maps each destination signal of the statistic groups to the TreeAlgorithmName parameter
        /// of its algorithm; Dictionary.Add throws if one signal appears under two algorithms.
        /// </summary>
        private Dictionary<Signal, string> GetYBHSignalDisplayName()
        {
            Dictionary<Signal, string> dicSignalName = new Dictionary<Signal, string>();
     
            List<Group> lstYBHGroup = GetYBHGroup();
            // The placeholder is replaced by GetParamValue's out value on each algorithm.
            object algorithmName = new object();
            foreach (var ybhGroup in lstYBHGroup)
            {
                foreach (var framework in ybhGroup.Algorithms)
                {
                    framework.GetParamValue("TreeAlgorithmName", "", out algorithmName);
                    foreach (var signal in framework.DesSignals)
                    {
                        dicSignalName.Add(signal, algorithmName.ToString());
                    }
                }
            }
            return dicSignalName;
        }

        /// <summary>
        /// 更新实时值或者平衡状态
        /// </summary>
        private void RefreshMeasureUI()
        {
            // The old table and channels are disposed first, so values held in memory are lost and
            // come back only by rereading the record file.
            DisposeCurrentTable();
            DisposeChannels();
            DisplayDataType displayType = m_LoadExperimentParam.m_DisplayDataType;
            BaseTable iTable = null;
            if (displayType == DisplayDataType.RealTime
                || displayType == DisplayDataType.BalanceResult)
            {
                iTable = new TimeTable();
            }
            else if (displayType == DisplayDataType.YBH)
            {
                iTable = new YBHTable();
            }
            // Any other display type leaves no table and no channels.
            if (iTable == null)
                return;
            iTable.SetParam(m_MainController, m_LoadExperimentParam, m_IsAnalysis);
            // Channels are created from the current display type and added to the shared list that
            // the menus, table and chart read.
            List<BaseChannel> lstChannel = CreateChannels();
            foreach (BaseChannel subChannel in lstChannel)
            {
                m_BaseChannels.Add(subChannel);
            }
            // Measure-type and machine menus are rebuilt from the new channels.
            FillMeasureTypes();
            FillMachines();
            // m_Table is set before ChangeSelectLine, which does nothing while the table is null.
            m_Table = iTable;
            ChangeSelectLine();
            // The YBH display binds all channels; other types bind the channels selected in the
            // parameters.
            iTable.SetDataSource(GetTableData());
            // These five handlers are removed again in DisposeCurrentTable.
            iTable.SelectionChanged += ChangeSelectLine;
            iTable.MsGridMouseMoveEvent += iTable_MouseMoveEvent;
            iTable.MsGridMouseDownEvent += iTable_MouseDownEvent;
            iTable.MsGridMouseUpEvent += iTable_MouseUpEvent; 
            iTable.MsGridKeyDownEvent += iTable_KeyDownEvent;

            // The table goes into row 0 of the table grid.
            iTable.SetValue(Grid.RowProperty, 0);
            m_TableGrid.Children.Add(iTable);
        }

        /// <summary>
        /// 创建通道
        /// </summary>
        private List<BaseChannel> CreateChannels()
        {
            List<BaseChannel> lstChannel = new List<BaseChannel>();
            DisplayDataType displayType = m_LoadExperimentParam.m_DisplayDataType;
            int digitalAccuracy = m_LoadExperimentParam.m_DigitalCount;
            NameType nameType = m_LoadExperimentParam.m_NameType;
            List<Signal> lstSignal;
            List<Channel.HardChannel> lstHard;
            GetHardChannelAndSignals(displayType, out lstSignal, out lstHard);
            // For the time types, signal i pairs with hardware channel i from the same lookup.
            if (displayType == DisplayDataType.RealTime)
            {
                
                for (int i = 0; i < lstSignal.Count; i++)
                {
                    var signal = lstSignal[i];
                    var hard = lstHard[i];
                    // Each channel also receives the current record count.
                    BaseChannel channel = new TimeChannel(hard, signal, nameType, digitalAccuracy, m_TotalRecordCount);
                    lstChannel.Add(channel);
                }
            }
            else if (displayType == DisplayDataType.BalanceResult)
            {
                for (int i = 0; i < lstSignal.Count; i++)
                {
                    var signal = lstSignal[i];
                    var hard = lstHard[i];
                    BaseChannel channel = new TimeChannel_Balance(hard, signal, nameType, digitalAccuracy, m_TotalRecordCount);
                    lstChannel.Add(channel);
                }
            }
            else if(displayType == DisplayDataType.YBH)
            {
                Dictionary<Signal, string> dicSignalName = GetYBHSignalDisplayName();
                foreach (var signal in lstSignal)
                {
                    // The display name comes from the algorithm map; both come from GetYBHGroup,
                    // so every listed signal is expected to have an entry, and the indexer throws
                    // KeyNotFoundException otherwise.
                    BaseChannel channel = new YBHChannel(signal, dicSignalName[signal], nameType, digitalAccuracy, m_TotalRecordCount);
                    lstChannel.Add(channel);
                }
            }
            return lstChannel;
        }

        /// <summary>
        /// These four handlers pass the table's WinForms mouse and key events on to
        /// ExperimentControl unchanged.
        /// </summary>
        void iTable_MouseDownEvent(System.Windows.Forms.MouseEventArgs obj)
        {
            ExperimentControl.FireMouseDownEvent(obj);
        }

        void iTable_MouseMoveEvent(System.Windows.Forms.MouseEventArgs obj)
        {
            ExperimentControl.FireMouseMoveEvent(obj);
        }

        void iTable_MouseUpEvent(System.Windows.Forms.MouseEventArgs obj)
        {
            ExperimentControl.FireMouseUpEvent(obj);
        }

        void iTable_KeyDownEvent(System.Windows.Forms.KeyEventArgs obj)
        {
            ExperimentControl.FireKeyDownEvent(obj);
        }
        

        private List<BaseChannel> GetTableData()
        {
            // YBH shows every channel; other types show only the channels chosen in the
            // parameters.
            if (m_LoadExperimentParam.m_DisplayDataType == DisplayDataType.YBH)
                return m_BaseChannels;
            List<BaseChannel> lstTable = m_LoadExperimentParam.GetSelectChannels();
            return lstTable;
        }

        /// <summary>
        /// 刷新分析模式下的界面
        /// </summary>
        private void RefreshAnalysisUI()
        {
            // Rebuilds the table, then applies the balance values read from the parameter file by
            // LoadLayOut rather than taking them from hardware.
            RefreshMeasureUI();
            //新增加需求，分析界面打开的时候也要读取天平数据
            SetBalanceData();
            // Only the balance display shows refreshed balance values here.
            if(m_LoadExperimentParam.m_DisplayDataType == DisplayDataType.BalanceResult)
                RefreshRealOrBalanceValue();

            // The current page is read, the stat buffers are filled from all pages, and the chart
            // is updated.
            var data = ReadRecord(m_PageSelectView.GetCurrentPage());
            AddValue(data);
            FillStatSiganlBuffer();
            ChangeSelectLine();
        }

        /// <summary>
        /// 处理消息映射
        /// </summary>
        private void AddEvent()
        {

        }

        /// <summary>
        /// 去掉消息映射
        /// </summary>
        private void RemoveEvent()
        {

        }

        #endregion


        #region 表格菜单显示

        /// <summary>
        /// 统计界面测量类型
        /// </summary>
        private void FillMeasureTypes()
        {
            //获取测量类型
            List<string> lstMeasureType = new List<string>();
            // The first entry is the all-types option; names are added once each and empty names
            // are skipped.
            lstMeasureType.Add(LoadExperimentParam.AllMeasureType);
            string strTypeName;
            foreach (BaseChannel channel in m_BaseChannels)
            {
                strTypeName = IniCfgQuery.GetMeasureTypeName(channel.GetSourceSignal().GetMeasureType());
                if (!string.IsNullOrEmpty(strTypeName) && !lstMeasureType.Contains(strTypeName))
                {
                    lstMeasureType.Add(strTypeName);
                }
            }
            // The parameter object receives the list for its measure-type menu.
            m_LoadExperimentParam.FillMeasureTypes(lstMeasureType);
        }

        /// <summary>
        /// 统计输出设备
        /// </summary>
        private void FillMachines()
        {
            List<WpfMachine> lstMachine = new List<WpfMachine>();
            //加一个所有设备
            lstMachine.Add(new WpfMachine(true, MultiLanguage.GetText(38823), true, m_BaseChannels));

            Dictionary<string, List<BaseChannel>> dicMachine = new Dictionary<string, List<BaseChannel>>();
            string display;
            Signal signal;
            int instrumentType;
            int machineId;
            int subMachineId = 0;
            int channelNo = 0;
            string ip;
            foreach (BaseChannel channel in m_BaseChannels)
            {
                if (channel == null)
                    continue;
                signal = channel.GetSourceSignal();
                instrumentType = signal.GetInstrumentType();
                machineId = signal.GetMachineID();
                // Instruments with a control entry are labelled by sub-machine and channel number
                // from GetCollectInfo, others by machine id; both are shown 1-based.
                if (IniCfgQuery.IsExistControl(instrumentType))
                {
                    Channel.HardChannel.GetCollectInfo(signal.GetInstrumentType(), signal.GetMachineID(), ref subMachineId, ref channelNo);
                    display = string.Format(MultiLanguage.GetText(38838), subMachineId + 1, channelNo + 1);
                }
                else
                {
                    display = string.Format(MultiLanguage.GetText(1109), machineId + 1);
                }
                ip = signal.GetMachineIP();
                if (!string.IsNullOrEmpty(ip))
                {
                    // A non-empty IP is appended in brackets to the label.
                    display += "(" + ip + ")";
                }

                // Channels with the same label are grouped under one machine entry.
                if (dicMachine.ContainsKey(display))
                {
                    dicMachine[display].Add(channel);
                }
                else
                {
                    dicMachine.Add(display, new List<BaseChannel>() { channel });
                }
            }
            foreach (string key in dicMachine.Keys)
            {
                lstMachine.Add(new WpfMachine(false, key, true, dicMachine[key]));
            }
            // Machines is cleared and refilled in place rather than replaced.
            m_LoadExperimentParam.Machines.Clear();
            foreach (WpfMachine subMachine in lstMachine)
            {
                m_LoadExperimentParam.Machines.Add(subMachine);
            }
        }
        #endregion

        #region 更新数据
        /// <summary>
        /// 清除整个表格所有数据
        /// </summary>
        public void ClearData()
        {
            // Count and page selector are reset first.
            SetDataTotalCount(0);
            if (m_Table != null)
                m_Table.ClearColumn();
            foreach (BaseChannel subChannel in m_BaseChannels)
            {
                // Passes true here, whereas page switches and buffer overflow pass false.
                subChannel.ClearData(true);
            }
            ChangeSelectLine();
        }

        /// <summary>
        /// 设置切换页码组件的总页数
        /// </summary>
        private void SetDataTotalCount(long totalCount, bool isConsiderOldPage = false)
        {
            // The handler is detached while the count is set, so any page change raised by
            // SetTotalCount does not reload records; it is reattached afterwards.
            m_PageSelectView.PageIndexChanged -= PageSelectView_PageIndexChanged;
            m_TotalRecordCount = totalCount;
            m_PageSelectView.SetTotalCount(totalCount, isConsiderOldPage);
            m_PageSelectView.PageIndexChanged += PageSelectView_PageIndexChanged;
        }

        /// <summary>
        /// 获取单个值或者平均值
        /// </summary>
        public void GetSignleOrAveValue()
        {
            // Any pending single average is cancelled before a new value is taken.
            m_AveTimer.Stop();
            if (m_BaseChannels.Count == 0)
                return;
            BaseChannel channel = m_BaseChannels[0];
            string getValueTime = "";
            long getValuePos;
            // Position and time come from the first channel and apply to all channels.
            channel.GetCurrentPosAndTime(out getValuePos, out getValueTime);
            if (m_LoadExperimentParam.m_GetValueType == GetValueType.Signle)
            {
                // Single mode adds the value at once; the record is saved only when channels
                // exist.
                bool isSuccess = AddValue(getValuePos, m_LoadExperimentParam.GetSampleStatus(), getValueTime);
                if (isSuccess)
                    AddOneRecord();
            }
            else if (m_LoadExperimentParam.m_GetValueType == GetValueType.SignleAve)
            {
                var timerTag = m_AveTimer.Tag as TimerTag;
                timerTag.m_GetValuePos = getValuePos;
                timerTag.m_GetValueTime = getValueTime;
                timerTag.m_SampleFreq = channel.GetSampleFreq();
                // The wait equals the sampling time of the averaging window: 500 samples at 1000
                // Hz gives 0.5 seconds after the start position.
                timerTag.m_Interval = m_LoadExperimentParam.m_AveCount / timerTag.m_SampleFreq;
                timerTag.m_AveCount = m_LoadExperimentParam.m_AveCount;
                m_AveTimer.Interval = TimeSpan.FromSeconds(timerTag.m_Interval);
                m_AveTimer.Start();
            }
        }

        /// <summary>
        /// 平均采样定时器处理
        /// </summary>
        private void m_AveTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first, so the timer fires only once per request.
            m_AveTimer.Stop();
            var timerTag = m_AveTimer.Tag as TimerTag;
            // The average is taken from the position stored when the request was made.
            bool isSuccess = AddAveValue(timerTag.m_GetValuePos, timerTag.m_AveCount, m_LoadExperimentParam.GetSampleStatus(), timerTag.m_GetValueTime);
            if (isSuccess)
                AddOneRecord();
            if (AveFinishGetValue != null)
                AveFinishGetValue();
        }

        /// <summary>
        /// Counts in the three repeating tags are zeroed, so record positions restart from the new
        /// start position.
        /// </summary>
        private void ResetCurrentCount()
        {
            (m_DingShiTimer.Tag as TimerTag).m_NowCount = 0;
            (m_SerialTimer.Tag as TimerTag).m_NowCount = 0;
            (m_AveSerialTimer.Tag as TimerTag).m_NowCount = 0;
        }

        /// <summary>
        /// 停止定时器获取数据
        /// </summary>
        private void StopGetValueTimer()
        {
            // The single averaged timer is not stopped here; StopSample and GetSignleOrAveValue
            // stop it.
            m_DingShiTimer.Stop();
            m_SerialTimer.Stop();
            m_AveSerialTimer.Stop();
        }

        /// <summary>
        /// 停止取数，返回当前位置
        /// </summary>
        public long StopGetValue()
        {
            // Returns the first channel's current position, or 0 when there are no channels.
            StopGetValueTimer();
            if (m_BaseChannels.Count == 0)
                return 0;
            BaseChannel channel = m_BaseChannels[0];
            string getValueTime = "";
            long getValuePos;
            channel.GetCurrentPosAndTime(out getValuePos, out getValueTime);
            return getValuePos;
        }

        /// <summary>
        /// 开始取数定时器
        /// </summary>
        public long StartGetValue()
        {
            // Any running timer is stopped and the counts reset before the new start position is
            // captured.
            StopGetValueTimer();
            if (m_BaseChannels.Count == 0)
                return 0;
            ResetCurrentCount();
            BaseChannel channel = m_BaseChannels[0];
            string getValueTime = "";
            long getValuePos;
            channel.GetCurrentPosAndTime(out getValuePos, out getValueTime);
            float freqency = channel.GetSampleFreq();
            if (m_LoadExperimentParam.m_GetValueType == GetValueType.Time)
            {
                var timerTag = m_DingShiTimer.Tag as TimerTag;
                timerTag.m_GetValuePos = getValuePos;
                timerTag.m_GetValueTime = getValueTime;
                timerTag.m_SampleFreq = freqency;
                // Timed mode uses the configured interval, optional count limit and total count.
                timerTag.m_Interval = m_LoadExperimentParam.m_DingShiInterval;
                timerTag.m_IsConsiderCount = m_LoadExperimentParam.m_IsCondiderDingShiCount;
                timerTag.m_TotalCount = m_LoadExperimentParam.m_DingShiCount;

                m_DingShiTimer.Interval = TimeSpan.FromSeconds(m_LoadExperimentParam.m_DingShiInterval);
                m_DingShiTimer.Start();
            }
            else if (m_LoadExperimentParam.m_GetValueType == GetValueType.Serial)
            {
                // The interval is one sample period: 1000 Hz gives 0.001 seconds.
                double timeDelta = 1f / freqency;

                var timerTag = m_SerialTimer.Tag as TimerTag;
                timerTag.m_GetValuePos = getValuePos;
                timerTag.m_GetValueTime = getValueTime;
                timerTag.m_SampleFreq = freqency;
                timerTag.m_Interval = timeDelta;
                m_SerialTimer.Interval = TimeSpan.FromSeconds(timeDelta);
            }
            else if (m_LoadExperimentParam.m_GetValueType == GetValueType.SerialAve)
            {
                float freqMax;
                // The interval is max(frequency, averaging count) / frequency seconds: 1000 Hz
                // with 200 points gives 1 second, with 2000 points 2 seconds, so ticks are never
                // closer than one second.
                if (freqency > m_LoadExperimentParam.m_AveCount)
                {
                    freqMax = freqency;
                }
                else
                {
                    freqMax = m_LoadExperimentParam.m_AveCount;
                }
                double timeDelta = freqMax / (freqency);
                var timerTag = m_AveSerialTimer.Tag as TimerTag;
                timerTag.m_GetValuePos = getValuePos;
                timerTag.m_GetValueTime = getValueTime;
                timerTag.m_SampleFreq = freqency;
                timerTag.m_Interval = timeDelta;
                timerTag.m_AveCount = m_LoadExperimentParam.m_AveCount;
                m_AveSerialTimer.Interval = TimeSpan.FromSeconds(timeDelta);
                m_AveSerialTimer.Start();
                Trace.WriteLine("开始位置:" + getValuePos.ToString());
            }
            return getValuePos;
        }

        /// <summary>
        /// 定时采样定时器处理
        /// </summary>
        private void m_DingShiTimer_Tick(object sender, EventArgs e)
        {
            var timer = sender as DispatcherTimer;
            TimerTag timerTag = timer.Tag as TimerTag;
            // Current time is taken once per tick, so catch-up compares against the same moment.
            DateTime nowTime = System.DateTime.Now;
            //BS定时误差，要把忽略的记录补上。
            bool getMore = true;
            string getValueTime;
            // After each record, if its sample time is more than one interval behind now, another
            // record is taken in the same tick; e.g. interval 1 s, now 10:00:05, record at
            // 10:00:03 gives 2 s, so one more. The loop stops once close enough or when GetValue
            // adds nothing.
            while (getMore)
            {
                bool isSuccess = GetValue(timer, out getValueTime);
                if (isSuccess)
                {
                    // The sample time string must parse under the current culture; otherwise
                    // DateTime.Parse throws FormatException.
                    DateTime getValue = DateTime.Parse(getValueTime);
                    TimeSpan deltaT = nowTime - getValue;
                    if (deltaT.TotalSeconds > timerTag.m_Interval)
                    {
                        getMore = true;
                        Trace.WriteLine("定时取数------和当前时间出现偏差了，补记录");
                    }
                    else
                    {
                        getMore = false;
                    }
                }
                else
                {
                    //缓冲不足了
                    getMore = false;
                }
            }
        }

        /// <summary>
        /// 等间隔采样定时器处理
        /// </summary>
        private void m_SerialTimer_Tick(object sender, EventArgs e)
        {
            string getValueTime;
            // One record per tick, with no catch-up.
            GetValue(m_SerialTimer, out getValueTime);

        }

        /// <summary>
        /// 平均等间隔定时器处理
        /// </summary>
        private void m_AveSerialTimer_Tick(object sender, EventArgs e)
        {
            var timer = m_AveSerialTimer;
            TimerTag tag = timer.Tag as TimerTag;
            var nowTime = System.DateTime.Now;

            bool getMore = true;
            string getValueTime;
            while (getMore)
            {
                // Catch-up uses twice the interval: with a 1-second interval, a lag of 2 seconds
                // or more takes another record in the same tick.
                GetAveValue(timer, out getValueTime);
                DateTime getValue = DateTime.Parse(getValueTime);
                TimeSpan deltaT = nowTime - getValue;
                if (deltaT.TotalSeconds >= 2 * tag.m_Interval)
                {
                    getMore = true;
                    Trace.WriteLine("平均连续------和当前时间出现偏差了，补记录");
                }
                else
                {
                    getMore = false;
                }
            }
        }

        /// <summary>
        /// 开始获取数据
        /// </summary>
        private bool GetValue(System.Windows.Threading.DispatcherTimer timer, out string getValueTime)
        {
            getValueTime = "";
            TimerTag timerTag = timer.Tag as TimerTag;
            bool isNeedAdd = false;
            // Without a count limit every call adds; with one, calls add only while fewer than the
            // total have been taken.
            if (!timerTag.m_IsConsiderCount)
            {
                timerTag.m_NowCount++;
                isNeedAdd = true;
            }
            else
            {
                if (timerTag.m_NowCount < timerTag.m_TotalCount)
                {
                    timerTag.m_NowCount++;
                    isNeedAdd = true;
                }
            }
            if (isNeedAdd)
            {
                // Position is the start position plus the offset the tag computes from its count,
                // which has just been raised.
                long getValuePos = timerTag.m_GetValuePos + timerTag.GetCount();
                getValueTime = m_BaseChannels[0].GetSampleTime(getValuePos);
                AddValue(getValuePos, m_LoadExperimentParam.GetSampleStatus(), getValueTime);
                AddOneRecord();
            }
            // Once the total is reached the timer stops and the finish event is raised; with a
            // total of 10, the tenth call adds its record and then stops.
            if (timerTag.m_IsConsiderCount && timerTag.m_NowCount >= timerTag.m_TotalCount)
            {
                timer.Stop();
                if (DingShiFinsishGetValue != null)
                {
                    DingShiFinsishGetValue();
                }
            }
            // False tells the catch-up loop that nothing was added.
            return isNeedAdd;
        }

        /// <summary>
        /// 开始获取数据
        /// </summary>
        private void GetAveValue(System.Windows.Threading.DispatcherTimer timer, out string getValueTime)
        {
            TimerTag timerTag = timer.Tag as TimerTag;
            // Position follows the same start-plus-count rule as GetValue.
            long getValuePos = timerTag.m_GetValuePos + timerTag.GetCount();
            getValueTime = m_BaseChannels[0].GetSampleTime(getValuePos);
            bool isSuccess = AddAveValue(getValuePos, timerTag.m_AveCount, m_LoadExperimentParam.GetSampleStatus(), getValueTime);
            if (isSuccess)
                AddOneRecord();
            // The count is raised whether or not a record was added.
            timerTag.m_NowCount++;
            Trace.WriteLine("拿数位置:" + getValuePos);
        }

        /// <summary>
        /// 增加一条记录
        /// </summary>
        private void AddOneRecord()
        {
            // The last value of each channel is saved first, then the count is raised and pushed
            // to the page selector, then the sample status moves on so the next record gets the
            // next status.
            SaveRecord(GetNewSignalValue());
            SetDataTotalCount(++m_TotalRecordCount);
            m_LoadExperimentParam.NextSampleStatus();
        }

        private List<SignalValue> GetNewSignalValue()
        {
            List<SignalValue> lst = new List<SignalValue>();

            foreach (var channel in m_BaseChannels)
            {
                // Entries are positional; a channel with no values adds nothing, so later
                // channels' entries move up one place.
                if (channel.SignalValues.Count > 0)
                {
                    lst.Add(channel.SignalValues[channel.SignalValues.Count - 1]);
                }
            }
            return lst;
        }

        /// <summary>
        /// 如果缓冲满了， 清楚前面的缓冲
        /// </summary>
        private void CheckIsNeedClear()
        {
            bool isNeedClear = false;
            // When the first channel holds MaxRowCount values the in-memory view is emptied before
            // the next value; the file keeps every record. With a limit of 100, the 101st value
            // starts a fresh view.
            if (m_BaseChannels[0].SignalValues.Count >= LoadExperimentParam.MaxRowCount)
                isNeedClear = true;
            if (isNeedClear)
            {
                if (m_Table != null)
                    m_Table.ClearColumn();
                foreach (var channel in m_BaseChannels)
                {
                    channel.ClearData(false);
                }
            }
        }

        /// <summary>
        /// 增加平均值记录；
        /// </summary>
        /// <param name="getValuePos">获取数据的位置</param>
        /// <param name="aveCount">平均点数</param>
        private bool AddAveValue(long getValuePos, long aveCount, string strSampleStatus, string getValueTime)
        {
            // Without channels nothing is added and the caller saves no record.
            if (m_BaseChannels.Count == 0)
                return false;
            CheckIsNeedClear();
            foreach (BaseChannel channel in m_BaseChannels)
            {
                channel.AddAveValue(getValuePos, aveCount, strSampleStatus, getValueTime);
            }
            // One table column is added per record.
            m_Table.AddColumns(1);
            return true;
        }

        /// <summary>
        /// 增加一条记录
        /// </summary>
        /// <param name="getValuePos">获取数据的位置</param>
        /// <param name="strSampleStatus">采样状态名称</param>
        /// <param name="getValueTime">取数据时间</param>
        private bool AddValue(long getValuePos, string strSampleStatus, string getValueTime)
        {
            // Same flow as AddAveValue with a single-point value.
            if (m_BaseChannels.Count == 0)
                return false;
            CheckIsNeedClear();
            foreach (BaseChannel channel in m_BaseChannels)
            {
                channel.AddValue(getValuePos, strSampleStatus, getValueTime);
            }
            m_Table.AddColumns(1);
            return true;
        }

        /// <summary>
        /// 添加值
        /// </summary>
        private void AddValue(List<List<SignalValue>> lstlst)
        {
            // Columns are added only when both channels and rows exist.
            bool isSuccess = AddValue(m_BaseChannels, lstlst);
            if (isSuccess)
                m_Table.AddColumns(lstlst.Count);
        }

        /// <summary>
        /// 添加值
        /// </summary>
        private static bool AddValue(List<BaseChannel> lstChannel, List<List<SignalValue>> lstlst)
        {
            if (lstlst.Count == 0)
                return false;
            if (lstChannel.Count == 0)
                return false;
            int valueCount = lstlst.Count;
            // Turns rows (one list per record, one entry per channel) into one list per channel; a
            // row shorter than the channel list gives a default SignalValue. With 3 rows, channel
            // 2 gets a default from any row holding only 2 entries.
            for (int i = 0; i < lstChannel.Count; i++)
            {
                BaseChannel channel = lstChannel[i];
                List<SignalValue> lstSignalValue = new List<SignalValue>();
                for (int j = 0; j < valueCount; j++)
                {
                    SignalValue value;
                    if (lstlst[j].Count > i)
                    {
                        value = lstlst[j][i];
                    }
                    else
                    {
                        value = new SignalValue();
                    }
                    lstSignalValue.Add(value);
                }
                channel.AddValue(lstSignalValue);
            }
            return true;
        }
        #endregion

        #region 名称方式改变
        /// <summary>
        /// 切换名称通知处理
        /// </summary>
        public void SwitchName()
        {
            // Each channel switches to the name type now set in the parameters; resetting the data
            // source redraws the names.
            foreach (BaseChannel channel in m_BaseChannels)
            {
                channel.ChangeNameType(m_LoadExperimentParam.m_NameType);
            }
            RefreshTable();
        }

        /// <summary>
        /// 刷新表格
        /// </summary>
        public void RefreshTable()
        {
            if (m_Table != null)
            {
                m_Table.SetDataSource(GetTableData());
            }
        }

        #endregion

        /// <summary>
        /// 修改显示精度或者测量类型
        /// </summary>
        public void ChangeDigitalCountOrMeasureType()
        {
            string strMeasureType = m_LoadExperimentParam.CurrentMeasureType;
            string display;
            foreach (BaseChannel channel in m_BaseChannels)
            {
                display = IniCfgQuery.GetMeasureTypeName(channel.GetSourceSignal().GetMeasureType());
                // Precision changes only for channels whose measure-type name matches the chosen
                // one, or for all channels when the all-types option is chosen.
                if (strMeasureType == LoadExperimentParam.AllMeasureType || display == strMeasureType)
                {
                    channel.ChangeDigitalCount(m_LoadExperimentParam.m_DigitalCount);
                }
            }
            RefreshTable();
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public void SetStyleParamter(StyleParamter param)
        {
            // The style is set, applied and then the chart is redrawn.
            m_Chart.GetChat().SetStyleParam(param);
            m_Chart.GetChat().ReSetStyleParam();
            m_Chart.Refresh();
            ElriTix.GetColorBrush(param.ClrChartPanel);
            ElriTix.GetColorBrush(param.ClrTitle);
        }

        /// <summary>
        /// 界面最大最小值发生变化
        /// </summary>
        private bool ChatMaxMinChanged(object obj, ChatMaxMinEventArgs e)
        {
            // Acts only for the GetValueData line type; other types return false and leave the
            // range alone.
            if (m_LoadExperimentParam.m_LineType != LineType.GetValueData)
            {
                return false;
            }
            if (m_Table == null || m_BaseChannels.Count == 0)
                return false;
            bool isNeedChange = false;
            BaseChannel channel = m_BaseChannels[0];
            PreviewInfo previewInfo = e.m_PreviewInfo;
            float minTime;
            float maxTime;
            channel.GetXMaxMin(out minTime, out maxTime);
            // Widens the visible range so it always covers the first channel's time span: a chart
            // showing 5–20 with data spanning 0–30 is reset to 0–30.
            if (previewInfo.StartTime > minTime)
            {
                isNeedChange = true;
                previewInfo.StartTime = minTime;
            }
            if (previewInfo.EndTime < maxTime)
            {
                isNeedChange = true;
                previewInfo.EndTime = maxTime;
            }
            if (isNeedChange)
            {
                m_Chart.SetTimeArea(previewInfo);
            }
            // Returns true whenever the line type, table and channels allowed the check, changed
            // or not.
            return true;
        }

        /// <summary>
        /// 改变chat曲线
        /// </summary>
        public void ChangeSelectLine(bool isChangeShowType = false)
        {
            if (m_Table == null || m_BaseChannels.Count == 0)
            {
                return;
            }
            //相当于重置，否则无法重新设置
            m_FirstRow.Height = new GridLength(1, GridUnitType.Star);
            m_ThirdRow.Height = new GridLength(1, GridUnitType.Auto);

            // Chart and splitter are hidden and the table takes the full height; if line display
            // is off the method ends here.
            m_GridSplitter.Visibility = m_Host.Visibility = System.Windows.Visibility.Collapsed;

            if (!m_LoadExperimentParam.m_IsShowLine)
                return;
           
            // With lines shown, the table and chart share the height equally.
            m_FirstRow.Height = new GridLength(0.5, GridUnitType.Star);
            m_ThirdRow.Height = new GridLength(0.5, GridUnitType.Star);

            m_GridSplitter.Visibility = m_Host.Visibility = System.Windows.Visibility.Visible;

            bool isGetCoorValue = false;
            double dbMin = 0;
            double dbMax = 0;
            if (m_LoadExperimentParam.m_LineType == LineType.SerialData)
            {
                isGetCoorValue = true;                
                // Serial range in seconds is position / frequency: start 5000 and stop 15000 at
                // 1000 Hz give 5 to 15 seconds.
                dbMin = m_LoadExperimentParam.m_StartSerialSamplePos / m_BaseChannels[0].GetSampleFreq();
                dbMax = m_LoadExperimentParam.m_StopSerialSamplePos / m_BaseChannels[0].GetSampleFreq();
            }
            else
            {
                // Otherwise the chart's current x range is queried; if the query fails, min and
                // max stay 0 and SetCoorValue does not use them.
                QueryCommand queryCmd = new QueryCommand(QUERY_ID.OPERATE_QUERY_XMAXMIN);
                isGetCoorValue = m_Chart.GetChat().Query(queryCmd);
                if (isGetCoorValue)
                {
                    dbMin = Convert.ToDouble(queryCmd.m_wParam);
                    dbMax = Convert.ToDouble(queryCmd.m_lParam);
                }
            }


            // With no channel selected, the first channel is shown.
            List<BaseChannel> lstChannel = m_Table.GetSelectChannels();
            if (lstChannel.Count == 0)
                lstChannel.Add(m_BaseChannels[0]);
            List<Signal> lstSignal = new List<Signal>();
            if (m_LoadExperimentParam.m_LineType == LineType.RealData)
            {
                foreach (BaseChannel channel in lstChannel)
                {
                    lstSignal.Add(channel.GetSourceSignal());
                }
            }
            else if (m_LoadExperimentParam.m_LineType == LineType.SerialData)
            {
                foreach (BaseChannel channel in lstChannel)
                {
                    var signal = channel.GetSourceSignal();
                    Signal realSignal;
                    // While values are being taken the channel's own signal is shown; otherwise a
                    // sampled serial window uses the source signal in analysis and AssicateSignal
                    // in measurement.
                    if (m_ExpritmentView.IsGetingVaue)
                    {
                        realSignal = signal;
                    }
                    else
                    {
                        if (m_LoadExperimentParam.m_IsSamplingSerialData)
                        {
                            if (m_IsAnalysis)
                            {
                                realSignal = signal;
                            }
                            else
                            {
                                realSignal = signal.AssicateSignal;
                            }
                        }
                        else
                        {
                            // With no sampled serial window, an empty copy carrying only the name,
                            // color and a zero-size buffer is shown, giving an empty curve.
                            realSignal = new Signal();
                            realSignal.InitSignal(signal);
                            realSignal.SetColor(signal.GetColor());
                            realSignal.ChangeSignalName(signal.GetName());
                            realSignal.SetDataBuffer(new DataBuffer(0));
                            realSignal.Reset();
                        }
                    }
                    lstSignal.Add(realSignal);
                }
            }
            else
            {
                foreach (BaseChannel channel in lstChannel)
                {
                    // Other line types show each channel's stat signal.
                    lstSignal.Add(channel.GetStatSignal());
                }
            }
            Chat chat = m_Chart.GetChat();
            // The range handler is detached while curves and axes change, so these edits do not
            // call ChatMaxMinChanged; it is reattached at the end.
            chat.ChatMaxMinChanged -= ChatMaxMinChanged;
            m_Chart.ChangeSelectLine(lstSignal, m_LoadExperimentParam.m_LineType == LineType.GetValueData);
            // Cursor is set to none and auto-scan is turned off before the x range is set.
            ExtFun.SendCmd(m_Chart.GetChat(), OPERATE_ID.OPERATE_CURSORTYPE_CHANGE, CURSOR_TYPE.CURSOR_TYPE_NONE, null);
            ExtFun.SendCmd(m_Chart.GetChat(), (int)Chat_ENUM.CHAT_DATA_DOMAIN_AUTO_SCAN_ENABLE, false, null);
            SetCoorValue(isChangeShowType, isGetCoorValue, dbMin, dbMax, m_BaseChannels[0]);
            chat.ChatMaxMinChanged += ChatMaxMinChanged;
        }

        /// <summary>
        /// 修改serial数据开始位置
        /// </summary>
        public void ChangeStartPos(bool isSet, long getValuePos = 0)
        {
            if (m_BaseChannels.Count == 0)
                return;
            BaseChannel channel = m_BaseChannels[0];
            // When not setting, the first channel's current position replaces the argument.
            if (!isSet)
            {
                string getValueTime = "";
                channel.GetCurrentPosAndTime(out getValuePos, out getValueTime);
            }
            m_LoadExperimentParam.m_IsSamplingSerialData = isSet;
            m_LoadExperimentParam.m_StartSerialSamplePos = getValuePos;
            // The window is 10 seconds long: at 1000 Hz a start of 2000 gives a stop of 12000.
            m_LoadExperimentParam.m_StopSerialSamplePos = getValuePos + (long)(10 * channel.GetSampleFreq());
        }

        /// <summary>
        /// 设置界面坐标值参数
        /// </summary>
        private void SetCoorValue(bool isChangeShowType, bool isGetCoorValue, double dbMin, double dbMax, BaseChannel chn)
        {
            bool isExistData = chn.IsExistData();

            // Serial data turns off x calculation and uses the range from the sample positions.
            if (m_LoadExperimentParam.m_LineType == LineType.SerialData)
            {
                ExtFun.SendCmd(m_Chart.GetChat(), OPERATE_ID.OPERATE_XCALTYPE_CHANGE, CAL_TYPE_X.CAL_TYPE_X_NONE, null);
                ChangeXCoorMinMax(dbMin, dbMax);
            }
            else
            {
                if (m_IsAnalysis)
                {
                    if (m_LoadExperimentParam.m_LineType == LineType.RealData)
                    {
                        // Analysis real data: when the show type changes the whole recording is
                        // shown, otherwise the queried range is kept; without data a 10-second
                        // axis is used.
                        if (isExistData)
                        {
                            if (isChangeShowType)
                            {
                                ChangeXCoorMinMax(0, chn.GetTotalTime());
                            }
                            else
                            {
                                if (isGetCoorValue)
                                {
                                    ChangeXCoorMinMax(dbMin, dbMax);
                                }
                            }
                        }
                        else
                        {
                            //默认10秒的时间长度
                            ChangeXCoorMinMax(0, 10);
                        }
                    }
                    else
                    {
                        // Other line types use the channel's own time span when the show type
                        // changes, data is missing, or no range was queried; otherwise the queried
                        // range is kept.
                        if (isChangeShowType || !isExistData || !isGetCoorValue)
                        {
                            float minTime;
                            float maxTime;
                            chn.GetXMaxMin(out minTime, out maxTime);
                            ChangeXCoorMinMax(minTime.ToDouble(), maxTime.ToDouble());
                        }
                        else
                        {
                            ChangeXCoorMinMax(dbMin, dbMax);
                        }
                    }
                }
                else
                {
                    if (m_LoadExperimentParam.m_LineType == LineType.RealData)
                    {
                        // Measurement real data switches the x axis to relative time and leaves
                        // the range unchanged.
                        ExtFun.SendCmd(m_Chart.GetChat(), OPERATE_ID.OPERATE_XCALTYPE_CHANGE, CAL_TYPE_X.CAL_TYPE_X_TIME_RELATIVELY, null);
                    }
                    else
                    {
                        if (isChangeShowType || !isExistData || !isGetCoorValue)
                        {
                            float minTime;
                            float maxTime;
                            chn.GetXMaxMin(out minTime, out maxTime);
                            ChangeXCoorMinMax(minTime.ToDouble(), maxTime.ToDouble());
                        }
                        else
                        {
                            ChangeXCoorMinMax(dbMin, dbMax);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 修改X轴范围
        /// </summary>
        private void ChangeXCoorMinMax(double minTime, double maxTime)
        {
            ExtFun.SendCmd(m_Chart.GetChat(), OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN, minTime, maxTime);
        }
        #region 保存数据
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="folderPath">文件夹路径</param>
        public bool SaveData(string folderPath, bool isText)
        {
            // The flag picks a text or xlsx file; GetFilePath adds a number so no existing file is
            // overwritten.
            string strSuffix = isText ? ".txt" : ".xlsx";
            string path = GetFilePath(folderPath, MultiLanguage.GetText(38827), strSuffix);
            // The table writes every page, calling RecordValues to build channels for each page.
            bool isSuccess = m_Table.SaveData(path, m_PageSelectView.TotalPageCount, RecordValues);
            bool isSerialSuccess = true;
            // Serial data is exported only when a serial window was sampled and at least one
            // signal is displayed.
            if (m_LoadExperimentParam.m_IsSamplingSerialData)
            {
                List<Signal> lstSignal;
                List<Channel.HardChannel> lstHard;
                GetHardChannelAndSignals(m_LoadExperimentParam.m_DisplayDataType, out lstSignal, out lstHard);
                if (lstSignal.Count > 0)
                {
                    // Start and end seconds are position / frequency of the first signal.
                    double dbStartTime = m_LoadExperimentParam.m_StartSerialSamplePos / lstSignal[0].GetSampleFreq();
                    double dbEndTime = m_LoadExperimentParam.m_StopSerialSamplePos / lstSignal[0].GetSampleFreq();
                    string path2 = GetFilePath(folderPath, MultiLanguage.GetText(38828), strSuffix);
                    isSerialSuccess = ExportSerialData(path2, lstSignal, dbStartTime, dbEndTime);
                }
            }
            // True only when the table save succeeded and the serial export, when made, also
            // succeeded.
            if (isSuccess)
                return isSerialSuccess;
            return false;
        }

        /// <summary>
        /// 导出单次采样数据
        /// </summary>
        /// <param name="filePath">文件名</param>
        /// <param name="lstSignal">链顺通道集合</param>
        /// <param name="dbStartTime">开始时间</param>
        /// <param name="dbEndTime">结束时间</param>
        private bool ExportSerialData(string filePath, List<Signal> lstSignal, double dbStartTime, double dbEndTime)
        {
            bool isSuccess = false;
            ExportParam param = new ExportParam();
            ExportDataPlugin.ExportUserSelTmpParam exportUserSelTmp = new ExportDataPlugin.ExportUserSelTmpParam();
            bool isText = IsText(filePath);
            // Output type is chosen from the file name; values are written with 3 decimals,
            // absolute time and channel numbers, all in one file.
            param.OutputType = isText ? 2 : 0;
            param.IsSaveChannelNumber = true;
            param.DigitalCount = 3;
            param.IsRelativeTime = false;
            param.IsSaveTime = true;
            param.IsSaveInOneFile = true;
            // Horizontal export is used when the parameters are not vertical.
            param.m_IsHorizionExport = !m_LoadExperimentParam.m_IsVertical;

            exportUserSelTmp.m_IsAutoExport = true;
            exportUserSelTmp.m_nInstantIndex = 0;
            exportUserSelTmp.m_dbBeginTime = dbStartTime;
            exportUserSelTmp.m_dbEndTime = dbEndTime;
            exportUserSelTmp.m_IsExteriorSetFileName = true;
            // The given path is used as the file name instead of one chosen by the exporter.
            exportUserSelTmp.m_ExteriorSetFileName = filePath;
            lstSignal.ForEach(F =>
            {
                exportUserSelTmp.m_SaveSignal.Add(F);
            });
            // Any exception from the export is swallowed and reported as false.
            try
            {
                ExportData.Export output = new ExportData.Export();
                isSuccess = output.OutPut(
                    param,
                    exportUserSelTmp,
                    null,
                    m_MainController.GetIProject());
            }
            catch
            {

            }
            return isSuccess;
        }

        /// <summary>
        /// 获取文件路径
        /// </summary>
        private static string GetFilePath(string folderPath, string fileName, string suffix)
        {
            string path = System.IO.Path.Combine(folderPath, fileName + suffix);
            int count = 1;
            // Existing names get a counter: if Name.txt exists, Name-1.txt is tried, then
            // Name-2.txt.
            while (File.Exists(path))
            {
                path = System.IO.Path.Combine(folderPath, fileName + "-" + count.ToString() + suffix);
                count++;
            }
            return path;
        }

        /// <summary>
        /// 是否文本文件
        /// </summary>
        public static bool IsText(string filePath)
        {
            // Matches ".txt" anywhere in the path, not only at the end.
            return filePath.Contains(".txt");
        }
        #endregion

        #region 释放资源

        /// <summary>
        /// Removes the table from the grid, detaches the five handlers added in RefreshMeasureUI,
        /// disposes it and clears the field so later null checks see no table.
        /// </summary>
        private void DisposeCurrentTable()
        {
            if (m_Table != null)
            {
                m_TableGrid.Children.Remove(m_Table);
                m_Table.SelectionChanged -= ChangeSelectLine;
                m_Table.MsGridMouseMoveEvent -= iTable_MouseMoveEvent;
                m_Table.MsGridMouseDownEvent -= iTable_MouseDownEvent;
                m_Table.MsGridMouseUpEvent -= iTable_MouseUpEvent;
                m_Table.MsGridKeyDownEvent -= iTable_KeyDownEvent;
                m_Table.Dispose();
                m_Table = null;
            }
        }

        /// <summary>
        /// Each timer is unsubscribed and stopped; null timers are skipped.
        /// </summary>
        private void DisposeTimer()
        {

            if (m_RefershTimer != null)
            {
                m_RefershTimer.Tick -= m_RefershTimer_Tick;
                m_RefershTimer.Stop();
            }
            if (m_DingShiTimer != null)
            {
                m_DingShiTimer.Tick -= m_DingShiTimer_Tick;
                m_DingShiTimer.Stop();
            }
            if (m_SerialTimer != null)
            {
                m_SerialTimer.Tick -= m_SerialTimer_Tick;
                m_SerialTimer.Stop();
            }
            if (m_AveTimer != null)
            {
                m_AveTimer.Tick -= m_AveTimer_Tick;
                m_AveTimer.Stop();
            }
            if (m_AveSerialTimer != null)
            {
                m_AveSerialTimer.Tick -= m_AveSerialTimer_Tick;
                m_AveSerialTimer.Stop();
            }
         
        }

        /// <summary>
        /// Each channel is disposed and the list emptied; the list object stays the same.
        /// </summary>
        private void DisposeChannels()
        {
            foreach (BaseChannel channel in m_BaseChannels)
            {
                channel.Dispose();
            }
            m_BaseChannels.Clear();
           
        }

        /// <summary>
        /// The chart is removed from its panel, its range handler detached and the chart closed
        /// before the host is disposed; then the table, timers and channels are released.
        /// </summary>
        public void Dispose()
        {
            m_Panel.Controls.Clear();
            if (m_Chart != null)
            {
                Chat chat = m_Chart.GetChat();
                chat.ChatMaxMinChanged -= ChatMaxMinChanged;
                m_Chart.CloseChat();
                m_Chart = null;
            }
            m_Host.Dispose();
            
            DisposeCurrentTable();
            DisposeTimer();
            DisposeChannels();
            RemoveEvent();
        }

        #endregion

        #region 保存参数和临时记录
        /// <summary>
        /// Places a _bak copy beside the file: folder\Result.txt becomes folder\Result_bak.txt.
        /// </summary>
        private string GetBackupFilePath(string filePath)
        {
            string fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);

            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filePath), fileName + "_bak" + Path.GetExtension(filePath));
        }

        /// <summary>
        /// 获取参数或记录文件路径
        /// </summary>
        private bool GetLayOutFilePath(bool isGetParamFileName, out string filePath)
        {
            // Returns false with an empty path when there is no controller, the run path is empty,
            // or its folder is missing; the file itself need not exist.
            bool isSuccess = false;
            filePath = "";
            if (m_MainController != null)
            {
                RunInfo info = m_MainController.GetIProject().GetActiveRunInfo();
                string runPath = info.RunPath;
                if (!string.IsNullOrEmpty(runPath))
                {
                    string folderPath = System.IO.Path.GetDirectoryName(runPath);
                    if (System.IO.Directory.Exists(folderPath))
                    {
                        if (isGetParamFileName)
                        {
                            filePath = System.IO.Path.Combine(folderPath, ParamFileName);
                        }
                        else
                        {
                            filePath = System.IO.Path.Combine(folderPath, ResultFileName);
                        }
                        isSuccess = true;
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 保存参数文件
        /// </summary>
        public void SaveParamFile()
        {
            string paramFilePath;
            bool isSuccess = GetLayOutFilePath(true, out paramFilePath);
            if (!isSuccess)
                return;

            // Any old file is deleted and rewritten: first the parameter layout, then one
            // comma-joined line of balance values, e.g. "1.2" and "3.4" give "1.2,3.4"; an empty
            // list writes an empty line.
            if (File.Exists(paramFilePath))
            {
                File.Delete(paramFilePath);
            }
            StreamWriter writer = new StreamWriter(paramFilePath, false);
            m_LoadExperimentParam.SaveLayOut(writer);
            string str = "";
            for (int i = 0; i < m_lstBalanceResult.Count; i++)
            {
                str += m_lstBalanceResult[i];
                if (i != m_lstBalanceResult.Count - 1)
                    str += ",";
            }
            writer.WriteLine(str);
            writer.Close();
        }

        private void DeleteRecords(List<long> lstIndex)
        {
            string recordFilePath;
            bool isSuccess = GetLayOutFilePath(false, out recordFilePath);
            if (!isSuccess)
                return;
            string backupFilePath = GetBackupFilePath(recordFilePath);

            // Lines whose zero-based index is not in the list are copied to the backup file, which
            // then replaces the record file.
            StreamWriter writer = new StreamWriter(backupFilePath, false);
            StreamReader reader = new StreamReader(recordFilePath);

            long index = 0;
            string str = reader.ReadLine();
            // Reading stops at the first empty line as well as at end of file, the same rule
            // LoadLayOut uses to count records.
            while (!string.IsNullOrEmpty(str))
            {
                if (!lstIndex.Contains(index))
                {
                    writer.WriteLine(str);
                }
                str = reader.ReadLine();
                index++;
            }
            reader.Close();
            reader.Dispose();
            writer.Close();
            writer.Dispose();

            // The original is deleted before the move, because File.Move fails if the target
            // exists.
            File.Delete(recordFilePath);
            File.Move(backupFilePath, recordFilePath);
        }
        /// <summary>
        /// 保存一笔数据
        /// </summary>
        public void SaveRecord(List<SignalValue> lst)
        {
            // An empty record writes nothing, so the file's line count stays in step with the
            // record count.
            if (lst.Count == 0)
                return;
            string recordFilePath;
            bool isSuccess = GetLayOutFilePath(false, out recordFilePath);

            if (!isSuccess)
                return;

            //直接使用追加模式
            StreamWriter writer = new StreamWriter(recordFilePath, true);
            // Opened in append mode, so each call adds lines to the end of the file.
            SignalValue.SaveLayOut(writer, lst);
            writer.Close();
        }

        public void DeleteRecordFile()
        {
            string recordFilePath;
            bool isSuccess = GetLayOutFilePath(false, out recordFilePath);
            if (!isSuccess)
                return;
            // A missing file is not an error.
            if (File.Exists(recordFilePath))
                File.Delete(recordFilePath);
        }

        /// <summary>
        /// 加载界面参数
        /// </summary>
        private void LoadLayOut()
        {
            // Parameters and balance values are reset first, so missing files leave the defaults.
            m_LoadExperimentParam.Reset();
            m_lstBalanceResult.Clear();
            string paramFilePath;
            bool isSuccess = GetLayOutFilePath(true, out paramFilePath);
            if (isSuccess && File.Exists(paramFilePath))
            {
                StreamReader reader = new StreamReader(paramFilePath);
                // LoadLayOut reads its own part of the file; the next line holds the balance
                // values written by SaveParamFile.
                m_LoadExperimentParam.LoadLayOut(reader);
                string str = reader.ReadLine();
                if (!string.IsNullOrEmpty(str))
                {
                    //需要记录每个通道当前的统计值即可
                    string[] strSplit = str.Split(',');
                    foreach (string subStr in strSplit)
                    {
                        m_lstBalanceResult.Add(subStr);
                    }
                }
                reader.Close();
            }
            m_TotalRecordCount = 0;
            string recordFilePath;
            isSuccess = GetLayOutFilePath(false, out recordFilePath);
            if (isSuccess && File.Exists(recordFilePath))
            {
                StreamReader reader = new StreamReader(recordFilePath);
                int count = 0;
                string str = reader.ReadLine();
                // Lines are counted up to the first empty line or end of file, giving the record
                // total.
                while (!string.IsNullOrEmpty(str))
                {
                    count++;
                    str = reader.ReadLine();
                }
                m_TotalRecordCount = count;
                reader.Close();
            }
        }

        /// <summary>
        /// 读取一页数据
        /// </summary>
        private List<List<SignalValue>> ReadRecord(long pageIndex)
        {
            // Page p covers start (p-1)*MaxRowCount to start+MaxRowCount: with 100 per page, page
            // 3 gives 200 and 300.
            long startIndex = (pageIndex - 1) * LoadExperimentParam.MaxRowCount;
            long endIndex = startIndex + LoadExperimentParam.MaxRowCount;
            return ReadRecord(startIndex, endIndex);
        }

        /// <summary>
        /// 读取指定范围的数据
        /// </summary>
        private List<List<SignalValue>> ReadRecord(long startIndex, long endIndex)
        {
            List<List<SignalValue>> lstlst = new List<List<SignalValue>>();
            string recordFilePath;
            bool isSuccess = GetLayOutFilePath(false, out recordFilePath);

            // An empty list is returned when the run folder is unavailable or the file is missing.
            if (!isSuccess)
                return lstlst;

            if (!File.Exists(recordFilePath))
                return lstlst;
            StreamReader reader = new StreamReader(recordFilePath);
            SignalValue.LoadGetValueLayOut(reader, startIndex, endIndex, ref lstlst);
            reader.Close();
            return lstlst;
        }

        /// <summary>
        /// Builds a fresh channel set for one page, used as the table's save callback; the
        /// displayed channels are not touched.
        /// </summary>
        private List<BaseChannel> RecordValues(long pageIndex)
        {
            List<BaseChannel> lstChannel = CreateChannels();
            List<List<SignalValue>> lstlst = ReadRecord(pageIndex);
            AddValue(lstChannel, lstlst);
            return lstChannel;
        }

        #endregion

    }
}
