/*
 * Backs a view of one data file's channel list (tunnels) together with the experiment and
 * recognition methods chosen for that file. The constructor creates the DataFileModel, subscribes
 * to its file-selection event, and then calls the Initialization hook, so a subclass can fill the
 * method list before handlers are hooked onto it. Choosing a method, or a recognition method,
 * writes that choice onto the selected file and asks it to revalidate. Adding tunnels reads the
 * checked signals from the opened project's run tree and merges them into the selected file's list
 * by serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ObdeVio;
using FenbeVel;
using MainController;
using Project;
using System.Collections.ObjectModel;
using System.IO;

namespace ModalAnalysis
{
    public class BaseModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Raised when DelTunnels removes the last tunnel, and on every ClearTunnels call.
        /// </summary>
        public Action TunnelCleared;

        /// <summary>
        /// Raised with the tunnel whose Selected callback fired; AttachTunnelEvents wires that
        /// callback.
        /// </summary>
        public Action<Tunnel> TunnelSelectedChanged;

        /// <summary>
        /// Raised by the SelectedExperimentMethod setter, and only when the new value is non-null.
        /// </summary>
        public Action<ExperimentMethod> SelectedExperimentMethodChanged;
        
        protected int fileFilter;
        protected MeasureType method;
        protected DataFileModel dataFile;
        protected System.Collections.ObjectModel.ObservableCollection<ProjectModel> project;
        /// <summary>
        /// Created inline so that a subclass's Initialization, called from the base constructor,
        /// can add to it at once.
        /// </summary>
        protected ObservableCollection<ExperimentMethod> experimentMethods = new ObservableCollection<ExperimentMethod>();        
        protected bool hasExperimentMethods;
        protected bool hasRecognizeMethods;
        /// <summary>
        /// Set by subclasses in Initialization; InitializeDefaultValues marks it selected when
        /// present.
        /// </summary>
        protected ExperimentMethod defaultMethod;
        protected ExperimentMethod selectedExperimentMethod;
        protected ICommand deleteTunnelCmd;
        protected ICommand clearTunnelCmd;
        protected ICommand loadCmd;
        protected ICommand addTunnelCmd;

        /// <summary>
        /// The order matters: Initialization fills ExperimentMethods before AttachSelectedEvents
        /// walks them, and handlers exist before the default method is marked selected.
        /// </summary>
        public BaseModel()
        {
            dataFile = new DataFileModel(this);
            // Subscribed before anything else so that a file selection made later restores that
            // file's methods and tunnel callbacks.
            dataFile.SelectedFileChanged += SelectFileChanged;
            Initialization();
            AttachSelectedEvents();
            InitializeDefaultValues();
            LoadCommand = new RelayCmd(() => { Load(); });
            AddTunnelCommand = new RelayCmd(() => { AddTunnels(); });
            DeleteTunnelCommand = new RelayCmd(() => { DelTunnels(); });
            ClearTunnelCommand = new RelayCmd(() => { ClearTunnels(); });
        }

        protected virtual void Initialization()
        {
        }

        protected virtual void InitializeDefaultValues()
        {
            if (defaultMethod != null)
            {
                defaultMethod.IsSelected = true;
            }
        }

        /// <summary>
        /// Rebuilds the run tree for SignalType and exposes the opened project model as the single
        /// root item. The root is unchecked and expanded, and every run under it is collapsed.
        /// </summary>
        protected virtual void LoadTreeData()
        {
            ProjectUtil.GetProjectRunTree(SignalType);
            Project = new ObservableCollection<ProjectModel>();
            Project.Add(MAGlobal.ST.OpenedPrjModel);
            MAGlobal.ST.OpenedPrjModel.IsChecked = false;
            MAGlobal.ST.OpenedPrjModel.IsExpanded = true;

            if (MAGlobal.ST.OpenedPrjModel.RunModels != null && MAGlobal.ST.OpenedPrjModel.RunModels.Count > 0)
            {
                foreach (var run in MAGlobal.ST.OpenedPrjModel.RunModels)
                {
                    run.IsExpanded = false;
                }
            }
        }

        /// <summary>
        /// The base getter throws, so any subclass whose Load reaches LoadTreeData must override
        /// this. OMAModel returns 1.
        /// </summary>
        protected virtual int SignalType
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Only a view onto the selected detail file's collection: it is null while no file is
        /// selected, so each tunnel command checks for null first. Changing the selected file
        /// changes what this returns, which is why SelectFileChanged raises the change notification
        /// for it.
        /// </summary>
        public ObservableCollection<Tunnel> Tunnels
        {
            get
            {
                if (this.dataFile.SelectedDetailFile != null)
                {
                    return this.dataFile.SelectedDetailFile.Tunnels;
                }

                return null;
            }
            // Ignored when no file is selected or when the same collection is passed again.
            private set
            {
                if (this.dataFile.SelectedDetailFile != null && this.dataFile.SelectedDetailFile.Tunnels != value)
                {
                    this.dataFile.SelectedDetailFile.Tunnels = value;
                    OnPropertyChanged("Tunnels");
                }
            }
        }

        public ICommand DeleteTunnelCommand
        {
            get { return deleteTunnelCmd; }
            set
            {
                if (deleteTunnelCmd != value)
                {
                    deleteTunnelCmd = value;
                    OnPropertyChanged("DeleteTunnelCommand");
                }
            }
        }

        public ICommand AddTunnelCommand
        {
            get { return addTunnelCmd; }
            set
            {
                if (addTunnelCmd != value)
                {
                    addTunnelCmd = value;
                    OnPropertyChanged("AddTunnelCommand");
                }
            }
        }

        public ICommand ClearTunnelCommand
        {
            get { return clearTunnelCmd; }
            set
            {
                if (clearTunnelCmd != value)
                {
                    clearTunnelCmd = value;
                    OnPropertyChanged("ClearTunnelCommand");
                }
            }
        }

        public ICommand LoadCommand
        {
            get { return loadCmd; }
            set
            {
                if (loadCmd != value)
                {
                    loadCmd = value;
                    OnPropertyChanged("LoadCommand");
                }
            }
        }

        public ObservableCollection<ProjectModel> Project
        {
            get { return project; }
            set
            {
                if (project != value)
                {
                    project = value;
                    OnPropertyChanged("Project");
                }
            }
        }

        public ObservableCollection<ExperimentMethod> ExperimentMethods
        {
            get { return experimentMethods; }
            set
            {
                if (experimentMethods != value)
                {
                    experimentMethods = value;
                    OnPropertyChanged("ExperimentMethods");
                }
            }
        }

        /// <summary>
        /// Unlike the command properties, this raises a change notification on every set, even when
        /// the value is unchanged.
        /// </summary>
        public bool HasExperimentMethods
        {
            get { return hasExperimentMethods; }
            set
            {
                hasExperimentMethods = value;
                OnPropertyChanged("HasExperimentMethods");
            }
        }

        public bool HasRecognizeMethods
        {
            get { return hasRecognizeMethods; }
            set
            {
                hasRecognizeMethods = value;
                OnPropertyChanged("HasRecognizeMethods");
            }
        }

        public DataFileModel DataFile
        {
            get { return dataFile; }
        }

        public int FileFilter
        {
            get { return fileFilter; }
        }

        public MeasureType Method
        {
            get { return method; }
        }

        /// <summary>
        /// On a change, the new method is marked selected, its HasRecognizeMethods value is copied
        /// here, and the change event fires. A null value is still stored and announced, but
        /// HasRecognizeMethods keeps its old value and no event fires.
        /// </summary>
        public ExperimentMethod SelectedExperimentMethod
        {
            get
            {
                return selectedExperimentMethod;
            }
            set
            {
                if (selectedExperimentMethod != value)
                {
                    selectedExperimentMethod = value;
                    if (selectedExperimentMethod != null)
                    {
                        selectedExperimentMethod.IsSelected = true;
                    }
                    if (selectedExperimentMethod != null)
                    {
                        HasRecognizeMethods = selectedExperimentMethod.HasRecognizeMethods;

                        if (SelectedExperimentMethodChanged != null)
                        {
                            SelectedExperimentMethodChanged(selectedExperimentMethod);
                        }
                    }

                    OnPropertyChanged("SelectedExperimentMethod");
                }
            }
        }

        /// <summary>
        /// Subclasses set DataFile's directory and extension before calling this.
        /// </summary>
        public virtual void Load()
        {
            DataFile.LoadFiles();
        }

        /// <summary>
        /// The base model accepts every file, and CanValidateFile reports false.
        /// </summary>
        public virtual bool ValidateFile(DataFileInfo datafile)
        {
            return true;
        }

        public virtual bool CanValidateFile
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Hooks each method's selection callbacks, but only when no handler is there yet, so
        /// calling this again adds no second handler.
        /// </summary>
        protected void AttachSelectedEvents()
        {

            if (ExperimentMethods != null)
            {
                foreach (ExperimentMethod item in ExperimentMethods)
                {
                    if (item.Selected == null)
                    {
                        // Selecting a method makes it current, stores its Method on the selected
                        // file if one exists, and revalidates the selected file.
                        item.Selected += (F) =>
                         {
                             SelectedExperimentMethod = F;
                             if (DataFile.SelectedDetailFile != null)
                             {
                                 DataFile.SelectedDetailFile.ModelExperimentMethod = F.Method;
                             }
                             DataFile.ValidateSelectedFile();
                         };
                    }

                    if (item.RecognizeMethodSelected == null)
                    {
                        item.RecognizeMethodSelected -= this.RecognizeMethodSelected;
                        // Removing before adding keeps this model's handler to at most one
                        // subscription.
                        item.RecognizeMethodSelected += this.RecognizeMethodSelected;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the chosen recognition method on the selected file, if one exists, then
        /// revalidates; validation runs even when no file is selected.
        /// </summary>
        private void RecognizeMethodSelected(RecognizeMethod m)
        {
            if (DataFile.SelectedDetailFile != null)
            {
                DataFile.SelectedDetailFile.ModelRecognizeMethod = m.Method;
            }
            DataFile.ValidateSelectedFile();
        }

        /// <summary>
        /// Flattens runs, their machines and their checked tunnels into one list of signals. Each
        /// signal becomes a Tunnel carrying its signal's metadata, and that Tunnel either
        /// overwrites the existing tunnel with the same SN or is appended.
        /// </summary>
        private void AddTunnels()
        {
            if (Tunnels == null)
            {
                return;
            }
            var selectedSiglal = (from a in MAGlobal.ST.OpenedPrjModel.RunModels.SelectMany(t => t.Machines, (t, r) => new { t, r })
                                  from s in a.r.Tunnels.Where(s => s.IsChecked).Select(t => t)
                                  select s).ToList();
            // The inner All is true when no checked signal matches an existing tunnel by path and
            // name, both compared ignoring case. For example, a signal at "D:\a.dat" named "x"
            // matches a tunnel at "d:\A.dat" named "X", so the user is asked to confirm, and
            // declining aborts the whole add.
            if (!selectedSiglal.All(F => Tunnels.FirstOrDefault(R => string.Compare(R.Path, F.TargetSignal.GetFilePath(), true) == 0 && string.Compare(R.Name, F.SignalName, true) == 0) == null))
            {
                if (!DHMsgBox.ShowDialog(19031, DHMsgBoxIcon.Warning, true).Value)
                {
                    return;
                }
            }

            foreach (var item in selectedSiglal)
            {
                if (item.TargetSignal != null)
                {
                    item.FilePath = item.TargetSignal.GetFilePath();
                }
                Tunnel t = new Tunnel()
                {
                    Coordinate = item.TargetSignal.GetCoordinate(),
                    Direction = item.TargetSignal.GetDirection(),
                    MacID = item.TargetSignal.GetMachineID(),
                    ChnID = item.TargetSignal.GetMacChnID(),
                    Name = item.SignalName,
                    Path = item.FilePath,
                    SingalInfo = item.TargetSignal,
                    SN = item.SN,
                    BatNo = item.TargetSignal.GetMeasureNo(),
                    Color = item.TargetSignal.GetColor(),
                    DataType = item.TargetSignal.GetDataType(),
                    Unit = item.TargetSignal.GetXUnit(),
                    SampleFreq = item.TargetSignal.GetSampleFreq(),
                    MaxCV = (float)item.TargetSignal.GetMaxCoordValue(),
                    MinCV = (float)item.TargetSignal.GetMinCoordValue(),
                    SignalType = item.TargetSignal.GetSignalType(),
                    BlockSize = item.TargetSignal.GetAnalysisBlockSize(),
                    TestNumber = item.TestNumber,
                    IsRefer = item.IsRefer
                };

                // Signals of this type carry extra parameters: input and response node numbers and
                // directions. int.Parse throws if a present parameter is not an integer.
                if (t.SignalType == 26)
                {
                    object paramValue;

                    if (t.SingalInfo.GetParamValue("RefMeasureNodeID", null, out paramValue))
                    {
                        t.InputTestNumber = int.Parse(paramValue.ToString());
                    }

                    if (t.SingalInfo.GetParamValue("RespondNodeID", null, out paramValue))
                    {
                        t.OutputTestNumber = int.Parse(paramValue.ToString());
                    }

                    if (t.SingalInfo.GetParamValue("RefNodeDirection", null, out paramValue))
                    {
                        t.InputDirection = int.Parse(paramValue.ToString());
                    }

                    if (t.SingalInfo.GetParamValue("ResNodeDirection", null, out paramValue))
                    {
                        t.OutputDirection = int.Parse(paramValue.ToString());
                    }

                    var list = GetSingalSerial(t.SingalInfo);
                    // GetSingalSerial always returns two entries; the serials are copied only when
                    // both are non-empty.
                    if (list != null && list.Length == 2)
                    {
                        if (!string.IsNullOrEmpty(list[0]) && !string.IsNullOrEmpty(list[1]))
                        {
                            t.RefSignalSerial = list[0];
                            t.ResponseSignalSerial = list[1];
                        }
                    }
                    list = null;
                }

                // Duplicates are found here by SN, not by the path and name used for the prompt. A
                // match is overwritten in place through CopyTo, so it keeps its position in the
                // list.
                var matched = Tunnels.FirstOrDefault(F => F.SN == item.SN);
                if (matched != null)
                {
                    t.CopyTo(Tunnels[Tunnels.IndexOf(matched)]);
                }
                else
                {
                    Tunnels.Add(t);
                }
                // Rewires every tunnel after each add so the new one gets a Selected callback;
                // assignment replaces the old one instead of stacking it.
                AttachTunnelEvents(Tunnels);
                if (project != null && project.Count > 0)
                {
                    project[0].IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Enumerates a snapshot copy because removing items from the collection while enumerating
        /// it would throw. Afterwards the first remaining tunnel is selected, or TunnelCleared is
        /// raised when none remain.
        /// </summary>
        private void DelTunnels()
        {
            if (Tunnels != null)
            {
                var selectedTunnels = Tunnels.ToList();
                foreach (var item in selectedTunnels)
                {
                    if (item.IsSelected)
                    {
                        Tunnels.Remove(item);
                    }
                }

                if (Tunnels.Count > 0)
                {
                    Tunnels[0].IsSelected = true;
                }
                else
                {
                    if (TunnelCleared != null)
                    {
                        TunnelCleared();
                    }
                }
            }
        }

        /// <summary>
        /// When no file is selected there is no channel list, so nothing is cleared.
        /// </summary>
        private void ClearTunnels()
        {
            if (Tunnels != null)
            {
                Tunnels.Clear();
            }
            // Raised even when Tunnels is null and nothing was removed.
            if (TunnelCleared != null)
            {
                TunnelCleared();
            }
        }

        /// <summary>
        /// Searches the current project's runs for the analysis created with the given identifier.
        /// The first such analysis that returns exactly two source signals for desSignal supplies
        /// the two serial numbers. When none is found, both entries stay null; the array itself is
        /// never null.
        /// </summary>
        private string[] GetSingalSerial(Algorithm.Signal desSignal)
        {
            var result = new string[2];
            if (MAGlobal.ST.CurProject.Runs != null)
            {
                var analyisList = MAGlobal.ST.CurProject.Runs.Where(s => s.GetAnalysisManage() != null).Select(s => s.GetAnalysisManage().GetAnalysisByCreate("85D1EA8B-AEF5-4FF3-9EAF-F9436E94C21F")).Where(t => t != null);
                foreach (var item in analyisList)
                {
                    var oldSignals = item.FindSignalBaseDesSignal(desSignal);
                    if (oldSignals != null && oldSignals.Count() == 2)
                    {
                        result[0] = oldSignals[0].GetSerialNumber();
                        result[1] = oldSignals[1].GetSerialNumber();
                        break;
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Assigns rather than adds the handler, so each tunnel reports to this model only once,
        /// however often this runs.
        /// </summary>
        private void AttachTunnelEvents(IEnumerable<Tunnel> tunnels)
        {
            if (tunnels != null)
            {
                foreach (var item in tunnels)
                {
                    item.Selected = new Action<Tunnel>(SelectedTunnel);
                }
            }
        }

        private void SelectedTunnel(Tunnel t)
        {
            if (TunnelSelectedChanged != null)
            {
                TunnelSelectedChanged(t);
            }            
        }

        /// <summary>
        /// Restores the file's stored experiment method, or null if none matches, then its stored
        /// recognition method. It also rewires the file's tunnels and announces Tunnels, whose
        /// value depends on the selected file. A null file leaves everything unchanged.
        /// </summary>
        private void SelectFileChanged(DataFileInfo file)
        {
            if (file != null)
            {
                AttachTunnelEvents(file.Tunnels);
                SelectedExperimentMethod = ExperimentMethods.FirstOrDefault(F => F.Method == file.ModelExperimentMethod);
                if (SelectedExperimentMethod != null)
                {
                    var matched = SelectedExperimentMethod.RecognizeMethods.FirstOrDefault(F => F.Method == file.ModelRecognizeMethod);
                    SelectedExperimentMethod.SelectedRecognizeMethod = matched;
                }
                OnPropertyChanged("Tunnels");
            }
        }
    }
}
