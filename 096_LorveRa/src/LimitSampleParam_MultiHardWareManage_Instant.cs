/*
 * Switches to instant storage when the sample rate exceeds the hardware's continuous limit. After
 * trigger edits it keeps sample mode, stop condition and start trigger consistent with the current
 * store type. Below the limit CheckAfterChangeSampleFreq does nothing; above it, it sets sample
 * mode 1, forces instant storage and runs SwitchToTrigType. SwitchToTrigType edits the soft stop
 * and start parameters and rechecks the instant and delay counts. CheckAfterChangeTrigParam
 * branches on the store type: continuous storage sets mode 2 and may lower the rate, and any other
 * type repeats the instant path.
 */
using System.Collections.Generic;
using Channel;
namespace LorveRa
{
    public class LimitSampleParam_MultiHardWareManage_Instant : LorveRa.ILimitSampleParam
    {
        #region ILimitSampleParam 成员

        public override List<int> CheckAfterChangeSampleFreq(int nTeamID)
        {
            List<int> lstChangeParamID = new List<int>();
            // At or below the limit nothing is changed and an empty list is returned.
            bool bMustInstant = IsMustInstantSample();
            if (!bMustInstant)
                return lstChangeParamID;

            ChangeAllGroupSampleModeInstant();
            int nStoreType = m_InstrumentManage.m_SoftSampleParam.GetStoreType();
            if (nStoreType != Channel.enumStoreType.TYPE_INSTANT.GetHashCode())
            {
                m_InstrumentManage.m_SoftSampleParam.ChangeStoreType(Channel.enumStoreType.TYPE_INSTANT.GetHashCode());
                lstChangeParamID.Add(0);
            }
            List<int> lstTempChangeParamID = SwitchToTrigType();
            lstChangeParamID.AddRange(lstTempChangeParamID);
            return lstChangeParamID;
        }

        bool IsMustInstantSample()
        {
            bool bMust = false;
            SampleParam sampleparam = m_InstrumentManage.GetSampleParam();
            float fLimit;
            m_HardWareControl.GetMaxContinueSampleFeq(out fLimit);
            // The comparison is strict, so a rate equal to the continuous limit does not force
            // instant sampling.
            if (sampleparam.GetSampleFreq() > fLimit)
            {
                bMust = true;
            }
            return bMust;
        }
        void ChangeAllGroupSampleModeInstant()
        {
            SampleParam tSampleParam = m_InstrumentManage.GetSampleParam();
            // Returns early when the mode is already 1, so UpdateSampleParam runs only on an
            // actual change.
            bool bEqualInstant = (tSampleParam.m_nSampleMode == 1);
            if (bEqualInstant)
                return;

            tSampleParam.m_nSampleMode = 1;

            m_InstrumentManage.UpdateSampleParam(tSampleParam);
        }

        List<int> SwitchToTrigType()
        {
            List<int> lstChangeParamID = new List<int>();
            // The stop trigger is forced to TYPE_BLOCK_TIME (ID 14) and its time condition to
            // CONDITION_AND (ID 11). Each ID is reported only when its value changed.
            EndStoreParam endParam = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam;
            #region 将停止条件方式修改为满足时间长度
            int nType = endParam.TriggerType;
            if (nType != Channel.enumStopStoreTriggerType.TYPE_BLOCK_TIME.GetHashCode())
            {
                lstChangeParamID.Add(14);
                endParam.TriggerType = Channel.enumStopStoreTriggerType.TYPE_BLOCK_TIME.GetHashCode();
            }
            int nCondition = endParam.GetTimeType();
            if (nCondition != Channel.enumStoreConfition.CONDITION_AND.GetHashCode())
            {
                lstChangeParamID.Add(11);
                endParam.SetTimeType(Channel.enumStoreConfition.CONDITION_AND.GetHashCode());
            }

            #endregion

            #region 将起始条件方式修改满足时间长度
            
            Channel.StartStoreParam tStartParam = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam;
            Channel.SampleParam tSampleParam = m_InstrumentManage.GetSampleParam();
            float fltSampleFreq = tSampleParam.GetSampleFreq();

            //第一步：确保team1的触发方式，满足6466要求
            int nType1 = tStartParam.GetTeamTrigType(0);
            // Only team 0 is checked. TYPE_SIGNAL_TIME_MIXED and TYPE_TIME are kept; any other
            // type becomes TYPE_TIME and ID 6 is reported.
            if (nType1 != Channel.enumStartStoreTriggerType.TYPE_SIGNAL_TIME_MIXED.GetHashCode() && nType1 != Channel.enumStartStoreTriggerType.TYPE_TIME.GetHashCode())
            {
                lstChangeParamID.Add(6);//小组触发方式，需要修改
                tStartParam.ChangeTeamTrigType(0, Channel.enumStartStoreTriggerType.TYPE_TIME.GetHashCode());//满足时间长度
                nType1 = Channel.enumStartStoreTriggerType.TYPE_TIME.GetHashCode();
            }
            //第二步：检查时间个数和延迟个数
            int nMaxSampleSize = ICheckSampleMode.GetCommonMaxTrigInstantSize(m_HardWareControl, m_InstrumentManage, fltSampleFreq);
            // Only the stop and start trigger IDs collected above are returned. The list from the
            // count check is not added to them.
            CheckInsantCountAndDelayCount(nMaxSampleSize, fltSampleFreq);
            #endregion
            return lstChangeParamID;
        }

