using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using ObdeVio;
using FenbeVel;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// Sets the parameters of the unattended modal analysis (FFTParametersForUILess): spectrum
    /// settings, algorithm, and the base frequencies with their search bands, comma separated.
    /// Text ids 62700-62707 and 62709 are chosen (no file records them).
    /// </summary>
    public partial class AutoModalParamWindow : Window
    {
        public AutoModalParamWindow()
        {
            InitializeComponent();
            FFTParametersForUILess p = FFTParametersForUILess.Instance;
            Title = MultiLanguage.GetText(62700);
            tbFFTSize.Text = MultiLanguage.GetText(62701);
            tbFFTWindow.Text = MultiLanguage.GetText(62702);
            tbOverlap.Text = MultiLanguage.GetText(62703);
            tbAlgorithm.Text = MultiLanguage.GetText(62704);
            tbBaseFreqs.Text = MultiLanguage.GetText(62705);
            tbErrorFreqs.Text = MultiLanguage.GetText(62706);
            btnOK.Content = MultiLanguage.GetText(62707);
            btnCancel.Content = MultiLanguage.GetText(93);

            cbFFTSize.ItemsSource = p.AvaliableFFTSizes;
            cbFFTSize.SelectedItem = p.FFTSize;
            cbFFTWindow.ItemsSource = p.AvaliableFFTWindows;
            cbFFTWindow.SelectedItem = p.FFTWindow;
            cbOverlap.ItemsSource = p.AvaiableOverlaps;
            cbOverlap.SelectedItem = p.Overlap;
            // index = Algorithm: 0 auto/cross spectrum, 1 pipeline spectrum (AutoDataAnalysis)
            cbAlgorithm.ItemsSource = new string[] { MultiLanguage.GetText(19941), MultiLanguage.GetText(19942) };
            cbAlgorithm.SelectedIndex = p.Algorithm;
            txtBaseFreqs.Text = Join(p.BaseFreqs);
            txtErrorFreqs.Text = Join(p.ErrorFreqs);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            float[] baseFreqs = Parse(txtBaseFreqs.Text);
            float[] errorFreqs = Parse(txtErrorFreqs.Text);
            if (baseFreqs == null || errorFreqs == null || baseFreqs.Length != errorFreqs.Length)
            {
                DHMsgBox.Show(MultiLanguage.GetText(62709), DHMsgBoxIcon.Warning, null, true, 4);
                return;
            }
            FFTParametersForUILess p = FFTParametersForUILess.Instance;
            p.FFTSize = (int)cbFFTSize.SelectedItem;
            p.FFTWindow = (string)cbFFTWindow.SelectedItem;
            p.Overlap = (int)cbOverlap.SelectedItem;
            p.Algorithm = cbAlgorithm.SelectedIndex;
            p.BaseFreqs = baseFreqs;
            p.ErrorFreqs = errorFreqs;
            DialogResult = true;
        }

        private static string Join(float[] values)
        {
            return values == null ? string.Empty : string.Join(", ", values.Select(v => v.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>Comma separated numbers; null when one is not a number.</summary>
        private static float[] Parse(string text)
        {
            string[] parts = (text ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            float[] values = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                {
                    return null;
                }
            }
            return values;
        }
    }
}
