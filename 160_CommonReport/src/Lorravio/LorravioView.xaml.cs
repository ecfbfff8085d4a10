/*
 * Lets the user choose report settings, checks them, and draws three charts (scatter, histogram
 * and graph) from up to three signals of the active run. Each chart is then saved as an image
 * file. SetParam must be called first: it stores the project and preview data, and Init loads the
 * signals and copies the current LorravioParam values into the form. The Preview button and
 * FillData both run DoWork. DoWork validates the form into m_LorravioParam, computes table data,
 * refreshes each chart and exports it to the image path held in the parameters. m_LorravioParam is
 * the shared state that the form, the charts and the export step all read and write.
 */
using Algorithm;
using ExportDataPlugin;
using PreviewControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ViewControl;
using ObdeVio;
using System.Windows.Controls.Primitives;
using Display;

namespace CommonReport.Lorravio
{
    /// <summary>
    /// Interaction logic for LorravioView.xaml
    /// </summary>
    public partial class LorravioView : UserControl, IReport
    {
        /// <summary>
        /// Only the first three signals returned by the run are used, and they are labelled X, Y
        /// and Z in that order.
        /// </summary>
        private const int MaxSignalCount = 3;

        /// <summary>
        /// Command codes passed to Chat.SendCmd by the static helpers at the end of the class; each
        /// helper sends exactly one of them.
        /// </summary>
        private const int CmdSetXAutoScaleRange = 118;
        private const int CmdSetYellowLineVisible = 178;
        private const int CmdSetFenKaiDisplay = 100;
        private const int CmdChangeXCoordType = 105;
        private const int CmdShowAllAbtime = 183;
        private const int CmdChangeCursorType = 109;
        private const int CmdChangeScaleType = 111;
        private const int CmdDisplayLengend = 561;

        /// <summary>
        /// Created once in the constructor and kept for the life of the view. Init loads the form
        /// from it, CheckAndFillParam overwrites it, and FillData hands this same instance to the
        /// export parameters.
        /// </summary>
        private LorravioParam m_LorravioParam;

        private IProject m_Project;
        private DataPreview m_DataPreview;
        private ScatterChart m_ScatterControl;
        private LorravioChart m_HistogramControl;
        private LorravioChart m_GraphControl;
        /// <summary>
        /// m_LorravioParam is created before CreateLogoImage and before the ItemsSource bindings,
        /// because both read it; the channel list shows the same WpfSignals collection that Init
        /// later clears and refills.
        /// </summary>
        public LorravioView()
        {
            InitializeComponent();

            m_LorravioParam = new LorravioParam();
            CreateLogoImage();
            CreateChartControl();

            InitTimePicker(startTimeContrl);
            InitTimePicker(endTimeContrl);       

            listChannelControl.ItemsSource = m_LorravioParam.WpfSignals;
            cmbLine1Type.ItemsSource = GetLineType();
            cmbLine2Type.ItemsSource = GetLineType();

            cmbTimeIntervalType.ItemsSource = GetTimeType();
            cmbTimeScaleType.ItemsSource = GetTimeType();
        }

        /// <summary>
        /// Builds the three Windows Forms chart controls, docks each one to fill its panel, and
        /// routes every chart's ChatMaxMinChanged event to ChangeTimeArea; Dispose removes these
        /// same subscriptions.
        /// </summary>
        private void CreateChartControl()
        {
            m_ScatterControl = new ScatterChart(LorravioChartType.ScatterChart);
            var c1 = m_ScatterControl.GetChat();
            c1.ChatMaxMinChanged += ChangeTimeArea;
            m_ScatterControl.Dock = System.Windows.Forms.DockStyle.Fill;
            scatterPanel.Controls.Add(m_ScatterControl);

            // The histogram and graph charts are stored as LorravioChart so that
            // RefreshHistogramOrGraphControl can handle both in the same way.
            m_HistogramControl = new HistogramChart(LorravioChartType.Histogram);
            Display.Chat c2 = m_HistogramControl.GetChat();
            c2.ChatMaxMinChanged += ChangeTimeArea;
            m_HistogramControl.Dock = System.Windows.Forms.DockStyle.Fill;
            histogramPanel.Controls.Add(m_HistogramControl);

            m_GraphControl = new GraphChart(LorravioChartType.Graph);
            var c3 = m_GraphControl.GetChat();
            c3.ChatMaxMinChanged += ChangeTimeArea;
            m_GraphControl.Dock = System.Windows.Forms.DockStyle.Fill;
            graphPanel.Controls.Add(m_GraphControl);
        }

