/*
 * Picks, sets up and feeds the trigger object that judges incoming sample data during a run. Init
 * stores the shared event, data, channel-group and timing objects. PrePareStartCheckTrig must then
 * run: it chooses a Trig subclass from the store type, or from the start and stop store types,
 * initialises it and subscribes to its tip, state and end events. After that, the sampling thread
 * passes frames through CheckTrig and running totals through DealSampleDataPos, and the Trig's
 * events are re-raised through this class's own delegates. StopSample clears the trigger-info flag
 * and detaches the state, end and tip handlers from the current Trig.
 */
using Channel;
using System.Runtime.Remoting;
using Algorithm;
using Common;

namespace Project
{
    public class TrigController
    {
        public delegate void StateChangeHandle();
        /// <summary>
        /// Raised by TrigStatChanged whenever the current Trig's TrigBase reports a state change.
        /// </summary>
        public StateChangeHandle StateChangeEvent;

        public delegate void EndTrigHandle();
        public EndTrigHandle EndTrigEvent;

        public delegate void ShowTextHandle(string strText);
        /// <summary>
        /// Raised by ShowTip, but only while the pause status or the trigger status is visible.
        /// </summary>
        public ShowTextHandle TextTipEvent;

        
        protected GroupChannelManage m_GroupChannelManage;

        protected AnalysisTime m_AnalysisTime;
        
        private EventCollect m_EventCollect;
        
        private SampleDataCollect m_dataCollect;
        
        public Trig m_Triggercon;

        /// <summary>
        /// Stays -1 until Init reads it from the group's sample parameters. A value of 1 makes
        /// CheckTrig drop every frame, and makes PrePareStartCheckTrig skip Trig.Init.
        /// </summary>
        private int m_nSampleMode = -1;

        /// <summary>
        /// Set true at the start of each PrePareStartCheckTrig. It is cleared again for continuous
        /// or fallback triggers unless pausing is allowed, and whenever the Trig is not
        /// initialised.
        /// </summary>
        public bool m_bNeedJudgeTrig = false;

        public bool m_bAllowPause = false;
        protected IHardWareCtrl m_HardWareCtrl = null;
        public bool IsSetTrigInfo { get; set; }
        /// <summary>
        /// The index and count are held here and handed to the next Trig built by
        /// PrePareStartCheckTrig. StopSample clears the flag, so this must be called again before
        /// each run that needs it.
        /// </summary>
        public void SetTrigInfo(int trigIndex, int trigCount)
        {
            IsSetTrigInfo = true;
            m_TrigCount = trigCount;
            m_TrigIndex = trigIndex;
        }

        /// <summary>
        /// 设置硬件控制模块
        /// </summary>
        /// <param name="ctrl">IHardWareCtrl接口</param>
        public void SetHardWareCtrl(IHardWareCtrl ctrl) { m_HardWareCtrl = ctrl; }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(EventCollect eventcollect, SampleDataCollect datacollect, GroupChannelManage groupmanage, AnalysisTime analysistime)
        {
            m_EventCollect = eventcollect;
            m_dataCollect = datacollect;
            m_AnalysisTime = analysistime;
            m_GroupChannelManage = groupmanage;
            if (groupmanage != null)
            {
                // The mode is copied only here, so a later change to the group's sample parameters
                // has no effect until Init is called again.
                m_nSampleMode = groupmanage.GetSampleParam().m_nSampleMode;
            }
        }

        /// <summary>
        /// 检查采样（采样驱动线程调用，接收帧头模式采样数据，进入后续数据处理）
        /// </summary>
        /// <param name="_sampleData">3135采样数据</param>
        public void CheckTrig(SampleData _sampleData)        
        {
            if (m_nSampleMode == 1)
                return;

            if (m_EventCollect == null)
                return;

            if (m_dataCollect == null)
                return;

            if (m_GroupChannelManage == null)
                return;

            // Store type 2 filters frames through IsValrolorCanDeal. Every other store type
            // accepts only frames whose message ID is 0.
            if (m_GroupChannelManage.GetStoreType() == 2)
            {
                if (!_sampleData.IsValrolorCanDeal())
                    return;
            }
            else if (_sampleData.m_nMessageID != 0)
            {
                return;
            }

            // m_Triggercon is null until PrePareStartCheckTrig has run, so frames that arrive
            // earlier are dropped.
            if (m_Triggercon == null)
                return;
            //触发判断
            m_Triggercon.PutInSampleData(_sampleData);
        }
        /// <summary>
        /// Forwards the running total sample count to the current Trig. It does nothing before a
        /// Trig exists.
        /// </summary>
        public void DealSampleDataPos(long nTotalDataCount)
        {
            if (m_Triggercon != null)
            {
                m_Triggercon.DealSampleDataCount(nTotalDataCount);
            }
        }

