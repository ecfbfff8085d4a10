/*
 * Holds the choices for one measuring point: its channel, background noise, sensor A and sensor B
 * signals, plus face, path, distance, Ld, area and result text, all with change notification. Each
 * instance belongs to a BaseSurfaceProxy whose SurfaceInputs are its siblings. Picking a signal
 * rebuilds the pick lists of every sibling, so a signal in use is removed from the matching lists
 * elsewhere. The public setters notify and then call SurfaceProxy.ChangeCollection; the Internal
 * setters raise PropertyChanged without that call.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
namespace Algorithm
{
    public class SurfaceInputModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region 构造函数
        /// <summary>
        /// Each pick list starts as its own copy of PowerMgr.AllSignals, so clearing one touches
        /// neither the others nor the source.
        /// </summary>
        public SurfaceInputModel(BaseSurfaceProxy surface)
        {
            SurfaceProxy = surface;
            TunnelAvaliableSignals = new ObservableCollection<SignalOfRun>(PowerMgr.AllSignals);
            NoiseAvaliableSignals = new ObservableCollection<SignalOfRun>(PowerMgr.AllSignals);
            SensorAAvaliableSignals = new ObservableCollection<SignalOfRun>(PowerMgr.AllSignals);
            SensorBAvaliableSignals = new ObservableCollection<SignalOfRun>(PowerMgr.AllSignals);
        }
        #endregion

        #region 字段

        /// <summary>
        /// A field initializer runs before the constructor body, so this is a snapshot of
        /// PowerMgr.AllSignals at construction. Every pick list is filtered from this snapshot, so
        /// signals added to PowerMgr later are not offered.
        /// </summary>
        ObservableCollection<SignalOfRun> allSignals = new ObservableCollection<SignalOfRun>(PowerMgr.AllSignals);
        /// <summary>
        /// 获取所有的信号
        /// </summary>
        public ObservableCollection<SignalOfRun> AllSignals
        {
            get
            {
                return allSignals;
            }
        }
        private SignalOfRun signal;
        /// <summary>
        /// 获取或设置信道
        /// </summary>
        public SignalOfRun Signal
        {
            get
            {
                return signal;
            }
            // The channel choice feeds both the channel and the noise lists, so both are rebuilt.
            // The field is set first so that the rebuild sees the new value in SurfaceInputs.
            set
            {
                if (value != signal)
                {
                    signal = value;
                    UpdateInPutTunnel();
                    UpdateBackGroundTunnel();
                    NotifyPropertyChanged("Signal");
                }
            }
        }

        private SignalOfRun sensorASignal;
        /// <summary>
        /// 获取或设置参考传声器A信号
        /// </summary>
        public SignalOfRun SensorASignal
        {
            get
            {
                return sensorASignal;
            }
            // Rebuilds only the sensor A list, since sensor choices do not affect the channel or
            // noise lists.
            set
            {
                if (value != sensorASignal)
                {
                    sensorASignal = value;
                    UpdateSensorAAvaliableSignals();
                    NotifyPropertyChanged("SensorASignal");
                }
            }
        }

        private SignalOfRun sensorBSignal;
        /// <summary>
        /// 获取或设置参考传声器B信号
        /// </summary>
        public SignalOfRun SensorBSignal
        {
            get
            {
                return sensorBSignal;
            }
            set
            {
                if (value != sensorBSignal)
                {
                    sensorBSignal = value;
                    UpdateSensorBAvaliableSignals();
                    NotifyPropertyChanged("SensorBSignal");
                }
            }
        }

        private SignalOfRun backgroundNoiseSignal;
        /// <summary>
        /// 获取或设置背景噪声信号
        /// </summary>
        public SignalOfRun BackgroundNoiseSignal
        {
            get
            {
                return backgroundNoiseSignal;
            }
            // Background signals are excluded only from the channel lists, so the noise list is
            // not rebuilt here.
            set
            {
                if (value != backgroundNoiseSignal)
                {
                    backgroundNoiseSignal = value;
                    UpdateInPutTunnel();
                    NotifyPropertyChanged("BackgroundNoiseSignal");
                }
            }
        }
        private string surface;
        /// <summary>
        /// 目前测点所处面
        /// </summary>
        public string Surface
        {
            get { return surface; }
            set
            {
                if (surface != value)
                {
                    surface = value;
                    NotifyPropertyChanged("Surface");
                }
            }
        }
        private string path;
        /// <summary>
        /// target路径
        /// </summary>
        public string Path
        {
            get { return path; }
            set
            {
                if (path != value)
                {
                    path = value;
                    NotifyPropertyChanged("Path");
                }
            }
        }
        /// <summary>
        /// Stores the value of Face.
        /// </summary>
        private int testNo;
        /// <summary>
        /// 目前测点序号
        /// </summary>
        public int Face
        {
            get { return testNo; }
            set
            {
                if (testNo != value)
                {
                    testNo = value;
                    NotifyPropertyChanged("Face");
                }
            }
        }
        private double distance;
        /// <summary>
        /// 目前测点与声源的距离
        /// </summary>
        public double Distance
        {
            get { return distance; }
            set
            {
                if (distance != value)
                {
                    distance = value;
                    NotifyPropertyChanged("Distance");
                }
            }
        }
        private double ld;
        /// <summary>
        /// 目前背景噪声影响权重值
        /// </summary>
        public double Ld
        {
            get { return ld; }
            set
            {
                if (ld != value)
                {
                    ld = value;
                    NotifyPropertyChanged("Ld");
                }
            }
        }
        private string testInfo;
        /// <summary>
        /// 目前测点检测信号的运行结果
        /// </summary>
        public string TestInfo
        {
            get { return testInfo; }
            set
            {
                if (testInfo != value)
                {
                    testInfo = value;
                    NotifyPropertyChanged("TestInfo");
                }
            }
        }
        private string pathInfo;
        /// <summary>
        /// 目前target路径检测结果
        /// </summary>
        public string PathInfo
        {
            get { return pathInfo; }
            set
            {
                if (pathInfo != value)
                {
                    pathInfo = value;
                    NotifyPropertyChanged("PathInfo");
                }
            }
        }
        private double testArea;
        /// <summary>
        /// 获取或设置该测点的面积
        /// </summary>
        public double TestArea
        {
            get { return testArea; }
            // Uses RaisePropertyChanged, so unlike the other public setters it does not reach
            // ChangeCollection. UpdateArea in the proxies writes this value.
            set
            {
                if (testArea != value)
                {
                    testArea = value;
                    RaisePropertyChanged("TestArea");
                }
            }
        }
        private bool isSelected;
        /// <summary>
        /// 获取或设置当前测点是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            // Like TestArea, this notifies without calling ChangeCollection.
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
        /// <summary>
        /// 获取关联的Group对象
        /// </summary>
        public BaseSurfaceProxy SurfaceProxy { get; private set; }
        /// <summary>
        /// Same effect as Signal, including both list rebuilds, but it does not call
        /// ChangeCollection.
        /// </summary>
        internal SignalOfRun InternalSignal
        {
            get
            {
                return signal;
            }
            set
            {
                if (value != signal)
                {
                    signal = value;
                    UpdateInPutTunnel();
                    UpdateBackGroundTunnel();
                    RaisePropertyChanged("Signal");
                }
            }
        }
        /// <summary>
        /// Sets the channel without rebuilding any pick list and without calling ChangeCollection.
        /// </summary>
        private SignalOfRun PrivateSignal
        {
            get
            {
                return signal;
            }
            set
            {
                if (value != signal)
                {
                    signal = value;
                    RaisePropertyChanged("Signal");
                }
            }
        }
        /// <summary>
        /// This and the Internal members below act on the same fields as the public properties,
        /// with the same list rebuilds. They differ only in raising PropertyChanged without calling
        /// ChangeCollection.
        /// </summary>
        internal SignalOfRun InternalSensorASignal
        {
            get
            {
                return sensorASignal;
            }
            set
            {
                if (value != sensorASignal)
                {
                    sensorASignal = value;
                    UpdateSensorAAvaliableSignals();
                    RaisePropertyChanged("SensorASignal");
                }
            }
        }
        internal SignalOfRun InternalSensorBSignal
        {
            get
            {
                return sensorBSignal;
            }
            set
            {
                if (value != sensorBSignal)
                {
                    sensorBSignal = value;
                    UpdateSensorBAvaliableSignals();
                    RaisePropertyChanged("SensorBSignal");
                }
            }
        }
        internal SignalOfRun InternalBackgroundNoiseSignal
        {
            get
            {
                return backgroundNoiseSignal;
            }
            set
            {
                if (value != backgroundNoiseSignal)
                {
                    backgroundNoiseSignal = value;
                    UpdateInPutTunnel();
                    RaisePropertyChanged("BackgroundNoiseSignal");
                }
            }
        }
        internal string InternalSurface
        {
            get { return surface; }
            set
            {
                if (surface != value)
                {
                    surface = value;
                    RaisePropertyChanged("Surface");
                }
            }
        }
        internal string InternalPath
        {
            get { return path; }
            set
            {
                if (path != value)
                {
                    path = value;
                    RaisePropertyChanged("Path");
                }
            }
        }
        internal int InternalFace
        {
            get { return testNo; }
            set
            {
                if (testNo != value)
                {
                    testNo = value;
                    RaisePropertyChanged("Face");
                }
            }
        }
        internal double InternalDistance
        {
            get { return distance; }
            set
            {
                if (distance != value)
                {
                    distance = value;
                    RaisePropertyChanged("Distance");
                }
            }
        }
        internal double InternalLd
        {
            get { return ld; }
            set
            {
                if (ld != value)
                {
                    ld = value;
                    RaisePropertyChanged("Ld");
                }
            }
        }
        internal string InternalTestInfo
        {
            get { return testInfo; }
            set
            {
                if (testInfo != value)
                {
                    testInfo = value;
                    RaisePropertyChanged("TestInfo");
                }
            }
        }
        internal string InternalPathInfo
        {
            get { return pathInfo; }
            set
            {
                if (pathInfo != value)
                {
                    pathInfo = value;
                    RaisePropertyChanged("PathInfo");
                }
            }
        }
        internal double InternalTestArea
        {
            get { return testArea; }
            set
            {
                if (testArea != value)
                {
                    testArea = value;
                    RaisePropertyChanged("TestArea");
                }
            }
        }
        /// <summary>
        /// The setter notifies even when given the same instance. UpdateInPutTunnel assigns each
        /// sibling a fresh copy through it.
        /// </summary>
        private ObservableCollection<SignalOfRun> tunnelAvaliableSignals;
        /// <summary>
        /// 获取信道可选择信号
        /// </summary>
        public ObservableCollection<SignalOfRun> TunnelAvaliableSignals
        {
            get
            {
                return tunnelAvaliableSignals;
            }
            set
            {
                tunnelAvaliableSignals = value;
                RaisePropertyChanged("TunnelAvaliableSignals");
            }
        }
        private ObservableCollection<SignalOfRun> noiseAvaliableSignals;
        /// <summary>
        /// 获取背景噪声可选择信号
        /// </summary>
        public ObservableCollection<SignalOfRun> NoiseAvaliableSignals
        {
            get
            {
                return noiseAvaliableSignals;
            }
            set
            {
                noiseAvaliableSignals = value;
                RaisePropertyChanged("NoiseAvaliableSignals");
            }
        }
        /// <summary>
        /// Notifies only for a new instance. UpdateSensorAAvaliableSignals gives all siblings one
        /// shared collection, so a later Clear or Add through any of them changes every sibling's
        /// list.
        /// </summary>
        private ObservableCollection<SignalOfRun> sensorAAvaliableSignals;
        /// <summary>
        /// 获取参考传声器A可选择信号
        /// </summary>
        public ObservableCollection<SignalOfRun> SensorAAvaliableSignals
        {
            get
            {
                return sensorAAvaliableSignals;
            }
            set
            {
                if (sensorAAvaliableSignals != value)
                {
                    sensorAAvaliableSignals = value;
                    RaisePropertyChanged("SensorAAvaliableSignals");
                }
            }
        }
        private ObservableCollection<SignalOfRun> sensorBAvaliableSignals;
        /// <summary>
        /// 获取参考传声器B可选择信号
        /// </summary>
        public ObservableCollection<SignalOfRun> SensorBAvaliableSignals
        {
            get
            {
                return sensorBAvaliableSignals;
            }
            set
            {
                if (sensorBAvaliableSignals != value)
                {
                    sensorBAvaliableSignals = value;
                    RaisePropertyChanged("SensorBAvaliableSignals");
                }
            }
        }
        /// <summary>
        /// Tells the owning proxy that an input changed; does nothing when there is no proxy.
        /// </summary>
        private void ChangeProperty()
        {
            if (SurfaceProxy != null)
                SurfaceProxy.ChangeCollection();
        }
        /// <summary>
        /// Rebuilds the channel list as AllSignals minus every signal any sibling, this one
        /// included, uses as channel or background. Example: with S1 to S4, S1 as channel on one
        /// point and S2 as background on another, every point is offered S3 and S4.
        /// </summary>
        private void UpdateInPutTunnel()
        {
            if (SurfaceProxy == null)
            {
                return;
            }
            var currentSig = from item in SurfaceProxy.SurfaceInputs where item.signal != null select item.signal;
            var currentBackGroundSig = from item in SurfaceProxy.SurfaceInputs where item.backgroundNoiseSignal != null select item.backgroundNoiseSignal;
            var currentSigList = currentSig.ToList();
            var currentBackGroundSigList = currentBackGroundSig.ToList();
            TunnelAvaliableSignals.Clear();
            foreach (var s in AllSignals)
            {
                if (!currentSigList.Contains(s) && !currentBackGroundSigList.Contains(s))
                {
                    TunnelAvaliableSignals.Add(s);
                }
            }
            // Each sibling, this one included, gets its own copy, so a later Clear on one point
            // leaves the others' lists intact.
            foreach (var s in SurfaceProxy.SurfaceInputs)
            {
                s.TunnelAvaliableSignals = new ObservableCollection<SignalOfRun>(TunnelAvaliableSignals);
            }
        }
        /// <summary>
        /// The noise list excludes only signals used as a channel, so one signal may be background
        /// for several points.
        /// </summary>
        private void UpdateBackGroundTunnel()
        {
            if (SurfaceProxy == null)
            {
                return;
            }
            var currentSig = from item in SurfaceProxy.SurfaceInputs where item.signal != null select item.signal;
            var currentSigList = currentSig.ToList();
            NoiseAvaliableSignals.Clear();
            foreach (var s in AllSignals)
            {
                if (!currentSigList.Contains(s))
                {
                    NoiseAvaliableSignals.Add(s);
                }
            }
            foreach (var s in SurfaceProxy.SurfaceInputs)
            {
                s.NoiseAvaliableSignals = new ObservableCollection<SignalOfRun>(NoiseAvaliableSignals);
            }
            // The proxy's AllSignals contents are replaced with the same noise candidates.
            SurfaceProxy.AllSignals.Clear();
            foreach (var s in NoiseAvaliableSignals)
            {
                SurfaceProxy.AllSignals.Add(s);
            }
        }
        /// <summary>
        /// Excludes any signal already chosen as sensor A on a sibling. Sensor B picks are not
        /// considered, so one signal can be A on one point and B on another.
        /// </summary>
        private void UpdateSensorAAvaliableSignals()
        {
            if (SurfaceProxy == null)
            {
                return;
            }
            SensorAAvaliableSignals.Clear();
            var currentSig = SurfaceProxy.SurfaceInputs.Where(F => F.SensorASignal != null).Select(F => F.SensorASignal).ToList();
            foreach (var s in AllSignals)
            {
                if (!currentSig.Contains(s))
                {
                    SensorAAvaliableSignals.Add(s);
                }
            }
            foreach (var s in SurfaceProxy.SurfaceInputs)
            {
                // The same instance is assigned, not a copy, so all siblings share this one list.
                s.SensorAAvaliableSignals = SensorAAvaliableSignals;
            }
        }
        private void UpdateSensorBAvaliableSignals()
        {
            if (SurfaceProxy == null)
            {
                return;
            }
            SensorBAvaliableSignals.Clear();
            var currentSig = SurfaceProxy.SurfaceInputs.Where(F => F.SensorBSignal != null).Select(F => F.SensorBSignal).ToList();
            foreach (var s in AllSignals)
            {
                if (!currentSig.Contains(s))
                {
                    SensorBAvaliableSignals.Add(s);
                }
            }
            foreach (var s in SurfaceProxy.SurfaceInputs)
            {
                s.SensorBAvaliableSignals = SensorBAvaliableSignals;
            }
        }

        #region PropertyChanged INotifyPropertyChanged 接口成员
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged when anyone listens, then always calls ChangeProperty, so the
        /// proxy hears of the change even with no subscribers.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)

                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            ChangeProperty();
        }
        /// <summary>
        /// Notification only; it never reaches the proxy.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)

                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    #endregion
}
