/*
 * Tracks the trigger state of a sampling run, records trigger start and stop events, and decides
 * when sampling should end. Init takes the shared collaborators from a SoftTrigCondition, resets
 * the flags and sets the trigger limit, so it has to run before the other methods. User actions
 * flip flags and raise StateChangeEvent. StopTrig and StopStoreData then read m_IsPending and
 * m_IsLastIsStopState to decide whether a stop counts and whether sampling ends. Status tips go
 * through ShowTip, which limits repeats of the same kind of tip to one every two seconds.
 */
using System;
using ObdeVio;
using Common;
using Algorithm;
using Channel;
namespace Project
{
    public class TrigBase : ITrigCondition
    {
        /// <summary>
        /// Status codes for ShowTip; m_nStatus keeps the last one, so switching to a different kind
        /// of tip shows it at once.
        /// </summary>
        const int WAIT_TIP = 0;
        const int STORE_TIP = 1;
        const int DELAY_TIP = 2;
        const int STOP_TIP = 3;
        public delegate void StateChangeHandle();
        public StateChangeHandle StateChangeEvent;
        public delegate void EndTrigHandle();
        public EndTrigHandle EndTrigEvent;
        public delegate void ShowTextHandle(string strText);
        public ShowTextHandle TextTipEvent;
        /// <summary>
        /// When true, reaching m_MaxTriggerCount makes StopStoreData ask for sampling to end;
        /// without it the count alone never ends sampling.
        /// </summary>
        public bool m_IsJudgeStop = false;
        public bool m_NewRun = false;
        public object m_lock = new object();
        /// <summary>
        /// Zero means no limit, because the check in StopStoreData also requires a non-zero
        /// maximum.
        /// </summary>
        public int m_MaxTriggerCount = 0; //触发个数
        public int m_TriggerCount = 0;
        public bool m_IsFrist = false;
        public bool m_IsPause = false;
        public bool m_IsTrigger = false;
        /// <summary>
        /// True between a stop and the next start: AddStartTrigEventInfo clears it and
        /// StopStoreData sets it, so each start and each stop is recorded once per pair.
        /// </summary>
        public bool m_IsLastIsStopState;
        public bool m_IsPending;//是否等待用户开通道
        public EventCollect m_EventCollect;
        public SampleDataCollect m_dataCollect;
        public SoftSampleParam m_TriggerParam;
        public GroupChannelManage m_GroupChannelManage;
        public AnalysisTime m_AnalysisTime;
        public IHardWareCtrl m_HardWareCtrl;
        public float m_SampleFrequency;

        /// <summary>
        /// These localized labels are fetched once, when the instance is constructed.
        /// </summary>
        public string l_ManualStart = MultiLanguage.GetText(1799);
        public string l_AutoStart = MultiLanguage.GetText(1800);
        public string l_TimeStart = MultiLanguage.GetText(1801);

        public string l_ManualStop = MultiLanguage.GetText(1802);
        public string l_AutoStop = MultiLanguage.GetText(1803);
        public string l_TimeStop = MultiLanguage.GetText(1804);

        public string l_Absolute = MultiLanguage.GetText(169);
        public string l_Relative = MultiLanguage.GetText(170);
        public string l_TrigLevel = MultiLanguage.GetText(1772);
        public string l_ExtTrig = MultiLanguage.GetText(1770);
        public string l_TRIG_1 = MultiLanguage.GetText(216);
        public string l_TRIG_2 = MultiLanguage.GetText(217);
        public string l_Cyc = MultiLanguage.GetText(179);

