/*
 * Computes, for each batch, transfer spectra between a reference channel and the other channels,
 * plus coefficients that relate later batches to the first, and plots either the raw or the
 * computed signals for the grid selection. On Loaded the grid is bound to Util.OriginalDataSource;
 * the point-count combo sets SelectedAnalysisPoint, which every spectrum call uses. The calculate
 * button runs Calculate on a worker through delegate BeginInvoke. SetCalResult finishes on that
 * worker, then moves the UI updates onto the Dispatcher and publishes the results to
 * Util.CalcuatedDataSource. IsCalcuated and calculateDataFile together decide what DisplayLine
 * shows, and any new DataSource clears both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using Display;
using PelviFen;

namespace MilaRix
{
    /// <summary>
    /// LineCountView.xaml的交互逻辑
    /// </summary>
    public partial class LineCountView : UserControl, IDisposable
    {
        /// <summary>
        /// Set to true only after a calculation ends without error; a new DataSource or another
        /// button click sets it back to false.
        /// </summary>
        private bool IsCalcuated = false;

        private List<SignalModel> calculateDataFile;
        private List<SignalModel> dataSource;
        private int selectedAnalysisPoint;
        
        public List<SignalModel> DataSource
        { 
            get { return dataSource; }
            set
            {
                // Replacing the data drops earlier results, so DisplayLine falls back to the raw
                // signals.
                IsCalcuated = false;
                dataSource = value;
                calculateDataFile = null;
            }
        }
        
        public LineCountView()
        {
            InitializeComponent();

            this.Loaded += (F, S) =>
            {
                // Every Loaded event rebinds to Util.OriginalDataSource and selects the first row,
                // discarding any computed results.
                DataSource = Util.OriginalDataSource;
                this.dgMeaserInfo.ItemsSource = dataSource;
                dgMeaserInfo.SelectedIndex = 0;
            };
            cmbPointCount.SelectedIndex = 4;
        }

        /// <summary>
        /// 计算实数模态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCal_Click(object sender, RoutedEventArgs e)
        {
            // Cleared before starting, so selection changes show raw signals until the new results
            // arrive.
            IsCalcuated = false;
            if (dataSource == null || dataSource.Count == 0)
            {
                return;
            }
            // The loading overlay stays visible until SetCalResult hides it on the UI thread.
            ccLoading.Visibility = Visibility.Visible;


            Action calSignal = () =>
            {
                calculateDataFile = Calculate();
            };
            // Calculate runs on a thread-pool thread and writes calculateDataFile from there. The
            // delegate itself is passed as the async state so SetCalResult can call EndInvoke on
            // it.
            calSignal.BeginInvoke(SetCalResult, calSignal);
        }

        private void SetCalResult(object o)
        {
            IAsyncResult ar = (IAsyncResult)o;
            Exception error = null;
            // EndInvoke collects the outcome and rethrows anything Calculate threw; that exception
            // is kept for the message box.
            try
            {
                ((Action)ar.AsyncState).EndInvoke(ar);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            // Still on the worker thread, this writes a ModalCoief of 0 into every source signal
            // after the results have been built.
            SetCoefResult(dataSource, 0);
            // Control updates go through Dispatcher.Invoke because this callback runs off the UI
            // thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                IsCalcuated = error == null;

                DisplayLine();
                // The results are published whether or not an error occurred.
                Util.CalcuatedDataSource = calculateDataFile;
                
                ccLoading.Visibility = Visibility.Hidden;
                if (error != null)
                {
                    FenbeVel.DHMsgBox.Show(error.Message, FenbeVel.DHMsgBoxIcon.Error);
                }
            }), null);
        }

        private void dgMeaserInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DisplayLine();
        }

        internal List<SignalModel> CalculatedDataFile
        {
            get { return calculateDataFile; }
            set { calculateDataFile = value; }
        }

        public void ParamChange(StyleParamter styleParamter)
        {
            freqControl.SetStyleParamter(styleParamter); 
        }

        public void RefreshParam()
        {
            freqControl.GetChat().ReSetStyleParam();
        }
        private void LoadData()
        {
            dgMeaserInfo.ItemsSource = dataSource;
            dgMeaserInfo.SelectedIndex = 0;
        }
       

        /// <summary>
        /// 由参考通道计算振型通道的传递函数
        /// </summary>
        /// <param name="referTunnel"></param>
        /// <param name="desTunnel"></param>
        /// <returns></returns>
        private SignalModel ConvertToTunnel(SignalModel referTunnel, SignalModel desTunnel)
        {
            // Both models must be non-null, because the spectrum's length is read here and sizes
            // the x axis.
            dcomplex[] result = CalculateData(referTunnel, desTunnel);

            float[] xData = GetXData(referTunnel, result.Length);

            return SignalModelHelper.CombinSignal(referTunnel, desTunnel, SelectedAnalysisPoint, xData, result);
        }

        /// <summary>
        /// 计算功率谱系数
        /// </summary>
        /// <param name="tunnels"></param>
        /// <returns></returns>
        private SignalModel GetSpectrumCoef(List<SignalModel> tunnels)
        {
            // Returns null when there are no reference channels; Calculate then appends no
            // self-paired entry.
            if (tunnels == null || tunnels.Count == 0)
            {
                return null;
            }
            var refTunnels = from x in tunnels
                          where x.IsReference
                          select x;
            if (refTunnels == null || refTunnels.Count() == 0)
            {
                return null;
            }

            //获得通道的批次
            List<SignalModel> refOrderTunnels = refTunnels.OrderBy(x => x.BatchNumber).ToList();

            // References are ordered by BatchNumber. The lowest batch's auto half-spectrum is the
            // base that every later batch is compared with, and that batch gets no coefficient
            // here.
            float[] firstTunnelData = ReadData(refOrderTunnels[0].Signal);
            dcomplex[] firstResult = Algorithm.OPPolylscf.CalcHalfSpectrum(firstTunnelData, firstTunnelData, SelectedAnalysisPoint);

            for (int i = 1; i < refOrderTunnels.Count; i++)
            {
                float[] inter = ReadData(refOrderTunnels[i].Signal);
                dcomplex[] secondInter = Algorithm.OPPolylscf.CalcHalfSpectrum(inter, inter, SelectedAnalysisPoint);
                // Each later reference's auto half-spectrum is compared with the base, and the
                // coefficient goes to every model in that reference's batch. For example, with
                // batches 1, 2 and 3, batches 2 and 3 get coefficients relative to batch 1.
                double coef = Algorithm.OPPolylscf.CalcAutoSpectrumCoef(firstResult, secondInter);

                SetCoefResult(tunnels.Where(x => x.BatchNumber == refOrderTunnels[i].BatchNumber).ToList(), coef);
            }
            // The base reference is later paired with itself as the last entry of Calculate's
            // output.
            return refOrderTunnels[0];
        }

        /// <summary>
        /// 保存模态系数到数据集中
        /// </summary>
        /// <param name="tunnel"></param>
        /// <param name="coef"></param>
        private void SetCoefResult(List<SignalModel> tunnel, double coef)
        {
            if (tunnel == null || tunnel.Count() == 0)
            {
                return;
            }
            int startConvertIndex = 0;
            // The coefficient is stored as a float under "ModalCoief"; models without a Signal are
            // skipped.
            float tranCoef = (float)coef;
            for (int i = startConvertIndex; i < tunnel.Count(); i++)
            {
                if (tunnel[i].Signal != null)
                {
                    tunnel[i].Signal.SetParamValue("ModalCoief", tranCoef);
                }
            }
        }

        /// <summary>
        /// 计算当前数据文件中频谱数据的X轴坐标
        /// </summary>
        /// <param name="signalModel"></param>
        /// <param name="blockSize"></param>
        /// <returns></returns>
        private float[] GetXData(SignalModel signalModel, int blockSize)
        {
            long startIndex = 0;

            // The resolution is the sample rate divided by 2.56 and then by the block size. For
            // example, 2560 Hz and 500 points give 2 Hz, so the axis runs 0, 2, ..., 998.
            float reso = signalModel.Signal.GetSampleFreq() / 2.56f / blockSize;
            float[] result = new float[blockSize];

            for (int j = 0; j < blockSize; j++)
            {
                result[j] = (startIndex + j) * reso;
            }

            return result;
        }

        /// <summary>
        /// 选择的分析点数
        /// </summary>
        protected int SelectedAnalysisPoint
        {
            get { return selectedAnalysisPoint; }
            set 
            {
                if (selectedAnalysisPoint != value)
                {
                    selectedAnalysisPoint = value;
                }
            }
        }

        protected string FirstParamName
        {
            get { return tbParam0.Text;}
            set
            {
                // The value must be non-null, since Trim is called on it.
                tbParam0.Text = value.Trim();
            }
        }

        /// <summary>
        /// 从数据进行计算
        /// </summary>
        protected List<SignalModel> Calculate()
        {
            //1、按批次统计
            //2、一个批次>2,找出参考通道，遍历组内的所有通道和参考通道计算
            List<SignalModel> dataFile = new List<SignalModel>();
            // This runs on the worker thread and groups dataSource by BatchNumber.
            var groupResult = from item in dataSource
                              group item by item.BatchNumber into t
                              select t;
            
            if (groupResult == null)
            {
                return null;
            }

            // Coefficients are computed and written into the source signals before any per-batch
            // spectrum is built.
            SignalModel coefSignal = GetSpectrumCoef(dataSource);
            
            dataFile = new List<SignalModel>();
            foreach (var item in groupResult)
            {
                SignalModel[] items = item.ToArray();

                // Only the first reference in a batch is used; a batch without a reference
                // produces no entries.
                SignalModel refTunnel = items.FirstOrDefault(t => t.IsReference);
                if (refTunnel == null)
                {
                    continue;
                }

                // Each non-reference channel is paired with its batch's reference. For example,
                // batch 1 with R1, A, B and batch 2 with R2, C give three entries, plus the base
                // entry appended below.
                for (int i = 0; i < items.Length; i++)
                {
                    if (refTunnel != items[i])
                    {
                        dataFile.Add(ConvertToTunnel(refTunnel, items[i]));
                    }
                }
            }

           //特殊处理，为了界面显示不紊乱，在列表最后的添加这个数据
            if (coefSignal != null)
            {
                // The base reference paired with itself always goes last, after all batch entries.
                dataFile.Add(ConvertToTunnel(coefSignal, coefSignal));
            }
            return dataFile;
        }
       
        private void DisplayLine()
        {
            Signal[] dataFile = null;
            // Computed results take priority over raw signals whenever a successful, non-empty
            // calculation exists.
            if (IsCalcuated && calculateDataFile != null && calculateDataFile.Count > 0)
            {
                dataFile = GetCalculatedSignal();
            }
            else if (dataSource != null && dgMeaserInfo.SelectedItems != null && dgMeaserInfo.SelectedItems.Count > 0)
            {
                dataFile = GetCurrentSignal();
            }

            // Receives null when neither branch applies.
            freqControl.AddLine(dataFile);
        }
        /// <summary>
        /// 得到当前选中计算的数据
        /// </summary>
        /// <returns></returns>
        private Signal[] GetCalculatedSignal()
        {
            // With nothing selected, the first computed entry is shown.
            if (dgMeaserInfo.SelectedItems.Count == 0)
            {
                return new Signal[] { calculateDataFile[0].Signal };
            }

            Signal[] result = new Signal[dgMeaserInfo.SelectedItems.Count];
            for (int i = 0; i < dgMeaserInfo.SelectedItems.Count; i++)
            {
               // Each selected source row is matched to a computed entry by MeasureNumber; a row
               // with no match shows the first computed entry instead.
               int index = GetSelectIndex(dgMeaserInfo.SelectedItems[i] as SignalModel);
               if (index >= 0)
               {
                   result[i] = calculateDataFile[index].Signal;
               }
               else
               {
                   result[i] = calculateDataFile[0].Signal;
                } 
            }

            return result;
        }

        private int GetSelectIndex(SignalModel model)
        {
            // A linear search returns the index of the first entry with the same MeasureNumber, or
            // -1 if there is none. For example, with MeasureNumbers [3, 5, 8], 5 gives 1 and 4
            // gives -1.
            int itemindex = 0;
            bool resultState = false;
            for (int i = 0; i < calculateDataFile.Count; i++)
            {
                if (model.MeasureNumber == calculateDataFile[i].MeasureNumber)
                {
                    resultState = true;
                    break;
                }
                else
                {
                    itemindex++;
                }
            }

            if (!resultState)
            {
                return -1;
            }
            return itemindex;
        }

        /// <summary>
        /// 得到当前已经选择的信号
        /// </summary> 
        /// <returns></returns>
        private Signal[] GetCurrentSignal()
        {
            // Rows that are not SignalModel leave null slots in the array.
            Signal[] result = new Signal[dgMeaserInfo.SelectedItems.Count];
            for (int i = 0; i < result.Length; i++)
            {
                SignalModel item = dgMeaserInfo.SelectedItems[i] as SignalModel;
                if (item != null)
                {
                    result[i] = item.Signal;
                }
            }
            return result;
        }

        protected virtual dcomplex[] CalculateData(SignalModel refTunnel, SignalModel responseTunnel)
        {
            dcomplex[] result = null;
            if (refTunnel != null && responseTunnel != null)
            {
                //获得计算数据
                float[] refTunnelData = ReadData(refTunnel.Signal);
                float[] responseData = ReadData(responseTunnel.Signal);

                // The spectrum length follows from SelectedAnalysisPoint inside CalcHalfSpectrum;
                // the result is null when either model is null.
                result = Algorithm.OPPolylscf.CalcHalfSpectrum(refTunnelData, responseData, SelectedAnalysisPoint);
            }
            return result;
        }

        public void Dispose()
        {
            // After Dispose, freqControl is null, so ParamChange and RefreshParam would throw
            // NullReferenceException.
            dgParent.Children.Clear();
            dataSource = null;
            dgMeaserInfo.ItemsSource = null;

            wfHost.Dispose();
            wfHost.Child = null;
            freqControl = null;
        }

        private void cmbPointCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbPointCount.SelectedItem != null)
            {
                ComboBoxItem item = cmbPointCount.SelectedItem as ComboBoxItem;
                if (item != null)
                {
                    // The item's Content must convert to an integer; for example, 400 shows "
                    // 2.500Hz" as 1000 divided by the point count.
                    SelectedAnalysisPoint = Convert.ToInt32(item.Content);

                    txtFreq.Text = "  " + (1000f / SelectedAnalysisPoint).ToString("f3") + "Hz";
                }
            }
        }

        private float[] ReadData(Algorithm.Signal signal)
        {
            float[] xtemp;
            float[] result;
            // Returns the first output array of ReadSerialSignalAllData; the second is discarded.
            ModalDataInfo.ReadSerialSignalAllData(signal, out xtemp, out result,false);
            return xtemp;
        }
    }
}