        /// <summary>
        /// Passes the preview info from the event to the chart's parent control when that parent is
        /// a CommonControl, and does nothing otherwise. The handler returns true in both cases.
        /// </summary>
        private bool ChangeTimeArea(object obj, ChatMaxMinEventArgs args)
        {
            Display.Chat chat = obj as Display.Chat;
            if (chat.m_Parent is CommonControl)
            {
                CommonControl commonControl = (chat.m_Parent as CommonControl);
                commonControl.SetTimeArea(args.m_PreviewInfo);
            }
            return true;
        }

        /// <summary>
        /// Writes the embedded logo image from the assembly resources to the file path held in
        /// m_LorravioParam.m_LogoPath.
        /// </summary>
        private void CreateLogoImage()
        {
            string resPath = "Report.Source.View.Lorravio.Images.LorravioSoft.jpg";
            ObdeVio.Utility.CreateFileFromResource(GetType(), resPath, m_LorravioParam.m_LogoPath);
        }

        /// <summary>
        /// m_DataPreview must be assigned before Init runs, because Init reads the allowed time
        /// range from it through GetStartTime and GetEndTime.
        /// </summary>
        public void SetParam(IProject _IProject,  CommonChart commonChart, DataPreview dataPreview)
        {
            m_Project = _IProject;          
            m_DataPreview = dataPreview;
            Init();
        }

        private void AddEvent()
        {            
            btnPreview.Click += btnPreview_Click;      
        }

        private void RemoveEvent()
        {            
            btnPreview.Click -= btnPreview_Click;    
        }

        /// <summary>
        /// Detaches the Preview handler at the start and attaches it again at the end, so repeated
        /// SetParam calls leave exactly one subscription. The start and end times are reset to the
        /// full preview range on every call.
        /// </summary>
        private void Init()
        {
            RemoveEvent();

            m_LorravioParam.m_StartTime = GetStartTime();
            m_LorravioParam.m_EndTime = GetEndTime();

            // Asks the active run for the signal with id 1; whatever list comes back decides which
            // channels the report uses.
            List<int> signalIdList = new List<int> { 1 };
            List<Signal> signalList = new List<Signal>();

            m_Project.GetActiveIRun().FindSignal(signalIdList, ref signalList, true, false);

            m_LorravioParam.WpfSignals.Clear();

            // If 5 signals come back, only the first three are wrapped, as X, Y and Z; if 2 come
            // back, only X and Y. If none come back, WpfSignals stays empty and CheckAndFillParam
            // later stops with the no-data message.
            if (signalList.Count > 0)
            {
                for (int i = 0; i < MaxSignalCount; i++)
                {
                    if (i < signalList.Count)
                    {                        
                        string direction = "";
                        if (i == 0)
                        {
                            direction = "X";
                        }
                        else if (i == 1)
                        {
                            direction = "Y";
                        }
                        else if (i == 2)
                        {
                            direction = "Z";
                        }

                        WpfSignal wpfSignal = new WpfSignal(signalList[i],direction);
                        m_LorravioParam.WpfSignals.Add(wpfSignal);
                    }
                }

            }
            // All form fields except the two times keep the values from the last successful
            // validation, because they are read back from m_LorravioParam.
            txtReportNo.Text = m_LorravioParam.m_ReportNo;
            txtLocation.Text =  m_LorravioParam.m_Location;
            txtClient.Text = m_LorravioParam.m_Client;
            txtUserName.Text = m_LorravioParam.m_UserName;
            txtGeneral.Text = m_LorravioParam.m_General;

            // Each enum value is used directly as a combo box index, so the order of the LineType
            // and TimeType members must match the item order built by GetLineType and GetTimeType.
            cmbLine1Type.SelectedIndex = (int)m_LorravioParam.m_Line1Type;
            cmbLine2Type.SelectedIndex = (int)m_LorravioParam.m_Line2Type;

            txtTimeInterval.Text = m_LorravioParam.m_TimeInterval.ToString();
            cmbTimeIntervalType.SelectedIndex = (int)m_LorravioParam.m_TimeIntervalType;
            startTimeContrl.Value = m_LorravioParam.m_StartTime;
            
            endTimeContrl.Value = m_LorravioParam.m_EndTime;

            txtTimeScale.Text = m_LorravioParam.m_TimeScale.ToString();
            cmbTimeScaleType.SelectedIndex = (int)m_LorravioParam.m_TimeScaleType;

            cbTable.IsChecked = m_LorravioParam.m_IsTable;
            cbHistogram.IsChecked = m_LorravioParam.m_IsHistogram;
            cbGraph.IsChecked = m_LorravioParam.m_IsGraph;

            AddEvent();
        }

