/*
 * Holds the state behind a 3D path-track chart: a list of surface layers, each pairing an X and a
 * Y signal, plus the selected phase range, the layout and the curve visibility. Range names and
 * values come from the first type-38 signal's ORDER_UPLIMIT and ORDER_RESOLUTION parameters.
 * BuildGeometry looks up the selected name, reads each layer's per-range float arrays from both
 * signals and turns them into SectionData3D curves stacked by layer ID. Most setters raise
 * PropertyChanged and then a plain Action callback, so the owning control can react. In analysis
 * mode the model follows the project's active-run changes and needs Release to unsubscribe.
 */
using Algorithm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace ViewControl
{
    public class PathTrack3DViewModel : INotifyPropertyChanged
    {
        #region Notify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Fields

        private Common.IMainController m_mainController = null;
        private bool m_isHorizontal = false;
        /// <summary>
        /// Starts as "Overall", the name GetAllRangeItems puts in the last range slot, so the
        /// default selection matches once ranges exist.
        /// </summary>
        private string m_selectedPhaseItem = "Overall";
        /// <summary>
        /// The starting layer count, one of the values in surfaceNumberItems.
        /// </summary>
        private int m_selectedSurfaceNumber = 3;
        private ObservableCollection<SurfaceItemViewModel> m_surfaceItems = new ObservableCollection<SurfaceItemViewModel>();
        private bool m_centerPathVisible = true;
        private bool m_badePathVisible = true;

        #endregion

        #region Events

        /// <summary>
        /// These callbacks run after the matching PropertyChanged and receive the new value. They
        /// fire only when the value actually changes.
        /// </summary>
        public Action<bool> LayoutChanged;
        public Action<string> SelectedPhaseItemChanged;
        public Action<int> SelectedSurfaceNumberChanged;
        public Action SignalSetChanged;
        public Action RunChanged;
        public Action<bool> CenterPathVisibleChanged;
        public Action<bool> BadePathVisibleChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// The order matters: the surface list is built first, then the range names and values that
        /// BuildGeometry needs are computed. In analysis mode the model also subscribes to
        /// active-run changes, which Release must undo.
        /// </summary>
        public PathTrack3DViewModel(Common.IMainController mainController)
        {
            m_mainController = mainController;
            if (this.IsAnalysis)
                m_mainController.GetIProject().ActiveRunChanged += project_ActiveRunChanged;

            ChangeSurfaceItems(m_selectedSurfaceNumber);

            GetAllRangeItems();
        }

        /// <summary>
        /// Removes the handler added in the constructor, under the same IsAnalysis check. Call it
        /// when the chart is discarded so the project's event stops referencing this model.
        /// </summary>
        public void Release()
        {
            if (this.IsAnalysis)
                m_mainController.GetIProject().ActiveRunChanged -= project_ActiveRunChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// True only when a controller is present and its status reports analysis mode; false when
        /// the controller is null.
        /// </summary>
        public bool IsAnalysis
        {
            get
            {
                return m_mainController != null && m_mainController.IsAnalysisStatus();
            }
        }

        /// <summary>
        /// 是否是横向布局
        /// </summary>
        public bool IsHorizontal
        {
            get
            {
                return m_isHorizontal;
            }
            set
            {
                // Both IsHorizontal and IsVertical are raised because the two properties share one
                // field.
                if (value != m_isHorizontal)
                {
                    m_isHorizontal = value;
                    OnPropertyChanged("IsHorizontal");
                    OnPropertyChanged("IsVertical");
                    if(LayoutChanged != null)
                        LayoutChanged(m_isHorizontal);
                }
            }
        }

        /// <summary>
        /// 是否是纵向布局
        /// </summary>
        public bool IsVertical
        {
            get
            {
                return !m_isHorizontal;
            }
            set
            {
                // When the requested vertical value equals the current horizontal flag, the layout
                // flips. For example, if the chart is horizontal (true) and IsVertical is set to
                // true, the flag becomes false.
                if (value == m_isHorizontal)
                {
                    m_isHorizontal = !value;
                    OnPropertyChanged("IsHorizontal");
                    OnPropertyChanged("IsVertical");
                    if (LayoutChanged != null)
                        LayoutChanged(m_isHorizontal);
                }
            }
        }

        /// <summary>
        /// Parallel arrays filled by GetAllRangeItems: the name at index i maps to the range value
        /// at index i, which is passed to the ORDER_DATATINDEX lookup.
        /// </summary>
        private string[] m_allRangeNames = null;
        private int[] m_allRangeValues = null;
        /// <summary>
        /// Recomputes the ranges on every read, which queries the signals again and overwrites both
        /// arrays.
        /// </summary>
        public string[] PhaseItems
        {
            get
            {
                return GetAllRangeItems();
            }
        }

        /// <summary>
        /// 当前选中的相位范围名称，如Overall、10%等
        /// </summary>
        public string SelectedPhaseItem
        {
            get
            {
                return m_selectedPhaseItem;
            }
            set
            {
                if (value != m_selectedPhaseItem)
                {
                    m_selectedPhaseItem = value;
                    OnPropertyChanged("SelectedPhaseItem");
                    if (SelectedPhaseItemChanged != null)
                        SelectedPhaseItemChanged(m_selectedPhaseItem);
                }
            }
        }

        public int[] SurfaceNumberItems
        {
            get
            {
                return surfaceNumberItems;
            }
        }
        /// <summary>
        /// Shared by all instances; these are the layer counts offered for selection.
        /// </summary>
        private readonly static int[] surfaceNumberItems = new int[] { 1, 2, 3, 4, 5 };

        /// <summary>
        /// 当前选择的数量
        /// </summary>
        public int SelectedSurfaceNumber
        {
            get
            {
                return m_selectedSurfaceNumber;
            }
            set
            {
                if (value != m_selectedSurfaceNumber)
                {
                    // The layer list is rebuilt before notifying, so SelectedSurfaceNumberChanged
                    // handlers already see the new items.
                    m_selectedSurfaceNumber = value;
                    ChangeSurfaceItems(m_selectedSurfaceNumber);
                    OnPropertyChanged("SelectedSurfaceNumber");
                    if (SelectedSurfaceNumberChanged != null)
                        SelectedSurfaceNumberChanged(m_selectedSurfaceNumber);
                }
            }
        }

        /// <summary>
        /// 改变轨面元素的数量
        /// </summary>
        private void ChangeSurfaceItems(int count, bool clear = false)
        {
            // Unless clear is set, existing layers are kept by ID so their X and Y choices survive
            // a count change. Going from 3 to 2 keeps IDs 1 and 2; going from 2 to 4 keeps 1 and 2
            // and creates 3 and 4. With clear set, every layer is recreated empty.
            Dictionary<int, SurfaceItemViewModel> dicKeep = new Dictionary<int, SurfaceItemViewModel>();

            if (!clear)
            {
                for (int i = 0; i < m_surfaceItems.Count; i++)
                {
                    // If two items share an ID, only the first one is kept.
                    if (!dicKeep.ContainsKey(m_surfaceItems[i].ID))
                        dicKeep.Add(m_surfaceItems[i].ID, m_surfaceItems[i]);
                }

            }

            // The collection is cleared in place rather than replaced, so bindings to SurfaceItems
            // keep the same collection.
            m_surfaceItems.Clear();
               

            for (int i = 0; i < count; i++)
            {
                // IDs are 1-based and follow list position; SectionData3D uses the ID as the layer
                // height.
                int id = i + 1;

                SurfaceItemViewModel item = dicKeep.ContainsKey(id) ? dicKeep[id] : new SurfaceItemViewModel(this) { ID = id };
                SurfaceItems.Add(item);
            }
        }

        /// <summary>
        /// Builds a fresh list of view models for every type-38 signal, each tagged with a run
        /// serial number. It runs on every read of PhaseItems and AllSignals and every range
        /// recomputation.
        /// </summary>
        public ObservableCollection<SignalViewModel> GetSignals()
        {
            //38：轨迹
            int[] fileChannels = new int[] { 38 };
            List<Signal> toSignals = new List<Signal>();

            string runSN = null;
            ILookupSignal signalQuery = null;
            // In analysis mode, signals come from the active run's lookup. Otherwise they come
            // from the online query, tagged with a fixed literal serial number.
            if (m_mainController.IsAnalysisStatus())
            {
                runSN = m_mainController.GetIProject().GetActiveRunInfo().RunSerialNumber;
                signalQuery = m_mainController.GetIProject().GetRunLookupSignal(runSN);
            }
            else
            {
                runSN = "OnLineRunSerialNumber";
                signalQuery = m_mainController.GetOnlineQuery();
            }

            signalQuery.FindSignal(fileChannels.ToList(), ref toSignals, true, false);
            ObservableCollection<SignalViewModel> signals = new ObservableCollection<SignalViewModel>();
            for (int i = 0; i < toSignals.Count; i++)
            {
                var signal = toSignals[i];
                // SignalViewModel throws ArgumentException for a null signal or for a signal of
                // another type.
                signals.Add(new SignalViewModel(signal) { RunSerialNumber = runSN });
            }

            return signals;
        }

        /// <summary>
        /// 轨面元素列表
        /// </summary>
        public ObservableCollection<SurfaceItemViewModel> SurfaceItems
        {
            get
            {
                return m_surfaceItems;
            }
        }

        /// <summary>
        /// Forwards layer signal changes to SignalSetChanged only in analysis mode; outside it, X
        /// and Y edits raise no callback.
        /// </summary>
        public void FireSignalSetChanged()
        {
            if (SignalSetChanged != null && this.IsAnalysis)
                SignalSetChanged();
        }

        /// <summary>
        /// Ignores the event when there is no active run. Otherwise it recomputes the ranges,
        /// recreates every layer with X and Y discarded, selects the last range name, and then
        /// raises RunChanged.
        /// </summary>
        void project_ActiveRunChanged(object sender, EventArgs e)
        {
            IRun run = m_mainController.GetIProject().GetActiveIRun();
            if (run == null)
                return;

            GetAllRangeItems();

            ChangeSurfaceItems(m_selectedSurfaceNumber, true);

            // The last slot always holds "Overall", so a new run resets the selection to it. The
            // setter also fires SelectedPhaseItemChanged when the value differs.
            if (m_allRangeNames != null && m_allRangeNames.Length > 0)
                SelectedPhaseItem = m_allRangeNames[m_allRangeNames.Length - 1];

            if (RunChanged != null)
                RunChanged();
            
        }

        /// <summary>
        /// 中心轨迹可见
        /// </summary>
        public bool CenterPathVisible
        {
            get
            {
                return m_centerPathVisible;
            }
            set
            {
                if (value != m_centerPathVisible)
                {
                    m_centerPathVisible = value;
                    OnPropertyChanged("CenterPathVisible");
                    if (CenterPathVisibleChanged != null)
                        CenterPathVisibleChanged(m_centerPathVisible);
                }
            }
        }
        /// <summary>
        /// 边际轨迹可见
        /// </summary>
        public bool BadePathVisible
        {
            get
            {
                return m_badePathVisible;
            }
            set
            {
                if (value != m_badePathVisible)
                {
                    m_badePathVisible = value;
                    OnPropertyChanged("BadePathVisible");
                    if (BadePathVisibleChanged != null)
                        BadePathVisibleChanged(m_badePathVisible);
                }
            }
        }

        /// <summary>
        /// Derives the range entries from the first signal's ORDER_UPLIMIT times ORDER_RESOLUTION.
        /// With 2 and 4, sumNum is 8 and the step is 0.25: slot 7 is "Overall" with value 8, slots
        /// 1 to 6 are "0.25X" to "1.5X" with values 1 to 6, and slot 0 stays null. With no signals,
        /// both arrays become null and null is returned.
        /// </summary>
        private string[] GetAllRangeItems()
        {
            var allSignals = GetSignals();
            if (allSignals == null || allSignals.Count == 0)
            {
                m_allRangeNames = null;
                m_allRangeValues = null;
                return m_allRangeNames;
            }

            var signal = allSignals[0].SignalFromSys;
            // Both parameter values are cast straight to int, so they must be stored as boxed
            // ints.
            int max = 1;
            int resolution = 0;
            object oValue = null;
            signal.GetParamValue("ORDER_UPLIMIT", null, out oValue);
            max = (int)oValue;
            signal.GetParamValue("ORDER_RESOLUTION", null, out oValue);
            resolution = (int)oValue;
            bool pure = true;
            float one = 1.0f / resolution;
            int radioNumber;
            int sumNum = max * resolution;
            // Products of zero or less are forced to 1.
            if (sumNum <= 0)
                sumNum = 1;
            m_allRangeNames = new string[sumNum];
            m_allRangeValues = new int[sumNum];

            if (pure == true)
            {
                m_allRangeNames[sumNum - 1] = "Overall";
                m_allRangeValues[sumNum - 1] = sumNum;
            }
            // Only the middle slots are filled here; slot 0 and the last slot are not touched, so
            // for sumNum 1 or 2 only "Overall" is set.
            for (radioNumber = 1; radioNumber <= sumNum - 2; radioNumber++)
            {
                // Formatting the float follows the current culture's number format.
                m_allRangeNames[radioNumber] = String.Format("{0}X", radioNumber * one);
                m_allRangeValues[radioNumber] = radioNumber;
            }
            return m_allRangeNames;
        }

        /// <summary>
        /// 得到某一个相位范围对应内插值
        /// </summary>
        /// <param name="signal">信号</param>
        /// <param name="range">选择相位范围</param>
        /// <returns>返回包含对应范围数据的数组</returns>
        private float[] GetDataByRange(Signal signal, int range, int blockIndex = -1)
        {
            int index = (-1 == blockIndex ? signal.GetBufferMaxBlockIndex() : blockIndex);
            string paramName = string.Format("{0},{1},{2}", "ORDER_DATATINDEX", index, range);//横坐标
            Object oValueX = null;
            signal.GetParamValue(paramName, null, out oValueX);
            return (float[])oValueX;
        }

        /// <summary>
        /// Returns null when there are no layers, no ranges, or the selected name is not in the
        /// list. Otherwise it returns one entry per layer that has both X and Y and yields data,
        /// and the array may be empty. A blockIndex of -1 lets each signal use its own
        /// GetBufferMaxBlockIndex.
        /// </summary>
        public ISectionData3D[] BuildGeometry(int blockIndex = -1)
        {
            if (m_surfaceItems.Count == 0)
            {
                return null;
            }

            //指定的相位
            if (m_allRangeNames == null || m_allRangeValues == null || m_allRangeValues.Length != m_allRangeNames.Length)
            {
                return null;
            }
            // Null entries, such as slot 0, are skipped in the name lookup.
            int indexx = Array.FindIndex(m_allRangeNames, F => F != null && F.Equals(m_selectedPhaseItem));
            if (0 > indexx || indexx >= m_allRangeValues.Length)
            {
                return null;
            }
            int rangeValue = m_allRangeValues[indexx];

            //得到几个轨面元素
            List<ISectionData3D> items = new List<ISectionData3D>(m_surfaceItems.Count);
            for (int i = 0; i < m_surfaceItems.Count; i++)
            {
                var surface = m_surfaceItems[i];
                if (surface.X == null || surface.Y == null)
                {
                    continue;
                }
                // i + 1 equals the layer ID assigned by ChangeSurfaceItems, so height follows list
                // position.
                var geometry = BuildGeometry(i + 1, surface.X.SignalFromSys, surface.Y.SignalFromSys, rangeValue, blockIndex);
                if (geometry != null)
                {
                    items.Add(geometry);
                }
            }

            return items.ToArray();
        }

        /// <summary>
        /// When blockIndex is -1, each signal gets its own block index. The two arrays are cut to
        /// the shorter length, and null or empty data yields no section.
        /// </summary>
        private ISectionData3D BuildGeometry(int id, Signal xSignal, Signal ySignal, int range, int blockIndex = -1)
        {
            int block_indexX = (-1 == blockIndex ? xSignal.GetBufferMaxBlockIndex() : blockIndex);
            int block_indexY = (-1 == blockIndex ? ySignal.GetBufferMaxBlockIndex() : blockIndex); 
            
            //获取里面原始数据
            float[] vecDataX = this.GetDataByRange(xSignal, range, block_indexX);
            float[] vecDataY = this.GetDataByRange(ySignal, range, block_indexY);
            if (vecDataX == null || vecDataY == null)
            {
                return null;
            }
            //构造轨迹
            int len = vecDataX.Length < vecDataY.Length ? vecDataX.Length : vecDataY.Length;
            if (len <= 0)
            {
                return null;
            }
            SectionData3D item = new SectionData3D(id);
            item.BuildGeometry(len, vecDataX, vecDataY,1);
            return item;
        }


        /// <summary>
        /// Runs the same checks and per-layer loop as the block-index overload, but finds each
        /// signal's block with GetBlockDataIndex from nIntantIndex and pos.
        /// </summary>
        public ISectionData3D[] BuildGeometry(int nIntantIndex, double pos)
        {
            if (m_surfaceItems.Count == 0)
            {
                return null;
            }

            //指定的相位
            if (m_allRangeNames == null || m_allRangeValues == null || m_allRangeValues.Length != m_allRangeNames.Length)
            {
                return null;
            }
            int indexx = Array.FindIndex(m_allRangeNames, F => F != null && F.Equals(m_selectedPhaseItem));
            if (0 > indexx || indexx >= m_allRangeValues.Length)
            {
                return null;
            }
            int rangeValue = m_allRangeValues[indexx];

            //得到几个轨面元素
            List<ISectionData3D> items = new List<ISectionData3D>(m_surfaceItems.Count);
            for (int i = 0; i < m_surfaceItems.Count; i++)
            {
                var surface = m_surfaceItems[i];
                if (surface.X == null || surface.Y == null)
                {
                    continue;
                }
                var geometry = BuildGeometry(i + 1, surface.X.SignalFromSys, surface.Y.SignalFromSys, rangeValue, nIntantIndex, pos);
                if (geometry != null)
                {
                    items.Add(geometry);
                }
            }

            return items.ToArray();
        }

        private ISectionData3D BuildGeometry(int id, Signal xSignal, Signal ySignal, int range, int nIntantIndex, double pos)
        {
            // Block indices are resolved per signal, so X and Y may read different blocks.
            int block_indexX = xSignal.GetBlockDataIndex(nIntantIndex, pos);
            int block_indexY = ySignal.GetBlockDataIndex(nIntantIndex, pos);

            //获取里面原始数据
            float[] vecDataX = this.GetDataByRange(xSignal, range, block_indexX);
            float[] vecDataY = this.GetDataByRange(ySignal, range, block_indexY);
            if (vecDataX == null || vecDataY == null)
            {
                return null;
            }
            //构造轨迹
            int len = vecDataX.Length < vecDataY.Length ? vecDataX.Length : vecDataY.Length;
            if (len <= 0)
            {
                return null;
            }
            SectionData3D item = new SectionData3D(id);
            item.BuildGeometry(len, vecDataX, vecDataY, 1);
            return item;
        }

        /// <summary>
        /// Raises PhaseItems so the range list is re-read, then clears any layer X or Y whose
        /// signal is no longer among the current signals, matching by Signal reference. Clearing
        /// goes through the setters, so it can raise SignalSetChanged.
        /// </summary>
        public void OnUserControl_Loaded()
        {
            OnPropertyChanged("PhaseItems");
            var allSignals = GetSignals().ToArray();
            foreach (var item in m_surfaceItems)
            {
                if (item.X != null)
                {
                    var exists = Array.Find(allSignals, F => F.SignalFromSys == item.X.SignalFromSys);
                    if (exists == null)
                    {
                        item.X = null;
                    }
                }
                if (item.Y != null)
                {
                    var exists = Array.Find(allSignals, F => F.SignalFromSys == item.Y.SignalFromSys);
                    if (exists == null)
                    {
                        item.Y = null;
                    }
                }
            }
        }
        #endregion

    }

    /// <summary>
    /// One chart layer: an ID plus the X and Y signal choices, which it reports to its host.
    /// </summary>
    public class SurfaceItemViewModel : INotifyPropertyChanged
    {
        #region Notify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Fields

        private PathTrack3DViewModel m_host = null;
        private int m_id;
        private SignalViewModel m_x = null;
        private SignalViewModel m_y = null;

        #endregion


        #region Constructors

        public SurfaceItemViewModel(PathTrack3DViewModel host)
        {
            m_host = host;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Returns a new collection on each read, built from the host's current signals.
        /// </summary>
        public ObservableCollection<SignalViewModel> AllSignals
        {
            get
            {
                return m_host.GetSignals();
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        public int ID
        {
            get
            {
                return m_id;
            }
            set
            {
                if (value != m_id)
                {
                    m_id = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// X轨迹数据源
        /// </summary>
        public SignalViewModel X
        {
            get
            {
                return m_x;
            }
            set
            {
                // The comparison uses SignalViewModel.Equals, so a different wrapper around the
                // same signal is not treated as a change.
                if (value != m_x)
                {
                    m_x = value;
                    OnPropertyChanged("X");
                    m_host.FireSignalSetChanged();
                }
            }
        }

        /// <summary>
        /// Sets X and raises PropertyChanged without comparing to the old value and without calling
        /// FireSignalSetChanged.
        /// </summary>
        internal void AttachX(SignalViewModel x)
        {
            m_x = x;
            OnPropertyChanged("X");
        }


        /// <summary>
        /// Y轨迹数据源
        /// </summary>
        public SignalViewModel Y
        {
            get
            {
                return m_y;
            }
            set
            {
                if (value != m_y)
                {
                    m_y = value;
                    OnPropertyChanged("Y");
                    m_host.FireSignalSetChanged();
                }
            }
        }

        /// <summary>
        /// Does the same as AttachX, for Y.
        /// </summary>
        internal void AttachY(SignalViewModel y)
        {
            m_y = y;
            OnPropertyChanged("Y");
        }

        #endregion


    }


    /// <summary>
    /// Wraps a type-38 Signal for display and selection.
    /// </summary>
    public class SignalViewModel : INotifyPropertyChanged
    {
        #region Notify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private Signal m_signal;
        public SignalViewModel(Signal signal)
        {
            if (signal == null ||signal.GetSignalType() != 38)
                throw new ArgumentException();
            m_signal = signal;
        }
        public string RunSerialNumber { get; set; }
        public string Name 
        { 
            get 
            {
                return m_signal.GetName();
            } 
        }

        public Signal SignalFromSys
        {
            get
            {
                return m_signal;
            }
        }

        // GetSignals每次都给出新对象：以所指信号相等，面板下拉框才认得已选(含布局读入)的X、Y
        public override bool Equals(object obj)
        {
            SignalViewModel other = obj as SignalViewModel;
            return other != null && other.m_signal == m_signal;
        }

        /// <summary>
        /// Hashes the wrapped signal so the hash stays consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return m_signal.GetHashCode();
        }
    }

    /// <summary>
    /// One layer's curve in 3D. Each point is (x, y, delta times ID), and Center is the mean of x
    /// and y at that height.
    /// </summary>
    public class SectionData3D: ISectionData3D
    {
        private int m_id;
        private IList<float[]> m_curve;
        private float[] m_center;

        public SectionData3D(int id)
        {
            m_id = id;            
        }

        /// <summary>
        /// length must be above zero and no more than either array's length; both callers here pass
        /// the shorter length after checking it is positive. Example: ID 3, x {1, 3} and y {2, 4}
        /// give points (1,2,3) and (3,4,3) and center (2,3,3).
        /// </summary>
        public void BuildGeometry(int length, float[] x, float[] y, float delta = 1)
        {
            float height = delta * m_id;
            m_curve = new List<float[]>(length);
            float sumX = 0, sumY = 0;
            for (int i = 0; i < length; i++)
            {
                float[] item = new float[3] {x[i],y[i],height};
                m_curve.Add(item);   
                sumX += x[i];
                sumY += y[i];
            }
            m_center = new float[3] { sumX/length, sumY/length, height };
        }

        public int ID
        {
            get { return m_id; }
        }

        public IList<float[]> Curve
        {
            get { return m_curve; }
        }

        public float[] Center
        {
            get { return m_center; }
        }

        /// <summary>
        /// Returns the first curve point, or null before BuildGeometry runs or when the curve has
        /// no points.
        /// </summary>
        public float[] Start
        {
            get
            {
                if(m_curve!= null && m_curve.Count >= 1) 
                    return m_curve[0];

                return null;
            }
        }
    }
}
