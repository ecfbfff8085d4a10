/*
 * Shows the selected signals, or their FFT results once an FFT has been computed. The FFT button
 * clears old results, runs the FFT and redraws. Changing FFT settings updates the block size and
 * discards results, so the raw signals are shown again until the FFT is run once more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using ObdeVio;
using PelviFen;

namespace MilaRix
{
    /// <summary>
    /// FFTView.xaml 的交互逻辑
    /// </summary>
    public partial class FFTView : UserControl
    {
        private WindowsFormsHost m_wfHost = new WindowsFormsHost();
        private FreqBaseControl m_SerialOrFFTDataChart = new FreqBaseControl();

        public FFTView()
        {
            InitializeComponent();
            m_wfHost.Child = m_SerialOrFFTDataChart;
            m_gbChart.Content = m_wfHost;
        }

        private EFDDViewModel VM { get { return this.DataContext as EFDDViewModel; } }

        private void Button_Click_FFT(object sender, RoutedEventArgs e)
        {
            bool success = false;
            try
            {
                // Old results are cleared first so stale spectra are never shown if the new run
                // fails.
                VM.ClearFFT();
                success = VM.FFT();
            }
            catch (Exception ex)
            {
                // Exceptions are logged as fatal rather than rethrown; success stays false, so the
                // cleanup below still runs.
                Utility.WriteLog(ex.ToString(), Utility.LogLevel.Fatal);
            }
            // Any partial results are dropped, and the chart then shows the raw signals.
            if (!success) VM.ClearFFT();
            this.SignalItems_SelectionChanged(null, null);
        }

        private void FFT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnFFTDataChanged();
        }

        private void OnFFTDataChanged()
        {
            // A settings change invalidates earlier FFT results, so the user must run the FFT
            // again.
            VM.SetAnalysisBlockSize();
            VM.ClearFFT();
            this.SignalItems_SelectionChanged(null, null);
        }

        private void SignalItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ClearChart();
            List<Algorithm.Signal> items = new List<Algorithm.Signal>();
            for (int i = 0; i < m_dgSignalItems.SelectedItems.Count; ++i)
            {
                SignalViewModel item = m_dgSignalItems.SelectedItems[i] as SignalViewModel;
                if (null == item) continue;
                if (VM.FFTReady)
                {
                    // The index is the row's position in the full list, not in the selection:
                    // selecting rows 0 and 2 calls GetFFT(0) and GetFFT(2).
                    Algorithm.Signal fft = VM.GetFFT(m_dgSignalItems.Items.IndexOf(item));
                    // Rows without an FFT result are skipped instead of being drawn empty.
                    if (null != fft) items.Add(fft);
                }
                else
                    items.Add(item.SignalFromSys);
            }

            // The chart was already cleared above, so an empty selection leaves it blank.
            if (0 < items.Count)
                m_SerialOrFFTDataChart.AddLine(items.ToArray());
        }

        public void SetStyleParamter(Display.StyleParamter paramter)
        {
            m_SerialOrFFTDataChart.SetStyleParamter(paramter);
        }

        private void ClearChart()
        {
            // Passing null clears all lines.
            m_SerialOrFFTDataChart.AddLine(null);
        }

        public void Release()
        {
            // Drops the chart and the host; the view cannot draw after this.
            m_SerialOrFFTDataChart = null;
            m_gbChart.Content = null;

            m_wfHost.Dispose();
            m_wfHost = null;
        }
    }
}
