/*
 * Static helpers that group signal headers for the tree, produce the localized labels for
 * algorithm and machine nodes, and capture and look up expansion state across rebuilds.
 * GetDicAlgName and GetDicMachine split headers into groups keyed by signal type and by machine
 * id. GetAlgName and GetMachineName label those groups. GetExpandStatus snapshots the current
 * top-level nodes into AlgExpandStatus objects, which the two expand-status lookups then search by
 * name.
 */
using System.Collections.Generic;
using AlgorithmEnumer;
using System.Collections.ObjectModel;

namespace MilaRix
{
    public class SignalTreeData
    {
        public static Dictionary<int, List<ValrolorSignalHeader>> GetDicAlgName(List<ValrolorSignalHeader> lst)
        {
            Dictionary<int, List<ValrolorSignalHeader>> dicAlgNames = new Dictionary<int, List<ValrolorSignalHeader>>();

            // Each list is created holding its first header, so every group in the result is
            // non-empty; an empty input gives an empty dictionary.
            foreach (ValrolorSignalHeader header in lst)
            {
                int signalType = header.GetSignalType();
                if (dicAlgNames.ContainsKey(signalType))
                {
                    dicAlgNames[signalType].Add(header);
                }
                else
                {
                    List<ValrolorSignalHeader> lstSignalHeader = new List<ValrolorSignalHeader>();
                    lstSignalHeader.Add(header);
                    dicAlgNames.Add(signalType, lstSignalHeader);
                }
            }
            return dicAlgNames;
        }

        public static string GetAlgName(int signalType)
        {
            // Any signal type without a case below gets an empty name.
            string algName = "";
            switch (signalType)
            {
                case (int)SIGTYP.RUNCHA:
                    algName = ObdeVio.MultiLanguage.GetText(38143);
                    break;
                case (int)SIGTYP.ECTWAVE:
                    algName = ObdeVio.MultiLanguage.GetText(38180);
                    break;
                case (int)SIGTYP.BENDING:
                    algName = ObdeVio.MultiLanguage.GetText(38144);
                    break;
                case (int)SIGTYP.MACHTEMP:
                    algName = ObdeVio.MultiLanguage.GetText(38182);
                    break;
                case (int)SIGTYP.REVCHA:
                    algName = ObdeVio.MultiLanguage.GetText(38174);
                    break;
                case (int)SIGTYP.WEIGHTCHA:
                    algName = ObdeVio.MultiLanguage.GetText(38175);
                    break;
            }
            return algName;
        }

        public static Dictionary<int, List<ValrolorSignalHeader>> GetDicMachine(List<ValrolorSignalHeader> lst)
        {
            Dictionary<int, List<ValrolorSignalHeader>> dicMachines = new Dictionary<int, List<ValrolorSignalHeader>>();
            // Same grouping as GetDicAlgName, keyed by machine id instead of signal type.
            foreach (ValrolorSignalHeader header in lst)
            {
                int mackineId = header.GetMachineId();
                if (dicMachines.ContainsKey(mackineId))
                {
                    dicMachines[mackineId].Add(header);
                }
                else
                {
                    List<ValrolorSignalHeader> lstChannel = new List<ValrolorSignalHeader>();
                    lstChannel.Add(header);
                    dicMachines.Add(mackineId, lstChannel);
                }
            }
            return dicMachines;
        }

        public static string GetMachineName(int machineId, int signalType)
        {
            List<int> lstConSideredSignalType = ValrolorFileCreater.GetConsiderSignalTypeList();
            string MachNameFormat = "";
            // Requires the considered-type list to have at least five entries. Types at positions
            // 3 and 4 use format text 38173; all others use text 666.
            if (signalType == lstConSideredSignalType[3] ||
                signalType == lstConSideredSignalType[4])
            {
                MachNameFormat = ObdeVio.MultiLanguage.GetText(38173);
            }
            else 
            {
                MachNameFormat = ObdeVio.MultiLanguage.GetText(666);
            }
            
            // The zero-based id is shown one-based: machine id 0 fills the format's placeholder
            // with 1.
            string machName = string.Format(MachNameFormat, machineId + 1);
            return machName;
        }

        public static List<AlgExpandStatus> GetExpandStatus(ObservableCollection<SignalTreeItemData> items)
        {
            List<AlgExpandStatus> lstStatus = new List<AlgExpandStatus>();
            // Records only the top-level algorithm nodes; their machine children are captured
            // inside AlgExpandStatus, and signal nodes are not recorded.
            foreach (SignalTreeItemData itemData in items)
            {
                AlgExpandStatus algStatus = new AlgExpandStatus(itemData);
                lstStatus.Add(algStatus);
            }
            return lstStatus;
        }

        public static bool GetAlgExpandStatus(string algName, List<AlgExpandStatus> lstStatus)
        {
            bool isExpand = false;
            // The first snapshot with a matching name wins. No match, as for a newly appearing
            // algorithm, gives false.
            foreach (AlgExpandStatus status in lstStatus)
            {
                if (status.m_AlgName == algName)
                {
                    isExpand = status.m_IsExpand;
                    break;
                }
            }
            return isExpand;
        }

        public static bool GetMachineExpandStatus(string algName, string machineName, List<AlgExpandStatus> lstStatus)
        {
            bool isExpand = false;
            foreach (AlgExpandStatus status in lstStatus)
            {
                // Machine state is searched only inside the first algorithm snapshot with the
                // given name.
                if (status.m_AlgName == algName)
                {
                    isExpand = status.GetMachineExpandStatus(machineName);
                    break;
                }
            }
            return isExpand;
        }
    }

    /// <summary>
    /// Snapshot of one algorithm node's expanded flag and of its machine children's flags, keyed by
    /// their display names.
    /// </summary>
    public class AlgExpandStatus
    {
        public string m_AlgName;
        public bool m_IsExpand;
        Dictionary<string, bool> m_MachineExpandStatus;

        public AlgExpandStatus(SignalTreeItemData itemData)
        {
            this.m_AlgName = itemData.Name;
            this.m_IsExpand = itemData.IsExpand;
            this.m_MachineExpandStatus = new Dictionary<string, bool>();
            foreach (SignalTreeItemData child in itemData.Items)
            {
                string machineName = child.Name;
                // Duplicate machine names keep the first child's state.
                if (!m_MachineExpandStatus.ContainsKey(machineName))
                {
                    m_MachineExpandStatus.Add(machineName, child.IsExpand);
                }
            }
        }

        public bool GetMachineExpandStatus(string machineName)
        {
            // An unknown machine name reads as collapsed.
            return m_MachineExpandStatus.ContainsKey(machineName) && m_MachineExpandStatus[machineName];
        }
    }
}
