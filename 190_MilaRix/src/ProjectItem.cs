/*
 * Collects, for a set of runs, the result signals of one chart type whose names occur in every run
 * that has any such signals. The results are kept as RunItem entries in m_lstRunItem. Each
 * FindItems call clears the previous entries first. Dispose does the same clearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;

namespace MilaRix
{
    class ProjectItem
    {
        IProject m_IProject;
        public List<RunItem> m_lstRunItem;
        public ProjectItem(IProject iProject)
        {
            m_lstRunItem = new List<RunItem>();
            m_IProject = iProject;
        }

        /// <summary>
        /// Two passes. The first pass gathers each run's signals and narrows a name set to the
        /// names common to all those runs. The second pass keeps only signals with those names.
        /// Example: runs A{x,y,z}, B{y,z}, C{z,w} give the name set {z}, and each run keeps only
        /// its z signal.
        /// </summary>
        public void FindItems(List<RunInfo> lstFindRun)
        {
            ClearRunItems();

            List<int> lstType = new List<int>() { (int)Display.CHART_INFOR.CI_HORB_EA_VALUE };
            //记录第一个结果的名称
            List<string> lstFirstResultName = new List<string>();
            List<List<Signal>> lstRunSignals = new List<List<Signal>>();
            List<RunInfo> lstResultRun = new List<RunInfo>();
            //查找选中的运行记录
            var activeRun = m_IProject.GetActiveIRun();
            //对每个运行记录进行查找，得到信号
            foreach (RunInfo runInfo in lstFindRun)
            {
                // Run serials that the project cannot resolve are skipped.
                var iRun = m_IProject.GetIRun(runInfo.RunSerialNumber);
                if (iRun == null)
                {
                    continue;
                }
                List<Signal> lstSignal = new List<Signal>();
                iRun.FindSignal(lstType, ref lstSignal, true, false);
                // A run with no signals of the searched type is dropped entirely and does not
                // narrow the common name set.
                if (lstSignal.Count == 0)
                {
                    continue;
                }
                lstResultRun.Add(runInfo);
                lstRunSignals.Add(lstSignal);
                // The first run that has signals seeds the name set, without duplicates. Names
                // that appear only in later runs are never added.
                if (lstRunSignals.Count == 1)
                {
                    for (int i = 0; i < lstSignal.Count; i++)
                    {
                        var strSignalName = lstSignal[i].GetName();
                        if (!lstFirstResultName.Contains(strSignalName))
                        {
                            lstFirstResultName.Add(strSignalName);
                        }
                    }
                }
                else
                {
                    //检查是否存在
                    List<string> lstSiganlName = lstSignal.Select(s => s.GetName()).ToList();
                    //找出lstFirstResultName不存在lstSiganlName的的名称
                    List<string> lstNoNameResult = new List<string>();
                    // Names from the set that are missing in this run are collected first and
                    // removed afterwards, so the set is not changed while it is being indexed.
                    for (int i = 0; i < lstFirstResultName.Count; i++)
                    {
                        if (!lstSiganlName.Contains(lstFirstResultName[i]))
                        {
                            lstNoNameResult.Add(lstFirstResultName[i]);
                        }
                    }
                    //移除不存在的结果
                    foreach (var s in lstNoNameResult)
                    {
                        lstFirstResultName.Remove(s);
                    }
                }
            }
            if (lstRunSignals.Count > 0)
            {
                // lstRunSignals and lstResultRun were filled together, so index i refers to the
                // same run in both lists.
                for (int i = 0; i < lstRunSignals.Count; i++)
                {
                    List<Signal> lstSignal = lstRunSignals[i];
                    //进行筛选，筛选出
                    List<Signal> lstExistSignal = new List<Signal>();
                    foreach (var s in lstSignal)
                    {
                        if (lstFirstResultName.Contains(s.GetName()))
                        {
                            lstExistSignal.Add(s);
                        }
                    }
                    // If the common name set became empty, every run is skipped and m_lstRunItem
                    // stays empty.
                    if (lstExistSignal.Count == 0)
                    {
                        continue;
                    }
                    RunItem c = new RunItem();
                    c.m_RunInfo = lstResultRun[i];
                    c.m_lstSignal = lstExistSignal;
                    this.m_lstRunItem.Add(c);
                }
            }
        }

        /// <summary>
        /// 清除列表，释放资源
        /// </summary>
        private void ClearRunItems()
        {
            // Each item's signal list is emptied before the item list itself is cleared.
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
}
