/*
 * Keeps the store type continuous after sample-rate or trigger edits, re-syncs the team sample
 * parameters after a rate change, and returns the parameter IDs that changed, passed through
 * CheckSameID.
 */
using System.Collections.Generic;
using Channel;
using LorveRa;
namespace LorveRa
{
    public class LimitSampleParam_Common_Group : LorveRa.ILimitSampleParam
    {
        public override List<int> CheckAfterChangeSampleFreq(int nTeamID)
        {
            List<int> lstChangeParamID = new List<int>();

            #region CheckAfterChangeSampleFreq:Case1 此时存储方式为瞬态存储
            CheckStoreType(lstChangeParamID);
            #endregion

            #region 连续存储采样点数超过限制值

            // ID 15 is added when the continuous-sample sync returns true. The sync runs only
            // after the store type has been forced to continuous.
            bool bMustInstant = ICheckSampleMode.SyncAllTeamSampleParamUseContinue(m_InstrumentManage, m_HardWareControl);
            if (bMustInstant)
            {
                lstChangeParamID.Add(15);
            }

            #endregion

            // Soft sample parameters are refreshed from the team settings before the list is
            // returned.
            m_InstrumentManage.UpdateParamFromSoftSampleParamUseTeam();
            return ILimitSampleParam.CheckSameID(lstChangeParamID);
        }

        public override List<int> CheckAfterChangeTrigParam(int nEditParamType)
        {
            List<int> lstChangeParamID = new List<int>();

            CheckStoreType(lstChangeParamID);
            return ILimitSampleParam.CheckSameID(lstChangeParamID);
        }

        /// <summary>
        /// ID 0 is added only when the store type actually had to be switched to continuous.
        /// </summary>
        private void CheckStoreType(List<int> lstChangeParamID)
        {
            if (m_InstrumentManage.GetStoreType() != enumStoreType.TYPE_CONTINUE.GetHashCode())
            {
                m_InstrumentManage.ChangeStoreType(enumStoreType.TYPE_CONTINUE.GetHashCode());
                lstChangeParamID.Add(0);
            }
        }
    }
}
