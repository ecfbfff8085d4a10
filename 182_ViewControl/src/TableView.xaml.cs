/*
 * Shows a grouped table of maximum and average statistics for computed acceleration signals, with
 * one value column per checked speed level, optionally grouped under line headers. AddChannel and
 * RemoveChannel keep dicSourceDes, which maps each super-sample source signal to its computed
 * destination signals; AddLine and RemoveLine keep lstLine sorted by line index. Each change calls
 * SetRecords, which first fills lstStatValue with raw statistics from StableInfo and then builds
 * one WpfRecord row per source, destination and statistic by looking values up in that cache;
 * InitUI then rebuilds the header grids and DataGrid columns. SetParam has to run before channels
 * or lines are added, because those paths dereference the stable view and stable info. The value
 * columns, the speed headers and each row's WpfValues list all follow the same order: line by line
 * in lstLine order, then checked speeds within a line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Common;
using System.Collections.ObjectModel;
using Channel;
using FenbeVel;
using ObdeVio;
using System.Windows.Forms;
using RunGongliLine;
using System.Diagnostics;
using Algorithm;
using Display;

namespace ViewControl
{
    /// <summary>
    /// TableView.xaml 的交互逻辑
    /// </summary>
    public partial class TableView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Line index written into statistics when the stable view is not using lines, so both
        /// modes share the same GetStatValue lookup key.
        /// </summary>
        private const int LineId_NotUseXianKuang = -1;  //不用线路的临时线路ID

        /// <summary>
        /// Selected lines, kept sorted ascending by LineIndex through Sort; each line's checked
        /// speeds become value columns in this order.
        /// </summary>
        private List<WpfInfo> lstLine;                  //线路中包含的速度的样式

        /// <summary>
        /// When a source already has entries, FillDictionary keeps at most one destination of each
        /// kind, in the order maximum, stable index, weighted.
        /// </summary>
        private Dictionary<Signal, List<Signal>> dicSourceDes;       //通道Map, Key为样本信号，Value为计算出来的目标信号列表

        /// <summary>
        /// Read by Convert for every shown value; ChangeDigital changes it and reformats the values
        /// already shown.
        /// </summary>
        private int m_Digital = 3;              //小数点保留位数

        /// <summary>
        /// GetSpeedWidth uses this as the lower bound of a speed column width, not as an upper
        /// bound.
        /// </summary>
        private int MaxSpeedWidth = 50;         //速度的最大宽度
        /// <summary>
        /// Overwritten in the constructor by the XAML column width; GetSpeedWidth subtracts it from
        /// the control width, and the label columns of both header rows use it.
        /// </summary>
        private double ConstWidth = 210;        //歧路和速度的固定宽度

        /// <summary>
        /// SetTrainName replaces this with the first non-empty CarNumber parameter of a destination
        /// signal, falling back to this same default text.
        /// </summary>
        private string trainName = MultiLanguage.GetText(3713);         //车号，默认为空

        /// <summary>
        /// GetIsMax compares row labels against this text, so the label decides whether a row reads
        /// maximum or average values.
        /// </summary>
        private string maxStr = MultiLanguage.GetText(5133);        //数据类型

        /// <summary>
        /// The order fixes the rows for each destination signal: the maximum row first, then the
        /// average row.
        /// </summary>
        private List<string> lstStat;                               //数据类型列表，包含最大值、平均值
        /// <summary>
        /// Bound through the grouped view from GetDisplayList; SetRecords clears and rebuilds it
        /// completely.
        /// </summary>
        private ObservableCollection<WpfRecord> Records;            //数据列表
        /// <summary>
        /// Raw, unrounded statistics keyed by line, speed, destination signal and max flag; rows
        /// receive clones from it, and ChangeDigital reformats from it.
        /// </summary>
        private List<StatValue> lstStatValue;                       //最大值和平均值列表

        IMainController m_MainController;                           //主接口

        StableView m_StableView;                                    //主视图

        private StableInfo m_StableInfo;

        /// <summary>
        /// Used only by the non-line statistics path in FillStatValues_NotUseLine; set through
        /// SetRunSpeedSignal.
        /// </summary>
        private Signal m_SpeedSignal;

        public TableView()
        {
            InitializeComponent();

            // Read after InitializeComponent so the XAML column already exists.
            ConstWidth = standardColumn.Width.Value;

            Init();
            // The table is built again once the control is loaded.
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
        }

        /// <summary>
        /// Must be called before AddChannel, AddLine, RemoveLine or Fresh, which dereference the
        /// stable view and stable info; InitUI reads the chart style from the controller.
        /// </summary>
        public void SetParam(IMainController _MainController, StableView _StableView, StableInfo _StableInfo)
        {
            m_MainController = _MainController;
            m_StableView = _StableView;
            m_StableInfo = _StableInfo;
        }

        #region 初始化
        /// <summary>
        /// Called once from the constructor. Two labels go into lstStat, so every destination
        /// signal produces exactly two rows.
        /// </summary>
        private void Init()
        {
            lstStatValue = new List<StatValue>();
            Records = new ObservableCollection<WpfRecord>();
            lstLine = new List<WpfInfo>();
            dicSourceDes = new Dictionary<Signal, List<Signal>>();

            lstStat = new List<string>();
            lstStat.Add(maxStr);
            lstStat.Add(MultiLanguage.GetText(3715));           //数据类型: 平均值
        }
        #endregion

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            InitUI();
        }

        #region 表格构建
        #region DataGrid构建
        /// <summary>
        /// 获取列表总列数
        /// </summary>
        /// <returns></returns>
        private int GetSpeedCount()
        {
            // Counts value columns. In line mode the checked speeds of every line are summed, so
            // lines with 3 and 2 checked speeds give 5; otherwise the stable view's checked speeds
            // are counted.
            int iCount = 0;
            bool isUseLine = m_StableView.IsUseLine();
            if (isUseLine)
            {
                foreach (WpfInfo lineInfo in lstLine)
                {
                    if (lineInfo == null)
                    {
                        continue;
                    }
                    List<WpfInfo> lstSpeed = lineInfo.GetCheckSpeeds();
                    iCount += lstSpeed.Count;
                }
            }
            else
            { 
                 List<WpfInfo> lstSpeed = m_StableView.GetCheckSpeeds();
                 if (lstSpeed != null)
                 {
                     iCount += lstSpeed.Count;
                 }
            }
            return iCount;
        }

        /// <summary>
        /// 获取显示数据列表
        /// </summary>
        /// <returns></returns>
        private ListCollectionView GetDisplayList()
        {
            // Groups rows by source name, output type and statistic label; a new view over the
            // same Records is created on each call, in InitUI and in OutPut.
            ListCollectionView dataView = new ListCollectionView(Records)
            {
                GroupDescriptions =
                {
                    new PropertyGroupDescription("RecordName"),
                    new PropertyGroupDescription("OutPutName"),
                    new PropertyGroupDescription("StatName")
                }
            };
            return dataView;

        }
        #endregion DataGrid构建
        #endregion 表格构建

        /// <summary>
        /// 设置默认值
        /// </summary>
        public void SetDefautlValues()
        {
            if (Records == null || Records.Count == 0)
            {
                return;
            }

            foreach (WpfRecord record in Records)
            {
                record.SetDefautlValues();
            }
        }

        /// <summary>
        /// 检测信号源
        /// </summary>
        /// <param name="signal">信号源</param>
        /// <returns></returns>
        public Signal CheckSignal(Signal signal)
        {
            // Finds the registered destination that sits under the same super-sample source and
            // carries the same kind flag as the given signal. The result is null when the signal
            // has no such ancestor, the ancestor is not registered, or no kind matches.
            Signal otherSignal = null;

            Signal sourceSignal = GetSourceSignal(signal, (int)(Meter.SIGNAL_DEFINE.SIGNAL_SUPER_SAMPLE));           //找到超级采样的父目标信号、用于查找转速0的信号
            if (sourceSignal == null)
            {
                return otherSignal;
            }

            if (!dicSourceDes.ContainsKey(sourceSignal))
            {
                return otherSignal;
            }

            List<Signal> lstSignal = dicSourceDes[sourceSignal];

            foreach (Signal otherDesSignal in lstSignal)
            {
                // The first match wins; if the given signal is itself registered, it can return
                // itself.
                if (IsTheSignal(otherDesSignal, "IsStableIndex") && IsTheSignal(signal, "IsStableIndex"))
                {
                    otherSignal = otherDesSignal;
                    break;
                }
                else if (IsTheSignal(otherDesSignal, "IsAccelerationMax") && IsTheSignal(signal, "IsAccelerationMax"))
                {
                    otherSignal = otherDesSignal;
                    break;
                }
                else if (IsTheSignal(otherDesSignal, "IsAccelerationVir") && IsTheSignal(signal, "IsAccelerationVir"))
                {
                    otherSignal = otherDesSignal;
                    break;
                }
            }
            return otherSignal;
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void Fresh()
        {
            // Rows have to be rebuilt before the UI, because InitUI reads Records and the
            // statistics cache.
            SetRecords();
            InitUI();
        }

        /// <summary>
        /// 初始化UI控件
        /// </summary>
        public void InitUI()
        {
            // Everything is cleared at the start of each build, so repeated calls never stack
            // headers or columns.
            trainLinesGrid.Children.Clear();
            speedGrid.Children.Clear();
            trainLinesGrid.ColumnDefinitions.Clear();
            speedGrid.ColumnDefinitions.Clear();
            recordDataGrid.Columns.Clear();

            recordDataGrid.ItemsSource = GetDisplayList();

            trainNameColumn.Content = trainName;            //设置车号


            //设置风格
            StyleParamter param = null;
            if (m_MainController != null)
            {
                param = m_MainController.GetChartStyle().GetStyle().Clone();
            }
            // Applied before the early returns, so the background and the fixed headers get styled
            // even when the table stays empty.
            SetStyleParam(param);


            // Each of these returns leaves only the cleared grids and the train name header: no
            // rows, no channels, no checked speeds, or line mode with no lines.
            if (Records == null || Records.Count == 0)
            {
                return;
            }


            if (dicSourceDes.Count == 0 || GetSpeedCount() == 0)
            {
                return;
            }

            bool isUseLine = m_StableView.IsUseLine();
            if (isUseLine && (lstLine.Count == 0))
            {
                return;
            }

            if (isUseLine)
            {
                //-------构建线路名称的表头
                trainLinesGrid.ColumnDefinitions.Add(CreateColumnDefinition(new GridLength(ConstWidth, GridUnitType.Pixel)));
                // Column 0 of the line header row has the fixed width and the label text 3705;
                // line headers start at column 1.
                DataGridColumnHeader columnHeader_TrainLineName = CreateDataGridColumnHeader(MultiLanguage.GetText(3705));     //歧路
                trainLinesGrid.Children.Add(columnHeader_TrainLineName);
                columnHeader_TrainLineName.SetValue(Grid.ColumnProperty, 0);

                int index = 0;
                //-------构建线路名称的表头
                for (int i = 0; i < lstLine.Count; i++)
                {
                    WpfInfo lineInfo = lstLine[i];
                    List<WpfInfo> lstSpeed = lineInfo.GetCheckSpeeds();
                    // Lines with no checked speeds get no header, so index counts only shown lines
                    // and stays aligned with the speed columns below.
                    if (lstSpeed == null || lstSpeed.Count == 0)
                    {
                        continue;
                    }
                    // A line header spans its speed columns: 3 checked speeds at 100 pixels each
                    // give a 300-pixel header.
                    trainLinesGrid.ColumnDefinitions.Add(CreateColumnDefinition(new GridLength(GetTrainLineWidth(lineInfo), GridUnitType.Pixel)));

                    DataGridColumnHeader columnHeader_TrainLine = CreateDataGridColumnHeader(lineInfo.Name);
                    trainLinesGrid.Children.Add(columnHeader_TrainLine);
                    columnHeader_TrainLine.SetValue(Grid.ColumnProperty, index + 1);
                    index++;
                }
            }

            bool bexist = IsExistSpeed();
            //-------构建速度的字段名称的表头
            if (bexist)
            {
                speedGrid.ColumnDefinitions.Add(CreateColumnDefinition(new GridLength(ConstWidth, GridUnitType.Pixel)));
                DataGridColumnHeader columnHeader_Speed = CreateDataGridColumnHeader(MultiLanguage.GetText(3714));
                speedGrid.Children.Add(columnHeader_Speed);
                columnHeader_Speed.SetValue(Grid.ColumnProperty, 0);
            }  

            //-------构建速度值的表头
            if (isUseLine)
            {
                // Speed headers start at column 1, after the fixed label column. speedIndex
                // carries over between lines, so the columns run line by line in lstLine order.
                int speedIndex = 1;
                for (int i = 0; i < lstLine.Count; ++i)
                {
                    // Speeds also holds unchecked entries; AddSpeedColumnHeaders skips them, which
                    // matches the checked-only lists used for rows and widths.
                    var lineSpeeds = lstLine[i].Speeds;
                    AddSpeedColumnHeaders(lineSpeeds.ToList(), ref speedIndex);
                }
            }
            else
            {
                int speedIndex = 1;
                List<WpfInfo> lstSpeed = m_StableView.GetCheckSpeeds();
                AddSpeedColumnHeaders(lstSpeed, ref speedIndex);
            }

            //-------构建数据记录列表
            int RealSpeedCount = GetSpeedCount();
            double width = GetSpeedWidth();
            for (int i = 0; i < RealSpeedCount; i++)
            {
                recordDataGrid.Columns.Add(CreateDataGridTemplateColumn("WpfValues[" + i.ToString() + "].m_fltVal", new DataGridLength(width, DataGridLengthUnitType.Pixel)));
            }

            // Applied a second time so the headers created above also get the border brush.
            SetStyleParam(param);
        }

        private bool IsExistSpeed()
        {
            // Reports whether any checked speed exists; in line mode the search stops at the first
            // line that has one.
            bool bExist = false;
            bool isUseLine = m_StableView.IsUseLine();
            if (isUseLine)
            {
                for (int i = 0; i < lstLine.Count; ++i)
                {
                    List<WpfInfo> lstSpeed = lstLine[i].GetCheckSpeeds();
                    if (lstSpeed.Count > 0)
                    {
                        bExist = true;
                        break;
                    }
                }
            }
            else
            {
                List<WpfInfo> lstSpeed = m_StableView.GetCheckSpeeds();
                if (lstSpeed.Count > 0)
                {
                    bExist = true;
                }
            }
            return bExist;
        }

        /// <summary>
        /// Appends one header per checked speed at column speedIndex onward and advances
        /// speedIndex, so the caller can keep numbering across lines.
        /// </summary>
        private void AddSpeedColumnHeaders(List<WpfInfo> lstSpeed, ref int speedIndex)
        {
            double width = GetSpeedWidth();
            for (int j = 0; j < lstSpeed.Count; j++)
            {
                WpfInfo info = lstSpeed[j];
                if (!info.IsCheck)
                {
                    continue;
                }
                speedGrid.ColumnDefinitions.Add(CreateColumnDefinition(new GridLength(width, GridUnitType.Pixel)));
                DataGridColumnHeader columnHeader_Speed = CreateDataGridColumnHeader(info.Name.ToString());
                speedGrid.Children.Add(columnHeader_Speed);
                columnHeader_Speed.SetValue(Grid.ColumnProperty, speedIndex);
                ++speedIndex;
            }
        }

        /// <summary>
        /// Width of a line header: checked speed count times the shared speed column width.
        /// </summary>
        private double GetTrainLineWidth(WpfInfo info)
        {
            double width = GetSpeedWidth();
            int speedCount = info.GetCheckSpeeds().Count;
            double trainLineWith = speedCount * width;
            return trainLineWith;
        }

        private double GetSpeedWidth()
        {
            // Example: with ActualWidth 710, ConstWidth 210 and 5 speeds, each column is 100. With
            // 20 speeds the width would be 25, so it is raised to 50. If the control has no width
            // yet, the default 100 is kept.
            double speedWidth = 100;
            double totalWidth = this.ActualWidth - this.ConstWidth;       //除去分区和速度名称这两列的宽度
            if (totalWidth > 0)
            {
                int RealSpeedCount = GetSpeedCount();
                speedWidth = totalWidth / RealSpeedCount;
            }
            if (speedWidth < MaxSpeedWidth)
            {
                speedWidth = MaxSpeedWidth;
            }

            return speedWidth;
        }

        #region 构建DataGrid宽列构建
        /// <summary>
        /// 构建列表的表头
        /// </summary>
        /// <param name="headerStr"></param>
        /// <returns></returns>
        private DataGridColumnHeader CreateDataGridColumnHeader(string headerStr)
        {
            // The header is created bare; SetStyleParam sets its border brush afterwards.
            DataGridColumnHeader header = new DataGridColumnHeader
            {
                Content = headerStr,
            };

            return header;
        }

        private ColumnDefinition CreateColumnDefinition(GridLength gridLength)
        {
            ColumnDefinition definition = new ColumnDefinition();
            definition.Width = gridLength;
            return definition;
        }
        #endregion 构建DataGrid宽列构建

        #region 构建DataGrid的列
        /// <summary>
        /// 创建表格列
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        /// <param name="width">列宽</param>
        /// <returns></returns>
        private DataGridTemplateColumn CreateDataGridTemplateColumn(string propertyName, DataGridLength width)
        {
            // The path indexes into the row's WpfValues list, for example WpfValues[2].m_fltVal
            // for the third value column.
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding(propertyName);
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.Mode = BindingMode.TwoWay;

            DataGridTemplateColumn col = new DataGridTemplateColumn()
            {
                Width = width,
                CellTemplate = CreateCellTemplate(binding),
            };

            return col;
        }

        /// <summary>
        /// 创建单元格模块.
        /// </summary>
        /// <param name="binding">绑定参数</param>
        /// <returns></returns>
        private DataTemplate CreateCellTemplate(System.Windows.Data.Binding binding)
        {
            // Each cell is a TextBlock, centered both ways, that shows the bound string.
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(TextBlock));
            factory.SetBinding(TextBlock.TextProperty, binding);
            factory.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
            factory.SetValue(TextBlock.HorizontalAlignmentProperty, System.Windows.HorizontalAlignment.Center);

            DataTemplate template = new DataTemplate { VisualTree = factory };//设置视图对应factory
            return template;

        }
        #endregion 构建DataGrid的列

        /// <summary>
        /// Compares with the localized maximum label; any other label counts as an average row.
        /// </summary>
        private bool GetIsMax(string statStr)
        {
            bool value = false;
            if (statStr == maxStr)
            {
                value = true;
            }
            return value;
        }

        /// <summary>
        /// Null or empty text is treated as zero, so a missing statistic shows as zero with
        /// m_Digital decimals. Other text is parsed to float and formatted with m_Digital decimals,
        /// for example 1.23456 with 3 digits gives 1.235.
        /// </summary>
        private string Convert(string fltVal)
        {
            if (string.IsNullOrEmpty(fltVal))
            {
                fltVal = "0";
            }
            return ObdeVio.ExtFun.ToString(ObdeVio.ExtFun.ToFloat(fltVal), m_Digital, "f");
        }

        private void SetRecords()
        {
            // The statistics cache is refilled before the rows in each branch, because the rows
            // read their values from it.
            Records.Clear();

            bool isUseLine = m_StableView.IsUseLine();
            if (isUseLine)
            {
                FillStatValues_UseLine();
                FillRecords_UseLine();
            }
            else
            {
                FillStatValues_NotUseLine();
                FillRecords_NotUseLine();
            }

        }
        /// <summary>
        /// Builds one row per source, destination and statistic label. Each row then gets one value
        /// per checked speed of every line, in lstLine order.
        /// </summary>
        private void FillRecords_UseLine()
        {
            foreach (Signal sourceSignal in dicSourceDes.Keys)
            {
                string sourceType = sourceSignal.GetName();

                List<Signal> lstDesSignal = dicSourceDes[sourceSignal];
                foreach (Signal desSignal in lstDesSignal)
                {
                    string outPutType = GetOutPutType(sourceSignal, desSignal);         //输出类型，比如 1/3倍频程

                    foreach (string statName in lstStat)
                    {
                        //------------------构建一行数据--------------------
                        WpfRecord record = WpfRecord.CreateWpfRecord(sourceSignal, sourceType, outPutType, statName);
                        Records.Add(record);
                        //------------------构建一行数据--------------------

                        bool isMax = GetIsMax(statName);                //是否为“最大值”
                        for (int i = 0; i < lstLine.Count; i++)
                        {
                            WpfInfo info = lstLine[i];

                            LineInfo lineInfo = info.m_LineInfo;
                            int lineIndex = lineInfo.LineIndex;

                            List<WpfInfo> lstSpeed = info.GetCheckSpeeds();
                            if (lstSpeed == null || lstSpeed.Count == 0)
                            {
                                continue;
                            }

                            for (int j = 0; j < lstSpeed.Count; j++)
                            {
                                WpfInfo speedInfo = lstSpeed[j];
                                // Speed names are parsed the same way here and in
                                // FillStatValues_UseLine, so the exact float comparison in
                                // GetStatValue matches.
                                float fltSpeed = ObdeVio.ExtFun.ToFloat(speedInfo.Name);
                                // A combination with no cached statistic returns an empty
                                // StatValue, which Convert shows as zero.
                                StatValue statValue = GetStatValue(lineIndex, fltSpeed, desSignal, isMax);
                                // Only the clone is formatted; the cache keeps the raw text for
                                // ChangeDigital.
                                statValue.m_fltVal = Convert(statValue.m_fltVal);
                                record.WpfValues.Add(statValue);
                            }
                        }
                    }
                }
            }
        }

        private void FillRecords_NotUseLine()
        {
            // With no checked speeds no rows are built at all, so InitUI stops at its Records
            // check.
            List<WpfInfo> lstSpeed = m_StableView.GetCheckSpeeds();
            if (lstSpeed == null || lstSpeed.Count == 0)
            {
                return;
            }
            foreach (Signal sourceSignal in dicSourceDes.Keys)
            {
                string sourceType = sourceSignal.GetName();

                List<Signal> lstDesSignal = dicSourceDes[sourceSignal];
                foreach (Signal desSignal in lstDesSignal)
                {
                    string outPutType = GetOutPutType(sourceSignal, desSignal);         //输出类型，比如 1/3倍频程

                    foreach (string statName in lstStat)
                    {
                        //------------------构建一行数据--------------------
                        WpfRecord record = WpfRecord.CreateWpfRecord(sourceSignal, sourceType, outPutType, statName);
                        Records.Add(record);


                        bool isMax = GetIsMax(statName);                //是否为“最大值”
                        for (int j = 0; j < lstSpeed.Count; j++)
                        {
                            WpfInfo speedInfo = lstSpeed[j];
                            float fltSpeed = ObdeVio.ExtFun.ToFloat(speedInfo.Name);
                            // Looks values up under the -1 line key that FillStatValues_NotUseLine
                            // writes.
                            StatValue statValue = GetStatValue(LineId_NotUseXianKuang, fltSpeed, desSignal, isMax);
                            statValue.m_fltVal = Convert(statValue.m_fltVal);
                            record.WpfValues.Add(statValue);
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// 统计数据列表
        /// </summary>
        private void FillStatValues_UseLine()
        {
            // Statistics are computed per line only when StableInfo reports curve mileage for that
            // line. For each checked speed, the mileage segments at that speed level are fetched,
            // and each destination's maximum and average over them are cached.
            lstStatValue.Clear();

            if (lstLine == null || lstLine.Count == 0)
            {
                return;
            }

            foreach (WpfInfo info in lstLine)
            {
                if (info == null)
                {
                    continue;
                }

                int lineIndex = info.m_LineInfo.LineIndex;

                // Lines without mileage, and speeds without segments, add no entries, so their
                // cells fall back to zero through GetStatValue.
                bool bExistMileage = m_StableInfo.GetLineCurveMileage(lineIndex);
                if (!bExistMileage)
                {
                    continue;
                }

                List<WpfInfo> lstSpeeds = info.GetCheckSpeeds();
                if (lstSpeeds == null || lstSpeeds.Count == 0)
                {
                    continue;
                }
                for (int i = 0; i < lstSpeeds.Count; i++)
                {
                    // A fresh list for each speed, filled by GetSpeedLevelMileage through ref.
                    List<RunGongliLine.MileageInfo> lstMileage = new List<MileageInfo>();
                    WpfInfo speedInfo = lstSpeeds[i];
                    float fltSpeed = ObdeVio.ExtFun.ToFloat(speedInfo.Name);

                    bool bExistSpeed = m_StableInfo.GetSpeedLevelMileage(lineIndex, fltSpeed, ref lstMileage);
                    if (!bExistSpeed)
                    {
                        continue;
                    }

                    foreach (Signal sourceSignal in dicSourceDes.Keys)
                    {
                        List<Signal> lstDesSignal = dicSourceDes[sourceSignal];
                        if (lstDesSignal == null || lstDesSignal.Count == 0)
                        {
                            continue;
                        }
                        foreach (Signal desSignal in lstDesSignal)
                        {
                            StableStat stat = new StableStat();
                            m_StableInfo.GetSpeedLevelStat(desSignal, lstMileage, ref stat);

                            // Two entries per line, speed and destination, differing only in the
                            // max and average flags.
                            StatValue statValue_Max = CreateStatValue(info.m_LineInfo.LineIndex, fltSpeed, desSignal, true, stat.fltMax);
                            StatValue statValue_Ave = CreateStatValue(info.m_LineInfo.LineIndex, fltSpeed, desSignal, false, stat.fltAve);

                            lstStatValue.Add(statValue_Max);
                            lstStatValue.Add(statValue_Ave);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// No line filter here: statistics for each checked speed come from StableInfo with
        /// m_SpeedSignal and the speed level, and are stored under the -1 line key.
        /// </summary>
        private void FillStatValues_NotUseLine()
        {
            lstStatValue.Clear();
            List<WpfInfo> lstSpeeds = m_StableView.GetCheckSpeeds();
            if (lstSpeeds == null || lstSpeeds.Count == 0)
            {
                return;
            }

            for (int i = 0; i < lstSpeeds.Count; i++)
            {
                WpfInfo speedInfo = lstSpeeds[i];
                float fltSpeed = ObdeVio.ExtFun.ToFloat(speedInfo.Name);

                foreach (Signal sourceSignal in dicSourceDes.Keys)
                {
                    List<Signal> lstDesSignal = dicSourceDes[sourceSignal];
                    if (lstDesSignal == null || lstDesSignal.Count == 0)
                    {
                        continue;
                    }
                    foreach (Signal desSignal in lstDesSignal)
                    {
                        StableStat stat = new StableStat();
                        m_StableInfo.GetSpeedLevelStat(desSignal, m_SpeedSignal, fltSpeed, ref stat);

                        StatValue statValue_Max = CreateStatValue(LineId_NotUseXianKuang, fltSpeed, desSignal, true, stat.fltMax);
                        StatValue statValue_Ave = CreateStatValue(LineId_NotUseXianKuang, fltSpeed, desSignal, false, stat.fltAve);

                        lstStatValue.Add(statValue_Max);
                        lstStatValue.Add(statValue_Ave);
                    }
                }
            }
        }

        /// <summary>
        /// 获取统计值
        /// </summary>
        /// <param name="lineId">线路索引</param>
        /// <param name="fltSpeed">速度</param>
        /// <param name="desSignal">目标信号</param>
        /// <param name="isMax">是否是最大值</param>
        /// <returns></returns>
        private StatValue GetStatValue(int lineId, float fltSpeed, Signal desSignal, bool isMax)
        {
            // The first entry matching all four keys: line, speed, destination signal and max
            // flag.
            StatValue value = lstStatValue.Where(s => s.m_LineIndex == lineId && s.m_Speed == fltSpeed && s.m_DesSignal == desSignal && s.m_IsMax == isMax).FirstOrDefault();
            if (value == null)
            {
                return new StatValue();
            }
            return value.Clone();                       //必须克隆一份，否则后面备份数据时会出错
        }

        /// <summary>
        /// 构建统计值类
        /// </summary>
        /// <param name="speed">速度</param>
        /// <param name="desSignal">目标信号</param>
        /// <param name="isMax">是否是最大值</param>
        /// <param name="fltVal">值</param>
        /// <returns></returns>
        private StatValue CreateStatValue(int lineIndex, float fltSpeed, Signal desSignal, bool isMax, float fltVal)
        { 
            // m_IsMax and m_IsAve are always set as opposites. The value is stored as the float's
            // plain ToString, unrounded; rounding happens only when it is shown.
            StatValue statValue = new StatValue();
            statValue.m_LineIndex = lineIndex;
            statValue.m_Speed = fltSpeed;
            statValue.m_DesSignal = desSignal;
            if (isMax)
            {
                statValue.m_IsMax = true;
                statValue.m_IsAve = false;
            }
            else
            {
                statValue.m_IsMax = false;
                statValue.m_IsAve = true;
            }
         
            statValue.m_fltVal = fltVal.ToString();

            return statValue;
        }
        
        /// <summary>
        /// 得到输出类型
        /// </summary>
        /// <param name="sourceSignal">源信号</param>
        /// <param name="desSignal">目标信号</param>
        /// <returns></returns>
        private string GetOutPutType(Signal sourceSignal, Signal desSignal)
        {
            // Returns text 3716 for a stable index, the measure name with the source unit such as
            // "name(unit)" for a maximum, "Aw" for a weighted value, and null otherwise or when
            // desSignal is null.
            string type = null;
            if (desSignal == null)
            {
                return type;
            }
            if (IsTheSignal(desSignal, "IsStableIndex"))
            {
                type = MultiLanguage.GetText(3716);                                   //平稳性指标
            }
            else if (IsTheSignal(desSignal, "IsAccelerationMax"))
            {
                // The label depends on the source's measure type and unit, which is why changes to
                // either trigger Fresh.
                int meterageType = sourceSignal.GetMeterageType();
                string meteragename = IniCfgQuery.GetMeasureMeterageName(meterageType);
                string unit = sourceSignal.GetUnit();
                type = meteragename + "(" + unit + ")";
            }
            else if (IsTheSignal(desSignal, "IsAccelerationVir"))
            {
                type = "Aw";
            }
            return type;
        }

        private bool IsTheSignal(Signal desSignal, string paramName)
        {
            bool value = false;
            object objVal;
            // True only when the parameter is found, is a bool, and is true; a missing or non-bool
            // parameter counts as false.
            if (desSignal != null && desSignal.GetParamValue(paramName, null, out objVal) && objVal is bool && (bool)objVal)
            { 
                value = true;
            }
            return value;
        }

        /// <summary>
        /// 是否包含目标信号
        /// </summary>
        /// <param name="desSignal">目标信号</param>
        private bool IsContainDesSignal(Signal desSignal, out Signal tempSourceSignal)
        {
            // Scans every source's list and reports the first source whose list contains
            // desSignal.
            bool isfind = false;

            tempSourceSignal = null;

            if (dicSourceDes != null && dicSourceDes.Count > 0)
            {
                foreach (Signal sourceSignal in dicSourceDes.Keys)
                {
                    var lstDesSignal = dicSourceDes[sourceSignal];
                    if (lstDesSignal != null && lstDesSignal.Count > 0 && lstDesSignal.Contains(desSignal))
                    {
                        tempSourceSignal = sourceSignal;
                        isfind = true;
                        break;
                    }
                }
            }
            return isfind;
        }

        public void SetRunSpeedSignal(Signal signal)
        {
            m_SpeedSignal = signal;
        }

        /// <summary>
        /// 添加通道
        /// </summary>
        /// <param name="desSignal">目标信号</param>
        public void AddChannel(Signal desSignal)
        {
            // Only computed acceleration signals are accepted; anything else is ignored.
            if (desSignal == null || desSignal.GetSignalType() != (int)(Meter.SIGNAL_DEFINE.SIGNAL_ACCELERATION_COMPUTED))
            {
                return;
            }
            {
                Signal tempSourceSignal;
                bool isfind = IsContainDesSignal(desSignal, out tempSourceSignal);
                // A destination that is already registered changes nothing, so adding it twice is
                // harmless.
                if (isfind)         //已经存在通道
                {
                    return;
                }

                tempSourceSignal = GetSourceSignal(desSignal, (int)(Meter.SIGNAL_DEFINE.SIGNAL_SUPER_SAMPLE));          //找到超级采样的父目标信号、用于查找转速0的信号
                if (tempSourceSignal == null)
                {
                    return;
                }
                AddDataChangeEvent(desSignal);
                

                // An existing source is rebuilt through FillDictionary. A new source gets the
                // signal directly and subscribes once to unit and measure-type changes, both of
                // which call Fresh.
                if (dicSourceDes.ContainsKey(tempSourceSignal))
                {
                    FillDictionary(tempSourceSignal, desSignal);
                }
                else
                {
                    dicSourceDes.Add(tempSourceSignal, new List<Signal>() { desSignal });
                    AddUnitChangeEvent(tempSourceSignal);
                    AddMeterageTypeChangeEvent(tempSourceSignal);
                }


                // The train name is set before the rows and the UI, because InitUI writes it into
                // the header.
                SetTrainName();         //设置车号
                SetRecords();           //设置记录列表
                InitUI();
            }
        }

        /// <summary>
        /// 填充字典
        /// </summary>
        /// <param name="sourceSignal"></param>
        /// <param name="desSignal"></param>
        private void FillDictionary(Signal sourceSignal, Signal desSignal)
        {
            // Rebuilds a source's list in a fixed kind order and adds desSignal to it.
            if (!dicSourceDes.ContainsKey(sourceSignal))
            {
                return;
            }

            // The list is copied and then the original is cleared, so it can be refilled. The new
            // signal goes last, so it replaces an earlier signal of the same kind. Example: adding
            // a maximum to [stable] gives [maximum, stable]. Signals with none of the three flags
            // are dropped.
            List<Signal> lstDesSignal = dicSourceDes[sourceSignal].ToList();
            if (lstDesSignal == null)
            {
                lstDesSignal = new List<Signal>();
            }
            dicSourceDes[sourceSignal].Clear();

            Signal accelerationMaxSignal = null;                //加速度最大值
            Signal stabilitySignal = null;                      //平稳性指标
            Signal accelerationVirSignal = null;                //计权后的值

            lstDesSignal.Add(desSignal);
            foreach (Signal signal in lstDesSignal)
            {
                if (signal == null)
                {
                    continue;
                }

                if (IsTheSignal(signal, "IsAccelerationMax"))
                {
                    accelerationMaxSignal = signal;
                }
                else if (IsTheSignal(signal, "IsStableIndex"))
                {
                    stabilitySignal = signal;
                }
                else if (IsTheSignal(signal, "IsAccelerationVir"))
                {
                    accelerationVirSignal = signal;
                }
            }

            if (accelerationMaxSignal != null)
            {
                dicSourceDes[sourceSignal].Add(accelerationMaxSignal);
            }
            if (stabilitySignal != null)
            {
                dicSourceDes[sourceSignal].Add(stabilitySignal);
            }
            if (accelerationVirSignal != null)
            {
                dicSourceDes[sourceSignal].Add(accelerationVirSignal);
            }
        }

        /// <summary>
        /// 除去通道
        /// </summary>
        /// <param name="desSignal">目标信号</param>
        public void RemoveChannel(Signal desSignal)
        {
            // Mirrors AddChannel: only registered computed acceleration signals are removed, and
            // the table is rebuilt.
            if (desSignal == null || desSignal.GetSignalType() != (int)(Meter.SIGNAL_DEFINE.SIGNAL_ACCELERATION_COMPUTED))
            {
                return;
            }
            {
                Signal tempSourceSignal;
                bool isfind = IsContainDesSignal(desSignal, out tempSourceSignal);
                if (!isfind)         //不存在通道
                {
                    return;
                }
                RemoveDataChangeEvent(desSignal);
                dicSourceDes[tempSourceSignal].Remove(desSignal);
                // When a source loses its last destination, its event subscriptions and its
                // dictionary entry are removed too, so a later AddChannel subscribes again.
                if (dicSourceDes[tempSourceSignal].Count == 0)
                {
                    RemoveUnitChangeEvent(tempSourceSignal);
                    RemoveMeterageTypeChangeEvent(tempSourceSignal);
                    dicSourceDes.Remove(tempSourceSignal);
                }

                SetTrainName();
                SetRecords();
                InitUI();
            }
        }

        private void SetTrainName()
        {
            // Takes the first non-empty CarNumber in dictionary order; otherwise the default text
            // 3713 is used.
            trainName = "";
            if (dicSourceDes != null && dicSourceDes.Count > 0)
            {
                foreach (Signal sourceSignal in dicSourceDes.Keys)
                {
                    List<Signal> lstDesSignal = dicSourceDes[sourceSignal];
                    if (lstDesSignal == null || lstDesSignal.Count == 0)
                    {
                        continue;
                    }
                    foreach (Signal desSignal in lstDesSignal)
                    {
                        object objVal;
                        if (desSignal.GetParamValue("CarNumber", null, out objVal) && objVal is string && !string.IsNullOrEmpty((string)objVal))
                        {
                            trainName = (string)objVal;
                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(trainName))
                    {
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(trainName))
            {
                trainName = MultiLanguage.GetText(3713);
            }
        }

        /// <summary>
        /// 获得根据目标信号获取源信号
        /// </summary>
        /// <param name="desSignal">目标信号</param>
        /// <param name="sourceSignalType">源信号类型</param>
        /// <returns></returns>
        private Signal GetSourceSignal(Signal desSignal, int sourceSignalType)
        {
            // Direct sources are checked for the wanted type first; otherwise the search recurses
            // upward. Returns null when nothing matches.
            Signal sourceSignal = null;
            List<Signal> lstSourceSignal = desSignal.GetSourceSignals();

            if (lstSourceSignal != null && lstSourceSignal.Count > 0)
            {
                sourceSignal = lstSourceSignal.Where(s => s.GetSignalType() == sourceSignalType).FirstOrDefault();          //找到超级采样的父目标信号、用于查找转速0的信号
                if (sourceSignal != null)
                {
                    return sourceSignal;
                }
            }

            // The loop returns on its first element, so only the first source's chain is searched
            // further.
            foreach (Signal signal in lstSourceSignal)
            {
                Signal tempSourceSignal = GetSourceSignal(signal, sourceSignalType);
                return tempSourceSignal;
            }

            return sourceSignal;
        }

        /// <summary>
        /// 添加线路
        /// </summary>
        /// <param name="lineInfo">线路信息</param>
        public void AddLine(WpfInfo lineInfo)
        {
            if (lineInfo == null)
            {
                return;
            }

            {
                // A line that is already present is ignored.
                if (lstLine.Contains(lineInfo))
                {
                    return;
                }

                lstLine.Add(lineInfo);
                // Sorting keeps the column order by LineIndex, whatever order lines are added in.
                lstLine.Sort(Sort);
                SetRecords();
                InitUI();
            }
        }

        /// <summary>
        /// 除去线路
        /// </summary>
        /// <param name="lineInfo">线路信息</param>
        public void RemoveLine(WpfInfo lineInfo)
        {
            if (lineInfo == null)
            {
                return;
            }

            {
                if (!lstLine.Contains(lineInfo))
                {
                    return;
                }

                lstLine.Remove(lineInfo);
                lstLine.Sort(Sort);

                // Drops the curve mileage that StableInfo holds for this line before the
                // statistics are rebuilt.
                m_StableInfo.RemoveCurveMileage(lineInfo.m_LineInfo.LineIndex);
                SetRecords();
                InitUI();
            }
        }
        /// <summary>
        /// Orders lines ascending by LineIndex; equal indices compare as 0.
        /// </summary>
        private int Sort(WpfInfo info1, WpfInfo info2)
        {
            int lineIndex1 = info1.m_LineInfo.LineIndex;
            int lineIndex2 = info2.m_LineInfo.LineIndex;
            if (lineIndex1 > lineIndex2)
            {
                return 1;
            }
            else if (lineIndex1 < lineIndex2)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// 改变小数点位数
        /// </summary>
        /// <param name="digital">小数点位数</param>
        public void ChangeDigital(int digital)
        {
            // Values are reformatted in place from the stored statistics, so going from 3 digits
            // to 1 and then back to 3 restores the digits: 1.235 becomes 1.2, then 1.235 again.
            m_Digital = digital;
            if (Records == null || Records.Count == 0)
            {
                return;
            }

            foreach (WpfRecord record in Records)
            {
                if (record == null)
                {
                    continue;
                }

                foreach (StatValue value in record.WpfValues)
                {
                    // GetStatValue returns a clone, so the cache keeps its raw text for the next
                    // change of digits.
                    value.m_fltVal = Convert(GetStatValue(value.m_LineIndex, value.m_Speed, value.m_DesSignal, value.m_IsMax).m_fltVal);
                }
            }
        }

        /// <summary>
        /// 输出图像
        /// </summary>
        public void OutPut()
        {
            // Asks for a target file and shows a tip while the grouped rows, the stable view's
            // column parameters and the train name are saved through FileHelper.
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = MultiLanguage.GetText(4066);
            dlg.Filter = MultiLanguage.GetText(4050);
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            int filterIndex = dlg.FilterIndex;
            string filter = dlg.Filter;
            string fileName = dlg.FileName;
            // The path returned by CheckFilePath is used both for saving and for opening the file
            // afterwards.
            string destFilePath = Utility.CheckFilePath(filterIndex, filter, fileName);

            m_MainController.ShowTip(MultiLanguage.GetText(3712),false);                   //正在保存图像数据。
            bool isSave = false;
                try
                {
                    // A fresh view is enumerated, and only WpfRecord items are collected.
                    ListCollectionView listCollectionView = GetDisplayList();
                    List<WpfRecord> lstTable = new List<WpfRecord>();
                    foreach (object item in listCollectionView)
                    {
                        if (item is WpfRecord)
                        {
                            lstTable.Add(item as WpfRecord);
                        }
                    }
                    List<ColumnParam> lstColumnParam_Horizontal;
                    List<ColumnParam> lstColumnParam_Vertical;
                    m_StableView.GetColumnParam(out lstColumnParam_Horizontal, out lstColumnParam_Vertical);

                    isSave = FileHelper.SaveTableData(lstTable, lstColumnParam_Horizontal, lstColumnParam_Vertical, trainName, destFilePath);
                }
                catch
                { 
                
                }
                finally
                {
                    // The tip is hidden whether saving succeeded or failed.
                    m_MainController.HideTip();
                    if (isSave)
                    {
                        if (DHMsgBox.Show(3711, DHMsgBoxIcon.Achieve,null, false, 9))                       //数据已经保存完成。
                        {
                            // Process.Start opens the saved file with the program associated with
                            // its type.
                            Process.Start(destFilePath);
                        }
                    }
                    else
                    { 
                        DHMsgBox.Show(19411, DHMsgBoxIcon.Warning, null,false, 9);                         //***保存失败***
                    }
                }
        }

        /// <summary>
        /// A null param does nothing. The background comes from the panel color and the foreground
        /// from the title color; borders are white under the black chart style and black otherwise.
        /// </summary>
        public void SetStyleParam(StyleParamter param)
        {
            if (param == null)
            {
                return;
            }

            var bsColor = ElriTix.GetColorBrush(param.ClrChartPanel);
            var titleColor = ElriTix.GetColorBrush(param.ClrTitle);
            this.Background = bsColor;
            this.Foreground = titleColor;

            Brush borderBrush = Brushes.Black;
            ChartStyleParamSet chartStyle = m_MainController.GetChartStyle();
            if (chartStyle.GetStyleEnum() == Display.CHART_STYLE.BLACK)
            {
                borderBrush = Brushes.White;
            }

            trainNumColumn.BorderBrush = borderBrush;
            trainNameColumn.BorderBrush = borderBrush;
            SetColumneHeaderBorderBrush(trainLinesGrid, borderBrush);
            SetColumneHeaderBorderBrush(speedGrid, borderBrush);
        }

        /// <summary>
        /// Only DataGridColumnHeader children are changed; other children of the grid are left
        /// alone.
        /// </summary>
        private void SetColumneHeaderBorderBrush(Grid grid, Brush borderBrush)
        {
            for (int i = 0; i < grid.Children.Count; ++i)
            {
                UIElement ele = grid.Children[i];
                if (ele is DataGridColumnHeader)
                {
                    DataGridColumnHeader columnHeader = ele as DataGridColumnHeader;
                    columnHeader.BorderBrush = borderBrush;
                }
            }
        }

        #region 目标信号参数变化事件
        private void AddMeterageTypeChangeEvent(Signal sourceSignal)
        {
            if (sourceSignal == null)
            {
                return;
            }
            sourceSignal.EventMeasureTypeChanged += new EventHandler<SignalEventArgs>(sourceSignal_EventMeasureTypeChanged);
        }

        private void RemoveMeterageTypeChangeEvent(Signal sourceSignal)
        {
            if (sourceSignal == null)
            {
                return;
            }
            // A new delegate instance still removes the earlier subscription, because delegates
            // compare by target and method.
            sourceSignal.EventMeasureTypeChanged -= new EventHandler<SignalEventArgs>(sourceSignal_EventMeasureTypeChanged);
        }

        /// <summary>
        /// Rebuilds rows and UI, since the output type label uses the source's measure name.
        /// </summary>
        void sourceSignal_EventMeasureTypeChanged(object sender, SignalEventArgs e)
        {
            Fresh();
        }

        private void AddUnitChangeEvent(Signal sourceSignal)
        {
            if (sourceSignal == null)
            {
                return;
            }
            sourceSignal.EventUnitChanged += new EventHandler<Algorithm.SignalInfoChangeEventArgs>(sourceSignal_EventUnitChanged);
        }

        private void RemoveUnitChangeEvent(Signal sourceSignal)
        {
            if (sourceSignal == null)
            {
                return;
            }
            sourceSignal.EventUnitChanged -= new EventHandler<Algorithm.SignalInfoChangeEventArgs>(sourceSignal_EventUnitChanged);
        }

        /// <summary>
        /// Rebuilds rows and UI, since the output type label includes the source's unit.
        /// </summary>
        void sourceSignal_EventUnitChanged(object sender, Algorithm.SignalInfoChangeEventArgs e)
        {
            Fresh();
        }

        private void AddDataChangeEvent(Signal desSignal)
        {
        }

        private void RemoveDataChangeEvent(Signal desSignal)
        {
        }

        void signal_EventDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
        }
        #endregion 目标信号参数变化事件

        /// <summary>
        /// Unsubscribes the unit and measure-type handlers from every registered source; the
        /// dictionary itself is left as it is.
        /// </summary>
        public void Dispose()
        {
            if (dicSourceDes == null || dicSourceDes.Count == 0)
            {
                return;
            }
            foreach (Signal sourceSignal in dicSourceDes.Keys)
            {
                RemoveUnitChangeEvent(sourceSignal);
                RemoveMeterageTypeChangeEvent(sourceSignal);
                var lstDesSignal = dicSourceDes[sourceSignal];
                if (lstDesSignal != null && lstDesSignal.Count != 0)
                {
                    foreach (Signal desSignal in lstDesSignal)
                    {
                        RemoveDataChangeEvent(desSignal);
                    }
                }
            }
        }
    }
}
