/*
 * View-model state for one sound power measurement surface, largely a property layer over the
 * SPWGroup reached through MethodProxy, PowerGroup and Group, raising property change
 * notifications as values change. Many setters write straight into Group; the ones that test for
 * it skip the write while no Group is reachable, and a few values such as DynamicNumber and the
 * IsSelected flags live in fields here. SurfaceInputs holds one SurfaceInputModel per test point:
 * the reset methods rebuild it and let the virtual UpdateArea fill in areas, and the public
 * variants then hand it to Group through ChangeCollection. Setting MethodProxy calls
 * OnInitialization, where subclasses rebuild their points from the new Group. Noise and space
 * correction modes are kept as indexes into description lists, and each change recomputes the
 * matching set of one-of-several selection flags.
 */
using WPFControls_DH.AnalysisAcoustics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Common;
using System.Windows.Markup;
using ObdeVio;

namespace Algorithm
{
    public class BaseSurfaceProxy : NotifyPropertyChanged
    {

        protected const int AreaDigitalCount = 3;

        /// <summary>
        /// Filled by a subclass in InitializeName and read back through Name.
        /// </summary>
        protected string name;

        /// <summary>
        /// Root of the MethodProxy, PowerGroup, Group chain; it changes only through the
        /// MethodProxy setter, so OnInitialization always follows a change.
        /// </summary>
        private BaseMethodProxy methodProxy;

        /// <summary>
        /// One model per test point, each created with this proxy as its owner and replaced as a
        /// whole by the reset methods.
        /// </summary>
        private ObservableCollection<SurfaceInputModel> surfaceInputs;

        /// <summary>
        /// Searched by serial number in SetNosieSignal.
        /// </summary>
        private ObservableCollection<SignalOfRun> allSignals;

        /// <summary>
        /// 选中的都是可用的背景噪声信号
        /// </summary>
        private SignalOfRun selectSignal;

        /// <summary>
        /// Identifies the kind of surface; subclasses assign a fixed value in their constructors,
        /// such as 10 and 15 below.
        /// </summary>
        public int ID { get; protected set; }

        /// <summary>
        /// 是否联动计算
        /// </summary>
        private bool isJoinCalculate;

        /// <summary>
        /// 选中状态改变的事件
        /// </summary>
        public event Action<BaseSurfaceProxy> SelectedChanged;

        /// <summary>
        /// 选中状态
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// 动态余量
        /// </summary>
        private float dynamicNumber;

        // 背景噪声修正
        private bool isSelectedNoiseCorrection;
        // 背景噪声
        private bool isSelectedNoise;
        // 测试噪声
        private bool isSelectedTestNoise;

        //  否需要进行反射面修正
        private bool isSelectedVolumnCorrection;
        // 根据吸声面积计算修正值
        private bool isSelectedVolumnCalculate;
        // 根据检查口声压推算修正值
        private bool isSelectedCalculate;
        // 根据测试面声压推算修正值
        private bool isSelectedRever;
        //是否显示噪声修正
        private bool isCorrectionVolumnDisplayed;
        //是否显示空间修正
        private bool isCorrectionNoiseDisplayed;

        /// <summary>
        /// Order matters: InitializeName runs first so Name is ready, and the two description lists
        /// must exist before DisplayNoiseCorrection or DisplayVolumnCorrection can be read.
        /// </summary>
        public BaseSurfaceProxy()
        {
            InitializeName();
            IsJoinCalculate = false;
            SurfaceInputs = new ObservableCollection<SurfaceInputModel>();
            // A description's position is its NoiseCorrection mode number, so indexes 0 to 2 line
            // up with the three flags set in SetNoiseCorrectionState.
            NoiseCorrectionTypes = new List<string> { 
                MultiLanguage.GetText(8205),
                MultiLanguage.GetText(8206),
                MultiLanguage.GetText(8207)
            };
            // Likewise, indexes 0 to 3 are the VolumnCorrection modes that
            // SetVolumnCorrectionState maps to its four flags.
            VolumnCorrectionTypes = new List<string> {
                MultiLanguage.GetText(8205),
                MultiLanguage.GetText(8208),
                MultiLanguage.GetText(8209),
                MultiLanguage.GetText(8210)
            };
            // Builds a new collection from the signals present in PowerMgr.AllSignals at this
            // moment.
            allSignals = new ObservableCollection<SignalOfRun>(PowerMgr.AllSignals);
            LoadDefaultValues();
        }

