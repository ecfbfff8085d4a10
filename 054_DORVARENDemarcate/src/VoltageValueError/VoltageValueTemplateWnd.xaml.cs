/*
 * Edits a voltage demarcation template in a WPF dialog whose main table is a Windows Forms
 * DataGridView hosted in windowsFormsHost1, with one row per measurement scope and one column per
 * standard value. DHWindow_Loaded copies the template properties into the controls and builds the
 * grid. btnSubmit_Click validates every selected row, writes the results back into the same
 * properties and closes with DialogResult true. Standards are either typed by hand, with the
 * column count taken from cbStandardCount, or generated by DoAutoSetStandardValue from a minimum,
 * a maximum and a step choice, and ckManualSetStandard_Click switches between the two. Every grid
 * method assumes column 0 is the selection check box, column 1 the scope and columns 2 onward the
 * standards.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Forms;
using ObdeVio;
using Channel;
using DH;

namespace DORVAREN.Demarcate.VoltageValueError
{
    public partial class VoltageValueTemplateWnd : Window
    {
        /// <summary>
        /// Created in the constructor so every handler can reach it; its columns are only added in
        /// DHWindow_Loaded.
        /// </summary>
        private DataGridView m_Grid = null;

        /// <summary>
        /// Holds the precision, averaging, delay and auto-standard settings. If it is null,
        /// DHWindow_Loaded or btnSubmit_Click creates it, and on submit it is filled from the
        /// controls.
        /// </summary>
        private VoltageExtendTemplate _extendTemplate = null;

        private bool m_showStat;
        private List<float> m_lstAllowACStandValue = new List<float>();

        /// <summary>
        /// One entry per selected grid row: Scope is the row's range and Standards holds the values
        /// of its standard columns in column order.
        /// </summary>
        private List<MeasureRange<int, float>> m_measureRanges = new List<MeasureRange<int, float>>();
        private string m_sTemplateName = String.Empty;
        /// <summary>
        /// Starts as true and is overwritten from ckBatchDemarcating on submit.
        /// </summary>
        private bool _isBatchDemarcating = true;

        private DemarcateMode _mode;

        /// <summary>
        /// Each interval constant is a division count and each index is the matching position in
        /// cbStandardInterval. Dividing a range into 20, 10 or 5 steps gives the 5%, 10% and 20%
        /// items added in the constructor.
        /// </summary>
        const int StandardInterval5 = 20;
        const int StandardIndex5 = 0;
        const int StandardInterval10 = 10;
        const int StandardIndex10 = 1;
        const int StandardInterval20 = 5;
        const int StandardIndex20 = 2;
        #region 属性
        /// <summary>
        /// DHWindow_Loaded reads these to fill the controls, and btnSubmit_Click replaces them.
        /// Values set before the window loads therefore act as the initial template, and after a
        /// true dialog result they hold the edited one.
        /// </summary>
        public List<MeasureRange<int, float>> MeasureRanges
        {
            get { return m_measureRanges; }
            set { m_measureRanges = value; }
        }
        public string TemplateName
        {
            get { return m_sTemplateName; }
            set { m_sTemplateName = value; }
        }
        internal VoltageExtendTemplate ExtendTemplate
        {
            get { return _extendTemplate; }
            set { _extendTemplate = value; }
        }

        public bool ShowStat
        {
            get { return m_showStat; }
            set { m_showStat = value; }
        }

        public bool IsBatchDemarcating
        {
            get { return _isBatchDemarcating; }
            set { _isBatchDemarcating = value; }
        }

        public DemarcateMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
        #endregion
        public VoltageValueTemplateWnd()
        {
            InitializeComponent();

            // Splits the localized text on commas and drops each entry that is empty or fails
            // float.TryParse, so "1,,x,2" would yield 1 and 2.
            string strAT = ObdeVio.MultiLanguage.GetText(35747);
            float value = 0.0f;
            m_lstAllowACStandValue.Clear();
            foreach (string s in strAT.Split(new char[] { ',' }))
            {
                if (!string.IsNullOrEmpty(s) && float.TryParse(s, out value))
                {
                    m_lstAllowACStandValue.Add(value);
                }
            }
            m_Grid = new DataGridView();
            this.windowsFormsHost1.Child = this.m_Grid;
            // No row headers and no user-added rows, because rows come only from the scope list
            // built in DHWindow_Loaded.
            m_Grid.RowHeadersVisible = false;
            m_Grid.AllowUserToAddRows = false;
            m_Grid.AllowUserToResizeRows = false;

            // The item order must match the StandardIndex constants: index 0 is 5% (20 divisions),
            // 1 is 10% (10 divisions) and 2 is 20% (5 divisions).
            this.cbStandardInterval.Items.Add(5 + "%");
            this.cbStandardInterval.Items.Add(StandardInterval10 + "%");
            this.cbStandardInterval.Items.Add(StandardInterval5 + "%");
            // Defaults to the 20% item, which DHWindow_Loaded may change. The auto-standard
            // controls start hidden until ckManualSetStandard_Click decides which mode is shown.
            this.cbStandardInterval.SelectedIndex = StandardIndex20;
            this.cbStandardInterval.Visibility = Visibility.Hidden;
            this.lbMaxStandard.Visibility = Visibility.Hidden;
            this.txtMaxStandard.Visibility = Visibility.Hidden;
            this.lbMinStandard.Visibility = Visibility.Hidden;
            this.txtMinStandard.Visibility = Visibility.Hidden;
        }
        #region 逻辑处理
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Only btnSubmit_Click writes the properties, so a false result leaves them as they
            // were.
            base.DialogResult = false;
            Close();

        }

        /// <summary>
        /// Checks the form in a fixed order and stops at the first failure with a localized message
        /// box, leaving every property untouched. Only when all checks pass are the measure ranges,
        /// the template name and the extended settings written and the dialog closed with true.
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            bool manualSet = ckManualSetStandard.IsChecked.Value;
            if (txtTemplateName.Text.Trim().Length < 1)
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35484), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // An empty count, or one below 1, is an error only in manual mode, where that count
            // sets the number of standard columns.
            if (cbStandardCount.Text.Trim().Length < 1)
            {
                if (manualSet)
                {
                    System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35655), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
            }
            // Commits the cell being edited, so a value typed just before clicking Submit is
            // already in Cells[c].Value when it is read below.
            m_Grid.EndEdit();
            int standardCount = StringExtension.ToInt32(cbStandardCount.Text, 1);
            if (standardCount < 1)
            {
                if (manualSet)
                {
                    System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35655), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
            }
            int loopCount = StringExtension.ToInt32(txtLoopCount.Text, 1);
            if (loopCount < 1)
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35656), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            List<MeasureRange<int, float>> measureRanges = new List<MeasureRange<int, float>>();
            // Unchecked rows are skipped, so only selected scopes end up in the template. Checked
            // rows keep grid order, which is ascending scope.
            for (int r = 0; r < m_Grid.Rows.Count; r++)
            {
                DataGridViewRow row = m_Grid.Rows[r];
                bool selected = Convert.ToBoolean(row.Cells[0].Value);
                if (!selected)
                {
                    continue;
                }
                MeasureRange<int, float> measureRange = new MeasureRange<int, float>();
                measureRange.Scope = Convert.ToInt32(row.Cells[1].Value);

                for (int c = 2; c < m_Grid.Columns.Count; c++)
                {
                    // A null cell converts to 0 through Convert.ToSingle, while text that is not a
                    // number throws and is handled by the catch below.
                    object cellValue = row.Cells[c].Value;
                    try
                    {
                        float standard = Convert.ToSingle(cellValue);
                        string header = m_Grid.Columns[c].HeaderText;

                        // With a single standard in manual mode, that standard may not be zero.
                        if (standardCount == 1)
                        {
                            if (Math.Abs(standard) <= 0.00001)
                            {
                                if (ckManualSetStandard.IsChecked != null && ckManualSetStandard.IsChecked.Value)
                                {
                                    System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35657), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                                    return;
                                }
                            }
                        }
                        // Under this rule, values of 10 and above must be multiples of 10 when
                        // VoltageStandard10Multiple is set. No value may exceed
                        // VoltageSourceMaxScope in magnitude.
                        if (DemarcateEnv.UsingDh43019VoltageRule)
                        {
                            // Values below 10 are read as fractions. Rounded to a tenth of a
                            // percent, they must be a whole multiple of 10 percent: 0.5 gives 50
                            // and passes, 0.25 gives 25 and fails the multiple check, and 0.333
                            // gives 33.3 and fails the whole-number check.
                            if (standard < 10)
                            {
                                float percent = (float)Math.Round(standard * 100, 1);
                                int stdPercent = (int)percent;
                                if (Math.Abs(percent - stdPercent) > 0)
                                {
                                    string strMsg = ObdeVio.MultiLanguage.GetText(35585) + measureRange.Scope.ToString() + header +
                                        ObdeVio.MultiLanguage.GetText(35658);
                                    System.Windows.MessageBox.Show(strMsg, ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                                    return;
                                }
                                if (stdPercent % 10 != 0)
                                {
                                    string strMsg = ObdeVio.MultiLanguage.GetText(35585) + measureRange.Scope.ToString() + header +
                                        ObdeVio.MultiLanguage.GetText(35659);
                                    System.Windows.MessageBox.Show(strMsg, ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                                    return;
                                }
                            }
                            else if (DemarcateEnv.VoltageStandard10Multiple && (standard % 10 != 0))
                            {
                                string strMsg = ObdeVio.MultiLanguage.GetText(35585) + measureRange.Scope.ToString() + header +
                                        ObdeVio.MultiLanguage.GetText(35660);
                                System.Windows.MessageBox.Show(strMsg, ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                                return;
                            }

                            if (Math.Abs(standard) > DemarcateEnv.VoltageSourceMaxScope)
                            {
                                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35585) + measureRange.Scope.ToString() + header +
                                    ObdeVio.MultiLanguage.GetText(35615), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                                return;
                            }
                        }
                        // Duplicates within one row are rejected, using exact float equality.
                        if (measureRange.Standards.Contains(standard))
                        {
                            string stat = ObdeVio.MultiLanguage.GetText(35585) + measureRange.Scope.ToString() + header + ObdeVio.MultiLanguage.GetText(35494);
                            System.Windows.MessageBox.Show(stat, ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                            return;
                        }
                        // A standard may not exceed its row's scope; negative values pass this
                        // check.
                        if (standard > measureRange.Scope)
                        {
                            string stat = header + ObdeVio.MultiLanguage.GetText(35586)
                                + measureRange.Scope.ToString();
                            System.Windows.MessageBox.Show(stat, ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                            return;
                        }
                        // With the inside signal source, a nonzero standard below 5% of the scope
                        // is refused. For scope 100 the smallest allowed value is 5, so 4 fails;
                        // zero is exempt.
                        if (standard != 0 && SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Inside
                            && measureRange.Scope * 0.05 > standard)
                        {
                            string stat = string.Format(ObdeVio.MultiLanguage.GetText(35749));
                            System.Windows.MessageBox.Show(stat, ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                            return;
                        }
                        // The first standard column is tied to the AC box: with AC unchecked it
                        // must be 0, and with AC checked it must be nonzero.
                        if ((c == 2) && standard != 0)
                        {
                            if (ckUseAC.IsChecked != null && !ckUseAC.IsChecked.Value)
                            {
                                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35761), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                                return;
                            }
                        }
                        if ((c == 2) && standard == 0)
                        {
                            if (ckUseAC.IsChecked != null && ckUseAC.IsChecked.Value)
                            {
                                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35768), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                                return;
                            }
                        }
                        measureRange.Standards.Add(standard);
                    }
                    catch (Exception)
                    {
                        // Any exception from the conversion or the checks above ends up here and
                        // is reported with the row's scope and the column header.
                        string header = m_Grid.Columns[c].HeaderText;
                        string message = ObdeVio.MultiLanguage.GetText(35550) + measureRange.Scope.ToString() + header +
                            ObdeVio.MultiLanguage.GetText(35497);
                        System.Windows.MessageBox.Show(message, ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                }
                measureRanges.Add(measureRange);
            }
            // Reached only after every selected row has passed, so a failure earlier never leaves
            // a partly replaced list.
            m_measureRanges = measureRanges;
            m_sTemplateName = this.txtTemplateName.Text;
            m_showStat = ckShowStat.IsChecked.HasValue && ckShowStat.IsChecked.Value;

            // Makes sure there is a template object to write into.
            if (_extendTemplate == null)
            {
                _extendTemplate = new VoltageExtendTemplate();
            }
            // Each numeric field goes through StringExtension.ToInt32 with its own second argument
            // (2, 3, 100, 1000); only the loop count was range-checked above.
            _extendTemplate.ResultPrecision = StringExtension.ToInt32(txtResultPrecision.Text, 2);
            _extendTemplate.ErrorPrecision = StringExtension.ToInt32(txtErrorPrecision.Text, 3);
            _extendTemplate.BatchCount = loopCount;
            _extendTemplate.AverageCount = StringExtension.ToInt32(txtAverage.Text, 100);
            _extendTemplate.Delay = StringExtension.ToInt32(txtDelay.Text, 1000);

            _extendTemplate.AllowManualStandard =
                ckManualSetStandard.IsChecked.HasValue && ckManualSetStandard.IsChecked.Value;

            _extendTemplate.ReversedDemarcateEnabled =
                ckReverseDemarcate.IsChecked.HasValue && ckReverseDemarcate.IsChecked.Value;

            _extendTemplate.StandardDiffVisible =
                ckShowStandardDiff.IsChecked.HasValue && ckShowStandardDiff.IsChecked.Value;

            _extendTemplate.UseAC =
                ckUseAC.IsChecked.HasValue && ckUseAC.IsChecked.Value;

            // In auto mode the min, the max and the step choice are stored so DHWindow_Loaded can
            // restore them. The step index maps to a division count through the same constants
            // that DoAutoSetStandardValue uses.
            if (!_extendTemplate.AllowManualStandard)
            {
                _extendTemplate.MaximumStandard = StringExtension.ToInt32(txtMaxStandard.Text, 0);
                _extendTemplate.MinimumStandard = StringExtension.ToInt32(txtMinStandard.Text, 0);

                _extendTemplate.MaximumStandard = StringExtension.ToInt32(txtMaxStandard.Text, 0);
                _extendTemplate.MinimumStandard = StringExtension.ToInt32(txtMinStandard.Text, 0);

                if (cbStandardInterval.SelectedIndex == StandardIndex5)
                {
                    _extendTemplate.AutoStandardDevideCount = StandardInterval5;
                }
                else if (cbStandardInterval.SelectedIndex == StandardIndex10)
                {
                    _extendTemplate.AutoStandardDevideCount = StandardInterval10;
                }
                else
                {
                    _extendTemplate.AutoStandardDevideCount = StandardInterval20;
                }

                standardCount = _extendTemplate.AutoStandardDevideCount;
                if (_extendTemplate.MinimumStandard != 0)
                {
                    standardCount += 1;
                }
            }

            _isBatchDemarcating = ckBatchDemarcating.IsChecked.HasValue && ckBatchDemarcating.IsChecked.Value;

            // A checked ckManual means manual mode; a null state counts as auto.
            _mode = null != ckManual.IsChecked && ckManual.IsChecked.Value ? DemarcateMode.Manual : DemarcateMode.Auto;

            base.DialogResult = true;
            Close();
        }

        /// <summary>
        /// Fills every control from the properties, builds the grid columns and rows, then
        /// re-applies the stored standards to the matching scopes. The order matters:
        /// ckManualSetStandard_Click is called before any row exists, so at that point it only
        /// shapes the columns.
        /// </summary>
        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            int channelMinRate = 0, channelMaxRate = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out channelMinRate, out channelMaxRate);
            if (_extendTemplate == null)
            {
                _extendTemplate = new VoltageExtendTemplate();
            }
            txtTemplateName.Text = m_sTemplateName;
            txtResultPrecision.Text = _extendTemplate.ResultPrecision.ToString();
            txtErrorPrecision.Text = _extendTemplate.ErrorPrecision.ToString();
            txtAverage.Text = _extendTemplate.AverageCount.ToString();
            txtDelay.Text = _extendTemplate.Delay.ToString();
            txtLoopCount.Text = _extendTemplate.BatchCount.ToString();

            ckManualSetStandard.IsChecked = _extendTemplate.AllowManualStandard;
            ckShowStat.IsChecked = this.m_showStat;
            ckUseAC.IsChecked = _extendTemplate.UseAC;
            ckBatchDemarcating.IsChecked = this._isBatchDemarcating;

            ckManual.IsChecked = (this._mode == DemarcateMode.Manual);
            ckReverseDemarcate.IsChecked = _extendTemplate.ReversedDemarcateEnabled;

            ckShowStandardDiff.IsChecked = _extendTemplate.StandardDiffVisible;

            // Scopes come from parameter 90 of the first usable channel, so at least one channel
            // must exist. Each value must parse as an integer in the Convert.ToInt32 loop below.
            List<HardChannel> channels = DemarcateEnv.Instance.UsefullChannels();
            List<string> listVol = DemarcateEnv.Instance.GetParamSelectValue(channels[0], 90);
          
            DataGridViewCheckBoxColumn selectedColumn = new DataGridViewCheckBoxColumn();
            selectedColumn.HeaderText = ObdeVio.MultiLanguage.GetText(35488);
            selectedColumn.Width = 60;
            m_Grid.Columns.Add(selectedColumn);

            DataGridViewTextBoxColumn scopeColumn = new DataGridViewTextBoxColumn();
            scopeColumn.HeaderText = ObdeVio.MultiLanguage.GetText(35585);
            scopeColumn.ReadOnly = true;
            m_Grid.Columns.Add(scopeColumn);

            // The number of standard columns is taken from the first measure range only; a null or
            // empty list gives no standard columns.
            int standardCount = m_measureRanges == null || m_measureRanges.Count < 1 ? 0 : m_measureRanges[0].Standards.Count;
            for (int i = 0; i < standardCount; i++)
            {
                DataGridViewTextBoxColumn standardColumn = new DataGridViewTextBoxColumn();
                standardColumn.HeaderText = string.Format(ObdeVio.MultiLanguage.GetText(35551) + "{0}"+ObdeVio.MultiLanguage.GetText(35661), i + 1);
                m_Grid.Columns.Add(standardColumn);
            }
            // In auto mode the stored division count selects the interval item. Any count other
            // than 10 or 20 selects the 20% item (5 divisions).
            if (_extendTemplate.AllowManualStandard)
            {
                cbStandardCount.Text = standardCount.ToString();

                ckManualSetStandard.IsChecked = true;
            }
            else
            {
                ckManualSetStandard.IsChecked = false;

                int interval = _extendTemplate.AutoStandardDevideCount;
                if (interval == StandardInterval10)
                {
                    cbStandardInterval.SelectedIndex = StandardIndex10;
                }
                else if (interval == StandardInterval5)
                {
                    cbStandardInterval.SelectedIndex = StandardIndex5;
                }
                else
                {
                    cbStandardInterval.SelectedIndex = StandardIndex20;
                }

                txtMinStandard.Text = _extendTemplate.MinimumStandard.ToString();
                txtMaxStandard.Text = _extendTemplate.MaximumStandard.ToString();
            }
            // Called directly rather than through a click, to sync visibility and column count
            // with the restored mode.
            ckManualSetStandard_Click(ckManualSetStandard, null);
            // Set again after the handler, so the box always shows the stored standard count
            // whatever the mode.
            cbStandardCount.Text = standardCount.ToString();

            List<int> nums = new List<int>();
            foreach (string s in listVol)
            {
                nums.Add(Convert.ToInt32(s));
            }
            // Sorted numerically so rows appear in ascending scope order; each row starts
            // unchecked.
            nums.Sort();
            foreach (int n in nums)
            {
                m_Grid.Rows.Add(false, n);
            }
            if (m_measureRanges != null)
            {
                foreach (MeasureRange<int, float> measureRange in m_measureRanges)
                {
                    foreach (DataGridViewRow row in m_Grid.Rows)
                    {
                        int scope = Convert.ToInt32(row.Cells[1].Value);
                        // In auto mode, rows whose scope is below MaximumStandard are hidden, the
                        // same rule DoAutoSetStandardValue applies to scopes smaller than the
                        // maximum.
                        if (!_extendTemplate.AllowManualStandard
                            && scope < _extendTemplate.MaximumStandard)
                        {
                            row.Visible = false;
                            continue;
                        }
                        if (measureRange.Scope != scope)
                        {
                            continue;
                        }
                        // A matching stored range checks its row and writes its standards with one
                        // decimal, for example 50 as "50.0". Values beyond the existing columns
                        // are dropped.
                        row.Cells[0].Value = true;
                        for (int i = 0; i < measureRange.Standards.Count; i++)
                        {
                            if (i + 2 >= m_Grid.Columns.Count)
                            {
                                break;
                            }
                            row.Cells[i + 2].Value = string.Format("{0:F1}", measureRange.Standards[i]);
                        }
                    }
                }
            }
            ResizeColumnWidth();

            // The AC option is offered only for two of the signal source types, Inside among them.
            // SetCkUseACStatus then adjusts the averaging label to the box's state.
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Inside ||
                SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Agilent)
            {
                this.ckUseAC.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.ckUseAC.Visibility = System.Windows.Visibility.Collapsed;
            }

            SetCkUseACStatus();
        }

        /// <summary>
        /// Brings the number of standard columns in line with cbStandardCount, clamped to at least
        /// 0. Extra columns are removed from the end and the rest renumbered, and missing ones are
        /// appended with numbers continuing after the old count. For example, with two standard
        /// columns and a count of 4, columns 3 and 4 are added and existing cell values stay.
        /// </summary>
        private void OnStandardCountChanged(object sender, RoutedEventArgs e)
        {
            int standardCount = Math.Max(0, StringExtension.ToInt32(cbStandardCount.Text, 1));
            if (standardCount == m_Grid.Columns.Count - 2)
            {
                return;
            }
            if (standardCount < m_Grid.Columns.Count - 2)
            {
                int count = m_Grid.Columns.Count - 2 - standardCount;
                for (int i = 0; i < count; i++)
                {
                    m_Grid.Columns.RemoveAt(m_Grid.Columns.Count - 1);
                }

                for (int i = 2; i < m_Grid.Columns.Count; i++)
                {
                    m_Grid.Columns[i].HeaderText = string.Format(ObdeVio.MultiLanguage.GetText(35551) + "{0}", i - 2 + 1);
                }
            }
            else
            {
                int oldCount = m_Grid.Columns.Count - 2;
                int count = standardCount + 2 - m_Grid.Columns.Count;
                for (int i = 0; i < count; i++)
                {
                   
                    DataGridViewTextBoxColumn standardColumn = new DataGridViewTextBoxColumn();
                    standardColumn.HeaderText = string.Format(ObdeVio.MultiLanguage.GetText(35551) + "{0}", oldCount + i + 1);
                    m_Grid.Columns.Add(standardColumn);
                }
            }
            ResizeColumnWidth();
        }

        /// <summary>
        /// Spreads the width left after the check box and scope columns, minus 5, evenly over the
        /// standard columns, at no less than 100 each. When the rows would not fit in the grid
        /// height, 20 is taken off first. For example, grid width 600 with first columns of 60 and
        /// 100 leaves 435, so three standard columns get 145 each.
        /// </summary>
        private void ResizeColumnWidth()
        {
            int totalHeight = m_Grid.Rows.Count * m_Grid.RowTemplate.Height
                + m_Grid.ColumnHeadersHeight;
            int width = m_Grid.Width;
            if (totalHeight > m_Grid.Height)
            {
                width -= StandardInterval5;
            }
            // Reads columns 0 and 1 before the count check, so both must already exist.
            width = width - m_Grid.Columns[0].Width - m_Grid.Columns[1].Width - 5;
            if (m_Grid.Columns.Count <= 2)
            {
                return;
            }
            width = width / (m_Grid.Columns.Count - 2);
            if (width < 100)
            {
                width = 100;
            }
            for (int i = 2; i < m_Grid.Columns.Count; i++)
            {
                m_Grid.Columns[i].Width = width;
            }
        }

        /// <summary>
        /// Escape asks for confirmation. On OK the window closes without setting DialogResult, and
        /// since only btnSubmit_Click writes the properties, nothing is stored.
        /// </summary>
        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape
                && System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35662), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OKCancel, MessageBoxImage.Information)
                == MessageBoxResult.OK)
            {
                Close();
            }
        }
        #endregion

        /// <summary>
        /// Switches the form between manual and automatic standards. Manual shows only the count
        /// box, automatic shows the step choice and the min and max fields, and the label text
        /// follows the mode. Afterwards the matching routine reshapes the grid.
        /// </summary>
        private void ckManualSetStandard_Click(object sender, RoutedEventArgs e)
        {
            bool manualSet = ckManualSetStandard.IsChecked != null && ckManualSetStandard.IsChecked.Value;
            cbStandardCount.Visibility = manualSet ? Visibility.Visible : Visibility.Hidden;
            cbStandardInterval.Visibility = lbMaxStandard.Visibility = txtMaxStandard.Visibility
                = lbMinStandard.Visibility = txtMinStandard.Visibility
                = manualSet ? Visibility.Hidden : Visibility.Visible;

            this.lbStandardCount.Text = manualSet ? ObdeVio.MultiLanguage.GetText(35168) : ObdeVio.MultiLanguage.GetText(35663);
            // A blank min becomes 0.
            if (txtMinStandard.Text.Trim().Length < 1)
            {
                txtMinStandard.Text = "0";
            }
            // A blank max takes the first row's scope, which is the smallest since rows are sorted
            // ascending; nothing happens when there are no rows yet.
            if (txtMaxStandard.Text.Trim().Length < 1
                && m_Grid.Rows.Count > 0 && m_Grid.Rows[0].Cells.Count >= 2 && m_Grid.Rows[0].Cells[1].Value != null)
            {
                txtMaxStandard.Text = m_Grid.Rows[0].Cells[1].Value.ToString();
            }

            if (manualSet)
            {
                OnStandardCountChanged(null, null);
            }
            else
            {
                DoAutoSetStandardValue();
            }
        }

        /// <summary>
        /// Generates evenly spaced standards between min and max and writes them into every row
        /// whose scope is at least the max.
        /// </summary>
        private void DoAutoSetStandardValue()
        {
            // Returns early if any of these controls is null.
            if (cbStandardInterval == null || txtMinStandard == null || txtMaxStandard == null)
            {
                return;
            }
            int standardCount = StandardInterval5;
            if (cbStandardInterval.SelectedIndex == StandardIndex5)
            {
                standardCount = StandardInterval5;
            }
            else if (cbStandardInterval.SelectedIndex == StandardIndex10)
            {
                standardCount = StandardInterval10;
            }
            else
            {
                standardCount = StandardInterval20;
            }
            int minStd = StringExtension.ToInt32(txtMinStandard.Text, 0);
            int maxStd = StringExtension.ToInt32(txtMaxStandard.Text, 0);
            // An empty or reversed range does nothing and shows no message. Min and max must each
            // be multiples of 10.
            if (minStd >= maxStd)
            {
                return;
            }
            if (minStd % StandardInterval10 != 0)
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35593), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (maxStd % StandardInterval10 != 0)
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35592), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // The raw step is rounded to the nearest multiple of 10, with halves going up. For 0
            // to 100 in 20 divisions the raw step 5 becomes 10, for 0 to 300 in 20 divisions 15
            // becomes 20, and for 0 to 30 in 20 divisions 1 becomes 0.
            int interval = (maxStd - minStd) / standardCount;
            int leftInterval = interval % StandardInterval10;
            if (leftInterval != 0)
            {
                if (leftInterval < 5)
                {
                    interval = interval / StandardInterval10 * StandardInterval10;
                }
                else
                {
                    interval = (interval / StandardInterval10 + 1) * StandardInterval10;
                }
            }

            // Takes division count plus one candidates from min upward, clamps them at max and
            // removes duplicates. So 0 to 100 with step 10 gives 0, 10, ..., 100 (11 values), and
            // a step of 0 gives only min.
            List<int> standards = new List<int>();
            for (int i = 0; i <= standardCount; i++)
            {
                int standard = minStd + interval * i;
                if (standard > maxStd)
                {
                    standard = maxStd;
                }
                if (!standards.Contains(standard))
                {
                    standards.Add(standard);
                }
            }
            // 0 is always the first standard: for 20 to 100 in 5 divisions, the list 20, 40, 60,
            // 80, 100 becomes 0, 20, 40, 60, 80, 100.
            if (!standards.Contains(0))
            {
                standards.Insert(0, 0);
            }
            // Columns change only if the count differs; then all standard headers are renumbered
            // from 1 and the widths recomputed.
            int currentStdCount = m_Grid.Columns.Count - 2;
            if (currentStdCount != standards.Count)
            {
                if (currentStdCount > standards.Count)
                {
                    for (int i = 0; i < currentStdCount - standards.Count; i++)
                    {
                        m_Grid.Columns.RemoveAt(m_Grid.Columns.Count - 1);
                    }
                }
                else
                {
                    for (int i = 0; i < standards.Count - currentStdCount; i++)
                    {
                        DataGridViewTextBoxColumn standardColumn = new DataGridViewTextBoxColumn();
                        standardColumn.HeaderText = ObdeVio.MultiLanguage.GetText(35551);
                        m_Grid.Columns.Add(standardColumn);
                    }
                }

                for (int i = 2; i < m_Grid.Columns.Count; i++)
                {
                    m_Grid.Columns[i].HeaderText = string.Format(ObdeVio.MultiLanguage.GetText(35551) + "{0}", i - 1);
                }
                ResizeColumnWidth();
            }

            // Rows with a scope below max are unchecked and hidden. Every other row is shown,
            // checked and overwritten with the generated standards.
            for (int r = 0; r < m_Grid.Rows.Count; r++)
            {
                DataGridViewRow row = m_Grid.Rows[r];
                int scope = Convert.ToInt32(row.Cells[1].Value);
                if (scope < maxStd)
                {
                    row.Cells[0].Value = false;
                    row.Visible = false;
                    continue;
                }

                row.Visible = true;
                row.Cells[0].Value = true;
                for (int i = 0; i < standards.Count; i++)
                {
                    if (i + 2 >= m_Grid.Columns.Count)
                    {
                        break;
                    }
                    row.Cells[i + 2].Value = standards[i];
                }
            }
        }

        /// <summary>
        /// Any change of step regenerates the standards.
        /// </summary>
        private void cbStandardInterval_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DoAutoSetStandardValue();
        }

        /// <summary>
        /// Leaving the min or max box regenerates the standards with the new range.
        /// </summary>
        private void OnAutoStandardRangeLostFocus(object sender, RoutedEventArgs e)
        {
            DoAutoSetStandardValue();
        }

        private void ckUseAC_Click(object sender, RoutedEventArgs e)
        {
            SetCkUseACStatus();
        }

        /// <summary>
        /// With AC on, the averaging field gets the AC label and a seconds unit is shown; otherwise
        /// the unit is collapsed.
        /// </summary>
        private void SetCkUseACStatus()
        {
            bool bValue = ckUseAC.IsChecked.Value;
            if (bValue)
            {
                this.tbAvgCount.Text = ObdeVio.MultiLanguage.GetText(35746);
                this.tbSecondUnit.Visibility = Visibility.Visible;
            }
            else
            {
                this.tbAvgCount.Text = ObdeVio.MultiLanguage.GetText(35197);
                this.tbSecondUnit.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Enter applies the min or max entry at once, the same as moving focus away.
        /// </summary>
        private void OnAutoStandardRangeKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                OnAutoStandardRangeLostFocus(null, null);
            }
        }
    }
}
