/*
 * Chooses a trigger mode for each mapped team and fills that team's sample parameters for instant
 * sampling, clamping the instant and delay point counts to what the hardware can store.
 * FillSampleParam either hands the work to the shared continuous-sample sync or walks the teams
 * from the hardware map. For each team it picks a trigger mode from the team's start-trigger type
 * and calls FillTeamInstantExtraTrig. That method takes the first group's SampleParam, lets
 * FillInstantExtraTrig rewrite it, and writes it back to the team. Parameter IDs whose values had
 * to change are collected and passed through CheckSameID before being returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Channel;

namespace LorveRa
{
    /// <summary>
    /// 注意
    /// 软件采样采样方式为 瞬态。
    /// 在采样率与触发方式改变后，需要触发后继续测试的结果，
    /// 分为以下几种情况
    /// 
    /// 1、如果点数够用则进行瞬态触发，简称 TRIG_INSTANT
    /// 
    /// 2、如果点数不够用且 硬件支持两次SetPoint，
    /// 则进行瞬态触发 + 延迟 + 瞬态触发,简称 
    /// TRIG_MULTI_INSTANT_DELAY_INSTANT
    /// 
    /// 3、如果点数不够用且 支持多次Trig，
    /// 则进行分块触发. 
    /// 例如，假设数据点数不够用，需要分三块保存，
    /// 则第1、3块需要进行触发，此时对应的触发方式为TRIG_MULTI,
    /// 则第2块，不需要进行触发，此时对应的触发方式为TRIG_NORMAL
    /// </summary>
    public class CheckSampleMode_Common_Group_Instant : ICheckSampleMode
    {
        #region ICheckSampleMode 成员
        public override List<int> FillSampleParam()
        {
            List<int> lstChangeParamID = new List<int>();
            // With continuous sampling in the store, no per-team instant setup runs. The sync's
            // own result is not reported, so the returned list is empty.
            if (m_InstrumentManage.IsStoreUseContinueSample())
            {
                ICheckSampleMode.SyncAllTeamSampleParamUseContinue(m_InstrumentManage, m_HardWareControl);
                return lstChangeParamID;
            }
            #region 连续存储且触发后继续测量
            Channel.StartStoreParam tStartStoreParam = m_SoftSampleParam.m_StartStoreParam;
            // Teams come from the hardware map. A mapped team with no groups in the instrument
            // manager is skipped later, inside FillTeamInstantExtraTrig.
            List<MapTeam> lstMapTeam = m_HardWareCtrl.GetMapTeamID();
            for (int i = 0; i < lstMapTeam.Count; i++)
            {
                int nTeamID = lstMapTeam[i].m_TeamID;
                switch (tStartStoreParam.GetTeamTrigType(nTeamID))
                {
                    // Trigger type 3 uses the hardware's extra-trigger flag to choose the mode: a
                    // flag of 0 gives TRIG_NORMAL and any other value gives TRIG_MULTI. The
                    // continue skips the signal-trigger choice below.
                    case 3:
                        {
                            //任意触发
                            int nAny = 0; ;
                            m_HardWareControl.IsTeamExistExtraTrig(nTeamID, out nAny);
                            if (nAny == 0)
                            {
                                //非任意触发，即说明无多次触发
                                FillTeamInstantExtraTrig(nTeamID, (int)enumTrigMode.TRIG_NORMAL, lstChangeParamID);
                            }
                            else
                            {
                                FillTeamInstantExtraTrig(nTeamID, (int)enumTrigMode.TRIG_MULTI, lstChangeParamID);
                            }
                        }
                        continue;
                    // Types 1, 2 and any other value leave the switch and reach the shared choice
                    // that follows it.
                    case 1://时间(瞬态)
                        break;
                    case 2://信号
                        break;
                    default:
                        break;
                }

                // The signal-trigger list is read from the start parameters without filtering by
                // team. If it has any entry, every team reaching this point gets
                // TRIG_MULTI_INSTANT_DELAY_INSTANT; if it is empty, they get TRIG_NORMAL.
                if (tStartStoreParam.m_lstSignalTrig.Count != 0)
                {
                    FillTeamInstantExtraTrig(nTeamID, (int)enumTrigMode.TRIG_MULTI_INSTANT_DELAY_INSTANT, lstChangeParamID);
                }
                else
                {
                    FillTeamInstantExtraTrig(nTeamID, (int)enumTrigMode.TRIG_NORMAL, lstChangeParamID);
                }
            }
            #endregion
            // Several teams can add the same IDs, so the collected list goes through CheckSameID
            // before it is returned.
            return ILimitSampleParam.CheckSameID(lstChangeParamID);
        }

        /// <summary>
        /// Only the first group's SampleParam is edited, and UpdateTeamSampleParam then applies it
        /// to the whole team. A team without groups is left unchanged and adds no IDs.
        /// </summary>
        void FillTeamInstantExtraTrig(int teamID, int nTrigMode, List<int> lstChangeParam)
        {
            List<Channel.ChannelGroup> group = m_InstrumentManage.GetTeamGroup(teamID);
            if (group.Count == 0)
                return;
            Channel.SampleParam tSampleParam = group[0].GetSampleParam();
            FillInstantExtraTrig(teamID, lstChangeParam, tSampleParam, nTrigMode);
            m_InstrumentManage.UpdateTeamSampleParam(teamID, tSampleParam);
        }
        
        /// <summary>
        /// Rewrites sampleparam in place with the mode, trigger mode, extra-trigger, block and
        /// delay types, delay points, block size and sample times. The instant count is read and
        /// saved under TRIG_MULTI_INSTANT_DELAY_INSTANT whatever nTrigMode is.
        /// </summary>
        void FillInstantExtraTrig(int teamID, List<int> lstChangeParamID, Channel.SampleParam sampleparam, int nTrigMode, int nSampleMode = (int)enumSampleMode.MODE_INSTANT)
        {
            sampleparam.SetSampleMode(nSampleMode);
            sampleparam.SetSampleTrigMode(nTrigMode);
            sampleparam.m_nExtraTrigType = m_SoftSampleParam.GetExtraType(teamID);
            sampleparam.m_nBlockType = (byte)m_SoftSampleParam.m_StopStoreParam.GetValueType(m_SoftSampleParam.m_StopStoreParam.GetTeamCondition(teamID), 1);
            sampleparam.m_DelayType = (byte)m_SoftSampleParam.GetDelayDataType(teamID);
            long tDelayCount = m_SoftSampleParam.GetDelayPointCount(teamID, sampleparam.GetSampleFreq());
            long tInstantCount = m_SoftSampleParam.GetInstantCount(teamID, (int)enumTrigMode.TRIG_MULTI_INSTANT_DELAY_INSTANT, sampleparam.GetSampleFreq());

            // Sample times stay at 1 unless multiple triggers are allowed. In that case the
            // configured trigger count is used.
            int nTrigCount = 1;
            if (m_SoftSampleParam.m_bAllowMultiTrig)
            {
                nTrigCount = m_SoftSampleParam.m_nTrigCount;
            }

            // This is the upper bound on points per instant block for this team at the current
            // frequency. Both branches below clamp against it.
            int nMaxSampleSize = ICheckSampleMode.GetTeamMaxTrigInstantSize(m_HardWareControl, m_InstrumentManage, teamID, sampleparam.GetSampleFreq());

            int nExistHardTrig;
            m_HardWareControl.IsTeamExistHardTrig(teamID, out nExistHardTrig);

            int nSupportInstantInsant;
            m_HardWareControl.IsTeamSupportInstantSetPoint(teamID, out nSupportInstantInsant);

            // The original counts are kept so that only values actually altered by clamping are
            // reported and written back.
            long nOldDelayCount = tDelayCount;
            long nOldInstantCount = tInstantCount;
            // The delay is positive unless the team is set to use a negative delay.
            sampleparam.m_bPositive = !m_SoftSampleParam.IsUseNegativeDelay(teamID);
            // When there is a hardware trigger, no second SetPoint support and instant mode, the
            // shared CheckDelayInstantCount rule adjusts both counts together.
            if (nExistHardTrig == 1 && nSupportInstantInsant == 0 && sampleparam.m_nSampleMode == (int)enumSampleMode.MODE_INSTANT)
            {
                //不是两次SetPoint
                SoftSampleParam.CheckDelayInstantCount(nMaxSampleSize, sampleparam.m_bPositive, ref tDelayCount, ref tInstantCount);
            }
            else
            {
                //是两次SetPoint
                if (tInstantCount > nMaxSampleSize)//点数太多，需要分块，此时要保证延迟个数足够
                {
                    // Otherwise the instant count is capped at the maximum: a request of 1500 with
                    // a maximum of 1000 gives 1000. With a negative delay, the delay must stay
                    // below the capped count. A delay of 1200 against 1000 becomes 0, while 800 is
                    // kept.
                    if (tInstantCount > nMaxSampleSize) tInstantCount = nMaxSampleSize;
                    if (!sampleparam.m_bPositive)//负延迟，需要保证可触发点数，校验
                    {
                        if (!(tDelayCount < tInstantCount))
                        {
                            tDelayCount = 0;
                        }
                    }
                }
            }
            var devices = m_InstrumentManage.GetInstrumentType();
            // Check5977InstantCount, given the frequency and the instrument types, may change the
            // count again after the clamping above.
            tInstantCount = ICheckSampleMode.Check5977InstantCount(sampleparam.GetSampleFreq(), tInstantCount, devices);


            // Only a changed instant count is reported and saved back into the soft sample
            // parameters.
            if (nOldInstantCount != tInstantCount)
            {
                lstChangeParamID.Add((int)ParamID.PARAMID_RECORD_TRIG_COUNT);
                m_SoftSampleParam.SetInstantCount(teamID, (int)enumTrigMode.TRIG_MULTI_INSTANT_DELAY_INSTANT, sampleparam.GetSampleFreq(), tInstantCount);
            }


            // TRIG_NORMAL applies the delay only when an e5977_50M_8ch instrument is present and
            // otherwise sets zero delay points. The two multi modes report and store a changed
            // delay count, then always apply it. Any other mode leaves the delay points as they
            // were.
            switch (nTrigMode)
            {
                case (int)enumTrigMode.TRIG_NORMAL:
                    if (devices.Contains(enumInstrumentType.e5977_50M_8ch.GetHashCode()))
                    {
                        sampleparam.SetDelayPoints((int)tDelayCount);
                    }
                    else
                    {
                        sampleparam.SetDelayPoints(0);
                    }
                    break;
                case (int)enumTrigMode.TRIG_MULTI:
                case (int)enumTrigMode.TRIG_MULTI_INSTANT_DELAY_INSTANT:
                    if (tDelayCount != nOldDelayCount)
                    {
                        lstChangeParamID.Add((int)ParamID.PARAMID_RECORD_DELAY_PERCENT);
                        m_SoftSampleParam.SetDelayCount(teamID, sampleparam.GetSampleFreq(), tDelayCount);
                    }
                    sampleparam.SetDelayPoints((int)tDelayCount);
                    break;
            }

            // The block size is the final instant count, cast to int.
            sampleparam.m_nSampleTimes = nTrigCount;
            sampleparam.m_nSampleBlockSize = (int)tInstantCount;

        }
        #endregion
    }
}
