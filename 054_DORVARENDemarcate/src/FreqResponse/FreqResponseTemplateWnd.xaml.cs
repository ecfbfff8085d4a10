// The template window of the frequency response item (FrequenceResponseHelper.ShowConfig); no file of
// the first commit holds it. Plainest form: the template name, one line per upper-frequency range
// ("range: f1, f2, ..."), the input voltage, the sampling delay and the average count. Its two messages
// have chosen text ids 62695 ("Enter the frequencies as whole numbers above 0.") and 62696 ("Enter at least
// one range with its frequencies."), no file recording them.
using System;
using System.Collections.Generic;
using System.Windows;
using ObdeVio;
using DH;

namespace DORVAREN.Demarcate.FreqResponse
{
    public partial class FreqResponseTemplateWnd : Window
    {
        public FreqResponseTemplateWnd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The template edited; on OK it is replaced by the edited copy.
        /// </summary>
        public DecmarcateTemplate<string, int> DemarcateTemplate { get; set; }

        private FreqResponseExtendParameter ExtendParameter
        {
            get
            {
                FreqResponseExtendParameter param = DemarcateTemplate == null ? null : DemarcateTemplate.ExtendParameter as FreqResponseExtendParameter;
                return param ?? new FreqResponseExtendParameter();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DemarcateTemplate == null)
            {
                DemarcateTemplate = new DecmarcateTemplate<string, int>();
            }
            txtName.Text = DemarcateTemplate.TemplateName;
            txtRanges.Text = string.Empty;
            foreach (MeasureRange<string, int> range in DemarcateTemplate.Ranges)
            {
                txtRanges.Text += range.Scope + ": " + string.Join(", ", range.Standards) + "\r\n";
            }
            FreqResponseExtendParameter param = ExtendParameter;
            txtInputVoltage.Text = param.InputVoltage.ToString();
            txtDelay.Text = param.Delay.ToString();
            txtAverage.Text = param.Average.ToString();
        }

        private void OnCloseClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OnSubmitClicked(object sender, RoutedEventArgs e)
        {
            if (txtName.Text.Trim().Length < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(StrainValue.MultiLanguageResString.TemplateNameMsg), MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            List<MeasureRange<string, int>> ranges = new List<MeasureRange<string, int>>();
            foreach (string line in txtRanges.Text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = line.IndexOf(':');
                MeasureRange<string, int> range = new MeasureRange<string, int>();
                range.Scope = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                int freq;
                foreach (string s in (colon < 0 ? string.Empty : line.Substring(colon + 1)).Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!int.TryParse(s, out freq) || freq <= 0)
                    {
                        MessageBox.Show(MultiLanguage.GetText(62695), MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                    range.Standards.Add(freq);
                }
                if (range.Scope.Length > 0 && range.Standards.Count > 0)
                {
                    ranges.Add(range);
                }
            }
            if (ranges.Count < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(62696), MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            FreqResponseExtendParameter param = ExtendParameter;
            param.InputVoltage = txtInputVoltage.Text.ToInt32(param.InputVoltage);
            param.Delay = txtDelay.Text.ToInt32(param.Delay);
            param.Average = txtAverage.Text.ToInt32(param.Average);
            DemarcateTemplate = new DecmarcateTemplate<string, int>()
            {
                TemplateName = txtName.Text.Trim(),
                Ranges = ranges,
                ShowStat = DemarcateTemplate.ShowStat,
                ExtendParameter = param
            };
            DialogResult = true;
            Close();
        }
    }
}
