/*
 * Runs a stepped frequency sweep: the excitation sources are driven at one frequency at a time,
 * and each step is scored from synchronised reference and response signals. InitSignalItem finds
 * the signals, builds the frequency list and starts the first step through SwitchSignalSource. On
 * a saving run, PrepareSample opens a new TuneInfo and subscribes Signal_EventDataChanged to each
 * signal. Each data event syncs and fills the blocks, waits StandTime seconds after a frequency
 * change, scores the last quarter of the block and keeps the best-scoring data. When no
 * frequencies remain, sampling stops and the planner's final frequency, purity and mode shapes are
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelviFen;
using MilaRix;
using Common;
using ParamCommonControl;
using System.Windows;
using Channel;
using System.Threading;
namespace Algorithm
{
    public class TuneAlgorithm : DHAlgorithm
    {
        #region  普通接口
        /// <summary>
        /// Each algorithm holds its own copy, cloned from the group's TuneParam at creation and
        /// kept in step by the setters below.
        /// </summary>
        public TuneParam m_TuneParam;
        /// <summary>
        /// Both controller fields are set only by SetParamValue, and StartSignalSourceParam and
        /// SwitchSignalSource need them before any sweep starts.
        /// </summary>
        public IMainController m_MainController;
        private IHardWareCtrl m_HardWareCtrl;

        /// <summary>
        /// Upper bound on samples per step. DataCount is the sample rate times StandTime, capped
        /// here: 10000 Hz * 20 s = 200000 becomes 124000.
        /// </summary>
        private const int MAXDataCount = 124000;

        public TuneAlgorithm()
        {
            this.m_AlgorithmType = AlgorithmDefine.TuneAlgorithmType;
            m_TuneParam = new TuneParam();
            m_ResponseSignalItems = new List<PureSignalItem>();
            m_lstFreq = new List<float>();
            m_lstMeaNode = new List<int>();
        }

        /// <summary>
        /// Returns null for every type, so this algorithm creates no signals of its own.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            return signal;
        }

        /// <summary>
        /// Starts a fresh result record. The indicator resets to -1 so the first score wins, and
        /// the record's index equals the number of tune infos already stored (3 stored gives index
        /// 3). Mode shapes are cloned from the first modal single shape so the sweep can overwrite
        /// them, then sorted by node ID.
        /// </summary>
        private void InitTuneInfo()
        {
            this.m_CurrentIndicator = -1;
            m_CurrentTuneInfo = new TuneInfo();
            m_CurrentTuneInfo.SetIndex((ModalSystemMgr.Instance.TuneModuleCfgMgr.GetTuneInfo().Count));
            ModalSingleShape mss = new ModalSingleShape();
            mss.Frequency = ModalSystemMgr.Instance.SpiritModuleMgr.GetMainFreq();
            mss.MeaShapes = new List<ModalMeaShape>();
            foreach (var item in ModalSystemMgr.Instance.SpiritModuleMgr.GetModalShape().ModalSingleShapes[0].MeaShapes)
            {
                mss.MeaShapes.Add(item.Clone());
            }
            //对MeaShapes排序
            mss.MeaShapes.Sort(SortMeaShape);
            m_CurrentTuneInfo.SetModalSingleShape(mss);
            m_CurrentTuneInfo.SetSpiritCfgIdx(ModalSystemMgr.Instance.SpiritModuleMgr.GetSpiritCfgIdx());
            m_CurrentTuneInfo.SetSpiritCfg(ModalSystemMgr.Instance.SpiritModuleMgr.GetChosenSpiritProject().SpiritCfgItems);
            // m_lstMeaNode keeps the chosen project's node order, and the best-scoring response
            // blocks are later laid out in this order.
            m_lstMeaNode.Clear();

            foreach (var item in ModalSystemMgr.Instance.SpiritModuleMgr.GetChosenSpiritProject().SpiritCfgItems)
            {
                m_lstMeaNode.Add(item.MeaNodeID);
            }

            // Holds four floats per response: magnitude, phase, real part and imaginary part, as
            // unpacked at the end of the sweep.
            resModalShape = new float[4 * ModalSystemMgr.Instance.SpiritModuleMgr.GetResponseNum()];
        }

        /// <summary>
        /// Called from the group before a sweep. It returns early, with no frequency list and no
        /// step started, when no channel-1 signal, no reference signal or no response signal is
        /// found.
        /// </summary>
        public void InitSignalItem()
        {
            List<int> allMeaNode = ModalSystemMgr.Instance.SpiritModuleMgr.GetAllMeaNode();

            List<Signal> sit = new List<Signal>();
            List<int> channel = new List<int> { 1 };
            //寻找基准点Signal;
            m_OnlineSignalQuery.FindSignal(channel, ref sit);

            if (sit.Count == 0)
            {
                return;
            }

            Signal tempSignal = null;
            // The chosen excitation config's node is the reference; each node in the full list
            // becomes a response item when the channel manager finds a signal for it.
            int refMeanode = ModalSystemMgr.Instance.SpiritModuleMgr.GetChosenSpiritCfg().MeaNodeID;
            m_RefSignalItem = null;

            ModalSystemMgr.Instance.PurityChannelMgr.GetSignal(lstSignal: sit, MeaNodeId: refMeanode, IsRef: true, resSignal: out tempSignal);

            if (tempSignal != null)
            {
                this.m_RefSignalItem = new PureSignalItem(tempSignal, false, refMeanode);
            }
            this.m_ResponseSignalItems.Clear();

            Signal sss = null;
            foreach (var item in allMeaNode)
            {
                ModalSystemMgr.Instance.PurityChannelMgr.GetSignal(sit, item, false, out sss);
                if (sss != null)
                {
                    PureSignalItem ps = new PureSignalItem(sss, true, item);
                    this.m_ResponseSignalItems.Add(ps);
                }
            }

            if (this.m_RefSignalItem == null)
            {
                return;
            }

            if (this.m_ResponseSignalItems.Count == 0)
            {
                return;
            }
            this.m_lstFreq.Clear();
            // StepCount intervals give StepCount+1 frequencies. With start 10, end 20 and 4 steps,
            // the step is 2.5 and the frequencies are 10, 12.5, 15, 17.5 and 20.
            float step = (this.m_TuneParam.EndFreq - this.m_TuneParam.StartFreq) / m_TuneParam.StepCount;
            for (int i = 0; i < m_TuneParam.StepCount + 1; i++)
            {
                this.m_lstFreq.Add(this.m_TuneParam.StartFreq + step * i);
            }

            // Sample count per step: 5000 Hz * 20 s = 100000, which is under the cap and so kept.
            int dataCout = (int)(this.m_RefSignalItem.SourceSignal.GetSampleFreq() * this.m_TuneParam.StandTime);
            DataCount = dataCout > MAXDataCount ? MAXDataCount : dataCout;

            this.m_RefSignalItem.SetBlockSize(this.m_TuneParam.StandTime);
            foreach (var item in this.m_ResponseSignalItems)
            {
                item.SetBlockSize(this.m_TuneParam.StandTime);
            }

            if (this.m_lstFreq.Count == 0)
            {
                return;
            }
            // The sweep engine is given the number of steps and a quarter of the block as the
            // scored length, matching the slice copied in Signal_EventDataChanged.
            ModalSystemMgr.Instance.DrataZo.SetSweepParam(this.m_lstFreq.Count, (int)(DataCount * 0.25));
            // Needs m_HardWareCtrl and m_lstNewSignalSourceParam to be set already, through
            // SetParamValue and SetSignalSourceParam.
            this.SwitchSignalSource();
        }

        /// <summary>
        /// Reads the source handle and run state, stops sampling and clears the handle. The source
        /// is started here only if the handle read 1 and the source was not yet running.
        /// </summary>
        private void StartSignalSourceParam()
        {
            int handle = 0;
            int startValue = 0;
            this.m_MainController.GetHardWareCtrl().IsSignalSourceHandle(out handle);
            this.m_MainController.GetHardWareCtrl().IsSignalSourceStart(out startValue);
            this.m_MainController.StopSample(false);
            this.m_MainController.GetHardWareCtrl().SetSignalSourceHandle(0);
            if (handle == 1 && startValue == 0)
            {
                this.m_MainController.GetHardWareCtrl().StartSignalSource();
            }

        }

        /// <summary>
        /// Sweep state and signal subscriptions are set up only when the run saves data; other runs
        /// get just the base preparation.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            //开始播放信号源
            if (sampleinfo.m_IsSaveData)
            {
                this.InitTuneInfo();
                this.StartSignalSourceParam();
                this.AddEvent();
                (this.m_ParentGroup as TuneGroup).SetControlStatus(true);
            }

        }

        /// <summary>
        /// Every signal shares one handler, so a data event from any of them triggers a full sync
        /// pass.
        /// </summary>
        private void AddEvent()
        {
            if (this.m_RefSignalItem != null)
            {
                this.m_RefSignalItem.SourceSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(Signal_EventDataChanged);
            }

            foreach (var item in this.m_ResponseSignalItems)
            {
                item.SourceSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(Signal_EventDataChanged);
            }
        }

        private void RemoveEvent()
        {
            if (this.m_RefSignalItem != null)
            {
                // Removing a new delegate for the same method and target still detaches the
                // handler added in AddEvent, because delegates compare by target and method.
                this.m_RefSignalItem.SourceSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(Signal_EventDataChanged);
            }

            foreach (var item in this.m_ResponseSignalItems)
            {
                item.SourceSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(Signal_EventDataChanged);
            }

        }

        /// <summary>
        /// Handlers are detached before the base stop, so no further data events reach this
        /// algorithm.
        /// </summary>
        public override void StopSample()
        {
            RemoveEvent();
            base.StopSample();
            (this.m_ParentGroup as TuneGroup).SetControlStatus(false);
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            // File data is cleared only when asked; the base preparation runs first either way.
            if (bDelFileData)
            {
                this.m_DataOperator.ClearData();
            }
        }

        /// <summary>
        /// Runs on every data event of any subscribed signal. It returns without scoring when the
        /// reference is missing, when the response count differs from the node count, when no sync
        /// position comes back, or while the settle time after a frequency change has not passed.
        /// </summary>
        public void Signal_EventDataChanged(object sender, DataChangedEventArgs args)
        {
            try
            {
                List<int> allMeaNode = ModalSystemMgr.Instance.SpiritModuleMgr.GetAllMeaNode();

                if (this.m_RefSignalItem == null)
                {
                    return;
                }
                // Response items must match the full node list one to one, so a node whose signal
                // was not found makes this check fail on every event.
                if (allMeaNode.Count != m_ResponseSignalItems.Count)
                {
                    return;
                }
                //保证个数相等，且一一对应
                List<Signal> sitlst = new List<Signal>();
                sitlst.Add(this.m_RefSignalItem.SourceSignal);
                foreach (var item in this.m_ResponseSignalItems)
                {
                    sitlst.Add(item.SourceSignal);
                }

                int SyncSignolIndex = 0;
                bool bInBreakTimeList;
                // The reference sits at index 0 of the list with the responses following in order,
                // and GetSyncPos returns positions over all of them.
                List<DATAPOS> dataPos = this.m_ProcessData.GetSyncPos(sitlst, out SyncSignolIndex, out bInBreakTimeList);

                if (dataPos.Count == 0)
                {
                    return;
                }

                // The new end is the last position's start plus its length: 8000 + 2000 = 10000.
                long nSyncNewPosEnd = dataPos[dataPos.Count - 1].nTotalDataPos + dataPos[dataPos.Count - 1].nPerDataCount;
                this.m_ProcessData.SetPosCount(SyncSignolIndex, nSyncNewPosEnd);

                // 将同步的位置点的数据填充
                int iReadDataCount = 0;
                for (int i = 0; i < dataPos.Count; i++)
                {
                    DATAPOS pos = dataPos[i];
                    // Only the last FillData count survives the loops, so the check below tests
                    // the final response item of the final position.
                    iReadDataCount = this.m_RefSignalItem.FillData(pos, SyncSignolIndex);

                    for (int j = 0; j < this.m_ResponseSignalItems.Count; j++)
                    {
                        iReadDataCount = this.m_ResponseSignalItems[j].FillData(pos, SyncSignolIndex);
                    }
                }
                if (iReadDataCount < 1)
                {
                    return;
                }

                // After each switch, data is dropped until StandTime seconds have elapsed since
                // m_ModifyBreathTime.
                if (this.m_IsModifyBreath)
                {
                    TimeSpan ts = DateTime.Now - this.m_ModifyBreathTime;
                    if (ts.TotalSeconds >= m_TuneParam.StandTime)
                    {
                        this.m_IsModifyBreath = false;
                    }
                    else
                    {
                        return;
                    }
                }

                // Only the last quarter of each block is scored: DataCount 100000 copies 25000
                // samples starting at index 75000.
                int refDataCount = (int)(this.DataCount * 0.25);

                Array.Copy(m_RefSignalItem.GetData(), (int)(this.DataCount * 0.75), this.m_RefData, 0, refDataCount);
                for (int i = 0; i < this.m_ResponseSignalItems.Count; i++)
                {
                    // Response blocks are packed back to back in response-item order, with block i
                    // starting at i * refDataCount.
                    Array.Copy(this.m_ResponseSignalItems[i].GetData(), (int)(this.DataCount * 0.75), this.m_ResponseData, i * refDataCount, refDataCount);
                }

                float indicator = ModalSystemMgr.Instance.DrataZo.GetSweepIndicator(this.m_CurrentFreq, this.m_RefData, this.m_ResponseData);
                (this.m_ParentGroup as TuneGroup).ShowInfo(indicator);

                // A new best score replaces the stored data, and ties keep the earlier frequency's
                // data.
                if (this.m_CurrentIndicator < indicator)
                {
                    this.m_CurrentIndicator = indicator;
                    // The blocks are reordered here to m_lstMeaNode order, and a node with no
                    // matching response item leaves its block as zeros.
                    m_MeaNodeResponseData = new float[(int)(this.DataCount * this.m_lstMeaNode.Count * 0.25)];
                    for (int i = 0; i < this.m_lstMeaNode.Count; i++)
                    {
                        foreach (var item in m_ResponseSignalItems)
                        {
                            if (item.MeaNodeID == m_lstMeaNode[i])
                            {
                                Array.Copy(item.GetData(), (int)(this.DataCount * 0.75), this.m_MeaNodeResponseData, i * refDataCount, refDataCount);
                                break;
                            }
                        }
                    }
                    ModalSystemMgr.Instance.TuneModuleCfgMgr.SetMaxIndicatorData(m_RefData, m_MeaNodeResponseData);
                }
                // The list empties when the last frequency is switched in, so this branch runs on
                // the first scored event at the last frequency.
                if (m_lstFreq.Count == 0)
                {
                    //停止本次测试
                    //选出最优模态参数；
                    this.StopSample();
                    this.m_MainController.StopSample(false);
                    List<ModalMeaShape> mms = m_CurrentTuneInfo.GetModalSingleShape().MeaShapes;
                    m_CurrentTuneInfo.SetMaxPurity(m_CurrentIndicator);
                    float[] resFreq = new float[1];
                    float[] resPurity = new float[1];
                    resModalShape = new float[mms.Count * 4];
                    // The planner fills one frequency, one purity and four floats per mode shape.
                    bool bres = ModalSystemMgr.Instance.DrataZo.GetFreqPlan(1, resFreq, resPurity, resModalShape);

                    // The float reaches double through its text form, so the double carries the
                    // printed digits rather than the widened binary value.
                    m_CurrentTuneInfo.GetModalSingleShape().Frequency = double.Parse(resFreq[0].ToString());
                    // The planner's purity replaces the best indicator stored just before.
                    m_CurrentTuneInfo.SetMaxPurity(resPurity[0]);
                    int idx = 0;
                    for (int i = 0; i < mms.Count; i++)
                    {
                        // Blocks of four are assigned to the shapes in their sorted node-ID order:
                        // magnitude, phase, real part, imaginary part.
                        mms[i].ScfcMag = resModalShape[idx];
                        mms[i].ScfcPhase = resModalShape[idx + 1];
                        dcomplex sc = new dcomplex();
                        sc.re = double.Parse(resModalShape[idx + 2].ToString());
                        sc.im = double.Parse(resModalShape[idx + 3].ToString());
                        mms[i].Shape = sc;
                        idx += 4;
                    }
                    ModalSystemMgr.Instance.TuneModuleCfgMgr.AddTuneInfo(m_CurrentTuneInfo);
                    (this.m_ParentGroup as TuneGroup).ShowResult(bres);
                }
                else
                {
                    //切换下一频率进行测试
                    this.SwitchSignalSource();

                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Gives ascending order by MeaNodeID for List.Sort, with equal IDs comparing as 0.
        /// </summary>
        protected static int SortMeaShape(ModalMeaShape first, ModalMeaShape second)
        {
            if (first.MeaNodeID > second.MeaNodeID)
            {
                return 1;
            }
            else if (first.MeaNodeID == second.MeaNodeID)
            {
                return 0;

            }
            return -1;
        }

        /// <summary>
        /// Moves the sweep to the head of m_lstFreq and pops it, so callers must make sure the list
        /// is not empty. Processing positions and block data are reset so that the next score uses
        /// only samples taken at the new frequency.
        /// </summary>
        private void SwitchSignalSource()
        {
            this.m_ProcessData.Reset();
            (this.m_ParentGroup as TuneGroup).ShowCurrentFreq(this.m_lstFreq[0]);
            this.m_HardWareCtrl.StopSignalSource();
            float mainRatio = ModalSystemMgr.Instance.SpiritModuleMgr.GetMainRatio();
            float tempValue;
            //先改激振频率信号源
            foreach (var item in this.m_lstNewSignalSourceParam)
            {
                // Amplitude scales with each source's ratio to the main ratio, and a ratio that is
                // not positive becomes a 180 degree phase. MageValue 2, ratio -0.5 and main ratio
                // 1 give breadth 1 at 180 degrees.
                tempValue = m_TuneParam.MageValue * item.SpiritCfg.Ratio / mainRatio;
                item.SignalSourceParam.Breadth = Math.Abs(tempValue);
                item.SignalSourceParam.Frequency = m_lstFreq[0];
                item.SignalSourceParam.Phasic = item.SpiritCfg.Ratio / mainRatio > 0 ? 0f : 180f;
            }
            this.m_HardWareCtrl.StartSignalSource();
            m_CurrentFreq = this.m_lstFreq[0];
            // This timestamp starts the settle wait checked in Signal_EventDataChanged.
            m_ModifyBreathTime = DateTime.Now;
            m_lstFreq.RemoveAt(0);

            this.m_RefSignalItem.ResetBlockData();
            for (int i = 0; i < this.m_ResponseSignalItems.Count; i++)
            {
                this.m_ResponseSignalItems[i].ResetBlockData();
            }

            int refDataCount = (int)(this.DataCount * 0.25);
            // Fresh buffers are made each step, sized for the quarter-block slice.
            m_RefData = new float[refDataCount];
            m_ResponseData = new float[refDataCount * this.m_ResponseSignalItems.Count];
            m_IsModifyBreath = true;
            // Blocks the calling thread for half a second; when reached from a data event, that
            // event's thread waits too.
            Thread.Sleep(500);
        }

        #endregion

        #region 需要的属性

        /// <summary>
        /// Frequencies not yet run; the head is popped on each switch.
        /// </summary>
        private List<float> m_lstFreq;
        private int DataCount;

        /// <summary>
        /// Switch time and flag for the settle wait: while the flag is set, data events return
        /// until StandTime seconds have passed.
        /// </summary>
        private DateTime m_ModifyBreathTime;
        private bool m_IsModifyBreath;

        private PureSignalItem m_RefSignalItem;
        private List<PureSignalItem> m_ResponseSignalItems;
        private List<NewSignalSourceParam> m_lstNewSignalSourceParam;
        private float m_CurrentFreq;
        private float[] m_RefData;
        private float[] m_ResponseData;
        private float[] m_MeaNodeResponseData;

        private float[] resModalShape;
        private TuneInfo m_CurrentTuneInfo;

        /// <summary>
        /// Best indicator seen in this sweep; -1 means none yet.
        /// </summary>
        private float m_CurrentIndicator = -1;
        private List<int> m_lstMeaNode;

        #endregion

        #region 重写函数
        /// <summary>
        /// Ignores the parameter ID and expects value to be the main controller; the cast throws
        /// for anything else. The result is always false.
        /// </summary>
        public override bool SetParamValue(string strParamID, object value)
        {
            bool res = false;
            m_MainController = (IMainController)value;
            m_HardWareCtrl = m_MainController.GetHardWareCtrl();
            return res;
        }


        /// <summary>
        /// Each setter writes one field of this algorithm's copy and then calls
        /// AllParamSignalFileReset.
        /// </summary>
        public void SetShowValue(float value)
        {
            m_TuneParam.ShowValue = value;
            AllParamSignalFileReset();
        }

        public void SetCenterFreq(float value)
        {
            m_TuneParam.CenterFreq = value;
            AllParamSignalFileReset();
        }
        public void SetDamping(float value)
        {
            m_TuneParam.Damping = value;
            AllParamSignalFileReset();
        }
        public void SetStepCount(float value)
        {
            m_TuneParam.StepCount = value;
            AllParamSignalFileReset();
        }
        public void SetStandTime(float value)
        {
            m_TuneParam.StandTime = value;
            AllParamSignalFileReset();
        }
        public void SetStartFreq(float value)
        {
            m_TuneParam.StartFreq = value;
            AllParamSignalFileReset();
        }
        public void SetEndFreq(float value)
        {
            m_TuneParam.EndFreq = value;
            AllParamSignalFileReset();
        }
        public void SetRatio(float value)
        {
            m_TuneParam.Ratio = value;
            AllParamSignalFileReset();
        }
        public void SetCurrentFreq(float value)
        {
            m_TuneParam.CurrentFreq = value;
            AllParamSignalFileReset();
        }
        public void SetMageValue(float value)
        {
            m_TuneParam.MageValue = value;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Keeps the caller's list itself, so SwitchSignalSource writes frequency, breadth and
        /// phase into the caller's SignalSourceParam objects.
        /// </summary>
        public void SetSignalSourceParam(List<NewSignalSourceParam> _lstNewSignalSourceParam)
        {
            m_lstNewSignalSourceParam = _lstNewSignalSourceParam;
            AllParamSignalFileReset();
        }

        #endregion
    }
}
