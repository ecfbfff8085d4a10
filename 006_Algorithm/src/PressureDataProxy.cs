/*
 * Mirrors the sound pressure groups of an AnalysisAcoustics as SPGroupEdit items for a view, and
 * tracks which group is current and whether the input or output page shows. The constructor first
 * fills the shared static signal list that each SPGroupEdit constructor reads, then wraps every
 * SoundPressGroup and selects the first. Any add or remove renumbers all groups from 1 through the
 * collection's change handler. NewGroup and DeleteCurrentGroup change the model and the collection
 * together, and the page visibilities are raised as a set whenever the page style may change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 声压级组视图代理，镜像数据模型，提供属性,不处理绑定
    /// </summary>
    public class PressureDataProxy : ObdeVio.NotifyPropertyChanged
    {
        private AnalysisAcoustics analysisAcoustics;
        private ObservableCollection<SPGroupEdit> groups = new ObservableCollection<SPGroupEdit>();
        private SPGroupEdit currentGroup;
        /// <summary>
        /// Static, so every proxy shares one list; constructing a new proxy clears and refills it
        /// for all readers, including SPGroupEdit constructors that run later.
        /// </summary>
        private static List<Signal> inputSignals;
        private bool isEidtView = true;

        public PressureDataProxy(AnalysisAcoustics analysis, ILookupSignal project)
        {
            this.analysisAcoustics = analysis;
            // Must run before any SPGroupEdit is built, since their constructors enumerate
            // InputSignals to create the checkable signal items.
            this.FindSignals(project);

            // Subscribed before the loop so each Add below already triggers renumbering and the
            // first group gets Number 1.
            groups.CollectionChanged += OnSizeChanged;
            for (int i = 0; i < analysisAcoustics.Groups.Count; i++)
            {
                SoundPressGroup sg = analysisAcoustics.Groups[i] as SoundPressGroup;

                if (null != sg)
                {
                    SPGroupEdit ge = new SPGroupEdit(sg);
                    Groups.Add(ge);
                    if (null == CurrentGroup)
                    {
                        CurrentGroup = ge;
                    }
                }
            }
        }

        /// <summary>
        /// 组大小改变的响应事件
        /// 同时改变组的编号，因为制定规则是，如果有删除的组，重新排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSizeChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Renumbers by position after any add, remove or move; for example removing the second
            // of three groups turns the third group's Number from 3 into 2. Name is raised
            // explicitly because it embeds Number, but the Number setter only raises Number.
            for (int i = 0; i < groups.Count; i++)
            {
                SPGroupEdit group = groups[i];
                if (null != group)
                {
                    group.Number = i + 1;
                    group.OnPropertyChanged("Name");
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<SPGroupEdit> Groups
        {
            get
            {
                return groups;
            }
        }

        public SPGroupEdit CurrentGroup
        {
            get
            {
                return currentGroup;
            }

            set
            {
                // Only a real change raises CurrentGroup; the visibility properties are not raised
                // here, so callers that may switch between null and a group raise them separately,
                // as DeleteCurrentGroup does.
                if (value != currentGroup)
                {
                    currentGroup = value;
                    OnPropertyChanged("CurrentGroup");

                }
            }
        }

        /// <summary>
        /// 定位当前显示
        /// </summary>
        /// <param name="current"></param>
        public void SetCurrentGroup(Group current)
        {
            foreach (var gp in Groups)
            {
                // Matches by reference to the wrapped model group; if no item matches, the current
                // group stays as it was.
                if (gp.GroupData == current)
                {
                    CurrentGroup = gp;
                    break;
                }
            }
        }

        public void NewGroup()
        {
            // The model creates and stores the group before its wrapper is appended; adding it
            // renumbers the list, so the new group gets the last Number.
            SoundPressGroup group = analysisAcoustics.CreateGroup((int)ANALYSISGROUP_TYPE.ANALYSISGROUP_SOUNDPRESSURE) as SoundPressGroup;

            SPGroupEdit gEdit = new SPGroupEdit(group);
            Groups.Add(gEdit);
            CurrentGroup = gEdit;

            // 新增的分组，总是处于输入状态
            IsEidtView = true;
        }

        public void DeleteCurrentGroup()
        {
            if (null != CurrentGroup)
            {
                // Removes the model group first, then the wrapper; removing from Groups renumbers
                // the rest before the first remaining item, or null when none remain, becomes
                // current, and with null the initial page shows.
                analysisAcoustics.DelGroup(CurrentGroup.GroupData);
                SPGroupEdit gedit = CurrentGroup;

                Groups.Remove(gedit);
                gedit.Release();

                CurrentGroup = Groups.Count > 0 ? Groups[0] : null;
                // 当前组发生变化，触发页面显示风格的切换
                NotifyViewVisisbily();
            }
        }

        public static List<Signal> InputSignals
        {
            get
            {
                return inputSignals;
            }
        }

        /// <summary>
        /// Reuses the existing list object, clearing it instead of replacing it, so references
        /// taken from InputSignals earlier see the new contents.
        /// </summary>
        private void FindSignals(ILookupSignal lookup)
        {
            if (null == inputSignals)
            {
                inputSignals = new List<Signal>();
            }
            else
            {
                inputSignals.Clear();
            }

            // Asks the algorithm query for the input signal types of the sound pressure group
            // type, with 0 as the second argument, and lets the lookup fill the list by reference.
            List<int> inputType = analysisAcoustics.m_AlgorithmQuery.GetGroupInputSignalType((int)ANALYSISGROUP_TYPE.ANALYSISGROUP_SOUNDPRESSURE, 0);
            lookup.FindSignal(inputType, ref inputSignals, true, false);
        }
        #region 为绑定数据

        public List<int> AnalysisBlockSizeList
        {
            get
            {
                return SoundBaseParam.AnalysisBlockSizeList;
            }
        }

        /// <summary>
        /// 八分之频率计权类型
        /// </summary>
        public string[] OctaveTypes
        {
            get
            {
                return AcousticsParams.octaveTypes;
            }
        }
        /// <summary>
        /// 计权网络类型
        /// </summary>
        public string[] WeightModes
        {
            get
            {
                return AcousticsParams.weightModes;
            }
        }
        /// <summary>
        /// fft窗函数类型
        /// </summary>
        public string[] AvaliableFFTWindows
        {
            get
            {
                return AcousticsParams.avaliableFFTWindows;
            }
        }
        /// <summary>
        /// 均值类型
        /// </summary>
        public string[] AverageModes
        {
            get
            {
                return AcousticsParams.averageModes;
            }
        }

        /// <summary>
        /// 时间模式
        /// </summary>
        public string[] TimeMode
        {
            get
            {
                return AcousticsParams.timeModes;
            }
        }

        #endregion

        public bool IsEidtView
        {
            get
            {
                return isEidtView;
            }

            // Raises all view notifications on every assignment, even when the value is unchanged.
            set
            {
                isEidtView = value;
                NotifyViewVisisbily();
            }
        }

        /// <summary>
        /// 没有分组时显示初始页面
        /// </summary>
        public Visibility InitViewVisibility
        {
            get
            {
                // Together with the two properties below, exactly one page is visible: the initial
                // page when there is no current group, otherwise the input or output page
                // according to IsEidtView.
                if (null != CurrentGroup)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// 有分组且处于输入状态时显示输入页面
        /// </summary>
        public Visibility InputViewVisibility
        {
            get
            {
                if (null == CurrentGroup || !isEidtView)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// 有分组且不处于输入状态时显示输出页面
        /// </summary>
        public Visibility OutputViewVisibility
        {
            get
            {
                if (null == CurrentGroup || isEidtView)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Raised together because the three visibilities depend on both CurrentGroup and
        /// IsEidtView.
        /// </summary>
        private void NotifyViewVisisbily()
        {
            base.OnPropertyChanged("IsEidtView");
            base.OnPropertyChanged("InputViewVisibility");
            base.OnPropertyChanged("OutputViewVisibility");
            base.OnPropertyChanged("InitViewVisibility");
        }
    }
}
