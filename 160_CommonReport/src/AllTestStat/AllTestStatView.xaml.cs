/*
 * Shows the project's runs as a checkable list and turns the checked runs into statistic input for
 * an export. SetParam rebuilds the list from IProject.GetRunInfo and puts a synthetic "all" row
 * with serial "-1" first. RunPropertyChanged keeps that row and the real rows in step: checking
 * "all" copies its state to every row, and changing any other row recomputes "all". FillData reads
 * m_Project, so SetParam must run first. FillData writes one signal list and one run name per
 * checked run into the export parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;

using Algorithm;
using PreviewControl;
using ObdeVio;

namespace CommonReport.AllTestStat
{
    public partial class AllTestStatView : UserControl, IReport
    {
        /// <summary>
        /// Set by SetParam even when the project has no runs; FillData uses it to look up each
        /// run's signals.
        /// </summary>
        private IProject m_Project;
        /// <summary>
        /// Bound to m_listRun once in the constructor and then only cleared and refilled, so the
        /// binding stays valid. When runs exist, index 0 is the "all" row.
        /// </summary>
        private ObservableCollection<WpfRun> m_Runs;
        public AllTestStatView()
        {
            InitializeComponent();
            m_Runs = new ObservableCollection<WpfRun>();
            m_listRun.ItemsSource = m_Runs;
        }

        public void SetParam(IProject iProject, CommonChart commonChart, DataPreview dataPreview)
        {
            // Unsubscribes and drops the previous rows before loading new ones, so stale rows
            // never call RunPropertyChanged.
            ClearWpfRuns();
            this.m_Project = iProject;
            List<RunInfo> lstRun = iProject.GetRunInfo();

            if (lstRun == null || lstRun.Count == 0)
            {
                return;
            }

            // The serial "-1" is how FindAllRun and RunPropertyChanged tell the "all" row apart
            // from the real runs.
            WpfRun run = new WpfRun(MultiLanguage.GetText(1781), "-1", false);
            AddEvent(run);
            m_Runs.Add(run);
            foreach (RunInfo r in lstRun)
            {
                run = new WpfRun(r.Name, r.RunSerialNumber, false);
                AddEvent(run);
                m_Runs.Add(run);
            }
        }

        private void AddEvent(WpfRun run)
        {
            if (run == null)
            {
                return;
            }

            run.PropertyChanged += new PropertyChangedEventHandler(RunPropertyChanged);
        }

        private void RemoveEvent(WpfRun run)
        {
            if (run == null)
            {
                return;
            }

            run.PropertyChanged -= new PropertyChangedEventHandler(RunPropertyChanged);
        }


        /// <summary>
        /// Only "IsChecked" changes are acted on; every other property name falls through the
        /// switch.
        /// </summary>
        private void RunPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            String propName = e.PropertyName;
            WpfRun run = sender as WpfRun;
            switch (propName)
            {
                case "IsChecked":
                    String serial = run.RunSerial;
                    // 如果是所有的，那么算法需要进行采用所有的.
                    // 如果是单个的，则如果有一个改变并且为true，则总有进行变化. 
                    // 如果一个改变成false，则要看是否能变成false
                    if (serial == "-1")
                    {
                        bool isChecked = run.IsChecked;
                        foreach (WpfRun r in m_Runs)
                        {
                            if (r == run)
                            {
                                continue;
                            }
                            // The handler is detached around the assignment. Otherwise each row's
                            // change would re-enter this method through the else branch and
                            // rewrite the "all" row while the loop is still copying its state.
                            RemoveEvent(r);
                            r.IsChecked = isChecked;
                            AddEvent(r);
                        }
                    }
                    else
                    {
                        // The "all" row ends up checked only if every other row is checked. For
                        // example, with three runs, unchecking one clears it, and checking the
                        // last unchecked one sets it again.
                        WpfRun allRun = FindAllRun();
                        bool isAllChecked = true;
                        foreach (WpfRun r in m_Runs)
                        {
                            if (r == allRun)
                            {
                                continue;
                            }

                            if (false == r.IsChecked)
                            {
                                isAllChecked = false;
                                break;
                            }

                        }

                        // Detached for the same reason: setting the "all" row here must not
                        // cascade its state back onto every row.
                        RemoveEvent(allRun);
                        allRun.IsChecked = isAllChecked;
                        AddEvent(allRun);

                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the first row whose serial is "-1", or null if there is none; SetParam adds that
        /// row whenever it adds any row.
        /// </summary>
        private WpfRun FindAllRun()
        {
            WpfRun Allrun = null;
            foreach (WpfRun r in m_Runs)
            {
                if (r.RunSerial == "-1")
                {
                    Allrun = r;
                    break;
                }
            }
            return Allrun;
        }

        /// <summary>
        /// Keeps list order and includes the "all" row if it is checked.
        /// </summary>
        private List<WpfRun> GetSelectRun()
        {
            List<WpfRun> lstRun = new List<WpfRun>();
            foreach (WpfRun r in m_Runs)
            {
                if (r.IsChecked)
                {
                    lstRun.Add(r);
                }
            }
           return lstRun;
        }

        /// <summary>
        /// Returns false when nothing is checked. The "all" row is skipped because it has no
        /// signals of its own; checking it already checks every run. A run with no signals in group
        /// 1 is skipped, and no name is added for it, so the two output lists stay index-aligned.
        /// The result can still be true with both lists empty.
        /// </summary>
        public bool FillData(ExportDataPlugin.ExportUserSelTmpParam param)
        {
            List<WpfRun> lstRun = GetSelectRun();

            if (lstRun.Count == 0)
            {
                return false;
            }

            WpfRun AllRun = FindAllRun();

            // 只有一轮.
            List<int> lstGroup = new List<int>() { 1 };
            List<List<Signal>> lstProjctStatSignals = new List<List<Signal>>();
            List<string> lstRunStatName = new List<string>();
            foreach(WpfRun r in lstRun)
            {
                if (r == AllRun)
                {
                    continue;
                }
                
                List<Signal> lstSignal = new List<Signal>();
                m_Project.FindRunSignal(r.RunSerial, lstGroup, ref lstSignal);

                if (lstSignal.Count == 0)
                {
                    continue;
                }

                lstProjctStatSignals.Add(lstSignal);
                lstRunStatName.Add(r.RunName);
            }

            // Item i of the name list labels item i of the signal lists.
            param.m_ProjctStatSignals = lstProjctStatSignals;
            param.m_lstRunStatName = lstRunStatName;

            return true;
        }

        /// <summary>
        /// Detaches every row's handler and empties the bound list.
        /// </summary>
        public void Dispose()
        {
            ClearWpfRuns();
        }


        private void ClearWpfRuns()
        {
            foreach (WpfRun r in m_Runs)
            {
                RemoveEvent(r);
            }
            m_Runs.Clear();
        }

        public UserControl GetUserControl()
        {
            return this;
        }
      
    }
}
