/*
 * For a given set of runs, collects the time signals whose names appear in every run that has any
 * time signals. The result is stored as one RunItem per run, holding that run's info and its
 * matching signals. FindItems first clears the previous items, then gathers each run's time
 * signals and narrows a shared set of names to those present in all of them. In a second pass it
 * keeps only signals with those names. RunItem is the per-run container, and ClearSignals empties
 * its list in place.
 */
using Algorithm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MilaRix
{
    /// <summary>
    /// 项目项
    /// </summary>
    class ProjectItem
    {
        public List<RunItem> m_lstRunItem;
        private IProject m_IProject;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ProjectItem(IProject iProject)
        {
            m_lstRunItem = new List<RunItem>();
            m_IProject = iProject;
        }

        /// <summary>
        /// 找到对应的Run
        /// </summary>
        public void FindItems(List<RunInfo> lstFindRun)
        {
            // The signal lists of the old items are emptied in place, not just dropped, so
            // anything still holding one of those lists sees it become empty.
            ClearRunItems();
            List<int> para = new List<int>();
            para.Add(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            List<string> nameCollection = new List<string>();
            List<List<Signal>> signalList = new List<List<Signal>>();
            List<RunInfo> haveSignalRunList = new List<RunInfo>();
            IRun iActiveRun = m_IProject.GetActiveIRun();
            foreach (RunInfo info in lstFindRun)
            {
                // Runs that the project cannot find, and runs with no time signals, are skipped.
                // They also take no part in narrowing the name set.
                IRun curRun = m_IProject.GetIRun(info.RunSerialNumber);
                if (curRun == null)
                {
                    continue;
                }
                List<Signal> lstSignal = new List<Signal>();
                curRun.FindSignal(para, ref lstSignal, true, false);
                if (lstSignal.Count == 0)
                {
                    continue;
                }
                // The two lists are appended together, so index n of haveSignalRunList and index n
                // of signalList always describe the same run.
                haveSignalRunList.Add(info);
                signalList.Add(lstSignal);
                // The first run seeds the name set, with duplicate names added once. Each later
                // run removes the names it lacks. For example, runs with {a, b, c} and {b, c, d}
                // leave {b, c}.
                if (signalList.Count == 1)
                {
                    for (int n = 0; n < lstSignal.Count; n++)
                    {
                        string name = lstSignal[n].GetName();
                        if (!nameCollection.Contains(name))
                        {
                            nameCollection.Add(name);
                        }
                    }
                }
                else
                {
                    List<string> allName = lstSignal.Select(s => s.GetName()).ToList();
                    List<string> removeName = new List<string>();
                    for (int n = 0; n < nameCollection.Count; n++)
                    {
                        if (!allName.Contains(nameCollection[n]))
                        {
                            removeName.Add(nameCollection[n]);
                        }
                    }
                    // Names are removed after the scan, because removing them inside the indexed
                    // loop would skip entries.
                    foreach (string item in removeName)
                    {
                        nameCollection.Remove(item);
                    }
                }
            }
            // Each kept run retains only its signals whose names are in the shared set. For the
            // example above, both runs keep b and c. A run left with no signals gets no RunItem.
            for (int n = 0; n < signalList.Count; n++)
            {
                List<Signal> lstSignal = signalList[n];
                List<Signal> lstAddSignal = new List<Signal>();
                foreach (Signal iSignal in lstSignal)
                {
                    if (nameCollection.Contains(iSignal.GetName()))
                    {
                        lstAddSignal.Add(iSignal);
                    }
                }
                if (lstAddSignal.Count != 0)
                {
                    RunItem item = new RunItem();
                    item.m_RunInfo = haveSignalRunList[n];
                    item.m_lstSignal = lstAddSignal;
                    m_lstRunItem.Add(item);
                }
            }
        }

        private void ClearRunItems()
        {
            for (int i = 0; i < m_lstRunItem.Count; i++)
            {
                m_lstRunItem[i].ClearSignals();
            }
            m_lstRunItem.Clear();
        }

        public void Dispose()
        {
            ClearRunItems();
        }

    }

    /// <summary>
    /// 工程Run对象，存储Run信息与Run小于所有工程的相同信号名的信号（数据项）对象
    /// </summary>
    class RunItem
    {
        public List<Signal> m_lstSignal;
        public RunInfo m_RunInfo;
        public void ClearSignals()
        {
            m_lstSignal.Clear();
        }
    }
}
