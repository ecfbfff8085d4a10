/*
 * Shows, in a WPF DataGrid, one row per level from 1 to m_Rank, and for each added signal two
 * columns holding that level's m_MingYiValue and m_PinCiValue from the signal's DataInfo. Three
 * collections move together: m_WpfSignals feeds the signal header strip, m_DataInfos holds one
 * calculator per signal, and m_WpfDatas holds the grid rows. Each add or remove updates the first
 * two, then SetWpfDatas refills the rows, SetDataGridColumns rebuilds the columns and
 * ResetColumnWidth sizes them. Rank, preview-area and calculation changes go into every DataInfo
 * before the rows are refilled, and Save writes the same layout to an Excel sheet.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections.ObjectModel;

using ObdeVio;
using Common;
using Display;
using Algorithm;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// AccelerationDimensionality.xaml 的交互逻辑
    /// </summary>
    public partial class AccelerationDimensionality : BaseTable
    {
        /// <summary>
        /// Lower bound for each data column's width; GetDataColumnWidth never returns less.
        /// </summary>
        private const double DataColumnMinWidth = 60;
        /// <summary>
        /// Header items, one per signal, bound to SignalItemsControl; add paths append a signal
        /// here and to m_DataInfos together, so index m of both lists refers to the same signal.
        /// </summary>
        private ObservableCollection<WpfSignal> m_WpfSignals = null;
        /// <summary>
        /// Grid rows, one per level; each row's Datas array interleaves two values per signal.
        /// </summary>
        private ObservableCollection<WpfData> m_WpfDatas = null;
        private List<DataInfo> m_DataInfos = null;

        public AccelerationDimensionality()
        {
            InitializeComponent();

            // Init must follow InitializeComponent because it binds to the named
            // SignalItemsControl and dataGrid.
            Init();


            // SetStyle runs again on Loaded; it does nothing while m_IMainController is still
            // null.
            this.Loaded += new RoutedEventHandler(AccelerationDimensionality_Loaded);
        }
        
        void AccelerationDimensionality_Loaded(object sender, RoutedEventArgs e)
        {
            SetStyle();
        }

        /// <summary>
        /// The collections become ItemsSource once here, so later Add, Remove and Clear calls show
        /// in the controls without rebinding.
        /// </summary>
        private void Init()
        {
            m_WpfSignals = new ObservableCollection<WpfSignal>();
            this.SignalItemsControl.ItemsSource = this.m_WpfSignals;

            m_DataInfos = new List<DataInfo>();
            m_WpfDatas = new ObservableCollection<WpfData>();
            this.dataGrid.ItemsSource = this.m_WpfDatas;
        }

        /// <summary>
        /// Every DataInfo gets the new level count, then the rows are refilled; SetWpfDatas
        /// recreates the row set whenever its count no longer equals m_Rank.
        /// </summary>
        public override void SetRank(int rank)
        {
            base.SetRank(rank);

            for (int i = 0; i < m_DataInfos.Count; i++)
            {
                m_DataInfos[i].SetRank(rank);
            }

            SetWpfDatas();
        }

        /// <summary>
        /// Reads the yellow line position and the time area (instant index, start and end time)
        /// from the preview and hands them to every DataInfo; with no preview all four are zero.
        /// </summary>
        public override void ChangeArea()
        {
            double yellowlinepos = 0;
            int instantindex = 0;
            double starttime = 0;
            double endtime = 0;

            if (m_DataPreView != null)
            {
                yellowlinepos = m_DataPreView.GetYellowLinePos();

                PreviewInfo pinfo = m_DataPreView.GetTimeArea();
                instantindex = pinfo.InstantIndex;
                starttime = pinfo.StartTime;
                endtime = pinfo.EndTime;
            }

            for (int i = 0; i < m_DataInfos.Count; i++)
            {
                m_DataInfos[i].SetPos(yellowlinepos, instantindex, starttime, endtime);
            }

            SetWpfDatas();
        }

        /// <summary>
        /// Shows a waiting tip, runs CalPinCi on every DataInfo and refills the rows. An exception
        /// at any step ends the remaining work and is not passed on; finally hides the tip in every
        /// case.
        /// </summary>
        public override void CalData()
        {
            try
            {
                m_IMainController.ShowTip(MultiLanguage.GetText(3763), false);

                for (int i = 0; i < m_DataInfos.Count; i++)
                {
                    m_DataInfos[i].CalPinCi();
                }

                SetWpfDatas();
            }
            catch
            { }
            finally
            {
                m_IMainController.HideTip();
            }
        }

        /// <summary>
        /// A header item and a DataInfo are created only when none exists for the signal, so adding
        /// a signal twice still gives one pair of columns. Styling is reapplied so a new header
        /// item gets the current border brush.
        /// </summary>
        public override void AddController(Signal siganl, string runSerial)
        {
            WpfSignal wpfsignal = GetWpfSignal(siganl);
            if (wpfsignal == null)
            {
                wpfsignal = WpfSignal.CreateWpfSignal(siganl);
                m_WpfSignals.Add(wpfsignal);
            }

            DataInfo datainfo = GetDataInfo(siganl);
            if (datainfo == null)
            {
                datainfo = CreateDataInfo(siganl);
                m_DataInfos.Add(datainfo);
            }

            SetWpfDatas();

            SetDataGridColumns();

            ResetColumnWidth();

            SetStyle();
        }

        /// <summary>
        /// An unknown signal changes nothing but still triggers the rebuild. With no signals left,
        /// SetWpfDatas returns at once and SetDataGridColumns leaves the grid without columns.
        /// </summary>
        public override void RemoveController(Signal siganl)
        {
            WpfSignal wpfsignal = GetWpfSignal(siganl);
            if (wpfsignal != null)
            {
                m_WpfSignals.Remove(wpfsignal);
            }

            DataInfo datainfo = GetDataInfo(siganl);
            if (datainfo != null)
            {
                m_DataInfos.Remove(datainfo);
            }

            SetWpfDatas();

            SetDataGridColumns();

            ResetColumnWidth();
        }

        /// <summary>
        /// Like the single-signal removal, but the rebuild runs once after the whole list; null or
        /// empty input returns before any rebuild.
        /// </summary>
        public override void RemoveController(List<Signal> lstSiganl)
        {
            if (lstSiganl == null || lstSiganl.Count == 0)
            {
                return;
            }

            for (int i = 0; i < lstSiganl.Count; i++)
            {
                Signal siganl = lstSiganl[i];
                WpfSignal wpfsignal = GetWpfSignal(siganl);
                if (wpfsignal != null)
                {
                    m_WpfSignals.Remove(wpfsignal);
                }

                DataInfo datainfo = GetDataInfo(siganl);
                if (datainfo != null)
                {
                    m_DataInfos.Remove(datainfo);
                }
            }

            SetWpfDatas();

            SetDataGridColumns();

            ResetColumnWidth();
        }

        /// <summary>
        /// Null keys are skipped and existing signals are not duplicated; the rebuild and styling
        /// run once at the end. The dictionary's string values are not read here.
        /// </summary>
        public override void AddController(Dictionary<Signal, string> dicSignal)
        {
            if (dicSignal == null || dicSignal.Count == 0)
            {
                return;
            }

            foreach (Signal signal in dicSignal.Keys)
            {
                if (signal != null)
                {
                    WpfSignal wpfsignal = GetWpfSignal(signal);
                    if (wpfsignal == null)
                    {
                        wpfsignal = WpfSignal.CreateWpfSignal(signal);
                        m_WpfSignals.Add(wpfsignal);
                    }

                    DataInfo datainfo = GetDataInfo(signal);
                    if (datainfo == null)
                    {
                        datainfo = CreateDataInfo(signal);
                        m_DataInfos.Add(datainfo);
                    }
                }
            }

            SetWpfDatas();

            SetDataGridColumns();

            ResetColumnWidth();

            SetStyle();
        }

        /// <summary>
        /// Uses the current m_Rank and the same preview values ChangeArea passes, so a signal added
        /// later starts aligned with the others; zeros are used when there is no preview.
        /// </summary>
        private DataInfo CreateDataInfo(Signal signal)
        {
            double yellowlinepos = 0;
            int instantindex = 0;
            double starttime = 0;
            double endtime = 0;

            if (m_DataPreView != null)
            {
                yellowlinepos = m_DataPreView.GetYellowLinePos();

                PreviewInfo pinfo = m_DataPreView.GetTimeArea();
                instantindex = pinfo.InstantIndex;
                starttime = pinfo.StartTime;
                endtime = pinfo.EndTime;
            }

            DataInfo datainfo = DataInfo.CreateDataInfo(signal, m_Rank, yellowlinepos, instantindex, starttime, endtime);

            return datainfo;
        }

        /// <summary>
        /// Rows are recreated only when their count differs from m_Rank; otherwise each existing
        /// row just gets a new array. Each DataInfo must hold at least m_Rank values in both
        /// arrays.
        /// </summary>
        private void SetWpfDatas()
        {
            if (m_DataInfos == null || m_DataInfos.Count == 0)
            {
                return;
            }

            if (m_WpfDatas.Count != m_Rank)
            {
                m_WpfDatas.Clear();

                for (int i = 0; i < m_Rank; i++)
                {
                    int level = i + 1;
                    WpfData wpfData = WpfData.CreateWpfData(level);
                    m_WpfDatas.Add(wpfData);
                }
            }

            for (int i = 0; i < m_Rank; i++)
            {
                int level = i + 1;

                WpfData wpfData = GetWpfData(level);
                if (wpfData != null)
                {
                    // Level is 1-based and i is its 0-based index into the value arrays. Signal m
                    // fills Datas[2m] and Datas[2m+1]; with 3 signals a row holds 6 values and the
                    // third signal's pair sits at 4 and 5.
                    float[] datas = new float[m_DataInfos.Count * 2];

                    for (int m = 0; m < m_DataInfos.Count; m++)
                    {
                        DataInfo datainfo = m_DataInfos[m];
                        datas[2 * m] = datainfo.m_MingYiValue[i];
                        datas[2 * m + 1] = datainfo.m_PinCiValue[i];
                    }

                    wpfData.Datas = datas;
                }
            }
        }

        /// <summary>
        /// A 30-wide Level column comes first, then one column bound to Datas[i] for each i below
        /// twice the signal count, matching the layout SetWpfDatas writes.
        /// </summary>
        private void SetDataGridColumns()
        {
            this.dataGrid.Columns.Clear();

            if (m_WpfSignals.Count == 0)
            {
                return;
            }

            Binding binding = CreateBinding("Level");
            DataGridTextColumn dataGridTextColumn = CreateDataGridTextColumn(binding, 30);
            dataGrid.Columns.Add(dataGridTextColumn);

            double datawidth = GetDataColumnWidth();
            for (int i = 0; i < m_WpfSignals.Count * 2; i++)
            {
                Binding bindingclass = CreateBinding("Datas[" + i.ToString() + "]");
                DataGridTextColumn DataGridTextColumnclass = CreateDataGridTextColumn(bindingclass, datawidth);
                dataGrid.Columns.Add(DataGridTextColumnclass);
            }
        }

        /// <summary>
        /// Splits the panel width left after jiShuColumn over two columns per signal. E.g. panel
        /// 800 and jiShuColumn 80 with 3 signals gives 720/3/2 = 120; with 10 signals 36 is raised
        /// to 60. Without a panel, spare width or signals, the minimum is used.
        /// </summary>
        private double GetDataColumnWidth()
        {
            double datawidth = DataColumnMinWidth;

            if (m_Panel != null)
            {
                double equaldatawidth = m_Panel.Width - this.jiShuColumn.Width;
                if (equaldatawidth > 0 && m_WpfSignals.Count > 0)
                {
                    datawidth = equaldatawidth / m_WpfSignals.Count / 2;
                }
            }

            if (datawidth < DataColumnMinWidth)
            {
                datawidth = DataColumnMinWidth;
            }

            return datawidth;
        }

        /// <summary>
        /// Without a controller null is passed and SetStyleParam does nothing.
        /// </summary>
        private void SetStyle()
        {
            StyleParamter styleparam = null;
            if (m_IMainController != null)
            {
                styleparam = m_IMainController.GetChartStyle().GetStyle().Clone();
            }

            SetStyleParam(styleparam);
        }

        /// <summary>
        /// One-way bindings: the read-only grid never writes back to the rows.
        /// </summary>
        private Binding CreateBinding(string path)
        {
            Binding binding = new Binding(path)
            {
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            return binding;
        }

        private DataGridTextColumn CreateDataGridTextColumn(Binding binding, double width)
        {
            DataGridTextColumn dataGridTextColumn = new DataGridTextColumn()
            {
                Width = width,
                IsReadOnly = true,
                Binding = binding
            };

            return dataGridTextColumn;
        }

        private WpfData GetWpfData(int level)
        {
            return (from s in m_WpfDatas
                    where s.Level == level
                    select s).FirstOrDefault();
        }

        /// <summary>
        /// Matches m_Signal with ==; returns the first match or null. GetDataInfo does the same
        /// over m_DataInfos.
        /// </summary>
        private WpfSignal GetWpfSignal(Signal signal)
        {
            return (from s in m_WpfSignals
                    where s.m_Signal == signal
                    select s).FirstOrDefault();
        }

        private DataInfo GetDataInfo(Signal signal)
        {
            return (from s in m_DataInfos
                    where s.m_Signal == signal
                    select s).FirstOrDefault();
        }

        /// <summary>
        /// Needs both a style and a controller, since the BLACK check reads the controller's style
        /// rather than param. Grid lines, jiShuColumn and every header item get a white border for
        /// the BLACK style and black otherwise.
        /// </summary>
        public override void SetStyleParam(StyleParamter param)
        {
            if (param == null)
            {
                return;
            }

            if (m_IMainController == null)
            {
                return;
            }

            System.Windows.Media.SolidColorBrush bkclr = ElriTix.GetColorBrush(param.ClrChartPanel);
            System.Windows.Media.SolidColorBrush fotclr = ElriTix.GetColorBrush(param.ClrTitle);
            this.Background = bkclr;
            this.Foreground = fotclr;

            this.dataGrid.RowBackground = bkclr;
            this.dataGrid.Foreground = fotclr;

            System.Windows.Media.Brush border = System.Windows.Media.Brushes.Black;
            ChartStyleParamSet chartstyle = m_IMainController.GetChartStyle();
            if (chartstyle.GetStyleEnum() == CHART_STYLE.BLACK)
            {
                border = System.Windows.Media.Brushes.White;
            }

            this.dataGrid.HorizontalGridLinesBrush = border;
            this.dataGrid.VerticalGridLinesBrush = border;

            this.jiShuColumn.BorderBrush = border;

            if (m_WpfSignals != null && m_WpfSignals.Count > 0)
            {
                for (int i = 0; i < m_WpfSignals.Count; i++)
                {
                    WpfSignal wpfsignal = m_WpfSignals[i];
                    wpfsignal.BorderBrush = border;
                }
            }
        }

        /// <summary>
        /// Each signal's two header cells get the data width and its name twice that, so the name
        /// spans both. Column 0, the Level column, keeps its fixed 30. No columns means no signals,
        /// so nothing is resized.
        /// </summary>
        public override void ResetColumnWidth()
        {
            if (this.dataGrid.Columns.Count == 0)
            {
                return;
            }

            double datawidth = GetDataColumnWidth();
            for (int j = 0; j < m_WpfSignals.Count; j++)
            {
                WpfSignal wpfsignal = m_WpfSignals[j];
                wpfsignal.MingYiWidth = datawidth;
                wpfsignal.PinCiWidth = datawidth;
                wpfsignal.SignalNameWidth = datawidth * 2;
            }

            for (int i = 0; i < this.dataGrid.Columns.Count; i++)
            {
                if (i == 0)
                {
                    continue;
                }
                DataGridColumn column = this.dataGrid.Columns[i];
                column.Width = datawidth;
            }
        }

        public override bool IsExistData()
        {
            if (m_WpfSignals == null || m_WpfSignals.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false without creating a workbook when no signals are shown. Column 1 holds the
        /// level and rows 1 and 2 the headers.
        /// </summary>
        public override bool Save(string fileName)
        {
            if (m_WpfSignals == null || m_WpfSignals.Count == 0)
            {
                return false;
            }

            MSOffice.MSExcel.Create(false);

            string rank = MultiLanguage.GetText(3752);
            MSOffice.MSExcel.SetMergeRowValue(1, 2, 1, rank);
            MSOffice.MSExcel.SetMergeBorder(1, 1, 2, 1);

            // Signal i takes columns 2+2i and 3+2i, its name merged across both in row 1 and the
            // two sub-labels in row 2; the second signal uses columns 4 and 5.
            int col = 2;
            string minyi = MultiLanguage.GetText(3753);
            string pinci = MultiLanguage.GetText(3754);
            for (int i = 0; i < m_WpfSignals.Count; i++)
            {
                WpfSignal wpfsignal = m_WpfSignals[i];
                string signalname = wpfsignal.SignalName;
                MSOffice.MSExcel.SetMergeCellValue(1, col, col + 1, signalname);
                MSOffice.MSExcel.SetMergeBorder(1, col, 1, col + 1);

                MSOffice.MSExcel.SetCellValue(2, col, minyi);
                MSOffice.MSExcel.SetBorder(2, col);

                MSOffice.MSExcel.SetCellValue(2, col + 1, pinci);
                MSOffice.MSExcel.SetBorder(2, col + 1);

                col += 2;
            }


            // Data rows start at row 3, one per level, with Datas written from column 2 in the
            // grid's interleaved order; a row whose Datas is null or empty gets only its level
            // cell.
            int row = 2;
            for (int i = 0; i < m_WpfDatas.Count; i++)
            {
                row++;
                int j = 1;
                WpfData wpfdata = m_WpfDatas[i];
                int level = wpfdata.Level;
                float[] datas = wpfdata.Datas;


                MSOffice.MSExcel.SetCellValue(row, j, level);
                MSOffice.MSExcel.SetBorder(row, j);

                if (datas == null || datas.Length == 0)
                {
                    continue;
                }

                j++;
                for (int m = 0; m < datas.Length; m++)
                {
                    float data = datas[m];

                    MSOffice.MSExcel.SetCellValue(row, j, data);
                    MSOffice.MSExcel.SetBorder(row, j);

                    j++;
                }
            }

            MSOffice.MSExcel.Format();
            MSOffice.MSExcel.Save(fileName, false);
            MSOffice.MSExcel.Close();

            return true;
        }
    }
}
