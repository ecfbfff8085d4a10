/*
 * Shows octave-band spectra for the signals selected in a chart and keeps their per-signal
 * calculation state in step with the chart. Each selected signal gets an OctaveChatParam holding
 * its FFT, window, averager, block wrapper, data buffer and process-data reader, all configured
 * from the single shared m_AlgParam. Live data arrives through UpdateDataSource: CalRealData
 * gathers pending samples, a background thread woken by m_Event turns them into band levels in
 * CalRealDataEx, and the next CalRealData call moves that result into the buffer the chart reads.
 * In analysis mode the same work runs synchronously, and for recorded data SetAnchorPoint reads
 * one analysis block at a chosen time through CalData. Parameter setters rebuild every signal's
 * state through ResetCal, and the averaging flag and algorithm parameters are saved and loaded as
 * XML nodes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Drawing.Imaging;
using Algorithm;
using Display;
using ObdeVio;

using ExportDataPlugin;
using ExportData;


namespace ViewControl
{
    /// <summary>
    /// Also acts as the ISignalInfoQuery handed to OctaveAgent and to the exporter, answering
    /// per-signal questions from its own list of signal states and returning fixed fallbacks when a
    /// serial has no state.
    /// </summary>
    class OctaveControl : BaseControl, ISignalInfoQuery
    {
        /// <summary>
        /// These node names are used both when saving and when reading back in SetValue, and the
        /// constructor registers them in m_NodesName, so the two places must use the same strings.
        /// </summary>
        protected const string ALGPARAM = "AlgParam";
        protected const string AVERAGE = "Average";

        /// <summary>
        /// One parameter set for all signals in the chart; InitOctaveChatParam copies its window,
        /// average, overlap and octave settings into each signal's state, so a change only reaches
        /// the states after ResetCal.
        /// </summary>
        public OctaveAlgParam m_AlgParam = new OctaveAlgParam();



        /// <summary>
        /// State per displayed signal. The worker thread iterates this list in CalRealTimeData, so
        /// entries added or removed here are seen by its next pass.
        /// </summary>
        List<OctaveChatParam> m_lstChatSignal;//计算参数
        /// <summary>
        /// Signals whose events this control is subscribed to; UnRegisterAllSignal empties it and
        /// ResetAllSignalInPanel refills it from the chart's own list.
        /// </summary>
        List<Signal> m_lstSignal;



        /// <summary>
        /// Manual-reset event that wakes the worker once CalRealData has stored new input; it stays
        /// set until the worker resets it.
        /// </summary>
        ManualResetEvent m_Event;//外界的操作事件
        /// <summary>
        /// Null while no worker runs; CreateDealDataThread starts one only when this is null, and
        /// the worker clears it when it leaves its loop.
        /// </summary>
        Thread m_Thread;//计算线程
        /// <summary>
        /// Set only by CloseChat; the worker checks it at the top of each loop pass, so it stops
        /// after its current wait ends.
        /// </summary>
        bool m_bCloseThread;

        /// <summary>
        /// When true, spectra go through the averager with the configured overlap and CalData skips
        /// single-block reads; saved and loaded under the AVERAGE node.
        /// </summary>
        bool m_bAverage = false;

        /// <summary>
        /// Set when a new result reaches a data buffer; RefreshChat repaints only while it is set
        /// and then clears it.
        /// </summary>
        bool m_bExistData;

        /// <summary>
        /// Transient index and time position of the last anchor from SetAnchorPoint; CalData reads
        /// them for every signal, also when ResetCal reinitialises the states.
        /// </summary>
        int m_nInstantIndex = 0;
        double m_dbPoint = 0;

        /// <summary>
        /// Raised by FireAverageChanged after ResetCal and after each averaged block; in live mode
        /// the latter runs on the worker thread, so handlers are called on that thread.
        /// </summary>
        public event EventHandler<EventArgs> EventAverageCountChanged;

        public OctaveControl()
        {
            m_lstChatSignal = new List<OctaveChatParam>();
            m_lstSignal = new List<Signal>();

            // Created unsignalled, so a newly started worker waits for the first CalRealData
            // before computing anything.
            m_Event = new ManualResetEvent(false);

            SetActionType();

            m_CanExportToWord = true;

            // Registers the two extra XML node names this control contributes, matching the keys
            // handled in Save and SetValue.
            m_NodesName.Add(AVERAGE);
            m_NodesName.Add(ALGPARAM);

            // Double-buffered user painting with all painting done in WM_PAINT keeps the frequent
            // redraws from flickering.
            this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            m_Event.Reset();
        }
        /// <summary>
        /// No file says which action type the octave chart sets (its twin, 136's OctaveAlgorithmControl,
        /// sets none), so the base control's mouse and menu actions stay as they are.
        /// </summary>
        private void SetActionType()
        {
        }
        /// <summary>
        /// Reports the count from the first signal's averager only; with no signals it is 0.
        /// </summary>
        public int GetAverageCount()
        {
            if (m_lstChatSignal.Count != 0)
            {
                return m_lstChatSignal[0].m_Average.GetAverageCount();
            }
            return 0;
        }


        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Clears any wakeup left from an earlier run before the worker is started or reused,
            // so it waits for fresh input.
            m_Event.Reset();

            CreateDealDataThread();

            //计划恢复到最初状态
            foreach (OctaveChatParam octaveParam in m_lstChatSignal)
            {
                // Each signal's block wrapper, averager, buffer and process-data reader start
                // over; with averaging on the averager gets ResetAverage instead of Clear, the
                // same choice InitOctaveChatParam makes.
                octaveParam.m_AverageWrap.ReSet();
                if (m_bAverage)
                {
                    octaveParam.m_Average.ResetAverage();
                }
                else
                {
                    octaveParam.m_Average.Clear();
                }
                octaveParam.m_DataBuffer.Reset();
                octaveParam.m_ProcessData.Reset();
            }
            m_bExistData = false;

            // The caller gets the chart's own preparation result; the octave state above is reset
            // whatever that result is.
            return m_Chat.PrepareSample(sampleinfo);

        }

        /// <summary>
        /// True when there are no signals or every signal's buffer already holds data; otherwise
        /// the chart is asked with query 104 and the inverse of its boolean answer is returned, or
        /// false if that query fails.
        /// </summary>
        public bool IsDataEnough()
        {
            bool bEnough = false;
            if (m_lstChatSignal.Count == 0)
            {
                return true;
            }

            //判断对应的octaveChatParam的block是否足够
            bEnough = true;
            for (int nIndex = 0; nIndex < m_lstChatSignal.Count; nIndex++)
            {
                if (!m_lstChatSignal[nIndex].m_DataBuffer.IsExistData())
                {
                    bEnough = false;
                    break;
                }
            }

            if (bEnough == true)
            {
                return true;
            }

            //没有足够的block数据，查找图形上的数据
            QueryCommand querycmd = new QueryCommand(104);
            if (m_Chat.Query(querycmd))
            {
                bool bRes = (bool)querycmd.m_wParam;
                return !bRes;
            }
            return false;
        }

        private void InitOctaveChatParam(OctaveChatParam octaveParam)
        {
            // The analysis block length depends only on the sample frequency, and m_Delta is the
            // width of one FFT line: a sample frequency of 25600 with 8192 points would give 3.125
            // Hz per line.
            octaveParam.m_AnalysisCount = Octave.GetAnalysisCount(octaveParam.m_Signal.GetSampleFreq());
            octaveParam.m_Delta = octaveParam.m_Signal.GetSampleFreq() / octaveParam.m_AnalysisCount;

            octaveParam.m_AddWindow.SetAttribute(m_AlgParam.m_WindowParam, octaveParam.m_AnalysisCount, octaveParam.m_Signal.GetSampleFreq());
            // Averaging uses the configured overlap and resets the averager with the shared type
            // and exponent; without it the averager is cleared and overlap is 0. The last
            // SetWrapInfo argument differs only by whether the signal is real-time.
            if (m_bAverage)
            {
                octaveParam.m_Average.SetAttribute(octaveParam.m_AnalysisCount, m_AlgParam.m_AverageType, 0);
                octaveParam.m_Average.SetExpValue(m_AlgParam.m_ExpValue);
                octaveParam.m_Average.ResetAverage();
                if (octaveParam.m_Signal.IsRealTime())
                {
                    octaveParam.m_AverageWrap.SetWrapInfo(octaveParam.m_AnalysisCount, m_AlgParam.m_Overlap, 10);
                }
                else
                {
                    octaveParam.m_AverageWrap.SetWrapInfo(octaveParam.m_AnalysisCount, m_AlgParam.m_Overlap, 0);
                }
            }
            else
            {
                octaveParam.m_Average.Clear();
                if (octaveParam.m_Signal.IsRealTime())
                {

                    octaveParam.m_AverageWrap.SetWrapInfo(octaveParam.m_AnalysisCount, 0, 1);
                }
                else
                {
                    octaveParam.m_AverageWrap.SetWrapInfo(octaveParam.m_AnalysisCount, 0, 0);
                }
            }
            octaveParam.m_AverageWrap.ReSet();

            // Limits the stored blocks so block count × analysis count × 8 stays near 1 MiB: 8192
            // points give 1048576 / 65536 = 16 blocks, while anything above 65536 points gives 1
            // or 0 and is raised to 2.
            int nMax = (1024 * 1024) / (octaveParam.m_AnalysisCount * 4 * 2);
            if (nMax < 2)
            {
                nMax = 2;
            }

            octaveParam.m_DataBuffer.SetBlockBufferSize(nMax, 0);
            octaveParam.m_DataBuffer.Reset();

            // May adjust the octave indices, start position and band count in m_AlgParam, so the
            // indices are read after it and the adjusted values are what the octave object gets.
            CalStartPosAndFreqNum(false);
            int nLowIndex = m_AlgParam.m_OctaveLowIndex;
            int nHighIndex = m_AlgParam.m_OctaveHighIndex;

            octaveParam.m_Octave.SetWinType(m_AlgParam.m_WindowParam.m_nWinType);
            octaveParam.m_Octave.SetOctaveParam(m_AlgParam.m_OctaveType, m_AlgParam.m_WeightType, nHighIndex, nLowIndex);

            // Recomputes the buffer from the recorded file at the stored anchor; while averaging
            // CalData returns false at once and the buffer stays as just reset.
            CalData(octaveParam);
        }


        /// <summary>
        /// Hands the shared parameters to Octave by reference, which may change the weight type and
        /// both band indices and writes start position, band count and start and end frequencies
        /// back into m_AlgParam. bChangeLow is passed through unchanged, and only SetStartFreqIndex
        /// passes true.
        /// </summary>
        void CalStartPosAndFreqNum(bool bChangeLow)
        {
            Octave.GetOctaveFreqNumAndStartPos((int)m_AlgParam.m_OctaveType, ref m_AlgParam.m_WeightType, ref m_AlgParam.m_OctaveHighIndex, ref m_AlgParam.m_OctaveLowIndex, out m_AlgParam.m_StartPos,
                   out m_AlgParam.m_CenterFreqNum, out m_AlgParam.m_StartFreq, out m_AlgParam.m_EndFreq, bChangeLow);
        }

        /// <summary>
        /// Null signals are ignored. The new state goes through the full InitOctaveChatParam setup
        /// before it is appended, so the worker never iterates a half-configured entry.
        /// </summary>
        private void AddChat(Signal signal)
        {
            if (signal == null)
            {
                return;
            }

            OctaveChatParam octaveParam = new OctaveChatParam();


            octaveParam.m_Signal = signal;
            InitOctaveChatParam(octaveParam);
            m_lstChatSignal.Add(octaveParam);


        }


        /// <summary>
        /// Resynchronises with the chart: query 6 returns the chart's SignalInfo list, each entry
        /// that still resolves to a Signal is tracked and subscribed again, and states whose signal
        /// is no longer listed are removed. If the query fails every state is dropped. Command 138
        /// with the chart rectangle goes out at the end.
        /// </summary>
        private void ResetAllSignalInPanel()
        {
            // Empties m_lstSignal as well as unsubscribing, so the list below holds only signals
            // found in this pass and none is subscribed twice.
            UnRegisterAllSignal();

            if (!ExtFun.QueryCmd(m_Chat, m_QueyCmd, 6, null, null))
            {
                m_lstChatSignal.Clear();
                return;
            }

            //获取所有的Signal
            List<SignalInfo> retlist = m_QueyCmd.m_wParam as List<SignalInfo>;

            foreach (SignalInfo info in retlist)
            {
                Signal signal = m_SignalQuery.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                if (signal == null)
                {
                    continue;
                }
                m_lstSignal.Add(signal);
                RegisterSignal(signal);
            }

            // Stale states are collected first and removed afterwards, because removing from
            // m_lstChatSignal inside its own foreach would throw InvalidOperationException.
            // Matching here is by reference to the Signal object.
            List<OctaveChatParam> lstNotExit = new List<OctaveChatParam>();

            foreach (OctaveChatParam chatparammp in m_lstChatSignal)
            {
                if (m_lstSignal.Count(F => F == chatparammp.m_Signal) == 0)
                {
                    lstNotExit.Add(chatparammp);
                }
            }

            for (int j = 0; j < lstNotExit.Count; j++)
            {
                m_lstChatSignal.Remove(lstNotExit[j]);
            }
            lstNotExit.Clear();

            ExtFun.SendCmd(m_Chat, 138, GetChartRect(), null);
        }
        /// <summary>
        /// Sets the close flag for the worker and drops all subscriptions before the base closes
        /// the chart, then releases the event's handle.
        /// </summary>
        public override void CloseChat()
        {
            m_bCloseThread = true;
            UnRegisterAllSignal();
            base.CloseChat();
            m_Event.Close();
        }

        /// <summary>
        /// Every handler added here needs its matching removal in UnRegisterSignal; removing with a
        /// new delegate works because delegates compare equal by target and method. Several
        /// different events share BaseParamChanged.
        /// </summary>
        protected void RegisterSignal(Signal ySignal)
        {
            if (ySignal != null)
            {
                ySignal.EventAnalysisBlockSizeChanged += new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventStatusChanged += new EventHandler<SignalEventArgs>(ySignal_EventStatusChanged);
                ySignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                ySignal.EventSampleFreqChanged += new EventHandler<SignalEventArgs>(SourceSignal_EventSampleFreqChanged);
                ySignal.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>(ySignal_EventSignalNameChanged);
                ySignal.EventBaseChanged += new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>(BaseParamChanged);
                ySignal.EventSampleParamChanged += new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.CoordinateChanged += new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventDelSignal += new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventSignalClosed += new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>(_y_EventSignalSerialChanged);
            }
        }


        protected void UnRegisterSignal(Signal ySignal)
        {
            if (ySignal != null)
            {
                ySignal.EventAnalysisBlockSizeChanged -= new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventStatusChanged -= new EventHandler<SignalEventArgs>(ySignal_EventStatusChanged);
                ySignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                ySignal.EventSampleFreqChanged -= new EventHandler<SignalEventArgs>(SourceSignal_EventSampleFreqChanged);
                ySignal.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>(ySignal_EventSignalNameChanged);
                ySignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>(BaseParamChanged);
                ySignal.EventSampleParamChanged -= new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.CoordinateChanged -= new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventDelSignal -= new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>(_y_EventSignalSerialChanged);
            }

        }










        /// <summary>
        /// Sends command 566 carrying the signal's current serial number and the event's string to
        /// the chart, then queues command 141.
        /// </summary>
        void _y_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            string strData = e.strData;
            Command cmd = new Command(566, 0, e.datachangesignal.GetSerialNumber(), strData);
            m_Chat.ReceiveOperateID(cmd);
            m_Chat.DelayDealCmd(141);
        }


        /// <summary>
        /// Queues command 141 through DelayDealCmd instead of sending it at once; block-size, base,
        /// unit, sample-parameter and coordinate changes all end here.
        /// </summary>
        protected void BaseParamChanged(object sender, SignalEventArgs e)
        {
            m_Chat.DelayDealCmd(141);
        }

        /// <summary>
        /// A name change only needs the same queued command 141 as the other base-parameter events.
        /// </summary>
        void ySignal_EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            m_Chat.DelayDealCmd(141);
        }

        /// <summary>
        /// Gives each tracked signal that has no state a new one, matching by serial number; it
        /// never removes anything, since ResetAllSignalInPanel has already dropped stale states.
        /// </summary>
        private void AddAndDeloctchatParam()
        {
            foreach (Signal SF in m_lstSignal)
            {
                if (m_lstChatSignal.Count(o => o.m_Signal.GetSerialNumber() == SF.GetSerialNumber()) == 0)
                {
                    AddChat(SF);
                }
            }
        }
        /// <summary>
        /// Unsubscribes every tracked signal and then clears the list, so any later RegisterSignal
        /// starts from no subscriptions.
        /// </summary>
        private void UnRegisterAllSignal()
        {
            if (m_lstSignal != null)
            {
                foreach (Signal signal in m_lstSignal)
                {
                    UnRegisterSignal(signal);
                }
                m_lstSignal.Clear();
            }
        }

        /// <summary>
        /// Replaces the whole selection with the given list: old states are cleared before the old
        /// subscriptions go, then each new signal is tracked, subscribed and given a fresh state in
        /// that order.
        /// </summary>
        protected void ResetSignalList(List<Signal> lstSignal)
        {
            m_lstChatSignal.Clear();
            UnRegisterAllSignal();
            foreach (Signal signal in lstSignal)
            {
                m_lstSignal.Add(signal);
                RegisterSignal(signal);
                AddChat(signal);
            }
        }

        /// <summary>
        /// A signal whose serial is already in m_SelSignalSerial (filled by GetSelectSignal) is
        /// sent with command 113 and its SignalInfo; any other gets a state and command 3 with the
        /// line condition built by an OctaveAgent, and if that condition cannot be built nothing is
        /// sent.
        /// </summary>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            if (m_SignalQuery == null)
            {
                return;
            }
            Signal signal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);

            if (signal == null)
            {
                return;
            }

            int nCmd = 3;
            if (Array.Exists(m_SelSignalSerial, o => o == signainfo.SerialNumber))
            {
                nCmd = 113;
            }

            object wParam = null;
            if (nCmd != 3)
            {
                wParam = signainfo;
            }
            else
            {
                OctaveAgent octaveAgent = new OctaveAgent();

                octaveAgent.m_bBufferRead = true;
                octaveAgent.m_strYRunSerialNumber = signainfo.RunSerialNumber;
                octaveAgent.m_strYRunName = signainfo.RunName;

                octaveAgent.m_SourceSignal = signal;
                octaveAgent.m_iSignalInfoQuery = this;
                AddChat(signal);

                AddLineInfo retInfo;
                if (!octaveAgent.GetLineCondition(out retInfo))
                {
                    return;
                }
                wParam = retInfo;
            }

            // After the command the chart's own list decides which signals are tracked, so the
            // resync and the add step must follow it.
            ExtFun.SendCmd(m_Chat, nCmd, wParam, null);
            ResetAllSignalInPanel();
            AddAndDeloctchatParam();

            // When not sampling and the signal belongs to the run serial "OnLineRunSerialNumber",
            // its buffered data is computed at once instead of waiting for a data event.
            if (!m_MainController.IsSampling() && signainfo.RunSerialNumber == "OnLineRunSerialNumber")
            {
                CalRealData(signal);
            }
        }
        /// <summary>
        /// Adds a batch of signals when bAdd is true; with bAdd false nothing is collected and
        /// command 7 goes out with an empty list and false. Signals whose line condition fails
        /// still get a state but no entry in the list.
        /// </summary>
        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            if (m_SignalQuery == null)
            {
                return;
            }

            List<AddLineInfo> lstAddlineInfo = new List<AddLineInfo>();

            // Parallel lists: entry i of each belongs to the same signal, which the run check
            // after the resync relies on.
            List<Signal> addedsignal = new List<Signal>();
            List<String> addedsignalRunSerialNumber = new List<string>();

            if (bAdd)
            {
                foreach (SignalInfo signainfo in lstsignainfo)
                {
                    if (signainfo == null)
                    {
                        continue;
                    }
                    Signal signal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
                    if (signal != null)
                    {
                        addedsignal.Add(signal);
                        addedsignalRunSerialNumber.Add(signainfo.RunSerialNumber);
                        OctaveAgent octaveAgent = new OctaveAgent();
                        octaveAgent.m_bBufferRead = true;
                        octaveAgent.m_strYRunSerialNumber = signainfo.RunSerialNumber;
                        octaveAgent.m_strYRunName = signainfo.RunName;
                        octaveAgent.m_SourceSignal = signal;
                        octaveAgent.m_iSignalInfoQuery = this;
                        AddChat(signal);
                        AddLineInfo retInfo;
                        if (octaveAgent.GetLineCondition(out retInfo))
                        {
                            lstAddlineInfo.Add(retInfo);
                        }
                    }
                }
            }

            // The list goes as the command's first parameter and bAdd as the second.
            ExtFun.SendCmd(m_Chat, 7, lstAddlineInfo, bAdd);

            ResetAllSignalInPanel();
            AddAndDeloctchatParam();

            if (bAdd && addedsignal != null && addedsignalRunSerialNumber != null && addedsignal.Count == addedsignalRunSerialNumber.Count)
            {
                if (addedsignal.Count > 0)
                {
                    for (int i = 0; i < addedsignal.Count; i++)
                    {
                        Signal signal = addedsignal[i];
                        string strRun = addedsignalRunSerialNumber[i];
                        if (!m_MainController.IsSampling() && strRun == "OnLineRunSerialNumber")
                        {
                            CalRealData(signal);
                        }
                    }

                }
            }
        }



        /// <summary>
        /// Moves the selection with the Down and Up keys only while the control has focus and is
        /// not a designer instance without title; other keys leave lst null and end here. The
        /// returned signals replace the current set, are computed at once outside sampling and
        /// analysis, and are sent to the chart with command 152.
        /// </summary>
        protected override void OnUpDownKeyClick(Keys keyData)
        {
            List<Signal> lst = null;

            if (!ContainsFocus)
            {
                return;
            }
            if (!ControlFocus)
            {
                return;
            }
            if (!m_IsDrawTitle && m_IsDesigner)
            {
                return;
            }

            if (keyData == Keys.Down)
            {
                lst = FireSelectLineChange(true);
            }
            else if (keyData == Keys.Up)
            {
                lst = FireSelectLineChange(false);
            }

            if (lst == null)
            {
                return;
            }
            if (lst.Count == 0)
            {
                return;
            }
            ResetSignalList(lst);

            if (!m_MainController.IsSampling() && !m_IsAnalysis)
            {
                for (int i = 0; i < lst.Count; i++)
                {
                    CalRealData(lst[i]);
                }
            }
            ExtFun.SendCmd(m_Chat, 152, lst, null);
        }


        /// <summary>
        /// Empty override, so the base control's mouse-wheel handling does not run for this chart.
        /// </summary>
        protected override void BaseControl_MouseWheel(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds m_SelSignalSerial from the tracked signals, which ChangeSelectLine then
        /// consults. The array has one slot per list entry and null signals leave trailing slots
        /// null, so three signals with one null give two serials followed by a null.
        /// </summary>
        public override String[] GetSelectSignal()
        {
            int count = 0;
            m_SelSignalSerial = new string[m_lstSignal.Count];
            foreach (Signal signal in m_lstSignal)
            {
                if (signal != null)
                {
                    m_SelSignalSerial[count++] = signal.GetSerialNumber();
                }

            }
            return m_SelSignalSerial;
        }

        /// <summary>
        /// A signal whose status turns off is handled exactly like one that is deleted or closed.
        /// </summary>
        void ySignal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            if (e.datachangesignal.IsSignalStatusON())
            {
                return;
            }
            SourceSignal_EventDelSignal(sender, e);
        }
        /// <summary>
        /// Drops the signal everywhere: from the tracked list, its state (Remove with a null from
        /// Find just returns false), its subscriptions, and then the chart through command 113 with
        /// only the serial set, followed by command 139.
        /// </summary>
        protected void SourceSignal_EventDelSignal(object sender, SignalEventArgs e)
        {
            if (m_lstSignal.Count(o => o.GetSerialNumber() == e.datachangesignal.GetSerialNumber()) > 0)
            {
                m_lstSignal.Remove(e.datachangesignal);
            }

            OctaveChatParam param = m_lstChatSignal.Find(w => w.m_Signal == e.datachangesignal);
            m_lstChatSignal.Remove(param);

            UnRegisterSignal(e.datachangesignal);

            SignalInfo signalinfo = new SignalInfo(null);
            signalinfo.SerialNumber = e.datachangesignal.GetSerialNumber();
            ExtFun.SendCmd(m_Chat, 113, signalinfo, null);
            ExtFun.SendCmd(m_Chat, 139, null, null);

        }
        /// <summary>
        /// The analysis block length and line width both derive from the sample frequency, so every
        /// state is rebuilt.
        /// </summary>
        protected void SourceSignal_EventSampleFreqChanged(object sender, SignalEventArgs e)
        {
            ResetCal();
        }



        /// <summary>
        /// The averaging flag is written with bool.ToString as "True" or "False", which SetValue
        /// reads back with bool.TryParse; the algorithm parameters write their own content into the
        /// node. Any other key goes to the base class.
        /// </summary>
        protected override void Save(XmlElement node, string key, ReplaceOnlineSignalInfo replaceInfo, bool bWordSave = false)
        {

            switch (key)
            {

                case AVERAGE:
                    node.InnerText = m_bAverage.ToString();
                    break;
                case ALGPARAM:
                    m_AlgParam.SaveAlgParam(node);
                    break;
                default:
                    base.Save(node, key, replaceInfo, bWordSave);
                    break;
            }
        }

        /// <summary>
        /// Every child node passes through SetValue before the signal states are built, so the
        /// states are created with the loaded m_AlgParam and averaging flag. Commands 141 and 0 are
        /// sent once the chart and states agree.
        /// </summary>
        public override bool LoadLayOut(XmlNode node, int containerHeight, int containerWidth)
        {
            base.LoadAttri(node, containerHeight, containerWidth);

            // Manual form of foreach: the finally disposes the enumerator when it supports
            // IDisposable.
            System.Collections.IEnumerator ienum = node.ChildNodes.GetEnumerator();
            try
            {
                while (ienum.MoveNext())
                {
                    XmlNode RootNode = (XmlNode)ienum.Current;

                    SetValue(RootNode, RootNode.Name, RootNode.InnerText, m_SignalQuery, this);
                }
            }
            finally
            {
                IDisposable disposable = ienum as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            ResetAllSignalInPanel();
            AddAndDeloctchatParam();

            ExtFun.SendCmd(m_Chat, 141, null, null);
            ExtFun.SendCmd(m_Chat, 0, GetChartRect(), null);

            return true;

        }

        protected override void SetValue(XmlNode node, string key, string value, IFindSignal findsignal, ISignalInfoQuery query)
        {
            switch (key)
            {
                case ALGPARAM:
                    m_AlgParam.ReadAlgParam(node);
                    break;
                case AVERAGE:
                    // TryParse accepts "true" or "false" in any case and sets m_bAverage to false
                    // for any other text, so an unreadable node turns averaging off.
                    bool.TryParse(value, out m_bAverage);
                    break;
                default:
                    base.SetValue(node, key, value, findsignal, query);
                    break;
            }


        }
        /// <summary>
        /// Raises the event on the calling thread, and only when someone is subscribed.
        /// </summary>
        private void FireAverageChanged()
        {
            if (EventAverageCountChanged != null)
            {
                EventAverageCountChanged(this, new EventArgs());
            }

        }


        /// <summary>
        /// Reconfigures every state from the current parameters, which also rereads the file at the
        /// anchor through CalData, then queues command 141 and raises the average-count event since
        /// each averager was reset or cleared.
        /// </summary>
        private void ResetCal()
        {


            foreach (OctaveChatParam octaveParam in m_lstChatSignal)
            {
                InitOctaveChatParam(octaveParam);
            }
            m_Chat.DelayDealCmd(141);
            FireAverageChanged();
            return;
        }

        /// <summary>
        /// First state whose signal has the given serial, or null; the ISignalInfoQuery methods
        /// below fall back to fixed defaults on null.
        /// </summary>
        public OctaveChatParam FindChatParam(string strSingalSerial)
        {
            OctaveChatParam B = m_lstChatSignal.Find(F => F.m_Signal.GetSerialNumber() == strSingalSerial);
            return B;
        }


        /// <summary>
        /// Works in place on aData: the DC part is removed, the window is applied and the FFT runs,
        /// each failure returning false. The complex spectrum is copied out only when aSpec has
        /// exactly aData's length; otherwise it stays in the FFT object, where CalData reads it
        /// with GetAmple.
        /// </summary>
        private bool CalFFT(FFT fft, AddWindow window, float[] aData, fcomplex[] aSpec)
        {

            if (aData == null)
            {
                return false;
            }
            if (!CommonFunc.MoveDC(aData, aData.Length))
            {
                return false;
            }

            if (!window.window(aData, aData.Length))
            {
                return false;
            }
            if (!fft.fft(aData.Length, aData))
            {
                return false;
            }
            if (aSpec == null || aSpec.Length != aData.Length)
            {
                return true;
            }
            fft.GetSpec(aSpec);
            return true;
        }


        /// <summary>
        /// Ignored while the chart is frozen or its process-update flag is off; otherwise each data
        /// change runs CalRealData on the thread that raised the event.
        /// </summary>
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (m_Chat.m_bFreeze) return;

            if (m_Chat.m_bProcessUpdate == false)
            {
                return;
            }
            CalRealData(args.datachangesignal);

        }

        /// <summary>
        /// Collects the new samples of one signal and hands them to the calculation. In live mode
        /// the work goes to the worker thread and its result is published one call later; in
        /// analysis mode it runs here and replaces the buffer.
        /// </summary>
        private void CalRealData(Signal sourcesignal)
        {
            OctaveChatParam octchatParam = FindChatParam(sourcesignal.GetSerialNumber());
            if (octchatParam == null)
            {
                return;
            }
            int nAnalysisCount = octchatParam.m_AnalysisCount;
            int nFreqCount = octchatParam.m_Octave.GetFreqCount();

            if (!m_IsAnalysis)
            {
                CreateDealDataThread();
                // A state still being computed skips this update completely, before its pending
                // samples are read.
                if (octchatParam.m_bCal)
                {
                    return;
                }
                // Publishes the previous worker result into the buffer at the block index the
                // worker computed, but only when its length matches the current band count;
                // m_bExistData then lets RefreshChat repaint.
                if ((octchatParam.lstResultData != null) && (octchatParam.lstResultData.Length == nFreqCount))
                {
                    octchatParam.m_DataBuffer.AddBlockData(octchatParam.nCalResultBlockIndex, nFreqCount, octchatParam.lstResultData, octchatParam.lstXData, false);
                    octchatParam.lstResultData = null;
                    octchatParam.lstXData = null;
                    m_bExistData = true;
                }
            }

            //先从ProcessData对象中查找是否包含所需的数据
            float[] aData = null;
            int nnDataPos = 0;
            List<DATAPOS> dataposes;
            bool bRes;

            // Fetches the samples pending since the last read, with one DATAPOS per contiguous
            // segment giving its absolute start and length.
            bool bRet = octchatParam.m_ProcessData.GetProcessData(sourcesignal, ref aData, 0, out nnDataPos, out dataposes, out bRes, false);
            if (!bRet) return;

            // End position of the data read so far, taken from the last segment.
            long nReadedCount = dataposes[dataposes.Count - 1].nTotalDataPos + dataposes[dataposes.Count - 1].nPerDataCount;

            // With several segments, the newest one at least one analysis block long is kept
            // alone. For segments of 512, 4096 and 256 samples and 1024 analysis points, the
            // backward scan stops at the 4096 one, whose offset is 512 floats, so 4096 floats are
            // copied from byte 2048; if none is long enough all segments stay.
            if (dataposes.Count > 1)
            {
                bool bFind = false;
                int nPosIndex = 0;
                for (int nIndex = 0; nIndex < dataposes.Count; nIndex++)
                {
                    nPosIndex = dataposes.Count - 1 - nIndex;
                    if (dataposes[nPosIndex].nPerDataCount >= nAnalysisCount)
                    {
                        bFind = true;
                        break;
                    }
                }

                if (bFind)
                {
                    int nOffset = 0;
                    for (int j = 0; j < nPosIndex; j++)
                    {
                        nOffset += (int)dataposes[j].nPerDataCount;
                    }
                    nReadedCount = dataposes[nPosIndex].nTotalDataPos + dataposes[nPosIndex].nPerDataCount;

                    DATAPOS datapos = new DATAPOS();
                    datapos.nTotalDataPos = dataposes[nPosIndex].nTotalDataPos;
                    datapos.nPerDataCount = dataposes[nPosIndex].nPerDataCount;
                    dataposes.Clear();
                    dataposes.Add(datapos);

                    float[] aBlockData = new float[datapos.nPerDataCount];
                    // BlockCopy counts bytes, hence the factor 4 for each float.
                    Buffer.BlockCopy(aData, nOffset * 4, aBlockData, 0, (int)datapos.nPerDataCount * 4);
                    aData = aBlockData;
                }
            }

            // Records the transient index and end position in the process-data reader; when a
            // segment was chosen above, the end is that segment's and not the last one's.
            octchatParam.m_ProcessData.SetPosCount(nnDataPos, nReadedCount);

            CalInfo calInfo = new CalInfo();
            calInfo.Data = aData;
            calInfo.DataPoses = dataposes;
            calInfo.InstantIndex = nnDataPos;
            octchatParam.m_CalInfo = calInfo;
            // Marks the state busy before the worker sees it; CalRealDataEx clears the flag when
            // done, and until then new updates for this signal are skipped.
            octchatParam.m_bCal = true;

            if (!m_IsAnalysis)
            {
                m_Event.Set();
                return;
            }

            // Analysis mode computes synchronously and keeps only this result, at block 0.
            CalRealDataEx(octchatParam);
            if (octchatParam.lstResultData == null)
            {
                return;
            }
            octchatParam.m_DataBuffer.Reset();
            octchatParam.m_DataBuffer.AddBlockData(0, nFreqCount, octchatParam.lstResultData, octchatParam.lstXData, false);
            octchatParam.lstResultData = null;
            octchatParam.lstXData = null;
            m_bExistData = true;

        }
        /// <summary>
        /// Raises nBlockSize to the largest analysis length among the states and never lowers it:
        /// 512 with states of 1024 and 2048 becomes 2048, while 4096 stays 4096.
        /// </summary>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            for (int nIndex = 0; nIndex < m_lstChatSignal.Count; nIndex++)
            {
                if (nBlockSize < m_lstChatSignal[nIndex].m_AnalysisCount)
                {
                    nBlockSize = m_lstChatSignal[nIndex].m_AnalysisCount;
                }
            }
        }

        /// <summary>
        ///  根据目标Signal的BlockSize和分析的BlockSize的相对大小来判断目标BlockIndex
        /// </summary>
        private int GetCurrentIndexBaseBlockIndex(Signal signal, int nAnalysisBlockSize, int nInstantIndex, int nBlockIndex)
        {
            // Overlap counts only while averaging. For a non-continuous signal each transient
            // block holds (signal block − analysis) / step + 1 analysis blocks, at least 1, with
            // step = analysis × (100 − overlap) / 100; a signal block of 4096, analysis 1024 and
            // overlap 50 give step 512 and 3072 / 512 + 1 = 7, so block 2 of transient 3 becomes 2
            // + 7 × 3 = 23.
            int nOverLap = 0;
            if (m_bAverage)
            {
                nOverLap = m_AlgParam.m_Overlap;
            }

            int nSignalBlockSize = signal.GetSampleBlockSize();
            int nStep = nAnalysisBlockSize * (100 - nOverLap) / 100;
            if (signal.IsContinueSampleMode())
            {
                return nBlockIndex;
            }

            int nRetIndex = (nSignalBlockSize - nAnalysisBlockSize) / nStep;
            if (nRetIndex < 0)
            {
                nRetIndex = 0;
            }
            nRetIndex++;


            return nBlockIndex + nRetIndex * nInstantIndex;
        }
        /// <summary>
        /// Uses the preview's transient index and yellow-line position as the anchor.
        /// </summary>
        public override void SetTimeArea(PreviewInfo info)
        {
            SetAnchorPoint(info.InstantIndex, info.YellowLinePos);
        }

        /// <summary>
        /// Stores the anchor for later recomputation, recomputes every signal at it, and sends
        /// command 151 only if at least one signal produced a block.
        /// </summary>
        public override void SetAnchorPoint(int nInstantIndex, double dbPoint)
        {
            m_nInstantIndex = nInstantIndex;
            m_dbPoint = dbPoint;
            bool bRes = false;
            foreach (OctaveChatParam octaveParam in m_lstChatSignal)
            {
                if (CalData(octaveParam))
                {
                    bRes = true;

                }
            }
            if (bRes)
            {
                ExtFun.SendCmd(m_Chat, 151, 0, null);
            }
        }

        /// <summary>
        /// Computes one block at the anchor from the recorded file and replaces the buffer with it
        /// at index 0; returns false while averaging, on a short read or on FFT failure, and in
        /// those cases the buffer is left unchanged.
        /// </summary>
        protected bool CalData(OctaveChatParam chatparam)
        {
            if (m_bAverage)
            {
                return false;
            }

            //从file中读取数据到实时数据块
            int nReadCount = chatparam.m_AnalysisCount;

            //计算移动的距离
            long nReadPos = ((long)(nReadCount * (m_dbPoint * chatparam.m_Signal.GetSampleFreq() / nReadCount)));

            // The start position above comes to about anchor time × sample frequency: 2.5 s at
            // 1000 Hz with 1024 points gives 2500. It is then pulled back so a whole block fits,
            // so with 3000 samples it becomes 1976; with fewer samples than a block it goes
            // negative, is set to 0 and the read below comes back short.
            long nTotalCount = chatparam.m_Signal.GetTotalDataCount();
            if (nTotalCount - nReadPos < nReadCount)
            {
                nReadPos = nTotalCount - nReadCount;
            }

            if (nReadPos < 0)
            {
                nReadPos = 0;
            }

            float[] aData = null;
            float[] xdata = null;

            // Reads exactly one analysis block of the chosen transient; anything shorter ends the
            // calculation.
            long nRet1 = chatparam.m_Signal.ReadSerialDataFromFile(m_nInstantIndex, nReadPos, nReadCount, ref aData, ref xdata, false);
            if (nRet1 != nReadCount)
            {
                return false;
            }

            float[] aAmpData = new float[nReadCount];
            // aSpec is null, so the spectrum stays in the FFT object and GetAmple takes its
            // amplitudes.
            if (!CalFFT(chatparam.m_FFT, chatparam.m_AddWindow, aData, null))
            {
                return false;
            }
            chatparam.m_FFT.GetAmple(aAmpData);

            float[] aOctaveData = new float[chatparam.m_Octave.GetFreqCount()];
            // Band levels come from the FFT amplitudes with the signal's analysis frequency and
            // the state's line width; x values come from the shared octave type and start
            // position.
            chatparam.m_Octave.GetOctaveDataFromFFT(aAmpData, chatparam.m_Signal.GetAnalysisFreq(), chatparam.m_Delta, aOctaveData, false);

            float[] aXData = new float[chatparam.m_Octave.GetFreqCount()];
            Octave.GetOctaveXValue((int)m_AlgParam.m_OctaveType, m_AlgParam.m_StartPos, chatparam.m_Octave.GetFreqCount(), aXData);

            chatparam.m_DataBuffer.Reset();
            chatparam.m_DataBuffer.AddBlockData(0, aOctaveData.Length, aOctaveData, aXData, false);

            return true;

        }

        /// <summary>
        /// An unknown serial or a state without signal is reported as continuous.
        /// </summary>
        public bool IsContinueSampleMode(int SignalType, string strSignalSerial)
        {
            OctaveChatParam octchatParam = FindChatParam(strSignalSerial);
            if (octchatParam == null)
            {
                return true;
            }
            if (octchatParam.m_Signal == null)
            {
                return true;
            }
            return octchatParam.m_Signal.IsContinueSampleMode();
        }

        public int GetSampleClockMode(int SignalType, string strSignalSerial)
        {
            return 0;
        }



        /// <summary>
        /// Falls back to 1000 when the serial has no state or signal.
        /// </summary>
        public float GetSampleFreq(int SignalType, string strSignalSerial)
        {
            OctaveChatParam octchatParam = FindChatParam(strSignalSerial);
            if (octchatParam == null)
            {
                return 1000;
            }
            if (octchatParam.m_Signal == null)
            {
                return 1000;
            }
            return octchatParam.m_Signal.GetSampleFreq();

        }

        public string GetXUnit()
        {
            return "Hz";

        }

        public string GetUnit(int SignalType, string strSignalSerial)
        {
            OctaveChatParam octchatParam = FindChatParam(strSignalSerial);
            if (octchatParam == null)
            {
                return string.Empty;
            }
            if (octchatParam.m_Signal == null)
            {
                return string.Empty;
            }
            return octchatParam.m_Signal.GetUnit();
        }

        public string GetName(int SignalType, string strSignalSerial)
        {
            OctaveChatParam octchatParam = FindChatParam(strSignalSerial);
            if (octchatParam == null)
            {
                return string.Empty;
            }
            if (octchatParam.m_Signal == null)
            {
                return string.Empty;
            }
            return octchatParam.m_Signal.GetName();
        }
        public string GetSignalDetail(int SignalType, string strSignalSerial)
        {
            OctaveChatParam octchatParam = FindChatParam(strSignalSerial);
            if (octchatParam == null)
            {
                return string.Empty;
            }
            if (octchatParam.m_Signal == null)
            {
                return string.Empty;
            }
            return octchatParam.m_Signal.GetSignalDetail();
        }

        /// <summary>
        /// Unknown serials get red.
        /// </summary>
        public int GetColor(int SignalType, string strSignalSerial)
        {
            OctaveChatParam octchatParam = FindChatParam(strSignalSerial);
            if (octchatParam == null)
            {
                return Color.Red.ToArgb();
            }
            if (octchatParam.m_Signal == null)
            {
                return Color.Red.ToArgb();
            }
            return octchatParam.m_Signal.GetColor();

        }

        public void SetColor(string strSignalSerial, int color)
        {
            OctaveChatParam octchatParam = FindChatParam(strSignalSerial);
            if (octchatParam == null)
            {
                return;
            }
            if (octchatParam.m_Signal == null)
            {
                return;
            }
            octchatParam.m_Signal.SetColor(color);
        }

        /// <summary>
        /// Unknown serials get 5000 as maximum coordinate.
        /// </summary>
        public double GetMaxCoordValue(int SignalType, string strSignalSerial)
        {
            OctaveChatParam octchatParam = FindChatParam(strSignalSerial);
            if (octchatParam == null)
            {
                return 5000;
            }
            if (octchatParam.m_Signal == null)
            {
                return 5000;
            }

            return octchatParam.m_Signal.GetMaxCoordValue();
        }

        public bool IsPostiveDelay(int SignalType, string strSignalSerial)
        {
            OctaveChatParam octchatParam = FindChatParam(strSignalSerial);
            if (octchatParam == null)
            {
                return false;
            }
            if (octchatParam.m_Signal == null)
            {
                return false;
            }
            return octchatParam.m_Signal.IsPostiveDelay();
        }

        public double GetMinCoordValue(int SignalType, string strSignalSerial)
        {
            return 0;
        }

        /// <summary>
        /// Without a state the output is an empty array and a count of 0; otherwise the x values
        /// come from the shared parameters, so every signal gets the same band axis.
        /// </summary>
        public long CalXData(int SignalType, string strSignalSerial, long iStart, long nCount, ref float[] lstXData)
        {

            OctaveChatParam octchatParam = FindChatParam(strSignalSerial);
            if (octchatParam == null)
            {
                lstXData = new float[0];
                nCount = 0;

            }
            else
            {
                nCount = ZalneBex.AlgoUtil.CalXDataForOctave(m_AlgParam, iStart, nCount, ref lstXData);
            }
            return nCount;
        }

        /// <summary>
        /// Falls back to 1024 points when the serial is unknown.
        /// </summary>
        public int GetAnalysisBlockSize(int SignalType, string strSignalSerial)
        {
            OctaveChatParam octchatParam = FindChatParam(strSignalSerial);
            if (octchatParam != null)
            {
                return octchatParam.m_AnalysisCount;
            }
            return 1024;
        }


        public int GetMeasureType(int signalType, string signalSerial)
        {
            OctaveChatParam octchatParam = FindChatParam(signalSerial);
            if (octchatParam == null)
            {
                return 0;
            }
            if (octchatParam.m_Signal == null)
            {
                return 0;
            }
            return octchatParam.m_Signal.GetMeasureType();
        }

        /// <summary>
        /// Returns the band count of the shared parameters for every signal, the same number of
        /// values each stored block holds.
        /// </summary>
        public int GetMaxScreenSize(int SignalType, string strSignalSerial)
        {
            return m_AlgParam.m_CenterFreqNum;
        }


        /// <summary>
        /// Exposes five parameter names; enum values come back as int, and any other name yields
        /// null and false.
        /// </summary>
        public bool GetParamValue(int SignalType, string strSignalSerial, string strParamName, out object Value)
        {
            bool bRet = true;
            switch (strParamName)
            {
                case "StartPos":
                    {
                        Value = m_AlgParam.m_StartPos;
                        break;
                    }
                case "OctaveType":
                    {
                        Value = (int)m_AlgParam.m_OctaveType;
                        break;
                    }
                case "WeightType":
                    {
                        Value = (int)m_AlgParam.m_WeightType;
                        break;
                    }
                case "CenterFreqNum":
                    {
                        Value = m_AlgParam.m_CenterFreqNum;
                        break;
                    }
                case "WinType":
                    {
                        Value = (int)m_AlgParam.m_WindowParam.m_nWinType;
                        break;
                    }
                default:
                    {
                        Value = null;
                        bRet = false;
                        break;
                    }
            }
            return bRet;
        }

        /// <summary>
        /// Gives the chart the buffer that CalData, CalRealData and EndSample write; null for an
        /// unknown serial.
        /// </summary>
        public DataBuffer GetDataBuffer(int SignalType, string strSignalSerial)
        {
            OctaveChatParam octchatParam = FindChatParam(strSignalSerial);
            if (octchatParam != null)
            {
                return octchatParam.m_DataBuffer;
            }
            return null;
        }

        public int GetBlockDataIndex(string strSignalSerial, int nInstantIndex, double dbPos)
        {
            return 0;
        }

        public int GetDelayCount(int nSignalType, string strSignalSerial)
        {
            return 0;
        }
        /// <summary>
        /// Each setter from here on stores into the shared parameters and rebuilds all states
        /// through ResetCal, which also resets averaging and reruns CalData at the anchor.
        /// </summary>
        public void SetCalAverage(bool bCalAverage)
        {
            m_bAverage = bCalAverage;
            ResetCal();

        }
        public bool GetCalAverage()
        {
            return m_bAverage;
        }

        public void SetAverageType(AVERAGE_TYPE averagetype)
        {
            m_AlgParam.m_AverageType = averagetype;
            ResetCal();
        }

        public AVERAGE_TYPE GetAverageType()
        {

            return m_AlgParam.m_AverageType;
        }

        public void SetOverlap(int overlap)
        {
            m_AlgParam.m_Overlap = overlap;
            ResetCal();
        }

        public int GetOverLap()
        {
            return m_AlgParam.m_Overlap;
        }

        public int GetWeightType()
        {
            return (int)m_AlgParam.m_WeightType;
        }

        public float GetStartFreq()
        {
            return m_AlgParam.m_StartFreq;

        }

        public float GetEndFreq()
        {
            return m_AlgParam.m_EndFreq;
        }
        /// <summary>
        /// The weight type can change the band range, so CalStartPosAndFreqNum runs before the
        /// rebuild; InitOctaveChatParam then calls it again for each state with the adjusted
        /// values.
        /// </summary>
        public void SetWeightType(int type)
        {
            m_AlgParam.m_WeightType = (WEIGHT_TYPE)type;
            CalStartPosAndFreqNum(false);
            ResetCal();
        }

        public void SetWindowType(WIN_TYPE winType)
        {
            m_AlgParam.m_WindowParam.m_nWinType = winType;
            ResetCal();
        }

        public WIN_TYPE GetWindowType()
        {
            return m_AlgParam.m_WindowParam.m_nWinType;
        }
        public OCTAVE_TYPE GetOctaveType()
        {
            return m_AlgParam.m_OctaveType;
        }

        public void SetOctaveType(OCTAVE_TYPE type)
        {
            SetOctaveType((int)type);
        }

        /// <summary>
        /// Setting the current type again returns early and leaves the states as they are.
        /// </summary>
        public void SetOctaveType(int type)
        {
            if ((int)m_AlgParam.m_OctaveType == type)
            {
                return;
            }
            m_AlgParam.m_OctaveType = (OCTAVE_TYPE)type;
            CalStartPosAndFreqNum(false);
            ResetCal();
        }


        public int GetOverlap(int SignalType, string strSignalSerial)
        {
            return m_AlgParam.m_Overlap;
        }

        public float GetExpValue()
        {
            return m_AlgParam.m_ExpValue;
        }

        public void SetExpValue(float value)
        {
            m_AlgParam.m_ExpValue = value;
            ResetCal();
        }
        /// <summary>
        /// The only caller that passes true to CalStartPosAndFreqNum; the rebuild then runs it with
        /// false on the adjusted values for each state. Setting the current index again returns
        /// early.
        /// </summary>
        public void SetStartFreqIndex(int value)
        {
            if (m_AlgParam.m_OctaveLowIndex == value)
            {
                return;
            }
            m_AlgParam.m_OctaveLowIndex = value;
            CalStartPosAndFreqNum(true);
            ResetCal();

        }

        /// <summary>
        /// Setting the current index again returns early; otherwise the range is recomputed before
        /// the rebuild.
        /// </summary>
        public void SetEndFreqIndex(int value)
        {
            if (m_AlgParam.m_OctaveHighIndex == value)
            {
                return;
            }
            m_AlgParam.m_OctaveHighIndex = value;

            CalStartPosAndFreqNum(false);
            ResetCal();
        }

        /// <summary>
        /// Starts at most one worker, and none in analysis mode where CalRealData computes
        /// directly. The thread is a background thread, so it does not keep the process alive, and
        /// the control itself is its start argument.
        /// </summary>
        private void CreateDealDataThread()
        {
            if (m_Thread == null && m_IsAnalysis == false)
            {
                m_Thread = new Thread(CalOctaveThread);
                m_Thread.Name = "OctaveControl";
                m_Thread.IsBackground = true;
                m_Thread.Start(this);
            }
        }


        /// <summary>
        /// Static entry point: casts the start argument back to the control and runs its loop.
        /// </summary>
        private static void CalOctaveThread(object obj)
        {
            OctaveControl octave = (OctaveControl)obj;
            octave.CalRealTimeData();
        }

        /// <summary>
        /// Worker loop for live data. It waits on m_Event, resets it, then computes every pending
        /// block. A 10 s timeout with no signal ends the thread only when the chart is gone or not
        /// sampling, and m_Thread is cleared so CreateDealDataThread can start a new one.
        /// </summary>
        private void CalRealTimeData()
        {
            while (!m_bCloseThread)
            {
                if (m_Event.WaitOne(10000))
                {
                    // The reset runs before the signals are processed, so a wakeup set meanwhile
                    // is kept; an exception sets the event again and the loop retries at once.
                    m_Event.Reset();
                    try
                    {
                        foreach (OctaveChatParam octchatParam in m_lstChatSignal)
                        {
                            CalRealDataEx(octchatParam);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is written to the log, and setting the event makes the next
                        // loop pass start at once.
                        ObdeVio.Utility.WriteLog(ex.Message + "\r\n" + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                        m_Event.Set();
                    }
                    continue;
                }
                if (m_Chat == null || !m_Chat.m_bSampling)
                {
                    break;
                }
            }
            m_Thread = null;
        }

        /// <summary>
        /// Worker-side calculation for one state, also called directly in analysis mode. It
        /// consumes m_CalInfo, feeds each segment into the block wrapper, transforms every complete
        /// block and keeps the band levels of the last block as the pending result; m_CalInfo and
        /// m_bCal are cleared at the end, on FFT failure and on any exception.
        /// </summary>
        private void CalRealDataEx(OctaveChatParam octchatParam)
        {
            if (octchatParam.m_CalInfo == null)
            {
                return;
            }


            octchatParam.m_bCal = true;
            try
            {
                List<DATAPOS> dataposes = octchatParam.m_CalInfo.DataPoses;
                float[] aData = octchatParam.m_CalInfo.Data;

                int nInstantIndex = octchatParam.m_CalInfo.InstantIndex;
                int nAnalysisCount = octchatParam.m_AnalysisCount;
                float f = octchatParam.m_Signal.GetSampleFreq();

                bool bAverage = m_bAverage;

                fcomplex[] aSpec = null;
                // With averaging the complex spectrum is copied out for the averager, so aSpec has
                // the analysis length; without it amplitudes are read straight from the FFT.
                if (bAverage)
                {
                    aSpec = new fcomplex[nAnalysisCount];
                }

                int nReadedCount = 0;

                for (int nIndex = 0; nIndex < dataposes.Count; nIndex++)
                {
                    // nReadedCount is this segment's float offset inside aData and advances by
                    // each segment's length; FillData returns how many complete blocks are ready,
                    // and a segment that yields none is skipped but still advances the offset.
                    int nBlockCount = octchatParam.m_AverageWrap.FillData(dataposes[nIndex].nTotalDataPos, aData, (int)dataposes[nIndex].nPerDataCount, nReadedCount);
                    nReadedCount += (int)dataposes[nIndex].nPerDataCount;
                    if (nBlockCount == 0)
                    {
                        continue;
                    }

                    int nBlockIndex = octchatParam.m_AverageWrap.GetStartBlockIndex();
                    List<float[]> lstBlockData = octchatParam.m_AverageWrap.GetProcessBlockData();

                    float[] aDataAgain = null;
                    for (int i = 0; i < nBlockCount; i++)
                    {
                        aDataAgain = lstBlockData[i];
                        // Each block array is transformed in place and then overwritten with its
                        // amplitude, averaged or plain, so after the loop aDataAgain holds the
                        // last block's amplitudes.
                        if (!CalFFT(octchatParam.m_FFT, octchatParam.m_AddWindow, aDataAgain, aSpec))
                        {
                            octchatParam.m_CalInfo = null;
                            octchatParam.m_bCal = false;
                            return;
                        }
                        if (bAverage)
                        {
                            octchatParam.m_Average.SetOrginalData(aSpec);
                            octchatParam.m_Average.GetAmp(aDataAgain);
                            // Fires once per averaged block, on the thread running this method.
                            FireAverageChanged();
                        }
                        else
                        {
                            octchatParam.m_FFT.GetAmple(aDataAgain);
                        }
                        // After the loop nBlockIndex is the start index plus the block count, and
                        // that value goes to GetCurrentIndexBaseBlockIndex.
                        nBlockIndex++;
                    }

                    if (aDataAgain == null)
                    {
                        continue;
                    }

                    // Only the last block of a segment becomes band levels; earlier blocks only
                    // feed the averager.
                    int nCount = octchatParam.m_Octave.GetFreqCount();//目标计算的谱线数

                    float[] aResultData = new float[nCount];
                    octchatParam.m_Octave.GetOctaveDataFromFFT(aDataAgain, f, octchatParam.m_Delta, aResultData, false);

                    float[] aXData = new float[nCount];
                    Octave.GetOctaveXValue((int)m_AlgParam.m_OctaveType, m_AlgParam.m_StartPos, nCount, aXData);
                    int nResultBlockIndex = GetCurrentIndexBaseBlockIndex(octchatParam.m_Signal, nAnalysisCount, nInstantIndex, nBlockIndex);

                    // A later segment overwrites the result of an earlier one; in live mode these
                    // fields are published by the next CalRealData call.
                    octchatParam.lstXData = aXData;
                    octchatParam.lstResultData = aResultData;
                    octchatParam.nCalResultBlockIndex = nResultBlockIndex;
                }

                octchatParam.m_CalInfo = null;
                octchatParam.m_bCal = false;
            }
            catch
            {
                octchatParam.m_CalInfo = null;
                octchatParam.m_bCal = false;
            }
        }



        /// <summary>
        /// Keeps only each signal's newest complete block: it is read from the highest index and
        /// written back as the only block, at index 0. Signals whose read falls short keep their
        /// buffers, and command 151 is sent if any buffer was rewritten.
        /// </summary>
        public override bool EndSample()
        {

            bool bDataFull = false;

            foreach (OctaveChatParam octaveParam in m_lstChatSignal)
            {
                int nMaxBlockIndex = octaveParam.m_DataBuffer.GetMaxBlockIndex();

                float[] xData = null;
                float[] yData = null;
                //读每个点的内容
                int nReadCount = octaveParam.m_DataBuffer.GetBlockData(nMaxBlockIndex, 0, octaveParam.m_Octave.GetFreqCount(), ref yData, ref xData);
                if (nReadCount != octaveParam.m_Octave.GetFreqCount())
                {
                    continue;
                }

                octaveParam.m_DataBuffer.Reset();
                octaveParam.m_DataBuffer.AddBlockData(0, octaveParam.m_Octave.GetFreqCount(), yData, xData, false);

                bDataFull = true;
            }

            if (bDataFull)
            {
                ExtFun.SendCmd(m_Chat, 151, 0, null);
            }
            return base.EndSample();

        }

        /// <summary>
        /// Repaints only when new data arrived since the last refresh; the flag is cleared
        /// afterwards, so a second call without new data does nothing.
        /// </summary>
        public override void RefreshChat()
        {
            if (m_Chat == null)
            {
                return;
            }
            if (!m_bExistData)
            {
                return;
            }
            m_Chat.m_bRefresChat = true;

            m_Chat.RefreshChat();
            m_bExistData = false;
        }
        /// <summary>
        /// Cursor and statistics entries are always added; export entries only when export is
        /// supported, a single image entry when running inside Word, and three export entries plus
        /// copy-image in analysis mode. Outside Word and analysis mode no export menu is added.
        /// </summary>
        protected override void InitPopMenu()
        {
            ContextMenuStrip popMenu = new ContextMenuStrip();
            popMenu.Opening += new System.ComponentModel.CancelEventHandler(this.Menu_Opening);
            m_ViewPopMenu = popMenu;
            base.InitPopMenu();

            SetMenuForCursorType(10003, "10300,10301");
            SetMenuForStatInfo(10004, "10400,10413,10499");

            if (!GetIsSupportExport())
            {
                return;
            }

            if (m_IsRunInWord)
            {
                SetMenuForExport(10005, "10505", new EventHandler(ToBmpInWord));
                return;
            }

            if (m_IsAnalysis)
            {
                SetMenuForExport(10005, "10505,10502,10500", new EventHandler(MenuItemClick_Save));
                AddMenuOfCopyImage();
            }
        }
        /// <summary>
        /// The clicked item's Tag carries the output type as a boxed int. For every type except 5
        /// it gathers the preview's transient, time range and yellow line, the digit count and the
        /// chart's signals, then hands all of it to the exporter with this control as the signal
        /// query.
        /// </summary>
        private void MenuItemClick_Save(object sender, EventArgs e)
        {
            ToolStripMenuItem currenttoolstrip = sender as ToolStripMenuItem;

            ExportParam exportparam = new ExportParam();
            ExportUserSelTmpParam usertmpparam = new ExportUserSelTmpParam();

            exportparam.OutputType = (int)currenttoolstrip.Tag;

            if (exportparam.OutputType != 5)
            {
                ExtFun.QueryCmd(m_Chat, m_QueyCmd, 34, null, null);
                Position position = (Position)m_QueyCmd.m_wParam;
                // When query 34 gives no position, the user parameters keep their defaults and the
                // block-index lookup below uses them.
                if (position != null)
                {
                    //获取窗口当前的瞬态的信息
                    PreviewInfo pi = m_DataPreView.GetTimeArea();

                    usertmpparam.m_nInstantIndex = pi.InstantIndex;
                    usertmpparam.m_dbBeginTime = pi.StartTime;
                    usertmpparam.m_dbEndTime = pi.EndTime;
                    usertmpparam.m_dbYellowLine = m_DataPreView.GetYellowLinePos();
                }

                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, 21, null, null))
                {
                    int ntmpcount = (int)m_QueyCmd.m_wParam;
                    exportparam.DigitalCount = ntmpcount;
                }

                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, 35, null, null))
                {
                    List<Signal> returnsignal = m_QueyCmd.m_wParam as List<Signal>;

                    if (returnsignal != null && returnsignal.Count > 0)
                    {
                        for (int i = 0; i < returnsignal.Count; i++)
                        {
                            Signal singnalf = returnsignal[i];
                            if (singnalf == null)
                            {
                                continue;
                            }
                            // Block 0 of each signal's buffer is copied to the block index found
                            // for the current transient and yellow line; signals whose index is 0
                            // or whose read comes back empty are left as they are.
                            singnalf.SetXUnit("Hz");

                            int nresult = singnalf.GetBlockDataIndex(usertmpparam.m_nInstantIndex, usertmpparam.m_dbYellowLine);

                            if (nresult == 0)
                            {
                                continue;
                            }

                            int blockcount = singnalf.GetAnalysisBlockSize();
                            float[] lstxdata = null;
                            float[] lstydata = null;


                            int ret = singnalf.ReadBlockDataFromBuffer(0, 0, blockcount, ref lstydata, ref lstxdata);
                            if (ret == 0)
                            {
                                continue;
                            }

                            singnalf.SaveBlockDataToBuffer(nresult, ret, lstydata, lstxdata, true, false);
                        }
                    }
                    usertmpparam.m_SaveSignal = returnsignal;
                }
            }

            ExportData.Export BRF = new ExportData.Export();

            BRF.OutPut(exportparam, usertmpparam, this, null);
        }
    }



}
