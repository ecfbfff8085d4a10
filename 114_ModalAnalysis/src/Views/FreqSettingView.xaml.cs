/*
 * Code-behind for a view that shows frequency-response curves from the SpectrumXProxy in
 * DataContext, lets the user pick frequencies on the chart, and starts vector calculation and
 * parameter saving. Once the proxy status reaches FFTREADY, all FFT curves are fetched once and
 * cached as float arrays. The grid selection then chooses which channel curves are drawn, and a
 * checkbox adds the sum curve as help data. Chart picks add SelectedFreqNode entries to the
 * proxy's Selection, and delete buttons remove both the chart mark and the entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Display;
using ZalneBex;
using ObdeVio;
using FenbeVel;

namespace ModalAnalysis.Views
{
    public partial class FreqSettingView : UserControl
    {
        public FreqSettingView()
        {
            InitializeComponent();
            // Subscribed once here; each chart pick becomes a node in the proxy's Selection
            // through OnSelected.
            fsChart.SelectFreq += OnSelected;
        }

        /// <summary>
        /// Cached float copies of the proxy's FFT data; a null xData means nothing is loaded yet,
        /// so drawing and the sum checkbox load on demand.
        /// </summary>
        private float[] sumData;
        private float[] xData;
        private List<float[]> yData;

        public void ParamChange(StyleParamter styleParam)
        {
            fsChart.SetStyleParamter(styleParam);
        }

        private void OnSelected(int index)
        {
            // ID is always 0 here; Freqency is read from the proxy for the picked index.
            Proxy.Selection.Add(new SelectedFreqNode
                                { ID = 0, Index = index, Freqency = Proxy.GetXData(index) });
        }

        private void OnUnselected(SelectedFreqNode deleting)
        {
            // The chart mark is removed by the node's stored Index, so that value must still be
            // the chart index of the original pick.
            fsChart.RemoveSelect(deleting.Index);
            Proxy.Selection.Remove(deleting);
        }

        internal SpectrumXProxy Proxy
        {
            // Null when DataContext is not a SpectrumXProxy, for example before binding.
            get { return DataContext as SpectrumXProxy; }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A status below FFTREADY, that is INVALID or DATAREADY, means no spectrum yet, so
            // nothing is loaded, drawn or linked.
            if (Proxy == null || Proxy.Status < STATUS.FFTREADY)
                return;
            LoadCurvesData();

            if (dgMeaserInfo.Items.Count > 0)
            {
                dgMeaserInfo.SelectedIndex = 0;
                DrawCurves();
            }
            // Chart and proxy are linked both ways only after this check passes, so an early
            // return leaves them unlinked.
            Proxy.FsChart = fsChart;
            fsChart.Proxy = Proxy;
        }

        private void LoadCurvesData()
        {
            double[] x;
            double[] y;
            double[] sum;
            // y comes back flat, one curve after another: with n = xData.Length, curve i fills
            // y[i*n] through y[i*n+n-1], so with n = 512 curve 2 starts at 1024.
            int count = Proxy.GetAllFFTCurvesData(out x, out y, out sum);
            xData = x.ToSingle();
            sumData = sum.ToSingle();
            yData = new List<float[]>();
            for (int i = 0; i < count; i++)
            {
                var py = new float[xData.Length];
                for (int ll = 0; ll < py.Length; ll++)
                    py[ll] = (float)y[i * xData.Length + ll];

                yData.Add(py);
            }
        }

        private void Button_Click_DeleteFreqNode(object sender, RoutedEventArgs e)
        {
            if (Proxy == null || Proxy.Status < STATUS.FFTREADY)
                return;
            var button = sender as Button;
            if (button == null) return;
            var node = button.DataContext as SelectedFreqNode;
            if (node == null) return;
            OnUnselected(node);
        }

        private void Button_Click_Caculate(object sender, RoutedEventArgs e)
        {
            if (Proxy == null || Proxy.Status < STATUS.FFTREADY)
                return;
            Proxy.CaculateVec();
        }

        #region private

        private void dgMeaserInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Proxy == null || Proxy.Status < STATUS.FFTREADY)
                return;
            DrawCurves();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (Proxy == null || Proxy.Status < STATUS.FFTREADY)
                return;
            if (xData == null)
                LoadCurvesData();
            fsChart.SetHelpData(xData, sumData);
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Proxy == null || Proxy.Status < STATUS.FFTREADY)
                return;
            fsChart.SetHelpData(null, null);
        }

        /// <summary>
        ///     绘制频响曲线
        /// </summary>
        private void DrawCurves()
        {
            if (xData == null)
                LoadCurvesData();
            var nolineDatas = new List<float[]>();
            var nodataLists = new List<float[]>();
            var tunnels = new List<Tunnel>();
            for (int i = 0; i < dgMeaserInfo.SelectedItems.Count; i++)
            {
                // The row position picks both the tunnel and the curve, so grid rows must stay in
                // the same order as CurrentDataFile.Tunnels and the FFT curves.
                int index = dgMeaserInfo.Items.IndexOf(dgMeaserInfo.SelectedItems[i]);
                tunnels.Add(Proxy.CurrentDataFile.Tunnels[index]);
                nolineDatas.Add(xData);
                nodataLists.Add(yData[index]);
            }

            // The last argument is 2.56 times the point count, truncated to int; for example, 10
            // points give 25.
            ControlHelper.AddLineForSelectFreq(fsChart, tunnels, nolineDatas, nodataLists, (int)(xData.Length*2.56f));

            // Help data is applied after the curves, so the sum overlay follows the checkbox on
            // each redraw.
            if (cbSUM.IsChecked.Value)
                fsChart.SetHelpData(xData, sumData);
            else
                fsChart.SetHelpData(null, null);
        }

        /// <summary>
        /// Saves the proxy's parameters to a chosen file in the same project folder
        /// ModelValidationTab scans; nothing happens when there are no parameters or no path is
        /// chosen.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ModelParamFileInfo paramfile = Proxy.GetParams();
            if (paramfile == null)
                return;
            string path = null;
            WpfUtil.SaveFile(4814, Path.Combine(MAGlobal.ST.ProjectPath, MultiLanguage.GetText(4438)), ref path);
            if (path != null)
            {
                ModelParamFile.Write(path, paramfile);
                DHMsgBox.Show(7002, DHMsgBoxIcon.Information);
            }
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Shows phase details for the selected parameter row, but only when parameters and
            // their phase data both exist.
            ModelParamFileInfo paramfile = Proxy.GetParams();
            if (paramfile != null && paramfile.ModeScfcPhase != null)
            {
                ControlHelper.ShowPhaseDetial(paramfile.ModeScfcPhase, paramfile.ModelExperMethod, paramfile.Nii,
                                              paramfile.Noo, dgParameters.SelectedIndex, dgParameters.Items.Count);
            }
        }

        #endregion
    }

    /// <summary>
    /// Only ID raises change notification, and only when its value differs; Index and Freqency are
    /// plain properties, so later changes to them do not update bindings.
    /// </summary>
    public class SelectedFreqNode : NotifyPropertyChanged
    {
        private int id;

        public int ID
        {
            get { return id; }
            set
            {
                if (value != id)
                {
                    id = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        public int Index { get; set; }
        public double Freqency { get; set; }
    }
}