        /// <summary>
        /// The Group-backed setters here store a value only when a Group is reachable;
        /// DynamicNumber and the two display flags are kept in this object's fields.
        /// </summary>
        void LoadDefaultValues()
        {
            PressureBaseline = 20;
            StrengthBaseline = 1;
            PowerBaseline = 1;
            Temperature = 23;
            Pressure = 1.01325F;
            Humidity = 50;
            // Defaults are picked by position in the AcousticsParams arrays, so reordering those
            // arrays changes which window, average, octave and weight modes are the defaults.
            AnalysisCount = AvaliableAnalysisCount[0];
            FFTWindow = AvaliableFFTWindows[0];
            AverageMode = AverageModes[1];
            Overlap = 0;
            OctaveType = OctaveTypes[1];
            WeightMode = WeightModes[4];
            DynamicNumber = 10;
            StartFrequency = 20;
            EndFrequency = 20000;
            IsCorrectionNoiseDisplayed = true;
            IsCorrectionVolumnDisplayed = true;
        }

        #region 只读属性

        /// <summary>
        /// Reads 0 while no Group is reachable; the setter writes and notifies only when a Group
        /// exists and the value differs. StrengthBaseline through Humidity follow the same pattern.
        /// </summary>
        public float PressureBaseline
        {
            get
            {
                if(Group != null)
                    return Group.BaseSoundPress;
                return 0;
            }
            set
            {
                if (Group != null && Group.BaseSoundPress != value)
                {
                    Group.BaseSoundPress = value;
                    OnPropertyChanged("PressureBaseline");
                }
            }
        }

        public float StrengthBaseline
        {
            get
            {
                if(Group != null)
                    return Group.BaseSoundStrenth;
                return 0;
            }
            set
            {
                if (Group != null && Group.BaseSoundStrenth != value)
                {
                    Group.BaseSoundStrenth = value;
                    OnPropertyChanged("StrengthBaseline");
                }
            }
        }

        public float PowerBaseline
        {
            get
            {
                if(Group != null)
                    return Group.BaseSoundPower;
                return 0;
            }
            set
            {
                if (Group != null && Group.BaseSoundPower != value)
                {
                    Group.BaseSoundPower = value;
                    OnPropertyChanged("PowerBaseline");
                }
            }
        }

        public float Temperature
        {
            get
            {
                if(Group != null)
                    return Group.EnviroTemperature;
                return 0;
            }
            set
            {
                if (Group != null && Group.EnviroTemperature != value)
                {
                    Group.EnviroTemperature = value;
                    OnPropertyChanged("Temperature");
                }
            }
        }

        public double Pressure
        {
            get
            {
                if(Group != null)
                    return Group.EnviroPressure;
                return 0;
            }
            set
            {
                if (Group != null && Group.EnviroPressure != value)
                {
                    Group.EnviroPressure = value;
                    OnPropertyChanged("Pressure");
                }
            }
        }

        public float Humidity
        {
            get
            {
                if(Group != null)
                    return Group.Humidity;
                return 0;
            }
            set
            {
                if (Group != null && Group.Humidity != value)
                {
                    Group.Humidity = value;
                    OnPropertyChanged("Humidity");
                }
            }
        }

        public bool IsJoinCalculate
        {
            get { return isJoinCalculate; }
            set
            {
                if (isJoinCalculate != value)
                {
                    isJoinCalculate = value;
                    OnPropertyChanged("IsJoinCalculate");
                }
            }
        }

