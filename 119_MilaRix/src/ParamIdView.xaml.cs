/*
 * A WPF view hosts a WinForms frequency-selection chart through a WindowsFormsHost and plots one
 * dB curve for each signal that shares the measurement number of the row chosen in the batch grid.
 * Picking a point on the chart or pressing a delete button in the frequency list is passed on to
 * the EFDDViewModel, and a legend with per-curve values at the current frequency is built from the
 * shared curves list. Construction wires the chart and its event, Loaded clears the chart and
 * selects the first batch row, and Release must come last because it unhooks and disposes the
 * host.
 */
using System;
using System.Collections.Generic;
using Display;
using Algorithm;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using PelviFen;

namespace MilaRix {
    public partial class ParamIdView : UserControl {
        private Rectangle[] rectLegends = new Rectangle[4];
        /// <summary>
        /// Shared by both selection handlers: the curve at position j always takes colour
        /// MiddleData.m_lstColor[j], so there can be no more curves than that list has colours.
        /// </summary>
        private List<Signal> curves = new List<Signal>();

        private WindowsFormsHost m_wfHost = new WindowsFormsHost();
        private EFDDControl m_freqSelChart = new EFDDControl();

        /// <summary>
        /// This is null unless the DataContext is an EFDDViewModel, and the handlers use it without
        /// a check, so the DataContext must be set before Loaded runs.
        /// </summary>
        private EFDDViewModel VM { get { return this.DataContext as EFDDViewModel; } }
        public ParamIdView() {
            InitializeComponent();
            // The chart becomes visible only after it is the host's child and the host is inside
            // m_gridChart.
            m_wfHost.Child = m_freqSelChart;
            m_gridChart.Children.Add(m_wfHost);
            // Release removes this subscription again.
            m_freqSelChart.SelectFreq += OnFreqSelectedByChart;
        }
        private void Button_Click_DelFreq(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null)
            {
                return;
            }
            // Each delete button's DataContext is its FrequencyNode row, and that node's Index
            // identifies which selection to remove.
            FrequencyNode node = btn.DataContext as FrequencyNode;
            if(node != null)
            {
                OnFreqUnSelectByButton(node.Index);
            }
        }
        private void Button_Click_CalcModalShape(object sender, RoutedEventArgs e)
        {
            VM.CalcModalShape();
        }
        private void Button_Click_SaveModalShape(object sender, RoutedEventArgs e)
        {
            VM.SaveModalShape();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ClearChart();
            // Selecting row 0 first makes dgBatch.SelectedItem non-null, and the handler reads
            // only its sender, so a null event argument is fine.
            if (VM.FFTReady && VM.Signals.Count > 0)
            {
                dgBatch.SelectedIndex = 0;
                dgBatch_SelectionChanged(this.dgBatch, null);
            }
            VM.SetParam(m_freqSelChart);
        }

