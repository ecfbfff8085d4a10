/*
 * Keeps an instrument's sampling, storage and trigger settings consistent with each other and with
 * the limits the hardware reports, after the user changes the sample frequency or a trigger
 * parameter. The two public overrides branch on three things: whether several hardware units are
 * managed, whether teams are in use, and whether instant sampling is allowed inside a team. They
 * then call private helpers, several of which each correct one area: store type, start and end
 * trigger types, cycle, delay and instant counts, or per-team frequencies. The helpers rewrite
 * m_SoftSampleParam, m_InstrumentManage and their SampleParam objects in place and query
 * m_HardWareControl for limits. Corrections are reported as ID_INSTRUMENT_PARAM values appended to
 * a list, usually passed through ILimitSampleParam.CheckSameID before it reaches the caller, and
 * order matters because later checks read what earlier ones wrote.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using System.Windows;
using Channel;
namespace LorveRa
{
    /// <summary>
    /// The class declares no fields of its own. m_InstrumentManage, m_HardWareControl,
    /// m_SoftSampleParam, m_MainController and m_nMaxInstantSize come from the base type
    /// ILimitSampleParam, which also provides the static CheckSameID used on most return paths.
    /// </summary>
    public class LimitSampleParam : ILimitSampleParam
    {
        //RecvData返回当前采样频率允许的采样模式，并检验系统是否需要变换采样模式
        public override List<int> CheckAfterChangeSampleFreq(int nTeamID)
        {
            /**************************************************初始化参数*******************************************************/
            List<ChannelGroup> lstGroup = m_InstrumentManage.GetAllChannelGroup();
            // With no channel groups at all nothing is checked, and an empty list tells the caller
            // that no parameter was corrected.
            if (lstGroup.Count == 0)
            {
                return new List<int>();
            }
            List<int> lstChangeParamID = new List<int>();

            // Multi-unit management overrides every other rule: storage is forced to DISK and all
            // sampling is made continuous. The method then returns without looking at nTeamID or
            // at any trigger setting.
            if (IsMultiHardWareManage())
            {
                if (m_SoftSampleParam.GetStoreType() != (int)STORE_TYPE.DISK)
                {
                    m_SoftSampleParam.ChangeStoreType((int)STORE_TYPE.DISK);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_STORE_TYPE);
                }
                if (IsUsingGrouping())
                {
                    //如果是组网模式，则需要支持
                    ICheckSampleMode.SyncAllTeamSampleParamUseContinue(m_InstrumentManage, m_HardWareControl);
                }
                else
                {
                    // Without teams the single global SampleParam is switched to Continue mode and
                    // pushed to all groups through ICheckSampleMode.SetAllSampleParam.
                    SampleParam sp = m_InstrumentManage.GetSampleParam();
                    sp.m_nSampleMode = (int)EnumSampleMode.Continue;
                    ICheckSampleMode.SetAllSampleParam(m_InstrumentManage, m_HardWareControl, sp);
                }
                // Copies the corrected soft sample parameters back into the instrument manager
                // before the list is returned.
                m_InstrumentManage.UpdateParamFromSoftSampleParam();
                return ILimitSampleParam.CheckSameID(lstChangeParamID);
            }

            if (IsUsingGrouping())
            {
                //如果支持组内立即采样
                if (m_MainController.IsUseGroupAllowInstantSample())
                {
                    // In the instant-capable team mode, negative delay is enforced first whenever
                    // the hardware lacks positive delay and sampling is not continuous (see
                    // CheckDelayType). Its IDs are kept on every return below.
                    List<int> lstChange = CheckDelayType();
                    lstChangeParamID.AddRange(lstChange);
                    //取得最大连续采样的采样率、取得采样回读的采样率
                    float fltMaxContinueFreq = 1000;
                    m_HardWareControl.GetMaxContinueSampleFeq(out fltMaxContinueFreq);
                    float fltMaxRebackFreq = 1000;
                    m_HardWareControl.GetMaxRebackDataSampleFeq(out fltMaxRebackFreq);

                    // A real team ID makes that team's own frequency decide whether the other
                    // teams must be prepared for instant sampling. A value of -1 skips this block.
                    if (nTeamID != -1)
                    {
                        List<ChannelGroup> lstGroupTeam = m_InstrumentManage.GetTeamGroup(nTeamID);
                        // A team with no groups ends the check early. Only the CheckDelayType IDs
                        // are returned, and they do not pass through CheckSameID.
                        if (lstGroupTeam.Count == 0)
                            return lstChangeParamID;
                        // Only the team's first group is consulted for its frequency.
                        float fltTeamSampleFreq = lstGroupTeam[0].GetSampleParam().GetSampleFreq();
                        // When the edited team runs faster than continuous sampling allows, every
                        // other team is raised to the 1000 or 1280 floor, and instant-mode
                        // settings are built. The edited team itself is skipped by the floor.
                        if (fltTeamSampleFreq > fltMaxContinueFreq)
                        {
                            if (CheckAndChangeTeamSampleFreqOver1K(nTeamID))
                            {
                                lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_SAMPLE_ANALOG);
                            }

                            List<int> lstChangeParam2 = SetTeamIntantSampleMode();
                            lstChangeParamID.AddRange(lstChangeParam2);
                        }
                    }
                    // With RAM storage all teams get the frequency floor (passing -1 excludes none
                    // unless a team really has ID -1) and the instant-mode setup. Any other
                    // storage keeps the teams continuous instead.
                    if (m_InstrumentManage.m_SoftSampleParam.GetStoreType() == (int)STORE_TYPE.RAM)
                    {
                        if (CheckAndChangeTeamSampleFreqOver1K(-1))
                        {
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_SAMPLE_ANALOG);
                        }
                        // When the edited team exceeded the limit and an external trigger exists,
                        // the earlier call has already switched storage to RAM.
                        // SetTeamIntantSampleMode therefore runs a second time within the same
                        // check.
                        List<int> lstChangeParam2 = SetTeamIntantSampleMode();
                        lstChangeParamID.AddRange(lstChangeParam2);
                    }
                    else
                    {
                        // Every team except nTeamID that has a group above the continuous maximum
                        // is lowered to the last entry of its own continuous frequency list.
                        // Afterwards all teams are set to Continue.
                        if (CheckAllTeamSamlpleFreqOverMaxFreq(nTeamID, fltMaxContinueFreq))
                        {
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_SAMPLE_ANALOG);

                        }
                        SetAllGroupContinueSample();
                    }
                    return ILimitSampleParam.CheckSameID(lstChangeParamID);
                }
                else
                {
                    //如果不支持组内立即采样
                    //让所有所有通道组支持连续采样
                    CheckStoreType(lstChangeParamID);


                    //取得最大连续采样的采样率
                    float fltMaxContinueFreq = 1000;
                    m_HardWareControl.GetMaxContinueSampleFeq(out fltMaxContinueFreq);
                    if (CheckAllTeamSamlpleFreqOverMaxFreq(nTeamID, fltMaxContinueFreq))
                    {
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_SAMPLE_ANALOG);
                    }
                    SetAllGroupContinueSample();
                    m_InstrumentManage.UpdateParamFromSoftSampleParam();
                    return ILimitSampleParam.CheckSameID(lstChangeParamID);
                }
            }




            // Outside team mode the decision falls to the parameterless overload, which works only
            // on the global sample parameter.
            return CheckAfterChangeSampleFreq();
        }
    //设置某组组网的立即采样模式的参数
        List<int> SetTeamIntantSampleMode()
        {
            // Builds the settings for instant sampling in team mode: RAM storage, a level or
            // external-and-level start for team 0, a RECORD_DATA end with INT_POINT time, then
            // recomputed instant and delay counts. It never changes a frequency.
            List<int> lstChangeParamID = new List<int>();
            //取得当前采样参数库  
            SampleParam sampleParam = m_InstrumentManage.GetSampleParam();
            float fltCnntinuasFrep = sampleParam.GetSampleFreq();
            // The memory limit is derived from the global frequency, not from any team's, and is
            // passed to ReSetInsantCountAndDelayCountEx at the end.
            int nMaxInstTrigMemory = GetMaxTrigInstantSize(fltCnntinuasFrep);

            // 是否存在外触发
            int nExist;
            m_HardWareControl.IsExistExtraTrig(out nExist);
            //如果不存在外触发，要让所有组网的组内同时触发
            if (nExist == 0)
            {
                //设置所有组网连续采样
                SetAllGroupContinueSample();
                return lstChangeParamID;
            }

            int nCurrentStore = m_InstrumentManage.m_SoftSampleParam.GetStoreType();
            // 如果是支持立即采样的，则设置为录波
            switch (nCurrentStore)
            {
                case (int)STORE_TYPE.RAM:
                    {
                        break;
                    }
                default:
                    {
                        m_InstrumentManage.m_SoftSampleParam.ChangeStoreType((int)STORE_TYPE.RAM);
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_STORE_TYPE);
                        break;
                    }
            }
            // 如果启动模式是连续采样，或者外触发，修改为电平启动
            StartStoreParam ssp = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam;
            // Only team 0's start type is read and rewritten here, although the settings serve all
            // teams.
            int nStartType = ssp.GetTeamTrigType(0);
            switch (nStartType)
            {
                case (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER:
                case (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER:
                    {
                        break;
                    }
                // Any start type other than the two level variants, including a plain external or
                // a time trigger, is replaced by EXTERN_AND_LEVEL_TRIGGER. That value was already
                // handled by an earlier case, so the change is always reported.
                default:
                    {
                        if (nStartType != (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER)
                        {
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_TEAM_TrigType);
                        }
                        ssp.ChangeTeamTrigType(0, (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER);
                        // nStartType is updated so that the end-parameter test below sees the new
                        // start type.
                        nStartType = (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER;
                        break;
                    }
            }
            // 如果启动模式是  电平 组合 外触发 ， 则保证结束模式为 保留原波形数据 触发且电平  ， 延时单位为整形数据点
            EndStoreParam esp = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam;
            int nEndTrigType = esp.TriggerType;
            int nEndTimeType = esp.GetTimeType();
            // After the switch the start type is always one of the two level variants, so this
            // block always runs. IDs are added only for values that differ, but both end settings
            // are written every time.
            if (nStartType == (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER || nStartType == (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER)
            {
                if (nEndTrigType != (int)ID_STOP_KEEP_TYPE.RECORD_DATA)
                {
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE);
                }
                if (nEndTimeType != (int)ID_STOP_TIME_TYPE.INT_POINT)
                {
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTIME_TYPE);
                }

                esp.TriggerType = (int)ID_STOP_KEEP_TYPE.RECORD_DATA;
                esp.SetTimeType((int)ID_STOP_TIME_TYPE.INT_POINT);
            }

            // The counts are reset against the memory limit computed at the top, using the
            // frequency chosen inside ReSetInsantCountAndDelayCountEx.
            List<int> lstChangeParamID2 = ReSetInsantCountAndDelayCountEx(nMaxInstTrigMemory);
            lstChangeParamID.AddRange(lstChangeParamID2);

            return lstChangeParamID;
        }
        //3. 当触发参数被修改后，需要判断触发参数，看启动参数和结束参数的合法性，使得触发参数合法允许。
        /// <summary>
        /// 检验触发设置环境的合法性
        /// </summary>
        /// <param name="nEditParamType"></param>
        /// <returns></returns>
        public override List<int> CheckAfterChangeTrigParam(int nEditParamType)
        {

            // nEditParamType identifies the parameter the user just edited. Where two settings
            // conflict, it decides which one is kept and which one is rewritten to match.
            List<int> lstChangeParamID = new List<int>();
            //1、读取库中的停止参数 开始参数，硬件提供的参数
            StartStoreParam sspTmp = m_SoftSampleParam.m_StartStoreParam;
            EndStoreParam espTmp = m_SoftSampleParam.m_StopStoreParam;
            int nContinueSample;
            m_HardWareControl.IsExistContinueSampleMode(out nContinueSample);
            // spTmp is the global SampleParam. On the non-team paths it receives a corrected
            // frequency and is written back with UpdateSampleParam.
            SampleParam spTmp = m_InstrumentManage.GetSampleParam();
            float fltSampFreq = spTmp.GetSampleFreq();
            // The trigger memory limit is computed once from the global frequency before any
            // correction and is reused by the team branch.
            int nMaxTrigMemory = GetMaxTrigInstantSize(fltSampFreq);

            int nExistExtraTrig;
            m_HardWareControl.IsExistExtraTrig(out nExistExtraTrig);

            float fltMaxContinueSampleFeq = 1000;
            m_HardWareControl.GetMaxContinueSampleFeq(out fltMaxContinueSampleFeq);

            // Store type is corrected before any branching so every check below sees the final
            // storage. Its IDs are part of the result even on the early returns.
            CheckStoreType(lstChangeParamID);
            // With multi-unit management only DISK storage is enforced. Trigger settings are left
            // as they are.
            if (IsMultiHardWareManage())
            {
                if (m_SoftSampleParam.GetStoreType() != (int)STORE_TYPE.DISK)
                {
                    m_SoftSampleParam.ChangeStoreType((int)STORE_TYPE.DISK);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_STORE_TYPE);
                }

                return ILimitSampleParam.CheckSameID(lstChangeParamID);
            }

            // nExtralTeamID stays 0, so in team mode the delay and end condition of team 0 only
            // are checked.
            int nExtralTeamID = 0;

            //如果不支持组内立即采样，把所有组网都改成连续采样
            if (IsUsingGrouping())
            {
                if (m_MainController.IsUseGroupAllowInstantSample())
                {
                    // 检查硬件是否支持硬触发
                    int nExistHardTrig;
                    m_HardWareControl.IsExistHardTrig(out nExistHardTrig);

                    // Hardware without continuous sampling, or a sample parameter with
                    // m_bSampleWaveData set, needs RAM storage. It also needs team 0's start
                    // checked for level or external triggering, and nExistHardTrig tells that
                    // check whether a hardware trigger is present.
                    if (nContinueSample == (int)IS_CONTINUE_SAMPLE_EXIST.NOT_EXIST_ || spTmp.m_bSampleWaveData)
                    {
                        if (m_SoftSampleParam.GetStoreType() != (int)STORE_TYPE.RAM)
                        {
                            m_SoftSampleParam.ChangeStoreType((int)STORE_TYPE.RAM);
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_STORE_TYPE);
                        }
                        List<int> lstChangeParam = m_SoftSampleParam.CheckTeamLevelOrExtraTrig(nExtralTeamID, nExistHardTrig);
                        lstChangeParamID.AddRange(lstChangeParam);
                    }
                    // DISK storage keeps the teams continuous. Only frequencies above the
                    // continuous maximum are lowered, for all teams since -1 excludes none, and no
                    // trigger detail is checked.
                    if (m_SoftSampleParam.GetStoreType() == (int)STORE_TYPE.DISK)
                    {
                        if (CheckAllTeamSamlpleFreqOverMaxFreq(-1, fltMaxContinueSampleFeq))
                        {
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_SAMPLE_ANALOG);
                        }
                        return ILimitSampleParam.CheckSameID(lstChangeParamID);
                    }
                    if (ICheckSampleMode.IsNeedInstantSample(m_HardWareControl) == true)
                    {
                        List<int> lstChangeParam = SwitchNeedInstant();
                        lstChangeParamID.AddRange(lstChangeParam);
                    }
                    // This check runs again after SwitchNeedInstant may have rewritten team 0's
                    // start or end type. On the RAM path above it therefore runs twice in one
                    // call.
                    List<int> lstChangeParam2 = m_SoftSampleParam.CheckTeamLevelOrExtraTrig(nExtralTeamID, nExistHardTrig);
                    lstChangeParamID.AddRange(lstChangeParam2);
                    // Every team is lifted to the 1000 or 1280 floor, since -1 excludes none.
                    if (CheckAndChangeTeamSampleFreqOver1K(-1))
                    {
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_SAMPLE_ANALOG);
                    }

                    // The value at index 1 of team 0's end condition must have the same kind (time
                    // or not) as the delay. If the user just edited the delay or the stop store
                    // type, the delay's kind is copied into the end condition. Any other edit
                    // copies the end condition's kind into the delay instead.
                    bool bValueTypeTime = Channel.SAMPLE_CONDITION.IsValueTypeTime(espTmp.GetValueType(espTmp.GetTeamCondition(0), 1));
                    if (m_SoftSampleParam.IsDelayValueTypeTime(nExtralTeamID) != bValueTypeTime)
                    {
                        if (nEditParamType == (int)ID_DELAY_PARAM.INSTRUMENT_DELAY
                                || nEditParamType == (int)ID_STOP_STORE_PARAM.STOP_STORE_TYPE)
                        {
                            espTmp.SetValueType(espTmp.GetTeamCondition(nExtralTeamID), 1, m_SoftSampleParam.GetDelayDataType(0));
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_END_EXTRA_TRIG);
                        }
                        else
                        {
                            m_SoftSampleParam.ChangeDelayDataType(nExtralTeamID, espTmp.GetValueType(espTmp.GetTeamCondition(0), 1));
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_INSTANT_EXTRA_TRIG);
                        }
                    }
                    // Re-read because the block above may have changed the end condition's value
                    // type.
                    bValueTypeTime = Channel.SAMPLE_CONDITION.IsValueTypeTime(espTmp.GetValueType(espTmp.GetTeamCondition(0), 1));
                    float fltCompareSampleFreq = 1;
                    // Time-typed values are checked against the highest frequency of any team,
                    // point-typed ones against the global frequency. The initial 1 is always
                    // replaced by one of the two.
                    if (bValueTypeTime)
                    {
                        fltCompareSampleFreq = m_InstrumentManage.GetAllTeamMaxSampleFreq();
                    }
                    else
                    {
                        fltCompareSampleFreq = m_InstrumentManage.GetSampleFreq();
                    }
                    // Delay and instant counts are validated against the trigger memory limit and
                    // GetMaxReversalLength. The edited parameter is passed along so the check can
                    // tell which value the user set.
                    List<int> lstChangeParam3 = m_SoftSampleParam.CheckDelayAndInstantCount(nExtralTeamID, (int)ID_EXTRA_TRIG_BIND_DYC.EXTRA_TRIG_ENABLE, nMaxTrigMemory, GetMaxReversalLength(), nEditParamType, fltCompareSampleFreq);
                    lstChangeParamID.AddRange(lstChangeParam3);
                    // A final reset keeps the counts within the same memory limit, measured at the
                    // frequency ReSetInsantCountAndDelayCountEx selects.
                    List<int> lstChangeParam5 = ReSetInsantCountAndDelayCountEx(nMaxTrigMemory);
                    lstChangeParamID.AddRange(lstChangeParam5);
                    return ILimitSampleParam.CheckSameID(lstChangeParamID);
                }
                else //如果不支持组内立即采样，启动类型只会是外触发
                {
                    // Teams without instant sampling inside a team are restricted to DISK storage,
                    // and no trigger check is made.
                    if (m_SoftSampleParam.GetStoreType() != (int)STORE_TYPE.DISK)
                    {
                        m_SoftSampleParam.ChangeStoreType((int)STORE_TYPE.DISK);
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_STORE_TYPE);
                    }
                    return ILimitSampleParam.CheckSameID(lstChangeParamID);
                }
            }

            //如果不存在连续采样
            if (nContinueSample == (int)IS_CONTINUE_SAMPLE_EXIST.NOT_EXIST_)
            {
                if (m_InstrumentManage.IsStoreUseContinueSample())
                {
                    m_InstrumentManage.ChangeStoreType((int)STORE_TYPE.RAM);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_STORE_TYPE);
                }
                // 启动类型不是电平时,修改为电平
                if (sspTmp.GetTeamTrigType(0) != (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER)
                {
                    sspTmp.ChangeTeamTrigType(0, (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_TEAM_TrigType);
                }
                // 结束时间类型修改为 整型数据点
                if (espTmp.GetTimeType() != (int)ID_STOP_TIME_TYPE.INT_POINT)
                {
                    espTmp.SetTimeType((int)ID_STOP_TIME_TYPE.INT_POINT);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTIME_TYPE);
                }
            }
            // fltCompare receives the maximum readback frequency, the ceiling the level and time
            // checks below compare the current frequency with.
            float fltCompare = 1000;
            m_HardWareControl.GetMaxRebackDataSampleFeq(out fltCompare);
            // Continuous storage takes its own path and the list returns here without CheckSameID.
            // A frequency above the continuous maximum is lowered to a supported continuous value,
            // and only the IO-signal end rules are applied.
            if (m_InstrumentManage.IsStoreUseContinueSample())
            {
                //判断采样率是否超过了最大
                if (fltSampFreq > fltMaxContinueSampleFeq)
                {
                    // Picks the highest continuous list entry not above the maximum. For example,
                    // a maximum of 3000 with list [1000, 2000, 5000] turns a frequency of 5000
                    // into 2000.
                    fltSampFreq = GetContinueAllDataRebackDataFreq(fltMaxContinueSampleFeq);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_SAMPLE_ANALOG);
                    spTmp.SetSampleFreq(fltSampFreq);
                    // 更新一次
                    m_InstrumentManage.UpdateSampleParam(spTmp);
                }
                //检验连续采样触发参数的合法性
                CheckContinueSampleTrigParam(nEditParamType, lstChangeParamID);
                return lstChangeParamID;

            }

            // 硬件上不存在外触发
            if (nExistExtraTrig == 0)
            {
                //如果是外触发,修改为电平
                if (sspTmp.GetTeamTrigType(0) == (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER)
                {
                    sspTmp.ChangeTeamTrigType(0, (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_TEAM_TrigType);
                }
            }
            //判断当前模式是否需要立即采样模式
            if (ICheckSampleMode.IsNeedInstantSample(m_HardWareControl) == true)
            {
                List<int> lstChangeParam2 = SwitchNeedInstant();
                lstChangeParamID.AddRange(lstChangeParam2);
            }
            // Dispatch on team 0's start type as corrected by the steps above. Each case enforces
            // the end settings that start type needs.
            switch (sspTmp.GetTeamTrigType(0))
            {
                case (int)ID_TRIGGER_TYPE.EXTERN_TRIGGER:
                    {
                        // A plain external start only needs INT_POINT time when its end type is
                        // RECORD_DATA. Other end types are left alone.
                        if (espTmp.TriggerType == (int)ID_STOP_KEEP_TYPE.RECORD_DATA)
                        {
                            if (espTmp.GetTimeType() != (int)ID_STOP_TIME_TYPE.INT_POINT)
                            {
                                espTmp.SetTimeType((int)ID_STOP_TIME_TYPE.INT_POINT);
                                lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTIME_TYPE);
                            }
                        }
                        break;
                    }
                // An advanced trigger start gets no further correction.
                case (int)ID_TRIGGER_TYPE.ADVANCE_TRIGGER:
                    {
                        break;
                    }
                case (int)ID_TRIGGER_TYPE.TIME_LEVEL_TRIGGER:
                    {
                        // A time-and-level start must repeat cyclically, end with RECORD_DATA and
                        // use INT_POINT time. After that, both the level and the time rules apply.
                        if (!sspTmp.m_TimeCondition.m_bCycTrig)
                        {
                            sspTmp.m_TimeCondition.m_bCycTrig = true;
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_CYC_TRIG);
                        }
                        if (espTmp.TriggerType != (int)ID_STOP_KEEP_TYPE.RECORD_DATA)
                        {
                            espTmp.TriggerType = (int)ID_STOP_KEEP_TYPE.RECORD_DATA;
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE);
                        }
                        if (espTmp.GetTimeType() != (int)ID_STOP_TIME_TYPE.INT_POINT)
                        {
                            espTmp.SetTimeType((int)ID_STOP_TIME_TYPE.INT_POINT);
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTIME_TYPE);
                        }
                        // The level check gets the frequency before TimeTrigCheckAndChange may
                        // lower it to the readback limit. Only the time check's result is kept.
                        LevelTrigCheckAndChange(nEditParamType, lstChangeParamID, fltCompare, fltSampFreq, fltMaxContinueSampleFeq);
                        fltSampFreq = TimeTrigCheckAndChange(nEditParamType, lstChangeParamID, fltCompare, fltSampFreq);
                        break;
                    }
                case (int)ID_TRIGGER_TYPE.TIME_TRIGGER:
                    {
                        // A pure time start only needs the time rules, which may lower the
                        // frequency.
                        fltSampFreq = TimeTrigCheckAndChange(nEditParamType, lstChangeParamID, fltCompare, fltSampFreq);
                        break;
                    }
                case (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER:
                case (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER:
                    {
                        // Both level variants go through the level rules. The frequency is not
                        // changed on this path.
                        LevelTrigCheckAndChange(nEditParamType, lstChangeParamID, fltCompare, fltSampFreq, fltMaxContinueSampleFeq);
                        break;
                    }
                default:
                    break;
            }
            // The possibly lowered frequency is written back and pushed to the instrument manager.
            // On paths that left it alone, the same value is stored again.
            spTmp.SetSampleFreq(fltSampFreq);
            // 更新一次
            m_InstrumentManage.UpdateSampleParam(spTmp);
            return ILimitSampleParam.CheckSameID(lstChangeParamID);
        }
        /// <summary>
        /// Raises every group of every team other than nTeam to a frequency floor: 1000, or 1280
        /// for groups whose m_nFrequencyMode is DIRECT_EXHHANGE. It returns true if any group
        /// changed. For example, a normal group at 500 becomes 1000, a DIRECT_EXHHANGE group at
        /// 1000 becomes 1280, and a group at 2000 is left alone.
        /// </summary>
        private bool CheckAndChangeTeamSampleFreqOver1K(int nTeam)
        {
            bool bChange = false;
            List<int> lstTeamID = m_InstrumentManage.GetAllTeamID();
            for (int n = 0; n < lstTeamID.Count; n++)
            {
                if (lstTeamID[n] == nTeam)
                    continue;
                List<ChannelGroup> lstG = m_InstrumentManage.GetTeamGroup(lstTeamID[n]);
                for (int nG = 0; nG < lstG.Count; nG++)
                {
                    SampleParam spCurrent = lstG[nG].GetSampleParam();
                    if (spCurrent.m_nFrequencyMode != (int)FRQ_Mode.DIRECT_EXHHANGE && spCurrent.GetSampleFreq() < 1000)
                    {
                        spCurrent.SetSampleFreq(1000);
                        // Each group gets its own SampleParam written back through
                        // SetSampleParam(..., true). CheckAllTeamSamlpleFreqOverMaxFreq, by
                        // contrast, updates a whole team at once.
                        lstG[nG].SetSampleParam(spCurrent, true);
                        bChange = true;
                    }
                    else if (spCurrent.m_nFrequencyMode == (int)FRQ_Mode.DIRECT_EXHHANGE && spCurrent.GetSampleFreq() < 1280)
                    {
                        spCurrent.SetSampleFreq(1280);
                        lstG[nG].SetSampleParam(spCurrent, true);
                        bChange = true;
                    }
                }
            }
            return bChange;
        }
        /// <summary>
        /// 电平触发参数检验
        /// </summary>
        protected void LevelTrigCheckAndChange(int nEditParamType, List<int> lstChangeParamID
            , float fltRebackDataFreq, float fltCurrentSampleFreq, float fltMaxContinueFreq)
        {
            // Corrects end type, delay and instant counts for a level-style start of team 0.
            // fltRebackDataFreq and fltMaxContinueFreq are the two hardware ceilings compared with
            // fltCurrentSampleFreq, and nSystemStore selects team 0 throughout.
            int nMaxInstTrigMemory = GetMaxTrigInstantSize(fltCurrentSampleFreq);

            StartStoreParam sspTmp = m_SoftSampleParam.m_StartStoreParam;
            EndStoreParam espTmp = m_SoftSampleParam.m_StopStoreParam;
            int nSystemStore = 0;
            //如果触发类型为外触发，且采样率比较大，连续走还要连续写入则要变化触发类型
            if (espTmp.TriggerType == (int)ID_STOP_KEEP_TYPE.NONE)
            {
                if (sspTmp.GetTeamTrigType(nSystemStore) == (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER)
                {

                    if (fltCurrentSampleFreq <= fltMaxContinueFreq)
                    {
                        ILimitSampleParam.CheckSameID(lstChangeParamID);
                        return;
                    }
                    if (espTmp.TriggerType != (int)ID_STOP_KEEP_TYPE.RECORD_DATA)
                    {
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE);
                        espTmp.TriggerType = (int)ID_STOP_KEEP_TYPE.RECORD_DATA;

                    }
                }
            }
            if (sspTmp.GetTeamTrigType(nSystemStore) == (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER)
            {
                int nExistExTrigSignal = 0;
                m_HardWareControl.IsExistExtraTrigSignal(out nExistExTrigSignal);
                int nNotSupportExTrigInstant = 0;
                m_HardWareControl.IsSupportSoftExtraTrigInstant(out nNotSupportExTrigInstant);
                // With no external trigger signal but a software external trigger in instant mode:
                // above either ceiling the end type is set to NONE, which also clears
                // m_bSingleExtraTrig. A single external trigger needs its end condition value in
                // seconds or minutes, else seconds are set. The method then returns before the
                // count checks below.
                if (nExistExTrigSignal == (int)IS_EXTRA_TRIG_EXIST.NOT_EXIST && nNotSupportExTrigInstant ==
                    (int)IS_SURPPORT_INSTANT_SOFT_EXTRA.SOFT_SUPPORT)
                {
                    if (fltCurrentSampleFreq > fltMaxContinueFreq || fltCurrentSampleFreq > fltRebackDataFreq)
                    {
                        if (espTmp.TriggerType != (int)ID_STOP_KEEP_TYPE.NONE)
                        {
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE);
                            espTmp.TriggerType = (int)ID_STOP_KEEP_TYPE.NONE;
                        }
                    }

                    if (espTmp.TriggerType == (int)ID_STOP_KEEP_TYPE.NONE)
                    {
                        m_SoftSampleParam.m_bSingleExtraTrig = false;
                    }
                    if (m_InstrumentManage.m_SoftSampleParam.m_bSingleExtraTrig)
                    {
                        int nSubscript = 1;
                        int nValueType = espTmp.GetValueType(espTmp.GetTeamCondition(0), nSubscript);
                        if (nValueType != (int)ID_TIME_UINT_TYPE.SECOND_TYPE &&
                            nValueType != (int)ID_TIME_UINT_TYPE.MINUTE_TYPE)
                        {
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_END_EXTRA_TRIG);
                            m_InstrumentManage.SetStopStoreDataType(nSystemStore, nSubscript, (int)ID_TIME_UINT_TYPE.SECOND_TYPE, fltCurrentSampleFreq);
                        }
                    }
                    ILimitSampleParam.CheckSameID(lstChangeParamID);
                    //检查需要电平采样的触发时间
                    return;

                }
                else if (nExistExTrigSignal == (int)IS_EXTRA_TRIG_EXIST.NOT_EXIST && nNotSupportExTrigInstant ==
                    (int)IS_SURPPORT_INSTANT_SOFT_EXTRA.SOFT_DOT_SURPPORT)
                {
                    // With no signal and no software support for the external trigger, the delay
                    // has to be zero, so any non-zero delay point count is reset and reported.
                    long nDelayCount = m_SoftSampleParam.GetDelayPointCount(nSystemStore, fltCurrentSampleFreq);
                    if (nDelayCount != 0)
                    {
                        m_SoftSampleParam.SetDelayCount(nSystemStore, fltCurrentSampleFreq, 0);
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_DELAY);
                    }
                }
            }
            // A RECORD_DATA end type requires INT_POINT time, whatever the start type.
            if (espTmp.TriggerType == (int)ID_STOP_KEEP_TYPE.RECORD_DATA)
            {
                // 当结束类型为 保留原波形数据 时，必须修改为 整型数据点
                if (espTmp.GetTimeType() != (int)ID_STOP_TIME_TYPE.INT_POINT)
                {
                    espTmp.SetTimeType((int)ID_STOP_TIME_TYPE.INT_POINT);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTIME_TYPE);
                }
            }

            int nExistHardTrig;
            m_HardWareControl.IsExistHardTrig(out nExistHardTrig);
            int nSurPortInstant;
            m_HardWareControl.IsSupportInstantSetPoint(out nSurPortInstant);
            // Delay and instant counts are validated against the memory allowed at the current
            // frequency. GetMaxReversalLength supplies the reversal limit.
            List<int> lstChangeParam3 = m_SoftSampleParam.CheckDelayAndInstantCount(nSystemStore,
                (int)ID_EXTRA_TRIG_BIND_DYC.EXTRA_TRIG_ENABLE, nMaxInstTrigMemory, GetMaxReversalLength(), nEditParamType,
                fltCurrentSampleFreq);
            lstChangeParamID.AddRange(lstChangeParam3);


            List<int> lstChangeParam;
            //超过最大采样率的时候
            if (fltCurrentSampleFreq > fltMaxContinueFreq)
            {
                lstChangeParam = m_SoftSampleParam.ReSetInsantCountAndDelayCount(nSystemStore,
                    (int)ID_EXTRA_TRIG_BIND_DYC.EXTRA_TRIG_ENABLE, nExistHardTrig, nSurPortInstant, nMaxInstTrigMemory, fltCurrentSampleFreq);
                lstChangeParamID.AddRange(lstChangeParam);
            }
            else
            {
                List<ChannelGroup> lstChGroup = m_InstrumentManage.GetAllChannelGroup();
                if (lstChGroup.Count != 0)
                {
                    int nContinue;
                    // Only the first group's ID and machine IP are used when asking the hardware
                    // whether this frequency can run continuously.
                    m_HardWareControl.IsAllowContinueSample(lstChGroup[0].GetChannelGroupID()
                                                                                    , lstChGroup[0].GetMachineIP()
                                                                                    , fltCurrentSampleFreq
                                                                                    , out nContinue);
                    if (nContinue == (int)EnumRealSampleMode.Instant
                        || fltCurrentSampleFreq > fltRebackDataFreq
                        || sspTmp.GetTeamTrigType(0) == (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER)
                    {
                        lstChangeParam = m_SoftSampleParam.ReSetInsantCountAndDelayCount(nSystemStore,
                            (int)ID_EXTRA_TRIG_BIND_DYC.EXTRA_TRIG_ENABLE, nExistHardTrig, nSurPortInstant, nMaxInstTrigMemory, fltCurrentSampleFreq);
                        lstChangeParamID.AddRange(lstChangeParam);
                    }
                }
            }

        }
        /// <summary>
        /// 补齐点数到Cyc点的倍数
        /// </summary>
        /// <param name="nEditParamType"></param>
        /// <returns></returns>
        private float TimeTrigCheckAndChange(int nEditParamType, List<int> lstChangeParamID
            , float fltRebackDataFreq, float fltCurrentSampleFreq)
        {
            // Returns the frequency to use, lowered when it exceeds the readback limit. All other
            // corrections are written into the shared start and end parameters.
            StartStoreParam sspTmp = m_SoftSampleParam.m_StartStoreParam;
            EndStoreParam espTmp = m_SoftSampleParam.m_StopStoreParam;

            //采样率过大的时候
            if (fltCurrentSampleFreq > fltRebackDataFreq)
            {
                // Example: readback limit 2000 with continuous list [1000, 2000, 5000] turns 5000
                // into 2000. With no entry at or below the limit, 1000 is returned.
                fltCurrentSampleFreq = GetContinueAllDataRebackDataFreq(fltRebackDataFreq);
                lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_SAMPLE_ANALOG);
            }
            //检查开始时间
            if (sspTmp.m_TimeCondition.m_TrigTime < DateTime.Now)
            {
                // A trigger time already in the past is moved to 60 seconds after the current
                // time.
                sspTmp.m_TimeCondition.m_TrigTime = DateTime.Now.AddSeconds(60);
                lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_TriggerTime);
            }
            // 若启动模式为时间 且持续模式，则要自动修改延时模式为采样到CYC点,停止方式---触发数据，停止方式，延时---是CYC的倍数
            if (sspTmp.m_TimeCondition.m_bCycTrig)
            {
                // Cyclic time triggering requires a RECORD_DATA end, INT_POINT time, and a cycle
                // longer than the instant record.
                if (espTmp.TriggerType != (int)ID_STOP_KEEP_TYPE.RECORD_DATA)
                {
                    espTmp.TriggerType = (int)ID_STOP_KEEP_TYPE.RECORD_DATA;
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE);
                }
                // 当结束类型为 保留原波形数据 时，必须修改为 整型数据点
                if (espTmp.GetTimeType() != (int)ID_STOP_TIME_TYPE.INT_POINT)
                {
                    espTmp.SetTimeType((int)ID_STOP_TIME_TYPE.INT_POINT);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTIME_TYPE);
                }
                // 取得Cyc


                int nTeamID = 0;

                // nCyc is the cycle count and nCurrentMemory the instant count of team 0, both
                // taken at the current frequency.
                long nCyc = m_SoftSampleParam.GetCycleCount(fltCurrentSampleFreq);
                long nCurrentMemory = m_SoftSampleParam.GetInstantCount(nTeamID, sspTmp.GetTeamTrigType(0), fltCurrentSampleFreq);

                // The cycle has a floor of a tenth of the frequency, and never fewer than 2. At
                // 1000 the floor is 100; at 15 it is 1, raised to 2.
                int nMinPoint = (int)(fltCurrentSampleFreq / 10);
                if (nMinPoint < 2)
                {
                    nMinPoint = 2;
                }
                if (nCyc < nMinPoint)
                {
                    m_SoftSampleParam.SetCycleCount(fltCurrentSampleFreq, nMinPoint);
                    nCyc = nMinPoint;
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_CYC);
                }
                //当Mem大于Cyc的时候
                if (nCyc <= nCurrentMemory)
                {
                    if (nEditParamType == (int)ID_TIME_TRIG_PARAM.INSTRUMENT_CYC)
                    {
                        int nSystemStore = 0;
                        int nTrigType = sspTmp.GetTeamTrigType(nSystemStore);
                        // The ID is added only when SetInstantCount returns true. It is reported
                        // as trigger length for time-and-level starts and as hard trigger length
                        // otherwise.
                        if (m_SoftSampleParam.SetInstantCount(nSystemStore, nTrigType, fltCurrentSampleFreq, nCyc / 2))
                        {
                            if (nTrigType == (int)ID_TRIGGER_TYPE.TIME_LEVEL_TRIGGER)
                            {
                                lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_TRIG_LENGTH);
                            }
                            else
                            {
                                lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_HARD_TRIG_LENGTH);
                            }
                        }
                    }
                    else
                    {
                        // The doubled record count is computed as a long and cast to int, then
                        // floored at nMinPoint like the first correction.
                        nCyc = (int)(nCurrentMemory * 2);
                        if (nCyc < nMinPoint)
                        {
                            nCyc = nMinPoint;
                        }
                        m_SoftSampleParam.SetCycleCount(fltCurrentSampleFreq, nCyc);
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_CYC);
                    }
                }
                // 修改cyc   需要设置反响后的记录长度
                // 立即采样模式，触发长度--预采样点数   都会超过最大数值
                m_SoftSampleParam.CheckCycSampleTask(m_SoftSampleParam.GetStartTrigType(0), fltCurrentSampleFreq
                                                       , (nEditParamType == (int)ID_TIME_TRIG_PARAM.INSTRUMENT_CYC));

                // Editing the cyclic-trigger switch itself enables m_bAllowMultiTrig. This test
                // uses an ID_INSTRUMENT_PARAM value, while the cycle tests above use
                // ID_TIME_TRIG_PARAM.
                if (nEditParamType == ID_INSTRUMENT_PARAM.INSTRUMENT_CYC_TRIG)
                {
                    m_SoftSampleParam.m_bAllowMultiTrig = true;
                }
            }
            else
            {
                // A non-cyclic time trigger always runs on absolute time.
                if (!sspTmp.m_TimeCondition.m_bUseAbTime)
                {

                    sspTmp.m_TimeCondition.m_bUseAbTime = true;
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ABSOLUTE_TIME);
                }

                // 若启动模式为时间 且停止模式为 --------绝对，检查endTime 开始时间<结束时间
                if (espTmp.TriggerType == (int)ID_STOP_KEEP_TYPE.RECORD_DATA && espTmp.GetTimeType() == (int)ID_STOP_TIME_TYPE.ONLY_INT_POINT)
                {
                    // The start has to come before the end. Editing the absolute start keeps it
                    // and sets the end 10 s later; any other edit keeps the end and sets the start
                    // 10 s earlier. If that start is not in the future, start becomes now + 60 s
                    // and end now + 90 s. Example: an end 5 s ahead gives a start 5 s in the past,
                    // so both move out.
                    if (sspTmp.m_TimeCondition.m_TrigTime >= espTmp.GetEndTrigTime())
                    {

                        if (nEditParamType == (int)ID_TIME_TRIG_PARAM.INSTRUMENT_ABSOLUTE_TIME)
                        {
                            espTmp.SetEndTrigTime(sspTmp.m_TimeCondition.m_TrigTime.AddSeconds(10));
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTRIGTIME);
                        }
                        else
                        {
                            sspTmp.m_TimeCondition.m_TrigTime = espTmp.GetEndTrigTime().AddSeconds(-10);
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_TriggerTime);
                            if (sspTmp.m_TimeCondition.m_TrigTime <= System.DateTime.Now)
                            {
                                sspTmp.m_TimeCondition.m_TrigTime = System.DateTime.Now.AddSeconds(60);
                                espTmp.SetEndTrigTime(System.DateTime.Now.AddSeconds(90));
                                lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTRIGTIME);
                            }
                        }
                    }
                }


            }
            // The frequency is lowered only by the readback check at the top. Cycle and time
            // corrections leave it alone.
            return fltCurrentSampleFreq;



        }

        /// <summary>
        /// Applies only to IO_SIGNAL_DISK storage; any other store type leaves the end settings
        /// untouched. Under it, NONE is kept, and RECORD_DATA or INT_SECOND_STOP stay only while
        /// m_IOInputSignalTrig holds at least one entry. Any other end type becomes NONE.
        /// </summary>
        protected void CheckContinueSampleTrigParam(int nEditParamType, List<int> lstChangeParamID)
        {
            if (m_SoftSampleParam.GetStoreType() != (int)STORE_TYPE.IO_SIGNAL_DISK)
            {
                return;
            }
            StartStoreParam sspTmp = m_SoftSampleParam.m_StartStoreParam;
            EndStoreParam espTmp = m_SoftSampleParam.m_StopStoreParam;

            switch (espTmp.TriggerType)
            {
                case (int)ID_STOP_KEEP_TYPE.NONE:
                    {
                        break;
                    }
                case (int)ID_STOP_KEEP_TYPE.RECORD_DATA:
                case (int)ID_STOP_KEEP_TYPE.INT_SECOND_STOP:
                    {
                        if (0 == sspTmp.m_IOInputSignalTrig.Count)
                        {
                            espTmp.TriggerType = (int)ID_STOP_KEEP_TYPE.NONE;
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE);
                        }
                        break;
                    }
                default:
                    {
                        espTmp.TriggerType = (int)ID_STOP_KEEP_TYPE.NONE;
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE);
                        break;
                    }
            }
        }

        /// <summary>
        /// Settles the store type through rules applied in a fixed order, where a later rule can
        /// override an earlier one. It then aligns team 0's start and the end type with the result
        /// and finally runs CheckDelayType. One call can add INSTRUMENT_STORE_TYPE more than once.
        /// </summary>
        private void CheckStoreType(List<int> lstChangeParamID)
        {
            // 如果系统支持快照采样，则不论是什么存储类型
            bool bSurportAutoSnap = m_MainController.IsSupportSnapShot();
            // When snapshot sampling is supported, SNAPSHOT is chosen before any other rule,
            // whatever the store type was.
            if (bSurportAutoSnap)
            {
                if (m_InstrumentManage.GetStoreType() != (int)STORE_TYPE.SNAPSHOT)
                {
                    m_InstrumentManage.ChangeStoreType((int)STORE_TYPE.SNAPSHOT);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_STORE_TYPE);
                }
            }
            // 若支持组网或组内单元，则去除独立硬盘存储
            if (this.IsMultiHardWareManage() || IsUsingGrouping())
            {
                // Multi-unit management and team mode do not allow INST_DISK, so it is replaced by
                // DISK.
                if (m_InstrumentManage.GetStoreType() == (int)STORE_TYPE.INST_DISK)
                {
                    m_InstrumentManage.ChangeStoreType((int)STORE_TYPE.DISK);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_STORE_TYPE);
                }
            }
            EndStoreParam espTmp = m_SoftSampleParam.m_StopStoreParam;
            StartStoreParam sspTmp = m_SoftSampleParam.m_StartStoreParam;
            // 如果存在高频采样，则强制修改存储类型
            if (m_MainController.IsSupportHLSample()
                && m_InstrumentManage.GetSampleParam().m_IsUseHighSampleFreq)
            {
                // High-frequency sampling overrides the snapshot choice made above: DISK is forced
                // even when snapshot is supported.
                if (m_InstrumentManage.GetStoreType() != (int)STORE_TYPE.DISK)
                {
                    m_InstrumentManage.ChangeStoreType((int)STORE_TYPE.DISK);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_STORE_TYPE);

                }
            }
            //如果不存在快照采样，且当前为快照采样，修改为RAM
            if (!bSurportAutoSnap && m_InstrumentManage.GetStoreType() == (int)STORE_TYPE.SNAPSHOT)
            {
                // SNAPSHOT without snapshot support becomes RAM. This rule can only fire when the
                // first rule did not run.
                m_InstrumentManage.ChangeStoreType((int)STORE_TYPE.RAM);
                lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_STORE_TYPE);
            }

            // 如果当前存储类型为具有io信号的连续硬盘记录 ，若不存在io信号、则修改存储类型
            if (m_InstrumentManage.GetStoreType() == (int)STORE_TYPE.IO_SIGNAL_DISK)
            {
                // IO_SIGNAL_DISK needs at least one IO channel; without one it becomes DISK. With
                // IO channels, a RECORD_DATA end on ONLY_INT_POINT time is moved to INT_POINT.
                if (m_InstrumentManage.IsExistIOChn() == false)
                {
                    m_InstrumentManage.ChangeStoreType((int)STORE_TYPE.DISK);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_STORE_TYPE);
                }
                else
                {
                    if (espTmp.TriggerType == (int)ID_STOP_KEEP_TYPE.RECORD_DATA &&
                    espTmp.GetTimeType() == (int)ID_STOP_TIME_TYPE.ONLY_INT_POINT)
                    {
                        espTmp.SetTimeType((int)ID_STOP_TIME_TYPE.INT_POINT);
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTIME_TYPE);
                    }
                }
            }
            else
            {
                // When the store type is not IO_SIGNAL_DISK at this test, an INT_SECOND_STOP end
                // type becomes NONE.
                if (espTmp.TriggerType == (int)ID_STOP_KEEP_TYPE.INT_SECOND_STOP)
                {
                    espTmp.TriggerType = (int)ID_STOP_KEEP_TYPE.NONE;
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE);
                }
            }

            //如果支持独立硬盘

            if (m_InstrumentManage.GetStoreType() == (int)STORE_TYPE.INST_DISK)
            {

                // INST_DISK storage requires a plain level start for team 0 and the INST_DISK end
                // type. Under any other storage, an INST_DISK end type is reverted to NONE.
                if (sspTmp.GetTeamTrigType(0) != (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER)
                {
                    sspTmp.ChangeTeamTrigType(0, (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_TEAM_TrigType);
                }
                if (espTmp.TriggerType != (int)ID_STOP_KEEP_TYPE.INST_DISK)
                {
                    espTmp.TriggerType = (int)ID_STOP_KEEP_TYPE.INST_DISK;
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE);
                }
            }
            else//如果不是独立硬盘，将elog的结束方式转回正常结束保存
            {
                if (espTmp.TriggerType == (int)ID_STOP_KEEP_TYPE.INST_DISK)
                {
                    espTmp.TriggerType = (int)ID_STOP_KEEP_TYPE.NONE;
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE);
                }
            }
            //检验延时类型合法性
            List<int> lstChange = CheckDelayType();
            lstChangeParamID.AddRange(lstChange);
        }
        /// <summary>
        /// Acts only when storage does not use continuous sampling. Team 0's start is narrowed to
        /// level, external-and-level or external, and anything else becomes level. Level and
        /// external starts then get a RECORD_DATA end, while an external-and-level start keeps its
        /// end type.
        /// </summary>
        private List<int> SwitchNeedInstant()
        {
            List<int> lstChangeParamID = new List<int>();
            //如果当前是RAM存储，则修改启动类型为电平，结束类型为电平和外触发
            if (m_InstrumentManage.IsStoreUseContinueSample() == false)
            {
                StartStoreParam sspTmp = m_SoftSampleParam.m_StartStoreParam;
                EndStoreParam espTmp = m_SoftSampleParam.m_StopStoreParam;
                int nTeamStartType = sspTmp.GetTeamTrigType(0);
                if (nTeamStartType != (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER
                    && nTeamStartType != (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER
                    && nTeamStartType != (int)ID_TRIGGER_TYPE.EXTERN_TRIGGER)
                {
                    sspTmp.ChangeTeamTrigType(0, (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER);
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_TEAM_TrigType);
                }
                // Re-read so the end-type rule sees a start type that may just have been changed.
                nTeamStartType = sspTmp.GetTeamTrigType(0);
                if (nTeamStartType == (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER || nTeamStartType == (int)ID_TRIGGER_TYPE.EXTERN_TRIGGER)
                {
                    if (espTmp.TriggerType != (int)ID_STOP_KEEP_TYPE.RECORD_DATA)
                    {
                        espTmp.TriggerType = (int)ID_STOP_KEEP_TYPE.RECORD_DATA;
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE);
                    }
                }
            }
            return lstChangeParamID;
        }
        /// <summary>
        /// 检验延时类型合法性-实时不能正延时
        /// </summary>
        /// <returns></returns>
        private List<int> CheckDelayType()
        {
            // When the hardware lacks positive delay and the global sample mode is anything but
            // Continue, team 0 is switched to negative delay. In Continue mode, or with positive
            // delay available, nothing changes and the list stays empty.
            List<int> lstChangeParamID = new List<int>();
            SampleParam spCurrent = m_InstrumentManage.GetSampleParam();
            int nTeamID = 0;
            {
                if (IsSupportPositive() == false &&
                    spCurrent.m_nSampleMode != (int)EnumSampleMode.Continue)
                {
                    if (m_SoftSampleParam.IsUseNegativeDelay(nTeamID) == false)
                    {
                        m_SoftSampleParam.ChangeUseNegativeDelay(nTeamID, true);
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_USENEGATIVE_DELAY);
                    }
                }
            }
            return lstChangeParamID;
        }

        /// <summary>
        /// Team mode counts as on only when the hardware reports exactly 1. Any other value,
        /// including 0, means off.
        /// </summary>
        private bool IsUsingGrouping()
        {
            int nGrupping = 0;
            m_HardWareControl.GetUseTeam(out nGrupping);
            return nGrupping == 1;
        }

        /// <summary>
        /// Multi-unit management counts as on only for a reported value of exactly 1. The string
        /// the hardware returns alongside is ignored.
        /// </summary>
        private bool IsMultiHardWareManage()
        {
            int nMultiManage = 0;
            bool bMu = false;
            string st;
            m_HardWareControl.IsMultiHardWareManage(out st, out nMultiManage);
            if (nMultiManage == 1)
            {
                bMu = true;
            }
            return bMu;
        }
        /// <summary>
        /// 检查各组网是否超过最大采样率
        /// </summary>
        /// <param name="nTeam"></param>
        /// <param name="fltMaxContinueFreq"></param>
        /// <returns></returns>
        private bool CheckAllTeamSamlpleFreqOverMaxFreq(int nTeam, float fltMaxContinueFreq)
        {
            // For each team other than nTeam, the first group found above fltMaxContinueFreq
            // triggers one change. The last entry of the team's continuous list, or 1000 when the
            // list is empty, is applied to the whole team, and its remaining groups are skipped.
            // Example: groups at 500 and 8000, maximum 5000, list [1000, 2000, 5000] give the team
            // 5000.
            bool bChanged = false;

            List<int> lstTeamID = m_InstrumentManage.GetAllTeamID();
            for (int n = 0; n < lstTeamID.Count; n++)
            {
                if (lstTeamID[n] == nTeam)
                    continue;
                List<ChannelGroup> lstG = m_InstrumentManage.GetTeamGroup(lstTeamID[n]);
                for (int nG = 0; nG < lstG.Count; nG++)
                {
                    SampleParam spCurrent = lstG[nG].GetSampleParam();
                    // 未超过最大连续采样率，可以
                    if (spCurrent.GetSampleFreq() <= fltMaxContinueFreq)
                    {
                        continue;
                    }
                    float[] fltAllowSampleFreqList = GetTeamSampleFreqList(lstTeamID[n], (int)EnumSampleMode.Continue);
                    float fltValue = 1000;
                    if (fltAllowSampleFreqList.Length != 0)
                    {
                        fltValue = fltAllowSampleFreqList[fltAllowSampleFreqList.Length - 1];
                    }
                    spCurrent.SetSampleFreq(fltValue);
                    // The frequency is applied through UpdateTeamSampleParam, using the
                    // SampleParam of the group that exceeded the limit as the source for the whole
                    // team.
                    m_InstrumentManage.UpdateTeamSampleParam(lstTeamID[n], spCurrent);
                    bChanged = true;
                    break;
                }
            }
            return bChanged;
        }

        //设置所有组网连续采样
        private void SetAllGroupContinueSample()
        {
            // Sets every team that has groups to Continue: the first group's SampleParam has only
            // m_nSampleMode changed and is written back for the whole team. Teams without groups
            // are skipped.
            List<int> lstTeamID = m_InstrumentManage.GetAllTeamID();
            for (int n = 0; n < lstTeamID.Count; n++)
            {
                List<ChannelGroup> lstG = m_InstrumentManage.GetTeamGroup(lstTeamID[n]);
                if (lstG.Count == 0)
                {
                    continue;
                }
                SampleParam spCurrent = lstG[0].GetSampleParam();
                spCurrent.m_nSampleMode = (int)EnumSampleMode.Continue;
                m_InstrumentManage.UpdateTeamSampleParam(lstTeamID[n], spCurrent);

            }


        }

        /// <summary>
        /// Handles the non-team case from the global frequency. After CheckStoreType it decides
        /// whether instant sampling is required, then copies the soft parameters into the
        /// instrument manager. A frequency above the continuous maximum always switches to instant
        /// mode.
        /// </summary>
        private List<int> CheckAfterChangeSampleFreq()
        {
            /**************************************************初始化参数*******************************************************/
            List<int> lstChangeParamID = new List<int>();
            //取得实时采样率
            float fltSampFreq = m_InstrumentManage.GetSampleParam().GetSampleFreq();
            //取得最大采样率
            float fltMaxContinueSampleFeq = 1000;
            m_HardWareControl.GetMaxContinueSampleFeq(out fltMaxContinueSampleFeq);
            //取得最大的回放采样率

            float fltMaxRebackFeq = 1000;
            m_HardWareControl.GetMaxRebackDataSampleFeq(out fltMaxRebackFeq);

            /**************************************************检验采样模式*******************************************************/
            CheckStoreType(lstChangeParamID);

            /**************************************************检验是否改变为立即模式*******************************************************/

            if (fltSampFreq > fltMaxContinueSampleFeq)
            {
                // The IDs from the instant mode switch are added to those CheckStoreType
                // collected above.
                lstChangeParamID.AddRange(SetIntantSampleMode(fltSampFreq));
            }
            else
            {
                // Within the continuous limit, the hardware is asked about the first channel group
                // only. With no groups, nothing switches.
                List<ChannelGroup> lstGroup = m_InstrumentManage.GetAllChannelGroup();
                if (lstGroup.Count != 0)
                {
                    int nContinueSample;
                    m_HardWareControl.IsAllowContinueSample(lstGroup[0].GetChannelGroupID(), lstGroup[0].GetMachineIP(), fltSampFreq, out nContinueSample);
                    if (nContinueSample == (int)EnumRealSampleMode.Instant)
                    {
                        lstChangeParamID.AddRange(SetIntantSampleMode(fltSampFreq));
                    }
                    else if (fltSampFreq > fltMaxRebackFeq)
                    {
                        // Above the readback limit, non-continuous storage is switched to instant
                        // mode. The exception is an external-and-level start with end NONE, which
                        // is left unchanged.
                        if (!m_InstrumentManage.IsStoreUseContinueSample())
                        {
                            //如果是具有外触发，且启动为单次，结束为
                            if (m_SoftSampleParam.m_StartStoreParam.GetTeamTrigType(0) == (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER
                                && (m_SoftSampleParam.m_StopStoreParam.TriggerType == (int)ID_STOP_KEEP_TYPE.NONE))
                            {

                            }
                            else
                            {
                                lstChangeParamID.AddRange(SetIntantSampleMode(fltSampFreq));
                            }
                        }
                    }
                }
            }

            // Runs on every path, including those that made no instant-mode change.
            m_InstrumentManage.UpdateParamFromSoftSampleParam();

/**************************************************返回是否矫正过参数*******************************************************/
            return ILimitSampleParam.CheckSameID(lstChangeParamID);
        }
        /// <summary>
        /// 设置立即采样模式
        /// </summary>
        /// <param name="fltSampleFreq"></param>
        /// <returns></returns>
        private List<int> SetIntantSampleMode(float fltSampleFreq)
        {
            // Rewrites storage, team 0's start type and the end settings for instant sampling at
            // fltSampleFreq. It then resets instant and delay counts to fit the memory allowed at
            // that frequency.
            List<int> lstChangeParamID = new List<int>();
            int nMaxInstTrigMemory = GetMaxTrigInstantSize(fltSampleFreq);
            // 是否存在外触发
            int nExist;
            m_HardWareControl.IsExistExtraTrig(out nExist);
            //如果当前为连续采样，则修改存储方式为内存
            if (m_InstrumentManage.IsStoreUseContinueSample())
            {
                m_InstrumentManage.ChangeStoreType((int)STORE_TYPE.RAM);
                lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_STORE_TYPE);
            }


            //检验启动参数
            StartStoreParam sspTmp = m_SoftSampleParam.m_StartStoreParam;
            int nTeamStarType = sspTmp.GetTeamTrigType(0);

            //如果不存在外触发
            if (nExist == 0)
            {
                // Without an external trigger the start is always written as level, but an ID is
                // added only if it was something else.
                if (nTeamStarType != (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER)
                {
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_TEAM_TrigType);
                }
                //当没有外触发的时候修改为电平启动
                sspTmp.ChangeTeamTrigType(0, (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER);
            }
            //如果存在外触发,且启动为连续模式，则启动类型转为电平
            else
            {
                // With an external trigger present, level, external-and-level and plain external
                // starts are kept, and every other start becomes level.
                switch (nTeamStarType)
                {
                    case (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER:
                    case (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER:
                        {
                            break;
                        }
                    case (int)ID_TRIGGER_TYPE.EXTERN_TRIGGER:
                        {
                            break;
                        }
                    default:
                        {
                            if (nTeamStarType != (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER)
                            {
                                lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_TEAM_TrigType);
                            }
                            sspTmp.ChangeTeamTrigType(0, (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER);
                            break;
                        }
                }
            }

            //检验结束参数
            EndStoreParam espTmp = m_SoftSampleParam.m_StopStoreParam;
            int nEnd = espTmp.TriggerType;
            int nEndTimeType = espTmp.GetTimeType();
            int nInstantStartType = sspTmp.GetTeamTrigType(0);

            // Level and plain external starts need a RECORD_DATA end with INT_POINT time. IDs are
            // compared with the values read before the rewrite.
            if (nInstantStartType == (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER || nInstantStartType == (int)ID_TRIGGER_TYPE.EXTERN_TRIGGER)
            {
                if (nEnd != (int)ID_STOP_KEEP_TYPE.RECORD_DATA)
                {
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE);
                }
                if (nEndTimeType != (int)ID_STOP_TIME_TYPE.INT_POINT)
                {
                    lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTIME_TYPE);
                }

                espTmp.TriggerType = (int)ID_STOP_KEEP_TYPE.RECORD_DATA;
                espTmp.SetTimeType((int)ID_STOP_TIME_TYPE.INT_POINT);
            }
            else if (nInstantStartType == (int)ID_TRIGGER_TYPE.EXTERN_AND_LEVEL_TRIGGER)
            {
                // An external-and-level start that already ends with RECORD_DATA only needs its
                // time type fixed.
                if (espTmp.TriggerType == (int)ID_STOP_KEEP_TYPE.RECORD_DATA)
                {
                    if (espTmp.GetTimeType() != (int)ID_STOP_TIME_TYPE.INT_POINT)
                    {
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTIME_TYPE);
                        espTmp.SetTimeType((int)ID_STOP_TIME_TYPE.INT_POINT);
                    }
                }
                else
                {
                    // With end NONE and only a software external trigger (no signal,
                    // SOFT_SUPPORT), the start falls back to level. In every case on this branch
                    // the end becomes RECORD_DATA with INT_POINT time.
                    if (espTmp.TriggerType == (int)ID_STOP_KEEP_TYPE.NONE)
                    {
                        int nExistExTrigSignal = 0;
                        m_HardWareControl.IsExistExtraTrigSignal(out nExistExTrigSignal);
                        int nNotSupportExTrigInstant = 0;
                        m_HardWareControl.IsSupportSoftExtraTrigInstant(out nNotSupportExTrigInstant);
                        if (nExistExTrigSignal == (int)IS_EXTRA_TRIG_EXIST.NOT_EXIST && nNotSupportExTrigInstant ==
                            (int)IS_SURPPORT_INSTANT_SOFT_EXTRA.SOFT_SUPPORT)
                        {
                            lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_TEAM_TrigType);
                            sspTmp.ChangeTeamTrigType(0, (int)ID_TRIGGER_TYPE.LEVEL_TRIGGER);
                        }
                    }
                    if (nEnd != (int)ID_STOP_KEEP_TYPE.RECORD_DATA)
                    {
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTYPE);
                    }
                    if (nEndTimeType != (int)ID_STOP_TIME_TYPE.INT_POINT)
                    {
                        lstChangeParamID.Add(ID_INSTRUMENT_PARAM.INSTRUMENT_ENDTIME_TYPE);
                    }
                    espTmp.TriggerType = (int)ID_STOP_KEEP_TYPE.RECORD_DATA;
                    espTmp.SetTimeType((int)ID_STOP_TIME_TYPE.INT_POINT);
                }
                
            }
            //重置记录长度和延时诶文大小
            int nExistHardTrig;
            m_HardWareControl.IsExistHardTrig(out nExistHardTrig);
            int nSupportInstant;
            m_HardWareControl.IsSupportInstantSetPoint(out nSupportInstant);
            // nTeamStarType still holds the start type read before the corrections above, so the
            // reset for team 0 uses the start type this method began with.
            List<int> lstChangeParam4 = m_SoftSampleParam.ReSetInsantCountAndDelayCount(
                0, nTeamStarType, nExistHardTrig, nSupportInstant,
                nMaxInstTrigMemory, fltSampleFreq);
            lstChangeParamID.AddRange(lstChangeParam4);

            return lstChangeParamID;
        }
        /// <summary>
        /// Resets team 0's instant and delay counts to fit nMaxSampleSize, measured at a chosen
        /// frequency. In team mode a time-typed end condition uses the highest frequency of all
        /// teams, otherwise the global frequency; outside team mode the global frequency is always
        /// used.
        /// </summary>
        private List<int> ReSetInsantCountAndDelayCountEx(int nMaxSampleSize)
        {
            float fltSurportedfreqMax = 1000;
            int nTemStartType;
            nTemStartType = m_SoftSampleParam.GetStartTrigType(0);

            if (IsUsingGrouping())
            {
                bool bValueTypeTime = m_SoftSampleParam.m_StopStoreParam.IsValueTypeTime(m_SoftSampleParam.m_StopStoreParam.GetTeamCondition(0), nTemStartType);
                if (bValueTypeTime)
                {
                    fltSurportedfreqMax = m_InstrumentManage.GetAllTeamMaxSampleFreq();
                }
                else
                    fltSurportedfreqMax = m_InstrumentManage.GetSampleFreq();
            }
            else
            {
                fltSurportedfreqMax = m_InstrumentManage.GetSampleFreq();
            }

            // 是否存在外触发
            int nExist;
            // The hardware trigger and instant set-point capabilities are passed straight through
            // to the reset.
            m_HardWareControl.IsExistHardTrig(out nExist);
            int nSurported;
            m_HardWareControl.IsSupportInstantSetPoint(out nSurported);
            return m_SoftSampleParam.ReSetInsantCountAndDelayCount(0, nTemStartType, nExist, nSurported, nMaxSampleSize,
                fltSurportedfreqMax);
        }
        //只是检验，若超过最大记录长度，调整后返回,在目前采样率下允许的采样率
        //其中1分10秒大概几十毫秒返回一次
        private float[] GetSampleFreqList(int nSampleMode)
        {
            // Asks the hardware for the frequencies allowed in nSampleMode as one '|'-separated
            // string, logs it through Trace and parses each piece with float.TryParse under the
            // current culture. A piece that fails to parse becomes 0. Example: "1000|2000|5000"
            // gives [1000, 2000, 5000].
            String sFreqList;
            m_HardWareControl.GetSampleFreqList(nSampleMode, out sFreqList);
            Trace.WriteLine("nSampleMode:" + nSampleMode + "," + sFreqList);
            string[] sArray = sFreqList.Split('|');
            if (sArray == null)
            {
                return new float[0];
            }
            float[] fltsArray = new float[sArray.Length];
            for (int n = 0; n < sArray.Length; n++)
            {
                float fltOut = 0.0f;
                float.TryParse(sArray[n], out fltOut);
                fltsArray[n] = fltOut;

            }
            return fltsArray;
        }
        private float[] GetTeamSampleFreqList(int nTeamID, int nSampleMode)
        {
            String sFreqList;
            // Same parsing as GetSampleFreqList, but the list is the one the hardware reports for
            // nTeamID.
            m_HardWareControl.GetTeamSampleFreqList(nTeamID, nSampleMode, out sFreqList);
            Trace.WriteLine("nSampleMode:" + nSampleMode + "," + sFreqList);
            string[] sArray = sFreqList.Split('|');
            if (sArray == null)
            {
                return new float[0];
            }
            float[] fltsArray = new float[sArray.Length];
            for (int n = 0; n < sArray.Length; n++)
            {
                float fltOut = 0.0f;
                float.TryParse(sArray[n], out fltOut);
                fltsArray[n] = fltOut;

            }
            return fltsArray;
        }
        /// <summary>
        /// 取得回放采样时，所有通道读取采样频率
        /// </summary>
        /// <param name="fltRebackDataFreq">回放采样时的采样率</param>
        /// <returns></returns>
        private float GetContinueAllDataRebackDataFreq(float fltRebackDataFreq)
        {
            //获取硬件支持的采样率
            float[] fltAllowSampleFreqList = GetSampleFreqList((int)EnumSampleMode.Continue);
            // Scans the continuous list from its last entry backwards and returns the first value
            // not above fltRebackDataFreq, or 1000 when none qualifies. Example: list [500, 1000,
            // 2000, 5000] with limit 3000 gives 2000; limit 400 matches nothing and gives 1000.
            int n = fltAllowSampleFreqList.Length - 1;
            float fltRebackFreq = 1000;
            for (; n >= 0; )
            {
                if (fltRebackDataFreq >= fltAllowSampleFreqList[n])
                {
                    fltRebackFreq = fltAllowSampleFreqList[n];
                    break;
                }
                n--;
            }
            return fltRebackFreq;
        }

        private bool IsSupportPositive()
        {
            int nSurported = 0;
            m_HardWareControl.IsSupportPositive(out nSurported);
            // Positive delay counts as supported only for a reported value of exactly 1.
            if (nSurported == 1)
            {
                return true;
            }
            return false;
        }

        private int GetMaxReversalLength()
        {
            int nMaxInstantMemory;
            int nReversalLength = 0;
            // The reversal length is read from the hardware, but the returned value is always
            // Int32.MaxValue - 1, that is 2147483646.
            m_HardWareControl.GetReversalLength(out nReversalLength);
            nMaxInstantMemory = Int32.MaxValue - 1;
            return nMaxInstantMemory;
        }
        private int GetMaxTrigInstantSize(float sampleFreq)
        {
            int nMaxInstantMemory;
            int nExistHardTrig;
            // Starts from the hardware trigger RAM at sampleFreq when a hardware trigger exists,
            // else from m_nMaxInstantSize.
            m_HardWareControl.IsExistHardTrig(out nExistHardTrig);
            int nHardTrigRAM = 0;
            m_HardWareControl.GetHardTrigRAMEx(sampleFreq, out nHardTrigRAM);
            if (nExistHardTrig == 1)
            {
                nMaxInstantMemory = nHardTrigRAM;
            }
            else
            {
                nMaxInstantMemory = m_nMaxInstantSize;
            }

            int nDYC;
            m_HardWareControl.IsExistContinueSampleMode(out nDYC);
            // Hardware with continuous sampling returns that value directly. Otherwise the first
            // entry of GetInstrumentType is tested, and one instrument type replaces the value
            // with 16 * 1024 = 16384 regardless of what was computed before.
            if (nDYC != 0)
            {
                return nMaxInstantMemory;
            }

            var lstChannelGroup = m_InstrumentManage.GetInstrumentType();
            if (lstChannelGroup.Count > 0)
            {
                //专门守卫的特殊处理
                if (lstChannelGroup[0] == InstrumentType.sUV1000DMini)
                {
                    nMaxInstantMemory = 16 * 1024;
                }
            }
            return nMaxInstantMemory;
        }
    }
}
