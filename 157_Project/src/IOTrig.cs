/*
 * Starts and stops sample storage from digital IO inputs, and drives digital IO outputs from
 * analog level crossings. Init turns the configured input and output conditions into signal lists
 * and buffer locations, and picks a stop mode from the stop parameters. For each incoming block,
 * PutInSampleData runs the start/stop state machine in ProcessData under m_TrigBase.m_lock. Unless
 * outputs are bound to Mac, it then refreshes the cached output values, scans each bound analog
 * channel for a persistent crossing and writes one composed bit pattern per IO hardware channel.
 * Init must run before any block arrives, because the lists it fills are indexed in step with the
 * configured condition lists.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using Common;

using Channel;
using Algorithm;


namespace Project
{
    public class IOTrig : Trig
    {
        /// <summary>
        /// Storage modes chosen in Init: no start input at all (storage starts on the first block
        /// and never stops here), stop by hand, stop after a fixed sample count, and stop by IO
        /// input.
        /// </summary>
        protected const int TRIG_TYPE_NOTRIG = 0;
        protected const int TRIG_TYPE_HANDSTOP = 1;
        protected const int TRIG_TYPE_CUSTOM = 2;
        protected const int TRIG_TYPE_OUTPUT = 3;

        /// <summary>
        /// Maps a channel group ID to the slot of that group's data inside a block's sample buffer.
        /// </summary>
        protected Dictionary<int, int> m_BufferIndex;
        /// <summary>
        /// Maps a channel group ID to its bytes per sample; Init fills it through an out parameter.
        /// </summary>
        protected Dictionary<int, int> m_DicGroupOneDataBytes;
        /// <summary>
        /// One entry per output condition, in the same order. An entry whose channelgroup is null
        /// could not be resolved and is skipped when outputs are computed.
        /// </summary>
        protected List<TRIG_INFO> m_lstTrigInfo;
        /// <summary>
        /// One entry per output condition, in the same order as m_lstTrigInfo, holding the cached
        /// output state and persistence tracker.
        /// </summary>
        protected List<IOValue> m_IOValue;
        /// <summary>
        /// Largest per-sample byte count over all groups; multiplied by the samples per channel, it
        /// gives the size of one group slot in the buffer.
        /// </summary>
        protected int m_nOneMaxDataBytes;
        /// <summary>
        /// Samples a level must persist before it counts as crossed. For example, 50 ms at 10000 Hz
        /// gives 500.
        /// </summary>
        protected int m_PersistentCount;
        /// <summary>
        /// Seconds a cached output value stays valid before PutInSampleData reads it again from the
        /// hardware.
        /// </summary>
        protected int m_CheckTime;
        protected int m_TrigType;

        /// <summary>
        /// Sample position where the current storage run started.
        /// </summary>
        protected long m_nTrigPos;
        protected long m_StopTrigCount;
        /// <summary>
        /// Set from StopTrig's result; once true, every later block is ignored.
        /// </summary>
        protected bool m_bStopDeal;

        /// <summary>
        /// Target number of samples to store in TRIG_TYPE_CUSTOM mode.
        /// </summary>
        protected long m_TrigSaveCount;
        /// <summary>
        /// 实际保存计数
        /// </summary>
        protected long m_TrigExistSaveCount;

        /// <summary>
        /// Signal per start input condition, or null where it could not be resolved, indexed like
        /// m_IOInputSignalTrig.
        /// </summary>
        protected List<IOBaseSignal> m_StoreTrigSignal;
        /// <summary>
        /// Signal per stop input condition, or null, indexed like
        /// m_StopStoreParam.m_InputTrigSignal; filled only for stop type 5.
        /// </summary>
        protected List<IOBaseSignal> m_StoreStopTrigSignal;

        /// <summary>
        /// The task index is always 0.
        /// </summary>
        public override void GetTrigInfo(out int taskIndex, out int trigCount)
        {
            taskIndex = 0;
            trigCount = m_TrigBase.m_TriggerCount;
        }

        /// <summary>
        /// taskIndex is ignored; only the trigger count is stored.
        /// </summary>
        public override void SetTrigInfo(int taskIndex, int trigCount)
        {
            m_TrigBase.m_TriggerCount = trigCount;
        }

        /// <summary>
        /// Returns true only when a signal with the given data index exists on the channel. Even
        /// then, allO ends up holding only the channel's output signals, not all signals. If the
        /// channel is not found, allO is an empty list and both other outputs are null.
        /// </summary>
        protected bool GetIOSignal(Channel_Key ioKey, int index, out HardChannel channel, out IOBaseSignal signal,out List<Signal> allO)
        {
            channel = null;
            signal = null;
            allO = new List<Signal>();

            if (!m_TrigBase.m_GroupChannelManage.GetChannel(ioKey, out ChannelGroup group, out channel))
            {
                return false;
            }

            allO = m_TrigBase.m_AnalysisTime.GetSignalsBaseHardChannel(channel);
            // Sorting by data index fixes the bit order later used when composing the output value.
            allO.Sort(SortIOSignal);

            bool isFind = false;
            foreach(var o in allO)
            {
                IOBaseSignal signalTemp = o as IOBaseSignal;
                if (signalTemp == null)
                {
                    continue;
                }

                if (signalTemp.GetDataIndex() != index)
                {
                    continue;
                }

                isFind = true;
                signal = signalTemp;
                break;
            }

            // The match above is searched among all signals, including inputs; only now is the
            // list narrowed to outputs.
            List<Signal> outSignals = new List<Signal>();
            // Each output signal is added once, in data-index order.
            foreach(var o in allO)
            {
                IOBaseSignal signalTemp1 = o as IOBaseSignal;
                if (signalTemp1 == null)
                {
                    continue;
                }

                if (!signalTemp1.IsOutSignal())
                {
                    continue;
                }
                outSignals.Add(signalTemp1);
            }
            allO = outSignals;

            return isFind;
        }

        public override bool Init(SoftTrigCondition condition)
        {
            bool result = base.Init(condition);

            if (!result)
            {
                return false;
            }

            // The delta time is in milliseconds, so it is divided by 1000 to get seconds before
            // multiplying by the sample rate; a result below 1 is raised to 1.
            m_PersistentCount = (int)(m_TrigBase.m_TriggerParam.m_StartStoreParam.m_DeltaTime / 1000f * m_TrigBase.m_GroupChannelManage.GetSampleFreq());
            if (m_PersistentCount <= 0)
            {
                m_PersistentCount = 1;
            }

            // m_DicGroupOneDataBytes is filled through the out parameter.
            m_nOneMaxDataBytes = m_TrigBase.m_AnalysisTime.GetMaxOnDataBytes(out m_DicGroupOneDataBytes);
            m_BufferIndex = m_TrigBase.m_AnalysisTime.GetGroupIDDicBufferIndex();

            // m_IOValue is appended to below, so it must start empty for its indices to match the
            // conditions.
            m_lstTrigInfo.Clear();

            IOValue ioValue;
            List<IOOutputBindTrigChnCondition> conditions = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_IOOutputSignalTrig;
            // Every branch adds exactly one TRIG_INFO. An IOValue is added once the IO lookup has
            // run, so both lists stay index-aligned with conditions even when a later lookup
            // fails.
            for (int i = 0; i < conditions.Count; i++)
            {
                IOOutputBindTrigChnCondition conditionTemp = conditions[i];
                TRIG_INFO trigInfo = new TRIG_INFO();
                trigInfo.channelgroup = null;
                trigInfo.timegroup = null;
                trigInfo.timealg = null;
                trigInfo.timesignal = null;
                trigInfo.channel = null;
                trigInfo.nChnOffset = 0;
                trigInfo.nBufferIndex = 0;
                trigInfo.nOneMacBytes = 0;
                trigInfo.triggerValue = 0;
                trigInfo.triggerLevel = 0;
                trigInfo.nOneMaxDataBytes = 0;

                ioValue = new IOValue();
                ioValue.Trig.PersistentCount = m_PersistentCount;
                ioValue.IsTrigOutputOne = conditionTemp.m_bTrigOutOne;

                // If the IO signal is missing, the IOValue keeps IO null. ReGetIOValue then fails
                // for it, which stops PutInSampleData from writing any outputs.
                if (!GetIOSignal(conditionTemp.m_IOChn, conditionTemp.m_IOIndex, out HardChannel channel, out IOBaseSignal signalO, out List<Signal> allO))
                {
                    m_lstTrigInfo.Add(trigInfo);
                    m_IOValue.Add(ioValue);
                    continue;
                }

                ioValue.IOChannel = channel;
                ioValue.AllIOSignal = allO;
                ioValue.IO = signalO;
                m_IOValue.Add(ioValue);

                int nGroupID = conditionTemp.m_AnalogChn.m_nChannelGroupID;
                // Both maps must know the group; otherwise the condition stays unresolved.
                if (!m_BufferIndex.ContainsKey(nGroupID) || !m_DicGroupOneDataBytes.ContainsKey(nGroupID))
                {
                    m_lstTrigInfo.Add(trigInfo);
                    continue;
                }

                int nBufferIndex = m_BufferIndex[nGroupID];
                int nOneMacBytes = m_DicGroupOneDataBytes[nGroupID];

                if (m_TrigBase.m_GroupChannelManage.GetGroupChannel(nGroupID, conditionTemp.m_AnalogChn.m_strIP, out ChannelGroup  channelgroupTemp) == false)
                {
                    m_lstTrigInfo.Add(trigInfo);
                    continue;
                }

                TimeGroup timeGroup = m_TrigBase.m_AnalysisTime.FindGroup<TimeGroup>(channelgroupTemp, 0);
                if (timeGroup == null)
                {
                    m_lstTrigInfo.Add(trigInfo);
                    continue;
                }

                TimeAlgorithm timeAlgorithm = timeGroup.FindTimeAlgorithm(conditionTemp.m_AnalogChn.m_nChannelID);

                if (timeAlgorithm == null)
                {
                    m_lstTrigInfo.Add(trigInfo);
                    continue;
                }

                TimeSignal timeSignal = timeAlgorithm.GetDesTimeSignal();
                if (timeSignal == null)
                {
                    m_lstTrigInfo.Add(trigInfo);
                    continue;
                }

                trigInfo.channelgroup = channelgroupTemp;
                trigInfo.timegroup = timeGroup;
                trigInfo.nBufferIndex = nBufferIndex;
                trigInfo.nOneMacBytes = nOneMacBytes;
                // The signal's file-read index is the channel's position within its group's sample
                // record.
                trigInfo.nChnOffset = timeSignal.m_nFileReadIndex;
                trigInfo.timealg = timeAlgorithm;
                trigInfo.timesignal = timeSignal;
                m_lstTrigInfo.Add(trigInfo);
            }

            bool bHaveInput = false;
            List<IOInputTrigCondition> inputConditions = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_IOInputSignalTrig;
            // A null is stored for each unresolved input so that m_StoreTrigSignal stays indexed
            // like inputConditions.
            for (int i = 0; i < inputConditions.Count; i++)
            {
                IOInputTrigCondition inputTemp = inputConditions[i];
                if (GetIOSignal(inputTemp.m_IOChn, inputTemp.m_IOIndex, out HardChannel channel, out IOBaseSignal signal, out List<Signal> allO))
                {
                    bHaveInput = true;
                    m_StoreTrigSignal.Add(signal);
                }
                else
                {
                    m_StoreTrigSignal.Add(null);
                }
            }

            // With no usable start input, storage runs unconditionally (TRIG_TYPE_NOTRIG) and no
            // stop mode is needed.
            if (!bHaveInput)
            {
                m_TrigType = TRIG_TYPE_NOTRIG;
                return true;
            }

            // Stop types 0 and 1, any type not listed here, and type 5 without a usable stop input
            // all fall back to a manual stop.
            switch (m_TrigBase.m_TriggerParam.m_StopStoreParam.TriggerType)
            {
                case 0:
                case 1:
                    m_TrigType = TRIG_TYPE_HANDSTOP;
                    break;

                case 2:
                    m_TrigType = TRIG_TYPE_CUSTOM;
                    SampleParam sampleParam = m_TrigBase.m_GroupChannelManage.GetSampleParam();
                    // The instant count converts the configured stop duration into a sample count
                    // at the current sample rate.
                    m_TrigSaveCount = m_TrigBase.m_TriggerParam.GetInstantCount(0, m_TrigBase.m_TriggerParam.GetStartTrigType(0), sampleParam.GetSampleFreq());
                    break;

                case 5:
                    List<IOInputTrigCondition> condions = m_TrigBase.m_TriggerParam.m_StopStoreParam.m_InputTrigSignal;
                    bool isHave = false;
                    for (int i = 0; i < condions.Count; i++)
                    {
                        IOInputTrigCondition condionTemp = condions[i];
                        if (GetIOSignal(condionTemp.m_IOChn, condionTemp.m_IOIndex, out HardChannel channel, out IOBaseSignal signal, out List<Signal> allO) == false)
                        {
                            m_StoreStopTrigSignal.Add(null);
                            continue;
                        }

                        m_StoreStopTrigSignal.Add(signal);
                        isHave = true;
                    }
                    if (isHave)
                    {
                        m_TrigType = TRIG_TYPE_OUTPUT;
                    }
                    else
                    {
                        m_TrigType = TRIG_TYPE_HANDSTOP;
                    }
                    break;

                default:
                    m_TrigType = TRIG_TYPE_HANDSTOP;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Orders signals by ascending data index, so the lowest index comes first in the composed
        /// output string.
        /// </summary>
        private int SortIOSignal(Signal Signal1, Signal Signal2)
        {
            IOBaseSignal Signal = Signal1 as IOBaseSignal;
            IOBaseSignal OldSignal = Signal2 as IOBaseSignal;

            if (Signal.GetDataIndex() > OldSignal.GetDataIndex())
            {
                return 1;
            }
            else if (Signal.GetDataIndex() < OldSignal.GetDataIndex())
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// 再次获取IO通道值
        /// </summary>
        /// <param name="ioValue"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool ReGetIOValue(IOValue ioValue, int i)
        {
            // Returns false when no signal is bound or the read fails; the caller then abandons
            // the output step for the whole block.
            float Value;
            if (ioValue.IO == null)
            {
                return false;
            }

            if (!ioValue.IO.GetNewIOData(out Value))
            {
                return false;
            }

            ioValue.SignalValue = (int)Value;
            ioValue.IsGetValue = true;
            // Once WriteIOData has set a value, later hardware reads no longer overwrite it, so
            // the commanded state wins over the read-back state.
            if (!ioValue.IsSetValue)
            {
                ioValue.Value = ioValue.SignalValue;
            }

            ioValue.Time = DateTime.Now;
            // True when the read value is the opposite of the configured trigger output. For
            // example, with m_bTrigOutOne true, a read of 0 gives true and a read of 1 gives
            // false.
            ioValue.Trig.IsTrigValueBig = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_IOOutputSignalTrig[i].m_bTrigOutOne && (int)Value == 0 || !m_TrigBase.m_TriggerParam.m_StartStoreParam.m_IOOutputSignalTrig[i].m_bTrigOutOne && (int)Value == 1;

            return true;
        }

        protected void DealSaveData(SampleData _sampleData)
        {
            // Held for the whole state-machine step, so trigger state in m_TrigBase is not changed
            // concurrently.
            lock (m_TrigBase.m_lock)
            {
                if (m_TrigType == TRIG_TYPE_NOTRIG)
                {
                    // Without a start input, a start event is recorded only once, at the first
                    // block's start position.
                    if (m_TrigBase.m_IsFrist)
                    {
                        m_TrigBase.m_IsFrist = false;
                        m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(0), false, null);
                    }
                    return;
                }
                ProcessData(0, _sampleData);
            }
        }

        /// <summary>
        /// nOffset is the first sample of the block still to be handled. The method recurses with a
        /// new offset after a state change, so the rest of one block can fall under the other
        /// state.
        /// </summary>
        protected void ProcessData(int nOffset, SampleData _sampleData)
        {
            if (m_bStopDeal)
            {
                m_TrigBase.StopSampleTip();
                return;
            }

            if (m_TrigBase.m_IsTrigger == true)
            {
                switch (m_TrigType)
                {
                    // In manual stop mode, storage continues until it is stopped from outside.
                    case TRIG_TYPE_HANDSTOP:
                        m_TrigBase.StoreDataTip();
                        return;

                    case TRIG_TYPE_CUSTOM:
                        m_TrigBase.StoreDataTip();
                        // Counts only the samples from nOffset onward, because the run may have
                        // started partway through this block.
                        int nCount = _sampleData.GetPerChnCount(0) - nOffset;

                        //数据放满表示停止
                        if (m_TrigExistSaveCount + nCount < m_TrigSaveCount)
                        {
                            m_TrigExistSaveCount += nCount;
                            return;
                        }

                        // Trims the excess. For example, with a target of 1000, 900 already
                        // stored, and 200 new samples at offset 0, the excess is 100, so only the
                        // first 100 samples are saved and the stop falls at offset 100.
                        int nDleteCount = (int)(m_TrigExistSaveCount + nCount - m_TrigSaveCount);
                        int nMoveOffset = _sampleData.GetPerChnCount(0) - nDleteCount;
                        nOffset = nMoveOffset;

                        _sampleData.SetSaveChnCount(nMoveOffset);
                        m_TrigBase.ChangeTrigger(false);
                        m_bStopDeal = m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(nOffset), false, GetStopInfo());
                        // Handles the rest of the block as untriggered, so a start input may begin
                        // a new run inside the same block.
                        ProcessData(nOffset, _sampleData);
                        return;

                    case TRIG_TYPE_OUTPUT:
                        bool bHighValue;
                        if (!IsStopStoreTrig(out bHighValue))
                        {
                            m_TrigBase.StoreDataTip();
                            return;
                        }

                        m_TrigBase.WaitTrigTip();
                        // Once the stop input is active, the rest of the block from nOffset is
                        // marked as unsaved and the run ends. There is no recursion, so a new
                        // start is looked for only from the next block.
                        m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
                        m_bStopDeal = m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex, _sampleData.GetStartPos(nOffset), false, GetSignalStartInfo(bHighValue));
                        m_TrigBase.ChangeTrigger(false);
                        return;

                    default:
                        return;
                }
            }

            // A maximum of 0 means unlimited runs. In manual stop mode, reaching the limit neither
            // shows the stop tip nor marks the data as unsaved.
            if (m_TrigBase.m_MaxTriggerCount != 0 && m_TrigBase.m_TriggerCount >= m_TrigBase.m_MaxTriggerCount)
            {
                if (m_TrigType != TRIG_TYPE_HANDSTOP)
                {
                    m_TrigBase.StopSampleTip();
                    m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
                }
                return;
            }

            bool bTrigHigh;
            if (!IsStoreTrig(out bTrigHigh))
            {
                m_TrigBase.WaitTrigTip();
                m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
                return;
            }

            m_TrigBase.ChangeTrigger(true);
            m_nTrigPos = _sampleData.GetStartPos(nOffset);
            // The stop position is the start position plus the configured save count.
            m_StopTrigCount = m_nTrigPos + m_TrigSaveCount;
            // Resets the custom-mode counter for the new run.
            m_TrigExistSaveCount = 0;
            m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, m_nTrigPos, false, GetSignalStartInfo(bTrigHigh));

            // Recursing with the same offset sends this block through the triggered branch, so
            // storage starts exactly at nOffset.
            ProcessData(nOffset, _sampleData);
        }

        /// <summary>
        /// 获取触发信号信息
        /// </summary>
        /// <param name="isHighTrig"></param>
        /// <returns></returns>
        protected string GetSignalStartInfo(bool isHighTrig)
        {
            // The text is fetched by id from the multi-language table.
            if (isHighTrig)
            {
                return MultiLanguage.GetText(584);
            }

            return MultiLanguage.GetText(585);
        }


        /// <summary>
        /// Builds "&lt;l_TimeStop&gt;[&lt;value&gt;&lt;suffix&gt;]", where the value and suffix
        /// come from the stop parameters for team 0. For example, a value of 10 with suffix X gives
        /// "&lt;l_TimeStop&gt;[10X]".
        /// </summary>
        protected string GetStopInfo()
        {
            TimeCondition condition;
            int nTrigType = m_TrigBase.m_TriggerParam.m_StartStoreParam.GetTeamTrigType(0);
            condition = m_TrigBase.m_TriggerParam.m_StopStoreParam.GetTeamCondition(0);

            float fTime = m_TrigBase.m_TriggerParam.m_StopStoreParam.GetCycStopStoreParamValue(condition, nTrigType);

            string strInfo = fTime.ToString() + m_TrigBase.m_TriggerParam.m_StopStoreParam.GetCycStopStoreStringBytype(condition, nTrigType);
            return String.Format("{0}[{1}]",m_TrigBase.l_TimeStop, strInfo);
        }

        /// <summary>
        /// Returns true if any start input is active, and the first active condition decides the
        /// result. A condition with a nonzero m_TrigType fires on 1 (isHighTrig stays true); one
        /// with m_TrigType 0 fires on 0 and sets isHighTrig to false. Unresolved signals and failed
        /// reads are skipped.
        /// </summary>
        protected bool IsStoreTrig(out bool isHighTrig)
        {
            isHighTrig = true;
            List<IOInputTrigCondition> condition = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_IOInputSignalTrig;
            bool bAllTrig = false;

            for (int i = 0; i < condition.Count; i++)
            {
                // Relies on m_StoreTrigSignal having one entry per condition, as built in Init.
                if (m_StoreTrigSignal[i] == null)
                {
                    continue;
                }

                if (!m_StoreTrigSignal[i].GetNewIOData(out float value))
                {
                    continue;
                }

                if (condition[i].m_TrigType != 0)
                {
                    if (value == 1)
                    {
                        bAllTrig = true;
                        break;
                    }
                    continue;
                }

                if (value == 0)
                {
                    isHighTrig = false;
                    bAllTrig = true;
                    break;
                }
            }

            return bAllTrig;
        }

        /// <summary>
        /// Same rule as IsStoreTrig, applied to the stop input conditions and
        /// m_StoreStopTrigSignal.
        /// </summary>
        protected bool IsStopStoreTrig(out bool isHighTrig)
        {
            isHighTrig = true;
            List<IOInputTrigCondition> condition = m_TrigBase.m_TriggerParam.m_StopStoreParam.m_InputTrigSignal;
            bool bAllTrig = false;

            for (int i = 0; i < condition.Count; i++)
            {
                if (m_StoreStopTrigSignal[i] == null)
                {
                    continue;
                }

                if (!m_StoreStopTrigSignal[i].GetNewIOData(out float value))
                {
                    continue;
                }

                if (condition[i].m_TrigType != 0)
                {
                    if (value == 1)
                    {
                        bAllTrig = true;
                        break;
                    }
                    continue;
                }

                if (value == 0)
                {
                    isHighTrig = false;
                    bAllTrig = true;
                    break;
                }
            }

            return bAllTrig;
        }

        public override void PutInSampleData(SampleData _sampleData)
        {
            int lastPos;

            List<IOOutputBindTrigChnCondition> conditions;

            if (m_bStopDeal)
            {
                return;
            }

            // Storage handling runs first, and even when outputs are bound to Mac.
            DealSaveData(_sampleData);

            if (m_TrigBase.m_TriggerParam.m_StartStoreParam.m_IsOutTrigByMac)    //输出通道绑定Mac时
            {
                return;
            }

            // Each cached value is read again only when it is older than m_CheckTime seconds; with
            // m_CheckTime at 0, every call reads again. Any failed read returns, so no output is
            // written for this block.
            for (int i = 0; i < m_IOValue.Count; i++)
            {
                IOValue ioValue = m_IOValue[i];
                if (ioValue.IsGetValue)
                {
                    TimeSpan time = DateTime.Now - ioValue.Time;
                    if (time.TotalSeconds < m_CheckTime || ReGetIOValue(ioValue, i))
                    {
                        continue;
                    }
                    return;
                }

                if (!ReGetIOValue(ioValue, i))
                {
                    return;
                }
            }

            // lastPos is the number of samples per channel in the block.
            lastPos = _sampleData.GetPerChnCount(0);
            // Size in bytes of one group's slot in the block buffer.
            int nOneMacBytes = m_nOneMaxDataBytes * lastPos;

            conditions = m_TrigBase.m_TriggerParam.m_StartStoreParam.m_IOOutputSignalTrig;
            Dictionary<HardChannel, string> channels = new Dictionary<HardChannel, string>();

            for (int i = 0; i < conditions.Count; i++)
            {
                IOOutputBindTrigChnCondition conditionTemp = conditions[i];

                if (m_lstTrigInfo[i].channelgroup == null)
                {
                    continue;
                }

                int nBufferIndex = m_lstTrigInfo[i].nBufferIndex;
                ChannelGroup channelgroup = m_lstTrigInfo[i].channelgroup;
                TimeGroup timegroup = m_lstTrigInfo[i].timegroup;
                // Byte offset of the channel inside one sample record of its group.
                int nStartPos = m_lstTrigInfo[i].nChnOffset * channelgroup.GetSaveBytes();
                // The level is a fraction of the full AD range. For example, a maximum of 32767 at
                // a level of 0.5 gives 16383.
                int TrigValue = (int)(channelgroup.GetMaxADValue() * conditionTemp.m_fltTriggerLevel);

                TimeChnAttri attri = m_lstTrigInfo[i].timesignal.GetTimeAttri();
                if (attri.m_bUseZeroValueAndRectCoief)
                {
                    // Converts the threshold into the raw domain using the channel's zero value
                    // and correction coefficient; the absolute value keeps it non-negative.
                    TrigValue = (int)(Math.Abs((TrigValue + attri.m_ZeroValue) / attri.m_fltRectifyCoief));
                }

                // Start address of this channel's first sample: the group's slot start plus the
                // channel offset.
                int nPos = nOneMacBytes * nBufferIndex + nStartPos;
                int nTempIndex = -1;
                bool bSearch = false;
                int nSearchCount = 0;

                // Each hit returns its index relative to the last search start, and the next
                // search resumes just after it. For example, with 1000 samples and a hit at index
                // 199, nSearchCount becomes 200 and the next search covers the remaining 800.
                while (nSearchCount < lastPos)
                {
                    // On the first pass nTempIndex is -1, so nPos does not move.
                    nPos += (nTempIndex + 1) * timegroup.GetOneDataBytes();

                    // The persistence state in m_IOValue[i].Trig carries over between calls and
                    // between blocks.
                    bSearch = ProcessStoreData.CheckDataTrigPersis(channelgroup.GetInstrumentType(),
                                                channelgroup.GetDataType(),
                                                lastPos - nSearchCount,
                                                _sampleData.m_SampleData,
                                                nPos,
                                                timegroup.GetOneDataBytes(),
                                                TrigValue,
                                                m_IOValue[i].Trig,
                                                ref nTempIndex);

                    if (!bSearch)
                    {
                        break;
                    }

                    nSearchCount += nTempIndex + 1;
                    // Keyed by hardware channel, so each channel is written once per block with
                    // the pattern from its last hit.
                    channels[m_IOValue[i].IOChannel] = WriteIOData(i);
                }
            }

            foreach (var pair in channels)
            {
                WriteToMac(pair.Key,pair.Value);
            }
        }

        /// <summary>
        /// 写IO接口信息
        /// </summary>
        /// <param name="index"></param>
        private string WriteIOData(int index)
        {
            float value;
            string information = string.Empty;

            IOBaseSignal signal;

            foreach(var ioSignal in m_IOValue[index].AllIOSignal)
            {
                signal = ioSignal as IOBaseSignal;

                if (signal == m_IOValue[index].IO)
                {
                    // Marks the value as commanded so that ReGetIOValue keeps it.
                    m_IOValue[index].IsSetValue = true;
                    if (m_IOValue[index].Trig.LastTrigValueBig)
                    {
                        m_IOValue[index].Value = m_IOValue[index].IsTrigOutputOne ? 1 : 0;
                    }
                    else
                    {
                        m_IOValue[index].Value = m_IOValue[index].IsTrigOutputOne ? 0 : 1;
                    }

                    // The byte is appended as its decimal text, so 1 becomes "1".
                    information += (byte)m_IOValue[index].Value;
                    m_IOValue[index].Time = DateTime.Now;
                    continue;
                }

                value = 0;
                bool isFindTem = false;
                for(int j = 0; j < m_IOValue.Count; j++)
                {
                    if(m_IOValue[j].IO != signal)
                    {
                        continue;
                    }
                    value = m_IOValue[j].Value;
                    isFindTem = true;
                    break;
                }

                if (!isFindTem)
                {
                    signal.GetNewIOData(out value);
                }

                information += (byte)value;
            }

            return information;
        }

        /// <summary>
        /// Example: outputs with values 1, 0, 1 form "101", which parses to 5. The lowest data
        /// index becomes the most significant bit.
        /// </summary>
        private void WriteToMac(HardChannel channel,string value)
        {
            try
            {
                // The bit string is parsed as base 2, one digit per output signal; a string
                // longer than 32 bits or with other digits throws and is only logged, so nothing
                // is written.
                int nWrite = Convert.ToInt32(value, 2);
                m_TrigBase.m_HardWareCtrl.WriteIOChnOutputValue(channel, nWrite);
            }
            catch (Exception error)
            {
                // Failures are only logged as warnings; the state cached in m_IOValue is not
                // rolled back.
                Utility.WriteLog(error.Message + ": " + value + "。" + error.StackTrace, Utility.LogLevel.Warn);
            }
        }
    }
}
