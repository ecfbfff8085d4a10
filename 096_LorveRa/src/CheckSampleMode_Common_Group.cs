/*
 * Delegates to ICheckSampleMode.SyncAllTeamSampleParamUseContinue with the instrument and hardware
 * managers, then returns a new change list that is always empty.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Channel;

namespace LorveRa
{
    public class CheckSampleMode_Common_Group : ICheckSampleMode
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<int> FillSampleParam()
        {
            List<int> lstChange = new List<int>();
            ICheckSampleMode.SyncAllTeamSampleParamUseContinue(m_InstrumentManage, m_HardWareControl);
            return lstChange;
        }
    }
}