        public int AnalysisCount
        {
            get
            {
                if(Group != null)
                    return Group.AnalysisBlockSize;
                return 0;
            }
            set
            {
                if (Group != null && Group.AnalysisBlockSize != value)
                {
                    Group.AnalysisBlockSize = value;
                    OnPropertyChanged("AnalysisCount");
                }
            }
        }

        /// <summary>
        /// Group stores a window type; this property converts it to and from its display name
        /// through AcousticsParams and compares by name, so setting the name already shown does
        /// nothing. AverageMode, WeightMode and OctaveType work the same way and return null
        /// without a Group.
        /// </summary>
        public string FFTWindow
        {
            get
            {
                if(Group != null)
                    return AcousticsParams.GetWindowName(Group.WinType);
                return null;
            }
            set
            {
                if (Group != null && AcousticsParams.GetWindowName(Group.WinType) != value)
                {
                    Group.WinType = AcousticsParams.GetWindowType(value);
                    OnPropertyChanged("FFTWindow");
                }
            }
        }

        public string AverageMode
        {
            get 
            {
                if(Group != null)
                    return AcousticsParams.GetAverageName(Group.AverageType);
                return null;
            }
            set
            {
                if (Group != null && AcousticsParams.GetAverageName(Group.AverageType) != value)
                {
                    Group.AverageType = AcousticsParams.GetAverageType(value);
                    OnPropertyChanged("AverageMode");
                }
            }
        }

        public int Overlap
        {
            get
            {
                if (Group != null)
                    return Group.Overlap;
                return 0;
            }
            set
            {
                if (Group != null && value != Group.Overlap)
                {
                    Group.Overlap = value;
                }
                OnPropertyChanged("Overlap");
            }
        }

        public string WeightMode
        {
            get
            {
                if(Group != null)
                    return AcousticsParams.GetWeightName(Group.WeightType);
                return null;
            }
            set
            {
                if (Group != null && AcousticsParams.GetWeightName(Group.WeightType) != value)
                {
                    Group.WeightType = AcousticsParams.GetWeightType(value);
                    OnPropertyChanged("WeightMode");
                }
            }
        }

        public string OctaveType
        {
            get
            {
                if(Group != null)
                    return AcousticsParams.GetOctaveName(Group.OctaveType);
                return null;
            }
            set
            {
                if (Group != null && AcousticsParams.GetOctaveName(Group.OctaveType) != value)
                {
                    // A new octave type selects a different band table in GetFreqencySet, so both
                    // choice lists and the chosen start and end frequencies are announced and
                    // bound lists reload.
                    Group.OctaveType = AcousticsParams.GetOctaveType(value);
                    OnPropertyChanged("OctaveType");
                    OnPropertyChanged("StartFrequencySet");
                    OnPropertyChanged("EndFrequencySet");
                    OnPropertyChanged("StartFrequency");
                    OnPropertyChanged("EndFrequency");
                }
            }
        }

        /// <summary>
        /// A change also announces EndFrequency, so anything bound to the pair re-reads both ends
        /// after either one moves; EndFrequency does the same in reverse.
        /// </summary>
        public float StartFrequency
        {
            get
            {
                if (Group != null)
                    return Group.StartFreq;
                return 0;
            }
            set
            {
                if (Group != null && Group.StartFreq != value)
                {
                    Group.StartFreq = value;
                    OnPropertyChanged("StartFrequency");
                    OnPropertyChanged("EndFrequency");
                }
            }
        }

        public float EndFrequency
        {
            get
            {
                if (Group != null)
                    return Group.EndFreq;
                return 0;
            }
            set
            {
                if (Group != null && Group.EndFreq != value)
                {
                    Group.EndFreq = value;
                    OnPropertyChanged("EndFrequency");
                    OnPropertyChanged("StartFrequency");
                }
            }
        }

