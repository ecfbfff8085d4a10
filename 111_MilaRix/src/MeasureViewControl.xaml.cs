/*
 * Runs the measurement screen on top of the chart host. SetParam wires it to the main controller's
 * hardware, sampling, parameter and project events, and Dispose unhooks them again. Hardware
 * sample-status changes are throttled before the toolbar refresh event is raised on the UI thread;
 * the throttle uses a shared timestamp, an Interlocked flag and a 300 ms thread-pool timer. At
 * sample preparation it saves a rewritten copy of the chart layout and, in some send modes,
 * reports the hardware channels behind the selected signals every five seconds until sampling
 * stops. When storing ends it refreshes the charts and, depending on query settings, exports the
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ViewControl;
using System.IO;
using Channel;
using Display;
using Algorithm;
using System.Windows.Threading;
using System.Threading;
using System.Xml;
using System.Diagnostics;
using DisplayCommon;
using ObdeVio;
using FenbeVel;
using ParamCommonControl;

namespace MilaRix
{
    /// <summary>
    /// 测试界面
    /// </summary>
    public class MeasureViewControl : MultiChartControl
    {
        #region 字段

        /// <summary>
        /// Time of the last toolbar status refresh. SampleStatusChange measures against it to
        /// refresh at most about every 290 ms, and t_Elapsed resets it when the clock is seen to
        /// have moved backwards.
        /// </summary>
        DateTime m_LastShowTime = DateTime.Now;
        /// <summary>
        /// Thread-pool timer that delivers a deferred status refresh. SampleStatusChange arms it at
        /// 300 ms when a change arrives too soon after the last refresh, and t_Elapsed or
        /// SampleStatusChange disables it once the refresh is done.
        /// </summary>
        System.Timers.Timer m_Timer = new System.Timers.Timer();
        /// <summary>
        /// A 0/1 flag taken with Interlocked.CompareExchange so that t_Elapsed and
        /// SampleStatusChange(true) never run the throttle check at the same time. Whichever caller
        /// moves it from 0 to 1 must move it back.
        /// </summary>
        protected int m_LockValue = 0;

        /// <summary>
        /// Raised on the UI thread, with null sender and null args, each time the throttled status
        /// refresh fires. Subscribers must read the sampling state themselves.
        /// </summary>
        public event EventHandler<EventArgs> EventSampleStatusChanged;

        #region 时域软件统计通道个数显示 ADD
        /// <summary>
        /// 显示统计实时采集通道的定时器，规定时间内没有收到任何数据，则停止统计，置和为0
        /// </summary>
        private DispatcherTimer m_StatDisplaySignalTimer;
        #endregion 时域软件统计通道个数显示 ADD END
        #endregion

        /// <summary>
        /// Hooks the load and click events and the deferred-refresh timer, then builds the toolbar
        /// buttons and the panels they open. Only the sample-frequency button starts visible. The
        /// signal-source, count and RS485 buttons stay collapsed until the Check...Status methods
        /// called from SetParam find matching hardware. All four panels start collapsed and are
        /// shown through ProcessDHImageButton.
        /// </summary>
        public MeasureViewControl()
        {
            this.Loaded += new RoutedEventHandler(MeasureViewForm_Loaded);
            this.Unloaded += new RoutedEventHandler(MeasureViewControl_Unloaded);
            this.GetChartContainer().Click += new EventHandler(ChartContainer_Click);
            m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(t_Elapsed);
            InitStatDisplaySignalTimer();
            CreateSampleFreqImageButton();
            CreateValrolorCountImageButton();
            CreateSiganlSourceImageButton();
            CreateRS485ImageButton();
            CreateSampleFreqSet();
            CreateSignalSourceSetupView();
            CreateValrolorCountView();
            CreatRS485View();
        }

        #region 函数

        /// <summary>
        /// 初始化统计定时器
        /// </summary>
        private void InitStatDisplaySignalTimer()
        {
            // A DispatcherTimer ticks on the UI thread, so SendDisplaySignalCount can read the
            // chart selection directly. It is only created here.
            // MainControl_EventPrepareSampleStart starts it, and StopSample or Dispose stop it.
            m_StatDisplaySignalTimer = new DispatcherTimer();
            m_StatDisplaySignalTimer.Interval = TimeSpan.FromSeconds(5);
            m_StatDisplaySignalTimer.Tick += new EventHandler(StatDisplaySignalTimer_Tick);
        }
        /// <summary>
        /// 释放统计定时器
        /// </summary>
        private void DisposeStatDisplaySignalTimer()
        {
            // Stopping comes first so no further tick is raised. Removing the handler, with a new
            // delegate of the same target and method, drops the timer's reference back to this
            // control.
            m_StatDisplaySignalTimer.Stop();
            m_StatDisplaySignalTimer.Tick -= new EventHandler(StatDisplaySignalTimer_Tick);
        }
        /// <summary>
        /// 停止统计定时器时间方法，主要栓系统下发通道个数为0
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StatDisplaySignalTimer_Tick(object sender, EventArgs e)
        {
            // Each tick re-sends the whole current selection rather than a change, so the hardware
            // channel list follows selection changes within five seconds.
            SendDisplaySignalCount();
        }
        /// <summary>
        /// 实时发送显示通道的个数
        /// </summary>
        private void SendDisplaySignalCount()
        {
            // Turns the signals selected in the charts into the distinct hardware channels behind
            // them and sends that list down. A signal whose type is in selectCondition is used as
            // it is. Any other signal is replaced by its source signals of those types. Example:
            // selecting a time signal and a signal derived from that same time signal yields the
            // time signal once, because temselSignal is deduplicated by reference.
            ObdeVio.Utility.WriteLog("SendDisplaySignalCount", ObdeVio.Utility.LogLevel.Debug);
            List<Algorithm.SignalInfo> selSignal = m_ChatsManage.GetSelectSignal();
            List<Algorithm.Signal> temselSignal = new List<Algorithm.Signal>();

            // The online query resolves each chart selection, given as type plus serial number, to
            // a live signal object.
            Algorithm.IOnLineQuery onlineQuery = m_MainController.GetOnlineQuery();

            //有关联关系的波形
            List<int> selectCondition = new List<int>() { 
                Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TIME,
                Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_FFT,
                33,
                55,
                32};

            foreach (Algorithm.SignalInfo info in selSignal)
            {
                // A selection that no longer resolves in the online query is skipped without
                // notice.
                Algorithm.Signal signal = onlineQuery.FindSignal(info.SignalType, info.SerialNumber);
                if (signal != null)
                {
                    if (selectCondition.Contains(signal.GetSignalType()))
                    {
                        if (!temselSignal.Contains(signal))
                            temselSignal.Add(signal);
                    }
                    else
                    {
                        List<Algorithm.Signal> sourceList = new List<Signal>();
                        // sourceList is filled by reference with the signal's sources whose type
                        // is in selectCondition. A signal with no such source contributes nothing.
                        signal.GetAllSourceSignals(selectCondition, ref sourceList);
                        foreach (Algorithm.Signal sourceSignal in sourceList)
                        {
                            if (!temselSignal.Contains(sourceSignal))
                                temselSignal.Add(sourceSignal);
                        }
                    }
                }
            }

            // The second pass collapses signals into channel keys. Two signals reporting the same
            // IP, group ID and channel ID produce one key, compared field by field in the loop
            // below.
            List<Channel.Channel_Key> showIDs = new List<Channel.Channel_Key>();
            foreach (Algorithm.Signal signal in temselSignal)
            {
                string mac = signal.GetMachineIP();
                int chnGroup = signal.GetChannelGroupID();
                int channel = signal.GetChannelID();

                bool hasAdd = false;
                foreach (Channel.Channel_Key key in showIDs)
                {
                    if (key.m_strIP == mac && key.m_nChannelGroupID == chnGroup && key.m_nChannelID == channel)
                    {
                        hasAdd = true;
                        break;
                    }
                }
                if (!hasAdd)
                {
                    Channel.Channel_Key channelKey = new Channel.Channel_Key();
                    channelKey.m_strIP = mac;
                    channelKey.m_nChannelGroupID = chnGroup;
                    channelKey.m_nChannelID = channel;
                    showIDs.Add(channelKey);
                }
            }
            // The list is sent even when it is empty, for example when nothing is selected in the
            // charts.
            m_MainController.GetHardWareCtrl().DownSelectChnID(showIDs);
        }

        /// <summary>
        /// Passes the controller to the base and to each settings panel, then subscribes to
        /// hardware, controller, parameter, chart-style and project events. Most subscriptions
        /// first remove the same handler, so calling SetParam again does not make those handlers
        /// fire twice. Project events are hooked only if a project exists at this moment. The three
        /// button checks run last because they query the controller just set up.
        /// </summary>
        public override void SetParam(Common.IMainController maincontroller, Algorithm.IProcessChatEvent process, bool bAnalysis)
        {
            base.SetParam(maincontroller, process, bAnalysis);
            m_SampleFreqSet.SetParam(maincontroller);
            m_ucSignalSource.SetParam(maincontroller);
            m_ValrolorCountView.SetParam(maincontroller);
            m_RS485View.SetParam(maincontroller);

            maincontroller.GetHardWareCtrl().EventParamChange -= new EventHandler<EventArgs>(HardWare_EventParamChange);
            maincontroller.GetHardWareCtrl().EventParamChange += new EventHandler<EventArgs>(HardWare_EventParamChange);
            maincontroller.GetHardWareCtrl().EventParamChanged -= new EventHandler<EventArgs>(HardWare_EventParamChanged);
            maincontroller.GetHardWareCtrl().EventParamChanged += new EventHandler<EventArgs>(HardWare_EventParamChanged);
            maincontroller.GetHardWareCtrl().SampleStatusChanged -= new EventHandler<EventArgs>(HardWare_SampleStatusChanged);
            maincontroller.GetHardWareCtrl().SampleStatusChanged += new EventHandler<EventArgs>(HardWare_SampleStatusChanged);
            maincontroller.GetHardWareCtrl().NeedStopSample -= new EventHandler<EventArgs>(HardWare_NeedStopSample);
            maincontroller.GetHardWareCtrl().NeedStopSample += new EventHandler<EventArgs>(HardWare_NeedStopSample);
            maincontroller.GetHardWareCtrl().MacLinkChanged -= new EventHandler<EventArgs>(HardWare_MacLinkChanged);
            maincontroller.GetHardWareCtrl().MacLinkChanged += new EventHandler<EventArgs>(HardWare_MacLinkChanged);
            maincontroller.GetHardWareCtrl().NewMacLink -= new EventHandler<EventArgs>(MainWindow_NewMacLink);
            maincontroller.GetHardWareCtrl().NewMacLink += new EventHandler<EventArgs>(MainWindow_NewMacLink);
            maincontroller.GetHardWareCtrl().EventRebackLostDataEnd += new EventHandler<EventArgs>(MeasureViewControl_EventRebackLostDataEnd);
            maincontroller.EventInstantSampleEndCal -= new EventHandler<Common.TrigSampleEndEventArgs>(MainControl_EventInstantSampleEndCal);
            maincontroller.EventInstantSampleEndCal += new EventHandler<Common.TrigSampleEndEventArgs>(MainControl_EventInstantSampleEndCal);
            maincontroller.EventInstantSamplePrepareNextSample -= new EventHandler<Common.TrigSampleEndEventArgs>(MainControl_EventInstantSamplePrepareNextSample);
            maincontroller.EventInstantSamplePrepareNextSample += new EventHandler<Common.TrigSampleEndEventArgs>(MainControl_EventInstantSamplePrepareNextSample);
            maincontroller.EventPrepareSampleStart -= new EventHandler<Common.PrePareEventArgs>(MainControl_EventPrepareSampleStart);
            maincontroller.EventPrepareSampleStart += new EventHandler<Common.PrePareEventArgs>(MainControl_EventPrepareSampleStart);
            maincontroller.EventSampleStart -= new EventHandler<EventArgs>(MainControl_EventSampleStart);
            maincontroller.EventSampleStart += new EventHandler<EventArgs>(MainControl_EventSampleStart);
            maincontroller.EventSampleStop -= new EventHandler<EventArgs>(MainControl_EventSampleStop);
            maincontroller.EventSampleStop += new EventHandler<EventArgs>(MainControl_EventSampleStop);
            maincontroller.EventStoreSampleStop -= new EventHandler<EventPrj>(MainControl_EventStoreSampleStop);
            maincontroller.EventStoreSampleStop += new EventHandler<EventPrj>(MainControl_EventStoreSampleStop);
            maincontroller.GetParamOperator().EventParamLoad -= new EventHandler<Common.ParamEvent>(MainControl_ParamLoad);
            maincontroller.GetParamOperator().EventParamLoad += new EventHandler<Common.ParamEvent>(MainControl_ParamLoad);
            maincontroller.GetParamOperator().EventParamSave -= new EventHandler<Common.ParamSaveEvent>(MainControl_EventParamSave);
            maincontroller.GetParamOperator().EventParamSave += new EventHandler<Common.ParamSaveEvent>(MainControl_EventParamSave);
            maincontroller.GetParamOperator().EventParamNew -= new EventHandler<EventArgs>(MainControl_EventParamNew);
            maincontroller.GetParamOperator().EventParamNew += new EventHandler<EventArgs>(MainControl_EventParamNew);
            maincontroller.SignalChanged -= new EventHandler<EventArgs>(RefreshSignalTree);
            maincontroller.SignalChanged += new EventHandler<EventArgs>(RefreshSignalTree);

            m_MainController.GetChartStyle().EventChangedStyle += new Action(MeasureViewControl_EventChangedStyle);

            // The project is read once here. Dispose later unhooks from whatever project the
            // controller returns at that time.
            IProject project = maincontroller.GetIProject();
            if (project != null)
            {
                project.ActiveRunChanged -= new EventHandler<EventActiveRunArgs>(RefreshSignalTree);
                project.ActiveRunChanged += new EventHandler<EventActiveRunArgs>(RefreshSignalTree);
                project.EventProjectOpen -= new EventHandler<EventArgs>(RefreshSignalTree);
                project.EventProjectOpen += new EventHandler<EventArgs>(RefreshSignalTree);
                project.EventRunRemoved -= new EventHandler<EventPrj>(RefreshSignalTree);
                project.EventRunRemoved += new EventHandler<EventPrj>(RefreshSignalTree);
                project.EventNewRun -= new EventHandler<EventPrj>(RefreshSignalTree);
                project.EventNewRun += new EventHandler<EventPrj>(RefreshSignalTree);
                project.EventOpenRun -= new EventHandler<EventPrj>(RefreshSignalTree);
                project.EventOpenRun += new EventHandler<EventPrj>(RefreshSignalTree);

                project.EventStoreRule -= new EventHandler<EventArgs>(project_EventStoreRule);
                project.EventStoreRule += new EventHandler<EventArgs>(project_EventStoreRule);

                project.EventBeginCalc -= new EventHandler<CalEventArgs>(Project_EventBeginCalc);
                project.EventBeginCalc += new EventHandler<CalEventArgs>(Project_EventBeginCalc);
                project.EventFinishCalc -= new EventHandler<CalEventArgs>(Project_EventFinishCalc);
                project.EventFinishCalc += new EventHandler<CalEventArgs>(Project_EventFinishCalc);
                project.RebackDataEnd -= new EventHandler<EventPrj>(Project_RebackDataEnd);
                project.RebackDataEnd += new EventHandler<EventPrj>(Project_RebackDataEnd);
            }
            // Button visibility is decided now from the connected hardware.
            // HardWare_MacLinkChanged repeats these checks whenever the link changes.
            CheckSignalSourceStatus();
            CheckValrolorCountButtonStatus();

            CheckRS485ButtonStatus();
        }

        /// <summary>
        /// Shows the store-rule dialog modally, owned by the application's main window. The
        /// handler, and so the call that raised the event, returns only after the dialog closes.
        /// </summary>
        void project_EventStoreRule(object sender, EventArgs e)
        {
            StoreRuleWindow win = new StoreRuleWindow();
            win.Owner = Application.Current.MainWindow;
            win.SetParam(m_MainController);
            win.ShowDialog();
        }
        /// <summary>
        /// BeginInvoke queues the restart without making the raising thread wait. The return keeps
        /// the work from also running on the calling thread.
        /// </summary>
        void MainWindow_NewMacLink(object sender, EventArgs e)
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(() => { DealNewMacLink(); });
                return;
            }
            DealNewMacLink();
        }
        /// <summary>
        /// Case table: not sampling → stop, then start scope sampling. Scope sampling → stopped and
        /// restarted the same way. Any other sampling → left untouched.
        /// </summary>
        private void DealNewMacLink()
        {
            if (m_MainController.IsSampling())
            {
                if (!m_MainController.IsScopeSample())
                    return;
            }
            // StopSample(false) then ScopSample is the same stop-and-restart pair used by
            // StopScopeSample.
            m_MainController.StopSample(false);
            m_MainController.ScopSample();
        }

        void MeasureViewControl_EventChangedStyle()
        {
            m_ChatsManage.EventChangedStyle();
        }

        /// <summary>
        /// Loads the data for the given instant sample index into the charts when the controller
        /// prepares the next instant sample.
        /// </summary>
        void MainControl_EventInstantSamplePrepareNextSample(object sender, Common.TrigSampleEndEventArgs e)
        {
            m_ChatsManage.ReadInstantDataShow(e.m_nInstantIndex);
        }

        void MainControl_EventInstantSampleEndCal(object sender, Common.TrigSampleEndEventArgs e)
        {
            SetSampleStatus(false, e.m_nInstantIndex);
        }

        /// <summary>
        /// A device link change rebuilds the signal tree and re-evaluates the three
        /// hardware-dependent buttons. Each Check method moves itself onto the UI thread when
        /// needed.
        /// </summary>
        void HardWare_MacLinkChanged(object sender, EventArgs e)
        {
            RefreshSignalTree(this, new EventArgs());
            CheckSignalSourceStatus();
            CheckValrolorCountButtonStatus();
            CheckRS485ButtonStatus();
        }

        /// <summary>
        /// EventParamChange (before) and EventParamChanged (after) bracket a hardware parameter
        /// update. The charts get BaseControlProcess(false) first and BaseControlProcess(true)
        /// afterwards, and then the frequency and count panels reload. Only this after-event is
        /// moved to the UI thread.
        /// </summary>
        void HardWare_EventParamChanged(object sender, EventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(() => { ProcessParamChanged(); });
            }
            else
            {
                ProcessParamChanged();
            }
        }
        private void ProcessParamChanged()
        {
            // SampleFreqRefresh gets false because this is a parameter change, not a sample start
            // or stop.
            m_ChatsManage.BaseControlProcess(true);
            SampleFreqRefresh(false);
            ValrolorCountRefresh();
        }

        /// <summary>
        /// The before step runs on whatever thread raised the event. There is no dispatcher check,
        /// unlike the after-event handler.
        /// </summary>
        void HardWare_EventParamChange(object sender, EventArgs e)
        {
            m_ChatsManage.BaseControlProcess(false);
        }

        /// <summary>
        /// Same marshalling pattern as MainWindow_NewMacLink: queue on the UI thread and return, or
        /// run directly when already there.
        /// </summary>
        void HardWare_NeedStopSample(object sender, EventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(() => { StopScopeSample(); });
                return;
            }
            StopScopeSample();
        }
        /// <summary>
        /// 停止采集录波
        /// </summary>
        private void StopScopeSample()
        {
            // The sequence ends with ScopSample, so scope sampling is started again right after
            // the stop.
            m_MainController.StopSample(false);
            m_MainController.ScopSample();
        }

        /// <summary>
        /// Hardware status changes enter the throttle with bLock true, because they can race with
        /// t_Elapsed on the timer thread.
        /// </summary>
        void HardWare_SampleStatusChanged(object sender, EventArgs e)
        {
            SampleStatusChange(true);
        }

        /// <summary>
        /// Runs on a thread-pool thread. When nothing is sampling, it does nothing. A backwards
        /// clock jump resets the timestamp, and the auto-resetting timer retries on its next tick.
        /// Ticks during a sampling start or stop are skipped. Holding the lock, it refreshes once
        /// more than the timer interval has passed since the last refresh.
        /// </summary>
        void t_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!m_MainController.IsSampling())
                return;

            if (m_LastShowTime > DateTime.Now)
            {
                m_LastShowTime = DateTime.Now;
                return;
            }
            if (m_MainController.IsDealSamplingOrStoping())
                return;

            // If SampleStatusChange already holds the lock, this tick is skipped. The timer stays
            // enabled and ticks again.
            if (Interlocked.CompareExchange(ref m_LockValue, 1, 0) == 0)
            {
                try
                {
                    double dbTime = (DateTime.Now - m_LastShowTime).TotalMilliseconds;
                    // Example with a 300 ms interval: last refresh 350 ms ago → refresh now; only
                    // 200 ms ago → wait for a later tick.
                    if (dbTime > m_Timer.Interval)
                    {
                        m_Timer.Enabled = false;
                        // Passes bLock false because this thread already holds the lock. Passing
                        // true would fail to take it and skip the refresh.
                        SampleStatusChange(false);
                    }
                }
                catch (Exception ex)
                {
                    ObdeVio.Utility.WriteLog("t_Elapsed " + ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                }

                // Reached after the catch as well, so an exception cannot leave the flag at 1 and
                // block every later refresh.
                Interlocked.CompareExchange(ref m_LockValue, 0, 1);
            }
        }

        /// <summary>
        /// Throttles refreshes of the sample buttons. If more than 290 ms have passed since the
        /// last one, it refreshes now and stamps the time. Otherwise it arms the 300 ms timer so
        /// that t_Elapsed applies the change later. Example: refresh at t=0, change at t=100 arms
        /// the timer. Setting Interval on a running System.Timers.Timer restarts its count, so a
        /// further change at t=250 moves the tick to about t=550, where 550 &gt; 300 triggers the
        /// refresh.
        /// </summary>
        private void SampleStatusChange(bool bLock)
        {
            // Skipped while a sampling start or stop is being handled. A later status change or
            // timer tick picks the work up.
            if (m_MainController.IsDealSamplingOrStoping())
                return;

            bool bDeal = false;
            if (bLock)
            {
                // With bLock true and the lock held by t_Elapsed, this change is dropped. The tick
                // holding the lock either refreshes or leaves the timer running to try again.
                if (Interlocked.CompareExchange(ref m_LockValue, 1, 0) == 0)
                {
                    bDeal = true;
                }
            }
            else
                bDeal = true;

            if (bDeal)
            {
                try
                {
                    double dbTime = (DateTime.Now - m_LastShowTime).TotalMilliseconds;
                    // Example: last refresh 400 ms ago → immediate refresh; 120 ms ago → deferred
                    // through the timer.
                    if (dbTime > 290)
                    {
                        m_Timer.Enabled = false;
                        // Invoke waits for the UI thread. The timestamp is therefore stamped after
                        // the subscribers have run, and the lock stays held throughout the
                        // refresh.
                        if (!Dispatcher.CheckAccess())
                            Dispatcher.Invoke(() => { FreshSampleButtonsStatus(); });
                        else
                            FreshSampleButtonsStatus();
                        m_LastShowTime = System.DateTime.Now;
                    }
                    else
                    {
                        // Re-arming while already armed pushes the tick out again, so a burst of
                        // changes produces one refresh after it settles.
                        m_Timer.Interval = 300;
                        m_Timer.Enabled = true;
                    }
                }
                catch (Exception ex)
                {
                    ObdeVio.Utility.WriteLog("SampleStatusChange " + ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                }
                // Only a call that took the lock itself releases it. With bLock false, the caller
                // (t_Elapsed) owns the lock and frees it.
                if (bLock)
                    Interlocked.CompareExchange(ref m_LockValue, 0, 1);

            }
        }

        private void FreshSampleButtonsStatus()
        {
            if (EventSampleStatusChanged != null)
                EventSampleStatusChanged(null, null);
        }

        /// <summary>
        /// 参数加载
        /// </summary>
        /// <param name="param"></param>
        void MainControl_ParamLoad(object sender, Common.ParamEvent e)
        {
            // The loaded parameter node must hold a ChatManage child, the element
            // SaveLayoutToXMLNode writes on save. Without it, the chart panels are cleared rather
            // than left over from the previous parameters.
            XmlNode node = e.m_node.SelectSingleNode("ChatManage");
            if (node != null)
                m_ChatLayOut.UpdateLayoutToNode(node);
            else
                m_ChatsManage.ClearViewPanel();
        }

        void MainControl_EventParamSave(object sender, Common.ParamSaveEvent e)
        {
            SaveLayoutToXMLNode(e.m_node);
        }

        private void MainControl_EventParamNew(object sender, EventArgs e)
        {
            //恢复主窗体默认布局
            m_ChatLayOut.ClearCurLayOut();
            m_ChatsManage.RemoveAllChart();
        }

        #region 保存名
        /// <summary>
        /// Appends the layout as a ChatManage child, the name MainControl_ParamLoad looks for. The
        /// element is created from rootNode's own document because XmlNode.AppendChild throws when
        /// the new node belongs to a different document.
        /// </summary>
        public void SaveLayoutToXMLNode(XmlElement rootNode)
        {
            XmlElement node = rootNode.OwnerDocument.CreateElement("ChatManage");
            m_ChatLayOut.ConvertLayoutToNode(node);
            rootNode.AppendChild(node);
        }
        #endregion

        #endregion

        /// <summary>
        /// 当采集开始时，采集界面做一下处理
        /// </summary>
        void MainControl_EventPrepareSampleStart(object sender, Common.PrePareEventArgs e)
        {
            // The layout is saved before sampling starts so it reflects the screen as the user
            // left it. SaveMeasureLayout does nothing unless IsNeedSaveMeasureLayout is set.
            SaveMeasureLayout();
            #region 时域软件统计通道个数显示 ADD
            // Channel reporting runs when GetIsCSSendDataType is true, or when
            // IsManySampleSelChnShow and high-speed sampling are both true. The short-circuit
            // means the hardware query runs only when the first test fails.
            bool bIsCSSendType = m_MainController.GetIsCSSendDataType();
            //如果是本地下发数据，统计下发通道个数
            if (!bIsCSSendType)
            {
                bIsCSSendType = m_MainController.IsManySampleSelChnShow() && m_MainController.GetHardWareCtrl().IsHighSpeedSample();
            }
            //下发数据统计下发通道个数，并启动5秒的定时器
            if (bIsCSSendType)
            {
                // The immediate send covers the five seconds before the timer's first tick.
                SendDisplaySignalCount();
                m_StatDisplaySignalTimer.Start();
            }
            #endregion 时域软件统计通道个数显示 ADD END
        }
        /// <summary>
        /// 保存测试布局
        /// </summary>
        public void SaveMeasureLayout()
        {
            if (!m_MainController.GetMeasureLayoutInfo().IsNeedSaveMeasureLayout)
                return;
            // Stores the current layout ID and a rewritten copy of the layout in the controller's
            // shared layout info. MeasureNode becomes null when the layout has no panels (see
            // SaveMeasureXmlLayOutForAnalysisLayout).
            m_MainController.GetMeasureLayoutInfo().LayoutID = m_ChatLayOut.GetCurrentLayout();
            m_MainController.GetMeasureLayoutInfo().MeasureNode = SaveMeasureXmlLayOutForAnalysisLayout();
        }

        void MainControl_EventSampleStart(object sender, EventArgs e)
        {
            // Clearing the flag stops SaveMeasureLayout from overwriting the stored layout during
            // this sampling. MainControl_EventStoreSampleStop sets it again. The run serial passed
            // is the literal placeholder that ParseAndReplaceSignal tests for.
            m_MainController.GetMeasureLayoutInfo().IsNeedSaveMeasureLayout = false;
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(() =>
                {
                    PrePareSampleOrCal("OnLineRunSerialNumber");
                });
            }
            else
            {
                PrePareSampleOrCal("OnLineRunSerialNumber");
            }
        }

        void MainControl_EventSampleStop(object sender, EventArgs e)
        {
            // BeginInvoke returns before StopSample runs. Code that raises the event cannot assume
            // the charts and the five-second reporting timer have already stopped.
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(() =>
                {
                    StopSample();
                });
            }
            else
            {
                StopSample();
            }
        }
        private void StopSample()
        {
            // Stopping the timer ends the periodic channel reports started in
            // MainControl_EventPrepareSampleStart. Stopping a timer that never started has no
            // effect.
            StopSampleOrCal();
            #region 时域软件统计通道个数显示 ADD
            m_StatDisplaySignalTimer.Stop();
            #endregion 时域软件统计通道个数显示 ADD END
        }

        void MainControl_EventStoreSampleStop(object sender, EventPrj e)
        {
            if (!CheckAccess())
            {
                // Invoke, not BeginInvoke: EndStoreSample must finish refreshing charts and
                // running exports before the flag is set and the layout is saved below.
                Dispatcher.Invoke(() =>
                {
                    EndStoreSample(e.m_strRunSerial, true);
                });
            }
            else
            {
                EndStoreSample(e.m_strRunSerial, true);
            }

            //由于本地信号TREE的开始存储结束需要使其可以重建，触发了测试界面的保存，所以将是否刚完存储设为TRUE
            m_MainController.GetMeasureLayoutInfo().IsNeedSaveMeasureLayout = true;
            // SaveMeasureLayout runs on the raising thread, after the UI work above has completed.
            SaveMeasureLayout();
        }

        /// <summary>
        /// 解析所需的替换信息,返回布局条件中是否有了实时订阅信号,如果为真需要在布局保存完后要进行实时订阅的后处理.
        /// </summary>
        /// <param name="ConditionNode"></param>
        private bool ParseAndReplaceSignal(System.Xml.XmlNode ConditionNode)
        {
            // Rewrites one condition node only when its RunSerialNumber text is the
            // OnLineRunSerialNumber placeholder; otherwise it leaves the node alone and returns
            // false. Signal and source serials are replaced by those of each signal's
            // AssicateSignal when one is found, and the run serial becomes the active run's.
            // Example: placeholder run, SignalType 1, SerialNumber S1 whose associate is S9 → the
            // node ends with S9 and the active run serial, and true is returned.
            if (ConditionNode == null)
                return false;



            //读取就是运行的序列号  OnLineRunSerialNumber

            XmlNode runSerialNode = ConditionNode.SelectSingleNode("RunSerialNumber");
            if (string.IsNullOrEmpty(runSerialNode.InnerText) || runSerialNode.InnerText != "OnLineRunSerialNumber")
                return false;
            // The active run serial is read before any change so it can be written in last.
            RunInfo runinfo = m_MainController.GetIProject().GetActiveRunInfo();
            string strSaveRunSerialNumber = runinfo.RunSerialNumber;

            XmlNode signalSerialNode = ConditionNode.SelectSingleNode("SerialNumber");
            XmlNode signalTypeNode = ConditionNode.SelectSingleNode("SignalType");


            // The lookup uses the placeholder run serial, which is still in the node, so
            // FindSignal resolves the live signal before that serial is overwritten at the end.
            if (signalSerialNode != null && signalTypeNode != null && !string.IsNullOrEmpty(signalSerialNode.InnerText))
            {
                int nsignalType = 0;
                // A non-numeric type leaves the signal serial unchanged. A signal without an
                // associate also keeps its serial.
                if (int.TryParse(signalTypeNode.InnerText, out nsignalType))
                {

                    Signal signal = m_MainController.FindSignal(runSerialNode.InnerText, nsignalType, signalSerialNode.InnerText);
                    if (signal != null && signal.AssicateSignal != null)
                    {
                        signalSerialNode.InnerText = signal.AssicateSignal.GetSerialNumber();
                    }
                }
            }



            XmlNode sourceSignalTypeNode = ConditionNode.SelectSingleNode("SourceSignalType");
            XmlNode sourceSignalSerialNumberNode = ConditionNode.SelectSingleNode("SourceSignalSerialNumber");
            // Same rewrite for the source signal, with its own type and serial nodes. Either one
            // missing or empty skips it.
            if (sourceSignalTypeNode != null && sourceSignalSerialNumberNode != null && !string.IsNullOrEmpty(sourceSignalSerialNumberNode.InnerText))
            {

                int nsourceSignalType = 0;
                if (int.TryParse(sourceSignalTypeNode.InnerText, out nsourceSignalType))
                {
                    Signal sourceSignal = m_MainController.FindSignal(runSerialNode.InnerText, nsourceSignalType, sourceSignalSerialNumberNode.InnerText);
                    if (sourceSignal != null && sourceSignal.AssicateSignal != null)
                    {
                        sourceSignalSerialNumberNode.InnerText = sourceSignal.AssicateSignal.GetSerialNumber();
                    }
                }
            }

            //最后修改为保存运行的序列号
            runSerialNode.InnerText = strSaveRunSerialNumber;
            // True tells the caller that the node referred to live signals and was rewritten to
            // point at the saved run.
            return true;

        }


        /// <summary>
        /// 测试界面设置解析后的布局
        /// </summary>
        /// <returns></returns>
        private XmlElement SaveMeasureXmlLayOutForAnalysisLayout()
        {
            //注意当运行计时停止时保存,保存的布局是运行的最后一个
            RunInfo runinfo = m_MainController.GetIProject().GetActiveRunInfo();
            // Builds the layout copy stored for the analysis screen. The chart layout saves itself
            // with associated-signal replacement against the active run. Panels not offered for
            // measurement are then dropped, and three panel IDs get extra rewriting. Returns null
            // when saving yields nothing or no Panel children. IsLoad is false while the XML is
            // rewritten and true once that is done.
            string strActiveRunSerialNumber = runinfo.RunSerialNumber;


            ReplaceOnlineSignalInfo measuretoAnalysisReplaceInfo = new ReplaceOnlineSignalInfo();
            // The replace info asks Save to swap each live signal for its associated saved signal
            // and to use this run serial, with the controller answering signal lookups.
            measuretoAnalysisReplaceInfo.NeedSaveAssicateSignalInfo = true;
            measuretoAnalysisReplaceInfo.ActiveRunSerialNumber = strActiveRunSerialNumber;
            measuretoAnalysisReplaceInfo.SignalQuery = m_MainController;


            XmlElement element = m_ChatLayOut.Save(measuretoAnalysisReplaceInfo);
            if (null == element)
            {
                return null;
            }


            // Only direct Panel children of the saved element are examined.
            XmlNodeList nodelist = element.SelectNodes("Panel");
            if (null == nodelist || nodelist.Count == 0)
            {
                return null;
            }

            // IsLoad stays false from here until the rewrite finishes just before the return.
            m_MainController.GetMeasureLayoutInfo().IsLoad = false;
            // The add-in list for ChatManage decides which panel kinds belong in the saved
            // measurement layout.
            List<AddinStruct> allstruct = Utility.InitAddinStructs(AuthQuery.CfgOption.ChatManage);
            List<XmlNode> listRemove2Node = new List<XmlNode>();
            for (int i = 0; i < nodelist.Count; i++)
            {
                XmlNode Node = nodelist[i];
                // The ViewControlID attribute is compared with each add-in key using exact,
                // case-sensitive string equality.
                string sValue = Node.Attributes["ViewControlID"].InnerText.ToString();

                var findResult = allstruct.Where(e => e.Key.Equals(sValue)).ToList();
                if (findResult == null || findResult.Count < 1)
                {
                    // Panels whose control is not in the add-in list, or whose ShowType is None
                    // or Analysis (analysis only), are dropped from the saved layout.
                    listRemove2Node.Add(Node);
                    continue;
                }
                if (findResult[0].ShowType == MenuShowType.None || findResult[0].ShowType == MenuShowType.Analysis)
                {
                    listRemove2Node.Add(Node);
                    continue;
                }
                // For this panel ID, NowDataTime is replaced by a percentage: 100 × NowDataTime /
                // NowDataCount, with two decimals. Example: count 400, time 100 → "25.00". A panel
                // missing either node is left unchanged.
                if (sValue.Equals("68A2CEEA-53C9-41AF-A4D7-B661A92C8424"))
                {
                    //现态谱图进度解析
                    XmlNode InfoNode = Node.SelectSingleNode("Chat/LineController/NowDataCount");
                    XmlNode ProcessNode = Node.SelectSingleNode("Chat/LineController/NowDataTime");
                    if (InfoNode != null && ProcessNode != null)
                    {
                        float m_Info = Convert.ToSingle(InfoNode.InnerText);
                        float m_Process = Convert.ToSingle(ProcessNode.InnerText);
                        ProcessNode.InnerText = String.Format("{0:F2}", 100 * m_Process / m_Info);
                    }
                }
                else if (sValue.Equals("E2B9E3E3-3CC3-42F9-9EC8-36779A9CAD07"))
                {
                    //关联分析图谱选中布局解析
                    XmlNode BaseModelsNode = Node.SelectSingleNode("Chat/BaseModels");
                    // For each BaseModel that has both serial nodes, the stored signal is looked
                    // up by run serial, signal type and serial. If it has an AssicateSignal, the
                    // entry is repointed to that signal's serial in the active run. Entries
                    // without an associate keep their original run and serial.
                    if (BaseModelsNode != null)
                    {
                        XmlNodeList BaseModelNodeList = BaseModelsNode.SelectNodes("BaseModel");
                        for (int index = 0; index < BaseModelNodeList.Count; index++)
                        {
                            XmlNode BaseModelNode = BaseModelNodeList[index];
                            XmlNode SignalSerialNumNode = BaseModelNode.SelectSingleNode("SignalSerialNum");
                            XmlNode RunSerialNumNode = BaseModelNode.SelectSingleNode("RunSerialNum");
                            if (SignalSerialNumNode != null && RunSerialNumNode != null)
                            {
                                int nSigType = 0;
                                ObdeVio.ExtFun.GetValue(BaseModelNode, "SignalType", ref nSigType);
                                string temp = SignalSerialNumNode.InnerText;
                                string temp2 = RunSerialNumNode.InnerText;
                                Signal signal = m_MainController.FindSignal(temp2, nSigType, temp);
                                if (signal != null && signal.AssicateSignal != null)
                                {
                                    SignalSerialNumNode.InnerText = signal.AssicateSignal.GetSerialNumber();
                                    RunSerialNumNode.InnerText = strActiveRunSerialNumber;
                                }
                            }
                        }
                    }
                }
                else if (sValue.Equals("F704CF13-CEA6-4427-8840-321ACABCDD83"))
                {
                    //自由分析图谱选中布局解析
                    XmlNode BaseModelsNode = Node.SelectSingleNode("Chat/AllSignal");
                    // Same rewrite as the block above, but on Chat/AllSignal/Signal entries, whose
                    // children are named SignalSerial and RunSerial.
                    if (BaseModelsNode != null)
                    {
                        XmlNodeList BaseModelNodeList = BaseModelsNode.SelectNodes("Signal");
                        for (int index = 0; index < BaseModelNodeList.Count; index++)
                        {
                            XmlNode BaseModelNode = BaseModelNodeList[index];
                            XmlNode SignalSerialNumNode = BaseModelNode.SelectSingleNode("SignalSerial");
                            XmlNode RunSerialNumNode = BaseModelNode.SelectSingleNode("RunSerial");
                            if (SignalSerialNumNode != null && RunSerialNumNode != null)
                            {
                                int nSigType = 0;
                                ObdeVio.ExtFun.GetValue(BaseModelNode, "SignalType", ref nSigType);
                                string temp = SignalSerialNumNode.InnerText;
                                string temp2 = RunSerialNumNode.InnerText;
                                Signal signal = m_MainController.FindSignal(temp2, nSigType, temp);
                                if (signal != null && signal.AssicateSignal != null)
                                {
                                    SignalSerialNumNode.InnerText = signal.AssicateSignal.GetSerialNumber();
                                    RunSerialNumNode.InnerText = strActiveRunSerialNumber;
                                }
                            }
                        }
                    }
                }
            }

            // Removal waits until the loop has ended, so the indexed walk over nodelist never runs
            // while nodes are being deleted.
            foreach (var nd in listRemove2Node)
            {
                element.RemoveChild(nd);
            }
            m_MainController.GetMeasureLayoutInfo().IsLoad = true;
            return element;
        }



        /// <summary>
        /// Base preparation runs first, then each panel refreshes. SampleFreqRefresh gets true at
        /// both start and stop. RS485 gets true here and false in StopSampleOrCal.
        /// </summary>
        public override void PrePareSampleOrCal(string strRunSerial)
        {
            base.PrePareSampleOrCal(strRunSerial);
            SignalSourceRefresh();
            SampleFreqRefresh(true);
            ValrolorCountRefresh();
            RS485Refresh(true);
        }

        /// <summary>
        /// Mirrors PrePareSampleOrCal for the end of sampling or calculation; only the RS485 flag
        /// differs.
        /// </summary>
        protected override void StopSampleOrCal()
        {
            base.StopSampleOrCal();
            SignalSourceRefresh();
            SampleFreqRefresh(true);
            ValrolorCountRefresh();
            RS485Refresh(false);
        }


        /// <summary>
        /// Called with bStoreStop true when storing ends and false when reback data ends; only the
        /// first case exports. It rebuilds the signal tree, then RefreshChatData reloads the charts
        /// and reports the run and its time range. Exports use that run and range, and run only if
        /// the refresh succeeded. Each export flag is read from the query as a string in which only
        /// "1" counts as on.
        /// </summary>
        private void EndStoreSample(string strRunSerial,bool bStoreStop)
        {
            try
            {
                this.RefreshSignalTree(null, null);


                Common.IRunEx run;
                double dbStartTime;
                double dbEndTime;
                // run and the two times are valid only when bRefreshOk is true, which is why every
                // export sits under that test.
                bool bRefreshOk = RefreshChatData(strRunSerial, out run, out dbStartTime, out dbEndTime);
                if (bStoreStop)
                {
                    if (bRefreshOk)
                    {
                        // The MATLAB export depends on the static AuthQuery switch. The other
                        // three depend on values read from the query.
                        if (AuthQuery.IsAutoExportMatlab)
                            ExportActiveRunDataToMatlab(run, dbStartTime, dbEndTime);

                        //下面执行单触发导出工作
                        IQuery mainQuery = m_MainController.GetQuery();
                        // Exports run in a fixed order: MATLAB, text, Excel, then averages. Each
                        // helper swallows its own export errors, so one failure does not block the
                        // next.
                        bool bIsSingleExtraTrig = ConvertToBool(mainQuery.GetDataValue("IsSingleExtraTrig"));
                        if (bIsSingleExtraTrig)
                        {
                            ExportActiveRunDataToTxt(run, dbStartTime, dbEndTime);
                        }

                        //下面执行自动导出到EXCEL工作
                        bool bIsAutoExportExcel = ConvertToBool(mainQuery.GetDataValue("IsAutoExportExcel"));
                        if (bIsAutoExportExcel)
                        {
                            ExportActiveRunDataToExcel(run, dbStartTime, dbEndTime);
                        }

                        //下面执行是否输出平均值
                        bool bIsSupportExportAverage = ConvertToBool(mainQuery.GetDataValue("IsSupportExportAverage"));
                        if (bIsSupportExportAverage)
                        {
                            OutputAverageValue(run, dbStartTime, dbEndTime);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // An exception outside the export helpers, such as one from the tree or chart
                // refresh, is logged here and skips the steps after it.
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
            
        }

        /// <summary>
        /// 将字符串转换为bool
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool ConvertToBool(string str)
        {
            // "1" → true. "0", "2", "true" or any non-numeric text → false, since a failed parse
            // leaves 0. Null or empty → false.
            bool ret = false;
            if (!string.IsNullOrEmpty(str))
            {
                int nResult = 0;
                int.TryParse(str, out nResult);
                ret = nResult == 1;
            }
            return ret;
        }

        /// <summary>
        /// 计算并导出平均值
        /// </summary>
        /// <param name="run"></param>
        /// <param name="dbStartTime"></param>
        /// <param name="dbEndTime"></param>
        private void OutputAverageValue(Common.IRunEx run, double dbStartTime, double dbEndTime)
        {
            // Writes one text file named after the active run into a folder named after the
            // project under a fixed data root, creating the folder if needed. FileMode.Create
            // below replaces any earlier file of that name. Only signals of type 1 are averaged,
            // read in chunks sized by GetInfo from the first signal.
            string strPathName = "";
            IProject project = m_MainController.GetIProject();
            string strFileName = project.GetActiveRunInfo().Name + ".txt";
            string strProName = project.GetProjectInfo().strProjectName;
            strPathName = "c:/Data/" + strProName;
            string strOutPutPath = System.IO.Path.Combine(strPathName, strFileName);
            if (!System.IO.Directory.Exists(strPathName))
                System.IO.Directory.CreateDirectory(strPathName);

            //算平均值
            //1--时域波形
            const int Time = 1;

            List<int> selectCondition = new List<int>() { Time };

            List<Signal> signallist = new List<Signal>();
            run.FindSignal(selectCondition, ref signallist);
            // An empty signallist throws here. The exception leaves this method and is logged by
            // EndStoreSample's catch.
            Signal s0 = signallist[0];


            long lDataCount = s0.GetTotalDataCount();
            int readtimes = 1;
            int pereachread = 1024;

            // A signal count of 1 gives chunks of 1,048,576 points. Example: 2,500,000 points →
            // readTimes 3, with chunks of 1,048,576, 1,048,576 and 2,500,000 % 1,048,576 =
            // 402,848.
            GetInfo(s0, 1, lDataCount, out readtimes, out pereachread);




            List<double> m_listCaleData = new List<double>();

            foreach (Signal item in signallist)
            {
                KeyValueList list = new KeyValueList();

                int datacount01 = 0;
                // Every signal in the list is read with s0's point count, chunk size and sample
                // frequency.
                for (int nindex = 1; nindex <= readtimes; ++nindex)
                {
                    int lCount = 0;
                    if (nindex == readtimes)
                    {
                        // The last read takes the remainder. When the count is an exact multiple
                        // of the chunk size, that remainder is 0.
                        lCount = (int)(lDataCount % pereachread);
                    }
                    else
                    {
                        lCount = pereachread;
                    }


                    // Chunk bounds in seconds are the point offsets divided by s0's sample
                    // frequency.
                    double dbEnd = (datacount01 + lCount) / s0.GetSampleFreq();

                    double dbStart = datacount01 / s0.GetSampleFreq();


                    double[] xValue = null, yValue = null;
                    //get value
                    long lGet = ExportDataPlugin.ExportDataProvider.GetDataEx(item, 0, 0, dbStart, dbEnd, datacount01, lCount, out xValue, out yValue);
                    KeyValue kv = new KeyValue();

                    // Each chunk's mean is stored with its point count as the key. datacount01
                    // advances only when data came back, so an empty read leaves the next chunk at
                    // the same offset.
                    if (lGet != 0 && xValue.Length != 0)
                    {
                        kv.Key = lCount.ToString();
                        kv.Value = xValue.Average().ToString();
                        list.Add(kv);
                        xValue = null;
                        yValue = null;
                        datacount01 = datacount01 + lCount;
                    }


                }
                // The count-weighted mean of chunk means equals the mean of all points. Example:
                // 1024 points averaging 2.0 and 512 averaging 5.0 give (2048 + 2560) / 1536 = 3.0.
                // The floor of 1 on m_norm avoids division by zero when every key parses to 0. A
                // signal with no data gets 0.
                double avg = 0;
                if (list != null && list.Count > 0 && lDataCount != 0)
                {

                    double m_Sum = 0;
                    long m_norm = 0;
                    foreach (KeyValue item02 in list)
                    {
                        m_Sum = m_Sum + ObdeVio.ExtFun.ToDouble(item02.Key) * ObdeVio.ExtFun.ToDouble(item02.Value);
                        m_norm = m_norm + ObdeVio.ExtFun.ToInt(item02.Key);
                    }
                    if (m_norm <= 0)
                    {
                        m_norm = 1;
                    }
                    avg = m_Sum / m_norm;
                }
                m_listCaleData.Add(avg);
            }




            try
            {
                int xIndex;
                // The header timestamp comes from s0's start sample time, formatted as
                // year-month-day hours:minutes:seconds.
                DateTime dt = s0.GetValueTime(s0.GetStartSampleTime(0), 0, 0, out xIndex, 0);
                string format = "yyyy-MM-dd HH:mm:ss";


                //显示导出文本的消息框
                m_MainController.ShowTip(MultiLanguage.GetText(4087), false);

                // Errors while writing are swallowed by the empty catch. The tip shown above is
                // hidden in finally either way.
                FileStream fs = new FileStream(strOutPutPath, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                //开始写入
                sw.WriteLine("time["+dt.ToString(format)+"] 平均值");
                // m_listCaleData was filled in signallist order, so index i pairs each signal's
                // name with its average on one line.
                for (int i = 0; i < m_listCaleData.Count; i++)
                {
                    sw.WriteLine(signallist[i].GetName() + " " + m_listCaleData[i].ToString());
                }
                //清空缓冲区
                sw.Flush();
                //关闭流

                sw.Close();
                fs.Close();

                
            }
            catch
            { }
            finally
            {
                //截止显示导出文本的消息框
                m_MainController.HideTip();
            }
        }


        void GetInfo(Signal s0, int signalCount, long dataCount, out int readTimes, out int perEachTime)
        {
            // Splits a read budget of 1,048,576 points across signalCount signals, with a floor of
            // 1024 points per read. Example: 2,000 signals → 524, raised to 1024. Time-series
            // signals get one extra read for the remainder. Statistic and block signals get a
            // single read. Other kinds keep the defaults of one read of 1024.
            const int default_DataCount = 1024 * 1024;
            readTimes = 1;
            perEachTime = 1024;
            //时域波形
            if (s0.IsTimeSerial())
            {
                //计算本次读取的点数、读取时次
                //本次读取的点数
                perEachTime = default_DataCount / signalCount;
                //本次读取的点数最小1024
                if (perEachTime < 1024)
                    perEachTime = 1024;

                //读取时次
                //记录数除以每通道每次读取的记录数，即读取时次。
                readTimes = (int)(dataCount / perEachTime) + 1; //将最后不够读取的部分也当做一次，不然HDF5那边会误报		
            }
            //统计参数/块数据类型
            //读取比较简单，无需循环读数，读一次即可
            else if (s0.IsStatSerial() || s0.IsBlcokSerial())
            {
                readTimes = 1;
            }
        }



        private void ExportActiveRunDataToMatlab(Common.IRunEx run, double dbStartTime, double dbEndTime)
        {
            //主要是保存校时数据到Matlab文件中
            ExportParam exportPara = new ExportParam();
            ExportDataPlugin.ExportUserSelTmpParam userSel = new ExportDataPlugin.ExportUserSelTmpParam();
            // The three export helpers differ in OutputType (1 here, 2 for text, 0 for Excel) and
            // the flags set beside it. All three use 3 digits and relative time. This one sets
            // IsSaveInOneFile to false and includes only the run's time-domain signals.
            exportPara.OutputType = 1;
            exportPara.DigitalCount = 3;
            exportPara.IsRelativeTime = true;
            exportPara.IsSaveInOneFile = false;
            userSel.m_IsAutoExport = true;
            userSel.m_nInstantIndex = 0;
            userSel.m_dbBeginTime = dbStartTime;
            userSel.m_dbEndTime = dbEndTime;

            List<Signal> TimeSignalList = new List<Signal>();
            List<int> selectCondition = new List<int>() { Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TIME };
            run.FindSignal(selectCondition, ref TimeSignalList);
            // Signals are copied into the export selection. The begin and end times above limit
            // what is written.
            TimeSignalList.ForEach(F => { userSel.m_SaveSignal.Add(F); });

            try
            {
                // The tip stays up while the export runs and is hidden in finally. Failures are
                // swallowed so the remaining exports in EndStoreSample still run.
                m_MainController.ShowTip(MultiLanguage.GetText(4108), false);

                ExportData.Export exportMat = new ExportData.Export();
                exportMat.OutPut(exportPara, userSel, null, m_MainController.GetIProject());
            }
            catch
            { }
            finally
            {
                m_MainController.HideTip();
            }
        }

        private void ExportActiveRunDataToTxt(Common.IRunEx run, double dbStartTime, double dbEndTime)
        {
            //需保存时域数据到Text
            ExportParam exportPara = new ExportParam();
            ExportDataPlugin.ExportUserSelTmpParam userSel = new ExportDataPlugin.ExportUserSelTmpParam();
            // Same as the MATLAB export except OutputType 2, IsSaveTime false and IsSaveInOneFile
            // true.
            exportPara.OutputType = 2;
            exportPara.DigitalCount = 3;
            exportPara.IsRelativeTime = true;
            exportPara.IsSaveTime = false;
            exportPara.IsSaveInOneFile = true;
            userSel.m_IsAutoExport = true;
            userSel.m_nInstantIndex = 0;
            userSel.m_dbBeginTime = dbStartTime;
            userSel.m_dbEndTime = dbEndTime;

            List<Signal> signalList = new List<Signal>();
            List<int> selectCondition = new List<int>() { Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TIME };
            run.FindSignal(selectCondition, ref signalList);
            signalList.ForEach(F => { userSel.m_SaveSignal.Add(F); });

            try
            {
                m_MainController.ShowTip(MultiLanguage.GetText(4114), false);

                ExportData.Export exportMat = new ExportData.Export();
                exportMat.OutPut(exportPara, userSel, null, m_MainController.GetIProject());
            }
            catch
            { }
            finally
            {
                m_MainController.HideTip();
            }
        }

        private void ExportActiveRunDataToExcel(Common.IRunEx run, double dbStartTime, double dbEndTime)
        {
            ExportParam exportPara = new ExportParam();
            ExportDataPlugin.ExportUserSelTmpParam userSel = new ExportDataPlugin.ExportUserSelTmpParam();
            // The Excel export also includes FFT signals and sets IsSaveChannelNumber and
            // IsSaveTime. It names its own file: the run's show name plus localized text 1062,
            // placed in the folder that GetDirectoryName returns for the project directory, which
            // drops its last path segment.
            exportPara.OutputType = 0;
            exportPara.IsSaveChannelNumber = true;
            exportPara.DigitalCount = 3;
            exportPara.IsRelativeTime = true;
            exportPara.IsSaveTime = true;
            exportPara.IsSaveInOneFile = true;
            userSel.m_IsAutoExport = true;
            userSel.m_nInstantIndex = 0;
            userSel.m_dbBeginTime = dbStartTime;
            userSel.m_dbEndTime = dbEndTime;
            userSel.m_IsExteriorSetFileName = true;
            string strPathName = System.IO.Path.GetDirectoryName(m_MainController.GetIProject().GetProjectDir());
            string strFileName = run.GetShowName() + MultiLanguage.GetText(1062);
            userSel.m_ExteriorSetFileName = System.IO.Path.Combine(strPathName, strFileName);




            List<Signal> signalList = new List<Signal>();
            List<int> selectCondition = new List<int>() { Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TIME, Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_FFT };
            run.FindSignal(selectCondition, ref signalList);
            signalList.ForEach(F => { userSel.m_SaveSignal.Add(F); });

            try
            {
                m_MainController.ShowTip(MultiLanguage.GetText(4115), false);
                ExportData.Export exportMat = new ExportData.Export();
                exportMat.OutPut(exportPara, userSel, null, m_MainController.GetIProject());
            }
            catch
            { }
            finally
            {
                m_MainController.HideTip();
            }
        }

        /// <summary>
        /// A calculation over project runs reuses the sample-start path with the first run's
        /// serial. Nothing happens when there are no runs or while the controller is in analysis
        /// status. Invoke makes the raising thread wait until the charts are prepared.
        /// </summary>
        void Project_EventBeginCalc(object sender, CalEventArgs e)
        {
            if (e.RunsSerial.Count == 0 || m_MainController.IsAnalysisStatus())
                return;

            if (!CheckAccess())
            {
                Dispatcher.Invoke(() =>
                {
                    PrePareSampleOrCal(e.RunsSerial[0]);
                });
                return;
            }
            PrePareSampleOrCal(e.RunsSerial[0]);
        }

        /// <summary>
        /// End of calculation. Like the begin handler, it is skipped in analysis status, and Invoke
        /// waits for the UI work.
        /// </summary>
        void Project_EventFinishCalc(object sender, CalEventArgs e)
        {
            if (m_MainController.IsAnalysisStatus())
                return;

            if (!CheckAccess())
            {
                Dispatcher.Invoke(() =>
                {
                    StopSampleOrCal();
                });
                return;
            }
            StopSampleOrCal();
        }

        void Project_RebackDataEnd(object sender, EventPrj e)
        {
            // Dispatcher.Invoke runs the delegate directly when already on the UI thread. Passing
            // false refreshes the tree and charts without exporting.
            Dispatcher.Invoke(() =>
            {
                EndStoreSample(e.m_strRunSerial, false);
            });
        }

        private void CreateSampleFreqImageButton()
        {
            // Created enabled and visible. No check in this class hides it, unlike the other three
            // buttons.
            var btn = CreateImageButton((int)MsgKey.FreqSetting, "sampleFreqEnable.png", "sampleFreqUnEnable.png", new Thickness(5, 0, 0, 0), true);
            this.AddImageButton(btn);
            m_btnFreqSet = btn;
        }

        private void CreateSiganlSourceImageButton()
        {
            // Starts collapsed. CheckSignalSourceStatus shows it when the online channel manager
            // reports a signal source.
            var btn = CreateImageButton((int)MsgKey.SignalSource, "measure10.png", "measure10b.png", new Thickness(5, 0, 0, 0), true);
            btn.Visibility = Visibility.Collapsed;
            this.AddImageButton(btn);
            m_btnSignalSource = btn;
        }

        private void CreateValrolorCountImageButton()
        {
            // Starts collapsed. CheckValrolorCountButtonStatus shows it when the controller
            // supports snapshots.
            var btn = CreateImageButton((int)MsgKey.ValrolorCount, "valrolorCountEnable.png", "valrolorCountUnEnable.png", new Thickness(5, 0, 0, 0), true);
            btn.Visibility = Visibility.Collapsed;
            this.AddImageButton(btn);
            m_btnValrolorSaveCount = btn;
        }

        private void CheckSignalSourceStatus()
        {
            if (m_btnSignalSource == null)
                return;

            // Dispatcher.Invoke is synchronous, so the visibility is set before this method
            // returns on any thread. Both branches do the same work.
            if (!CheckAccess())
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    bool isHasSource = m_MainController.GetOnLineGroupChannelManage().IsExistSignalSource();
                    if (isHasSource)
                    {
                        m_btnSignalSource.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        m_btnSignalSource.Visibility = Visibility.Collapsed;
                    }
                }));
            }
            else
            {
                bool isHasSource = m_MainController.GetOnLineGroupChannelManage().IsExistSignalSource();
                if (isHasSource)
                {
                    m_btnSignalSource.Visibility = Visibility.Visible;
                }
                else
                {
                    m_btnSignalSource.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void CheckValrolorCountButtonStatus()
        {
            if (null == m_btnValrolorSaveCount)
            {
                return;
            }

            if (!CheckAccess())
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    // Visible exactly when IsSupportSnapShot is true, in either branch.
                    bool isHasSource = m_MainController.IsSupportSnapShot();
                    m_btnValrolorSaveCount.Visibility = isHasSource ? Visibility.Visible : Visibility.Collapsed;
                }));
            }
            else
            {
                bool isHasSource = m_MainController.IsSupportSnapShot();
                m_btnValrolorSaveCount.Visibility = isHasSource ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 上端界面

        /// </summary>
        /// <param name="btn"></param>
        protected override bool ProcessDHImageButton(DHImageButton btn)
        {
            // The base class handles its own buttons first, and a true from it ends the check.
            // Otherwise each of the four buttons opens its panel and the method returns true; any
            // other button returns false.
            bool b = base.ProcessDHImageButton(btn);
            if (b)
                return true;
            b = false;
            if (btn == m_btnSignalSource)
            {
                b = true;
                SetSignalSourceSetupViewVisible(Visibility.Visible);
            }
            else if (btn == m_btnFreqSet)
            {
                b = true;
                SetSampleFreqSetVisible(Visibility.Visible);
            }
            else if (btn == m_btnValrolorSaveCount)
            {
                b = true;
                SetValrolorCountVisible(Visibility.Visible);
            }

            else if (btn == m_btnRS485)
            {
                b = true;
                SetRS485Visible(Visibility.Visible);
            }
            return b;
        }

        /// <summary>
        /// Showing the panel also checks for new signal sources and reloads the channel list with
        /// true; the general refresh path passes false. Hiding only changes visibility.
        /// </summary>
        private void SetSignalSourceSetupViewVisible(Visibility vis)
        {
            if (m_ucSignalSource == null)
                return;
            m_ucSignalSource.Visibility = vis;
            if (m_ucSignalSource.Visibility == Visibility.Visible)
            {
                m_ucSignalSource.SetIsExistNewSignalSource();
                m_ucSignalSource.FillSignalSourceChannelList(true);
            }
        }

        /// <summary>
        /// Settings panels, each created once in the constructor and added with AddUseControl. The
        /// Create methods return early if the field is already set.
        /// </summary>
        SampleFreqSet m_SampleFreqSet = null;
        ParamCommonControl.SignalSourceSetupView m_ucSignalSource = null;
        ValrolorCountView m_ValrolorCountView = null;
        RS485View m_RS485View = null;

        /// <summary>
        /// Toolbar buttons. ProcessDHImageButton compares them by reference to decide which panel
        /// to open.
        /// </summary>
        DHImageButton m_btnFreqSet = null;
        DHImageButton m_btnSignalSource = null;
        DHImageButton m_btnValrolorSaveCount = null;
        DHImageButton m_btnRS485 = null;


        private void CreateSampleFreqSet()
        {
            if (m_SampleFreqSet != null)
                return;
            m_SampleFreqSet = new SampleFreqSet();
            // Hidden until its button is pressed.
            m_SampleFreqSet.Visibility = Visibility.Collapsed;
            this.AddUseControl(m_SampleFreqSet);
        }

        private void CreateSignalSourceSetupView()
        {
            if (m_ucSignalSource != null)
                return;
            m_ucSignalSource = new ParamCommonControl.SignalSourceSetupView();
            m_ucSignalSource.Visibility = Visibility.Collapsed;
            this.AddUseControl(m_ucSignalSource);
        }

        private void CreateValrolorCountView()
        {
            if (null != m_ValrolorCountView)
                return;

            m_ValrolorCountView = new ValrolorCountView();
            m_ValrolorCountView.Visibility = Visibility.Collapsed;
            this.AddUseControl(m_ValrolorCountView);
        }

        /// <summary>
        /// A missing panel is skipped. True is passed at sample start and stop; false on parameter
        /// change, on load and when the panel is shown.
        /// </summary>
        private void SampleFreqRefresh(bool isSampleStartStop)
        {
            if (m_SampleFreqSet != null)
                m_SampleFreqSet.Refresh(isSampleStartStop);
        }

        private void SignalSourceRefresh()
        {
            if (m_ucSignalSource != null)
            {
                m_ucSignalSource.FillSignalSourceChannelList(false);
            }
        }

        private void ValrolorCountRefresh()
        {
            if (null != m_ValrolorCountView)
            {
                m_ValrolorCountView.Refresh();
            }
        }

        /// <summary>
        /// Hiding only changes visibility. Showing also reloads the panel with false.
        /// </summary>
        private void SetSampleFreqSetVisible(Visibility vis)
        {
            if (m_SampleFreqSet == null)
                return;

            m_SampleFreqSet.Visibility = vis;
            if (m_SampleFreqSet.Visibility == Visibility.Visible)
            {
                SampleFreqRefresh(false);
            }
        }

        private void SetValrolorCountVisible(Visibility vis)
        {
            if (null == m_ValrolorCountView)
                return;

            m_ValrolorCountView.Visibility = vis;
            if (Visibility.Visible == vis)
            {
                ValrolorCountRefresh();
            }
        }

        /// <summary>
        /// Loaded can fire more than once in WPF when the control re-enters the visual tree. Every
        /// load refreshes all four panels with non-sampling flags.
        /// </summary>
        void MeasureViewForm_Loaded(object sender, RoutedEventArgs e)
        {
            SampleFreqRefresh(false);
            SignalSourceRefresh();
            ValrolorCountRefresh();
            RS485Refresh(false);
        }

        void MeasureViewControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// A click on the chart container goes through the base button handler as if the
        /// sample-frequency button had been pressed, with null mouse args.
        /// </summary>
        private void ChartContainer_Click(object sender, EventArgs e)
        {
            DHImageButton_MouseLeftButtonDown(m_btnFreqSet, null);
        }


        private void AddShortKeys()
        {
            WpfExtFun.AddShortcutKey(this, ModifierKeys.None, Key.F5, (F, e) =>
            {
            });
            WpfExtFun.AddShortcutKey(this, ModifierKeys.None, Key.F4, (F, e) =>
            {
            });
            WpfExtFun.AddShortcutKey(this, ModifierKeys.None, Key.F3, (F, e) =>
            {
            });
            WpfExtFun.AddShortcutKey(this, ModifierKeys.None, Key.F1, (F, e) =>
            {
            });
            WpfExtFun.AddShortcutKey(this, ModifierKeys.None, Key.F2, (F, e) =>
            {
            });
        }



        /// <summary>
        /// Reverses SetParam after base.Dispose. Both timers are stopped, and each handler SetParam
        /// added is removed from the hardware control, the controller, the parameter operator, the
        /// chart style and the project current at this moment. Removing with new delegates works
        /// because delegates compare by target and method. Controller-side removal is skipped when
        /// no controller was set.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.Loaded -= new RoutedEventHandler(MeasureViewForm_Loaded);
            this.GetChartContainer().Click -= new EventHandler(ChartContainer_Click);
            if (m_Timer != null)
            {
                m_Timer.Elapsed -= new System.Timers.ElapsedEventHandler(t_Elapsed);
                m_Timer.Stop();
                // Close and Dispose both release the timer after Stop, so no deferred refresh can
                // fire after disposal begins.
                m_Timer.Close();
                m_Timer.Dispose();
            }
            #region  时域软件统计通道个数显示 ADD
            DisposeStatDisplaySignalTimer();
            #endregion 时域软件统计通道个数显示 ADD END
            if (m_MainController != null)
            {
                Common.IMainController controller = m_MainController;
                controller.GetHardWareCtrl().EventParamChange -= new EventHandler<EventArgs>(HardWare_EventParamChange);
                controller.GetHardWareCtrl().EventParamChanged -= new EventHandler<EventArgs>(HardWare_EventParamChanged);
                controller.GetHardWareCtrl().SampleStatusChanged -= new EventHandler<EventArgs>(HardWare_SampleStatusChanged);
                controller.GetHardWareCtrl().NeedStopSample -= new EventHandler<EventArgs>(HardWare_NeedStopSample);
                controller.GetHardWareCtrl().MacLinkChanged -= new EventHandler<EventArgs>(HardWare_MacLinkChanged);
                controller.GetHardWareCtrl().NewMacLink -= new EventHandler<EventArgs>(MainWindow_NewMacLink);
                controller.GetHardWareCtrl().EventRebackLostDataEnd -= new EventHandler<EventArgs>(MeasureViewControl_EventRebackLostDataEnd);
                controller.EventInstantSampleEndCal -= new EventHandler<Common.TrigSampleEndEventArgs>(MainControl_EventInstantSampleEndCal);
                controller.EventInstantSamplePrepareNextSample -= new EventHandler<Common.TrigSampleEndEventArgs>(MainControl_EventInstantSamplePrepareNextSample);
                controller.EventPrepareSampleStart -= new EventHandler<Common.PrePareEventArgs>(MainControl_EventPrepareSampleStart);
                controller.EventSampleStart -= new EventHandler<EventArgs>(MainControl_EventSampleStart);
                controller.EventSampleStop -= new EventHandler<EventArgs>(MainControl_EventSampleStop);
                controller.EventStoreSampleStop -= new EventHandler<EventPrj>(MainControl_EventStoreSampleStop);
                controller.GetParamOperator().EventParamLoad -= new EventHandler<Common.ParamEvent>(MainControl_ParamLoad);
                controller.GetParamOperator().EventParamSave -= new EventHandler<Common.ParamSaveEvent>(MainControl_EventParamSave);
                controller.GetParamOperator().EventParamNew -= new EventHandler<EventArgs>(MainControl_EventParamNew);
                controller.SignalChanged -= new EventHandler<EventArgs>(RefreshSignalTree);

                 m_MainController.GetChartStyle().EventChangedStyle -= new Action(MeasureViewControl_EventChangedStyle);

                IProject project = controller.GetIProject();
                if (project != null)
                {
                    project.ActiveRunChanged -= new EventHandler<EventActiveRunArgs>(RefreshSignalTree);
                    project.EventProjectOpen -= new EventHandler<EventArgs>(RefreshSignalTree);
                    project.EventRunRemoved -= new EventHandler<EventPrj>(RefreshSignalTree);
                    project.EventNewRun -= new EventHandler<EventPrj>(RefreshSignalTree);
                    project.EventOpenRun -= new EventHandler<EventPrj>(RefreshSignalTree);
                    project.EventStoreRule -= new EventHandler<EventArgs>(project_EventStoreRule);
                    project.EventBeginCalc -= new EventHandler<CalEventArgs>(Project_EventBeginCalc);
                    project.EventFinishCalc -= new EventHandler<CalEventArgs>(Project_EventFinishCalc);
                    project.RebackDataEnd -= new EventHandler<EventPrj>(Project_RebackDataEnd);
                }
            }
        }

        #region 丢失数据回补过程中的数据刷新
        /// <summary>
        /// Queued on the UI thread without making the hardware thread wait, like the other
        /// BeginInvoke handlers.
        /// </summary>
        private void MeasureViewControl_EventRebackLostDataEnd(object sender, EventArgs e)
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(() => { LostDataRebackEnd(); });
                return;
            }
            LostDataRebackEnd();
        }


        private void LostDataRebackEnd()
        {
            // After lost data has been filled back in, the active run recounts its data and the
            // charts fetch their data again. The whole run is recomputed from 0 only when no
            // channel group still reports lost data. A run that is not an IRunEx is ignored.
            IRun run = m_MainController.GetIProject().GetActiveIRun();
            Common.IRunEx runEx = run as Common.IRunEx;
            if (runEx != null)
            {
                // The count is rechecked before the charts refetch, so they read the new total.
                run.CheckTotalDataCount();

                m_ChatsManage.AllBaseControlReGetShowData();

                if (!runEx.GetChannelGroupManage().IsExistLostData())
                {
                    // While gaps remain, recomputation waits for a later reback end, so derived
                    // data is built once over the complete run.
                    m_MainController.GetIProject().RecomputeRunAllData(runEx.GetRunSerialNumber(), 0, false);
                }
            }
        }
        #endregion
        private void RS485Refresh(bool m_bisenable)
        {
            if (m_RS485View != null)
                m_RS485View.Refresh(m_bisenable);
        }
        private void CreatRS485View()
        {
            if (m_RS485View != null)
                return;
            m_RS485View = new RS485View();
            m_RS485View.Visibility = Visibility.Collapsed;
            this.AddUseControl(m_RS485View);
        }

        private void CreateRS485ImageButton()
        {
            var btn = CreateImageButton((int)MsgKey.RS485, "RS485Enable.png", "RS485UnEnable.png", new Thickness(5, 0, 0, 0), true);
            btn.Visibility = Visibility.Collapsed;
            this.AddImageButton(btn);
            m_btnRS485 = btn;
        }

        /// <summary>
        /// Opening the RS485 panel calls ResetParam rather than Refresh, reloading its parameters
        /// each time it is shown.
        /// </summary>
        private void SetRS485Visible(Visibility vis)
        {
            if (null == m_RS485View)
                return;
            m_RS485View.Visibility = vis;
            if (Visibility.Visible == m_RS485View.Visibility)
            {
                m_RS485View.ResetParam();
            }
        }

        /// <summary>
        /// Visible only when an RS485 channel exists and GetMode returns more than 0; either
        /// condition false hides it. Uses the same synchronous marshalling as the other checks.
        /// </summary>
        private void CheckRS485ButtonStatus()
        {
            if (null == m_btnRS485)
            {
                return;
            }

            if (!CheckAccess())
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    bool isHasSource = m_MainController.GetOnLineGroupChannelManage().IsExist485Chn();
                    if (isHasSource && GetMode() > 0)
                    {
                        m_btnRS485.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        m_btnRS485.Visibility = Visibility.Collapsed;
                    }
                }));
            }
            else
            {
                bool isHasSource = m_MainController.GetOnLineGroupChannelManage().IsExist485Chn();
                if (isHasSource && GetMode() > 0)
                {
                    m_btnRS485.Visibility = Visibility.Visible;
                }
                else
                {
                    m_btnRS485.Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// 获取当前硬件模式
        /// </summary>
        /// <returns>返回0表示便携模式
        /// 返回1表示显控模式</returns>
        private int GetMode()
        {
            // The hardware ini file is read on every call, so an edit takes effect at the next
            // check. A missing key yields 0, which keeps the RS485 button hidden.
            CommonIniFile m_IniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            int m_mode = m_IniFile.ReadInt("SystemParameter", "ZQYIsShowHand", 0);
            return m_mode;
        }

    }
}
