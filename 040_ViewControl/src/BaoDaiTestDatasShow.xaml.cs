/*
 * Shows live bind-belt test results in a grid and a trend chart. SetParam must run first: it
 * caches the controller, the signal lookup and the calibration objects and collects the used
 * belts. It then builds one strain and one force column per used belt, one row per measurement
 * point plus average, 3σ, εL and εH rows, and fills them from the stored test info. Each
 * StartGetValue call reads the newest sample of every mapped channel, runs the force calculation,
 * writes the grid, appends one load-level record per belt to its history and replots the selected
 * cell. Those history lists are what the save menu exports.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ObdeVio;
using QUANOFEN;
using FenbeVel;
using Common;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// BaoDaiTestDatasShow.xaml 的交互逻辑
    /// </summary>
    public partial class BaoDaiTestDatasShow : UserControl
    {
        /// <summary>
        /// Lower bound in pixels for each data column; ResetColumnWidth never sets a narrower
        /// width, even when an even split of the available width would be smaller.
        /// </summary>
        private const int UnitColumnWidth = 50;
        /// <summary>
        /// Strain label, used in every belt header and as element 0 of each strain history row,
        /// which is why RefreshChart can index that row directly by the 1-based point number.
        /// </summary>
        private const string StrYB = "应变";
        /// <summary>
        /// Force unit shown in the headers; SetParam replaces it with the unit from the calibration
        /// setting.
        /// </summary>
        private string m_StrUnit = "N";
        /// <summary>
        /// Belt numbers of the used channel map entries, in table order; position k here owns grid
        /// columns 2k+1 and 2k+2, column 0 being the point column.
        /// </summary>
        private List<int> m_ListBaoDaiNum = new List<int>();
        /// <summary>
        /// Line series on the trend chart; its data is the m_LstQuShiPoint list itself, so
        /// refilling that list changes what the series draws.
        /// </summary>
        private QUANOFEN.View m_QuShiView;
        /// <summary>
        /// Grid rows: m_MeasCount point rows, then the average, 3σ, εL and εH rows; belt position k
        /// reads SignalValues[2k] for strain and [2k+1] for force.
        /// </summary>
        private ObservableCollection<WPFBaoDaiTestShow> m_ObsObservableCollection;
        /// <summary>
        /// Per-belt test state taken from the calibration object in SetParam; it is indexed in step
        /// with the channel map table, and the calculation writes into this same list.
        /// </summary>
        private List<StruBindBeltTestingInfo> m_ListStruBindBeltTestingInfo;
        private ControlsManage m_ControlsManage;
        /// <summary>
        /// Number of point rows InitUI creates, taken from the calibration setting.
        /// </summary>
        private int m_MeasCount;
        private IMainController m_IMainController;
        private ILookupSignal m_ILookupSignal;
        /// <summary>
        /// Per-belt history lists gathered for export; each element is the belt's own
        /// m_ListTableParam object, so later appends to it show up here as well.
        /// </summary>
        private List<List<TableParam>> m_ListTableParam;
        /// <summary>
        /// 1-based measurement point whose history is charted; summary rows map to 1.
        /// </summary>
        private int m_RowIndex = 1;
        /// <summary>
        /// Display index of the selected column; 0 is the point column and plots nothing, so no
        /// chart appears until a data cell is selected.
        /// </summary>
        private int m_ColumnIndex;
        /// <summary>
        /// Trend points, cleared and refilled in place by SetXYChartDatas.
        /// </summary>
        private List<DataPoint> m_LstQuShiPoint; 
        /// <summary>
        /// Only creates the empty rows collection, export list and chart series; grid columns and
        /// rows do not exist until SetParam runs.
        /// </summary>
        public BaoDaiTestDatasShow()
        {
            InitializeComponent();

            m_ObsObservableCollection = new ObservableCollection<WPFBaoDaiTestShow>();
            m_ListTableParam = new List<List<TableParam>>();
            m_LstQuShiPoint = new List<DataPoint>();
            m_QuShiView = new View()
            {
                ViewType = ViewType.Line,
                Color = Brushes.Red,
            };
            // The series holds this list object, so SetXYChartDatas has to refill it rather than
            // assign a new list.
            m_QuShiView.SourceData = m_LstQuShiPoint;
            // Column widths are recomputed on every resize; the handler is detached on unload.
            this.SizeChanged += BaoDaiTestDatasShow_SizeChanged;
            this.Unloaded += BaoDaiTestDatasShow_Unloaded;
        }


        void BaoDaiTestDatasShow_Unloaded(object sender, RoutedEventArgs e)
        {
            this.SizeChanged -= BaoDaiTestDatasShow_SizeChanged;
        }

        /// <summary>
        /// Keeps data columns and the header cells above them the same width after a resize.
        /// </summary>
        void BaoDaiTestDatasShow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResetColumnWidth();
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
        }
        //设置参数
        public void SetParam(IMainController iMainController, ControlsManage manage, ILookupSignal iLookupSignal)
        {
            // Every later method reads these objects, the cached test info list and the point
            // count, so this must be called before anything else.
            m_IMainController = iMainController;
            m_ILookupSignal = iLookupSignal;
            m_ControlsManage = manage;
            m_ListStruBindBeltTestingInfo = manage.GetBindBeltTestCal().GetListStruBindBeltTestingInfo();
            m_MeasCount = manage.GetBindBeltTestCal().GetStruBindBeltCalibrateSetting().nMeasPointsCount;
            m_StrUnit = manage.GetBindBeltTestCal().GetStruBindBeltCalibrateSetting().cUnit;
            // The used-belt list must exist before Init builds one column pair per entry and
            // before LoadUI relies on the same order.
            GetValidBaoDaiCount();
            m_ObsObservableCollection.Clear();
            Init();
        }

        /// <summary>
        /// Reads one sample per measurement channel at the newest buffered position of the first
        /// strain signal and pushes it through calculation, grid and chart.
        /// </summary>
        public void StartGetValue()
        {
            long nstartPos = 0;

            List<Signal> ySingale = m_ControlsManage.GetYBSignals(m_ILookupSignal, m_IMainController, true);

            if (ySingale != null && ySingale.Count > 0)
            {
                // Takes the position just before the buffer end, e.g. an end of 100 gives 99; an
                // end of 0 or 1, or no strain signals at all, gives 0.
                nstartPos = ySingale[0].GetSerialBufferEndPos() > 1 ? ySingale[0].GetSerialBufferEndPos() - 1 : 0;
            }
            CalSignalValues(nstartPos);
        }
      
        //获取当前有效的绑带数量（带宏的）
        private void GetValidBaoDaiCount()
        {
            // Rebuilt from scratch so repeated calls do not accumulate belt numbers.
            m_ListBaoDaiNum.Clear();
            foreach (var item in m_ControlsManage.GetBindBeltTestCal().GetListStruBindBeltChannelMapTable())
            {
                // A flag of 0 or more marks the belt as used; negative values leave it out of
                // every grid and chart in this control.
                if (item.m_bBindBeltUsedFlag > -1)
                {
                    m_ListBaoDaiNum.Add(item.m_nBaoDaiIndex);
                }
            }
        }

        //初始化UI
        private void Init()
        {
            m_DataGrid.ItemsSource = m_ObsObservableCollection;
            for (int i = 0; i < m_ListBaoDaiNum.Count; i++)
            {
                // Belt position i binds SignalValues[2i] and [2i+1]; the header shows the belt
                // number, not the position.
                AddColumn(m_ListBaoDaiNum[i].ToString(), StrYB, m_StrUnit, i * 2, columnHeaderGrid, m_DataGrid);
            }

            InitUI();
        }

        //DataGrid列头和点位
        private void InitUI()
        {
            // Rows are recreated so each has at least two text cells per used belt before LoadUI
            // and RefreshUI write into them by index.
            m_ObsObservableCollection.Clear();
            for (int i = 0; i < m_MeasCount; i++)
            {
                WPFBaoDaiTestShow wpfBaoDaiTestShow = new WPFBaoDaiTestShow();
                // Point rows are numbered from 1; m_DataGrid_SelectedCellsChanged parses this text
                // back to find the point to chart.
                wpfBaoDaiTestShow.SPoint = (i + 1).ToString();
                for (int j = 0; j < m_ListBaoDaiNum.Count * 2; j++)
                {
                    wpfBaoDaiTestShow.SignalValues.Add("0");
                }
                m_ObsObservableCollection.Add(wpfBaoDaiTestShow);
            }
            WPFBaoDaiTestShow wpfBaoDaiTestShowAVE = new WPFBaoDaiTestShow();
            wpfBaoDaiTestShowAVE.SPoint = "平均值";
            for (int i = 0; i < m_ListBaoDaiNum.Count * 2; i++)
            {
                wpfBaoDaiTestShowAVE.SignalValues.Add("0");
                wpfBaoDaiTestShowAVE.SignalValues.Add("0");
            }
            m_ObsObservableCollection.Add(wpfBaoDaiTestShowAVE);
            //三个参数
            WPFBaoDaiTestShow wpfBaoDaiTestShowQ3 = new WPFBaoDaiTestShow();
            // The statistic rows carry a value only in each belt's strain column and a blank in
            // the force column, matching RefreshUI, which writes only the strain index for them.
            wpfBaoDaiTestShowQ3.SPoint = "3σ";
            for (int i = 0; i < m_ListBaoDaiNum.Count * 2; i += 2)
            {
                wpfBaoDaiTestShowQ3.SignalValues.Add("0");
                wpfBaoDaiTestShowQ3.SignalValues.Add(" ");
            }
            m_ObsObservableCollection.Add(wpfBaoDaiTestShowQ3);
            WPFBaoDaiTestShow wpfBaoDaiTestShowEL = new WPFBaoDaiTestShow();
            wpfBaoDaiTestShowEL.SPoint = "εL";
            for (int i = 0; i < m_ListBaoDaiNum.Count * 2; i += 2)
            {
                wpfBaoDaiTestShowEL.SignalValues.Add("0");
                wpfBaoDaiTestShowEL.SignalValues.Add(" ");
            }
            m_ObsObservableCollection.Add(wpfBaoDaiTestShowEL);
            WPFBaoDaiTestShow wpfBaoDaiTestShowEH = new WPFBaoDaiTestShow();
            wpfBaoDaiTestShowEH.SPoint = "εH";
            for (int i = 0; i < m_ListBaoDaiNum.Count * 2; i += 2)
            {
                wpfBaoDaiTestShowEH.SignalValues.Add("0");
                wpfBaoDaiTestShowEH.SignalValues.Add(" ");
            }
            m_ObsObservableCollection.Add(wpfBaoDaiTestShowEH);
            // Fills the fresh rows from stored test info without running a calculation.
            LoadUI();
        }

        //增加列
        protected void AddColumn(string strBaoDaiName, string strYingBian, string strN, int valueCount, Grid columnHeaderGrid, DataGrid dataGrid)
        {
            ColumnDefinition colDef = new ColumnDefinition();
            columnHeaderGrid.ColumnDefinitions.Add(colDef);
            // The header column is added first, so the count minus one is the cell the new label
            // occupies.
            int index = columnHeaderGrid.ColumnDefinitions.Count;
            SplitHeader label = new SplitHeader();
            label.TopContent = string.Format("包带号:{0}", strBaoDaiName);
            label.BottomContentL = strYingBian;
            // The force label carries the unit taken from the calibration setting.
            label.BottomContentR = string.Format("力({0})", strN);
            label.SetValue(Grid.ColumnProperty, index - 1);
            columnHeaderGrid.Children.Add(label);
            // Both columns bind by index into SignalValues, so every row must already hold those
            // entries, which InitUI provides.
            DataGridTextColumn column = CreateTextColumn("SignalValues[" + valueCount.ToString() + "]");
            dataGrid.Columns.Add(column);
            DataGridTextColumn column1 = CreateTextColumn("SignalValues[" + (valueCount + 1).ToString() + "]");
            dataGrid.Columns.Add(column1);
            // Widths are recomputed after every pair so header cells and data columns stay aligned
            // while columns are added.
            ResetColumnWidth();
        }


        //创建列
        protected static DataGridTextColumn CreateTextColumn(string propertyPath)
        {
            // Columns bind by a property path such as SignalValues[3]; they are read-only and have
            // no header text of their own, as headers live in columnHeaderGrid.
            Binding bd = new Binding(propertyPath);
            bd.Mode = BindingMode.TwoWay;
            return new DataGridTextColumn() { IsReadOnly = true, Binding = bd };
        }


        /// <summary>
        /// Splits the width left after the point column evenly over all data columns, with a floor
        /// of UnitColumnWidth, and gives each header cell twice that width so it spans its belt's
        /// strain and force pair.
        /// </summary>
        public void ResetColumnWidth()
        {
            int colIndex = 1;
            var columns = this.m_DataGrid.Columns;
            int count = columns.Count;
            double totalWidth = GetTotalWidth() - channelColumn.Width.Value;
            // Example: an actual width of 822 gives 800, and a 100-pixel point column leaves 700;
            // 2 belts (4 columns) get 175 each, while 10 belts give 700/20 = 35, raised to 50.
            double width = totalWidth / (m_ListBaoDaiNum.Count * 2) < UnitColumnWidth ? UnitColumnWidth : totalWidth / (m_ListBaoDaiNum.Count * 2);
            // Header child 0 and data column 0 belong to the point column, so belt i, counted from
            // 1, maps to data columns 2i-1 and 2i and to header column i.
            for (int i = 1; i < this.columnHeaderGrid.Children.Count; i++)
            {
                var column1 = columns[i * 2 - 1];
                column1.Width = width;
                var column2 = columns[i * 2];
                column2.Width = width;
                columnHeaderGrid.ColumnDefinitions[i].Width = new GridLength(width * 2, GridUnitType.Pixel);
            }
        }

        private double GetTotalWidth()
        {
            double totalWidth = 800;
            if (!Double.IsNaN(this.m_DataGrid.ActualWidth))
            {
                totalWidth = this.m_DataGrid.ActualWidth - 22;
            }
            return totalWidth;
        }

        //实时图表显示函数
        public void SetXYChartDatas(List<float> qushiDatasY, List<float> times, string title)
        {
            // The lists are paired by index and times drives the loop, so qushiDatasY must be at
            // least as long; X is shifted by one so times 0, 1, 2 plot at 1, 2, 3.
            m_LstQuShiPoint.Clear();
            for (int j = 0; j < times.Count; j++)
            {
                m_LstQuShiPoint.Add(new DataPoint() { Point = new Point() { X = times[j] + 1, Y = qushiDatasY[j] } });
            }
            ReSetChartLines(title);
        }

        private void ReSetChartLines(string title)
        {
            //设置曲线的标题
            dHXYChartQuShi.Title = string.Format("{0}应变值趋势图", title);
            // Clearing and re-adding the same series makes the chart pick up the refilled point
            // list along with the new title.
            dHXYChartQuShi.ClearLines();
            dHXYChartQuShi.AddLine(m_QuShiView);
            dHXYChartQuShi.YAxieText = "数值";
            dHXYChartQuShi.XAxieText = "次数";
        }


        //计算写值
        private void CalSignalValues(long startPos)
        {
            //通道
            for (int i = 0; i < m_ControlsManage.GetBindBeltTestCal().GetListStruBindBeltChannelMapTable().Count; i++)
            {
                // Channel map index i is also the index into m_ListStruBindBeltTestingInfo, so
                // both lists must stay in the same order; each used belt's point channels are read
                // once at startPos.
                StruBindBeltChannelMapTable item1 = m_ControlsManage.GetBindBeltTestCal().GetListStruBindBeltChannelMapTable()[i];
                if (item1.m_bBindBeltUsedFlag > -1)
                {
                    //测点
                    for (int j = 0; j < item1.m_nTestingChanMap.Count; j++)
                    {
                        //应变值
                        float[] fMeasureValues = m_ControlsManage.GetData(item1.m_nTestingChanMap[j], startPos, 1, false);
                        // A channel that returns nothing leaves that point's previous measured
                        // value in place.
                        if (fMeasureValues!=null && fMeasureValues.Length > 0)
                        {
                            m_ListStruBindBeltTestingInfo[i].m_ListBeltTestIndo[j].fltMeasureValue = fMeasureValues[0];
                        }
                    }

                    // The force calculation covers all belts but is repeated for each used belt;
                    // on failure a message is shown and the method returns before RefreshUI and
                    // RefreshChart, so grid and history keep their old contents.
                    if (!AlgorithmCal.CalcBindBeltForceData(m_ControlsManage.GetBindBeltTestCal().GetStruBindBeltCalibrateSetting(),
                         m_ControlsManage.GetBindBeltTestCal().GetListStruBindBeltCalibrateInfo(),
                         m_ControlsManage.GetBindBeltTestCal().GetListStruBindBeltChannelMapTable(),
                         m_ListStruBindBeltTestingInfo))
                    {
                        MessageBox.Show("计算失败，请检查参数设置!");
                        return;
                    }
                    AlgorithmCal.GetBeltTestCalacValue(i, m_ControlsManage.GetBindBeltTestCal().GetStruBindBeltCalibrateSetting(), m_ListStruBindBeltTestingInfo);
                }
            }
            RefreshUI();
            // Replots the last selected cell; before any selection the column index is 0 and
            // nothing is drawn.
            RefreshChart(m_RowIndex, m_ColumnIndex);
        }

        /// <summary>
        /// Writes the latest values into the grid and appends one load-level record per belt to its
        /// history; runs only when the test info list and the channel map table have the same
        /// length.
        /// </summary>
        public void RefreshUI()
        {
            // The export list is rebuilt on every call from the per-strap tables.
            m_ListTableParam.Clear();
            // Counts used belts seen so far, turning map index i into grid column pair
            // 2*BaoDaiCount; unused entries do not advance it.
            int BaoDaiCount = 0;
            if (m_ListStruBindBeltTestingInfo.Count == m_ControlsManage.GetBindBeltTestCal().GetListStruBindBeltChannelMapTable().Count)
            {
                //通道
                for (int i = 0; i < m_ControlsManage.GetBindBeltTestCal().GetListStruBindBeltChannelMapTable().Count; i++)
                {
                    StruBindBeltChannelMapTable item1 = m_ControlsManage.GetBindBeltTestCal().GetListStruBindBeltChannelMapTable()[i];
                    // v0 is this belt's own point count, and the summary rows are addressed from
                    // it (average at v0, then 3σ, εL, εH), so it has to equal m_MeasCount for
                    // values to land on the labelled rows.
                    int v0 = m_ListStruBindBeltTestingInfo[i].m_ListBeltTestIndo.Count;
                    if (item1.m_bBindBeltUsedFlag > -1)
                    {
                        //测点
                        for (int j = 0; j < v0; j++)
                        {
                            //应变
                            m_ObsObservableCollection[j].SignalValues[BaoDaiCount * 2] = AlgorithmCal.RountToFloat3(m_ListStruBindBeltTestingInfo[i].m_ListBeltTestIndo[j].fltMeasureValue).ToString();
                            //力
                            m_ObsObservableCollection[j].SignalValues[BaoDaiCount * 2 + 1] = AlgorithmCal.RountToFloat3(m_ListStruBindBeltTestingInfo[i].m_ListBeltTestIndo[j].fltForceValue).ToString();
                        }
                        //应变 、力 平均值
                        m_ObsObservableCollection[v0].SignalValues[BaoDaiCount * 2] = m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltStrainAVE.ToString();
                        // Point cells above go through RountToFloat3, while the averages and
                        // statistics are written unrounded.
                        m_ObsObservableCollection[v0].SignalValues[BaoDaiCount * 2 + 1] = m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltForceAVE.ToString();
                        //Q3  εL εH
                        m_ObsObservableCollection[v0 + 1].SignalValues[BaoDaiCount * 2] = m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltQ3.ToString();
                        m_ObsObservableCollection[v0 + 2].SignalValues[BaoDaiCount * 2] = m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltEL.ToString();
                        m_ObsObservableCollection[v0 + 3].SignalValues[BaoDaiCount * 2] = m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltEH.ToString();
                        BaoDaiCount++;

                    }
                    // This part runs for every map table entry, used or not; tableList is the
                    // belt's own list, so records appended here persist across calls.
                    var tableList = m_ListStruBindBeltTestingInfo[i].m_ListTableParam;
                    // When GetCurrentStatus returns false the belt's history is cleared first,
                    // leaving only the current reading as level 1.
                    if (!m_ControlsManage.GetCurrentStatus())
                    {
                        tableList.Clear();
                    }
                    TableParam tableParam = new TableParam();
                    // Levels are 1-based and follow the history length, e.g. two earlier records
                    // make this level 3.
                    tableParam.JiaZaiLevel = tableList.Count + 1;
                    // Each row holds its label, then one value per point, then the average;
                    // RefreshChart reads element rowindex for point rowindex.
                    tableParam.YBPerLineParam = new List<string>() { StrYB };
                    tableParam.LiPerLineParam = new List<string>() { "力" };
                    for (int j = 0; j < v0; j++)
                    {
                        tableParam.YBPerLineParam.Add(m_ListStruBindBeltTestingInfo[i].m_ListBeltTestIndo[j].fltMeasureValue.ToString());
                        tableParam.LiPerLineParam.Add(m_ListStruBindBeltTestingInfo[i].m_ListBeltTestIndo[j].fltForceValue.ToString());
                    }
                    tableParam.YBPerLineParam.Add(m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltStrainAVE.ToString());
                    tableParam.LiPerLineParam.Add(m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltForceAVE.ToString());
                    tableParam.JunYunDuL = m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltEL;
                    tableParam.JunYunDuH = m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltEH;
                    tableList.Add(tableParam);
                    m_ListTableParam.Add(tableList);
                }
            }
            else
            {
                // On a length mismatch the calibration object is asked to rebuild its test info
                // and the grid is left untouched; this method does not reassign the list cached in
                // SetParam.
                m_ControlsManage.GetBindBeltTestCal().CreatNewStruBindBeltTestingInfo(true);
                return;
            }
        }

        /// <summary>
        /// Fills the grid like RefreshUI but with unrounded point values, and only gathers each
        /// belt's existing history for export without adding a record.
        /// </summary>
        public void LoadUI()
        {
            m_ListTableParam.Clear();
            int BaoDaiCount = 0;
            if (m_ListStruBindBeltTestingInfo.Count == m_ControlsManage.GetBindBeltTestCal().GetListStruBindBeltChannelMapTable().Count)
            {
                //通道
                for (int i = 0; i < m_ControlsManage.GetBindBeltTestCal().GetListStruBindBeltChannelMapTable().Count; i++)
                {
                    StruBindBeltChannelMapTable item1 = m_ControlsManage.GetBindBeltTestCal().GetListStruBindBeltChannelMapTable()[i];
                    int v0 = m_ListStruBindBeltTestingInfo[i].m_ListBeltTestIndo.Count;
                    if (item1.m_bBindBeltUsedFlag > -1)
                    {
                        //测点
                        for (int j = 0; j < v0; j++)
                        {
                            //应变
                            m_ObsObservableCollection[j].SignalValues[BaoDaiCount * 2] = m_ListStruBindBeltTestingInfo[i].m_ListBeltTestIndo[j].fltMeasureValue.ToString();
                            //力
                            m_ObsObservableCollection[j].SignalValues[BaoDaiCount * 2 + 1] = m_ListStruBindBeltTestingInfo[i].m_ListBeltTestIndo[j].fltForceValue.ToString();
                        }
                        //应变 、力 平均值
                        m_ObsObservableCollection[v0].SignalValues[BaoDaiCount * 2] = m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltStrainAVE.ToString();
                        m_ObsObservableCollection[v0].SignalValues[BaoDaiCount * 2 + 1] = m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltForceAVE.ToString();
                        //Q3  εL εH
                        m_ObsObservableCollection[v0 + 1].SignalValues[BaoDaiCount * 2] = m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltQ3.ToString();
                        m_ObsObservableCollection[v0 + 2].SignalValues[BaoDaiCount * 2] = m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltEL.ToString();
                        m_ObsObservableCollection[v0 + 3].SignalValues[BaoDaiCount * 2] = m_ListStruBindBeltTestingInfo[i].m_StruCalcInfo.fltEH.ToString();
                        BaoDaiCount++;

                    }
                    var tableList = m_ListStruBindBeltTestingInfo[i].m_ListTableParam;
                    m_ListTableParam.Add(tableList);
                }
            }
            else
            {
                m_ControlsManage.GetBindBeltTestCal().CreatNewStruBindBeltTestingInfo(true);
                return;
            }
        }

        //菜单栏中保存文件按钮响应函数
        private void MenuSaveItem_Click(object sender, RoutedEventArgs e)
        {
            int n = m_ControlsManage.GetBindBeltTestCal().GetStruBindBeltCalibrateSetting().nBindBeltNumber;
            string filePath = "";
            // filePath stays empty unless the save helper invokes this callback with a chosen
            // path.
            WpfUtil.SaveFile(FileFilters.CsvFileFilter, ValteRio.Desktop, (string A) =>
                {
                    filePath = A;
                }, FileFilters.Save, false);
            //保存
            m_IMainController.ShowTip("正在导出测试数据，请稍后...", false);
            // Exports the history lists gathered by the latest RefreshUI or LoadUI call.
            bool b = m_ControlsManage.ExportToExcel(filePath, m_ListTableParam);
            m_IMainController.HideTip();
            if (!b)
            {
                MessageBox.Show("导出失败！");
            }
        }

        /// <summary>
        /// Detaches the resize handler, as the Unloaded handler does.
        /// </summary>
        private void Dispose()
        {
            this.SizeChanged -= BaoDaiTestDatasShow_SizeChanged;
        }

        //选择表格中列
        private void m_DataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // A selection change that only removes cells leaves the chart as it is.
            if (e.AddedCells.Count == 0)
            {
                return;
            }
            m_ColumnIndex = e.AddedCells[0].Column.DisplayIndex;
            WPFBaoDaiTestShow wpfBaoDaiTestShow = e.AddedCells[0].Item as WPFBaoDaiTestShow;
            // Summary rows such as the average do not parse, and TryParse then leaves 0, so the
            // row is forced to 1 and point 1 is charted.
            if (!int.TryParse(wpfBaoDaiTestShow.SPoint, out m_RowIndex))
            {
                //如果是点数咋都行
                m_RowIndex = 1;
            }
            RefreshChart(m_RowIndex, m_ColumnIndex);

        }

        /// <summary>
        /// Plots the strain history of one point of the belt under the selected column, one chart
        /// point per recorded load level.
        /// </summary>
        private void RefreshChart(int rowindex, int columnindex)
        {
            // Column 0 is the point-number column and has no belt behind it.
            if (columnindex > 0)
            {
                List<float> times = new List<float>();
                List<float> values = new List<float>();
                int j = 0;
                // Columns 1 and 2 give belt position 0, 3 and 4 give 1, so a belt's strain and
                // force columns chart the same strain history.
                int BaoDaiIndex = (columnindex - 1) / 2;
                // Belt numbers act as 1-based indexes into the channel map table, e.g. belt 3
                // reads entry 2.
                int ChanelIndex = m_ListBaoDaiNum[BaoDaiIndex] - 1;
                // rowindex is 1-based, so point 1 is mapped channel 0; a null channel leaves the
                // chart unchanged.
                Signal cSignal = m_ControlsManage.GetBindBeltTestCal().GetListStruBindBeltChannelMapTable()[ChanelIndex].m_nTestingChanMap[rowindex-1];
                if (cSignal == null)
                {
                    return;
                }
                var strTitle = cSignal.GetName();
                foreach (TableParam para in m_ListStruBindBeltTestingInfo[ChanelIndex].m_ListTableParam)
                {
                    times.Add(j);
                    float fltValue = 0;
                    // Element rowindex skips the label at element 0; text that fails to parse
                    // plots as 0.
                    float.TryParse(para.YBPerLineParam[rowindex], out fltValue);
                    values.Add(fltValue);
                    j++;
                }
                SetXYChartDatas(values, times, strTitle);
            }
        }

        #region Events
        #endregion
    }

}