        /// <summary>
        /// Every band value except the last: for a table {f0, f1, f2, f3} the start choices are f0
        /// to f2, so a start can never be the top band. Needs a Group whose octave type
        /// GetFreqencySet supports.
        /// </summary>
        public float[] StartFrequencySet
        {
            get { 
                float[] array = GetFreqencySet();
                float[] startArray = new float[array.Length - 1];
                Array.Copy(array, 0, startArray, 0, startArray.Length);
                return startArray;
            }
        }

        /// <summary>
        /// Every band value except the first: for the same table the end choices are f1 to f3, so
        /// an end can never be the lowest band.
        /// </summary>
        public float[] EndFrequencySet
        {
            get
            {
                float[] array = GetFreqencySet();
                float[] endArray = new float[array.Length - 1];
                Array.Copy(array, 1, endArray, 0, endArray.Length);
                return endArray;
            }
        }

        /// <summary>
        /// Only the two octave types with band tables are handled; any other type throws
        /// NotSupportedException, which then surfaces through both frequency set properties. The
        /// shared AcousticsConst array itself is returned, and the callers copy slices of it.
        /// </summary>
        private float[] GetFreqencySet()
        {
            float[] array = null;
            switch (Group.OctaveType)
            {
                case OCTAVE_TYPE.TYPE_TWO: array = AcousticsConst.two; break;
                case OCTAVE_TYPE.TYPE_THREE: array = AcousticsConst.three; break;
                default: throw new NotSupportedException();
            }

            return array;
        }


        /// <summary>
        /// Unlike the guarded properties above, this one and Distance read Group directly and need
        /// a reachable Group.
        /// </summary>
        public bool IsPlusOnly
        {
            get { return Group.IsPlusOnly; }
            set
            {
                if (Group.IsPlusOnly != value)
                {
                    Group.IsPlusOnly = value;
                    OnPropertyChanged("IsPlusOnly");
                }
            }
        }

        public double Distance
        {
            get { return Group.Distance; }
            set
            {
                if (Group.Distance != value)
                {
                    Group.Distance = value;
                    OnPropertyChanged("Distance");
                }
            }
        }

        /// <summary>
        /// Kept in this object rather than in Group, so it does not depend on MethodProxy being
        /// set.
        /// </summary>
        public float DynamicNumber
        {
            get { return dynamicNumber; }
            set
            {
                if (dynamicNumber != value)
                {
                    dynamicNumber = value;
                    OnPropertyChanged("DynamicNumber");
                } 
            }
        }

        /// <summary>
        /// Choice lists shared from AcousticsParams; their entries are the names the string
        /// properties above accept.
        /// </summary>
        public string[] OctaveTypes
        {
            get { return AcousticsParams.octaveTypes; }
        }

        public string[] WeightModes
        {
            get { return AcousticsParams.weightModes; }
        }

        public string[] AvaliableFFTWindows
        {
            get { return AcousticsParams.avaliableFFTWindows; }
        }

        public string[] AverageModes
        {
            get { return AcousticsParams.averageModes; }
        }

        /// <summary>
        /// 时域模式
        /// </summary>
        public string[] TimeMode
        {
            get { return AcousticsParams.timeModes; }
        }

        public int[] AvaliableAnalysisCount
        {
            get { return AcousticsParams.avaliableAnalysisCount; }
        }

        public ObservableCollection<SurfaceInputModel> SurfaceInputs
        {
            get { return surfaceInputs; }
            set
            {
                if (surfaceInputs != value)
                {
                    surfaceInputs = value;
                    OnPropertyChanged("SurfaceInputs");
                }
            }
        }

        // 区分界面的添加和数据库的添加
        protected internal void ResetInputItems(int count)
        {
            // Rebuilds the points, then passes them to Group through ChangeCollection; the
            // Internal variant on its own leaves Group as it was.
            InternalResetInputItems(count);
            ChangeCollection();
        }

