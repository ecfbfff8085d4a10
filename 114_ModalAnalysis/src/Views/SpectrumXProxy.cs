/*
 * Wraps a multichannel data file for frequency-domain modal analysis. Setting CurrentDataFile
 * checks the file and sets Status to DATAREADY; Calculate then turns each channel into a spectrum
 * table against its reference channel and averages the magnitudes; CaculateVec fits frequency,
 * damping and complex mode vectors at the peaks in Selection. GetParams derives MAC, MSF and MOV
 * results from that fit and caches them in info until a new fit or ClearData. Status gates each
 * step, so drawing and export return raw or spectral data depending on it, and ResetFFTParameters
 * steps it back so spectra must be recomputed. Selection and ModelParams are observable
 * collections whose handlers renumber their items, raise CanGetVec and CanSaveVec, and clear
 * ModelParams whenever Selection changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Algorithm;

using QUANOFEN;
using ObdeVio;
using DH.CustomControls;
using AnalysisInterface;
using CommonInterface;
using System.Collections.Specialized;

using ZalneBex;
using ComplexType = Algorithm.dcomplex;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// 频域分析包装类
    /// </summary>
    public class SpectrumXProxy : FFTParameters
    {
        /// <summary>
        /// 自谱
        /// </summary>
        public const int AutoCrossSpectrumID = 0;

        /// <summary>
        /// 频响
        /// </summary>
        public const int PipelineSpectrumID = 1;

        #region 属性

        /// <summary>
        /// 记录原始的数据
        /// </summary>
        private List<SerialData> sourceCurves = new List<SerialData>();

        /// <summary>
        /// 记录经过处理之后的数据
        /// </summary>
        private List<SerialData> fftDataCurves = new List<SerialData>();

        /// <summary>
        /// 绘图笔刷
        /// </summary>
        public List<Pen> DrawingPens = new List<Pen>();

        //记录FFT曲线数据
        private List<float[][]> fftDataSet = new List<float[][]>();

        /// <summary>
        /// 当前信号的采样频率
        /// </summary>
        private float freq = 1000;

        /// <summary>
        /// 当前文件
        /// </summary>
        private DataFileInfo currentDataFile;

        /// <summary>
        /// 所有通道长度的最小值
        /// </summary>
        private long minLength;

        /// <summary>
        /// FFT数据
        /// </summary>
        public static readonly string[] FFTItmes = new string[] 
        { 
            MultiLanguage.GetText(574) /*自功率谱*/, 
            MultiLanguage.GetText(3228) /*互功率谱*/ 
        };

        /// <summary>
        /// 下拉列表项
        /// </summary>
        public static readonly string[] DisplayItmes = new string[] 
        { 
            MultiLanguage.GetText(19944)/*实部*/, 
            MultiLanguage.GetText(19945)/*虚部*/, 
            MultiLanguage.GetText(19946) /*幅值*/, 
            MultiLanguage.GetText(19947)/*相位*/, 
            MultiLanguage.GetText(19948)/*凸频*/, 
            MultiLanguage.GetText(19949)/*相干*/, 
            MultiLanguage.GetText(19950) /*高频*/, 
            MultiLanguage.GetText(19951)/*阻尼*/,
            MultiLanguage.GetText(19952)/*尖峰*/,
        };

        /// <summary>
        /// FFT数据位置
        /// </summary>
        private static readonly int[] DisplayItemPosition = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 10 };

        /// <summary>
        /// Defaults to the third display item, which GetDisplayPosition maps to row 2 of each
        /// spectrum table, the same row Calculate sums into the average spectrum.
        /// </summary>
        private string category=DisplayItmes[2];
        /// <summary>
        /// 记录当前变化的类型
        /// </summary>
        public string Category
        {
            get { return category; }
            set 
            {
                // Only a real change is stored and announced; GetFFTCurveData reads the new value
                // on the next draw or export, so no spectra are recomputed.
                if (value != category)
                {
                    category = value;
                    this.OnPropertyChanged("Category");
                }
            }
        }

        /// <summary>
        /// 绘制频响曲线
        /// </summary>
        public EFDDControl FsChart = new EFDDControl();
        /// <summary>
        /// 选择的物理节点
        /// </summary>
        private ObservableCollection<SelectedFreqNode> selection = new ObservableCollection<SelectedFreqNode>();

        /// <summary>
        /// 模型参数
        /// </summary>
        private ObservableCollection<ModelParam> modelParams = new ObservableCollection<ModelParam>();

        /// <summary>
        /// 获取或设置数据文件
        /// </summary>
        public DataFileInfo CurrentDataFile
        {
            get
            {
                return currentDataFile;
            }
            set
            {
                // Assigning the same file again is ignored; a different file, including null, runs
                // Init, which recomputes minLength and sets Status to DATAREADY or INVALID.
                if (value != currentDataFile)
                {
                    currentDataFile = value;
                    Init(currentDataFile);
                }
            }
        }

        #endregion

        #region 构造函数
        /// <summary>
        /// Starts INVALID until a data file is assigned; the handlers are wired here so every later
        /// change to Selection or ModelParams renumbers items and refreshes the CanGetVec and
        /// CanSaveVec flags.
        /// </summary>
        public SpectrumXProxy()
        {
            Status = STATUS.INVALID;
            //增加集合更改时的事件
            this.selection.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnNotifyCollectionChanged);
            this.modelParams.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnModelParamsCollectionChanged);
        }
        #endregion

        #region 状态


        /// <summary>
        /// 清除当前界面保存的数据
        /// </summary>
        public void ClearData()
        {
            this.Status = STATUS.INVALID;
            // The backing field is written directly, so Init does not run and Status stays
            // INVALID.
            this.currentDataFile = null;
            this.minLength = long.MaxValue;
            this.sourceCurves.Clear();
            this.fftDataCurves.Clear();
            this.DrawingPens.Clear();

            this.fftDataSet.Clear();
            this.freq = 1000;
            this.pMag = null;
            this.sumData = null;
            this.xData = null;
            // Clearing Selection fires OnNotifyCollectionChanged, which raises CanGetVec; clearing
            // ModelParams raises CanSaveVec through its own handler.
            this.Selection.Clear();
            this.ModelParams.Clear();
            // With info and vec null, GetParams has no cached result and no fitted vectors to
            // build one from.
            this.info = null;
            this.vec = null;
            OnPropertyChanged("CanCalcEigValue");
        }

        /// <summary>
        /// 重置状态，并清除所有的计算数据
        /// </summary>
        protected override void ResetFFTParameters()
        {
            // Only steps back from FFTREADY or a later state; peaks and fitted parameters belong
            // to the old spectra, so both collections are emptied.
            if (this.Status >= STATUS.FFTREADY)
            {
                this.Status = STATUS.DATAREADY;
                OnPropertyChanged("CanCalcEigValue");
                this.Selection.Clear();
                this.ModelParams.Clear();
            }
        }

        /// <summary>
        /// 获取是否可计算参数
        /// </summary>
        public bool CanCalcEigValue
        {
            get
            {
                // True whenever Status is below FFTREADY, so it turns false once Calculate sets
                // FFTREADY and is re-raised by ResetFFTParameters and ClearData.
                return this.Status < STATUS.FFTREADY;
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        internal STATUS Status { get; set; }
        #endregion

        #region 逻辑

        /// <summary>
        /// 初始化曲线控件中的数据信息
        /// </summary>
        /// <param name="dataFile">数据文件</param>
        void Init(DataFileInfo dataFile)
        {
            // An unassigned file or one with no channels marks the proxy INVALID and leaves
            // minLength unchanged.
            if (CurrentDataFile == null || currentDataFile.Tunnels.Count==0)
            {
                this.Status=STATUS.INVALID;
                return;
            }
            sourceCurves.Clear();
            DrawingPens.Clear();

            //计算所有通道长度的最小值
            this.minLength = currentDataFile.Tunnels.Min(F => F.DataLength);
            this.Status = STATUS.DATAREADY;
        }

        /// <summary>
        /// 通过通道返回此通道的信号
        /// </summary>
        /// <param name="t">通道</param>
        /// <param name="dataFile">数据文件</param>
        /// <returns>信号</returns>
        Algorithm.Signal __GetSignal(Tunnel t, DataFileInfo dataFile)
        {
            // Loads the channel's samples from the file path on first use before converting it to
            // a Signal.
            if (!t.IsDataLoaded)
            {
                DataFile.LoadData(dataFile.Path, t);
            }

            Signal s = t.ToSignal();

            return s;

        }


        /// <summary>
        /// X轴坐标数据中
        /// </summary>
        public double[] FFTDataX { get { return this.xData; } }

        /// <summary>
        /// 计算FFT
        /// </summary>
        public void Calculate()
        {
            //判断频响计算的状态
            if (this.Status < STATUS.DATAREADY)
            {
                return;
            }

            // Spectra from an earlier run are dropped so fftDataSet holds one table per channel in
            // channel order, which GetFFTCurveData and GetParameters index by channel position.
            this.fftDataSet.Clear();
            //计算数据
            int activeFFTSize = FFTSize;
            int validLength = 0;
            List<ComplexType[]> fftCache = new List<ComplexType[]>(CurrentDataFile.Tunnels.Count);
            ComplexType[] csdXY = null;
            int fftLength = 0;
            // Position of the first reference channel; it stays 0 if no channel is marked as
            // reference.
            int referIndex = 0;

            // Maps each reference channel's BatNo to its spectrum; Dictionary.Add throws
            // ArgumentException if two reference channels share a BatNo.
            Dictionary<int, ComplexType[]> dicRef = new Dictionary<int, ComplexType[]>();
            //1.求出所有的fft
            for (int i = 0; i < CurrentDataFile.Tunnels.Count; i++)
            {
                Tunnel t = CurrentDataFile.Tunnels[i];
                if (!t.IsDataLoaded)
                {
                    DataFile.LoadData(CurrentDataFile.Path, t);
                }
                // minLength is the shortest channel length from Init, so reading t.Data up to it
                // stays in range for every channel.
                float[] temp = new float[minLength];
                //截断所有通道至最短时长
                for (int j = 0; j < minLength; j++)
                {
                    temp[j] = t.Data[j];
                }
                // The full sample array is released once its truncated copy exists.
                t.Data = null;
                // fftLength and validLength are written by each call, and the values left by the
                // last channel size sumData and feed the spectrum calls below.
                ComplexType[] val = ID.CalcFFTSpectrum(temp, activeFFTSize, UserSelectedWinType, Overlap, ref fftLength, ref validLength);
                fftCache.Add(val);
                if (t.IsRefer == true)
                {
                    dicRef.Add(t.BatNo, val);
                }
                //记录参考点
                if (t.IsRefer.Value && csdXY == null)
                {
                    referIndex = i;
                    csdXY = val;
                    freq = t.SampleFreq;
                }
            }

            #region  计算FFT曲线数据
            //频域数据的总长度
            this.sumData = new double[fftLength];

            //2.求出所有频响
            for (int i = 0; i < fftCache.Count; i++)
            {
                ComplexType[] val = fftCache[i];

                // Each channel is paired with the reference spectrum that shares its BatNo; a
                // channel with no matching reference makes the lookup throw KeyNotFoundException.
                // The returned table is indexed by row, and GetDisplayPosition and GetPosition
                // pick rows from it.
                float[][] fft_temp = ID.CalcALLSpec(dicRef[CurrentDataFile.Tunnels[i].BatNo], val, fftLength, validLength, UserSelectedWinType, this.Average);//计算Y轴数据

                fftDataSet.Add(fft_temp);

                //记录参考点的幅值
                if (referIndex == i)
                {
                    // Row 2 of the reference channel is kept as pMag, the magnitude input
                    // CaculateVec passes to the fit.
                    pMag = fft_temp[2];
                }

                for (int j = 0; j < fftLength; j++)
                {
                    // Row 2 of every channel is accumulated bin by bin for the average spectrum.
                    sumData[j] = sumData[j] + fft_temp[2][j];
                }
            }

            //计算平均PSD
            for (int j = 0; j < sumData.Length; j++)
            {
                // Divides by the channel count, e.g. three channels with 2, 4 and 6 at one bin
                // give 12, then 4.
                sumData[j] = sumData[j] / CurrentDataFile.Tunnels.Count;
            }

            // The frequency axis is built from the bin count and the sample rate taken from the
            // first reference channel.
            float[] fx = ID.GetXdata(fftLength, freq);//计算X轴数据

            this.xData = Array.ConvertAll<float, double>(fx, F => F);
            #endregion

            // Marks spectra ready, which turns CanCalcEigValue false and lets drawing, export and
            // peak picking use the spectra.
            this.Status = STATUS.FFTREADY;
            OnPropertyChanged("CanCalcEigValue");
        }


        /// <summary>
        /// 无界面调用，返回自动识别的峰值 返回选择的节点
        /// </summary>
        /// <returns></returns>
        public int[] GetSelectionForUILess(float[] pBaseFreq, float[] perrorfreq)
        {
            // Returns null until Calculate has produced the average spectrum.
            if (Status < STATUS.FFTREADY)
            {
                return null;
            }
            //自动识别频率峰值
            float[] dl = new float[sumData.Length];
            // The averaged spectrum is narrowed to float for ID.CalcNodeMark, which gets it with
            // the sample rate, FFTSize, pBaseFreq and perrorfreq and returns the marked node
            // indices.
            for (int i = 0; i < sumData.Length; i++)
            {
                dl[i] = (float)sumData[i];
            }
            return ID.CalcNodeMark(freq, FFTSize, dl, pBaseFreq, perrorfreq);


        }

        /// <summary>
        /// 通道类型
        /// </summary>
        public int FFTCategory { get; set; }

        /// <summary>
        /// 绘制图形
        /// </summary>
        /// <param name="chart">图表显示区域</param>
        /// <param name="drawingItems">要显示的视图</param>
        public void DrawCurves(SerialDataChat chart, int[] drawingItems)
        {
            //判断频响计算的状态
            if (this.Status < STATUS.DATAREADY)
            {
                // Without a loaded file the chart is emptied instead of drawn.
                chart.ClearData();
                return;
            }

            List<SerialData> source = new List<SerialData>(drawingItems.Length);
            List<Pen> brushes = new List<Pen>(drawingItems.Length);

            // Each index picks one channel curve and the pen at the same position in DrawingPens,
            // so both lists must cover every index passed.
            foreach (int curveIndex in drawingItems)
            {
                switch (this.Status)
                {
                    // At DATAREADY the curves come from sourceCurves; any later state draws the
                    // spectrum row chosen by Category over xData.
                    case STATUS.DATAREADY:
                        //绘制原始图形
                        source.Add(this.sourceCurves[curveIndex]);
                        break;
                    default:
                        //绘制FFT图形
                        double[] temp = this.GetFFTCurveData(curveIndex);
                        SerialData sd = new SerialData(xData, temp, 1024);
                        //不采用点集压缩
                        source.Add(sd);
                        break;
                }

                brushes.Add(this.DrawingPens[curveIndex]);
            }

            chart.Draw(source, brushes, "s", "mv", 1);
        }

        /// <summary>
        /// 获取绘图的原始数据，一般给服务器存储使用
        /// </summary>
        /// <param name="drawingItems">绘图的通道索引值</param>
        /// <param name="tunnels">通道信息</param>
        /// <param name="xDataSet">X数据集</param>
        /// <param name="yDataSet">Y数据集</param>
        public void GetDrawingData(int[] drawingItems, out List<Tunnel> tunnels, out List<float[]> xDataSet, out List<float[]> yDataSet)
        {
            tunnels = null;
            xDataSet = yDataSet = null;

            // A null or empty index list leaves all three outputs null.
            if (drawingItems == null || drawingItems.Length == 0)
            {
                return;
            }

            // X and Y arrays are produced only once spectra exist; before that only the channel
            // list is filled and both data sets stay null.
            bool tag = this.Status >= STATUS.FFTREADY;
            tunnels = new List<Tunnel>(drawingItems.Length);
            xDataSet = tag ? new List<float[]>(drawingItems.Length) : null;
            yDataSet = tag ? new List<float[]>(drawingItems.Length) : null;

            for (int n = 0; n < drawingItems.Length; n++)
            {
                int i = drawingItems[n];

                tunnels.Add(this.CurrentDataFile.Tunnels[i]);
                if (tag)
                {
                    double[] yda = this.GetFFTCurveData(i);

                    float[] xda = new float[this.xData.Length];
                    float[] yda2 = new float[yda.Length];

                    // GetFFTCurveData returns xData.Length values, so one loop narrows both axes
                    // to float.
                    for (int j = 0; j < yda2.Length; j++)
                    {
                        xda[j] = (float)this.xData[j];
                        yda2[j] = (float)yda[j];
                    }
                    xDataSet.Add(xda);
                    yDataSet.Add(yda2);
                }
            }
        }

        /// <summary>
        /// 获取FFT曲线数据
        /// </summary>
        /// <param name="idx">曲线索引</param>
        /// <returns>FFT曲线数据</returns>
        private double[] GetFFTCurveData(int idx)
        {
            //从曲线集合中选择
            double[] da = new double[this.xData.Length];

            // Row choice follows Category at call time, so changing Category changes what later
            // draws and exports return without recalculating.
            float[][] fft_temp = this.fftDataSet[idx];

            int ctemp = GetDisplayPosition(this.Category);

            // Only the first xData.Length values are copied, so a row longer than the axis is cut
            // to it.
            Array.Copy(fft_temp[ctemp], da, this.xData.Length);


            return da;
        }

        /// <summary>
        /// 获取谱类型在FFT数据中的位置
        /// </summary>
        /// <param name="item">谱类型</param>
        /// <param name="algo">算法</param>
        /// <returns>数据位置</returns>
        private int GetPosition(string item, int algo)
        {
            // Chooses the spectrum-table row used as fit input: the first FFTItmes text gives row
            // 8 when algo is 0 and row 6 otherwise, the second gives row 9 or 5, and any other
            // text gives row 0. Rows 8 and 9 cannot be reached through DisplayItemPosition.
            if (item.Equals(FFTItmes[0]))
            {
                if (algo != 0)
                {
                    return 6;
                }
                return 8;
            }
            if (item.Equals(FFTItmes[1]))
            {
                if (algo != 0)
                {
                    return 5;
                }
                return 9;
            }
            return 0;
        }

        /// <summary>
        /// 获取显示项在FFT数据中的位置
        /// </summary>
        /// <param name="item">显示项</param>
        /// <returns>数据位置</returns>
        private int GetDisplayPosition(string item)
        {
            // Text not found in DisplayItmes yields -1, and the lookup below then throws
            // IndexOutOfRangeException. Otherwise display indexes 0 to 7 map to the same row and
            // index 8 maps to row 10.
            int index = Array.FindIndex(DisplayItmes, T => T.Equals(item));
            return DisplayItemPosition[index];
        }

        /// <summary>
        /// 获取经过处理的全部FFT数据
        /// </summary>
        /// <param name="x">x轴数据</param>
        /// <param name="y">y轴数据</param>
        /// <param name="sum">频域谱数据</param>
        /// <returns>fft曲线条数</returns>
        public int GetAllFFTCurvesData(out double[] x, out double[] y, out double[] sum)
        {
            x = this.xData;

            // Curves are laid end to end: with 3 curves of 512 bins, y has 1536 values and curve 2
            // starts at 1024.
            y = new double[this.fftDataSet.Count * this.xData.Length];

            for (int i = 0; i < this.fftDataSet.Count; i++)
            {
                double[] temp = this.GetFFTCurveData(i);
                Array.Copy(temp, 0, y, i * this.xData.Length, this.xData.Length);
            }
            // sum and x are the proxy's own sumData and xData arrays, not copies.
            sum = this.sumData;
            return this.fftDataSet.Count;
        }

        /// <summary>
        /// Row 2 of the first reference channel's spectrum table, set by Calculate and used by
        /// CaculateVec.
        /// </summary>
        private float[] pMag = null;

        /// <summary>
        /// 平均功率谱数据
        /// </summary>
        private double[] sumData = null;

        /// <summary>
        /// X轴坐标数据
        /// </summary>
        private double[] xData;

        /// <summary>
        /// 计算直接式拟合参数
        /// </summary>
        /// <returns></returns>
        public void CaculateVec()
        {
            // Clearing first drops any earlier fit and raises CanSaveVec through the ModelParams
            // handler.
            this.modelParams.Clear();
            float[] paramA = null, paramB = null;
            // referIndex here is the number of distinct TestNumber and Direction groups, not a
            // channel position; paramA and paramB hold one spectrum row per group laid end to end.
            int referIndex = this.GetParameters(out paramA, out paramB);

            int n = xData.Length;

            float[] freq, damp, mag, pha;
            // Selected peaks are passed as their Index values in Selection order.
            int[] selects = new int[selection.Count];
            for (int i = 0; i < this.selection.Count; i++)
            {
                selects[i] = this.selection[i].Index;
            }

            ID.GetFreqDampMagPha(pMag, paramA, paramB, referIndex, n, selects, this.freq, out freq, out damp, out mag, out pha, false);



            Status = STATUS.VECREADY;

            // vec holds groups times peaks complex values, each built from a magnitude and a phase
            // in degrees, e.g. magnitude 2 at 90 degrees gives about 0 + 2i.
            this.vec = new dcomplex[referIndex * selects.Length];
            for (int i = 0; i < vec.Length; i++)
            {
                this.vec[i] = new dcomplex
                {
                    re = mag[i] * Math.Cos(pha[i] * Math.PI / 180),
                    im = mag[i] * Math.Sin(pha[i] * Math.PI / 180)
                };
            }

            // One parameter set per selected peak; Model is written as 0, but the ModelParams
            // handler renumbers every item to its 1-based position as it is added.
            for (int i = 0; i < selects.Length; i++)
            {
                this.modelParams.Add(new ModelParam
                {
                    Model = 0,
                    Frequency = freq[i],
                    DampingRatio = damp[i]
                });
            }

            // Clears the cached GetParams result so the next call rebuilds it from this fit.
            info = null;
        }

        /// <summary>
        /// 获取是否可以计算Vec。
        /// 选中任意频峰即可获取
        /// </summary>
        public bool CanGetVec
        {
            get
            {
                // Any selected peak enables fitting.
                return 0 < this.selection.Count;
            }
        }

        /// <summary>
        /// 获取是否保存。
        /// 当前有可保存的结果
        /// </summary>
        public bool CanSaveVec
        {
            get
            {
                return 0 < this.modelParams.Count;
            }
        }
        /// <summary>
        /// 获取拟合需要的参数
        /// </summary>
        /// <param name="paramA">参数A</param>
        /// <param name="paramB">参数B</param>
        /// <returns>模型途中的个数</returns>
        private int GetParameters(out float[] paramA, out float[] paramB)
        {
            //判断模型图的个数
            List<string> data = new List<string>();
            // Channels are grouped by the text of TestNumber followed by Direction, and index
            // keeps the first channel position of each group; e.g. three channels where the first
            // two share both values give two groups with index [0, 2].
            List<int> index = new List<int>();
            for (int i = 0; i < this.CurrentDataFile.Tunnels.Count; i++)
            {
                Tunnel temp = currentDataFile.Tunnels[i];
                string f = string.Format("{0}{1}", temp.TestNumber, temp.Direction);

                bool tag = data.Exists((item) => { return item == f; });
                if (false == tag)
                {
                    data.Add(f);
                    index.Add(i);
                }
            }
            int referIndex = data.Count;
            // Each group takes xData.Length floats, so group i starts at i times xData.Length.
            paramA = new float[referIndex * xData.Length];
            paramB = new float[referIndex * xData.Length];
            for (int i = 0; i < referIndex; i++)
            {
                float[][] cache = this.fftDataSet[index[i]];
                // The same text ids as the FFTItmes entries select rows through GetPosition, so
                // with Algorithm 0 paramA gets row 8 and paramB row 9, otherwise rows 6 and 5.
                int amp = GetPosition(MultiLanguage.GetText(574), this.Algorithm);
                int pha = GetPosition(MultiLanguage.GetText(3228), this.Algorithm);
                Array.Copy(cache[amp], 0, paramA, i * xData.Length, this.xData.Length);
                Array.Copy(cache[pha], 0, paramB, i * xData.Length, this.xData.Length);
            }

            // The group count is returned, and CaculateVec uses it as the row count of vec.
            return referIndex;
        }

        /// <summary>
        /// 当前模态参数
        /// </summary>
        ModelParamFileInfo info = null;

        /// <summary>
        /// Fitted mode vectors from CaculateVec, groups times peaks complex values; GetParams reads
        /// them for MAC, MSF, MOV and the Vec entry.
        /// </summary>
        ComplexType[] vec;
        /// <summary>
        /// 返回拟合后的数据
        /// </summary>
        public ModelParamFileInfo GetParams()
        {
            try
            {
                //返回缓存数据
                if (info != null)
                {
                    return info;
                }
                if (info == null)
                {
                info = new ModelParamFileInfo();
                }
                //计算振型坐标
                info.Nm = this.selection.Count;
                // Noo counts distinct TestNumber and Direction pairs, the same grouping
                // GetParameters uses, so it matches the group dimension of vec.
                info.Noo = GetSignalsCountWithoutDuplication();

                // The shared static ModelData.ST counts are set to one input and Noo outputs as a
                // side effect of building the result.
                ModelData.ST.InputTestNodeCount = 1;
                ModelData.ST.OutputTestNodeCount = info.Noo;

                //MAC计算
                double[] mac = null;

                global::Algorithm.Polylscf.DH_MAC(info.Nm, info.Noo, vec, out mac);
                info.Mac = mac;//记录MAC数据

                //MSF计算
                double[] msf = null;
                global::Algorithm.Polylscf.DH_MSF(info.Nm, info.Noo, vec, out msf);
                info.Msf = msf;//记录MSF数据
                #region 计算 SCF和相位

                //找到参考点
                int refId = 0;
                // refId is the position of the first reference channel, or 0 if none is marked.
                for (int i = 0; i < this.currentDataFile.Tunnels.Count; i++)
                {
                    Tunnel t = this.currentDataFile.Tunnels[i];
                    if (t.IsRefer.Value)
                    {
                        refId = i;
                        break;
                    }
                }

                double[] wavefs = new double[this.selection.Count];
                double[] wavems = new double[this.selection.Count];
                // Frequencies and damping are read from ModelParams by selection position, so
                // ModelParams needs one entry per selected peak, as CaculateVec leaves it;
                // otherwise the indexing throws and the catch below returns null.
                for (int i = 0; i < this.selection.Count; i++)
                {
                    wavefs[i] = this.modelParams[i].Frequency;
                    wavems[i] = this.modelParams[i].DampingRatio;
                }
                double[] movetfs = null;
                global::Algorithm.Polylscf.DH_MOV(info.Nm, info.Noo, refId, vec, wavefs, wavems, out movetfs);

                #endregion
                info.Mov = movetfs;//记录MOV

                info.Params.Clear();
                for (int i = 0; i < this.modelParams.Count; i++)
                {
                    ModelParam p = new ModelParam();

                    // New objects numbered from 1 are stored, so later edits to ModelParams items
                    // do not alter the cached result.
                    p.Model = i + 1;
                    p.Frequency = this.modelParams[i].Frequency;
                    p.DampingRatio = this.modelParams[i].DampingRatio;
                    info.Params.Add(p);
                }

               // Wraps vec under a key built from the reference channel; the result is null only
               // when vec is null.
               Dictionary<string,ComplexType[]> data= ConvertToVec(vec);//允许为空

                //重新单独处理  ModeVec

               if (data != null)
               {
                  string[] keys= data.Keys.ToArray();
                   info.Vec = new List<ItemKeyValue>();
                   // Only the first key is used; ConvertToVec creates exactly one.
                   info.Vec.Add(new ItemKeyValue { Key = keys[0], Value = vec });
                   DataFileInfo file = ConvertToDataFile();
                   // Nii and Noo are overwritten with the counts of the converted file, replacing
                   // the grouping count set above.
                   info.Nii = file.InputTestNodeCount;
                   info.Noo = file.OutputTestNodeCount;
                   //把坐标重新转换回去
                   ConvertDataFIle(info, file);
                   //模态振型SCF和相位
                   info.ModeScfcPhase=  ControlHelper.ConvertDetail(file, data, keys);
               }


            }
            catch (Exception ex)
            {
                // Any failure is logged at error level and the cache is reset, so the caller gets
                // null and the next call tries again.
                ObdeVio.Utility.WriteLog(string.Format("GetParams {0}", ex.ToString()), Utility.LogLevel.Error);
                info = null;
                return null;
            }

            return info;

        }

        /// <summary>
        /// 转换为参考点格式
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private Dictionary<string, ComplexType[]> ConvertToVec(ComplexType[] data)
        {
            if (data == null)
            {
                return null;
            }
            // Enumerable.First throws InvalidOperationException when no channel is marked as
            // reference; inside GetParams that exception is caught and turned into a null result.
            var referalTunnels = currentDataFile.Tunnels.First(x => x.IsRefer == true);
            if (referalTunnels == null)
            {
                return null;
            }
            // The key is the reference channel's TestNumber text followed by its DisplayDirection.
            var referalTag = referalTunnels.TestNumber.ToString() + referalTunnels.DisplayDirection;
            var data1 = new Dictionary<string, dcomplex[]>();
               data1.Add(referalTag, data);
               return data1;
        }

        /// <summary>
        /// 记录拟合数据和坐标
        /// </summary>
        /// <param name="modelFile"></param>
        /// <param name="info"></param>
        private void ConvertDataFIle(ModelParamFileInfo modelFile,DataFileInfo info)
        {
            // Nothing is written for a missing or channel-less file, so FitData and Coord keep
            // their previous values.
            if (info == null || info.Tunnels == null || info.Tunnels.Count == 0)
            {
                return;
            }
            modelFile .FitData=  new List<string>();
            modelFile.Coord = new List<int>();
            // FitData and Coord are parallel lists in channel order; Coordinate.Value throws
            // InvalidOperationException if a channel has no coordinate.
            foreach (Tunnel t in info.Tunnels)
            {
                modelFile.FitData.Add(t.OutputTestNumber.ToString() + t.DisplayOutputDirection);
                modelFile.Coord.Add(t.Coordinate.Value);
            }
        }
        /// <summary>
        /// Builds a cloned file whose channels are each converted against the first reference
        /// channel. Every channel is kept except reference channels after the first: for channels
        /// [reference A, B, reference C] the result holds converted A and B. The clone receives the
        /// new channel list.
        /// </summary>
        private DataFileInfo ConvertToDataFile()
        {
            if (currentDataFile == null)
            {
                return null;
            }
            var referalTunnels = currentDataFile.Tunnels.First(x => x.IsRefer == true);
            var oldtunel = new ObservableCollection<Tunnel>();
            bool hasRefer = false;
            foreach (var t in currentDataFile.Tunnels)
            {
                if (t.IsRefer == false || hasRefer == false)
                {
                    oldtunel.Add(ControlHelper.ConvertToTunnel(referalTunnels, t, 0));

                    if (hasRefer == false && t.IsRefer == true)
                    {
                        hasRefer = true;
                    }
                }
            }
            DataFileInfo dataFile = currentDataFile.Clone() as DataFileInfo;
            dataFile.Tunnels = oldtunel;
            return dataFile;
        }

        /// <summary>
        /// 获取不重复的信号个数
        /// </summary>
        /// <returns></returns>
        private int GetSignalsCountWithoutDuplication()
        {
            // Uses the same grouping as GetParameters, so the count equals the group count it
            // returns.
            List<string> data = new List<string>();
            bool tag;
            foreach (Tunnel t in this.currentDataFile.Tunnels)
            {
                string f = string.Format("{0}{1}", t.TestNumber, t.Direction);
                tag = data.Exists((item) => { return item == f; });
                if (false == tag)
                {
                    data.Add(f);
                }
            }
            return data.Count;
        }

        /// <summary>
        /// 获取频峰节点的选择
        /// </summary>
        public ObservableCollection<SelectedFreqNode> Selection
        {
            get
            {
                return this.selection;
            }
        }

        /// <summary>
        /// 选择的节点索引改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNotifyCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Selection IDs are kept 1-based in collection order after every add, remove or move.
            for (int i = 0; i < this.selection.Count; i++)
            {
                this.selection[i].ID = i + 1;
            }
            // Any selection change makes fitted parameters stale, so they are cleared and
            // CanSaveVec turns false.
            if (modelParams.Count != 0)
            {
                modelParams.Clear();
            }
            OnPropertyChanged("CanGetVec");
        }

        #endregion

        /// <summary>
        /// 获取模态参数
        /// </summary>
        public ObservableCollection<ModelParam> ModelParams
        {
            get
            {
                return this.modelParams;
            }
        }

        /// <summary>
        /// 模态参数改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnModelParamsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Model numbers follow collection position, so a removal renumbers the remaining
            // items.
            for (int i = 0; i < this.modelParams.Count; i++)
            {
                this.modelParams[i].Model = i + 1;
            }
            OnPropertyChanged("CanSaveVec");
        }

        public double GetXData(int index)
        {
            // Returns 0 before any spectrum exists; an index outside xData throws.
            if (this.xData != null)
            {
                return this.xData[index];
            }  
            return 0;
        }    
    }
}
