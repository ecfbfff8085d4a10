/*
 * Runs an enhanced frequency domain decomposition (EFDD) modal analysis over a list of signals and
 * exposes each stage to a data-bound UI. EFDDViewModel wraps the signals and FFT settings, calls
 * the EFDD library in a fixed order (parameters, inner layout, eigenvalue curves), and stores
 * per-signal amplitude and dB curves with a shared frequency axis. Points the user picks on the
 * chart become FrequencyNode objects, and each node immediately asks EFDD for its MAC range,
 * correlation curve, natural frequency and damping, using the batch and point counts the last FFT
 * left in the view model. CalcModalShape then turns the picked nodes into mode shapes, and
 * SaveModalShape stores them. Changing any FFT setting clears the results, the picks and the
 * shapes, so the steps must run in this order: FFT, then picking, then shapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Algorithm;
using ObdeVio;
using PelviFen;
using System.Windows;

namespace MilaRix
{
    /// <summary>
    /// Holds the analysis state behind the EFDD view; its FFT results, picked frequency nodes and
    /// computed mode shapes are each cleared whenever the stage before them changes.
    /// </summary>
    public class EFDDViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for bindings; nothing happens when no handler is attached.
        /// </summary>
        public void OnPropertyChanged( string propertyName )
        {
            if( PropertyChanged != null )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }

        /// <summary>
        /// Signal currently selected in the UI; the constructor sets it to the first signal, and
        /// FFT does not read it.
        /// </summary>
        private SignalViewModel m_signalSelected = null;

        /// <summary>
        /// 此项目中的所有可使用的信号
        /// </summary>
        /// <remarks>依赖属性，实现时注意PropertyChanged</remarks>
        private ObservableCollection<SignalViewModel> m_signals = new ObservableCollection<SignalViewModel>();

        /// <summary>
        /// Sampling rate used for the frequency axis; FFT sets it to the Freq of the last signal it
        /// visits and ClearFFT resets it to zero.
        /// </summary>
        private float m_sampleFreq = 0f;

        /// <summary>
        /// FFT block lengths offered to the UI; each one fixes how many frequency bins FFT produces
        /// (see the FFT method).
        /// </summary>
        private readonly int[] avaliableFFTSizes = new int[] { 1024, 2048, 4096 };

        /// <summary>
        /// Window names offered to the UI; EFDD receives the position of the chosen name in this
        /// array, not the text.
        /// </summary>
        private readonly string[] avaliableFFTWindows = new string[] 
        {
            MultiLanguage.GetText(19566),
            MultiLanguage.GetText(19567),
            MultiLanguage.GetText(19568)
        };

        /// <summary>
        /// Overlap choices as whole percentages; OverlapToFloat turns them into fractions before
        /// they go to EFDD.
        /// </summary>
        private readonly int[] avaiableOverlaps = new int[] { 0, 25, 33, 50, 66, 75 };

        /// <summary>
        /// Averaging names offered to the UI; EFDD receives the position of the chosen name, as
        /// with the windows.
        /// </summary>
        private readonly string[] averageModes = new string[] 
        { 
            MultiLanguage.GetText(19569),
            MultiLanguage.GetText(19570),
            MultiLanguage.GetText(19571)
        };

        /// <summary>
        /// 依赖属性
        /// </summary>
        private int fftSize = 1024;

        /// <summary>
        /// 依赖属性
        /// </summary>
        private string fftWindow = MultiLanguage.GetText(19566);

        /// <summary>
        /// 依赖属性
        /// </summary>
        private string averageType = MultiLanguage.GetText(19569);

        /// <summary>
        /// 依赖属性
        /// </summary>
        private int overlap = 0;

        /// <summary>
        /// fft后的结果
        /// </summary>
        private List<int> m_actualSingalIndex = new List<int>();
        /// <summary>
        /// Number of distinct measuring-node and direction pairs found by the last FFT;
        /// FrequencyNode and CalcModalShape read it, so it must match the current results.
        /// </summary>
        internal int m_actualCount = 0;
        /// <summary>
        /// Number of distinct MeasureNo groups in the last FFT; FrequencyNode passes it to EFDD
        /// when it looks up its MAC range.
        /// </summary>
        internal int m_batchNum = 0;
        /// <summary>
        /// One dB curve per signal, in sorted signal order, each n values long, where n depends on
        /// FFTSize.
        /// </summary>
        private List<double[]> m_dbItems = new List<double[]>();
        /// <summary>
        /// One amplitude curve per signal, with the same order and length as the dB curves; a
        /// non-empty list is what makes FFTReady true.
        /// </summary>
        private List<double[]> m_ampItems = new List<double[]>();
        /// <summary>
        /// Frequency of each bin in Hz, shared by all curves; it is null until FFT succeeds.
        /// </summary>
        private float[] m_freq = null;

        /// <summary>
        /// Picked frequency nodes in the order they were picked; the same bin may appear more than
        /// once.
        /// </summary>
        private ObservableCollection<FrequencyNode> m_freqSelection = new ObservableCollection<FrequencyNode>();
        /// <summary>
        /// Node currently focused in the UI; when it is null, the first picked node is taken as
        /// soon as the selection changes.
        /// </summary>
        private FrequencyNode m_freqSelecting = null;
        /// <summary>
        /// Chart that each new FrequencyNode reports its MAC range to; SetParam provides it.
        /// </summary>
        private EFDDControl m_freqSelChart = null;

        /// <summary>
        /// Wraps each source signal in a SignalViewModel and selects the first one; a null source
        /// leaves the view model with no signals.
        /// </summary>
        public EFDDViewModel(List<Signal> source)
        {
            Signals.Clear();

            if (null == source)
            {
                return;
            }

            foreach (Signal signal in source)
            {
                Signals.Add(new SignalViewModel(signal));
            }

            if (0 < Signals.Count)
            {
                SignalSelected = Signals[0];
            }
        }

        /// <summary>
        /// Signals in analysis order; FFT replaces this collection with a copy grouped by
        /// MeasureNo, so keep no reference to it across an FFT.
        /// </summary>
        public ObservableCollection<SignalViewModel> Signals
        {
            get { return m_signals; }
        }

        /// <summary>
        /// Raises a notification only when a different instance is assigned.
        /// </summary>
        public SignalViewModel SignalSelected
        {
            get { return m_signalSelected; }
            set 
            {
                if (value != m_signalSelected)
                {
                    m_signalSelected = value;
                    OnPropertyChanged("SignalSelected");
                }
            }
        }

        public int[] AvaliableFFTSizes
        {
            get { return avaliableFFTSizes; }
        }

        public string[] AvaliableFFTWindows
        {
            get { return avaliableFFTWindows; }
        }

        public int[] AvaiableOverlaps
        {
            get { return avaiableOverlaps; }
        }

        public string[] AverageModes
        {
            get { return averageModes; }
        }

        /// <summary>
        /// Setting a different size notifies the UI and then clears all FFT results, picks and
        /// shapes through ResetFFT; FFTWindow, AverageType and Overlap behave the same way.
        /// </summary>
        public int FFTSize
        {
            get
            {
                return fftSize;
            }
            set
            {
                if (value != fftSize)
                {
                    fftSize = value;
                    OnPropertyChanged("FFTSize");
                    ResetFFT();
                }
            }
        }

        public string FFTWindow
        {
            get
            {
                return fftWindow;
            }
            set
            {
                if (value != fftWindow)
                {
                    fftWindow = value;
                    OnPropertyChanged("FFTWindow");
                    ResetFFT();
                }
            }
        }

        /// <summary>
        /// Position of the current window name in the offered list, for example 1 for the second
        /// entry; it is -1 if the text matches none of them.
        /// </summary>
        private int FFTWindowToINT
        {
            get
            {
                return Array.FindIndex<string>( avaliableFFTWindows, item => item.Equals(fftWindow) );
            }
        }

        public string AverageType
        {
            get
            {
                return averageType;
            }
            set
            {
                if (value != averageType)
                {
                    averageType = value;
                    OnPropertyChanged("AverageType");
                    ResetFFT();
                }
            }
        }

        /// <summary>
        /// Position of the current averaging name in averageModes, found in the same way as
        /// FFTWindowToINT.
        /// </summary>
        private int AverageTypeToINT
        {
            get
            {
                return Array.FindIndex<string>( averageModes, item => item.Equals(averageType) );
            }
        }

        public int Overlap
        {
            get { return overlap; }
            set
            {
                if (value != overlap)
                {
                    overlap = value;
                    OnPropertyChanged("Overlap");
                    ResetFFT();
                }
            }
        }

        /// <summary>
        /// Converts the overlap percentage to a fraction, for example 50 to 0.5 or 33 to 0.33.
        /// </summary>
        private float OverlapToFloat
        {
            get
            {
                return Convert.ToSingle(overlap / 100d);
            }
        }

        /// <summary>
        /// Called by every FFT setting setter, so any change of setting discards the current
        /// results.
        /// </summary>
        private void ResetFFT()
        {
            ClearFFT();
        }

        /// <summary>
        /// True only when there is at least one signal and no FFT result yet, so FFT cannot run
        /// twice without a ClearFFT between the runs.
        /// </summary>
        public bool CanFFT
        {
            get { return 0 < m_signals.Count && false == FFTReady; }
        }

        public bool FFTReady
        {
            get { return 0 < m_ampItems.Count; }
        }

        /// <summary>
        /// Frequency axis of the current result, or null before an FFT.
        /// </summary>
        public float[] XData
        {
            get { return m_freq; }
        }

        /// <summary>
        /// Builds a displayable signal from one signal's amplitude curve against the frequency
        /// axis; index is a position in the sorted Signals, and FFT must have succeeded.
        /// </summary>
        public Signal GetFFT(int index)
        {
            if (m_ampItems == null)
            {
                return null;
            }
            Signal signal = ModalData.BuildBlockSignal( m_signals[index].SignalFromSys, m_freq, Array.ConvertAll(m_ampItems[index], D => (float)D) );
            return signal;
        }

        /// <summary>
        /// Same as GetFFT but for the dB curve of the signal at the given position.
        /// </summary>
        public Signal GetDB(int index)
        {
            if (m_dbItems == null)
            {
                return null;
            }
            Signal signal = ModalData.BuildBlockSignal( m_signals[index].SignalFromSys, m_freq, Array.ConvertAll(m_dbItems[index], D => (float)D) );
            return signal;
        }

        /// <summary>
        /// The first argument is the frequency bin and the second is the signal position, so
        /// GetDBValue(10, 2) reads bin 10 of the third signal's dB curve.
        /// </summary>
        public double GetDBValue(int index, int signal)
        {
            return m_dbItems[signal][index];
        }

        /// <summary>
        /// Resets every value FFT derives, including the picked nodes and mode shapes through
        /// ClearFreqSelection, and then notifies FFTReady and CanFFT.
        /// </summary>
        public void ClearFFT()
        {
            m_sampleFreq = 0f;
            m_ampItems.Clear();
            m_dbItems.Clear();
            m_actualCount = 0;
            m_actualSingalIndex.Clear();
            m_freq = null;
            m_batchNum = 0;
            ClearFreqSelection();
            OnPropertyChanged("FFTReady");
            OnPropertyChanged("CanFFT");
        }

        /// <summary>
        /// Runs the EFDD pipeline and returns false as soon as any library step reports zero or
        /// returns data of the wrong length; results are added to the existing lists, which CanFFT
        /// keeps empty beforehand. The steps are: sort the signals by MeasureNo, find the shortest
        /// record length, send the window, averaging, size and overlap settings, send the batch
        /// layout, pack all samples into one array, compute the eigenvalue curves, then split the
        /// amplitude and dB data per signal and build the frequency axis.
        /// </summary>
        public bool FFT()
        {
            // Starts at the largest long so that the first signal's TotalDataCount always replaces
            // it; it ends as the shortest record, and every signal is cut to that length.
            long nSamples = Int64.MaxValue;
            // Type code per signal, given in sorted order: 0 for a modal reference, 1 for any
            // other signal.
            int[] sigType = new int[m_signals.Count];

            // Sorting must happen before the arrays are filled, because sigType, the batch counts
            // and the packed data all follow the order of m_signals.
            SortSignals();

            // 同一测量点号的信号组成一批
            Dictionary<int, List<SignalViewModel>> batches = new Dictionary<int, List<SignalViewModel>>();
            // 测量点与数据方向的组合，即实际点
            List<string> mark = new List<string>();

            // 先获得最小的叶数
            for (int i = 0; i < m_signals.Count; ++i )
            {
                SignalViewModel signal = m_signals[i];
                nSamples = signal.TotalDataCount < nSamples ? signal.TotalDataCount : nSamples;
                // Overwritten on each pass, so the frequency axis is built from the last signal's
                // rate.
                m_sampleFreq = signal.Freq;
                sigType[i] = signal.IsModalRef ? 0 : 1;

                if (false == batches.ContainsKey(signal.MeasureNo))
                {
                    batches.Add(signal.MeasureNo, new List<SignalViewModel>());
                }
                batches[signal.MeasureNo].Add(signal);

                // The key is the node ID written directly before the direction; the first signal
                // seen with each key is recorded as the representative of that actual point, and
                // CalcModalShape later reads its properties.
                string commCoord = string.Format("{0}{1}", signal.MeaNodeID, signal.Direction);
                bool isOk = mark.Exists( item => item == commCoord );
                if (false == isOk)
                {
                    mark.Add(commCoord);
                    m_actualSingalIndex.Add(i);
                }
            }

            // These counts are published before the library calls, so a failed FFT still leaves
            // them set, while FFTReady stays false.
            m_actualCount = mark.Count;
            m_batchNum = batches.Count;

            int ret = 0;
            // EFDD reports success through ret; zero means the call failed.
            EFDD.SetNFFTParams( ref ret, FFTWindowToINT, AverageTypeToINT, FFTSize, OverlapToFloat );
            if (0 == ret)
            {
                return false;
            }

            // Number of signals in each MeasureNo group; since the signals are sorted by
            // MeasureNo, each group occupies one contiguous run of the packed data.
            int[] signalPerBatch = new int[batches.Count];
            int batchIndex = 0;
            foreach (KeyValuePair<int, List<SignalViewModel>> batch in batches)
            {
                signalPerBatch[batchIndex] = batch.Value.Count;
                ++batchIndex;
            }

            // nSamples is narrowed to int here, so each record length must fit in an int.
            EFDD.SetInnerParams( ref ret, m_sampleFreq, batches.Count, (int)nSamples, signalPerBatch, sigType );
            if (0 == ret)
            {
                return false;
            }

            // Signals are laid end to end: signal i fills positions i*nSamples up to
            // (i+1)*nSamples-1. For example, 3 signals of 8192 samples give 24576 values.
            double[] data = new double[nSamples * m_signals.Count];
            for (int i = 0; i < m_signals.Count; ++i)
            {
                float[] sigData = m_signals[i].GetSerialData( nSamples );
                Array.Copy( sigData, 0L, data, i * nSamples, nSamples );
            }

            // Number of usable bins per curve: 1024/2.56+1 = 401, 2048 gives 801 and 4096 gives
            // 1601. FrequencyNode sizes its correlation buffer with the same formula.
            int n = Convert.ToInt32(this.FFTSize / 2.56 + 1);

            double[] eigValueRe = new double[n * m_signals.Count];
            double[] eigValueRealRe = new double[n * m_signals.Count];
            double[] eigValueRealIm = new double[n * m_signals.Count];
            double[] db = new double[n * m_signals.Count];
            // The output buffers are allocated here with n values per signal; the library fills
            // them.
            EFDD.CalcEigVulueCurve( ref ret, data, eigValueRe, eigValueRealRe, eigValueRealIm );
            if (0 == ret)
            {
                return false;
            }

            // The returned array must hold exactly n values for each signal; anything else ends
            // FFT with false, and no amplitude curves are stored.
            double[] amp = EFDD.CalcAmpdata( eigValueRealRe, eigValueRealIm );
            if( null == amp || amp.Length != n * m_signals.Count )
            {
                return false;
            }
            // Splits the flat amplitude array into one n-long curve per signal; for example, with
            // n = 401 the second signal's curve starts at 401.
            for (int i = 0; i < m_signals.Count; ++i)
            {
                double[] ampItem = new double[n];
                Array.Copy( amp, i * n, ampItem, 0, n );
                m_ampItems.Add( ampItem );
            }

            // db was allocated above, so the null check below only guards the length.
            EFDD.EigTodB(eigValueRe, db);
            if( null == db || db.Length != n * m_signals.Count )
            {
                return false;
            }
            for (int i = 0; i < m_signals.Count; ++i)
            {
                // Sets the underlying signal's unit to DB as its dB curve is stored, so the unit
                // of the source signal changes as a side effect of FFT.
                m_signals[i].SignalFromSys.SetUnit( "DB" );
                double[] dbItem = new double[n];
                Array.Copy( db, i * n, dbItem, 0, n );
                m_dbItems.Add( dbItem );
            }

            // Bin spacing is sampleFreq / FFTSize; for example, a rate of 1024 Hz with FFTSize
            // 1024 gives 1 Hz steps, so bin 400 is 400 Hz.
            m_freq = new float[n];
            for (int i = 0; i < n; ++i)
            {
                m_freq[i] = i * m_sampleFreq / this.FFTSize;
            }

            OnPropertyChanged("FFTReady");
            OnPropertyChanged( "CanFFT" );
            return true;
        }

        /// <summary>
        /// Regroups the signals by ascending MeasureNo and keeps their original order inside each
        /// group. For example, MeasureNo values 2,1,2,1 come out as the 2nd, 4th, 1st and 3rd
        /// signals. The result is a new collection that replaces m_signals.
        /// </summary>
        private void SortSignals()
        {
            // 排序后的信号
            ObservableCollection<SignalViewModel> sortedSignals = new ObservableCollection<SignalViewModel>();

            // Step1 - 产生MeasureNO的列表
            List<int> measureNO = new List<int>();
            // Collects each distinct MeasureNo once, in the order first seen; the sort that
            // follows sets the final group order.
            foreach (SignalViewModel item in m_signals)
            {
                int mea = item.MeasureNo;
                if (false == measureNO.Contains(mea))
                {
                    measureNO.Add(mea);
                }
            }

            // Step2 - 排序
            measureNO.Sort();

            // Step3 - 生成排序后的序列
            foreach (int mea in measureNO)
            {
                // Scans all signals once for each group, so the cost grows with groups times
                // signals.
                foreach (SignalViewModel item in m_signals)
                {
                    if (mea == item.MeasureNo)
                    {
                        sortedSignals.Add(item);
                    }
                }
            }

            // Step4 - 将m_signals设置为排序后的序列
            m_signals = sortedSignals;
        }

        /// <summary>
        /// 当前选中频点，可绑定到UI
        /// </summary>
        public FrequencyNode FreqSelecting
        {
            get { return m_freqSelecting; }
            set
            {
                if (value != m_freqSelecting)
                {
                    m_freqSelecting = value;
                    OnPropertyChanged("FreqSelecting");
                }
            }
        }

        /// <summary>
        /// 当前选中频点集合，可绑定到UI
        /// </summary>
        public ObservableCollection<FrequencyNode> FreqSelection
        {
            get { return m_freqSelection; }
        }

        /// <summary>
        /// 从图形上添加 一个频点节点
        /// </summary>
        /// <param name="index">选中频点的索引</param>
        /// <remarks>FFT必须已经做完，反之无任何效果</remarks>
        internal void OnFreqSelected(int index)
        {
            // Picks made before an FFT, or outside the frequency axis, are ignored without error.
            if (false == FFTReady)
            {
                return;
            }
            if (0 > index || index >= m_freq.Length)
            {
                return;
            }
            // Counts earlier picks of the same bin, so the first pick at bin 50 gets FreqIndex 0
            // and a second pick at bin 50 gets 1.
            int freqIndex = 0;
            foreach (FrequencyNode item in m_freqSelection)
            {
                if (index == item.Index)
                {
                    ++freqIndex;
                }
            }
            // The node receives the bin's axis frequency; its constructor then asks EFDD for its
            // MAC range and damping straight away.
            float sizeFreq = m_freq[index];
            FrequencyNode freqNode = new FrequencyNode(sizeFreq, index, this, m_freqSelChart, freqIndex);
            FreqSelection.Add(freqNode);
            OnFreqSelectionChanged();
        }

        /// <summary>
        /// 从图形上删除一个频点节点
        /// </summary>
        /// <param name="index">取消选中频点的索引</param>
        /// <remarks>支持重复删除</remarks>
        internal void OnFreqUnselected(int index)
        {
            // Only the first node with a matching bin is removed; an index that matches no node
            // changes nothing, which allows the same removal to be repeated.
            int removeIndex = -1;
            for (int i = 0; i < m_freqSelection.Count; i++)
            {
                FrequencyNode node = m_freqSelection[i];
                if (index == node.Index)
                {
                    removeIndex = i;
                    break;
                }
            }
            if (-1 == removeIndex)
            {
                return;
            }
            // After a removal the per-bin counters are renumbered, so duplicates of one bin again
            // count up from 0 in list order.
            FreqSelection.RemoveAt(removeIndex);
            SetFreqSelectionFreqIndex();
            OnFreqSelectionChanged();
        }

        /// <summary>
        /// Reassigns FreqIndex as the number of earlier nodes at the same bin. For example, bins
        /// 10,20,10,10 get FreqIndex 0,0,1,2.
        /// </summary>
        private void SetFreqSelectionFreqIndex()
        {
            // 所有选择的频点叠加
            List<FrequencyNode> tmpNodes = new List<FrequencyNode>();
            for (int i = 0; i < FreqSelection.Count; i++)
            {
                FrequencyNode node = FreqSelection[i];
                // 遍历现在添加过的Node的数组, 利用foreach来遍历集合
                int freqIndex = 0;
                foreach (FrequencyNode temp in tmpNodes)
                {
                    // 设置freqIndex, 查找相同Index的个数
                    if (temp.Index == node.Index)
                    {
                        ++freqIndex;
                    }
                }

                // 根据相同频点的个数设置FreqIndex
                node.FreqIndex = freqIndex;
                // The node is added only after its own count is taken, so it never counts itself.
                tmpNodes.Add(node);
            }
            // 销毁临时节点
            tmpNodes = null;
        }

        /// <summary>
        /// 频点集合发生改变时引发的更新
        /// </summary>
        private void OnFreqSelectionChanged()
        {
            // Display numbers are 1-based list positions, so they shift down after a removal.
            for (int i = 0; i < FreqSelection.Count; i++)
            {
                FreqSelection[i].Number = i + 1;
            }
            
            // A focused node is kept even if it was just removed from the list; a new one is
            // chosen only when none is set.
            if (null == FreqSelecting)
            {
                if (0 < FreqSelection.Count)
                {
                    FreqSelecting = FreqSelection[0];
                }
            }

            // Any change to the picks throws away the computed mode shapes, which makes
            // calculating possible again and saving impossible.
            m_modalShapItems.Clear();
            OnPropertyChanged("CanCalcModalShape");
            OnPropertyChanged("CanSaveModalShape");
        }

        /// <summary>
        /// 清空频点选择，在FFT后执行一次是必要的!!
        /// </summary>
        private void ClearFreqSelection()
        {
            // Clears the list and notifies its dependents first, then empties the mode shapes.
            FreqSelection.Clear();
            OnFreqSelectionChanged();
            ClearModalShapeItems();
        }

        /// <summary>
        /// Entry point for the chart; it behaves exactly like OnFreqUnselected.
        /// </summary>
        internal void UnSelectFreqByChart( int index )
        {
            OnFreqUnselected( index );
        }

        /// <summary>
        /// 获得所有信号的参数值
        /// </summary>
        /// <remarks>返回参数的长度等于：实际点数目*频率点数目</remarks>
        private int GetParameters(out float[] paramA, out float[] paramB)
        {
            #region 获取实际点数目
            // Uses the same node and direction key as FFT to count actual points; offset keeps the
            // first signal position for each point.
            List<string> mark = new List<string>();
            List<int> offset = new List<int>();
            for (int i = 0; i < m_signals.Count; ++i)
            {
                string commCoord = string.Format("{0}{1}", m_signals[i].MeaNodeID, m_signals[i].Direction);
                bool isOk = mark.Exists( item => item == commCoord );
                if (false == isOk)
                {
                    mark.Add(commCoord);
                    offset.Add(i);
                }
            }
            // For example, 4 actual points with 401 bins give two zero-filled arrays of 1604
            // values, and 4 is returned.
            int signalCount = mark.Count;

            #endregion

            paramA = new float[signalCount * m_freq.Length];
            paramB = new float[signalCount * m_freq.Length];

            return signalCount;
        }

        /// <summary>
        /// 当频点发生改变的时候，会引发此事件
        /// </summary>
        public Action<FrequencyNode> FreqParameterChanged;
        /// <summary>
        /// Passes the changed node to the FreqParameterChanged delegate if one is attached; each
        /// node calls this after it recomputes its frequency and damping.
        /// </summary>
        public void FireFreqParameterChanged( FrequencyNode freqChanged )
        {
            if (null != FreqParameterChanged)
            {
                FreqParameterChanged( freqChanged );
            }
        }

        /// <summary>
        /// 获得频点的相关曲线
        /// </summary>
        public Signal GetCorrData(FrequencyNode source)
        {
            // The time axis has as many points as the frequency axis, which matches the node's
            // correlation buffer length for the same FFTSize.
            float[] x = new float[m_freq.Length];
            for (int i = 0; i < m_freq.Length; i++)
            {
                // Time step is one sample period of the first signal; at 1024 Hz, point 3 is about
                // 0.00293 s.
                x[i] = i / m_signals[0].Freq;
            }
            // Uses the first signal only as a template for the new signal; the values are the
            // node's correlation data converted to float.
            Signal corrSignal = ModalData.BuildBlockSignal(m_signals[0].SignalFromSys, x, Array.ConvertAll(source.CorrData, D => (float)D));
            corrSignal.SetSignalType( 22 );
            corrSignal.SetAnalysisBlockSize( m_freq.Length );
            corrSignal.SetXUnit( "s" );
            corrSignal.SetUnit( "" );
            return corrSignal;
        }

        /// <summary>
        /// Returns the estimated damping points as a signal and hands back the fitted polynomial
        /// curve through x and y.
        /// </summary>
        public Signal GetDampValidation( FrequencyNode source, out float[] x, out float[] y )
        {
            float[] estimateXPos = null;
            float[] estimateYDamp = null;
            float[] polyXDamp = null;
            float[] polyYDamp = null;
            // The node sets all four arrays to null when its last damping fit did not succeed.
            source.GetDampValidation( out estimateXPos, out estimateYDamp, out polyXDamp, out polyYDamp );
            Signal redSignal = ModalData.BuildBlockSignal( m_signals[0].SignalFromSys, estimateXPos, estimateYDamp );
            redSignal.SetSignalType( 22 );
            redSignal.SetXUnit("s");
            redSignal.SetUnit("");
            x = polyXDamp;
            y = polyYDamp;
            return redSignal;
        }

        /// <summary>
        /// 阻止用户反复计算振型
        /// </summary>
        public bool CanCalcModalShape
        {
            // Returns false only when there is no FFT result and no pick at the same time;
            // otherwise the answer depends only on whether shapes already exist.
            get
            {
                if (false == FFTReady && 0 == FreqSelection.Count)
                {
                    return false;
                }
                // Calculation is allowed only while no shapes are stored, so a second calculation
                // cannot append another set.
                return 0 == m_modalShapItems.Count;
            }
        }

        /// <summary>
        /// 阻止重复保存
        /// </summary>
        public bool CanSaveModalShape
        {
            get
            {
                return 0 < m_modalShapItems.Count;
            }
        }

        /// <summary>
        /// Computed mode shapes sorted by frequency; any change to the picks or to the FFT empties
        /// this list.
        /// </summary>
        private ObservableCollection<ModalSingleShape> m_modalShapItems = new ObservableCollection<ModalSingleShape>();
        public ObservableCollection<ModalSingleShape> ModalShapItems
        {
            get
            {
                return m_modalShapItems;
            }
        }

        /// <summary>
        /// Builds one mode shape per picked node. The bins are sorted with their nodes, EFDD
        /// returns a complex vector per mode and actual point, and each value is labelled with that
        /// point's representative signal. The shapes are then ordered by frequency and numbered
        /// from 0. A zero return from EFDD leaves the list unchanged.
        /// </summary>
        public void CalcModalShape()
        {
            #region 确定频率点序列
            // Bin indices of the picks; Array.Sort below reorders nodes together with them, so
            // nodes[i] always belongs to freq[i].
            int[] freq = new int[m_freqSelection.Count];
            FrequencyNode[] nodes = m_freqSelection.ToArray();
            for (int i = 0; i < m_freqSelection.Count; ++i )
            {
                freq[i] = nodes[i].Index;
            }
            Array.Sort( freq, nodes );
            #endregion

            // Layout is mode-major: mode i, point j sits at i*m_actualCount+j. For example, with 4
            // points, mode 1 point 2 is at 6.
            double[] vecRe = new double[m_freqSelection.Count * m_actualCount];
            double[] vecIm = new double[m_freqSelection.Count * m_actualCount];

            // Point count and signal order come from the last FFT, so this needs a successful FFT
            // whose signals have not changed since.
            int ret = EFDD.GetVec( m_freqSelection.Count, m_actualCount, freq, vecRe, vecIm );
            if (0 == ret)
            {
                return;
            }

            // 将vecRe, vecIm放置到dcomplex数组里面
            dcomplex[] shapes = new dcomplex[m_freqSelection.Count * m_actualCount];
            // Copies the library's split real and imaginary parts into complex values for the
            // ModalMeaShape.Shape field.
            for (int i = 0; i < shapes.Length; ++i)
            {
                shapes[i].re = vecRe[i];
                shapes[i].im = vecIm[i];
            }

            ModalSingleShape[] shape = new ModalSingleShape[this.FreqSelection.Count];
            for (int i = 0; i < this.FreqSelection.Count; ++i)
            {
                ModalSingleShape item = new ModalSingleShape();
                shape[i] = item;
                item.Frequency = nodes[i].StaticFreq;
                item.DampingRatio = nodes[i].Damp;
                item.MeaShapes = new List<ModalMeaShape>();
                for (int j = 0; j < m_actualCount; ++j)
                {
                    ModalMeaShape meaShape = new ModalMeaShape();
                    // m_actualSingalIndex maps actual point j to the first sorted signal that had
                    // its node and direction.
                    SignalViewModel signal = m_signals[m_actualSingalIndex[j]];
                    meaShape.MeaNodeID = signal.MeaNodeID;
                    meaShape.IsRef = signal.IsModalRef;
                    meaShape.Coordinate = signal.Coordinate;
                    meaShape.Direction = signal.Direction;
                    // Magnitude and phase angle are taken from the same complex value stored in
                    // Shape.
                    meaShape.ScfcMag = Utility.CalAmp( vecRe[i * m_actualCount + j], vecIm[i * m_actualCount + j] );
                    meaShape.ScfcPhase = Utility.CalPhaseToAngle( vecRe[i * m_actualCount + j], vecIm[i * m_actualCount + j] );
                    meaShape.Shape = shapes[i * m_actualCount + j];
                    item.MeaShapes.Add( meaShape );
                }
            }
            // Picks are already sorted by bin, but the shapes are sorted again by the fitted
            // frequency, which can order them differently.
            Array.Sort(shape, ModalSingleShape.CompareByFreq);
            for( int i = 0; i < shape.Length; ++i )
            {
                // Model numbers are 0-based positions in frequency order.
                shape[i].Model = i;
                ModalShapItems.Add( shape[i] );
            }

            OnPropertyChanged( "CanCalcModalShape" );
            OnPropertyChanged( "CanSaveModalShape" );
        }

        /// <summary>
        /// Hands the whole current shape list to ModalShapeHelper.Save; CanSaveModalShape is true
        /// only when that list is not empty.
        /// </summary>
        public void SaveModalShape()
        {
            ModalShapeHelper.Save( m_modalShapItems );
        }

        /// <summary>
        /// Empties the shapes and raises notifications under the names CalcModalShape and
        /// SaveModalShape.
        /// </summary>
        private void ClearModalShapeItems() 
        {
            ModalShapItems.Clear();
            OnPropertyChanged( "CalcModalShape" );
            OnPropertyChanged( "SaveModalShape" );
        }

        /// <summary>
        /// Orders shapes by ascending frequency; it never returns 0, so equal frequencies compare
        /// as 1.
        /// </summary>
        private int CompareByFreq( ModalSingleShape a, ModalSingleShape b )
        {
            return a.Frequency < b.Frequency ? -1 : 1;
        }

        /// <summary>
        /// Passes the current FFTSize to each underlying signal as its analysis block size,
        /// skipping wrappers without one.
        /// </summary>
        public void SetAnalysisBlockSize()
        {
            foreach (SignalViewModel signal in this.m_signals)
            {
                if (null != signal.SignalFromSys)
                {
                    signal.SignalFromSys.SetAnalysisBlockSize( this.FFTSize );
                }
            }
        }

        /// <summary>
        /// Returns a new collection on every read, holding the modal reference signals in the
        /// current order.
        /// </summary>
        public ObservableCollection<SignalViewModel> SelectSignals 
        {
            get
            {
                // Step1 - 新建选择数组
                ObservableCollection<SignalViewModel> selectSignals = new ObservableCollection<SignalViewModel>();
                // Step2 - 选择满足条件的信号
                foreach (SignalViewModel signal in this.m_signals)
                {
                    if (signal.IsModalRef)
                    {
                        selectSignals.Add( signal );
                    }
                }
                // Step3 - 返回选择好的数组
                return selectSignals;
            }
        }

        /// <summary>
        /// 设置EFDD当前显示的图像指针
        /// </summary>
        /// <param name="control">当前显示的控件</param>
        public void SetParam( EFDDControl control )
        {
            // Must be set before any node is created, because each node's constructor passes its
            // MAC range to this chart.
            m_freqSelChart = control;
        }
    }

    /// <summary>
    /// 频点Node类，主要用于管理一个频点的相关信息
    /// </summary>
    public class FrequencyNode : INotifyPropertyChanged
    {
        /// <summary>
        /// Chart that receives this node's MAC range each time OnMacDataChanged succeeds.
        /// </summary>
        public EFDDControl m_freqSelChart = null;
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged( string propertyName )
        {
            if (null != PropertyChanged)
            {
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="freq">频点</param>
        /// <param name="index">频点索引</param>
        /// <param name="host">EFDDViewModel</param>
        public FrequencyNode(float freq, int index, EFDDViewModel host, EFDDControl control, int freqIndex)
        {
            // Fields are assigned before OnMacDataChanged runs at the end, because it reads the
            // host, the bin index and the chart.
            m_freq = freq;
            m_index = index;
            m_host = host;
            // Buffer length uses the same formula as the host's bin count, for example 401 for
            // FFTSize 1024; it is sized once, so a later FFTSize change does not resize it.
            m_corrData = new double[(int)(host.FFTSize / 2.56 + 1)];
            m_freqSelChart = control;
            m_FreqIndex = freqIndex;
            _IsShowErrorInfo = Visibility.Collapsed;
            this.Success = false;
            // Computes the MAC range, correlation curve, frequency and damping right away, using
            // the host's batch and point counts from its last FFT.
            OnMacDataChanged();
        }

        /// <summary>
        /// Owning view model; the node reads its FFT counts and reports recalculations back to it.
        /// </summary>
        private EFDDViewModel m_host = null;

        private bool m_success = false;

        /// <summary>
        /// True only after the most recent damping fit reported success; both a failed MAC lookup
        /// and a failed fit set it to false.
        /// </summary>
        public bool Success
        {
            get { return m_success; }
            set
            {
                if (value != m_success)
                {
                    m_success = value;
                    OnPropertyChanged( "Success" );
                }
            }
        }

        /// <summary>
        /// Made visible when the fitted time range has equal minimum and maximum; OnCorrDataChanged
        /// writes the field directly, so no change notification is raised then.
        /// </summary>
        private Visibility _IsShowErrorInfo;
        //静态误差超出允许范围
        public Visibility IsShowErrorInfo
        {
            get { return _IsShowErrorInfo; }
            set
            {
                if (value != _IsShowErrorInfo)
                {
                    _IsShowErrorInfo = value;
                    OnPropertyChanged( "IsShowErrorInfo" );
                }
            }
        }

        /// <summary>
        /// How many earlier picks share this node's bin, starting at 0; the host keeps it current.
        /// </summary>
        private int m_FreqIndex = 0;
        /// <summary>
        /// 依赖属性:序号
        /// </summary>
        public int FreqIndex
        {
            get
            {
                return m_FreqIndex;
            }
            set
            {
                if (m_FreqIndex != value)
                {
                    m_FreqIndex = value;
                    OnPropertyChanged( "FreqIndex" );
                }
            }
        }

        /// <summary>
        /// 1-based position of this node in the host's list, rewritten after every change to the
        /// selection.
        /// </summary>
        private int m_num = 0;
        /// <summary>
        /// 依赖属性:序号
        /// </summary>
        public int Number
        {
            get
            {
                return m_num;
            }
            set
            {
                if (m_num != value)
                {
                    m_num = value;
                    OnPropertyChanged( "Number" );
                }
            }
        }

        private float m_freq = 0f;
        /// <summary>
        /// 依赖属性:频率
        /// </summary>
        public float Freq
        {
            get
            {
                return m_freq;
            }
            set
            {
                if (m_freq != value)
                {
                    m_freq = value;
                    OnPropertyChanged( "Freq" );
                }
            }
        }

        /// <summary>
        /// Damping ratio as a fraction from the fit; DampPercent shows it multiplied by 100.
        /// </summary>
        private double m_damp;
        /// <summary>
        /// 依赖属性:阻尼(精密值)
        /// </summary>
        public double Damp
        {
            get { return m_damp; }
            set
            {
                if (m_damp != value)
                {
                    m_damp = value;
                    OnPropertyChanged( "Damp" );
                }
            }
        }
        /// <summary>
        /// 依赖属性:阻尼(精密值，表示为100%制)
        /// </summary>
        public double DampPercent
        {
            // For example, a Damp of 0.025 reads as 2.5.
            get { return m_damp * 100; }
        }

        /// <summary>
        /// Natural frequency from the fit, as opposed to Freq, which is the frequency of the picked
        /// bin.
        /// </summary>
        private double m_StaticFreq = 0d;
        /// <summary>
        /// 依赖属性:频率(精密值)
        /// </summary>
        public double StaticFreq
        {
            get
            {
                return m_StaticFreq;
            }
            set
            {
                if (m_StaticFreq != value)
                {
                    m_StaticFreq = value;
                    OnPropertyChanged( "StaticFreq" );
                }
            }
        }

        /// <summary>
        /// Bin index on the host's frequency axis; it is the key for duplicates, removal and the
        /// EFDD calls.
        /// </summary>
        private int m_index = 0;
        public int Index
        {
            get { return m_index; }
            set
            {
                if (m_index != value)
                {
                    m_index = value;
                    OnPropertyChanged( "Index" );
                }
            }
        }

        /// <summary>
        /// 依赖属性:相关曲线数据
        /// </summary>
        /// <remarks>必须先有频点，有了频点才有相关曲线</remarks>
        private double[] m_corrData = null;
        /// <summary>
        /// Exposes the same buffer that EFDD fills, not a copy, so readers see the values change
        /// after each recalculation.
        /// </summary>
        public double[] CorrData
        {
            get { return m_corrData; }
        }

        /// <summary>
        /// MAC threshold that sets the frequency range around the bin; each change reruns the whole
        /// MAC and correlation chain.
        /// </summary>
        private float m_mac = 0.8f;
        /// <summary>
        /// 依赖属性:mac值，用于相关曲线
        /// </summary>
        public float Mac
        {
            get { return m_mac; }
            set
            {
                if (m_mac != value)
                {
                    m_mac = value;
                    OnPropertyChanged( "Mac" );
                    OnMacDataChanged();
                }
            }
        }

        /// <summary>
        /// 第一个零点的索引
        /// </summary>
        public int StartPos
        {
            get;
            set;
        }

        /// <summary>
        /// 最后一个零点的索引
        /// </summary>
        public int EndPos
        {
            get;
            set;
        }

        /// <summary>
        /// 当mac数值发生变化之后，此方法被调用，CorrData的值会随之变化
        /// </summary>
        private void OnMacDataChanged()
        {
            // Recomputes the chain that depends on MAC: range, correlation curve, time window,
            // frequency and damping, and the chart marker.
            int ret = 0;
            int uBegin = 0;
            int uEnd = 0;
            // Uses the host's batch and point counts and this node's bin; a result of 1 means
            // success.
            EFDD.GetFreqPosFormMAC(
                ref ret,
                m_host.m_batchNum,
                m_host.m_actualCount,
                m_mac,
                m_index,
                ref uBegin,
                ref uEnd );
            // Start and end are stored even when the lookup fails, so they show whatever the
            // library returned.
            this.StartPos = uBegin;
            this.EndPos = uEnd;
            // On failure the previous correlation data, frequency and damping are kept, and only
            // Success drops to false.
            if (1 != ret)
            {
                this.Success = false;
                return;
            }
            // Fills m_corrData in place for the bin range just found.
            EFDD.GetCorrData( m_index, uBegin, uEnd, m_corrData );
            OnCorrDataChanged();

            // The chart is updated only on the success path, after the node's values are
            // refreshed.
            m_freqSelChart.SetMacInfo( uBegin, uEnd );
        }

        /// <summary>
        /// Lower correlation bound for the time window; changing it reruns only the correlation
        /// stage and keeps the MAC range.
        /// </summary>
        private float m_minCorr = 0.2f;
        /// <summary>
        /// 依赖属性:最小相关系数
        /// </summary>
        public float MinCorr
        {
            get { return m_minCorr; }
            set
            {
                if (m_minCorr != value)
                {
                    m_minCorr = value;
                    OnPropertyChanged( "MinCorr" );
                    OnCorrDataChanged();
                }
            }
        }

        /// <summary>
        /// Upper correlation bound for the time window, with the same effect as MinCorr.
        /// </summary>
        private float m_maxCorr = 0.8f;
        /// <summary>
        /// 依赖属性:最大相关系数
        /// </summary>
        public float MaxCorr
        {
            get { return m_maxCorr; }
            set
            {
                if (m_maxCorr != value)
                {
                    m_maxCorr = value;
                    OnPropertyChanged( "MaxCorr" );
                    OnCorrDataChanged();
                }
            }
        }

        /// <summary>
        /// Fits frequency and damping from the current correlation curve. The curve goes to EFDD,
        /// the time window is chosen from the min and max correlation bounds, and frequency,
        /// damping and the time range are read back. The damping point arrays are then fetched, and
        /// the host is told so listeners can redraw.
        /// </summary>
        private void OnCorrDataChanged()
        {
            // Step1 - 提取相关曲线
            EFDD.SetCorrData( m_corrData );

            // Step2 - 设定时间点的起始点和终点
            int uBegin = 0;
            int uEnd = 0;
            // Returns the sample positions where the fit starts and ends, chosen with MinCorr and
            // MaxCorr.
            EFDD.GetTimePos( m_minCorr, m_maxCorr, ref uBegin, ref uEnd );

            TimeStartPos = uBegin;
            TimeEndPos = uEnd;
            double staticFreq = 0;
            double damp = 0;
            float minimum = 0;
            float maximum = 0;

            // Step3 - 获得频点和阻尼
            EFDD.GetFreqDamp( ref staticFreq, ref damp, ref minimum, ref maximum );
            // The warning shows when the fitted range collapses, meaning maximum equals minimum.
            _IsShowErrorInfo = (maximum == minimum) ? Visibility.Visible : Visibility.Collapsed;

            this.StaticFreq = staticFreq;
            this.Damp = damp;
            this.TimeMin = minimum;
            this.TimeMax = maximum;
            // The library reports how many damping estimates it has, and the estimate arrays are
            // sized to that number.
            int count = EFDD.GetnPeakDamp();
            pEstimateXPos = new double[count];
            pEstimateDamp = new double[count];
            // The polynomial arrays are created by the library and returned through the out
            // parameters.
            pPolyXDamp = null;
            pPolyYDamp = null;
            
            int successed = EFDD.GetDampData( count, pEstimateXPos, pEstimateDamp, out pPolyXDamp, out pPolyYDamp );
            // Success is true only on a result of 1.
            this.Success = 1 == successed;

            // Reported even when the fit fails, so listeners must check Success.
            m_host.FireFreqParameterChanged( this );
        }

        /// <summary>
        /// Sample positions of the time window chosen from the correlation bounds.
        /// </summary>
        private int m_timeStartPos = 0;
        public int TimeStartPos
        {
            get { return m_timeStartPos; }
            set
            {
                if (m_timeStartPos != value)
                {
                    m_timeStartPos = value;
                    OnPropertyChanged( "TimeStartPos" );
                }
            }
        }

        private int m_timeEndPos = 0;
        /// <summary>
        /// 依赖属性:计算位置
        /// </summary>
        public int TimeEndPos
        {
            get { return m_timeEndPos; }
            set
            {
                if (m_timeEndPos != value)
                {
                    m_timeEndPos = value;
                    OnPropertyChanged( "TimeEndPos" );
                }
            }
        }

        /// <summary>
        /// Range returned by the frequency and damping fit; equal values make IsShowErrorInfo
        /// visible.
        /// </summary>
        private float m_timeMin = 0f;
        public float TimeMin
        {
            get { return m_timeMin; }
            set
            {
                if (m_timeMin != value)
                {
                    m_timeMin = value;
                    OnPropertyChanged( "TimeMin" );
                }
            }
        }

        private float m_timeMax = 0f;
        public float TimeMax
        {
            get { return m_timeMax; }
            set
            {
                if (m_timeMax != value)
                {
                    m_timeMax = value;
                    OnPropertyChanged( "TimeMax" );
                }
            }
        }

        /// <summary>
        /// 获得阻尼优化界面所需要的数据
        /// </summary>
        /// <param name="xRed">红色曲线X</param>
        /// <param name="yRed">红色曲线Y</param>
        /// <param name="xBlue">蓝色曲线X</param>
        /// <param name="yBlue">蓝色曲线Y</param>
        /// <returns>是否算法调整成功</returns>
        public bool GetDampValidation( out float[] xRed, out float[] yRed, out float[] xBlue, out float[] yBlue )
        {
            // All outputs start as null, so a caller can tell that no data came back on the false
            // path.
            xRed = null;
            yRed = null;
            xBlue = null;
            yBlue = null;
            // Data is returned only after a successful damping fit; otherwise the method returns
            // false.
            if (false == this.Success)
            {
                return false;
            }
            // The estimates are returned as the red curve and the polynomial fit as the blue
            // curve, all converted from double to float.
            xRed = Array.ConvertAll( pEstimateXPos, D => (float)D );
            yRed = Array.ConvertAll( pEstimateDamp, D => (float)D );
            xBlue = Array.ConvertAll( pPolyXDamp, D => (float)D );
            yBlue = Array.ConvertAll( pPolyYDamp, D => (float)D );

            return true;
        }

        /// <summary>
        /// Arrays filled by OnCorrDataChanged: the estimated damping points and the fitted
        /// polynomial curve.
        /// </summary>
        private double[] pEstimateXPos;
        private double[] pEstimateDamp;
        private double[] pPolyXDamp;
        private double[] pPolyYDamp;
    }
}
