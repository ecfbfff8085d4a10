/*
 * Top-level view model of the group editor. The constructor fills the static input signal list
 * from the lookup, then wraps each SEGroup of the analysis in an SEGroupEdit and makes the first
 * one current. Every change to the group list renumbers all groups from 1. NewGroup and
 * DeleteCurrentGroup keep the analysis and the list in step. The three Visibility properties
 * choose which panel shows, based on the current group and the edit/output flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using ObdeVio;

namespace Algorithm
{
	public class SEProxy : NotifyPropertyChanged
	{
        private AnalysisAcoustics analysisAcoustics; //声学分析实例
        private ILookupSignal lookupSignal;     //查找输入信号实现
        /// <summary>
        /// Static, so every SEProxy shares it and SEGroupEdit and SEAlgorithmEdit read it. Each new
        /// SEProxy clears and refills it.
        /// </summary>
        private static List<Signal> inputSignals;

        private ObservableCollection<SEGroupEdit> groups = new ObservableCollection<SEGroupEdit>();
        private SEGroupEdit currentGroup = null;
        private bool isEidtView = true;
		public SEProxy(AnalysisAcoustics analysis, ILookupSignal lookup)
		{
            analysisAcoustics = analysis;
            lookupSignal = lookup;
            FindSignals(this.lookupSignal);
            // Hooked before any group is added, so the groups added in the constructor are
            // numbered too.
            this.groups.CollectionChanged += new NotifyCollectionChangedEventHandler(OnGroupSizeChanged);
            for (int i = 0; i < analysisAcoustics.Groups.Count; i++)
            {
                // Groups that are not SEGroup are skipped, so positions in Groups can differ from
                // positions in the analysis.
                SEGroup group = analysisAcoustics.Groups[i] as SEGroup;
                if (null == group)
                {
                    continue;
                }

                SEGroupEdit noiseGroup = new SEGroupEdit(group);
                this.Groups.Add(noiseGroup);
                if(null == this.CurrentGroup)
                {
                    CurrentGroup = noiseGroup;
                }
            }
		}
        void OnGroupSizeChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            for (int i = 0; i < this.groups.Count; i++)
            {
                SEGroupEdit g = this.groups[i];
                if (null != g)
                {
                    // For example, after the second of three groups is deleted, the remaining two
                    // get 1 and 2.
                    g.Number = i + 1;
                    // The Number setter raises Name only on a change; this call also covers groups
                    // whose number stays the same.
                    g.OnPropertyChanged("Name");
                }
            }
        }
        public ObservableCollection<SEGroupEdit> Groups
		{
			get { return groups; }
		}
		public SEGroupEdit CurrentGroup
		{
			get { return currentGroup; }
			set
			{
				if (value != currentGroup)
				{
					currentGroup = value;
					OnPropertyChanged("CurrentGroup");
				}
			}
		}
        public void SetCurrentGroup(Group current)
        {
            foreach (SEGroupEdit g in this.Groups)
            {
                // Matched by reference. With no match the current group stays as it was.
                if (g.GroupData == current)
                {
                    this.CurrentGroup = g;
                    break;
                }
            }
        }
        public void NewGroup()
		{
			// The new group becomes current and the edit view is selected.
			SEGroup newGroup = analysisAcoustics.CreateGroup(5) as SEGroup;
			SEGroupEdit g = new SEGroupEdit(newGroup);
			this.Groups.Add(g);
			this.CurrentGroup = g;
			this.IsEidtView = true;
		}
		public void DeleteCurrentGroup()
		{
			if (null != this.CurrentGroup)
			{
				// The group is removed from the analysis first. Removing it from Groups then
				// triggers renumbering. The first remaining group becomes current; with none left,
				// the current group is null and the init panel shows.
				this.analysisAcoustics.DelGroup(this.CurrentGroup.GroupData);
                SEGroupEdit oldGroup = this.CurrentGroup;
				this.Groups.Remove(oldGroup);
                oldGroup.Release();
                this.CurrentGroup = (this.Groups.Count > 0) ? this.Groups[0] : null;
                NotifyViewVisisbily();
			}
		}
        public static List<Signal> InputSignals
        {
            get { return inputSignals; }
        }
        private void FindSignals(ILookupSignal lookup)
        {
            // The existing list object is reused, so earlier holders of InputSignals see the new
            // contents.
            if (null == inputSignals)
            {
                inputSignals = new List<Signal>();
            }
            else
            {
                inputSignals.Clear();
            }

            // The same 5 passed to CreateGroup in NewGroup selects the input signal types here.
            List<int> typeList = this.analysisAcoustics.m_AlgorithmQuery.GetGroupInputSignalType(5, 0);
            lookup.FindSignal(typeList, ref inputSignals, true, false);
        }
        public bool IsEidtView
        {
            get { return this.isEidtView; }
            set
            {
                // Always notifies, even when the value is unchanged.
                this.isEidtView = value;
                this.NotifyViewVisisbily();
            }
        }
        public System.Windows.Visibility InitViewVisibility
        {
            get
            {
                // The init panel shows only without a current group. The input and output panels
                // need a group and are split by isEidtView.
                return (null == this.CurrentGroup) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }
        public System.Windows.Visibility InputViewVisibility
        {
            get
            {
                return (null != this.CurrentGroup && null != this.CurrentGroup) && this.isEidtView ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }
        public System.Windows.Visibility OutputViewVisibility
        {
            get
            {
                return (null != this.CurrentGroup && null != this.CurrentGroup) && !this.isEidtView ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }
        private void NotifyViewVisisbily()
        {
            this.OnPropertyChanged("IsEidtView");
            this.OnPropertyChanged("InputViewVisibility");
            this.OnPropertyChanged("OutputViewVisibility");
            this.OnPropertyChanged("InitViewVisibility");
        }
    }
}
