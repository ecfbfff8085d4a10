/*
 * Shows a stabilization chart for the selected measured data file, runs an external identification
 * program on it, and lets the user pick modes, compute mode shapes and save them to a parameter
 * file. Setting CurrentDataFile after the control is loaded, or the Loaded event, shows the wait
 * overlay and calls LoadData. LoadData compares a cached StabData snapshot with the shared
 * ModelData.ST settings and recalculates only when they differ. CalPolyScf runs on a background
 * delegate: it writes the inputs to temp files, runs the executable, reads its result file into
 * the freq/damp/stableStatus/pole fields, and then hands control to SetCalResult on the UI thread.
 * Chart clicks add or remove entries in ModeCollection; btnVibration_Click then runs PolylScfc
 * over those poles, which fills the ModelData.ST result dictionaries. ModeParam is a copy of
 * ModeCollection taken at that point, and the save and export handlers read from it.
 */
using Algorithm;
using ZalneBex;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Display;
using MSOffice;
using ViewControl;

namespace ModalAnalysis
{
    public partial class StabileImageView : UserControl, IStyleParamter, IDisposable
    {
        /// <summary>
        /// Upper bound accepted by nbOrderUplimit_KeyDown for the order upper limit, and shown in
        /// its error tooltip.
        /// </summary>
        private double OrderMax = 75;
        /// <summary>
        /// Set to true once mode shapes are computed, and cleared on save or in
        /// BeforeSelectionChanged; BeforeSelectionChanged uses it to decide whether to prompt for
        /// saving.
        /// </summary>
        private bool isChanged = false;
        /// <summary>
        /// 循环求解返回状态
        /// 0 求解成功
        /// 1 运行失败
        /// 12 用于Trap找不到vs命令行时传出的状态值
        /// 20 自由度小于0特殊处理
        /// </summary>
        private int flag = -1;
        /// <summary>
        /// stableStatus, freq and damp are parallel arrays filled from the result file and indexed
        /// by chart point index. That same index is passed back by the chart callbacks and stored
        /// as ModeEntity.SourceIndex.
        /// </summary>
        private int[] stableStatus;
        private double[] freq;
        private double[] damp;
        /// <summary>
        /// Poles are read by PolylScfc through each selected mode's SourceIndex; part is only
        /// stored.
        /// </summary>
        private dcomplex[] part;
        private dcomplex[] pole;
        /// <summary>
        /// inputCount holds the smaller and outputCount the larger of the input and output node
        /// counts, as chosen in CalPolyScf. OrderUplimit * inputCount gives the row width of the
        /// chart.
        /// </summary>
        private int inputCount;
        private int outputCount;
        /// <summary>
        /// Modes picked on the chart, kept sorted by frequency with a 1-based ModeIndex. ModeParam
        /// holds clones taken when shapes are computed, and saving and exporting read from it.
        /// </summary>
        private List<ModeEntity> ModeCollection;
        private List<ModeEntity> ModeParam;
        /// <summary>
        /// Built lazily from VecData when it is null or empty, and reset to null whenever shapes
        /// are recomputed or cleared. It holds one block of Tunnels.Count entries per mode.
        /// </summary>
        private List<ModeScfcPhase> ModeScfcPhaseList;      //使用留数和向量转换得到新的参数
        /// <summary>
        /// Snapshot of the ModelData.ST settings used by the last calculation; LoadData compares
        /// against it so it can skip a recalculation.
        /// </summary>
        private StabData validataionData;

        /// <summary>
        /// 当前选中的实测数据
        /// </summary>
        private DataFileInfo currentDataFile;
        /// <summary>
        /// The reload runs only once the control is loaded; before that, the Loaded handler does
        /// the same work.
        /// </summary>
        public DataFileInfo CurrentDataFile
        {
            get { return currentDataFile; }
            set
            {
                currentDataFile = value;
                if (IsLoaded)
                {
                    VisibleContent();
                    LoadData();
                }
            }
        }

        public StabileImageView()
        {
            this.InitializeComponent();

            // Reports that no computed shape result exists yet. The same event is raised with true
            // after shapes are computed, and with false when all modes are cleared.
            ModelEvent.ST.FireCalStatusChangedEvent(false);
            this.Loaded += (s, e) =>
                {
                    // The selection handler is registered on every Loaded event, and then the
                    // current file, if any, is loaded the same way the property setter does it.
                    this.dgTestInfo.AddSelectionEvent(dgTestInfo_SelectionChanged);
                    if (this.CurrentDataFile != null)
                    {
                        VisibleContent();
                        LoadData();
                    }
                };
        }

        /// <summary>
        /// 隐藏等待
        /// </summary>
        /// <param name="btnEnable"></param>
        private void HiddenContent(bool btnEnable)
        {
            // Counterpart of VisibleContent: it re-enables chart interaction and hides both
            // loading overlays. It is called on the UI thread from SetCalResult.
            stabControl.EnableOperator = true;
            ccLoading1.Visibility = System.Windows.Visibility.Collapsed;
            ccLoading2.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 显示等待
        /// </summary>
        private void VisibleContent()
        {
            // Dispatcher.Invoke lets this run from any thread and waits until the overlay is
            // shown.
            Dispatcher.Invoke(new System.Action(() =>
                {
                    stabControl.EnableOperator = false;
                    ccLoading1.Visibility = System.Windows.Visibility.Visible;
                    ccLoading2.Visibility = System.Windows.Visibility.Visible;
                }));
        }

        /// <summary>
        /// Rebuilds the chart curves from the selected tunnels, or from the first tunnel when
        /// nothing is selected, over the current data window. Example: StartIndex 10 and EndIndex 4
        /// give pointCount 7 and startIndex 4, so reversed bounds still read the same range.
        /// </summary>
        private void dgTestInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SigList signals = new SigList();
            float[] real;
            float[] imag;
            long pointCount = Math.Abs(ModelData.ST.Dataposition.StartIndex - ModelData.ST.Dataposition.EndIndex) + 1;
            long startIndex = Math.Min(ModelData.ST.Dataposition.StartIndex, ModelData.ST.Dataposition.EndIndex);
            if (this.dgTestInfo.SelectItems != null && this.dgTestInfo.SelectItems.Count > 0)
            {
                // The first tunnel's IsFromDataFile decides for every tunnel: either samples are
                // loaded from the file at the window's block index, or the signal is built
                // directly from the data position.
                if (currentDataFile.Tunnels[0].IsFromDataFile)
                {
                    foreach (Tunnel t in this.dgTestInfo.SelectItems)
                    {
                        DataFile.LoadData(CurrentDataFile.Path,t , ModelData.ST.Dataposition.BlockIndex, startIndex, pointCount, out real, out imag,true);
                        signals.Add(t.ToSignal(real,imag));
                    }
                }
                else
                {
                    foreach (Tunnel t in this.dgTestInfo.SelectItems)
                    {
                        signals.Add(t.ToSignal(ModelData.ST.Dataposition));
                    }
                }
            }
            else
            {
                if (this.dgTestInfo.Items.Count > 0)
                {
                    if (currentDataFile.Tunnels[0].IsFromDataFile)
                    {
                        DataFile.LoadData(CurrentDataFile.Path,this.dgTestInfo.Items[0] as Tunnel , ModelData.ST.Dataposition.BlockIndex, startIndex, pointCount, out real, out imag, true);
                        signals.Add((this.dgTestInfo.Items[0] as Tunnel).ToSignal(real, imag));
                    }
                    else
                    {
                        signals.Add((this.dgTestInfo.Items[0] as Tunnel).ToSignal(ModelData.ST.Dataposition));
                    }
                   
                }
            }


            // The MIF and sum overlays depend on the same data window, so they are recomputed
            // after the curves change, but only if their checkboxes are checked.
            this.stabControl.AddLine(signals.ToArray());
            if (this.chkMif.IsChecked == true)
            {
                this.chkMif_Checked(null, null);
            }
            if (this.chkSum.IsChecked == true)
            {
                this.chkSum_Checked(null, null);
            }
        }
        #region 客户端设置到窗口

