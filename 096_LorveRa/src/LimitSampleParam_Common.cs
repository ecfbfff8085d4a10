/*
 * Keeps the soft sample parameters consistent with hardware limits after the user edits the sample
 * frequency or a trigger setting. CheckAfterChangeSampleFreq and CheckAfterChangeTrigParam are the
 * entry points. Both call CheckStoreType first, then either force instant sampling through
 * SetIntantSampleMode or run the trigger-specific checks LevelTrigCheckAndChange and
 * TimeTrigCheckAndChange. Every step edits the shared start and stop objects of m_SoftSampleParam
 * in place and appends integer IDs of changed parameters to one list. Hardware capabilities such
 * as the maximum continuous and reback frequencies are queried from m_HardWareControl on each
 * call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Channel;

namespace LorveRa
{
    /// <summary>
    /// Declares no fields of its own; m_InstrumentManage, m_HardWareControl, m_HardWareCtrl,
    /// m_MainController and m_SoftSampleParam used below are reached through the base type.
    /// </summary>
    public class LimitSampleParam_Common : ILimitSampleParam
    {
        /// <summary>
        /// Decides whether the current frequency forces instant sampling. Above the hardware's
        /// maximum continuous frequency it always switches. Otherwise the first channel group is
        /// asked whether continuous sampling is allowed, and a zero answer or wave-data sampling
        /// also switches. When continuous sampling is allowed but the frequency exceeds the reback
        /// limit and the store is not continuous, it switches unless start trigger type 3 is paired
        /// with end trigger type 0. Example: with a maximum continuous frequency of 1000 and a
        /// current frequency of 2000, the first branch runs SetIntantSampleMode(2000).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<int> CheckAfterChangeSampleFreq(int nTeamID)
        {
            List<int> lstChangeParamID = new List<int>();

            SampleParam sp = m_InstrumentManage.GetSampleParam();
            float fltCurrentSampleFreq = sp.GetSampleFreq();
            float fltMaxContinueFreq = 1000.0f;
            m_HardWareControl.GetMaxContinueSampleFeq(out fltMaxContinueFreq);

            float fltRebackDataFreq = 1000.0f;
            m_HardWareControl.GetMaxRebackDataSampleFeq(out fltRebackDataFreq);

            // Store-type fixes run before the frequency test so SetIntantSampleMode sees the
            // corrected store type; their IDs lead the list.
            CheckStoreType(lstChangeParamID);

            if (fltCurrentSampleFreq > fltMaxContinueFreq)
            {
                // The IDs from the instant mode switch are added to those CheckStoreType
                // collected above.
                lstChangeParamID.AddRange(SetIntantSampleMode(fltCurrentSampleFreq));
            }
            else
            {
                List<ChannelGroup> lstGroup = m_InstrumentManage.GetAllChannelGroup();
                // With no channel groups, nothing beyond CheckStoreType's edits is changed in this
                // branch.
                if (lstGroup.Count != 0)
                {
                    int nRet = 0;
                    m_HardWareControl.IsAllowContinueSample(lstGroup[0].GetChannelGroupID(), lstGroup[0].GetMachineIP(), fltCurrentSampleFreq, out nRet);
                    if (nRet == 0 || sp.m_bSampleWaveData)
                    {
                        lstChangeParamID.AddRange(SetIntantSampleMode(fltCurrentSampleFreq));
                    }
                    else
                    {
                        if (fltCurrentSampleFreq > fltRebackDataFreq)
                        {
                            // A continuous store is left as it is, even above the reback
                            // frequency.
                            if (!m_InstrumentManage.IsStoreUseContinueSample())
                            {
                                // This empty branch keeps start trigger type 3 with end trigger
                                // type 0 unchanged; every other combination is switched to instant
                                // mode.
                                if (m_SoftSampleParam.m_StartStoreParam.GetTeamTrigType(0) == 3 
                                    && m_SoftSampleParam.m_StopStoreParam.TriggerType == 0)
                                {

                                }
                                else
                                {
                                    lstChangeParamID.AddRange(SetIntantSampleMode(fltCurrentSampleFreq));
                                }
                            }
                        }

                    }
                }

            }
            // Runs on every path so the edits made above through m_SoftSampleParam are pushed to
            // the instrument manager before returning.
            m_InstrumentManage.UpdateParamFromSoftSampleParam();
            // The list can hold repeated IDs, such as 0 or 6 from both CheckStoreType and
            // SetIntantSampleMode; the result of ILimitSampleParam.CheckSameID on it is returned
            // instead of the raw list.
            return ILimitSampleParam.CheckSameID(lstChangeParamID);
        }
        /// <summary>
        /// Validates trigger settings after a parameter of kind nEditParamType was edited. A
        /// continuous store only caps the frequency and checks the end trigger via
        /// CheckContinueSampleTrigParam, returning its list without CheckSameID. Otherwise start
        /// trigger type 3 is dropped when no extra trigger exists, and SwitchNeedInstant runs if
        /// instant sampling is required. The start trigger type then selects level and/or time
        /// checks. The time check may lower the frequency, which is written back at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<int> CheckAfterChangeTrigParam(int nEditParamType)
        {
            List<int> lstChangeParamID = new List<int>();

            StartStoreParam start = m_SoftSampleParam.m_StartStoreParam;
            EndStoreParam end = m_SoftSampleParam.m_StopStoreParam;

            SampleParam CurrentSampleParam = m_InstrumentManage.GetSampleParam();
            float CurrentSampleFreq = CurrentSampleParam.GetSampleFreq();

            int nMax = ICheckSampleMode.GetCommonMaxTrigInstantSize(m_HardWareControl,
                m_InstrumentManage, CurrentSampleFreq);
            int nExtraTrig;
            m_HardWareControl.IsExistExtraTrig(out nExtraTrig);

            float fltMaxContinueFreq = 1000.0f;
            m_HardWareControl.GetMaxContinueSampleFeq(out fltMaxContinueFreq);

            // CheckStoreType runs before IsStoreUseContinueSample is read below, so a store type
            // it changed decides which branch runs.
            CheckStoreType(lstChangeParamID);



            float fltRebackDataFreq = 1000.0f;
            m_HardWareControl.GetMaxRebackDataSampleFeq(out fltRebackDataFreq);

            if (m_InstrumentManage.IsStoreUseContinueSample())
            {
                if (CurrentSampleFreq > fltMaxContinueFreq)
                {
                    // Picks the last entry of the mode-2 frequency list not above the maximum.
                    // With list 100|500|1000|2000, a maximum of 1000 and a current frequency of
                    // 5000, the frequency becomes 1000, and ID 15 marks the change.
                    CurrentSampleFreq = GetContinueAllDataRebackDataFreq(fltMaxContinueFreq);
                    lstChangeParamID.Add(15);
                    CurrentSampleParam.SetSampleFreq(CurrentSampleFreq);
                    m_InstrumentManage.UpdateSampleParam(CurrentSampleParam);
                }

                // For a continuous store the trigger check looks only at the end trigger and the
                // IO input triggers, not at the start trigger type.
                CheckContinueSampleTrigParam(nEditParamType, lstChangeParamID);
                return lstChangeParamID;
            }
            else
            {
                // Without an extra trigger reported by the hardware, start trigger type 3 is
                // replaced by 1 and ID 6 is recorded.
                if (nExtraTrig == 0)
                {
                    if (start.GetTeamTrigType(0) == 3)
                    {
                        start.ChangeTeamTrigType(0, 1);
                        lstChangeParamID.Add(6);
                    }
                }

                if (ICheckSampleMode.IsNeedInstantSample(m_HardWareControl))
                {
                    List<int> lstList = SwitchNeedInstant();
                    lstChangeParamID.AddRange(lstList);
                }


                // Read again after the adjustments above, so the switch sees the type set by this
                // step or by SwitchNeedInstant.
                int nTrigType = start.GetTeamTrigType(0);
                switch (nTrigType)
                {
                    case 0: //立即
                        if (end.TriggerType == 2)
                        {
                            if (end.GetTimeType() != 1)
                            {
                                end.SetTimeType(1);
                                lstChangeParamID.Add(11);
                            }
                        }
                        break;
                    case 1: //门限
                    case 3: //瞬态
                        LevelTrigCheckAndChange(nEditParamType, lstChangeParamID, fltRebackDataFreq, CurrentSampleFreq, fltMaxContinueFreq); 
                        break;

                    case 4: //IO
                        break;
                    case 6: //高级
                        // Advanced triggers are forced to cyclic, with end trigger 2 and time type
                        // 1, before both checks run. The level check sees the original frequency,
                        // while only the time check can lower it.
                        if(!start.m_TimeCondition.m_bCycTrig)
                        {
                            start.m_TimeCondition.m_bCycTrig = true;
                            lstChangeParamID.Add(9);
                        }
                        if (end.TriggerType != 2)
                        {
                            end.TriggerType = 2;
                            lstChangeParamID.Add(14);
                        }
                        if (end.GetTimeType() != 1)
                        {
                            end.SetTimeType(1);
                            lstChangeParamID.Add(11);
                        }
                        LevelTrigCheckAndChange(nEditParamType, lstChangeParamID, fltRebackDataFreq, CurrentSampleFreq, fltMaxContinueFreq);
                        CurrentSampleFreq = TimeTrigCheckAndChange(nEditParamType, lstChangeParamID, fltRebackDataFreq, CurrentSampleFreq);
                        break;
                    case 2: //时间
                        CurrentSampleFreq = TimeTrigCheckAndChange(nEditParamType, lstChangeParamID, fltRebackDataFreq, CurrentSampleFreq);
                        break;
                    default:
                        break;
                }

                // Written back on every non-continuous path; for start types other than 2 and 6
                // the value is unchanged.
                CurrentSampleParam.SetSampleFreq(CurrentSampleFreq);
                m_InstrumentManage.UpdateSampleParam(CurrentSampleParam);
            }

            return ILimitSampleParam.CheckSameID(lstChangeParamID);
        }
        /// <summary>
        /// Used when the hardware needs instant sampling, and does nothing for a continuous store.
        /// Start types other than 0, 1 and 3 become 1. For types 0 or 1 the end trigger is forced
        /// to 2, while type 3 keeps its end trigger. Example: start type 4 becomes 1 and ID 6 is
        /// added; the re-read type 1 then sets the end trigger to 2, adding ID 14 if it was
        /// different.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<int> SwitchNeedInstant()
        {
            List<int> lstChangeParamID = new List<int>();
            if (!m_InstrumentManage.IsStoreUseContinueSample())
            {
                StartStoreParam start = m_SoftSampleParam.m_StartStoreParam;
                EndStoreParam end = m_SoftSampleParam.m_StopStoreParam;

                int nTrigType = start.GetTeamTrigType(0);
                if (nTrigType != 1 && nTrigType != 0 && nTrigType != 3)
                {
                    start.ChangeTeamTrigType(0, 1);
                    lstChangeParamID.Add(6);
                }

                nTrigType = start.GetTeamTrigType(0);
                if (nTrigType == 1 || nTrigType == 0)
                {
                    if (end.TriggerType != 2)
                    {
                        end.TriggerType = 2;
                        lstChangeParamID.Add(14);
                    }
                }

            }
            return lstChangeParamID;
        }
        /// <summary>
        /// Scans the mode-2 frequency list from the end and returns the first entry that is not
        /// above the limit. With list 100|500|1000|2000 and limit 800, 2000 and 1000 are skipped
        /// and 500 is returned. If every entry is above the limit, i ends at -1 and 1000 is
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private float GetContinueAllDataRebackDataFreq(float fltRebackDataFreq)
        {
            float[] fltSamples = GetSampleFreqList(2);
            int i = fltSamples.Length - 1;
            for (; i >= 0; i--)
            {
                if (fltRebackDataFreq >= fltSamples[i])
                    break;
            }
            if (i < 0)
                return 1000f;
            return fltSamples[i];
        }
        /// <summary>
        /// Parses the '|'-separated frequency string the hardware returns for a sample mode,
        /// keeping its order. Entries that float.TryParse rejects under the current culture become
        /// 0, so "100|x|500" gives 100, 0, 500.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private float[] GetSampleFreqList(int nSampleMode)
        {
            string strFreq;
            m_HardWareControl.GetSampleFreqList(nSampleMode, out strFreq);
            string[] strV = strFreq.Split(new char[] { '|' });
            float[] result = null;

            if (strV == null)
                return new float[0];
            result = new float[strV.Length];
            for (int i = 0; i < strV.Length; i++)
            {
                float val;
                if (!float.TryParse(strV[i], out val))
                    val = 0;

                result[i] = val;
            }
            return result;
        }

        /// <summary>
        /// Applies only to soft store type 3. End trigger 0 is kept, and types 2 and 5 are kept
        /// only when IO input signal triggers exist, otherwise they are reset to 0. Any other end
        /// trigger is reset to 0, and each reset adds ID 14.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CheckContinueSampleTrigParam(int nEditParamType, List<int> lstChangeParamID)
        {
            if (!(m_SoftSampleParam.GetStoreType() == 3))
                return;
            StartStoreParam start = m_SoftSampleParam.m_StartStoreParam;
            EndStoreParam end = m_SoftSampleParam.m_StopStoreParam;
            switch (end.TriggerType)
            {
                case 0:
                    break;
                case 2:
                case 5:
                    if (start.m_IOInputSignalTrig.Count == 0)
                    {
                        end.TriggerType = 0;
                        lstChangeParamID.Add(14);
                    }
                    break;
                default:
                    end.TriggerType = 0;
                    lstChangeParamID.Add(14);
                    break;
            }
        }
        /// <summary>
        /// Checks threshold or transient start triggers. A transient start with end trigger 0
        /// returns early at or below the maximum continuous frequency, and otherwise gets end
        /// trigger 2. A transient without an extra trigger signal or soft extra trigger stops after
        /// its end-trigger and single-extra-trigger fixes; with soft support only, the delay is
        /// zeroed. Then a timed end gets time type 1 and the delay and instant counts are
        /// validated. Those counts are reset above the maximum continuous frequency, when
        /// continuous sampling is refused, above the reback frequency, or for a transient start.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LevelTrigCheckAndChange(int nEditParamType, List<int> lstChangeParamID,
            float fltRebackDataFreq, float fltCurrentSampleFreq, float fltMaxContinueFreq)
        {
            int nMax = ICheckSampleMode.GetCommonMaxTrigInstantSize(m_HardWareControl,
                m_InstrumentManage, fltCurrentSampleFreq);

            StartStoreParam start = m_SoftSampleParam.m_StartStoreParam;
            EndStoreParam end = m_SoftSampleParam.m_StopStoreParam;
            int nMachineIndex = 0;

            if (end.TriggerType == 0 && start.GetTeamTrigType(0) == 3)
            {
                if (fltCurrentSampleFreq <= fltMaxContinueFreq)
                {
                    ILimitSampleParam.CheckSameID(lstChangeParamID);
                    return;
                }
                // The enclosing test fixed the end trigger at 0, so this always switches it to 2
                // and records ID 14.
                if (end.TriggerType != 2)
                {
                    lstChangeParamID.Add(14);
                    end.TriggerType = 2;
                }
            }

            if (start.GetTeamTrigType(0) == 3)
            {
                int bExtraTrigSignal = 0;
                m_HardWareControl.IsExistExtraTrigSignal(out bExtraTrigSignal);
                int bSoftExtraTrig = 0;
                m_HardWareControl.IsSupportSoftExtraTrigInstant(out bSoftExtraTrig);
                if (bExtraTrigSignal == 0 &&
                    bSoftExtraTrig == 0)//如果是无通道瞬态
                {
                    // Above either the continuous or the reback limit, the end trigger is reset to
                    // 0 and ID 14 is recorded.
                    if (fltCurrentSampleFreq > fltMaxContinueFreq || fltCurrentSampleFreq > fltRebackDataFreq)
                    {
                        if (end.TriggerType != 0)
                        {
                            lstChangeParamID.Add(14);
                            end.TriggerType = 0;
                        }
                    }
                    if (end.TriggerType == 0)
                    {
                        m_SoftSampleParam.m_bSingleExtraTrig = false;
                    }
                    // The flag is read through m_InstrumentManage's soft parameters; the clear
                    // above affects this test only if that is the same object as
                    // m_SoftSampleParam.
                    if (m_InstrumentManage.m_SoftSampleParam.m_bSingleExtraTrig)
                    {
                        int nTrigGroupIndex = 1;
                        // Checks group index 1 of team condition 0. Value types other than 2 or 3
                        // are set to 2 through the instrument manager, recording ID 16.
                        int nOringiType = end.GetValueType(end.GetTeamCondition(0), nTrigGroupIndex);
                        if (nOringiType != 2 && nOringiType != 3)
                        {
                            lstChangeParamID.Add(16);
                            m_InstrumentManage.SetStopStoreDataType(nMachineIndex, nTrigGroupIndex, 2, fltCurrentSampleFreq);
                        }

                    }
                    ILimitSampleParam.CheckSameID(lstChangeParamID);
                    return;
                }
                if (bExtraTrigSignal == 0 && bSoftExtraTrig == 1)
                {
                    long nDelayPointCount = m_SoftSampleParam.GetDelayPointCount(nMachineIndex, fltCurrentSampleFreq);
                    // With soft extra triggering only, a non-zero delay point count is set to 0
                    // and ID 3 is recorded.
                    if (nDelayPointCount != 0)
                    {
                        m_SoftSampleParam.SetDelayCount(nMachineIndex, fltCurrentSampleFreq, 0);
                        lstChangeParamID.Add(3);
                    }
                }
            }

            if (end.TriggerType == 2)
            {
                if (end.GetTimeType() != 1)
                {
                    end.SetTimeType(1);
                    lstChangeParamID.Add(11);
                }
            }

            // The reset calls below receive the value from IsExistHardTrig, not the one from
            // IsExistExtraTrig.
            int nExtraTrig;
            m_HardWareControl.IsExistHardTrig(out nExtraTrig);
            int nSupportChangeInstantPoint;
            m_HardWareControl.IsSupportInstantSetPoint(out nSupportChangeInstantPoint);
            List<int> lstList = m_SoftSampleParam.CheckDelayAndInstantCount(nMachineIndex,
                1, nMax, int.MaxValue, nEditParamType, fltCurrentSampleFreq);
            lstChangeParamID.AddRange(lstList);


            if (fltCurrentSampleFreq > fltMaxContinueFreq)
            {
                lstList = m_SoftSampleParam.ReSetInsantCountAndDelayCount(nMachineIndex,
                    1, nExtraTrig, nSupportChangeInstantPoint, nMax, 
                    fltCurrentSampleFreq);
                lstChangeParamID.AddRange(lstList);
            }
            else
            {
                List<ChannelGroup> lstGroup = m_InstrumentManage.GetAllChannelGroup();
                if (lstGroup.Count != 0)
                {
                    int nRet = 0;
                    m_HardWareControl.IsAllowContinueSample(lstGroup[0].GetChannelGroupID(),
                        lstGroup[0].GetMachineIP(), fltCurrentSampleFreq, out nRet);
                    // Counts are reset when continuous sampling is refused, the frequency exceeds
                    // the reback limit, or the start trigger is type 3; with no channel groups, no
                    // reset happens.
                    if (nRet == 0 || fltCurrentSampleFreq > fltRebackDataFreq || start.GetTeamTrigType(0) == 3)
                    {
                        lstList = m_SoftSampleParam.ReSetInsantCountAndDelayCount(nMachineIndex,
                        1, nExtraTrig, nSupportChangeInstantPoint, nMax, 
                        fltCurrentSampleFreq);
                        lstChangeParamID.AddRange(lstList);
                    }
                }

            }
        }
        /// <summary>
        /// Checks time-based triggers and returns the frequency to use, which the caller writes
        /// into the sample parameters. The frequency is capped to a list entry not above the reback
        /// limit, and a trigger time already past moves to one minute from now. Cyclic triggers get
        /// a timed end, and the cycle count is kept above the instant count. One-shot triggers use
        /// absolute time, and a timed end at or before the start is repaired by moving the side
        /// that was not just edited.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private float TimeTrigCheckAndChange(int nEditParamType, List<int> lstChangeParamID,
            float fltRebackDataFreq, float fltCurrentSampleFreq)
        {
            StartStoreParam start = m_SoftSampleParam.m_StartStoreParam;
            EndStoreParam end = m_SoftSampleParam.m_StopStoreParam;
            if (fltCurrentSampleFreq > fltRebackDataFreq)
            {
                fltCurrentSampleFreq = GetContinueAllDataRebackDataFreq(fltRebackDataFreq);
                lstChangeParamID.Add(15);
            }

            // DateTime.Now is local time, so m_TrigTime is compared and set in local time.
            if (start.m_TimeCondition.m_TrigTime < DateTime.Now)
            {
                start.m_TimeCondition.m_TrigTime = DateTime.Now.AddSeconds(60);
                lstChangeParamID.Add(8);
            }

            if (start.m_TimeCondition.m_bCycTrig)
            {
                if (end.TriggerType != 2)
                {
                    end.TriggerType = 2;
                    lstChangeParamID.Add(14);
                }
                if (end.GetTimeType() != 1)
                {
                    end.SetTimeType(1);
                    lstChangeParamID.Add(11);
                }

                int CurrentTrigTeam = 0;
                long nCycleCount = m_SoftSampleParam.GetCycleCount(fltCurrentSampleFreq);
                long lCurrentTeamCount = m_SoftSampleParam.GetInstantCount(CurrentTrigTeam,
                    start.GetTeamTrigType(0), fltCurrentSampleFreq);

                // The minimum cycle count is a tenth of the frequency, truncated, and at least 2:
                // frequency 1000 gives 100, and frequency 15 gives 1, which is raised to 2.
                int nCycleMininum = (int)(fltCurrentSampleFreq / 10);
                if (nCycleMininum < 2)
                    nCycleMininum = 2;
                if (nCycleCount < nCycleMininum)
                {
                    m_SoftSampleParam.SetCycleCount(fltCurrentSampleFreq, nCycleMininum);
                    nCycleCount = nCycleMininum;
                    lstChangeParamID.Add(10);
                }
                // When the cycle is not longer than the instant count, the side not being edited
                // gives way. Edit type 10 halves the instant count to cycle/2, and any other edit
                // sets the cycle to twice the instant count. Example: cycle 100, instant 150 and
                // another edit type give a cycle of 300.
                if (nCycleCount <= lCurrentTeamCount)
                {
                    if (nEditParamType == 10)
                    {
                        int nTrigType = start.GetTeamTrigType(CurrentTrigTeam);
                        // ID 21 or 13 is recorded only when SetInstantCount reports success,
                        // depending on whether the team trigger type is 6.
                        if (m_SoftSampleParam.SetInstantCount(CurrentTrigTeam, nTrigType,
                            fltCurrentSampleFreq, nCycleCount / 2))
                        {
                            if (nTrigType == 6)
                            {
                                lstChangeParamID.Add(21);
                            }
                            else
                            {
                                lstChangeParamID.Add(13);
                            }
                        }
                    }
                    else
                    {
                        nCycleCount = lCurrentTeamCount * 2;
                        if (nCycleCount < nCycleMininum)
                            nCycleCount = nCycleMininum;
                        m_SoftSampleParam.SetCycleCount(fltCurrentSampleFreq, nCycleCount);
                        lstChangeParamID.Add(10);

                    }
                }

                // Runs for every cyclic case, passing whether the cycle count itself was the
                // edited parameter.
                m_SoftSampleParam.CheckCycSampleTask(m_SoftSampleParam.GetStartTrigType(0), fltCurrentSampleFreq,
                    nEditParamType == 10);
                if (nEditParamType == 9)
                {
                    m_SoftSampleParam.m_bAllowMultiTrig = true;
                }
            }
            else
            {

                if (!start.m_TimeCondition.m_bUseAbTime)
                {
                    start.m_TimeCondition.m_bUseAbTime = true;
                    lstChangeParamID.Add(23);
                }
                if (end.TriggerType == 2 && end.GetTimeType() == 0)
                {
                    // When the start is at or after a timed end, edit type 8 pushes the end 10
                    // seconds past the start. Other edits pull the start to 10 seconds before the
                    // end. Example: with the end at now+5 s, the start becomes now-5 s, which is
                    // not in the future, so the start becomes now+60 s and the end now+90 s.
                    if (start.m_TimeCondition.m_TrigTime >= end.GetEndTrigTime())
                    {
                        if (nEditParamType == 8)
                        {
                            end.SetEndTrigTime(start.m_TimeCondition.m_TrigTime.AddSeconds(10));
                            lstChangeParamID.Add(12);
                        }
                        else
                        {
                            start.m_TimeCondition.m_TrigTime = end.GetEndTrigTime().AddSeconds(-10);
                            lstChangeParamID.Add(8);
                            if (start.m_TimeCondition.m_TrigTime <= DateTime.Now)
                            {
                                start.m_TimeCondition.m_TrigTime = DateTime.Now.AddSeconds(60);
                                end.SetEndTrigTime(DateTime.Now.AddSeconds(90));
                                lstChangeParamID.Add(12);
                            }
                        }
                    }
                }
            }
            return fltCurrentSampleFreq;
        }
        /// <summary>
        /// Settles the store type through a fixed sequence of rules, where a later rule can
        /// overrule an earlier one, adding ID 0 per change so 0 may repeat. Example: a store of 2
        /// set by the snapshot rule is turned into 0 by the later high-speed rule when nothing in
        /// between changed it. It also aligns the start and end triggers with the result, then
        /// appends CheckDelayType's IDs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckStoreType(List<int> lstChangeParamID)
        {
            bool bSupportSnapShoot = m_MainController.IsSupportSnapShot();
            if (bSupportSnapShoot)
            {
                if (m_InstrumentManage.GetStoreType() != 2)
                {
                    m_InstrumentManage.ChangeStoreType(2);
                    lstChangeParamID.Add(0);
                }
            }

            
            EndStoreParam end = m_SoftSampleParam.m_StopStoreParam;
            StartStoreParam start = m_SoftSampleParam.m_StartStoreParam;
            int nExtraTrig=0;
            m_HardWareControl.IsExistContinueSampleMode(out nExtraTrig);
            SampleParam CurrentSampleParam = m_InstrumentManage.GetSampleParam();
            // When IsExistContinueSampleMode reports 0, or wave-data sampling is on, a continuous
            // store becomes 1, the start trigger becomes 1 and the end time type becomes 1.
            if (nExtraTrig == 0 || CurrentSampleParam.m_bSampleWaveData)
            {
                if (m_InstrumentManage.IsStoreUseContinueSample())
                {
                    m_InstrumentManage.ChangeStoreType(1);
                    lstChangeParamID.Add(0);
                }
                if (start.GetTeamTrigType(0) != 1)
                {
                    start.ChangeTeamTrigType(0, 1);
                    lstChangeParamID.Add(6);
                }


                if (end.GetTimeType() != 1)
                {
                    end.SetTimeType(1);
                    lstChangeParamID.Add(11);
                }
            }
            else
            {
                List<int> lstInstrumentType = m_InstrumentManage.GetInstrumentType();

                if (lstInstrumentType.Count > 0)
                {
                    // The store is set to 0 only when the first reported instrument type is 159 or
                    // 160; other types keep it.
                    if (lstInstrumentType[0] == 159 || lstInstrumentType[0] == 160)
                    {
                        if (m_InstrumentManage.GetStoreType() != 0)
                        {
                            m_InstrumentManage.ChangeStoreType(0);
                            lstChangeParamID.Add(0);
                        }
                    }
                }
            }
            if (m_MainController.IsSupportHLSample() && m_InstrumentManage.GetSampleParam().m_IsUseHighSampleFreq)
            {
                if (m_InstrumentManage.GetStoreType() != 0)
                {
                    m_InstrumentManage.ChangeStoreType(0);
                    lstChangeParamID.Add(0);
                }
            }
            // Store 2 is kept only with snapshot support; this also undoes a 2 that came from the
            // current setting rather than from the first rule.
            if(!bSupportSnapShoot && m_InstrumentManage.GetStoreType() == 2)
            {
                m_InstrumentManage.ChangeStoreType(1);
                lstChangeParamID.Add(0);
            }
            // High-speed sampling, read from m_HardWareCtrl, permits only stores 0 and 1.
            if (m_HardWareCtrl.IsHighSpeedSample())
            {
                int nStoreType = m_InstrumentManage.GetStoreType();
                if (nStoreType != 0 && nStoreType != 1)
                {
                    m_InstrumentManage.ChangeStoreType(0);
                    lstChangeParamID.Add(0);
                }
            }
            

            // Store 3 needs an IO channel and otherwise falls back to 0. End trigger 5 is kept
            // only with store 3.
            if (m_InstrumentManage.GetStoreType() == 3)
            {
                if (m_InstrumentManage.IsExistIOChn() == false)
                {
                    m_InstrumentManage.ChangeStoreType(0);
                    lstChangeParamID.Add(0);
                }
                else
                {
                    if (end.TriggerType == 2 && end.GetTimeType() == 0)
                    {
                        end.SetTimeType(1);
                        lstChangeParamID.Add(11);
                    }
                }
            }
            else
            {
                if (end.TriggerType == 5)
                {
                    end.TriggerType = 0;
                    lstChangeParamID.Add(14);
                }
            }

            // Store 7 forces start trigger 1 and end trigger 1, while any other store drops end
            // trigger 1 to 0.
            if (m_InstrumentManage.GetStoreType() == 7)
            {
                if (start.GetTeamTrigType(0) != 1)
                {
                    start.ChangeTeamTrigType(0, 1);
                    lstChangeParamID.Add(6);
                }
                if (end.TriggerType != 1)
                {
                    end.TriggerType = 1;
                    lstChangeParamID.Add(14);
                }
            }
            else
            {
                if (end.TriggerType == 1)
                {
                    end.TriggerType = 0;
                    lstChangeParamID.Add(14);
                }
            }
            List<int> lstChangeList = CheckDelayType();
            lstChangeParamID.AddRange(lstChangeList);
        }
        /// <summary>
        /// Without positive-delay support and outside sample mode 2, machine 0 is switched to
        /// negative delay with ID 18; otherwise nothing changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<int> CheckDelayType()
        {
            List<int> lstChangeParamID = new List<int>();
            SampleParam sp = m_InstrumentManage.GetSampleParam();
            int nMachineId = 0;
            if (IsSupportPositive() == false && sp.m_nSampleMode != 2)
            {
                if (!m_SoftSampleParam.IsUseNegativeDelay(nMachineId))
                {
                    m_SoftSampleParam.ChangeUseNegativeDelay(nMachineId, true);
                    lstChangeParamID.Add(18);
                }
            }
            return lstChangeParamID;
        }
        /// <summary>
        /// True only when the hardware sets the out value to exactly 1; any other value, including
        /// 0, gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsSupportPositive()
        {
            int nPositive = 0;
            m_HardWareControl.IsSupportPositive(out nPositive);
            if (nPositive == 1)
                return true;
            return false;
        }
        //切换到瞬态采样
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<int> SetIntantSampleMode(float fltSampleFreq)
        {
            // Moves the configuration to instant sampling at fltSampleFreq. A continuous store
            // becomes 1, and the start trigger becomes 1: always when there is no extra trigger,
            // and with one only for types outside 0, 1 and 3. A transient start without an extra
            // trigger signal or soft support is also turned into 1 when the end trigger is 0. On
            // every path the end trigger ends as 2 with time type 1, and the instant and delay
            // counts are then reset.
            List<int> lstChangeParamID = new List<int>();

            int nMax = ICheckSampleMode.GetCommonMaxTrigInstantSize(m_HardWareControl,
                m_InstrumentManage, fltSampleFreq);
            int nExtraTrig;
            m_HardWareControl.IsExistExtraTrig(out nExtraTrig);

            if (m_InstrumentManage.IsStoreUseContinueSample())
            {
                m_InstrumentManage.ChangeStoreType(1);
                lstChangeParamID.Add(0);
            }

            StartStoreParam start = m_SoftSampleParam.m_StartStoreParam;
            int nTrigType = start.GetTeamTrigType(0);
            // Without an extra trigger the start trigger is set to 1 unconditionally, while ID 6
            // is added only if it was something else.
            if (nExtraTrig == 0)
            {
                if (nTrigType != 1)
                    lstChangeParamID.Add(6);
                start.ChangeTeamTrigType(0, 1);
            }
            else
            {
                if (nTrigType != 1
                    && nTrigType != 0
                    && nTrigType != 3)
                {
                    if (nTrigType != 1)
                        lstChangeParamID.Add(6);
                    start.ChangeTeamTrigType(0, 1);
                }
            }

            EndStoreParam end = m_SoftSampleParam.m_StopStoreParam;



            // The end values are captured before they are overwritten, so IDs 14 and 11 are added
            // only for real changes.
            int nEnd = end.TriggerType;
            int nEndType = end.GetTimeType();
            int nStartType = start.GetTeamTrigType(0);
            if (nStartType == 1 ||
                nStartType == 0)
            {
                if (nEnd != 2)
                    lstChangeParamID.Add(14);
                if (nEndType != 1)
                    lstChangeParamID.Add(11);
                end.TriggerType = 2;
                end.SetTimeType(1);
            }
            else if (nStartType == 3)
            {
                if (end.TriggerType == 2)
                {
                    if (nEndType != 1)
                        lstChangeParamID.Add(11);
                    end.SetTimeType(1);
                }
                else if (end.TriggerType == 0)
                {
                    int bExtraTrigSignal = 0;
                    m_HardWareControl.IsExistExtraTrigSignal(out bExtraTrigSignal);
                    int bSoftExtraTrig = 0;
                    m_HardWareControl.IsSupportSoftExtraTrigInstant(out bSoftExtraTrig);
                    if (bExtraTrigSignal == 0 &&
                            bSoftExtraTrig == 0)//如果是无通道瞬态
                    {
                        // For a transient with neither an extra trigger signal nor a soft extra
                        // trigger, the start trigger becomes 1 and ID 6 is added.
                        lstChangeParamID.Add(6);
                        start.ChangeTeamTrigType(0, 1);
                    }
                    if (nEnd != 2)
                        lstChangeParamID.Add(14);
                    if (nEndType != 1)
                        lstChangeParamID.Add(11);
                    end.TriggerType = 2;
                    end.SetTimeType(1);

                }
                else
                {
                    if (nEnd != 2)
                        lstChangeParamID.Add(14);
                    if (nEndType != 1)
                        lstChangeParamID.Add(11);
                    end.TriggerType = 2;
                    end.SetTimeType(1);
                }
            }
            int nExtraTrig1;
            m_HardWareControl.IsExistHardTrig(out nExtraTrig1);

            int nSupportChangeInstantPoint;
            m_HardWareControl.IsSupportInstantSetPoint(out nSupportChangeInstantPoint);
            // Machine index 0 and nTrigType are passed here, where nTrigType is the start type
            // read before this method changed it, together with the hard-trigger and instant-point
            // support flags.
            List<int> lstChangeList =
                m_SoftSampleParam.ReSetInsantCountAndDelayCount(0, nTrigType, nExtraTrig1, nSupportChangeInstantPoint, nMax,
                fltSampleFreq);
            lstChangeParamID.AddRange(lstChangeList);
            return lstChangeParamID;
        }
    }
}