        /// <summary>
        /// 采样准备，检查触发条件（采样准备调用）
        /// </summary>
        public void PrePareStartCheckTrig(SAMPLE_STATUS pausestatus, SAMPLE_STATUS trigstatus, bool newRun, long lastSaveCount)
        {
            //空数据
            if (m_GroupChannelManage == null)
            {
                // Returning here leaves the previous Trig and the previous pause and trigger
                // status objects in place.
                return;
            }

            m_PauseStatus = pausestatus;
            m_TrigStatus = trigstatus;
            // Cleared so that the selection below always builds a new Trig for this run.
            m_Triggercon = null;

            // Bundles the shared objects for the Trig. It is used only if Trig.Init is called
            // further down.
            SoftTrigCondition condition = new SoftTrigCondition();
            condition.Analysis = m_AnalysisTime;
            condition.Groupmanage = m_GroupChannelManage;
            condition.Samplecollect = m_dataCollect;
            condition.Collect = m_EventCollect;
            condition.HardWareCtrl = m_HardWareCtrl;
            

            //获取通道信道触发条件（分为启动、停止触发方式）            
            TrigBase clKeyDo = new TrigBase();
            bool bJudgeStop = false;
            m_bNeedJudgeTrig = true;

            int storeType = m_GroupChannelManage.GetStoreType();
            // With no channel groups configured, the store type is forced to 0, which selects the
            // continuous CycAndCyc trigger.
            if (m_GroupChannelManage.GetAllChannelGroup().Count == 0)
                storeType = 0;
            switch (storeType)
            {
                case 0:
                case 4:
                    // Continuous store types do not need trigger judging unless pausing is
                    // allowed.
                    if (!m_bAllowPause)
                        m_bNeedJudgeTrig = false;
                    m_Triggercon = new CycAndCyc();
                    break;
                case 2:
                    m_Triggercon = new ValrolorTrig();
                    break;
                case 3:
                    // bJudgeStop marks triggers whose stop condition must also be judged. It is
                    // written to m_IsJudgeStop after Init.
                    bJudgeStop = true;
                    m_Triggercon = new IOTrig();
                    break;
                case 6:
                    m_Triggercon = new RenneliaTrig();
                    break;
                case 7:
                    bJudgeStop = true;
                    m_Triggercon = new SignalAndSignal();
                    break;
                // Other store types are resolved from the start type of index 0 together with the
                // stop type. For example, start 2 and stop 2 with cyclic start gives
                // TimeAndTimeCycle with stop judging on, while start 3 and stop 0 gives
                // ExtAndManual with stop judging off.
                default:
                    {
                        int startType = m_GroupChannelManage.GetStartStoreType(0);
                        int stopType = m_GroupChannelManage.GetStopStoreType();
                        switch ( startType )
                        {
                            case 0:
                                switch ( stopType )
                                {
                                    case 0:
                                        m_Triggercon = new ManualAndManual();
                                        break;
                                    case 2:
                                        m_Triggercon = new ManualAndTime();
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case 1:
                                switch ( stopType )
                                {
                                    case 0:
                                        m_Triggercon = new SignalAndManual();
                                        bJudgeStop = true;
                                        break;
                                    case 2:
                                        m_Triggercon = new SignalAndTime();
                                        bJudgeStop = true;
                                        break;
                                    case 4:
                                        bJudgeStop = true;
                                        m_Triggercon = new SignalAndSignal();
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case 2:
                                switch ( stopType )
                                {
                                    case 0:
                                        m_Triggercon = new TimeAndManual();
                                        break;
                                    case 2:
                                        if (m_GroupChannelManage.IsStartStoreCycTrig())
                                            m_Triggercon = new TimeAndTimeCycle();
                                        else
                                            m_Triggercon = new TimeAndTime();
                                        bJudgeStop = true;
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case 3:
                                switch ( stopType )
                                {
                                    case 0:
                                        m_Triggercon = new ExtAndManual();
                                        break;
                                    case 2:
                                        m_Triggercon = new ExtAndTime();
                                        bJudgeStop = true;
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case 6:
                                m_Triggercon = new MultiTrig();
                                bJudgeStop = true;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
            }

            // Combinations that matched nothing above, such as start 0 with stop 4, fall back to
            // CycAndCyc under the same pause rule as store type 0.
            if (m_Triggercon == null)
            {
                if (!m_bAllowPause)
                {
                    this.m_bNeedJudgeTrig = false;
                }
                m_Triggercon = new CycAndCyc();
            }

            m_Triggercon.m_TrigBase = clKeyDo;
            m_Triggercon.m_lastSaveCount = lastSaveCount;
            // The Trig is initialised only when the sample mode is not 1 and both collectors are
            // present. Otherwise judging is switched off, but the Trig is still kept and its
            // events are still wired.
            if (m_nSampleMode != 1 && m_EventCollect != null && m_dataCollect != null)
            {
                m_Triggercon.Init(condition);
            }
            else
            {
                this.m_bNeedJudgeTrig = false;
            }

            // These flags are written after Init has run.
            m_Triggercon.m_TrigBase.m_NewRun = newRun;
            m_Triggercon.m_TrigBase.m_IsJudgeStop = bJudgeStop;
            // Applies the index and count only if SetTrigInfo has been called since the last
            // StopSample.
            if (IsSetTrigInfo)
            {
                m_Triggercon.SetTrigInfo(m_TrigIndex, m_TrigCount);
            }
            // The Trig's tip, state and end events are re-raised through ShowTip, TrigStatChanged
            // and EndTrig.
            m_Triggercon.m_TrigBase.TextTipEvent += new TrigBase.ShowTextHandle(ShowTip);
            m_Triggercon.m_TrigBase.StateChangeEvent += new TrigBase.StateChangeHandle(TrigStatChanged);
            m_Triggercon.m_TrigBase.EndTrigEvent += new TrigBase.EndTrigHandle(EndTrig);
        }

        /// <summary>
        /// 结束采样
        /// </summary>
        public void StopSample()
        {
            // Forces trigger info to be set again before the next run that needs it.
            IsSetTrigInfo = false;
            if (m_Triggercon != null)
            {
                m_Triggercon.m_TrigBase.StateChangeEvent = null;
                m_Triggercon.m_TrigBase.EndTrigEvent = null;
                // An empty tip is sent before the tip handler is removed, so listeners can clear
                // the text. It reaches them only if one of the statuses is visible.
                ShowTip("");
                m_Triggercon.m_TrigBase.TextTipEvent = null;
            }
        }

        /// <summary>
        /// 采样状态改变
        /// </summary>
        protected void TrigStatChanged()
        {
            if (StateChangeEvent != null)
                StateChangeEvent();
        }

        /// <summary>
        /// 采样结束
        /// </summary>
        protected void EndTrig()
        {
            if (EndTrigEvent != null)
                EndTrigEvent();
        }

        /// <summary>
        /// 事件
        /// </summary>
        /// <param name="strText"></param>
        protected void ShowTip(string strText)
        {
            // The statuses stay null until PrePareStartCheckTrig gets past its null check, so tips
            // sent before then are dropped.
            if (m_PauseStatus == null || m_TrigStatus == null)
                return;
            if (m_PauseStatus.m_IsVisible || m_TrigStatus.m_IsVisible)
            {
                if (TextTipEvent != null)
                    TextTipEvent(strText);
            }
        }

        /// <summary>
        /// Read only when IsSetTrigInfo is true, and passed to the Trig in PrePareStartCheckTrig.
        /// </summary>
        protected int m_TrigIndex = 0;
        protected int m_TrigCount = 0;
        private SAMPLE_STATUS m_PauseStatus = null;
        private SAMPLE_STATUS m_TrigStatus = null;
    }
}
