/*
 * Builds a stabilisation chart from the measured signals listed in the grid and lets the user pick
 * modes from it. A recompute writes the frequency axis, the complex block data and a ten-value
 * parameter array to temp files, then runs an external program on a worker thread. That program's
 * result file fills the parallel freq, damp, stableStatus, part and pole arrays, and SetCalResult
 * then draws them on the UI thread. Clicking a pole adds it to ModeCollection; the vibration
 * button turns that list into shape results and a ModeParam snapshot, which can be saved or
 * exported. Results are reused while the global data position and order count stay the same.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelviFen;
using System.IO;
using MSOffice;
using Algorithm;
namespace MilaRix
{
    /// <summary>
    /// 稳定图界面
    /// </summary>
    public partial class StabileImageView : UserControl, IDisposable
    {
        #region 变量定义
        /// <summary>
        /// Set once shape results have been computed and cleared by BeforeSelectionChanged, so
        /// leaving the view with unsaved results prompts once.
        /// </summary>
        private bool isChanged = false;
        /// <summary>
        /// Highest order upper limit nbOrderUplimit_KeyDown accepts.
        /// </summary>
        private double OrderMax = 75;
        /// <summary>
        /// Per-pole arrays read from the result file, all indexed by the chart's pole index;
        /// stableStatus, freq and damp must have the same length for SetFreqInfo and
        /// ModeStatusChanged to be valid.
        /// </summary>
        private int[] stableStatus;
        private double[] freq;
        private double[] damp;
        private dcomplex[] part;
        private dcomplex[] pole;
        /// <summary>
        /// Result code: -1 before or without a result, 0 for a usable result, 100 when LoadData
        /// reuses the previous result; other values come from the result file.
        /// </summary>
        private int flag = -1;
        /// <summary>
        /// Set by CalStab and swapped so inputCount is never larger than outputCount; pole indices
        /// are grouped in blocks of OrderUpLimit * inputCount.
        /// </summary>
        private int inputCount, outputCount;
        /// <summary>
        /// Order count and data position of the last computation; LoadData compares them with the
        /// globals to decide whether to recompute.
        /// </summary>
        private int lastOrderCount = -1;
        /// <summary>
        /// Modes picked on the chart, kept sorted by frequency and numbered from 1.
        /// </summary>
        private List<ModeEntity> ModeCollection;
        /// <summary>
        /// Copy of ModeCollection taken when shapes were computed, shown in dgModelParam and used
        /// for saving and export.
        /// </summary>
        private List<ModeEntity> ModeParam;
        private DataPosition lastPosition;
        /// <summary>
        /// Shape results from PolylScfc; the parameter grid handlers index it alongside ModeParam,
        /// so both lists must stay the same length and order.
        /// </summary>
        private ObservableCollection<ModalSingleShape> shapeResult;
        /// <summary>
        /// False while a computation runs; LoadData redraws the old result only when it is true.
        /// </summary>
        bool isComplete = true;
        #endregion

        #region 初始化
        public StabileImageView()
        {
            InitializeComponent();
            // The grid's own selection event drives which curves appear on the chart.
            dgTestInfo.AddSelectionEvent(new SelectionChangedEventHandler(this.dgTestInfo_SelectionChanged));
            this.Loaded += (s, e) =>
            {
                // IsLoaded is already true when Loaded fires, so this assignment runs the setter's
                // full reload.
                this.DataSource = Util.CurrentDataSource;
            };
        }

        #endregion

        #region 属性
        private List<SignalModel> dataSource;
        /// <summary>
        /// 数据源
        /// </summary>
        public List<SignalModel> DataSource
        {
            get
            {
                return this.dataSource;
            }
            set
            {
                this.dataSource = value;
                // Before the control is loaded the value is only stored; the Loaded handler
                // assigns it again to trigger the load.
                if (this.IsLoaded)
                {
                    this.VisibleContent();
                    this.LoadData();
                }
            }
        }

        #endregion

        #region 隐藏计算窗口
        /// <summary>
        /// Re-enables chart interaction and hides both loading overlays; the argument does not
        /// affect what it does.
        /// </summary>
        private void HiddenContent(bool btnEnable)
        {
            this.stabControl.EnableOperator = true;
            this.ccLoading1.Visibility = Visibility.Collapsed;
            this.ccLoading2.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region 显示计算窗口
        private void VisibleContent()
        {
            // Invoke runs the block at once when called on the UI thread and blocks a worker
            // thread until the overlays are shown.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.stabControl.EnableOperator = false;
                this.ccLoading1.Visibility = Visibility.Visible;
                this.ccLoading2.Visibility = Visibility.Visible;
            }), null);
        }
        #endregion

        #region 通道选择
        private void dgTestInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<Signal> signals = new List<Signal>();
            int length, startIndex;
            Signal signal;
            Signal dump;
            // The position may run backwards, so the span uses the smaller index and the absolute
            // difference, e.g. Start 100, End 40 gives startIndex 40 and length 61.
            length = (int)Math.Abs(Util.UDataPosition.StartIndex - Util.UDataPosition.EndIndex) + 1;
            startIndex = (int)Math.Min(Util.UDataPosition.StartIndex, Util.UDataPosition.EndIndex);
            // With nothing selected, the first grid row is shown so the chart is never left
            // without a curve when data exists.
            if (this.dgTestInfo.SelectItems != null && this.dgTestInfo.SelectItems.Count > 0)
            {
                foreach (var item in this.dgTestInfo.SelectItems)
                {
                    signal = this.BuildSignal(item as SignalModel, startIndex, length);
                    if (signal != null)
                        signals.Add(signal);
                }
            }
            else
            {
                if (this.dgTestInfo.Items.Count > 0)
                {
                    dump = BuildSignal(this.dgTestInfo.Items[0] as SignalModel, startIndex, length);
                    if (dump != null)
                    {
                        signals.Add(dump);
                    }
                }
            }
            // An empty array is passed when no signal could be built.
            this.stabControl.AddLine(signals.ToArray());

            #region 公用数据选中状态
            if (this.chkMif.IsChecked == true)
            {
                chkMif_Checked(null, null);
            }
            if (this.chkSum.IsChecked == true)
            {
                chkSum_Checked(null, null);
            }
            #endregion
        }

        #endregion

        #region 建立Signal对象
        private Signal BuildSignal(SignalModel s, int startIndex, int count)
        {
            // Rows without a signal yield null, which callers skip.
            if (s == null || s.Signal == null) { return null; }
            float[] f;
            float[] t;
            // Reads only the requested block of samples; t and f come back as the block's axis and
            // values.
            ModalDataInfo.ReadBlockSignalData(s.Signal, startIndex, count, out t, out f);
            return ModalData.BuildBlockSignal(s.Signal, f, t);
        }

        #endregion

        #region 加载数据
        private void LoadData()
        {
            flag = -1;
            // Shows the stored upper limit so the key handler starts from the current value.
            nbOrderUplimit.Value = Util.UResourceData.OrderUpLimit;
            // Hover shows a pole's frequency, damping, order and status; a click adds or removes
            // it as a selected mode.
            stabControl.DoMouseIn = new System.Action<int>(SetFreqInfo);
            stabControl.DoMouseDown = new System.Action<int, bool>(ModeStatusChanged);
            this.dgTestInfo.ItemsSource = dataSource;
            // Recompute only when the data span or the lower order changed since the last run;
            // otherwise the old result is redrawn.
            if (!this.lastPosition.Equals(Util.UDataPosition) || this.lastOrderCount != Util.UResourceData.OrderCount)
            {
                this.lastOrderCount = Util.UResourceData.OrderCount;
                // Reset before the worker starts so a reload during a computation does not redraw
                // stale data.
                this.isComplete = false;
                this.lastPosition = Util.UDataPosition;
                this.ClearData();
                // Passing null arguments rebuilds the chart curves for the current selection
                // before the long computation starts.
                this.dgTestInfo_SelectionChanged(null, null);
                this.CalStab();
            }
            else
            {
                if (this.isComplete)
                {
                    // 100 is outside every drawing branch of SetCalResult, so the chart keeps its
                    // drawn result and only the overlays are hidden.
                    flag = 100;
                    this.SetCalResult(null);
                }
            }
        }

        #endregion

        #region 清空数据
        private void ClearData()
        {
            // 清空所有选择的阶次状态
            this.dgMeasureInfo.ItemsSource = null;
            this.dgModelParam.ItemsSource = null;
            if (this.ModeCollection == null)
            {
                ModeCollection = new List<ModeEntity>();
                ModeParam = new List<ModeEntity>();
            }
            else
            {
                ModeCollection.Clear();
                ModeParam.Clear();
            }
            // -1 shows "--" in every field; the index check short-circuits, so freq may still be
            // null here.
            this.SetFreqInfo(-1);
            this.dgMeasureInfo.ItemsSource = ModeCollection;
            this.dgModelParam.ItemsSource = ModeParam;
        }

        #region 设置频率信息
        private void SetFreqInfo(int index)
        {
            int orderCount = Util.UResourceData.OrderCount;
            int nodeCount = MilaRix.Util.InputNodeCount(dataSource);
            if (index >= 0 && index < freq.Length)
            {
                this.tbFreq.Text = ObdeVio.ExtFun.ToString(freq[index], 3, "f");
                this.tbDump.Text = ObdeVio.ExtFun.ToString(damp[index], 3, "f") + "%";
                // Orders are counted from OrderCount in blocks of OrderUpLimit * inputCount poles,
                // using integer division; e.g. OrderCount 10, OrderUpLimit 40, inputCount 2 gives
                // 80 poles per order, so index 170 shows order 10 + 170 / 80 = 12.
                this.tbOrder.Text = (Util.UResourceData.OrderCount + (index / (Util.UResourceData.OrderUpLimit * inputCount))).ToString();
                this.tbType.Text = this.stabControl.ConvertToStatus(stableStatus[index]);
            }
            else
            {
                this.tbFreq.Text = "--";
                this.tbDump.Text = "--";
                this.tbOrder.Text = "--";
                this.tbType.Text = "--";
            }
        }
        #endregion
        #endregion

        #region 选择阶次
        private void ModeStatusChanged(int index, bool isAdd)
        {
            ModeEntity entity;
            if (isAdd)
            {
                entity = new ModeEntity();
                entity.ModeFreq = freq[index];
                entity.ModeDump = damp[index];
                // Temporary number; the loop below renumbers after sorting.
                entity.ModeIndex = ModeCollection.Count + 1;
                entity.ModeType = this.stabControl.ConvertToStatus(stableStatus[index]);
                entity.SourceIndex = index;
                ModeCollection.Add(entity);
                // Builds a new sorted list, so the grid must be rebound to the new instance below.
                ModeCollection = ModeCollection.OrderBy(F => F.ModeFreq).ToList();
            }
            else
            {
                // Removes every entry that came from this pole, so duplicates go too.
                ModeCollection.RemoveAll(F => F.SourceIndex == index);
            }
            for (int i = 0; i < ModeCollection.Count; i++)
            {
                ModeCollection[i].ModeIndex = i + 1;
            }
            this.SetFreqInfo(index);
            // List<T> gives no change notice, so the source is cleared and set again to force the
            // grid to redraw.
            this.dgMeasureInfo.ItemsSource = null;
            this.dgMeasureInfo.ItemsSource = ModeCollection;
            ButtonEnable(ButtonStatus.Del);
        }
        #endregion

        #region 刷新设置参数
        public void ParamChange(Display.StyleParamter styleParam)
        {
            this.stabControl.SetStyleParamter(styleParam);
        }
        #endregion

        #region 刷新设置参数
        public void RefreshParam()
        {
            this.stabControl.GetChat().ReSetStyleParam();
        }
        #endregion

        #region 计算方法相关
        #region 计算稳定图
        private void CalStab()
        {
            // Overlays are shown on the UI thread before the worker starts.
            this.VisibleContent();
            flag = -1;
            Action calstab = new Action(() =>
            {
                float[] xData;
                dcomplex[] yData;
                // LINQ's OrderBy is stable, so the second sort wins: rows end ordered by output
                // number, with ties kept in input-number order.
                List<SignalModel> newInput = dataSource.OrderBy(F => F.InputMeasureNumber).OrderBy(K => K.OutputMeasureNumber).ToList();
                Util.GetAllBlockData(newInput, (int)Util.UDataPosition.StartIndex, (int)((Util.UDataPosition.EndIndex - Util.UDataPosition.StartIndex) + 1), out xData, out yData);
                if (xData == null || xData.Length == 0)
                {
                    // The axis range fields show zeros when no data was read.
                    SetFreqInfo(0, 0, 0);
                }
                else
                {
                    SetFreqInfo(xData[0], xData[xData.Length - 1], xData.Length);
                }
                inputCount = Util.InputNodeCount(dataSource);
                outputCount = Util.OutputNodeCount(dataSource);
                // Missing data, nodes or orders skip the external run; flag stays -1, so
                // SetCalResult clears the chart.
                if (xData == null || inputCount == 0 || outputCount == 0 || Util.UResourceData.OrderUpLimit == 0 || Util.UResourceData.OrderCount == 0)
                {
                    SetCalResult(null);
                    return;
                }
                // Swapped so the smaller node count is treated as the input count; GetParam does
                // the same.
                if (inputCount > outputCount)
                {
                    int par = inputCount;
                    inputCount = outputCount;
                    outputCount = par;
                }
                #region 参数初始化
                // Only the first three entries of this array reach the parameter file in CallData.
                int[] a = new int[] { inputCount, outputCount, xData.Length, 3, 4, //意义：#inputs #outputs #data mitype mtype
                    Util.UResourceData.OrderUpLimit - Util.UResourceData.OrderCount + 1,    //实际为 LeftOrder
                    Util.UResourceData.OrderUpLimit * inputCount };   //实际为 Nall

                // Lower order, upper order and 1.
                int[] orderInfo = new int[] { Util.UResourceData.OrderCount, Util.UResourceData.OrderUpLimit, 1 };
                // Four thresholds from the validation settings, placed after the order values.
                double[] error = new double[] { UtilData.ValidationMaxDump, UtilData.ValidationFreq, UtilData.ValidationDump, UtilData.ValidationGene };//阈值
                CallData(a, orderInfo, error, ObdeVio.ExtFun.ToDouble(xData), yData);
                #endregion
                UtilData.CalDataPosition = Util.UDataPosition;
            });
            // Runs the computation on a thread-pool thread; SetCalResult is its completion
            // callback and marshals back to the UI thread.
            calstab.BeginInvoke(SetCalResult, null);
        }

        private void SetFreqInfo(double start, double end, int length)
        {
            // Called from the worker, so the text boxes are updated through the dispatcher without
            // waiting.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.tbFreqStart.Text = ObdeVio.ExtFun.ToString(start, 3, "f");
                this.tbFreqEnd.Text = ObdeVio.ExtFun.ToString(end, 3, "f");
                this.tbLintCount.Text = length.ToString();
            }), null);
        }

        private void CallData(int[] a, int[] orderInfo, double[] error, double[] xData, dcomplex[] yData)
        {
            FullData("Pm_x-Data.dHat", xData);
            FullData("Pm_y-Data.dHat", yData);
            double[] param = new double[10];
            // Parameter layout: [0..2] inputs, outputs and line count, [3..5] order values, [6..9]
            // thresholds.
            Array.Copy(a, param, 3);
            Array.Copy(orderInfo, 0, param, 3, 3);
            Array.Copy(error, 0, param, 6, 4);
            FullData("Pm_p-Data.dHat", param);
            // The external program reads the three temp files written above.
            CallExternDeal();
        }

        private void CallExternDeal()
        {
            string dhpmc = Path.Combine(ObdeVio.Utility.BaseDir, "DHPMC.exe");
            string dHat = Path.Combine(Path.GetTempPath(), "Pm_r-Data.dHat");
            // If the program is missing, nothing runs and flag keeps its earlier value.
            if (!File.Exists(dhpmc))
            {
                return;
            }
            // The old result file is deleted first so a failed run cannot be mistaken for a new
            // result.
            DeleteFile(dHat);
            // A result is read only if the program produced the file.
            ObdeVio.Utility.RunProgramme(dhpmc);
            if (File.Exists(dHat))
            {
                GetDataFromResult(dHat);
            }
        }
        #region 数据文件相关
        private void FullData(string fileName, object data)
        {
            // All exchange files live in the user's temp folder under fixed names, so they are
            // replaced on each run.
            fileName = Path.Combine(Path.GetTempPath(), fileName);
            DeleteFile(fileName);
            ObdeVio.Utility.BinarySerialize(fileName, data);
        }

        private void GetDataFromResult(string path)
        {
            try
            {
                object data = ObdeVio.Utility.BinaryDeserialize(path);
                // Any other content sets flag 0 with null arrays, so the chart receives no
                // frequencies.
                if (data != null && data is ZalneBex.PolyMaxResult)
                {
                    ZalneBex.PolyMaxResult result = (ZalneBex.PolyMaxResult)data;
                    flag = result.Flag;
                    stableStatus = result.Stable;
                    freq = result.Freq;
                    damp = result.Damp;
                    part = result.Part;
                    pole = result.Pole;
                }
                else
                {
                    flag = 0;
                    stableStatus = null;
                    freq = null;
                    damp = null;
                    part = null;
                    pole = null;
                }
            }
            catch (Exception ex)
            {
                // On failure only a log entry is written; flag and the arrays keep their earlier
                // values.
                ObdeVio.Utility.WriteLog(string.Format("GetDataFromResult Failed\t{0}\r\n{1}", ex.Message, ex.StackTrace), ObdeVio.Utility.LogLevel.Error);
            }
        }

        private void DeleteFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }
        #endregion

        /// <summary>
        /// Used as the worker's callback and called directly; o is not read.
        /// </summary>
        private void SetCalResult(object o)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Marks the run as finished so LoadData can redraw this result later.
                isComplete = true;
                if (flag == 0)
                {
                    // Draws the poles with their stability status, grouped in blocks of
                    // OrderUpLimit * inputCount as in SetFreqInfo.
                    stabControl.SetCalResult(freq, stableStatus, ModelService.ST.ModalResourceData.OrderUpLimit * inputCount);
                }
                else if (flag < 100)
                {
                    stabControl.SetCalResult(null, null, 0);
                }
                else if (flag <= 10 && flag >= -20)
                {
                    stabControl.SetCalResult(null, null, 0);
                    FenbeVel.DHMsgBox.Show(19534, FenbeVel.DHMsgBoxIcon.Warning, null, false, 9);
                }
                this.stabControl.Invalidate();
                // Always re-enables the chart and hides the overlays whatever the result was.
                HiddenContent(flag > 10 || flag < -20);
            }), null);
        }
        #endregion
        #endregion

        #region 增加模型参数
        private void PolylScfc()
        {
            // Uses the freq and pole arrays from the last computation together with the chosen
            // modes.
            shapeResult = StaticMethod.PolylScfc(dataSource, outputCount, inputCount, Util.UDataPosition, ModeCollection, freq, pole);
        }

        /// <summary>
        /// 建立虚拟参考点
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private int FindRefIndex(SignalModel[] source)
        {
            // Returns the first row whose signal is a modal reference; 0 when none is found or the
            // array is empty.
            int index = 0;
            for (int i = 0; i < source.Length; i++)
            {
                if (source[i].Signal.IsModalRef())
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        #endregion


        #region 按钮事件
        private void btnParamSave_Click(object sender, RoutedEventArgs e)
        {
            PelviFen.ModalShapeHelper.Save(shapeResult);
        }

        private void dgModelParam_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The selected row index is used directly in shapeResult, which relies on both lists
            // being aligned.
            if (this.dgModelParam.SelectedItem != null && shapeResult != null)
            {
                ControlHelper.ShowPhaseDetail(this.shapeResult[this.dgModelParam.SelectedIndex].MeaShapes);

            }
        }

        private void btnValidator_Click(object sender, RoutedEventArgs e)
        {
            EfficacyFactorView view = new EfficacyFactorView();
            view.ResizeMode = ResizeMode.NoResize;
            view.WindowStartupLocation = WindowStartupLocation.Manual;
            // Screen position of the button's top-left corner, used to place the dialog above it.
            Point pot = this.btnValidator.PointToScreen(new Point(0, 0));
            // The dialog is centred on the button unless half its width would pass the work area's
            // right edge; e.g. button X 1800, width 400 and right edge 1920 give 2000 > 1920, so
            // Left becomes 1920 - 400 - 30 = 1490.
            if (pot.X + view.Width / 2 > SystemParameters.WorkArea.Right)
            {
                view.Left = SystemParameters.WorkArea.Right - view.Width - 30;
            }
            else
            {
                view.Left = pot.X - view.Width / 2;
            }
            // The dialog sits 30 pixels above the button.
            view.Top = pot.Y - view.Height - 30;
            view.ShowDialog();
            // Only a confirmed change of thresholds clears the chosen modes and recomputes.
            if (view.IsConfirm)
            {
                this.ClearData();
                this.CalStab();
            }
        }

        private void nbOrderUplimit_KeyDown(object sender, KeyEventArgs e)
        {
            // A new limit is accepted only on Return and only when it is above the lower order and
            // at most OrderMax; any other key, including those pressed while typing, takes the
            // red-border branch.
            if (this.nbOrderUplimit.Value > Util.UResourceData.OrderCount && this.nbOrderUplimit.Value <= this.OrderMax && e.Key == Key.Return)
            {
                Util.UResourceData.OrderUpLimit = Convert.ToInt32(this.nbOrderUplimit.Value);
                this.ClearData();
                this.CalStab();
                this.nbOrderUplimit.BorderBrush = Brushes.Black;
                this.nbOrderUplimit.ToolTip = null;
            }
            else
            {
                this.nbOrderUplimit.BorderBrush = Brushes.Red;
                // The tooltip shows the allowed range, from the lower order to OrderMax.
                this.nbOrderUplimit.ToolTip = string.Format(ObdeVio.MultiLanguage.GetText(4850), ModelService.ST.ModalResourceData.OrderCount, OrderMax);
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            int index = this.dgMeasureInfo.SelectedIndex;
            if (index >= 0)
            {
                // The chart deselects the pole by its source index before the entry is removed.
                this.stabControl.RemoveSelect(this.ModeCollection[index].SourceIndex);
                this.dgMeasureInfo.ItemsSource = null;
                this.ModeCollection.RemoveAt(index);
                this.dgMeasureInfo.ItemsSource = this.ModeCollection;
                // Keeps a selection on the last remaining row.
                this.dgMeasureInfo.SelectedIndex = this.ModeCollection.Count > 0 ? this.ModeCollection.Count - 1 : 0;
                // Computed parameters no longer match the selection, so they are dropped.
                this.ModeParam.Clear();
                this.dgModelParam.ItemsSource = null;
                this.dgModelParam.ItemsSource = this.ModeParam;
            }
            ButtonEnable(ButtonStatus.Del);
        }

        private void btnAllDel_Click(object sender, RoutedEventArgs e)
        {
            // Clears every chosen pole on the chart as well as both lists.
            this.stabControl.RemoveSelect(int.MinValue);
            this.ModeCollection.Clear();
            this.dgMeasureInfo.ItemsSource = null;
            this.dgMeasureInfo.ItemsSource = this.ModeCollection;
            this.ModeParam.Clear();
            this.dgModelParam.ItemsSource = null;
            this.dgModelParam.ItemsSource = this.ModeParam;
            ButtonEnable(ButtonStatus.Del);
        }

        private void btnVibration_Click(object sender, RoutedEventArgs e)
        {
            #region 更新计算
            // Nothing is computed without chosen modes, but the buttons are still refreshed and
            // isChanged is still set.
            if (this.ModeCollection != null && this.ModeCollection.Count > 0)
            {
                ShapeNormedControl view = new ShapeNormedControl();
                view.Owner = Application.Current.MainWindow;
                view.ShowInTaskbar = false;
                view.ShowDialog();
                // Cancelling the normalisation dialog keeps the previous results.
                if (!view.IsConfirm)
                {
                    return;
                }
                if (this.ModeParam == null)
                {
                    this.ModeParam = new List<ModeEntity>();
                }
                else
                {
                    this.ModeParam.Clear();
                }
                // Shapes are computed before ModeParam is filled, so both reflect the same
                // selection.
                this.PolylScfc();
                for (int i = 0; i < this.ModeCollection.Count; i++)
                {
                    // Clones are copied so later edits to ModeCollection do not change the
                    // computed parameter list.
                    this.ModeParam.Add(this.ModeCollection[i].Clone());
                }
                this.dgModelParam.ItemsSource = null;
                this.dgModelParam.ItemsSource = this.ModeParam;
            }
            #endregion
            ButtonEnable(ButtonStatus.CalData);
            // Makes BeforeSelectionChanged offer to save these results.
            isChanged = true;
        }

        private void btnParamDel_Click(object sender, RoutedEventArgs e)
        {
            int index = this.dgModelParam.SelectedIndex;
            if (index >= 0)
            {
                this.ModeParam.RemoveAt(index);
                // shapeResult is removed at the same index to stay aligned with ModeParam.
                this.shapeResult.RemoveAt(index);
                // Only entries after the removed one need renumbering; e.g. with four entries,
                // deleting index 1 makes the old third and fourth entries numbers 2 and 3.
                while (index < this.ModeParam.Count)
                {
                    this.ModeParam[index].ModeIndex = index + 1;
                    index++;
                }
            }
            this.dgModelParam.ItemsSource = null;
            this.dgModelParam.ItemsSource = this.ModeParam;
            ButtonEnable(ButtonStatus.Del);
        }

        private void btnParamOutput_Click(object sender, RoutedEventArgs e)
        {
            // The shared export helper lets the user choose a file and calls the matching writer.
            FenbeVel.WpfUtil.ExportToTxtXls(SaveToTxt, SaveToExcel);
            ButtonEnable(ButtonStatus.SaveAs);
        }

        private void SaveToTxt(string fileName)
        {
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                // Tab-separated text with a header row; the frequency column is left-aligned in 10
                // characters.
                sw.WriteLine("{0}\t{1,-10}\t{2}", ObdeVio.MultiLanguage.GetText(4834), ObdeVio.MultiLanguage.GetText(4835), ObdeVio.MultiLanguage.GetText(4842));
                foreach (ModeEntity item in ModeParam)
                {
                    sw.WriteLine("{0}\t{1,-10}\t{2}", item.ModeIndex, ObdeVio.ExtFun.ToString(item.ModeFreq, 3, "f"), ObdeVio.ExtFun.ToString(item.ModeDump, 3, "f"));
                }
                sw.Flush();
            }
        }

        private void SaveToExcel(string fileName)
        {
            int title = 1;
            // One header row plus one row per mode, in three columns.
            int allLength = ModeParam.Count + title;
            int titleLength = 3;
            int[] mergeArr = new int[0];
            object[,] allReturn = new object[allLength, titleLength];
            allReturn[0, 0] = ObdeVio.MultiLanguage.GetText(4834);
            allReturn[0, 1] = ObdeVio.MultiLanguage.GetText(4835);
            allReturn[0, 2] = ObdeVio.MultiLanguage.GetText(4842);
            foreach (ModeEntity item in ModeParam)
            {
                // title starts at 1, so it serves as the row cursor after the header row.
                allReturn[title, 0] = item.ModeIndex;
                allReturn[title, 1] = ObdeVio.ExtFun.ToString(item.ModeFreq, 3, "f");
                allReturn[title++, 2] = ObdeVio.ExtFun.ToString(item.ModeDump, 3, "f");
            }
            // No merged cells are requested, so mergeArr is empty.
            MSExcel.DataGridExport(fileName, allLength, titleLength, allReturn, mergeArr);
            allReturn = null;
            mergeArr = null;
        }

        /// <summary>
        /// Save, SaveAs and CalData only update the save and export buttons; Del also updates
        /// delete-all and the vibration button.
        /// </summary>
        private void ButtonEnable(ButtonStatus btnStatus)
        {
            int allCount = this.ModeCollection == null ? 0 : this.ModeCollection.Count;
            // Counts the rows currently shown in the parameter grid.
            int allModeCound = this.dgModelParam.Items.Count;
            switch (btnStatus)
            {
                case ButtonStatus.Save:
                case ButtonStatus.SaveAs:
                case ButtonStatus.CalData:
                    // Saving and export need both chosen modes and computed parameters.
                    this.btnParamSave.IsEnabled = allCount > 0 && allModeCound > 0;
                    this.btnParamOutput.IsEnabled = this.btnParamSave.IsEnabled;
                    break;
                case ButtonStatus.Del:
                    this.btnAllDel.IsEnabled = allCount > 0;
                    this.btnVibration.IsEnabled = this.btnAllDel.IsEnabled;
                    this.btnParamSave.IsEnabled = allCount > 0 && allModeCound > 0;
                    this.btnParamOutput.IsEnabled = this.btnParamSave.IsEnabled;
                    break;
            }
        }
        #endregion

        #region 窗口关闭事件
        public void Dispose()
        {
            this.dataSource = null;
            this.dgMeasureInfo.ItemsSource = null;
            // The chart control is disposed before its WinForms host.
            this.stabControl.Dispose();
            this.wfHost.Dispose();
            this.wfHost.Child = null;
        }
        #endregion

        #region 显示在公共数据中

        private void chkSum_Checked(object sender, RoutedEventArgs e)
        {
            bool isOk = false;
            // Unchecking, or any failure below, clears the sum curve.
            if (this.chkSum.IsChecked == true)
            {
                // This local array shadows the freq field and holds the axis of the current data
                // span.
                double[] freq;
                dcomplex[] dcs;
                this.GetCalData(out freq, out dcs);
                int[] param = this.GetParam();
                // The sum needs exactly the three values from GetParam and some complex data.
                if (param != null && param.Length == 3 && dcs != null && dcs.Length > 0)
                {
                    double[] MIFData = null;
                    if (Polylscf.DH_FRFSum(param, dcs, out MIFData))
                    {
                        int length = freq.Length;
                        // The curve gets one extra point: (0, 0) first, then one (frequency,
                        // value) pair per line, so MIFData must have at least as many values as
                        // freq.
                        dcomplex[] ds = new dcomplex[length + 1];
                        ds[0] = new dcomplex() { re = 0, im = 0 };
                        for (int i = 0; i < length; i++)
                        {
                            ds[i + 1] = new dcomplex() { re = freq[i], im = MIFData[i] };
                        }
                        this.stabControl.SetSumData(ds);
                        isOk = true;
                    }
                    MIFData = null;
                }
                param = null;
            }
            if (!isOk)
            {
                this.stabControl.SetSumData(null);
            }
        }

        private void chkMif_Checked(object sender, RoutedEventArgs e)
        {
            bool isOk = false;
            // Same flow as chkSum_Checked, but computes the MIF curve.
            if (this.chkMif.IsChecked == true)
            {
                double[] freq;
                dcomplex[] dcs;
                this.GetCalData(out freq, out dcs);
                int[] param = this.GetParam();
                if (param != null && param.Length == 3 && dcs != null && dcs.Length > 0)
                {
                    double[] MIFData = null;
                    if (Polylscf.DH_MIF(param, dcs, out MIFData))
                    {
                        int length = freq.Length;
                        dcomplex[] ds = new dcomplex[length + 1];
                        ds[0] = new dcomplex() { re = 0, im = 0 };
                        for (int i = 0; i < length; i++)
                        {
                            ds[i + 1] = new dcomplex() { re = freq[i], im = MIFData[i] };
                        }
                        this.stabControl.SetMIFData(ds);
                        isOk = true;
                    }
                    MIFData = null;
                }
                param = null;
            }
            if (!isOk)
            {
                this.stabControl.SetMIFData(null);
            }
        }

        private int[] GetParam()
        {
            int inputCount = Util.InputNodeCount(this.dataSource);
            int outputCount = Util.OutputNodeCount(this.dataSource);
            if (inputCount > outputCount)
            {
                int par = inputCount;
                inputCount = outputCount;
                outputCount = par;
            }
            // Returns the smaller and larger node counts and the line count, e.g. Start 40, End
            // 100 gives 61.
            return new int[] { inputCount, outputCount, (int)Math.Abs(Util.UDataPosition.EndIndex - Util.UDataPosition.StartIndex) + 1 };
        }

        private void GetCalData(out double[] xData, out dcomplex[] yData)
        {
            // An empty or missing source yields null for both arrays, which the callers treat as
            // no data.
            if (this.dataSource == null || this.dataSource.Count == 0)
            {
                xData = null;
                yData = null;
            }
            else
            {
                int length, startIndex;
                // Unlike dgTestInfo_SelectionChanged, the span starts at StartIndex and its length
                // is End - Start + 1 as stored.
                startIndex = (int)Util.UDataPosition.StartIndex;
                length = (int)(Util.UDataPosition.EndIndex - Util.UDataPosition.StartIndex) + 1;
                float[] xDatas = null;
                Util.GetAllBlockData(dataSource, startIndex, length, out xDatas, out yData);
                // The callers need the frequency axis as doubles.
                xData = ObdeVio.ExtFun.ToDouble(xDatas);
            }
        }
        #endregion

        #region 选择选项卡或关闭窗口事件
        public void BeforeSelectionChanged()
        {
            // 如果模态参数计算了，没有保存，提示保存；
            if (this.isChanged)
            {
                bool? result = FenbeVel.DHMsgBox.ShowDialog(4856, FenbeVel.DHMsgBoxIcon.Question, false, null, false);
                if (result == true)
                {
                    // Saves through the same handler as the save button.
                    this.btnParamSave_Click(null, null);
                }
            }
            // Reset whatever the answer, so the prompt appears at most once per computation.
            this.isChanged = false;
        }
        #endregion
    }
}
