/*
 * Runs the heat-flow analysis panel. It builds eight CommonChartControl charts for integral and
 * non-integral heat-flow, temperature-thermo, pressure and serial data, plus an FFT view, and
 * sends their menus, shortcut keys and tree selection to the static CursorInfoManage. After runs
 * are read, SetParamInfoAfterReadCompleate turns each signal into a ChannelCursorInfo, reloads
 * saved cursor data and, once, restores the saved chart signals. The calculate buttons pass chart
 * cursors to CursorInfoManage, and RefreshData copies its results into TemResults, PressResults
 * and the result grids. Each non-integral time chart feeds a paired heat-flow chart through
 * LoadHeatFlowSignal. Close saves state and disposes the charts.
 */
using Algorithm;
using ObdeVio;
using Display;
using ExportData;
using MSOffice;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Xml;
using ViewControl;
using FenbeVel;
using PreviewControl;
using System.Windows.Input;
using Common;
using ExportDataPlugin;
using System.Linq.Expressions;
using System.Windows.Media;
using GalnoDor;
using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;
using RadioButton = System.Windows.Controls.RadioButton;
using MenuItem = System.Windows.Controls.MenuItem;
using DataGrid = System.Windows.Controls.DataGrid;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using ExtFun = ViewControl.ExtFun;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// DataCal.xaml 的交互逻辑
    /// </summary>
    public partial class DataCal
    {
        /// <summary>
        /// Default dot lengths for the X and Y axes. InitUI writes them into nr_XDotLen and
        /// nr_YDotLen and then calls the two ValueChanged handlers by hand, because AddEvent has
        /// not subscribed them yet at that point.
        /// </summary>
        private const int m_XDot = 3;
        private const int m_YDot = 3;
        /// <summary>
        /// Fallback channel-status shortcuts in the '&lt;modifier digit&gt;+&lt;key&gt;' form that
        /// GetKey parses. The digit 3 maps to ModifierKeys.Alt, so these mean Alt+Q for valid,
        /// Alt+W for not valid and Alt+E for wait, the same keys GetDefaultModifierKeysAndKey
        /// returns. They are used when the ini file has no entry of its own.
        /// </summary>
        private const string ValidShortCutKey = "3+Q";
        private const string NotValidShortCutKey = "3+W";
        private const string WaitShortCutKey = "3+E";
        /// <summary>
        /// Cursor-type menu tags. CursorClick turns the tag into an integer and casts it straight
        /// to CURSOR_TYPE, so each string has to equal the numeric value of the cursor type its
        /// menu item selects.
        /// </summary>
        private const string NoCursorTag = "0";
        private const string SingleCursorTag = "1";
        private const string DoubleCursorTag = "2";
        private const string FourCursorTag = "4";
        /// <summary>
        /// Tags of the line-info Yes and No items. lineInfoItem_Click only compares against
        /// LineInfoYesTag, so any other tag counts as No.
        /// </summary>
        private const string LineInfoYesTag = "1";
        private const string LineInfoNoTag = "0";
        /// <summary>
        /// Output format tags carried in MenuItemTag.m_TagStr. OutPutData maps TxtTag to output
        /// type 2, ExcelTag to 0 and MatlabTag to 1. The cursor-data handlers treat any tag that is
        /// neither ExcelTag nor TxtTag, which means PasteTag as the menus are built, as a clipboard
        /// copy.
        /// </summary>
        private const string TxtTag = "1";
        private const string ExcelTag = "2";
        private const string PasteTag = "3";
        private const string MatlabTag = "4";
        /// <summary>
        /// Names and texts of the routed commands built in InitCommand. DelResultData serves both
        /// DelResultDataCmd and DelResultDataCmd_NotCombine, so those two commands share a name but
        /// are separate objects bound to different handlers.
        /// </summary>
        private const string DelResultData = "DelResultData";
        private const string CancelResultData = "CancelResultData";
        private const string DelAllResultData = "DelAllResultData";
        private const string DelCalResult = "DelCalResult";
        private const string DelAllCalResult = "DelAllCalResult";

        /// <summary>
        /// Last chart tab the user chose among DefaultTabItemList. SetDefaultSelectTabItem goes
        /// back to it after a refresh as long as it is still visible.
        /// </summary>
        private TabItem m_LastSelectItem;
        /// <summary>
        /// The six chart tabs that can become the remembered or default selection. The FFT tab and
        /// the two result tabs are left out, so selecting them never replaces m_LastSelectItem.
        /// </summary>
        private List<TabItem> DefaultTabItemList;
        /// <summary>
        /// Run-reading callbacks supplied by the owner. OpenRun passes a whole project's run list
        /// to MultiThreadReadExcel and a single opened run to SignleThreadReadExcel, and does
        /// nothing when the matching delegate is null.
        /// </summary>
        public Action<List<Algorithm.RunInfo>> MultiThreadReadExcel;
        public Action<Algorithm.RunInfo> SignleThreadReadExcel;
        public RoutedEventHandler DoCalculated;
        /// <summary>
        /// Six of these charts are handed to a DHDataPreview in InitChart and must already own a
        /// Chat by the time InitChart calls GetChat on them. The two NonIntegerHeatFlow charts have
        /// no preview and get a Chat created in InitHeatSignalChart. Each NonIntegerTime chart
        /// pairs with the NonIntegerHeatFlow chart of its family, through GetHeatChartByTimeChart
        /// and GetTimeChartByHeatChart.
        /// </summary>
        private CommonChartControl m_BoMoIntegerChart;
        private CommonChartControl m_BoMoNonIntegerTimeChart;
        private CommonChartControl m_BoMoNonIntegerHeatFlowChart;
        private CommonChartControl m_TempeThermoIntegerChart;
        private CommonChartControl m_TempeThermoNonIntegerTimeChart;
        private CommonChartControl m_TempeThermoNonIntegerHeatFlowChart;
        private CommonChartControl m_PressChart;
        private CommonChartControl m_SerialChart;
        /// <summary>
        /// The FFT chart is not constructed here. AddFFTChart obtains it from the chart plugin
        /// manager through CreateViewPanel. It is not part of m_lstCommonChartControl, so toolbar
        /// broadcasts and the saved chart-signal file skip it.
        /// </summary>
        private CommonControl m_FFTChart;
        /// <summary>
        /// The FFT view has no DHDataPreview of its own. AddFFTChart therefore takes the
        /// DataPreview out of this _PreviewControl, hosts it in fftDataPreviewHost1 and forwards
        /// its time-area updates to m_FFTChart by hand.
        /// </summary>
        private _PreviewControl previewControl;
        private DataPreview fftDataPreview;
        /// <summary>
        /// Chart of the currently selected tab, assigned only in tabControl1_SelectionChanged. It
        /// refers to a time, serial or FFT chart and never to a heat-flow chart. It becomes null
        /// while a result tab is selected, and most toolbar, menu and shortcut handlers return
        /// early in that case.
        /// </summary>
        private CommonControl m_CurrentChat;
        /// <summary>
        /// Style taken from the set passed to SetChartStyle. Charts receive it only in InitChart,
        /// InitHeatSignalChart and AddFFTChart, so SetChartStyle has to be called before Init for
        /// the charts to start with it. The set itself is kept so Dispose can unsubscribe from its
        /// EventChangedStyle.
        /// </summary>
        private StyleParamter styleParamter;
        private Common.ChartStyleParamSet m_ChartStyleParamSet;
        /// <summary>
        /// Per-channel sensor parameters. CreateChannelCursorInfo and the parameterless
        /// CheckHeatSignal look channels up in it directly, so the owner has to assign it before
        /// any signals are added.
        /// </summary>
        public HeatFlowParamFileMgr m_HeatFlowParamFileMgr;
        /// <summary>
        /// Every CommonChartControl created by InitChart or InitHeatSignalChart, eight in all, in
        /// creation order. The same-Y and dot-length handlers broadcast to it, and SaveSelectSignal
        /// and LoadSeletSignal walk it. InitUI recreates the list.
        /// </summary>
        private List<CommonChart> m_lstCommonChartControl;
        /// <summary>
        /// Mirror of cbSplitDisplay. It is set when the check box is clicked and when
        /// SetValueByCurrentChart reads the split state back from a chart.
        /// </summary>
        public bool isSplitDisplay;
        /// <summary>
        /// WinForms copies of the configured channel-status shortcuts. The panel-level shortcuts
        /// use WPF ModifierKeys and Key, but the chart controls report keys through PreviewKeyDown
        /// as Keys, so AddFiveChartChannelStatusKeyDownClick compares KeyData against these fields.
        /// InitChannelStatusShortCutKey fills them, and the menu texts built by
        /// AddChannelStatusMenuItem read them.
        /// </summary>
        private System.Windows.Forms.Keys m_ValidModifierKeys;
        private System.Windows.Forms.Keys m_NotValidModifierKeys;
        private System.Windows.Forms.Keys m_WaitModifierKeys;
        private System.Windows.Forms.Keys m_ValidKey;
        private System.Windows.Forms.Keys m_NotValidKey;
        private System.Windows.Forms.Keys m_WaitKey;
        /// <summary>
        /// Keeps the signal tree galnoDor1 in step with the current chart. Charts registered with
        /// AddTreeOffsetCatches and the tree menu items set in SetTreeViewControllerParam both go
        /// through it.
        /// </summary>
        private TreeViewController m_TreeViewController = new TreeViewController();
        /// <summary>
        /// Shared QueryCommand reused by many ExtFun.QueryCmd calls. Each query overwrites
        /// m_wParam, so a result has to be read right after its own query and before the next one.
        /// ChangeLineColorClick and SaveSelectSignal declare local QueryCommand objects instead.
        /// </summary>
        private QueryCommand qCmd = new QueryCommand(QUERYCOMMAND.COMMAND_GETSELCHANRELCOORD2HAXIS);
        /// <summary>
        /// True until the first AddSignals call. That call turns it off and restores the chart
        /// signals saved in selectSingals.xml, so later signal batches never restore them again for
        /// this instance.
        /// </summary>
        private bool m_IsFirstAutoCLoad = true;
        /// <summary>
        /// Last key event seen by the panel, updated on both KeyDown and KeyUp.
        /// DGR_Border_MouseLeftButtonDown reads it to choose between plain, Ctrl and Shift
        /// selection of results.
        /// </summary>
        private KeyInfo m_KeyInfo = new KeyInfo();

        /// <summary>
        /// Static, so every DataCal instance and outside code share one set of channel cursor
        /// records and results. Clear, Remove and Add on it affect all of them.
        /// </summary>
        public static CursorInfoManage m_CursorInfoManage = new CursorInfoManage();
        /// <summary>
        /// Latest temperature and pressure results. RefreshData replaces these lists rather than
        /// editing them, so code holding an older reference keeps the older list.
        /// </summary>
        internal static List<CalcResult> TemResults = new List<CalcResult>();
        internal static List<CalcResult> PressResults = new List<CalcResult>();

        /// <summary>
        /// InitCommand runs before InitializeComponent, so the static RoutedUICommand properties
        /// already hold this instance's commands when the markup is loaded. The charts are not
        /// built here; Init builds them later.
        /// </summary>
        public DataCal()
        {
            InitCommand();
            InitializeComponent();
            m_CursorInfoManage.CreateShowProcess();
            SetDisplay();
            // KeyDown and KeyUp share one handler, which copies e.IsDown, so m_KeyInfo tells
            // whether the last key seen is still held.
            this.Loaded += DataCal_Loaded;
            KeyDown += DataCal_KeyChange;
            KeyUp += DataCal_KeyChange;
            m_LastSelectItem = null;
            // The grids start with empty ObservableCollection sources because CheckResult casts
            // ItemsSource to that type and edits it in place instead of replacing it.
            temperatureDataGrid1.ItemsSource = new ObservableCollection<ResultData>();
            pressDataGrid1.ItemsSource = new ObservableCollection<ResultData>();

            DefaultTabItemList = new List<TabItem> { boMoIntegerTabItem, boMoNonIntegerTabItem, tempeThermoIntegerTabItem, tempeThermoNonIntegerTabItem, pressTabItem, serialTabItem };
        }

        /// <summary>
        /// Returns the chart and data preview that outside code should act on. With no current
        /// chart it falls back to the FFT chart and fftDataPreview, and with the FFT chart current
        /// it also returns fftDataPreview. For any other chart it returns the DataPreview inside
        /// the chart's DHDataPreview, or fftDataPreview when GetDHDataPreview has no mapping for
        /// that chart.
        /// </summary>
        public void GetCurrentChartAndDataPreview(out CommonControl commonContorl, out DataPreview dataPreview)
        {
            if (m_CurrentChat == null)
            {
                commonContorl = m_FFTChart;
                dataPreview = fftDataPreview;
                return;
            }
            commonContorl = m_CurrentChat;
            if (m_CurrentChat == m_FFTChart)
            {
                dataPreview = fftDataPreview;
                return;
            }
            DHDataPreview preview = GetDHDataPreview(m_CurrentChat);
            if (preview == null)
            {
                dataPreview = fftDataPreview;
                return;
            }
            dataPreview = preview.GetDataPreview();
        }

        /// <summary>
        /// Runs on each Loaded of the temperature grid. Every shortcut is removed before it is
        /// added, so a grid that is loaded more than once keeps a single handler per key. Ctrl+A is
        /// replaced only in IsUserCombine mode; Escape is always bound.
        /// </summary>
        private void TemperatureDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid == null)
            {
                return;
            }
            if (IsUserCombine)
            {
                dataGrid.RemoveShortKey(System.Windows.Input.ModifierKeys.Control, Key.A);
                dataGrid.AddShortcutKey(System.Windows.Input.ModifierKeys.Control, Key.A, TemperatureCtrlAClick);
            }
            dataGrid.RemoveShortKey(System.Windows.Input.ModifierKeys.None, Key.Escape);
            dataGrid.AddShortcutKey(System.Windows.Input.ModifierKeys.None, Key.Escape, TemperatureEscapeClick);
        }

        /// <summary>
        /// Same binding as TemperatureDataGrid_Loaded, pointed at the pressure handlers.
        /// </summary>
        private void PressDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid == null)
            {
                return;
            }
            if (IsUserCombine)
            {
                dataGrid.RemoveShortKey(System.Windows.Input.ModifierKeys.Control, Key.A);
                dataGrid.AddShortcutKey(System.Windows.Input.ModifierKeys.Control, Key.A, PressCtrlAClick);
            }
            dataGrid.RemoveShortKey(System.Windows.Input.ModifierKeys.None, Key.Escape);
            dataGrid.AddShortcutKey(System.Windows.Input.ModifierKeys.None, Key.Escape, PressEscapeClick);
        }

        /// <summary>
        /// Marks every ResultData row of every temperature result as selected through its
        /// IsSelected flag, not through the grid's SelectedItems. It returns at once unless
        /// IsUserCombine is set.
        /// </summary>
        private void TemperatureCtrlAClick(object sender, EventArgs e)
        {
            if (!IsUserCombine)
            {
                return;
            }
            List<CalcResult> lstTem = TemResults;
            for (int i = 0; i < lstTem.Count; i++)
            {
                CalcResult result = lstTem[i];
                for (int j = 0; j < result.m_lstResultData.Count; j++)
                {
                    result.m_lstResultData[j].IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Pressure counterpart of TemperatureCtrlAClick, walking PressResults.
        /// </summary>
        private void PressCtrlAClick(object sender, EventArgs e)
        {
            if (!IsUserCombine)
            {
                return;
            }
            List<CalcResult> lstPress = PressResults;
            for (int i = 0; i < lstPress.Count; i++)
            {
                CalcResult result = lstPress[i];
                for (int j = 0; j < result.m_lstResultData.Count; j++)
                {
                    result.m_lstResultData[j].IsSelected = true;
                }
            }
        }

        /// <summary>
        /// In IsUserCombine mode, Escape clears the IsSelected flag on every temperature row.
        /// Otherwise it clears the grid's own selection.
        /// </summary>
        private void TemperatureEscapeClick(object sender, EventArgs e)
        {
            if (IsUserCombine)
            {
                List<CalcResult> lstTem = TemResults;
                for (int i = 0; i < lstTem.Count; i++)
                {
                    CalcResult result = lstTem[i];
                    for (int j = 0; j < result.m_lstResultData.Count; j++)
                    {
                        result.m_lstResultData[j].IsSelected = false;
                    }
                }
                return;
            }
            temperatureDataGrid1.SelectedItems.Clear();
        }

        /// <summary>
        /// Pressure counterpart of TemperatureEscapeClick.
        /// </summary>
        private void PressEscapeClick(object sender, EventArgs e)
        {
            if (IsUserCombine)
            {
                List<CalcResult> lstPress = PressResults;
                for (int i = 0; i < lstPress.Count; i++)
                {
                    CalcResult result = lstPress[i];
                    for (int j = 0; j < result.m_lstResultData.Count; j++)
                    {
                        result.m_lstResultData[j].IsSelected = false;
                    }
                }
                return;
            }
            pressDataGrid1.SelectedItems.Clear();
        }

        private void DataCal_Loaded(object sender, RoutedEventArgs e)
        {
            // Takes keyboard focus on load, so the shortcuts registered on the panel with
            // AddShortcutKey receive keys without a click first.
            this.Focus();
        }

        public void Init()
        {
            // RemoveEvent comes first so that calling Init again does not leave the four toolbar
            // handlers subscribed twice. AddEvent comes last so InitUI can set the dot-length
            // values without firing ValueChanged; InitUI pushes those values to the charts itself.
            RemoveEvent();
            InitUI();
            AddEvent();
        }

        public bool IsCanChangeLine()
        {
            // True whenever a tab with a chart is selected, the FFT tab included; false on the
            // result tabs.
            bool ret = m_CurrentChat != null;
            return ret;
        }

        #region Event

        // 添加事件
        private void AddEvent()
        {
            nr_XDotLen.ValueChanged += nr_XDotLen_ValueChanged;
            nr_YDotLen.ValueChanged += nr_YDotLen_ValueChanged;
            rbToPhysics.Click += rbToPhysics_Click;
            rbToElectrics.Click += rbToElectrics_Click;
        }

        // 移除事件
        private void RemoveEvent()
        {
            nr_XDotLen.ValueChanged -= nr_XDotLen_ValueChanged;
            nr_YDotLen.ValueChanged -= nr_YDotLen_ValueChanged;
            rbToPhysics.Click -= rbToPhysics_Click;
            rbToElectrics.Click -= rbToElectrics_Click;
        }

        // 转换为电压
        private void rbToElectrics_Click(object sender, RoutedEventArgs e)
        {
            // The electrics button switches to millivolt coefficients and the physics button
            // switches back; both go through SetUseMvCoief.
            SetUseMvCoief(true);
        }

        // 转换为物理量
        private void rbToPhysics_Click(object sender, RoutedEventArgs e)
        {
            SetUseMvCoief(false);
        }

        private void SetUseMvCoief(bool isUse)
        {
            // Order matters here. The manager switches coefficient mode first, then
            // ReGetOrigionData asks all nine charts to fetch their original data again, and both
            // happen before the unit loop below.
            m_CursorInfoManage.SetUseMvCoief(isUse);
            ReGetOrigionData();
            List<Signal> lstSignal = m_CursorInfoManage.GetAllSignals();
            for (int i = 0; i < lstSignal.Count; i++)
            {
                Signal signal = lstSignal[i];
                if (signal.GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_TIME)
                {
                    continue;
                }
                // GetUnit is read before m_DataUnit is cleared, so the value written back through
                // SetUnit is the unit the attribute reports under the new mode. Signals that are
                // not time signals are skipped by the check above and keep their units.
                SignalAttri att = signal.GetAttri();
                string strUnit = att.GetUnit();
                att.m_DataUnit = "";
                signal.SetUnit(strUnit);
            }
        }

        // 所有子图使用相同Y坐标
        private void ckbox_SameYCoord_Click(object sender, RoutedEventArgs e)
        {
            foreach (var chartControl in m_lstCommonChartControl)
            {
                // Sends the same-Y-coordinate flag to each of the eight charts in
                // m_lstCommonChartControl, skipping any chart without a Chat. The FFT chart is not
                // in that list and keeps its own setting.
                Chat chat = chartControl.GetChat();
                if (chat == null)
                {
                    continue;
                }
                ExtFun.SendCmd(chat, QUERYCOMMAND.COMMAND_ALLCOORDSAMELEVEL, ckbox_SameYCoord.IsChecked.Value, null);
            }
        }

        // X轴坐标显示点数
        private void nr_XDotLen_ValueChanged(object sender, RoutedEventArgs e)
        {
            foreach (var chartControl in m_lstCommonChartControl)
            {
                // Broadcasts the X dot length to the same eight charts. InitUI also calls this
                // directly, with a null sender, after writing the default of 3.
                Chat chat = chartControl.GetChat();
                if (chat == null)
                {
                    continue;
                }
                ExtFun.SendCmd(chat, QUERYCOMMAND.COMMAND_XDOTLENGTH, nr_XDotLen.Value, null);
            }
        }

        // Y轴坐标显示点数
        private void nr_YDotLen_ValueChanged(object sender, RoutedEventArgs e)
        {
            foreach (var chartControl in m_lstCommonChartControl)
            {
                // Y-axis counterpart of nr_XDotLen_ValueChanged.
                Chat chat = chartControl.GetChat();
                if (chat == null)
                {
                    continue;
                }
                ExtFun.SendCmd(chat, QUERYCOMMAND.COMMAND_YDOTLENGTH, nr_YDotLen.Value, null);
            }
        }

        #endregion

        #region 公有方法

        private int[] GetChartId()
        {
            // Signal types the FFT chart accepts: the time-signal ids first, then the
            // algorithm-signal ids, in the order CursorInfoManage lists them.
            List<int> ret = new List<int>();
            ret.AddRange(CursorInfoManage.ConsiderTimeSignalId);
            ret.AddRange(CursorInfoManage.ConsiderAlgorithmSignalId);
            return ret.ToArray();
        }

        #region ParamPanel

        private void InitUI()
        {
            // The chart list is recreated here, before InitChart and InitHeatSignalChart add to
            // it.
            m_lstCommonChartControl = new List<CommonChart>();
            // Panel-wide shortcuts. Ctrl+C and Ctrl+A apply cursors to the current line or to all
            // lines, Ctrl+J opens the colour dialog, and Ctrl+K and Ctrl+L compute heat-flow
            // signals. AnalysisIsTheInsideShortCutKey keeps the configurable status shortcuts off
            // these five combinations.
            this.AddShortcutKey(ModifierKeys.Control, Key.C, CurrentLineClick);
            this.AddShortcutKey(ModifierKeys.Control, Key.A, AllLineClick);
            this.AddShortcutKey(ModifierKeys.Control, Key.J, ChangeLineColorClick);
            this.AddShortcutKey(ModifierKeys.Control, Key.K, HeatSignalCurrentLineClick);
            this.AddShortcutKey(ModifierKeys.Control, Key.L, HeatSiganlAllLineClick);
            // Must run before any context menu is built. AddChannelStatusMenuItem puts the
            // shortcut names from m_ValidModifierKeys and the other key fields into the menu
            // texts, and those fields are only filled here.
            InitChannelStatusShortCutKey();
            galnoDor1.ClickNode += galnoDor1_ClickNode;
            m_BoMoIntegerChart = new CommonChartControl();
            // The integral charts calculate with four cursors and the non-integral time charts
            // with two. That value becomes m_CanCalCursorType, which CheckCurrentChartCanCal
            // compares against the chart's current cursor type before any calculation.
            InitChart(m_BoMoIntegerChart, GetContextMenuStrip(m_BoMoIntegerChart), control_PreviewKeyDown, HeatFlowChartType.BoMoIntegerChart, boMoIntegerDHDataPreview, CURSOR_TYPE.CURSOR_TYPE_FOUR);
            m_BoMoNonIntegerTimeChart = new CommonChartControl();
            // Lets the time chart ask this panel to refill its paired heat-flow chart through
            // LoadHeatFlowSignal.
            m_BoMoNonIntegerTimeChart.NotifyLoadHeatFlowSignal = LoadHeatFlowSignal;
            InitChart(m_BoMoNonIntegerTimeChart, GetContextMenuStrip(m_BoMoNonIntegerTimeChart), control_PreviewKeyDown, HeatFlowChartType.BoMoNonIntegerTimeChart, boMoNonIntegerDHDataPreview, CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
            // Each heat-flow chart is created after its time chart and assigned to its field
            // before InitHeatSignalChart runs. That method finds the time chart by comparing the
            // control against these fields, so both fields must already be set.
            m_BoMoNonIntegerHeatFlowChart = new CommonChartControl();
            InitHeatSignalChart(m_BoMoNonIntegerHeatFlowChart, HeatFlowChartType.BoMoNonIntegerHeatFlowChart, CURSOR_TYPE.CURSOR_TYPE_FOUR);
            // The heat-flow charts are WinForms controls docked into the tab's split layout.
            // Unlike the six other charts, they are closed and disposed in Dispose.
            this.boMoSplitContainerLayout.Controls.Add(m_BoMoNonIntegerHeatFlowChart);
            m_TempeThermoIntegerChart = new CommonChartControl();
            InitChart(m_TempeThermoIntegerChart, GetContextMenuStrip(m_TempeThermoIntegerChart), control_PreviewKeyDown, HeatFlowChartType.TempeThermoIntegerChart, tempeThermoIntegerDHDataPreview, CURSOR_TYPE.CURSOR_TYPE_FOUR);
            m_TempeThermoNonIntegerTimeChart = new CommonChartControl();
            m_TempeThermoNonIntegerTimeChart.NotifyLoadHeatFlowSignal = LoadHeatFlowSignal;
            InitChart(m_TempeThermoNonIntegerTimeChart, GetContextMenuStrip(m_TempeThermoNonIntegerTimeChart), control_PreviewKeyDown, HeatFlowChartType.TempeThermoNonIntegerTimeChart, tempeThermoNonIntegerDHDataPreview, CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
            m_TempeThermoNonIntegerHeatFlowChart = new CommonChartControl();
            InitHeatSignalChart(m_TempeThermoNonIntegerHeatFlowChart, HeatFlowChartType.TempeThermoNonIntegerHeatFlowChart, CURSOR_TYPE.CURSOR_TYPE_FOUR);
            this.tempeThermoNonIntegerSplitContainerLayout.Controls.Add(m_TempeThermoNonIntegerHeatFlowChart);
            m_PressChart = new CommonChartControl();
            InitChart(m_PressChart, GetContextMenuStrip(m_PressChart), control_PreviewKeyDown, HeatFlowChartType.PressChart, pressDHDataPreview, CURSOR_TYPE.CURSOR_TYPE_FOUR);
            m_SerialChart = new CommonChartControl();
            // The serial chart gets a reduced menu and no PreviewKeyDown handler, so the
            // chart-level Ctrl+C, Ctrl+A, Ctrl+J and status keys are not read from it. The
            // panel-level shortcuts still apply.
            InitChart(m_SerialChart, GetSerialContextMenuStrip(m_SerialChart), null, HeatFlowChartType.SerialChart, serialDHDataPreview, CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
            // The FFT chart is added after the eight charts. AddFFTChart applies styleParamter to
            // it and links its preview by hand.
            AddFFTChart();
            SetTreeViewControllerParam();
            // Project events: closing saves and clears, opening reads all runs again, an opened
            // run is read on its own, and a removed run drops its channels. Close unsubscribes all
            // four.
            HFGlobal.DHProject.EventProjectClosing += DHProject_EventProjectClose;
            HFGlobal.DHProject.EventProjectOpen += DHProject_EventProjectOpen;
            HFGlobal.DHProject.EventOpenRun += DHProject_EventOpenRun;
            HFGlobal.DHProject.EventRunRemoved += DHProject_EventRunRemoved;
            // All channel tabs start hidden except FFT and serial. SetTabItemVisible shows the
            // others once channels of their kind exist.
            HideTabItem();
            // Clears the cursor manager and hands every run of an open project to
            // MultiThreadReadExcel. Nothing happens when no project is open.
            OpenProject();
            SetResampleFreq();
            nr_XDotLen.Value = m_XDot;
            nr_YDotLen.Value = m_YDot;
            // Called by hand because AddEvent has not subscribed these handlers yet; this pushes
            // the default dot lengths to all eight charts.
            nr_XDotLen_ValueChanged(null, null);
            nr_YDotLen_ValueChanged(null, null);
        }

        private void SetResampleFreq()
        {
            // Both resample boxes start at the sample frequency of the active run. Edits go back
            // to the cursor manager through Resample_LostFocus, separately for the two families.
            float sampleFreq = HFGlobal.DHProject.GetSampleFreq(HFGlobal.DHProject.GetActiveRunInfo().RunSerialNumber);
            txtBoMoResample.Text = txtTempeThermoResample.Text = sampleFreq.ToString();
        }

        private void InitChart(CommonChartControl control, ContextMenuStrip menu, PreviewKeyDownEventHandler handler, HeatFlowChartType chartType, DHDataPreview preview, CURSOR_TYPE canCalCursorType)
        {
            // Registers a time or serial chart. It joins the broadcast list and the tree's offset
            // catches, and gets its menu, calculable cursor type, data preview, signal lookup and
            // a back reference to this panel. It then subscribes its own events through
            // ResisterEvent.
            m_lstCommonChartControl.Add(control);
            m_TreeViewController.AddTreeOffsetCatches(control);
            control.HeatFlowChartType = chartType;
            control.SetContextMenu(menu);
            control.m_CanCalCursorType = canCalCursorType;
            preview.InitDataPreview(control);
            control.SetFindSignal(HFGlobal.m_IFindSignal);
            control.SetDataCal(this);
            control.ResisterEvent();
            control.GetChat().SetStyleParam(styleParamter);
            // Two flags are set to true on the chart before anything else is sent to it:
            // COMMAND_CHATUNFREEZECALLDOCMD and COMMAND_CHATEXECUTECMDIMMEDIATELY. The heat-flow
            // charts in InitHeatSignalChart get only the first.
            ExtFun.SendCmd(control.GetChat(), QUERYCOMMAND.COMMAND_CHATUNFREEZECALLDOCMD, true, null);
            ExtFun.SendCmd(control.GetChat(), QUERYCOMMAND.COMMAND_CHATEXECUTECMDIMMEDIATELY, true, null);
            // Removing the handler before adding it keeps a single subscription even if the same
            // control passes through here twice. A null handler, as the serial chart gets, leaves
            // the chart without key handling.
            if (handler != null)
            {
                control.PreviewKeyDown -= handler;
                control.PreviewKeyDown += handler;
            }
            control.EventSelSignalChanged += control_EventSelSignalChanged;
            // Every chart receives COMMAND_KEEPCOORDINATESCOLORCHANGED with true as its last setup
            // step, in InitHeatSignalChart as well.
            Command cmd = new Command(COMMAND.COMMAND_KEEPCOORDINATESCOLORCHANGED);
            cmd.m_wParam = true;
            control.GetChat().ReceiveOperateID(cmd);
        }

        private void control_EventSelSignalChanged()
        {
            // The tree first mirrors the current chart. When that chart is a non-integral time
            // chart, the tree is then also set from its paired heat-flow chart. Both kinds of
            // chart raise this event, but the handler always starts from m_CurrentChat, not from
            // the chart that raised it.
            m_TreeViewController.SetSelect(m_CurrentChat);
            if (m_CurrentChat is CommonChartControl)
            {
                CommonChartControl heatChart = GetHeatChartByTimeChart((CommonChartControl)m_CurrentChat);
                if (heatChart != null)
                {
                    m_TreeViewController.SetSelect(heatChart);
                }
            }
        }

        private bool IsSupportDoubleCursor(CommonChartControl control)
        {
            // All eight CommonChartControl charts offer the double-cursor item. The FFT chart
            // never gets a menu from AddCursorTypeMenuItem.
            bool ret = false;
            if (control == m_BoMoIntegerChart || control == m_BoMoNonIntegerTimeChart || control == m_BoMoNonIntegerHeatFlowChart || control == m_TempeThermoIntegerChart || control == m_TempeThermoNonIntegerTimeChart || control == m_TempeThermoNonIntegerHeatFlowChart || control == m_PressChart || control == m_SerialChart)
            {
                ret = true;
            }
            return ret;
        }

        private bool IsSupportFourCursor(CommonChartControl control)
        {
            // Four cursors are offered everywhere except on the two non-integral time charts,
            // which calculate with double cursors.
            bool ret = false;
            if (control == m_BoMoIntegerChart || control == m_BoMoNonIntegerHeatFlowChart || control == m_TempeThermoIntegerChart || control == m_TempeThermoNonIntegerHeatFlowChart || control == m_PressChart || control == m_SerialChart)
            {
                ret = true;
            }
            return ret;
        }

        private void control_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Chart-level copies of the panel shortcuts, used when a WinForms chart holds focus.
            // The status shortcuts are checked afterwards in every case, even when one of these
            // keys matched.
            if (e.KeyData == (Keys.C | Keys.Control))
            {
                CurrentLineClick(null, null);
            }
            else if (e.KeyData == (Keys.A | Keys.Control))
            {
                AllLineClick(null, null);
            }
            else if (e.KeyData == (Keys.J | Keys.Control))
            {
                ChangeLineColorClick(null, null);
            }
            AddFiveChartChannelStatusKeyDownClick(e);
        }

        private void AddFiveChartChannelStatusKeyDownClick(PreviewKeyDownEventArgs e)
        {
            // KeyData is the modifier flags ORed with the key code, so the configured pair is
            // combined the same way; with the default Alt+Q the test is KeyData == (Keys.Alt |
            // Keys.Q). The first match wins, in the order valid, not valid, wait. The WPF pairs
            // were made distinct in InitChannelStatusShortCutKey.
            if ((int)e.KeyData == ((int)m_ValidModifierKeys | (int)m_ValidKey))
            {
                ValidLineClick(null, null);
                return;
            }
            if ((int)e.KeyData == ((int)m_NotValidModifierKeys | (int)m_NotValidKey))
            {
                NotValidLineClick(null, null);
                return;
            }
            if ((int)e.KeyData == ((int)m_WaitModifierKeys | (int)m_WaitKey))
            {
                WaitLineClick(null, null);
            }
        }

        private void InitHeatSignalChart(CommonChartControl chartControl, HeatFlowChartType chartType, CURSOR_TYPE canCalCursorType)
        {
            // Sets up a heat-flow chart. Unlike InitChart, it adds no DHDataPreview and no tree
            // offset catch, and it builds the Chat itself through DisplayFacade from the control's
            // window handle and client rectangle. DockStyle.Fill makes the control fill its host.
            m_lstCommonChartControl.Add(chartControl);
            chartControl.HeatFlowChartType = chartType;
            chartControl.SetDataCal(this);
            chartControl.m_CanCalCursorType = canCalCursorType;
            chartControl.Dock = DockStyle.Fill;
            chartControl.SetContextMenu(GetHeatSignalChartContextMenuStrip(chartControl));
            Display.DisplayFacade df = new Display.DisplayFacade();
            // Reading chartControl.Handle creates the WinForms window if it does not exist yet, so
            // the new Chat is bound to that window from here on.
            Chat chat = df.CreateCommonChat(chartControl.Handle, chartControl.ClientRectangle);
            chartControl.SetChat(chat);
            chartControl.ResisterEvent();
            chartControl.GetChat().SetStyleParam(styleParamter);
            ExtFun.SendCmd(chartControl.GetChat(), QUERYCOMMAND.COMMAND_CHATUNFREEZECALLDOCMD, true, null);
            chartControl.PreviewKeyDown -= m_HeatFlowNonIntegerHeatFlowChart_PreviewKeyDown;
            chartControl.PreviewKeyDown += m_HeatFlowNonIntegerHeatFlowChart_PreviewKeyDown;
            // IsHeatChat and m_TimeChartControl are set after the Chat exists.
            // GetTimeChartByHeatChart returns the time chart only because InitUI assigned both
            // fields of the pair before this call.
            chartControl.IsHeatChat = true;
            chartControl.m_TimeChartControl = GetTimeChartByHeatChart(chartControl);
            chartControl.EventSelSignalChanged += control_EventSelSignalChanged;
            Command cmd = new Command(COMMAND.COMMAND_KEEPCOORDINATESCOLORCHANGED);
            cmd.m_wParam = true;
            chartControl.GetChat().ReceiveOperateID(cmd);
        }

        private CommonChartControl GetTimeChartByHeatChart(CommonChartControl heatChart)
        {
            // Maps a heat-flow chart to its time chart; any other control gives null.
            CommonChartControl ret = null;
            if (heatChart == m_BoMoNonIntegerHeatFlowChart)
            {
                ret = m_BoMoNonIntegerTimeChart;
            }
            else if (heatChart == m_TempeThermoNonIntegerHeatFlowChart)
            {
                ret = m_TempeThermoNonIntegerTimeChart;
            }
            return ret;
        }

        private CommonChartControl GetHeatChartByTimeChart(CommonChartControl timeChart)
        {
            // Inverse of GetTimeChartByHeatChart. Integral, pressure, serial and FFT charts give
            // null, which callers treat as having no heat chart to update.
            CommonChartControl ret = null;
            if (timeChart == m_BoMoNonIntegerTimeChart)
            {
                ret = m_BoMoNonIntegerHeatFlowChart;
            }
            else if (timeChart == m_TempeThermoNonIntegerTimeChart)
            {
                ret = m_TempeThermoNonIntegerHeatFlowChart;
            }
            return ret;
        }

        private void m_HeatFlowNonIntegerHeatFlowChart_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Heat-flow charts handle Ctrl+J like the time charts, but use Ctrl+K and Ctrl+L for
            // the heat-signal calculations. Both of those start with CheckCurrentChartCanCal on
            // m_CurrentChat, which is the time chart of the tab.
            if (e.KeyData == (Keys.J | Keys.Control))
            {
                ChangeLineColorClick(null, null);
            }
            else if (e.KeyData == (Keys.K | Keys.Control))
            {
                HeatSignalCurrentLineClick(null, null);
            }
            else if (e.KeyData == (Keys.L | Keys.Control))
            {
                HeatSiganlAllLineClick(null, null);
            }
            AddFiveChartChannelStatusKeyDownClick(e);
        }

        private void DHProject_EventOpenRun(object sender, Algorithm.EventPrj e)
        {
            // When a single run is opened into a project, only the run whose serial matches the
            // event is read, through SignleThreadReadExcel; the loop stops at the first match.
            if (!HFGlobal.DHProject.IsOpen())
            {
                return;
            }
            List<Algorithm.RunInfo> lstRunInfo = HFGlobal.DHProject.GetRunInfo();
            foreach (var run in lstRunInfo)
            {
                if (run.RunSerialNumber == e.m_strRunSerial)
                {
                    this.OpenRun(run);
                    break;
                }
            }
        }

        #endregion

        #region fft

        private void galnoDor1_ClickNode(TreeItemData obj)
        {
            // Reacts to tree clicks only while the FFT tab is selected. When a click checks a node
            // and at most one signal is selected in the tree, the FFT preview is cleared. In every
            // other case, such as unchecking, or checking with two or more signals selected, the
            // preview shows the clicked signal.
            if (obj == null)
            {
                return;
            }
            if (tabControl1.SelectedItem != fftTabItem)
            {
                return;
            }
            SignalInfo inf = obj.NodeValue as SignalInfo;
            if (inf == null)
            {
                return;
            }
            Signal sginal = HFGlobal.m_IFindSignal.FindSignal(inf.RunSerialNumber, inf.SignalType, inf.SerialNumber);
            if (sginal == null)
            {
                return;
            }
            List<Signal> lstAllSelectSignal = GetTreeSelectSignals();
            if (obj.IsChecked)
            {
                if (lstAllSelectSignal == null || lstAllSelectSignal.Count <= 1)
                {
                    fftDataPreview.SetSignal(null, false);
                    return;
                }
            }
            fftDataPreview.SetSignal(sginal, false);
        }

        private void AddFFTChart()
        {
            //fft无波形图信号预览控件需要手动添加数据预览与fft的关联
            previewControl = new _PreviewControl();
            fftDataPreview = previewControl.GetDataPreview();
            // Time-area changes in the preview are pushed into the FFT chart. m_FFTChart is only
            // assigned by CreateViewPanel below, but the lambda reads the field when it runs, not
            // when it is created.
            fftDataPreview._dataupdate += (obj) => { m_FFTChart.SetTimeArea(obj); };
            this.fftDataPreviewHost1.Child = fftDataPreview;
            ViewControl.IParamControl param;
            // Asks the plugin manager for the chart registered under this serial number, 300 by
            // 300 and not as a project chart. The chart and its parameter panel come back through
            // the out arguments.
            CreateViewPanel(fftDataPreview, "499716D9-63DD-4FBA-854A-0AEE1FED679E", null, 300, 300, false, out m_FFTChart, out param);
            // If the chart is missing, the parameter panel is missing, or the panel is not a WPF
            // UserControl, the rest of the setup is skipped. The FFT tab is then left without a
            // hosted chart, and m_FFTChart may be null.
            if (m_FFTChart == null || param == null || !(param is UserControl))
            {
                return;
            }
            m_FFTChart.Click += new EventHandler(m_FFTChart_Click);//fft添加了图像窗口的聚焦的当前波形图也要相应的改变
            previewControl.SetAllControl(new List<Algorithm.IOrientation>() { m_FFTChart });
            // styleParamter replaces the HFGlobal.ChartStyle style that CreateViewPanel applied.
            m_FFTChart.GetChat().SetStyleParam(styleParamter);
            fftWindowFormHost.Child = m_FFTChart;
            m_FFTChart.InitControl(false);
            param.SetChat(m_FFTChart.GetChat(), m_FFTChart);
            UserControl uc = param as UserControl;
            // A recalculate button is stacked under the plugin's parameter panel. Its text comes
            // from MultiLanguage and its click goes to ReCalButton_Click.
            Button reCalBtn = new Button();
            reCalBtn.Content = MultiLanguage.GetText(18143);
            reCalBtn.Margin = new Thickness(0, 2, 0, 0);
            reCalBtn.Click += ReCalButton_Click;
            StackPanel allPanel = new StackPanel();
            allPanel.Children.Add(uc);
            allPanel.Children.Add(reCalBtn);
            m_FFTParamControlScrollViewer.Content = allPanel;
            ViewControl.ViewControlParam attri = new ViewControl.ViewControlParam();
            // The FFT chart accepts the same signal types the panel tracks, taken from GetChartId.
            attri.SupportSignalType = GetChartId();
            m_FFTChart.SetChartParam(attri);
            // If the parameter panel has an element named rbAvg, the recalculate button is enabled
            // exactly while that radio button is checked; without it the button stays enabled. The
            // element is expected to be a RadioButton, since the result of the 'as' cast is used
            // directly.
            object o = uc.FindName("rbAvg");
            if (o != null)
            {
                RadioButton rbAvg = o as RadioButton;
                reCalBtn.IsEnabled = rbAvg.IsChecked.Value;
                rbAvg.Checked += (object sender, RoutedEventArgs e) =>
                {
                    reCalBtn.IsEnabled = rbAvg.IsChecked.Value;
                };
                rbAvg.Unchecked += (object sender, RoutedEventArgs e) =>
                {
                    reCalBtn.IsEnabled = rbAvg.IsChecked.Value;
                };
            }
        }

        private void ReCalButton_Click(object sender, RoutedEventArgs e)
        {
            // Calls CalFFTData by name through reflection, so the chart's runtime type must expose
            // a public instance method taking the preview's block index, start time and end time.
            // Any exception is swallowed, and the tip shown first is always hidden in finally.
            Type type = m_FFTChart.GetType();
            if (type != null)
            {
                PreviewInfo previewInfo = fftDataPreview.GetTimeArea();
                try
                {
                    HFGlobal.MainCtrl.ShowTip(MultiLanguage.GetText(16248), false);
                    type.InvokeMember("CalFFTData", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, m_FFTChart, new object[] { previewInfo.InstantIndex, previewInfo.StartTime, previewInfo.EndTime });
                }
                catch
                {
                }
                finally
                {
                    HFGlobal.MainCtrl.HideTip();
                }
            }

            type = null;
        }

        //修改FFT默认坐标的回调方法
        private void MenuItemClick_CursorChange(object sender, EventArgs e)
        {
            // The clicked item's Tag must hold a boxed int. Items built by SetMenu carry id minus
            // baseID in that form, and the value is sent to the FFT chart as its cursor type.
            System.Windows.Forms.ToolStripMenuItem item = (System.Windows.Forms.ToolStripMenuItem)sender;//将对象转换为工具条菜单项

            if (m_FFTChart != null)
            {
                Chat chat = m_FFTChart.GetChat();

                if (chat != null)
                {
                    //设置图表游标
                    ExtFun.SendCmd(chat, QUERYCOMMAND.COMMAND_SETCURSORTYPE, (int)item.Tag, null);
                }
            }
        }

        private void m_FFTChart_Click(object sender, EventArgs e)
        {
            // Clicking the FFT chart clears the selected state of its data preview.
            if (fftDataPreview == null)
            {
                return;
            }
            fftDataPreview.SetIsSelected(false);
        }

        #endregion



        public static void CreateViewPanel(Algorithm.IDataPreview preview, string chatserialnumber,
            List<string> lstPrjControl, int nWidth, int nHeight, bool isProjectChat,
            out CommonControl baseControl, out IParamControl paramcontrol)
        {
            // Both outputs start as null and stay null when the plugin manager finds no chart for
            // the serial number. The manager is set to analysis mode with the global main
            // controller, and any chart that comes back gets the HFGlobal.ChartStyle style.
            baseControl = null;
            paramcontrol = null;
            ChatPluginManage Manage = new ChatPluginManage();
            Manage.m_DataPreview = preview;
            Manage.m_isAnalysisStatus = true;
            Manage.m_MainController = HFGlobal.MainCtrl;
            Manage.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);
            if (baseControl != null && baseControl.GetChat() != null)
            {
                baseControl.GetChat().SetStyleParam(HFGlobal.ChartStyle.GetStyle());
            }
        }

        private void SetTreeViewControllerParam()
        {
            // Tree setup: heat-flow mode, the main controller and chart event processor, and
            // visible detail. Every signal node gets three status items (valid, not valid, wait),
            // all routed to SetSignalDetail, which tells them apart by header text.
            m_TreeViewController.SetIsForHeatFlow(true);
            m_TreeViewController.SetParam(galnoDor1, HFGlobal.MainCtrl, HFGlobal.m_ProcessChatEvent, true);
            m_TreeViewController.AddMenuItems(TreeItemType.SignalInfo, new List<string> { ChannelCursorInfo.Validstr, ChannelCursorInfo.NotValidstr, ChannelCursorInfo.Waitstr }, new List<RoutedEventHandler> { SetSignalDetail, SetSignalDetail, SetSignalDetail });
            m_TreeViewController.SetIsDetailVisible(true);
        }

        public void SetDefaultSelectTabItem()
        {
            // Picks the tab to show after channels change. It uses the remembered tab if that tab
            // is still visible, otherwise the first visible tab of DefaultTabItemList in tab
            // order, otherwise the FFT tab, which HideTabItem never hides.
            TabItem selcTab = null;
            if (m_LastSelectItem != null && m_LastSelectItem.Visibility == Visibility.Visible)
            {
                selcTab = m_LastSelectItem;
            }
            if (selcTab == null)
            {
                foreach (TabItem item in tabControl1.Items)
                {
                    if (DefaultTabItemList.Contains(item))
                    {
                        if (item.Visibility == Visibility.Visible)
                        {
                            selcTab = item;
                            break;
                        }
                    }
                }
                if (selcTab == null)
                {
                    selcTab = fftTabItem;
                }
            }
            tabControl1.SelectedItem = selcTab;
        }

        #region 非整量热流波形图加载方法

        private void LoadHeatFlowSignal(CommonChartControl timeChartControl)
        {
            // Refills the heat-flow chart paired with a non-integral time chart from the signals
            // that time chart shows. Integral, pressure, serial and FFT charts have no pair and
            // return here.
            if (timeChartControl == null)
            {
                return;
            }
            CommonChartControl heatChartControl = GetHeatChartByTimeChart(timeChartControl);
            if (heatChartControl == null)
            {
                return;
            }
            Chat timeChat = timeChartControl.GetChat();
            List<SignalInfo> lstTimeSigInfo = CommonChart.GetChatShowInfo(timeChat);
            // An empty time chart, or one whose signals have no cursor records, empties the heat
            // chart instead of leaving old lines in it.
            if (lstTimeSigInfo.Count == 0)
            {
                heatChartControl.DelAllLine();
                return;
            }
            List<ChannelCursorInfo> lstCursorInfo = new List<ChannelCursorInfo>();
            for (int i = 0; i < lstTimeSigInfo.Count; i++)
            {
                ChannelCursorInfo cursorInfo = m_CursorInfoManage.FindCursorInfo(lstTimeSigInfo[i].SerialNumber);
                if (cursorInfo == null)
                {
                    continue;
                }
                lstCursorInfo.Add(cursorInfo);
            }
            if (lstCursorInfo.Count == 0)
            {
                heatChartControl.DelAllLine();
                return;
            }
            // In single-select mode the chart is cleared and only the first matching record's heat
            // signal is shown. Otherwise all heat signals go in together through ShowMultiLineEx,
            // with their run names and records in matching order.
            if (timeChartControl.GetIsSignleSelect())
            {
                heatChartControl.DelAllLine();
                heatChartControl.AddOrDelLineEx(lstCursorInfo[0].m_HeatSignal, lstCursorInfo[0].m_RunName, lstCursorInfo[0]);
            }
            else
            {
                List<Signal> lst_singal = new List<Signal>();
                List<string> lst_strName = new List<string>();
                for (int i = 0; i < lstCursorInfo.Count; i++)
                {
                    lst_singal.Add(lstCursorInfo[i].m_HeatSignal);
                    lst_strName.Add(lstCursorInfo[i].m_RunName);
                }
                heatChartControl.ShowMultiLineEx(lst_singal, lst_strName, lstCursorInfo);
            }
        }

        #endregion

        /// <summary>
        /// 获取算法信号对应的时域源信号
        /// </summary>
        /// <param name="algsignal"></param>
        /// <param name="timesignal"></param>
        /// <returns></returns>
        private bool GetTimeSignalBaseDesSignal(Signal algsignal, out Signal timesignal)
        {
            // Collects the source signals of the algorithm signal that have one of the time-signal
            // types and takes the first. It returns false, with timesignal null, when there is
            // none.
            List<Signal> lstTimeSignal = new List<Signal>();
            algsignal.GetAllSourceSignals(new List<int>(CursorInfoManage.ConsiderTimeSignalId), ref lstTimeSignal);
            if (lstTimeSignal.Count > 0)
            {
                timesignal = lstTimeSignal[0];
            }
            else
            {
                timesignal = null;
            }
            return timesignal != null;
        }

        /// <summary>
        /// 获取传入信号的算法和热流信号 
        /// </summary>
        /// <param name="strRunSerial"></param>
        /// <param name="signal"></param>
        /// <param name="alg"></param>
        /// <param name="heatsignal"></param>
        /// <returns></returns>
        private bool CheckHeatSignal(string strRunSerial, Signal signal, out Algorithm.DHAlgorithm alg, out Signal heatsignal)
        {
            // Finds or creates the heat-flow algorithm for a time signal. It uses the run's first
            // algorithm group, creating one if none exists. An algorithm whose source is this
            // signal is reused and its first output becomes the heat signal; otherwise a new
            // ALGORITHMID_HeatFlow algorithm is linked to the signal and its first output is
            // taken. Calling it for a signal without an algorithm therefore adds one to the run's
            // analysis.
            alg = null;
            heatsignal = null;
            Analysis analysis = HFGlobal.GetMathAnalysis(strRunSerial);
            if (analysis == null)
            {
                return false;
            }
            List<Group> lstAlgGroup = analysis.FindGroup(GROUPTYPE.ALGORITHM_GROUP);
            Group algGroup = null;
            if (lstAlgGroup.Count == 0)
            {
                algGroup = analysis.CreateGroup(GROUPTYPE.ALGORITHM_GROUP);
            }
            else
            {
                algGroup = lstAlgGroup[0];
            }
            if (algGroup == null)
            {
                return false;
            }
            alg = algGroup.FindAlgBaseSourceSignal(signal);
            if (alg == null)
            {
                alg = algGroup.CreateDHAlgorithm(ALGORITHMID.ALGORITHMID_HeatFlow);
                List<Signal> lstDesSignal = alg.LinkSignal(new Signal[] { signal });
                if (lstDesSignal.Count > 0)
                {
                    heatsignal = lstDesSignal[0];
                }
            }
            else
            {
                // An existing algorithm with no output signals only writes a trace line.
                // heatsignal stays null, and the method returns false while alg is still set.
                if (alg.DesSignals.Count != 0)
                {
                    heatsignal = alg.DesSignals[0];
                }
                else
                {
                    Trace.WriteLine("GetHeatSignal error.");
                }
            }
            if (alg == null || heatsignal == null)
            {
                return false;
            }
            return true;
        }

        private void SetDisplay()
        {
            // Static texts come from MultiLanguage by numeric id.
            btnOutput.Content = MultiLanguage.GetText(16018);
            txtCalResult.Text = MultiLanguage.GetText(16120);
            txtTemCalResult.Text = MultiLanguage.GetText(16121);
            btnCalCurrent.Content = MultiLanguage.GetText(16155);
            btnCalAll.Content = MultiLanguage.GetText(16156);
        }

        private void BindTreeViewController(CommonControl control)
        {
            // The select-line event is subscribed on every call. tabControl1_SelectionChanged
            // removes it from the time, serial and FFT charts first, so only the chosen chart
            // among them keeps it. When the control is already the tree's current view, the
            // toolbar is left alone.
            if (control != null)
            {
                control.EventSelectLineChanged += m_TreeViewController.EventSelectedLineChanged;
            }
            if (m_TreeViewController.CurViewValue == control)
            {
                return;
            }
            // A CommonChartControl has its toolbar state read back through SetValueByCurrentChart.
            // Any other control, or no control, only resets the single-select box to checked.
            if (control != null && control is CommonChartControl)
            {
                CommonChartControl commonChart = (CommonChartControl)control;
                SetValueByCurrentChart(commonChart);
            }
            else
            {
                cbSignle.IsChecked = true;
            }
            m_TreeViewController.CurViewValue = control;
        }


        private bool IsDisplayOnTree(SignalInfo info)
        {
            // Tree filter installed by tabControl1_SelectionChanged. A signal is shown when
            // FilterTimeSignal keeps it for the current tab.
            List<SignalInfo> lst = FilterTimeSignal(new List<SignalInfo> { info });
            return lst.Count > 0;
        }

        private List<SignalInfo> FilterTimeSignal(List<SignalInfo> timeSignalInfo)
        {
            // On the FFT and serial charts every signal passes unfiltered. On the other tabs a
            // signal is kept only if it has a cursor record whose family and integral flags match
            // the tab. Result tabs accept any of their families, and with no tab selected nothing
            // passes.
            if (m_CurrentChat == m_FFTChart || m_CurrentChat == m_SerialChart)
            {
                return timeSignalInfo;
            }
            List<SignalInfo> tmlist = new List<SignalInfo>();
            if (timeSignalInfo == null || timeSignalInfo.Count == 0)
            {
                return tmlist;
            }
            List<SignalInfo> returnlist = new List<SignalInfo>();
            object o = tabControl1.SelectedItem;
            if (o == null)
            {
                return returnlist;
            }
            // Example: on the temperature result tab, a BoMo channel recorded as non-integral
            // passes only the second filter, so it is added once; a pressure channel matches none
            // of the four filters and is dropped.
            for (int i = 0; i < timeSignalInfo.Count; i++)
            {
                ChannelCursorInfo info = m_CursorInfoManage.FindCursorInfo(timeSignalInfo[i].SerialNumber);
                if (info != null)
                {
                    if (o == boMoIntegerTabItem)
                    {
                        FilterBoMoIntergral(info, timeSignalInfo[i], returnlist);
                    }
                    else if (o == boMoNonIntegerTabItem)
                    {
                        FilterBoMoNoIntergral(info, timeSignalInfo[i], returnlist);
                    }
                    else if (o == tempeThermoIntegerTabItem)
                    {
                        FilterTempeThermoInteger(info, timeSignalInfo[i], returnlist);
                    }
                    else if (o == tempeThermoNonIntegerTabItem)
                    {
                        FilterTempeThermoNoInteger(info, timeSignalInfo[i], returnlist);
                    }
                    else if (o == pressTabItem)
                    {
                        FilterPress(info, timeSignalInfo[i], returnlist);
                    }
                    else if (o == temperatureResultTabItem)
                    {
                        FilterBoMoIntergral(info, timeSignalInfo[i], returnlist);
                        FilterBoMoNoIntergral(info, timeSignalInfo[i], returnlist);
                        FilterTempeThermoInteger(info, timeSignalInfo[i], returnlist);
                        FilterTempeThermoNoInteger(info, timeSignalInfo[i], returnlist);
                    }
                    else if (o == pressResultTabItem)
                    {
                        FilterPress(info, timeSignalInfo[i], returnlist);
                    }
                }
            }
            return returnlist;
        }


        /// <summary>
        /// The flags m_bBoMo, m_bTempeThermo, m_bPress and m_bIntergral come from
        /// CreateChannelCursorInfo. Each of the four temperature filters adds the signal when one
        /// family flag and the integral flag match.
        /// </summary>
        private void FilterBoMoIntergral(ChannelCursorInfo info, SignalInfo signalInfo, List<SignalInfo> tmlist)
        {
            if (info == null || signalInfo == null || tmlist == null)
            {
                return;
            }
            if (info.m_bBoMo && info.m_bIntergral)
            {
                tmlist.Add(signalInfo);
            }
        }

        private void FilterBoMoNoIntergral(ChannelCursorInfo info, SignalInfo signalInfo, List<SignalInfo> tmlist)
        {
            if (info == null || signalInfo == null || tmlist == null)
            {
                return;
            }
            if (info.m_bBoMo && !info.m_bIntergral)
            {
                tmlist.Add(signalInfo);
            }
        }

        private void FilterTempeThermoInteger(ChannelCursorInfo info, SignalInfo signalInfo, List<SignalInfo> tmlist)
        {
            if (info == null || signalInfo == null || tmlist == null)
            {
                return;
            }
            if (info.m_bTempeThermo && info.m_bIntergral)
            {
                tmlist.Add(signalInfo);
            }
        }

        private void FilterTempeThermoNoInteger(ChannelCursorInfo info, SignalInfo signalInfo, List<SignalInfo> tmlist)
        {
            if (info == null || signalInfo == null || tmlist == null)
            {
                return;
            }
            if (info.m_bTempeThermo && !info.m_bIntergral)
            {
                tmlist.Add(signalInfo);
            }
        }

        /// <summary>
        /// The pressure filter ignores the integral flag. m_bPress is set for both the
        /// PRESSURE_TEST and the INTERNAL_DA measure types.
        /// </summary>
        private void FilterPress(ChannelCursorInfo info, SignalInfo signalInfo, List<SignalInfo> tmlist)
        {
            if (info.m_bPress)
            {
                tmlist.Add(signalInfo);
            }
        }

        #endregion

        #region 数据处理

        public void RegisterExcelDataChangeEvent(SensorInfoData _sensorInfoData)
        {
            if (_sensorInfoData == null)
            {
                return;
            }
            // Assigns the callback rather than adding it, so after this only this panel
            // recalculates when that sensor data changes.
            _sensorInfoData.DoRecal = ExcelDataChangeLeadDoRecal;
        }

        /// <summary>
        /// Recalculates channels whose sensor entries changed. Each record is found by NI flag,
        /// machine and channel id; its CalcResult is refilled from the new entry, its heat-flow
        /// algorithm gets the new parameters, and its old result is reset. Channels with no record
        /// are skipped. The batch then resets algorithm results, writes outer coefficients to the
        /// signals and has all charts fetch their data again.
        /// </summary>
        private void ExcelDataChangeLeadDoRecal(List<MeasureTempChanInfo> changedInfos)
        {
            if (changedInfos == null || changedInfos.Count == 0)
            {
                return;
            }
            List<ChannelCursorInfo> lstCursorInfo = new List<ChannelCursorInfo>();
            for (int i = 0; i < changedInfos.Count; i++)
            {
                ChannelCursorInfo info = m_CursorInfoManage.FindCursorInfo(changedInfos[i].IsNIChannel, changedInfos[i].MachineID, changedInfos[i].ChanID);
                if (info == null)
                {
                    continue;
                }
                Algorithm.HeatFlowAlgorithm.FillCalResult(changedInfos[i], info.m_Signal, ref info);
                SetHeatFlowAlgParamValue(info);
                info.ResetResult();
                lstCursorInfo.Add(info);
            }
            ChannelCursorExtension.ResetAlgResult(lstCursorInfo);
            ChannelCursorExtension.SetOuterCoiefToSignal(lstCursorInfo);
            ReGetOrigionData();
        }

        public void CheckHeatSignal()
        {
            // Re-checks the heat-flow algorithm and heat signal of every non-integral record,
            // creating them where missing through CheckHeatSignal. Records whose pair changed are
            // re-parameterised and reset, and only then are the charts refreshed. When nothing
            // changed, it returns without refreshing.
            List<ChannelCursorInfo> lstChanged = new List<ChannelCursorInfo>();
            List<ChannelCursorInfo> lstNonInteriger = m_CursorInfoManage.GetAllNonIntegerInfos();
            for (int i = 0; i < lstNonInteriger.Count; i++)
            {
                ChannelCursorInfo info = lstNonInteriger[i];
                Algorithm.DHAlgorithm alg;
                Signal heatsignal;
                CheckHeatSignal(info.m_strRunSerial, info.TimeSignal, out alg, out heatsignal);
                if (info.m_HeatAlg != alg || info.m_HeatSignal != heatsignal)
                {
                    info.m_HeatAlg = alg;
                    info.m_HeatSignal = heatsignal;
                    lstChanged.Add(info);
                }
            }
            if (lstChanged.Count == 0)
            {
                return;
            }
            //重新计算
            for (int i = 0; i < lstChanged.Count; i++)
            {
                ChannelCursorInfo info = lstChanged[i];
                // FindHeatChannelInfo only gates the parameter push here; SetHeatFlowAlgParamValue
                // takes its values from the record's own CalcResult. Results are reset whether or
                // not the entry exists.
                MeasureTempChanInfo temInfo = m_HeatFlowParamFileMgr.FindHeatChannelInfo(info.m_strRunSerial, info.TimeSignal);
                if (temInfo != null)
                {
                    SetHeatFlowAlgParamValue(info);
                }
                info.ResetResult();
            }
            ReGetOrigionData();
        }

        private void ReGetOrigionData()
        {
            // One COMMAND_GETORIGINALDATA object is sent to all nine charts, FFT included, so
            // every chart field must be set by the time this runs.
            Command cmd = new Command(COMMAND.COMMAND_GETORIGINALDATA);
            m_BoMoIntegerChart.GetChat().ReceiveOperateID(cmd);
            m_BoMoNonIntegerTimeChart.GetChat().ReceiveOperateID(cmd);
            m_BoMoNonIntegerHeatFlowChart.GetChat().ReceiveOperateID(cmd);
            m_TempeThermoIntegerChart.GetChat().ReceiveOperateID(cmd);
            m_TempeThermoNonIntegerTimeChart.GetChat().ReceiveOperateID(cmd);
            m_TempeThermoNonIntegerHeatFlowChart.GetChat().ReceiveOperateID(cmd);
            m_PressChart.GetChat().ReceiveOperateID(cmd);
            m_SerialChart.GetChat().ReceiveOperateID(cmd);
            m_FFTChart.GetChat().ReceiveOperateID(cmd);
        }

        #endregion

        /// <summary>
        /// 打开项目
        /// </summary>
        private void OpenProject()
        {
            // Clears every cursor record before reading, so a reopened project starts from the
            // runs it now holds.
            if (!HFGlobal.DHProject.IsOpen())
            {
                return;
            }
            m_CursorInfoManage.Clear();
            List<Algorithm.RunInfo> lstRunInfo = HFGlobal.DHProject.GetRunInfo();
            this.OpenRun(lstRunInfo);
        }

        private void OpenRun(List<Algorithm.RunInfo> runInfos)
        {
            // Only a non-empty run list is handed to the reader.
            if (this.MultiThreadReadExcel != null && runInfos != null && runInfos.Count > 0)
            {
                this.MultiThreadReadExcel(runInfos);
            }
        }

        private void OpenRun(Algorithm.RunInfo runInfo)
        {
            if (this.SignleThreadReadExcel != null)
            {
                this.SignleThreadReadExcel(runInfo);
            }
        }

        /// <summary>
        /// 读取Excle结束后的 事情由产生read事件的dataCal完成
        /// </summary>
        /// <param name="lstRunInfo"></param>
        public void SetParamInfoAfterReadCompleate(List<RunInfo> lstRunInfo)
        {
            // Collects, for each run, the signals of the considered time and algorithm types and
            // passes them to AddSignals. When no project is open or the list is empty, the
            // dictionary stays empty but AddSignals still runs. The tabs refresh and, on the first
            // call, the one-time restore of chart signals is used up.
            Dictionary<RunInfo, List<Signal>> dicSignal = new Dictionary<RunInfo, List<Signal>>();
            if (HFGlobal.DHProject.IsOpen() && lstRunInfo != null && lstRunInfo.Count > 0)
            {
                //所有可能包含热流信号、物理量信号的算法获取
                List<int> lstSignalType = new List<int>();
                lstSignalType.AddRange(CursorInfoManage.ConsiderTimeSignalId);
                lstSignalType.AddRange(CursorInfoManage.ConsiderAlgorithmSignalId);
                for (int i = 0; i < lstRunInfo.Count; i++)
                {
                    Algorithm.RunInfo runInfo = lstRunInfo[i];
                    List<Signal> lstSignals = new List<Signal>();
                    HFGlobal.DHProject.FindRunSignal(runInfo.RunSerialNumber, lstSignalType, ref lstSignals, true, false);
                    dicSignal.Add(runInfo, lstSignals);
                }
            }
            AddSignals(dicSignal);
        }

        private void AddSignals(Dictionary<RunInfo, List<Signal>> dicSignal)
        {
            // Everything runs inside a try. A failing signal shows an error box and a log entry,
            // and the signals after it in that call are not added, but the finally still refreshes
            // the tabs, data and tree.
            try
            {
                List<ChannelCursorInfo> lstNewCursorInfo = new List<ChannelCursorInfo>();
                foreach (Algorithm.RunInfo runInfo in dicSignal.Keys)
                {
                    foreach (Signal signal in dicSignal[runInfo])
                    {
                        // CreateChannelCursorInfo returns null for signals already tracked, so
                        // repeated reads of a run add only new channels.
                        ChannelCursorInfo channelCursorInfo = CreateChannelCursorInfo(signal, runInfo);
                        if (channelCursorInfo != null)
                        {
                            m_CursorInfoManage.Add(channelCursorInfo);
                            lstNewCursorInfo.Add(channelCursorInfo);
                        }
                    }
                }
                string CursorInfoFileName = GetCursorInfoFileName();
                // Saved cursor data is applied only to the records created in this call. Their
                // outer coefficients are then written to the signals, and the unit radio buttons
                // are set from the manager's millivolt flag.
                CursorInfoManage.LoadCursorInfo(lstNewCursorInfo, CursorInfoFileName);
                ChannelCursorExtension.SetOuterCoiefToSignal(lstNewCursorInfo);
                SetElectrics_PhysicsRadioButtonChecked();
                if (m_IsFirstAutoCLoad)
                {
                    m_IsFirstAutoCLoad = false;
                    LoadSeletSignal();
                }
            }
            catch (Exception e)
            {
                if (e != null)
                {
                    WpfUtil.WinMsgBox(e.Message, DHMsgBoxIcon.Error);
                    Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Error);
                }
            }
            finally
            {
                RefreshWhenChannelsChanged();
            }
        }

        private void RefreshWhenChannelsChanged()
        {
            // Tab visibility is updated before SetDefaultSelectTabItem, so the chosen tab is one
            // that is now visible.
            SetTabItemVisible();
            RefreshData();
            m_TreeViewController.Render();
            SetDefaultSelectTabItem();
        }

        private void SetElectrics_PhysicsRadioButtonChecked()
        {
            bool ischecked = m_CursorInfoManage.IsUseMvCoief;
            rbToElectrics.IsChecked = ischecked;
            rbToPhysics.IsChecked = !ischecked;
        }

        /// <summary>
        /// 游标数据文件路径
        /// </summary>
        /// <returns></returns>
        private string GetCursorInfoFileName()
        {
            // Full path of CursorInfo.hf in the save folder, with a backslash added when the
            // folder lacks one; a folder Proj gives Proj\CursorInfo.hf. An empty string comes back
            // when the folder does not exist.
            string path = GetSaveRootPath();
            string FileName = "";
            if (Directory.Exists(path))
            {
                if (!path.EndsWith("\\"))
                {
                    path += "\\";
                }
                FileName = path + "CursorInfo.hf";
            }
            return FileName;
        }

        /// <summary>
        /// 图表显示文件路径
        /// </summary>
        /// <returns></returns>
        private string GetChartSelectSignalFilePath()
        {
            // Same rules as GetCursorInfoFileName, for selectSingals.xml. SaveSelectSignal and
            // LoadSeletSignal do nothing with an empty result.
            string path = GetSaveRootPath();
            string FileName = "";
            if (Directory.Exists(path))
            {
                if (!path.EndsWith("\\"))
                {
                    path += "\\";
                }
                FileName = path + "selectSingals.xml";
            }
            return FileName;
        }

        /// <summary>
        /// 游标和图表显示文件路径
        /// </summary>
        /// <returns></returns>
        private string GetSaveRootPath()
        {
            // Returns the project folder when a project is open. Otherwise it returns the folder
            // of the active run's file, cut at its last backslash, or an empty string when that
            // file does not exist.
            string path = "";//文件夹名
            if (HFGlobal.DHProject.IsOpenProject())
            {
                path = HFGlobal.DHProject.GetProjectDir();
            }
            else
            {
                string runpath = HFGlobal.DHProject.GetActiveRunInfo().RunPath;
                if (File.Exists(runpath))
                {
                    path = runpath.Substring(0, runpath.LastIndexOf(@"\"));
                }
            }
            return path;
        }


        private ChannelCursorInfo CreateChannelCursorInfo(Signal signal, RunInfo runInfo)
        {
            // Builds a cursor record for one signal. It returns null when the signal is null, the
            // run serial is empty, the signal already has a record, or it is an algorithm signal
            // without a time-domain source.
            string strRunSerial = runInfo.RunSerialNumber;
            string strRunName = runInfo.Name;
            if (signal == null || string.IsNullOrEmpty(strRunSerial))
            {
                return null;
            }
            //如果包含，已经在计算列表中存在，跳过

            ChannelCursorInfo info = m_CursorInfoManage.FindCursorInfo(signal);
            if (info != null)
            {
                return null;
            }
            bool bTime = true;
            // For algorithm signals the record's calculation runs on the time signal they come
            // from, and m_bTime becomes false. For time signals, calsignal stays the signal
            // itself.
            Signal calsignal = signal;
            //物理量类型
            if (CursorInfoManage.ConsiderAlgorithmSignalId.Contains(signal.GetSignalType()))
            {
                GetTimeSignalBaseDesSignal(signal, out calsignal);
                bTime = false;
            }
            if (calsignal == null)
            {
                return null;
            }
            int meastype = signal.GetMeasureType();
            ChannelCursorInfo cursorInfo = new ChannelCursorInfo();
            cursorInfo.m_RunName = strRunName;
            cursorInfo.m_strRunSerial = strRunSerial;
            cursorInfo.m_Signal = signal;
            cursorInfo.TimeSignal = calsignal;
            cursorInfo.m_CalResult.m_bTime = bTime;

            object param = null;
            object outValue;
            // Only heat-flow and heat-temperature channels have an integral type. A stored value
            // of 0 marks the channel non-integral and resolves or creates its heat-flow algorithm
            // and heat signal into the record; any other value marks it integral. The unboxing
            // casts here and below need the exact stored types (byte, float, byte) and throw
            // InvalidCastException otherwise, which AddSignals catches.
            if (CursorInfoManage.HEAT_FLOW.Contains(meastype) || CursorInfoManage.HEAT_TEMP.Contains(meastype))
            {
                //积分类型/热流信号/不积分类型
                if (calsignal.GetParamValue("IntegralType", param, out outValue))
                {
                    //积分参数未设置、未选中时为0,其余为选中或未设置
                    byte integraltype = (byte)outValue;
                    if (integraltype == 0)
                    {
                        cursorInfo.m_bIntergral = false;
                        CheckHeatSignal(strRunSerial, calsignal, out cursorInfo.m_HeatAlg, out cursorInfo.m_HeatSignal);
                    }
                    else
                    {
                        cursorInfo.m_bIntergral = true;
                    }
                }
            }

            if (calsignal.GetParamValue("AmpGainValue", param, out outValue))
            {
                float fltAmp = (float)outValue;
                cursorInfo.m_fltAmpGainValue = fltAmp;
            }
            if (calsignal.GetParamValue("SensorType", param, out outValue))
            {
                byte sensortype = (byte)outValue;
                cursorInfo.m_nSensorType = sensortype;
            }

            // Family flags: HEAT_FLOW gives the BoMo family, HEAT_TEMP the TempeThermo family, and
            // PRESSURE_TEST or INTERNAL_DA the pressure family. Any other measure type leaves the
            // three flags as the new record has them.
            if (CursorInfoManage.HEAT_FLOW.Contains(meastype))
            {
                cursorInfo.m_bBoMo = true;
                cursorInfo.m_bTempeThermo = false;
                cursorInfo.m_bPress = false;
            }
            else if (CursorInfoManage.HEAT_TEMP.Contains(meastype))
            {
                cursorInfo.m_bBoMo = false;
                cursorInfo.m_bTempeThermo = true;
                cursorInfo.m_bPress = false;
            }
            else if (CursorInfoManage.PRESSURE_TEST.Contains(meastype))
            {
                cursorInfo.m_bBoMo = false;
                cursorInfo.m_bTempeThermo = false;
                cursorInfo.m_bPress = true;
            }
            else if (CursorInfoManage.INTERNAL_DA.Contains(meastype))//压力点也算作压力
            {
                cursorInfo.m_bBoMo = false;
                cursorInfo.m_bTempeThermo = false;
                cursorInfo.m_bPress = true;
            }

            // A heat channel found in the parameter file gets the file's signal detail, a filled
            // CalcResult marked valid, and its algorithm parameters. A pressure channel gets the
            // same except the algorithm step. A channel not in the file keeps m_IsValid as
            // constructed.
            if (CursorInfoManage.IsHeat(meastype))
            {
                MeasureTempChanInfo chanInfo = m_HeatFlowParamFileMgr.FindHeatChannelInfo(strRunSerial, calsignal);
                if (chanInfo != null)
                {
                    calsignal.SetSignalDetail(chanInfo.GetSignalDetail());
                    Algorithm.HeatFlowAlgorithm.FillCalResult(chanInfo, signal, ref cursorInfo);
                    cursorInfo.m_CalResult.m_IsValid = true;
                    SetHeatFlowAlgParamValue(cursorInfo);
                }
            }
            else if (CursorInfoManage.IsPress(meastype))
            {
                MeasureTempChanInfo chanInfoPress = m_HeatFlowParamFileMgr.FindPressChannelInfo(strRunSerial, calsignal);
                if (chanInfoPress != null)
                {
                    //压力点无法与绑定传感器
                    calsignal.SetSignalDetail(chanInfoPress.GetSignalDetail());
                    Algorithm.HeatFlowAlgorithm.FillCalResult(chanInfoPress, signal, ref cursorInfo);
                    cursorInfo.m_CalResult.m_IsValid = true;
                }
            }
            // IsHeatResult is fixed here from IsCalHeat, after the flags and file data above are
            // in place.
            cursorInfo.m_CalResult.IsHeatResult = cursorInfo.IsCalHeat();
            return cursorInfo;
        }

        private void SetHeatFlowAlgParamValue(ChannelCursorInfo info)
        {
            // Pushes the record's sensor PCK value, coefficient and GetUo voltage into the
            // heat-flow algorithm as PCKValue, Alpha and Vlt. Records without m_HeatAlg, such as
            // the integral channels built by CreateChannelCursorInfo, are skipped.
            if (info == null || info.m_HeatAlg == null)
            {
                return;
            }
            info.m_HeatAlg.SetParamValue("PCKValue", info.m_CalResult.SensorPCK);
            info.m_HeatAlg.SetParamValue("Alpha", info.m_CalResult.Coief);
            info.m_HeatAlg.SetParamValue("Vlt", info.GetUo());
        }

        /// <summary>
        /// 项目关闭的时候会触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DHProject_EventProjectClose(object sender, EventArgs e)
        {
            // Closing a project saves state and clears the panel but keeps the charts alive.
            CloseProject(false);
        }

        private void DHProject_EventProjectOpen(object sender, EventArgs e)
        {
            // A newly opened project is read from scratch. When a real project, not a lone run, is
            // open, its folder is recorded as CreateProjectDir in the run parameters.
            OpenProject();
            if (HFGlobal.DHProject.IsOpenProject())
            {
                HFGlobal.MainCtrl.GetProjectRunParam().CreateProjectDir = HFGlobal.DHProject.GetProjectDir();
            }
        }

        /// <summary>
        /// 关闭项目
        /// </summary>
        /// <param name="isCloseSoftWare">关闭项目 or 关闭软件</param>
        private void CloseProject(bool isCloseSoftWare)
        {
            // Cursor data and chart signals are saved before anything is cleared, so the file
            // reflects what the charts still show. When the whole program closes, nothing is
            // cleared here because Dispose follows.
            string CursorInfoFileName = GetCursorInfoFileName();
            m_CursorInfoManage.SaveCursorInfo(CursorInfoFileName);
            SaveSelectSignal();
            if (!isCloseSoftWare)
            {
                ClearAllLines();
                m_CursorInfoManage.Clear();
                RefreshWhenChannelsChanged();//不能采用CleatData,会引起影响关闭软件出错
            }
        }

        public void Close()
        {
            // The outer-coefficient flag is switched off on every record before CloseProject saves
            // the cursor data.
            m_CursorInfoManage.SetIsUseOuterCoiefToFalse();
            CloseProject(true);
            HFGlobal.DHProject.EventProjectClosing -= DHProject_EventProjectClose;
            HFGlobal.DHProject.EventProjectOpen -= DHProject_EventProjectOpen;
            HFGlobal.DHProject.EventOpenRun -= DHProject_EventOpenRun;
            HFGlobal.DHProject.EventRunRemoved -= DHProject_EventRunRemoved;
            // Dispose runs last, after the four project events are detached.
            Dispose();
        }

        private void Dispose()
        {
            // Releases the chart hosts and charts. The two heat-flow charts lose their key, load
            // and selection handlers and their menu click handlers, and are closed and disposed.
            // The six time and serial charts only lose their key and selection handlers and have
            // their DHDataPreview disposed. The FFT chart loses its menu and click handlers and is
            // closed and disposed, and the FFT preview control goes last.
            if (m_ChartStyleParamSet != null)
            {
                m_ChartStyleParamSet.EventChangedStyle -= Style_EventChangedStyle;
            }
            if (galnoDor1 != null)
            {
                galnoDor1.Dispose();
            }
            boMoNonIntegerWfHost.Dispose();
            tempeThermoNonIntegerWfHost.Dispose();
            fftDataPreview._dataupdate -= (obj) => { m_FFTChart.SetTimeArea(obj); };
            fftDataPreviewHost1.Dispose();
            fftWindowFormHost.Dispose();

            List<CommonChartControl> lstHeatChart = new List<CommonChartControl>
            {
                m_BoMoNonIntegerHeatFlowChart,
                m_TempeThermoNonIntegerHeatFlowChart
            };
            foreach (var chart in lstHeatChart)
            {
                if (chart != null)
                {
                    chart.PreviewKeyDown -= m_HeatFlowNonIntegerHeatFlowChart_PreviewKeyDown;
                    chart.NotifyLoadHeatFlowSignal -= LoadHeatFlowSignal;
                    chart.EventSelSignalChanged -= control_EventSelSignalChanged;
                    ContextMenuStrip strip = chart.ContextMenuStrip;
                    if (strip != null && strip.Items.Count > 0)
                    {
                        foreach (var item in strip.Items)
                        {
                            if (item != null && item is ToolStripMenuItem)
                            {
                                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                                menuItem.Click -= HeatSignalCurrentLineClick;
                                menuItem.Click -= HeatSiganlAllLineClick;
                            }
                        }
                    }
                    chart.CloseChat();
                    chart.Dispose();
                }
            }
            List<CommonChartControl> lstTimeChart = new List<CommonChartControl>
            {
                m_BoMoIntegerChart,
                m_BoMoNonIntegerTimeChart,
                m_TempeThermoIntegerChart,
                m_TempeThermoNonIntegerTimeChart,
                m_PressChart,
                m_SerialChart
            };
            foreach (var chart in lstTimeChart)
            {
                if (chart != null)
                {
                    chart.PreviewKeyDown -= control_PreviewKeyDown;
                    chart.EventSelSignalChanged -= control_EventSelSignalChanged;
                    DHDataPreview dataPreview = GetDHDataPreview(chart);
                    if (dataPreview != null)
                    {
                        dataPreview.Dispose();
                    }
                }
            }
            if (m_FFTChart != null)
            {
                ContextMenuStrip strip = m_FFTChart.ContextMenuStrip;
                if (strip != null && strip.Items.Count > 0)
                {
                    foreach (var item in strip.Items)
                    {
                        if (item != null && item is ToolStripMenuItem)
                        {
                            ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                            menuItem.Click -= MenuItemClick_CursorChange;
                        }
                    }
                }
                m_FFTChart.Click -= m_FFTChart_Click;
                m_FFTChart.CloseChat();
                m_FFTChart.Dispose();
            }
            if (previewControl != null)
            {
                previewControl.Dispose();
            }
        }

        private DHDataPreview GetDHDataPreview(ViewControl.CommonControl ctl)
        {
            // Maps the six time and serial charts to their DHDataPreview. The heat-flow charts,
            // the FFT chart and null give null.
            DHDataPreview preview = null;
            if (ctl == m_BoMoIntegerChart)
            {
                preview = boMoIntegerDHDataPreview;
            }
            else if (ctl == m_BoMoNonIntegerTimeChart)
            {
                preview = boMoNonIntegerDHDataPreview;
            }
            else if (ctl == m_TempeThermoIntegerChart)
            {
                preview = tempeThermoIntegerDHDataPreview;
            }
            else if (ctl == m_TempeThermoNonIntegerTimeChart)
            {
                preview = tempeThermoNonIntegerDHDataPreview;
            }
            else if (ctl == m_PressChart)
            {
                preview = pressDHDataPreview;
            }
            else if (ctl == m_SerialChart)
            {
                preview = serialDHDataPreview;
            }
            return preview;
        }

        private void DHProject_EventRunRemoved(object sender, Algorithm.EventPrj e)
        {
            // With the project closed, only the tree is redrawn. Otherwise the removed run's
            // records go, and the tabs, results and tree are refreshed.
            if (!HFGlobal.DHProject.IsOpen())
            {
                m_TreeViewController.Render();
            }
            else
            {
                m_CursorInfoManage.Remove(e.m_strRunSerial);
                RefreshWhenChannelsChanged();
            }
        }
        public void SetChartStyle(Common.ChartStyleParamSet style)
        {
            // Call this before Init so the charts start with this style. A later style change
            // reaches every chart through Style_EventChangedStyle.
            m_ChartStyleParamSet = style;
            styleParamter = style.GetStyle();
            style.EventChangedStyle += Style_EventChangedStyle;
        }

        private void Style_EventChangedStyle()
        {
            // Each of the nine charts rereads its style parameters and repaints, so every chart
            // field has to be set once the style starts changing.
            List<ViewControl.CommonControl> allCharts = AllCharts;
            for (int i = 0; i < allCharts.Count; i++)
            {
                ViewControl.CommonControl chart = allCharts[i];
                chart.GetChat().ReSetStyleParam();
                chart.Refresh();
            }
        }
        #region Output

        private void btnOutput_Click(object sender, RoutedEventArgs e)
        {
            // The export type comes from a global chooser, and false means cancelled. Copy-paste
            // copies the visible result tab; any other type writes both result lists to a file.
            ExportType ExpType;
            bool ret = HFGlobal.GetExportType(out ExpType);
            if (!ret)
            {
                return;
            }
            if (ExpType == ExportType.CopyPaste)
            {
                OutPut_CopyPaste();
            }
            else
            {
                OutPut_File();
            }
        }

        private void OutPut_CopyPaste()
        {
            bool isHeat;
            DataGrid dataGrid;
            List<CalcResult> lstResult;
            // Works only with a result tab selected. It uses the rows selected in the grid, or all
            // rows when none are, regroups them under clones of their parents, and has
            // HeatFlowResultHelper format them as heat or pressure content before they go to the
            // clipboard. An empty table gives a row or column count of 0, and nothing is copied.
            bool success = GetCurrentResultDataGrid(out isHeat, out dataGrid, out lstResult);
            if (!success)
            {
                return;
            }
            object[,] value = null;
            int row = 0;
            int col = 0;
            if (isHeat)
            {
                List<CalcResult> lstTem = GetOutPutResult(dataGrid);
                value = HeatFlowResultHelper.GetHeatFlowContent(lstTem, out row, out col);
            }
            else
            {
                List<CalcResult> lstPress = GetOutPutResult(dataGrid);
                value = HeatFlowResultHelper.GetPressContent(lstPress, out row, out col);
            }
            if (value == null || row == 0 || col == 0)
            {
                return;
            }
            var success1 = WriteToClipBoard(row, col, value);
            ShowPasteTip(success1);
        }

        private void OutPut_File()
        {
            // File export ignores which tab is shown and uses both result lists. In each list, if
            // any row is selected, only the results holding selected rows go out; with no
            // selection the whole list goes out. Nothing happens when both are empty.
            List<CalcResult> lstTem = GetOutPutResult(TemResults);
            List<CalcResult> lstPress = GetOutPutResult(PressResults);
            if (lstTem == null || lstPress == null)
            {
                return;
            }
            if (lstTem.Count == 0 && lstPress.Count == 0)
            {
                return;
            }
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = MultiLanguage.GetText(4066);
            dialog.Filter = MultiLanguage.GetText(4050);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The chosen name is checked against the filter and has to contain a backslash. A
                // file open in MSExcel is refused with a message, and an existing file is deleted
                // before the quick save.
                string fileName = Utility.CheckFilePath(dialog.FilterIndex, dialog.Filter, dialog.FileName);
                if (string.IsNullOrEmpty(fileName) || !fileName.Contains(@"\"))
                {
                    return;
                }
                if (MSExcel.IsOpen(fileName))
                {
                    WpfUtil.WinMsgBox(7320, DHMsgBoxIcon.Info);
                    return;
                }
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                HFGlobal.MainCtrl.ShowTip(MultiLanguage.GetText(3712), false);
                bool success = HeatFlowResultHelper.QuickSaveCalcResult(lstTem, lstPress, fileName);
                HFGlobal.MainCtrl.HideTip();
                if (success)
                {
                    // After a successful save, the user may open the file with its associated
                    // program through Process.Start.
                    if (System.Windows.MessageBox.Show(MultiLanguage.GetText(18192), MultiLanguage.GetText(18193), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        System.Diagnostics.Process.Start(fileName);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(MultiLanguage.GetText(18191));
                }
            }
        }

        #endregion

        private void SelectRun(object sender, RoutedEventArgs e)
        {
            // Needs an open project with at least one run. The runs left unticked in
            // SelectRunWindow are handed to the tree controller as not in use.
            if (!HFGlobal.DHProject.IsOpen())
            {
                System.Windows.MessageBox.Show(MultiLanguage.GetText(16119));
                return;
            }
            if (HFGlobal.DHProject.GetRunInfo() == null || HFGlobal.DHProject.GetRunInfo().Count == 0)
            {
                System.Windows.MessageBox.Show(MultiLanguage.GetText(16122));
                return;
            }
            SelectRunWindow run = new SelectRunWindow();
            run.SetParam(HFGlobal.DHProject.GetRunInfo());
            run.Owner = System.Windows.Application.Current.MainWindow;
            run.ShowDialog();
            m_TreeViewController.SetNotUseRun(run.lstNotUseRun);
        }

        private void SetSignalDetail(object sender, RoutedEventArgs e)
        {
            // Handles the valid, not valid and wait items of the tree's node menu. The clicked
            // MenuItem sits in a menu whose parent is the Popup, and the Popup's PlacementTarget
            // carries the node's TreeItemData. A break anywhere in that chain, a non-signal node,
            // or an untracked signal ends the handler.
            MenuItem item = sender as MenuItem;
            if (item == null)
            {
                return;
            }
            ItemsControl itemsParent = item.Parent as ItemsControl;
            if (itemsParent == null)
            {
                return;
            }
            System.Windows.Controls.Primitives.Popup popup = itemsParent.Parent as System.Windows.Controls.Primitives.Popup;
            if (popup == null)
            {
                return;
            }
            FrameworkElement ele = popup.PlacementTarget as FrameworkElement;
            if (ele == null || ele.DataContext == null || !(ele.DataContext is TreeItemData))
            {
                return;
            }
            TreeItemData data = ele.DataContext as TreeItemData;
            if (!(data.NodeValue is SignalInfo))
            {
                return;
            }
            SignalInfo sigInfo = data.NodeValue as SignalInfo;
            Signal sig = HFGlobal.m_IFindSignal.FindSignal(sigInfo.RunSerialNumber, sigInfo.SignalType, sigInfo.SerialNumber);
            if (sig == null)
            {
                return;
            }
            // The header text is turned back into a status number by GetChannelStatus, so the
            // header must be one of the three status strings set in SetTreeViewControllerParam.
            string strStatus = item.Header.ToString();
            ChannelCursorInfo info = m_CursorInfoManage.FindCursorInfo(sig);
            if (info != null)
            {
                int status = ChannelCursorInfo.GetChannelStatus(strStatus);
                info.ChangeChnStatus(status);
                m_TreeViewController.Render();
                RefreshData();
            }
        }

        private void cbSignle_Click(object sender, RoutedEventArgs e)
        {
            // Switches the current chart between single and multi select. In single mode the first
            // signal selected in the tree is the one kept, or null when the tree has no selection;
            // the tree is then synced to the chart.
            CommonControl currentChart = m_CurrentChat;
            if (!(currentChart is CommonChartControl))
            {
                return;
            }
            System.Windows.Controls.CheckBox check = sender as System.Windows.Controls.CheckBox;
            if (check == null)
            {
                return;
            }
            List<SignalInfo> lstSelectInfo = galnoDor1.GetSelectSignals();
            SignalInfo firstSelectInfo = lstSelectInfo.Count > 0 ? lstSelectInfo[0] : null;
            ((CommonChartControl)currentChart).SetSignleSelect(check.IsChecked.Value, firstSelectInfo);
            m_TreeViewController.SetSelect(currentChart);
        }

        #region  波形图菜单

        private ContextMenuStrip GetSerialContextMenuStrip(CommonChartControl chartControl)
        {
            // Serial chart menu: channel status, cursor type, output with the select-channel
            // items, and line info. It has no current-line, all-line or colour items.
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            AddChannelStatusMenuItem(ref contextMenu);
            AddCursorTypeMenuItem(ref contextMenu, chartControl);
            AddOutPutMenuItem(ref contextMenu, chartControl, true);
            AddLineInfoMenuItem(ref contextMenu, chartControl);
            return contextMenu;
        }

        private ContextMenuStrip GetContextMenuStrip(CommonChartControl chartControl)
        {
            // Time chart menu: apply cursors to the current line or to all lines, colour, channel
            // status, cursor type, output with the select-channel items, and line info.
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem { Text = MultiLanguage.GetText(16136) };
            toolStripMenuItem.Click += CurrentLineClick;
            contextMenu.Items.Add(toolStripMenuItem);

            ToolStripMenuItem toolStripMenuItem1 = new ToolStripMenuItem { Text = MultiLanguage.GetText(16137) };
            toolStripMenuItem1.Click += AllLineClick;
            contextMenu.Items.Add(toolStripMenuItem1);

            //颜色设置
            ToolStripMenuItem toolStripMenuItem2 = new ToolStripMenuItem { Text = MultiLanguage.GetText(16139) };
            toolStripMenuItem2.Click += ChangeLineColorClick;
            contextMenu.Items.Add(toolStripMenuItem2);
            AddChannelStatusMenuItem(ref contextMenu);
            AddCursorTypeMenuItem(ref contextMenu, chartControl);
            AddOutPutMenuItem(ref contextMenu, chartControl, true);
            AddLineInfoMenuItem(ref contextMenu, chartControl);
            return contextMenu;
        }

        private ContextMenuStrip GetHeatSignalChartContextMenuStrip(CommonChartControl chartControl)
        {
            // Heat-flow chart menu: heat-signal calculation for the current line or all lines,
            // colour, cursor type, output without the select-channel items, and line info. It has
            // no channel status submenu.
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem { Text = MultiLanguage.GetText(16140) };
            toolStripMenuItem.Click += HeatSignalCurrentLineClick;
            contextMenu.Items.Add(toolStripMenuItem);

            ToolStripMenuItem toolStripMenuItem1 = new ToolStripMenuItem { Text = MultiLanguage.GetText(16141) };
            toolStripMenuItem1.Click += HeatSiganlAllLineClick;
            contextMenu.Items.Add(toolStripMenuItem1);

            //颜色设置
            ToolStripMenuItem toolStripMenuItem2 = new ToolStripMenuItem { Text = MultiLanguage.GetText(16139) };
            toolStripMenuItem2.Click += ChangeLineColorClick;
            contextMenu.Items.Add(toolStripMenuItem2);
            AddCursorTypeMenuItem(ref contextMenu, chartControl);
            AddOutPutMenuItem(ref contextMenu, chartControl, false);
            AddLineInfoMenuItem(ref contextMenu, chartControl);
            return contextMenu;
        }

        private void AddChannelStatusMenuItem(ref ContextMenuStrip m_Strip)
        {
            if (m_Strip == null)
            {
                return;
            }
            ToolStripMenuItem m_ChannelStatus = new ToolStripMenuItem { Text = MultiLanguage.GetText(18137) };
            m_Strip.Items.Add(m_ChannelStatus);

            // Each status item's text is the status string followed by its shortcut, for example
            // Validstr followed by '(Alt+Q)' with the default keys.
            ToolStripMenuItem m_ValidLine = new ToolStripMenuItem { Text = ChannelCursorInfo.Validstr + GetShortKeyName(m_ValidModifierKeys, m_ValidKey) };
            m_ValidLine.Click += ValidLineClick;
            m_ChannelStatus.DropDownItems.Add(m_ValidLine);

            ToolStripMenuItem m_NotValidLine = new ToolStripMenuItem { Text = ChannelCursorInfo.NotValidstr + GetShortKeyName(m_NotValidModifierKeys, m_NotValidKey) };
            m_NotValidLine.Click += NotValidLineClick;
            m_ChannelStatus.DropDownItems.Add(m_NotValidLine);

            ToolStripMenuItem m_WaitLine = new ToolStripMenuItem { Text = ChannelCursorInfo.Waitstr + GetShortKeyName(m_WaitModifierKeys, m_WaitKey) };
            m_WaitLine.Click += WaitLineClick;
            m_ChannelStatus.DropDownItems.Add(m_WaitLine);
        }

        /// <summary>
        /// Keys.ToString gives the enum names, so Keys.Alt with Keys.Q yields '(Alt+Q)', and a zero
        /// modifier yields just '(Q)'.
        /// </summary>
        private static string GetShortKeyName(System.Windows.Forms.Keys modifykey, System.Windows.Forms.Keys key)
        {
            if (modifykey == 0)
            {
                return "(" + key.ToString() + ")";
            }
            return "(" + modifykey.ToString() + "+" + key.ToString() + ")";
        }

        private void AddCursorTypeMenuItem(ref ContextMenuStrip m_Strip, CommonChartControl chartControl)
        {
            if (m_Strip == null)
            {
                return;
            }
            ToolStripMenuItem m_CursorType = new ToolStripMenuItem { Text = MultiLanguage.GetText(168) };
            m_Strip.Items.Add(m_CursorType);

            // No cursor and single cursor are always offered; double and four cursors depend on
            // the chart. Every item's tag pairs the chart with the cursor-type string that
            // CursorClick reads.
            AddCursorItem(chartControl, m_CursorType, NoCursorTag, 177);
            AddCursorItem(chartControl, m_CursorType, SingleCursorTag, 178);

            bool supportDoubleCursor = IsSupportDoubleCursor(chartControl);
            bool supportFourCursor = IsSupportFourCursor(chartControl);

            if (supportDoubleCursor)
            {
                AddCursorItem(chartControl, m_CursorType, DoubleCursorTag, 179);
            }
            if (supportFourCursor)
            {
                AddCursorItem(chartControl, m_CursorType, FourCursorTag, 181);
            }
        }

        private void AddCursorItem(CommonChartControl chartControl, ToolStripMenuItem m_CursorType, string cursorTag, int lagId)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Text = MultiLanguage.GetText(lagId);
            item.Tag = CreateMenuItemTag(chartControl, cursorTag);
            item.Click += CursorClick;
            m_CursorType.DropDownItems.Add(item);
        }

        private void AddOutPutMenuItem(ref ContextMenuStrip m_Strip, CommonChartControl chartControl, bool isExistSelectChannelItem)
        {
            if (m_Strip == null)
            {
                return;
            }
            // Output submenu: text, ExcelTag and MatlabTag data exports, each with a 'current'
            // item and, optionally, a 'select' item; a picture export; and a cursor-data submenu
            // for text, ExcelTag output or the clipboard.
            ToolStripMenuItem m_OutPut = new ToolStripMenuItem { Text = MultiLanguage.GetText(16157) };
            m_Strip.Items.Add(m_OutPut);

            ToolStripMenuItem m_TX_OutPut = new ToolStripMenuItem { Text = MultiLanguage.GetText(80) };
            m_OutPut.DropDownItems.Add(m_TX_OutPut);
            AddSelectAndAllMenuItem(ref m_TX_OutPut, chartControl, TxtTag, isExistSelectChannelItem);

            ToolStripMenuItem m_Excel_OutPut = new ToolStripMenuItem { Text = MultiLanguage.GetText(78) };
            m_OutPut.DropDownItems.Add(m_Excel_OutPut);
            AddSelectAndAllMenuItem(ref m_Excel_OutPut, chartControl, ExcelTag, isExistSelectChannelItem);

            ToolStripMenuItem m_Matlab_OutPut = new ToolStripMenuItem { Text = MultiLanguage.GetText(27113) };
            m_OutPut.DropDownItems.Add(m_Matlab_OutPut);
            AddSelectAndAllMenuItem(ref m_Matlab_OutPut, chartControl, MatlabTag, isExistSelectChannelItem);

            MenuItemTag picTag = new MenuItemTag
            {
                m_CommonChartControl = chartControl
            };
            ToolStripMenuItem m_Picture_OutPut = new ToolStripMenuItem { Text = MultiLanguage.GetText(82) };
            m_Picture_OutPut.Click += OutPutPictureClick;
            m_Picture_OutPut.Tag = picTag;
            m_OutPut.DropDownItems.Add(m_Picture_OutPut);

            ToolStripMenuItem m_OutPut_CursorData = new ToolStripMenuItem { Text = MultiLanguage.GetText(16194) };
            AddCursorDataMenuItem(ref m_OutPut_CursorData, chartControl, OutPutCursorDataClick);
            m_OutPut.DropDownItems.Add(m_OutPut_CursorData);
        }

        private void AddCursorDataMenuItem(ref ToolStripMenuItem cursorDataMenuItem, CommonChartControl chartControl, EventHandler eventHandler)
        {
            // The three cursor-data items use language ids 80, 78 and 16173 for their texts,
            // paired by index with TxtTag, ExcelTag and PasteTag, so both lists must keep the same
            // length and order. Ids 80 and 78 also label the TxtTag and ExcelTag exports in
            // AddOutPutMenuItem.
            List<int> lstID = new List<int> {
                80,
                78,
                16173
            };
            List<string> lstTag = new List<string> {
                TxtTag,
                ExcelTag,
                PasteTag
            };
            for (int i = 0; i < lstID.Count; i++)
            {
                MenuItemTag item = new MenuItemTag
                {
                    m_CommonChartControl = chartControl,
                    m_TagStr = lstTag[i]
                };
                ToolStripMenuItem m_Matlab_OutPut = new ToolStripMenuItem { Text = MultiLanguage.GetText(lstID[i]) };
                m_Matlab_OutPut.Click += eventHandler;
                m_Matlab_OutPut.Tag = item;
                cursorDataMenuItem.DropDownItems.Add(m_Matlab_OutPut);
            }
        }

        private void AddSelectAndAllMenuItem(ref ToolStripMenuItem dataMenuItem, CommonChartControl chartControl, string tagStr, bool isExistSelectChannelItem)
        {
            // Both items carry the same chart and format tag; only the click handler differs. The
            // first exports the signals shown in the chart through CurrentChannelOutPutDataClick.
            // The second lets the user pick from the tree through SelectChannelOutPutDataClick.
            MenuItemTag allTag = new MenuItemTag
            {
                m_CommonChartControl = chartControl,
                m_TagStr = tagStr
            };
            ToolStripMenuItem m_CurrentLineMatlab_OutPut = new ToolStripMenuItem { Text = MultiLanguage.GetText(16160) };
            m_CurrentLineMatlab_OutPut.Click += CurrentChannelOutPutDataClick;
            m_CurrentLineMatlab_OutPut.Tag = allTag;
            dataMenuItem.DropDownItems.Add(m_CurrentLineMatlab_OutPut);
            if (isExistSelectChannelItem)
            {
                MenuItemTag selectTag = new MenuItemTag
                {
                    m_CommonChartControl = chartControl,
                    m_TagStr = tagStr
                };
                ToolStripMenuItem m_SelectLineMatlab_OutPut = new ToolStripMenuItem { Text = MultiLanguage.GetText(16161) };
                m_SelectLineMatlab_OutPut.Click += SelectChannelOutPutDataClick;
                m_SelectLineMatlab_OutPut.Tag = selectTag;
                dataMenuItem.DropDownItems.Add(m_SelectLineMatlab_OutPut);
            }
        }

        private void AddLineInfoMenuItem(ref ContextMenuStrip m_Strip, CommonChartControl chartControl)
        {
            if (m_Strip == null)
            {
                return;
            }
            ToolStripMenuItem m_SeriesInfo = new ToolStripMenuItem { Text = MultiLanguage.GetText(10700) };
            m_Strip.Items.Add(m_SeriesInfo);

            // The Yes and No items share one handler and differ only in their tag.
            MenuItemTag isTrueTag = new MenuItemTag
            {
                m_CommonChartControl = chartControl,
                m_TagStr = LineInfoYesTag
            };
            ToolStripMenuItem m_YesLineInfo = new ToolStripMenuItem { Text = MultiLanguage.GetText(59) };
            m_YesLineInfo.Tag = isTrueTag;
            m_YesLineInfo.Click += lineInfoItem_Click;
            m_SeriesInfo.DropDownItems.Add(m_YesLineInfo);

            MenuItemTag isFalseTag = new MenuItemTag
            {
                m_CommonChartControl = chartControl,
                m_TagStr = LineInfoNoTag
            };
            ToolStripMenuItem m_NoLineInfo = new ToolStripMenuItem { Text = MultiLanguage.GetText(58) };
            m_NoLineInfo.Tag = isFalseTag;
            m_NoLineInfo.Click += lineInfoItem_Click;
            m_SeriesInfo.DropDownItems.Add(m_NoLineInfo);
        }

        private MenuItemTag CreateMenuItemTag(CommonChartControl chartControl, string cursorTypeStr)
        {
            MenuItemTag item = new MenuItemTag
            {
                m_CommonChartControl = chartControl,
                m_TagStr = cursorTypeStr
            };
            return item;
        }

        private ContextMenuStrip SetMenu(int pID, string cIDList, int baseID, EventHandler click)
        {
            // Builds a flat menu from a comma-separated list of language ids, parsing each piece
            // with ObdeVio.ExtFun.ToInt. Each item's Tag is its id minus baseID, so '10,11,12'
            // with baseID 10 tags the items 0, 1 and 2, the boxed ints MenuItemClick_CursorChange
            // expects.
            string[] temp = cIDList.Split(',');
            int id = 0;
            ContextMenuStrip MenuStrip = new ContextMenuStrip();
            foreach (string s in temp)
            {
                id = ObdeVio.ExtFun.ToInt(s);
                ToolStripMenuItem item = new ToolStripMenuItem(MultiLanguage.GetText(id));
                item.Tag = id - baseID;
                item.Click += click;
                MenuStrip.Items.Add(item);
            }
            return MenuStrip;
        }

        private void HeatSignalCurrentLineClick(object sender, EventArgs e)
        {
            // The menu item and Ctrl+K both end in the same heat-signal calculation, for the
            // signals shown in the heat chart.
            btnCalCurrentNonIntegerHeatFlowSignalsClick(null, null);
        }

        private void HeatSiganlAllLineClick(object sender, EventArgs e)
        {
            // The menu item and Ctrl+L both calculate heat signals for every non-integral record
            // of the tab's family.
            btnCalAllNonIntegerHeatFlowSignalsClick(null, null);
        }

        private void CurrentLineClick(object sender, EventArgs e)
        {
            // Applies the current cursors to the lines shown in the current chart, but only when
            // the chart's cursor type is the one it calculates with; otherwise
            // CheckCurrentChartCanCal has already told the user why.
            if (!CheckCurrentChartCanCal())
            {
                return;
            }
            ChangeLine(false);
        }

        private void AllLineClick(object sender, EventArgs e)
        {
            // Same as CurrentLineClick, but for every record of the tab's family.
            if (!CheckCurrentChartCanCal())
            {
                return;
            }
            ChangeLine(true);
        }

        /// <summary>
        /// 颜色设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeLineColorClick(object sender, EventArgs e)
        {
            // Opens the colour dialog preset from the first line of the current chart, then
            // recolours either the signals selected in the tree or every tracked signal.
            CommonControl currentChart = m_CurrentChat;
            if (currentChart == null)
            {
                return;
            }
            Chat chat = currentChart.GetChat();
            if (chat == null)
            {
                return;
            }
            QueryCommand qCmd = new QueryCommand(QUERYCOMMAND.COMMAND_SELSIGNALINFO);
            if (!chat.Query(qCmd))
            {
                return;
            }
            // The query must return a non-empty list of selected signals; otherwise no dialog is
            // shown.
            List<SignalInfo> lst = (List<SignalInfo>)qCmd.m_wParam;
            if (lst.Count <= 0)
            {
                return;
            }
            qCmd = new QueryCommand(QUERYCOMMAND.GET_SIGNAL_LINESTATUS);
            qCmd.m_nLineIndex = 0;
            if (!chat.Query(qCmd))
            {
                return;
            }
            System.Drawing.Color color = (System.Drawing.Color)qCmd.m_wParam;
            // m_lParam packs two digits: the tens go to the dialog as tmp and the units as the
            // line style, so 23 gives tmp 2 and linestyle 3.
            int tmp = ((int)qCmd.m_lParam) / 10;
            int linestyle = ((int)qCmd.m_lParam) % 10;

            HeatColorDialog dialog = new HeatColorDialog();
            dialog.SetParam(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), tmp, linestyle, true);
            dialog.ShowDialog();

            if (dialog.DialogResult == false)
            {
                return;
            }
            var selectColor = dialog.SelectedColor;

            List<Signal> lstSignal;
            // IsCurrentChecked picks the tree selection; otherwise every signal in the cursor
            // manager is recoloured. Null entries from failed tree lookups are skipped.
            if (dialog.IsCurrentChecked)
            {
                lstSignal = GetTreeSelectSignals();
            }
            else
            {
                lstSignal = m_CursorInfoManage.GetAllSignals();
            }
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }
            foreach (var signal in lstSignal)
            {
                if (signal == null)
                {
                    continue;
                }
                signal.ChangeColor(selectColor);
            }
        }

        private void btnCurrentLineClick(object sender, RoutedEventArgs e)
        {
            CurrentLineClick(null, null);
        }

        private void btnAllLineClick(object sender, RoutedEventArgs e)
        {
            AllLineClick(null, null);
        }

        private void ChangeLine(bool _isCalAll)
        {
            // Cursor data goes into the records before LoadHeatFlowSignal refills the paired heat
            // chart, so the heat chart is rebuilt from the updated records. For charts without a
            // heat-flow pair, the refill returns at once.
            ChangeCursorData(_isCalAll);
            LoadHeatFlowSignal(m_CurrentChat as CommonChartControl);
        }

        private bool CheckCurrentChartCanCal()
        {
            // Returns true only when the current chart is a CommonChartControl whose current
            // cursor type equals its m_CanCalCursorType. A mismatch shows an error naming the
            // needed cursor type, double or four. Any other control, or a missing Chat, fails
            // without a message.
            bool bret = false;
            int strID = -1;
            CommonControl current = m_CurrentChat;
            if (current is CommonChartControl)
            {
                Chat chat = current.GetChat();
                if (chat != null)
                {
                    ExtFun.QueryCmd(chat, qCmd, QUERYCOMMAND.COMMAND_GETSINGALSCURSORTPYE);
                    int now = (int)qCmd.m_wParam;
                    CommonChartControl heat = current as CommonChartControl;
                    if ((int)(heat.m_CanCalCursorType) == now)
                    {
                        bret = true;
                    }
                    else if (heat.m_CanCalCursorType == CURSOR_TYPE.CURSOR_TYPE_DOUBLE)
                    {
                        strID = 18160;
                    }
                    else if (heat.m_CanCalCursorType == CURSOR_TYPE.CURSOR_TYPE_FOUR)
                    {
                        strID = 18161;
                    }
                }
            }
            if (strID != -1)
            {
                WpfUtil.WinMsgBox(strID, DHMsgBoxIcon.Error);
            }
            return bret;
        }

        private void ChangeCursorData(bool _isCalAll)
        {
            // Copies the chart's cursor positions into cursor records. It does nothing on the FFT
            // tab, without a chart, or when the chart shows no signals.
            object choseTab = tabControl1.SelectedItem;
            CommonControl chartControl = m_CurrentChat;
            if (choseTab == null || choseTab == fftTabItem || chartControl == null)
            {
                return;
            }

            List<ChannelCursorInfo> lstCursorInfo = null;
            Chat chat = chartControl.GetChat();
            if (chat == null)
            {
                return;
            }
            List<SignalInfo> lstChatSignal = CommonChart.GetChatShowInfo(chat);
            if (lstChatSignal.Count == 0)
            {
                return;
            }
            // Current-line mode uses the records of the signals shown in the chart. All-line mode
            // takes every record of the tab's family from the manager; the serial tab matches no
            // family, so its list stays empty.
            if (!_isCalAll)
            {
                lstCursorInfo = new List<ChannelCursorInfo>();
                for (int i = 0; i < lstChatSignal.Count; i++)
                {
                    ChannelCursorInfo cursorInfo = m_CursorInfoManage.FindCursorInfo(lstChatSignal[i].SerialNumber);
                    if (cursorInfo == null)
                    {
                        continue;
                    }
                    lstCursorInfo.Add(cursorInfo);
                }
            }
            else
            {
                List<ChannelCursorInfo> lstNeedCalCursorInfo = new List<ChannelCursorInfo>();
                if (choseTab == boMoIntegerTabItem)
                {
                    lstNeedCalCursorInfo = m_CursorInfoManage.GetAllBoMoIntergralInfos();
                }
                else if (choseTab == boMoNonIntegerTabItem)
                {
                    lstNeedCalCursorInfo = m_CursorInfoManage.GetAllBoMoNonIntegerInfos();
                }
                else if (choseTab == tempeThermoIntegerTabItem)
                {
                    lstNeedCalCursorInfo = m_CursorInfoManage.GetAllTempeThermoIntegerInfos();
                }
                else if (choseTab == tempeThermoNonIntegerTabItem)
                {
                    lstNeedCalCursorInfo = m_CursorInfoManage.GetAllTempeThermoNonIntegerInfos();
                }
                else if (choseTab == pressTabItem)
                {
                    lstNeedCalCursorInfo = m_CursorInfoManage.GetAllPressInfos();
                }
                lstCursorInfo = lstNeedCalCursorInfo;
            }
            // One cursor reading from the chart is converted for each record's own signal through
            // GetFourCursorDataBySampleFreq and stored as that record's first cursor data.
            // ChangecursorSelectPos then updates the chart's selected signals.
            CursorData curr = CursorInfoManage.GetCursorData(chat);
            lstCursorInfo.ForEach((F) => { F.SetFirstCursorData(m_CursorInfoManage.GetFourCursorDataBySampleFreq(chat, F.m_Signal, curr)); });
            m_CursorInfoManage.ChangecursorSelectPos(chat, lstChatSignal);
        }

        #endregion

        private void CalAll()
        {
            // Calculates every record with the current dot lengths; RefreshData then rebuilds the
            // tables.
            m_CursorInfoManage.CalAll(nr_XDotLen.Value, nr_YDotLen.Value);
            RefreshData();
        }

        private void RefreshData()
        {
            // Takes fresh result lists from the manager, renumbers them, swaps them into
            // TemResults and PressResults, syncs the visible result grid and updates the output
            // button.
            List<CalcResult> lstTem = m_CursorInfoManage.GetTemResults();
            List<CalcResult> lstPress = m_CursorInfoManage.GetPressResults();
            ResetId(lstTem);
            ResetId(lstPress);
            TemResults = lstTem;
            PressResults = lstPress;
            SetResultDataGridItemsource();
            IsOutPutButtonEnable();
        }

        private static void ResetId(List<CalcResult> lstResult)
        {
            // Numbers the results 1, 2 and so on, then numbers every row across all results in one
            // run. Two results with two and three rows become results 1 and 2 with rows 1 to 5.
            int index = 1;
            lstResult.ForEach((F) => { F.m_nID = index++; });
            List<ResultData> lstRet = new List<ResultData>();
            foreach (var calc in lstResult)
            {
                foreach (var data in calc.m_lstResultData)
                {
                    lstRet.Add(data);
                }
            }
            index = 1;
            lstRet.ForEach((F) => { F.m_nID = index++; });
        }

        private void IsOutPutButtonEnable()
        {
            List<CalcResult> lstTem = TemResults;
            List<CalcResult> lstPress = PressResults;
            // Turns the button off only when both lists are null. Otherwise it turns the button on
            // when either list holds a result, and leaves it as it was when both are empty.
            if (lstTem == null && lstPress == null)
            {
                btnOutput.IsEnabled = false;
                return;
            }
            if (lstTem != null && lstTem.Count > 0)
            {
                btnOutput.IsEnabled = true;
            }
            if (lstPress != null && lstPress.Count > 0)
            {
                btnOutput.IsEnabled = true;
            }
        }

        private List<Signal> GetTreeSelectSignals()
        {
            // Looks up each tree selection as a Signal. A failed lookup leaves null at that
            // position, which ChangeLineColorClick skips.
            List<SignalInfo> lstSignalInfo = galnoDor1.GetSelectSignals();
            List<Signal> lstSignal = lstSignalInfo.Select((info) => { return HFGlobal.m_IFindSignal.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber); }).ToList();
            return lstSignal;
        }

        /// <summary>
        /// 获取所有信号，区分run
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, List<Signal>> GetTreeAllSignals()
        {
            // Groups the tree's signals by trimmed run name, leaving out entries with no run name
            // or no matching signal. Used to fill SelectSignalWindow.
            List<SignalInfo> lstSignalInfo = galnoDor1.GetAllSignals();
            Dictionary<string, List<Signal>> dicSignals = new Dictionary<string, List<Signal>>();
            foreach (var info in lstSignalInfo)
            {
                if (info == null)
                {
                    continue;
                }
                string runName = info.RunName;
                Signal signal = HFGlobal.m_IFindSignal.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                if (!string.IsNullOrEmpty(runName) && signal != null)
                {
                    runName = runName.Trim();
                    if (dicSignals.ContainsKey(runName))
                    {
                        dicSignals[runName].Add(signal);
                    }
                    else
                    {
                        List<Signal> lstSig = new List<Signal>
                        {
                            signal
                        };
                        dicSignals.Add(runName, lstSig);
                    }
                }
            }
            return dicSignals;
        }

        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The select-line handler is detached from the time, serial and FFT charts before
            // BindTreeViewController attaches it to the chosen one, so among these seven only the
            // chosen chart keeps it.
            m_BoMoIntegerChart.EventSelectLineChanged -= m_TreeViewController.EventSelectedLineChanged;
            m_BoMoNonIntegerTimeChart.EventSelectLineChanged -= m_TreeViewController.EventSelectedLineChanged;
            m_TempeThermoIntegerChart.EventSelectLineChanged -= m_TreeViewController.EventSelectedLineChanged;
            m_TempeThermoNonIntegerTimeChart.EventSelectLineChanged -= m_TreeViewController.EventSelectedLineChanged;
            m_PressChart.EventSelectLineChanged -= m_TreeViewController.EventSelectedLineChanged;
            m_SerialChart.EventSelectLineChanged -= m_TreeViewController.EventSelectedLineChanged;
            m_FFTChart.EventSelectLineChanged -= m_TreeViewController.EventSelectedLineChanged;
            object selectTab = tabControl1.SelectedItem;
            if (selectTab == null)
            {
                return;
            }
            CommonControl selectCtl = null;
            if (selectTab == boMoIntegerTabItem)
            {
                selectCtl = m_BoMoIntegerChart;
            }
            else if (selectTab == boMoNonIntegerTabItem)
            {
                selectCtl = m_BoMoNonIntegerTimeChart;
            }
            else if (selectTab == tempeThermoIntegerTabItem)
            {
                selectCtl = m_TempeThermoIntegerChart;
            }
            else if (selectTab == tempeThermoNonIntegerTabItem)
            {
                selectCtl = m_TempeThermoNonIntegerTimeChart;
            }
            else if (selectTab == pressTabItem)
            {
                selectCtl = m_PressChart;
            }
            else if (selectTab == serialTabItem)
            {
                selectCtl = m_SerialChart;
            }
            else if (selectTab == fftTabItem)
            {
                selectCtl = m_FFTChart;
            }
            // Order matters. BindTreeViewController compares against the tree's previous view
            // before m_CurrentChat changes; the filter installed next reads the new m_CurrentChat;
            // and ChangeControlStatus and SetResultDataGridItemsource both depend on the new tab.
            // Result tabs map to no chart, so m_CurrentChat becomes null there.
            BindTreeViewController(selectCtl);
            m_CurrentChat = selectCtl;
            m_TreeViewController.SetSpecialFilter(IsDisplayOnTree);
            ChangeControlStatus();
            SetResultDataGridItemsource();
            if (DefaultTabItemList.Contains(selectTab as TabItem))
            {
                m_LastSelectItem = selectTab as TabItem;
            }
        }
        #region 结果显示表格

        private bool GetCurrentResultDataGrid(out bool isHeat, out DataGrid dataGrid, out List<CalcResult> lstResult)
        {
            // Only the two result tabs give a grid: the temperature tab with isHeat true and
            // TemResults, and the pressure tab with PressResults. Any other tab returns false.
            isHeat = false;
            dataGrid = null;
            lstResult = null;
            object selectTab = tabControl1.SelectedItem;
            if (selectTab == null)
            {
                return false;
            }
            if (selectTab == temperatureResultTabItem)
            {
                isHeat = true;
                dataGrid = temperatureDataGrid1;
                lstResult = TemResults;
                return true;
            }
            if (selectTab == pressResultTabItem)
            {
                dataGrid = pressDataGrid1;
                lstResult = PressResults;
                return true;
            }
            return false;
        }

        private void SetResultDataGridItemsource()
        {
            bool isHeat;
            DataGrid dataGrid;
            List<CalcResult> lstResult;
            // Does nothing unless a result tab is selected. tabControl1_SelectionChanged also
            // calls it, so a grid is synced when its tab is opened.
            bool success = GetCurrentResultDataGrid(out isHeat, out dataGrid, out lstResult);
            if (!success)
            {
                return;
            }
            CheckResult(dataGrid, lstResult);
        }

        private static void CheckResult(DataGrid dataGrid, List<CalcResult> lstNew)
        {
            // Syncs the grid's collection in place with the rows of the new results. Rows no
            // longer present are removed, and the selection is cleared whenever rows were removed
            // or the counts still differ; missing rows are then inserted at their index. Example:
            // grid a, b, c and new a, c, d. b is removed, two rows against three clears the
            // selection, and d goes in at index 2. Errors only write a trace line.
            ObservableCollection<ResultData> results = dataGrid.ItemsSource as ObservableCollection<ResultData>;
            List<ResultData> lstAllNewInfo = new List<ResultData>();
            foreach (CalcResult calc in lstNew)
            {
                foreach (var data in calc.m_lstResultData)
                {
                    lstAllNewInfo.Add(data);
                }
            }
            List<ResultData> lstDel = new List<ResultData>();
            foreach (var item in results)
            {
                if (!lstAllNewInfo.Contains(item))
                {
                    lstDel.Add(item);
                }
            }
            try
            {
                if (lstDel.Count > 0)
                {
                    dataGrid.SelectedItems.Clear();
                }
                foreach (ResultData info in lstDel)
                {
                    results.Remove(info);
                }
                if (results.Count != lstAllNewInfo.Count)
                {
                    dataGrid.SelectedItems.Clear();
                }
                for (int i = 0; i < lstAllNewInfo.Count; i++)
                {
                    ResultData info = lstAllNewInfo[i];
                    if (!results.Contains(info))
                    {
                        results.Insert(i, info);
                    }
                }
            }
            catch
            {
                Trace.WriteLine("表格刷新出错");
            }
        }
        #endregion

        private List<CommonControl> AllCharts
        {
            get
            {
                // The nine charts in a fixed order. Unlike m_lstCommonChartControl, this list
                // includes the FFT chart.
                List<CommonControl> lstChart = new List<CommonControl>{
                m_BoMoIntegerChart,
                m_BoMoNonIntegerTimeChart,
                m_BoMoNonIntegerHeatFlowChart,
                m_TempeThermoIntegerChart,
                m_TempeThermoNonIntegerTimeChart,
                m_TempeThermoNonIntegerHeatFlowChart,
                m_PressChart,
                m_FFTChart,
                m_SerialChart
            };
                return lstChart;
            }
        }

        private void ClearAllLines()
        {
            // Sends COMMAND_DELALLGRAPH to every chart that has a Chat; cursor records are not
            // touched here.
            List<CommonControl> lstChart = AllCharts;
            foreach (var item in lstChart)
            {
                if (item == null)
                {
                    continue;
                }
                Chat chat = item.GetChat();
                if (chat == null)
                {
                    continue;
                }
                ExtFun.SendCmd(chat, QUERYCOMMAND.COMMAND_DELALLGRAPH);
            }
        }

        private void ChangeControlStatus()
        {
            // Everything is hidden first, then shown per tab. Chart tabs get the line tools, the
            // calculate buttons and the dot-length controls; the serial tab gets only the line and
            // dot-length controls; result tabs get the output and calculate-all buttons. btnOutput
            // is Hidden rather than Collapsed, so it keeps its space in the layout.
            lineSetPanel.Visibility = Visibility.Collapsed;
            cbSignle.Visibility = Visibility.Collapsed;
            btnChangeCurrent.Visibility = Visibility.Collapsed;
            btnChangeAll.Visibility = Visibility.Collapsed;
            btnCalAll.Visibility = Visibility.Collapsed;
            btnCalCurrent.Visibility = Visibility.Collapsed;
            btnOutput.Visibility = Visibility.Hidden;
            xDotPanel.Visibility = Visibility.Collapsed;
            yDotPanel.Visibility = Visibility.Collapsed;
            ckbox_SameYCoord.Visibility = Visibility.Collapsed;
            coiefPanel.IsEnabled = true;
            object Chose = tabControl1.SelectedItem;
            if (Chose == null)
            {
                return;
            }
            if (Chose == boMoIntegerTabItem || Chose == boMoNonIntegerTabItem || Chose == tempeThermoIntegerTabItem || Chose == tempeThermoNonIntegerTabItem || Chose == pressTabItem)
            {
                btnChangeCurrent.Visibility = Visibility.Visible;
                btnChangeAll.Visibility = Visibility.Visible;
                btnCalAll.Visibility = Visibility.Visible;
                btnCalCurrent.Visibility = Visibility.Visible;
                lineSetPanel.Visibility = Visibility.Visible;
                cbSignle.Visibility = Visibility.Visible;
                xDotPanel.Visibility = Visibility.Visible;
                yDotPanel.Visibility = Visibility.Visible;
                ckbox_SameYCoord.Visibility = Visibility.Visible;
            }
            else if (Chose == serialTabItem)
            {
                lineSetPanel.Visibility = Visibility.Visible;
                cbSignle.Visibility = Visibility.Visible;
                xDotPanel.Visibility = Visibility.Visible;
                yDotPanel.Visibility = Visibility.Visible;
                ckbox_SameYCoord.Visibility = Visibility.Visible;
            }
            else if (Chose == temperatureResultTabItem || Chose == pressResultTabItem)
            {
                btnOutput.Visibility = Visibility.Visible;
                btnCalAll.Visibility = Visibility.Visible;
            }
            // The coefficient panel is disabled on the two non-integral tabs.
            if (Chose == boMoNonIntegerTabItem || Chose == tempeThermoNonIntegerTabItem)
            {
                coiefPanel.IsEnabled = false;
            }
        }

        #region splitscreen program

        private void cbSplitDisplay_Click(object sender, RoutedEventArgs e)
        {
            // Sends the split-display state to the selected chart's preview. On the non-integral
            // tabs the heat-flow chart is also switched through SetIsSplitDisplay. The FFT and
            // result tabs have no preview and stop here.
            isSplitDisplay = cbSplitDisplay.IsChecked.Value;
            DHDataPreview preview = null;
            object chso = tabControl1.SelectedItem;
            if (chso == boMoIntegerTabItem)
            {
                preview = boMoIntegerDHDataPreview;
            }
            else if (chso == boMoNonIntegerTabItem)
            {
                preview = boMoNonIntegerDHDataPreview;
                m_BoMoNonIntegerHeatFlowChart.SetIsSplitDisplay();
            }
            else if (chso == tempeThermoIntegerTabItem)
            {
                preview = tempeThermoIntegerDHDataPreview;
            }
            else if (chso == tempeThermoNonIntegerTabItem)
            {
                preview = tempeThermoNonIntegerDHDataPreview;
                m_TempeThermoNonIntegerHeatFlowChart.SetIsSplitDisplay();
            }
            else if (chso == pressTabItem)
            {
                preview = pressDHDataPreview;
            }
            else if (chso == serialTabItem)
            {
                preview = serialDHDataPreview;
            }
            if (preview == null)
            {
                return;
            }
            preview.SetCommond(QUERYCOMMAND.COMMAND_SETSPLITDISPLAYSTATUS, cbSplitDisplay.IsChecked.Value);
        }
        #endregion

        #region 右边的表格

        private void HideTabItem()
        {
            // Hides every tab except FFT and serial, which stay visible whatever channels exist.
            foreach (object item in tabControl1.Items)
            {
                if (item is TabItem && item != fftTabItem && item != serialTabItem)
                {
                    TabItem it = item as TabItem;
                    it.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void SetTabItemVisible()
        {
            // Shows each family tab when the manager has records of that kind. The temperature
            // result tab appears when any of the four temperature families exists, and the
            // pressure tab and the pressure result tab share one test.
            HideTabItem();
            bool ret = m_CursorInfoManage.IsExistBoMoInteger();
            boMoIntegerTabItem.Visibility = ret ? Visibility.Visible : Visibility.Collapsed;
            bool ret1 = m_CursorInfoManage.IsExistBoMoNonIntergral();
            boMoNonIntegerTabItem.Visibility = ret1 ? Visibility.Visible : Visibility.Collapsed;
            bool ret2 = m_CursorInfoManage.IsExistTempeThermoInteger();
            tempeThermoIntegerTabItem.Visibility = ret2 ? Visibility.Visible : Visibility.Collapsed;
            bool ret3 = m_CursorInfoManage.IsExistTempeThermoNonInteger();
            tempeThermoNonIntegerTabItem.Visibility = ret3 ? Visibility.Visible : Visibility.Collapsed;
            temperatureResultTabItem.Visibility = (ret1 || ret || ret2 || ret3 ? Visibility.Visible : Visibility.Collapsed);
            pressResultTabItem.Visibility = pressTabItem.Visibility = (m_CursorInfoManage.IsExistPress() ? Visibility.Visible : Visibility.Collapsed);
        }

        #endregion

        #region 工具栏

        private void AddColChangeEvent()
        {
            // Column-count changes are detached while SetValueByCurrentChart writes the value read
            // from the chart, so reading it back does not send it to the chart again.
            nr_ColCount.ValueChanged += nr_ColCount_ValueChanged;
        }

        private void DelColChangeEvent()
        {
            nr_ColCount.ValueChanged -= nr_ColCount_ValueChanged;
        }

        private void SetValueByCurrentChart(CommonChartControl control)
        {
            // Reads the toolbar state back from the chart that just became current: single select,
            // column count, split display and same Y scale. The column query is sent with 'C' and
            // its result parsed with ToInt. The split flag falls back to false when the chart does
            // not answer.
            if (control == null)
            {
                return;
            }
            cbSignle.IsChecked = control.GetIsSignleSelect();
            Chat chat = control.GetChat();
            if (chat == null)
            {
                return;
            }
            ExtFun.QueryCmd(chat, qCmd, QUERYCOMMAND.COMMAND_GETSELCHANRELCOORD2HAXIS, 'C');
            DelColChangeEvent();
            nr_ColCount.Value = ObdeVio.ExtFun.ToInt(qCmd.m_wParam.ToString());
            AddColChangeEvent();
            if (ExtFun.QueryCmd(chat, qCmd, QUERYCOMMAND.COMMAND_GETSPLITDISPLAYSTATUS))
            {
                cbSplitDisplay.IsChecked = (bool)qCmd.m_wParam;
            }
            else
            {
                cbSplitDisplay.IsChecked = false;
            }
            isSplitDisplay = cbSplitDisplay.IsChecked.Value;
            ExtFun.QueryCmd(control.GetChat(), qCmd, QUERYCOMMAND.COMMAND_GETISALLCOORDSAMELEVEL);
            ckbox_SameYCoord.IsChecked = (bool)qCmd.m_wParam;
        }

        private void nr_ColCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The column count goes to the current chart and, for a non-integral time chart, also
            // to its heat-flow chart, so both keep the same layout.
            CommonControl currentChart = m_CurrentChat;
            SetChartColCount(currentChart);
            //修改非整量的热流波形图坐标
            if (currentChart == m_BoMoNonIntegerTimeChart)    //波动量非整量时间图
            {
                SetChartColCount(m_BoMoNonIntegerHeatFlowChart);
            }
            else if (currentChart == m_TempeThermoNonIntegerTimeChart)  //温移量非整量时间图
            {
                SetChartColCount(m_TempeThermoNonIntegerHeatFlowChart);
            }
        }

        private void SetChartColCount(CommonControl commonControl)
        {
            if (commonControl != null)
            {
                Chat chat = commonControl.GetChat();
                if (chat != null)
                {
                    ExtFun.SendCmd(chat, QUERYCOMMAND.COMMAND_PICTURECOL, nr_ColCount.Value);
                }
            }
        }

        private void btnCalAll_Click(object sender, RoutedEventArgs e)
        {
            CalAll();
        }

        private void btnCalCurrent_Click(object sender, RoutedEventArgs e)
        {
            // Calculates the records of the signals shown in the current chart with the current
            // dot lengths and refreshes the tables. Unlike the cursor handlers, it does not check
            // the cursor type.
            object selectTab = tabControl1.SelectedItem;
            CommonControl chartControl = m_CurrentChat;
            if (selectTab == null || selectTab == fftTabItem || chartControl == null)
            {
                return;
            }
            Chat chat = chartControl.GetChat();
            if (chat == null)
            {
                return;
            }
            List<SignalInfo> lstChatSignal = CommonChart.GetChatShowInfo(chat);
            if (lstChatSignal.Count == 0)
            {
                return;
            }
            List<ChannelCursorInfo> lstCursorInfo = new List<ChannelCursorInfo>();
            for (int i = 0; i < lstChatSignal.Count; i++)
            {
                ChannelCursorInfo cursorInfo = m_CursorInfoManage.FindCursorInfo(lstChatSignal[i].SerialNumber);
                if (cursorInfo == null)
                {
                    continue;
                }
                lstCursorInfo.Add(cursorInfo);
            }
            m_CursorInfoManage.Cal(lstCursorInfo, nr_XDotLen.Value, nr_YDotLen.Value);
            RefreshData();
        }

        /// <summary>
        /// 有接口
        /// </summary>
        public void CalAlgorithm()
        {
            // Recomputes all data of every run in an open project, then has all charts fetch their
            // data again.
            if (!HFGlobal.DHProject.IsOpen())
            {
                return;
            }
            List<RunInfo> runInfos = HFGlobal.DHProject.GetRunInfo();
            for (int i = 0; i < runInfos.Count; i++)
            {
                HFGlobal.DHProject.RecomputeRunAllData(runInfos[i].RunSerialNumber, 0, true);
            }
            ReGetOrigionData();
        }

        private void btnCalCurrentNonIntegerHeatFlowSignalsClick(object sender, RoutedEventArgs e)
        {
            // Calculates heat signals for the signals shown in the tab's heat-flow chart, after
            // checking the time chart's cursor type. The family is taken from the tab.
            if (!CheckCurrentChartCanCal())
            {
                return;
            }
            List<ChannelCursorInfo> lstCursorInfo;
            Chat chat;
            bool isBoMo;
            GetCurrentChannelCursorInfo(out lstCursorInfo, out isBoMo, out chat);
            if (lstCursorInfo == null || lstCursorInfo.Count == 0 || chat == null)
            {
                return;
            }
            m_CursorInfoManage.CalHeatFlowSignal(chat, lstCursorInfo, isBoMo);
        }

        private void btnCalAllNonIntegerHeatFlowSignalsClick(object sender, RoutedEventArgs e)
        {
            // Heat-signal calculation for every non-integral record of the tab's family, but only
            // while the heat-flow chart shows at least one signal.
            if (!CheckCurrentChartCanCal())
            {
                return;
            }
            object selectTab = tabControl1.SelectedItem;
            if (selectTab == null)
            {
                return;
            }
            bool isBoMo = true;
            Chat chat = null;
            // Outside the two non-integral tabs, chat stays null and the handler stops.
            if (selectTab == boMoNonIntegerTabItem)
            {
                chat = m_BoMoNonIntegerHeatFlowChart.GetChat();
                isBoMo = true;
            }
            else if (selectTab == tempeThermoNonIntegerTabItem)
            {
                chat = m_TempeThermoNonIntegerHeatFlowChart.GetChat();
                isBoMo = false;
            }
            if (chat == null)
            {
                return;
            }
            List<SignalInfo> lstChatSignal = CommonChart.GetChatShowInfo(chat);
            if (lstChatSignal.Count <= 0)
            {
                return;
            }
            List<ChannelCursorInfo> lstCursorInfo = m_CursorInfoManage.GetHeatFlowNotIntergral(isBoMo);
            if (lstCursorInfo == null || lstCursorInfo.Count == 0)
            {
                return;
            }
            m_CursorInfoManage.CalHeatFlowSignal(chat, lstCursorInfo, isBoMo);
        }

        private void btnCalCurrentNonIntegerHeatFlow_Click(object sender, RoutedEventArgs e)
        {
            // Recalculates heat flow for the records behind the heat chart's signals, with true as
            // the second argument, and refills the heat chart. There is no cursor-type check here.
            List<ChannelCursorInfo> lstCursorInfo;
            Chat chat;
            bool isBoMo;
            GetCurrentChannelCursorInfo(out lstCursorInfo, out isBoMo, out chat);
            if (lstCursorInfo == null || lstCursorInfo.Count == 0 || chat == null)
            {
                return;
            }
            m_CursorInfoManage.CalHeatFlow(lstCursorInfo, true);
            LoadHeatFlowSignal(m_CurrentChat as CommonChartControl);
        }

        private void btnForceCalNonIntegerHeatFlow_Click(object sender, RoutedEventArgs e)
        {
            // Heat-flow calculation for the whole family, with true as the second argument. Any
            // tab other than the two non-integral ones falls back to the BoMo family.
            object selectTab = tabControl1.SelectedItem;
            if (selectTab == null)
            {
                return;
            }
            bool isBoMo = true;
            if (selectTab == boMoNonIntegerTabItem)
            {
                isBoMo = true;
            }
            else if (selectTab == tempeThermoNonIntegerTabItem)
            {
                isBoMo = false;
            }
            m_CursorInfoManage.CalHeatFlow(isBoMo, true);
            LoadHeatFlowSignal(m_CurrentChat as CommonChartControl);
        }

        private void btnCalNotCalNonIntegerHeatFlow_Click(object sender, RoutedEventArgs e)
        {
            // Same as btnForceCalNonIntegerHeatFlow_Click, except that false is passed as the
            // second argument.
            object selectTab = tabControl1.SelectedItem;
            if (selectTab == null)
            {
                return;
            }
            bool isBoMo = true;
            if (selectTab == boMoNonIntegerTabItem)
            {
                isBoMo = true;
            }
            else if (selectTab == tempeThermoNonIntegerTabItem)
            {
                isBoMo = false;
            }
            m_CursorInfoManage.CalHeatFlow(isBoMo, false);
            LoadHeatFlowSignal(m_CurrentChat as CommonChartControl);
        }

        private void GetCurrentChannelCursorInfo(out List<ChannelCursorInfo> lstCursorInfo,out bool isBoMo, out Chat chat)
        {
            // The list is never null, even on an early return. isBoMo defaults to true, and only
            // the TempeThermo non-integral tab sets it to false. Records are looked up by
            // heat-signal serial number within the family.
            lstCursorInfo = new List<ChannelCursorInfo>();
            isBoMo = true;
            chat = null;
            object selectTab = tabControl1.SelectedItem;
            if (selectTab == null)
            {
                return;
            }
            if (selectTab == boMoNonIntegerTabItem)
            {
                chat = m_BoMoNonIntegerHeatFlowChart.GetChat();
                isBoMo = true;
            }
            else if (selectTab == tempeThermoNonIntegerTabItem)
            {
                chat = m_TempeThermoNonIntegerHeatFlowChart.GetChat();
                isBoMo = false;
            }
            if (chat == null)
            {
                return;
            }
            List<SignalInfo> lstChatSignal = CommonChart.GetChatShowInfo(chat);
            if (lstChatSignal.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < lstChatSignal.Count; i++)
            {
                ChannelCursorInfo cursorInfo = m_CursorInfoManage.FindHeatFlowSignalCursorInfo(lstChatSignal[i].SerialNumber, isBoMo);
                if (cursorInfo == null)
                {
                    continue;
                }
                lstCursorInfo.Add(cursorInfo);
            }
        }

        /// <summary>
        /// 热流重构的启动参数 热流计算的采样频率
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Resample_KeyDown(object sender, KeyEventArgs e)
        {
            // Return applies the edited resample rate the same way leaving the box does.
            if (e.Key == Key.Return)
            {
                Resample_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// 热流重构的启动参数 热流计算的采样频率
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Resample_LostFocus(object sender, RoutedEventArgs e)
        {
            // Parses the box with ObdeVio.ExtFun.ToFloat and stores the value for the family the
            // box belongs to: txtBoMoResample for BoMo, any other box for TempeThermo. An empty
            // box is ignored.
            System.Windows.Controls.TextBox box = sender as System.Windows.Controls.TextBox;
            if (box == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(box.Text))
            {
                return;
            }
            float sampleFreq = ObdeVio.ExtFun.ToFloat(box.Text);
            bool isBoMo = box == txtBoMoResample;
            m_CursorInfoManage.SetHeatFlowReSampleFreq(isBoMo, sampleFreq);
        }

        #endregion

        #region channelStatus

        private void InitChannelStatusShortCutKey()
        {
            // Reads the three status shortcuts from the hardware ini, defaulting to the constants
            // above, and parses them with GetKey. If any two end up equal, all three revert to
            // Alt+Q, Alt+W and Alt+E. The WPF pairs are then registered on the panel and converted
            // to WinForms Keys for the charts' PreviewKeyDown handlers.
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            string validStr = ini.ReadString("SystemParameter", "ValidShortCutKey", ValidShortCutKey);
            string notValidStr = ini.ReadString("SystemParameter", "NotValidShortCutKey", NotValidShortCutKey);
            string waitStr = ini.ReadString("SystemParameter", "WaitShortCutKey", WaitShortCutKey);
            ini = null;
            // These locals share their names with the fields. They hold the WPF values, and the
            // fields are written through 'this.' below.
            ModifierKeys m_ValidModifierKeys, m_NotValidModifierKeys, m_WaitModifierKeys;
            Key m_ValidKey, m_NotValidKey, m_WaitKey;
            GetKey(validStr, ChannelCursorInfo.Validstr, out m_ValidModifierKeys, out m_ValidKey);
            GetKey(notValidStr, ChannelCursorInfo.NotValidstr, out m_NotValidModifierKeys, out m_NotValidKey);
            GetKey(waitStr, ChannelCursorInfo.Waitstr, out m_WaitModifierKeys, out m_WaitKey);
            bool bvn = IsSame(m_ValidModifierKeys, m_ValidKey, m_NotValidModifierKeys, m_NotValidKey);
            bool bvw = IsSame(m_ValidModifierKeys, m_ValidKey, m_WaitModifierKeys, m_WaitKey);
            bool bnw = IsSame(m_NotValidModifierKeys, m_NotValidKey, m_WaitModifierKeys, m_WaitKey);
            if (bvn || bvw || bnw)
            {
                GetDefaultModifierKeysAndKey(ChannelCursorInfo.Validstr, out m_ValidModifierKeys, out m_ValidKey);
                GetDefaultModifierKeysAndKey(ChannelCursorInfo.NotValidstr, out m_NotValidModifierKeys, out m_NotValidKey);
                GetDefaultModifierKeysAndKey(ChannelCursorInfo.Waitstr, out m_WaitModifierKeys, out m_WaitKey);
            }
            this.m_ValidModifierKeys = GetWinFormCtlKeyByInt(m_ValidModifierKeys);
            this.m_NotValidModifierKeys = GetWinFormCtlKeyByInt(m_NotValidModifierKeys);
            this.m_WaitModifierKeys = GetWinFormCtlKeyByInt(m_WaitModifierKeys);
            // Key names are matched as text, so Key.Q becomes Keys.Q. A name with no Keys
            // equivalent leaves the field at Keys.None, because Enum.TryParse writes the default
            // value on failure.
            Enum.TryParse(m_ValidKey.ToString(), out this.m_ValidKey);
            Enum.TryParse(m_NotValidKey.ToString(), out this.m_NotValidKey);
            Enum.TryParse(m_WaitKey.ToString(), out this.m_WaitKey);
            this.AddShortcutKey(m_ValidModifierKeys, m_ValidKey, ValidLineClick);
            this.AddShortcutKey(m_NotValidModifierKeys, m_NotValidKey, NotValidLineClick);
            this.AddShortcutKey(m_WaitModifierKeys, m_WaitKey, WaitLineClick);
        }

        private System.Windows.Forms.Keys GetWinFormCtlKeyByInt(ModifierKeys _ModifierKeys)
        {
            // Only single modifiers map: Control, Alt or Shift. None, or a combination such as
            // Control with Shift, gives Keys.None.
            Keys key = Keys.None;
            switch (_ModifierKeys)
            {
                case ModifierKeys.Control:
                    key = Keys.Control;
                    break;
                case ModifierKeys.Alt:
                    key = Keys.Alt;
                    break;
                case ModifierKeys.Shift:
                    key = Keys.Shift;
                    break;
            }
            return key;
        }

        private List<string> GetSignalSerialNum(Chat chat)
        {
            // Serial numbers of the signals selected in the chart. The list is empty when the
            // chart is null, the query fails, or it returns another type.
            List<string> lstSignalSerialNum = new List<string>();
            if (chat != null)
            {
                if (ExtFun.QueryCmd(chat, qCmd, QUERYCOMMAND.COMMAND_GETSELSIGNALINFO))
                {
                    if (qCmd.m_wParam is List<SignalInfo>)
                    {
                        List<SignalInfo> lstSignalInfo = qCmd.m_wParam as List<SignalInfo>;
                        lstSignalInfo.ForEach((F) => { lstSignalSerialNum.Add(F.SerialNumber); });
                    }
                }
            }
            return lstSignalSerialNum;
        }

        private bool IsSame(ModifierKeys ModifierKeys1, Key key1, ModifierKeys ModifierKeys2, Key key2)
        {
            if (ModifierKeys1 == ModifierKeys2 && key1 == key2)
            {
                return true;
            }
            return false;
        }

        private void GetKey(string shortCurStr, string ChannelStatusStr, out ModifierKeys _ModifierKeys, out Key _Key)
        {
            // Parses '<digit>+<key>'. The digit picks the modifier (0 none, 1 Control, 2 Shift, 3
            // Alt; any other digit keeps the default modifier), and the rest is upper-cased and
            // parsed as a WPF Key name. Example: '1+r' gives Control and Key.R. Defaults are set
            // first, so a string without '+' or with more than one '+' keeps them.
            char s = '+';
            GetDefaultModifierKeysAndKey(ChannelStatusStr, out _ModifierKeys, out _Key);
            if (!string.IsNullOrEmpty(shortCurStr) && shortCurStr.Contains(s))
            {
                try
                {
                    shortCurStr = shortCurStr.Trim();
                    string[] lst = shortCurStr.Split(s);
                    if (lst != null && lst.Length == 2)
                    {
                        string str1 = lst[0];
                        switch (str1)
                        {
                            case "0":
                                _ModifierKeys = ModifierKeys.None;
                                break;
                            case "1":
                                _ModifierKeys = ModifierKeys.Control;
                                break;
                            case "2":
                                _ModifierKeys = ModifierKeys.Shift;
                                break;
                            case "3":
                                _ModifierKeys = ModifierKeys.Alt;
                                break;
                        }

                        string str2 = lst[1].ToUpper();
                        // A name that does not parse sets _Key to Key.None, because Enum.TryParse
                        // writes the default value on failure.
                        Enum.TryParse<Key>(str2, out _Key);
                    }
                }
                catch
                {
                    GetDefaultModifierKeysAndKey(ChannelStatusStr, out _ModifierKeys, out _Key);
                }
                finally
                {
                    // The finally step runs whenever a '+' was found, so a parsed shortcut that
                    // collides with one of the panel's reserved Ctrl keys reverts to the default
                    // for this status.
                    AnalysisIsTheInsideShortCutKey(ChannelStatusStr, ref _ModifierKeys, ref _Key);
                }
            }
        }

        private void GetDefaultModifierKeysAndKey(string valid, out ModifierKeys _ModifierKeys, out Key _Key)
        {
            // Defaults are Alt with Q for valid, W for not valid, and E for any other status
            // string.
            _ModifierKeys = ModifierKeys.Alt;
            if (valid == ChannelCursorInfo.Validstr)
            {
                _Key = Key.Q;
                return;
            }
            if (valid == ChannelCursorInfo.NotValidstr)
            {
                _Key = Key.W;
                return;
            }
            _Key = Key.E;
        }

        private void AnalysisIsTheInsideShortCutKey(string str, ref ModifierKeys ModifierKeys1, ref Key key1)
        {
            // Ctrl+C, Ctrl+A, Ctrl+J, Ctrl+K and Ctrl+L are taken by InitUI. A status shortcut
            // equal to one of them is replaced by that status's default.
            bool b = false;
            if (ModifierKeys1 == ModifierKeys.Control && key1 == Key.C)
            {
                b = true;
            }
            else if (ModifierKeys1 == ModifierKeys.Control && key1 == Key.A)
            {
                b = true;
            }
            else if (ModifierKeys1 == ModifierKeys.Control && key1 == Key.J)
            {
                b = true;
            }
            else if (ModifierKeys1 == ModifierKeys.Control && key1 == Key.K)
            {
                b = true;
            }
            else if (ModifierKeys1 == ModifierKeys.Control && key1 == Key.L)
            {
                b = true;
            }
            if (b)
            {
                GetDefaultModifierKeysAndKey(str, out ModifierKeys1, out key1);
            }
        }

        private void ValidLineClick(object sender, EventArgs e)
        {
            // Marks the signals selected in the current chart as valid (status 0). The tables and
            // tree refresh only when at least one record actually changed. The FFT tab and the
            // result tabs are excluded.
            if (tabControl1.SelectedItem == fftTabItem || m_CurrentChat == null)
            {
                return;
            }
            List<string> lstSignalSerialNum = GetSignalSerialNum(m_CurrentChat.GetChat());
            bool isChanged = ChangeChannelStatus(lstSignalSerialNum, 0);
            if (isChanged)
            {
                RefreshData();
                m_TreeViewController.Render();
            }
        }

        private void NotValidLineClick(object sender, EventArgs e)
        {
            // Same as ValidLineClick, with status 2.
            if (tabControl1.SelectedItem == fftTabItem || m_CurrentChat == null)
            {
                return;
            }
            List<string> lstSignalSerialNum = GetSignalSerialNum(m_CurrentChat.GetChat());
            bool isChanged = ChangeChannelStatus(lstSignalSerialNum, 2);
            if (isChanged)
            {
                RefreshData();
                m_TreeViewController.Render();
            }
        }

        private void WaitLineClick(object sender, EventArgs e)
        {
            // Same as ValidLineClick, with status 1.
            if (tabControl1.SelectedItem == fftTabItem || m_CurrentChat == null)
            {
                return;
            }
            List<string> lstSignalSerialNum = GetSignalSerialNum(m_CurrentChat.GetChat());
            bool isChanged = ChangeChannelStatus(lstSignalSerialNum, 1);
            if (isChanged)
            {
                RefreshData();
                m_TreeViewController.Render();
            }
        }

        private bool IsSourceSignalChange(Signal signal)
        {
            // True when a tracked signal's current time-domain source differs from the TimeSignal
            // stored in its record, including when it no longer has one. Untracked signals count
            // as unchanged.
            bool isChanged = false;
            ChannelCursorInfo cursorInfo = m_CursorInfoManage.FindCursorInfo(signal);
            if (cursorInfo != null)
            {
                Signal timeSignal;
                GetTimeSignalBaseDesSignal(signal, out timeSignal);
                if (cursorInfo.TimeSignal != timeSignal)
                {
                    isChanged = true;
                }
            }
            return isChanged;
        }

        /// <summary>
        ///Remove 内存置空， 读取Excel错误后，恢复成初始状态
        /// </summary>
        /// <param name="lstSignalBeforeGoToMath"></param>
        /// <param name="lstSignalWhenLeaveMath"></param>
        /// <param name="lastMathRunSerial"></param>
        public void CheckMathSignal(List<Signal> lstSignalBeforeGoToMath, List<Signal> lstSignalWhenLeaveMath, string lastMathRunSerial)
        {
            // Reconciles the records after the math view is left. A signal goes into lstRemove
            // when it disappeared or its source changed, and into lstRead when it is new or its
            // source changed, so a changed signal is removed and then added again. Example: before
            // A, B and after B, C, with B unchanged, removes A and reads C. New signals are added
            // under the run whose serial is lastMathRunSerial; with only removals, the tree is
            // redrawn.
            List<Signal> lstRemove = new List<Signal>();
            List<Signal> lstRead = new List<Signal>();
            foreach (Signal oldSignal in lstSignalBeforeGoToMath)
            {
                if (!lstSignalWhenLeaveMath.Contains(oldSignal))
                {
                    lstRemove.Add(oldSignal);
                    continue;
                }
                bool change1 = IsSourceSignalChange(oldSignal);
                if (change1)
                {
                    lstRemove.Add(oldSignal);
                }
            }
            foreach (Signal newSignal in lstSignalWhenLeaveMath)
            {
                if (!lstSignalBeforeGoToMath.Contains(newSignal))
                {
                    lstRead.Add(newSignal);
                    continue;
                }
                bool change2 = IsSourceSignalChange(newSignal);
                if (change2)
                {
                    lstRead.Add(newSignal);
                }
            }
            // Removal comes after both loops, because IsSourceSignalChange needs the existing
            // records to compare against.
            m_CursorInfoManage.Remove(lstRemove);
            if (lstRead.Count > 0)
            {
                List<RunInfo> runInfos = HFGlobal.DHProject.GetRunInfo();
                foreach (var run in runInfos)
                {
                    if (run.RunSerialNumber == lastMathRunSerial)
                    {
                        Dictionary<RunInfo, List<Signal>> dic = new Dictionary<RunInfo, List<Signal>>();
                        dic.Add(run, lstRead);//因为只读取演算退出的波形图信号，因此，如果添加所有演算信号，会导致系数有问题
                        AddSignals(dic);
                        break;
                    }
                }
            }
            else if (lstRemove.Count > 0)
            {
                m_TreeViewController.Render();
            }
        }

        private bool ChangeChannelStatus(List<string> lstSignalSerialNum, int status)
        {
            // Sets the status on each tracked signal whose status differs and reports whether any
            // changed. Untracked serials are ignored.
            bool isChanged = false;
            if (lstSignalSerialNum == null || lstSignalSerialNum.Count == 0)
            {
                return isChanged;
            }
            foreach (string sigSerial in lstSignalSerialNum)
            {
                ChannelCursorInfo info = m_CursorInfoManage.FindCursorInfo(sigSerial);
                if (info != null && info.GetStatus() != status)
                {
                    isChanged = true;
                    info.ChangeChnStatus(status);
                }
            }
            return isChanged;
        }

        #endregion

        #region 右键菜单

        /// <summary>
        /// 删除右侧表格选中数据
        /// </summary>
        public static RoutedUICommand DelResultDataCmd { get; set; }
        /// <summary>
        /// These static commands, together with DelResultDataCmd above, are reassigned by every new
        /// DataCal in InitCommand, so they always hold the command objects of the most recently
        /// constructed instance.
        /// </summary>
        public static RoutedUICommand CancelResultDataCmd { get; set; }
        public static RoutedUICommand DelAllResultDataCmd { get; set; }
        public static RoutedUICommand DelCalResultCmd { get; set; }
        public static RoutedUICommand DelAllCalResultCmd { get; set; }
        public static RoutedUICommand DelResultDataCmd_NotCombine { get; set; }

        private void InitCommand()
        {
            // Each command gets its binding on this panel here. DelResultDataCmd_NotCombine is
            // bound to the grid-selection handlers DelResultDataExecuted_Combine and
            // DelResultDataCanExecuted_Combine.
            DelResultDataCmd = new RoutedUICommand(DelResultData, DelResultData, this.GetType());
            this.CommandBindings.Add(new CommandBinding(DelResultDataCmd, DelResultDataExecuted, DelResultDataCanExecuted));
            CancelResultDataCmd = new RoutedUICommand(CancelResultData, CancelResultData, this.GetType());
            this.CommandBindings.Add(new CommandBinding(CancelResultDataCmd, CancelSelectExecuted, CancelSelectCanExecuted));
            DelAllResultDataCmd = new RoutedUICommand(DelAllResultData, DelAllResultData, this.GetType());
            this.CommandBindings.Add(new CommandBinding(DelAllResultDataCmd, DelAllResultDataExecuted, DelAllResultDataCanExecuted));
            DelCalResultCmd = new RoutedUICommand(DelCalResult, DelCalResult, this.GetType());
            this.CommandBindings.Add(new CommandBinding(DelCalResultCmd, DelCalResultExecuted, DelCalResultCanExecuted));
            DelAllCalResultCmd = new RoutedUICommand(DelAllCalResult, DelAllCalResult, this.GetType());
            this.CommandBindings.Add(new CommandBinding(DelAllCalResultCmd, DelAllCalResultExecuted, DelAllCalResultCanExecuted));
            DelResultDataCmd_NotCombine = new RoutedUICommand(DelResultData, DelResultData, this.GetType());
            this.CommandBindings.Add(new CommandBinding(DelResultDataCmd_NotCombine, DelResultDataExecuted_Combine, DelResultDataCanExecuted_Combine));
        }

        private void DelResultDataExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Deletes the rows flagged as selected through the manager and rebuilds the tables;
            // the event is marked handled either way.
            if(m_CursorInfoManage == null)
            {
                e.Handled = true;
                return;
            }
            m_CursorInfoManage.DelSelectedResultData();
            RefreshData();
            e.Handled = true;
        }

        private void DelResultDataCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private static List<ResultData> GetSelectResultData(DataGrid dataGrid)
        {
            // Every selected item is cast to ResultData, so the grid must hold only ResultData
            // rows.
            List<ResultData> lstResult = new List<ResultData>();
            foreach (ResultData item in dataGrid.SelectedItems)
            {
                lstResult.Add(item);
            }
            return lstResult;
        }

        private void DelResultDataExecuted_Combine(object sender, ExecutedRoutedEventArgs e)
        {
            // Deletes the rows selected in the visible result grid through DealResultData. On a
            // non-result tab it returns without marking the event handled.
            bool isHeat;
            DataGrid dataGrid;
            List<CalcResult> lstResult;
            bool success = GetCurrentResultDataGrid(out isHeat, out dataGrid, out lstResult);
            if (!success)
            {
                return;
            }
            List<ResultData> lstSelect = GetSelectResultData(dataGrid);
            m_CursorInfoManage.DealResultData(lstSelect);
            RefreshData();
            e.Handled = true;
        }

        private void DelResultDataCanExecuted_Combine(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only on a result tab with at least one selected row.
            bool isHeat;
            DataGrid dataGrid;
            List<CalcResult> lstResult;
            bool success = GetCurrentResultDataGrid(out isHeat, out dataGrid, out lstResult);
            e.CanExecute = success && dataGrid.SelectedItems != null && dataGrid.SelectedItems.Count > 0;
            e.Handled = true;
        }

        private void CancelSelectExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Clears the selection flag of the row that was last right-clicked; nothing happens if
            // that right-click hit no row.
            if (m_ResultDataGridMouseRightButtonDownResultData == null)
            {
                return;
            }
            m_ResultDataGridMouseRightButtonDownResultData.IsSelected = false;
        }

        private void CancelSelectCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void DelAllResultDataExecuted(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void DelAllResultDataCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void DelCalResultExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Same deletion as DelResultDataExecuted, without marking the event handled.
            m_CursorInfoManage.DelSelectedResultData();
            RefreshData();
        }

        private void DelCalResultCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void DelAllCalResultExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Drops every calculation result and rebuilds the tables.
            m_CursorInfoManage.DelAllCalResult();
            RefreshData();
        }

        private void DelAllCalResultCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private static List<CalcResult> GetOutPutResult(DataGrid dataGrid)
        {
            //获取选中数据 没有选中则所有数据
            List<ResultData> lstResultData = GetSelectResultData(dataGrid);
            if (lstResultData.Count == 0)
            {
                foreach (ResultData item in dataGrid.ItemsSource)
                {
                    lstResultData.Add(item);
                }
            }
            // Rows are grouped by their Parent result, and each group is appended to a Clone of
            // that parent. Exporting rows r1 and r3 of result P and row r2 of result Q yields two
            // results: P with r1 and r3, and Q with r2.
            Dictionary<CalcResult, List<ResultData>> dic = new Dictionary<CalcResult, List<ResultData>>();
            foreach (var item in lstResultData)
            {
                CalcResult calcResult = item.Parent;
                if (dic.ContainsKey(calcResult))
                {
                    dic[calcResult].Add(item);
                }
                else
                {
                    dic.Add(calcResult, new List<ResultData> { item });
                }
            }
            List<CalcResult> lstCalc = new List<CalcResult>();
            foreach (var calc in dic.Keys)
            {
                CalcResult retCalc = calc.Clone();
                foreach (ResultData data in dic[calc])
                {
                    retCalc.m_lstResultData.Add(data);
                }
                lstCalc.Add(retCalc);
            }
            return lstCalc;
        }

        private static List<CalcResult> GetOutPutResult(List<CalcResult> lst)
        {
            // If any row in the list is selected, only the results holding selected rows are
            // returned, through GetSelectCalResult; otherwise the same list instance comes back.
            if (IsExistSelect(lst))
            {
                return GetSelectCalResult(lst);
            }
            else
            {
                return lst;
            }
        }

        private static bool IsExistSelect(List<CalcResult> lst)
        {
            // Stops at the first result that reports a selected row.
            bool ret = false;
            foreach (var result in lst)
            {
                ret = result.IsExistSelectResult();
                if (ret)
                {
                    break;
                }
            }
            return ret;
        }

        private static List<CalcResult> GetSelectCalResult(List<CalcResult> lst)
        {
            // Each result builds its own selected-only copy through GetSelectCalcResult; results
            // without a selection are skipped.
            List<CalcResult> lstResult = new List<CalcResult>();
            for (int i = 0; i < lst.Count; i++)
            {
                CalcResult result = lst[i];
                CalcResult ret;
                bool isExist = result.GetSelectCalcResult(out ret);
                if (isExist)
                {
                    lstResult.Add(ret);
                }
            }
            return lstResult;
        }

        #endregion

        /// <summary>
        /// Row under the last right-click in a result grid, or null when that click hit anything
        /// else. CancelSelectExecuted reads it.
        /// </summary>
        private ResultData m_ResultDataGridMouseRightButtonDownResultData;
        private void ResultDataDataGridMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.DataGrid dataGrid = sender as System.Windows.Controls.DataGrid;
            if (dataGrid == null)
            {
                return;
            }
            // OriginalSource is the element actually clicked. Inside a row its DataContext is the
            // row's ResultData; anywhere else the 'as' cast turns the DataContext into null.
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            if (element != null)
            {
                m_ResultDataGridMouseRightButtonDownResultData = element.DataContext as ResultData;
            }
        }

        /// <summary>
        /// 热流量、摄动量、温移量结果数据表格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGR_Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Selects whole results from a click on their row border. With no key held, all
            // results are cleared and this one is selected. Ctrl toggles this result as a whole.
            // Shift selects from the first fully selected result to this one, or only this one
            // when none is fully selected. Any other key still held changes nothing.
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            if (element == null)
            {
                return;
            }
            CalcResult result = element.DataContext as CalcResult;
            if (result == null)
            {
                return;
            }
            if (!m_KeyInfo.m_IsDown)
            {
                m_CursorInfoManage.SetAllResultDataSelectStatus(false);
                result.SetAllResultDataSelectStatus(true);
                return;
            }
            if (m_KeyInfo.m_Key == Key.LeftCtrl || m_KeyInfo.m_Key == Key.RightCtrl)
            {
                //Ctrl的时候不清楚已选中项设置当前项选中
                if (result.IsAllSelect())
                {
                    result.SetAllResultDataSelectStatus(false);
                }
                else
                {
                    result.SetAllResultDataSelectStatus(true);
                }
                return;
            }
            if (m_KeyInfo.m_Key == Key.LeftShift || m_KeyInfo.m_Key == Key.RightShift)
            {
                //shift的时候从已选中到当前项都选中
                CalcResult firstResult = m_CursorInfoManage.FindFirstCalResult_ResultDataAllSelect();
                if (firstResult == null)
                {
                    result.SetAllResultDataSelectStatus(true);
                    return;
                }
                m_CursorInfoManage.SetSelectStatusFromOneToAnother(firstResult, result);
            }
        }

        private void DataCal_KeyChange(object sender, KeyEventArgs e)
        {
            // Overwritten on every key down and key up, so after Ctrl is released m_IsDown is
            // false and the next click counts as plain.
            m_KeyInfo.m_Key = e.Key;
            m_KeyInfo.m_IsDown = e.IsDown;
        }

        #region 实现游标方式右键菜单

        private void CursorClick(object sender, EventArgs e)
        {
            // Switches a chart's cursor type from its menu. The tag string is parsed as an integer
            // and cast to CURSOR_TYPE before being sent to the chart.
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
            {
                return;
            }
            MenuItemTag tag = item.Tag as MenuItemTag;
            if (tag == null)
            {
                return;
            }
            CommonChartControl chartControl = tag.m_CommonChartControl;
            if (chartControl == null)
            {
                return;
            }
            Chat chat = chartControl.GetChat();
            if (chat == null)
            {
                return;
            }
            string tagStr = tag.m_TagStr;
            if (string.IsNullOrEmpty(tagStr))
            {
                return;
            }
            CURSOR_TYPE cursorType = (CURSOR_TYPE)ObdeVio.ExtFun.ToInt(tagStr);
            ExtFun.SendCmd(chat, QUERYCOMMAND.COMMAND_SETCURSORTYPE, cursorType);
        }

        #endregion

        #region 输出方式

        #region 右键菜单输出游标数据

        private static readonly bool IsUserCombine = false;//false 不实现功能 true 分段后需求不明确，不能实现

        /// <summary>
        /// 右键输出游标信息到文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutPutCursorDataClick(object sender, EventArgs e)
        {
            // Dispatches cursor-data output by the chart's current cursor type. Double and four
            // cursors have their own exporters; any other type only shows a warning. The query
            // uses the shared qCmd, so m_wParam is read at once.
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
            {
                return;
            }
            MenuItemTag tag = item.Tag as MenuItemTag;
            if (tag == null)
            {
                return;
            }
            CommonChartControl chart = tag.m_CommonChartControl;
            ExtFun.QueryCmd(chart.GetChat(), qCmd, QUERYCOMMAND.COMMAND_GETSINGALSCURSORTPYE);
            CURSOR_TYPE type = (CURSOR_TYPE)qCmd.m_wParam;
            //提示
            switch (type)
            {
                case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                    {
                        OutPutDoubleCursorDataClick(sender, null);
                    }
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                    {
                        OutPutFourCursorDataClick(sender, null);
                    }
                    break;
                default:
                    {
                        WpfUtil.WinMsgBox(16195, DHMsgBoxIcon.Warning);
                    }
                    break;
            }
        }

        /// <summary>
        /// 双游标模式游标属性输出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutPutDoubleCursorDataClick(object sender, EventArgs e)
        {
            // Exports two-cursor data for the signals shown in the chart to an ExcelTag file, a
            // text file or the clipboard. The start folder is the last cursor-data folder if it
            // still exists, otherwise the desktop. The save callback stores the chosen folder back
            // and sets fileName, so a cancelled dialog leaves fileName empty and ends the handler.
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
            {
                return;
            }
            MenuItemTag tag = item.Tag as MenuItemTag;
            if (tag == null)
            {
                return;
            }
            CommonChartControl chartControl = tag.m_CommonChartControl;
            string typeStr = tag.m_TagStr;
            if (chartControl == null || string.IsNullOrEmpty(typeStr))
            {
                return;
            }
            List<string> lstRunName = new List<string>();
            List<Signal> lstSignal = GetChartSelectSignal(chartControl, out lstRunName);
            if (lstSignal.Count == 0)
            {
                return;
            }
            string path = HFGlobal.MainCtrl.GetProjectRunParam().CursorDataSavePath;
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                path = ObdeVio.ValteRio.Desktop;
            }
            if (typeStr == ExcelTag)
            {
                //excel
                string fileName = "";
                WpfUtil.SaveFile(30331, path, (string s) => { HFGlobal.MainCtrl.GetProjectRunParam().CursorDataSavePath = System.IO.Path.GetDirectoryName(s); fileName = s; }, 4066, false);
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }
                int row, col;
                object[,] value;
                bool success = GetDoubleCursorData(chartControl.GetChat(), lstSignal, lstRunName, out row, out col, out value);
                if (!success)
                {
                    return;
                }
                bool success2 = WriteToExcel(fileName, row, col, value);
                ShowOutPutTip(success2, fileName);
            }
            else if (typeStr == TxtTag)
            {
                //文本文件
                string fileName = "";
                WpfUtil.SaveFile(40688, path, (string s) => { HFGlobal.MainCtrl.GetProjectRunParam().CursorDataSavePath = System.IO.Path.GetDirectoryName(s); fileName = s; }, 4066, false);
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }
                int row, col;
                object[,] value;
                bool success = GetDoubleCursorData(chartControl.GetChat(), lstSignal, lstRunName, out row, out col, out value);
                if (!success)
                {
                    return;
                }
                bool success2 = WriteToText(fileName, row, col, value);
                ShowOutPutTip(success2, fileName);
            }
            else
            {
                //粘贴
                int col, row;
                object[,] value;
                bool success = GetDoubleCursorData(chartControl.GetChat(), lstSignal, lstRunName, out row, out col, out value);
                if (!success)
                {
                    return;
                }
                bool success2 = WriteToClipBoard(row, col, value);
                ShowPasteTip(success2);
            }
        }

        /// <summary>
        /// 双游标模式下，游标属性值获取
        /// </summary>
        private bool GetDoubleCursorData(Chat m_Chat, List<Signal> lstSignal, List<string> lstRunName, out int row, out int col, out object[,] data)
        {
            // Builds a header row plus one row per signal, and requires double cursors, otherwise
            // it warns and returns false. The start time is the screen start plus the smaller
            // cursor position divided by the density, and the end adds the gap divided by the
            // density. With screen start 10, positions 200 and 50 and density 100, the start is
            // 10.5 and the end 12.0. Relative time defaults to true and digits to 3 when the chart
            // does not answer.
            row = 0;
            col = 0;
            data = null;
            ExtFun.QueryCmd(m_Chat, qCmd, QUERYCOMMAND.COMMAND_GETSINGALSCURSORTPYE);
            if ((CURSOR_TYPE)qCmd.m_wParam != CURSOR_TYPE.CURSOR_TYPE_DOUBLE)
            {
                WpfUtil.WinMsgBox(2625, DHMsgBoxIcon.Warning);
                return false;
            }
            QueryCommand cmd = new QueryCommand(QUERYCOMMAND.COMMAND_CURRENTPOSTION);
            if (!m_Chat.Query(cmd))
            {
                return false;
            }
            Position curPos = (Position)cmd.m_wParam;
            int nInstantIndex = curPos.BlockIndex;
            double mStartTime = curPos.ScreenStartTime;
            long startpos = curPos.ScreenStartPos;
            bool isRelativeTime = true;
            if (ExtFun.QueryCmd(m_Chat, qCmd, QUERYCOMMAND.FXCOMMAND_ISRELTIMEAXIS))
            {
                int relTime = (int)qCmd.m_wParam;
                if (relTime == 1)
                {
                    isRelativeTime = true;
                }
                else
                {
                    isRelativeTime = false;
                }
            }
            int nDigCount = 3;
            if (ExtFun.QueryCmd(m_Chat, qCmd, QUERYCOMMAND.FXCOMMAND_GRAPHDIGCOUNT))
            {
                nDigCount = (int)qCmd.m_wParam; //输出时间或者幅值的小数位数
            }
            ExtFun.QueryCmd(m_Chat, qCmd, QUERYCOMMAND.COMMAND_GETCURSORSDATA);
            CURSOR cursor = (CURSOR)qCmd.m_wParam;
            int pos4 = (int)cursor.GetCursorPos(0);
            int pos5 = (int)cursor.GetCursorPos(1);
            ExtFun.QueryCmd(m_Chat, qCmd, QUERYCOMMAND.COMMAND_GETGRAPHICKSPERSECOND);
            float m_fDensity = (float)qCmd.m_wParam;

            int pos_start = pos4 < pos5 ? pos4 : pos5;
            int pos_chang = Math.Abs(pos4 - pos5);
            double mEndStartTime = mStartTime + pos_start / m_fDensity;
            double EndEndTime = mEndStartTime + pos_chang / m_fDensity;
            // Column names come from one comma-separated language string. The rows below write
            // five cells, so that text has to hold at least five names; any columns beyond five
            // stay empty.
            string[] names = ObdeVio.MultiLanguage.GetText(16176).Split(',');
            col = names.Length;
            int num = lstSignal.Count;
            row = num + 1;
            data = new object[row, col];
            for (int m = 0; m < col; m++)
            {
                data[0, m] = names[m];
            }
            string[] channelName = new string[num];
            string[] startTime = new string[num];
            string[] endTime = new string[num];
            string[] durationTime = new string[num];
            string[] aveValue = new string[num];
            for (int i = 0; i < num; i++)
            {
                // Cursor positions are offset by the screen start position before samples are
                // read. The channel name, start, end, duration and value go into columns 0 to 4.
                GetDoubleCursorData(lstSignal[i], lstRunName[i], mEndStartTime, EndEndTime, isRelativeTime, nInstantIndex, pos4 + startpos, pos5 + startpos, nDigCount, ref channelName[i], ref startTime[i], ref endTime[i], ref durationTime[i], ref aveValue[i]);
            }
            for (int i = 0; i < num; i++)
            {
                data[i + 1, 0] = channelName[i];
                data[i + 1, 1] = startTime[i];
                data[i + 1, 2] = endTime[i];
                data[i + 1, 3] = durationTime[i];
                data[i + 1, 4] = aveValue[i];
            }
            return true;
        }

        private void GetDoubleCursorData(Signal signal, string runName,
            double mStartTime, double mEndTime, bool isRelativeTime, int nInstantIndex, long pos1, long pos2, int nDigCount,
            ref string channelName, ref string startTime, ref string endTime, ref string durationTime, ref string aveValue)
        {
            // Outputs are reset to empty first, so a null signal yields an empty row.
            channelName = "";
            startTime = "";
            endTime = "";
            durationTime = "";
            aveValue = "";
            if (signal == null)
            {
                return;
            }
            channelName = GetChannelName(signal, runName);
            string showfmt = "yyyy-MM-dd HH:mm:ss.fff";
            DateTime dmStart = DateTime.FromBinary(signal.GetStartSampleTime(0));
            // Absolute time adds the offsets to the signal's first sample time and prints it with
            // milliseconds after an apostrophe. Relative time prints the offsets rounded to the
            // chart's digit count. The duration is not rounded.
            if (isRelativeTime == false)
            {
                startTime = "'" + dmStart.AddSeconds(mStartTime).ToString(showfmt);
                endTime = "'" + dmStart.AddSeconds(mEndTime).ToString(showfmt);
            }
            else
            {
                startTime = ObdeVio.ExtFun.Round(mStartTime, nDigCount).ToString();
                endTime = ObdeVio.ExtFun.Round(mEndTime, nDigCount).ToString();
            }
            durationTime = Math.Abs(mStartTime - mEndTime).ToString();
            float[] signaldata = null;
            float[] signaltimedata = null;
            // aveValue is the single sample at pos2 minus the single sample at pos1, so samples
            // 3.5 and 5.0 give '1.5'. If either read returns nothing, it stays empty.
            signal.ReadSerialDataFromFile(nInstantIndex, pos1, 1, ref signaldata, ref signaltimedata, false);
            if (signaldata != null && signaldata.Length > 0)
            {
                float ft1 = signaldata[0];
                signal.ReadSerialDataFromFile(nInstantIndex, pos2, 1, ref signaldata, ref signaltimedata, false);
                if (signaldata != null && signaldata.Length > 0)
                {
                    float ft2 = signaldata[0];
                    aveValue = (ft2 - ft1).ToString();
                }
            }
        }
        /// <summary>
        /// 四游标模式游标数据结果输出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutPutFourCursorDataClick(object sender, EventArgs e)
        {
            // Four-cursor counterpart of OutPutDoubleCursorDataClick, using GetFourCursorData for
            // the table.
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
            {
                return;
            }
            MenuItemTag tag = item.Tag as MenuItemTag;
            if (tag == null)
            {
                return;
            }
            CommonChartControl chartControl = tag.m_CommonChartControl;
            string typeStr = tag.m_TagStr;
            if (chartControl == null || string.IsNullOrEmpty(typeStr))
            {
                return;
            }
            List<string> lstRunName = new List<string>();
            List<Signal> lstSignal = GetChartSelectSignal(chartControl, out lstRunName);
            if (lstSignal.Count == 0)
            {
                return;
            }
            string path = HFGlobal.MainCtrl.GetProjectRunParam().CursorDataSavePath;
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                path = ObdeVio.ValteRio.Desktop;
            }
            if (typeStr == ExcelTag)
            {
                //excel
                string fileName = "";
                WpfUtil.SaveFile(30331, path, (string s) => { HFGlobal.MainCtrl.GetProjectRunParam().CursorDataSavePath = System.IO.Path.GetDirectoryName(s); fileName = s; }, 4066, false);
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }
                int row, col;
                object[,] value;
                bool success = GetFourCursorData(chartControl.GetChat(), lstSignal, lstRunName, out row, out col, out value);
                if (!success)
                {
                    return;
                }
                bool success2 = WriteToExcel(fileName, row, col, value);
                ShowOutPutTip(success2, fileName);
            }
            else if (typeStr == TxtTag)
            {
                //文本文件
                string fileName = "";
                WpfUtil.SaveFile(40688, path, (string s) => { HFGlobal.MainCtrl.GetProjectRunParam().CursorDataSavePath = System.IO.Path.GetDirectoryName(s); fileName = s; }, 4066, false);
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }
                int row, col;
                object[,] value;
                bool success = GetFourCursorData(chartControl.GetChat(), lstSignal, lstRunName, out row, out col, out value);
                if (!success)
                {
                    return;
                }
                bool success2 = WriteToText(fileName, row, col, value);
                ShowOutPutTip(success2, fileName);
            }
            else
            {
                //粘贴
                int col, row;
                object[,] value;
                bool success = GetFourCursorData(chartControl.GetChat(), lstSignal, lstRunName, out row, out col, out value);
                if (!success)
                {
                    return;
                }
                bool success2 = WriteToClipBoard(row, col, value);
                ShowPasteTip(success2);
            }
        }

        private bool GetFourCursorData(Chat chat, List<Signal> lstSignal, List<string> lstRunName, out int row, out int col, out object[,] data)
        {
            // Needs exactly four cursors. Positions 0 and 1 form the left range and positions 2
            // and 3 the right, all offset by the screen start position. The header comes from a
            // comma-separated language string that must hold at least four names. Each signal gets
            // its name, left average, right average and their difference.
            row = 0;
            col = 0;
            data = null;
            if (chat == null)
            {
                return false;
            }
            QueryCommand qcmd = new QueryCommand(QUERYCOMMAND.COMMAND_CURRENTPOSTION);
            if (!chat.Query(qcmd))
            {
                return false;
            }
            long startpos;
            Position position = (Position)qcmd.m_wParam;
            int nInstantIndex = position.BlockIndex;
            startpos = position.ScreenStartPos;
            qcmd.m_OperateID = QUERYCOMMAND.COMMAND_GETCURSORSDATA;
            if (!chat.Query(qcmd))
            {
                return false;
            }
            CURSOR cursor = (CURSOR)qcmd.m_wParam;
            int poscounts = cursor.GetCursorCount();
            if (poscounts != 4)
            {
                WpfUtil.WinMsgBox(2624, DHMsgBoxIcon.Warning);
                return false;
            }
            long x1 = cursor.GetCursorPos(0);
            long x2 = cursor.GetCursorPos(1);
            long x3 = cursor.GetCursorPos(2);
            long x4 = cursor.GetCursorPos(3);
            double[] leftVal, rightVal, val;
            {
                int i;
                int signalCount = lstSignal.Count;
                leftVal = new double[signalCount];
                rightVal = new double[signalCount];
                val = new double[signalCount];
                for (i = 0; i < signalCount; i++)
                {
                    GetFourCursorData(chat, lstSignal[i], startpos, nInstantIndex, x1, x2, x3, x4, out leftVal[i], out rightVal[i], out val[i]);
                }
            }
            string[] columnName = ObdeVio.MultiLanguage.GetText(2626).Split(',');
            col = columnName.Length;
            row = lstSignal.Count + 1;
            data = new object[row, col];
            for (int i = 0; i < col; i++)
            {
                data[0, i] = columnName[i];
            }
            columnName = null;
            //填充数据
            for (int i = 1; i <= lstSignal.Count; i++)
            {
                data[i, 0] = GetChannelName(lstSignal[i - 1], lstRunName[i - 1]);
                data[i, 1] = leftVal[i - 1];
                data[i, 2] = rightVal[i - 1];
                data[i, 3] = val[i - 1];
            }
            return true;
        }

        private void GetFourCursorData(Chat m_Chat, Signal signal,
            long startpos, int nInstantIndex, long l1, long l2, long r1, long r2,
            out double leftVal, out double rightVal, out double val)
        {
            // Each pair is put in ascending order and read as an inclusive range: positions 10 and
            // 14 with screen start 100 read 5 samples from 110. Equal positions read zero samples.
            // The value is right minus left, taken from the unrounded averages, and all three
            // results are then rounded to the chart's digit count, 3 when the chart does not
            // answer.
            leftVal = 0.0;
            rightVal = 0.0;
            val = 0.0;
            long temp;
            if (l1 > l2)
            {
                temp = l1;
                l1 = l2;
                l2 = temp;
            }
            if (r1 > r2)
            {
                temp = r1;
                r1 = r2;
                r2 = temp;
            }
            AverageCalc pGraphAverageCalc1 = new AverageCalc();
            AverageCalc pGraphAverageCalc2 = new AverageCalc();
            float[] signaldata = null;
            float[] signaltimedata = null;
            long startpo, readcount;
            //先计算左值
            startpo = l1 + startpos;
            readcount = l2 + startpos;
            if (readcount != startpo)
            {
                readcount += 1;
            }
            signal.ReadSerialDataFromFile(nInstantIndex, startpo, readcount - startpo, ref signaldata, ref signaltimedata, false);
            // An empty read leaves that average at 0.
            if (signaldata.Length != 0)
            {
                pGraphAverageCalc1.CalcAverageValue(signaldata);
                leftVal = pGraphAverageCalc1.GetAverageValue();
            }

            startpo = r1 + startpos;
            readcount = r2 + startpos;
            if (readcount != startpo)
            {
                readcount += 1;
            }
            signal.ReadSerialDataFromFile(nInstantIndex, startpo, readcount - startpo, ref signaldata, ref signaltimedata, false);
            if (signaldata.Length != 0)
            {
                pGraphAverageCalc2.CalcAverageValue(signaldata);
                rightVal = pGraphAverageCalc2.GetAverageValue();
            }
            val = rightVal - leftVal;

            //图的小数点精度
            int m_nDigCount = 3;
            if (ExtFun.QueryCmd(m_Chat, qCmd, QUERYCOMMAND.FXCOMMAND_GRAPHDIGCOUNT))
            {
                m_nDigCount = (int)qCmd.m_wParam;
            }
            rightVal = ObdeVio.ExtFun.Round(rightVal, m_nDigCount);
            leftVal = ObdeVio.ExtFun.Round(leftVal, m_nDigCount);
            val = ObdeVio.ExtFun.Round(val, m_nDigCount);
        }

        /// <summary>
        /// 写入excel
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool WriteToExcel(string filePath, int row, int col, object[,] data)
        {
            // Writes the table through MSExcel.DataGridExport with an empty index array. Any
            // exception is swallowed and reported as false.
            bool success = false;
            try
            {
                int[] index = new int[0];
                MSExcel.DataGridExport(filePath, row, col, data, index);
                data = null;
                index = null;
                success = true;
            }
            catch
            {
            }
            return success;
        }

        private static bool WriteToText(string filePath, int row, int col, object[,] data)
        {
            bool success = false;
            // Each row is written tab-separated, with a line break at its end. The writer is
            // created before the try, so an exception while creating the file reaches the caller
            // instead of returning false; once the file is open, the writer is always closed.
            StreamWriter writer = new StreamWriter(filePath, false);
            try
            {
                for (int i = 0; i < row; i++)
                {
                    for (int j = 0; j < col; j++)
                    {
                        writer.Write(data[i, j]);
                        if (j != col - 1)
                        {
                            writer.Write('\t');
                        }
                    }
                    writer.WriteLine();
                }
                success = true;
            }
            catch
            {

            }
            finally
            {
                writer.Close();
                writer.Dispose();
            }
            return success;
        }

        public static bool WriteToClipBoard(int row, int col, object[,] data)
        {
            bool success = false;
            try
            {
                // Same layout as the text file: a 2 by 2 table a, b, c, d becomes a, tab, b,
                // newline, c, tab, d, newline. It is public so other code can reuse it. On failure
                // it tries to clear the clipboard and returns false.
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < row; i++)
                {
                    for (int j = 0; j < col; j++)
                    {
                        sb.Append(data[i, j]);
                        if (j != col - 1)
                        {
                            sb.Append('\t');
                        }
                    }
                    sb.AppendLine();
                }
                System.Windows.Clipboard.Clear();
                System.Windows.Clipboard.SetText(sb.ToString());
                success = true;
            }
            catch
            {
                try { System.Windows.Clipboard.Clear(); } catch { }
            }
            return success;
        }

        public static bool WriteToClipBoard(List<string> lstContent)
        {
            bool success = false;
            try
            {
                // Puts each string on its own line on the clipboard, with the same failure
                // handling as the table version.
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < lstContent.Count; i++)
                {
                    sb.Append(lstContent[i]);
                    sb.AppendLine();
                }
                System.Windows.Clipboard.Clear();
                System.Windows.Clipboard.SetText(sb.ToString());
                success = true;
            }
            catch
            {
                try { System.Windows.Clipboard.Clear(); } catch { }
            }
            return success;
        }

        private static void ShowOutPutTip(bool isSuccess, string fileName)
        {
            // On success the user may open the file with its associated program; a failure shows
            // an error box.
            if (isSuccess)
            {
                bool ret = FenbeVel.DHMsgBox.Show(3711, DHMsgBoxIcon.Question, null, false, 9);
                if (ret)
                {
                    System.Diagnostics.Process.Start(fileName);
                }
            }
            else
            {
                FenbeVel.DHMsgBox.Show(19411, DHMsgBoxIcon.Error, null, false, 9);
            }
        }

        public static void ShowPasteTip(bool isSuccess)
        {
            if (isSuccess)
            {
                FenbeVel.DHMsgBox.Show(16174, DHMsgBoxIcon.Info, null, false, 9);
            }
            else
            {
                FenbeVel.DHMsgBox.Show(16175, DHMsgBoxIcon.Warning, null, false, 9);
            }
        }

        private static string GetChannelName(Signal signal, string runName)
        {
            // Joins the run name and signal name with a backslash: 'Run1' and 'CH1' give
            // 'Run1\CH1'. An empty run name gives 'CH1' alone, and a null signal gives only the
            // run name.
            string channelName = "";
            channelName += runName;
            if (signal != null)
            {
                if (!string.IsNullOrEmpty(channelName))
                {
                    channelName += @"\";
                }
                channelName += signal.GetName();
            }
            return channelName;
        }
        #endregion

        #region 右键输出图像

        private void OutPutPictureClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
            {
                return;
            }
            MenuItemTag tag = item.Tag as MenuItemTag;
            if (tag == null)
            {
                return;
            }
            CommonChartControl chartControl = tag.m_CommonChartControl;
            if (chartControl == null)
            {
                return;
            }
            // The dialog starts in the folder of the active run's file, or in its default folder
            // when that file does not exist. The chart image is saved under the checked name, and
            // the user may open it; save errors are swallowed without a message.
            string runpath = HFGlobal.DHProject.GetActiveRunInfo().RunPath;
            string path = "";
            if (File.Exists(runpath))
            {
                path = runpath.Substring(0, runpath.LastIndexOf(@"\"));
            }
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.InitialDirectory = path;
            dialog.Filter = MultiLanguage.GetText(4055);
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            string imgFileName = Utility.CheckFilePath(dialog.FilterIndex, dialog.Filter, dialog.FileName);
            try
            {
                chartControl.ExportImage.Save(imgFileName);
                bool ret = FenbeVel.DHMsgBox.Show(3711, DHMsgBoxIcon.Question, null, false, 9);
                if (ret)
                {
                    System.Diagnostics.Process.Start(imgFileName);
                }
            }
            catch
            {

            }

        }
        #endregion

        #region 右键弹出窗口选择Matlab和Excel导出图片
        /// <summary>
        /// 发送到Matlab分析_通道选择项确定事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectChannelOutPutDataClick(object sender, EventArgs e)
        {
            // Offers every tree signal, grouped by run name. Only an OK from the window exports
            // the chosen signals in the tag's format.
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
            {
                return;
            }
            MenuItemTag tag = item.Tag as MenuItemTag;
            if (tag == null)
            {
                return;
            }
            CommonChartControl chartControl = tag.m_CommonChartControl;
            string typeStr = tag.m_TagStr;
            if (chartControl == null || string.IsNullOrEmpty(typeStr))
            {
                return;
            }
            Dictionary<string, List<Signal>> dicSignals = GetTreeAllSignals();
            List<Signal> lstSignal = new List<Signal>();
            SelectSignalWindow selectWindow = new SelectSignalWindow();
            selectWindow.SetSignals(dicSignals);
            selectWindow.Owner = System.Windows.Application.Current.MainWindow;
            selectWindow.ShowDialog();
            if (selectWindow.IsOK)
            {
                lstSignal = selectWindow.GetSelectedSignals();
                OutPutData(chartControl, lstSignal, typeStr);
            }
        }

        private void CurrentChannelOutPutDataClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
            {
                return;
            }
            MenuItemTag tag = item.Tag as MenuItemTag;
            if (tag == null)
            {
                return;
            }
            CommonChartControl chartControl = tag.m_CommonChartControl;
            string typeStr = tag.m_TagStr;
            if (chartControl == null || string.IsNullOrEmpty(typeStr))
            {
                return;
            }
            List<string> lstRunName;
            // Exports the signals the chart currently shows, matched to their runs by
            // GetChartSelectSignal. An empty chart exports nothing and shows no message.
            List<Signal> lstSignal = GetChartSelectSignal(chartControl, out lstRunName);
            if (lstSignal.Count == 0)
            {
                return;
            }
            OutPutData(chartControl, lstSignal, typeStr);
        }

        /// <summary>
        /// 获取当前图表游标数据
        /// </summary>
        /// <param name="chartControl"></param>
        /// <returns></returns>
        private List<Signal> GetChartSelectSignal(CommonChartControl chartControl, out List<string> lstRunName)
        {
            // Resolves every signal shown in the chart by searching all runs. lstRunName is filled
            // in step, so index i of both lists refers to the same signal; signals found in no run
            // are dropped from both.
            lstRunName = new List<string>();
            List<IRun> lstIRun = GetIRunList();
            List<Signal> lstSignal = new List<Signal>();
            List<SignalInfo> lstSignalInfo = CommonChart.GetChatShowInfo(chartControl.GetChat());
            foreach (var info in lstSignalInfo)
            {
                string runName;
                Signal signal = GetSignal(info, lstIRun, out runName);
                if (signal != null)
                {
                    lstSignal.Add(signal);
                    lstRunName.Add(runName);
                }
            }
            return lstSignal;
        }

        /// <summary>
        /// 获取当前项目下所有iRun
        /// </summary>
        /// <returns></returns>
        private List<IRun> GetIRunList()
        {
            // Interfaces of every run in the project whose IRun lookup succeeds.
            List<IRun> lstIRun = new List<IRun>();
            List<Algorithm.RunInfo> runInfos = HFGlobal.DHProject.GetRunInfo();
            foreach (var info in runInfos)
            {
                IRun run = HFGlobal.DHProject.GetIRun(info.RunSerialNumber);
                if (run != null)
                {
                    lstIRun.Add(run);
                }
            }
            return lstIRun;
        }

        /// <summary>
        /// 根据信号在运行中获取具体的信号以及其所在运行名
        /// </summary>
        /// <param name="info"></param>
        /// <param name="lstRun"></param>
        /// <param name="runName"></param>
        /// <returns></returns>
        private Signal GetSignal(SignalInfo info, List<IRun> lstRun, out string runName)
        {
            // The first run that holds a signal of that type and serial number wins, and its
            // display name is returned. runName stays empty when no run does.
            runName = "";
            Signal signal = null;
            foreach (var run in lstRun)
            {
                signal = run.FindSignal(info.SignalType, info.SerialNumber);
                if (signal != null)
                {
                    runName = run.GetShowName();
                    break;
                }
            }
            return signal;
        }

        private void OutPutData(CommonChartControl chartControl, List<Signal> lstSignal, string exportTag)
        {
            // Fills the export parameters from the chart and hands them to ExportData.Export. An
            // empty signal list shows a message. The output type is 2 for TxtTag, 1 for MatlabTag,
            // and 0 for ExcelTag or any other tag.
            if (lstSignal == null || lstSignal.Count == 0)
            {
                FenbeVel.DHMsgBox.Show(18138, DHMsgBoxIcon.Info, null, false, 9);
                return;
            }
            if (chartControl == null)
            {
                return;
            }
            Chat chat = chartControl.GetChat();
            if (chat == null)
            {
                return;
            }
            ExportParam m_ExportParam = new ExportParam();
            m_ExportParam.IsForPopMenu = true;

            int outPutType = 0;
            if (exportTag == TxtTag)
            {
                outPutType = 2;
            }
            else if (exportTag == ExcelTag)
            {
                outPutType = 0;
            }
            else if (exportTag == MatlabTag)
            {
                outPutType = 1;
            }
            m_ExportParam.OutputType = outPutType;

            ExtFun.QueryCmd(chat, qCmd, QUERYCOMMAND.COMMAND_CURRENTPOSTION);
            Position pos = (Position)qCmd.m_wParam;
            if (pos == null)
            {
                return;
            }

            // The range starts as the whole screen window with its yellow mark. With double
            // cursors it is narrowed exactly as in GetDoubleCursorData, so positions 200 and 50 at
            // density 100 in a window starting at 10 give 10.5 to 12.0.
            ExportUserSelTmpParam selparam = new ExportUserSelTmpParam();
            selparam.m_nInstantIndex = pos.BlockIndex;
            selparam.m_dbBeginTime = pos.ScreenStartTime;
            selparam.m_dbEndTime = pos.ScreenEndTime;
            selparam.m_dbYellowLine = pos.YellowMarkPos;

            ExtFun.QueryCmd(chat, qCmd, QUERYCOMMAND.COMMAND_GETSINGALSCURSORTPYE);
            if ((CURSOR_TYPE)qCmd.m_wParam == CURSOR_TYPE.CURSOR_TYPE_DOUBLE)
            {
                //游标两个值时，必须有选中的值
                ExtFun.QueryCmd(chat, qCmd, QUERYCOMMAND.COMMAND_GETCURSORSDATA);
                CURSOR cursor = (CURSOR)qCmd.m_wParam;
                int pos4 = (int)cursor.GetCursorPos(0);
                int pos5 = (int)cursor.GetCursorPos(1);
                ExtFun.QueryCmd(chat, qCmd, QUERYCOMMAND.COMMAND_GETGRAPHICKSPERSECOND);
                float m_fDensity = (float)qCmd.m_wParam;

                int pos_start = pos4 < pos5 ? pos4 : pos5;
                int pos_chang = Math.Abs(pos4 - pos5);
                selparam.m_dbBeginTime += pos_start / m_fDensity;
                selparam.m_dbEndTime = selparam.m_dbBeginTime + pos_chang / m_fDensity;
            }

            int m_nDigCount = 3;
            if (ExtFun.QueryCmd(chat, qCmd, QUERYCOMMAND.FXCOMMAND_GRAPHDIGCOUNT))
            {
                m_nDigCount = (int)qCmd.m_wParam;
                m_ExportParam.DigitalCount = m_nDigCount;
            }
            if (ExtFun.QueryCmd(chat, qCmd, QUERYCOMMAND.FXCOMMAND_ISRELTIMEAXIS))
            {
                int relTime = (int)qCmd.m_wParam;
                if (relTime == 1)
                {
                    m_ExportParam.IsRelativeTime = true;
                }
                else
                {
                    m_ExportParam.IsRelativeTime = false;
                }
            }

            foreach (var signal in lstSignal)
            {
                if (signal != null)
                {
                    selparam.m_SaveSignal.Add(signal);
                }
            }
            // All signals go into one file only when every sample rate is within 0.1 of the first:
            // 1000 and 1000.05 share a file, 1000 and 500 do not.
            bool m_bSameSamleFreq = true;
            if (selparam.m_SaveSignal.Count > 0)
            {
                float sampleFreq = selparam.m_SaveSignal[0].GetSampleFreq();
                for (int i = 1; i < selparam.m_SaveSignal.Count; i++)
                {
                    if (Math.Abs(selparam.m_SaveSignal[i].GetSampleFreq() - sampleFreq) > 0.1)
                    {
                        m_bSameSamleFreq = false;
                        break;
                    }
                }
            }
            if (m_bSameSamleFreq)
            {
                m_ExportParam.IsSaveInOneFile = true;
            }
            else
            {
                m_ExportParam.IsSaveInOneFile = false;
            }
            ExportData.Export reader = new ExportData.Export();
            reader.OutPut(m_ExportParam, selparam, chartControl, null);
            return;
        }
        #endregion

        #region 波形图线条显示模式

        /// <summary>
        /// 显示通道信息_是
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lineInfoItem_Click(object sender, EventArgs e)
        {
            // Sends COMMAND_SHOWSERIESINFO with the inverse of the chosen flag: the Yes item sends
            // false and the No item sends true.
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
            {
                return;
            }
            MenuItemTag tag = item.Tag as MenuItemTag;
            if (tag == null)
            {
                return;
            }
            CommonChartControl chartControl = tag.m_CommonChartControl;
            if (chartControl == null)
            {
                return;
            }
            bool isOpen = tag.m_TagStr == LineInfoYesTag;
            Chat chat = chartControl.GetChat();
            if (chat == null)
            {
                return;
            }
            ExtFun.SendCmd(chat, QUERYCOMMAND.COMMAND_SHOWSERIESINFO, !isOpen);
        }

        #endregion

        #endregion

        /// <summary>
        /// 通道反向
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReverse_Click(object sender, RoutedEventArgs e)
        {
            // Swaps what the current chart shows for the tree signals that are not selected.
            // Signals from the first selected signal's run come first, then the rest in tree
            // order. Example: tree A1, A2, B1 with A1 selected gives A2 then B1. With nothing
            // selected, every tree signal is shown; with everything selected, nothing changes.
            CommonControl currentChart = m_CurrentChat;
            if (currentChart == null || !(currentChart is CommonChartControl))
            {
                return;
            }
            CommonChartControl chartControl = currentChart as CommonChartControl;
            //先删除
            List<SignalInfo> lstSelectInfo = galnoDor1.GetSelectSignals();
            List<SignalInfo> lstAllSelectInfo = galnoDor1.GetAllSignals();
            List<SignalInfo> lstReturnInfo = new List<SignalInfo>();
            foreach (var allInfo in lstAllSelectInfo)
            {
                bool isContains = false;
                // Matching is by serial number only, so an unselected signal that shares a serial
                // with a selected one in another run counts as selected too.
                foreach (var selectInfo in lstSelectInfo)
                {
                    if (allInfo.SerialNumber == selectInfo.SerialNumber)
                    {
                        isContains = true;
                        break;
                    }
                }
                if (isContains)
                {
                    continue;
                }
                lstReturnInfo.Add(allInfo);
            }
            if (lstReturnInfo.Count > 0)
            {
                List<SignalInfo> lstSigExchanged = new List<SignalInfo>();
                if (lstSelectInfo.Count > 0)
                {
                    //只能选中同一个项目的
                    string selectRunSerial = lstSelectInfo[0].RunSerialNumber;
                    foreach (var info in lstReturnInfo)
                    {
                        if (info.RunSerialNumber == selectRunSerial)
                        {
                            lstSigExchanged.Add(info);
                        }
                    }
                    foreach (var info in lstReturnInfo)
                    {
                        if (!lstSigExchanged.Contains(info))
                        {
                            lstSigExchanged.Add(info);
                        }
                    }
                }
                else
                {
                    lstSigExchanged = lstReturnInfo;
                }
                // The chart is cleared, loaded with the inverted list, and the tree is synced to it.
                chartControl.DelAllLine();
                chartControl.ChangeSelectLine(lstSigExchanged, true);
                //再选中
                m_TreeViewController.SetSelect(chartControl);
            }
        }
        #region 波形图游标属性及显示波形文件和热流波形显示恢复

        /// <summary>
        /// 保存各图表显示的波形到文件
        /// </summary>
        private void SaveSelectSignal()
        {
            // Writes Charts/Chart elements with ChartType, ScaleType, UserStart and UserEnd
            // attributes, and one Signal child per shown signal with RunSerial, SignalSerial and
            // SignalType. Charts showing nothing are left out, and the window defaults to 0 to 10
            // when the chart does not answer. The FFT chart is not saved, and without a save
            // folder nothing is written.
            string path = GetChartSelectSignalFilePath();
            if (!string.IsNullOrEmpty(path))
            {
                //保存图表的波形
                XmlElement root = null;
                XmlDocument dom = Utility.NewXmlDoc("Charts", out root);
                foreach (CommonChartControl chart in this.m_lstCommonChartControl)
                {
                    List<SignalInfo> lstInfo = CommonChart.GetChatShowInfo(chart.GetChat());
                    if (lstInfo != null && lstInfo.Count > 0)
                    {
                        //获取图表坐标
                        double startTime = 0;
                        double endTime = 10;
                        QueryCommand qCmd = new QueryCommand(QUERYCOMMAND.COMMAND_GETCHARTALLCOORDCONSTRAINT2);
                        if (chart.GetChat().Query(qCmd))
                        {
                            startTime = (double)qCmd.m_wParam;
                            endTime = (double)qCmd.m_lParam;
                        }
                        SCALE_TYPE type = SCALE_TYPE.SCALE_TYPE_DEFAULT;
                        QueryCommand qCmd1 = new QueryCommand(QUERYCOMMAND.COMMAND_GETSCALETYPE);
                        if (chart.GetChat().Query(qCmd1))
                        {
                            type = (SCALE_TYPE)qCmd1.m_wParam;
                        }
                        XmlElement chartNode = dom.CreateElement("Chart");
                        AddAttri(ref chartNode, "ChartType", ((int)chart.HeatFlowChartType).ToString());
                        AddAttri(ref chartNode, "ScaleType", ((int)type).ToString());
                        AddAttri(ref chartNode, "UserStart", startTime.ToString());
                        AddAttri(ref chartNode, "UserEnd", endTime.ToString());
                        foreach (var info in lstInfo)
                        {
                            XmlElement signalInfo = dom.CreateElement("Signal");
                            AddAttri(ref signalInfo, "RunSerial", info.RunSerialNumber);
                            AddAttri(ref signalInfo, "SignalSerial", info.SerialNumber);
                            AddAttri(ref signalInfo, "SignalType", info.SignalType.ToString());
                            chartNode.AppendChild(signalInfo);
                        }
                        root.AppendChild(chartNode);
                    }
                }
                dom.Save(path);
            }
        }

        /// <summary>
        /// The attribute is created by the element's owner document, then its text is set and it is
        /// appended to the element.
        /// </summary>
        private static void AddAttri(ref XmlElement signalInfoNode, string attriName, string attriValue)
        {
            XmlAttribute attr = signalInfoNode.OwnerDocument.CreateAttribute(attriName);
            attr.InnerText = attriValue;
            signalInfoNode.Attributes.Append(attr);
        }

        /// <summary>
        /// 根据文件将图表波形选中
        /// </summary>
        private void LoadSeletSignal()
        {
            //先读数据
            string path = GetChartSelectSignalFilePath();
            // Restores saved chart contents once, on the first AddSignals. Each saved signal is
            // matched by serial number alone against the considered signals of the runs now
            // loaded, and the first run holding it supplies the run serial; signals not found are
            // dropped. A file that cannot be read ends the restore.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            XmlNode root = null;

            try
            {
                root = Utility.GetXmlNode(path, "Charts");
            }
            catch
            {
            }
            if (root == null)
            {
                return;
            }
            XmlNodeList chartlist = root.SelectNodes("Chart");
            if (chartlist == null || chartlist.Count == 0)
            {
                return;
            }
            //得到现有的通道
            Dictionary<string, List<Signal>> dic = new Dictionary<string, List<Signal>>();
            List<Algorithm.RunInfo> lstRun = HFGlobal.DHProject.GetRunInfo();
            List<int> lstSignalType = new List<int>();
            lstSignalType.AddRange(CursorInfoManage.ConsiderAlgorithmSignalId);
            lstSignalType.AddRange(CursorInfoManage.ConsiderTimeSignalId);
            foreach (Algorithm.RunInfo info in lstRun)
            {
                IRun run = HFGlobal.DHProject.GetIRun(info.RunSerialNumber);
                if (run != null)
                {
                    List<Signal> lstSig = new List<Signal>();
                    run.FindSignal(lstSignalType, ref lstSig, true, false);
                    if (lstSig.Count != 0)
                    {
                        dic.Add(info.RunSerialNumber, lstSig);
                    }
                }
            }
            //遍历通道加载
            for (int i = 0; i < chartlist.Count; i++)
            {
                XmlNode chart = chartlist[i];
                XmlNodeList signallist = chart.SelectNodes("Signal");
                if (signallist == null || signallist.Count == 0)
                {
                    continue;
                }
                // The attributes are read without checks, so the file has to have the shape
                // SaveSelectSignal writes.
                int charttype = ObdeVio.ExtFun.ToInt(chart.Attributes["ChartType"].InnerText);
                int scaletype = ObdeVio.ExtFun.ToInt(chart.Attributes["ScaleType"].InnerText);
                double userstart = ObdeVio.ExtFun.ToDouble(chart.Attributes["UserStart"].InnerText);
                double userend = ObdeVio.ExtFun.ToDouble(chart.Attributes["UserEnd"].InnerText);
                CommonChartControl commoncontrol = null;
                // The saved ChartType number picks the chart by its HeatFlowChartType; an unknown
                // number skips the entry.
                foreach (CommonChartControl cc in m_lstCommonChartControl)
                {
                    if ((int)cc.HeatFlowChartType == charttype)
                    {
                        commoncontrol = cc;
                        break;
                    }
                }
                if (commoncontrol == null)
                {
                    continue;
                }
                // Heat-flow charts only get their scale type back. Their lines come from the
                // paired time chart through LoadHeatFlowSignal, not from the file.
                if (commoncontrol.HeatFlowChartType == HeatFlowChartType.BoMoNonIntegerHeatFlowChart ||
                    commoncontrol.HeatFlowChartType == HeatFlowChartType.TempeThermoNonIntegerHeatFlowChart)
                {
                    //设置为热量图的坐标类型
                    ExtFun.SendCmd(commoncontrol.GetChat(), QUERYCOMMAND.COMMAND_SETSCALETYPE, (SCALE_TYPE)scaletype);
                    continue;
                }
                List<SignalInfo> lstAddCal = new List<SignalInfo>();
                for (int j = 0; j < signallist.Count; j++)
                {
                    XmlNode signalnode = signallist[j];
                    //运行编号有语言功能决定
                    string RunSerial = signalnode.Attributes["RunSerial"].InnerText;
                    string SignalSerial = signalnode.Attributes["SignalSerial"].InnerText;
                    int SignalType = ObdeVio.ExtFun.ToInt(signalnode.Attributes["SignalType"].InnerText);
                    string fillRunSerial = "";
                    foreach (var item in dic.Keys)
                    {
                        List<Signal> sigs = dic[item];
                        foreach (var sig in sigs)
                        {
                            if (sig.GetSerialNumber() == SignalSerial)
                            {
                                fillRunSerial = item;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(fillRunSerial))
                        {
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(fillRunSerial))
                    {
                        SignalInfo info = new SignalInfo(null);
                        info.RunSerialNumber = fillRunSerial;
                        info.SerialNumber = SignalSerial;
                        info.SignalType = SignalType;
                        lstAddCal.Add(info);
                    }
                }
                // Each restored time chart drops its lines, loads the matched signals, and gets
                // back its scale type and the saved window on block 0, with the yellow line at the
                // window end. Its preview is set to the same window.
                commoncontrol.DelAllLine();
                commoncontrol.ChangeSelectLine(lstAddCal, true);
                ExtFun.SendCmd(commoncontrol.GetChat(), QUERYCOMMAND.COMMAND_SETSCALETYPE, (SCALE_TYPE)scaletype);
                PreviewInfo info1 = new PreviewInfo();
                info1.InstantIndex = 0;
                info1.StartTime = userstart;
                info1.EndTime = userend;
                info1.YellowLinePos = userend;
                commoncontrol.SetTimeArea(info1);
                DHDataPreview preview = GetDHDataPreview(commoncontrol);
                if (preview != null)
                {
                    preview.GetDataPreview().SetTimeArea(info1);
                }
            }
        }

        #endregion
    }
}
