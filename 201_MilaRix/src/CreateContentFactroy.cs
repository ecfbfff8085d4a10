/*
 * Picks the WpfContent subclass for a cell from its CellType and passes on only the arguments that
 * subclass takes. SignalResult cells get the signal and run identifiers, VesselNumberValue cells
 * get machine and channel ids, and RunNameHeader cells get run identifiers. Any other type becomes
 * a plain WpfContent, and the extra arguments are ignored.
 */
using Algorithm; 

namespace MilaRix
{
    /// <summary>
    /// content构造工厂
    /// </summary>
    class CreateContentFactroy
    {
        public static WpfContent CreateWpfContent(int id, CellType cellType, string content
            ,bool isCanModify = false, Signal signal = null, string runSerial = "", string runName = ""
            , int machineId = 0, int channelId = 0)
        {
            WpfContent wpfContent = null;
            if (cellType == CellType.SignalResult)
            {
                wpfContent  = new WpfSignalResult(id, cellType, content, isCanModify, signal, runSerial,runName);
            }
            else if (cellType == CellType.VesselNumberValue)
            {
                wpfContent = new WpfSignalContent(id, cellType, content, isCanModify,
                    machineId,channelId);
            }
            else if (cellType == CellType.RunNameHeader)
            {
                wpfContent = new WpfRunHeader(id, cellType, content, isCanModify,runSerial,runName);
            }
            else
            {
                wpfContent = new WpfContent(id, cellType, content, isCanModify);
            }

            return wpfContent;
        }
    }
}
