/*
 * Holds the inputs and results of an EFDD modal identification for one data file and drives the
 * native EFDD routines in a fixed order. Setting CurrentDataFile loads every channel, checks that
 * all share one sample rate, groups channels by batch and packs their data, cut to the shortest
 * length, into one array. CalcEigValue passes the FFT settings and that array to the native code
 * and keeps the returned curves. Nodes added to FreqSelection get correlation, frequency and
 * damping estimates through CaculateCorrData. TryGetVec reads mode shapes for the selected nodes,
 * and GetParams builds and caches a ModelParamFileInfo from them; changing any FFT setting calls
 * Reset, which drops results and selections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Algorithm;
using ZalneBex;
using ObdeVio;
using QUANOFEN;
using DHVM = ModalAnalysis;

namespace ModalAnalysis.Views
{
    using EFDD = Algorithm.EFDD; // the native EFDD routines (DHMath), not the recognize method ModalAnalysis.EFDD
    public class EFDDParamsIn : NotifyPropertyChanged
    {
        #region 需展示在界面中的数据

        /// <summary>
        /// 当前传递及关联过来的数据文件信息
        /// </summary>
        DataFileInfo currentDataFile;
        /// <summary>
        /// 信号个数
        /// </summary>
        int signalsCount;
        /// <summary>
        /// 序列连接后除去重复测点后的信号列数、自功率谱矩阵
        /// </summary>
        int signalsCountWithoutDuplication;

        // 展示在表格中的信号通道颜色
        int[] signalColors;

        /// <summary>
        /// All channels laid end to end: channel i occupies indices i*minDataLength up to
        /// (i+1)*minDataLength-1.
        /// </summary>
        double[] allSerialDataSet;
        /// <summary>
        /// Starts at Int64.MaxValue so the first channel's length always replaces it in the minimum
        /// search.
        /// </summary>
        long minDataLength = Int64.MaxValue;
        /// <summary>
        /// NaN marks that no common sample rate is known; IsDataLoaded reports false while it is
        /// NaN.
        /// </summary>
        float sampleFreq = float.NaN;

        int[] avaliableFFTSizes = { 512, 1024, 2048, 4096, 8192 };
        string[] avaliableFFTWindows = {
            MultiLanguage.GetText(19566),
            MultiLanguage.GetText(19567),
            MultiLanguage.GetText(19568)};
        int[] avaiableOverlaps = { 0, 25, 50, 75, 100 };
        string[] averageModes = {
            MultiLanguage.GetText(19569),
            MultiLanguage.GetText(19570),
            MultiLanguage.GetText(19571)};

        int fftSize = 512;         // FFT窗长
        double[] xFFTData;         // 轴向坐标值数据 

        /// <summary>
        /// The window and the average mode are stored as display text; FFTWindowToINT and
        /// AverageTypeToINT turn them back into positions in the lists above, and those positions
        /// are what the native call receives.
        /// </summary>
        string fftWindow = MultiLanguage.GetText(19566);       // 加窗方式
        string averageType = MultiLanguage.GetText(19569);    // 平均模式
        int overlap = 0;           // 重叠率

        /// <summary>
        /// singleOutDataLength is the number of spectral lines per channel; allOutDataLength is
        /// that number times signalsCount, the length of each output array.
        /// </summary>
        long singleOutDataLength = 0;
        long allOutDataLength = 0;
        double[] poutdata = null;          // 输出的数据
        double[] poutampr = null;          // 输出的数据的实部
        double[] poutampi = null;          // 输出的数据的虚部
        double[] pAmpdata;        // 幅值数据 
        double[] pDB;             // dB值数据

        int batches = 0;
        /// <summary>
        /// isRef has one flag per channel, lines one channel count per batch; both are filled while
        /// loading and handed to SetInnerParams.
        /// </summary>
        int[] isRef = null;
        int[] lines = null;

        /// <summary>
        /// True only while CalcEigValue runs; CanCalcEigValue uses it so a second calculation
        /// cannot start meanwhile.
        /// </summary>
        bool isCaculating = false;      // 是否正在计算auto-cross谱 | 是否不响应及重新计算

        #endregion


        #region 需展示和获取在界面中的数据

        ObservableCollection<FreqencyNode> freqSelection = new ObservableCollection<FreqencyNode>();  // 已选频点

        FreqencyNode freqSelecting = null;       // 当前选中的频点(编辑其数据)

        ObservableCollection<FreqencyNode> modalParams = new ObservableCollection<FreqencyNode>();  // 模态参数
        #endregion


        #region 模态振型计算 - 相关数据

        /// <summary>
        /// Set by TryGetVec and set back to null by any change of FreqSelection; CanSaveVec reports
        /// whether they are present.
        /// </summary>
        double[] vecreal = null, vecimag = null;             // 已识别的振型
        dcomplex[] vec = null;   // 已识别的振型

        #endregion

        /// <summary>
        /// Cache for GetParams: once built it is returned unchanged until TryGetVec sets it back to
        /// null.
        /// </summary>
        ModelParamFileInfo info = null;//最后取出来的那一份参数

        public EFDDParamsIn()
        {
            // Only FreqSelection is observed; changes made to ModalParams trigger no
            // recalculation.
            freqSelection.CollectionChanged += OnCollectionChanged;
        }

        #region 初始化

        /// <summary>
        /// 当前数据
        /// </summary>
        public DataFileInfo CurrentDataFile
        {
            get { return currentDataFile; }
            set
            {
                if (value != currentDataFile)
                {
                    currentDataFile = value;
                    OnPropertyChanged("CurrentDataFile");
                    // Loading runs synchronously inside the setter and its bool result is dropped,
                    // so a failed load shows only through IsDataLoaded.
                    GetDataFromDevice(currentDataFile);
                }
            }
        }

        /// <summary>
        /// 剔除冗余无参测点的测点个数
        /// </summary>
        public int SignalsCount { get { return this.signalsCount; } }

        /// <summary>
        /// 数据是否已加载
        /// </summary>
        public bool IsDataLoaded
        {
            get
            {
                // Loaded means at least one channel, a common sample rate and one color per
                // channel. A failed load can leave signalColors sized correctly, so the NaN sample
                // rate is what marks it as not loaded.
                return 0 < this.signalsCount
                       && !float.IsNaN(this.sampleFreq)
                       && null != this.signalColors
                       && this.signalsCount == this.signalColors.Length;
            }
        }

        /// <summary>
        /// 信号通道颜色
        /// </summary>
        public int[] SignalColors { get { return this.signalColors; } }

        /// <summary>
        /// 最短数据长度
        /// </summary>
        public long MinDataLength { get { return this.minDataLength; } }

        /// <summary>
        /// 单个信号输出数据的长度
        /// </summary>
        public long SingleOutDataLength { get { return this.singleOutDataLength; } }

        /// <summary>
        /// 轴向坐标值数据
        /// </summary>
        public double[] XFFTData { get { return this.xFFTData; } }

        /// <summary>
        /// 输出的数据
        /// </summary>
        public double[] OutData { get { return this.poutdata; } }

        /// <summary>
        /// 幅值数据
        /// </summary>
        public double[] Ampdata { get { return this.pAmpdata; } }

        /// <summary>
        /// dB值数据
        /// </summary>
        public double[] DB { get { return this.pDB; } }

        /// <summary>
        /// 用数据初始化
        /// </summary>
        /// <returns></returns>
        private bool GetDataFromDevice(DataFileInfo dataFile)
        {
            try
            {
                // Tunnels are read from the currentDataFile field, and the parameter is only
                // passed on to __GetSignal for its path; the setter passes that same object, so
                // the two agree.
                this.signalsCount = currentDataFile.Tunnels.Count;
                this.signalColors = new int[this.signalsCount];
                this.isRef = new int[signalsCount];
                Dictionary<int, List<Signal>> batchSignals = new Dictionary<int, List<Signal>>();

                // The minimum and the sample rate are reset before the loop so values of a
                // previous file cannot survive into this one.
                this.minDataLength = Int64.MaxValue;
                this.sampleFreq = float.NaN;
                for (int i = 0; i < this.signalsCount; i++)
                {
                    Tunnel info = currentDataFile.Tunnels[i];

                    var signal = this.__GetSignal(info, dataFile);

                    // The first channel's rate becomes the one every later channel is compared
                    // with.
                    if (float.IsNaN(this.sampleFreq))
                        this.sampleFreq = signal.GetSampleFreq();
                    // All channels must share one sample rate. A mismatch aborts loading, and the
                    // cleared sample rate makes IsDataLoaded report false.
                    if (this.sampleFreq != signal.GetSampleFreq())
                    {
                        this.sampleFreq = float.NaN;
                        return false;
                    }

                    this.signalColors[i] = info.Color;

                    // IsRefer.Value throws when IsRefer has no value; the catch below then marks
                    // the load as failed.
                    this.isRef[i] = info.IsRefer.Value ? 0 : 1;	//isRef=1表示测试信号通道,isRef=0表示参考信号通道


                    // Example: channel lengths 1000, 1200 and 900 give minDataLength 900.
                    long length = info.Data.Length;
                    this.minDataLength = length < this.minDataLength ? length : this.minDataLength;

                    // Channels are grouped by BatNo; only the group sizes are used later, the
                    // Signal lists themselves are not passed on.
                    int batch = info.BatNo;
                    if (!batchSignals.ContainsKey(batch))
                        batchSignals.Add(batch, new List<Signal>());
                    batchSignals[batch].Add(signal);
                }
                this.signalsCountWithoutDuplication = GetSignalsCountWithoutDuplication();
                
                // 数据序列连接：将每个信号的数据挨着放在一列里。结果放到一个数组中
                batches = batchSignals.Count;
                // Example: BatNo values 1, 1, 2, 2 give batches 2 and lines {2, 2}; the order of
                // lines follows the dictionary's enumeration order.
                lines=new int[batches];			//测点的个数。对于同一型号的情形，各块序列的测点个数应该相等
                int k = 0;
                foreach(var t in batchSignals)
                {
                    lines[k] = t.Value.Count;
                    k++;
                }

                // Example: 3 channels with minDataLength 900 give 2700 values, channel 1 at
                // offsets 900 to 1799. Samples beyond the minimum length are cut off.
                this.allSerialDataSet = new double[minDataLength * signalsCount];
                for (int i = 0; i < this.signalsCount; i++)
                {
                    Tunnel info = currentDataFile.Tunnels[i];

                    if (info.Data != null && info.Data.Length >= minDataLength)
                        Array.Copy(info.Data, 0, this.allSerialDataSet, i * this.minDataLength, this.minDataLength);
                    else
                    {
                        // A channel without enough data fails the whole load, and the cleared
                        // sample rate makes IsDataLoaded false.
                        this.sampleFreq = float.NaN;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(String.Format("EFDDParamsIn.GetDataFromDevice {0}", ex.ToString()));
                this.sampleFreq = float.NaN;
                return false;
            }
            return true;
        }

        /// <summary>
        /// tunnel data convert to signal
        /// </summary>
        /// <param name="t">tunnel</param>
        /// <param name="dataFile">数据文件</param>
        /// <returns></returns>
        private Signal __GetSignal(Tunnel t, DataFileInfo dataFile)
        {
            // A channel's samples are loaded from the file path only on first use; later calls
            // reuse them.
            if (!t.IsDataLoaded)
            {
                DHVM.DataFile.LoadData(dataFile.Path, t);
            }

            Signal ret = t.ToSignal();
            return ret;
        }

        #endregion


        #region 中间参数

        /// <summary>
        /// 可供选择的FFT窗长
        /// </summary>
        public int[] AvaliableFFTSizes { get { return this.avaliableFFTSizes; } }
        /// <summary>
        /// 可供选择的加窗方式
        /// </summary>
        public string[] AvaliableFFTWindows { get { return this.avaliableFFTWindows; } }
        /// <summary>
        /// 可供选择的重叠率
        /// </summary>
        public int[] AvaiableOverlaps { get { return this.avaiableOverlaps; } }
        /// <summary>
        /// 可供选择的平均模式
        /// </summary>
        public string[] AverageModes { get { return this.averageModes; } }

        /// <summary>
        /// 输入的FFT窗长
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
                    Reset();
                }
            }
        }
        /// <summary>
        /// 输入的加窗方式
        /// </summary>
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
                    Reset();
                }
            }
        }
        private int FFTWindowToINT
        {
            get
            {
                // Position of the chosen text in avaliableFFTWindows, or -1 when it matches none;
                // this position is the window code passed to SetNFFTParams.
                return Array.FindIndex<string>(this.avaliableFFTWindows, item => item.Equals(this.fftWindow));
            }
        }

        /// <summary>
        /// 输入的平均模式
        /// </summary>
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
                    Reset();
                }
            }
        }
        private int AverageTypeToINT
        {
            // Position of the chosen text in averageModes, -1 when it matches none; passed to
            // SetNFFTParams as the average mode.
            get { return Array.FindIndex(this.averageModes, item => item.Equals(this.averageType)); }
        }

        /// <summary>
        /// 输入的重叠率
        /// </summary>
        public int Overlap
        {
            get
            {
                return overlap;
            }
            set
            {
                if (value != overlap)
                {
                    overlap = value;
                    OnPropertyChanged("Overlap");
                    Reset();
                }
            }
        }
        private float OverlapToFloat
        {
            // Turns percent into a fraction: 50 becomes 0.5, 100 becomes 1.0.
            get { return Convert.ToSingle(overlap / 100f); }
        }

        /// <summary>
        /// 自/互功率谱矩阵是否计算
        /// </summary>
        public bool IsEigValueCalculated
        {
            // Results count as calculated when pDB exists and has the expected length; failures
            // after the arrays are sized set pDB to null, so this then reports false.
            get { return null != pDB && pDB.LongLength == this.allOutDataLength && 0 < this.allOutDataLength; }
        }

        /// <summary>
        /// 自/互功率谱矩阵是否可计算 = !isCaculating || IsEigValueCalculated
        /// </summary>
        public bool CanCalcEigValue
        {
            // Calculation is offered only when none is running and no current result exists;
            // Reset, which any FFT setting change calls, makes it available again.
            get { return !isCaculating && !IsEigValueCalculated; }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Dropping the arrays invalidates everything derived from the previous FFT settings;
            // clearing FreqSelection also fires OnCollectionChanged, which clears the mode shapes.
            poutdata = null;
            poutampr = null;
            poutampi = null;
            pDB = null;
            this.xFFTData = null;
            this.singleOutDataLength = 0;
            this.allOutDataLength = 0;

            this.FreqSelection.Clear();
            this.ModalParams.Clear();

            this.isCaculating = false;
            OnPropertyChanged("CanCalcEigValue");
        }

        /// <summary>
        /// 数据是否已存在，如已存在则向native传值并计算死点
        /// </summary>
        /// <returns></returns>
        public bool CalcEigValue()
        {
            try
            {
                // The flag and the notification bracket the run; the finally block undoes them on
                // every exit, including the early returns.
                this.isCaculating = true;
                OnPropertyChanged("CanCalcEigValue");

                int errID = 0;
                // Each native call reports through errID, and 0 means failure, so each check below
                // returns false at the first failing step.
                EFDD.SetNFFTParams(ref errID, this.FFTWindowToINT, this.AverageTypeToINT, this.FFTSize, this.OverlapToFloat);
                if (0 == errID)
                {
                    ObdeVio.Utility.WriteLog("EFDDArithmetic.SetNFFTParams");
                    return false;
                }
                // 输出数据需要的大小
                if (this.IsDataLoaded)
                {
                    // Lines per channel are FFTSize / 2.56 + 1, rounded by Convert.ToInt32: 512
                    // gives 201, 1024 gives 401, 8192 gives 3201.
                    this.singleOutDataLength = Convert.ToInt32(this.FFTSize / 2.56 + 1);
                    this.xFFTData = new double[this.singleOutDataLength];
                    for (int i = 0; i < this.singleOutDataLength; i++)
                    {
                        this.xFFTData[i] = i * this.sampleFreq / this.FFTSize;
                    }
                    // All four output arrays hold every channel's lines one channel after another,
                    // the layout GetDBValue reads.
                    this.allOutDataLength = this.signalsCount * this.singleOutDataLength;
                    this.poutdata = new double[this.allOutDataLength];
                    this.poutampr = new double[this.allOutDataLength];
                    this.poutampi = new double[this.allOutDataLength];
                    this.pDB = new double[this.allOutDataLength];
                }
                else
                {
                    ObdeVio.Utility.WriteLog("IsDataLoaded is False");
                    return false;
                }

                int datalength = Convert.ToInt32(this.minDataLength);
                // Passes the common sample rate, the number of batches, the common length, the
                // batch sizes and the per-channel reference flags gathered while loading.
                EFDD.SetInnerParams(ref errID, sampleFreq, batches, datalength, lines, isRef);
                if(0==errID)
                {
                    ObdeVio.Utility.WriteLog("EFDDArithmetic.SetInnerParams");
                    this.pDB = null;
                    return false;
                }

                // The native call writes into the output arrays allocated above, from the packed
                // channel data.
                EFDD.CalcEigVulueCurve(ref errID, this.allSerialDataSet, poutdata,poutampr,poutampi);
                if (0 == errID)
                {
                    ObdeVio.Utility.WriteLog("EFDDArithmetic.CalcEigVulueCurve");
                    this.pDB = null;
                    return false;
                }
                
                // Amplitudes are built from the real and imaginary outputs, while the dB values
                // are written into pDB from poutdata.
                this.pAmpdata = EFDD.CalcAmpdata(poutampr, poutampi);
                // 计算FRF-2D-dB的Z轴数据
                EFDD.EigTodB(this.poutdata, this.pDB);
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(String.Format("EFDDParamsIn.CalcEigValue {0}", ex.ToString()));
                this.pDB = null;
                return false;
            }
            finally
            {
                this.isCaculating = false;
                OnPropertyChanged("CanCalcEigValue");
            }
            return true;
        }

        public double GetDBValue(int index, int signal)
        {
            // Example: with 201 lines per channel, signal 2 and index 10 read pDB[412]. pDB is
            // null before a successful CalcEigValue.
            long pos = this.singleOutDataLength * signal + index;
            return this.pDB[pos];
        }

        #endregion


        #region 模态数据

        /// <summary>
        /// 已选频点
        /// 修改时对应于界面中的频点选择
        /// </summary>
        public ObservableCollection<FreqencyNode> FreqSelection
        {
            get { return this.freqSelection; }
        }

        /// <summary>
        /// 模态参数数据
        /// 修改时对应于界面中的模态参数数据
        /// </summary>
        public ObservableCollection<FreqencyNode> ModalParams
        {
            get { return this.modalParams; }
        }

        /// <summary>
        /// 回调-集合到达
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // IDs are renumbered 1 to n after every change, so removing a node closes the gap.
            AutoSerialNumber(sender as IList);

            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // On Add the last element is taken as the new selection and its correlation
                    // data is computed at once; a failed calculation here is not reported.
                    FreqSelecting = 0 < this.freqSelection.Count ? this.freqSelection[this.freqSelection.Count - 1] : null;    // 得到最新的选择
                    CaculateCorrData(FreqSelecting);
                    break;
            }

            // 多选
            ModalParams.Clear();
            vecreal = null; vecimag = null;
            OnPropertyChanged("CanGetVec");
            OnPropertyChanged("CanSaveVec");
        }

        /// <summary>
        /// 自动添加序号
        /// </summary>
        /// <param name="items"></param>
        private void AutoSerialNumber(IList items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                var nod = items[i] as FreqencyNode;
                if (nod != null)
                    nod.ID = i + 1;//新增的节点ID总是为已添加好的列表的长度加一。
            }
        }

        /// <summary>
        /// （当次）当前选中的点 - 双击添加时   |   点击某一已存在的项时
        /// </summary>
        public FreqencyNode FreqSelecting
        {
            get { return freqSelecting; }
            set
            {
                if (value != freqSelecting)
                {
                    freqSelecting = value;
                    OnPropertyChanged("FreqSelecting");
                }
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public void Delete()
        {
            if (this.FreqSelecting != null)
            {
                // Removing fires OnCollectionChanged, which renumbers the remaining nodes;
                // FreqSelecting still points at the removed node.
                this.FreqSelection.Remove(this.FreqSelecting);
            }
        }


        private int GetSignalsCountWithoutDuplication()
        {
            // Counts distinct measuring points: tunnels whose TestNumber and Direction give the
            // same text count once. Example: two tunnels numbered 3 in the same direction give one
            // point.
            List<String> uniqueId = new List<string>();//用来存放该文件中的测件和方向的组合id
            foreach (var tunnel in currentDataFile.Tunnels)
            {
                string id = string.Format("{0}{1}",tunnel.TestNumber,tunnel.Direction);
                bool contains = uniqueId.Exists(item => item == id);
                if (!contains)
                    uniqueId.Add(id);
            }
            return uniqueId.Count;
        }
        #endregion


        #region 振型

        /// <summary>
        /// 获取 vec 数据
        /// </summary>
        public bool TryGetVec()
        {
            try
            {
                info = null;
                if (this.freqSelection.Count == 0)
                    return false;

                // The native call needs the spectral-line indices of the selected nodes in
                // ascending order.
                int[] index = new int[this.freqSelection.Count];

                for (int i = 0; i < this.freqSelection.Count; i++)
                    index[i] = this.freqSelection[i].Index;

                // 计算操作前，必须把该数组的元素按从小到大排序。
                Array.Sort(index);
                // The nodes are sorted by the same key as index, so the node at position i matches
                // index[i].
                var sortedNodes = this.freqSelection.OrderBy(n => n.Index).ToList();

                // One value per selected node and distinct point: 3 nodes and 4 points give 12
                // elements.
                double[] real = new double[this.freqSelection.Count * this.signalsCountWithoutDuplication];
                double[] imag = new double[this.freqSelection.Count * this.signalsCountWithoutDuplication];

                int errID = EFDD.GetVec(this.freqSelection.Count, this.signalsCountWithoutDuplication, index, real, imag);
                if (errID == 0)
                {
                    ObdeVio.Utility.WriteLog("EFDD.GetVec");
                    return false;
                }
                this.vecreal = real;
                this.vecimag = imag;

                // vec packs the same values as dcomplex for the Polylscf routines used in
                // GetParams.
                this.vec = new dcomplex[this.freqSelection.Count * signalsCountWithoutDuplication];
                for (int i = 0; i < this.vec.Length; i++)
                {
                    this.vec[i].re = this.vecreal[i];
                    this.vec[i].im = this.vecimag[i];
                }

                // 在「模态参数」内也存一份 (以实现修改)
                this.modalParams.Clear();
                for (int i = 0; i < this.freqSelection.Count; i++)
                {
                    var _node = sortedNodes[i];
                    // ModalParams holds the same node objects as FreqSelection, numbered by
                    // ascending Index, so this overwrites the IDs AutoSerialNumber gave; changing
                    // ModalParams does not trigger OnCollectionChanged.
                    _node.ID = i + 1;
                    this.ModalParams.Add(_node);
                }
                // The assigned value is ignored; the setter only raises the change notification so
                // bindings read the getter again.
                CanSaveVec = true;
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(String.Format("EFDDParamsIn.CaculateModalSharp {0}", ex.ToString()));
                return false;
            }
            return true;
        }

        // 是否可以计算出 Vec
        // === 序列连接需要注意 === 可用来调控下一步骤的「按钮是否可用」
        public bool CanGetVec
        {
            get
            {
                // Checks only that nodes are selected and the file has tunnels; it does not check
                // that the spectra were calculated.
                return  0 < this.freqSelection.Count
                        && this.currentDataFile != null
                        && this.currentDataFile.Tunnels != null
                        && 0 < this.currentDataFile.Tunnels.Count;
            }
        }

        // 是否可以存储 Vec
        public bool CanSaveVec
        {
            get
            {
                // 是否计算出 vec
                return (null != this.vecreal && null != this.vecimag);
            }

            set
            {
                OnPropertyChanged("CanSaveVec");
            }
        }
        public ModelParamFileInfo GetParams()
        {
            try
            {
                // Returns the cached result; after TryGetVec resets it, the result is rebuilt from
                // the current mode shapes.
                if (this.info != null)
                    return this.info;

                if (info == null)
                    info = new ModelParamFileInfo();

                info.Nm = this.freqSelection.Count;
                info.Noo = GetSignalsCountWithoutDuplication();

                // Writes counts into the shared ModelData singleton, so other readers of ModelData
                // see this file's point count.
                DHVM.ModelData.ST.InputTestNodeCount = 1;
                DHVM.ModelData.ST.OutputTestNodeCount = info.Noo;

                double[] mac = null;
                Polylscf.DH_MAC(info.Nm, info.Noo, this.vec, out mac);
                info.Mac = mac ;

                double[] msf = null;
                Polylscf.DH_MSF(info.Nm, info.Noo, this.vec, out msf);
                info.Msf = msf;


                // Index of the first reference tunnel, or 0 when there is none.
                int refInDataFile = 0;
                for (int i = 0; i < this.currentDataFile.Tunnels.Count; i++)
            {
                var tunnel = this.currentDataFile.Tunnels[i];
                if (tunnel.IsRefer.Value)
                    {
                        refInDataFile = i;
                        break;
                    }
                }

                // Frequencies and damping follow ascending Index, the same order TryGetVec used
                // for the mode shapes.
                var nodes = this.freqSelection.OrderBy(n => n.Index).ToList();
                double[] freqs = new double[this.freqSelection.Count];
                double[] damps = new double[this.freqSelection.Count];

                for (int i = 0; i < this.freqSelection.Count; i++)
                {
                    freqs[i] = nodes[i].Freqency;
                    damps[i] = nodes[i].Damp;
                }

                double[] mov = null;
                Polylscf.DH_MOV(info.Nm, info.Noo, refInDataFile, this.vec, freqs, damps, out mov);
                info.Mov = mov;

                info.Params.Clear();

                for (int i = 0; i < this.freqSelection.Count; i++)
                {
                    ModelParam param = new ModelParam();
                    param.Model = i + 1;
                    param.Frequency = nodes[i].Freqency;
                    param.DampingRatio = nodes[i].Damp;

                    info.Params.Add(param);
                }

                // Vec is stored under the key of the first reference tunnel, its TestNumber
                // followed by DisplayDirection.
                Dictionary<string, dcomplex[]> dic = ConvertToVec(this.vec);
                if (dic != null)
                {
                    string[] keys = dic.Keys.ToArray();

                    info.Vec = new List<ItemKeyValue>();
                    info.Vec.Add(new ItemKeyValue() { Key = keys[0], Value = this.vec });

                    DataFileInfo dataFile = ConvertToDataFile();
                    // Nii and Noo are taken from the reduced data file, replacing the point count
                    // set above.
                    info.Nii = dataFile.InputTestNodeCount;
                    info.Noo = dataFile.OutputTestNodeCount;
                    ConvertDataFIle(info, dataFile);
                    info.ModeScfcPhase = ControlHelper.ConvertDetail(dataFile, dic, keys);
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(String.Format("EFDDParamsIn.GetParams {0}", ex.ToString()));
                // A failure leaves no cache behind, so the next call builds the result again.
                info = null;
                return null;
            }
            return info;
        }
        void ConvertDataFIle(ModelParamFileInfo modelFile, DataFileInfo info)
        {
            if (info == null || info.Tunnels == null || info.Tunnels.Count == 0)
                return;

            modelFile.FitData = new List<string>();
            modelFile.Coord = new List<int>();
            foreach (var t in info.Tunnels)
            {
                // One fit label per tunnel, output test number followed by the displayed output
                // direction, paired with its coordinate; Coordinate.Value throws when it has no
                // value.
                modelFile.FitData.Add(t.OutputTestNumber.ToString() + t.DisplayOutputDirection);
                modelFile.Coord.Add(t.Coordinate.Value);
            }
        }

        private DataFileInfo ConvertToDataFile()
        {
            if (this.currentDataFile == null)
                return null;
            ObservableCollection<Tunnel> tunnels = new ObservableCollection<Tunnel>();
            // First throws when the file has no reference tunnel; inside GetParams that ends in
            // the catch and a null result.
            Tunnel dhReferInfo = this.currentDataFile.Tunnels.First(x => x.IsRefer == true);
            bool isReferAdd = false;
            foreach (var tunnel in this.currentDataFile.Tunnels)
            {
                bool? isRefer = tunnel.IsRefer;

                // Until the first reference tunnel is added every tunnel is kept; after it only
                // tunnels whose IsRefer is false, so later reference tunnels are dropped. Example:
                // R, A, R, B becomes R, A, B. Each kept tunnel is converted relative to the first
                // reference.
                if (isRefer == false || !isReferAdd)
                {
                    tunnels.Add(ControlHelper.ConvertToTunnel(dhReferInfo, tunnel, 0));
                    if (!isReferAdd && isRefer == true)
                    {
                        isReferAdd = true;
                    }

                }
            }
            DataFileInfo ret = this.currentDataFile.Clone() as DataFileInfo;
            ret.Tunnels = tunnels;
            return ret;
        }
        private Dictionary<string, dcomplex[]> ConvertToVec(dcomplex[] data)
        {
            if (data == null)
                return null;
            var referInfo = this.currentDataFile.Tunnels.First(x => x.IsRefer == true);
            if (referInfo == null)
                return null;
            var id = referInfo.TestNumber.ToString() + referInfo.DisplayDirection;
            return new Dictionary<string, dcomplex[]> { { id, data } };
        }
        #endregion


        #region 相关数据   === [app_CorrTimeMax].CommandParameter @ XAML@ [Tab]/EFDD/EFDDLayout1
        /// <summary>
        /// 对 freqSelection 集合内的所有频点进行相关数据计算
        /// </summary>
        public bool CaculateCorrDataForAll()
        {
            try
            {
                bool res = false;
                // Stops at the first node whose calculation fails and returns false.
                for (int i = 0; i < this.freqSelection.Count; i++)
                {
                    FreqencyNode item = this.freqSelection[i];
                    if (null == item)
                    {
                        res = false;
                        break;
                    }
                    res = CaculateCorrData(item);
                    if (!res)
                        return false;
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(String.Format("EFDDParamsIn.CaculateCorrData {0}", ex.ToString()));
                return false;
            }
            return true;
        }
        /// <summary>
        /// 相关数据计算
        /// </summary>
        /// <param name="fn">频点</param>
        public bool CaculateCorrData(FreqencyNode fn)
        {
            try
            {
                int errNumber = 0;
                int beginPos = 0, endPos = 0;
                // Finds the begin and end positions from the node's MAC value and index; errNumber
                // still 0 afterwards means failure.
                EFDD.GetFreqPosFormMAC(ref errNumber, this.batches, signalsCountWithoutDuplication, fn.Mac, fn.Index, ref beginPos, ref endPos);
                if (errNumber == 0)
                {
                    ObdeVio.Utility.WriteLog("EFDDArithmetic.GetFreqPosFormMAC");
                    return false;
                }
                double[] outcor = new double[this.singleOutDataLength];
                // The returned count must equal the number of spectral lines per channel; any
                // other count is treated as failure.
                int ret = EFDD.GetCorrData(fn.Index, beginPos, endPos, outcor);
                if (this.singleOutDataLength != ret)
                {
                    ObdeVio.Utility.WriteLog(String.Format("EFDDArithmetic.GetCorrData({0}, {1}, {2}, ...) return false", fn.Index, beginPos, endPos));
                    return false;
                }
                fn.CorrData = outcor;               // 给该坐标的相关数据复制

                // 初始的索引位置坐标的赋值[初始默认整个X轴为展示区域]
                int xIndexStartPos = 0, xIndexEndPos = 0;
                // The node's MinCorr to MaxCorr range is turned into start and end indices on the
                // time axis.
                EFDD.GetTimePos(fn.MinCorr, fn.MaxCorr, ref xIndexStartPos, ref xIndexEndPos);
                fn.TimeStartIndex = xIndexStartPos;
                fn.TimeEndIndex = xIndexEndPos;

                // 计算频率和阻尼
                double estimatefreq = 0, estimatedamp = 0;
                float tmin = 0f, tmax = 0f;
                // GetFreqDamp, GetnPeakDamp and GetDampData are given nothing from fn; they are
                // called in this order right after this node's GetCorrData and GetTimePos.
                EFDD.GetFreqDamp(ref estimatefreq, ref estimatedamp, ref tmin, ref tmax);
                fn.Freqency = estimatefreq;           // 频率和阻尼
                fn.Damp = estimatedamp;
                fn.TimeMin = tmin;               // 得到稳定阶段的时间
                fn.TimeMax = tmax;

                // 得到阻尼估计曲线上的点数
                int npoints = EFDD.GetnPeakDamp();
                if (npoints <= 0)
                {
                    ObdeVio.Utility.WriteLog("EFDDArithmetic.GetnPeakDamp");
                    return false;
                }

                double[] estimatetime = new double[npoints];
                double[] estimatepointdamp = new double[npoints];
                double[] polydamp = null, polytime = null;

                // The estimate arrays are sized to npoints and filled in place, while the fitted
                // polytime and polydamp arrays are returned by the call.
                errNumber = EFDD.GetDampData(npoints, estimatetime, estimatepointdamp, out polytime, out polydamp);
                if (errNumber == 0)
                {
                    ObdeVio.Utility.WriteLog("EFDDArithmetic.GetDampData");
                    return false;
                }
                fn.EstimateXPos = estimatetime;               // 数组
                fn.EstimateDamp = estimatepointdamp;          // 数组

                fn.PolyXPos = polytime;              // 数组
                fn.PolyDamp = polydamp;              // 数组
            }

            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(String.Format("EFDDParamsIn.CaculateCorrData {0}", ex.ToString()));
                return false;
            }
            return true;
        }
        #endregion
    }
}
