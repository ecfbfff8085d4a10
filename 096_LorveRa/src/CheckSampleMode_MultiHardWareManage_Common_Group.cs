/*
 * Chooses the sample mode and the trigger-related acquisition parameters for the instruments,
 * based on the software trigger settings and on what the hardware control reports it supports. In
 * CheckSampleMode, FillSampleParam branches first on the machine-count check and then on whether
 * teams are in use. The grouped branches change every team at once, while the ungrouped
 * single-machine branch in FillSameSampleParam edits one SampleParam and then applies it to all
 * instruments. Whenever a block (instant) acquisition is chosen, FillInstantExtraTrig clamps the
 * block size and delay points to hardware limits, writes changed values back into
 * m_SoftSampleParam, and records ID 13 or 3 in the change list. That list is passed through
 * ILimitSampleParam.CheckSameID before it is returned. The other class skips every trigger check:
 * it forces mode 2 on all instruments and returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using Common;
using System.Runtime.CompilerServices;

namespace LorveRa
{
    /// <summary>
    /// 检查多硬件管理下的合作模式
    /// </summary>
    public class CheckSampleMode_MultiHardWareManage_Common_Group : ICheckSampleMode
    {

        /// <summary>
        /// Takes the instrument manager's current parameters, sets m_nSampleMode to 2 and applies
        /// them through the static three-argument SetAllSampleParam. No trigger settings are
        /// consulted and nothing is written back, so the returned list is always empty.
        /// </summary>
        public override List<int> FillSampleParam()
        {
            List<int> lstChangeParam = new List<int>();
            Channel.SampleParam sampleParam = m_InstrumentManage.GetSampleParam();
            sampleParam.m_nSampleMode = 2;
            SetAllSampleParam(m_InstrumentManage, m_HardWareControl, sampleParam);
            return lstChangeParam;
        }
    }

    /// <summary>
    /// Decides between continuous mode 2, mode 3 and block acquisition from the start and stop
    /// trigger types, then fills every affected SampleParam. Changed soft-parameter IDs are
    /// collected in a list for the caller.
    /// </summary>
    public class CheckSampleMode : ICheckSampleMode
    {
        #region ICheckSampleMode 成员

        public override List<int> FillSampleParam()
        {
            List<int> lstChangeParam = new List<int>();
            // IsMultiHardWareManage returns true only when the hardware reports a machine count of
            // exactly 1. Any other count falls through to the team or single-machine logic below.
            if (IsMultiHardWareManage())
            {
                if (IsUsingGrouping())
                {
                    // In this branch no parameter IDs are ever added, so both the team sync path
                    // and the mode-2 path return an empty change list.
                    SyncAllTeamSampleParamUseContinue(m_InstrumentManage, m_HardWareControl);
                }
                else
                {
                    Channel.SampleParam sampleParam = m_InstrumentManage.GetSampleParam();
                    sampleParam.m_nSampleMode = 2;
                    SetAllSampleParam(sampleParam);
                }
                return LimitPositiveStatus(lstChangeParam);
            }
            else
            {
                if (IsUsingGrouping())
                {

                    // When storage is configured for continuous sampling, every team is switched
                    // to mode 2 and the trigger types are not examined at all.
                    if (m_InstrumentManage.IsStoreUseContinueSample() == true)
                    {
                        m_InstrumentManage.ChangeSampleMode(2);
                        return LimitPositiveStatus(lstChangeParam);
                    }
                    else
                    {
                        // Only team 0's start trigger type drives the decision for all teams here.
                        // The hardware extra-trigger flag is read up front because case 3 needs
                        // it.
                        Channel.StartStoreParam start = m_SoftSampleParam.m_StartStoreParam;
                        Channel.EndStoreParam stop = m_SoftSampleParam.m_StopStoreParam;
                        int nExtraTrigMode = 0;
                        m_HardWareControl.IsExistExtraTrig(out nExtraTrigMode);
                        int denTrigType = start.GetTeamTrigType(0);
                        switch (denTrigType)
                        {
                            case 0://电平触发
                            case 2://脉冲触发
                            case 4://脉宽触发
                            case 6://慢变信号触发
                                {
                                    m_InstrumentManage.ChangeSampleMode(2);
                                    break;
                                }
                            // An edge trigger becomes a block acquisition for every team. The
                            // trigger mode passed on is 1 when signal triggers are configured and
                            // 0 otherwise.
                            case 1://边沿触发	
                                {
                                    if (start.m_lstSignalTrig.Count != 0)
                                    {
                                        FillTeamInstantExtraTrig(1, lstChangeParam);
                                    }
                                    else
                                    {
                                        FillTeamInstantExtraTrig(0, lstChangeParam);
                                    }
                                    break;
                                }
                            case 3://外部触发	
                                {
                                    // An nExtraTrigMode of 0 means the hardware reports no
                                    // external trigger, so the external trigger setting falls back
                                    // to continuous mode 2.
                                    if (nExtraTrigMode == 0)
                                    {
                                        m_InstrumentManage.ChangeSampleMode(2);
                                    }
                                    else
                                    {
                                        // The stop trigger type selects the handling. Delay (0)
                                        // uses mode 3 with team 0's extra trigger type, and manual
                                        // pause (2) uses block acquisition with trigger mode 2.
                                        // Any other stop type leaves the sample mode unchanged.
                                        denTrigType = stop.TriggerType;
                                        switch (denTrigType)
                                        {
                                            case 0://延迟触发
                                                {
                                                    m_InstrumentManage.ChangeSampleMode(3);
                                                    m_InstrumentManage.ChangeExtraTrigType(m_SoftSampleParam.GetExtraType(0));
                                                    break;
                                                }
                                            case 2://手动暂停
                                                {
                                                    FillTeamInstantExtraTrig(2, lstChangeParam);
                                                    break;
                                                }
                                        }
                                    }
                                    break;
                                }
                            default:
                                {
                                    m_InstrumentManage.ChangeSampleMode(2);
                                    break;
                                }
                        }
                        // The list may hold the same ID several times, because
                        // FillTeamInstantExtraTrig adds IDs once per team.
                        return LimitPositiveStatus(lstChangeParam);
                    }
                }
                else
                {
                    // With no grouping, a single SampleParam is configured and copied to all
                    // instruments.
                    return FillSameSampleParam();
                }
            }
        }
        #endregion

        #region 虚函数

        /// <summary>
        /// Returns the largest block size allowed at sampleFreq. It starts from the hardware
        /// trigger RAM size for that frequency and becomes 0 when the hardware reports no
        /// continuous mode. Instrument type 115 takes fixed sizes instead, capped at
        /// ICheckSampleMode.m_nMaxInstantSize. Finally, hardware trigger support combined with
        /// sample mode 1 overrides everything with m_nMaxInstantSize.
        /// </summary>
        int GetMaxTrigInstantSize(float sampleFreq, int nSampleMode = 1)
        {
            int nExistHardTrig = 0;
            int nMaxInstantSize = 0;
            int nTrigInstantSize = 0;
            int nExistContinueMode = 0;

            List<int> lstInstrumentType = m_InstrumentManage.GetInstrumentType();

            m_HardWareControl.IsExistHardTrig(out nExistHardTrig);
            m_HardWareControl.IsExistContinueSampleMode(out nExistContinueMode);
            m_HardWareControl.GetHardTrigRAMEx(sampleFreq, out nTrigInstantSize);
            nMaxInstantSize = nTrigInstantSize;

            if (nExistContinueMode == 0)
            {
                nMaxInstantSize = 0;
            }

            if (lstInstrumentType.Count > 0)
            {
                // Only the first entry of the instrument type list is checked. Type 115 gets 16384
                // points without continuous mode and 131072 with it, and either value is then
                // limited by m_nMaxInstantSize.
                if (lstInstrumentType[0] == 115)//dp2800
                {
                    if (nExistContinueMode == 0)
                    {
                        nMaxInstantSize = 1024 * 16;
                    }
                    else
                    {
                        nMaxInstantSize = 131072;
                    }
                    if (nMaxInstantSize > ICheckSampleMode.m_nMaxInstantSize)
                    {
                        nMaxInstantSize = ICheckSampleMode.m_nMaxInstantSize;
                    }
                }
            }

            // This override runs last, so it also replaces the type-115 value and the zero set for
            // hardware without continuous mode.
            if (nExistHardTrig == 1 && nSampleMode == 1)
            {
                nMaxInstantSize = ICheckSampleMode.m_nMaxInstantSize;
            } 
            return nMaxInstantSize;
        }

        int GetMaxReversalLength()
        {
            int nReversalLength = 0;
            int nNewLength = 0;
            m_HardWareControl.GetReversalLength(out nReversalLength);
            nNewLength = Int32.MaxValue;
            return nNewLength;
        }

        /// <summary>
        /// Configures sampleparam for a block acquisition: sample and trigger mode, extra trigger
        /// type, delay points, block size and repeat count. The delay and block size are converted
        /// from the team's soft settings at the parameter's sample frequency and clamped to
        /// GetMaxTrigInstantSize. If the block size changes it is stored back and ID 13 is added.
        /// If the delay changes in trigger modes other than 0 it is stored back and ID 3 is added.
        /// </summary>
        void FillInstantExtraTrig(int teamID, List<int> lstChangeParamID, Channel.SampleParam sampleparam, int nTrigMode, int nSampleMode = 1)
        {
            sampleparam.SetSampleMode(nSampleMode);
            sampleparam.SetSampleTrigMode(nTrigMode);
            sampleparam.m_nExtraTrigType = m_SoftSampleParam.GetExtraType(teamID);
            long nDelayPointCount = m_SoftSampleParam.GetDelayPointCount(teamID, sampleparam.GetSampleFreq());
            long nInstantCounnt = m_SoftSampleParam.GetInstantCount(teamID, 1, sampleparam.GetSampleFreq());
            //计算采集次数
            int nSampleTimes = 1;
            // The acquisition repeats m_nTrigCount times only when multiple triggers are allowed;
            // otherwise it runs once.
            if (m_SoftSampleParam.m_bAllowMultiTrig)
            {
                nSampleTimes = m_SoftSampleParam.m_nTrigCount;
            }
            int nMaxTrigSize = 0;
            nMaxTrigSize = GetMaxTrigInstantSize(sampleparam.GetSampleFreq(), nSampleMode);
            int nExitHardTrig = 0;
            m_HardWareControl.IsExistHardTrig(out nExitHardTrig);
            int nIsSupportInstantSetPoint = 0;
            m_HardWareControl.IsSupportInstantSetPoint(out nIsSupportInstantSetPoint);
            long nOldDelay = nDelayPointCount;
            long nOldInstant = nInstantCounnt;
            // With hardware triggering, no support for setting instant points, and sample mode 1,
            // CheckDelayInstantCount adjusts both counts together. Its positive flag comes from
            // team 0's negative-delay setting. In any other case only an oversized block is cut
            // down.
            if (nExitHardTrig == 1 && nIsSupportInstantSetPoint == 0 && sampleparam.m_nSampleMode == 1)
            {
                Channel.SoftSampleParam.CheckDelayInstantCount(nMaxTrigSize,
                    !m_SoftSampleParam.IsUseNegativeDelay(0), ref nDelayPointCount, ref nInstantCounnt);
            }
            else if (nInstantCounnt > nMaxTrigSize)
            {
                if (nInstantCounnt > nMaxTrigSize)
                {
                    nInstantCounnt = nMaxTrigSize;
                    // Under negative delay the delay must stay below the clamped block size. For
                    // example, a maximum of 4096 with a delay of 5000 resets the delay to 0.
                    if (m_SoftSampleParam.IsUseNegativeDelay(0) == true)
                    {
                        if (!(nDelayPointCount < nInstantCounnt))
                        {
                            nDelayPointCount = 0;
                        }
                    }
                }

            }
            //判断是否使用负采
            if (m_SoftSampleParam.IsUseNegativeDelay(teamID) == true)
            {
                // m_bPositive follows the negative-delay setting of teamID, whereas the clamping
                // above checks team 0.
                sampleparam.m_bPositive = false;
            }
            else
            {
                sampleparam.m_bPositive = true;
            }

            List<int> lstInstrumentType = m_InstrumentManage.GetInstrumentType();
            if (lstInstrumentType.Count > 0)
            {
                if (lstInstrumentType[0] == 115)//dp2800
                {
                    // Instrument type 115 accepts only these power-of-two block sizes. Any other
                    // count falls back to 1024, so a clamped size of 5000 becomes 1024 and is
                    // reported as changed.
                    List<long> lstTrigSize = new List<long>() { 1024, 2048, 4096, 8192, 16384, 32768, 65536, 131072 };
                    bool bFind = false;
                    for (int i = 0; i < lstTrigSize.Count; i++)
                    {
                        if (lstTrigSize[i] == nInstantCounnt)
                        {
                            bFind = true;
                            break;
                        }
                    }
                    if (!bFind)
                    {
                        nInstantCounnt = 1024;
                    }
                }
            }
            // The stored block size is updated only when the final value differs from what was
            // read, including after a type-115 fallback.
            if (nOldInstant != nInstantCounnt)
            {
                lstChangeParamID.Add(13);
                m_SoftSampleParam.SetInstantCount(teamID, 1, sampleparam.GetSampleFreq(), nInstantCounnt);
            }
            // In trigger mode 0 the delay is applied only if instrument type 57 is present in the
            // list, and is otherwise forced to 0. In this mode a clamped delay is never written
            // back and ID 3 is never added.
            if (nTrigMode == 0)
            {
                if (lstInstrumentType.Contains(57))//支持负触发
                {
                    sampleparam.SetDelayPoints((int)nDelayPointCount);
                }
                else
                {
                    sampleparam.SetDelayPoints(0);
                }
            }
            else if (nTrigMode == 2)//外部触发
            {
                int nExistExtraTrigSignal = 0;
                m_HardWareControl.IsExistExtraTrigSignal(out nExistExtraTrigSignal);
                int nExistSoftExtraTrigInstant = 0;
                m_HardWareControl.IsSupportSoftExtraTrigInstant(out nExistSoftExtraTrigInstant);
                // Trigger mode 2 without an external trigger signal but with soft instant support,
                // or any sample mode other than 1, allows pre-trigger only. In that case the delay
                // becomes 0 and the acquisition runs once.
                if ((nExistExtraTrigSignal == 0 && nExistSoftExtraTrigInstant == 1) || nSampleMode != 1)//只支持预触发
                {
                    sampleparam.SetDelayPoints(0);
                    nSampleTimes = 1;
                    if (m_SoftSampleParam.m_bAllowMultiTrig)
                    {
                        // This clears the multi-trigger flag on the shared soft parameters, so
                        // later calls and later reads of m_bAllowMultiTrig also see it off.
                        m_SoftSampleParam.m_bAllowMultiTrig = false;
                    }
                }
                else
                {
                    if (nDelayPointCount != nOldDelay)
                    {
                        lstChangeParamID.Add(3);
                        m_SoftSampleParam.SetDelayCount(teamID, sampleparam.GetSampleFreq(), nDelayPointCount);
                    }
                    sampleparam.SetDelayPoints((int)nDelayPointCount);
                }
            }
            else
            {
                // Trigger modes other than 0 and 2 keep the clamped delay and store it back when
                // it changed.
                if (nDelayPointCount != nOldDelay)
                {
                    lstChangeParamID.Add(3);
                    m_SoftSampleParam.SetDelayCount(teamID, sampleparam.GetSampleFreq(), nDelayPointCount);
                }
                sampleparam.SetDelayPoints((int)nDelayPointCount);
            }

            // The block size is cast to int when stored. Values from the steps above are bounded
            // by GetMaxTrigInstantSize or the type-115 list.
            sampleparam.m_nSampleTimes = nSampleTimes;
            sampleparam.m_nSampleBlockSize = (int)nInstantCounnt;
        }

        /// <summary>
        /// Applies FillInstantExtraTrig to every team and pushes the result back with
        /// UpdateTeamSampleParam. Each team's parameters come from its first channel group, and
        /// teams without groups are skipped. Team 0's soft settings are used for every team, and
        /// the default sample mode of 1 applies.
        /// </summary>
        void FillTeamInstantExtraTrig(int nTrigMode, List<int> lstChangeParam)
        {
            List<int> lstAllTeamID = m_InstrumentManage.GetAllTeamID();
            for (int i = 0; i < lstAllTeamID.Count; i++)
            {
                List<Channel.ChannelGroup> lstGroup = m_InstrumentManage.GetTeamGroup(lstAllTeamID[i]);
                if (lstGroup.Count == 0)
                {
                    continue;
                }
                Channel.SampleParam sampleparam = lstGroup[0].GetSampleParam();
                FillInstantExtraTrig(0, lstChangeParam, sampleparam, nTrigMode);
                m_InstrumentManage.UpdateTeamSampleParam(lstAllTeamID[i], sampleparam);
            }
        }

        /// <summary>
        /// 设置采样模式
        /// </summary>
        /// <param name="lstChangeParamID"></param>
        /// <param name="sampleparam"></param>
        /// <param name="nDefaultSampleMode"></param>
        /// <param name="nTrigMode"></param>
        void SetSampleMode(List<int> lstChangeParamID, Channel.SampleParam sampleparam, int nDefaultSampleMode, int nTrigMode)
        {
            // Picks between nDefaultSampleMode and block acquisition for one SampleParam. A stop
            // time type of 0 always keeps the default mode. Otherwise block acquisition is chosen
            // when the frequency exceeds the continuous maximum or the reback maximum, when the
            // first group refuses continuous sampling, when m_bSignalTrigUseInstant is set, or
            // when IsNeedInstantSample says so.
            Channel.StartStoreParam start = m_SoftSampleParam.m_StartStoreParam;
            Channel.EndStoreParam stop = m_SoftSampleParam.m_StopStoreParam;
            float maxSampleFreq = 1000.0f;
            // Both limits are out parameters, so the hardware values replace the 1000
            // placeholders. A sample frequency of 2000 against a continuous maximum of 1000 goes
            // straight to block acquisition.
            m_HardWareControl.GetMaxContinueSampleFeq(out maxSampleFreq);
            float nMaxRebackFreq = 1000.0f;
            m_HardWareControl.GetMaxRebackDataSampleFeq(out nMaxRebackFreq);
            int teamID = 0;
            if (stop.GetTimeType() == 0)
            {
                sampleparam.SetSampleMode(nDefaultSampleMode);
            }
            else
            {
                if (sampleparam.GetSampleFreq() > maxSampleFreq)
                {
                    FillInstantExtraTrig(teamID, lstChangeParamID, sampleparam, nTrigMode);
                }
                else
                {
                    // Only the first channel group's ID and machine IP are used to ask whether
                    // continuous sampling is allowed. With no groups at all, the default mode is
                    // kept.
                    List<Channel.ChannelGroup> lstGroup = m_InstrumentManage.GetAllChannelGroup();
                    if (lstGroup.Count != 0)
                    {
                        int nAllowContinue = 0;
                        m_HardWareControl.IsAllowContinueSample(lstGroup[0].GetChannelGroupID(), lstGroup[0].GetMachineIP(),
                                    sampleparam.GetSampleFreq(), out nAllowContinue);
                        if (nAllowContinue == 0 || m_bSignalTrigUseInstant)//falst为不支持
                        {
                            FillInstantExtraTrig(teamID, lstChangeParamID, sampleparam, nTrigMode);
                        }
                        else
                        {
                            if (nMaxRebackFreq < sampleparam.GetSampleFreq())
                            {
                                FillInstantExtraTrig(teamID, lstChangeParamID, sampleparam, nTrigMode);
                            }
                            else
                            {
                                if (IsNeedInstantSample(m_HardWareControl))
                                {
                                    FillInstantExtraTrig(teamID, lstChangeParamID, sampleparam, nTrigMode);
                                }
                                else
                                {
                                    sampleparam.SetSampleMode(nDefaultSampleMode);
                                }
                            }
                        }
                    }
                    else
                    {
                        sampleparam.SetSampleMode(nDefaultSampleMode);
                    }
                }
            }
        }
        #endregion

        #region 私有函数
        /// <summary>
        /// Grouping is in use only when the hardware reports a team flag of exactly 1.
        /// </summary>
        private bool IsUsingGrouping()
        {
            int nUseTeam;
            m_HardWareControl.GetUseTeam(out nUseTeam);
            return (nUseTeam == 1);
        }

        /// <summary>
        /// Every FillSampleParam path returns its change list through ILimitSampleParam.CheckSameID
        /// instead of returning it directly.
        /// </summary>
        private List<int> LimitPositiveStatus(List<int> lstChangeID)
        {
            return ILimitSampleParam.CheckSameID(lstChangeID);
        }

        private void SetAllSampleParam(Channel.SampleParam sampleParam)
        {
            ICheckSampleMode.SetAllSampleParam(m_InstrumentManage, m_HardWareControl, sampleParam);
        }

        private bool IsMultiHardWareManage()
        {
            string strIP;
            int toatlMachineCount;
            m_HardWareControl.IsMultiHardWareManage(out strIP, out toatlMachineCount);
            if (toatlMachineCount == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Handles the single-machine, ungrouped case. It edits the instrument manager's
        /// SampleParam, chooses a mode from team 0's start and stop triggers, and applies the
        /// result to all instruments on every branch.
        /// </summary>
        private List<int> FillSameSampleParam()
        {//单机
            List<int> lstChangeParam = new List<int>();
            Channel.SampleParam sampleParam = m_InstrumentManage.GetSampleParam();
            // These trigger options are copied from the soft parameters before any branching, so
            // they reach the instruments whichever mode is chosen.
            sampleParam.m_bSingleTrig = m_SoftSampleParam.m_bSingleExtraTrig;
            sampleParam.m_IsOutTrigByMac = m_SoftSampleParam.m_StartStoreParam.m_IsOutTrigByMac;
            sampleParam.m_bValrolorJump = m_SoftSampleParam.m_StartStoreParam.m_ValrolorTrigCondition.m_bJump;
            sampleParam.m_nJumpCount = m_SoftSampleParam.m_StartStoreParam.m_ValrolorTrigCondition.m_JumpCount;
            sampleParam.m_OutHigh = m_SoftSampleParam.m_OutHigh;
            sampleParam.m_bUseTrigOut = m_SoftSampleParam.m_bUseTrigOut;
            if (m_InstrumentManage.IsStoreUseContinueSample() == true)
            {
                sampleParam.m_nSampleMode = 2;
                m_InstrumentManage.ChangeSampleMode(2);
                SetAllSampleParam(sampleParam);
                return LimitPositiveStatus(lstChangeParam);
            }
            else
            {

                int nTeamID = 0;
                int nExistContinueMode = 0;
                m_HardWareControl.IsExistContinueSampleMode(out nExistContinueMode);
                // Hardware without continuous mode, or a request for waveform data, always takes
                // block acquisition with trigger mode 0 and sample mode 1.
                if (nExistContinueMode == 0 || sampleParam.m_bSampleWaveData)
                {
                    FillInstantExtraTrig(nTeamID, lstChangeParam, sampleParam, 0);
                    SetAllSampleParam(sampleParam);
                    return LimitPositiveStatus(lstChangeParam);
                }
                else
                {
                    Channel.StartStoreParam start = m_SoftSampleParam.m_StartStoreParam;
                    Channel.EndStoreParam stop = m_SoftSampleParam.m_StopStoreParam;
                    int nExtraTrigMode = 0;
                    m_HardWareControl.IsExistExtraTrig(out nExtraTrigMode);
                    int denTrigType = start.GetTeamTrigType(nTeamID);
                    switch (denTrigType)
                    {
                        case 0://电平触发
                            // A level trigger may still switch to block acquisition through
                            // SetSampleMode, depending on frequency and hardware limits.
                            SetSampleMode(lstChangeParam, sampleParam, 2, 0);
                            break;
                        case 2://脉冲触发
                        case 4://脉宽触发
                            {
                                sampleParam.m_nSampleMode = 2;
                                break;
                            }
                        case 6://慢变信号触发
                            sampleParam.m_nSampleMode = 2;
                            break;
                        case 1://边沿触发	
                            {
                                // For an edge trigger, a delay stop keeps mode 2, and a manual
                                // pause goes through SetSampleMode with trigger mode 1 or 0
                                // depending on whether signal triggers exist. Any other stop type
                                // leaves m_nSampleMode as read.
                                denTrigType = stop.TriggerType;
                                switch (denTrigType)
                                {
                                    case 0://延迟触发
                                        sampleParam.m_nSampleMode = 2;
                                        break;
                                    case 2://手动暂停
                                        if (start.m_lstSignalTrig.Count != 0)
                                        {
                                            SetSampleMode(lstChangeParam, sampleParam, 2, 1);
                                        }
                                        else
                                        {
                                            SetSampleMode(lstChangeParam, sampleParam, 2, 0);
                                        }
                                        break;
                                }
                                break;
                            }
                        case 3://外部触发	
                            {

                                if (nExtraTrigMode == 0)
                                {
                                    sampleParam.m_nSampleMode = 2;
                                }
                                else
                                {
                                    denTrigType = stop.TriggerType;
                                    switch (denTrigType)
                                    {
                                        case 0://延迟触发
                                            {
                                                // A delayed external trigger uses mode 3 and the
                                                // extra trigger type of team 0.
                                                sampleParam.m_nSampleMode = 3;
                                                sampleParam.m_nExtraTrigType = m_SoftSampleParam.GetExtraType(nTeamID);
                                                break;
                                            }
                                        case 2://手动暂停
                                            {
                                                float maxSampleFreq = 1000.0f;
                                                m_HardWareControl.GetMaxContinueSampleFeq(out maxSampleFreq);
                                                float nMaxRebackFreq = 1000.0f;
                                                m_HardWareControl.GetMaxRebackDataSampleFeq(out nMaxRebackFreq);
                                                // Exceeding either the continuous or the reback
                                                // frequency limit forces block acquisition in sample
                                                // mode 1.
                                                if (sampleParam.GetSampleFreq() > maxSampleFreq ||
                                                    sampleParam.GetSampleFreq() > nMaxRebackFreq)
                                                {
                                                    FillInstantExtraTrig(nTeamID, lstChangeParam, sampleParam, 2);
                                                }
                                                else
                                                {
                                                    int nExistExtraTrigSignal = 0;
                                                    m_HardWareControl.IsExistExtraTrigSignal(out nExistExtraTrigSignal);
                                                    int nExistSoftExtraTrigInstant = 0;
                                                    m_HardWareControl.IsSupportSoftExtraTrigInstant(out nExistSoftExtraTrigInstant);
                                                    // When the hardware has neither an external trigger
                                                    // signal nor soft instant support, sample mode 3 is
                                                    // passed. In FillInstantExtraTrig that takes the
                                                    // pre-trigger branch: the delay becomes 0, one
                                                    // acquisition is made and multi-trigger is cleared.
                                                    // It also skips the hardware-trigger size override
                                                    // in GetMaxTrigInstantSize.
                                                    if (nExistExtraTrigSignal == 0 && nExistSoftExtraTrigInstant == 0)//不支持预触发
                                                    {
                                                        FillInstantExtraTrig(nTeamID, lstChangeParam, sampleParam, 2, 3);
                                                    }
                                                    else
                                                    {
                                                        FillInstantExtraTrig(nTeamID, lstChangeParam, sampleParam, 2);
                                                    }
                                                }
                                                break;
                                            }
                                    }
                                }
                                break;
                            }
                        default:
                            {
                                sampleParam.m_nSampleMode = 2;
                                break;
                            }
                    }
                    // Every remaining branch, including stop types that changed nothing, ends by
                    // applying the one SampleParam to all instruments.
                    SetAllSampleParam(sampleParam);
                    return LimitPositiveStatus(lstChangeParam);

                }
            }
        }
        #endregion

    }
}