        /// <summary>
        /// Checks run in this order: signals present, interval valid, scale valid, scale not
        /// shorter than interval, start time, end time. The first check that fails shows its
        /// localized message and returns false.
        /// </summary>
        private bool CheckAndFillParam()
        {
            if (m_LorravioParam.WpfSignals.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(MultiLanguage.GetText(LangItem.noData));
                return false;
            }

            //时间间隔
            TimeType timeIntervalType = (TimeType)cmbTimeIntervalType.SelectedIndex;
            string txtTimeInterval = this.txtTimeInterval.Text;
            float timeInterval;
            // Rejects text that is empty, cannot be parsed as a float in the current culture, or
            // gives zero or a negative value.
            if (string.IsNullOrEmpty(txtTimeInterval) || !float.TryParse(txtTimeInterval, out timeInterval) || timeInterval <= 0)
            {
                System.Windows.Forms.MessageBox.Show(MultiLanguage.GetText(LangItem.TimeIntervalFormat));
                return false;
            }

            //时间长度
            TimeType timeScaleType = (TimeType)cmbTimeScaleType.SelectedIndex;
            string txtTimeScale = this.txtTimeScale.Text;
            float timeScale;
            if (string.IsNullOrEmpty(txtTimeScale) || !float.TryParse(txtTimeScale, out timeScale) || timeScale <= 0)
            {
                System.Windows.Forms.MessageBox.Show(MultiLanguage.GetText(LangItem.TimeScaleFormat));
                return false;
            }

            // Both values are converted to whole seconds in their own units before comparing. For
            // example, an interval that works out to 60 s with a scale of 3600 s passes, the
            // reverse fails, and equal values pass.
            long timeIntervalSecond = LorravioParam.GetSecond(timeInterval, timeIntervalType);
            long timeScaleSecond = LorravioParam.GetSecond(timeScale, timeScaleType);

            if (timeScaleSecond < timeIntervalSecond)
            {
                System.Windows.Forms.MessageBox.Show(MultiLanguage.GetText(LangItem.TimeScaleAndIntervalFormat));
                return false;
            }
            //开始时间
            DateTime startTime = this.startTimeContrl.Value;
            // The start time may not be earlier than the first time in the preview data. The
            // message shows that bound.
            if (startTime < GetStartTime())
            {
                System.Windows.Forms.MessageBox.Show(string.Format(MultiLanguage.GetText(LangItem.StartTimeFormat), GetStartTime()));
                return false;
            }
            //结束时间
            DateTime endTime = this.endTimeContrl.Value;

            // The end time may not be later than the last time in the preview data. The message
            // shows that bound.
            if (endTime > GetEndTime())
            {
                System.Windows.Forms.MessageBox.Show(string.Format(MultiLanguage.GetText(LangItem.EndTimeFormat), GetEndTime()));
                return false;
            }

            // Fields are written only after every check has passed, so a failed check leaves
            // m_LorravioParam unchanged.
            m_LorravioParam.m_ReportNo = txtReportNo.Text;
            m_LorravioParam.m_Location = txtLocation.Text;
            m_LorravioParam.m_Client = txtClient.Text;
            m_LorravioParam.m_UserName = txtUserName.Text;
            m_LorravioParam.m_General = txtGeneral.Text;

            m_LorravioParam.m_Line1Type = (LineType)cmbLine1Type.SelectedIndex;
            m_LorravioParam.m_Line2Type = (LineType)cmbLine2Type.SelectedIndex;

            m_LorravioParam.m_TimeInterval = timeInterval;
            m_LorravioParam.m_TimeIntervalType = timeIntervalType;

            m_LorravioParam.m_TimeScale = timeScale;
            m_LorravioParam.m_TimeScaleType = timeScaleType;

            m_LorravioParam.m_StartTime = startTime;
            m_LorravioParam.m_EndTime = endTime;

            m_LorravioParam.m_IsTable = cbTable.IsChecked.Value;
            m_LorravioParam.m_IsHistogram = cbHistogram.IsChecked.Value;
            m_LorravioParam.m_IsGraph = cbGraph.IsChecked.Value;
            return true;
        }

        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            DoWork();
        }