        /// <summary>
        /// -1 matches none of the tip codes, so the first ShowTip call always shows its text.
        /// </summary>
        int m_nStatus = -1;
        /// <summary>
        /// Binary form of the earliest time the current tip may repeat; it starts in the past so
        /// nothing is held back at first.
        /// </summary>
        long m_nLastShowTime =  DateTime.Now.AddSeconds(-2).ToBinary();
        /// <summary>
        /// Returns false, leaving every field unchanged, if the group manager or the analysis
        /// object is null.
        /// </summary>
        public bool Init(SoftTrigCondition condition)
        {
            if (condition.Groupmanage == null)
            {
                return false;
            }

            if (condition.Analysis == null)
            {
                return false;
            }
            m_AnalysisTime = condition.Analysis;

            m_GroupChannelManage = condition.Groupmanage;
            m_dataCollect = condition.Samplecollect;
            m_EventCollect = condition.Collect;

            m_HardWareCtrl = condition.HardWareCtrl;
            SampleParam param = condition.Groupmanage.GetSampleParam();
            m_SampleFrequency = param.GetSampleFreq();

            m_TriggerParam = condition.Groupmanage.m_SoftSampleParam;

            m_IsTrigger = false;
            m_IsPause = false;

            m_IsPending = false;
            m_IsFrist = true;
            m_IsLastIsStopState = true;

            // Without multi-trigger the limit is forced to 1, so the first counted stop reaches
            // it.
            m_MaxTriggerCount = m_TriggerParam.m_nTrigCount;
            //是否允许多次触发
            if (!condition.Groupmanage.m_SoftSampleParam.m_bAllowMultiTrig)
            {
                m_MaxTriggerCount = 1;
            }
            return true;
        }
        public bool GetPauseState()
        {
            return m_IsPause;
        }
        public bool GetTriggerState()
        {
            return m_IsTrigger;
        }
        public bool GetLastIsStopState()
        {
            return m_IsLastIsStopState;
        }
        /// <summary>
        /// Toggles the trigger and marks the action as pending, so the next StopTrig treats a
        /// manual stop as real.
        /// </summary>
        public void UserTrigHandleChange()
        {
            m_IsPending = true;

            m_IsTrigger = !m_IsTrigger;

            if (StateChangeEvent != null)
            {
                StateChangeEvent();
            }
        }
        /// <summary>
        /// Unlike UserTrigHandleChange, this leaves m_IsPending unchanged.
        /// </summary>
        public void ChangeTrigger(bool bTrig)
        {
            m_IsTrigger = bTrig;
            if (StateChangeEvent != null)
            {
                StateChangeEvent();
            }
        }
        public void EndTrig()
        {
            if (EndTrigEvent != null)
            {
                EndTrigEvent();
            }
        }
        public void TextTip(string strTip)
        {
            if (TextTipEvent != null)
            {
                TextTipEvent(strTip);
            }
        }
        public void WaitTrigTip()
        {
            ShowTip(WAIT_TIP, MultiLanguage.GetText(1766));
        }
        public void StopSampleTip()
        {
            // The text is empty, but the call still switches the status and restarts the
            // two-second window.
            ShowTip(STOP_TIP, "");
        }
        /// <summary>
        /// A new status shows at once; the same status then waits two seconds. For example, a store
        /// tip at t=0 shows, one at t=1 is skipped, and one at t=2.5 shows and moves the window to
        /// t=4.5.
        /// </summary>
        public void ShowTip(int nStatus, String strTip)
        {
            bool bShow = false;

            if (m_nStatus != nStatus)
            {
                m_nLastShowTime = DateTime.Now.AddSeconds(2).ToBinary();
                bShow = true;
            }
            else
            {
                if (DateTime.Now.ToBinary() - m_nLastShowTime < 0)
                {
                    return;
                }
                else
                {
                    m_nLastShowTime = DateTime.Now.AddSeconds(2).ToBinary();
                    bShow = true;
                }
            }

            if (bShow)
            {
                TextTip(strTip);
            }
            m_nStatus = nStatus;
        }
        public void StoreDataTip()
        {
            String str = MultiLanguage.GetText(1767);
            ShowTip(STORE_TIP, str);
        }
        public void StoreDelayTip()
        {
            String str = MultiLanguage.GetText(1768);

            ShowTip(DELAY_TIP, str);
        }
        /// <summary>
        /// Marks nCount invalid samples starting at pos; a count of zero or less adds nothing.
        /// </summary>
        public void AddNoDataSection(long pos, int nCount)
        {
            if (nCount <= 0)
            {
                return;
            }

            InvalidDataPos invalidDataPos = new InvalidDataPos();
            invalidDataPos.nPerDataCount = nCount;
            invalidDataPos.nTotalDataPos = pos;
            m_dataCollect.AddInvalidRange(invalidDataPos);
        }
        /// <summary>
        /// If already stopped, returns false without an event or a count change. Otherwise it logs
        /// the stop and counts it. With a maximum of 3 and m_IsJudgeStop set, the third stop
        /// returns true. m_NewRun forces true whatever the count.
        /// </summary>
        public bool StopStoreData(int nTrigBlockIndex, long nPos, bool bManual, string rider = null)
        {
            bool bStop = false;
            if (m_IsLastIsStopState)
            {
                return bStop;
            }

            AddStopTrigEventInfo(nTrigBlockIndex, nPos, bManual, rider);
            m_TriggerCount++;
            if (m_TriggerCount == m_MaxTriggerCount && m_MaxTriggerCount != 0)
            {
                if (m_IsJudgeStop)
                {
                    bStop = true;
                }
            }

            if (m_NewRun)
            {
                bStop = true;
            }
            m_IsLastIsStopState = true;
            m_IsFrist = false;
            return bStop;
        }
        /// <summary>
        /// A pending user action or an automatic stop goes through StopStoreData; a manual stop
        /// with nothing pending returns false. The result is also written to the sample's
        /// IsStopSample.
        /// </summary>
        public bool StopTrig(SampleData _sampleData, int nTrigIndex, long pos, bool bUseHand, String rider = null)
        {
            bool bStop;
            if (m_IsPending)
            {
                //按键等待真正开通道
                m_IsPending = false;
                //判定是否结束保存
                bStop = StopStoreData(nTrigIndex, pos, bUseHand, rider);
            }
            else
            {
                if (!bUseHand)
                {//当是自动结束时，也判定是否结束保存
                    bStop = StopStoreData(nTrigIndex, pos, bUseHand, rider);
                }
                //自然保存，未触发
                else
                {
                    bStop = false;
                }
            }

            _sampleData.IsStopSample = bStop;
            return bStop;
        }
        /// <summary>
        /// A manual stop always uses the manual label even when rider is given; rider replaces the
        /// label only for automatic stops.
        /// </summary>
        public void AddStopTrigEventInfo(int nTrigBlockIndex, long pos, bool bManual, String rider = null)
        {
            String strTip;
            if (rider == null || bManual)
            {
                if (bManual)
                {
                    strTip = l_ManualStop;
                }
                else
                {
                    strTip = l_AutoStop;
                }
            }
            else
            {
                strTip = rider;
            }

            if (SignalAttri.g_bSaveTrigEvent)
            {
                SampleEvent e = new SampleEvent();

                e.m_fltSampleFreq = m_SampleFrequency;
                e.m_bManual = bManual;
                e.m_DateTime = DateTime.FromBinary(m_dataCollect.GetStartSample(nTrigBlockIndex));
                e.m_bStart = false;
                // The stop event is placed one sample before pos, while start events use pos
                // itself.
                e.m_nEventPos = pos - 1;
                e.m_nEventType = 1;
                e.m_strEvent = strTip;

                m_EventCollect.AddEvent(e);
            }
        }
        /// <summary>
        /// Here rider overrides both manual and automatic labels. An event is added only after a
        /// stop, so repeated starts give one event, and the state flips even when event saving is
        /// off.
        /// </summary>
        public void AddStartTrigEventInfo(int nTrigBlockIndex, long pos, bool bUsehandle, String rider = null)
        {

            String strTip;
            if (rider == null)
            {
                if (bUsehandle)
                {
                    strTip = l_ManualStart;
                }
                else
                {
                    strTip = l_AutoStart;
                }
            }
            else
            {
                strTip = rider;
            }
            if (m_IsLastIsStopState)
            {
                m_IsLastIsStopState = false;
                if (SignalAttri.g_bSaveTrigEvent)
                {
                    m_EventCollect.AddEvent(new SampleEvent
                    {
                        m_fltSampleFreq = m_SampleFrequency,
                        m_bManual = bUsehandle,
                        m_DateTime = DateTime.FromBinary(m_dataCollect.GetStartSample(nTrigBlockIndex)),
                        m_bStart = true,
                        m_nEventPos = pos,
                        m_nEventType = 1,
                        m_strEvent = strTip
                    });
                }
            }

        }
        /// <summary>
        /// Uses only the first condition (index 0) of the stop parameters and formats it as
        /// "label[tip]".
        /// </summary>
        public String GetTimeStopInfo(int triggerType)
        {
            String tip = m_TriggerParam.m_StopStoreParam.GetTimeStopInfo(m_TriggerParam.m_StopStoreParam.GetTeamCondition(0), triggerType);
            return String.Format("{0}[{1}]", l_TimeStop, tip);

        }
        /// <summary>
        /// Clears the trigger, toggles pause and marks pending under m_lock; StateChangeEvent
        /// handlers run while the lock is held.
        /// </summary>
        public void ChangeToPauseState()
        {
            lock (m_lock)
            {
                m_IsPending = true;
                m_IsTrigger = false;
                m_IsPause = !m_IsPause;

                if (StateChangeEvent != null)
                {
                    this.StateChangeEvent();
                }
            }

        }
        /// <summary>
        /// Same as UserTrigHandleChange, but taken under m_lock so it cannot interleave with
        /// ChangeToPauseState.
        /// </summary>
        public void ExtChangeTriggerState()
        {
            lock (m_lock)
            {
                UserTrigHandleChange();
            }
        }

    }

}