        // 供子类重写，供对象内部使用
        protected internal virtual void InternalResetInputItems(int count)
        {
            // 数据有变动时先清除
            SurfaceInputs.Clear();
            // 测试点数量发生变化后，需计算然后传SurfaceInputs过去
            for (int i = 0; i < count; i++)
            {
                // Points are numbered from 1, so a count of 3 gives faces 1, 2 and 3; a count of 0
                // or less leaves the collection empty.
                SurfaceInputs.Add(new SurfaceInputModel(this) { InternalFace = i + 1 });
            }
            
            // Runs after the rebuild so a subclass can give each new point its test area; the base
            // version sets none.
            UpdateArea();
        }

        /// <summary>
        /// Each tuple holds a surface number and the number of test points on that surface, and
        /// numbering runs on across surfaces: {(1,2),(3,1)} yields faces 1 and 2 on surface "1" and
        /// face 3 on surface "3".
        /// </summary>
        protected internal virtual void InternalResetInputItems(IList<Tuple<int, int>> faces)
        {
            // 数据有变动时先清除
            SurfaceInputs.Clear();

            // 测试点面不能相同
            int num = 0;
            // 声功率按形状
            for (int i = 0; i < faces.Count(); i++)
            {
                for (int j = 0; j < faces[i].Item2; j++)
                {
                    num++;
                    SurfaceInputs.Add(new SurfaceInputModel(this) { InternalFace = num, InternalSurface = faces[i].Item1.ToString() });
                }
            }
            UpdateArea(); 
        }

        /// <summary>
        /// Same rebuild as the internal overload, followed by the hand-off to Group.
        /// </summary>
        public void ResetInputItems(IList<Tuple<int, int>> faces)
        {
            InternalResetInputItems(faces);
            ChangeCollection();
        }

        /// <summary>
        /// Picks the first signal whose serial number matches, and with no match keeps the previous
        /// choice. It sets the field only, so the surface inputs are not changed and no change is
        /// announced.
        /// </summary>
        public void SetNosieSignal(string noisesSerial)
        {
            foreach (SignalOfRun item in allSignals)
            {
                if (item.GetSignal().GetSerialNumber() == noisesSerial)
                {
                    selectSignal = item;
                    break;
                }
            }
        }
        #endregion

        #region 界面属性

        /// <summary>
        /// 当前设置的背景噪声信号
        /// **** 不做成双向数据绑定以避免不同界面各自维护衍生的信号变量  
        /// </summary>
        public ObservableCollection<SignalOfRun> AllSignals
        {
            get { return allSignals; }
        }

        /// <summary>
        /// Reading returns the signal chosen by SetNosieSignal; assigning passes the signal to each
        /// current surface input, and what is read back still comes from SetNosieSignal.
        /// </summary>
        public SignalOfRun SelectSignal
        {
            get { return selectSignal; }
            set
            {
                foreach (SurfaceInputModel item in SurfaceInputs)
                {
                    item.BackgroundNoiseSignal = value;
                }
            }
        }

        /// <summary>
        /// 噪声修正项描述
        /// </summary>
        public List<string> NoiseCorrectionTypes { get; set; }

        /// <summary>
        /// 空间修正项描述
        /// </summary>
        public List<string> VolumnCorrectionTypes { get; set; }

        /// <summary>
        /// Maps the mode index to its description: with three descriptions, mode 2 shows the third,
        /// while -1 or 3 shows nothing. A blank value sets mode -1, and text that is not in the
        /// list also becomes -1 through IndexOf.
        /// </summary>
        public string DisplayNoiseCorrection
        {
            get
            {
                if (NoiseCorrection < 0 || NoiseCorrection >= NoiseCorrectionTypes.Count)
                    return null;

                return NoiseCorrectionTypes[NoiseCorrection];
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    NoiseCorrection = -1;
                    return;
                }
                NoiseCorrection = NoiseCorrectionTypes.IndexOf(value);
            }
        }

