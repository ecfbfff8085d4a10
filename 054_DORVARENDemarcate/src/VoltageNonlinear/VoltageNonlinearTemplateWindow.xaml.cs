/*
 * Dialog for editing the nonlinear voltage template parameters: delay, average count, precisions
 * and the list of standards, one per line. Window_Loaded fills the text boxes from ExtendParameter
 * when one was given. Submit writes the parsed values back into ExtendParameter, creating it if
 * needed. A non-empty standards list must contain 0; the user is asked to insert it, and declining
 * keeps the dialog open. A DialogResult of true means ExtendParameter holds the edited values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DH;

namespace DORVAREN.Demarcate.VoltageNonlinear
{
    /// <summary>
    /// Interaction logic for VoltageNonlinearTemplateWindow.xaml
    /// </summary>
    public partial class VoltageNonlinearTemplateWindow : Window
    {
        /// <summary>
        /// Set by the caller before showing the dialog to prefill it; after a submit, it holds the
        /// edited values.
        /// </summary>
        VoltageNonlinearExtendTemplate _extendParameter = null;

        public VoltageNonlinearTemplateWindow()
        {
            InitializeComponent();
        }

        internal VoltageNonlinearExtendTemplate ExtendParameter
        {
            get { return _extendParameter; }
            set { _extendParameter = value; }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (_extendParameter == null)
            {
                _extendParameter = new VoltageNonlinearExtendTemplate();
            }
            // Each text box goes through ToInt32 with its own default argument: delay 1000,
            // average count 50, result precision 0, error precision 2.
            _extendParameter.DelayMilliseconds = txtDelay.Text.ToInt32(1000);
            _extendParameter.AverageBatchCount = txtAvgCount.Text.ToInt32(50);
            _extendParameter.ResultPrecision = txtResultPrecision.Text.ToInt32(0);
            _extendParameter.ErrorPrecision = txtErrorPrecision.Text.ToInt32(2);

            if (_extendParameter.Standards == null)
            {
                _extendParameter.Standards = new List<int>();
            }
            // The existing list is cleared and refilled, so the standards object the caller passed
            // in is edited in place.
            _extendParameter.Standards.Clear();
            if (txtStandard.Text.Trim().Length > 0)
            {
                // Splitting on both CR and LF turns "100\r\n200" into "100", "" and "200"; the
                // empty piece is skipped below.
                string[] strValues = txtStandard.Text.Split('\r', '\n');
                foreach (string strValue in strValues)
                {
                    if (strValue.Trim().Length < 1)
                    {
                        continue;
                    }
                    _extendParameter.Standards.Add(strValue.ToInt32(0));
                }
            }

            // An empty standards list is accepted as is; the zero check applies only when at least
            // one standard was entered.
            if (_extendParameter.Standards.Count > 0 && !_extendParameter.Standards.Contains(0))
            {

                if (MessageBox.Show(ObdeVio.MultiLanguage.GetText(35623), ObdeVio.MultiLanguage.GetText(35624), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Zero is placed at the front of the list.
                    _extendParameter.Standards.Insert(0, 0);
                }
                else
                {
                    // Returning without setting DialogResult keeps the dialog open for further
                    // editing.
                    return;
                }
            }

            DialogResult = true;
            Close();
        }

        #region Operate
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The sample configuration row is 80 high only when IsInnerVersion is set, and hidden
            // at height 0 otherwise.
            int rowHeight = DemarcateEnv.IsInnerVersion ? 80 : 0;
            this.RowSampleCfg.Height = new GridLength(rowHeight);

            if (_extendParameter == null)
            {
                return;
            }

            this.txtDelay.Text = _extendParameter.DelayMilliseconds.ToString();
            this.txtAvgCount.Text = _extendParameter.AverageBatchCount.ToString();
            this.txtErrorPrecision.Text = _extendParameter.ErrorPrecision.ToString();
            this.txtResultPrecision.Text = _extendParameter.ResultPrecision.ToString();

            string value = string.Empty;
            if (_extendParameter.Standards != null)
            {
                // Standards are joined with CRLF, the same line format that submit splits back
                // into values.
                for (int i = 0; i < _extendParameter.Standards.Count; i++)
                {
                    if (i == 0)
                    {
                        value = _extendParameter.Standards[i].ToString();
                    }
                    else
                    {
                        value += "\r\n" + _extendParameter.Standards[i];
                    }
                }
            }
            this.txtStandard.Text = value;
        }
        #endregion
    }
}