        /// <summary>
        /// 使用数据初始化窗口
        /// </summary>
        private void LoadData()
        {
            // Resets the result flag, wires the chart's hover and click callbacks to SetFreqInfo
            // and ModeStatusChanged, and binds the tunnel list of the current file.
            this.flag = -1;
            this.nbOrderUplimit.Value = ModelData.ST.OrderUplimit;
            this.stabControl.DoMouseIn = SetFreqInfo;
            this.stabControl.DoMouseDown = ModeStatusChanged;
            this.dgTestInfo.ItemsSource = CurrentDataFile.Tunnels;

            // A recalculation happens only when the settings differ from the snapshot. Otherwise
            // flag 100 makes SetCalResult leave the chart as it is and just hide the wait overlay.
            if (!validataionData.Compare(ModelData.ST))
            {
                this.validataionData.Copy(ModelData.ST);
                this.ClearData();
                // Passing null arguments is acceptable because the handler reads neither the
                // sender nor the event args.
                this.dgTestInfo_SelectionChanged(null, null);
                CalPolyScf();
            }
            else
            {
                this.flag = 100;
                SetCalResult(null);
            }
        }

        /// <summary>
        /// 清空窗口数据
        /// </summary>
        private void ClearData()
        {
            // The lists are reused if they already exist. ItemsSource is detached and reassigned
            // afterwards because List<T> raises no change notifications.
            this.dgMeasureInfo.ItemsSource = null;
            this.dgModelParam.ItemsSource = null;
            if (this.ModeCollection == null)
            {
                this.ModeCollection = new List<ModeEntity>();
                this.ModeParam = new List<ModeEntity>();
            }
            else
            {
                this.ModeCollection.Clear();
                this.ModeParam.Clear();
            }
            // Index -1 resets the info fields to "--".
            this.SetFreqInfo(-1);
            this.dgMeasureInfo.ItemsSource = this.ModeCollection;
            this.dgModelParam.ItemsSource = this.ModeParam;
        }

        /// <summary>
        /// 显示稳定图中选中的频率、阻尼等信息
        /// </summary>
        /// <param name="index">设置不显示频率是传-1</param>
        private void SetFreqInfo(int index)
        {
            int columnCount = ModelData.ST.OrderCount;
            int rowCount = ModelData.ST.InputTestNodeCount;
            // A valid index shows that point's values. A value of -1, or any index past the
            // frequency array, shows "--".
            if (index >= 0 && index < this.freq.Length)
            {
                this.tbFreq.Text = ObdeVio.ExtFun.ToString(this.freq[index], 3, "f");
                this.tbDump.Text = ObdeVio.ExtFun.ToString(this.damp[index], 3, "f") + "%";
                // Order = OrderCount + index / (OrderUplimit * inputCount), using integer
                // division. Example: OrderCount 10, OrderUplimit 40 and inputCount 2 give a row
                // width of 80, so index 165 falls on order 10 + 2 = 12.
                this.tbOrder.Text = (ModelData.ST.OrderCount + index / (ModelData.ST.OrderUplimit * inputCount)).ToString();
                this.tbType.Text = this.stabControl.ConvertToStatus(this.stableStatus[index]);
            }
            else
            {
                this.tbFreq.Text = "--";
                this.tbDump.Text = "--";
                this.tbOrder.Text = "--";
                this.tbType.Text = "--";
            }
        }

        /// <summary>
        /// 当前模态情况发生变化，包括选中取消频率
        /// </summary>
        /// <param name="index">模态索引</param>
        /// <param name="isAdd">true 新增 false 取消</param>
        private void ModeStatusChanged(int index, bool isAdd)
        {
            // Adding builds an entry from the parallel arrays and keeps the chart index in
            // SourceIndex, so a later removal matches on that index. Example: adding 12.5 Hz
            // between modes at 10 Hz and 20 Hz re-sorts the list and renumbers it so 12.5 Hz
            // becomes mode 2.
            if (isAdd)
            {
                ModeEntity entity = new ModeEntity();
                entity.ModeFreq = this.freq[index];
                entity.ModeDump = this.damp[index];
                entity.ModeIndex = this.ModeCollection.Count + 1;
                entity.ModeType = stabControl.ConvertToStatus(this.stableStatus[index]);
                entity.SourceIndex = index;

                ModeCollection.Add(entity);
                // OrderBy produces a new list instance, which is why the grid is rebound below
                // instead of being refreshed.
                ModeCollection = ModeCollection.OrderBy(F => F.ModeFreq).ToList();
            }
            else
            {
                ModeCollection.RemoveAll(F => F.SourceIndex == index);
            }
            for (int i = 0; i < this.ModeCollection.Count; i++)
            {
                this.ModeCollection[i].ModeIndex = i + 1;
            }

            this.SetFreqInfo(index);
            this.dgMeasureInfo.ItemsSource = null;
            this.dgMeasureInfo.ItemsSource = this.ModeCollection;
            // Updates the delete, shape and save buttons from the new mode count.
            ButtonEnable(ButtonStatus.Del);
        }

        #endregion

        #region 外部参数改变
        /// <summary>
        /// Forwards style settings to the stabilization chart.
        /// </summary>
        public void ParamChange(StyleParamter styleParam)
        {
            this.stabControl.SetStyleParamter(styleParam);
        }

        //解决客户端关闭菜单 控件背景色为透明的问题 重复设置样式参数 重载控件区
        public void RefreshParam()
        {
            this.stabControl.GetChat().ReSetStyleParam();
        }
        #endregion

