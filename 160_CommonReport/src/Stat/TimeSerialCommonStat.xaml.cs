/*
 * Builds a statistics table for each selected signal and time window for export, with a live
 * FlowDocument preview. The user checks signals in listBoxSignal, adds or removes WpfTime windows
 * in timeDataGrid and ticks statistic check boxes in statGrid. Each change calls InitTable, which
 * rebuilds the column titles and a blank-valued table through GetTableData and DrawTable. FillData
 * runs GetTableData again with real values computed by SignalData_TimeSerialCommon and hands the
 * rows and titles to the export parameter. SetParam must run before use, because it supplies the
 * project and data preview and attaches the button and check-box handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using ExportDataPlugin;
using ObdeVio;
using System.Collections.ObjectModel;
using PreviewControl;
using System.Windows.Documents;
using System.ComponentModel;

namespace CommonReport.Stat
{
    /// <summary>
    /// Bindable wrapper that pairs a Signal with a check state for the signal list; GetTableData
    /// reads IsChecked and m_Signal.
    /// </summary>
    class WpfSignal : INotifyPropertyChanged
    {
        public Signal m_Signal;
        public List<Signal> m_lstDesSignal;
        private bool _IsChecked;
        private string _SignalName;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        public string SignalName
        {
            get
            {
                return _SignalName;
            }
            set
            {
                _SignalName = value;
                OnPropertyChanged("SignalName");
            }
        }
      
        public WpfSignal()
        {
            m_lstDesSignal = new List<Signal>();
        }
        /// <summary>
        /// Factory used by InitUI; rows start unchecked, so a signal appears in the table only
        /// after the user picks it.
        /// </summary>
        public static WpfSignal CreateWpfSignal(Signal signal)
        {
            WpfSignal w = new WpfSignal();
            w.m_Signal = signal;
            w.SignalName = signal.GetName();
            w.IsChecked = false;
            return w;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// TimeSerialCommonStat.xaml 的交互逻辑
    /// </summary>
    public partial class TimeSerialCommonStat : UserControl, IReport
    {
        /// <summary>
        /// Source of the instant index that GetTableData passes to each time period.
        /// </summary>
        DataPreview m_DataPreview;
        IProject m_Project;

        ObservableCollection<WpfSignal> m_WpfSignals;
        ObservableCollection<WpfTime> m_WpfTimes;
        /// <summary>
        /// Column titles of the current preview; InitTable rebuilds them and FillData copies them,
        /// so export titles match the last preview.
        /// </summary>
        private List<string> lstColumnName;
        /// <summary>
        /// Preview rows keyed by signal; each inner list is one statistic row, holding the
        /// statistic name followed by one cell per valid time window.
        /// </summary>
        private Dictionary<Signal, List<List<string>>> dicValue;
        /// <summary>
        /// Localized statistic names, cached once; GetData compares check box text against these to
        /// choose the statistic.
        /// </summary>
        string m_MaxStr;
        string m_MinStr;
        string m_YouXiaoStr;
        string m_AveStr;
        string m_StandardStr;

        /// <summary>
        /// Styles looked up once; TryFindResource gives null when a key is absent, which leaves the
        /// cells with default styling.
        /// </summary>
        Style ParagraphStyle;
        Style TableCellStyle;

        public TimeSerialCommonStat()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            lstColumnName = new List<string>();
            dicValue = new Dictionary<Signal, List<List<string>>>();
            m_WpfSignals = new ObservableCollection<WpfSignal>();
            listBoxSignal.ItemsSource = m_WpfSignals;
            m_WpfTimes = new ObservableCollection<WpfTime>();
            timeDataGrid.ItemsSource = m_WpfTimes;

            m_MaxStr = MultiLanguage.GetText(1558);
            m_MinStr = MultiLanguage.GetText(1559);
            m_YouXiaoStr = MultiLanguage.GetText(225);
            m_AveStr = MultiLanguage.GetText(1562);
            m_StandardStr = MultiLanguage.GetText(1566);

            ParagraphStyle = TryFindResource("ParagraphStyle") as Style;
            TableCellStyle = TryFindResource("TableCellStyle") as Style;
        }
        

        /// <summary>
        /// Handlers are attached in SetParam rather than in the constructor; SetParam calls
        /// RemoveEvent first so repeated calls do not stack duplicates.
        /// </summary>
        private void AddEvent()
        {
            btnAdd.Click += new RoutedEventHandler(btnAdd_Click);
            btnRemove.Click += new RoutedEventHandler(btnRemove_Click);
            // A single handler on the grid catches clicks from every statistic check box through
            // routed-event bubbling.
            statGrid.AddHandler(CheckBox.ClickEvent,new RoutedEventHandler(StatClick));
        }
        private void RemoveEvent()
        {
            btnAdd.Click -= new RoutedEventHandler(btnAdd_Click);
            btnRemove.Click -= new RoutedEventHandler(btnRemove_Click);
            statGrid.RemoveHandler(CheckBox.ClickEvent, new RoutedEventHandler(StatClick));

        }
        /// <summary>
        /// 增加时间条件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // SetTimeRecordId numbers the new window, and it becomes a column only once
            // IsRightTime accepts its start and end.
            WpfTime wpfTime = new WpfTime();
            m_WpfTimes.Add(wpfTime);
            AddPropertyChangedEvent(wpfTime);
            SetTimeRecordId();
            InitTable();
        }
        /// <summary>
        /// 删除选择的时间条件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if(!(timeDataGrid.SelectedItem is WpfTime))
                return;
            WpfTime wpfTimeTemp = timeDataGrid.SelectedItem as WpfTime;
            // The index is taken before removal so that the row now at that position, or else the
            // last row, can be selected afterwards.
            int index = m_WpfTimes.IndexOf(wpfTimeTemp) ;
            RemovePropertyChangedEvent(wpfTimeTemp);
            m_WpfTimes.Remove(wpfTimeTemp);
            SetTimeRecordId();
            SetDefaultSelectItem(index);
            InitTable();
        }
        /// <summary>
        /// 增加WpfTime 属性更改的响应事件
        /// </summary>
        /// <param name="wpfTime"></param>
        private void AddPropertyChangedEvent(WpfTime wpfTime)
        {
            if (wpfTime != null)
            {
                wpfTime.PropertyChanged+=
                    new PropertyChangedEventHandler(wpfTime_PropertyChanged);
            }
        }
        /// <summary>
        /// 去掉WpfTime 属性更改的响应事件
        /// </summary>
        /// <param name="wpfTime"></param>
        private void RemovePropertyChangedEvent(WpfTime wpfTime)
        {
            if (wpfTime != null)
            {
                wpfTime.PropertyChanged -=
                    new PropertyChangedEventHandler(wpfTime_PropertyChanged);
            }
        }

        /// <summary>
        /// Only start or end edits change the columns, so changes to other WpfTime properties leave
        /// the table alone.
        /// </summary>
        void wpfTime_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string eventName = e.PropertyName;
            switch (eventName)
            {
                case "StartTime":
                case "EndTime":
                    InitTable();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 设置默认选择的行
        /// </summary>
        /// <param name="index"></param>
        private void SetDefaultSelectItem(int index)
        {
            // Steps the index down until it falls inside the list. Example: removing the last of
            // three rows gives index 2 and count 2, so index becomes 1 and the new last row is
            // selected. Removing the only row leaves index -1, and nothing is selected.
            for (; m_WpfTimes.Count <= index;index -- )
            {

            }
            if (m_WpfTimes.Count > 0 && m_WpfTimes.Count > index)
            {
                WpfTime wpfTime = m_WpfTimes[index];
                timeDataGrid.SelectedItem = wpfTime;
            }
        }
        /// <summary>
        /// 设置时间条件中Id字段为行序列值
        /// </summary>
        private void SetTimeRecordId()
        {
            // Ids follow row order starting at 1, so the remaining rows are renumbered without
            // gaps after a removal.
            for (int i = 0; i < m_WpfTimes.Count; i++)
            {
                m_WpfTimes[i].Id = (i + 1);
            }
        }


        void StatClick(object sender, RoutedEventArgs e)
        {
            InitTable();
        }
        void SignalClick(object sender, RoutedEventArgs e)
        {
            InitTable();
        }
        

        #region IReport 成员

        /// <summary>
        /// Also discards any earlier signals, windows and table before loading the new project.
        /// </summary>
        public void SetParam(IProject _IProject, CommonChart commonChart, DataPreview dataPreview)
        {
            RemoveEvent();
            m_DataPreview = dataPreview;
            m_Project = _IProject;
            InitUI();
            AddEvent();
        }
        private void InitUI()
        {
            m_WpfSignals.Clear();
            ClearWpfTimes();
            ClearTable();
            // Asks the project for active-run signals of type 1; the list stays empty when none
            // are returned.
            List<int> types = new List<int>() { 1 };
            List<Signal> signals=new List<Signal>();
            m_Project.FindActiveRunSignal(types,ref signals,true,false);
            if(signals==null||signals.Count==0)
                return;
            foreach (Signal signal in signals)
            {
                WpfSignal wpfSignal = WpfSignal.CreateWpfSignal(signal);
                m_WpfSignals.Add(wpfSignal);
            }
        }

        /// <summary>
        /// Detaches handlers before clearing, so discarded windows no longer trigger InitTable.
        /// </summary>
        private void ClearWpfTimes()
        {
            foreach (WpfTime wpfTime in m_WpfTimes)
            {
                RemovePropertyChangedEvent(wpfTime);
            }
            m_WpfTimes.Clear();
        }
        /// <summary>
        /// 清除表格内容
        /// </summary>
        private void ClearTable()
        {
            statTable.Columns.Clear();
            rowGroup.Rows.Clear();
            lstColumnName.Clear();
            dicValue.Clear();
        }

        /// <summary>
        /// The first two titles head the signal-name and statistic columns, followed by one
        /// "start~end" title per valid window. Example: windows 1~2 and 2~3 valid plus one invalid
        /// window give four titles. GetTableData uses the same IsRightTime filter, so every row has
        /// as many cells as there are titles.
        /// </summary>
        private void InitTable()
        {
            ClearTable();
            lstColumnName.Add(MultiLanguage.GetText(26413));
            lstColumnName.Add(MultiLanguage.GetText(26414));
            foreach (WpfTime wpfTime in m_WpfTimes)
            {
                if (wpfTime.IsRightTime())
                    lstColumnName.Add(wpfTime.StartTime.ToString() + "~"
                        + wpfTime.EndTime.ToString());
            }
            // False fills every value cell with an empty string, so the preview shows the layout
            // only and computes no statistics.
            GetTableData(ref dicValue,false);
            DrawTable();
        }
        /// <summary>
        /// 绘制表格
        /// </summary>
        private void DrawTable()
        {
            // Empty data, meaning no checked signal, window or statistic, leaves the table blank
            // with no header row.
            if (dicValue.Count == 0)
                return;
            int colCount = lstColumnName.Count;
            for (int i = 0; i < colCount; i++)
            {
                TableColumn column = new TableColumn();
                statTable.Columns.Add(column);
            }

            TableRow rowTitle = new TableRow();
            for (int i = 0; i < colCount; i++)
            {
                rowTitle.Cells.Add(CreateTableCell(1,lstColumnName[i]));
            }
            rowGroup.Rows.Add(rowTitle);

            foreach (Signal s in dicValue.Keys)
            {
                for (int i = 0; i < dicValue[s].Count; i++)
                {
                    TableRow row = new TableRow();
                    if (i == 0)
                    {
                        // The signal-name cell spans all of that signal's statistic rows. With Max
                        // and Min checked it has RowSpan 2, and the second row starts at the
                        // statistic column.
                        row.Cells.Add(CreateTableCell(dicValue[s].Count,s.GetName()));
                    }
                    List<string> lstValue = dicValue[s][i];
                    foreach (string v in lstValue)
                    {
                        row.Cells.Add(CreateTableCell(1,v));
                    }
                    rowGroup.Rows.Add(row);
                }
            }
        }

        private TableCell CreateTableCell(int rowSpan, string str)
        {
            TableCell cell = new TableCell();
            cell.Style = TableCellStyle;
            cell.RowSpan = rowSpan;
            Paragraph p = new Paragraph();
            p.Style = ParagraphStyle;
            p.Inlines.Add(CreateaRun(str));
            cell.Blocks.Add(p);
            return cell;
        }

        private Run CreateaRun(string str)
		{
            Run run = new Run();
            run.Text = str;
            return run;
		}
        /// <summary>
        /// 根据统计类型返回相应值
        /// </summary>
        /// <param name="timedata"></param>
        /// <param name="statStr"></param>
        /// <returns></returns>
        private float GetData(TimeData timedata, string statStr)
        { 
            float statValue=0f;
            if(statStr==m_MaxStr)
            {
                statValue = timedata.m_Max;
            }
            else if(statStr==m_MinStr)
            {
                statValue = timedata.m_Min;
            }
            else if(statStr==m_YouXiaoStr)
            {
                statValue = timedata.m_YouXiao;
            }
            else if(statStr==m_AveStr)
            {
                statValue = timedata.m_Ave;
            }
            else if(statStr==m_StandardStr)
            {
                statValue = timedata.m_Standard;
            }
            return statValue;
        }
        /// <summary>
        /// 获得统计方式：最大值，最小值，。。。
        /// </summary>
        /// <returns></returns>
        private List<string> GetStatType() 
        {
            List<string> lstStatStr = new List<string>();

            // Treats every child of statGrid as a CheckBox; GetData finds a value only when the
            // Content text equals one of the cached localized names.
            foreach (CheckBox cb in statGrid.Children)
            {
                if (cb.IsChecked.Value)
                    lstStatStr.Add(cb.Content.ToString());
            }
            return lstStatStr;
        }
        
        /// <summary>
        /// Appends rows to dicTempValue: for each checked signal, one row per checked statistic,
        /// holding the statistic name and one cell per valid window. Adds nothing when no signal,
        /// window or statistic is selected.
        /// </summary>
        private void GetTableData(ref Dictionary<Signal, List<List<string>>> dicTempValue, bool isNeedValue)
        {
            //获得所有选择的信号 
            List<Signal> lstSignal=m_WpfSignals.Where(s => s.IsChecked)
                .Select(s => s.m_Signal).ToList();
            if (lstSignal == null||lstSignal.Count==0)
                return;
            if (m_WpfTimes.Count == 0)
                return;
            List<string> lstStat=GetStatType();
            if (lstStat == null||lstStat.Count==0)
                return;
            // Read once, so every window of every signal is computed against the same instant
            // index.
            int currentIndex = m_DataPreview.GetIntantIndex();
            foreach (Signal signal in lstSignal)
            {
                if (!dicTempValue.ContainsKey(signal))
                {
                    List<List<string>> lstListString = new List<List<string>>();
                    //分条件统计结果格式
                    //   时间条件  时间条件  时间条件
                    //信号名称  Max 1s-2s  Max 2s-3s
                    //信号名称  Min 1s-2s  Min 2s-3s
                    //信号名    统计类型 对应统计值
                    dicTempValue.Add(signal, lstListString);
                }
                SignalData_TimeSerialCommon data = null;
                if (isNeedValue)
                {
                    // Each signal gets its own calculator, and every valid window is registered
                    // with it before any value is read.
                    data = new SignalData_TimeSerialCommon(signal);
                    //时间条件
                    foreach (WpfTime wpfTime in m_WpfTimes)
                    {
                        if (wpfTime.IsRightTime())
                        {
                            data.AddTimePeriod(currentIndex,wpfTime.StartTime, wpfTime.EndTime);
                        }
                    }
                }
                
                //统计方式
                foreach (string lstr in lstStat)
                {
                    List<string> lstValue = new List<string>();
                    lstValue.Add(lstr);
                    //时间条件
                    foreach (WpfTime wpfTime in m_WpfTimes)
                    {
                        if (wpfTime.IsRightTime())
                        {
                            if (isNeedValue)
                            {
                                float fStartTime = wpfTime.StartTime;
                                float fEndTime = wpfTime.EndTime;
                                TimeData timeData = data.GetData(fStartTime, fEndTime);
                                // When GetData returns null an empty cell is added, so the row
                                // keeps one cell per time-window column.
                                if (timeData != null)
                                {
                                    float value = GetData(timeData, lstr);
                                    lstValue.Add(value.ToString());
                                }
                                else
                                {
                                    lstValue.Add("");
                                }
                            }
                            else
                            {
                                lstValue.Add("");
                            }
                        }
                    }
                    dicTempValue[signal].Add(lstValue);
                }
            }
            
        }

        /// <summary>
        /// Computes real values into a fresh dictionary, leaving the preview's dicValue untouched.
        /// It succeeds only when at least one signal produced rows, and the titles come from the
        /// last InitTable.
        /// </summary>
        public bool FillData(ExportUserSelTmpParam param)
        {
            bool isSuccess=false;
            Dictionary<Signal, List<List<string>>> dicTempValue = new Dictionary<Signal,List<List<string>>>();
            GetTableData(ref dicTempValue, true);
            if (dicTempValue.Count > 0)
            {
                param.dicValue = dicTempValue;
                param.lstColumnName = new List<string>(lstColumnName);
                isSuccess = true;
            }
            return isSuccess;
        }

        public void Dispose()
        {
            // Detaches the button and statistic handlers that SetParam attached.
            RemoveEvent();
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        #endregion
    }
}
