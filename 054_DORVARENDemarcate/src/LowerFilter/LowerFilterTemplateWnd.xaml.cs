/*
 * Dialog for editing a lower-filter template. On load it fills the name and extended parameters
 * from the properties the caller set, and lists the upper frequencies offered for the first usable
 * channel as checkboxes. It also opens one tab of input-frequency precisions for each existing
 * measure range. Clicking an upper frequency adds or removes its tab. On submit the fields and
 * every tab are validated, and each tab becomes a MeasureRange whose standards are its input
 * frequencies. Its precisions, tagged with the tab header, go into a new extended parameter before
 * the dialog closes with true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls;
using DH;

namespace DORVAREN.Demarcate.LowerFilter
{
    /// <summary>
    /// LowerFilterTemplateWnd.xaml 的交互逻辑
    /// </summary>
    public partial class LowerFilterTemplateWnd : Window
    {
        #region f
        /// <summary>
        /// One range per upper-frequency tab: Scope is the tab header and Standards are that tab's
        /// input frequencies. Read on load to tick checkboxes and rebuild tabs, and replaced as a
        /// whole on a successful submit.
        /// </summary>
        private List<MeasureRange<string, int>> m_measureRanges = new List<MeasureRange<string, int>>();

        private string m_sTemplateName = string.Empty;

        /// <summary>
        /// When null on load, the parameter boxes keep their XAML values and no tabs are rebuilt; a
        /// successful submit always replaces it with a new instance.
        /// </summary>
        private FilterTemplateExtendParameter m_extendParameter;
        #endregion

        public LowerFilterTemplateWnd()
        {
            InitializeComponent();
        }

        #region p
        public List<MeasureRange<string, int>> MeasureRanges
        {
            get { return m_measureRanges; }
            set { m_measureRanges = value; }
        }

        public string TemplateName
        {
            get { return m_sTemplateName; }
            set { m_sTemplateName = value; }
        }

        public FilterTemplateExtendParameter ExtendParameter
        {
            get { return m_extendParameter; }
            set { m_extendParameter = value; }
        }
        #endregion

        #region Hanler
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Validates a lower/upper text box pair. At least one box must be filled and each filled
        /// box must be decimal. A blank bound becomes float.MinValue or float.MaxValue, so a
        /// one-sided limit still passes the order check.
        /// </summary>
        private bool CheckPrecision(TextBox txtLower, TextBox txtUpper, string precisionName)
        {
            if (txtLower.Text.Trim().Length < 1 && txtUpper.Text.Trim().Length < 1)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35511) + precisionName + ObdeVio.MultiLanguage.GetText(35225),
                    ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            float minValue = float.MinValue;
            if (txtLower.Text.Trim().Length > 0)
            {
                if (!StringValidator.IsDecimal(txtLower.Text))
                {
                    MessageBox.Show(precisionName + ObdeVio.MultiLanguage.GetText(35512), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtLower.Focus();
                    return false;
                }
                minValue = txtLower.Text.ToSingle(float.MinValue);
            }
            float maxValue = float.MaxValue;
            if (txtUpper.Text.Trim().Length > 0)
            {
                if (!StringValidator.IsDecimal(txtUpper.Text))
                {
                    MessageBox.Show(precisionName + ObdeVio.MultiLanguage.GetText(35513), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtUpper.Focus();
                    return false;
                }
                maxValue = txtUpper.Text.ToSingle(float.MaxValue);
            }

            // Equal bounds fail as well as reversed ones. Example: lower blank, upper 0.5 compares
            // -3.4e38 with 0.5 and passes; lower 1, upper 1 is rejected and the lower box gets
            // focus.
            if (minValue >= maxValue)
            {
                MessageBox.Show(precisionName + ObdeVio.MultiLanguage.GetText(35514), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                txtLower.Focus();
                txtLower.SelectAll();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each check shows its message and returns, leaving the window open. A name is required,
        /// the input voltage must be present and an integer, and at least one upper-frequency tab
        /// must exist.
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (txtTemplateName.Text.Trim().Length < 1)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35484), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            if (txtInputVoltage.Text.Trim().Length < 1)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35492), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (!StringValidator.IsInteger(txtInputVoltage.Text))
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35493), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (tabInputFrequency.Items.Count < 1)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35515), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            List<LowerFilterPrecision> precisions = new List<LowerFilterPrecision>();

            List<MeasureRange<string, int>> measureRanges = new List<MeasureRange<string, int>>();
            // Items that are not TabItems, or whose content is not an InputFrequencyControl, are
            // skipped. A tab failing its own Validate aborts the whole submit before any field is
            // stored.
            for (int i = 0; i < tabInputFrequency.Items.Count; i++)
            {
                TabItem tabItem = tabInputFrequency.Items[i] as TabItem;
                if (tabItem == null)
                {
                    continue;
                }
                InputFrequencyControl inputFrequencyControl = tabItem.Content as InputFrequencyControl;
                if (inputFrequencyControl == null)
                {
                    continue;
                }

                if (!inputFrequencyControl.Validate())
                {
                    return;
                }

                List<LowerFilterPrecision> precisionList = inputFrequencyControl.ReadPrecisions();
                MeasureRange<string, int> measureRange = new MeasureRange<string, int>();
                measureRange.Scope = tabItem.Header as string;
                for (int j = 0; j < precisionList.Count; j++)
                {
                    // Stamping each precision with its tab header lets the load handler regroup
                    // precisions by UpperFrequency. The same input frequencies, in the control's
                    // order, become the range's standards.
                    precisionList[j].UpperFrequency = measureRange.Scope;
                    measureRange.Standards.Add(precisionList[j].InputFrequency);
                }
                measureRanges.Add(measureRange);
                precisions.AddRange(precisionList);
            }

            // Fields are written only after every tab has passed, so an early return keeps the
            // earlier properties unchanged.
            this.m_measureRanges = measureRanges;
            m_sTemplateName = txtTemplateName.Text;
            // A new object is built rather than editing the caller's instance, so the caller's
            // earlier reference is left as it was.
            m_extendParameter = new FilterTemplateExtendParameter();
            m_extendParameter.InputVoltage = txtInputVoltage.Text.ToInt32(0);
            m_extendParameter.ResultPrecision = txtResultPrecision.Text.ToInt32(2);
            m_extendParameter.ErrorPrecision = txtErrorPrecision.Text.ToInt32(3);
            m_extendParameter.Delay = txtDelay.Text.ToInt32(1000);
            m_extendParameter.AverageCount = txtAvgCount.Text.ToInt32(100);

            m_extendParameter.Precisions.AddRange(precisions);
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Casting to int truncates the float returned by FromFreqString toward zero.
        /// </summary>
        private int ReadFrequence(string frequence)
        {
            return (int)DemarcateEnv.Instance.FromFreqString(frequence);
        }

        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            int machineIndex = 0;
            int timeBaseIndex = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineIndex, out timeBaseIndex);

            txtTemplateName.Text = m_sTemplateName;
            if (m_extendParameter != null)
            {
                txtInputVoltage.Text = m_extendParameter.InputVoltage.ToString();
                txtErrorPrecision.Text = m_extendParameter.ErrorPrecision.ToString();
                txtResultPrecision.Text = m_extendParameter.ResultPrecision.ToString();
                txtDelay.Text = m_extendParameter.Delay.ToString();
                txtAvgCount.Text = m_extendParameter.AverageCount.ToString();
            }

            // The upper-frequency choices come from GetParamSelectValue for the first usable
            // channel; channels[0] throws if the list is empty.
            List<Channel.HardChannel> channels = DemarcateEnv.Instance.UsefullChannels();
            List<string> frequencyValues = DemarcateEnv.Instance.GetParamSelectValue(channels[0], 10);
            List<UpperFrequencyItem> upperFrequencyItems = new List<UpperFrequencyItem>();
            // Entries equal to PASS in any letter case are left out. A checkbox is ticked when
            // some range's Scope matches case-insensitively.
            foreach (string frequency in frequencyValues.Where(x => !x.ToUpper().Equals("PASS")))
            {
                UpperFrequencyItem item = new UpperFrequencyItem();
                item.Frequency = frequency;

                item.IsSelected = m_measureRanges != null && m_measureRanges.FindIndex(x => x.Scope.ToUpper().Equals(frequency.ToUpper())) != -1;
                upperFrequencyItems.Add(item);
            }
            listBoxUpperFrequency.ItemsSource = upperFrequencyItems;

            // Tabs need both values: the ranges supply the headers and the extended parameter
            // holds the precisions.
            if (m_measureRanges == null || m_extendParameter == null)
            {
                return;
            }

            foreach (MeasureRange<string, int> measureRange in m_measureRanges)
            {
                TabItem tabItem = new TabItem();
                tabItem.Header = measureRange.Scope;
                // Each new tab is selected in turn, so the last range's tab ends up shown.
                tabItem.IsSelected = true;
                InputFrequencyControl inputFrequencyControl = new InputFrequencyControl();
                inputFrequencyControl.Margin = new Thickness(0, 0, 0, 0);
                // This match is exact and case-sensitive, unlike the case-insensitive checkbox
                // match above.
                List<LowerFilterPrecision> precisions = m_extendParameter.Precisions.FindAll(x =>  x.UpperFrequency.Equals(measureRange.Scope));
                inputFrequencyControl.BindPrecisions(precisions);

                tabItem.Content = inputFrequencyControl;
                tabInputFrequency.Items.Add(tabItem);
            }
        }

        /// <summary>
        /// Escape closes only after OK in the confirmation box. Unlike submit, it leaves
        /// DialogResult unset and stores nothing.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape && MessageBox.Show(ObdeVio.MultiLanguage.GetText(35516), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
            {
                Close();
            }
        }

        /// <summary>
        /// Toggles the tab for the clicked frequency: an existing tab with the same header in any
        /// case is removed with its entered precisions, otherwise a new empty tab is added and
        /// selected. The checkbox's checked state is not read.
        /// </summary>
        private void OnUpperFrequencyClicked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null)
            {
                return;
            }
            string frequency = cb.Content as string;
            if (frequency == null)
            {
                return;
            }

            TabItem tabItem = null;
            // The foreach casts every item to TabItem. If headers repeat, the last match is the
            // one removed.
            foreach (TabItem tab in tabInputFrequency.Items)
            {
                string tabFrequency = tab.Header as string;
                if (tabFrequency != null && tabFrequency.ToUpper().Equals(frequency.ToUpper()))
                {
                    tabItem = tab;
                }
            }
            if (tabItem != null)
            {
                tabInputFrequency.Items.Remove(tabItem);
                return;
            }
            tabItem = new TabItem();
            tabItem.Header = frequency;
            tabItem.IsSelected = true;
            InputFrequencyControl inputFrequencyControl = new InputFrequencyControl();
            inputFrequencyControl.Margin = new Thickness(0, 0, 0, 0);
            tabItem.Content = inputFrequencyControl;
            tabInputFrequency.Items.Add(tabItem);
        }
        #endregion
    }

    /// <summary>
    /// 上限频率用于绑定
    /// </summary>
    internal class UpperFrequencyItem
    {
        /// <summary>
        /// Set once on load to whether a measure range already exists for this frequency.
        /// </summary>
        public bool IsSelected
        {
            get;
            set;
        }

        public string Frequency
        {
            get;
            set;
        }
    }
}