        #region PolyScf计算
        /// <summary>
        /// 进行Polyscfc计算
        /// </summary>
        private void CalPolyScf()
        {
            // Shows the overlay and resets the flag, then runs the calculation through
            // Action.BeginInvoke with SetCalResult as the completion callback, so the UI thread is
            // not blocked.
            VisibleContent();
            this.flag = -1;
            Action acPolyScf = new Action(() =>
                {
                    // Refreshes the shared measured data for the selected range before any of
                    // ModelData.ST below is read.
                    GetCalData();
                    #region 数据转换为int数组
                    // If any required input is missing or zero, the chart is cleared with the flag
                    // still at -1. The completion callback then calls SetCalResult a second time.
                    if (ModelData.ST.SourceXData == null ||
                        ModelData.ST.InputTestNodeCount == 0 ||
                        ModelData.ST.OutputTestNodeCount == 0 ||
                        ModelData.ST.OrderUplimit == 0 ||
                        ModelData.ST.OrderCount == 0)
                    {
                        SetCalResult(null);
                        return;
                    }
                    // The smaller count becomes inputCount. Example: 4 inputs and 2 outputs give
                    // inputCount 2 and outputCount 4.
                    if (ModelData.ST.InputTestNodeCount > ModelData.ST.OutputTestNodeCount)
                    {
                        inputCount = ModelData.ST.OutputTestNodeCount;
                        outputCount = ModelData.ST.InputTestNodeCount;
                    }
                    else
                    {
                        inputCount = ModelData.ST.InputTestNodeCount;
                        outputCount = ModelData.ST.OutputTestNodeCount;
                    }
                    // CallData copies only the first three entries of this array. Example:
                    // OrderCount 10 and OrderUplimit 40 give 31 total orders and 40 * inputCount
                    // chart rows.
                    int[] parameter = new int[]{
                    inputCount,//输入通道个数
					outputCount,//输出通道个数
					ModelData.ST.SourceXData.Length,//频率点数
					3,//方程求解的最小错阶数
					4,//方程求解的最大错阶数
					ModelData.ST.OrderUplimit - ModelData.ST.OrderCount + 1,//求解的总错阶数
					ModelData.ST.OrderUplimit * inputCount//稳定图的行数（单侧错阶数×输入个数）
                };

                    int[] orderInfo = new int[]{
                    ModelData.ST.OrderCount,//求解的下界错阶数
					ModelData.ST.OrderUplimit,//求解的上界错阶数
					1//基本频率增量
                };
                    // The order of this array matters: CallData places these four values in slots
                    // 6 to 9 of the parameter file.
                    double[] error = new double[] { 
                        ModelData.ST.ValidationMaxDump,
                        ModelData.ST.ValidationFreq, 
                        ModelData.ST.ValidationDump, 
                        ModelData.ST.ValidationGene
                    };
                    #endregion
                    CallData(parameter, orderInfo, error);
                    #region 数据赋值
                    // After the external run, the frequency axis and data window that the result
                    // belongs to are recorded for later shape and plot use.
                    ModelData.ST.SourceXDataShap = null;
                    ModelData.ST.SourceXDataShap = ModelData.ST.SourceXData;
                    ModelData.ST.CalDataPosition = ModelData.ST.Dataposition;
                    #endregion
                });

            acPolyScf.BeginInvoke(SetCalResult, null);
        }

        /// <summary>
        /// 计算时需要的实测数据，包括数据筛选位置
        /// </summary>
        private void GetCalData()
        {
            // This runs on the worker thread, so the frequency range and point count labels are
            // updated through Dispatcher.BeginInvoke without waiting for them.
            ControlHelper.GetSelectRangeData(this.CurrentDataFile);
            this.Dispatcher.BeginInvoke(() =>
                {
                    if (ModelData.ST.SourceXData != null && ModelData.ST.SourceXData.Length > 0)
                    {
                        this.tbFreqStart.Text = ObdeVio.ExtFun.ToString(ModelData.ST.SourceXData[0], 3, "f");
                        this.tbFreqEnd.Text = ObdeVio.ExtFun.ToString(ModelData.ST.SourceXData[ModelData.ST.SourceXData.Length - 1], 3, "f");
                        this.tbLintCount.Text = ModelData.ST.SourceXData.Length.ToString();
                    }
                    else
                    {
                        this.tbFreqStart.Text = "0";
                        this.tbFreqEnd.Text = "0";
                        this.tbLintCount.Text = "0";
                    }
                });
        }


        /// <summary>
        /// 调用算法数据所需的数据
        /// </summary>
        /// <param name="a"></param>
        /// <param name="orderInfo"></param>
        /// <param name="error"></param>
        private void CallData(int[] a, int[] orderInfo, double[] error)
        {
            // Writes x, y and a 10-slot parameter vector to temp files. The vector layout is
            // channel counts and point count, then order lower bound, upper bound and increment,
            // then four tolerances. Example: {2,4,512} and {10,40,1} give p =
            // {2,4,512,10,40,1,e0,e1,e2,e3}, with the ints widened to double by Array.Copy.
            FullData("Pm_x-Data.dHat", ModelData.ST.SourceXData);
            FullData("Pm_y-Data.dHat", ModelData.ST.SourceYData);
            double[] p = new double[10];

            Array.Copy(a, p, 3);
            Array.Copy(orderInfo, 0, p, 3, 3);
            Array.Copy(error, 0, p, 6, 4);
            FullData("Pm_p-Data.dHat", p);


            CallExternDeal();
        }

        /// <summary>
        /// 调用计算算法辨识程序
        /// </summary>
        private void CallExternDeal()
        {
            // The executable lives in the application base directory and its result is read from
            // the temp directory. If the executable is missing, the method returns and the flag
            // stays at -1.
            string appPath = System.IO.Path.Combine(ObdeVio.Utility.BaseDir, "DHPMC.exe");
            string resultPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Pm_r-Data.dHat");

            if (!File.Exists(appPath)) return;

            // Removes the previous result first, so a run that writes no file cannot be mistaken
            // for a fresh result.
            DeleteFile(resultPath);

            ObdeVio.Utility.RunProgramme(appPath);
            if (File.Exists(resultPath))
            {
                GetDataFromResult(resultPath);
            }
        }

