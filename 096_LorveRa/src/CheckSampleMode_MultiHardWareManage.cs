/*
 * Prepares the sample parameters before pre-acquisition for the multi-card hardware manager, and
 * returns the IDs of software sample parameters it had to change. When the store uses continuous
 * sampling, it sets sample mode 2, sends every parameter to the hardware and reports no changes.
 * Otherwise the first team's trigger type chooses a trigger mode, and FillInstantExtraTrig derives
 * the delay and block sizes from the soft parameters. It clamps those sizes to the hardware's
 * limits, writes any clamped values back to the soft parameters and records their IDs. The ID list
 * goes through CheckSameID before it is returned.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Channel;
using Common;
using ObdeVio;

namespace LorveRa
{
    /// <summary>
    /// 多卡硬件管理类下的检查              
    /// </summary>
    public class CheckSampleMode_MultiHardWareManage : ICheckSampleMode
    {
        /// <summary>
        /// 在预采之前填充采样参数
        /// 返回改变参数ID列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<int> FillSampleParam()
        {
            // Gathers the IDs of soft-sample parameters that were overwritten with clamped values;
            // it may hold repeats until CheckSameID.
            List<int> lstChangeParamID = new List<int>();

            SampleParam sampleparam = m_InstrumentManage.GetSampleParam();
            // Continuous storing skips all trigger setup and hands the whole parameter set to
            // SetAllSampleParam; the empty list is returned without passing through CheckSameID.
            if (m_InstrumentManage.IsStoreUseContinueSample())
            {
                sampleparam.m_nSampleMode = 2;
                SetAllSampleParam(m_InstrumentManage, m_HardWareControl, sampleparam);

                return lstChangeParamID;
            }

            StartStoreParam ssp = m_SoftSampleParam.m_StartStoreParam;

            // Only team 0's trigger type is read; types 1, 2 and any unlisted value all take the
            // default path.
            switch (ssp.GetTeamTrigType(0))
            {
                case 1:
                case 2:
                default:
                    // When signal triggers are configured the trigger mode is 1, otherwise 0; the
                    // sample mode stays at the default of 1.
                    if (ssp.m_lstSignalTrig.Count != 0)
                    {
                        FillInstantExtraTrig(lstChangeParamID, sampleparam, 1);
                    }
                    else
                    {
                        FillInstantExtraTrig(lstChangeParamID, sampleparam, 0);
                    }
                    break;
                case 3:
                    {
                        // For trigger type 3, the trigger mode is 2 when the hardware reports an
                        // extra trigger (any nonzero value) and 0 otherwise.
                        m_HardWareControl.IsExistExtraTrig(out int nExtraTrig);
                        if (nExtraTrig == 0)
                        {
                            FillInstantExtraTrig(lstChangeParamID, sampleparam, 0, 1);
                        }
                        else
                        {
                            FillInstantExtraTrig(lstChangeParamID, sampleparam, 2, 1);
                        }
                    }
                    break;
            }

            return ILimitSampleParam.CheckSameID(lstChangeParamID);
        }

        /// <summary>
        /// 获取中断模式下的参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillInstantExtraTrig(List<int> lstChangeParamID, SampleParam sampleparam, int nTrigMode, int nSampleMode = 1)
        {
            // The sample mode must be set before the clamping branch below, because that branch
            // tests m_nSampleMode.
            sampleparam.SetSampleMode(nSampleMode);
            sampleparam.SetSampleTrigMode(nTrigMode);
            sampleparam.m_nExtraTrigType = m_SoftSampleParam.GetExtraType(0);

            sampleparam.m_nBlockType = (byte)m_SoftSampleParam.m_StopStoreParam.GetValueType(m_SoftSampleParam.m_StopStoreParam.GetTeamCondition(0), 1);
            sampleparam.m_DelayType = (byte)m_SoftSampleParam.GetDelayDataType(0);

            // Both counts are computed at the current sample frequency, and the same frequency is
            // used when clamped values are written back.
            long nDelayCount = m_SoftSampleParam.GetDelayPointCount(0, sampleparam.GetSampleFreq());
            long nInstantCount = m_SoftSampleParam.GetInstantCount(0, 1, sampleparam.GetSampleFreq());

            // The hardware takes one sample pass unless multiple triggers are allowed, in which
            // case it uses the configured trigger count.
            int nSampleTimes = 1;
            if (m_SoftSampleParam.m_bAllowMultiTrig)
            {
                nSampleTimes = m_SoftSampleParam.m_nTrigCount;
            }

            int nMaxTrigInstantSize = ICheckSampleMode.GetCommonMaxTrigInstantSize(m_HardWareControl, m_InstrumentManage, sampleparam.GetSampleFreq());
            m_HardWareControl.IsExistHardTrig(out int nExistHardTrig);
            m_HardWareControl.IsSupportInstantSetPoint(out int nIsSupportInstantSetPoint);

            // Keeps the unclamped counts so that later changes can be detected and reported.
            long nTempDelayCount = nDelayCount;
            long nTempInstantCount = nInstantCount;

            // Must be assigned before clamping, because both clamp paths read the delay direction.
            sampleparam.m_bPositive = !m_SoftSampleParam.IsUseNegativeDelay(0);

            // With a hardware trigger, no instant set-point support and sample mode 1,
            // CheckDelayInstantCount adjusts both counts by reference.
            if (nExistHardTrig == 1 && nIsSupportInstantSetPoint == 0 && (sampleparam.m_nSampleMode == 1))
            {
                SoftSampleParam.CheckDelayInstantCount(nMaxTrigInstantSize, sampleparam.m_bPositive, ref nDelayCount, ref nInstantCount);
            }
            else
            {
                // Example: if the max is 1000 and the instant count is 1500, the instant count
                // becomes 1000. With a negative delay, a delay of 1200 then drops to 0, while a
                // delay of 800 is kept.
                if (nInstantCount > nMaxTrigInstantSize)
                {
                    if (nInstantCount > nMaxTrigInstantSize)
                    {
                        nInstantCount = nMaxTrigInstantSize;
                    }

                    if (!sampleparam.m_bPositive)
                    {
                        if (!(nDelayCount < nInstantCount))
                        {
                            nDelayCount = 0L;
                        }
                    }
                }
            }

            List<int> lstInstrumentType = m_InstrumentManage.GetInstrumentType();
            // Check5977InstantCount can adjust the instant count again for this frequency and
            // these instrument types. Any difference from the original count is reported as ID 13
            // and written back to team 0.
            nInstantCount = ICheckSampleMode.Check5977InstantCount(sampleparam.GetSampleFreq(), nInstantCount, lstInstrumentType);
            if (nTempInstantCount != nInstantCount)
            {
                lstChangeParamID.Add(13);
                m_SoftSampleParam.SetInstantCount(0, 1, sampleparam.GetSampleFreq(), nInstantCount);
            }

            // In trigger mode 0, delay points are applied only when the instrument types include
            // 57. Otherwise they are 0, and a clamped delay is never reported. Other trigger modes
            // leave the delay points untouched.
            switch (nTrigMode)
            {
                case 0:
                    if (lstInstrumentType.Contains(57))
                    {
                        sampleparam.SetDelayPoints((int)nDelayCount);
                    }
                    else
                    {
                        sampleparam.SetDelayPoints(0);
                    }
                    break;
                case 1:
                case 2:
                    // In modes 1 and 2, a clamped delay is reported as ID 3 and stored back before
                    // it is applied.
                    if (!(nDelayCount == nTempDelayCount))
                    {
                        lstChangeParamID.Add(3);
                        m_SoftSampleParam.SetDelayCount(0, sampleparam.GetSampleFreq(), nDelayCount);
                    }
                    sampleparam.SetDelayPoints((int)nDelayCount);
                    break;
            }

            sampleparam.m_nSampleTimes = nSampleTimes;
            // The block size is the final, fully clamped instant count, narrowed to int.
            sampleparam.m_nSampleBlockSize = (int)nInstantCount;
        }
    }
}
