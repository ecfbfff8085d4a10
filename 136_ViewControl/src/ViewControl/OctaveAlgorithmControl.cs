/*
 * Shows octave-band analysis results for a set of selected signals. Each source signal gets one
 * OctaveAlgorithm inside a shared OctaveGroup, and the control keeps its signal list, the event
 * subscriptions on those signals and that group in step. New data arrives through signal events in
 * UpdateDataSource and CalRealData. During live sampling, the previous result is flushed into the
 * destination signal's buffer and a background worker is woken to run CalRealDataEx on every
 * algorithm; in analysis mode the result is computed and stored on the calling thread. Parameter
 * setters write into m_AlgParam, push the value to the group and reset calculation, while the
 * ISignalInfoQuery members answer lookups by serial number from the matching algorithm's first
 * destination signal.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using ObdeVio;
using ZalneBex;
using Display;
using ExportDataPlugin;

namespace ViewControl
{
    /// <summary>
    /// Serves as its own ISignalInfoQuery: the OctaveAgent objects built in ChangeSelectLine
    /// receive this instance, and its query methods resolve a serial number through
    /// FindChatAlgorithm before reading from the first destination signal.
    /// </summary>
    internal class OctaveAlgorithmControl : BaseControl, ISignalInfoQuery
    {
        /// <summary>
        /// XML child-node names handled by Save and SetValue; the constructor registers both in
        /// m_NodesName, and any other key falls through to the base class.
        /// </summary>
        protected const string ALGPARAM = "AlgParam";
        protected const string AVERAGE = "Average";

        /// <summary>
        /// 平均次数发生变化
        /// </summary>
        public event EventHandler<EventArgs> EventAverageCountChanged;
        /// <summary>
        /// Worker thread handle; it is null while no worker runs, because CalRealTimeData clears it
        /// on exit so that CreateDealDataThread can start a new one.
        /// </summary>
        private System.Threading.Thread m_Thread = null;

        /// <summary>
        /// Holds the octave parameters that the setters, CalStartPosAndFreqNum, CalXData and
        /// GetParamValue all read and write; the constructor also hands this object to the group.
        /// </summary>
        public OctaveAlgParam m_AlgParam = new OctaveAlgParam();
        /// <summary>
        /// Wakes the worker: CalRealData sets it in live mode, while PrepareSample and the worker
        /// itself reset it, so a Set left over from an earlier run does not trigger a pass.
        /// </summary>
        private ManualResetEvent m_Event = new ManualResetEvent(false);
        /// <summary>
        /// Averaging switch, persisted under the AVERAGE key; GetCurrentIndexBaseBlockIndex applies
        /// the overlap only while it is true.
        /// </summary>
        private bool m_bAverage = false;
        /// <summary>
        /// Raised when a result block has been written into a destination buffer; RefreshChat
        /// redraws only while it is true and then clears it, and PrepareSample clears it too.
        /// </summary>
        private bool m_bExistData = false;
        List<Signal> m_lstSignal = new List<Signal>();
        /// <summary>
        /// Loop condition for the worker; only CloseChat sets it.
        /// </summary>
        private bool m_bCloseThread = false;
        private OctaveGroup m_OctaveGroup = null;
        /// <summary>
        /// Last instant index and cursor position passed to SetAnchorPoint.
        /// </summary>
        private int m_nInstantIndex;
        private double m_dbPoint;
        /// <summary>
        /// Registers the two XML keys, turns on double-buffered user painting, and gives the group
        /// m_AlgParam before AddChat creates any algorithm through it.
        /// </summary>
        public OctaveAlgorithmControl()
        {
            m_CanExportToWord = true;
            m_NodesName.Add(AVERAGE);
            m_NodesName.Add(ALGPARAM);
            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            m_Event.Reset();
            m_OctaveGroup = new OctaveGroup();
            m_OctaveGroup.m_AlgParam = m_AlgParam;
        }

        /// <summary>
        /// The count comes from the first algorithm's complex averager only; with no algorithms the
        /// result is 0.
        /// </summary>
        public int GetAverageCount()
        {
            if (m_OctaveGroup.Algorithms.Count > 0)
            {
                return (m_OctaveGroup.Algorithms[0] as OctaveAlgorithm).m_CplxAverage.GetAverageCount();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Resetting the event before the worker starts stops a stale Set from launching a pass;
        /// CreateDealDataThread does nothing in analysis mode or when a worker is already running.
        /// </summary>
        public override bool PrepareSample(Algorithm.Sample_Info sampleinfo)
        {
            // 创建实时数据处理线程[用于计算平均]
            m_Event.Reset();
            CreateDealDataThread();


            foreach (DHAlgorithm alg in m_OctaveGroup.Algorithms)
            {
                alg.PrepareSample(sampleinfo);
            }

            m_bExistData = false;
            return m_Chat.PrepareSample(sampleinfo);
        }

        /// <summary>
        /// With no algorithms there is nothing to wait for, so the answer is true. Otherwise the
        /// data counts as enough only if the first destination signal of every algorithm already
        /// holds data, or if the chart answers query 104 as described below.
        /// </summary>
        public bool IsDataEnough()
        {
            if (m_OctaveGroup.Algorithms.Count == 0)
            {
                return true;
            }

            bool bEnough = true;
            foreach (DHAlgorithm alg in m_OctaveGroup.Algorithms)
            {
                if (alg.DesSignals.Count > 0 && alg.DesSignals[0].GetTotalDataCount() == 0)
                {
                    bEnough = false;
                    break;
                }
            }
            if (bEnough)
            {
                return true;
            }
            // This is reached only when some destination is still empty. A true flag in m_wParam
            // gives false, a false flag gives true, and a failed query leaves the result false.
            QueryCommand cmd = new QueryCommand(104);
            if (m_Chat.Query(cmd))
            {
                bool bFreeze = (bool)cmd.m_wParam;
                if (bFreeze)
                {
                    bEnough = false; //冻结中
                }
                else
                {
                    bEnough = true; //没有冻结
                }
            }
            return bEnough;
        }

        /// <summary>
        /// 计算中心频率数量
        /// </summary>
        /// <param name="bChangeLow"></param>
        private void CalStartPosAndFreqNum(bool bChangeLow)
        {
            // Octave.GetOctaveFreqNumAndStartPos takes the octave type and may adjust the weight
            // type and the high and low band indices, which are passed by ref. It then writes the
            // start position, the centre-frequency count and the start and end frequencies back
            // into m_AlgParam. Only SetStartFreqIndex passes true for bChangeLow.
            Octave.GetOctaveFreqNumAndStartPos((int)m_AlgParam.m_OctaveType, ref m_AlgParam.m_WeightType,
                ref m_AlgParam.m_OctaveHighIndex, ref m_AlgParam.m_OctaveLowIndex,
                out m_AlgParam.m_StartPos, out m_AlgParam.m_CenterFreqNum, out m_AlgParam.m_StartFreq,
                out m_AlgParam.m_EndFreq, bChangeLow);
        }

        /// <summary>
        /// A linear search that compares the given serial with the serial of each algorithm's first
        /// source signal and returns the first match. It returns null when nothing matches, or when
        /// the match is not an OctaveAlgorithm, because of the as-cast.
        /// </summary>
        public OctaveAlgorithm FindChatAlgorithm(string singalSerial)
        {
            foreach (DHAlgorithm alg in m_OctaveGroup.Algorithms)
            {
                if (alg.SourceSignals.Count > 0 && alg.SourceSignals[0].GetSerialNumber() == singalSerial)
                {
                    return alg as OctaveAlgorithm;
                }
            }

            return null;
        }
        private void AddChat(Signal signal)
        {
            // Returning early for a serial that already has an algorithm is what lets
            // ChangeSelectLine and AddAndDeloctchatParam both call AddChat without creating
            // duplicates.
            DHAlgorithm alg = FindChatAlgorithm(signal.GetSerialNumber());
            if (alg != null)
            {
                return;
            }

            OctaveAlgorithm fftAlgorithm = m_OctaveGroup.CreateOctavealg();
            fftAlgorithm.LinkSignal(signal);
            // 计算
            fftAlgorithm.ResetCal();
            // 注册平均次数发生变化的事件
            fftAlgorithm.EventAverageCountChanged += new EventHandler<EventArgs>(_FFTAlgorithm_EventAverageCountChanged);
            // 计算中心频率数量
            CalStartPosAndFreqNum(false);
        }

        /// <summary>
        /// Relays an algorithm's average-count change to this control's own
        /// EventAverageCountChanged.
        /// </summary>
        private void _FFTAlgorithm_EventAverageCountChanged(object sender, EventArgs e)
        {
            FireAverageChanged();
        }

        private void ResetAllSignalInPanel()
        {
            // All subscriptions are dropped first, then rebuilt from the list of signals the chart
            // reports for query 6, with each entry resolved through m_SignalQuery. Entries that
            // cannot be resolved are skipped. New signals get no algorithm here; callers follow
            // with AddAndDeloctchatParam for that.
            UnRegisterAllSignal();
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, 6, null, null))
            {
                List<SignalInfo> lstSignalInfo = (List<SignalInfo>)m_QueyCmd.m_wParam;
                foreach (SignalInfo info in lstSignalInfo)
                {
                    Signal y = m_SignalQuery.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                    if (y != null)
                    {
                        m_lstSignal.Add(y);
                        RegisterSignal(y);
                    }
                }

                // Removal is collected first and done in a second loop, so Algorithms is not
                // modified while it is being enumerated.
                List<OctaveAlgorithm> delOverAlgorithm = new List<OctaveAlgorithm>();

                foreach (OctaveAlgorithm octavealg in m_OctaveGroup.Algorithms)
                {
                    // An algorithm is dropped when it has no source, or when its first source
                    // object is not in the rebuilt list. This compares Signal objects with ==,
                    // whereas the other lookups compare serial numbers.
                    if (octavealg.SourceSignals.Count == 0 || m_lstSignal.Count(F=>F==octavealg.SourceSignals[0])==0)
                    {
                        delOverAlgorithm.Add(octavealg);
                    }
                }

                for (int index = 0; index < delOverAlgorithm.Count; index++)
                {
                    delOverAlgorithm[index].EventAverageCountChanged -= _FFTAlgorithm_EventAverageCountChanged;
                    m_OctaveGroup.Algorithms.Remove(delOverAlgorithm[index]);
                }

                delOverAlgorithm.Clear();
                delOverAlgorithm = null;
                lstSignalInfo = null;
                ExtFun.SendCmd(m_Chat, 138, this.ClientRectangle,null);
            }
            else
            {
                // When the chart does not answer the query, every algorithm is removed, and no
                // handlers are detached from them.
                m_OctaveGroup.Algorithms.Clear();
            }
        }

        /// <summary>
        /// 关闭显示
        /// </summary>
        public override void CloseChat()
        {
            // The close flag is set first so that the worker leaves its loop. Subscriptions and
            // the group are then released, and the event is disposed last, after the base close.
            m_bCloseThread = true;
            UnRegisterAllSignal();
            if (m_OctaveGroup != null)
            {
                m_OctaveGroup.CloseGroup();
            }

            base.CloseChat();

            m_Event.Dispose();
        }

        /// <summary>
        /// Every handler added here must have a matching removal in UnRegisterSignal. Deletion and
        /// closing both route to SourceSignal_EventDelSignal, and coordinate, base, unit,
        /// block-size and sample-parameter changes all route to BaseParamChanged.
        /// </summary>
        protected void RegisterSignal(Signal ySignal)
        {
            if (ySignal != null)
            {
                ySignal.EventDataChanged += UpdateDataSource;
                ySignal.EventSampleFreqChanged += SourceSignal_EventSampleFreqChanged;
                ySignal.EventDelSignal += SourceSignal_EventDelSignal;
                ySignal.EventSignalClosed += SourceSignal_EventDelSignal;
                ySignal.EventStatusChanged += ySignal_EventStatusChanged;
                ySignal.CoordinateChanged += BaseParamChanged;
                ySignal.EventBaseChanged += BaseParamChanged;
                ySignal.EventUnitChanged += BaseParamChanged;
                ySignal.EventAnalysisBlockSizeChanged += BaseParamChanged;
                ySignal.EventSampleParamChanged += BaseParamChanged;
                ySignal.EventSignalNameChanged += ySignal_EventSignalNameChanged;
                ySignal.EventSignalSerialChanged += _y_EventSignalSerialChanged;
            }
        }

        protected void UnRegisterSignal(Signal ySignal)
        {
            if (ySignal != null)
            {
                ySignal.EventDataChanged -= UpdateDataSource;
                ySignal.EventSampleFreqChanged -= SourceSignal_EventSampleFreqChanged;
                ySignal.EventDelSignal -= SourceSignal_EventDelSignal;
                ySignal.EventSignalClosed -= SourceSignal_EventDelSignal;
                ySignal.EventStatusChanged -= ySignal_EventStatusChanged;
                ySignal.CoordinateChanged -= BaseParamChanged;
                ySignal.EventBaseChanged -= BaseParamChanged;
                ySignal.EventUnitChanged -= BaseParamChanged;
                ySignal.EventAnalysisBlockSizeChanged -= BaseParamChanged;
                ySignal.EventSampleParamChanged -= BaseParamChanged;
                ySignal.EventSignalNameChanged -= ySignal_EventSignalNameChanged;
                ySignal.EventSignalSerialChanged -= _y_EventSignalSerialChanged;
            }
        }

        void _y_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // Command 566 carries the serial that the signal object currently reports together
            // with the new serial from e.strData; a deferred signal reset is then queued.
            string strNewSignalSerial = e.strData;
            Command cmd = new Command(566, 0, e.datachangesignal.GetSerialNumber(), strNewSignalSerial);
            m_Chat.ReceiveOperateID(cmd);

            m_Chat.DelayDealCmd((int)WM_TRAN.WM_RESET_SIGNAL);
        }

        protected void BaseParamChanged(object sender, SignalEventArgs e)
        {
            // Parameter and name changes do not rebuild anything at once; they queue
            // WM_RESET_SIGNAL on the chart through DelayDealCmd.
            m_Chat.DelayDealCmd((int)WM_TRAN.WM_RESET_SIGNAL);
        }

        private void ySignal_EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            m_Chat.DelayDealCmd((int)WM_TRAN.WM_RESET_SIGNAL);
        }

        private void AddAndDeloctchatParam()
        {
            // Only adds: each listed signal without an algorithm whose first source has the same
            // serial gets one through AddChat. Stale algorithms are removed by
            // ResetAllSignalInPanel, which callers run just before this.
            foreach (Signal s in m_lstSignal)
            {
                if (m_OctaveGroup.Algorithms.Count(F => F.SourceSignals.Count > 0 && F.SourceSignals[0].GetSerialNumber() == s.GetSerialNumber()) == 0)
                {
                    AddChat(s);
                }
            }
        }

        private void UnRegisterAllSignal()
        {
            // Detaches this control's handlers from each listed signal and empties the list; the
            // algorithms in the group are left untouched.
            if (m_lstSignal != null)
            {
                foreach (Signal y in m_lstSignal)
                {
                    UnRegisterSignal(y);
                }
                m_lstSignal.Clear();
            }
        }

        /// <summary>
        /// 重置信号集合，清除现有的算法，并为每个信号添加算法。
        /// </summary>
        /// <param name="lstSignal"></param>
        protected void ResetSignalList(List<Algorithm.Signal> lstSignal)
        {
            // The algorithms are cleared before AddChat runs, so every signal in the new list gets
            // a freshly created and reset algorithm.
            m_OctaveGroup.Algorithms.Clear();
            UnRegisterAllSignal();
            foreach (Signal y in lstSignal)
            {
                m_lstSignal.Add(y);
                RegisterSignal(y);
                AddChat(y);
            }
        }

        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            // A serial already in m_SelSignalSerial sends command 113 with the plain SignalInfo,
            // the same command SourceSignal_EventDelSignal sends. Any other serial gets an
            // algorithm and an OctaveAgent, and the agent's line condition is sent with command 3.
            // The panel is then resynchronised, and an online signal is computed at once when
            // sampling is not running.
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
            // m_SelSignalSerial reflects the list as of the last GetSelectSignal call, not the
            // current contents of m_lstSignal.
            bool bSelected = Array.Exists(m_SelSignalSerial, F => F == signainfo.SerialNumber);
            if (bSelected)
            {
                nCmd = 113;
            }

            object param;
            if (nCmd == 3)
            {
                OctaveAgent agent = new OctaveAgent();
                agent.m_bBufferRead = true;
                agent.m_strYRunSerialNumber = signainfo.RunSerialNumber;
                agent.m_strYRunName = signainfo.RunName;
                agent.m_SourceSignal = signal;
                agent.m_iSignalInfoQuery = this;
                AddChat(signal);
                AddLineInfo lineInfo;
                // When the agent yields no line condition, the method returns before any command
                // or resync, but the algorithm created by AddChat just above stays in the group.
                if (!agent.GetLineCondition(out lineInfo))
                {
                    return;
                }
                param = lineInfo;
            }
            else
            {
                param = signainfo;
            }

            ExtFun.SendCmd(m_Chat, nCmd, param, null);
            ResetAllSignalInPanel();
            AddAndDeloctchatParam();
            // Outside sampling, no data events arrive to drive the calculation, so an online
            // signal is computed here to give the new line data.
            if (!m_MainController.IsSampling() && signainfo.RunSerialNumber == "OnLineRunSerialNumber")
            {
                CalRealData(signal);
            }
        }

        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            if (m_SignalQuery == null)
            {
                return;
            }

            // lstSignal and lstRunSerial are filled together and stay index-aligned for the loop
            // after the resync. lstLineInfo may be shorter, because agents without a line
            // condition are left out of it.
            List<AddLineInfo> lstLineInfo = new List<AddLineInfo>();
            List<Signal> lstSignal = new List<Signal>();
            List<string> lstRunSerial = new List<string>();
            if (bAdd)
            {
                foreach (SignalInfo info in lstsignainfo)
                {
                    if (info == null)
                    {
                        continue;
                    }

                    Signal signal = m_SignalQuery.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                    if (signal == null)
                    {
                        continue;
                    }

                    lstSignal.Add(signal);
                    lstRunSerial.Add(info.RunSerialNumber);
                    OctaveAgent agent = new OctaveAgent();
                    agent.m_bBufferRead = true;
                    agent.m_strYRunSerialNumber = info.RunSerialNumber;
                    agent.m_strYRunName = info.RunName;
                    agent.m_SourceSignal = signal;
                    agent.m_iSignalInfoQuery = this;
                    AddChat(signal);
                    AddLineInfo lineInfo;
                    if (agent.GetLineCondition(out lineInfo))
                    {
                        lstLineInfo.Add(lineInfo);
                    }
                }
            }

            // When bAdd is false, command 7 goes out with an empty list and the false flag, and no
            // signals are resolved.
            ExtFun.SendCmd(m_Chat, 7, lstLineInfo, bAdd);
            ResetAllSignalInPanel();
            AddAndDeloctchatParam();
            if (bAdd)
            {
                // This mirrors the single-signal overload: each added signal from the online run
                // is computed at once when sampling is not running.
                for (int index = 0; index < lstSignal.Count; index++)
                {
                    if (!m_MainController.IsSampling() && lstRunSerial[index] == "OnLineRunSerialNumber")
                    {
                        CalRealData(lstSignal[index]);
                    }
                }
            }
        }

        protected override void OnUpDownKeyClick(Keys keyData)
        {
            List<Signal> lstSignal = null;
            // Acts only while this control holds focus and is not in designer mode. Down passes
            // true and Up passes false to FireSelectLineChange, and any other key leaves the list
            // null, so nothing happens.
            if (ContainsFocus && !m_IsDesigner && ControlFocus)
            {
                if (keyData == Keys.Down)
                {
                    lstSignal = FireSelectLineChange(true);
                }
                else if (keyData == Keys.Up)
                {
                    lstSignal = FireSelectLineChange(false);
                }

                if (lstSignal != null && lstSignal.Count != 0)
                {
                    // ResetSignalList replaces the subscriptions and algorithms with the returned
                    // signals. Outside both sampling and analysis each one is computed at once,
                    // and the list is then sent with command 152.
                    ResetSignalList(lstSignal);
                    if (!m_MainController.IsSampling() && !m_IsAnalysis)
                    {
                        for (int index = 0; index < lstSignal.Count; index++)
                        {
                            CalRealData(lstSignal[index]);
                        }
                    }
                    ExtFun.SendCmd(m_Chat, 152, lstSignal, null);
                }
            }
        }

        /// <summary>
        /// Overrides the base wheel handler with an empty body, so wheel events do nothing in this
        /// control.
        /// </summary>
        protected override void BaseControl_MouseWheel(object sender, MouseEventArgs e)
        {
        }

        public override string[] GetSelectSignal()
        {
            // The array is rebuilt from m_lstSignal and sized to its count. A null entry is
            // skipped and leaves a null at the end; for example, signals [a, null, c] give [a, c,
            // null].
            int index = 0;
            m_SelSignalSerial = new string[m_lstSignal.Count];
            foreach (Signal signal in m_lstSignal)
            {
                if (signal != null)
                {
                    m_SelSignalSerial[index++] = signal.GetSerialNumber();
                }
            }
            return m_SelSignalSerial;
        }

        private void ySignal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            // A status change back to on is ignored; any other status is handled exactly like
            // deletion of the signal.
            if (e.datachangesignal.IsSignalStatusON())
            {
                return;
            }
            SourceSignal_EventDelSignal(sender, e);
        }

        protected void SourceSignal_EventDelSignal(object sender, SignalEventArgs e)
        {
            // The signal leaves the list, loses its algorithm and this control's handlers, and the
            // chart then receives command 113 with its serial and command 139.
            if (m_lstSignal.Count(F => F.GetSerialNumber() == e.datachangesignal.GetSerialNumber()) > 0)
            {
                m_lstSignal.Remove(e.datachangesignal);
            }

            DHAlgorithm alg = FindChatAlgorithm(e.datachangesignal.GetSerialNumber());
            m_OctaveGroup.Algorithms.Remove(alg);
            UnRegisterSignal(e.datachangesignal);

            SignalInfo info = new SignalInfo(null);
            info.SerialNumber = e.datachangesignal.GetSerialNumber();
            ExtFun.SendCmd(m_Chat, 113, info, null);
            ExtFun.SendCmd(m_Chat, 139, null, null);
        }

        protected void SourceSignal_EventSampleFreqChanged(object sender, SignalEventArgs e)
        {
            // A sample-rate change on any single signal resets the calculation of every algorithm
            // in the group.
            ResetCal();
        }

        protected override void Save(XmlElement node, string key, ReplaceOnlineSignalInfo replaceInfo, bool bWordSave = false)
        {
            // AVERAGE is stored as bool.ToString(), "True" or "False", which bool.TryParse in
            // SetValue reads back. Other keys go to the base class, always with bWordSave passed
            // as false.
            switch (key)
            {
                case ALGPARAM:
                    m_AlgParam.SaveAlgParam(node);
                    return;
                case AVERAGE:
                    node.InnerText = m_bAverage.ToString();
                    return;
            }
            base.Save(node, key, replaceInfo, false);
        }

        public override bool LoadLayOut(XmlNode node, int containerHeight, int containerWidth)
        {
            // Each child node is applied through SetValue: the two keys of this control are
            // handled here and the rest by the base class. Only then are subscriptions and
            // algorithms rebuilt from the chart's list and commands 141 and 0 sent. The method
            // always returns true.
            LoadAttri(node, containerHeight, containerWidth);
            foreach (XmlNode childNode in node.ChildNodes)
            {
                SetValue(childNode, childNode.Name, childNode.InnerText, m_SignalQuery, this);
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
                    return;
                case AVERAGE:
                    // When parsing fails, TryParse leaves m_bAverage false, and that value is
                    // still pushed to the group.
                    bool.TryParse(value, out m_bAverage);
                    m_OctaveGroup.SetAverage(m_bAverage);
                    return;
            }
            base.SetValue(node, key, value, findsignal, query);
        }

        private void FireAverageChanged()
        {
            // The null check keeps the raise from failing when nobody has subscribed.
            if (EventAverageCountChanged != null)
            {
                EventAverageCountChanged(this, new EventArgs());
            }
        }

        private void ResetCal()
        {
            // Every OctaveAlgorithm restarts its calculation. A deferred signal reset is then
            // queued on the chart, and EventAverageCountChanged lets listeners reread
            // GetAverageCount.
            foreach (DHAlgorithm alg in m_OctaveGroup.Algorithms)
            {
                OctaveAlgorithm octavealg = alg as OctaveAlgorithm;
                if (octavealg != null)
                {
                    octavealg.ResetCal();
                }
            }
            m_Chat.DelayDealCmd((int)WM_TRAN.WM_RESET_SIGNAL);
            FireAverageChanged();
        }

        /// <summary>
        /// 给控件添加新的波形点[建议外部人员不要使用此方法]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void UpdateDataSource(object sender, Algorithm.DataChangedEventArgs args)
        {
            // Updates are dropped while the chart is frozen or not accepting updates, so no result
            // is computed for that data.
            if ((m_Chat.m_bFreeze == true)|| (m_Chat.m_bProcessUpdate ==false))
            {
                return;
            }
            CalRealData(args.datachangesignal);
        }
        private void CalRealData(Algorithm.Signal sourcesignal)
        {
            // Signals without an algorithm are ignored. nCount is the number of bands and the
            // length a complete result must have.
            OctaveAlgorithm octavealg = FindChatAlgorithm(sourcesignal.GetSerialNumber());
            if (octavealg == null)
            {
                return;
            }

            int nCount = octavealg.m_Octave.GetFreqCount();
            if (!m_IsAnalysis)
            {
                // In live mode the worker is started on demand, which also covers data that
                // arrives before PrepareSample has run.
                CreateDealDataThread();
                // While the algorithm reports m_bCal, this call returns early and gives it none of
                // the new data.
                if (octavealg.m_bCal)
                    return;
                // 添加到失效数字表中
                if (octavealg.lstResultData != null && octavealg.lstResultData.Length == nCount)
                {
                    Signal signalTar = octavealg.DesSignals[0];
                    signalTar.SaveBlockDataToBuffer(octavealg.nCalResultBlockIndex, nCount,
                        octavealg.lstResultData,
                        octavealg.lstXData,
                        false, false);
                    octavealg.lstResultData = null;
                    octavealg.lstXData = null;
                    m_bExistData = true;
                }
            }
            octavealg.CalRealData(m_IsAnalysis);

            // Analysis mode keeps only the latest result: the destination is reset and the result
            // is stored at block 0.
            if (m_IsAnalysis) //处理分析结果
            {
                octavealg.CalRealDataEx();
                if (octavealg.lstResultData != null && octavealg.DesSignals.Count > 0)
                {
                    octavealg.DesSignals[0].Reset();
                    octavealg.DesSignals[0].SaveBlockDataToBuffer(0, nCount,
                        octavealg.lstResultData,
                        octavealg.lstXData,
                        false, false);
                    octavealg.lstResultData = null;
                    octavealg.lstXData = null;
                    m_bExistData = true;
                }
            }
            else
            {
                // The worker runs CalRealDataEx for every algorithm in the group, not only for the
                // one that received data.
                m_Event.Set();
            }
        }

        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            // Raises nBlockSize to the largest requirement among the algorithms and never lowers
            // it; for example, a caller value of 512 with algorithms needing 1024 and 2048 ends as
            // 2048.
            for (int index = 0; index < m_OctaveGroup.Algorithms.Count; index++)
            {
                int nTempBlockSize = 0;
                m_OctaveGroup.Algorithms[index].GetMinContinueDataCount(ref nTempBlockSize);
                if (nBlockSize < nTempBlockSize)
                {
                    nBlockSize = nTempBlockSize;
                }
            }
        }

        private int GetCurrentIndexBaseBlockIndex(Signal signal, int nAnalysisBlockSize, int nInstantIndex, int nBlockIndex)
        {
            // In continuous mode the block index is returned as it is. Otherwise the step is
            // nAnalysisBlockSize*(100-overlap)/100, and the positions per sample block are
            // (total-size)/step+1, at least 1. For total 8192, size 1024, overlap 50 with
            // averaging on, the step is 512 and there are 14+1=15 positions, so instant 2 and
            // block 3 give 3+15*2=33. Without averaging the step is 1024, giving 8 positions and
            // 19.
            int nOverlayRate = 0;

            if (m_bAverage)
            {
                nOverlayRate = m_AlgParam.m_Overlap;
            }

            int nTotalBlockSize = signal.GetSampleBlockSize();
            int nAnalysisStep = (nAnalysisBlockSize * (100 - nOverlayRate)) / 100;
            if (signal.IsContinueSampleMode())
            {
                return nBlockIndex;
            }

            int nTotalCalCount = (nTotalBlockSize - nAnalysisBlockSize) / nAnalysisStep;
            if (nTotalCalCount < 0)
            {
                nTotalCalCount = 0;
            }
            ++nTotalCalCount;
            return nBlockIndex + nTotalCalCount * nInstantIndex;
        }
        public override void SetTimeArea(Algorithm.PreviewInfo info)
        {
            // Uses only the instant index and the yellow-line position of the preview.
            SetAnchorPoint(info.InstantIndex, info.YellowLinePos);
        }
        public override void SetAnchorPoint(int nInstantIndex, double dbPoint)
        {
            // Every algorithm gets the new anchor and recalculates, and command 151 is sent once
            // if at least one of them reports a change.
            bool bChanged = false;
            m_nInstantIndex = nInstantIndex;
            m_dbPoint = dbPoint;
            foreach (OctaveAlgorithm alg in m_OctaveGroup.Algorithms)
            {
                alg.SetInstantIndex(nInstantIndex);
                alg.SetdbPoint(m_dbPoint);
                if (alg.CalData())
                {
                    bChanged = true;
                }
            }
            if (bChanged)
            {
                ExtFun.SendCmd(m_Chat, 151, 0, null); // 计算参数变化
            }
        }

        public bool IsContinueSampleMode(int SignalType, string strSignalSerial)
        {
            // Defaults to continuous mode when the serial has no algorithm or that algorithm has
            // no destination signal.
            DHAlgorithm alg  = FindChatAlgorithm(strSignalSerial);
            if (alg == null || alg.DesSignals.Count <= 0)
            {
                return true;
            }

            return alg.DesSignals[0].IsContinueSampleMode();
            
        }

        public int GetSampleClockMode(int SignalType, string strSignalSerial)
        {
            // Always reports clock mode 0, whatever the signal.
            return 0;
        }

        public float GetSampleFreq(int SignalType, string strSignalSerial)
        {
            // The rate is read from the first destination signal, with 1000 as the fallback for an
            // unknown serial.
            DHAlgorithm alg = FindChatAlgorithm(strSignalSerial);
            if (alg != null && alg.DesSignals.Count > 0)
            {
                return alg.DesSignals[0].GetSampleFreq();
            }
            return 1000.0f;
        }

        public string GetXUnit()
        {
            // The X axis is labelled in Hz for every signal.
            return "Hz";
        }

        public string GetUnit(int SignalType, string strSignalSerial)
        {
            DHAlgorithm alg = FindChatAlgorithm(strSignalSerial);
            if (alg != null && alg.DesSignals.Count > 0)
            {
                return alg.DesSignals[0].GetUnit();
            }
            return String.Empty;
        }

        public string GetName(int SignalType, string strSignalSerial)
        {
            DHAlgorithm alg = FindChatAlgorithm(strSignalSerial);
            if (alg != null && alg.DesSignals.Count > 0)
            {
                return alg.DesSignals[0].GetName();
            }
            return String.Empty;
        }

        public string GetSignalDetail(int SignalType, string strSignalSerial)
        {
            DHAlgorithm alg = FindChatAlgorithm(strSignalSerial);
            if (alg != null && alg.DesSignals.Count > 0)
            {
                return alg.DesSignals[0].GetSignalDetail();
            }
            return String.Empty;
        }

        public int GetColor(int SignalType, string strSignalSerial)
        {
            // Red is the fallback colour when the serial has no destination signal.
            DHAlgorithm alg = FindChatAlgorithm(strSignalSerial);
            if (alg != null && alg.DesSignals.Count > 0)
            {
                return alg.DesSignals[0].GetColor();
            }
            return System.Drawing.Color.Red.ToArgb();
        }

        public void SetColor(string strSignalSerial, int color)
        {
            // An unknown serial is ignored silently.
            DHAlgorithm alg = FindChatAlgorithm(strSignalSerial);
            if (alg != null && alg.DesSignals.Count > 0)
            {
                alg.DesSignals[0].SetColor(color);
            }
        }
        public double GetMaxCoordValue(int SignalType, string strSignalSerial)
        {
           DHAlgorithm alg = FindChatAlgorithm(strSignalSerial);
            if (alg != null && alg.DesSignals.Count > 0)
            {
                return alg.DesSignals[0].GetMaxCoordValue();
            }
            // 5000 is the fallback maximum when no destination signal exists.
            return 5000;
        }

        public bool IsPostiveDelay(int SignalType, string strSignalSerial)
        {
            DHAlgorithm alg = FindChatAlgorithm(strSignalSerial);
            if (alg != null && alg.DesSignals.Count > 0)
            {
                return alg.DesSignals[0].IsPostiveDelay();
            }
            return false;
        }

        public double GetMinCoordValue(int SignalType, string strSignalSerial)
        {
            // The minimum coordinate is 0 for every signal.
            return 0.00;
        }
        /// <summary>
        /// X轴坐标数值
        /// </summary>
        /// <param name="iStart"></param>
        /// <param name="nCount"></param>
        /// <param name="lstXData"></param>
        /// <returns></returns>
        public long CalXData(int SignalType, string strSignalSerial, long iStart, long nCount, ref float[] lstXData)
        {
            // An unknown serial yields 0 and an empty array. Otherwise the X values come from the
            // shared m_AlgParam, so every signal gets the same band frequencies, and the count
            // returned by AlgoUtil becomes the result.
            DHAlgorithm alg = FindChatAlgorithm(strSignalSerial);
            if (alg == null)
            {
                nCount = 0;
                lstXData = new float[0];
            }
            else
            {
                nCount = AlgoUtil.CalXDataForOctave(m_AlgParam, iStart, nCount, ref lstXData);
            }

            return nCount;
        }

        public int GetAnalysisBlockSize(int SignalType, string strSignalSerial)
        {
            // The block size is read from the algorithm itself, with 1024 as the fallback.
            OctaveAlgorithm alg = FindChatAlgorithm(strSignalSerial);
            if (alg != null)
            {
                return alg.m_AnalysisBlcokSize;
            }

            return 1024;
        }
        /// <summary>
        /// 根据信号信息返回测量类型
        /// </summary>
        /// <param name="signalType"></param>
        /// <param name="signalSerial"></param>
        /// <returns></returns>
        public int GetMeasureType(int signalType, string signalSerial)
        {
            // Returns 0 when the serial has no algorithm or the algorithm has no destination
            // signal.
            OctaveAlgorithm octavealg = FindChatAlgorithm(signalSerial);
            if (octavealg != null)
            {
                if (octavealg.DesSignals.Count > 0)
                {
                    return octavealg.DesSignals[0].GetMeasureType();
                }
            }

            return 0;
        }

        public int GetMaxScreenSize(int SignalType, string strSignalSerial)
        {
            // The band count is the same for every signal, because it comes from the shared
            // parameters.
            return m_AlgParam.m_CenterFreqNum;
        }
        public bool GetParamValue(int SignalType, string strSignalSerial, string strParamName, out object Value)
        {
            // Five names are recognised, and enum values are boxed as int. Any other name returns
            // false with Value null.
            Value = null;
            bool bGet = false;
            switch (strParamName)
            {
                case "CenterFreqNum":
                    {
                        bGet = true;
                        Value = m_AlgParam.m_CenterFreqNum;
                    }
                    break;
                case "StartPos":
                    {
                        bGet = true;
                        Value = m_AlgParam.m_StartPos;
                    }
                    break;
                case "WeightType":
                    {
                        bGet = true;
                        Value = (int)m_AlgParam.m_WeightType;
                    }
                    break;
                case "OctaveType":
                    {
                        bGet = true;
                        Value = (int)m_AlgParam.m_OctaveType;
                    }
                    break;
                case "WinType":
                    {
                        bGet = true;
                        Value = (int)m_AlgParam.m_WindowParam.m_nWinType;
                    }
                    break;
            }

            return bGet;
        }

        public DataBuffer GetDataBuffer(int SignalType, string strSignalSerial)
        {
            // The buffer belongs to the first destination signal of the matching algorithm.
            DHAlgorithm alg = FindChatAlgorithm(strSignalSerial);
            if (alg != null)
            {
                return alg.DesSignals[0].GetDataBuffer();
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

        public void SetCalAverage(bool bCalAverage)
        {
            // The setters follow one pattern: write m_AlgParam, push the value to the group, then
            // ResetCal so that every algorithm restarts with it.
            m_bAverage = bCalAverage;
            m_OctaveGroup.SetAverage(bCalAverage);
            ResetCal();
        }

        public bool GetCalAverage()
        {
            return m_bAverage;
        }
        public void SetAverageType(AVERAGE_TYPE averagetype)
        {
            m_AlgParam.m_AverageType = averagetype;
            m_OctaveGroup.SetAverageType(averagetype);
            ResetCal();
        }
        public AVERAGE_TYPE GetAverageType()
        {
            return m_AlgParam.m_AverageType;
        }
        public void SetOverlap(int overlap)
        {
            m_AlgParam.m_Overlap = overlap;
            m_OctaveGroup.SetOverlap(overlap);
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
        public void SetWeightType(int type)
        {
            m_AlgParam.m_WeightType = (WEIGHT_TYPE)type;
            m_OctaveGroup.SetWeightType((WEIGHT_TYPE)type);
            // A weight change can alter the band layout, so the start position and band count are
            // recomputed before the reset.
            CalStartPosAndFreqNum(false);
            ResetCal();
        }

        public void SetWindowType(WIN_TYPE winType)
        {
            m_AlgParam.m_WindowParam.m_nWinType = winType;
            m_OctaveGroup.SetWinType(winType);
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

        public void SetOctaveType(int type)
        {
            // Setting the type that is already active does nothing, so no reset happens; otherwise
            // the band layout is recomputed for the new type.
            if (m_AlgParam.m_OctaveType != (OCTAVE_TYPE)type)
            {
                m_AlgParam.m_OctaveType = (OCTAVE_TYPE)type;
                m_OctaveGroup.SetOctaveType((OCTAVE_TYPE)type);
                CalStartPosAndFreqNum(false);
                ResetCal();
            }
        }
        
        public int GetOverlap(int SignalType, string strSignalSerial)
        {
            // The overlap is shared, so the signal arguments are ignored.
            return m_AlgParam.m_Overlap;
        }

        public float GetExpValue()
        {
            return m_AlgParam.m_ExpValue;
        }

        public void SetExpValue(float value)
        {
            m_AlgParam.m_ExpValue = value;
            m_OctaveGroup.SetExvalue(value);
            ResetCal();
        }
        
        public void SetStartFreqIndex(int value)
        {
            // The low index is the only change that passes true to CalStartPosAndFreqNum, and an
            // unchanged value skips both the recalculation and the reset.
            if (m_AlgParam.m_OctaveLowIndex != value)
            {
                m_AlgParam.m_OctaveLowIndex = value;
                m_OctaveGroup.SetStartFreqIndex(value);
                CalStartPosAndFreqNum(true);
                ResetCal();
            }
        }

        public void SetEndFreqIndex(int value)
        {
            // An unchanged high index is skipped; otherwise the layout is recomputed with false
            // and calculation is reset.
            if (m_AlgParam.m_OctaveHighIndex != value)
            {
                m_AlgParam.m_OctaveHighIndex = value;
                m_OctaveGroup.SetEndFreqIndex(value);
                CalStartPosAndFreqNum(false);
                ResetCal();
            }
        }

        /// <summary>
        /// 创建线程
        /// </summary>
        private void CreateDealDataThread()
        {
            // At most one worker exists, and none is created in analysis mode. IsBackground keeps
            // the thread from holding the process open.
            if (m_Thread == null && m_IsAnalysis == false)
            {
                m_Thread = new Thread(new ParameterizedThreadStart(CalOctaveThread));
                m_Thread.Name = "OctaveControl";
                m_Thread.IsBackground = true;
                m_Thread.Start(this);
            }
        }

        private static void CalOctaveThread(object obj)
        {
            // The static entry point receives the control as its start parameter and runs the loop
            // on it.
            OctaveAlgorithmControl oacontrol = (OctaveAlgorithmControl)obj;
            oacontrol.CalRealTimeData();
        }

        private void CalRealTimeData()
        {
            while (m_bCloseThread == false)
            {
                // Each wait lasts up to 10 seconds. A set event triggers one pass over all
                // algorithms, and a timeout ends the loop when the chart is missing or not
                // sampling. m_bCloseThread is checked only between waits.
                if (m_Event.WaitOne(10000))
                {
                    // The event is reset before the pass, so a Set made during the pass is kept. If
                    // an exception is thrown the event is set again, so the next iteration retries.
                    m_Event.Reset();
                    try
                    {
                        foreach (OctaveAlgorithm alg in m_OctaveGroup.Algorithms)
                        {
                            alg.CalRealDataEx();
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLog(ex.Message + "\r\n"+ ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                        m_Event.Set();
                    }
                }
                else
                {
                    if (m_Chat == null || m_Chat.m_bSampling == false)
                    {
                        break;
                    }
                }
            }

            // Clearing the handle lets the next PrepareSample or CalRealData start a fresh worker.
            m_Thread = null;
        }
        /// <summary>
        /// 结束采集
        /// </summary>
        public override bool EndSample()
        {
            // For each algorithm, the newest block of its first destination buffer is read. When
            // it holds a full set of bands, the buffer is reset and that block is stored again at
            // index 0, so only the final result remains. Command 151 follows if any buffer
            // changed.
            bool bChanged = false;
            foreach (OctaveAlgorithm alg in m_OctaveGroup.Algorithms)
            {
                Signal sourceSignal = alg.DesSignals[0];
                int iLastblockindex = sourceSignal.GetBufferMaxBlockIndex();
                float[] lstXData = null;
                float[] lstData = null;
                int nCount = sourceSignal.ReadBlockDataFromBuffer(iLastblockindex, 0, alg.m_Octave.GetFreqCount(), ref lstData, ref lstXData);

                if (nCount == alg.m_Octave.GetFreqCount())
                {
                    sourceSignal.Reset();
                    sourceSignal.SaveBlockDataToBuffer(0, alg.m_Octave.GetFreqCount(), lstData, lstXData, false, false);
                    bChanged = true;
                }
            }

            if (bChanged)
            {
                ExtFun.SendCmd(m_Chat, 151, 0, null); //计算参数变化
            }

            return base.EndSample();                   
        }

        /// <summary>
        /// 刷新显示
        /// </summary>
        public override void RefreshChat()
        {
            // Redraws only when CalRealData has stored new data since the last refresh, then
            // clears the flag.
            if (m_Chat != null && m_bExistData)
            {
                m_Chat.m_bRefresChat = true;
                m_Chat.RefreshChat();
                m_bExistData = false;
            }
        }

        /// <summary>
        /// 初始化右键菜单
        /// </summary>
        protected override void InitPopMenu()
        {
            // The menu must be assigned to m_ViewPopMenu before base.InitPopMenu runs. In Word,
            // only entry 10505 is added, bound to ToBmpInWord. Outside Word, the three export
            // entries and image copy appear only in analysis mode, so live mode gets no export
            // entries.
            ContextMenuStrip popMenu = new ContextMenuStrip();
            popMenu.Opening += Menu_Opening;

            m_ViewPopMenu = popMenu;
            base.InitPopMenu();
            SetMenuForCursorType((int)MenuEmun.POP_CURSOR, "10300,10301"); // 光标控制
            SetMenuForStatInfo((int)MenuEmun.POP_STATIST, "10400,10413,10499"); // 统计数据

            if (GetIsSupportExport())
            {
                if (!m_IsRunInWord)
                {
                    if (m_IsAnalysis)
                    {
                        SetMenuForExport((int)MenuEmun.POP_EXPORT, "10505,10502,10500", new EventHandler(this.MenuItemClick_Save));
                        AddMenuOfCopyImage();
                    }
                }
                else
                {                    
                    SetMenuForExport((int)MenuEmun.POP_EXPORT, "10505", new EventHandler(this.ToBmpInWord));
                }
                
            }
        }

        private void MenuItemClick_Save(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            ExportParam exportParam = new ExportParam();
            ExportUserSelTmpParam selParam = new ExportUserSelTmpParam();
            // The menu item's Tag holds the output type as an int. Type 5 skips all queries and
            // exports with an empty selection.
            exportParam.OutputType = (int)menuItem.Tag;

            if (exportParam.OutputType != 5)
            {
                ExtFun.QueryCmd(m_Chat, m_QueyCmd, 34, null, null);
                Position position = (Position)m_QueyCmd.m_wParam;
                // The instant index, time range and yellow-line position are taken from the
                // preview only when the chart reports a cursor position.
                if (position != null)
                {
                    Algorithm.PreviewInfo previewInfo = m_DataPreView.GetTimeArea();
                    selParam.m_nInstantIndex = previewInfo.InstantIndex;
                    selParam.m_dbBeginTime = previewInfo.StartTime;
                    selParam.m_dbEndTime = previewInfo.EndTime;
                    selParam.m_dbYellowLine = m_DataPreView.GetYellowLinePos();
                }

                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, 21, null, null))
                {
                    exportParam.DigitalCount = (int)m_QueyCmd.m_wParam;
                }

                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, 35, null, null))
                {
                    List<Signal> lstSaveSignal = m_QueyCmd.m_wParam as List<Signal>;
                    if (lstSaveSignal != null && lstSaveSignal.Count > 0)
                    {
                        for (int index = 0; index < lstSaveSignal.Count; index++)
                        {
                            Signal signal = lstSaveSignal[index];
                            if (signal == null)
                            {
                                continue;
                            }

                            signal.SetXUnit("Hz");
                            // Block 0 is where analysis results are stored. When the cursor maps
                            // to a different block index, the block-0 data is copied to that index
                            // before the export reads the signals.
                            int nBlockIndex = signal.GetBlockDataIndex(selParam.m_nInstantIndex, selParam.m_dbYellowLine);
                            if (nBlockIndex != 0)
                            {
                                int nBlockSize = signal.GetAnalysisBlockSize();
                                float[] lstXData = null;
                                float[] lstData = null;
                                int nCount = signal.ReadBlockDataFromBuffer(0, 0, nBlockSize, ref lstData, ref lstXData);
                                if (nCount != 0)
                                {
                                    signal.SaveBlockDataToBuffer(nBlockIndex, nCount, lstData, lstXData, true, false);
                                }
                            }
                        }
                    }
                    selParam.m_SaveSignal = lstSaveSignal;
                }
            }

            // Export receives this control, so it can query signal details through the
            // ISignalInfoQuery members above.
            ExportData.Export export = new ExportData.Export();
            export.OutPut(exportParam, selParam, this, null);
        }
    }
}
