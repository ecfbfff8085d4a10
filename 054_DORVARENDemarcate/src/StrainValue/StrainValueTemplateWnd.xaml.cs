/*
 * Lets the user edit a strain-value calibration template: its precision and tolerance settings,
 * its run options, and which measuring ranges are used with which standard values. A WinForms
 * DataGridView hosted in the window holds one row per measuring range. Column 0 selects the row,
 * column 1 shows the range, and columns 2 and up hold the standard values. The caller fills the
 * public properties before showing the window, DHWindow_Loaded copies them into the controls, and
 * btnSubmit_Click validates the controls and writes new objects back. In auto mode,
 * DoAutoSetStandardValue computes the standard values from a minimum, a maximum and an interval
 * choice and adjusts the grid columns to match.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using DH;
using DH.IO;
using MessageBox = System.Windows.MessageBox;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace DORVAREN.Demarcate.StrainValue
{
    /// <summary>
    /// StrainValueTemplateWnd.xaml 的交互逻辑
    /// </summary>
    public partial class StrainValueTemplateWnd : Window
    {
        /// <summary>
        /// Ranges chosen by the user, each holding its range value and its ordered standard values;
        /// they are read in DHWindow_Loaded to pre-select rows and replaced by btnSubmit_Click.
        /// </summary>
        private List<MeasureRange<StrainRangeValue, int>> m_measureRanges = new List<MeasureRange<StrainRangeValue, int>>();
        private StrainValueExtendTemplate _extendTemplate = new StrainValueExtendTemplate();
        /// <summary>
        /// Created in the constructor and hosted in windowsFormsHost1; other methods rely on the
        /// fixed layout of check column, range column, then standard-value columns.
        /// </summary>
        private DataGridView m_Grid;
        private string m_sTemplateName = string.Empty;
        /// <summary>
        /// Full path of the INI file that UpdatePrecission reads the default tolerance values from.
        /// </summary>
        private string m_fileName;
        /// <summary>
        /// Each index constant must match the position of its item in cbStandardInterval, since the
        /// constructor adds "5%", "10%" and "20%" in that order.
        /// </summary>
        private const int StandardInterval5 = 20;            // 标准值间隔为5%时自动分配的数量
        private const int StandardIndex5 = 0;                //选择标准值间隔的索引为0   
        private const int StandardInterval10 = 10;           // 标准值间隔为10%时自动分配的数量
        private const int StandardIndex10 = 1;               //选择标准值间隔为的索引为1
        private const int StandardInterval20 = 5;         // 标准值间隔为20%时自动分配的数量
        private const int StandardIndex20 = 2;               //选择标准值间隔为的索引为2

        #region 基本属性
        private DemarcateMode _mode;
        /// <summary>
        /// Chosen mode; btnSubmit_Click sets it from ckManual, and DHWindow_Loaded uses it to set
        /// that checkbox.
        /// </summary>
        public DemarcateMode Mode
        {
            set { _mode = value; }
            get { return _mode; }
        }
        /// <summary>
        /// The caller can set this before showing the window to pre-select rows; after a true
        /// DialogResult it holds only the rows that were checked.
        /// </summary>
        public List<MeasureRange<StrainRangeValue, int>> MeasureRanges
        {
            set { m_measureRanges = value; }
            get { return m_measureRanges; }
        }
        /// <summary>
        /// btnSubmit_Click replaces this with a new instance built from the controls, so a caller
        /// must read the property again after the dialog closes.
        /// </summary>
        internal StrainValueExtendTemplate ExtendTemplate
        {
            set { _extendTemplate = value; }
            get { return _extendTemplate; }
        }
        public string TemplateName
        {
            set { m_sTemplateName = value; }
            get { return m_sTemplateName; }
        }

        #endregion
        /// <summary>
        /// Builds the grid and the interval choices, and hides the auto-standard controls until
        /// OnAllowManualSetStandardClicked decides what to show.
        /// </summary>
        public StrainValueTemplateWnd()
        {
            this.InitializeComponent();
            this.m_Grid = new DataGridView();
            this.windowsFormsHost1.Child = m_Grid;
            this.m_Grid.RowHeadersVisible = false;
            this.m_Grid.AllowUserToAddRows = false;
            this.m_Grid.AllowUserToResizeRows = false;
            // The items read "5%", "10%" and "20%", because StandardInterval10 is 10 and
            // StandardInterval5 is 20.
            this.cbStandardInterval.Items.Add(5 + "%");
            this.cbStandardInterval.Items.Add(StandardInterval10 + "%");
            this.cbStandardInterval.Items.Add(StandardInterval5 + "%");
            this.cbStandardInterval.SelectedIndex = StandardIndex20; //默认20%
            // Hidden here because DHWindow_Loaded later calls OnAllowManualSetStandardClicked,
            // which shows or hides these controls according to ckManualStandard.
            this.cbStandardInterval.Visibility = txtMaxStandard.Visibility = lbMinStandard.Visibility = txtMinStandard.Visibility = lbMaxStandard.Visibility = System.Windows.Visibility.Hidden;
            // Gets the user's Templates special folder and adds a trailing backslash if it is
            // missing, so that appending the file name yields a valid path.
            m_fileName = Environment.GetFolderPath(Environment.SpecialFolder.Templates);      //获取模板存放文件夹
            if (!m_fileName.EndsWith("\\"))
            {
                m_fileName += "\\";
            }
            m_fileName += "DecmarcateHead.ini";
        }
        #region 事件
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // A false DialogResult tells the caller to ignore the properties, which are left as
            // they were.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Validates every input and, only if all of it passes, builds a new extend template and
        /// range list, then closes with DialogResult true. Any failed check shows a message and
        /// returns with the window still open.
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (txtTemplateName.Text.Trim().Length < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(MultiLanguageResString.TemplateNameMsg), MultiLanguage.GetText(MultiLanguageResString.MessageCaption), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (txtLoopCount.Text.ToInt32(1) < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(MultiLanguageResString.LoopCountMsg), MultiLanguage.GetText(MultiLanguageResString.MessageCaption), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // Commits the cell the user is still typing in, so that its value is included in the
            // loop below.
            m_Grid.EndEdit();
            int curStandardCount = cbStandardCount.Text.ToInt32(1);
            // Replaces the template object instead of changing the one the caller passed in.
            this._extendTemplate = new StrainValueExtendTemplate();
            this._extendTemplate.LoopCount = txtLoopCount.Text.ToInt32(1);
            this._extendTemplate.ResultPrecision = txtResultPrecision.Text.ToInt32(0);
            this._extendTemplate.ErrorPrecision = txtErrorPrecision.Text.ToInt32(3);
            this._extendTemplate.LessThanCriticalRule = txtLessThan600.Text.ToInt32(3);
            // The box shows a percentage, but the value is stored as a fraction, so "0.5" is
            // stored as 0.005. DHWindow_Loaded multiplies it by 100 again.
            this._extendTemplate.MoreThanCriticalRule = txtMoreThan600.Text.ToSingle(0.5f) / 100.0f;
            this._extendTemplate.Critical = txtCritical.Text.ToInt32(600);
            this._extendTemplate.AverageBatchCount = txtAvgCount.Text.ToInt32(50);
            this._extendTemplate.DelayMilliseconds = txtDelaySeconds.Text.ToInt32(1000);
            // A null IsChecked value counts as unchecked here and in the other checkbox reads.
            this._extendTemplate.ManualSetStandard = ckManualStandard.IsChecked.HasValue && ckManualStandard.IsChecked.Value;
            if (!this._extendTemplate.ManualSetStandard)
            {
                this._extendTemplate.MaximumStandard = txtMaxStandard.Text.ToInt32(0);
                this._extendTemplate.MinimumStandard = txtMinStandard.Text.ToInt32(0);
                if (cbStandardInterval.SelectedIndex == StandardIndex5)
                {
                    this._extendTemplate.AutoDivideStandardInterval = StandardInterval5;
                }
                else if (cbStandardInterval.SelectedIndex == StandardIndex10)
                {
                    this._extendTemplate.AutoDivideStandardInterval = StandardInterval10;
                }
                else
                {
                    this._extendTemplate.AutoDivideStandardInterval = StandardInterval20;
                }
                // In auto mode, the count used by the zero check below is the interval count plus
                // one when the minimum is not 0. For example, the 20% choice gives 5, or 6 with a
                // minimum of 100.
                curStandardCount = this._extendTemplate.AutoDivideStandardInterval;
                if (this._extendTemplate.MinimumStandard != 0)
                {
                    curStandardCount = curStandardCount + 1;
                }
            }
            this._extendTemplate.AllowReverse = ckReverseDemarcate.IsChecked.HasValue && ckReverseDemarcate.IsChecked.Value;
            this._extendTemplate.StandardDiffEnabled = ckShowStandardDiff.IsChecked.HasValue && ckShowStandardDiff.IsChecked.Value;
            this._extendTemplate.MaxStandardValError = ckMaxStandardCalError.IsChecked.HasValue && ckMaxStandardCalError.IsChecked.Value;
            this._extendTemplate.MinusZero = ckMinusZero.IsChecked.HasValue && ckMinusZero.IsChecked.Value;
            List<MeasureRange<StrainRangeValue, int>> rangeCols = new List<MeasureRange<StrainRangeValue, int>>();
            // Only checked rows become ranges; unchecked rows are skipped without being validated.
            for (int i = 0; i < m_Grid.Rows.Count; i++)
            {
                DataGridViewRow row = m_Grid.Rows[i];
                // A checkbox cell that was never set holds null, which Convert.ToBoolean turns
                // into false.
                bool enabled = Convert.ToBoolean(row.Cells[0].Value);
                if (enabled)
                {
                    MeasureRange<StrainRangeValue, int> regionCol = new MeasureRange<StrainRangeValue, int>();
                    regionCol.Scope = new StrainRangeValue();
                    regionCol.Scope.ScopeVal = Convert.ToInt32(row.Cells[1].Value);
                    // Stores the position of the range in the channel's range list, found by
                    // GetScopeIndex.
                    regionCol.Scope.ScopeIndex = GetScopeIndex(regionCol.Scope.ScopeVal);

                    // The first standard column is locked because it must always hold 0.
                    row.Cells[2].ReadOnly = true;

                    for (int j = 2; j < m_Grid.Columns.Count; j++)
                    {
                        object val = row.Cells[j].Value;
                        try
                        {
                            // An empty cell (null) converts to 0, while text that is not a whole
                            // number throws and is reported by the catch block below.
                            int stdValue = Convert.ToInt32(val);
                            // The first standard value of every range must be 0, so for example 0,
                            // 200, 400 is accepted and 100, 200 is rejected.
                            if (j == 2 && stdValue != 0)
                            {
                                MessageBox.Show(MultiLanguage.GetText(MultiLanguageResString.FirstZeroMsg), MultiLanguage.GetText(MultiLanguageResString.MessageCaption), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }
                            // A 0 is rejected when the expected count is 1 or less, so a range
                            // cannot consist of the zero point alone.
                            if (curStandardCount <= 1 && stdValue == 0)
                            {
                                MessageBox.Show(MultiLanguage.GetText(MultiLanguageResString.OnlyOneZeroMsg), MultiLanguage.GetText(MultiLanguageResString.MessageCaption), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }
                            string colName = m_Grid.Columns[j].HeaderText;
                            // Standard values within one range must be distinct. Regardless of the
                            // message text, the check covers every column, not only neighbouring
                            // ones.
                            if (regionCol.Standards.Contains(stdValue))
                            {
                                string colDupName = MultiLanguage.GetText(MultiLanguageResString.MeasureScope) + regionCol.Scope.ScopeVal.ToString() + colName + MultiLanguage.GetText(MultiLanguageResString.ColDupName1);
                                MessageBox.Show(colDupName, MultiLanguage.GetText(MultiLanguageResString.MessageCaption), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }

                            // A standard value may not exceed its own range; for example, a 1000
                            // row rejects 1200.
                            if (stdValue > regionCol.Scope.ScopeVal)
                            {
                                string msg = colName + MultiLanguage.GetText(MultiLanguageResString.StdValueEQMinusZeroMsg) + regionCol.Scope.ScopeVal.ToString();
                                MessageBox.Show(msg, MultiLanguage.GetText(MultiLanguageResString.MessageCaption), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }

                            // The value must also stay within the range of the strain source,
                            // whatever the range of the row.
                            if (stdValue > DemarcateEnv.StrainSourceMaxScope)
                            {
                                string msg = colName + MultiLanguage.GetText(MultiLanguageResString.StdValueError) + DemarcateEnv.StrainSourceMaxScope.ToString() + "με";
                                MessageBox.Show(msg, MultiLanguage.GetText(MultiLanguageResString.MessageCaption), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }
                            regionCol.Standards.Add(stdValue);
                        }
                        catch (Exception)
                        {
                            // Reports which range and which column held text that could not be
                            // converted.
                            string colName = m_Grid.Columns[j].HeaderText;
                            string msg = MultiLanguage.GetText(MultiLanguageResString.FiniticError) + regionCol.Scope.ScopeVal.ToString() + colName + MultiLanguage.GetText(MultiLanguageResString.FiniticError1);
                            MessageBox.Show(msg, MultiLanguage.GetText(MultiLanguageResString.MessageCaption), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return;
                        }
                    }
                    rangeCols.Add(regionCol);
                }
            }
            // Assigned only after every row has passed, so a rejected submit leaves the previous
            // list untouched.
            m_measureRanges = rangeCols;
            // In this special mode, the name typed by the user is replaced by one of two fixed
            // localized names, chosen by ckMaxStandardCalError.
            if (DemarcateEnv.IsSpecial43018Demarcate)
            {
                if (ckMaxStandardCalError.IsChecked.Value)
                {
                    m_sTemplateName = MultiLanguage.GetText(MultiLanguageResString.StrainValueValL100);
                }
                else
                {
                    m_sTemplateName = MultiLanguage.GetText(MultiLanguageResString.StrainValueValG100);
                }
            }
            else
            {
                m_sTemplateName = txtTemplateName.Text;
            }
            // Any state of ckManual other than checked gives Auto.
            _mode = ckManual.IsChecked.HasValue && ckManual.IsChecked.Value ? DemarcateMode.Manual : DemarcateMode.Auto;
            // Setting DialogResult also closes a window shown with ShowDialog; the explicit Close
            // follows it.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Fills the controls from the properties, builds the grid from the range list of the first
        /// usable channel, and checks the rows of the saved ranges. The order matters: columns
        /// first, then the mode handler, then the rows, then the saved values.
        /// </summary>
        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            int instrumentIndex = 0;
            int desktopIndex = 0;
            DemarcateEnv demarcateEnv = DemarcateEnv.Instance;
            demarcateEnv.GetDefaultInstrumentInfo(out instrumentIndex, out desktopIndex);
            // Runs before the text boxes are filled, so tolerance values found in the INI file
            // take the place of the template's values in the display.
            UpdatePrecission();

            this.txtTemplateName.Text = m_sTemplateName;
            this.txtResultPrecision.Text = _extendTemplate.ResultPrecision.ToString();
            this.txtErrorPrecision.Text = _extendTemplate.ErrorPrecision.ToString();
            this.txtLoopCount.Text = _extendTemplate.LoopCount.ToString();
            // Shows the stored fraction as a percentage, so 0.005 is shown as 0.5.
            this.txtMoreThan600.Text = string.Format("{0}", _extendTemplate.MoreThanCriticalRule * 100.0f);
            this.txtLessThan600.Text = _extendTemplate.LessThanCriticalRule.ToString();
            this.txtCritical.Text = _extendTemplate.Critical.ToString();
            this.txtDelaySeconds.Text = _extendTemplate.DelayMilliseconds.ToString();
            this.txtAvgCount.Text = _extendTemplate.AverageBatchCount.ToString();
            this.ckManualStandard.IsChecked = _extendTemplate.ManualSetStandard;
            this.ckReverseDemarcate.IsChecked = _extendTemplate.AllowReverse;
            // The max-standard-error and minus-zero options are shown only in the special
            // calibration mode.
            this.ckMaxStandardCalError.Visibility = DemarcateEnv.IsSpecial43018Demarcate ? Visibility.Visible : Visibility.Collapsed;
            this.ckMinusZero.Visibility = DemarcateEnv.IsSpecial43018Demarcate ? Visibility.Visible : Visibility.Collapsed;
            this.ckMaxStandardCalError.IsChecked = _extendTemplate.MaxStandardValError;
            this.ckMinusZero.IsChecked = _extendTemplate.MinusZero;
            this.ckShowStandardDiff.IsChecked = _extendTemplate.StandardDiffEnabled;
            this.ckManual.IsChecked = _mode == DemarcateMode.Manual;
            // 获取需要加载的量程
            List<Channel.HardChannel> usefulChannels = demarcateEnv.UsefullChannels();
            // With no usable channel, the method returns before any grid column exists, leaving
            // the grid empty.
            if (usefulChannels.Count < 1)
            {
                return;
            }
            // Parameter 104 of the first usable channel supplies the list of range values as
            // strings; only that channel is consulted.
            List<string> scopeValue = demarcateEnv.GetParamSelectValue(usefulChannels[0], 104);   //量程列表
            // For a strain channel in full-bridge mode (parameter 28), every range is multiplied
            // by 4, so a listed 5000 becomes a 20000 row.
            if (usefulChannels[0].MeasureType == eMeasureType.eMT_STRAIN)
            {
                string bridgeType = DemarcateEnv.Instance.HardWare.GetParamValue(usefulChannels[0], 28);
                if (bridgeType == DemarcateEnv.BridgeFull)
                {
                    for (int i = 0; i < scopeValue.Count; i++)
                    {
                        scopeValue[i] = (Convert.ToInt32(scopeValue[i]) * 4).ToString();
                    }
                }
            }

            // Column 0 is the selection checkbox and column 1 the read-only range value, matching
            // the indexes used in every other method.
            DataGridViewCheckBoxColumn col = new DataGridViewCheckBoxColumn();
            col.HeaderText = MultiLanguage.GetText(MultiLanguageResString.Selected);
            col.Width = 60;
            this.m_Grid.Columns.Add(col);

            DataGridViewTextBoxColumn col1 = new DataGridViewTextBoxColumn();
            col1.HeaderText = MultiLanguage.GetText(MultiLanguageResString.MeasureScope);
            col1.ReadOnly = true;
            this.m_Grid.Columns.Add(col1);

            // The number of standard columns comes from the first saved range only, or 0 when
            // there are no saved ranges.
            int count = m_measureRanges == null || m_measureRanges.Count < 1 ? 0 : m_measureRanges[0].Standards.Count;         // 最大个数个数
            for (int i = 0; i < count; i++)
            {
                DataGridViewTextBoxColumn col2 = new DataGridViewTextBoxColumn();
                // Headers are numbered from 1 and carry the micro-strain unit text.
                col2.HeaderText = string.Format(MultiLanguage.GetText(MultiLanguageResString.StandardValue) + "{0}" + MultiLanguage.GetText(MultiLanguageResString.MicroStrain), i + 1);
                this.m_Grid.Columns.Add(col2);
            }

            // In manual mode, the count box is set to the saved count; otherwise the saved
            // interval count is mapped back to its item in cbStandardInterval.
            if (_extendTemplate.ManualSetStandard)
            {
                this.cbStandardCount.Text = count.ToString();
                this.ckManualStandard.IsChecked = true;
            }
            else
            {
                this.ckManualStandard.IsChecked = false;
                int interval = _extendTemplate.AutoDivideStandardInterval;

                // This reverses the mapping in btnSubmit_Click: 20 selects "5%", 10 selects "10%",
                // and anything else, including 5, selects "20%".
                switch (interval)
                {
                    case 10:
                        this.cbStandardInterval.SelectedIndex = StandardIndex10;
                        break;
                    case 20:
                        this.cbStandardInterval.SelectedIndex = StandardIndex5;
                        break;
                    default:
                        this.cbStandardInterval.SelectedIndex = StandardIndex20;
                        break;
                }
                this.txtMinStandard.Text = _extendTemplate.MinimumStandard.ToString();
                this.txtMaxStandard.Text = _extendTemplate.MaximumStandard.ToString();
            }
            // Called directly with no event arguments, so the control visibility and the standard
            // columns match the mode before the rows are added.
            OnAllowManualSetStandardClicked(ckManualStandard, null);

            List<int> intScopes = new List<int>();
            foreach (string item in scopeValue)
            {
                intScopes.Add(Convert.ToInt32(item));
            }

            // Rows are sorted by ascending range, so row 0 always holds the smallest range.
            intScopes.Sort();
            foreach (int item in intScopes)
            {
                // Every row starts unchecked; the saved ranges below check the ones that match.
                this.m_Grid.Rows.Add(false, item);
            }

            // For each saved range, every row is scanned and the row with the same range value
            // receives its standard values.
            if (this.m_measureRanges != null)
            {
                foreach (MeasureRange<StrainRangeValue, int> item in this.m_measureRanges)
                {
                    for (int k = 0; k < this.m_Grid.Rows.Count; k++)
                    {
                        DataGridViewRow row = this.m_Grid.Rows[k];
                        int scopeVal = Convert.ToInt32(row.Cells[1].Value);

                        // In auto mode, ranges smaller than the saved maximum standard are hidden
                        // and skipped, because they cannot hold that value.
                        if (!this._extendTemplate.ManualSetStandard && scopeVal < _extendTemplate.MaximumStandard)
                        {
                            row.Visible = false;
                            continue;
                        }

                        // A matching row is checked and filled; standard values in columns beyond
                        // the saved list keep whatever they held before.
                        if (item.Scope.ScopeVal == scopeVal)
                        {
                            row.Cells[0].Value = true;
                            row.Cells[2].ReadOnly = true;
                            for (int j = 0; j < item.Standards.Count; j++)
                            {
                                // Saved values beyond the existing standard columns are dropped
                                // from the display.
                                if (j + 2 >= this.m_Grid.Columns.Count)
                                {
                                    break;
                                }
                                row.Cells[j + 2].Value = item.Standards[j];
                            }
                        }
                    }
                }
            }
            // Recomputed once the rows exist, since the row count determines whether a scrollbar
            // is allowed for.
            ResizeColumnWidth();
        }

        /// <summary>
        /// Reads default tolerance values from the [Target] section of the INI file into
        /// _extendTemplate. Keys that are missing, empty or not numeric leave the current values
        /// unchanged.
        /// </summary>
        private void UpdatePrecission()
        {
            IniFile iniFile = IniFile.CreateInstance(m_fileName);
            string precissionStr = iniFile.GetIniKeyValue("Target", "Precision");
            string absPrecissionStr = iniFile.GetIniKeyValue("Target", "AbsPrecision");
            if (!string.IsNullOrEmpty(absPrecissionStr))
            {
                float absValue;
                if (Single.TryParse(absPrecissionStr, out absValue))
                {
                    // The absolute tolerance is truncated to an integer, so "3.7" becomes 3.
                    _extendTemplate.LessThanCriticalRule = (int)(absValue);
                }
            }
            if (!string.IsNullOrEmpty(precissionStr))
            {
                float precission;          // 默认精度
                if (Single.TryParse(precissionStr, out precission))
                {
                    // Precision is read as a percentage and stored as a fraction, the same as in
                    // btnSubmit_Click.
                    _extendTemplate.MoreThanCriticalRule = precission / 100.0f;
                }
            }
        }

        /// <summary>
        /// Adds or removes trailing standard columns until their number equals the count in
        /// cbStandardCount; the two fixed columns are never touched.
        /// </summary>
        private void OnStandardCountChanged(object sender, RoutedEventArgs e)
        {
            // Negative counts are clamped to 0, which removes every standard column.
            int targetCount = Math.Max(0, cbStandardCount.Text.ToInt32(1));
            System.Diagnostics.Trace.WriteLine("标准值数量：" + targetCount.ToString());
            // The grid already has the right number of standard columns, so nothing changes and no
            // resize happens.
            if (targetCount == m_Grid.Columns.Count - 2)
            {
                return;
            }
            if (targetCount < (this.m_Grid.Columns.Count - 2))
            {
                // For example, 7 columns (5 standards) with a target of 3 removes the last 2
                // columns, along with the values they held.
                int removeTimes = this.m_Grid.Columns.Count - 2 - targetCount;
                for (int i = 0; i < removeTimes; i++)
                {
                    this.m_Grid.Columns.RemoveAt(this.m_Grid.Columns.Count - 1);
                }
                for (int i = 2; i < this.m_Grid.Columns.Count; i++)
                {
                    // Remaining headers are renumbered 1, 2, 3 and so on, this time without the
                    // unit text used in DHWindow_Loaded.
                    this.m_Grid.Columns[i].HeaderText = string.Format(MultiLanguage.GetText(MultiLanguageResString.StandardValue) + "{0}",
                                                              i - 2 + 1);
                }
            }
            else
            {
                // For example, 4 columns (2 standards) with a target of 5 appends 3 columns named
                // 3, 4 and 5.
                int columnIndex = this.m_Grid.Columns.Count - 2;
                int maxStdCount = targetCount + 2 - this.m_Grid.Columns.Count;
                for (int i = 0; i < maxStdCount; i++)
                {
                    DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
                    col.HeaderText = string.Format(MultiLanguage.GetText(MultiLanguageResString.StandardValue) + "{0}", columnIndex + i + 1);
                    this.m_Grid.Columns.Add(col);
                }
            }
            ResizeColumnWidth();
        }

        /// <summary>
        /// Splits the grid width evenly among the standard columns, using at least 100 pixels each;
        /// the first two columns keep their own widths.
        /// </summary>
        private void ResizeColumnWidth()
        {
            int totalWidth = this.m_Grid.Width;
            int rowCount = this.m_Grid.Rows.Count;
            int rowHeight = this.m_Grid.RowTemplate.Height;
            int colHeadHeight = this.m_Grid.ColumnHeadersHeight;
            // Estimates the content height from the row count, assuming every row has the template
            // height, to decide whether a vertical scrollbar will be shown.
            int totalHeight = rowCount * rowHeight + colHeadHeight;
            if (totalHeight > this.m_Grid.Height)  // 如果出现滚动条	
            {
                // Reserves 20 pixels for that scrollbar.
                totalWidth -= 20;
            }
            totalWidth = totalWidth - this.m_Grid.Columns[0].Width - this.m_Grid.Columns[1].Width - 5;
            if (this.m_Grid.Columns.Count <= 2)
            {
                return;
            }
            // For example, a width of 800 with fixed columns of 60 and 100 leaves 635, so 5
            // standard columns get 127 each, while 8 columns would get 100 (rounded up from 79).
            int width = totalWidth / (this.m_Grid.Columns.Count - 2);
            if (width < 100)
            {
                width = 100;
            }

            for (int i = 2; i < this.m_Grid.Columns.Count; i++)
            {
                this.m_Grid.Columns[i].Width = width;
            }
        }

        /// <summary>
        /// Returns the position of the range value in parameter 104 of the first usable channel, or
        /// 0 when no entry matches. This expects at least one usable channel.
        /// </summary>
        private int GetScopeIndex(int scope)
        {
            List<Channel.HardChannel> usefulChannels = DemarcateEnv.Instance.UsefullChannels();
            List<string> scopeValue = DemarcateEnv.Instance.GetParamSelectValue(usefulChannels[0], 104);

            for (int i = 0; i < scopeValue.Count; i++)
            {
                if (scope == Convert.ToInt32(scopeValue[i]))
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Escape closes the window only after the user confirms. No DialogResult is set, so a
        /// ShowDialog caller receives false.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                MessageBoxResult rlt = MessageBox.Show(MultiLanguage.GetText(MultiLanguageResString.EscapeMsg), MultiLanguage.GetText(MultiLanguageResString.MessageCaption), MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                if (rlt == MessageBoxResult.OK)
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Switches the controls between manual and auto standard entry and then rebuilds the
        /// standard columns for the chosen mode. The event arguments are not used, which is why
        /// DHWindow_Loaded can call it with null.
        /// </summary>
        private void OnAllowManualSetStandardClicked(object sender, RoutedEventArgs e)
        {
            bool manualSetStandard = this.ckManualStandard.IsChecked.HasValue && this.ckManualStandard.IsChecked.Value;
            lbStandardCount.Text = manualSetStandard ? MultiLanguage.GetText(MultiLanguageResString.StandardCount) : MultiLanguage.GetText(MultiLanguageResString.StandardCountAutoSet);
            cbStandardCount.Visibility = manualSetStandard ? Visibility.Visible : Visibility.Hidden;
            if (cbStandardInterval != null)
            {
                cbStandardInterval.Visibility = manualSetStandard ? Visibility.Hidden : Visibility.Visible;
            }
            if (txtMaxStandard != null)
            {
                txtMaxStandard.Visibility = manualSetStandard ? Visibility.Hidden : Visibility.Visible;
            }
            if (lbMaxStandard != null)
            {
                lbMaxStandard.Visibility = manualSetStandard ? Visibility.Hidden : Visibility.Visible;
            }
            if (txtMinStandard != null)
            {
                txtMinStandard.Visibility = manualSetStandard ? Visibility.Hidden : Visibility.Visible;
            }
            if (lbMinStandard != null)
            {
                lbMinStandard.Visibility = manualSetStandard ? Visibility.Hidden : Visibility.Visible;
            }
            // Blank auto bounds get defaults: 0 for the minimum, and the range of row 0 (the
            // smallest range) for the maximum when a row exists.
            if (txtMaxStandard != null && txtMaxStandard.Visibility == System.Windows.Visibility.Visible
                && txtMinStandard != null && txtMinStandard.Visibility == System.Windows.Visibility.Visible)
            {
                if (txtMinStandard.Text.Trim().Length < 1)
                {
                    txtMinStandard.Text = "0";
                }
                if (txtMaxStandard.Text.Trim().Length < 1 && m_Grid.Rows.Count > 0 &&  m_Grid.Rows[0].Cells.Count >= 2 && m_Grid.Rows[0].Cells[1].Value != null)
                {
                    txtMaxStandard.Text = m_Grid.Rows[0].Cells[1].Value.ToString();
                }
            }
            // Manual mode restores the column count typed in cbStandardCount, while auto mode
            // recomputes the columns and values.
            if (manualSetStandard)
            {
                this.OnStandardCountChanged(null, null);
            }
            else
            {
                DoAutoSetStandardValue();
            }
        }

        private void OnSelectedStandardIntervalChanged(object sender, SelectionChangedEventArgs e)
        {
            DoAutoSetStandardValue();
        }
        private void OnStandardTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            DoAutoSetStandardValue();
        }

        /// <summary>
        /// 根据最大值，最小值，标准值间隔设置标准值及数量
        /// </summary>
        private void DoAutoSetStandardValue()
        {
            // Returns when a control it reads has not been assigned yet.
            if (cbStandardInterval == null || txtMinStandard == null || txtMaxStandard == null)
            {
                return;
            }
            // The interval is the number of steps between minimum and maximum (20, 10 or 5), not
            // the step size.
            int interval = StandardInterval5;
            if (cbStandardInterval.SelectedIndex == StandardIndex5)
            {
                interval = StandardInterval5;
            }
            else if (cbStandardInterval.SelectedIndex == StandardIndex10)
            {
                interval = StandardInterval10;
            }
            else
            {
                interval = StandardInterval20;
            }
            int minStandard = txtMinStandard.Text.ToInt32(0);
            int maxStandard = txtMaxStandard.Text.ToInt32(0);
            // A minimum at or above the maximum changes nothing and shows no message.
            if (minStandard >= maxStandard)
            {
                return;
            }
            // Both bounds must be multiples of 10 so that the rounded step sizes below stay on a
            // grid of tens.
            if (minStandard % 10 != 0)
            {
                MessageBox.Show(MultiLanguage.GetText(MultiLanguageResString.MinimumStandardError), MultiLanguage.GetText(MultiLanguageResString.MessageCaption), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (maxStandard % 10 != 0)
            {
                MessageBox.Show(MultiLanguage.GetText(MultiLanguageResString.MaxStandardError), MultiLanguage.GetText(MultiLanguageResString.MessageCaption), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // The raw step is the span divided by the number of steps. For example, min 0, max
            // 1500 and "5%" (20 steps) give 75.
            int curMinTotalStd = (maxStandard - minStandard) / interval; //当前标准值不能被10整除的最小范围
            int intervalVal = curMinTotalStd % 10;      //当前标准值范围不能被10整除的余数
            // The step is rounded to the nearest multiple of 10, with a remainder of 5 rounding
            // up, so 75 becomes 80 and 62 becomes 60.
            if (intervalVal != 0)
            {
                if (intervalVal < 5)
                {
                    //当前余数为1,2,3,4,则倒退为10的倍数
                    curMinTotalStd = (curMinTotalStd / 10) * 10;
                }
                else
                {
                    //当前余数为5,6,7,8,9,进十为10的倍数值
                    curMinTotalStd = (curMinTotalStd / 10 + 1) * 10;
                }
            }
            List<int> stdValueList = new List<int>();
            // Values from minimum to minimum + step × interval are generated, with anything above
            // the maximum clamped to it and repeats dropped. With step 80 this gives 0, 80, …,
            // 1440, then 1500 once, which makes 20 values.
            for (int i = 0; i <= interval; i++)
            {
                int value1 = minStandard + curMinTotalStd * i;
                if (value1 > maxStandard)
                {
                    value1 = maxStandard;
                }
                if (!stdValueList.Contains(value1))
                {
                    stdValueList.Add(value1);
                }
            }
            // A leading 0 is added when the minimum is not 0, because btnSubmit_Click requires the
            // first standard value of each range to be 0.
            if (!stdValueList.Contains(0))
            {
                stdValueList.Insert(0, 0);
            }
            // The standard columns are trimmed or extended from the end until they match the
            // computed list; the surviving columns are renumbered from 1 and resized.
            int curStd = this.m_Grid.Columns.Count - 2;
            if (curStd != stdValueList.Count)
            {
                if (curStd > stdValueList.Count)
                {
                    for (int i = 0; i < (curStd - stdValueList.Count); i++)
                    {
                        this.m_Grid.Columns.RemoveAt(this.m_Grid.Columns.Count - 1);
                    }
                }
                else
                {
                    for (int i = 0; i < (stdValueList.Count - curStd); i++)
                    {
                        DataGridViewTextBoxColumn col2 = new DataGridViewTextBoxColumn();
                        col2.HeaderText = MultiLanguage.GetText(MultiLanguageResString.StandardValue);
                        this.m_Grid.Columns.Add(col2);
                    }
                }
                for (int i = 2; i < this.m_Grid.Columns.Count; i++)
                {
                    this.m_Grid.Columns[i].HeaderText = string.Format(MultiLanguage.GetText(MultiLanguageResString.StandardValue) + "{0}", i - 1);
                }
                ResizeColumnWidth();
            }
            // A range below the maximum standard cannot hold the standards, so its row is
            // unselected and hidden. Every other row is shown, selected and overwritten with the
            // computed list.
            for (int i = 0; i < m_Grid.Rows.Count; i++)
            {
                DataGridViewRow row = m_Grid.Rows[i];
                int scopeVal = Convert.ToInt32(row.Cells[1].Value);
                if (scopeVal < maxStandard)
                {
                    row.Cells[0].Value = false;     //量程小于上限值
                    row.Visible = false;
                    continue;
                }
                {
                    row.Visible = true;
                    row.Cells[0].Value = true;
                    row.Cells[2].ReadOnly = true;
                    // The list is written from column 2 onward, replacing any values the user
                    // entered in the shown rows.
                    for (int j = 0; j < stdValueList.Count; j++)
                    {
                        if (j + 2 >= this.m_Grid.Columns.Count)
                        {
                            break;
                        }
                        row.Cells[j + 2].Value = stdValueList[j];
                    }
                }
            }
        }
        #endregion
    }
}
