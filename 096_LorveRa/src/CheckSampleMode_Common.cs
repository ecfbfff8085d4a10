/*
 * Picks a sample mode and trigger mode for the instrument's SampleParam, using the stored start
 * and stop trigger settings and a series of hardware capability queries. The result is written
 * back through ICheckSampleMode.SetAllSampleParam. FillSampleParam is the entry point: it returns
 * early for stored continuous sampling, or when the capability query gives zero or wave data is
 * sampled; otherwise it branches on the start trigger type. SetSampleMode keeps the continuous
 * default unless a frequency, permission or trigger check forces FillInstantExtraTrig.
 * FillInstantExtraTrig sets instant-mode fields, limits point counts to the hardware maximum and
 * adds the IDs of changed user settings to a shared list, which is returned after
 * ILimitSampleParam.CheckSameID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Channel;

namespace LorveRa
{
    /// <summary>
    /// This class declares no fields; m_InstrumentManage, m_HardWareControl, m_SoftSampleParam and
    /// m_bSignalTrigUseInstant come from the ICheckSampleMode base.
    /// </summary>
    public class CheckSampleMode_Common : ICheckSampleMode
    {
        /// <summary>
        /// Returns the IDs of stored settings that had to be changed, so the caller can refresh
        /// them; an empty list means nothing was altered.
        /// </summary>
        public override List<int> FillSampleParam()
        {
            List<int> lstChangeParamID = new List<int>();

            SampleParam sampleparam = m_InstrumentManage.GetSampleParam();
            
            // On this path the mode is set to the literal 2, no counts are checked, and the empty
            // list is returned without passing through CheckSameID.
            if (m_InstrumentManage.IsStoreUseContinueSample())
            {
                sampleparam.m_nSampleMode = 2;
                ICheckSampleMode.SetAllSampleParam(m_InstrumentManage, m_HardWareControl, sampleparam);
                return lstChangeParamID;
            }

            int nIsSupportExtraTrig = 0;
            m_HardWareControl.IsExistContinueSampleMode(out nIsSupportExtraTrig);
            // If the query leaves zero, or wave data is being sampled, the start and stop settings
            // are ignored: the code uses instant mode (the default argument) with trigger mode 0.
            if (nIsSupportExtraTrig == 0 || sampleparam.m_bSampleWaveData)
            {
                FillInstantExtraTrig(lstChangeParamID, sampleparam, 0);
                ICheckSampleMode.SetAllSampleParam(m_InstrumentManage, m_HardWareControl, sampleparam);
                return ILimitSampleParam.CheckSameID(lstChangeParamID);
            }

            //判断 1.导航开始和结束 2.高级触发条件 3.附加触发
            StartStoreParam startStoreParam = m_SoftSampleParam.m_StartStoreParam;
            EndStoreParam endStoreParam = m_SoftSampleParam.m_StopStoreParam;
            int nIsSupportExtra = 0;
            // The result is read only in the start trigger type 3 case below.
            m_HardWareControl.IsExistExtraTrig(out nIsSupportExtra);

            float nMaxContiueFreq;
            float nMaxInstantFreq;
            int nSignalTrigCode;
            int excistExtraTrigSignal;
            //设置正常模式和立即模式触发
            int nStartTrigType = startStoreParam.GetTeamTrigType(0);
            switch (nStartTrigType)
            {
                case 0:
                    // Goes through SetSampleMode, so an immediate start can still become instant
                    // if the frequency or hardware rules demand it.
                    SetSampleMode(lstChangeParamID, sampleparam, (int)ESAMPLEMODE_TYPE.SM_CONTINUE, (int)ETRIGMODE_TYPE.TT_NO);
                    break;
                case 2:
                case 4:
                    sampleparam.m_nSampleMode = (int)ESAMPLEMODE_TYPE.SM_CONTINUE;
                    break;
                case 6:
                    sampleparam.m_nSampleMode = (int)ESAMPLEMODE_TYPE.SM_CONTINUE;
                    break;
                case 1:
                    // Stop trigger types other than 0 and 2 leave the sample mode as it was read
                    // from the instrument.
                    switch (endStoreParam.TriggerType)
                    {
                        case 0:
                            sampleparam.m_nSampleMode = (int)ESAMPLEMODE_TYPE.SM_CONTINUE;
                            break;
                        case 2:
                            // When signal triggers exist, the trigger mode is set to condition;
                            // with an empty signal-trigger list it falls back to no trigger.
                            if (startStoreParam.m_lstSignalTrig.Count != 0)
                            {
                                SetSampleMode(lstChangeParamID, sampleparam, (int)ESAMPLEMODE_TYPE.SM_CONTINUE, (int)ETRIGMODE_TYPE.TT_CONDITION);
                            }
                            else
                            {
                                SetSampleMode(lstChangeParamID, sampleparam, (int)ESAMPLEMODE_TYPE.SM_CONTINUE, (int)ETRIGMODE_TYPE.TT_NO);
                            }
                            break;
                    }
                    break;
                case 3:
                    if (nIsSupportExtra == 0)
                    {
                        //无附加条件，采用连续
                        sampleparam.m_nSampleMode = (int)ESAMPLEMODE_TYPE.SM_CONTINUE;
                    }
                    else
                    {
                        int stopTrigType = endStoreParam.TriggerType;
                        switch (stopTrigType)
                        {
                            // Sets extra-instant mode and the extra trigger type only; unlike the
                            // other branches, delay, block size and sample times are not
                            // recalculated.
                            case 0:
                                //转换成附加立即
                                sampleparam.m_nSampleMode = (int)ESAMPLEMODE_TYPE.SM_INSTANT_EXTRA_Y;
                                sampleparam.m_nExtraTrigType = m_SoftSampleParam.GetExtraType(0);
                                break;
                            case 2:
                            //判断是否达到最大频率
                            nMaxContiueFreq = 1000;
                                m_HardWareControl.GetMaxContinueSampleFeq(out nMaxContiueFreq);
                            nMaxInstantFreq = 1000;
                                m_HardWareControl.GetMaxRebackDataSampleFeq(out nMaxInstantFreq);
                            // Exceeding either hardware limit forces plain instant mode, even
                            // though the trigger mode still names the extra clock/channel.
                            if (sampleparam.GetSampleFreq() > nMaxContiueFreq || sampleparam.GetSampleFreq() > nMaxInstantFreq)
                            {
                                    FillInstantExtraTrig(lstChangeParamID, sampleparam, (int)ETRIGMODE_TYPE.TT_CONDITION_EXTRA_CLOCK_CHANNEL, (int)ESAMPLEMODE_TYPE.SM_INSTANT);
                                }
                                else
                                {
                                    //查询硬件最大带宽的硬件信号和附加信号
                                    nSignalTrigCode = 0;
                                    m_HardWareControl.IsExistExtraTrigSignal(out nSignalTrigCode);
                                    excistExtraTrigSignal = 0;//是否存在附加的时钟/通道
                                    m_HardWareControl.IsSupportSoftExtraTrigInstant(out excistExtraTrigSignal);
                                    //不存在硬件信号时钟和附加通道/时钟
                                    if (nSignalTrigCode == 0 && excistExtraTrigSignal == 0)
                                    {
                                        FillInstantExtraTrig(lstChangeParamID, sampleparam, (int)ETRIGMODE_TYPE.TT_CONDITION_EXTRA_CLOCK_CHANNEL, (int)ESAMPLEMODE_TYPE.SM_INSTANT_EXTRA_Y);
                                    }
                                    else
                                    {
                                        FillInstantExtraTrig(lstChangeParamID, sampleparam, (int)ETRIGMODE_TYPE.TT_CONDITION_EXTRA_CLOCK_CHANNEL, (int)ESAMPLEMODE_TYPE.SM_INSTANT);
                                    }
                                }
                                break;
                        }
                    }
                    break;
                default:
                    sampleparam.m_nSampleMode = (int)ESAMPLEMODE_TYPE.SM_CONTINUE;
                    break;
            }

            // Every path that reaches here writes the adjusted parameters back before the
            // changed-ID list is returned.
            ICheckSampleMode.SetAllSampleParam(m_InstrumentManage, m_HardWareControl, sampleparam);
            return ILimitSampleParam.CheckSameID(lstChangeParamID);
        }

        /// <summary>
        /// Checks are applied in order, and the first one that forces instant mode returns.
        /// Example: with a max continuous frequency of 1000 and a sample frequency of 2000, the
        /// second check calls FillInstantExtraTrig and the later checks are skipped.
        /// </summary>
        void SetSampleMode(List<int> lstChangeParamID, SampleParam sampleparam, int nDefaultSampleMode, int nTrigMode)
        {
            StartStoreParam startStoreParam = m_SoftSampleParam.m_StartStoreParam;
            EndStoreParam endStoreParam = m_SoftSampleParam.m_StopStoreParam;
            // The 1000 defaults are overwritten when the out calls return, because C# requires out
            // parameters to be assigned.
            float nMaxContiueFreq = 1000;
            m_HardWareControl.GetMaxContinueSampleFeq(out nMaxContiueFreq);
            float nMaxInstantFreq = 1000;
            m_HardWareControl.GetMaxRebackDataSampleFeq(out nMaxInstantFreq);

            // This test comes before the frequency checks, so a stop condition with no time keeps
            // the default mode even above the hardware frequency limits.
            if (endStoreParam.GetTimeType() == (int)TIME_TYPE.NO_TIME)
            {
                sampleparam.SetSampleMode(nDefaultSampleMode);
                return;
            }

            //导航采样频率大于极限频率也转换
            if (sampleparam.GetSampleFreq() > nMaxContiueFreq)
            {
                //需要转换为立即
                FillInstantExtraTrig(lstChangeParamID, sampleparam, nTrigMode);
                return;
            }

            //获取当前采集组
            List<ChannelGroup> lstChannelGroup = m_InstrumentManage.GetAllChannelGroup();
            // With no channel groups the default mode is kept. Otherwise only the first group's ID
            // and machine IP are used to ask whether continuous sampling is allowed.
            if (lstChannelGroup.Count == 0)
            {
                sampleparam.SetSampleMode(nDefaultSampleMode);
                return;
            }
            int isAllowContinueSample = 0;
            m_HardWareControl.IsAllowContinueSample(lstChannelGroup[0].GetChannelGroupID(), lstChannelGroup[0].GetMachineIP(), sampleparam.GetSampleFreq(), out isAllowContinueSample);
            if (isAllowContinueSample == 0)
            {
                //不允许连续采样，必须设置为立即
                FillInstantExtraTrig(lstChangeParamID, sampleparam, nTrigMode);
                return;
            }

            //设置的频率大于数据上传的频率，转换成立即
            if (nMaxInstantFreq < sampleparam.GetSampleFreq())
            {
                FillInstantExtraTrig(lstChangeParamID, sampleparam, nTrigMode);
                return;
            }

            //需要用立即才能实现
            if (ICheckSampleMode.IsNeedInstantSample(m_HardWareControl))
            {
                FillInstantExtraTrig(lstChangeParamID, sampleparam, nTrigMode);
                return;
            }

            int startType = startStoreParam.GetTeamTrigType(0);
            int stopType = endStoreParam.TriggerType;
            // A signal-triggered stop (type 2) with an immediate or normal start goes instant only
            // when m_bSignalTrigUseInstant is set.
            if (m_bSignalTrigUseInstant && (startType == 1 || startType == 0) && stopType == 2)
            {
                FillInstantExtraTrig(lstChangeParamID, sampleparam, nTrigMode);
                return;
            }
            
            sampleparam.SetSampleMode(nDefaultSampleMode);
        }

        /// <summary>
        /// Applies instant settings for team 0. The original delay and total counts are kept so
        /// that any clamping can be detected and written back to m_SoftSampleParam.
        /// </summary>
        void FillInstantExtraTrig(List<int> lstChangeParamID, SampleParam sampleparam, int nTrigMode, int nSampleMode = (int)ESAMPLEMODE_TYPE.SM_INSTANT)
        {
            sampleparam.SetSampleMode(nSampleMode);
            sampleparam.SetSampleTrigMode(nTrigMode);
            sampleparam.m_nExtraTrigType = m_SoftSampleParam.GetExtraType(0);
            sampleparam.m_nBlockType = (byte)m_SoftSampleParam.m_StopStoreParam.GetValueType(m_SoftSampleParam.m_StopStoreParam.GetTeamCondition(0), 1);
            sampleparam.m_DelayType = (byte)m_SoftSampleParam.GetDelayDataType(0);

            long lDelayPointCount = m_SoftSampleParam.GetDelayPointCount(0, sampleparam.GetSampleFreq());
            long lOldDelayPointCount = lDelayPointCount;
            long lAllCount = m_SoftSampleParam.GetInstantCount(0, 1, sampleparam.GetSampleFreq());
            long lOldAllCount = lAllCount;

            // With multi-trigger enabled the block is captured m_nTrigCount times; the extra
            // clock/channel branch below can reset this to one.
            int nSampleTimes = 1;
            if(m_SoftSampleParam.m_bAllowMultiTrig)
            {
                nSampleTimes = m_SoftSampleParam.m_nTrigCount;
            }

            //获取总的点数
            int nMaxInstantCount = ICheckSampleMode.GetCommonMaxTrigInstantSize(m_HardWareControl, m_InstrumentManage, sampleparam.GetSampleFreq());
            //1、获取硬件触发源
            int isExistHardTrig = 0;
            m_HardWareControl.IsExistHardTrig(out isExistHardTrig);
            //2、是否支持立即前向采样
            int isSupport = 0;
            m_HardWareControl.IsSupportInstantSetPoint(out isSupport);
            sampleparam.m_bPositive = !m_SoftSampleParam.IsUseNegativeDelay(0);
            // The special delay check runs only for plain instant mode on hardware that has a
            // trigger source but cannot set the instant point. Otherwise the total is clamped: for
            // example, a max of 1000 with a total of 5000 gives 1000, and with negative delay a
            // delay of 1200 then becomes 0.
            if (isExistHardTrig == 1 && isSupport == 0 && sampleparam.m_nSampleMode == (int)ESAMPLEMODE_TYPE.SM_INSTANT)
            {
                SoftSampleParam.CheckDelayInstantCount(nMaxInstantCount, sampleparam.m_bPositive, ref lDelayPointCount, ref lAllCount);
            }
            else
            {
                if (lAllCount > nMaxInstantCount)
                {
                    if (lAllCount > nMaxInstantCount) lAllCount = nMaxInstantCount;
                    if (!sampleparam.m_bPositive)
                    {
                        if (lDelayPointCount >= lAllCount) lDelayPointCount = 0;
                    }
                }
            }

            List<int> lstInstrument = m_InstrumentManage.GetInstrumentType();
            // The total is adjusted once more by Check5977InstantCount, using the sample frequency
            // and the instrument types, after the hardware clamp.
            lAllCount = ICheckSampleMode.Check5977InstantCount(sampleparam.GetSampleFreq(), lAllCount, lstInstrument);
            // The comparison is against the value from before both clamps, so a change from either
            // one is reported as CAP_COUNT and saved back to the stored total.
            if (lOldAllCount != lAllCount)
            {
                lstChangeParamID.Add((int)Fill_Param_ID.CAP_COUNT);
                //修改总记录长
                m_SoftSampleParam.SetInstantCount(0, 1, sampleparam.GetSampleFreq(), lAllCount);
            }
            switch (nTrigMode)
            {
                case (int)ETRIGMODE_TYPE.TT_NO:
                    // Delay points are applied only when a multi-function card is present, and
                    // delay changes are not reported on this branch.
                    if (lstInstrument.Contains((int)Instrument_Code.INSTRUMENT_MULTI_FUNCTION_CARD))
                    {
                        //有延时情况下设置为延时点数，只对多功能卡有效
                        sampleparam.SetDelayPoints((int)lDelayPointCount);
                    }
                    else
                    {
                        sampleparam.SetDelayPoints(0);
                    }
                    break;
                case (int)ETRIGMODE_TYPE.TT_CONDITION_EXTRA_CLOCK_CHANNEL:
                    //获取是否有硬件信号
                    int signalTrigCode = 0;
                    m_HardWareControl.IsExistExtraTrigSignal(out signalTrigCode);
                    //获取是通过采样源通道判定条件还是通过时钟来判定
                    int excistExtraTrigSignal = 0;//是否存在附加的时钟/通道
                    m_HardWareControl.IsSupportSoftExtraTrigInstant(out excistExtraTrigSignal);
                    // && binds tighter than ||. Either the signal/extra combination or any mode
                    // other than plain instant disables delay and repeated capture, and it also
                    // clears m_bAllowMultiTrig in the stored settings without adding an ID.
                    if (signalTrigCode == 0 && excistExtraTrigSignal == 1 || nSampleMode != (int)ESAMPLEMODE_TYPE.SM_INSTANT)
                    {
                        sampleparam.SetDelayPoints(0);
                        nSampleTimes = 1;
                        if (m_SoftSampleParam.m_bAllowMultiTrig)
                        {
                            m_SoftSampleParam.m_bAllowMultiTrig = false;
                        }
                    }
                    else
                    {
                        // A delay changed by the clamp above is reported and saved, so the stored
                        // setting matches what the hardware receives.
                        if (lDelayPointCount != lOldDelayPointCount)
                        {
                            lstChangeParamID.Add((int)Fill_Param_ID.CAP_DELAY_COUNT);
                            //修改延时记录长
                            m_SoftSampleParam.SetDelayCount(0, sampleparam.GetSampleFreq(), lDelayPointCount);
                        }

                        sampleparam.SetDelayPoints((int)lDelayPointCount);
                    }
                    break;
                case (int)ETRIGMODE_TYPE.TT_CONDITION:
                    // Same reporting as the extra clock/channel case, but the delay is always
                    // applied, whatever hardware signal support exists.
                    if (lDelayPointCount != lOldDelayPointCount)
                    {
                        lstChangeParamID.Add((int)Fill_Param_ID.CAP_DELAY_COUNT);
                        //修改延时记录长
                        m_SoftSampleParam.SetDelayCount(0, sampleparam.GetSampleFreq(), lDelayPointCount);
                    }
                    sampleparam.SetDelayPoints((int)lDelayPointCount);
                    break;
            }
            // Set on every path, including trigger modes not listed above, which leave the delay
            // points untouched. The clamped total is narrowed to int for the block size.
            sampleparam.m_nSampleTimes = nSampleTimes;
            sampleparam.m_nSampleBlockSize = (int)lAllCount;
        }
    }
}