        /// <summary>
        /// Follows the same path as the Preview button. The parameter object is attached to the
        /// export settings only when validation and chart export both succeed.
        /// </summary>
        public bool FillData(ExportUserSelTmpParam param)
        {
            bool isSuccess = DoWork();
            if (isSuccess)
            {
                param.m_LorravioParam = m_LorravioParam;
            }
            return isSuccess;
        }

        /// <summary>
        /// CalTableData runs after validation and before any chart is drawn. The histogram and
        /// graph charts receive the same signal list and the same maxSecond from one GetScaleData
        /// call, so their time axes match.
        /// </summary>
        private bool DoWork()
        {
            bool isSuccess = CheckAndFillParam();
            if (!isSuccess)
            {
                return false;
            }

            m_LorravioParam.CalTableData();

            RefreshScatterControl(m_LorravioParam.m_ScatterPath);


            List<Signal> lstSignal;
            float maxSecond;
            GetScaleData(out lstSignal, out maxSecond);
            RefreshHistogramOrGraphControl(m_HistogramControl, lstSignal, maxSecond, m_LorravioParam.m_HistogramPath);
            RefreshHistogramOrGraphControl(m_GraphControl, lstSignal, maxSecond, m_LorravioParam.m_GraphPath);
            return true;
        }

        /// <summary>
        /// A value of 0 means the first LineType entry, shown as BS6472. Both lines BS6472 gives
        /// the full BS6472 label, both USBM gives the USBM label, and any mix gives the two
        /// abbreviations joined with " &amp; ". This choice must stay the same as the
        /// reference-line choice in RefreshScatterControl.
        /// </summary>
        private string GetLineStringType()
        {
            string lineType = "";
            if (m_LorravioParam.m_Line1Type == 0 && m_LorravioParam.m_Line2Type == 0)
            {
                lineType = MultiLanguage.GetText(LangItem.BS6472);
            }
            else if (m_LorravioParam.m_Line1Type == LineType.USBM && m_LorravioParam.m_Line2Type == LineType.USBM)
            {
                lineType = MultiLanguage.GetText(LangItem.USBM); 
            }
            else
            {
                lineType = MultiLanguage.GetText(LangItem.BS6472Abbr)+" & "+MultiLanguage.GetText(LangItem.USBMAbbr);
            }
            return lineType;
        }

        /// <summary>
        /// Adds one scatter series per channel, where each stored point pairs a result value with
        /// its frequency. It then adds the reference-line signals, applies the chart settings and
        /// exports the image.
        /// </summary>
        private void RefreshScatterControl(string filePath)
        {
            List<Signal> lstSignal = new List<Signal>();
            foreach (WpfSignal wpfSignal in m_LorravioParam.WpfSignals)
            {
                StatSignal statSignal = StatSignal.CreateStatSignal<StatSignal>(wpfSignal.GetSignal(), wpfSignal.Direction);

                LorravioParam.SetXHZ(statSignal);
                statSignal.SetMaxMinCoordValue(1, 300);
                statSignal.ChangeSignalName("Velocity");//改信号名称显示Velocity
                statSignal.SetColor(wpfSignal.GetDirectionSignalColor());
            
                List<PPVValue> lstData= wpfSignal.GetResult();

                foreach (PPVValue v in lstData)
                {
                    // Only the value and frequency fields of each PPVValue are stored here; they
                    // become the point's two coordinates.
                    statSignal.SaveStatDataToBuffer(0, 0, v.m_Value, v.m_Freq, null, false);
                }
                lstSignal.Add(statSignal);
            }

            // Chooses the same reference lines that GetLineStringType names: BS6472 only, USBM
            // only, or both sets for a mixed selection.
            if (m_LorravioParam.m_Line1Type == 0 && m_LorravioParam.m_Line2Type == 0)
            {
                lstSignal.AddRange(m_LorravioParam.GetBs6472Signals());
            }
            else if (m_LorravioParam.m_Line1Type == LineType.USBM && m_LorravioParam.m_Line2Type == LineType.USBM)
            {
                lstSignal.AddRange(m_LorravioParam.GetUSBMSignals());
            }
            else
            {
                lstSignal.AddRange(m_LorravioParam.GetBs6472Signals());
                lstSignal.AddRange(m_LorravioParam.GetUSBMSignals());
            }           

            m_ScatterControl.SetLineType(GetLineStringType());
            m_ScatterControl.ChangeSelectLine(lstSignal, true);
            SetCommonChatXCoorMinMax(1, 100, m_ScatterControl);
            ShowYellowLinePos(m_ScatterControl);
            DisplayLengend(m_ScatterControl,true);
            SaveBitMap(m_ScatterControl, filePath);
        }