        /// <summary>
        /// 向文件写内容
        /// </summary>
        /// <param name="fileName">文件名称</param>
        /// <param name="data">数据内容</param>
        private void FullData(string fileName, object data)
        {
            // Each input file is placed in the temp directory and replaced before binary
            // serialization.
            fileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), fileName);
            DeleteFile(fileName);
            ObdeVio.Utility.BinarySerialize(fileName, data);
        }

        /// <summary>
        /// 获取处理内容
        /// </summary>
        /// <param name="path">文件路径</param>
        private void GetDataFromResult(string path)
        {
            try
            {
                // A PolyMaxResult copies its flag and arrays into the fields. Any other content
                // sets flag 0 with null arrays. An exception is only logged and leaves the fields
                // as they were.
                object result = ObdeVio.Utility.BinaryDeserialize(path);
                if (result != null && result is PolyMaxResult)
                {
                    PolyMaxResult data = (PolyMaxResult)result;
                    this.flag = data.Flag;
                    this.stableStatus = data.Stable;
                    this.freq = data.Freq;
                    this.damp = data.Damp;
                    this.part = data.Part;
                    this.pole = data.Pole;
                }
                else
                {
                    this.flag = 0;
                    this.stableStatus = null;
                    this.freq = null;
                    this.damp = null;
                    this.part = null;
                    this.pole = null;
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(string.Format("GetDataFromResult Failed\t{0}\r\n{1}", ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileName"></param>
        private void DeleteFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        /// <summary>
        /// 重新设置计算结果后的界面
        /// </summary>
        /// <param name="o"></param>
        private void SetCalResult(object o)
        {
            // Serves both as the BeginInvoke callback and as a direct call with null; o is not
            // read. Flag 0 sends the results to the chart with a row width of OrderUplimit *
            // inputCount, and any other value below 100 clears the chart. At 100 or above the
            // chart keeps its content; in every case the chart is redrawn and the overlay hidden.
            this.Dispatcher.Invoke(() =>
            {
                if (this.flag == 0)
                {
                    this.stabControl.SetCalResult(freq, stableStatus, ModelData.ST.OrderUplimit * inputCount);
                }
                else
                {
                    if (this.flag < 100)
                    {
                        this.stabControl.SetCalResult(null, null, 0);
                    }
                    else
                    {
                        if (this.flag <= 10 && this.flag >= -20)
                        {
                            this.stabControl.SetCalResult(null, null, 0);
                            DHMsgBox.Show(19534, DHMsgBoxIcon.Error, null, false);
                        }
                    }
                }
                this.stabControl.Invalidate();
                HiddenContent(flag > 10 || flag < -20);
            });
        }

        /// <summary>
        /// Polyscf获取结果
        /// </summary>
        private void PolylScfc()
        {
            // Clears the shared result dictionaries and then builds nToa as {outputs per input,
            // frequency points, selected mode count}. The frequencies and poles come from each
            // selected mode's SourceIndex. Example: 6 outputs and 2 inputs give nToa[0] = 3.
            InitDataContent();
            int flag = -1;

            int rowIndex = ModelData.ST.InputTestNodeCount;


            int[] nToa = new int[3];
            nToa[0] = outputCount / inputCount;//NType
            nToa[1] = ModelData.ST.SourceXData.Length;//频率点数
            nToa[2] = this.ModeCollection.Count;
            double[] freqList = new double[ModeCollection.Count];
            int selectCount = ModeCollection.Count;
            dcomplex[] vecList = new dcomplex[ModeCollection.Count];
            for (int i = 0; i < vecList.Length; i++)
            {
                freqList[i] = this.freq[ModeCollection[i].SourceIndex];
                vecList[i] = this.pole[ModeCollection[i].SourceIndex];
            }
            double[] FreqData = ModelData.ST.SourceXData;
            double[] ModalK;
            double[] ModalM;
            dcomplex[] d = null;
            dcomplex[] Phi = null;

            string[] keys = ModelData.ST.SourceOutputData.Keys.ToArray();
            int refNo = 0;

            // outputCount differs from OutputTestNodeCount only when CalPolyScf swapped the counts
            // because inputs outnumbered outputs. In that case nToa[0] stays fixed for every key.
            if (this.outputCount != ModelData.ST.OutputTestNodeCount)
            {
                //跳频实测数据
                for (int i = 0; i < keys.Length; i++)
                {
                    refNo = GetRefNo();
                    dcomplex[] data = ModelData.ST.SourceOutputData[keys[i]];
                    // The method selected in ModelData.ST picks which of the two shape routines
                    // runs; both take and return the same arguments.
                    if (ModelData.ST.ModelST.SelectedRecognizeMethod.Method == ModalID.OPPolyLSCF)//有阻尼
                    {
                        Polylscf.DH_CALCSHAPEBANPU(nToa, data, FreqData, vecList, freqList, ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData.NormWary, refNo, ref flag, out d, out ModalK, out ModalM, out Phi);
                    }
                    else
                    {
                        Polylscf.DH_CALCSHAPE(nToa, data, FreqData, vecList, freqList, ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData.NormWary, refNo, ref flag, out d, out ModalK, out ModalM, out Phi);
                    }
                    // Only a zero flag from the shape routine stores results. Keys come from the
                    // source dictionary and the targets were cleared beforehand, so Dictionary.Add
                    // never meets a duplicate key.
                    if (flag == 0)
                    {
                        #region 取值

                        double[] SAC = null;
                        Polylscf.DH_FRFSAC(nToa[0], nToa[1], data, Phi, out SAC);

                        ModelData.ST.FitData.Add(keys[i], Phi);
                        ModelData.ST.VecData.Add(keys[i], d);
                        ModelData.ST.ModalKData.Add(keys[i], ModalM);
                        ModelData.ST.ModalMData.Add(keys[i], ModalK);
                        ModelData.ST.SAC.Add(keys[i], SAC);
                        #endregion
                    }
                    data = null;
                }
            }
            else
            {
                foreach (string key in ModelData.ST.SourceOutputData.Keys)
                {
                    refNo = GetRefNo();
                    // nToa[0] is recomputed for each key as data length / point count, and is -1
                    // for null data. Example: 1024 values over 512 points give 2. A value of zero
                    // or less shows a warning and stops the loop.
                    nToa[0] = ModelData.ST.SourceOutputData[key] == null ? -1 : ModelData.ST.SourceOutputData[key].Length / nToa[1];
                    if (nToa[0] <= 0)
                    {
                        DHMsgBox.ShowDialog(4852, DHMsgBoxIcon.Warning, false);
                        break;
                    }
                    if (ModelData.ST.ModelST.SelectedRecognizeMethod.Method == ModalID.OPPolyLSCF)//有阻尼
                    {
                        Polylscf.DH_CALCSHAPEBANPU(nToa, ModelData.ST.SourceOutputData[key], FreqData, vecList, freqList, ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData.NormWary, refNo, ref flag, out d, out ModalK, out ModalM, out Phi);
                    }
                    else
                    {
                        Polylscf.DH_CALCSHAPE(nToa, ModelData.ST.SourceOutputData[key], FreqData, vecList, freqList, ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData.NormWary, refNo, ref flag, out d, out ModalK, out ModalM, out Phi);
                    }
                    if (flag == 0)
                    {
                        #region 取值
                        double[] SAC = null;

                        Polylscf.DH_FRFSAC(nToa[0], nToa[1], ModelData.ST.SourceOutputData[key], Phi, out SAC);

                        ModelData.ST.FitData.Add(key, Phi);
                        ModelData.ST.VecData.Add(key, d);
                        ModelData.ST.ModalKData.Add(key, ModalM);
                        ModelData.ST.ModalMData.Add(key, ModalK);
                        ModelData.ST.SAC.Add(key, SAC);
                        #endregion
                    }
                }
            }
            // Records how many modes the stored shapes contain; the frequency axis for shapes
            // falls back to the source axis if it was never set.
            ModelData.ST.ModeTopPointCount = nToa[2];
            if (ModelData.ST.SourceXDataShap == null)
            {
                ModelData.ST.SourceXDataShap = ModelData.ST.SourceXData;
            }
        }

        /// <summary>
        /// 当前的参考通道
        /// </summary>
        private int GetRefNo()
        {
            // Returns the index of the last tunnel flagged IsRefer, or 0 if no tunnel is flagged.
            // Example: with tunnels 1 and 3 flagged, the result is 3.
            int refNo = 0;
            //参考点之前的触发点
            for (int i = 0; i < currentDataFile.Tunnels.Count; i++)
            {
                if (currentDataFile.Tunnels[i].IsRefer == true)
                {
                    refNo = i;
                }
            }
            return refNo;
        }

        /// <summary>
        /// 初始化计算结果集合
        /// </summary>
        private void InitDataContent()
        {
            // The five dictionaries are always created or cleared together, so a null VecData is
            // taken to mean that all of them are unset.
            if (ModelData.ST.VecData == null)
            {
                ModelData.ST.FitData = new Dictionary<string, dcomplex[]>();
                ModelData.ST.VecData = new Dictionary<string, dcomplex[]>();
                ModelData.ST.ModalKData = new Dictionary<string, double[]>();
                ModelData.ST.ModalMData = new Dictionary<string, double[]>();
                ModelData.ST.SAC = new Dictionary<string, double[]>();
            }
            else
            {
                ModelData.ST.FitData.Clear();
                ModelData.ST.VecData.Clear();
                ModelData.ST.ModalKData.Clear();
                ModelData.ST.ModalMData.Clear();
                ModelData.ST.SAC.Clear();
            }
        }
        #endregion

        #region 辨识文件内容
        /// <summary>
        /// 监听参数文件是否辨识成功
        /// </summary>
        private ModelParamFileInfo Identify(bool isOverwrite, string fileName, out ModelParamFileInfo param)
        {
            // When appending, the existing file is loaded and its modes come first, followed by
            // ModeParam; when overwriting, only ModeParam is used. Example: 3 modes in the file
            // plus 2 selected give 5 entries, with indices 0 to 2 from the file and 3 to 4 from
            // ModeParam. Returns null if identification fails, and hands the loaded file back
            // through param for merging.
            ModelParamFileInfo newModalParamFile = new ModelParamFileInfo();
            int noi = this.inputCount;
            int[] NToa = new int[3];
            NToa[0] = this.outputCount;
            NToa[1] = ModelData.ST.SourceXData.Length;
            param = null;
            int pmcount = this.ModeParam.Count;
            if (!isOverwrite)
            {
                param = ModelParamFile.Load(fileName);
                pmcount += param.Params.Count;
            }
            NToa[2] = pmcount;
            double[] freq = new double[pmcount];
            double[] damp = new double[pmcount];
            int index;
            if (param != null)
            {
                for (index = 0; index < param.Params.Count; index++)
                {
                    freq[index] = param.Params[index].Frequency;
                    damp[index] = param.Params[index].DampingRatio;
                }
                for (int i = 0; i < this.ModeParam.Count && index < damp.Length; i++, index++)
                {
                    freq[index] = this.ModeParam[i].ModeFreq;

                    damp[index] = this.ModeParam[i].ModeDump;
                }
            }
            else
            {
                for (index = 0; index < damp.Length; index++)
                {
                    freq[index] = this.ModeParam[index].ModeFreq;

                    damp[index] = this.ModeParam[index].ModeDump;
                }
            }
            //参数文件内的振型复制到模态集中
            dcomplex[][] d1 = param != null && param.Vec != null ? param.Vec.Select(i => i.Value).ToArray() : null;
            // Mode-shape vectors follow the same order as the frequencies: vectors from the file
            // first, then the current VecData, cut to modes * outputs entries.
            dcomplex[] vec = CombinVec(d1, ModelData.ST.VecData.Values.ToArray(), NToa[2], NToa[0]);
            bool flag = MAGlobal.ST.IdentifyByPOLYLSCF2(newModalParamFile, noi, NToa, vec, freq, damp);
            newModalParamFile.Noo = ModelData.ST.OutputTestNodeCount;
            newModalParamFile.Nii = ModelData.ST.InputTestNodeCount;
            if (!flag)
            {
                return null;
            }

            return newModalParamFile;
        }

        //[][][][][]  ->  [][][]
        private dcomplex[] CombinVec(dcomplex[][] paramVec, dcomplex[][] modeVec, int nm, int noo)
        {
            // Fills modes * outputs slots, first from paramVec and then from modeVec; any unfilled
            // slots keep the default dcomplex. Example: nm 5 and noo 4 give 20 slots; a 12-entry
            // file vector fills 0 to 11, and a 12-entry current vector contributes only 8 entries.
            int tocount = nm * noo;
            dcomplex[] combinVec = new dcomplex[tocount];
            if (combinVec.Length > 0)
            {
                int index = CombinArray(paramVec, combinVec, 0, tocount);
                if (index < tocount)
                {
                    CombinArray(modeVec, combinVec, index, tocount);
                }
            }

            return combinVec;
        }

        /// <summary>
        /// Copies arrays one after another into desData starting at startIndex, truncating the last
        /// one at count, and returns the next free index. Null input returns startIndex unchanged.
        /// </summary>
        private int CombinArray(dcomplex[][] data, dcomplex[] desData, int startIndex, int count)
        {
            if (data == null || desData == null)
            {
                return startIndex;
            }
            foreach (dcomplex[] d in data)
            {
                if(startIndex >= count)
                {
                    break;
                }
                if (startIndex <= count - d.Length)
                {
                    Array.Copy(d, 0, desData, startIndex, d.Length);
                    startIndex += d.Length;
                }
                else if (startIndex > count - d.Length)
                {
                    Array.Copy(d, 0, desData, startIndex, count - startIndex);
                    startIndex = count;
                }
            }

            return startIndex;
        }
        #endregion

        #region 按钮点击事件

        /// <summary>
        /// 保存模态参数文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnParamSave_Click(object sender, RoutedEventArgs e)
        {
            string fn = null;
            // The save dialog reports whether the file is being overwritten; a null file name
            // means the user cancelled.
            bool isOverwrite = WpfUtil.SaveFile(4814, System.IO.Path.Combine(MAGlobal.ST.ProjectPath, ObdeVio.MultiLanguage.GetText(4438)), ref fn);
            if (fn == null) return;
            ModelParamFileInfo modalTable;
            ModelParamFileInfo newParam = this.Identify(isOverwrite, fn, out modalTable);
            if (newParam == null)
            {
                DHMsgBox.ShowDialog(19043, DHMsgBoxIcon.Warning, false);
                return;
            }
            // Column keys, vectors and coordinates are always rebuilt from the current results,
            // never taken from the identified object.
            if (newParam.FitData == null)
            {
                newParam.FitData = new List<string>();
                newParam.Vec = new List<ItemKeyValue>();
                newParam.Coord = new List<int>();
            }
            else
            {
                newParam.FitData.Clear();
                newParam.Vec.Clear();
                newParam.Coord.Clear();
            }
            ModalMethod method = this.CurrentDataFile.ModelExperimentMethod;
            // isSweep holds the negation of ControlHelper.IsSweep. When it is false, rows are
            // matched by output number plus direction and columns by input; when it is true, the
            // roles are reversed.
            bool isSweep = !ControlHelper.IsSweep(method, this.CurrentDataFile.InputTestNodeCount, this.CurrentDataFile.OutputTestNodeCount);
            foreach (string key in ModelData.ST.FitData.Keys)
            {
                int rowCount = ModelData.ST.OutputSerial.ContainsKey(key) ? ModelData.ST.OutputSerial[key].Length : outputCount;
                // Fitted data holds rowCount blocks of equal length. Example: 600 values over 3
                // rows give nkm = 200.
                int nkm = ModelData.ST.FitData[key].Length / rowCount;

                Tunnel[] tuns = this.CurrentDataFile.Tunnels.Where(f =>
                {
                    string rowValue;
                    if (!isSweep)
                    {
                        int id = f.OutputTestNumber;
                        rowValue = id.ToString() + f.DisplayOutputDirection;
                    }
                    else
                    {
                        rowValue = f.InputTestNumber.ToString() + f.DisplayInputDirection;
                    }
                    return rowValue.Equals(key);
                }).ToArray();

                string columnKey = string.Empty;
                // The loop runs only when exactly rowCount tunnels match the key. Each column key
                // is added once, together with that tunnel's coordinate, so FitData and Coord stay
                // aligned.
                for (int i = 0; i < rowCount && rowCount == tuns.Count(); i++)
                {
                    if (isSweep)
                    {
                        columnKey = tuns[i].OutputTestNumber.ToString() + tuns[i].DisplayOutputDirection;
                    }
                    else 
                    {
                        columnKey = tuns[i].InputTestNumber.ToString() + tuns[i].DisplayInputDirection;
                    }
                    
                    dcomplex[] tmpVec = new dcomplex[nkm];
                    Array.Copy(ModelData.ST.FitData[key], i * nkm, tmpVec, 0, nkm);

                    //searching a mentioned column.
                    string tmpColKey = newParam.FitData.Find(s => s == columnKey);
                    // if there isn't, add a column.
                    if (tmpColKey == null)
                    {
                        tmpColKey = columnKey;
                        newParam.FitData.Add(tmpColKey);
                        newParam.Coord.Add(tuns[i].Coordinate.Value);
                    }
                }
            }

            // Only non-empty shape vectors are written to the file, keyed the same way as VecData.
            foreach (string key in ModelData.ST.VecData.Keys)
            {
                dcomplex[] tmpVec = ModelData.ST.VecData[key];
                if (tmpVec != null && tmpVec.Length > 0)
                {
                    ItemKeyValue kv = new ItemKeyValue();
                    kv.Key = key;
                    kv.Value = tmpVec;
                    newParam.Vec.Add(kv);
                }
            }
            newParam.ModelExperMethod = CurrentDataFile.ModelExperimentMethod;
            if (this.ModeScfcPhaseList == null || this.ModeScfcPhaseList.Count == 0)
            {
                ModeScfcPhaseList = ControlHelper.ConvertDetail(currentDataFile, ModelData.ST.VecData, ModelData.ST.SourceOutputData.Keys.ToArray());
            }
            newParam.ModeScfcPhase = ModeScfcPhaseList;
            // When appending, the loaded file and the new parameters are merged before writing.
            if (!isOverwrite) newParam = ControlHelper.CombinData(modalTable, newParam);

            WriteModelParamFile(fn, newParam);
            // The unsaved flag is cleared only after the write, so the prompt in
            // BeforeSelectionChanged no longer appears.
            isChanged = false;
            DHMsgBox.Show(7002, DHMsgBoxIcon.None);
        }

        /// <summary>
        /// 覆盖参数文件方式
        /// </summary>
        /// <param name="fileName">文件路径</param>
        /// <param name="file">新的参数</param>
        public void WriteModelParamFile(string fileName, ModelParamFileInfo file)
        {
            ModelParamFile.Write(fileName, file);
        }

        #endregion
        #region Param Region

        /// <summary>
        /// Shows phase details for the double-clicked mode, building the phase list first if it is
        /// missing.
        /// </summary>
        private void dgModelParam_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dgModelParam.SelectedItem != null)
            {
                if (this.ModeScfcPhaseList == null || this.ModeScfcPhaseList.Count == 0)
                {
                    ModeScfcPhaseList = ControlHelper.ConvertDetail(currentDataFile, ModelData.ST.VecData, ModelData.ST.SourceOutputData.Keys.ToArray());
                }
                ControlHelper.ShowPhaseDetial(ModeScfcPhaseList, currentDataFile.ModelExperimentMethod, ModelData.ST.InputTestNodeCount, ModelData.ST.OutputTestNodeCount, dgModelParam.SelectedIndex, dgModelParam.Items.Count);
            }
        }

        /// <summary>
        /// Opens the tolerance dialog above the button. It is centred on the button's left edge but
        /// shifted left to stay inside the work area. Example: right edge 1920, width 400 and
        /// button X 1800 give Left = 1490. Confirming clears the picks and recalculates.
        /// </summary>
        private void btnValidator_Click(object sender, RoutedEventArgs e)
        {
            EfficacyFactorView evf = new EfficacyFactorView();
            evf.ResizeMode = ResizeMode.NoResize;
            evf.WindowStartupLocation = WindowStartupLocation.Manual;
            Point p = btnValidator.PointToScreen(new Point(0, 0));

            if (p.X + evf.Width / 2 > SystemParameters.WorkArea.Right)
            {
                evf.Left = SystemParameters.WorkArea.Right - evf.Width - 30;
            }
            else
            {
                evf.Left = p.X - evf.Width / 2;
            }
            evf.Top = p.Y - evf.Height - 30;
            evf.ShowDialog();
            if (evf.IsConfirm)
            {
                this.ClearData();
                CalPolyScf();
            }
        }

        #endregion

        private void nbOrderUplimit_KeyDown(object sender, KeyEventArgs e)
        {
            // A value is accepted only on Return and only within (OrderCount, OrderMax]. Example:
            // with OrderCount 10, 10 is rejected and 11 to 75 are accepted. Any other key press,
            // or an out-of-range value, marks the box red with a range tooltip.
            if (nbOrderUplimit.Value > ModelData.ST.OrderCount && nbOrderUplimit.Value <= this.OrderMax && e.Key == Key.Return)
            {
                ModelData.ST.OrderUplimit = Convert.ToInt32(nbOrderUplimit.Value);
                ClearData();
                CalPolyScf();
                this.nbOrderUplimit.BorderBrush = Brushes.Black;
                this.nbOrderUplimit.ToolTip = null;
                return;
            }
            this.nbOrderUplimit.BorderBrush = Brushes.Red;
            this.nbOrderUplimit.ToolTip = string.Format(ObdeVio.MultiLanguage.GetText(4850), ModelData.ST.OrderCount, this.OrderMax);
        }

        /// <summary>
        /// The chart selection is removed through SourceIndex before the list entry is deleted,
        /// because the entry is needed to find it. Selection then moves to the last remaining mode.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            int index = this.dgMeasureInfo.SelectedIndex;
            if (index >= 0)
            {
                stabControl.RemoveSelect(ModeCollection[index].SourceIndex);
                this.dgMeasureInfo.ItemsSource = null;
                this.ModeCollection.RemoveAt(index);
                this.dgMeasureInfo.ItemsSource = this.ModeCollection;
                this.dgMeasureInfo.SelectedIndex = this.ModeCollection.Count > 0 ? this.ModeCollection.Count - 1 : 0;
            }
            ButtonEnable(ButtonStatus.Del);
        }

        /// <summary>
        /// Resets all picks, computed parameters, the phase list and the shape frequency axis, and
        /// reports that no computed result exists.
        /// </summary>
        private void btnAllDel_Click(object sender, RoutedEventArgs e)
        {
            stabControl.RemoveSelect(int.MinValue);
            this.ModeCollection.Clear();
            this.dgMeasureInfo.ItemsSource = null;
            this.dgMeasureInfo.ItemsSource = this.ModeCollection;
            ModeScfcPhaseList = null;
            this.ModeParam.Clear();
            this.dgModelParam.ItemsSource = null;
            this.dgModelParam.ItemsSource = this.ModeParam;
            ModelData.ST.SourceXDataShap = null;
            ModelEvent.ST.FireCalStatusChangedEvent(false);
            ButtonEnable(ButtonStatus.Del);
        }

        private void btnVibration_Click(object sender, RoutedEventArgs e)
        {
            // Shapes are computed only when modes are selected and the normalization dialog is
            // confirmed. ModeParam then receives clones, so later chart picks do not change the
            // saved parameters.
            if (this.ModeCollection != null && ModeCollection.Count > 0)
            {
                ShapeNormedControl snc = new ShapeNormedControl();
                snc.Owner = Application.Current.MainWindow;
                snc.ShowInTaskbar = false;
                snc.ShowDialog();
                if (!snc.IsConfirm) return;
                if (this.ModeParam == null)
                {
                    this.ModeParam = new List<ModeEntity>();
                }
                else
                {
                    this.ModeParam.Clear();
                }
                PolylScfc();

                for (int i = 0; i < ModeCollection.Count; i++)
                {
                    this.ModeParam.Add(ModeCollection[i].Clone());
                }

                this.dgModelParam.ItemsSource = null;
                this.dgModelParam.ItemsSource = this.ModeParam;
                ModeScfcPhaseList = null;
            }
            ModelEvent.ST.FireCalStatusChangedEvent(true);
            ButtonEnable(ButtonStatus.CalData);
            isChanged = true;
        }

        private void btnParamDel_Click(object sender, RoutedEventArgs e)
        {
            // The phase list and every VecData vector store one block of Tunnels.Count entries per
            // mode. Example: with 4 tunnels, deleting mode index 1 removes entries 4 to 7.
            int index = this.dgModelParam.SelectedIndex;
            if (index >= 0)
            {

                this.ModeParam.RemoveAt(index);
                if (this.ModeScfcPhaseList != null && (index + 1) * this.currentDataFile.Tunnels.Count <= this.ModeScfcPhaseList.Count)
                {
                    this.ModeScfcPhaseList.RemoveRange(index * this.currentDataFile.Tunnels.Count, this.currentDataFile.Tunnels.Count);
                }
                this.dgModelParam.ItemsSource = null;
                this.dgModelParam.ItemsSource = this.ModeParam;
                string[] keys = ModelData.ST.VecData.Keys.ToArray();
                for (int i = 0; i < keys.Length; i++)
                {
                    List<dcomplex> vec = ModelData.ST.VecData[keys[i]].ToList();
                    vec.RemoveRange(index * this.CurrentDataFile.Tunnels.Count, this.CurrentDataFile.Tunnels.Count);
                    ModelData.ST.VecData[keys[i]] = vec.ToArray();
                }
            }
            ButtonEnable(ButtonStatus.Del);
        }

        /// <summary>
        /// 输出Txt的内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnParamOutput_Click(object sender, RoutedEventArgs e)
        {
            // WpfUtil picks the target format and calls back SaveToTxt or SaveToExcel with the
            // chosen file name.
            WpfUtil.ExportToTxtXls(this.SaveToTxt, this.SaveToExcel);
            ButtonEnable(ButtonStatus.SaveAs);
        }

        /// <summary>
        /// 导出到文本
        /// </summary>
        /// <param name="fileName"></param>
        private void SaveToTxt(string fileName)
        {
            // Writes one header line, then one tab-separated row per computed mode: index,
            // frequency left-aligned to 10 characters, and damping, with 3 decimals each.
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                sw.WriteLine("{0}\t{1,-10}\t{2}", ObdeVio.MultiLanguage.GetText(4834), ObdeVio.MultiLanguage.GetText(4835), ObdeVio.MultiLanguage.GetText(4842));
                foreach (ModeEntity entity in this.ModeParam)
                {
                    sw.WriteLine("{0}\t{1,-10}\t{2}", entity.ModeIndex, ObdeVio.ExtFun.ToString(entity.ModeFreq, 3, "f"), ObdeVio.ExtFun.ToString(entity.ModeDump, 3, "f"));
                }
                sw.Flush();
            }
        }

        /// <summary>
        /// 导出到Xls
        /// </summary>
        /// <param name="fileName"></param>
        private void SaveToExcel(string fileName)
        {
            // Builds a table with a header row plus one row per ModeParam entry, in the same three
            // columns as the text export.
            int index = 1;
            int rows = ModeParam.Count + 1;
            int columns = 3;
            int[] keys = new int[0];
            Object[,] data = new Object[rows, columns];
            data[0, 0] = ObdeVio.MultiLanguage.GetText(4834);
            data[0, 1] = ObdeVio.MultiLanguage.GetText(4835);
            data[0, 2] = ObdeVio.MultiLanguage.GetText(4842);
            foreach (ModeEntity entity in this.ModeParam)
            {
                data[index, 0] = entity.ModeIndex;
                data[index, 1] = ObdeVio.ExtFun.ToString(entity.ModeFreq, 3, "f");
                data[index++, 2] = ObdeVio.ExtFun.ToString(entity.ModeDump, 3, "f");
            }
            MSExcel.DataGridExport(fileName, rows, columns, data, keys);
            data = null;
            keys = null;
        }

        /// <summary>
        /// 设置按钮是否可用
        /// </summary>
        /// <param name="btnStatus"></param>
        private void ButtonEnable(ButtonStatus btnStatus)
        {
            // Save, SaveAs and CalData refresh only the save and export buttons, which need both
            // picked modes and computed parameters. Del also refreshes delete-all and shape
            // computation, and reports no result once no modes remain.
            int modeCount = this.ModeCollection == null ? 0 : this.ModeCollection.Count;
            int paramCount = this.dgModelParam.Items.Count;
            switch (btnStatus)
            {
                case ButtonStatus.Save:
                case ButtonStatus.SaveAs:
                case ButtonStatus.CalData:
                    btnParamSave.IsEnabled = modeCount > 0 && paramCount > 0;
                    btnParamOutput.IsEnabled = btnParamSave.IsEnabled;
                    break;
                case ButtonStatus.Del:
                    btnAllDel.IsEnabled = modeCount > 0;
                    btnVibration.IsEnabled = btnAllDel.IsEnabled;
                    btnParamSave.IsEnabled = modeCount > 0 && paramCount > 0;
                    btnParamOutput.IsEnabled = btnParamSave.IsEnabled;

                    if (!btnAllDel.IsEnabled)
                        ModelEvent.ST.FireCalStatusChangedEvent(btnAllDel.IsEnabled);
                    break;
            }
        }

        /// <summary>
        /// 窗体被回收是存在winform窗口没有回收掉，所以要手动回收一次
        /// </summary>
        public void Dispose()
        {
            this.wfHost.Dispose();
            this.wfHost.Child = null;
        }

        /// <summary>
        /// 直和多项式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSum_Checked(object sender, RoutedEventArgs e)
        {
            // Called both as the checkbox handler and, with null arguments, after curves change.
            // The series gets a leading zero point, then one point per frequency with x in re and
            // the value in im. Example: 3 frequencies give 4 entries. An unchecked box or a
            // failure clears the overlay.
            bool isOk = false;
            double[] x;
            dcomplex[] y;

            if (this.chkSum.IsChecked == true)
            {
                GetCalData(out x, out y);
                int[] param = GetParam();
                if (param != null && param.Length == 3 && y != null && y.Length > 0)
                {
                    double[] forSeries = null;
                    if (Polylscf.DH_FRFSum(param, y, out forSeries))
                    {
                        int ecount = x.Length;
                        dcomplex[] sumData = new dcomplex[ecount + 1];
                        sumData[0] = new dcomplex { re = 0, im = 0 };
                        for (int i = 0; i < ecount; i++)
                        {
                            sumData[i + 1] = new dcomplex { re = x[i], im = forSeries[i] };
                        }
                        this.stabControl.SetSumData(sumData);
                        isOk = true;
                    }
                    forSeries = null;
                }
                param = null;
            }

            if (!isOk) this.stabControl.SetSumData(null);
        }

        /// <summary>
        /// 多项式频响函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkMif_Checked(object sender, RoutedEventArgs e)
        {
            // Uses the same parameters and series layout as chkSum_Checked, but draws the MIF
            // overlay.
            bool isOk = false;
            double[] x;
            dcomplex[] y;

            if (this.chkMif.IsChecked == true)
            {
                GetCalData(out x, out y);
                int[] param = GetParam();
                if (param != null && param.Length == 3 && y != null && y.Length > 0)
                {
                    double[] forSeries = null;
                    if (Polylscf.DH_MIF(param, y, out forSeries))
                    {
                        int ecount = x.Length;
                        dcomplex[] sumData = new dcomplex[ecount + 1];
                        sumData[0] = new dcomplex { re = 0, im = 0 };
                        for (int i = 0; i < ecount; i++)
                        {
                            sumData[i + 1] = new dcomplex { re = x[i], im = forSeries[i] };
                        }
                        this.stabControl.SetMIFData(sumData);
                        isOk = true;
                    }
                    forSeries = null;
                }
                param = null;
            }

            if (!isOk) this.stabControl.SetMIFData(null);
        }

        private int[] GetParam()
        {
            // Returns {smaller node count, larger node count, window length}. The length is
            // EndIndex - StartIndex + 1; example: 100 to 611 gives 512.
            int inputCount = this.CurrentDataFile.InputTestNodeCount;
            int outputCount = this.CurrentDataFile.OutputTestNodeCount;
            if (this.CurrentDataFile.InputTestNodeCount > this.CurrentDataFile.OutputTestNodeCount)
            {
                inputCount = this.CurrentDataFile.OutputTestNodeCount;
                outputCount = this.CurrentDataFile.InputTestNodeCount;
            }
            return new int[3] { inputCount, outputCount, (int)(ModelData.ST.Dataposition.EndIndex - ModelData.ST.Dataposition.StartIndex) + 1 };
        }

        private void GetCalData(out double[] xData, out dcomplex[] yData)
        {
            // Loads samples for any tunnel that has no data yet, then extracts the block and range
            // of the current data window. An empty tunnel list returns nulls.
            if (this.CurrentDataFile.Tunnels == null || this.CurrentDataFile.Tunnels.Count == 0)
            {
                xData = null;
                yData = null;
            }
            else
            {
                foreach (Tunnel item in this.CurrentDataFile.Tunnels)
                {
                    if (item.Data == null)
                    {
                        DataFile.LoadData(this.CurrentDataFile.Path, item);
                    }
                }
                this.CurrentDataFile.GetBlockData(string.Empty, ModelData.ST.Dataposition.BlockIndex, ModelData.ST.Dataposition.StartIndex, ModelData.ST.Dataposition.EndIndex, false, out xData, out yData);
            }
        }

        /// <summary>
        /// 推出当前页面前判断参数文件是否需要保存
        /// </summary>
        public void BeforeSelectionChanged()
        {
            // If shapes are unsaved and the user agrees, the save handler runs. The flag is
            // cleared either way, so the prompt appears only once.
            if (isChanged)
            {
                if (DHMsgBox.ShowDialog(4856, DHMsgBoxIcon.Question, true) == true)
                {
                    this.btnParamSave_Click(null, null);
                }
            }
            isChanged = false;
        }
    }
}
