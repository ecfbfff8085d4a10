/*
 * Runs a chart panel that shows one display control per signal and paints them over an optional
 * background image. It keeps an alarm window, and a wave window opened on demand, in step with
 * those controls. Commands, queries, mouse and key events arrive through base-class overrides and
 * act on the list of controls. Most of them end by setting the force-draw flag and asking the
 * parent to repaint. DrawAllLine then decides whether that paint fetches new data: it always does
 * on a forced draw or in an analysis chart, and otherwise only once the display interval has
 * passed. Signal events, sync commands from other views and layout load or save all go through the
 * shared signal data manager and threshold file, which must be loaded before the controls that
 * read them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Algorithm;
using System.Windows;
using FenbeVel;
using Display;
using System.Drawing.Imaging;
using System.Windows.Threading;
using System.Xml;
using ObdeVio;
using System.Windows.Controls;

using Common;
using Point = System.Drawing.Point;

namespace ViewControl
{
    /// <summary>
    /// Most state is owned here and released in CloseChat: the line pen, the signal data manager,
    /// every display control and both windows.
    /// </summary>
    class JallaLor : Display.Chat
    {
        /// <summary>
        /// Element name for the refresh interval, used by both SaveLayOut and LoadLayOut so a saved
        /// layout reads back into the same field.
        /// </summary>
        private const string Xml_DisplayInterval = "DisplayInterval";

        /// <summary>
        /// Pen handed to every control's DrawBlueLines on each drawing pass; it is created once and
        /// disposed in CloseChat.
        /// </summary>
        private Pen m_LinePen;

        /// <summary>
        /// Holds one display control per signal, because AddController refuses a second control for
        /// a signal already listed. List order matters: hit tests return the first match, and index
        /// 0 takes the selection when a selected control is removed.
        /// </summary>
        private List<DisplayControl> m_lstDisplayControl;

        /// <summary>
        /// Set by the split-line hit-test query in Query and read by RemoveSelectControl; it stays
        /// as the last query left it, null when that query hit nothing.
        /// </summary>
        private DisplayControl m_DeleteControl;
        /// <summary>
        /// Control whose signals the wave window shows; it is cleared when that window closes, so
        /// ShowWaves stops reopening it.
        /// </summary>
        private DisplayControl m_DoubleClickControl;

        private AlarmStatusWindow m_AlarmStatusWindow;
        private WaveWindow m_WaveWindow;
        private MachineStatusView m_MachineStatusView;

        /// <summary>
        /// Seconds between live data fetches, compared with TotalSeconds in DrawAllLine; 1 by
        /// default.
        /// </summary>
        private float m_DisplayInterval;
        /// <summary>
        /// Time of the last paint that actually fetched and drew; the display interval is measured
        /// from this moment.
        /// </summary>
        private DateTime m_LastGetValueTime;
        /// <summary>
        /// When set, the next DrawAllLine fetches and draws whatever the interval, and then clears
        /// the flag.
        /// </summary>
        private bool m_IsForceDraw;//...窗口的激活，设置该控制减少

        private ThresholdFile m_File;
        private MachineStatusParam m_MachineStatusParam;
        private AlarmDataParam m_AlarmParam;

        private SignalDataMgr m_SignalDataMgr;

        /// <summary>
        /// Makes sure the analysis-mode alarm table is built only once, on the first
        /// ShowAlarmWindow.
        /// </summary>
        private bool m_InitTable;

        

        /// <summary>
        /// The force-draw flag starts true, so the first paint draws at once instead of waiting a
        /// full interval. The alarm window is created here, so construction needs a running WPF
        /// application with a main window.
        /// </summary>
        public JallaLor()
        {
            m_DisplayInterval = 1f;
            m_IsForceDraw = true;
            m_InitTable = false;

            m_AlarmParam = new AlarmDataParam();
            m_File = new ThresholdFile();
            m_MachineStatusParam = new MachineStatusParam();
            m_lstDisplayControl = new List<DisplayControl>();
            m_LinePen = new Pen(Brushes.Blue, 2.0f);

            m_LastGetValueTime = DateTime.Now;

            m_SignalDataMgr = new SignalDataMgr();

            InitAlarmWindow();
        }

        /// <summary>
        /// The alarm window is owned by the application's main window and given a max count of 10.
        /// Its title comes from the chart name, which LoadLayOut and SetChartName later refresh
        /// through ResetWindowTitle.
        /// </summary>
        private void InitAlarmWindow()
        {
            m_AlarmStatusWindow = new AlarmStatusWindow(m_AlarmParam);
            m_AlarmStatusWindow.Title = AlarmStatusWindow.GetTitle(m_MachineStatusParam.ChartName);

            m_AlarmStatusWindow.SetMaxCount(10);
            m_AlarmStatusWindow.Owner = System.Windows.Application.Current.MainWindow;
            m_AlarmStatusWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// Builds the wave window lazily, only when none exists. After it closes, the Closed
        /// handler drops the reference, so the next call builds a fresh window with the current
        /// style and title.
        /// </summary>
        private void CheckWaveWindow()
        {
            if (m_WaveWindow != null)
            {
                return ;
            }

            m_WaveWindow = new WaveWindow();
            m_WaveWindow.Title = WaveWindow.GetTitle(m_MachineStatusParam.ChartName);
            m_WaveWindow.SetStyleParamter(m_CurrentStyle);
            m_WaveWindow.Owner = System.Windows.Application.Current.MainWindow;
            m_WaveWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            m_WaveWindow.Closed += new EventHandler(m_WaveWindow_Closed);
        }

        /// <summary>
        /// Clearing the double-click control as well means later line-type changes call ShowWaves
        /// without reopening the closed window.
        /// </summary>
        private void m_WaveWindow_Closed(object sender, EventArgs e)
        {
            m_WaveWindow = null;
            m_DoubleClickControl = null;
        }
        
        /// <summary>
        /// Must run before the data manager is asked for values. The storing flag is copied from
        /// the parent, which must be a MachineStatusControl for the cast and call to work.
        /// </summary>
        public void Init(MachineStatusView view, List<Signal> lstSignal, PreviewInfo previewInfo)
        {
            m_MachineStatusView = view;
            m_SignalDataMgr.Init(lstSignal, previewInfo);

            m_MachineStatusView.SetIsStoring((m_Parent as MachineStatusControl).IsStroing());
        }

        /// <summary>
        /// The repaint goes through the parent's Invoke, so it runs on the parent's thread even
        /// when called from elsewhere; with no parent nothing happens.
        /// </summary>
        public override void RefreshChat()
        {
            if (m_Parent != null)
            {
                m_Parent.Invoke(new Action(() =>
                {
                    this.Refresh();
                }));
            }
        }

        /// <summary>
        /// Decides on each paint whether to fetch and draw. Example with an interval of 1: the last
        /// fetch was at 10.0 s, so a paint at 10.6 s gives 0.6 &lt; 1 and nothing is drawn. A paint
        /// at 11.2 s gives 1.2 ≥ 1, so data is fetched, the panel is drawn and the last-fetch time
        /// becomes 11.2 s.
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {
            DateTime dt = DateTime.Now;
            bool isgetvalue = false;
            if (m_IsForceDraw)
            {
                m_IsForceDraw = false;
                isgetvalue = true;
            }
            else
            {
                // Analysis charts fetch and draw on every paint, with no interval check.
                if (m_isAnalysisChat)
                {
                    isgetvalue = true;//...模型数据
                }
                else
                {
                    //...实时数据TR监测设备数据
                    var ts = dt - m_LastGetValueTime;
                    if (ts.TotalSeconds >= m_DisplayInterval)
                    {
                        isgetvalue = true;
                    }
                }
            }

            //get the real data
            if (!m_isAnalysisChat)
            {
                // Only live charts poll their controls for new data; analysis charts draw with
                // what they already hold.
                if (isgetvalue)
                {
                    CheckSelectSignalNewData();
                }
            }

            if (isgetvalue)
            {
                // The time is stamped only when drawing, so skipped paints don't push the next
                // fetch back.
                m_LastGetValueTime = dt;

                // With no background image the panel is cleared to the style colour. Otherwise the
                // image is scaled into a temporary bitmap the size of the chart rectangle, drawn
                // at the origin and disposed at once.
                if (m_MachineStatusParam.m_Bitmap == null)
                {
                    graph.Clear(m_CurrentStyle.ClrChartPanel);
                }
                else
                {
                    Rectangle rect = (m_Parent as MachineStatusControl).GetChartRect();
                    System.Drawing.Bitmap bm1 = new Bitmap(m_MachineStatusParam.m_Bitmap, rect.Width, rect.Height);
                    graph.DrawImage(bm1, new Point(0, 0));

                    if (bm1 != null)
                    {
                        bm1.Dispose();
                        bm1 = null;
                    }
                }

                // The title is drawn over the background. Each control then refreshes its data
                // before drawing its bar and its blue lines, so later controls in the list paint
                // over earlier ones where they overlap.
                DrawTitle(graph, m_MachineStatusParam.ChartName);

                foreach (var display in m_lstDisplayControl)
                {
                    display.RefreshData();
                    display.DrawBarControl(graph);
                    display.DrawBlueLines(graph, m_LinePen);
                }
            }
        }

        /// <summary>
        /// Centres the title horizontally at a fixed y of 6. The cast applies before the division,
        /// so both halves are whole numbers: a width of 800 and a text width of 121.4 give 400 - 60
        /// = 340. A null or empty title draws nothing.
        /// </summary>
        private void DrawTitle(Graphics g, string strTitle)
        {
            if (string.IsNullOrEmpty(strTitle))
            {
                return;
            }


            Font font = m_CurrentStyle.FontTitle;
            Brush b = new SolidBrush(m_CurrentStyle.ClrTitle);
            var sf = g.MeasureString(strTitle, font);
            int leftx = m_Parent.ClientRectangle.Width / 2 - (int)sf.Width / 2;

            g.DrawString(strTitle, font, b, new PointF(leftx, 6));
        }

        //......Function......
        #region Message
        public override bool ReceiveOperateID(Display.Command cmd)
        {
            // The selected control is looked up once, before the switch, so every alarm case edits
            // that same control. Those cases leave isdeal false, so the method returns true only
            // for the add, multi add/remove and delete signal commands.
            var selectControl = FindSelectControl();
            bool isdeal = false;
            switch (cmd.m_OperateID)
            {
                case OPID.OPID_ACT_REDRAW://WM_PAINT
                    //绘制视图
                    {
                        // A forced redraw bypasses the interval check, so the whole panel repaints
                        // with fresh data now.
                        m_IsForceDraw = true;
                        Refresh();
                    }
                    break;
                case OPID.OPID_PUBLIC_ADD_SIGNAL:
                    //...add signal
                    if (cmd.m_wParam is Signal && cmd.m_lParam is string)
                    {
                        isdeal = true;
                        Signal sig = cmd.m_wParam as Signal;
                        string runSerial = cmd.m_lParam as string;
                        // A new control gets default display settings plus the default location
                        // and size for their display type. A null result means the signal already
                        // had a control, and the selection is then left alone.
                        DisplayParam dispalyParam = new DisplayParam();
                        DisplayType dType = dispalyParam.m_DispalyType;
                        var dc = AddController(sig, runSerial, DisplayControl.GetDefaultLocation(),
                             DisplayControl.GetDefaultWidth(dType), DisplayControl.GetDefaultHeight(dType), dispalyParam);
                        if (dc != null)
                        {
                            SetSelectDisplayControl(dc);
                        }
                    }
                    break;
                case OPID.OPID_PUBLIC_ADD_DEL_MULSIGNAL:
                    {
                        isdeal = true;
                        // lParam must hold a boxed bool and wParam must map each signal to its run
                        // serial; the unboxing cast throws on any other type.
                        bool isadd = (bool)cmd.m_lParam;
                        Dictionary<Signal, string> dic = cmd.m_wParam as Dictionary<Signal, string>;
                        if (isadd)
                        {
                            // When adding, only the first newly created control is selected;
                            // signals that already had a control are skipped without notice.
                            DisplayControl firstControl = null;
                            foreach (var s in dic.Keys)
                            {
                                DisplayParam dispalyParam = new DisplayParam();
                                DisplayType dType = dispalyParam.m_DispalyType;
                                var newdc = AddController(s, dic[s], DisplayControl.GetDefaultLocation(),
                                     DisplayControl.GetDefaultWidth(dType), DisplayControl.GetDefaultHeight(dType), dispalyParam);
                                if (firstControl == null && newdc != null)
                                {
                                    firstControl = newdc;
                                }
                            }
                            if (firstControl != null)
                            {
                                SetSelectDisplayControl(firstControl);
                            }
                        }
                        else
                        {
                            // When removing, the selection moves to the first remaining control
                            // only if one of the removed controls was selected; otherwise neither
                            // the selection nor the panel is refreshed.
                            bool bIsSelect = false;
                            foreach (var s in dic.Keys)
                            {
                                if (RemoveController(s))
                                {
                                    bIsSelect = true;
                                }
                            }

                            if (bIsSelect)
                            {
                                SetSelectDisplayControl(GetFirstControl());
                            }
                        }
                        
                    }
                    break;
                case OPID.OPID_PUBLIC_DEL_SIGNAL:
                    if (cmd.m_wParam is Signal)
                    {
                        isdeal = true;
                        // Removing the control also moves the selection if the removed control
                        // held it.
                        RemoveControllerFunc(cmd.m_wParam as Signal);
                    }
                    break;
                // The alarm setters need the exact boxed types: bool for the enable flags, an int
                // ARGB colour in wParam and a double limit in lParam; unboxing to any other type
                // throws. Each edit reaches the control through ChangeDisplayParam, and nothing
                // happens when no control is selected.
                case OPID.OPID_ALARM_UP1_ENABLE:
                    if (selectControl != null)
                    {
                        selectControl.m_DisplayParam.AlarmModel.UpAlarm1 = (bool)cmd.m_wParam;
                        selectControl.ChangeDisplayParam();
                    }
                    break;
                case OPID.OPID_ALARM_UP1_VALUE:
                    if (selectControl != null)
                    {
                        selectControl.m_DisplayParam.AlarmModel.BrushForUpValue1
                            = new SolidBrush(Color.FromArgb((int)cmd.m_wParam));
                        selectControl.m_DisplayParam.AlarmModel.UpValue1 = (double)cmd.m_lParam;
                        selectControl.ChangeDisplayParam();
                    }
                    break;
                case OPID.OPID_ALARM_UP2_ENABLE:
                    if (selectControl != null)
                    {
                        selectControl.m_DisplayParam.AlarmModel.UpAlarm2 = (bool)cmd.m_wParam;
                        selectControl.ChangeDisplayParam();
                    }
                    break;
                case OPID.OPID_ALARM_UP2_VALUE:
                    if (selectControl != null)
                    {
                        selectControl.m_DisplayParam.AlarmModel.BrushForUpValue2
                            = new SolidBrush(Color.FromArgb((int)cmd.m_wParam));
                        selectControl.m_DisplayParam.AlarmModel.UpValue2 = (double)cmd.m_lParam;
                        selectControl.ChangeDisplayParam();
                    }
                    break;
                case OPID.OPID_ALARM_NORMAL:
                    if (selectControl != null)
                    {
                        selectControl.m_DisplayParam.AlarmModel.BrushForNomalValue
                            = new SolidBrush(Color.FromArgb((int)cmd.m_wParam));
                        selectControl.ChangeDisplayParam();
                    }
                    break;
                // The LOW1 ids set the fields numbered 2 and the LOW2 ids set those numbered 1.
                // Query uses the same pairing, so a value set through one id reads back through
                // the same id.
                case OPID.OPID_ALARM_LOW1_ENABLE:
                    if (selectControl != null)
                    {
                        selectControl.m_DisplayParam.AlarmModel.LowAlarm2 = (bool)cmd.m_wParam;
                        selectControl.ChangeDisplayParam();
                    }
                    break;
                case OPID.OPID_ALARM_LOW1_VALUE:
                    if (selectControl != null)
                    {
                        selectControl.m_DisplayParam.AlarmModel.BrushForLowValue2
                            = new SolidBrush(Color.FromArgb((int)cmd.m_wParam));
                        selectControl.m_DisplayParam.AlarmModel.LowValue2 = (double)cmd.m_lParam;
                        selectControl.ChangeDisplayParam();
                    }
                    break;
                case OPID.OPID_ALARM_LOW2_ENABLE:
                    if (selectControl != null)
                    {
                        selectControl.m_DisplayParam.AlarmModel.LowAlarm1 = (bool)cmd.m_wParam;
                        selectControl.ChangeDisplayParam();
                    }
                    break;
                case OPID.OPID_ALARM_LOW2_VALUE:
                    if (selectControl != null)
                    {
                        selectControl.m_DisplayParam.AlarmModel.BrushForLowValue1
                            = new SolidBrush(Color.FromArgb((int)cmd.m_wParam));
                        selectControl.m_DisplayParam.AlarmModel.LowValue1 = (double)cmd.m_lParam;
                        selectControl.ChangeDisplayParam();
                    }
                    break;
                // The two relation cases are accepted but do nothing and report false.
                case OPID.OPID_RELATION_BEFORE://...前置制图共享参数OPID_PUBLIC_PUTPARAM_INFO
                    {
                        
                    }
                    break;
                case OPID.OPID_RELATION_DELIVER://...后置制图共享参数OPID_PUBLIC_SETPARAM_INFO
                    {

                    }
                    break;
            }

            return isdeal;
        }

        public override bool Query(QueryCommand querycmd)
        {
            bool bisQuery = false;
            // Every handled case sets the flag even when nothing is selected and then answers with
            // defaults: false for enable flags, 0.0 with red for limits, and lime for the normal
            // colour.
            var selectControl = FindSelectControl();

            switch (querycmd.m_OperateID)
            {
                case OPID.OPID_CHART_GET_SIGNAL_LIST:
                    bisQuery = true;
                    // Answers with a new list of SignalInfo, one per control, in list order.
                    querycmd.m_wParam = m_lstDisplayControl.Select(s => new SignalInfo(s.GetSignal())).ToList();
                    break;
                case OPID.OPID_CHART_QUERYCHATSPLITLINE:
                    {
                        //根据点来给出是那个bar的信号
                        bisQuery = true;
                        // Hit-test query: wParam must hold a boxed Point and is replaced by a bool
                        // that tells whether a control lies under it. The hit, or null, is kept
                        // for a later RemoveSelectControl.
                        var pt = (Point)querycmd.m_wParam;
                        var selDisplayControl = FindBarControl(pt);
                        if (selDisplayControl == null)
                        {
                            querycmd.m_wParam = false;
                        }
                        else
                        {
                            querycmd.m_wParam = true;
                        }

                        m_DeleteControl = selDisplayControl;
                    }
                    break;
                case OPID.OPID_ALARM_GETUP1_ENABLE:
                    {
                        bisQuery = true;
                        if (selectControl != null)
                        {
                            querycmd.m_wParam = selectControl.m_DisplayParam.AlarmModel.UpAlarm1;
                        }
                        else
                        {
                            querycmd.m_wParam = false;
                        }
                    }
                    break;
                case OPID.OPID_ALARM_GETUP1_VALUE:
                    {
                        bisQuery = true;
                        if (selectControl != null)
                        {
                            querycmd.m_wParam = selectControl.m_DisplayParam.AlarmModel.UpValue1;
                            // Colours go back as ARGB ints, the same form the matching setters in
                            // ReceiveOperateID accept.
                            querycmd.m_lParam = selectControl.m_DisplayParam.AlarmModel.BrushForUpValue1.Color.ToArgb();
                        }
                        else
                        {
                            querycmd.m_wParam = 0.0;
                            querycmd.m_lParam = Color.Red.ToArgb();
                        }
                    }
                    break;
                case OPID.OPID_ALARM_GETUP2_ENABLE:
                    {
                        bisQuery = true;
                        if (selectControl != null)
                        {
                            querycmd.m_wParam = selectControl.m_DisplayParam.AlarmModel.UpAlarm2;
                        }
                        else
                        {
                            querycmd.m_wParam = false;
                        }
                    }
                    break;
                case OPID.OPID_ALARM_GETUP2_VALUE:
                    {
                        bisQuery = true;
                        if (selectControl != null)
                        {
                            querycmd.m_wParam = selectControl.m_DisplayParam.AlarmModel.UpValue2;
                            querycmd.m_lParam = selectControl.m_DisplayParam.AlarmModel.BrushForUpValue2.Color.ToArgb();
                        }
                        else
                        {
                            querycmd.m_wParam = 0.0;
                            querycmd.m_lParam = Color.Red.ToArgb();
                        }
                    }
                    break;
                case OPID.OPID_ALARM_GETNORMAL_VALUE:
                    {
                        bisQuery = true;
                        // The normal colour has no limit value, so wParam gets the int 0 rather
                        // than a double.
                        querycmd.m_wParam = 0;
                        if (selectControl != null)
                        {
                            querycmd.m_lParam = selectControl.m_DisplayParam.AlarmModel.BrushForNomalValue.Color.ToArgb();
                        }
                        else
                        {
                            querycmd.m_lParam = Color.Lime.ToArgb();
                        }
                    }
                    break;
                case OPID.OPID_ALARM_GETLOW1_ENABLE:
                    {
                        bisQuery = true;
                        if (selectControl != null)
                        {
                            querycmd.m_wParam = selectControl.m_DisplayParam.AlarmModel.LowAlarm2;
                        }
                        else
                        {
                            querycmd.m_wParam = false;
                        }
                    }
                    break;
                case OPID.OPID_ALARM_GETLOW1_VALUE:
                    {
                        bisQuery = true;
                        if (selectControl != null)
                        {
                            querycmd.m_wParam = selectControl.m_DisplayParam.AlarmModel.LowValue2;
                            querycmd.m_lParam = selectControl.m_DisplayParam.AlarmModel.BrushForLowValue2.Color.ToArgb();
                        }
                        else
                        {
                            querycmd.m_wParam = 0.0;
                            querycmd.m_lParam = Color.Red.ToArgb();
                        }
                    }
                    break;
                case OPID.OPID_ALARM_GETLOW2_ENABLE:
                    {
                        bisQuery = true;
                        if (selectControl != null)
                        {
                            querycmd.m_wParam = selectControl.m_DisplayParam.AlarmModel.LowAlarm1;
                        }
                        else
                        {
                            querycmd.m_wParam = false;
                        }
                    }
                    break;
                case OPID.OPID_ALARM_GETLOW2_VALUE:
                    {
                        bisQuery = true;
                        if (selectControl != null)
                        {
                            querycmd.m_wParam = selectControl.m_DisplayParam.AlarmModel.LowValue1;
                            querycmd.m_lParam = selectControl.m_DisplayParam.AlarmModel.BrushForLowValue1.Color.ToArgb();
                        }
                        else
                        {
                            querycmd.m_wParam = 0.0;
                            querycmd.m_lParam = Color.Red.ToArgb();
                        }
                    }
                    break;
            }

            return bisQuery;
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Base preparation runs first and its result is returned unchanged; everything after
            // applies only to live charts.
            bool isprep = base.PrepareSample(sampleinfo);

            if (!m_isAnalysisChat)
            {
                //...create alarm file
                m_AlarmParam.InitAlarmFile(sampleinfo.m_Dir);

                // When data is being saved, each control is switched to the active run's serial
                // number, so its records belong to the run now starting.
                if (sampleinfo.m_IsSaveData)
                {
                    var project = GetProject();
                    var run = project.GetActiveRunInfo();
                    for (int i = 0; i < m_lstDisplayControl.Count; i++)
                    {
                        m_lstDisplayControl[i].ResetRunSerialNum(run.RunSerialNumber);
                    }
                }

                // The view and window updates are queued on the alarm window's dispatcher with
                // BeginInvoke, so they run later on that window's thread and this method doesn't
                // wait for them.
                m_AlarmStatusWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    m_MachineStatusView.SetIsStoring(sampleinfo.m_IsSaveData);

                    m_AlarmStatusWindow.PrepareSample();

                }));
            }

            return isprep;
        }


        public override bool EndSample()
        {
            // Adds nothing to the base end-of-sample handling.
            bool isEndRun = base.EndSample();

            return isEndRun;
        }

        /// <summary>
        /// Handles every control's alarm event: the alarm is written to the alarm data first and
        /// then listed in the alarm window.
        /// </summary>
        private void AddAlarmItem(string channelName, float alarmValue, string alarmTime)
        {
            m_AlarmParam.WriteAllAlarmData(channelName, alarmValue, alarmTime);
            m_AlarmStatusWindow.AddItem(channelName, alarmValue, alarmTime);
        }


        /// <summary>
        /// Writes, under root, the interval, the chart parameters, one BarControl element per
        /// control in list order, then the alarm parameters, the threshold file and the signal data
        /// manager. Element names must match exactly what LoadLayOut selects, including
        /// "SignaDataMgr".
        /// </summary>
        public override void SaveLayOut(XmlElement root, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            ObdeVio.ExtFun.AddChild(root, Xml_DisplayInterval, m_DisplayInterval);
            var nodeParam = root.OwnerDocument.CreateElement("MachineStatusParam");
            m_MachineStatusParam.SaveParam(nodeParam);
            root.AppendChild(nodeParam);
            XmlElement nodeDisplays = root.OwnerDocument.CreateElement("BarControls");
            //save the control
            foreach (var control in m_lstDisplayControl)
            {
                XmlElement node = root.OwnerDocument.CreateElement("BarControl");
                control.SaveLayOut(node);
                nodeDisplays.AppendChild(node);
            }
            root.AppendChild(nodeDisplays);

            {
                XmlElement node = root.OwnerDocument.CreateElement("AlarmDataParam");
                m_AlarmParam.SaveParam(node);
                root.AppendChild(node);
            }

            {
                XmlElement node = root.OwnerDocument.CreateElement("ThresholdFile");
                m_File.SaveLayOut(node);
                root.AppendChild(node);
            }

            {
                XmlElement node = root.OwnerDocument.CreateElement("SignaDataMgr");
                m_SignalDataMgr.SaveLayOut(node);
                root.AppendChild(node);
            }
        }

        /// <summary>
        /// Reads the same elements back; a missing element leaves its part at its current values.
        /// The display controls are built last, because each is loaded against the data manager and
        /// threshold file read just above.
        /// </summary>
        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            //必须先读信号，后读制图协议文件，因为制图协议文件中保留的是信号的引用关系。

            //...read file
            float flog = 1.0f;
            ObdeVio.ExtFun.GetValue(node, Xml_DisplayInterval, ref flog);
            // A stored interval of zero or less is ignored and the current interval is kept.
            if (flog > 0.0f)
            {
                m_DisplayInterval = flog;
            }
            var nodeParam = node.SelectSingleNode("MachineStatusParam");
            if (nodeParam != null)
            {
                m_MachineStatusParam.LoadParam(nodeParam);
                // Window titles follow the loaded chart name.
                ResetWindowTitle();
            }
            var nodeAlarmParam = node.SelectSingleNode("AlarmDataParam");
            if (nodeAlarmParam != null)
            {
                m_AlarmParam.LoadParam(nodeAlarmParam);
            }
            { 
                var nodeFile = node.SelectSingleNode("ThresholdFile");
                if (nodeFile != null)
                {
                    m_File.LoadLayOut(nodeFile);
                }
            }
            {
                var nodeFile = node.SelectSingleNode("SignaDataMgr");
                if (nodeFile != null)
                {
                    m_SignalDataMgr.LoadLayOut(nodeFile);
                }
            }

            //...init display controlor
            LoadSignals(node, findsignal);
        }

        /// <summary>
        /// Controls are created only when the chart has a parent and a signal finder; otherwise the
        /// saved controls are skipped. Entries that DisplayControl.LoadLayOut returns as null are
        /// dropped, and the first control loaded becomes selected. These controls go straight to
        /// AddControllerInternal, without the duplicate check that AddController makes.
        /// </summary>
        private void LoadSignals(XmlNode node, IFindSignal findsignal) 
        {
            if (m_Parent == null)//...do not load data when editor
            {
                return;
            }

            if (findsignal == null)
            {
                return;
            }


            XmlNode nodeBars = node.SelectSingleNode("BarControls");

            if (nodeBars == null)
            {
                return;
            }
            XmlNodeList nl = nodeBars.SelectNodes("BarControl");
            if (nl == null || nl.Count == 0)
            {
                return;
            }
            DisplayControl firstControl = null;
            for (int i = 0; i < nl.Count; i++)
            {
                DisplayControl dc = DisplayControl.LoadLayOut(nl[i], m_SignalDataMgr, m_File,  findsignal, m_CurrentStyle, GetBorderBrush(), m_isAnalysisChat);
                if (dc != null)
                {
                    if (firstControl == null && dc != null)
                    {
                        firstControl = dc;
                    }
                    AddControllerInternal(dc);
                }
            }

            if (firstControl != null)
            {
                SetSelectDisplayControl(firstControl);
            }
        }
        #endregion


        //...Mouse
        #region Mouse
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            // A click on a control's red drag handle wins: that control is marked for dragging and
            // the selection is left alone. Otherwise the click always counts as handled: the
            // control under the point becomes selected and starts a move, and a click on empty
            // space clears the selection.
            bool isdeal = false;

            // Clears the flags left from a previous press, so only the control picked below can be
            // dragging or moving.
            ClearAllMouseDownStatus();

            foreach (var dc in m_lstDisplayControl)
            {
                if (dc.GetDragRedPointRectangle().Contains(point))
                {
                    isdeal = true;
                    dc.SetIsMouseDownOnRedPoint(true);
                    break;
                }
            }

            if (isdeal)
            {
                return true;
            }

            isdeal = true;
            var resControl = FindBarControl(point);
            SetSelectDisplayControl(resControl);

            if (resControl != null)
            {
                resControl.IsMouseDown = true;
                resControl.MouePoint = point;
            }

            return isdeal;
        }

        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            // The right button, the wheel and key release are not handled here; returning false
            // leaves them to the caller.
            bool isdeal = false;
            return isdeal;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            // A double-click opens the wave window only for a control that supports wave display.
            // The control is remembered so that later line-type changes can refresh the window.
            bool isdeal = false;

            var resControl = FindBarControl(point);

            if (resControl != null && resControl.IsSupportWaveShow)
            {
                isdeal = true;
                m_DoubleClickControl = resControl;
                ShowWaves();
            }

            return isdeal;
        }

        /// <summary>
        /// Shows the remembered control's signals, filtered by the chart's chosen line types. It
        /// creates the window when needed and restores it from minimised before showing and
        /// activating it.
        /// </summary>
        private void ShowWaves()
        {
            if (m_DoubleClickControl == null)
            {
                return;
            }
            //...show sig
            var sigs = m_DoubleClickControl.GetShowSignals(m_MachineStatusParam.LineTypes);
            CheckWaveWindow();
            m_WaveWindow.ShowSignals(sigs);
            m_WaveWindow.WindowState = WindowState.Normal;
            m_WaveWindow.Show();
            m_WaveWindow.Activate();
        }

        /// <summary>
        /// Called after every data fetch or clear, so an open wave window redraws from the updated
        /// data.
        /// </summary>
        private void ResetWaveWindowAreaInfo()
        {
            if (m_WaveWindow != null)
            {
                m_WaveWindow.ReShowSignal();
            }
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            // A red-handle drag wins here too: the first control flagged in LButtonDown follows
            // the point, and the panel is force-redrawn.
            bool IsDragRedPoint = false;

            foreach (var dc in m_lstDisplayControl)
            {
                if (dc.GetIsMouseDownOnRedPoint())
                {
                    dc.SetRedPoint(point);
                    dc.SetIsDragRedPoint(true);
                    IsDragRedPoint = true;
                    break;
                }
            }

            if (IsDragRedPoint)
            {
                m_IsForceDraw = true;
                Refresh();
                return true;
            }


            // Otherwise the control pressed in LButtonDown is moved, given the parent's width and
            // height. With no pressed control the move is left unhandled.
            var resControl = FindMouseDownBarControl();
            if (resControl == null)
            {
                return false;
            }

            resControl.DealMouseMove(point, m_Parent.Width, m_Parent.Height);
            m_IsForceDraw = true;
            Refresh();

            return true;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            bool isdeal = false;

            return isdeal;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            // A release always counts as handled and ends any drag or move.
            bool isdeal = true;

            ClearAllMouseDownStatus();

            return isdeal;
        }
        #endregion

        //...key
        public override bool KeyDown(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            bool isdeal = false;

            // Delete removes the selected control and refreshes the parent's tree. The key counts
            // as handled even when nothing is selected.
            if (key == System.Windows.Forms.Keys.Delete)
            {
                isdeal = true;
                var selectControl = FindSelectControl();
                if (selectControl != null)
                {
                    RemoveControllerFunc(selectControl.GetSignal());
                    (m_Parent as MachineStatusControl).RefreshTree();
                }
            }

            return isdeal;
        }

        public override bool KeyUp(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            bool isdeal = false;


            return isdeal;
        }

        //......Function......
        #region 重新加载
        /// <summary>
        /// 同步OnLine op command
        /// </summary>
        /// <param name="cmd"></param>
        public override void SyncReceiveOperateID(Command cmd)
        {
            // Handles commands sent from synced views. The data case expects a boxed float level
            // in wParam and the sending view's SignalDataMgr in lParam.
            switch (cmd.m_OperateID)
            {
                case OPID.OPID_GET_CHANEL_DATA:
                    {
                        float level = (float)cmd.m_wParam;
                        var fireGetValueMgr = (SignalDataMgr)cmd.m_lParam;
                        GetValue(level, fireGetValueMgr);
                    }
                    break;
                case OPID.OPID_CLEAR_DATA:
                    ClearValue();//...不再发送命令
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Word data is not supported; both calls report false.
        /// </summary>
        public override bool SaveWordData(string strPath) { return false; }
        public override bool LoadWordData(string strPath) { return false; }
        
        public override void CloseChat()
        {
            // The base close runs first. Removing every control also unhooks this chart from each
            // signal's events before the data manager is disposed.
            base.CloseChat();

            RemoveAllController();
            m_SignalDataMgr.Dispose();

            if (m_LinePen != null)
            {
                m_LinePen.Dispose();
                m_LinePen = null;
            }

            m_AlarmStatusWindow.Close();
            if (m_WaveWindow != null)
            {
                m_WaveWindow.Close();
            }
        }

        /// <summary>
        /// Each pass removes index 0: FirstOrDefault finds the first control with that signal,
        /// which is that very control, so the list shrinks by one on each pass and the loop ends.
        /// </summary>
        private void RemoveAllController()
        {
            while (m_lstDisplayControl.Count > 0)
            {
                RemoveController(m_lstDisplayControl[0].GetSignal());
            }
        }

        //...style
        public override void SetStyleParam(StyleParamter param)
        {
            base.SetStyleParam(param);
            ChangeStyleParam();
        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();

            ChangeStyleParam();
        }

        /// <summary>
        /// Both style entry points come here after the base updates m_CurrentStyle; every control
        /// and any open wave window take on the new style and border brush.
        /// </summary>
        private void ChangeStyleParam()
        {
            foreach (var dc in m_lstDisplayControl)
            {
                dc.ChangeStyleParam(m_CurrentStyle, GetBorderBrush());
            }

            if (m_WaveWindow != null)
            {
                m_WaveWindow.SetStyleParamter(m_CurrentStyle);
            }
        }

        private PreviewInfo GetPreviewInfo()
        {
            // Stays null when the chart has no parent.
            PreviewInfo prevInfo = null;
            if (m_Parent != null)
            {
                prevInfo = (m_Parent as MachineStatusControl).GetPreviewInfo();
            }

            return prevInfo;
        }

        private System.Drawing.Brush GetBorderBrush()
        {
            // White when there is no parent; otherwise the parent supplies the brush. It is passed
            // to controls when they are created, loaded or restyled.
            var redToLightcolor = Brushes.White;
            if (m_Parent != null)
            {
                redToLightcolor = (m_Parent as MachineStatusControl).GetBorderBrushFunc();
            }

            return redToLightcolor;
        }

        //...add control remove control
        private DisplayControl AddController(Signal signal, string runSerial, Point location, int width, int height, DisplayParam barParam)
        {
            //..is contain the control
            bool isContain = false;
            // The duplicate check compares signals with ==. A match returns null and adds nothing,
            // which every caller treats as "already shown".
            foreach (var dc in m_lstDisplayControl)
            {
                if (dc.GetSignal() == signal)
                {
                    isContain = true;
                    break;
                }
            }

            if (isContain)
            {
                return null;
            }

            //CreateControl Factory
            ContorlType contorlType = ContorlType.Threshold;
            LevelItem[] levelItems = null;
            SiganlValue signalValue = null;
            // Threshold mode, chosen by a config switch, finds the signal's threshold item by name
            // in the threshold file and passes the data manager's value object. Common mode builds
            // a control with no levels and no value object.
            if (ConfigHelper.IsMahchineStatasThresholdAnalysis)
            {
                contorlType = ContorlType.Threshold;
                ThresholdItem item;
                m_File.FindThresholdItem(signal.GetName(), out item);
                levelItems = item.LevelItems;
                signalValue = m_SignalDataMgr.GetSiganlValue(signal);
            }
            else
            {
                contorlType = ContorlType.Common;
                levelItems = null;
                signalValue = null;
            }

            // The control also gets the data manager's display data for this signal. After
            // creation the level items and default alarm settings are applied, and then the
            // control is added to the list and hooked up.
            var control = DisplayControlFactory.CreateDisplayControl(contorlType, m_CurrentStyle, GetBorderBrush(), signal, runSerial, barParam, m_SignalDataMgr.FindDispalyData(signal), location, width, height, m_isAnalysisChat, signalValue);
            control.SetLevelItems(levelItems);
            control.InitDefaultAlarmParam();
            AddControllerInternal(control);

            return control;
        }

        private void AddControllerInternal(DisplayControl displayControl)
        {
            // Unhooking first means a signal that is already hooked ends up with one set of
            // handlers, not two; removing a handler that isn't attached does nothing.
            UnRegisterSignalEvent(displayControl.GetSignal());

            // The control's alarm events reach AddAlarmItem.
            displayControl.AddAlarmItemEvent += new Action<string, float, string>(AddAlarmItem);
            m_lstDisplayControl.Add(displayControl);

            RegisterSignalEvent(displayControl.GetSignal());
        }

        private DisplayControl GetFirstControl()
        {
            DisplayControl firstControl = null;
            if (m_lstDisplayControl.Count > 0)
            {
                firstControl = m_lstDisplayControl[0];
            }

            return firstControl;
        }

        /// <summary>
        /// Clears every control's flag and then sets the given one, so only that control stays
        /// selected; null leaves none. The parent's status view is reloaded and the panel
        /// force-redrawn, so property panes follow the new selection.
        /// </summary>
        private void SetSelectDisplayControl(DisplayControl displayControl)
        {
            foreach (var dc in m_lstDisplayControl)
            {
                dc.SetSelected(false);
            }
            if (displayControl != null)
            {
                displayControl.SetSelected(true);
            }

            ReLoadMachineStatView();
            m_IsForceDraw = true;
            Refresh();
        }

        private void ReLoadMachineStatView()
        {
            if (m_Parent != null)
            {
                ((MachineStatusControl)(object)m_Parent).ReLoadMachineStatView();
            }
        }

        /// <summary>
        /// Removes the first control for the signal and reports whether it was selected, so the
        /// caller can move the selection; an unknown signal gives false. The control is unhooked
        /// from the signal and disposed, and its alarm handler is detached before it leaves the
        /// list.
        /// </summary>
        private bool RemoveController(Signal signal)
        {
            bool isselect = false;
            var cdp = m_lstDisplayControl.Where(s => s.GetSignal() == signal).FirstOrDefault();
            if (cdp != null)
            {
                isselect = cdp.IsSelected;

                UnRegisterSignalEvent(signal);
                cdp.Dispose();
                cdp.AddAlarmItemEvent -= new Action<string, float, string>(AddAlarmItem);
                m_lstDisplayControl.Remove(cdp);
            }

            return isselect;
        }

        private void RemoveControllerFunc(Signal signal)
        {
            // When a selected control is removed, the selection passes to the first remaining one,
            // which also repaints; otherwise the panel just repaints.
            bool res = RemoveController(signal);
            if (res)
            {
                SetSelectDisplayControl(GetFirstControl());
            }
            else
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            // Only asks the parent to repaint; DrawAllLine then decides whether anything is
            // fetched and drawn.
            if (m_Parent != null)
            {
                m_Parent.Refresh();
            }
        }

        private void ClearAllMouseDownStatus()
        {
            foreach (var dc in m_lstDisplayControl)
            {
                dc.SetIsMouseDownOnRedPoint(false);
                dc.IsMouseDown = false;
            }
        }

        private void CheckSelectSignalNewData()
        {
            // Each control checks its own data for new values. Called before a timed draw and
            // after a preview change.
            foreach (var dc in m_lstDisplayControl)
            {
                dc.CheckNewData();
            }
        }

        public void SetPreviewInfo()
        {
            // The preview info comes from the parent, or is null without one; the controls are
            // then rechecked against it before the repaint.
            m_SignalDataMgr.ChangePreviewInfo(GetPreviewInfo());
            CheckSelectSignalNewData();

            Refresh();
        }

        private DisplayControl FindBarControl(Point point)
        {
            DisplayControl resControl = null;
            // Returns the first control that contains the point, in list order, or null; where
            // controls overlap, the one added earlier wins.
            foreach (var dc in m_lstDisplayControl)
            {
                if (dc.IsContainThePoint(point))
                {
                    resControl = dc;
                    break;
                }
            }

            return resControl;
        }

        private DisplayControl FindMouseDownBarControl()
        {
            DisplayControl resControl = null;
            // Returns the first control still flagged from a left press, or null once LButtonUp
            // has cleared the flags.
            foreach (var dc in m_lstDisplayControl)
            {
                if (dc.IsMouseDown)
                {
                    resControl = dc;
                    break;
                }
            }

            return resControl;
        }

        private DisplayControl FindSelectControl()
        {
            DisplayControl resControl = null;
            // Returns the first selected control, or null; every getter and setter for display
            // settings goes through this.
            foreach (var dc in m_lstDisplayControl)
            {
                if (dc.IsSelected)
                {
                    resControl = dc;
                    break;
                }
            }

            return resControl;
        }

        private Algorithm.IProject GetProject()
        {
            // Requires the parent to be a MachineStatusControl; PrepareSample uses this to find
            // the active run.
            return (m_Parent as MachineStatusControl).GetMainController().GetIProject();
        }

        //...Sig
        private void UnRegisterSignalEvent(Signal signal)
        {
            if (signal != null)
            {
                // Delegates compare by target and method, so a new delegate for the same handler
                // removes the one attached earlier.
                signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(SignalStatusChanged);
                signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SignalClosed);
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(SignalDel);
            }
        }

        private void RegisterSignalEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventStatusChanged += new EventHandler<SignalEventArgs>(SignalStatusChanged);
                signal.EventSignalClosed += new EventHandler<SignalEventArgs>(SignalClosed);
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(SignalDel);
            }
        }

        private void SignalDel(object sender, SignalEventArgs e)
        {
            // Deleting, closing or switching off a signal all remove its control, moving the
            // selection if needed, and drop the signal from the data manager.
            var delSig = e.datachangesignal;
            RemoveControllerFunc(delSig);
            m_SignalDataMgr.RemoveSignal(delSig);
        }

        private void SignalClosed(object sender, SignalEventArgs e)
        {
            var delSig = e.datachangesignal;
            RemoveControllerFunc(delSig);
            m_SignalDataMgr.RemoveSignal(delSig);
        }

        private void SignalStatusChanged(object sender, SignalEventArgs e)
        {
            var changedSig = e.datachangesignal;
            // Only a change to off acts; a signal switching on is ignored here.
            bool isSigON = changedSig.IsSignalStatusON();
            if (!isSigON)
            {
                RemoveControllerFunc(changedSig);
                m_SignalDataMgr.RemoveSignal(changedSig);
            }
        }

        /// <summary>
        /// 获取间隔值
        /// </summary>
        /// <returns></returns>
        public float GetDisplayInterval()
        {
            return m_DisplayInterval;
        }
        /// <summary>
        /// 设置间隔时间值
        /// </summary>
        /// <param name="displayInterval"></param>
        public void SetDisplayInterval(float displayInterval)
        {
            m_DisplayInterval = displayInterval;

            // Restarting the clock means the new interval counts from now, not from the last
            // fetch.
            m_LastGetValueTime = DateTime.Now;
            Refresh();
        }
        /// <summary>
        /// 小数点
        /// </summary>
        /// <returns></returns>
        public int GetDigitalCount()
        {
            // The getters below read the selected control and fall back to defaults when nothing
            // is selected, here 3 digits. The setters do nothing then; otherwise they push the
            // change with ChangeDisplayParam and repaint.
            var selectControl = FindSelectControl();
            int dc = 3;
            if (selectControl != null)
            {
                dc = selectControl.m_DisplayParam.m_DigitalCount;
            }

            return dc;
        }
        /// <summary>
        /// 小数点
        /// </summary>
        /// <param name="digitalCount"></param>
        public void SetDigitalCount(int digitalCount)
        {
            var selectControl = FindSelectControl();
            if (selectControl != null)
            {
                selectControl.m_DisplayParam.m_DigitalCount = digitalCount;
                selectControl.ChangeDisplayParam();
                Refresh();
            }
        }
        /// <summary>
        /// 获取现实最大最小
        /// </summary>
        /// <returns></returns>
        public bool GetIsShowMaxMinValue()
        {
            var selectControl = FindSelectControl();
            bool isshow = false;
            if (selectControl != null)
            {
                isshow = selectControl.m_DisplayParam.m_IsShowMaxMinValue;
            }

            return isshow;
        }
        /// <summary>
        /// 是否现实最大最小
        /// </summary>
        /// <param name="isShow"></param>
        public void SetShowMaxMinValue(bool isShow)
        {
            var selectControl = FindSelectControl();
            if (selectControl != null)
            {
                selectControl.m_DisplayParam.m_IsShowMaxMinValue = isShow;
                selectControl.ChangeDisplayParam();
                Refresh();
            }
        }
        /// <summary>
        /// 是否显示坐标线 Y轴
        /// </summary>
        /// <returns></returns>
        public bool GetIsShowSetCoordinate()
        {
            var selectControl = FindSelectControl();
            bool isshow = false;
            if (selectControl != null)
            {
                isshow = selectControl.m_DisplayParam.m_IsShowSetCoordinate;
            }
            return isshow;
        }
        /// <summary>
        /// 设置是否现实坐标线 Y轴
        /// </summary>
        /// <param name="isShow"></param>
        public void SetShowSetCoordinat(bool isShow)
        {
            var selectControl = FindSelectControl();
            if (selectControl != null)
            {
                selectControl.m_DisplayParam.m_IsShowSetCoordinate = isShow;
                selectControl.ChangeDisplayParam();
                Refresh();
            }
        }
        /// <summary>
        /// 坐标线值 最小 Y轴 也是控制 创建控件控件传进来的值
        /// </summary>
        /// <returns></returns>
        public double GetMinCoordValue()
        {
            var selectControl = FindSelectControl();
            double minvale = 0.0;

            if (selectControl != null)
            {
                minvale = selectControl.m_DisplayParam.m_dMinCoordValue;
            }

            return minvale;
        }

        public void SetMinCoordValue(double minCoorValue)
        {
            var selectControl = FindSelectControl();
            if (selectControl != null)
            {
                selectControl.m_DisplayParam.m_dMinCoordValue = minCoorValue;
                selectControl.ChangeDisplayParam();
                Refresh();
            }
        }

        /// <summary>
        /// 坐标线值 最大 Y轴 也是控制 创建控件控件传进来的值
        /// </summary>
        /// <returns></returns>
        public double GetMaxCoordValue()
        {
            var selectControl = FindSelectControl();
            double maxvale = 0.0;
            if (selectControl != null)
            {
                maxvale = selectControl.m_DisplayParam.m_dMaxCoordValue;
            }

            return maxvale;
        }

        public void SetMaxCoordValue(double maxCoorValue)
        {
            var selectControl = FindSelectControl();
            if (selectControl != null)
            {
                selectControl.m_DisplayParam.m_dMaxCoordValue = maxCoorValue;
                selectControl.ChangeDisplayParam();
                Refresh();
            }
        }

        /// <summary>
        /// 视图类型 条状图 水平
        /// </summary>
        /// <returns></returns>
        public DisplayType GetDisplayType()
        {
            var selectControl = FindSelectControl();
            // Bar is reported when no control is selected.
            DisplayType dtype = DisplayType.Bar;
            if (selectControl != null)
            {
                dtype = selectControl.m_DisplayParam.m_DispalyType;
            }
            return dtype;
        }

        public void ChangeDisplayType(DisplayType displayType)
        {
            var selectControl = FindSelectControl();
            if (selectControl != null)
            {
                // The selection flag captured here is set again after the type and size change, so
                // the control keeps its selection state.
                bool isselect = selectControl.IsSelected;
                selectControl.m_DisplayParam.m_DispalyType = displayType;
                selectControl.ChangeDisplayType(displayType, true);
                // The control is resized to the default width and height for the new type, so a
                // size set earlier by hand is lost.
                selectControl.ChangeSize(DisplayControl.GetDefaultWidth(displayType), DisplayControl.GetDefaultHeight(displayType), false);
                selectControl.SetSelected(isselect);

                m_IsForceDraw = true;
                Refresh();
            }
        }

        public DisplayControl SelectControl
        {
            get
            {
                // Looked up on every read; null when nothing is selected.
                return FindSelectControl();
            }
        }

        /// <summary>
        /// 加载背景图片
        /// </summary>
        public void LoadBipmap()
        {
            try
            {
                // The dialog starts in the folder of the current image path if that folder exists,
                // else on the desktop. Any exception in the method is swallowed, which leaves the
                // image unchanged.
                var str = "";
                var strPath = m_MachineStatusParam.MachineImageFilePath;
                if (!string.IsNullOrEmpty(strPath))
                {
                    try
                    {
                        str = System.IO.Path.GetDirectoryName(strPath);
                    }
                    catch (Exception) { str = ""; }
                }
                if (string.IsNullOrEmpty(str) || !System.IO.Directory.Exists(str))
                {
                    str = ObdeVio.ValteRio.Desktop;
                }
                // The callback gets the chosen path, loads the image into the chart parameters and
                // repaints; the next drawing pass scales it to the chart area.
                FenbeVel.WpfUtil.OpenFile(34505, str, new Action<string>((A) =>
                {
                    m_MachineStatusParam.LoadBipmap(A);
                    Refresh();
                }));
            }
            catch { }
        }

        /// <summary>
        /// 界面显示的图
        /// </summary>
        /// <param name="lineType"></param>
        /// <returns></returns>
        public bool IsContainLineType(LineType lineType)
        {
            return m_MachineStatusParam.LineTypes.Contains(lineType);
        }

        public float GetLevel()
        {
            // Level stored with the chart parameters and saved with the layout.
            return m_MachineStatusParam.Level;
        }
        /// <summary>
        /// 界面显示的图.set
        /// </summary>
        /// <param name="lineType"></param>
        public void AddLineType(LineType lineType)
        {
            // ShowWaves does something only while a double-clicked control is remembered, that is,
            // while the wave window is open.
            m_MachineStatusParam.AddLineType(lineType);
            ShowWaves();
        }
        /// <summary>
        /// 界面显示的图.remove
        /// </summary>
        /// <param name="lineType"></param>
        public void RemoveLineType(LineType lineType)
        {
            // The wave window is refreshed with the narrower set of line types.
            m_MachineStatusParam.RemoveLineType(lineType);
            ShowWaves();
        }

        public void ShowAlarmWindow()
        {
            // For an analysis chart the table is built only on the first show.
            if (m_isAnalysisChat && !m_InitTable)
            {
                m_InitTable = true;

                m_AlarmStatusWindow.InitTable();
            }
            m_AlarmStatusWindow.Show();
            m_AlarmStatusWindow.Activate();
        }

        public void HideWindow()
        {
            // Hiding keeps both windows and their content, so they can be shown again.
            m_AlarmStatusWindow.Hide();
            if (m_WaveWindow != null)
            {
                m_WaveWindow.Hide();
            }
        }
        /// <summary>
        /// 工具栏“设置维修阈值”响应，加载阈值文件
        /// </summary>
        public void LoadKeyValue()
        {
            // The dialog's starting folder is chosen the same way as in LoadBipmap, from the saved
            // threshold file path.
            var str = "";
            {
                var strPath = m_MachineStatusParam.ThresholdFilePath;
                if (!string.IsNullOrEmpty(strPath))
                {
                    try
                    {
                        str = System.IO.Path.GetDirectoryName(strPath);
                    }
                    catch (Exception) { str = ""; }
                }
                if (string.IsNullOrEmpty(str) || !System.IO.Directory.Exists(str))
                {
                    str = ObdeVio.ValteRio.Desktop;
                }
            }
            var mianContoller = (m_Parent as MachineStatusControl).GetMainController();
            WpfUtil.OpenFile(4059, str, (A) =>
            {
                // The path and window titles change only when the threshold file loads.
                // ReSetUpLowValue is passed along so the controls can pick up the new levels.
                if (m_File.LoadKeyValue(A, ReSetUpLowValue))
                {
                    this.m_MachineStatusParam.ThresholdFilePath = A;
                    this.ResetWindowTitle();
                }
            });
        }
        /// <summary>
        /// 重新设定阈值
        /// </summary>
        private void ReSetUpLowValue()
        {
            // Refreshes every control's level items by looking its signal's name up again in the
            // threshold file.
            for (int i = 0; i < m_lstDisplayControl.Count; i++)
            {
                var dc = m_lstDisplayControl[i];
                Signal sig = dc.GetSignal();
                ThresholdItem item;
                m_File.FindThresholdItem(sig.GetName(), out item);
                dc.SetLevelItems(item.LevelItems);
            }
        }
        /// <summary>
        /// 删除指定信号
        /// </summary>
        public void RemoveSelectControl()
        {
            // Uses the control stored by the last hit-test query; when that query hit nothing,
            // nothing is removed.
            if (m_DeleteControl == null)
            {
                return;
            }

            RemoveControllerFunc(m_DeleteControl.GetSignal());
        }

        //主控发送命令同步
        /// <summary>
        /// 前置制图，先发送前置制图的命令，包含level值，处理Fire命令
        /// </summary>
        /// <param name="level"></param>
        public void GetValueAndFireSysEvent(float level)
        {
            // The local manager checks for new data and fetches at the level. Then, if syncing is
            // on and a handler is attached, the same level and this manager are sent, so other
            // views fetch from it in SyncReceiveOperateID.
            m_SignalDataMgr.CheckNewData();
            GetValue(level, m_SignalDataMgr);

            if (EventSendSyncViewOperate != null && m_bSendSyncView)
            {
                Command cmd = new Command(OPID.OPID_GET_CHANEL_DATA, 0, level, m_SignalDataMgr);
                EventSendSyncViewOperate(cmd, this);
            }
        }

        /// <summary>
        /// 获取数据，重新得到
        /// </summary>
        /// <param name="level"></param>
        /// <param name="fireGetValueMgr"></param>
        private void GetValue(float level, SignalDataMgr fireGetValueMgr)
        {
            // Fetches values for the level with the given manager as source: this view's own for a
            // local fetch, or the sender's for a synced one. The wave window is redrawn
            // afterwards.
            m_SignalDataMgr.GetValue(level, fireGetValueMgr);

            ResetWaveWindowAreaInfo();
        }

        /// <summary>
        /// 清除数据，发送一个Fire OPID_CLEAR_DATA命令
        /// </summary>
        public void ClearValueAndFireSysEvent()
        {
            if (!WpfUtil.WinMsgBox(34540, FenbeVel.DHMsgBoxIcon.Warning))//34540：将要清除所有的已有数据？
            {
                // Cancelling the confirmation leaves the data untouched and sends nothing.
                return;
            }
            ClearValue();

            if (EventSendSyncViewOperate != null && m_bSendSyncView)
            {
                // Receivers handle this command in SyncReceiveOperateID by its id alone; the two
                // string arguments are not read there.
                Command cmd = new Command(OPID.OPID_CLEAR_DATA, 0, "", "");
                EventSendSyncViewOperate(cmd, this);
            }
        }

        /// <summary>
        /// 清除数据，除Clear命令之外，也会调用一次
        /// </summary>
        private void ClearValue()
        {
            // Clears every signal's collected data in the manager; the wave window then redraws
            // from the emptied data.
            m_SignalDataMgr.Clear();

            ResetWaveWindowAreaInfo();
        }
        /// <summary>
        /// 图名称
        /// </summary>
        /// <returns></returns>
        public string GetChartName()
        {
            return m_MachineStatusParam.ChartName;
        }
        /// <summary>
        /// 图名称.set
        /// </summary>
        /// <param name="name"></param>
        public void SetChartName(string name)
        {
            // Renaming updates both window titles and force-redraws, so the panel title changes at
            // once.
            m_MachineStatusParam.ChartName = name;
            ResetWindowTitle();

            m_IsForceDraw = true;
            Refresh();
        }

        private void ResetWindowTitle()
        {
            var strTitle = m_MachineStatusParam.ChartName;

            // Either window may be absent; the wave window exists only between its creation and
            // its closing.
            if (m_AlarmStatusWindow != null)
            {
                m_AlarmStatusWindow.Title = AlarmStatusWindow.GetTitle(strTitle);
            }


            if (m_WaveWindow != null)
            {
                m_WaveWindow.Title = WaveWindow.GetTitle(strTitle);
            }
        }
    }
}