        /// <summary>
        /// Same mapping over the four space correction descriptions, where the valid modes are 0 to
        /// 3.
        /// </summary>
        public string DisplayVolumnCorrection
        {
            get
            {
                if (VolumnCorrection < 0 || VolumnCorrection >= VolumnCorrectionTypes.Count)
                    return null;

                return VolumnCorrectionTypes[VolumnCorrection];
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    VolumnCorrection = -1;
                    return;
                }
                VolumnCorrection = VolumnCorrectionTypes.IndexOf(value);
            }
        }

        /// <summary>
        /// No equality check: every assignment writes Group, rebuilds the selection flags and
        /// announces both the index and its display text. VolumnCorrection behaves alike, and both
        /// need a reachable Group.
        /// </summary>
        public int NoiseCorrection
        {
            get
            {
                return Group.BackgroundNoiseMode; 
            }
            set
            {
                Group.BackgroundNoiseMode = value;
                SetNoiseCorrectionState();
                OnPropertyChanged("NoiseCorrection");
                OnPropertyChanged("DisplayNoiseCorrection");
            }
        }

        public int VolumnCorrection
        {
            get
            {
                return Group.EnvironmentSoundMode;
            }
            set
            {
                Group.EnvironmentSoundMode = value;
                SetVolumnCorrectionState();
                OnPropertyChanged("VolumnCorrection");
                OnPropertyChanged("DisplayVolumnCorrection");
            }
        }

        /// <summary>
        /// Turning correction on or off recomputes the flags, which all stay false while it is off;
        /// NoiseCorrection is announced as well because the flag it selects depends on this switch.
        /// </summary>
        public bool CanCorrectionNoise
        {
            get
            {
                return Group.ApplyBackgroundNoise;
            }
            set
            {
                Group.ApplyBackgroundNoise = value;
                SetNoiseCorrectionState();
                OnPropertyChanged("CanCorrectionNoise");
                OnPropertyChanged("NoiseCorrection");
            }
        }

        public bool CanCorrectionVolumn
        {
            get
            {
                return Group.ApplyEnvironmentSound; 
            }
            set
            {
                Group.ApplyEnvironmentSound = value;
                SetVolumnCorrectionState();
                OnPropertyChanged("CanCorrectionVolumn");
                OnPropertyChanged("VolumnCorrection");
            }
        }

        /// <summary>
        /// These correction values and room sizes pass straight through to Group fields and are
        /// announced only when they change.
        /// </summary>
        public double NoiseCorrectionValue
        {
            get
            {
                return Group.BgNosieOffsetValue; 
            }
            set
            {
                if (Group.BgNosieOffsetValue != value)
                {
                    Group.BgNosieOffsetValue = value;
                    OnPropertyChanged("NoiseCorrectionValue");
                }
            }
        }

        public double NoiseValue
        {
            get
            {
                return Group.BgNosieValue; 
            }
            set
            {
                if (Group.BgNosieValue != value)
                {
                    Group.BgNosieValue = value;
                    OnPropertyChanged("NoiseValue");
                }
            }
        }

        public double VolumnCorrectionValue
        {
            get
            {
                return Group.EnvSoundOffsetValue; 
            }
            set
            {
                if (Group.EnvSoundOffsetValue != value)
                {
                    Group.EnvSoundOffsetValue = value;
                    OnPropertyChanged("VolumnCorrectionValue");
                }
            }
        }

        public double TotalVolumnValue
        {
            get
            {
                return Group.Muffler;
            }
            set
            {
                if (Group.Muffler != value)
                {
                    Group.Muffler = value;
                    OnPropertyChanged("TotalVolumnValue");
                }
            }
        }

        public double AverageVolumnCoeff
        {
            get
            {
                return Group.Modulus; 
            }
            set
            {
                if (Group.Modulus != value)
                {
                    Group.Modulus = value;
                    OnPropertyChanged("AverageVolumnCoeff");
                }
            }
        }

        public double ReverTime
        {
            get
            {
                return Group.MixTime; 
            }
            set
            {
                if (Group.MixTime != value)
                {
                    Group.MixTime = value;
                    OnPropertyChanged("ReverTime"); 
                }
            }
        }

        public double CorrectionWidth
        {
            get
            {
                return Group.RoomW;
            }
            set
            {
                if (Group.RoomW != value)
                {
                    Group.RoomW = value;
                    OnPropertyChanged("CorrectionWidth");
                }
            }
        }

        public double CorrectionHeight
        {
            get
            {
                return Group.RoomH;
            }
            set
            {
                if (Group.RoomH != value)
                {
                    Group.RoomH = value;
                    OnPropertyChanged("CorrectionHeight");
                }
            }
        }

        public double CorrectionLength
        {
            get
            {
                return Group.RoomD;
            }
            set
            {
                if (Group.RoomD != value)
                {
                    Group.RoomD = value;
                    OnPropertyChanged("CorrectionLength");
                }
            }
        }

        /// <summary>
        /// Recomputed by SetNoiseCorrectionState; right after that runs, at most one of the three
        /// noise flags is true.
        /// </summary>
        public bool IsSelectedNoiseCorrection
        {
            get { return isSelectedNoiseCorrection; }
            set
            {
                if (isSelectedNoiseCorrection != value)
                {
                    isSelectedNoiseCorrection = value;
                    OnPropertyChanged("IsSelectedNoiseCorrection");
                }
            }
        }

        public bool IsSelectedNoise
        {
            get { return isSelectedNoise; }
            set
            {
                if (isSelectedNoise != value)
                {
                    isSelectedNoise = value;
                    OnPropertyChanged("IsSelectedNoise");
                }
            }
        }

        public bool IsSelectedTestNoise
        {
            get { return isSelectedTestNoise; }
            set
            {
                if (isSelectedTestNoise != value)
                {
                    isSelectedTestNoise = value;
                    OnPropertyChanged("IsSelectedTestNoise");
                }
            }
        }

        /// <summary>
        /// Recomputed by SetVolumnCorrectionState; right after that runs, at most one of the four
        /// space flags is true.
        /// </summary>
        public bool IsSelectedVolumnCorrection
        {
            get { return isSelectedVolumnCorrection; }
            set
            {
                if (isSelectedVolumnCorrection != value)
                {
                    isSelectedVolumnCorrection = value;
                    OnPropertyChanged("IsSelectedVolumnCorrection");
                }
            }
        }

        public bool IsSelectedVolumnCalculate
        {
            get { return isSelectedVolumnCalculate; }
            set
            {
                if (isSelectedVolumnCalculate != value)
                {
                    isSelectedVolumnCalculate = value;
                    OnPropertyChanged("IsSelectedVolumnCalculate");
                }
            }
        }

        public bool IsSelectedCalculate
        {
            get { return isSelectedCalculate; }
            set
            {
                if (isSelectedCalculate != value)
                {
                    isSelectedCalculate = value;
                    OnPropertyChanged("IsSelectedCalculate");
                }
            }
        }

        public bool IsSelectedRever
        {
            get { return isSelectedRever; }
            set
            {
                if (isSelectedRever != value)
                {
                    isSelectedRever = value;
                    OnPropertyChanged("IsSelectedRever");
                }
            }
        }

        public bool IsCorrectionNoiseDisplayed
        {
            get { return isCorrectionNoiseDisplayed; }
            set
            {
                if (isCorrectionNoiseDisplayed != value)
                {
                    isCorrectionNoiseDisplayed = value;
                    OnPropertyChanged("IsCorrectionNoiseDisplayed");
                }
            }
        }

        public bool IsCorrectionVolumnDisplayed
        {
            get { return isCorrectionVolumnDisplayed; }
            set
            {
                if (isCorrectionVolumnDisplayed != value)
                {
                    isCorrectionVolumnDisplayed = value;
                    OnPropertyChanged("IsCorrectionVolumnDisplayed");
                }
            }
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// 是否显示Ld加权值
        /// </summary>
        public virtual bool IsLdVisible
        {
            get { return false; }
        }
        #endregion

        /// <summary>
        /// Called from the base constructor before a subclass constructor body has run, so an
        /// override can rely only on base state when it sets name.
        /// </summary>
        protected virtual void InitializeName()
        { }
        #region 句柄

        /// <summary>
        /// A different proxy points the whole Group chain elsewhere, so OnInitialization runs right
        /// after to rebuild from the new Group; assigning the same proxy does nothing.
        /// </summary>
        public BaseMethodProxy MethodProxy
        {
            get { return methodProxy; }
            set 
            {
                if (methodProxy != value)
                {
                    methodProxy = value;
                    OnInitialization();
                }
            }
        }

        public PowerGroupViewModel PowerGroup
        {
            get {
                if(MethodProxy != null)
                    return MethodProxy.PowerGroup;
                return null;
            }
        }

        /// <summary>
        /// Null when MethodProxy or its PowerGroup is missing; the guarded properties test for
        /// this, while the rest assume a Group.
        /// </summary>
        protected SPWGroup Group
        {
            get
            {
                if(PowerGroup != null)
                    return PowerGroup.Group;
                return null;
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// Hands the current points to Group and does nothing while no Group is reachable.
        /// </summary>
        public void ChangeCollection()
        {
            if(Group != null)
                Group.UpdateInputItems(SurfaceInputs);
        }

        public virtual void OnInitialization()
        { }

        /// <summary>
        /// Reassigns the stored Group values through their own setters: the values stay the same,
        /// but the selection flags are rebuilt and bound views are told to re-read. Subclasses call
        /// this first and then override single values.
        /// </summary>
        public virtual void CheckConditions()
        {
            CanCorrectionNoise = Group.ApplyBackgroundNoise;
            CanCorrectionVolumn = Group.ApplyEnvironmentSound;
            NoiseCorrection = Group.BackgroundNoiseMode;
            VolumnCorrection = Group.EnvironmentSoundMode;
        }

        /// <summary>
        /// Areas are computed first and handed over second, so Group receives points whose TestArea
        /// already reflects the new parameters.
        /// </summary>
        protected virtual void UpdateAreaParameters()
        {
            UpdateArea();
            ChangeCollection();
        }

        protected virtual void UpdateArea()
        {

        }

        /// <summary>
        /// Clears all four flags, then sets the one for the current mode: mode 2 with correction on
        /// sets only IsSelectedCalculate, while correction off or a mode outside 0 to 3 leaves all
        /// four false.
        /// </summary>
        void SetVolumnCorrectionState()
        {
            IsSelectedVolumnCorrection = false;
            IsSelectedVolumnCalculate = false;
            IsSelectedCalculate = false;
            IsSelectedRever = false;

            if (CanCorrectionVolumn == false)
                return;

            if (VolumnCorrection == 0)
                IsSelectedVolumnCorrection = true;
            else if (VolumnCorrection == 1)
                IsSelectedVolumnCalculate = true;
            else if (VolumnCorrection == 2)
                IsSelectedCalculate = true;
            else if (VolumnCorrection == 3)
                IsSelectedRever = true;
        }

        /// <summary>
        /// Same rule for the three noise flags, covering modes 0 to 2.
        /// </summary>
        void SetNoiseCorrectionState()
        {
            IsSelectedNoiseCorrection = false;
            IsSelectedNoise = false;
            IsSelectedTestNoise = false;

            if (CanCorrectionNoise == false)
                return;

            if (NoiseCorrection == 0)
                IsSelectedNoiseCorrection = true;
            else if (NoiseCorrection == 1)
                IsSelectedNoise = true;
            else if (NoiseCorrection == 2)
                IsSelectedTestNoise = true;
        }

        public virtual void UpdateSelectedStatus()
        { 
        }
        #endregion
    }
}