        /// <summary>
        /// 检查情况：
        /// case 1：允许触发后继续测量，如果测量点数足够，则计数满足。赋硬件瞬态点数即可。
        /// case 2：硬件可以等测完+触发后，情况跟上一致
        /// case 3：测量点数太多，需要分块且重复触发，情况跟上一致
        /// </summary>
        /// <param name="nMaxSampleSize"></param>
        /// <param name="fltSampleFreq"></param>
        /// <returns></returns>
        List<int> CheckInsantCountAndDelayCount(int nMaxSampleSize,float fltSampleFreq)
        {
            // Delegates to ReSetInsantCountAndDelayCount for team 0. It passes team 0's
            // start-trigger type together with the hardware-wide trigger and SetPoint flags rather
            // than per-team ones.
            int nDataType = m_SoftSampleParam.GetStartTrigType(0);
            int nExistHardTrig;
            m_HardWareControl.IsExistHardTrig(out nExistHardTrig);
            int nSupportInstantInsant;
            m_HardWareControl.IsSupportInstantSetPoint(out nSupportInstantInsant);
            return m_SoftSampleParam.ReSetInsantCountAndDelayCount(0, nDataType, nExistHardTrig, nSupportInstantInsant, nMaxSampleSize, fltSampleFreq);
        }

        public override List<int> CheckAfterChangeTrigParam(int nEditParamType)
        {
            List<int> lstChangeParamID = new List<int>();
            int nStore = m_InstrumentManage.m_SoftSampleParam.GetStoreType();
            if (nStore == Channel.enumStoreType.TYPE_CONTINUE.GetHashCode())
            {
                // With continuous storage, mode 2 is set and ID 15 is reported only when the rate
                // had to be lowered.
                bool bMustInstant = ChangeAllGroupSampleModeContinue();
                if (bMustInstant)
                {
                    lstChangeParamID.Add(15);
                }
                return lstChangeParamID;
            }
            else
            {
                // Any other store type is treated as instant and gets the same mode and trigger
                // adjustments as the sample-rate path, without the rate check.
                ChangeAllGroupSampleModeInstant();
                return SwitchToTrigType();
            }
        }

        /// <summary>
        /// 修改采样方式为连续存储，可能由于采样率提高，超过底层限定值，此时采样率降到限定值，那么需要告知NET
        /// </summary>
        /// <returns></returns>
        bool ChangeAllGroupSampleModeContinue()
        {
            m_HardWareCtrl.GetMapTeamID();
            bool bMustInstant = false;
            Channel.SampleParam tSampleParam = m_InstrumentManage.GetSampleParam();
            // A rate above the limit is clamped to it: with a limit of 100000, a rate of 200000
            // becomes 100000. The method then returns true so the caller can report the change.
            tSampleParam.m_nSampleMode = 2;
            float fLimit;
            m_HardWareControl.GetMaxContinueSampleFeq(out fLimit);
            if (tSampleParam.GetSampleFreq() > fLimit)
            {
                bMustInstant = true;
                tSampleParam.SetSampleFreq(fLimit);
            }
            m_InstrumentManage.UpdateSampleParam(tSampleParam);
            return bMustInstant;
        }
        #endregion
    }
}
