/*
 * View model for managing the sound-power analysis groups of a project. It gathers every signal of
 * every run whose type matches the group's input types into the shared AllSignals list. It wraps
 * project groups in PowerGroupViewModel items and exposes add, remove and calculate commands to a
 * view. The constructor that takes the analysis and the project must run first, because it fills
 * AllSignals and sets the fields the commands use. SelectedGroup is the target of remove and
 * calculate, and its setter keeps IsExistSelected in step for binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using Algorithm;
using System.Windows.Input;
using FenbeVel;
using System.Collections.ObjectModel;

namespace Algorithm
{
    public class PowerMgr : NotifyPropertyChanged
    {
        /// <summary>
        /// Static, so every instance shares it, and it is cleared and refilled each time
        /// FindAllSignal runs.
        /// </summary>
        public static List<SignalOfRun> AllSignals = new List<SignalOfRun>();
        private ObservableCollection<PowerGroupViewModel> groups = new ObservableCollection<PowerGroupViewModel>();
        /// <summary>
        /// Only wires the three commands; the public constructor chains here so the commands exist
        /// before any group is loaded.
        /// </summary>
        private PowerMgr()
        {
            addGroupCommand = new RelayCmd(() => { AddGroup(); });
            removeGroupCommand = new RelayCmd(() => { RemoveGroup(); });
            calculateCommand = new RelayCmd(() => { Calculate();});
            
        }

        private ICommand addGroupCommand;
        private ICommand removeGroupCommand;
        private ICommand calculateCommand;
        public PowerMgr(AnalysisAcoustics analysisAcoustics, IProject project):this()
        {
            this.analysisAcoustics = analysisAcoustics;
            this.project = project;
            FindAllSignal(analysisAcoustics, project);
            List<Group> gs = analysisAcoustics.FindPrjGroup(AcoustElementYTypes.PowerLevelSPMpEop);
            // Only the first existing group that is an SPWGroup is wrapped and selected; the loop
            // breaks there, so later matching groups are not added.
            for (int i = 0; i < gs.Count; i++)
            {
                SPWGroup item = gs[i] as SPWGroup;
                if (null != item)
                {
                    PowerGroupViewModel model = new PowerGroupViewModel(item);
                    Groups.Add(model);
                    SelectedGroup = model;
                    break;
                }
            }

        }
        /// <summary>
        /// For each run, asks the run's signal lookup for signals of the input types the algorithm
        /// query reports for this group type, and pairs each with its run. For example, two runs
        /// with three matching signals each yield six entries.
        /// </summary>
        private void FindAllSignal(AnalysisAcoustics analysisAcoustics, IProject project)
        {
			List<int> types = analysisAcoustics.m_AlgorithmQuery.GetGroupInputSignalType(AcoustElementYTypes.PowerLevelSPMpEop, 0);
            AllSignals.Clear();
            List<RunInfo> run = project.GetRunInfo();
            for (int i = 0; i < run.Count; i++)
            {
                string runName = run[i].RunSerialNumber;
                ILookupSignal ils = project.GetRunLookupSignal(runName);
                List<Signal> signals = new List<Signal>();
                ils.FindSignal(types, ref signals, true, false);
                foreach (var item in signals)
                {
                    AllSignals.Add(new SignalOfRun(run[i], item));
                }
            }
        }
        private IProject project;
        private AnalysisAcoustics analysisAcoustics;
        /// <summary>
        /// 添加组
        /// </summary>
        public void AddGroup()
        {
            // Requires an open project and at least one candidate signal; otherwise nothing is
            // created.
            if (project.IsOpenProject() && AllSignals.Count>0)
            {
                SPWGroup g = analysisAcoustics.PrjAnalysisCreateGroup(AcoustElementYTypes.PowerLevelSPMpEop) as SPWGroup;
                if (null != g)
                {
                    // The new group gets its algorithm before it is wrapped, so the view model
                    // sees it from the start.
                    g.CreateDHAlgorithm(AcoustAlgorithmClassfy.EA_SecondSoundPower);
                    PowerGroupViewModel model = new PowerGroupViewModel(g);
                    Groups.Add(model);
                    SelectedGroup = model;
                }
            }
        }

        public void RemoveGroup()
        {
            if (null != SelectedGroup)
            {
                // The project group is deleted before the view model is dropped, and the selection
                // is cleared so IsExistSelected turns false.
                if (Groups.Contains(SelectedGroup))
                {
                    analysisAcoustics.DelPrjGroup(SelectedGroup.Group);
                    Groups.Remove(SelectedGroup);
                    SelectedGroup = null;
                }
            }
        }
        public void Calculate()
        {
            if (null != SelectedGroup)
            {
                // Runs the group's calculation first; a result window opens only when that left at
                // least one judge row.
                selectedgroup.Group.Caculate();
                 if(selectedgroup.Group.Parameters.FJudgeRows.Count>0)
                {
                    System.Windows.Window window = null;
                    // The window follows the selected method: a discrete method gets a
                    // desirability window, and a scan method gets a scan window sized by the face
                    // count of the first row. Any other method opens nothing.
                    if (SelectedGroup.SelectedMethod is DiscreteMethodProxy)
                    {
						window = new DesirabilityWindow();
                    }
                    else if (SelectedGroup.SelectedMethod is ScanMethodProxy)
                    {
                        int count = (selectedgroup.Group.Parameters.FJudgeRows[0] as Algorithm.ContinousData).FaceDatas.Count;
                        window = new ScanWindow()
                        {
                            FaceCount = count,
                        };
                    }
                    if (window != null)
                    {
                        // Shown modally over the main window and bound to the judge rows.
                        window.Owner = System.Windows.Application.Current.MainWindow;
                        window.DataContext = selectedgroup.Group.Parameters.FJudgeRows;
                        window.ShowDialog();
                    }
                }
            }
        }

        public ObservableCollection<PowerGroupViewModel> Groups
        {
            get
            {
                return groups;
            }
            set
            {
                if (groups != value)
                {
                    groups = value;
                    OnPropertyChanged("Groups");
                }
            }
        }

        private PowerGroupViewModel selectedgroup;
        /// <summary>
        /// Setting a different group raises SelectedGroup and sets IsExistSelected to whether the
        /// new value is non-null.
        /// </summary>
        public PowerGroupViewModel SelectedGroup { get { return selectedgroup; }
            set {
                if (selectedgroup != value)
                {
                    selectedgroup = value;
                    if (value != null)
                    {
                        IsExistSelected = true;
                    }
                    else
                    {
                        IsExistSelected = false;
                    }
                    OnPropertyChanged("SelectedGroup");
                }
            }
        }

        public ICommand AddGroupCommand
        {
            get { return addGroupCommand;}
        }
        public ICommand RemoveGroupCommand { get { return removeGroupCommand; } }

        public ICommand CalculateCommand { get { return calculateCommand; } }
        private bool isExistSelected;
        public bool IsExistSelected
        {
            get
            {
                return isExistSelected;
            }
            set
            {
                if (isExistSelected != value)
                {
                    isExistSelected = value;
                    OnPropertyChanged("IsExistSelected");
                }
            }
        }
    }

    /// <summary>
    /// Pairs a found signal with the run it came from; Name joins the run name and the signal name
    /// with a hyphen, so run "R1" and signal "Mic1" give "R1-Mic1".
    /// </summary>
    public class SignalOfRun : NotifyPropertyChanged
    {
        public SignalOfRun(RunInfo run, Signal signal)
        {
            host = run;
            this.signal = signal;
        }
        private RunInfo host;
        private Signal signal;
        public string Name
        {
            get
            {
                return string.Format("{0}-{1}", host.Name, signal.GetName());
            }
        }

        public Signal GetSignal()
        {
            return this.signal;
        }
    }
}
