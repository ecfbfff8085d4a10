/*
 * Steps a PWM output channel through a per-channel table of gears, each with a duty ratio and a
 * dwell time. SetParam loads saved gear tables from the config XML and lists the PWM signals in
 * the combo box. It then marks the gear matching the hardware's current duty and starts a
 * three-second refresh timer. Clicking a gear sets it as the target, and a background thread
 * advances gear by gear, writing each duty and sleeping its time. Stop, or an alarm during
 * sampling, jumps straight to gear 0, and both sides share the gear indices under m_SwitchLock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml;
using System.Collections.ObjectModel;
using Channel;
using DisplayCommon;
using ObdeVio;
using Algorithm;
using Common;

namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        public const string LayOutFileName = "ScaleCliqueChat.xml";
        /// <summary>
        /// Full path of the gear-table file in the configuration directory, used by both SaveLayOut
        /// and LoadLayOut.
        /// </summary>
        public static readonly string ScaleCliqueChatConfigPath = System.IO.Path.Combine(Utility.CfgDir, LayOutFileName);
        private const string XML_ScaleCliqueChat = "ScaleCliqueChat";
        private const string XML_ChnGearItems = "ChnGearItems";
        private const string XML_ChnGear = "ChnGear";

        #region 成员变量
        //定时器
        private DispatcherTimer m_RefreshTimer;

        private IMainController m_MainController;   //主控制器
        private IHardWareCtrl m_HardWareCtrl;       //硬件控制器
        private Thread m_Thread;    //工作线程
        private bool m_IsAnalysis;  //是否是分析
        /// <summary>
        /// Channel ID list supplied by the caller and edited in place. This panel adds its selected
        /// channel and removes it on reselection or Dispose, and InitChannel hides channels listed
        /// here.
        /// </summary>
        private List<int> m_lstSelectIndex; //存选中通道
        private List<ChnGear> m_lstChnGear = new List<ChnGear>();
        private WPFParam m_SelectPWMParam;  //选择的PWM
        private ObservableCollection<WPFParam> m_lstWPFChannel = new ObservableCollection<WPFParam>();  //boback编码器通道列表
        private IWriteIO m_IWriteIO;
        /// <summary>
        /// -1 means nothing selected yet. InitChannel lets this one channel through even though its
        /// ID is in m_lstSelectIndex.
        /// </summary>
        private int m_LastSelectChnId = -1; // 上一次选择的通道ID
        private ChnGear m_SelectChnGear;  //当前选择的Gear
        /// <summary>
        /// Set once an alarm has forced gear 0 in the current sampling run, so that response fires
        /// only once; PrepareSample clears it.
        /// </summary>
        private bool m_bIsSetAlarm; //是否设置报警
        /// <summary>
        /// True while the switching thread runs, and the refresh timer skips its reads meanwhile.
        /// </summary>
        private bool m_bIsSwitching;   //是否在切换中
        /// <summary>
        /// Guards m_CurrentGear, m_NextGear and the gear brushes between the switching thread and
        /// SetFirstGear on the UI thread.
        /// </summary>
        private readonly object m_SwitchLock = new object();  //切换与第一档之间的同步
        #endregion

        public MainPanel()
        {
            this.InitializeComponent();

            // Combo items are WPFParam objects, shown by their ChannelName.
            cbChn.DisplayMemberPath = "ChannelName";
        }

        public void SetParam(IMainController mianController, bool isAnalysis, List<int> selectIndex)
        {
            m_MainController = mianController;
            m_HardWareCtrl = m_MainController.GetHardWareCtrl();
            m_IWriteIO = m_MainController.GetHardWareCtrl();
            m_IsAnalysis = isAnalysis;
            m_lstSelectIndex = selectIndex;

            // Gear buttons and channel controls start disabled when sampling is already running.
            if (m_MainController.IsSampling())
            {
                SetControlStatus(false);
            }
            else
            {
                SetControlStatus(true);
            }

            // Gear tables must be loaded before InitChannel, so loaded tables are reused and only
            // channels without one get a fresh ChnGear.
            LoadLayOut();
            InitChannel();

            if (m_lstWPFChannel.Count > 0)
            {
                // Selecting the first entry raises cbChn_SelectionChanged, which sets
                // m_SelectPWMParam and m_SelectChnGear for SetCurrentGear.
                cbChn.SelectedIndex = 0;
            }

            SetCurrentGear(); 

            CreateTimer();
        }

        private void SetCurrentGear()  //设置数据
        {
            if (m_SelectPWMParam == null)
            {
                return;
            }

            Signal signal = m_SelectPWMParam.m_Signal;
            SignalAttri daqChnInfo = signal.GetAttri();
            float dutyValue;
            // Reads the duty ratio currently set on the selected hardware channel.
            m_IWriteIO.GetPWMChnDutyValue(daqChnInfo.m_MachineID, daqChnInfo.m_MachineIP, daqChnInfo.m_MacChnID, out dutyValue);
            tbDutyRatio.Text = dutyValue.ToString();

            // Marks the first gear whose duty ratio equals the read value exactly as both current
            // and target. A read of 40 marks the gear set to 40, and if no gear matches, the gear
            // state is left as it was.
            foreach (WpfGear item in m_SelectChnGear.m_GearItems)
            {
                if (item.DutyRatio == dutyValue)
                {
                    m_SelectChnGear.m_CurrentGear = m_SelectChnGear.m_NextGear = item.Id;
                    item.IsShow = Visibility.Collapsed;
                    item.CurrentStatus = WpfGear.GreenBrush;
                    break;
                }
            }
        }

        /// <summary>
        /// 创建定时器
        /// </summary>
        private void CreateTimer()
        {
            m_RefreshTimer = new DispatcherTimer();
            // Each tick refreshes the shown duty from the hardware. The timer runs only while not
            // sampling.
            m_RefreshTimer.Interval = TimeSpan.FromSeconds(3);
            m_RefreshTimer.Tick += new EventHandler(m_RefreshTimer_Tick);

            if (m_MainController.IsSampling())
            {
                m_RefreshTimer.Stop();
            }
            else
            {
                m_RefreshTimer.Start();
            }
        }

        /// <summary>
        /// 刷新PWM数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_RefreshTimer_Tick(object sender, EventArgs e)
        {
            // No hardware read happens while a switch is in progress, with no selected channel, or
            // during sampling.
            if(m_bIsSwitching)
            {
                return;
            }

            if(m_SelectPWMParam == null)
            {
                return;
            }

            if (m_MainController.IsSampling())
            {
                return;
            }

            this.Dispatcher.Invoke(new Action(() => 
            {
                Signal signal = m_SelectPWMParam.m_Signal;
                SignalAttri daqChnInfo = signal.GetAttri();
                float dutyValue;
                m_IWriteIO.GetPWMChnDutyValue(daqChnInfo.m_MachineID, daqChnInfo.m_MachineIP, daqChnInfo.m_MacChnID, out dutyValue);
                tbDutyRatio.Text = dutyValue.ToString();
            }));
        }

        /// <summary>
        /// 设置第一档
        /// </summary>
        private void SetFirstGear()
        {
            if (m_SelectPWMParam == null || m_SelectChnGear == null)
            {
                return;
            }
     
            // Runs under the lock, so a running switch finds current equal to target at its next
            // check and stops.
            lock (m_SwitchLock)
            {
                foreach (WpfGear item in m_SelectChnGear.m_GearItems)
                {
                    item.IsShow = Visibility.Visible;
                    item.CurrentStatus = WpfGear.RedBrush;
                }

                // Gear 0 becomes both current and target, which also ends the outer loop of
                // SwitchGear.
                m_SelectChnGear.m_GearItems[0].IsShow = Visibility.Collapsed;
                m_SelectChnGear.m_GearItems[0].CurrentStatus = WpfGear.GreenBrush;
                m_SelectChnGear.m_CurrentGear = m_SelectChnGear.m_NextGear = 0;

                // The text box shows the new duty only if the write succeeded.
                if (SendDutyRatio(m_SelectChnGear.m_GearItems[0].DutyRatio))
                {
                    tbDutyRatio.Text = m_SelectChnGear.m_GearItems[0].DutyRatio.ToString();
                }
            }
          
        }

        private void CreateThread()
        {
            // Starts at most one switching thread, and none in analysis mode. As a background
            // thread, it does not keep the process alive.
            if (m_Thread == null && !m_IsAnalysis)
            {
                m_Thread = new Thread(new ParameterizedThreadStart(DealSwitch));
                m_Thread.IsBackground = true;
                m_Thread.Start(this);
                m_bIsSwitching = true;
            }
        }

        /// <summary>
        /// Static thread entry point; the panel arrives as the start argument.
        /// </summary>
        private static void DealSwitch(object obj)
        {
            MainPanel mainPanel = (MainPanel)obj;
            mainPanel.SwitchGear();
        }

        private void SwitchGear()
        {
            // Repeats until the current gear equals the target, so a target changed during a pass
            // is picked up on the next pass.
            while (m_SelectChnGear != null && m_SelectChnGear.m_CurrentGear != m_SelectChnGear.m_NextGear && m_SelectPWMParam != null)
            {
                WpfGear currentGear = null;
                WpfGear tempGear = null;

                // Gears only advance upward and wrap from 8 to 0, so a lower target adds 9 to the
                // end of the range. For example, current 7 and target 2 give max 11 and four steps
                // 8, 0, 1, 2. Current 2 and target 5 give max 5 and steps 3, 4, 5.
                int max = m_SelectChnGear.m_NextGear > m_SelectChnGear.m_CurrentGear ? m_SelectChnGear.m_NextGear : m_SelectChnGear.m_NextGear + 9;

                for (int i = m_SelectChnGear.m_CurrentGear; i < max; i++)
                {
                    int reachedGear;
                    bool isSendSuccess;

                    lock (m_SwitchLock)
                    {
                        // Stop or an alarm may already have set the first gear.
                        if (m_SelectChnGear.m_CurrentGear == m_SelectChnGear.m_NextGear)
                        {
                            break;
                        }

                        // The gear being left turns yellow while the next duty is written.
                        tempGear = m_SelectChnGear.m_GearItems[m_SelectChnGear.m_CurrentGear];
                        tempGear.CurrentStatus = WpfGear.YellowBrush;

                        m_SelectChnGear.m_CurrentGear++;
                        // Wraps index 9 back to 0.
                        m_SelectChnGear.m_CurrentGear = m_SelectChnGear.m_CurrentGear % 9;
                        reachedGear = m_SelectChnGear.m_CurrentGear;

                        currentGear = m_SelectChnGear.m_GearItems[m_SelectChnGear.m_CurrentGear];

                        // The write happens inside the lock, so SetFirstGear cannot slip in
                        // between the index change and the output.
                        isSendSuccess = SendDutyRatio(currentGear.DutyRatio);
                    }
                    // Sleeps the reached gear's time in milliseconds outside the lock, so Stop and
                    // alarms can act during the dwell.
                    Thread.Sleep((int)currentGear.Time);

                    lock (m_SwitchLock)
                    {
                        // A different index means SetFirstGear reset the gears during the sleep,
                        // so this pass ends without touching the colors.
                        if (m_SelectChnGear.m_CurrentGear != reachedGear)
                        {
                            break;
                        }

                        tempGear.CurrentStatus = WpfGear.RedBrush;
                        tempGear.IsShow = Visibility.Visible;

                        // A failed write is retried once, and the reached gear is shown red unless
                        // the retry succeeds.
                        if (!isSendSuccess)
                        {
                            isSendSuccess = SendDutyRatio(currentGear.DutyRatio);
                            currentGear.CurrentStatus = WpfGear.RedBrush;
                            currentGear.IsShow = Visibility.Visible;
                        }

                        if (!isSendSuccess)
                        {
                            // On a second failure the target becomes the current gear, which also
                            // ends the outer loop.
                            m_SelectChnGear.m_NextGear = m_SelectChnGear.m_CurrentGear;
                        }
                        else
                        {
                            currentGear.CurrentStatus = WpfGear.GreenBrush;
                            currentGear.IsShow = Visibility.Collapsed;
                        }
                    }

                    if (!isSendSuccess)
                    {
                        // The message box is shown from the worker thread after the lock is
                        // released, and the pass stops.
                        MessageBox.Show(MultiLanguage.GetText(7535));
                        break;
                    }
                    
                    if (isSendSuccess)
                    {
                        // The text box update goes through the dispatcher and is skipped if a
                        // reset happened in between.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            if (m_SelectChnGear.m_CurrentGear == reachedGear)
                            {
                                tbDutyRatio.Text = currentGear.DutyRatio.ToString();
                            }
                        }));
                    }
                }
            }

            // Clearing these lets the next click start a new thread and lets timer reads resume.
            m_bIsSwitching = false;
            m_Thread = null;
        }

        /// <summary>
        /// 采样前置工作
        /// </summary>
        public void PrepareSample(IWriteIO writeio)
        {
            // Polling stops for the duration of sampling.
            if (m_RefreshTimer != null)
            {
                m_RefreshTimer.Stop();
            }

            // Later duty writes and reads go through this writer instead of the hardware
            // controller set in SetParam.
            m_IWriteIO = writeio;

            this.Dispatcher.Invoke(new Action(() => 
            {
                if (m_SelectPWMParam != null)
                {
                    // Each data update of the selected signal re-evaluates the alarm indicator.
                    m_SelectPWMParam.m_Signal.EventDataChanged += SelectSignal_EventDataChanged;
                }
            }));

            // Allows the alarm response to force gear 0 once again in this run.
            m_bIsSetAlarm = false;
            SetControlStatus(false);
        }

        public void EndSample()
        {
            if (m_SelectPWMParam != null)
            {
                m_SelectPWMParam.m_Signal.EventDataChanged -= SelectSignal_EventDataChanged;
            }

            // Re-enables the gear buttons and channel controls, then polling resumes.
            SetControlStatus(true);

            if (m_RefreshTimer != null)
            {
                m_RefreshTimer.Start();
            }
        }

        private void SelectSignal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            // The alarm update touches UI elements, so it runs on the dispatcher thread.
            this.Dispatcher.Invoke(new Action(() => 
            {
                SetAlarmStatus();
            }));
        }

        //设置报警状态
        private void SetAlarmStatus()
        {
            if (m_SelectPWMParam == null || m_SelectChnGear == null)
            {
                return;
            }

            // The ellipse is red while the signal reports an alarm and green otherwise. With the
            // alarm response enabled, the first alarm forces gear 0 once until PrepareSample
            // resets the flag.
            bool alarmStatus = m_SelectPWMParam.GetAlarmStatus();

            if (alarmStatus)
            {
                m_AlarmStatusEllipse.Fill = Brushes.Red;

                // 如果报警响应 且没有设置过报警
                if (m_SelectPWMParam.AlarmRespone && !m_bIsSetAlarm)
                {
                    SetFirstGear();
                    m_bIsSetAlarm = true;
                }
            }
            else
            {
                m_AlarmStatusEllipse.Fill = Brushes.Green;
            }
        }

        private void SetControlStatus(bool IsEnabled)
        {
            // Does nothing until a channel and its gear table are selected.
            if (m_SelectPWMParam == null || m_SelectChnGear == null)
            {
                return;
            }

            foreach (WpfGear item in m_SelectChnGear.m_GearItems)
            {
                item.IsEnabled = IsEnabled;
                // Gears with Id 0 and 8 stay disabled in either state.
                if (item.Id == 0 || item.Id == 8)
                {
                    item.IsEnabled = false;
                }
            }

            btnAlarmSetup.IsEnabled = IsEnabled;
            cbChn.IsEnabled = IsEnabled;
        }

        private void InitChannel()
        {
            // Only channels of the CHAN_STYLE_BOBACK_GT216 style are considered, and of those only
            // PWM channels.
            List<HardChannel> lstChannel = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.CHAN_STYLE_BOBACK_GT216);

            // With no such channels, the existing list and combo source are kept.
            if (lstChannel == null || lstChannel.Count == 0) return;

            m_lstWPFChannel.Clear();
            AnalysisTime analysisTime = m_MainController.GetOnlineAnalysisTime() as AnalysisTime;
            
            foreach (HardChannel curchannel in lstChannel)
            {
                if (!curchannel.IsPWMChannel())
                {
                    continue;
                }

                List<Signal> signallist = analysisTime.GetSignalsBaseHardChannel(curchannel);

                if (signallist == null)
                {
                    continue;
                }

                foreach (Signal signal in signallist)
                {
                    Group mygroup = analysisTime.FindGroup(signal.GetSignalType(), signal.GetSerialNumber());

                    if (null == mygroup)
                    {
                        continue;
                    }

                    // Channels already claimed in the shared ID list are hidden, except the one
                    // this panel itself selected last.
                    if (m_lstSelectIndex.Contains(signal.GetChannelID()) && m_LastSelectChnId != signal.GetChannelID())
                    {
                        continue;
                    }

                    //加入collection
                    WPFParam tempParam = WPFParam.CreateWPFChannel(m_MainController, curchannel, signal);
                    m_lstWPFChannel.Add(tempParam);

                    //是否在已创建的list里
                    bool isSelect = false;

                    // Reuses an existing gear table for the channel ID, so repeated calls do not
                    // duplicate tables.
                    foreach (ChnGear chnGear in m_lstChnGear)
                    {
                      if (chnGear.m_ChnId == tempParam.m_Signal.GetChannelID())
                      {
                            isSelect = true;
                            break;
                      }
                    }

                    //如果没有
                    if (!isSelect)
                    {
                        ChnGear chnGear = new ChnGear(tempParam.m_Signal.GetChannelID());
                        m_lstChnGear.Add(chnGear);
                    }
                }   
            }

            cbChn.ItemsSource = m_lstWPFChannel;
        }

        private void cbChn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //取消掉上一个通道的选择
            if (m_LastSelectChnId != -1)
            {
                // Releases the previous channel's claim in the shared list before claiming the new
                // one.
                m_lstSelectIndex.Remove(m_LastSelectChnId);
            }
            
            m_SelectPWMParam = cbChn.SelectedItem as WPFParam;

            if (m_SelectPWMParam != null)
            {
                m_lstSelectIndex.Add(m_SelectPWMParam.m_Signal.GetChannelID());
                m_LastSelectChnId = m_SelectPWMParam.m_Signal.GetChannelID();

                foreach (ChnGear chnGear in m_lstChnGear)
                {
                    if (chnGear.m_ChnId == m_SelectPWMParam.m_Signal.GetChannelID())
                    {
                        // Binds the grid to the gear table of the selected channel ID. If none
                        // matches, the previous table stays bound.
                        m_SelectChnGear = chnGear;
                        m_ChannelDataGrid.ItemsSource = m_SelectChnGear.m_GearItems;
                        break;
                    }
                }
            }

            // Refreshes the alarm indicator for the newly selected channel.
            SetAlarmStatus();
        }

        private void cbChn_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;

            // The handler is detached while the list is rebuilt, so clearing the bound collection
            // does not release or clear the selected channel.
            cb.SelectionChanged -= new SelectionChangedEventHandler(cbChn_SelectionChanged);
            InitChannel();
            cb.SelectionChanged += new SelectionChangedEventHandler(cbChn_SelectionChanged);
        }

        private void cbChn_DropDownClosed(object sender, EventArgs e)
        {
            if (m_SelectPWMParam != null)
            {
                // InitChannel built new WPFParam objects, so the selection moves to the new object
                // with the same ID, which raises SelectionChanged normally.
                foreach (var t in this.m_lstWPFChannel)
                {
                    if (t.ID == m_SelectPWMParam.ID)
                    {
                        m_SelectPWMParam = t;
                        break;
                    }
                }
                cbChn.SelectedItem = m_SelectPWMParam;
            }
        }

        private void btnAlarmSetup_Click(object sender, RoutedEventArgs e)
        {
            if (this.cbChn.SelectedItem == null)
            {
                return;
            }

            // Opens the alarm settings for the selected channel as a modal dialog owned by the
            // main window.
            AlarmSetupWindow alarmSetupWindow = new AlarmSetupWindow();
            alarmSetupWindow.SetParam(m_MainController, m_HardWareCtrl, this.cbChn.SelectedItem as WPFParam);
            alarmSetupWindow.Owner = Application.Current.MainWindow;
            alarmSetupWindow.ShowDialog();
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            SetFirstGear();
        }

        private void btnSwitch_Click(object sender, RoutedEventArgs e)
        {
            if (m_SelectChnGear == null)
            {
                return;
            }

            // Each gear row's button carries its WpfGear as DataContext, and that row's Id becomes
            // the target. A thread already running picks the new target up without a second one
            // starting.
            WpfGear item = (sender as Button).DataContext as WpfGear;  
            m_SelectChnGear.m_NextGear = item.Id;
            CreateThread();           
        }

        /// <summary>
        /// Writes the duty to the selected channel's machine and channel through the current
        /// writer. Returns false when no channel or writer is set or the write fails.
        /// </summary>
        private bool SendDutyRatio(float val)
        {
            bool isOK = false;

            if (m_SelectPWMParam == null)
            {
                return isOK;
            }

            Signal signal = m_SelectPWMParam.m_Signal;
            SignalAttri daqChnInfo = signal.GetAttri();

            if (m_IWriteIO != null)
            {
                isOK = m_IWriteIO.WritePWMChnDutyValue(daqChnInfo.m_MachineID, daqChnInfo.m_MachineIP, daqChnInfo.m_MacChnID, val);
            }

            return isOK;
        }

        public void Dispose()
        {
            // Gear tables are written to the config file before the list is cleared below.
            SaveLayOut(MainPanel.ScaleCliqueChatConfigPath);

            // Expects SetParam to have created the timer.
            m_RefreshTimer.Stop();
            m_RefreshTimer = null;

            if (m_SelectPWMParam != null && m_lstSelectIndex.Contains(m_SelectPWMParam.m_Signal.GetChannelID()))
            {
                m_lstSelectIndex.Remove(m_SelectPWMParam.m_Signal.GetChannelID());
            }

            if (m_SelectChnGear != null)
            {
                // Leaves the selected table pointing at gear 0 as both current and target.
                m_SelectChnGear.m_CurrentGear = m_SelectChnGear.m_NextGear = 0;
            }

            if (m_Thread != null)
            {
                m_Thread = null;
            }

            m_lstChnGear.Clear();
        }

        private void SaveLayOut(string filePath)
        {
            // The old file is deleted and rewritten as root ScaleCliqueChat, then ChnGearItems,
            // then one ChnGear element per channel table.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            XmlElement root;
            XmlDocument doc = Utility.NewXmlDoc(XML_ScaleCliqueChat, out root);

            XmlElement nodeGearItems = root.OwnerDocument.CreateElement(XML_ChnGearItems);

            foreach (ChnGear gearChn in m_lstChnGear)
            {
                XmlElement nodeGear = root.OwnerDocument.CreateElement(XML_ChnGear);
                gearChn.Save(nodeGear);
                nodeGearItems.AppendChild(nodeGear);
            }

            root.AppendChild(nodeGearItems);

            doc.Save(filePath);
        }


        public void LoadLayOut()
        {
            // If the file or its ChnGearItems node is missing, the current tables are left
            // unchanged; otherwise they are replaced by the file's tables.
            XmlNode node = Utility.GetXmlNode(ScaleCliqueChatConfigPath, XML_ScaleCliqueChat);

            if (node != null)
            {
                XmlNode nodeGearItems = node.SelectSingleNode(XML_ChnGearItems);

                if (nodeGearItems == null)
                {
                    return;
                }

                XmlNodeList nodeGearList = nodeGearItems.SelectNodes(XML_ChnGear);
                m_lstChnGear.Clear();

                foreach (XmlNode nodeGear in nodeGearList)
                {
                    // Each table is constructed with ID 0 and then filled from its node.
                    ChnGear gearChn = new ChnGear(0);
                    gearChn.LoadLayOut(nodeGear);
                    m_lstChnGear.Add(gearChn);
                }
            }
        }
    }
}
