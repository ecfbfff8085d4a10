/*
 * Edit model for one sound pressure group, bound to its page so that the view and the model group
 * hold the same values. Construction builds a checkable item for each signal in
 * PressureDataProxy.InputSignals, pre-checking those an existing algorithm already uses, and one
 * SPAlgorithmEdit per algorithm in the group. Checking an item creates and links a single-pressure
 * algorithm, and unchecking deletes the matching ones, keeping AlgoInstances and the group's
 * algorithms in step. Property setters write straight to the group and raise notifications for
 * themselves and for the frequency, overlap, time and visibility properties that depend on them.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 实际上也是声压级页面中的数据模型，为了绑定两边的值一样
    /// </summary>
    public class SPGroupEdit : NotifyPropertyChanged
    {
        private SoundPressGroup group;
        /// <summary>
        /// Set by PressureDataProxy from the group's position in its list, starting at 1; it forms
        /// part of Name.
        /// </summary>
        private int number;   // 页面编号

        #region 输入

        /// <summary>
        /// 输入物理量
        /// </summary>
        private ObservableCollection<SignalItem> signalItems = new ObservableCollection<SignalItem>();

        /// <summary>
        /// 物理量
        /// </summary>
        public ObservableCollection<SignalItem> SignalItems
        {
            get
            {
                return signalItems;
            }
        }

        /// <summary>
        /// 通道实例
        /// </summary>
        private ObservableCollection<SPAlgorithmEdit> algoInstances = new ObservableCollection<SPAlgorithmEdit>();

        public SPGroupEdit(SoundPressGroup gp)
        {
            group = gp;

            // 1.绑定输入列表
            SignalItem item;
            SoundPressAlgorithm algo;
            // PressureDataProxy must have filled InputSignals first; while the list is still null,
            // enumerating it throws NullReferenceException.
            foreach (var s in PressureDataProxy.InputSignals)
            {
                item = new SignalItem(s);

                // An item starts checked when the group already has an algorithm whose only source
                // signal is this same signal object.
                algo = FindAlgoLinked(s, gp);  // 当前信号是否已经关联了当前通道
                if (null != algo)
                {
                    item.IsChecked = true;
                }

                // The handler is attached after IsChecked is set, so pre-checking an item does not
                // create a second algorithm for it.
                item.StatusChanged += OnItemStatusChanged;
                SignalItems.Add(item);
            }

            // 2. 页面数据初始化
            foreach (SoundPressAlgorithm subAlog in group.Algorithms)
            {
                // Each existing algorithm gets an edit entry, in the group's order.
                InitAlgoEditInstance(subAlog);
            }
        }

        /// <summary>
        /// 查找与当前信号关联的实例
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private SoundPressAlgorithm FindAlgoLinked(Signal s, SoundPressGroup gp)
        {
            // Scans the field group, which the constructor has just set to gp, and returns the
            // first algorithm with exactly one source signal that is the same object as s, or
            // null.
            foreach (var a in  group.Algorithms)
            {
                if (null != (a as SoundPressAlgorithm).SourceSignals
                   && 1 == (a as SoundPressAlgorithm).SourceSignals.Count
                   && (a as SoundPressAlgorithm).SourceSignals[0] == s)
                {
                    return (a as SoundPressAlgorithm);
                }
            }

            return null;
        }

        #endregion

        #region 输出

        /// <summary>
        /// 分析组数据，只读,所有的设置应该通过View进行，目的是为了普通操作同View操作统一
        /// </summary>
        public Group GroupData
        {
            get
            {
                return group;
            }
        }

        /// <summary>
        /// 页面中的编号
        /// </summary>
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
                    OnPropertyChanged("Number");
                }
            }
        }

        public string Name
        {
            // For example a group whose name call returns X and whose Number is 2 shows as X#2.
            get
            {
                // 频程类型+组在页面中的编号
                return string.Format("{0}#{1}", group.GetMathShowGroupName(0), this.Number);

            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Release()
        {
        }


        #endregion

        #region 关联到界面的属性

        /// <summary>
        /// This and the following numeric settings write through to the group only when the value
        /// differs, and then raise their own notification.
        /// </summary>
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
                    this.OnPropertyChanged("AnalysisBlockSize");
                }
            }
        }

        /// <summary>
        /// 标准基准声压
        /// </summary>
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

        public string OctaveType
        {
            get
            {
                return AcousticsParams.GetOctaveName(group.OctaveType);
            }
            set
            {
                // Compares display names, then converts the new name back to an octave type, so
                // any name that maps to the current type changes nothing.
                string fpCurrent = AcousticsParams.GetOctaveName(group.OctaveType);
                if (value != fpCurrent)
                {
                    // 无论是任意频程还是1/3频程，都要进行更新
                    group.OctaveType = AcousticsParams.GetOctaveType(value);

                    OnPropertyChanged("OctaveType");

                    // 针对分频类型的更改，需要通知界面切换
                    // 频程下拉框
                    if (OCTAVE_TYPE.OCTAVE_INVALID != group.OctaveType)
                    {
                        // These two are skipped for OCTAVE_INVALID because GetFreqencySet throws
                        // NotSupportedException for it, so bindings must not re-read the sets; the
                        // frequency values and the combo box and text box visibilities are raised
                        // in every case.
                        OnPropertyChanged("StartFrequencySet");
                        OnPropertyChanged("EndFrequencySet");
                    }

                    // 频率范围
                    OnPropertyChanged("StartFrequency");
                    OnPropertyChanged("EndFrequency");

                    // 下拉框可见
                    OnPropertyChanged("CBFrequencySetVisibility");
                    OnPropertyChanged("TBFrequencySetVisibility");
                }
            }

        }

        /// <summary>
        /// 当前计权类型
        /// </summary>
        public string WeightMode
        {
            get
            {
                return AcousticsParams.GetWeightName(group.WeightType);
            }
            set
            {
                string wtCurrent = AcousticsParams.GetWeightName(group.WeightType);
                if (value != wtCurrent)
                {
                    // Only WeightMode is raised because no other property reads the weight type.
                    group.WeightType = AcousticsParams.GetWeightType(value);
                    // 计权类型的变换，不涉及界面切换
                    OnPropertyChanged("WeightMode");
                }
            }
        }

        /// <summary>
        /// 当前fft窗
        /// </summary>
        public string FFTWindow
        {
            get
            {
                return AcousticsParams.GetWindowName(group.WinType);
            }
            set
            {
                string fwCurrent = AcousticsParams.GetWindowName(group.WinType);
                if (value != fwCurrent)
                {
                    // Only FFTWindow reads the window type, so no other notification is needed.
                    group.WinType = AcousticsParams.GetWindowType(value);
                    // 窗函数的变换，不涉及界面切换
                    OnPropertyChanged("FFTWindow");
                }
            }
        }

        /// <summary>
        /// 均值类型
        /// </summary>
        public string AverageMode
        {
            get
            {
                return AcousticsParams.GetAverageName(group.AverageType);
            }
            set
            {
                string wavCurrent = AcousticsParams.GetAverageName(group.AverageType);
                if (value != wavCurrent)
                {
                    // IsOverlapEnable and TimeSettingVisibility both read AverageType, so they are
                    // raised after it changes.
                    group.AverageType = AcousticsParams.GetAverageType(value);

                    OnPropertyChanged("AverageMode");

                    // 针对均值类型的改变，需要通知界面

                    // 重叠设置界面
                    OnPropertyChanged("IsOverlapEnable");

                    // 时间设置界面
                    OnPropertyChanged("TimeSettingVisibility");
                }
            }
        }

        /// <summary>
        /// 重叠比
        /// </summary>
        public int Overlap
        {
            get
            {
                return group.Overlap;
            }
            set
            {
                if (value != group.Overlap)
                {
                    group.Overlap = value;
                }

                // Raised even when the value is unchanged, so a binding always re-reads the stored
                // overlap.
                OnPropertyChanged("Overlap");
            }
        }

        #region 频率范围
        /// <summary>
        /// 频率范围起始
        /// </summary>
        public float StartFrequency
        {
            get
            {
                return group.StartFreq;
            }

            set
            {
                // Each end of the range raises both, so views bound to either end re-read the pair
                // after any change.
                if (value != group.StartFreq)
                {
                    group.StartFreq = value;
                    OnPropertyChanged("StartFrequency");
                    OnPropertyChanged("EndFrequency");
                }
            }

        }

        /// <summary>
        /// 频率范围结束
        /// </summary>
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

        /// <summary>
        /// 20 25 31.2 40   开始频率比结束频率少一个频程组成的range
        /// </summary>
        public float[] StartFrequencySet
        {
            get
            {
                // Drops the last entry, while the end set below drops the first: for 20, 25, 31.2,
                // 40 the start set is 20, 25, 31.2 and the end set is 25, 31.2, 40, so n entries
                // give n - 1 choices each.
                float[] range = GetFreqencySet();
                float[] setStart = new float[range.Length - 1];
                Array.Copy(range, 0, setStart, 0, setStart.Length);
                return setStart;
            }
        }

        /// <summary>
        /// 20 25 31.2 40   结束频率比开始频率多一个频程组成的range
        /// </summary>
        public float[] EndFrequencySet
        {
            get
            {
                float[] range = GetFreqencySet();
                float[] setEnd = new float[range.Length - 1];
                Array.Copy(range, 1, setEnd, 0, setEnd.Length);
                return setEnd;
            }
        }

        // 根据分频类型获取不同的频程组合
        private float[] GetFreqencySet()
        {
            float[] range = null;
            // OCTAVE_ONE reads AcousticsConst.two and OCTAVE_THREE reads AcousticsConst.three;
            // every other octave type, OCTAVE_INVALID included, throws NotSupportedException, and
            // so do both frequency sets.
            switch (group.OctaveType)
            {
                case OCTAVE_TYPE.OCTAVE_ONE:
                    range = AcousticsConst.two;
                    break;
                case OCTAVE_TYPE.OCTAVE_THREE:
                    range = AcousticsConst.three;
                    break;
                default:
                    throw new NotSupportedException();
            }

            return range;
        }

        #endregion

        /// <summary>
        /// 时间模式的定时
        /// </summary>
        public string TimeMode
        {
            get
            {
                return AcousticsParams.GetTimeModeName(group.TimeMode);
            }
            set
            {
                string wavCurrent = AcousticsParams.GetTimeModeName(group.TimeMode);
                if (value != wavCurrent)
                {
                    // IsTWEnable and TimeWeight are raised as well, since enabling the weight
                    // input depends on the time mode.
                    group.TimeMode = AcousticsParams.GetTimeMode(value);

                    OnPropertyChanged("TimeMode");

                    // 是否可以输入
                    OnPropertyChanged("IsTWEnable");

                    OnPropertyChanged("TimeWeight");
                }
            }
        }

        /// <summary>
        /// 时间加权系数
        /// </summary>
        public int TimeWeight
        {
            get
            {
                return group.TimeWeight;
            }
            set
            {
                if (value != group.TimeWeight)
                {
                    group.TimeWeight = value;

                    OnPropertyChanged("TimeWeight");
                }
            }
        }

        #region 界面绑定属性
        public Visibility TimeSettingVisibility
        {
            get
            {
                // 只有当输出类型是SPL_INSTANCE_MAX时，才显示时间模式
                if (AVERAGE_TYPE.AVERAGE_SPL_INSTANCE_MAX != group.AverageType)  // 其它类型
                {
                    // Only AVERAGE_SPL_INSTANCE_MAX shows the time settings; every other average
                    // type hides them.
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// true时，表示是1/3频程，频率范围通过下拉进行设置
        /// false时，表示是任意频程，频率范围通过直接输入方式指定
        /// </summary>
        public Visibility CBFrequencySetVisibility
        {
            get
            {
                // The combo box and text box visibilities are complementary: a defined octave type
                // uses the combo box, and OCTAVE_INVALID uses the text box.
                if (group.OctaveType != OCTAVE_TYPE.OCTAVE_INVALID)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility TBFrequencySetVisibility
        {
            get
            {
                if (group.OctaveType != OCTAVE_TYPE.OCTAVE_INVALID)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// 只有SPL_TIME模式时，可输入时间加权系数
        /// </summary>
        public bool IsTWEnable
        {
            get
            {
                return 3 == group.TimeMode;
            }
        }

        /// <summary>
        /// 当前均值方式下,是否能输入重叠比
        /// </summary>
        public bool IsOverlapEnable
        {
            get
            {
                // 只有直接FFT方式才支持重叠比
                if (group.AverageType != AVERAGE_TYPE.AVERAGE_SPL_INSTANCE)
                {
                    // Every average type except AVERAGE_SPL_INSTANCE enables the overlap input.
                    return true;
                }

                // 其它情况下，都不能输入
                return false;
            }
        }
        #endregion

        #endregion

        #region 通道个数控制

        public ObservableCollection<SPAlgorithmEdit> AlgoInstances
        {
            get
            {
                return algoInstances;
            }
        }

        /// <summary>
        /// 应该是只读的，即不能直接设置
        /// </summary>
        public int Count
        {
            get
            {
                // Counts the edit entries, which mirror the group's algorithms.
                return algoInstances.Count;
            }
            set
            {
                // Any change rebuilds from scratch: going from 3 to 2 removes all three algorithms
                // and creates two new ones rather than dropping one.
                if (value != algoInstances.Count)
                {
                    InitAlgoInstances(value);
                    OnPropertyChanged("Count");
                }
            }
        }

        /// <summary>
        /// 初始化组内声压算法实例
        /// </summary>
        /// <param name="count"></param>
        private void InitAlgoInstances(int count)
        {
            // Clears the edits and deletes every algorithm in the group, including those linked to
            // checked signal items.
            ClearAllAlgoInstances();

            for (int i = 0; i < count; i++)
            {
                // These new algorithms are not linked to a signal here; when the cast gives null
                // the slot is skipped, leaving fewer entries than requested.
                SoundPressAlgorithm algo = group.CreateDHAlgorithm((int)ALGORITHMTYPES.SINGLE_PRESSURE) as SoundPressAlgorithm;
                if (null != algo)
                {
                    InitAlgoEditInstance(algo, i + 1);
                }
            }
        }

        private void InitAlgoEditInstance(SoundPressAlgorithm algoInstance, int num = 0)
        {
            SPAlgorithmEdit algoItem = new SPAlgorithmEdit(algoInstance);
            AlgoInstances.Add(algoItem);
        }

        private void ClearAllAlgoInstances()
        {
            // Releases each wrapper before clearing the collection, and only then asks the group
            // to delete its algorithms.
            foreach (var chi in AlgoInstances)
            {
                chi.Release();
            }

            AlgoInstances.Clear();
            group.DeleteAllAlgorithm();
        }

        #endregion

        /// <summary>
        /// 监控指定信号的选中过程
        /// </summary>
        private void OnItemStatusChanged(Signal s, bool isChecked)
        {
            if (isChecked)
            {
                // Checking creates a single-pressure algorithm in the group, links it to this one
                // signal and appends its edit entry at the end.
                SoundPressAlgorithm algo = group.CreateDHAlgorithm((int)ALGORITHMTYPES.SINGLE_PRESSURE) as SoundPressAlgorithm;

                if (null != algo)
                {
                    algo.LinkSignal(new Signal[] { s });
                    InitAlgoEditInstance(algo);
                }
            }
            else
            {
                // Matches by signal name, not by reference, and deletes every matching model
                // algorithm together with its edit entry.
                for (int index = 0; index < AlgoInstances.Count; index++)
                {
                    SPAlgorithmEdit e = AlgoInstances[index];

                    if ((null != e.SourceSignal)
                        && e.SourceSignal.GetName().Equals(s.GetName()))
                    {
                        // 删除本分组中的DHAlgorithm的实例
                        group.DeleteAlgorithm(e.Algo);
                        e.Release();
                        AlgoInstances.RemoveAt(index);
                        // Steps back after RemoveAt so that the element which moved into this
                        // index is still checked.
                        index--;
                    }
                }

            }
        }

    }
}
