/*
 * Computes, in the background, spectra between each reference channel and the other channels of a
 * data file, and plots either those results or the raw channels selected in the grid. A
 * calculation starts on a pool thread and calls Calculate, which calls GetSpectrumCoef to rescale
 * batches. It then pairs channels via ConvertToTunnel and the overridable CalculateData.
 * SetCalResult returns to the UI thread to set IsCalcuated and redraw. Channel samples are loaded
 * on demand and released after use, so every step that reads Data loads it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Collections.ObjectModel;

using AnalysisInterface;
using Display;
using ViewControl;

namespace ModalAnalysis
{
    /// <summary>
    /// LineCountView.xaml 的交互逻辑
    /// </summary>
    public partial class LineCountView : UserControl, IDisposable, IStyleParamter
    {
        /// <summary>
        /// Guards DisplayLine so calculated results are shown only after a calculation finished
        /// without an exception.
        /// </summary>
        private bool IsCalcuated = false;

        private DataFileInfo currentDataFile;

        private DataFileInfo calculateDataFile;

        private int selectedAnalysisPoint;

        public LineCountView()
        {
            InitializeComponent();
            // Selects the fifth point-count entry by default; cmbPointCount_SelectionChanged turns
            // the selected item into SelectedAnalysisPoint.
            cmbPointCount.SelectedIndex = 4;
        }

        private void btnCal_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first so that any redraw while the calculation runs shows raw channels
            // rather than a stale or partial result.
            IsCalcuated = false; 
            ccLoading.Visibility = Visibility.Visible;
            Action cal = new Action(() =>  {
                this.CalculatedDataFile = this.Calculate();
            });
            // The delegate itself is passed as the async state so SetCalResult can call EndInvoke
            // on it.
            cal.BeginInvoke(new AsyncCallback(this.SetCalResult), cal);
        }

        /// <summary>
        /// Runs as the completion callback, off the UI thread.
        /// </summary>
        private void SetCalResult(object o)
        {
            IAsyncResult ar = (IAsyncResult)o;
            Exception error = null;
            try
            {
                ((Action)ar.AsyncState).EndInvoke(ar);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            // UI controls may only be touched on the dispatcher thread, so the result flag, redraw
            // and error box are marshalled there.
            this.Dispatcher.Invoke(new Action(() => 
            {
                IsCalcuated = error == null;
                this.DisplayLine();
                ccLoading.Visibility = Visibility.Hidden;
                if (error != null)
                {
                    FenbeVel.DHMsgBox.Show(error.Message, FenbeVel.DHMsgBoxIcon.Error);
                }
            }), null);
        }

        private void dgMeaserInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.DisplayLine();
        }

        public DataFileInfo CurrentDataFile
        {
            get { return this.currentDataFile; }
            // Assigning a file discards any earlier result, binds the new channels and redraws;
            // LoadData may set currentDataFile back to null.
            set
            {
                this.IsCalcuated = false;
                this.currentDataFile = value;
                this.CalculatedDataFile = null;
                this.LoadData();
                this.DisplayLine();
            }
        }

        internal DataFileInfo CalculatedDataFile
        {
            get { return this.calculateDataFile; }
            set { this.calculateDataFile = value; }
        }

        #region 设置样式
        public void ParamChange(StyleParamter styleParamter)
        {
            this.freqControl.SetStyleParamter(styleParamter);
        }

        public void RefreshParam()
        {
            freqControl.GetChat().ReSetStyleParam();
        }
        #endregion

        private void LoadData()
        {
            // The view only works for the OPPolyLSCF and EFDD recognition methods; for any other
            // method the file is dropped and the grid keeps its old source.
            if (ModelData.ST.ModelST.SelectedRecognizeMethod.Method != ModalID.OPPolyLSCF
                && ModelData.ST.ModelST.SelectedRecognizeMethod.Method != ModalID.EFDD)
            {
                this.currentDataFile = null;
                return;
            }
            if (this.currentDataFile == null) return;

            this.dgMeaserInfo.ItemsSource = this.currentDataFile.Tunnels;
            // Selecting the first channel triggers a redraw through the grid's selection handler.
            this.dgMeaserInfo.SelectedIndex = 0;
        }

        /// <summary>
        /// Loads the channel's samples from the file on first use; returns null for a null channel.
        /// </summary>
        private float[] GetTunnelData(Tunnel tunnel)
        {
            if (tunnel == null) return null;
            if (!tunnel.IsDataLoaded)
            {
                DataFile.LoadData(this.currentDataFile.Path, tunnel);
            }
            return tunnel.Data;
        }

        /// <summary>
        /// Builds a result channel from the reference/response pair. Its Data holds the x axis
        /// followed by interleaved complex values from CalculateData. With a 512-point result the
        /// Data array holds 1536 floats.
        /// </summary>
        private Tunnel ConvertToTunnel(Tunnel referTunnel, Tunnel desTunnel)
        {
            if (!referTunnel.IsDataLoaded)
                DataFile.LoadData(this.currentDataFile.Path, referTunnel);
            if (!desTunnel.IsDataLoaded)
                DataFile.LoadData(this.currentDataFile.Path, desTunnel);

            Tunnel calTunnel = ControlHelper.ConvertToTunnel(referTunnel, desTunnel, this.SelectedAnalysisPoint);

            Algorithm.dcomplex[] outputData = this.CalculateData(referTunnel, desTunnel);
            calTunnel.IsFromDataFile = false;
            calTunnel.Data = this.ConvertSourceToData(this.GetXData(calTunnel, outputData.Length), outputData);

            return calTunnel;
        }

        /// <summary>
        /// Scales every batch so its reference auto spectrum matches the lowest-BatNo reference.
        /// For each further reference the coefficient is computed against the first reference's
        /// auto spectrum, and all channels sharing that reference's BatNo are multiplied in place.
        /// Returns the first reference, or null when no channel is marked as reference.
        /// </summary>
        private Tunnel GetSpectrumCoef(List<Tunnel> tunnels)
        {
            if (tunnels == null || tunnels.Count == 0) return null;
            IEnumerable<Tunnel> refTunnels = tunnels.Where(x => x.IsRefer == true).Select(x => x);
            if (refTunnels == null || refTunnels.Count() == 0)
                return null;

            List<Tunnel> refOrderTunnels = refTunnels.OrderBy(x => x.BatNo).ToList();
            // Channel data is loaded first so the spectra and rescaling below read the samples.
            foreach (Tunnel t in tunnels) this.GetTunnelData(t);
            Algorithm.dcomplex[] refTunnel0 = Algorithm.OPPolylscf.CalcHalfSpectrum(refOrderTunnels[0].Data, refOrderTunnels[0].Data, this.SelectedAnalysisPoint);
            for (int i = 1; i < refOrderTunnels.Count; i++)
            {
                Algorithm.dcomplex[] refTunneli = Algorithm.OPPolylscf.CalcHalfSpectrum(refOrderTunnels[i].Data, refOrderTunnels[i].Data, this.SelectedAnalysisPoint);
                double coef = Algorithm.OPPolylscf.CalcAutoSpectrumCoef(refTunnel0, refTunneli);
                refTunneli = null;
                CalCoefResult(tunnels.Where(x => x.BatNo == refOrderTunnels[i].BatNo).ToList(), coef);
            }

            return refOrderTunnels[0];
        }

        /// <summary>
        /// Multiplies every sample in place; with coef 0.5 a sample of 4.0 becomes 2.0. A null or
        /// empty list leaves everything unchanged.
        /// </summary>
        private void CalCoefResult(List<Tunnel> tunnel, double coef)
        {
            if (tunnel == null || tunnel.Count() == 0) return;
            for (int i = 0; i < tunnel.Count(); i++)
            {
                for (int j = 0; j < tunnel[i].Data.Length; j++)
                {
                    tunnel[i].Data[j] = (float)(tunnel[i].Data[j] * coef);
                }
            }
        }

        /// <summary>
        /// Packs the x axis and complex values into one array of length 3 × xData.Length. For 4 x
        /// values the result is [x0..x3, re0, im0, re1, im1, re2, im2, re3, im3]. Surplus y values
        /// are cut off by the j bound, and missing ones leave zeros.
        /// </summary>
        protected float[] ConvertSourceToData(float[] xData, Algorithm.dcomplex[] yData)
        {
            float[] result = new float[xData.Length * 3];
            Array.Copy(xData, result, xData.Length);
            for (int i = 0, j = xData.Length; i < yData.Length && j < result.Length; i++)
            {
                result[j++] = (float)yData[i].re;
                result[j++] = (float)yData[i].im;
            }
            return result;
        }

        /// <summary>
        /// Builds evenly spaced x values starting at 0. With SampleFreq 2560 and blockSize 512 the
        /// step is 2560 / 2.56 / 512 = 1.953125, so xData is 0, 1.953125, 3.90625, …
        /// </summary>
        private float[] GetXData(Tunnel tunnel, int blockSize)
        {
            long startPos = 0;
            float step = tunnel.SampleFreq / 2.56f / blockSize;
            float[] xData = new float[blockSize];
            for (int i = 0; i < blockSize; i++)
                xData[i] = (startPos + i) * step;
            return xData;
        }


        protected int SelectedAnalysisPoint
        {
            get { return this.selectedAnalysisPoint; }
            set
            {
                if (this.selectedAnalysisPoint != value)
                {
                    this.selectedAnalysisPoint = value;
                }
            }
        }

        protected string FirstParamName
        {
            get { return this.tbParam0.Text; }
            set { this.tbParam0.Text = value.Trim(); }
        }

        protected DataFileInfo Calculate()
        {
            DataFileInfo fileInfo = new DataFileInfo();
            // Channels are grouped by BatNo. Each group is paired against its own first reference
            // channel, and groups without one are skipped.
            var cols = from item in this.CurrentDataFile.Tunnels group item by item.BatNo into t select t;
            if (cols == null) return null;
            // Loads and rescales all channel data before the per-group spectra are computed, so
            // those spectra see the scaled samples.
            Tunnel refTunnel = GetSpectrumCoef(this.CurrentDataFile.Tunnels.ToList());
            fileInfo.Tunnels = new ObservableCollection<Tunnel>();
            foreach (var collect in cols)
            {
                Tunnel[] tunnel = collect.ToArray();
                Tunnel reference = tunnel.FirstOrDefault(t => t.IsRefer == true);
                if (reference == null) continue;
                for (int i = 0; i < tunnel.Length; i++)
                {
                    if (reference == tunnel[i]) continue;
                    fileInfo.Tunnels.Add(this.ConvertToTunnel(reference, tunnel[i]));
                }
            }
            // The reference-with-itself result is appended last; GetCalculatedSignal relies on
            // this position when a reference channel has no direct match.
            if (refTunnel != null)
            {
                fileInfo.Tunnels.Add(this.ConvertToTunnel(refTunnel, refTunnel));
            }

            // Releases the loaded samples, including the scaled ones, so later displays reload the
            // unscaled data from the file.
            foreach (Tunnel item in this.CurrentDataFile.Tunnels)
            {
                if (item.IsDataLoaded)
                    item.Data = null;
            }

            return fileInfo;
        }

        /// <summary>
        /// Prefers calculated results, falls back to the selected raw channels, and passes null to
        /// the chart when neither is available.
        /// </summary>
        private void DisplayLine()
        {
            Algorithm.Signal[] signal = null;
            if (this.IsCalcuated && this.CalculatedDataFile != null)
                signal = this.GetCalculatedSignal();
            else if (this.CurrentDataFile != null && this.dgMeaserInfo.SelectedItems != null && this.dgMeaserInfo.SelectedItems.Count > 0)
                signal = this.GetCurrentSignal();
            this.freqControl.AddLine(signal);
        }

        /// <summary>
        /// Maps each selected source channel to its calculated counterpart by First. An unmatched
        /// reference channel takes the last result, which is the auto spectrum. An unmatched
        /// response channel takes the first result.
        /// </summary>
        private Algorithm.Signal[] GetCalculatedSignal()
        {
            Algorithm.Signal[] result = new Algorithm.Signal[this.dgMeaserInfo.SelectedItems.Count];
            for (int i = 0; i < this.dgMeaserInfo.SelectedItems.Count; i++)
            {
                int index = this.dgMeaserInfo.Items.IndexOf(this.dgMeaserInfo.SelectedItems[i]);
                if (!this.currentDataFile.Tunnels[index].IsDataLoaded)
                {
                    DataFile.LoadData(this.currentDataFile.Path, this.currentDataFile.Tunnels[index]);
                }
                if (index >= 0)
                {
                    Tunnel forward = this.First(this.CalculatedDataFile.Tunnels, this.currentDataFile.Tunnels[index]);
                    if (forward != null)
                    {
                        result[i] = forward.ToSignal();
                    }
                    else
                    {
                        if (this.currentDataFile.Tunnels[index].IsRefer == true)
                        {
                            result[i] = this.CalculatedDataFile.Tunnels[this.CalculatedDataFile.Tunnels.Count - 1].ToSignal();
                        }
                        else if (this.CalculatedDataFile.Tunnels.Count > 0)
                        {
                            result[i] = this.CalculatedDataFile.Tunnels[0].ToSignal();
                        }
                    }
                    
                }
                else
                {
                    result[i] = this.CalculatedDataFile.Tunnels[0].ToSignal();
                }
                // Frees the source channel's samples once its signal has been produced.
                this.currentDataFile.Tunnels[index].Data = null;
            }
            return result;
        }

        /// <summary>
        /// Loads each selected channel, converts it to a signal and frees its samples; non-Tunnel
        /// selections leave a null slot.
        /// </summary>
        private Algorithm.Signal[] GetCurrentSignal()
        {
            Algorithm.Signal[] result = new Algorithm.Signal[this.dgMeaserInfo.SelectedItems.Count];
            for (int i = 0; i < result.Length; i++)
            {
                Tunnel tunnel = this.dgMeaserInfo.SelectedItems[i] as Tunnel;
                if (tunnel == null) continue;
                if (!tunnel.IsDataLoaded)
                    DataFile.LoadData(this.currentDataFile.Path, tunnel);
                result[i] = tunnel.ToSignal();
                tunnel.Data = null;
            }
            return result;
        }

        /// <summary>
        /// Returns the first calculated channel whose ResponseSignalSerial equals the source
        /// channel's SN, or null.
        /// </summary>
        private Tunnel First(IEnumerable<Tunnel> source, Tunnel tunnel)
        {
            Tunnel curTunnel = null;
            if (source == null || tunnel == null) return curTunnel;
            foreach (Tunnel item in source)
            {
                if (item.ResponseSignalSerial == tunnel.SN)
                {
                    curTunnel = item;
                    break;
                }
            }
            return curTunnel;
        }

        /// <summary>
        /// Hook for subclasses that produce the complex result per channel pair; the base returns
        /// null.
        /// </summary>
        protected virtual Algorithm.dcomplex[] CalculateData(Tunnel refTunnel, Tunnel responseTunnel)
        {
            return null;
        }

        #region IDisposable 成员

        /// <summary>
        /// Disposes the Windows Forms host and drops the chart references.
        /// </summary>
        public void Dispose()
        {
            this.wfHost.Dispose();
            this.wfHost.Child = null;
            this.freqControl = null;
        }

        private void cmbPointCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cmbPointCount.SelectedItem != null)
            {
                ComboBoxItem item = this.cmbPointCount.SelectedItem as ComboBoxItem;
                if (item != null)
                {
                    SelectedAnalysisPoint = Convert.ToInt32(item.Content);
                    // Shows 1000 divided by the point count to three decimals; a count of 2048
                    // would display "  0.488Hz".
                    txtFreq.Text = "  " + (1000 / (float)SelectedAnalysisPoint).ToString("f3") + "Hz";
                }
            }
        }
        #endregion
    }
}
