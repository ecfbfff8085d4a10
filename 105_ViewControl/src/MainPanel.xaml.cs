/*
 * Shows a table of measurement channels, with one row per channel and one column per captured
 * value. It can also chart the selected channel, fit a line per channel and keep an XML layout
 * beside the active run file. SetParam must run first: it stores the signal source, project and
 * parameters, loads the saved layout in analysis mode and builds the table through RefreshUI.
 * AddValue(string) arms a 50 ms timer whose tick records a single value, or arms a second timer
 * that records an average after the averaging window, and then raises FinishGetValueEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows;
using Algorithm;
using ObdeVio;
using System.Xml;
using PreviewControl;
using System.Windows.Forms;
using Display;
using System.Windows.Forms.Integration;

namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Layout file name, placed in the active run's directory by GetLayOutFilePath.
        /// </summary>
        private const string LayOutFileName = "LoadExpritmentChat.xml";
        /// <summary>
        /// Root element name; SaveLayOut writes it and LoadLayOut looks it up, so both must match.
        /// </summary>
        private const string XML_ROOT = "LoadExpritmentChat";

        /// <summary>
        /// Set by SetParam and read throughout; in analysis mode LoadLayOut may overwrite its
        /// settings from the saved file.
        /// </summary>
        private LoadExperimentParam m_LoadExperimentParam;
        /// <summary>
        /// Table rows, rebuilt by every RefreshMeasureUI. The first channel is the reference for
        /// capture position and time, sample frequency, value count and the saved Values layout.
        /// </summary>
        private ObservableCollection<BaseChannel> m_BaseChannels;

        private IProject m_Project;
        private ILookupSignal m_ILookupSignal;//时间信号用来定位数据位置

        /// <summary>
        /// Averaging timer: its interval is set per capture to the averaging window, and it stops
        /// itself on its first tick.
        /// </summary>
        private DispatcherTimer m_Timer;

        /// <summary>
        /// Capture timer: 50 ms, armed by AddValue(string) and stopped on its first tick.
        /// </summary>
        private DispatcherTimer m_GetValueTimer;

        /// <summary>
        /// 获取值完成事件
        /// </summary>
        public event Action FinishGetValueEvent;

        /// <summary>
        /// Null until RefreshMeasureUI builds a table, and it stays null when the display type is
        /// neither Time nor YBH. Channels are only added after a table exists, so a non-empty
        /// m_BaseChannels implies a table.
        /// </summary>
        private BaseTable m_Table;

        private bool m_IsAnalysis;//记录状态分析是否为状态分析

        /// <summary>
        /// Fetched in SetParam; AddValue switches their StrainType parameter around each
        /// strain-group read.
        /// </summary>
        private List<Signal> m_lstTimeSignal;//时间信号

        private CommonPreview m_Chart;

        /// <summary>
        /// Replaced by LoadLayOut and replayed in order by RefreshAnalysisUI to rebuild value
        /// columns.
        /// </summary>
        private List<SignalValue> m_lstSaveVal;//记录计算中保存的采用值

        /// <summary>
        /// Holds at most one entry per channel match under IsSameLineRegressInfo. HuiGui adds or
        /// updates entries, HuiGuiCheXiao removes them, and LoadLayOut replaces the list's contents.
        /// </summary>
        private List<LineRegressInfo> m_lstLineRegressInfo;//保存线性回归信息，用于保存布局文件

        public MainPanel()
        {
            // InitializeComponent must come first because InitChart adds to m_Panel from the XAML.
            // The timers are created here but only started by captures.
            InitializeComponent();
            InitTimer();
            InitChart();

            InitGetValueTimer();

            this.SizeChanged += MainPanel_SizeChanged;
            // m_BaseChannels and m_lstLineRegressInfo are created once and afterwards only
            // cleared, never reassigned.
            m_BaseChannels = new ObservableCollection<BaseChannel>();
            m_lstSaveVal = new List<SignalValue>();
            m_lstLineRegressInfo = new List<LineRegressInfo>();
        }

        private void InitChart()
        {
            m_Chart = new CommonPreview();
            // The chart is a Windows Forms control docked to fill m_Panel.
            m_Chart.Dock = DockStyle.Fill;
            m_Chart.InitChat(null);
            m_Panel.Controls.Add(m_Chart);
        }

        private void InitTimer()
        {
            m_Timer = new DispatcherTimer();
            m_Timer.Tick += m_Timer_Tick;
        }

        private void InitGetValueTimer()
        {
            m_GetValueTimer = new DispatcherTimer();
            m_GetValueTimer.Interval = TimeSpan.FromMilliseconds(50);
            m_GetValueTimer.Tick += m_GetValueTimer_Tick;
        }

        /// <summary>
        /// Asks the signal source for all signals whose type ids are in lstId; m_ILookupSignal must
        /// already be set by SetParam.
        /// </summary>
        private List<Signal> GetSignal(List<int> lstId)
        {
            List<Signal> lstSignal = new List<Signal>();
            m_ILookupSignal.FindSignal(lstId, ref lstSignal, true, false);
            return lstSignal;
        }

        public void SetParam(ILookupSignal ilookUpSignal, IProject iProject,LoadExperimentParam loadParam, bool isAnalysis)
        {
            m_ILookupSignal = ilookUpSignal;
            m_Project = iProject;
            m_LoadExperimentParam = loadParam;

            m_IsAnalysis = isAnalysis;

            // These time signals are the ones AddValue tags with a StrainType before strain reads.
            m_lstTimeSignal = GetSignal(new List<int>{(int)ENUMStateSignalType.SIGNALTYPE_TIME});//时间

            RemoveEvent();
            // Loading comes before RefreshUI because RefreshAnalysisUI builds the table from the
            // loaded parameters and replays the saved values and regression entries read from the
            // layout.
            if(m_IsAnalysis)
            {
                LoadLayOut();//加载布局文件，优先于RefreshUI();
            }
            RefreshUI();
            AddEvent();
        }

        /// <summary>
        /// Both branches rebuild the table, and analysis also replays saved state. Column widths
        /// are recomputed last, once the table exists.
        /// </summary>
        public void RefreshUI()
        {
            if(m_IsAnalysis)
            {
                RefreshAnalysisUI();
            }
            else
            {
                RefreshMeasureUI();
            }
            ResetColumnWidth();
        }

        private void RefreshMeasureUI()
        {
            // The old table and channels are disposed first, so every refresh starts with no
            // captured value columns.
            DisposeCurrentTable();
            DisposeChannels();

            DisplayDataType dataType = m_LoadExperimentParam.m_DisplayDataType;

            BaseTable table = null;
            if(dataType == DisplayDataType.Time)
            {
                table = new TimeTable();
            }
            else if(dataType == DisplayDataType.YBH)
            {
                table = new YBHTable();
            }

            // An unhandled display type leaves an empty panel: no table, no channels, and m_Table
            // null.
            if (table == null)
            {
                return;
            }

            table.SetParam(m_LoadExperimentParam, m_IsAnalysis);
            // The table gets the panel width here and again on every SizeChanged.
            table.m_MainPannelWidth = this.ActualWidth;

            NameType nameType = m_LoadExperimentParam.m_NameType;

            if(dataType == DisplayDataType.Time)
            {
                List<Signal> lstStateSignal = GetSignal(new List<int> { (int)ENUMStateSignalType.SIGNALTYPE_TIME }); 
                foreach (Signal stateSignal in lstStateSignal)
                {
                    BaseChannel channel = new BaseChannel(stateSignal, nameType);
                    m_BaseChannels.Add(channel);
                }
            }
            else if(dataType == DisplayDataType.YBH)
            {
                List<Signal> lstYBHSignal = GetSignal(new List<int> { (int)ENUMStateSignalType.SIGNALTYPE_YBH }); 
                foreach (Signal ybhSignal in lstYBHSignal)
                {
                    YBHChannel ybhChn = new YBHChannel(ybhSignal, nameType);
                    m_BaseChannels.Add(ybhChn);
                }

                // For single-gauge strain in YBH mode, each time signal that feeds no rosette gets
                // two StrainChannel rows, the true-flag one first. Example: three time signals,
                // two of which are sources of one YBH signal, give one YBH row plus two strain
                // rows.
                if(m_LoadExperimentParam.m_IsSignlePianYBH)
                {
                    List<Signal> lstStateSignal = GetSignal(new List<int> { (int)ENUMStateSignalType.SIGNALTYPE_TIME }); 
                    foreach (Signal stateSignal in lstStateSignal)
                    {
                        bool isYBHSource = false;
                        foreach (Signal ybhSignal in lstYBHSignal)
                        {
                            List<Signal> lstSourceSignal = ybhSignal.GetSourceSignals();
                            if (lstSourceSignal.Contains(stateSignal))
                            {
                                isYBHSource = true;
                                break;
                            }
                        }

                        if (!isYBHSource)//不是应变花信号的源信号
                        {
                            StrainChannel yingLiChannel = new StrainChannel(stateSignal, nameType, true);
                            m_BaseChannels.Add(yingLiChannel);
                            StrainChannel jiZhunchannel = new StrainChannel(stateSignal, nameType, false);
                            m_BaseChannels.Add(jiZhunchannel);
                        }
                    }
                }
            } 

            // m_Table is assigned before ChangeSelectLine, which returns at once while m_Table is
            // null.
            m_Table = table;

            ChangeSelectLine();

            table.SetDataSource(m_BaseChannels);
            // DisposeCurrentTable removes this handler before it disposes the table.
            table.SelectionChanged += ChangeSelectLine;

            this.m_ScrollViewer.Content = table;
        }

        private void RefreshAnalysisUI()
        {
            RefreshMeasureUI();

            // Each saved capture is replayed through the same path as a live one, in saved order,
            // so the columns come back in their original sequence.
            foreach(SignalValue signalVal in m_lstSaveVal)
            {
                bool isAve = signalVal.m_IsAve;
                string statSampeStatus = signalVal.SampleStatus;
                string getValueTime = signalVal.GetValueTime;
                long pos = signalVal.m_DataPos;
                long aveCount = signalVal.m_AveCount;
                
                AddValue(isAve, aveCount, pos, statSampeStatus, getValueTime);
            }

            // Each saved fit goes to the first channel whose regression info matches. Entries that
            // match no channel stay in the list and are still saved.
            foreach(LineRegressInfo info in m_lstLineRegressInfo)
            {
                foreach(BaseChannel chn in m_BaseChannels)
                {
                    if(LineRegressInfo.IsSameLineRegressInfo(info, chn.GetLineRegressInfo()))
                    {
                        chn.LineRegress(info.m_Slop, info.m_Intercept);
                        break;
                    }
                }
            }
        }

        private void AddEvent()
        {
        }

        private void RemoveEvent()
        {
        }

        /// <summary>
        /// 线性回归
        /// </summary>
        public void HuiGui()
        {
            // m_Table must exist; a warning message is shown when no row is selected.
            BaseChannel chn = m_Table.GetSelectChannel();
            if(chn == null)
            {
                ShowMessage.WinMsgBox(33186, MessageBoxIcon.Warning);
                return;
            }

            LineRegressWindow win = new LineRegressWindow();
            win.Owner = System.Windows.Application.Current.MainWindow;
            win.SetParam(chn);
            // ShowDialog blocks until the window closes, and the channel's regression info is read
            // afterwards. The list therefore records whatever the channel then holds, whether or
            // not the dialog changed it.
            win.ShowDialog();

            bool find = false;
            LineRegressInfo info = chn.GetLineRegressInfo();
            LineRegressInfo exsitInfo = null;
            foreach(LineRegressInfo tmpInfo in m_lstLineRegressInfo)
            {
                if (LineRegressInfo.IsSameLineRegressInfo(info, tmpInfo))
                {
                    find = true;
                    exsitInfo = tmpInfo;
                    break;
                }
            }

            // Upsert: an unmatched info is added, while a matching entry only gets its slope and
            // intercept copied, keeping at most one entry per match.
            if(!find)
            {
                m_lstLineRegressInfo.Add(info);
            }
            else
            {
                exsitInfo.m_Slop = info.m_Slop;
                exsitInfo.m_Intercept = info.m_Intercept;
            }
        }

        /// <summary>
        /// 撤销回归
        /// </summary>
        public void HuiGuiCheXiao()
        {
            BaseChannel chn = m_Table.GetSelectChannel();
            if (chn == null)
            {
                ShowMessage.WinMsgBox(33186, MessageBoxIcon.Warning);
                return;
            }

            // The channel is reset before its info is read, and the list entry is found by
            // matching that info.
            chn.HuiGuiCheXiao();
            LineRegressInfo info = chn.GetLineRegressInfo();
            foreach(LineRegressInfo tmpInfo in m_lstLineRegressInfo)
            {
                if(LineRegressInfo.IsSameLineRegressInfo(info, tmpInfo))
                {
                    // The loop breaks right after Remove, since continuing a foreach over a list
                    // that has just been modified would throw.
                    m_lstLineRegressInfo.Remove(tmpInfo);
                    break;
                }
            }

            // The information message appears even when no saved entry matched.
            ShowMessage.WinMsgBox(33187, MessageBoxIcon.Information);
        }

        public void AddValue(string strSampleStatus)
        {
            if(m_BaseChannels.Count == 0)
                return;

            // isAve here is m_IsSignleSample. When it is true the capture tick records a single
            // value; otherwise the tick schedules an average (see m_GetValueTimer_Tick).
            bool isAve = m_LoadExperimentParam.m_IsSignleSample;//是否为均值或单一采值
            BaseChannel chn = m_BaseChannels[0];

            string getValueTime = "";
            long pos = 0;
            // Position and time are taken from the first channel at the moment of the request and
            // carried in the tag, so the delayed read uses this position for every channel.
            chn.GetCurrentPosAndTime(out pos, out getValueTime);

            TimerTag timerTag = new TimerTag(
                        strSampleStatus, pos,
                        getValueTime, isAve,
                        m_LoadExperimentParam.m_AveCount);

            // The tag is the only link between the request and the tick.
            m_GetValueTimer.Tag = timerTag;
            m_GetValueTimer.Start();
        }


        /// <summary>
        /// 用于获取当前值的
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_GetValueTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire only once.
            m_GetValueTimer.Stop();
            TimerTag timerTag = m_GetValueTimer.Tag as TimerTag;

            bool isAve = timerTag.m_IsAve;
            long valuePos = timerTag.m_GetValuePos;
            string statSampeStatus = timerTag.m_SampleStatus;
            string getValueTime = timerTag.m_GetValueTime;

            // A true flag from AddValue(string) means a single value: it is recorded at the stored
            // position and completion is signalled.
            if (isAve)
            {
                AddValue(false, 0, valuePos,
                    statSampeStatus, getValueTime);

                FireFinishGetValueEvent();
            }
            else
            {
                // Otherwise the code waits out the averaging window, aveCount samples at the first
                // channel's rate, in milliseconds. Example: aveCount 2000 at 1000 Hz gives 2000
                // ms. The new tag carries true, so m_Timer_Tick averages.
                long aveCount = timerTag.m_AveCount;

                TimerTag tag = new TimerTag(statSampeStatus, valuePos, getValueTime, true, aveCount);
                float time = aveCount / m_BaseChannels[0].GetSampleFreq() * 1000;
                m_Timer.Tag = tag;
                m_Timer.Interval = TimeSpan.FromMilliseconds(time);
                m_Timer.Start();
            }
        }

        /// <summary>
        /// 用于获取均值的
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_Timer_Tick(object sender, EventArgs e)
        {
            m_Timer.Stop();
            TimerTag timerTag = m_Timer.Tag as TimerTag;
            // The averaged value uses the original request's position and time, not the moment the
            // timer fired.
            AddValue(true, timerTag.m_AveCount, timerTag.m_GetValuePos,
                                        timerTag.m_SampleStatus, timerTag.m_GetValueTime);
            FireFinishGetValueEvent();
        }

        private void AddValue(bool isAve, long aveCount, long getValuePos, string strSampleStatus, string getValueTime)
        {
            // Channels are split into stress StrainChannels (m_IsYingLi), reference StrainChannels
            // and all others, and they are read in that order.
            List<BaseChannel> lstYingLiChn = new List<BaseChannel>();
            List<BaseChannel> lstJiZhunChn = new List<BaseChannel>();
            List<BaseChannel> lstOtherChn = new List<BaseChannel>();

            foreach (BaseChannel chn in m_BaseChannels)
            {
                if (chn is StrainChannel)
                {
                    StrainChannel yingLiChn = chn as StrainChannel;
                    if (yingLiChn.m_IsYingLi)
                    {
                        lstYingLiChn.Add(chn);
                    }
                    else
                    {
                        lstJiZhunChn.Add(chn);
                    }
                }
                else
                {
                    lstOtherChn.Add(chn);
                }
            }

            //先加载应力通道
            if (lstYingLiChn.Count > 0)
            {
                // StrainType on every time signal is set to 1 while the stress group reads and to
                // 0 while the reference group reads, and it is returned to 0xff after each. The
                // other channels therefore read with 0xff.
                foreach (Signal signal in m_lstTimeSignal)
                {
                    signal.SetParamValue("StrainType", (byte)1);
                }

                AddValue(lstYingLiChn, isAve, getValuePos, aveCount,
                                    strSampleStatus, getValueTime);

                foreach (Signal signal in m_lstTimeSignal)
                {
                    signal.SetParamValue("StrainType", (byte)0xff);
                }
            }

            if (lstJiZhunChn.Count > 0)//再加载基准通道
            {
                foreach (Signal signal in m_lstTimeSignal)
                {
                    signal.SetParamValue("StrainType", (byte)0);
                }

                AddValue(lstJiZhunChn, isAve, getValuePos, aveCount,
                                    strSampleStatus, getValueTime);

                foreach (Signal signal in m_lstTimeSignal)
                {
                    signal.SetParamValue("StrainType", (byte)0xff);
                }
            }

            AddValue(lstOtherChn, isAve, getValuePos, aveCount, strSampleStatus, getValueTime);

            // The new column's count is taken from the first channel's value list, so all channels
            // are expected to grow in step.
            if (m_BaseChannels.Count > 0)
                m_Table.AddColumn(strSampleStatus, getValueTime, m_BaseChannels[0].SignalValues.Count);
        }

        private void AddValue(List<BaseChannel> lstChn, bool isAve, long getValuePos, long aveCount, string strSampleStatus, string getValueTime)
        {
            // Averaged reads pass aveCount to the channel; single reads use the overload without
            // it.
            if (isAve)//取均值
            {
                foreach (BaseChannel chn in lstChn)
                {
                    chn.AddValue(getValuePos, aveCount, strSampleStatus, getValueTime);
                }
            }
            else
            {
                foreach (BaseChannel chn in lstChn)
                {
                    chn.AddValue(getValuePos, strSampleStatus, getValueTime);
                }
            }
        }

        private void FireFinishGetValueEvent()
        {
            // Raises FinishGetValueEvent only when a handler is attached.
            if (FinishGetValueEvent != null)
            {
                FinishGetValueEvent();
            }
        }

        private void MainPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the table's copy of the panel width current before the columns are recomputed.
            if(m_Table != null)
                m_Table.m_MainPannelWidth = this.ActualWidth;
            ResetColumnWidth();
        }

        private void ResetColumnWidth()
        {
            if (m_Table != null)
                m_Table.ResetColumnWidth();
        }

        /// <summary>
        /// 改变MainPannel中的数值数据类型（有效位数，小数位数）
        /// </summary>
        public void ChangeModifyDataType()
        {
            // Nothing else changes here; only the column widths are recomputed.
            ResetColumnWidth();
        }

        public void SwitchName()
        {
            foreach (BaseChannel chn in m_BaseChannels)
            {
                // Each channel switches to the name type currently in m_LoadExperimentParam, so
                // the caller updates that parameter first.
                chn.ChangeNameType(m_LoadExperimentParam.m_NameType);
            }
        }

        public void SetStyleParamter(StyleParamter param)
        {
            // The style is set on the chart's inner chart and reapplied, then the host control is
            // redrawn.
            m_Chart.GetChat().SetStyleParam(param);
            m_Chart.GetChat().ReSetStyleParam();
            m_Chart.Refresh();

            FenbeVel.ElriTix.GetColorBrush(param.ClrChartPanel);
            FenbeVel.ElriTix.GetColorBrush(param.ClrTitle);
        }

        /// <summary>
        /// 改变选中的线条
        /// </summary>
        public void ChangeSelectLine()
        {
            if (m_Table == null || m_BaseChannels.Count == 0)
                return;

            // Default layout: the table row fills, the chart row is auto-sized, and the splitter
            // and chart host are hidden. The branch below changes this to an even split when lines
            // are shown.
            m_FirstRow.Height = new GridLength(1, GridUnitType.Star);
            m_ThirdRow.Height = new GridLength(1, GridUnitType.Auto);

            m_GridSplitter.Visibility = m_Host.Visibility = System.Windows.Visibility.Collapsed;

            if (m_LoadExperimentParam.m_IsShowLine)//显示选中的曲线
            {
                m_FirstRow.Height = new GridLength(0.5, GridUnitType.Star);
                m_ThirdRow.Height = new GridLength(0.5, GridUnitType.Star);

                m_GridSplitter.Visibility = m_Host.Visibility = System.Windows.Visibility.Visible;

                BaseChannel chn = m_Table.GetSelectChannel();
                // With no selection the first channel is charted.
                if (chn == null)
                    chn = m_BaseChannels[0];

                //先使用源信号
                if (m_LoadExperimentParam.m_IsShowSourcData)
                {
                    m_Chart.ChangeSelectLine(chn.GetSourceSignal(), false);
                }
                else
                {
                    m_Chart.ChangeSelectLine(chn.GetStatSignal(), true);
                }
                // After the line changes, the chart's cursor type is set and statistic-value
                // adding is turned off.
                ExtFun.SendCmd(m_Chart.GetChat(), (int)enumCallBackID.iID_SET_CURSOR_LINE_TYPE, CURSOR_TYPE.LOC_PER, null);
                ExtFun.SendCmd(m_Chart.GetChat(), (int)enumCallBackID.iID_SET_ADD_STAT_VALUE, false, null);
            }
        }

        #region

        /// <summary>
        /// 按列输入保存数据，取值为列值的范围
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool SaveData(string fileName)
        {
            // Delegates to the current table, which must exist.
            return m_Table.SaveData(fileName);
        }

        #endregion

        private void DisposeCurrentTable()
        {
            // Does nothing when there is no table, so it can be called repeatedly.
            if (m_Table != null)
            {
                m_ScrollViewer.Content = null;
                m_Table.SelectionChanged -= ChangeSelectLine;
                m_Table.Dispose();
                m_Table = null;
            }
        }

        private void DisposeGetValueTimer()
        {
            if (m_GetValueTimer != null)
            {
                // The timers are unhooked and stopped but kept, so no tick handler runs after
                // disposal.
                m_GetValueTimer.Tick -= m_GetValueTimer_Tick;
                m_GetValueTimer.Stop();
            }
        }

        private void DisposeTimer()
        {
            if (m_Timer != null)
            {
                m_Timer.Tick -= m_Timer_Tick;
                m_Timer.Stop();
            }
        }

        private void DisposeChannels()
        {
            // Channels are disposed before the collection is cleared.
            foreach (BaseChannel chn in m_BaseChannels)
            {
                chn.Dispose();
            }
            m_BaseChannels.Clear();
        }

        public void Dispose()
        {
            // The chart is closed and cleared, so methods that use m_Chart must not be called
            // after Dispose.
            if (m_Chart != null)
            {
                m_Chart.CloseChat();
                m_Chart = null;
            }

            DisposeCurrentTable();
            DisposeTimer();
            DisposeGetValueTimer();
            DisposeChannels();

            RemoveEvent();
        }

        private bool GetLayOutFilePath(out string filePath)
        {
            bool exist = false;
            filePath = "";
            // True only when a project exists, its active run has a path and that path's directory
            // exists; the file itself need not exist. A run file in directory R gives R combined
            // with LayOutFileName.
            if (m_Project != null)
            {
                RunInfo info = m_Project.GetActiveRunInfo();
                string runFilePath = info.RunPath;
                if (!String.IsNullOrEmpty(runFilePath))
                {
                    string dirPath = Path.GetDirectoryName(runFilePath);
                    if (Directory.Exists(dirPath))
                    {
                        filePath = Path.Combine(dirPath, LayOutFileName);
                        exist = true;
                    }
                }
            }

            return exist;
        }

        /// <summary>
        /// 保存布局文件
        /// </summary>
        public void SaveLayOut()
        {
            string filePath;
            bool exist = GetLayOutFilePath(out filePath);
            if (!exist)
                return;
            // An existing file is deleted and a fresh document is written; when no run directory
            // resolves, nothing is written.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            XmlElement element;
            XmlDocument doc = Utility.NewXmlDoc(XML_ROOT, out element);

            SaveLayOut(element);

            doc.Save(filePath);
        }

        private void SaveLayOut(XmlElement elment)
        {
            XmlElement temp = elment.OwnerDocument.CreateElement("LoadExperimentParam");
            m_LoadExperimentParam.SaveLayOut(temp);
            elment.AppendChild(temp);

            // Values are saved from the first channel only, and only when channels exist;
            // regression entries are saved only when any exist.
            if (m_BaseChannels.Count > 0)
            {
                XmlElement values = elment.OwnerDocument.CreateElement("Values");
                m_BaseChannels[0].SaveGetValueLayOut(values);
                elment.AppendChild(values);
            }

            if (m_lstLineRegressInfo.Count > 0)
            {
                XmlElement xml = elment.OwnerDocument.CreateElement("LineRegressInfos");
                foreach (LineRegressInfo info in m_lstLineRegressInfo)
                {
                    XmlElement tmpElement = elment.OwnerDocument.CreateElement("LineRegressInfo");
                    info.SaveLayOut(tmpElement);
                    xml.AppendChild(tmpElement);
                }
                elment.AppendChild(xml);
            }
        }

        /// <summary>
        /// If the path, file or root node is missing, nothing is changed. Saved fits replace the
        /// current list.
        /// </summary>
        private void LoadLayOut()
        {
            string filePath;
            bool exist = GetLayOutFilePath(out filePath);
            if (!exist)
                return;

            if (!File.Exists(filePath))
            {
                return;
            }

            XmlNode node = Utility.GetXmlNode(filePath, XML_ROOT);
            if (node == null)
            {
                return;
            }

            XmlNode tmpNode;

            // Each section is optional, and a missing one leaves the current state as it is,
            // except for the regression entries below.
            tmpNode = node.SelectSingleNode("LoadExperimentParam");
            if (tmpNode != null)
            {
                m_LoadExperimentParam.LoadLayOut(tmpNode);
            }

            tmpNode = node.SelectSingleNode("Values");
            if (tmpNode != null)
            {
                m_lstSaveVal = BaseChannel.LoadGetValueLayOut(tmpNode);
            }

            // Regression entries are cleared even when there is no LineRegressInfos node, so a
            // layout without that node leaves none.
            m_lstLineRegressInfo.Clear();
            tmpNode = node.SelectSingleNode("LineRegressInfos");
            if (tmpNode != null)
            {
                XmlNodeList lstInfoNode = tmpNode.SelectNodes("LineRegressInfo");
                for (int i = 0; i < lstInfoNode.Count; i++)
                {
                    LineRegressInfo info = new LineRegressInfo();
                    info.LoadLayOut(lstInfoNode[i]);
                    m_lstLineRegressInfo.Add(info);
                }
            }
        }
    }
}
