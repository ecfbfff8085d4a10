/*
 * Finds the Signal for a measurement node with a given modal-reference flag. It either queries an
 * ILookupSignal or scans a given list, and the first match wins. resSignal is null when nothing
 * matches or when the lookup is null.
 */
using System.Collections.Generic;
using Algorithm;

namespace MilaRix
{
    public class PurityChannelMgr
    {
        public PurityChannelMgr()
        {
        }

        public void GetSignal(ILookupSignal iFindSignal, int MeaNodeId, bool IsResponse, out Signal resSignal)
        {
            resSignal = null;
            if (iFindSignal == null)
            {
                return;
            }

            List<Signal> lstSignals = new List<Signal>();
            List<int> lstMachineIDs;

            // Only machine id 1 is queried, so signals on any other machine are never found here.
            lstMachineIDs = new List<int>() { 1 };//目前没有多台机器,都在同一台机器上
            iFindSignal.FindSignal(lstMachineIDs, ref lstSignals, true, false);

            foreach (var iter in lstSignals)
            {
                // The IsResponse argument is compared with IsModalRef, so passing true selects
                // signals flagged as modal references.
                if ((iter.GetMeaNodeID() == MeaNodeId) && (iter.IsModalRef() == IsResponse))
                {
                    resSignal = iter;
                    break;
                }
            }
        }

        public void GetSignal(List<Signal> lstSignal, int MeaNodeId, bool IsRef, out Signal resSignal)
        {
            resSignal = null;
            foreach (var iter in lstSignal)
            {
                if (iter.GetMeaNodeID() == MeaNodeId && iter.IsModalRef() == IsRef)
                {
                    resSignal = iter;
                    break;
                }
            }
        }
    }
}
