using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Display;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// First step of the auto/cross spectrum tab: pick the FFT settings, compute the spectra of the data file's
    /// channels (SpectrumXProxy.Calculate) and show the selected channels' curves of the chosen category.
    /// </summary>
    public partial class FFTSpectrumView : UserControl
    {
        public FFTSpectrumView()
        {
            InitializeComponent();
        }

        internal SpectrumXProxy Proxy
        {
            get { return DataContext as SpectrumXProxy; }
        }

        public void ParamChange(StyleParamter styleParam)
        {
            spectrumChat.SetGDIColors(styleParam.ClrChartPanel, styleParam.ClrGrid);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DrawCurves();
        }

        private void Button_Click_Calculate(object sender, RoutedEventArgs e)
        {
            if (Proxy == null || Proxy.Status < STATUS.DATAREADY)
                return;
            Proxy.Calculate();
            if (dgTunnels.SelectedItems.Count == 0 && dgTunnels.Items.Count > 0)
                dgTunnels.SelectedIndex = 0;
            DrawCurves();
        }

        private void dgTunnels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DrawCurves();
        }

        private void Category_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DrawCurves();
        }

        /// <summary>
        /// Only spectra are drawn: the proxy keeps no raw curves, so nothing shows before Calculate.
        /// Each channel's pen takes the channel's colour.
        /// </summary>
        private void DrawCurves()
        {
            if (Proxy == null || Proxy.Status < STATUS.FFTREADY)
            {
                spectrumChat.ClearData();
                return;
            }
            Proxy.DrawingPens.Clear();
            foreach (var t in Proxy.CurrentDataFile.Tunnels)
            {
                System.Drawing.Color c = System.Drawing.Color.FromArgb(t.Color);
                Proxy.DrawingPens.Add(new Pen(new SolidColorBrush(Color.FromArgb(255, c.R, c.G, c.B)), 1));
            }
            List<int> items = new List<int>();
            foreach (object item in dgTunnels.SelectedItems)
            {
                int index = dgTunnels.Items.IndexOf(item);
                if (index >= 0)
                    items.Add(index);
            }
            Proxy.DrawCurves(spectrumChat, items.ToArray());
        }
    }
}
