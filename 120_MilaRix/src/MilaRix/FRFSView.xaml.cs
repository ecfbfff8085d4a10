/*
 * Shows frequency-response curves for the rows selected in a measurement grid. The grid is bound
 * to DataSource once the control has loaded, and every selection change rebuilds the whole chart.
 * For each selected model with a Signal, a block is read over the shared UtilData.CalDataPosition
 * range and added as one curve. A second curve is then built from that block and the model's
 * VirLine complex values. The chart title shows the VirValue of the last selected model that has a
 * Signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using ObdeVio;
using Algorithm;
using Display;
using PelviFen;
namespace MilaRix
{
    /// <summary>
    /// FRFSView.xaml 的交互逻辑
    /// </summary>
    public partial class FRFSView : UserControl,IDisposable
    {
        private List<SignalModel> dataSource;

        public FRFSView()
        {
            InitializeComponent();

            freqControl.InitControl(false,false);
            // Selection changes on the grid are the only path by which the chart is rebuilt, apart
            // from rebinding through DataSource.
            dgMeasureInfo.AddSelectionEvent(dgMeasureInfo_SelectionChanged);
            this.Loaded += FRFSView_Loaded;
        }

        public List<SignalModel> DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                // Before Loaded fires, only the field is stored; FRFSView_Loaded then assigns
                // Util.CurrentDataSource, which replaces any value set earlier.
                if (this.IsLoaded)
                {
                    bool isLoad = false;
                    // isLoad marks the first binding of the grid. Only later rebindings call the
                    // selection handler directly, with null event args, so the chart follows the
                    // new list.
                    if (dgMeasureInfo.ItemsSource == null)
                    {
                        isLoad = true;
                    }
                    dgMeasureInfo.ItemsSource = dataSource;
                    if (!isLoad)
                    {
                        dgMeasureInfo_SelectionChanged(dgMeasureInfo, null);
                    }
                }
            }
        }

        private void FRFSView_Loaded(object sender, RoutedEventArgs e)
        {
            DataSource = Util.CurrentDataSource;
        }

        public void ParamChange(StyleParamter styleParam)
        {
            freqControl.ParamChange(styleParam);
        }

        public void RefreshParam()
        {
            freqControl.RefreshParam();
        }

        private void dgMeasureInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection or no data, the chart is cleared by handing it an empty array
            // rather than null.
            if (dgMeasureInfo.SelectItems == null || dgMeasureInfo.SelectItems.Count == 0 || dataSource == null)
            {
                freqControl.AddSignal(new Signal[0]);
                return;
            }

            var selectSignals = dgMeasureInfo.SelectItems;
            // If any step of the conversion throws, AddSignal is never reached and the chart keeps
            // its previous curves.
            try
            {
                double lineNumber = 0;
                float[] xData = null;
                List<Signal> desSignals = new List<Signal>();
                // Each contributing model adds two curves in order: its block signal, then the
                // complex VirLine curve built from that block.
                foreach (SignalModel dataFile in selectSignals)
                {
                    if (selectSignals != null && dataFile.Signal != null)
                    {
                        xData = ConvertToSignal(desSignals, dataFile.Signal);
                        ConvertToMagSignal(desSignals, xData, dataFile.VirLine);
                        // lineNumber ends as the VirValue of the last contributing model; for
                        // example 3.14159 appears in the title as "3.14".
                        lineNumber = dataFile.VirValue;
                    }
                }
                freqControl.SetChatName(string.Format(MultiLanguage.GetText(19574), lineNumber.ToString("F2")));              
                freqControl.AddSignal(desSignals.ToArray());
            }
            catch
            { }
        }

        private float[] ConvertToSignal(List<Signal> desSignals, Signal signal)
        {
            if (signal == null)
            {
                return null;
            }

            float[] yDatas;
            float[] xDatas;
            // The window is inclusive at both ends, so the count is End - Start + 1; for example
            // 100..355 reads 256 points.
            ModalDataInfo.ReadBlockSignalData(signal, (int)UtilData.CalDataPosition.StartIndex, (int)(UtilData.CalDataPosition.EndIndex - UtilData.CalDataPosition.StartIndex + 1), out xDatas, out yDatas);

            // If BuildBlockSignal yields null, no curve is added, but the data array is still
            // returned to the caller.
            Signal result = ModalData.BuildBlockSignal(signal, yDatas, xDatas);
            if (result != null)
            {
                desSignals.Add(result);
            }

            // The returned array is the one the caller passes as xData to ConvertToMagSignal.
            return yDatas;
        }

        private void ConvertToMagSignal(List<Signal> signals, float[] xData, dcomplex[] yData)
        {
            if (yData == null)
            {
                return;
            }

            // Real and imaginary parts are interleaved; for example (1+2i, 3+4i) becomes [1, 2, 3,
            // 4].
            float[] yDatas = new float[yData.Length * 2];
            for (int i = 0; i < yData.Length; i++)
            {
                yDatas[i * 2] = (float)yData[i].re;
                yDatas[i * 2 + 1] = (float)yData[i].im;
            }
            // The last signal in the list serves as the template, so this must run right after
            // ConvertToSignal has added one, and the list must not be empty.
            Signal result = ModalData.BuildBlockSignal(signals[signals.Count - 1], xData, yDatas);

            // The new curve takes the template's name with localized text 19048 appended.
            result.ChangeSignalName(result.GetName() + MultiLanguage.GetText(19048));

            if (result != null)
            {
                signals.Add(result);
            }
        }

        public void Dispose()
        {
            dataSource = null;
            dgMeasureInfo.ItemsSource = null;
            dataSource = null;
            freqControl.Dispose();
        }
    }
}