        /// <summary>
        /// Undocks the control, resizes it to 720x360 and exports it, so saved images have a fixed
        /// size whatever the on-screen size. It then restores the old size and Fill docking.
        /// Docking is set to None first so the Fill layout does not override the new width and
        /// height.
        /// </summary>
        private void SaveBitMap(CommonControl commonControl, string filePath)
        {
            int weight = commonControl.Width;
            int height = commonControl.Height;

            commonControl.Dock = System.Windows.Forms.DockStyle.None;
            commonControl.Width = 720;
            commonControl.Height = 360;
            commonControl.ExportImage.Save(filePath);
            commonControl.Width = weight;
            commonControl.Height = height;
            commonControl.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        /// <summary>
        /// Builds one time-based series per channel from the histogram data for the time-scale
        /// dates. Each point's x value is the number of seconds since m_StartTime. maxSecond is the
        /// largest x value over all channels.
        /// </summary>
        private void GetScaleData(out List<Signal> lstSignal,out float maxSecond)
        {
            lstSignal = new List<Signal>();
            maxSecond = 0;

            DateTime startTime = m_LorravioParam.m_StartTime;
            List<DateTime> lstDates = m_LorravioParam.GetTimeScaleDateList();
            foreach (WpfSignal wpfSignal in m_LorravioParam.WpfSignals)
            {
                LorravioSignal statSignal = StatSignal.CreateStatSignal<LorravioSignal>(wpfSignal.GetSignal(), wpfSignal.Direction);
                statSignal.m_TimeScale = m_LorravioParam.GetTimeScaleSecond();
                LorravioParam.SetXTime(statSignal);
                statSignal.SetMaxMinCoordValue(0, 300);
                statSignal.ChangeSignalName(wpfSignal.Direction);//改信号名称
                statSignal.SetColor(wpfSignal.GetDirectionSignalColor());
                // The series' sample time is set to the report start time, which matches the zero
                // point of the x values computed below.
                statSignal.SetSampleTime(startTime.ToBinary());
                
                List<PPVValue> lstData = wpfSignal.GetHistogramData(lstDates);

                foreach (PPVValue d in lstData)
                {
                    // For example, with a start of 10:00:00, a point at 10:05:00 gives t = 300. If
                    // no points exist, maxSecond stays 0 and the x range later becomes 0 to 0.
                    float t = (float)(d.m_Time -startTime).TotalSeconds;
                    if (t > maxSecond)
                    {
                        maxSecond = t;
                    }
                    
                    statSignal.SaveStatDataToBuffer(0, 0, d.m_Value, t, null, false);
                }

                lstSignal.Add(statSignal);
            }
        }

        /// <summary>
        /// Loads the series into the chart, applies the display commands, hides the cursor while
        /// the image is saved and then switches back to a single cursor.
        /// </summary>
        private void RefreshHistogramOrGraphControl(LorravioChart lorravioChart, List<Signal> lstSignal,float maxSecond, string filePath)
        {     
            lorravioChart.ChangeSelectLine(lstSignal, true);

            ShowYellowLinePos(lorravioChart);

            SetFenKaiDisplay(lorravioChart, true);
            // The x range runs from zero to the latest point time found by GetScaleData, so the
            // last sample sits at the right edge of the chart.
            SetCommonChatXCoorMinMax(0, maxSecond.ToDouble(), lorravioChart);
            SetXCalType(lorravioChart, CAL_TYPE_X.CAL_TYPE_X_NONE);
            ShowAllAbtime(lorravioChart, true);
            ChangeScaleType(lorravioChart, SCALE_TYPE.SCALE_TYPE_AUTO);

            DisplayLengend(lorravioChart,true);

            ChangeCursorType(lorravioChart, CURSOR_TYPE.CURSOR_TYPE_NONE);

            SaveBitMap(lorravioChart, filePath);
            ChangeCursorType(lorravioChart, CURSOR_TYPE.CURSOR_TYPE_SINGLE);
        }

        /// <summary>
        /// For each chart: clears its panel, unsubscribes ChangeTimeArea, closes the chart, then
        /// detaches and disposes its host. The date picker hosts are released in the same way. The
        /// null checks allow Dispose to run even if a chart was never created.
        /// </summary>
        public void Dispose()
        {        
            startTimeHost.Child = null;
            startTimeHost.Dispose();
            endTimeHost.Child = null;
            endTimeHost.Dispose();

            scatterPanel.Controls.Clear();
            if (m_ScatterControl != null)
            {
                var c1 = m_ScatterControl.GetChat();
                c1.ChatMaxMinChanged -= ChangeTimeArea;
                m_ScatterControl.CloseChat();
            }      
            
            scatterHost.Child = null;
            scatterHost.Dispose();

            histogramPanel.Controls.Clear();
            if (m_HistogramControl != null)
            {
                var c2 = m_HistogramControl.GetChat();
                c2.ChatMaxMinChanged -= ChangeTimeArea;
                m_HistogramControl.CloseChat();
            }
            histogramHost.Child = null;
            histogramHost.Dispose();

            graphPanel.Controls.Clear();
            if (m_GraphControl != null)
            {
                var c3 = m_GraphControl.GetChat();
                c3.ChatMaxMinChanged -= ChangeTimeArea;
                m_GraphControl.CloseChat();
            }       

            graphHost.Child = null;
            graphHost.Dispose();
     
            RemoveEvent();
        }


        /// <summary>
        /// Returns this view so that callers can place the report panel in their own layout.
        /// </summary>
        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// Shows the full date and time with seconds, edited through up-down spin buttons instead
        /// of a calendar drop-down.
        /// </summary>
        private void InitTimePicker(System.Windows.Forms.DateTimePicker dtPicker)
        {
            dtPicker.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            dtPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            dtPicker.ShowUpDown = true;
        }

        /// <summary>
        /// Item order matters: index 0 is BS6472 and index 1 is USBM, matching how LineType values
        /// are cast to and from SelectedIndex.
        /// </summary>
        private List<string> GetLineType()
        {
            return new List<string>() { MultiLanguage.GetText(LangItem.BS6472), MultiLanguage.GetText(LangItem.USBM) };
        }

        /// <summary>
        /// The time unit names come from one comma-separated localized string, and their order
        /// defines the TimeType indices used by both time combo boxes.
        /// </summary>
        private List<string> GetTimeType()
        {
            return MultiLanguage.GetText(LangItem.TimeType).Split(',').ToList();
        }


        /// <summary>
        /// Both time-range getters read m_DataPreview, so they need SetParam to have run first.
        /// </summary>
        private DateTime GetStartTime()
        {             
            return m_DataPreview.m_starttime;
        }


        private DateTime GetEndTime()
        {
            return m_DataPreview.m_endtime;
        }

        /// <summary>
        /// Sets the chart's automatic x-axis range to min through max by sending one command with
        /// both bounds.
        /// </summary>
        static private void SetCommonChatXCoorMinMax(double min, double max, CommonControl commonControl)
        {
            commonControl.GetChat().SendCmd(CmdSetXAutoScaleRange, min, max);
        }

        static private void ShowYellowLinePos(CommonControl commonControl)
        {            
            // Always sends false, so calling this helper hides the yellow line rather than showing
            // it.
            commonControl.GetChat().SendCmd(CmdSetYellowLineVisible, false, null);
        }

        /// <summary>
        /// Sends the separate-display flag; RefreshHistogramOrGraphControl passes true for both the
        /// histogram and graph charts.
        /// </summary>
        static private void SetFenKaiDisplay(CommonControl commonControl, bool isFenKai)
        {
            commonControl.GetChat().SendCmd(CmdSetFenKaiDisplay, isFenKai, null);
        }

        static private void SetXCalType(CommonControl commonControl, CAL_TYPE_X xType)
        {
            commonControl.GetChat().SendCmd(CmdChangeXCoordType, xType, null);
        }

        static private void ShowAllAbtime(CommonControl commonControl, bool isShow)
        {
            commonControl.GetChat().SendCmd(CmdShowAllAbtime, isShow, null);
        }

        /// <summary>
        /// Used to remove the cursor before an image export and to restore a single cursor
        /// afterwards.
        /// </summary>
        static private void ChangeCursorType(CommonControl commonControl, CURSOR_TYPE cursorType)
        {
            commonControl.GetChat().SendCmd(CmdChangeCursorType, cursorType, null);
        }

        static private void ChangeScaleType(CommonControl commonControl, SCALE_TYPE scaleType)
        {
            commonControl.GetChat().SendCmd(CmdChangeScaleType, scaleType, null);
        }

        /// <summary>
        /// Sends the legend visibility flag; every caller in this view passes true.
        /// </summary>
        static private void DisplayLengend(CommonControl commonControl, bool isShowLengend)
        {
            commonControl.GetChat().SendCmd(CmdDisplayLengend, isShowLengend, null);
        }
    }
}
