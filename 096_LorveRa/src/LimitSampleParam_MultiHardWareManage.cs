/*
 * Makes any sample-rate or trigger edit force continuous storage, reporting ID 0 when the store
 * type is switched. A sample-rate edit also marks the shared SampleParam as continuous and
 * reapplies it through SetAllSampleParam. It reports ID 15 when that call returns true.
 */
using System.Collections.Generic;
using Channel;
namespace LorveRa
{
    public class LimitSampleParam_MultiHardWareManage : ILimitSampleParam
    {
        #region ILimitSampleParam 成员

        /// <summary>
        /// 修改采样率后，存储方式改为连续存储，并按连续采样重新设置采样参数
        /// </summary>
        /// <param name="nTeamID"></param>
        /// <returns></returns>
        public override List<int> CheckAfterChangeSampleFreq(int nTeamID)
        {
            List<int> lstChangeParamID = new List<int>();

            if (m_InstrumentManage.GetStoreType() != enumStoreType.TYPE_CONTINUE.GetHashCode())
            {
                m_InstrumentManage.ChangeStoreType(enumStoreType.TYPE_CONTINUE.GetHashCode());
                lstChangeParamID.Add(0);
            }

            float fltMaxContinueSampleFreq = 1000;
            m_HardWareControl.GetMaxContinueSampleFeq(out fltMaxContinueSampleFreq);
            Channel.SampleParam tSampleParam = m_InstrumentManage.GetSampleParam();
            // The mode is set to continuous on the fetched SampleParam before SetAllSampleParam
            // pushes it out. UpdateParamFromSoftSampleParam then refreshes the parameters derived
            // from it.
            tSampleParam.m_nSampleMode = (int)enumSampleMode.MODE_CONTINUE;
            bool bMustInstant = ICheckSampleMode.SetAllSampleParam(m_InstrumentManage, m_HardWareControl, tSampleParam);
            if (bMustInstant)
            {
                lstChangeParamID.Add(15);
            }
            m_InstrumentManage.UpdateParamFromSoftSampleParam();

            return ILimitSampleParam.CheckSameID(lstChangeParamID);
        }

        #region CheckAfterChangeTrigParam
        public override List<int> CheckAfterChangeTrigParam(int nEditParamType)
        {
            List<int> lstChangeParamID = new List<int>();
            if (m_InstrumentManage.GetStoreType() != enumStoreType.TYPE_CONTINUE.GetHashCode())
            {
                m_InstrumentManage.ChangeStoreType(enumStoreType.TYPE_CONTINUE.GetHashCode());
                lstChangeParamID.Add(0);
            }

            // Unlike the sample-rate path, this list is returned without CheckSameID. It can hold
            // at most one ID.
            return lstChangeParamID;
        }
        #endregion


        #endregion
    }
}
