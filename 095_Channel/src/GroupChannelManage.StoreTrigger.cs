/*
 * Exposes the store and trigger settings held in m_SoftSampleParam, plus a few queries over the
 * channel-group lists, as one flat API on GroupChannelManage. Most members read or write one
 * field, or forward to m_SoftSampleParam and its start-store and stop-store sub-objects. The
 * data-type setters capture a point count, switch the unit, convert each cycle-sample entry
 * through that count and then store the count again. The list getters return the stored lists
 * themselves, so a caller's edits go straight into the shared configuration. GetStopStoreTrigTime
 * can also write: it moves the end time when it is not after the start time.
 */
using System;
using System.Collections.Generic;

using System.Runtime.CompilerServices;
namespace Channel
{
    public partial class GroupChannelManage
    {
        /// <summary>
        /// Returns true at the first group in m_lstNotAssicateInstrChnGroup whose operate type is 1
        /// and which reports IsExistDigital. Groups in m_lstGroupChannel are not checked here. An
        /// empty list gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistDigitalChn()
        {
            int i;
            for (i = 0; i < this.m_lstNotAssicateInstrChnGroup.Count; i++)
            {
                if ((this.m_lstNotAssicateInstrChnGroup[i].GetOperateType() == 1) && this.m_lstNotAssicateInstrChnGroup[i].IsExistDigital())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds a group in m_lstGroupChannel with instrument type 5 and operate type 1. The loop
        /// breaks at the first match, so i stays below Count only when a match exists. For example,
        /// with 3 groups and a match at index 1, i is 1 and the result is true; with no match, i
        /// reaches 3 and the result is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExist422Chn()
        {
            int i;
            if (this.m_lstGroupChannel.Count == 0)
            {
                return false;
            }
            for (i = 0; i < this.m_lstGroupChannel.Count; i++)
            {
                if ((this.m_lstGroupChannel[i].GetInstrumentType() == 5) && (this.m_lstGroupChannel[i].GetOperateType() == 1))
                {
                    break;
                }
            }
            return (i != this.m_lstGroupChannel.Count);
        }

        /// <summary>
        /// Same search pattern as IsExist422Chn, but it looks for instrument type 6 with operate
        /// type 1. The while loop stops at the first match, so the result is true only if i stopped
        /// short of Count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExist485Chn()
        {
            int i = 0;
            if (this.m_lstGroupChannel.Count == 0)
            {
                return false;
            }
            while (i < this.m_lstGroupChannel.Count)
            {
                if ((this.m_lstGroupChannel[i].GetInstrumentType() == 6) && (this.m_lstGroupChannel[i].GetOperateType() == 1))
                {
                    break;
                }
                i++;
            }
            return (i != this.m_lstGroupChannel.Count);
        }

        /// <summary>
        /// Same search pattern again, for instrument type 8 with operate type 1. An empty list
        /// returns false early; otherwise the loop's stopping point decides the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistPWMChn()
        {
            int i = 0;
            if (this.m_lstGroupChannel.Count == 0)
            {
                return false;
            }
            while (i < this.m_lstGroupChannel.Count)
            {
                if ((this.m_lstGroupChannel[i].GetInstrumentType() == 8) && (this.m_lstGroupChannel[i].GetOperateType() == 1))
                {
                    break;
                }
                i++;
            }
            return (i != this.m_lstGroupChannel.Count);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetStoreType()
        {
            return this.m_SoftSampleParam.GetStoreType();
        }

        /// <summary>
        /// Only store types 0, 2, 3, 4 and 7 give true. Types 1, 5 and 6, and any other value
        /// (negative or out of range), fall through the switch and give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsStoreUseContinueSample()
        {
            bool flag = false;
            int storeType = 0;
            storeType = this.GetStoreType();
            switch (storeType)
            {
                case 0:
                case 2:
                case 3:
                case 4:
                case 7:
                    flag = true;
                    break;
            }
            return flag;
        }

        

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeStoreType(int nStoreType)
        {
            this.m_SoftSampleParam.ChangeStoreType(nStoreType);

        }

        /// <summary>
        /// The trigger settings below are plain fields on m_SoftSampleParam. The getters and
        /// setters do no validation, so any value, such as a negative trigger count, is stored as
        /// given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAllowMultiTrig()
        {
            return this.m_SoftSampleParam.m_bAllowMultiTrig;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAllowMultiTrig(bool bAllowMultiTrig)
        {
            this.m_SoftSampleParam.m_bAllowMultiTrig = bAllowMultiTrig;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetTrigCount()
        {
            return this.m_SoftSampleParam.m_nTrigCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTrigCount(int nTrigCount)
        {
            this.m_SoftSampleParam.m_nTrigCount = nTrigCount;
        }

        /// <summary>
        /// Forwards to the negative-delay flag of the given team, so the "delay time" here and the
        /// negative delay in m_SoftSampleParam are one setting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsUseDelayTime(int teamID)
        {
            return this.m_SoftSampleParam.IsUseNegativeDelay(teamID);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetUseDelayTime(int teamID, bool bUseDelayTime)
        {
            this.m_SoftSampleParam.ChangeUseNegativeDelay(teamID, bUseDelayTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetDelayDataType(int teamID)
        {
            return this.m_SoftSampleParam.GetDelayDataType(teamID);
        }

        /// <summary>
        /// The order matters here. The delay point count is read while the old data type is still
        /// set. The type is then changed, and that same count is written back under the new type,
        /// so the delay is re-expressed in the new unit from the saved count rather than from the
        /// old value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDelayDataType(int teamID, int nType, float fltSampleFreq)
        {
            long lDelayCount = 0;
            lDelayCount = m_SoftSampleParam.GetDelayPointCount(teamID, fltSampleFreq);
            m_SoftSampleParam.ChangeDelayDataType(teamID, nType);
            m_SoftSampleParam.SetDelayCount(teamID, fltSampleFreq, lDelayCount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetDelayDataValue(int teamId)
        {
            return this.m_SoftSampleParam.GetDelayValue(teamId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDelayDataValue(int teamId, float nDelayValue)
        {
            this.m_SoftSampleParam.ChangeDelayValue(teamId, nDelayValue);
        }

        /// <summary>
        /// Reads and writes the auto-store flag directly on m_SoftSampleParam.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAutoStore()
        {
            return this.m_SoftSampleParam.m_bAutoStore;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeAutoStore(bool bAutoSave)
        {
            this.m_SoftSampleParam.m_bAutoStore = bAutoSave;

        }

        /// <summary>
        /// The start-store trigger type is kept per team. The stop-store trigger type below is a
        /// single value shared by all teams.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetStartStoreType(int teamId)
        {
            return this.m_SoftSampleParam.m_StartStoreParam.GetTeamTrigType(teamId);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeStartStoreType(int teamId, int nStartTrigType)
        {
            this.m_SoftSampleParam.m_StartStoreParam.ChangeTeamTrigType(teamId, nStartTrigType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetStopStoreType()
        {
            return this.m_SoftSampleParam.m_StopStoreParam.TriggerType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeStopStoreType(int nStopTrigType)
        {
            this.m_SoftSampleParam.m_StopStoreParam.TriggerType = nStopTrigType;
        }


        /// <summary>
        /// The extra trigger type is a byte per team, forwarded to m_SoftSampleParam.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte GetExtraTrigType(int teamID)
        {
            return this.m_SoftSampleParam.GetExtraType(teamID);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetExtraTrigType(int teamID, byte nExtraType)
        {

            this.m_SoftSampleParam.ChangeExtraType(teamID, nExtraType);

        }


        /// <summary>
        /// Only one start trigger time and one cyclic flag exist, both held in the start-store time
        /// condition. GetStopStoreTrigTime compares its end time against this start time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime GetStartStoreTrigTime()
        {
            return this.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.m_TrigTime;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStartStoreTrigTime(DateTime time)
        {
            this.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.m_TrigTime = time;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsStartStoreCycTrig()
        {
            return this.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.m_bCycTrig;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStartStoreCycTrig(bool bCycTrig)
        {
            this.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.m_bCycTrig = bCycTrig;
        }


        /// <summary>
        /// Changes the unit used for cycle values while keeping the cycle length in points. The
        /// cycle count N is captured before the type changes, and the old type is saved in
        /// nDataType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStartStoreDataType(int nValueType, float fltSampleFreq)
        {
            long N = 0;

            N = this.m_SoftSampleParam.GetCycleCount(fltSampleFreq);

            TimeCondition time = this.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition;
            int nDataType = time.GetValueType();
            time.SetValueType(nValueType);

            // Each cycle value is first turned into a point count using the old type. It is then
            // turned back into a value by the time condition, which now holds the new type.
            // Converting through a count keeps the length each entry describes.
            for (int i = 0; i < this.m_SoftSampleParam.m_lstCycSample.Count; i++)
            {
                long nCount = TimeCondition.TransDataTypeToCount(fltSampleFreq, nDataType, this.m_SoftSampleParam.m_lstCycSample[i].m_fltCycValue);
                this.m_SoftSampleParam.m_lstCycSample[i].m_fltCycValue = time.TransDataTypeToValue(fltSampleFreq, nCount);
            }
            // Restores the cycle count captured before the switch, so it is stored again under the
            // new unit.
            this.m_SoftSampleParam.SetCycleCount(fltSampleFreq, N);
        }

        /// <summary>
        /// Follows the same capture, switch, convert and restore steps as SetStartStoreDataType,
        /// but uses the given team's stop-store condition and the instant count for triggerType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStopStoreDataType(int teamID, int triggerType, int nValueType, float fltSampleFreq)
        {
            long N = 0;

            N = m_SoftSampleParam.GetInstantCount(teamID, triggerType, fltSampleFreq);
            TimeCondition moogcondition = this.m_SoftSampleParam.m_StopStoreParam.GetTeamCondition(teamID);
            // The old value type is read before SetValueType overwrites it, because the loop below
            // needs it to interpret the stored times.
            int nDataType = m_SoftSampleParam.m_StopStoreParam.GetValueType(moogcondition, triggerType);
            m_SoftSampleParam.m_StopStoreParam.SetValueType(moogcondition, triggerType, nValueType);

            // Converts every m_fltTime in m_lstCycSample from the old type to a point count and
            // then into nValueType. The whole list is converted regardless of teamID.
            for (int i = 0; i < this.m_SoftSampleParam.m_lstCycSample.Count; i++)
            {
                long nCount = TimeCondition.TransDataTypeToCount(fltSampleFreq, nDataType, this.m_SoftSampleParam.m_lstCycSample[i].m_fltTime);
                this.m_SoftSampleParam.m_lstCycSample[i].m_fltTime = TimeCondition.TransDataTypeToValue(fltSampleFreq, nValueType, nCount);
            }
            // Stores the instant count captured at the start of the method again, now under the
            // new value type.
            m_SoftSampleParam.SetInstantCount(teamID, triggerType, fltSampleFreq, N);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetStopStoreTimeType()
        {
            return this.m_SoftSampleParam.m_StopStoreParam.GetTimeType();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStopStoreTimeType(int nTimeType)
        {
            this.m_SoftSampleParam.m_StopStoreParam.SetTimeType(nTimeType);
        }

        /// <summary>
        /// This getter can also write. If the start trigger time is the same as or later than the
        /// stored end time, the end time is set to start plus 10 seconds before it is returned. For
        /// example, a start of 08:00:00 and an end of 07:59:00 give an end of 08:00:10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime GetStopStoreTrigTime()
        {
            if (this.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.m_TrigTime >= this.m_SoftSampleParam.m_StopStoreParam.GetEndTrigTime())
            {
                this.m_SoftSampleParam.m_StopStoreParam.SetEndTrigTime(this.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.m_TrigTime.AddSeconds(10.0));
            }
            return this.m_SoftSampleParam.m_StopStoreParam.GetEndTrigTime();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStopStoreTrigTime(DateTime time)
        {
            this.m_SoftSampleParam.m_StopStoreParam.SetEndTrigTime(time);
        }

        /// <summary>
        /// The start-store level list is edited in place. Add appends, Edit replaces the entry at
        /// nIndex, and Del removes the entry at nIndex. An index outside 0 to Count-1 makes List
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddStartStoreLevel(LevelTrigCondition condition)
        {
            this.m_SoftSampleParam.m_StartStoreParam.m_lstSignalTrig.Add(condition);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EditStartStoreLevel(int nIndex, LevelTrigCondition condition)
        {
            this.m_SoftSampleParam.m_StartStoreParam.m_lstSignalTrig[nIndex] = condition;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DelStartStoreLevel(int nIndex)
        {
            this.m_SoftSampleParam.m_StartStoreParam.m_lstSignalTrig.RemoveAt(nIndex);
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so adding or removing items through it
        /// changes the start-store configuration.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<LevelTrigCondition> GetAllStartStoreLevel()
        {
            return this.m_SoftSampleParam.m_StartStoreParam.m_lstSignalTrig;
        }

        /// <summary>
        /// Works on a second list of level conditions, held inside the start-store condition
        /// returned by GetValrolorTrigCondition. This list is separate from m_lstSignalTrig.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddValrolorStartStoreLevel(LevelTrigCondition condition)
        {
            this.m_SoftSampleParam.m_StartStoreParam.m_ValrolorTrigCondition.m_TrigCondition.Add(condition);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DelValrolorStartStoreLevel(int nIndex)
        {
            this.m_SoftSampleParam.m_StartStoreParam.m_ValrolorTrigCondition.m_TrigCondition.RemoveAt(nIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<LevelTrigCondition> GetValrolorAllStartStoreLevel()
        {
            // This returns the live condition list inside the start-store condition that
            // GetValrolorTrigCondition returns.
            return this.GetValrolorTrigCondition().m_TrigCondition;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ValrolorTrigCondition GetValrolorTrigCondition()
        {
            return this.m_SoftSampleParam.m_StartStoreParam.m_ValrolorTrigCondition;
        }

        /// <summary>
        /// Returns the stop-store level list itself. The Edit, Add and Del methods below change it
        /// in place, with the same index rules as the start-store list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<LevelTrigCondition> GetAllStopStoreLevel()
        {
            return this.m_SoftSampleParam.m_StopStoreParam.m_lstSignalTrig;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EditStopStoreLevel(int nIndex, LevelTrigCondition condition)
        {
            this.m_SoftSampleParam.m_StopStoreParam.m_lstSignalTrig[nIndex] = condition;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddStopStoreLevel(LevelTrigCondition condition)
        {
            this.m_SoftSampleParam.m_StopStoreParam.m_lstSignalTrig.Add(condition);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DelStopStoreLevel(int nIndex)
        {
            this.m_SoftSampleParam.m_StopStoreParam.m_lstSignalTrig.RemoveAt(nIndex);
        }

        /// <summary>
        /// The output-high flag and the trigger-out flag are separate fields on m_SoftSampleParam.
        /// Each is read and written directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetOutHigh()
        {
            return this.m_SoftSampleParam.m_OutHigh;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetOutHigh(bool nOutHigh)
        {
            this.m_SoftSampleParam.m_OutHigh = nOutHigh;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsUseTrig()
        {
            return this.m_SoftSampleParam.m_bUseTrigOut;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetUseTrig(bool bTrig)
        {
            this.m_SoftSampleParam.m_bUseTrigOut = bTrig;
        }

        /// <summary>
        /// Adds the bytes of one data point across every channel group. A total of 0, which
        /// includes an empty group list, is returned as 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetAllMacOneDataBytes()
        {
            int nSaveBytes = 0;
            ChannelGroup chnGroup = null;
            int i = 0;

            for (i = 0; i < this.m_lstGroupChannel.Count; i++)
            {
                chnGroup = m_lstGroupChannel[i];
                nSaveBytes += chnGroup.GetOneDataBytes();
            }
            if (nSaveBytes == 0)
                nSaveBytes = 1;
            return nSaveBytes;
        }

        /// <summary>
        /// Estimates the bytes written per second as the sum, over all groups, of one point's bytes
        /// times that group's sample frequency. The sum is kept as a double and only truncated at
        /// the end. For example, groups of 4 bytes at 1000.5 Hz and 2 bytes at 10 Hz give 4022.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetOneSecondSaveBytes()
        {

            double dblBytes = 0;
            ChannelGroup chnGroup = null;
            int i = 0;

            for (i = 0; i < m_lstGroupChannel.Count; i++)
            {
                chnGroup = m_lstGroupChannel[i];

                dblBytes += chnGroup.GetOneDataBytes() * (double)(chnGroup.m_SampleParam.GetSampleFreq());
            }
            return (int)dblBytes;
        }

        /// <summary>
        /// Lists the IDs of groups that need their data sent back. The list stays empty unless at
        /// least one group is operated as a client or IsExistDataRebackFunc reports true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<int> GetAllMacRebackDataStatus()
        {
            List<int> lstGroupStatus = new List<int>();
            bool bExistClient = false;
            for (int i = 0; i < this.m_lstGroupChannel.Count; i++)
            {
                if (this.m_lstGroupChannel[i].IsOperateClient())
                {
                    bExistClient = true;
                    break;
                }
            }

            if (!bExistClient && !IsExistDataRebackFunc())
                return lstGroupStatus;

            // Once that gate passes, every group that reports IsNeedRebackData adds its group ID.
            // The IDs keep the order of m_lstGroupChannel, and a group with no need adds nothing.
            for (int i = 0; i < this.m_lstGroupChannel.Count; i++)
            {
                ChannelGroup ch = this.m_lstGroupChannel[i];
                int nType = ch.GetInstrumentType();
                if (ch.IsNeedRebackData())
                {
                    lstGroupStatus.Add(ch.GetChannelGroupID());
                }
            }
            return lstGroupStatus;
        }


    }


}