        private void OnFreq_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // The details panel is hidden whenever no frequency is selected or the FFT is not
            // ready.
            if(VM.FreqSelecting == null || !VM.FFTReady)
            {
                freqDetailsUG.Visibility = Visibility.Hidden;
                return;
            }
            freqDetailsUG.Visibility = Visibility.Visible;
            // The curves come from the last batch selection, so this stays empty until a batch row
            // has been chosen.
            if (0 < curves.Count)
            {
                List<Pen> pens = new List<Pen>();
                List<SvdInfo> lstSvdInfo = new List<SvdInfo>();
                for (int j = 0; j < curves.Count; j++)
                {
                    curves[j].SetColor(MiddleData.m_lstColor[j]);
                    Pen curvePen = new Pen(FenbeVel.ElriTix.GetColorBrush(MiddleData.m_lstColor[j]), 1.0);
                    pens.Add(curvePen);

                    SvdInfo info = new SvdInfo();
                    info.Text = string.Format("SVD Line #{0}", j + 1);
                    info.PenBrush = curvePen.Brush;
                    if (VM.FreqSelecting != null) {
                        // N3 gives three decimals, so a dB value of 12.3456 for curve j shows as
                        // "SVD 1#: 12.346" when j is 0.
                        info.Freq = string.Format("SVD {0}#: {1:N3}", j + 1, VM.GetDBValue(VM.FreqSelecting.Index, j));
                        m_freqSelChart.SetMacInfo(VM.FreqSelecting.StartPos, VM.FreqSelecting.EndPos);
                    }
                    lstSvdInfo.Add(info);
                }
                if(VM.FreqSelecting != null)
                {
                    freqTextBlock.Text = string.Format("Frequency: {0:N3}",VM.FreqSelecting.Freq);
                    m_FreqLstControl.ItemsSource = lstSvdInfo;
                }
            }
        }
        private void dgPhase_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            if(grid != null)
            {
                ModalSingleShape shape = grid.SelectedItem as ModalSingleShape;
                if(shape != null)
                {
                    ControlHelper.ShowPhaseDetail(shape.MeaShapes);
                }
            }
        }

        /// <summary>
        /// This rebuilds curves from every signal whose MeasureNo matches the selected row: if
        /// signals 0, 2 and 5 have MeasureNo 3, then curves becomes GetDB(0), GetDB(2) and
        /// GetDB(5), coloured with colours 0, 1 and 2.
        /// </summary>
        private void dgBatch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (VM.FFTReady)
            {
                freqDetailsUG.Visibility = Visibility.Visible;
                DataGrid gd = sender as DataGrid;
                SignalViewModel model = gd.SelectedItem as SignalViewModel;
                if (model == null)
                {
                    return;
                }

                List<Pen> pens = new List<Pen>();
                // Replacing the list means a later OnFreq_SelectionChanged works on this batch's
                // curves only.
                curves = new List<Signal>();
                for (int j = 0; j < VM.Signals.Count; j++)
                {
                    if (VM.Signals[j].MeasureNo == model.MeasureNo)
                    {
                        curves.Add(VM.GetDB(j));
                    }
                }
                if (0 < curves.Count)
                {
                    List<SvdInfo> lstSvdInfo = new List<SvdInfo>();
                    for (int j = 0; j < curves.Count; j++)
                    {
                        curves[j].SetColor(MiddleData.m_lstColor[j]);
                        Pen curvePen = new Pen(FenbeVel.ElriTix.GetColorBrush(MiddleData.m_lstColor[j]), 1.0);
                        pens.Add(curvePen);

                        SvdInfo info = new SvdInfo();
                        info.Text = string.Format("SVD Line #{0}", j + 1);
                        info.PenBrush = curvePen.Brush;
                        if (VM.FreqSelecting != null)
                        {
                            info.Freq = string.Format("SVD {0}#: {1:N3}", j + 1, VM.GetDBValue(VM.FreqSelecting.Index, j));
                            m_freqSelChart.SetMacInfo(VM.FreqSelecting.StartPos, VM.FreqSelecting.EndPos);
                        }
                        lstSvdInfo.Add(info);
                    }
                    // Colours are assigned in the loop above, before the curves are handed to the
                    // chart.
                    DrawFFTData(curves);
                    if (VM.FreqSelecting != null)
                    {
                        freqTextBlock.Text = string.Format("Frequency: {0:N3}", VM.FreqSelecting.Freq);
                        m_FreqLstControl.ItemsSource = lstSvdInfo;
                    }
                    // The legend is always refreshed, but the frequency details list only changes
                    // while a frequency is selected.
                    m_ItemsControl.ItemsSource = lstSvdInfo;
                    // An empty selection in the view model also clears any frequency marks left on
                    // the chart.
                    if(0 == VM.FreqSelection.Count)
                    {
                        m_freqSelChart.ClearFreq();
                        m_freqSelChart.ClearAllFreq();
                    }
                }
            }
        }
        public void SetStyleParamter(StyleParamter paramter)
        {
            m_freqSelChart.SetStyleParamter(paramter);
        }
        private void ClearChart() {
            m_freqSelChart.AddLine(null);
            m_freqSelChart.ClearFreq();
        }
        private void DrawFFTData(List<Signal> signals)
        {
            ControlHelper.AddLineForSelectFreq(m_freqSelChart, signals);
        }
        private void OnFreqSelectedByChart(int index)
        {
            VM.OnFreqSelected(index);
        } 
        private void OnFreqUnSelectByChart(int index)
        {
            VM.UnSelectFreqByChart(index);
        }

        /// <summary>
        /// Errors from the chart are swallowed, so the view model's unselect at the end still runs.
        /// </summary>
        private void OnFreqUnSelectByButton(int index)
        {
            try {
                // The chart's StartPos/EndPos values are reset to zero before the selection is
                // removed.
                m_freqSelChart.SetMacInfo(0, 0);
                m_freqSelChart.RemoveSelect(index);
            }
            catch (Exception) {
            }
            VM.UnSelectFreqByChart(index);
        }

        public void Release()
        {
            // The event is unhooked before the chart reference is dropped; after Release, any
            // handler that touches m_freqSelChart would hit a null reference.
            m_freqSelChart.SelectFreq -= OnFreqSelectedByChart;
            m_freqSelChart = null;
            m_wfHost.Child = null;
            m_wfHost.Dispose();
            m_wfHost = null;
            m_gridChart.Children.Clear();
        }
    }
    /// <summary>
    /// One legend or detail row per curve, holding the curve's brush, its label and its formatted
    /// value at the selected frequency.
    /// </summary>
    class SvdInfo
    {
        public Brush PenBrush { get; set; }
        public string Text { get; set; }
        public string Freq { get; set; }
    }
}
