/*
 * Turns a list of measured signals into averaged spectra and modal shapes for data-bound views,
 * raising property-change events as state moves on. Sync wraps the signals, and FFT cuts every
 * signal to the shortest non-null series and computes per-signal spectrum rows. It then sums rows
 * 4, 5 and 8 into averages and packs one amplitude and one phase row per unique node/direction
 * into flat buffers. The user picks frequency indexes on the resulting axis, and CalcModalShape
 * feeds those buffers plus the reference magnitude into a solver to build sorted ModalSingleShape
 * items. Changing FFT size, window or overlap calls ClearFFT, which drops the spectra, the
 * frequency picks and the shapes together, so results never outlive the settings that produced
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using System.ComponentModel;
using System.Collections.ObjectModel;
using PelviFen;

namespace MilaRix
{
    public class AcsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Block sizes offered to the view; fftSize starts at the first entry (1024).
        /// </summary>
        private static readonly int[] fftSizes = new int[]
        {
            1024, 2048, 4096, 8192, 16384, 32768, 65536
        };

        /// <summary>
        /// Localized window names. UserSelectedWinType maps a selection back to WIN_TYPE by
        /// comparing it with these same texts, in this order.
        /// </summary>
        private static readonly string[] avaliableFFTWindows = new string[]
        {
            ObdeVio.MultiLanguage.GetText(19566),
            ObdeVio.MultiLanguage.GetText(19567),
            ObdeVio.MultiLanguage.GetText(19568)
        };

        /// <summary>
        /// Overlap choices offered to the view; overlap starts at 0 and is passed unchanged to the
        /// spectrum calculation.
        /// </summary>
        private static readonly int[] avaiableOverlaps = new int[]
        {
            0,25,33,50,66, 75
        };

        /// <summary>
        /// Curve names in the row order of each signal's spectrum result. CreateCurves pairs entry
        /// i with row i, and GetFFT uses an entry's position here to pick axis limits, so
        /// reordering these entries changes both.
        /// </summary>
        public static readonly string[] MenuItems = new string[]
        {
             ObdeVio.MultiLanguage.GetText(19944),
             ObdeVio.MultiLanguage.GetText(19945),
             ObdeVio.MultiLanguage.GetText(19946),
             ObdeVio.MultiLanguage.GetText(19947),
             ObdeVio.MultiLanguage.GetText(19985),
             ObdeVio.MultiLanguage.GetText(19949),
             ObdeVio.MultiLanguage.GetText(19950),
             ObdeVio.MultiLanguage.GetText(19951),
             ObdeVio.MultiLanguage.GetText(19986),
             ObdeVio.MultiLanguage.GetText(19987),
             ObdeVio.MultiLanguage.GetText(19952),
        };
        public static readonly string[] FFTMenuItems = new string[]
        {
             ObdeVio.MultiLanguage.GetText(19944),
             ObdeVio.MultiLanguage.GetText(19945),
             ObdeVio.MultiLanguage.GetText(19946),
             ObdeVio.MultiLanguage.GetText(19947)
        };
        public static readonly string[] FreqMenuItems = new string[]
        {
            ObdeVio.MultiLanguage.GetText(19985),
            ObdeVio.MultiLanguage.GetText(19951),
             ObdeVio.MultiLanguage.GetText(19952)
        };

        /// <summary>
        /// The two texts GetPosition recognises; entry 0 selects the amplitude rows and entry 1 the
        /// phase rows copied by FFT.
        /// </summary>
        public static readonly string[] FFTItmes = new string[]
        {
            ObdeVio.MultiLanguage.GetText(574),
            ObdeVio.MultiLanguage.GetText(3228)
        };

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Sum buffers, magnitude and frequency axis below are null until FFT succeeds and are
        /// nulled again by ClearFFT.
        /// </summary>
        private ObservableCollection<SignalViewModel> m_signals = new ObservableCollection<SignalViewModel>();
        private SignalViewModel m_signalSelected;
        private int fftSize = fftSizes[0];
        private string fftWindow = avaliableFFTWindows[0];
        private int overlap = avaiableOverlaps[0];

        private float m_sampleFreq;
        private float[] m_magsum;
        private float[] m_phasesum;
        private float[] m_selfsum;

        private float[] m_mag;
        private float[] m_freq;

        /// <summary>
        /// Number of signals left after removing duplicate node/direction pairs; it is the row
        /// count of m_ZiHuPuAmp and m_ZiHuPuPha.
        /// </summary>
        private int m_actualCount;
        private float[] m_ZiHuPuAmp;
        private float[] m_ZiHuPuPha;

        /// <summary>
        /// One FFTCurve array per signal, in the same order as m_signals; a non-empty list is what
        /// FFTReady reports.
        /// </summary>
        private List<FFTCurve[]> m_fftDataItems = new List<FFTCurve[]>();
        /// <summary>
        /// Positions in m_signals of the first signal for each unique node/direction key, in order
        /// of first appearance.
        /// </summary>
        private List<int> m_actualSingalIndex = new List<int>();
        private ObservableCollection<FrequencyNode> m_freqSelection = new ObservableCollection<FrequencyNode>();
        private ObservableCollection<ModalSingleShape> m_modalShapItems = new ObservableCollection<ModalSingleShape>();

        /// <summary>
        /// algo is kept in AlgorithmCode and decides which spectrum rows GetPosition returns. Sync
        /// runs first, so SignalSelected is already the first signal when the menu defaults are
        /// set.
        /// </summary>
        public AcsViewModel(List<Algorithm.Signal> source, int algo)
        {
            Sync(source);

            AlgorithmCode = algo;

            CurrentFFTMenuItem = FFTMenuItems[2];
            CurrentFreqMenuItem = FreqMenuItems[0];
        }

        public int AlgorithmCode { get; private set; }

        /// <summary>
        /// Rebuilds Signals from source; a null source leaves the list empty and SignalSelected
        /// unchanged.
        /// </summary>
        private void Sync(List<Signal> source)
        {
            Signals.Clear();
            if (source == null)
            {
                return;
            }
            foreach (Signal raw in source)
            {
                Signals.Add(new SignalViewModel(raw));
            }
            if (0 < Signals.Count)
            {
                SignalSelected = Signals[0];
            }
        }

        /// <summary>
        /// Clears results and nulls the collections; after this the object must not be used,
        /// because FFT, CanFFT and the selection methods would dereference the nulled fields.
        /// </summary>
        public void Release()
        {
            ClearFFT();

            m_fftDataItems = null;

            m_signals.Clear();
            m_signals = null;
            m_signalSelected = null;
            m_signalSelected = null;
            m_actualSingalIndex = null;
            m_freqSelection = null;
        }

        public ObservableCollection<SignalViewModel> Signals
        {
            get { return m_signals; }
        }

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
            get { return fftSizes; }
        }

        /// <summary>
        /// A new size invalidates existing spectra, so the setter calls ResetFFTParameters after
        /// notifying.
        /// </summary>
        public int FFTSize
        {
            get { return fftSize; }
            set
            {
                if (value != fftSize)
                {
                    fftSize = value;
                    OnPropertyChanged("FFTSize");

                    ResetFFTParameters();
                }
            }
        }

        /// <summary>
        /// Falls back to the rectangle window when the stored text matches none of the three names,
        /// for example after a change of display language.
        /// </summary>
        internal WIN_TYPE UserSelectedWinType
        {
            get
            {
                if (fftWindow.Equals(ObdeVio.MultiLanguage.GetText(19566)))
                {
                    return WIN_TYPE.WIN_TYPE_RECTANGLE;
                }
                else if (fftWindow.Equals(ObdeVio.MultiLanguage.GetText(19567)))
                {
                    return WIN_TYPE.WIN_TYPE_HANNING;
                }
                else if (fftWindow.Equals(ObdeVio.MultiLanguage.GetText(19568)))
                {
                    return WIN_TYPE.WIN_TYPE_FORCE;
                }
                return WIN_TYPE.WIN_TYPE_RECTANGLE;
            }
        }

        public string[] AvaliableFFTWindows
        {
            get { return avaliableFFTWindows; }
        }

        public string FFTWindow
        {
            get { return fftWindow; }
            set
            {
                if (value != fftWindow)
                {
                    fftWindow = value;
                    OnPropertyChanged("FFTWindow");

                    ResetFFTParameters();
                }
            }
        }

        public int[] AvaiableOverlaps
        {
            get { return avaiableOverlaps; }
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

                    ResetFFTParameters();
                }
            }
        }

        /// <summary>
        /// Always linear averaging; the value is passed to the spectrum calculation.
        /// </summary>
        public Algorithm.AVERAGE_TYPE Average
        {
            get { return AVERAGE_TYPE.AVERAGE_MODE_LINEAR; }
        }

        private void ResetFFTParameters()
        {
            ClearFFT();
        }

        /// <summary>
        /// False once spectra exist, so FFT is only offered after ClearFFT has emptied the lists it
        /// appends to.
        /// </summary>
        public bool CanFFT
        {
            get
            {
                return 0 < m_signals.Count && !FFTReady;
            }
        }

        public bool FFTReady
        {
            get
            {
                return m_fftDataItems.Count > 0;
            }
        }

        public float[] MAGSUM
        {
            get { return m_magsum; }
        }

        public float[] PHASESUM
        {
            get { return m_phasesum; }
        }

        public float[] SELFSUM
        {
            get { return m_selfsum; }
        }

        public float[] XData
        {
            get { return m_freq; }
        }

        /// <summary>
        /// Resets every FFT output and m_actualCount to their empty state. Frequency picks are
        /// cleared too, because each pick holds an index into the m_freq axis that is being
        /// dropped.
        /// </summary>
        private void ClearFFT()
        {
            m_fftDataItems.Clear();

            m_magsum = null;
            m_selfsum = null;
            m_phasesum = null;
            m_mag = null;
            m_freq = null;
            m_ZiHuPuAmp = null;
            m_ZiHuPuPha = null;
            m_actualCount = 0;
            m_actualSingalIndex.Clear();

            OnPropertyChanged("CanFFT");

            ClearFreqSelection();
        }

        /// <summary>
        /// Returns false with no state changed except an emptied index list when no signal has
        /// data. It appends to m_fftDataItems and m_actualSingalIndex without clearing them, so
        /// call it only while CanFFT is true. Each signal's MeasureNo must match exactly one
        /// reference signal; otherwise the dictionary indexing throws KeyNotFoundException, and a
        /// second reference with the same MeasureNo makes Add throw ArgumentException.
        /// </summary>
        public bool FFT()
        {
            Int64 size = Int64.MaxValue;
            Int32 refIndex = -1;

            List<string> cacheList = new List<string>();
            List<float[]> rawDataList = new List<float[]>();

            // 获取原始数据 - 找出最短数据的大小
            for (int i = 0; i < m_signals.Count; ++i)
            {
                SignalViewModel vm = m_signals[i];
                // Overwritten on every pass, so the sample rate of the last signal is the one used
                // for the frequency axis and the modal solver.
                m_sampleFreq = vm.Freq;

                // The first signal flagged as reference supplies m_mag; with no flagged signal,
                // signal 0 is used.
                if (-1 == refIndex && vm.IsModalRef)
                {
                    refIndex = i;
                }

                // 递除重复节点分量
                string nid = string.Format("{0}{1}", m_signals[i].MeaNodeID, m_signals[i].Direction);
                // The key is the node ID and direction concatenated. Only the first signal for
                // each key goes into the packed buffers and the shape table, but every signal
                // still gets spectra and counts in the averages.
                bool isExsists = cacheList.Exists(item =>
                {
                    return item == nid;
                });
                if (!isExsists)
                {
                    cacheList.Add(nid);
                    m_actualSingalIndex.Add(i);
                }

                var v = m_signals[i].GetSerialData(0L);
                rawDataList.Add(v);

                if (v != null)
                {
                    // Tracks the shortest non-null series; for lengths 5000, 4096 and 6000 the
                    // common length is 4096.
                    size = (v.Length < size) ? v.Length : size;
                }
            }

            // Still Int64.MaxValue means no signal returned data, including the case of an empty
            // signal list.
            if (Int64.MaxValue == size)
            {
                m_actualSingalIndex.Clear();
                return false;
            }

            if (-1 == refIndex)
            {
                refIndex = 0;
            }

            m_actualCount = cacheList.Count;
            // 对齐数据，采用最短数据
            for (int i = 0; i < m_signals.Count; ++i)
            {
                // Signals without data become zero arrays of the common length; the others keep
                // their first size samples, which always fit because size is their minimum.
                float[] obj = new float[size];
                if (rawDataList[i] != null)
                {
                    Array.Copy(rawDataList[i], obj, size);
                }
                rawDataList[i] = obj;
            }

            List<dcomplex[]> dftDataList = new List<dcomplex[]>();
            Dictionary<int, dcomplex[]> refDFTDic = new Dictionary<int, dcomplex[]>();

            int returnFFTSize = 0;
            int complexSize = 0;
            // 计算DFT
            for (int i = 0; i < m_signals.Count; ++i)
            {
                float[] item = rawDataList[i];
                // returnFFTSize and complexSize are filled by the call and reused for every later
                // signal and for the axis.
                dcomplex[] result = ID.CalcFFTSpectrum(item, FFTSize, UserSelectedWinType,
                    Overlap,
                     ref returnFFTSize, ref complexSize);

                dftDataList.Add(result);
                // Reference spectra are keyed by MeasureNo so each signal can later be paired with
                // its reference.
                if (m_signals[i].IsModalRef)
                {
                    refDFTDic.Add(m_signals[i].MeasureNo, result);
                }
            }

            // 计算Xdata
            m_freq = ID.GetXdata(returnFFTSize, m_sampleFreq);

            // New arrays start at zero, which the += accumulation below relies on.
            m_magsum = new float[returnFFTSize];
            m_phasesum = new float[returnFFTSize];
            m_selfsum = new float[returnFFTSize];

            List<float[][]> specDataList = new List<float[][]>(m_signals.Count);

            for (int i = 0; i < m_signals.Count; ++i)
            {
                dcomplex[] dftData = dftDataList[i];
                // Each result row is indexed by frequency; the loop below reads rows 4, 5 and 8 up
                // to returnFFTSize, and CreateCurves needs at least as many rows as MenuItems has
                // entries.
                float[][] obj = ID.CalcALLSpec(refDFTDic[m_signals[i].MeasureNo],
                    dftData, returnFFTSize, complexSize,
                    UserSelectedWinType, Average);

                specDataList.Add(obj);

                m_fftDataItems.Add(CreateCurves(obj, m_freq, m_signals[i].SignalFromSys));

                // Row 2 of the reference signal's result becomes m_mag, the magnitude input to
                // CalcModalShape.
                if (refIndex == i)
                {
                    m_mag = obj[2];
                }

                for (int j = 0; j < returnFFTSize; ++j)
                {
                    m_magsum[j] += obj[4][j];
                    m_phasesum[j] += obj[5][j];
                    m_selfsum[j] += obj[8][j];
                }
            }
            // The divisor is the full signal count, duplicates included: with three signals, two
            // of which share a key, each sum is divided by 3 although m_actualCount is 2.
            for (int i = 0; i < m_magsum.Length; ++i)
            {
                m_magsum[i] /= m_signals.Count;
                m_phasesum[i] /= m_signals.Count;
                m_selfsum[i] /= m_signals.Count;
            }
            // 整理幅值和相位数据,准备批量分析
            m_ZiHuPuAmp = new float[m_actualCount * m_freq.Length];
            // Buffers are row-major: unique signal i occupies m_freq.Length values starting at i *
            // m_freq.Length. With 2 unique signals and 513 points the buffers hold 1026 values,
            // and the second row starts at 513.
            m_ZiHuPuPha = new float[m_actualCount * m_freq.Length];

            for (int i = 0; i < m_actualCount; ++i)
            {
                var results = specDataList[m_actualSingalIndex[i]];

                // Row positions depend on AlgorithmCode: amplitude is row 8 and phase row 9 when
                // it is 0, otherwise rows 6 and 5.
                int offset = GetPosition(ObdeVio.MultiLanguage.GetText(574), AlgorithmCode);
                int offset2 = GetPosition(ObdeVio.MultiLanguage.GetText(3228), AlgorithmCode);
                Array.Copy(results[offset], 0, m_ZiHuPuAmp, i * m_freq.Length, m_freq.Length);
                Array.Copy(results[offset2], 0, m_ZiHuPuPha, i * m_freq.Length, m_freq.Length);
            }

            OnPropertyChanged("CanFFT");
            OnPropertyChanged("FFTReady");
            return true;
        }

        /// <summary>
        /// Builds one curve per MenuItems entry from row i of data. Every curve shares the same x
        /// array and source signal.
        /// </summary>
        private FFTCurve[] CreateCurves(float[][] data, float[] x, Signal soucre)
        {
            FFTCurve[] curves = new FFTCurve[AcsViewModel.MenuItems.Length];

            for (int i = 0; i < AcsViewModel.MenuItems.Length; ++i)
            {
                curves[i] = new FFTCurve();
                curves[i].Name = AcsViewModel.MenuItems[i];
                curves[i].Data = data[i];
                curves[i].X = x;

                curves[i].__SignalFromSys = soucre;
            }
            return curves;
        }

        public string CurrentFFTMenuItem
        {
            get;
            set;
        }

        public string CurrentFreqMenuItem
        {
            get;
            set;
        }

        /// <summary>
        /// index is a position in m_signals, valid only while FFTReady; item must be one of
        /// MenuItems. Returns null when no curve has that name.
        /// </summary>
        public Signal GetFFT(int index, string item)
        {
            FFTCurve result = Array.Find(m_fftDataItems[index],
                (F) =>
                {
                    return F.Name.Equals(item);
                });

            if (result == null)
            {
                return null;
            }
            Signal signal = ModalData.BuildBlockSignal(result.__SignalFromSys, result.X, result.Data);
            signal.SetAnalysisBlockSize(FFTSize);
            double max = signal.GetMaxCoordValue();
            double min = signal.GetMinCoordValue();

            // The item's position in MenuItems sets fixed limits: position 4 has its minimum
            // forced to 0, positions 3 and 5 get -180..180, position 7 gets 0..1, and the rest
            // keep the signal's own range.
            int ssss = Array.FindIndex(AcsViewModel.MenuItems, (F) => { return F.Equals(item); });
            switch (ssss)
            {
                case 4:
                    min = 0;
                    break;
                case 3:
                case 5:
                    max = 180.0;
                    min = -180;
                    break;
                case 7:
                    max = 1;
                    min = 0;
                    break;
                default:
                    break;
            }

            signal.ChangeMaxMinValue(max, min);
            return signal;
        }

        /// <summary>
        /// Returns a row index into a spectrum result. For example, FFTItmes[1] with algo 0 gives
        /// 9, and with any other algo 5. Text matching neither entry gives 0.
        /// </summary>
        private int GetPosition(string item, int algo)
        {
            if (item.Equals(FFTItmes[0]))
            {
                if (algo == 0)
                {
                    return 8;
                }
                else
                {
                    return 6;
                }
            }
            else if (item.Equals(FFTItmes[1]))
            {
                if (algo == 0)
                {
                    return 9;
                }
                else
                {
                    return 5;
                }
            }
            return 0;
        }

        /// <summary>
        /// Frequencies of the current picks, in selection order.
        /// </summary>
        public List<float> GetSelectFreq()
        {
            List<float> result = new List<float>();
            foreach (FrequencyNode node in m_freqSelection)
            {
                result.Add(node.Freq);
            }

            return result;
        }

        public ObservableCollection<FrequencyNode> FreqSelection
        {
            get { return m_freqSelection; }
        }

        /// <summary>
        /// Ignores the call before FFT, for an index outside the frequency axis, or for an index
        /// already picked, so each axis index appears at most once.
        /// </summary>
        public void OnFreqSelected(int index)
        {
            if (!FFTReady)
            {
                return;
            }

            if (0 > index || index >= m_freq.Length)
            {
                return;
            }

            foreach (FrequencyNode node in m_freqSelection)
            {
                if (node.Index == index)
                {
                    return;
                }
            }

            {
                float freq = m_freq[index];
                FrequencyNode node = new FrequencyNode(freq, index);
                FreqSelection.Add(node);

                OnFreqSelectionChanged();
            }
        }

        /// <summary>
        /// Does nothing when the index is not selected; otherwise it removes the first matching
        /// node and renumbers the rest.
        /// </summary>
        public void OnFreqUnselected(int index)
        {
            int targetIndex = -1;
            for (int i = 0; i < m_freqSelection.Count; ++i)
            {
                if (m_freqSelection[i].Index == index)
                {
                    targetIndex = i;
                    break;
                }
            }

            if (-1 == targetIndex)
            {
                return;
            }

            FreqSelection.RemoveAt(targetIndex);
            OnFreqSelectionChanged();
        }

        /// <summary>
        /// Renumbers picks from 1 in list order, so removing the first of picks at indexes 10 and
        /// 40 makes 40 number 1. Computed shapes are discarded because they belong to the old pick
        /// set.
        /// </summary>
        private void OnFreqSelectionChanged()
        {
            for (int i = 0; i < FreqSelection.Count; ++i)
            {
                FreqSelection[i].Number = i + 1;
            }

            m_modalShapItems.Clear();

            OnPropertyChanged("CanCalcModalShape");
            OnPropertyChanged("CanSaveModalShape");
        }

        public void ClearFreqSelection()
        {
            FreqSelection.Clear();
            OnFreqSelectionChanged();
            ClearModalShapeItems();
        }

        internal void UnSelectFreqByChart(int index)
        {
            OnFreqUnselected(index);
        }

        /// <summary>
        /// Counts unique node/direction keys the same way FFT does and returns zero-filled buffers
        /// of count times axis length. It requires m_freq to be set.
        /// </summary>
        private int GetParameters(out float[] paramA, out float[] paramB)
        {
            List<string> nidCheck = new List<string>();
            List<int> indexs = new List<int>();

            for (int i = 0; i < m_signals.Count; ++i)
            {
                string nid = string.Format("{0}{1}", m_signals[i].MeaNodeID, m_signals[i].Direction);
                bool isExsists = nidCheck.Exists(item =>
                {
                    return item == nid;
                });
                if (!isExsists)
                {
                    nidCheck.Add(nid);
                    indexs.Add(i);
                }
            }

            int cnt = nidCheck.Count;
            paramA = new float[cnt * m_freq.Length];
            paramB = new float[cnt * m_freq.Length];

            return cnt;
        }

        /// <summary>
        /// Shapes can be computed only once per pick set: after FFT, with at least one pick, and
        /// while no shapes exist, because CalcModalShape appends without clearing.
        /// </summary>
        public bool CanCalcModalShape
        {
            get
            {
                if (!FFTReady || FreqSelection.Count == 0)
                {
                    return false;
                }
                return (0 == m_modalShapItems.Count);
            }
        }

        public bool CanSaveModalShape
        {
            get { return 0 < m_modalShapItems.Count; }
        }

        public ObservableCollection<ModalSingleShape> ModalShapItems
        {
            get { return m_modalShapItems; }
        }

        /// <summary>
        /// Needs FFT results and at least one pick. freq and damp hold one value per pick, while
        /// scfc_mag and scfc_pha hold m_actualCount values per pick, indexed pick * m_actualCount +
        /// signal.
        /// </summary>
        public void CalcModalShape()
        {
            int complex_total = m_freq.Length;

            float[] freq = null;
            float[] damp = null;
            float[] scfc_mag = null;
            float[] scfc_pha = null;

            int[] indexs = new int[FreqSelection.Count];
            for (int i = 0; i < FreqSelection.Count; ++i)
            {
                indexs[i] = FreqSelection[i].Index;
            }

            ID.GetFreqDampMagPha(m_mag,
                    m_ZiHuPuAmp, m_ZiHuPuPha, m_actualCount, complex_total, indexs,
                    m_sampleFreq, out freq, out damp,
                    out scfc_mag, out scfc_pha, false);

            // 转换成ModalShapeItem
            ModalSingleShape[] items = new ModalSingleShape[FreqSelection.Count];

            // Each pick gets one entry per unique signal, in m_actualSingalIndex order, copying
            // that signal's node, direction, coordinate and reference flag.
            for (int i = 0; i < FreqSelection.Count; ++i)
            {
                var node = new ModalSingleShape();
                items[i] = node;

                node.Model = i;
                node.Frequency = freq[i];
                node.DampingRatio = damp[i];
                node.MeaShapes = new List<ModalMeaShape>();

                for (int j = 0; j < m_actualCount; ++j)
                {
                    ModalMeaShape shapeItem = new ModalMeaShape();
                    SignalViewModel vm = m_signals[m_actualSingalIndex[j]];

                    shapeItem.MeaNodeID = vm.MeaNodeID;
                    shapeItem.IsRef = vm.IsModalRef;
                    shapeItem.Coordinate = vm.Coordinate;
                    shapeItem.Direction = vm.Direction;

                    shapeItem.ScfcMag = scfc_mag[i * m_actualCount + j];
                    shapeItem.ScfcPhase = scfc_pha[i * m_actualCount + j];

                    // Converts magnitude and phase in degrees to a complex value; magnitude 2 at
                    // 90 degrees gives re about 0 and im 2.
                    shapeItem.Shape = new dcomplex()
                    {
                        re = shapeItem.ScfcMag * Math.Cos(shapeItem.ScfcPhase * Math.PI / 180.0),
                        im = shapeItem.ScfcMag * Math.Sin(shapeItem.ScfcPhase * Math.PI / 180.0)
                    };

                    node.MeaShapes.Add(shapeItem);
                }
            }

            // After sorting by frequency, Model is renumbered 0..n-1, so it follows sorted order
            // rather than pick order.
            Array.Sort<ModalSingleShape>(items, ModalSingleShape.CompareByFreq);
            for (int i = 0; i < items.Length; ++i)
            {
                items[i].Model = i;
                ModalShapItems.Add(items[i]);
            }

            OnPropertyChanged("CanCalcModalShape");
            OnPropertyChanged("CanSaveModalShape");
        }

        public void SaveModalShape()
        {
            ModalShapeHelper.Save(m_modalShapItems);
        }

        /// <summary>
        /// Notifies under the names CalcModalShape and SaveModalShape; bindings to
        /// CanCalcModalShape and CanSaveModalShape are refreshed by OnFreqSelectionChanged instead.
        /// </summary>
        private void ClearModalShapeItems()
        {
            ModalShapItems.Clear();
            OnPropertyChanged("CalcModalShape");
            OnPropertyChanged("SaveModalShape");
        }
    }

    /// <summary>
    /// One named spectrum curve with its x values and the signal it came from, used to rebuild a
    /// displayable Signal in GetFFT.
    /// </summary>
    public class FFTCurve
    {
        public string Name { get; set; }
        public float[] X { get; set; }
        public float[] Data { get; set; }
        public Signal __SignalFromSys { get; set; }
    }
}
