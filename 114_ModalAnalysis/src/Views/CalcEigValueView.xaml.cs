/*
 * Shows the measurement channels of the current data file in a grid and draws the selected ones on
 * a chart. On load it reads each channel's time signal into a curve, and after an eigenvalue run
 * it builds one spectrum curve per channel. Selecting rows passes the matching channels and, once
 * eigenvalues exist, their spectrum points to ControlHelper.AddLine. The calculation runs on a
 * thread-pool thread, and every UI change is marshalled back through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QUANOFEN;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// Interaction logic for CalcEigValueView.xaml
    /// </summary>
    public partial class CalcEigValueView : UserControl
    {
        public CalcEigValueView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Time-domain curves in channel order, rebuilt by InitFromSignals.
        /// </summary>
        List<SerialData> serialDataCurves = new List<SerialData>();
        /// <summary>
        /// Spectrum curves in channel order, rebuilt after each successful calculation.
        /// </summary>
        List<SerialData> fftDataCurves = new List<SerialData>();
        List<Pen> pens = new List<Pen>();
        /// <summary>
        /// 显示参数更改
        /// </summary>
        public void ParamChange(Display.StyleParamter styleParam)
        {
            eigChat.SetStyleParamter(styleParam);
        }
        public void ClearChart()
        {
        }

        #region private method
        /// <summary>
        /// 数据模型
        /// </summary>
        private EFDDParamsIn EFDDModel { get { return this.DataContext as EFDDParamsIn; } }
                
        /// <summary>
        /// 加载事件
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Curves must exist before a row is selected, because selecting a row draws straight
            // away.
            InitFromSignals();
            if (dgMeaserInfo.SelectedItems.Count == 0 && dgMeaserInfo.Items.Count > 0)
                dgMeaserInfo.SelectedIndex = 0;
        }

        private void dgMeaserInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectionIndexList = new List<int>();
            int index;
            // Maps each selected row to its position in the file's channel list, the same index
            // used for the curve lists.
            foreach (Tunnel item in dgMeaserInfo.SelectedItems)
            {
                index = EFDDModel.CurrentDataFile.Tunnels.IndexOf(item);
                // One row missing from the channel list cancels the redraw for the whole
                // selection.
                if (index == -1) return;
                selectionIndexList.Add(index);
            }
            if (0 < selectionIndexList.Count)
            {
                List<Tunnel> tunnels;
                List<float[]> xDataSet, yDataSet;

                CreateParameters(selectionIndexList.ToArray(), out tunnels, out xDataSet, out yDataSet);
                ControlHelper.AddLine(eigChat, tunnels, xDataSet, yDataSet, EFDDModel.CurrentDataFile.Path, EFDDModel.FFTSize);
            }
        }

        /// <summary>
        /// Before eigenvalues are calculated, only the channel list is filled and both point sets
        /// stay null.
        /// </summary>
        private void CreateParameters(int[] selection, out List<Tunnel> tunnels, out List<float[]> xDataSet, out List<float[]> yDataSet)
        {
            tunnels = null;
            xDataSet = null;
            yDataSet = null;
            if (selection == null || selection.Length == 0)
            {
                return;
            }
            tunnels = new List<Tunnel>(selection.Length);
            xDataSet = EFDDModel.IsEigValueCalculated ? new List<float[]>(selection.Length) : null;
            yDataSet = EFDDModel.IsEigValueCalculated ? new List<float[]>(selection.Length) : null;
            var dataSet = EFDDModel.IsEigValueCalculated ? fftDataCurves : serialDataCurves;
            for (var i = 0; i < selection.Length; i++)
            {
                var tunnelIndex = selection[i];
                tunnels.Add(EFDDModel.CurrentDataFile.Tunnels[tunnelIndex]);

                if (EFDDModel.IsEigValueCalculated)
                {
                    // If the channel index lies past the curve list, the selection position is
                    // used instead; for example index 5 with 3 curves, selected first, reads curve
                    // 0.
                    var item = tunnelIndex < dataSet.Count ? dataSet[tunnelIndex] : dataSet[i];
                    float[] xData = new float[item.Count];
                    float[] yData = new float[item.Count];
                    for (var j = 0; j < item.Count; j++)
                    {
                        double x = 0, y = 0;
                        item.GetData(j, ref x, ref y);
                        xData[j] = (float)x;
                        yData[j] = (float)y;
                    }
                    xDataSet.Add(xData);
                    yDataSet.Add(yData);
                }
            }
        }

        /// <summary>
        /// Does nothing until the model reports loaded data; otherwise it replaces the time curves
        /// for every signal.
        /// </summary>
        private void InitFromSignals()
        {
            if (!EFDDModel.IsDataLoaded)
            {
                return;
            }
            serialDataCurves.Clear();
            pens.Clear();

            for (int i = 0; i < EFDDModel.SignalsCount; i++)
            {
                var tunnel = EFDDModel.CurrentDataFile.Tunnels[i];
                var color = 0;
                // Every curve is cut to MinDataLength, so all channels have the same number of
                // points.
                var curve = GetSignalData(i, EFDDModel.MinDataLength, ref color);

                Pen pen = new Pen(FenbeVel.ElriTix.GetColorBrush(color), 1);

                serialDataCurves.Add(curve);
                pens.Add(pen);
            }
        }

        private SerialData GetSignalData(int index, long lengthLimited, ref int color)
        {
            var tunnel = EFDDModel.CurrentDataFile.Tunnels[index];
            var xdata = new double[lengthLimited];
            var ydata = new double[lengthLimited];
            
            for (var j = 0; j < lengthLimited; j++)
            {
                // Time in seconds; at 1000 Hz sampling, point 3 sits at 0.003.
                xdata[j] = (1.0f / tunnel.SampleFreq) * j;
                // Loads the channel's samples on first use.
                if (!tunnel.IsDataLoaded)
                    DataFile.LoadData(EFDDModel.CurrentDataFile.Path, tunnel);
                ydata[j] = tunnel.Data[j];
            }
            // Samples of every channel in the file are dropped after copying, so the next channel
            // is read from the file again.
            for (var j = 0; j < EFDDModel.CurrentDataFile.Tunnels.Count; j++)
                EFDDModel.CurrentDataFile.Tunnels[j].Data = null;

            var curve = new SerialData(xdata, ydata);
            color = tunnel.Color;

            return curve;
        }
        #endregion

        /// <summary>
        /// Queues the calculation so the UI thread stays free while the model computes.
        /// </summary>
        private void calculateButton_Click(object sender, RoutedEventArgs e)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ThreadJobForCalcEigValue), EFDDModel);
        }

        private void ThreadJobForCalcEigValue(object state)
        {
            var model = state as EFDDParamsIn;
            if (model == null) return;
            // Shows the loading indicator and locks the grid until the result is back.
            this.Dispatcher.Invoke(() =>
            {
                ccLoading.Visibility = Visibility.Visible;
                dgMeaserInfo.IsEnabled = false;
            });
            // Runs on the worker thread; the boolean decides which branch runs below.
            bool ok = model.CalcEigValue();
            this.Dispatcher.Invoke(() =>
            {
                ccLoading.Visibility = Visibility.Collapsed;
                dgMeaserInfo.IsEnabled = true;
                if (ok)
                {
                    // Spectrum curves must be built before the selection is reset, because the
                    // reset redraws.
                    CreateFFTCurves();
                    // Setting the index draws the first channel with its spectrum.
                    if (dgMeaserInfo.Items.Count > 0)
                        dgMeaserInfo.SelectedIndex = 0;
                }
                else
                {
                    FenbeVel.DHMsgBox.Show(ObdeVio.MultiLanguage.GetText(19565), 
                       FenbeVel.DHMsgBoxIcon.Information, null);
                }
            });
        }

        /// <summary>
        /// The model's amplitude array holds SingleOutDataLength values per signal, one after
        /// another.
        /// </summary>
        private void CreateFFTCurves()
        {
            fftDataCurves.Clear();
            for (var i = 0; i < EFDDModel.SignalsCount; i++)
            {
                var lengthLimited = EFDDModel.SingleOutDataLength;
                var ydata = new double[lengthLimited];
                // Signal i starts at i × length, for example length 512 puts signal 2 at 1024.
                Array.Copy(EFDDModel.Ampdata, i * lengthLimited, ydata, 0, lengthLimited);
                // Every spectrum curve shares the same frequency-axis array.
                var curve = new SerialData(EFDDModel.XFFTData, ydata);
                fftDataCurves.Add(curve);
            }
        }

        /// <summary>
        /// 计算按钮可用状态发生更改
        /// </summary>
        private void Button_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool isEnabled = System.Convert.ToBoolean(e.NewValue);
            // Redraws the current selection each time the button becomes enabled; the handler
            // reads neither argument, so nulls are accepted.
            if (isEnabled)
                dgMeaserInfo_SelectionChanged(null, null);
        }
    }
}
