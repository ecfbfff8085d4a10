/*
 * View models that bind SI groups and their algorithm instances to WPF views through
 * property-change notifications. SIProxy wraps each SIGroup of an AnalysisAcoustics object in an
 * SIGroupEdit, tracks the current group and the switch between edit and output views, and fills
 * one static list of input signals. SIGroupEdit reads and writes each parameter straight on its
 * SIGroup and keeps one SIAlgorithmEdit per algorithm, rebuilding all of them whenever Count
 * changes. SIAlgorithmEdit links a pair of source signals to its SIAlgorithm once both have been
 * chosen. Group numbers are recomputed from collection position whenever the group collection
 * changes.
 */
namespace WPFControls_DH.AnalysisAcoustics
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Algorithm;

    using ObdeVio;

    using System.Windows;
    using System.Collections.Specialized;

    /// <summary>
    /// Construction needs a non-null analysis and lookup: it fills the static input signal list
    /// first, hooks renumbering, then wraps the groups already present in the analysis.
    /// </summary>
    public class SIProxy : NotifyPropertyChanged
    {
        public SIProxy(AnalysisAcoustics analysis, ILookupSignal lookup)
        {
            this.analysisAcoustics = analysis;
            this.lookupSignal = lookup;

            // Fills the static InputSignals list that every SIAlgorithmEdit returns from
            // AllSignalsEx.
            this.FindSignals(lookupSignal);
            // Subscribed before the loop, so each Add below renumbers the list; after three SI
            // groups are wrapped their numbers are 1, 2 and 3.
            this.groups.CollectionChanged += OnSizeChanged;
            
            for (int i = 0; i < analysisAcoustics.Groups.Count; i++)
            {
                // Groups of other types are skipped, and the first SI group found becomes the
                // current one.
                var algoGroup = analysisAcoustics.Groups[i] as SIGroup;
                if (algoGroup != null)
                {
                    var editGroup = new SIGroupEdit(algoGroup);
                    this.Groups.Add(editGroup);

                    if (this.CurrentGroup == null)
                    {
                        this.CurrentGroup = editGroup;
                    }
                }
            }
        }

        //important!: dont forget to update other groups information.
        void OnSizeChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Numbers follow collection position, so removing the first of three groups turns 2
            // and 3 into 1 and 2; Name is notified here too, covering the case where Number keeps
            // its value and its own setter raises nothing.
            for (int i = 0; i < this.groups.Count; i++)
            {
                var group = this.groups[i];
                if (group != null)
                {
                    group.Number = i + 1;
                    group.OnPropertyChanged("Name");
                }
            }
        }

        #region To realize (SIGroupEdit), used for same as MVVM.
        // Group List. 
        public ObservableCollection<SIGroupEdit> Groups
        {
            get
            {
                return this.groups;
            }
        }

        public SIGroupEdit CurrentGroup
        {
            get
            {
                return this.currentGroup;
            }

            set
            {
                // Assigning the same wrapper again raises no notification.
                if (value != this.currentGroup)
                {
                    this.currentGroup = value;
                    OnPropertyChanged("CurrentGroup");
                }
            }
        }

        /// <summary>
        /// Matches wrappers by their underlying group; when nothing matches, the current group
        /// stays as it is.
        /// </summary>
        public void SetCurrentGroup(Group current)
        {
            foreach (var item in Groups)
            {
                if (item.GroupData == current)
                {
                    CurrentGroup = item;
                    break;
                }
            }
        }

        public void NewGroup()
        {
            // Creates a group of type 4 in the analysis, wraps it, makes it current and switches
            // to the edit view.
            var newGroup = analysisAcoustics.CreateGroup(4) as SIGroup;
            // Preset Number equals Count + 1, which matches what OnSizeChanged assigns after the
            // Add, e.g. 3 when two groups already exist.
            var editGroup = new SIGroupEdit(newGroup) { Number = this.groups.Count + 1 };
            Groups.Add(editGroup);
            this.CurrentGroup = editGroup;

            this.IsEidtView = true;
        }

        public void DeleteCurrentGroup()
        {
            if (this.CurrentGroup != null)
            {
                // The group is removed from the analysis first, then its wrapper from the list,
                // which renumbers the rest; the first remaining wrapper, or null, becomes current
                // and the view visibilities are refreshed.
                analysisAcoustics.DelGroup(CurrentGroup.GroupData);
                var delGroup = CurrentGroup;
                this.Groups.Remove(delGroup);
                delGroup.Release();

                this.CurrentGroup = Groups.Count > 0 ? Groups[0] : null;
                NotifyViewVisisbily();
            }
        }
        #endregion

        #region input signl;
        /// <summary>
        /// Static, so one list is shared by every SIProxy and SIAlgorithmEdit; it stays null until
        /// the first SIProxy is built.
        /// </summary>
        public static List<Signal> InputSignals
        {
            get
            {
                return inputSignals;
            }
        }

        private void FindSignals(ILookupSignal lookup)
        {
            // After the first call the same list instance is kept and cleared instead of replaced.
            if (inputSignals == null) { inputSignals = new List<Signal>(); }
            else { inputSignals.Clear(); }

            // Queries the input signal types for group type 4 with index 0 and lets the lookup
            // fill inputSignals with the matching signals.
            var lists= analysisAcoustics.m_AlgorithmQuery.GetGroupInputSignalType(4, 0);
            lookup.FindSignal(lists, ref inputSignals, true, false);
        }
        #endregion

        #region Parameter initialization value lists.
        /// <summary>
        /// analysis block size list.
        /// </summary>
        public List<int> AnalysisBlockSizeList
        {
            get
            {
                return SoundBaseParam.AnalysisBlockSizeList;
            }
        }


        /// <summary>
        /// These value lists return shared static arrays from AcousticsParams, so every group is
        /// offered the same choices.
        /// </summary>
        public int[] AvaliableAnalysisCount
        {            
            get
            {
                return AcousticsParams.avaliableAnalysisCount;
            }
        }

        public string[] AvaliableFFTWindows
        {
            get
            {
                return AcousticsParams.avaliableFFTWindows;
            }
        }

        public string[] AverageModes {

            get
            {
                return AcousticsParams.averageModesForSI;
            }
        }

        public string[] WeightModes
        {
            get
            {
                return AcousticsParams.weightModes;
            }
        }

        public string[] OctaveTypes
        {
            get
            {
                return AcousticsParams.octaveTypesForSI;
            }
        }
        #endregion

        #region for view selection.
        /// <summary>
        /// Setting this always raises the four view notifications, even when the value does not
        /// change.
        /// </summary>
        public bool IsEidtView
        {
            get
            {
                return this.isEidtView;
            }
            set
            {
                this.isEidtView = value;
                this.NotifyViewVisisbily();
            }
        }

        /// <summary>
        /// view visibility property.
        /// </summary>
        public Visibility InitViewVisibility
        {
            get
            {
                // The initial view shows only while no group is current.
                if (this.CurrentGroup != null)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// view visibility property.
        /// </summary>
        public Visibility InputViewVisibility
        {
            get
            {
                // Input and output views are exclusive: with a current group, IsEidtView true
                // shows input and false shows output; without a current group both views are
                // hidden.
                if (this.CurrentGroup == null || (!this.isEidtView))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// view visibility property.
        /// </summary>
        public Visibility OutputViewVisibility
        {
            get
            {
                if (this.CurrentGroup == null || (this.isEidtView))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }


        /// <summary>
        /// The CurrentGroup setter does not call this, so code that changes the group calls it
        /// itself, as DeleteCurrentGroup does directly and NewGroup does through IsEidtView.
        /// </summary>
        void NotifyViewVisisbily()
        {
            this.OnPropertyChanged("IsEidtView");
            this.OnPropertyChanged("InputViewVisibility");
            this.OnPropertyChanged("OutputViewVisibility");
            
            this.OnPropertyChanged("InitViewVisibility");
        }

        #endregion

        #region Fields.
        private AnalysisAcoustics analysisAcoustics;
        private ILookupSignal lookupSignal;
        // Current edit SIGroup object.
        private SIGroupEdit currentGroup;

        // Group List. 
        private ObservableCollection<SIGroupEdit> groups
            = new ObservableCollection<SIGroupEdit>();
        /// <summary>
        /// Static and shared across instances; see InputSignals.
        /// </summary>
        private static List<Signal> inputSignals;
        // to indecate whether the view is in group input mode.
        private bool isEidtView = true;
        #endregion         
    }

    /// <summary>
    /// Wraps one SIGroup; each property below reads and writes the group directly and raises a
    /// notification only when the value changes, unless noted otherwise.
    /// </summary>
    public class SIGroupEdit : NotifyPropertyChanged
    {
        public SIGroupEdit(SIGroup gp)
        {
            this.group = gp;

            // The foreach casts every algorithm of the group to SIAlgorithm, and each wrapper
            // keeps the number already stored in that algorithm's parameters.
            foreach (SIAlgorithm item in this.group.Algorithms)
            {
                this.InitAlgoEditInstance(item,item.Parameters.Number);
            }
        }

        public Group GroupData
        {
            get
            {
                return group;
            }
        }

        #region property.
        public int Number
        {
            get
            {
                return number;
            }

            set
            {
                if (value != number)
                {
                    number = value;

                    this.OnPropertyChanged("Number");
                    this.OnPropertyChanged("Name");
                }
            }
        }

        public string Name
        {
            get
            {
                // Joins the group display name and the number with '#'; a display name X with
                // Number 2 gives "X#2".
                return string.Format("{0}#{1}", group.GetMathShowGroupName(0), this.Number);
            }
        }

        public void Release()
        {
        }

        public int AnalysisBlockSize
        {
            get
            {
                return group.AnalysisBlockSize;
            }

            set
            {
                if (value != group.AnalysisBlockSize)
                {
                    group.AnalysisBlockSize = value;
                    OnPropertyChanged("AnalysisBlockSize");
                }
            }
        }

        public float PressureBaseline
        {
            get
            {
                return group.BaseSoundPress;
            }

            set
            {
                if (value != group.BaseSoundPress)
                {
                    group.BaseSoundPress = value;
                    OnPropertyChanged("PressureBaseline");
                }
            }
        }

        public float SIBaseline
        {
            get
            {
                return group.BaseSoundStreng;
            }

            set
            {
                if (value != group.BaseSoundStreng)
                {
                    group.BaseSoundStreng = value;
                    OnPropertyChanged("SIBaseline");
                }
            }
        }

        public float Temperature
        {
            get
            {
                return group.EnviroTemperature;
            }

            set
            {
                if (value != group.EnviroTemperature)
                {
                    group.EnviroTemperature = value;
                    OnPropertyChanged("Temperature");
                }
            }
        }

        public double Pressure
        {
            get
            {
                return group.EnviroPressure;
            }

            set
            {
                if (value != group.EnviroPressure)
                {
                    group.EnviroPressure = value;
                    OnPropertyChanged("Pressure");
                }
            }
        }

        public float Humidity
        {
            get
            {
                return group.Humidity;
            }

            set
            {
                if (value != group.Humidity)
                {
                    group.Humidity = value;
                    OnPropertyChanged("Humidity");
                }
            }
        }

        public float Distance
        {
            get
            {
                return group.Distance;
            }

            set
            {
                if (value != group.Distance)
                {
                    group.Distance = value;
                    OnPropertyChanged("Distance");
                }
            }
        }

        public bool IsPlusOnly
        {
            get
            {
                return group.IsPlusOnly;
            }
            set
            {
                if (value != group.IsPlusOnly)
                {
                    group.IsPlusOnly = value;
                    OnPropertyChanged("IsPlusOnly");
                }
            }
        }

        public string OctaveType
        {
            get
            {
                // The group stores an OCTAVE_TYPE value that AcousticsParams converts to and from
                // its display name.
                return AcousticsParams.GetOctaveNameForSI(group.OctaveType);
            }
            set
            {
                var current = AcousticsParams.GetOctaveNameForSI(group.OctaveType);
                // Changing the octave type also notifies the frequency lists and both bounds,
                // because GetFreqencySet picks its band-edge table by octave type.
                if (value != current)
                {
                    group.OctaveType = AcousticsParams.GetOctaveTypeForSI(value);

                    OnPropertyChanged("OctaveType");
                    OnPropertyChanged("StartFrequencySet");
                    OnPropertyChanged("EndFrequencySet");
                    OnPropertyChanged("StartFrequency");
                    OnPropertyChanged("EndFrequency");
                }
            }
        }

        public string WeightMode
        {
            get
            {
                return AcousticsParams.GetWeightName(group.WeightType);
            }
            set
            {
                var current = AcousticsParams.GetWeightName(group.WeightType);
                // Comparison is done on display names, so a name that maps to the current weight
                // type changes nothing.
                if (value != current)
                {
                    group.WeightType = AcousticsParams.GetWeightType(value);
                    OnPropertyChanged("WeightMode");
                }
            }
        }

        public string FFTWindow
        {
            get
            {
                return AcousticsParams.GetWindowName(group.WinType);
            }
            set
            {
                var current = AcousticsParams.GetWindowName(group.WinType);
                if (value != current)
                {
                    group.WinType = AcousticsParams.GetWindowType(value);
                    OnPropertyChanged("FFTWindow");
                }
            }
        }

        public string AverageMode
        {
            get
            {
                return AcousticsParams.GetAverageNameForSI(group.AverageType);
            }
            set
            {
                var current = AcousticsParams.GetAverageNameForSI(group.AverageType);
                if (value != current)
                {
                    // IsOverlapEnable is notified with the average mode because it is derived from
                    // AverageType.
                    group.AverageType = AcousticsParams.GetAverageTypeForSI(value);

                    OnPropertyChanged("AverageMode");
                    OnPropertyChanged("IsOverlapEnable");
                    OnPropertyChanged("TimeSettingVisibility");
                }
            }
        }

        public int Overlap
        {
            get
            {
                return group.Overlap;
            }

            set
            {
                // Overlap is notified on every set, even when the value is unchanged.
                if (group != null && value != group.Overlap)
                {
                    group.Overlap = value;
                }
                OnPropertyChanged("Overlap");
            }
        }

        public double Weight
        {
            get
            {
                return group.Weight;
            }

            set
            {
                if (value != group.Weight)
                {
                    group.Weight = value;
                    OnPropertyChanged("Weight");
                }
            }
        }

        public float StartFrequency
        {
            get
            {
                return group.StartFreq;
            }

            set
            {
                // Start and end are always notified together, so bound controls re-read both
                // bounds after either one changes.
                if (value != group.StartFreq)
                {
                    group.StartFreq = value;
                    OnPropertyChanged("StartFrequency");
                    OnPropertyChanged("EndFrequency");
                }
            }
        }

        public float EndFrequency
        {
            get
            {
                return group.EndFreq;
            }

            set
            {
                if (value != group.EndFreq)
                {
                    group.EndFreq = value;
                    OnPropertyChanged("EndFrequency");
                    OnPropertyChanged("StartFrequency");
                }
            }
        }

        public float[] StartFrequencySet
        {
            get
            {
                // Start choices are every band edge but the last and end choices every edge but
                // the first; edges {a, b, c, d} give starts {a, b, c} and ends {b, c, d}.
                var temp = this.GetFreqencySet();
                var dest = new float[temp.Length - 1];
                Array.Copy(temp, 0, dest, 0, dest.Length);
                return dest;
            }
        }

        public float[] EndFrequencySet
        {
            get
            {
                var temp = this.GetFreqencySet();
                var dest = new float[temp.Length - 1];
                Array.Copy(temp, 1, dest, 0, dest.Length);
                return dest;
            }
        }

        private float[] GetFreqencySet()
        {
            float[] freq = null;
            // Only ONE_2BAND and ONE_3BAND have band-edge tables; any other octave type throws
            // NotSupportedException, and so do both set properties that use this method.
            switch (group.OctaveType)
            {
                case OCTAVE_TYPE.ONE_2BAND:
                    freq = AcousticsConst.two;
                    break;
                case OCTAVE_TYPE.ONE_3BAND:
                    freq = AcousticsConst.three;
                    break;

                default:
                    throw new NotSupportedException();
            }

            return freq;
        }

        #endregion

        #region for UI visibily
        public bool IsOverlapEnable
        {
            get
            {
                // Overlap is editable for every average type other than NO_AVERAGE.
                if (group.AverageType != AVERAGE_TYPE.NO_AVERAGE)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region for the AlgoInstances.
        public ObservableCollection<SIAlgorithmEdit> AlgoInstances
        {
            get
            {
                return this.algoInstances;
            }
        }

        public int Count
        {
            get
            {
                return this.algoInstances.Count;
            }

            set
            {
                // A new count discards all algorithms of the group and creates that many new ones,
                // numbered from 1; going from 2 to 3 rebuilds all three instead of adding one.
                if (value != this.algoInstances.Count)
                {
                    this.InitAlgoInstances(value);
                    OnPropertyChanged("Count");
                }
            }
        }

        private void InitAlgoInstances(int count)
        {
            ClearAllAlgoInstances();

            var lists = new List<SIAlgorithm>(count);
            for (int i = 0; i < count; i++)
            {
                // The group creates type 1 algorithms; a result that is not an SIAlgorithm gets no
                // wrapper, so Count can end up lower than the requested value.
                var algoInstance = group.CreateDHAlgorithm(1) as SIAlgorithm;
                lists.Add(algoInstance);

                if (algoInstance != null)
                {
                    this.InitAlgoEditInstance(algoInstance, i + 1);
                }
            }
        }

        private void InitAlgoEditInstance(SIAlgorithm algoInstance, int num = 0)
        {
            // Number is written into the algorithm's parameters through the wrapper's setter; the
            // default 0 is used when no number is passed.
            var editInstance = new SIAlgorithmEdit(algoInstance) { Number = num };
            this.AlgoInstances.Add(editInstance);
        }

        /// <summary>
        /// clear all the avaliable algorithem.
        /// </summary>
        private void ClearAllAlgoInstances()
        {
            // Every wrapper drops its algorithm reference first, then the wrapper list is cleared
            // and the group deletes all its algorithms.
            foreach (var editInstance in AlgoInstances)
            {
                editInstance.Release();
            }

            AlgoInstances.Clear();
            group.DeleteAllAlgorithm();
        }
        #endregion

        #region fields.
        SIGroup group;
        // just as group number.
        int number;

        // si algorithm instances
        ObservableCollection<SIAlgorithmEdit> algoInstances
            = new ObservableCollection<SIAlgorithmEdit>();

        #endregion
    }

    /// <summary>
    /// Edits one SIAlgorithm: its pair of source signals, display number and description.
    /// </summary>
    public class SIAlgorithmEdit : NotifyPropertyChanged
    {
        public SIAlgorithmEdit(SIAlgorithm algorithm)
        {
            this.algo = algorithm;
        }

        #region signal property.
        public List<Signal> AllSignalsEx
        {
            get
            {
                return SIProxy.InputSignals;
            }
        }

        public Signal SourceA
        {
            get
            {
                // While the cached field is null, the getter reads the algorithm's current source
                // again on every access.
                if (this.sourceA == null)
                {
                    sourceA = algo.SourceA;
                }

                return this.sourceA;
            }
            set
            {
                // Null assignments are ignored, so a source cannot be cleared through this
                // property; the pair is linked only once both are set, and linked again after
                // every later change of either one.
                if (value != null)
                {
                    this.sourceA = value;
                    OnPropertyChanged("SourceA");
                    OnPropertyChanged("SourceADisplayName");

                    // This tests the cached sourceB field, which stays null until SourceB has been
                    // read or set, even when the algorithm already holds a source B.
                    if (this.sourceA != null && this.sourceB != null)
                    {
                        algo.LinkSourceSignal(this.sourceA, this.sourceB);
                    }
                }
            }
        }

        public Signal SourceB
        {
            get
            {
                if (this.sourceB == null)
                {
                    sourceB = algo.SourceB;
                }

                return this.sourceB;
            }
            set
            {
                if (value != null)
                {
                    this.sourceB = value;
                    OnPropertyChanged("SourceB");
                    OnPropertyChanged("SourceBDisplayName");

                    if (this.sourceA != null && this.sourceB != null)
                    {
                        algo.LinkSourceSignal(this.sourceA, this.sourceB);
                    }
                }
            }
        }

        public string SourceADisplayName
        {
            get
            {
                // Falls back to a localized placeholder text when no source is set.
                return this.SourceA != null ?
                    this.SourceA.GetName() : MultiLanguage.GetText(5757);
            }
        }

        public string SourceBDisplayName
        {
            get
            {
                return this.SourceB != null ?
                    this.SourceB.GetName() : MultiLanguage.GetText(5757);
            }
        }
        #endregion

        #region simple property
        /// <summary>
        /// a just show number.
        /// </summary>
        public int Number
        {
            get
            {
                return this.algo.Parameters.Number;
            }
            set
            {
                if (value != algo.Parameters.Number)
                {
                    algo.Parameters.Number = value;
                    OnPropertyChanged("Number");
                }
            }
        }

        public string Description
        {
            get
            {
                // A null or empty description shows a localized default text, while the stored
                // value itself stays empty.
                return string.IsNullOrEmpty(algo.Parameters.Description) ?
                    MultiLanguage.GetText(16227) : algo.Parameters.Description;
            }

            set
            {
                if (value != algo.Parameters.Description)
                {
                    algo.Parameters.Description = value;
                    OnPropertyChanged("Description");
                }
            }
        }
        #endregion

        #region public function.

        public void Release()
        {
            // Drops the algorithm reference; the owning SIGroupEdit calls this before it clears
            // its wrappers.
            this.algo = null;
        }
        #endregion

        #region fields.
        private SIAlgorithm algo;
        private Signal sourceA;
        private Signal sourceB;
        #endregion
    }
}
