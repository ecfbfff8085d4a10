/*
 * Builds the check tree for the currently opened project: one RunModel per run, one MacModel per
 * machine ID found among a run's signals, and one BaseTunnel per signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Algorithm;
using ObdeVio;

namespace ModalAnalysis
{
    public class ProjectUtil
    {
        /// <summary>
        /// 获取项目运行记录树形结构
        /// </summary>
        /// <returns></returns>
        public static bool GetProjectRunTree(int signalType = 1)
        {
            // Everything is read from the global MAGlobal.ST state. The method returns true
            // whenever it completes, and failures propagate as exceptions.
            MAGlobal.ST.OpenedPrjModel.Name = MAGlobal.ST.CurProject.GetProjectName();
            ObservableCollection<RunModel> runs = new ObservableCollection<RunModel>();
            foreach (Project.Run item in MAGlobal.ST.CurProject.Runs)
            {
                if (item != null)
                {
                    RunModel run = new RunModel()
                    {
                        TargetRun = item,
                        ShowName = item.GetShowName(),
                        ParentProject = MAGlobal.ST.OpenedPrjModel
                    };
                    LoadProjectContent(run, signalType);
                    runs.Add(run);
                }
            }
            // The whole run list is replaced, so the previous run nodes are dropped rather than
            // merged.
            MAGlobal.ST.OpenedPrjModel.RunModels = runs;
            return true;
        }

        /// <summary>
        /// 从Run中获取机器
        /// </summary>
        /// <param name="rm"></param>
        public static void LoadProjectContent(RunModel rm, int signalType)
        {
            string machinePattern = MultiLanguage.GetText(1109);
            List<Signal> signals = new List<Signal>();
            List<int> types = new List<int>() { signalType };
            rm.TargetRun.FindSignal(types, ref signals, true);
            foreach (Signal item in signals)
            {
                int macID = item.GetMachineID();
                // Signals are grouped by machine ID. A machine's display name is built from the
                // first signal seen for it, using a 1-based index and that signal's IP.
                MacModel machine = rm.Machines.FirstOrDefault(F => F.MacID == macID);
                if (machine == null)
                {
                    machine = new MacModel()
                    {
                        MacName = string.Format(machinePattern, macID + 1) + "(" + item.GetMachineIP() + ")",
                        MacID = macID,
                        ParentRun = rm
                    };
                }
                // IsChecked is set before ParentMac, and isChecked is already false, so the
                // initializer triggers no upward recount. isVisible stays false, so machine checks
                // skip this tunnel until it is made visible.
                BaseTunnel tunnel = new BaseTunnel(item.GetSerialNumber())
                {
                    SignalName = item.GetName(),
                    TargetSignal = item,
                    IsChecked = false,
                    ParentMac = machine,
                };
                machine.Tunnels.Add(tunnel);
                if (!rm.Machines.Contains(machine))
                {
                    rm.Machines.Add(machine);
                }
            }
        }
    }
    
}
