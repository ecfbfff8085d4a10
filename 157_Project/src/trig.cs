/*
 * Base for software triggers: a TrigBase holds the shared trigger state, and Init, pause and
 * trigger-state calls forward to it. PrepareTrigInfo turns level conditions into per-channel
 * TRIG_INFO entries with a raw threshold, and ProcessCheckData scans a sample block against those
 * entries, stopping at the first channel that triggers. GetSignalStartInfo formats the start
 * message for a level trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Project
{
    public abstract class Trig
    {
        /// <summary>
        /// Must be assigned before Init or any state call, since Init, the state changes and the
        /// helpers dereference it.
        /// </summary>
        public TrigBase m_TrigBase;

        public long m_lastSaveCount;

        public virtual bool Init(SoftTrigCondition condition)
        {
            return m_TrigBase.Init(condition);
        }

        public virtual void ChangePauseState()
        {
            m_TrigBase.ChangeToPauseState();
        }

        public virtual void ChangeTriggerState()
        {
            m_TrigBase.ExtChangeTriggerState();
        }

        //主要用于循环触发
        public virtual void GetTrigInfo(out int taskIndex,out int trigCount)
        {
            taskIndex = 0;
            trigCount = 0;
        }
        public virtual void SetTrigInfo(int taskIndex,int trigCount)
        {

        }
        public virtual void DealSampleDataCount(long nDataCount)
        {

        }
        public abstract void PutInSampleData(Algorithm.SampleData _sampleData);

        /// <summary>
        /// Returns true on the first entry whose channel data crosses its threshold, giving that
        /// entry's level and an absolute trigger position; entries without a channel group are
        /// skipped.
        /// </summary>
        protected static bool ProcessCheckData(List<TRIG_INFO> lstTrigInfo, bool bHigh, int nOffset, Algorithm.SampleData _sampleData, out long nTrigPos, out float trigLevel)
        {
            nTrigPos = 0;
            trigLevel = 0;
            // Only samples after nOffset are checked; a block no longer than the offset yields
            // false with zero outputs.
            int nDataCount = _sampleData.GetPerChnCount(0) - nOffset;
            if (nDataCount <= 0)
            {
                return false;
            }
            bool bRes = false;
            int nIndex = 0;

            for (int i = 0; i < lstTrigInfo.Count; i++)
            {
                if (lstTrigInfo[i].channelgroup != null)
                {
                    // Each buffer group occupies nOneMaxDataBytes per sample times the per-channel
                    // count.
                    int nOffsetBytes = lstTrigInfo[i].nOneMaxDataBytes * _sampleData.GetPerChnCount(0);
                    int channelGroupIndex = lstTrigInfo[i].nBufferIndex;
                    int nOneMacBytes = lstTrigInfo[i].nOneMacBytes;
                    Channel.ChannelGroup channelgroup = lstTrigInfo[i].channelgroup;
                    Algorithm.TimeGroup timegroup = lstTrigInfo[i].timegroup;
                    int nChnOffset = lstTrigInfo[i].nChnOffset * channelgroup.GetSaveBytes();
                    // Byte start = skipped samples + earlier group blocks + channel offset in the
                    // group, e.g. offset 10 at 8 bytes (80), buffer index 2 with 8-byte max and
                    // 1000 samples (16000), read index 3 at 2 save bytes (6) gives 16086.
                    int nVOffset = nOffset * nOneMacBytes + nOffsetBytes * channelGroupIndex + nChnOffset;
                    bRes = Algorithm.ProcessStoreData.CheckDataTrig(channelgroup.GetInstrumentType(), channelgroup.GetDataType(), nDataCount,
                                            _sampleData.m_SampleData, nVOffset, timegroup.GetOneDataBytes(), lstTrigInfo[i].triggerValue, bHigh, ref nIndex);
                    if (true == bRes)
                    {
                        trigLevel = lstTrigInfo[i].triggerLevel;
                        // nIndex is the hit within the checked range, made absolute by adding the
                        // start position the block reports.
                        nTrigPos = nIndex + _sampleData.GetStartPos(nOffset);
                        break;
                    }
                }
            }
            return bRes;
        }

        /// <summary>
        /// Builds a TRIG_INFO per condition; a failed buffer, group, time group, algorithm or
        /// signal lookup adds a placeholder with a null channel group, which ProcessCheckData
        /// skips.
        /// </summary>
        protected List<TRIG_INFO> PrepareTrigInfo(List<Channel.LevelTrigCondition> lstConditon, int nOneMaxDataBytes, Dictionary<int, int> dicBufferIndex, Dictionary<int, int> dicGroupOneDataBytes)
        {
            List<TRIG_INFO> lstTrigInfo = new List<TRIG_INFO>();
            for (int i = 0; i < lstConditon.Count; i++)
            {
                TRIG_INFO info = new TRIG_INFO();
                info.channelgroup = null;
                info.timegroup = null;
                info.timealg = null;
                info.timesignal = null;
                info.channel = null;
                info.nChnOffset = 0;
                info.nBufferIndex = 0;
                info.nOneMacBytes = 0;
                info.triggerValue = 0;
                info.triggerLevel = 0;
                info.nOneMaxDataBytes = nOneMaxDataBytes;

                if (!dicBufferIndex.ContainsKey(lstConditon[i].m_nGroupChannelID) || !dicGroupOneDataBytes.ContainsKey(lstConditon[i].m_nGroupChannelID))
                {
                    lstTrigInfo.Add(info);
                    continue;
                }
                int nBufferIndex = dicBufferIndex[lstConditon[i].m_nGroupChannelID];
                int nOneMacBytes = dicGroupOneDataBytes[lstConditon[i].m_nGroupChannelID];
                Channel.ChannelGroup channelgroup;
                if (!(m_TrigBase.m_GroupChannelManage.GetGroupChannel(lstConditon[i].m_nGroupChannelID, lstConditon[i].m_strIP, out channelgroup)))
                {
                    lstTrigInfo.Add(info);
                    continue;
                }

                Channel.Channel_Key channelKey = new Channel.Channel_Key();
                channelKey.m_nChannelID = lstConditon[i].m_nChannelID;
                channelKey.m_nCellID = lstConditon[i].m_nCellID;
                channelKey.m_nChannelStyle = lstConditon[i].m_nChannelStyle;
                channelKey.m_nChannelGroupID = lstConditon[i].m_nGroupChannelID;
                channelKey.m_strIP = lstConditon[i].m_strIP;
                Channel.HardChannel channel;
                if (!(channelgroup.GetChannel(channelKey, out channel)))
                {
                    continue;
                }
                Algorithm.TimeGroup timegroup = m_TrigBase.m_AnalysisTime.FindGroup<Algorithm.TimeGroup>(channelgroup, 0);
                if (timegroup == null)
                {
                    lstTrigInfo.Add(info);
                    continue;
                }
                Algorithm.TimeAlgorithm timealg = timegroup.FindTimeAlgorithm(lstConditon[i].m_nChannelID);
                if (timealg == null)
                {
                    lstTrigInfo.Add(info);
                    continue;
                }
                Algorithm.TimeSignal timesignal = timealg.GetDesTimeSignal();
                if (timesignal == null)
                {
                    lstTrigInfo.Add(info);
                    continue;
                }
                int nMaxADValue = channelgroup.GetMaxADValue();
                // Threshold in AD units is the trigger level times the group's maximum AD value,
                // e.g. 0.5 of 32767 gives 16383.5, then scaled by the channel's full-value
                // coefficient when it has one.
                double triggerValue = nMaxADValue * lstConditon[i].m_fltTriggerLevel;
                float fullValueCoief = 0;
                if (channel.GetFullValueCoief(ref fullValueCoief))
                {
                    triggerValue *= fullValueCoief;
                }

                Algorithm.TimeChnAttri timeAttri = timesignal.GetTimeAttri();

                if (timeAttri.m_bUseZeroValueAndRectCoief)
                {
                    // With zero value and rectify coefficient in use, the threshold is shifted by
                    // the zero value, divided by the coefficient and made positive.
                    triggerValue = Math.Abs((triggerValue + timeAttri.m_ZeroValue) / timeAttri.m_fltRectifyCoief);
                }
                info.triggerLevel = lstConditon[i].m_fltTriggerLevel;
                info.channelgroup = channelgroup;
                info.timegroup = timegroup;
                info.nBufferIndex = nBufferIndex;
                info.nOneMacBytes = nOneMacBytes;
                // The signal's file read index becomes the channel offset that ProcessCheckData
                // multiplies by the group's save bytes.
                info.nChnOffset = timesignal.m_nFileReadIndex;
                info.timealg = timealg;
                info.timesignal = timesignal;

                // Rounds up to a whole raw value: 16383.5 becomes 16384, and the added 0.1 keeps
                // the int cast from dropping below the ceiling.
                info.triggerValue = (int)(Math.Ceiling(triggerValue) + 0.1);

                lstTrigInfo.Add(info);
            }
            return lstTrigInfo;
        }

        /// <summary>
        /// Builds the auto-start text: start label, the trigger number as the next count (count 0
        /// shows 1), then the level label combined with trigLevel.
        /// </summary>
        protected string GetSignalStartInfo(float trigLevel)
        {
            StringBuilder str = new StringBuilder();
            str.Append(m_TrigBase.l_AutoStart);
            str.Append(":");
            str.Append(m_TrigBase.l_TRIG_1);
            str.Append((m_TrigBase.m_TriggerCount + 1).ToString());
            str.Append(m_TrigBase.l_TRIG_2);
            return str.ToString() + (m_TrigBase.l_TrigLevel + trigLevel);
        }
    }
}
