/*
 * Dialog that edits the sampling and precision values of a StrainStabilityExtendTemplate. The
 * caller may set ExtendParameter before showing it, and Window_Loaded copies those values into the
 * text boxes. Submit writes the text back into that template, or into a new one, and returns true.
 * Cancel leaves the template unchanged and returns false.
 */
using DH;
namespace DORVAREN.Demarcate.StrainValueStability
{
    using DORVAREN.Demarcate;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// StrainStabilityTemplateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StrainStabilityTemplateWindow : Window
    {
        // Fields
        private StrainStabilityExtendTemplate _extendParameter;

        // Methods
        public StrainStabilityTemplateWindow()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            base.DialogResult = false;
            base.Close();
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (_extendParameter == null)
            {
                // With no template supplied, Submit creates one, so callers read ExtendParameter
                // after a true result.
                _extendParameter = new StrainStabilityExtendTemplate();
            }
            _extendParameter.DelayMilliseconds = txtDelay.Text.ToInt32(0x3e8);
            _extendParameter.AverageBatchCount = txtAvgCount.Text.ToInt32(50);
            _extendParameter.ResultPrecision = txtResultPrecision.Text.ToInt32(0);
            _extendParameter.ErrorPrecision = txtErrorPrecision.Text.ToInt32(2);
            base.DialogResult = true;
            base.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The sampling row is shown at height 80 only when DemarcateEnv.IsInnerVersion is set;
            // otherwise its height 0 hides the delay and average fields.
            int height = DemarcateEnv.IsInnerVersion ? 80 : 0;
            RowSampleCfg.Height = new GridLength(height);
            // Without a template, the text boxes keep the values they start with in the window
            // layout.
            if (_extendParameter != null)
            {
                txtDelay.Text = _extendParameter.DelayMilliseconds.ToString();
                txtAvgCount.Text = _extendParameter.AverageBatchCount.ToString();
                txtErrorPrecision.Text = _extendParameter.ErrorPrecision.ToString();
                txtResultPrecision.Text = _extendParameter.ResultPrecision.ToString();
            }
        }

        // Properties
        internal StrainStabilityExtendTemplate ExtendParameter
        {
            get { return _extendParameter; }
            set { _extendParameter = value; }
        }
    }


}
