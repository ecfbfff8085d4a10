/*
 * A dialog for editing a frequency demarcation template: its name, input voltage, three
 * lower/upper precision pairs, sampling settings and a per-scope table of standard frequencies.
 * The table is a WinForms DataGridView hosted in the window. Column 0 ticks a scope for inclusion,
 * column 1 shows the scope text, and each later column holds one standard. The caller sets
 * MeasureRanges, TemplateName, ExtendParameter and ShowStat before showing the window. The Loaded
 * handler copies those values into the controls and builds the grid. Submit validates everything,
 * then replaces the ranges, the name and the extend parameter with new values and sets
 * DialogResult to true. Cancel and Escape close the window without changing these properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using DH;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace DORVAREN.Demarcate.UpperFreq
{
    /// <summary>
    /// Interaction logic for UpperFrequenceTemplateWnd.xaml
    /// </summary>
    public partial class UpperFrequenceTemplateWnd : Window
    {
        /// <summary>
        /// Grid columns are fixed by position: index 0 is the include check box, 1 is the read-only
        /// scope, and 2 onward are standards. Submit and Loaded both rely on this layout.
        /// </summary>
        private DataGridView m_Grid;
        /// <summary>
        /// Read in Loaded to tick rows and fill cells. Submit replaces the whole list with a new
        /// one built from the grid.
        /// </summary>
        private List<MeasureRange<string, int>> m_measureRanges = new List<MeasureRange<string, int>>();
        private string m_sTemplateName = string.Empty;

        private bool m_showStat = false;

        public UpperFrequenceTemplateWnd()
        {
            InitializeComponent();
            m_Grid = new DataGridView();
            // The grid is created and hosted in the constructor so that Loaded can add its columns
            // and rows.
            windowsFormsHost1.Child = m_Grid;

            m_Grid.RowHeadersVisible = false;
            // Users cannot add rows, so the only rows are the scope rows that Loaded creates from
            // the channel parameters.
            m_Grid.AllowUserToAddRows = false;
            m_Grid.AllowUserToResizeRows = false;
        }

        /// <summary>
        /// When this is null, Loaded leaves the parameter text boxes as they are. Submit always
        /// replaces it with a new instance.
        /// </summary>
        private UpperFreqTemplateExtendParameter m_extendParameter;

        public List<MeasureRange<string, int>> MeasureRanges
        {
            get { return this.m_measureRanges; }
            set { this.m_measureRanges = value; }
        }

        public string TemplateName
        {
            get { return m_sTemplateName; }
            set { m_sTemplateName = value; }
        }

        public bool ShowStat
        {
            get { return this.m_showStat; }
            set { this.m_showStat = value; }
        }

        public UpperFreqTemplateExtendParameter ExtendParameter
        {
            get { return this.m_extendParameter; }
            set { this.m_extendParameter = value; }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false makes the dialog report cancel, and every property
            // keeps the value the caller passed in.
            DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Accepts a lower/upper pair where at least one box is filled, every filled box is a
        /// positive decimal, and lower is below upper. A blank lower counts as float.MinValue and a
        /// blank upper as float.MaxValue, so one-sided limits pass. For example, "0.5" with a blank
        /// upper passes, while "3" and "2" fails and selects the lower box.
        /// </summary>
        private bool CheckPrecision(TextBox txtLower, TextBox txtUpper,string precisionName)
        {
            if (txtLower.Text.Trim().Length < 1 && txtUpper.Text.Trim().Length < 1)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35511)+precisionName+ObdeVio.MultiLanguage.GetText(35225), ObdeVio.MultiLanguage.GetText(35333),  MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            float lowerVal = float.MinValue;
            if (txtLower.Text.Trim().Length > 0)
            {
                if (!StringValidator.IsDecimal(txtLower.Text, NumberType.Plus))
                {
                    MessageBox.Show(precisionName + ObdeVio.MultiLanguage.GetText(35512), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtLower.Focus();
                    return false;
                }

                lowerVal = txtLower.Text.ToSingle(float.MinValue);
            }

            float upperVal = float.MaxValue;
            if (txtUpper.Text.Trim().Length > 0)
            {
                if (!StringValidator.IsDecimal(txtUpper.Text, NumberType.Plus))
                {
                    MessageBox.Show(precisionName + ObdeVio.MultiLanguage.GetText(35513), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtUpper.Focus();
                    return false;
                }
                upperVal = txtUpper.Text.ToSingle(float.MaxValue);
            }
            // Equal bounds are rejected as well, so a pair like "2" and "2" fails.
            if (lowerVal >= upperVal)
            {
                MessageBox.Show(precisionName + ObdeVio.MultiLanguage.GetText(35514), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                txtLower.Focus();
                txtLower.SelectAll();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks run in this order: name, input voltage, the three precision pairs, then the grid.
        /// The first failure shows a message and returns. Because all fields are assigned only
        /// after every check passes, a rejected submit leaves the dialog's properties unchanged.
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
            // The voltage must be a positive integer, because it is later stored with ToInt32.
            if (!StringValidator.IsInteger(txtInputVoltage.Text,NumberType.Plus))
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35493), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (!CheckPrecision(this.txtSmoothLower,this.txtSmoothUpper, ObdeVio.MultiLanguage.GetText(35641)))
            {
                return;
            }
            if (!CheckPrecision(this.txtCloseLower, this.txtCloseUpper, ObdeVio.MultiLanguage.GetText(35642)))
            {
                return;
            }
            if (!CheckPrecision(this.txtBlockLower, this.txtBlockUpper, ObdeVio.MultiLanguage.GetText(35643)))
            {
                return;
            }
            // EndEdit commits the cell being typed in, so its text is included in the values read
            // below.
            this.m_Grid.EndEdit();
            List<MeasureRange<string, int>> newMeasureRanges = new List<MeasureRange<string, int>>();
            for (int row = 0; row < this.m_Grid.Rows.Count; row++)
            {
                DataGridViewRow rowObj = this.m_Grid.Rows[row];
                // An unchecked row is skipped entirely, even if it holds values. A null check-box
                // value converts to false.
                bool bInclued = Convert.ToBoolean(rowObj.Cells[0].Value);
                if (bInclued)
                {
                    MeasureRange<string, int> obj = new MeasureRange<string, int>();
                    obj.Scope = (string)rowObj.Cells[1].Value;
                    bool bValueExist = false;
                    // Standard cells are read left to right. Empty cells are skipped, but a row
                    // needs at least one filled cell.
                    for (int column = 2; column < this.m_Grid.Columns.Count; column++)
                    {
                        object values = rowObj.Cells[column].Value;
                        if (values != null)
                        {
                            bValueExist = true;
                            try
                            {
                                string frequence = (string)values;
                                int fv = ReadFrequence(frequence);
                                // A frequency that repeats within the same scope is rejected, and
                                // the message names the scope and column.
                                if (obj.Standards.Contains(fv))
                                {
                                    string header = this.m_Grid.Columns[column].HeaderText;
                                    string text = ObdeVio.MultiLanguage.GetText(35489) + obj.Scope + header + ObdeVio.MultiLanguage.GetText(35494);
                                    MessageBox.Show(text, ObdeVio.MultiLanguage.GetText(35333),  MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                    return;
                                }
                                // Each value must be greater than the cell to its left, so
                                // standards strictly increase. For example, 100 followed by 50 is
                                // rejected.
                                if (column != 2)
                                {
                                    string preValue = (string)rowObj.Cells[column - 1].Value;
                                    int nPreValue = ReadFrequence(preValue);
                                    if(nPreValue >= fv)
                                    {
                                        MessageBox.Show(ObdeVio.MultiLanguage.GetText(35495), ObdeVio.MultiLanguage.GetText(35333),  MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        return;
                                    }   
                                }
                                obj.Standards.Add(fv);
                            }
                            catch (Exception)
                            {
                                // Any failure to cast or parse the cell is reported as an invalid
                                // value for this scope and column.
                                string headerText = this.m_Grid.Columns[column].HeaderText;
                                string message = ObdeVio.MultiLanguage.GetText(35496) + obj.Scope + headerText + ObdeVio.MultiLanguage.GetText(35497);
                                MessageBox.Show(message, ObdeVio.MultiLanguage.GetText(35333),  MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }
                        }
                    }
                    if (!bValueExist)
                    {
                        string msg = ObdeVio.MultiLanguage.GetText(35496) + obj.Scope + ObdeVio.MultiLanguage.GetText(35498);
                        MessageBox.Show(msg, ObdeVio.MultiLanguage.GetText(35333),  MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                    newMeasureRanges.Add(obj);
                }
            }
            // Validation has passed, so the dialog's results are replaced all at once.
            m_measureRanges= newMeasureRanges;
            m_sTemplateName = this.txtTemplateName.Text;
            m_extendParameter = new UpperFreqTemplateExtendParameter();
            m_extendParameter.InputVoltage = this.txtInputVoltage.Text.ToInt32(0);
            m_extendParameter.Smooth = new PrecisionPair();
            // Blank or unparsable bounds fall back to the same sentinels CheckPrecision uses.
            // Loaded compares against these sentinels to show such bounds as empty boxes.
            m_extendParameter.Smooth.Lower =  this.txtSmoothLower.Text.ToSingle(float.MinValue);
            m_extendParameter.Smooth.Upper = this.txtSmoothUpper.Text.ToSingle(float.MaxValue);          
            this.m_extendParameter.Close.Lower = this.txtCloseLower.Text.ToSingle(float.MinValue);
            this.m_extendParameter.Close.Upper = this.txtCloseUpper.Text.ToSingle(float.MaxValue);
            this.m_extendParameter.Block.Lower = this.txtBlockLower.Text.ToSingle(float.MinValue);
            this.m_extendParameter.Block.Upper = this.txtBlockUpper.Text.ToSingle(float.MaxValue); 
            // Unparsable sampling and precision fields fall back to 100 readings, 1000 ms delay, 2
            // result digits and 3 error digits.
            m_extendParameter.AverageCount = this.txtAvgCount.Text.ToInt32(100);
            m_extendParameter.Delay = this.txtDelay.Text.ToInt32(1000);
            m_extendParameter.ResultPrecision = this.txtResultPrecision.Text.ToInt32(2);
            m_extendParameter.ErrorPrecision = this.txtErrorPrecision.Text.ToInt32(3);
            // IsChecked is nullable, so an indeterminate check box counts as not checked.
            this.m_showStat = ckShowStat.IsChecked.HasValue && ckShowStat.IsChecked.Value;
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// The value parsed by FromFreqString is cast to int, so any fractional part is dropped.
        /// </summary>
        private int ReadFrequence(string frequence)
        {
            return (int)DemarcateEnv.Instance.FromFreqString(frequence);
        }

        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The sampling settings row is 88 units tall when IsInnerVersion is true; otherwise
            // its height of 0 hides it.
            int height = DemarcateEnv.IsInnerVersion ? 88 : 0;
            this.RowSampleCfg.Height = new GridLength(height);
            int nHVInstrument = 0;
            int nLVInstrument = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nHVInstrument, out nLVInstrument);

            this.txtTemplateName.Text = this.m_sTemplateName;

            if (m_extendParameter != null)
            {
                txtInputVoltage.Text = m_extendParameter.InputVoltage.ToString();
                if (this.m_extendParameter.Smooth != null)
                {
                    // A stored sentinel bound leaves its box empty, matching how a blank box was
                    // saved.
                    if (this.m_extendParameter.Smooth.Lower != float.MinValue)
                    {
                        txtSmoothLower.Text = this.m_extendParameter.Smooth.Lower.ToString();
                    }
                    if (this.m_extendParameter.Smooth.Upper != float.MaxValue)
                    {
                        txtSmoothUpper.Text = this.m_extendParameter.Smooth.Upper.ToString();
                    }
                }

                if (this.m_extendParameter.Close != null)
                {
                    if (this.m_extendParameter.Close.Lower != float.MinValue)
                    {
                        txtCloseLower.Text = this.m_extendParameter.Close.Lower.ToString();
                    }
                    if (this.m_extendParameter.Close.Upper != float.MaxValue)
                    {
                        txtCloseUpper.Text = this.m_extendParameter.Close.Upper.ToString();
                    }
                }

                if (this.m_extendParameter.Block != null)
                {
                    if (this.m_extendParameter.Block.Lower != float.MinValue)
                    {
                        txtBlockLower.Text = this.m_extendParameter.Block.Lower.ToString();
                    }
                    if (this.m_extendParameter.Block.Upper != float.MaxValue)
                    {
                        txtBlockUpper.Text = this.m_extendParameter.Block.Upper.ToString();
                    }
                }
                this.txtDelay.Text = this.m_extendParameter.Delay.ToString();
                this.txtAvgCount.Text = this.m_extendParameter.AverageCount.ToString();
                this.txtErrorPrecision.Text = this.m_extendParameter.ErrorPrecision.ToString();
                this.txtResultPrecision.Text = this.m_extendParameter.ResultPrecision.ToString();
            }
          
            this.ckShowStat.IsChecked = this.m_showStat;
            // Rows come from the parameter values of the first usable channel, so at least one
            // usable channel must exist.
            List<Channel.HardChannel> channels = DemarcateEnv.Instance.UsefullChannels();                
            List<string> param = DemarcateEnv.Instance.GetParamSelectValue(channels[0], 10);
            DataGridViewCheckBoxColumn bColumn = new DataGridViewCheckBoxColumn();
            bColumn.HeaderText = ObdeVio.MultiLanguage.GetText(35488);
            bColumn.Width = 40;

            this.m_Grid.Columns.Add(bColumn);
            DataGridViewTextBoxColumn tbColumn = new DataGridViewTextBoxColumn();
            tbColumn.HeaderText = ObdeVio.MultiLanguage.GetText(35489); ;
            tbColumn.ReadOnly = true;
            tbColumn.Width = 80;
            this.m_Grid.Columns.Add(tbColumn);

            // There are as many standard columns as the longest stored list, so every stored
            // standard gets a cell. Scopes with shorter lists leave trailing cells empty.
            int nMaxStandardCount = 0;
            if (this.m_measureRanges != null)
            {
                foreach (MeasureRange<string, int> mRange in this.m_measureRanges)
                {
                    if (mRange.Standards.Count > nMaxStandardCount)
                    {
                        nMaxStandardCount = mRange.Standards.Count;
                    }
                }
            }
            for (int stardardIndex = 0; stardardIndex < nMaxStandardCount; stardardIndex++)
            {
                DataGridViewTextBoxColumn tbcolumn = new DataGridViewTextBoxColumn();
                tbcolumn.HeaderText = String.Format(ObdeVio.MultiLanguage.GetText(35490) + "{0}" + ObdeVio.MultiLanguage.GetText(35491), stardardIndex + 1);
                this.m_Grid.Columns.Add(tbcolumn);
            }
            this.cbStandardCount.Text = nMaxStandardCount.ToString();
            // Rows are added in reverse order of the parameter list, with every check box cleared
            // at first.
            for (int i = param.Count - 1; i >= 0; i--)
            {
                this.m_Grid.Rows.Add(new object[] { false, param[i] });
            }
            if (this.m_measureRanges != null)
            {
                // A range ticks and fills only rows whose scope text matches exactly. Stored
                // scopes that are not in the current parameter list are dropped from the grid.
                foreach (MeasureRange<string, int> mRange in this.m_measureRanges)
                {
                    foreach (DataGridViewRow row in this.m_Grid.Rows)
                    {
                        string scope = (string)row.Cells[1].Value;
                        if (mRange.Scope != scope)
                        {
                            continue;
                        }
                        row.Cells[0].Value = true;
                        for (int stardardIndex = 0; stardardIndex < mRange.Standards.Count; stardardIndex++)
                        {
                            // This guard stops before writing past the last column if there are
                            // fewer columns than standards.
                            if (stardardIndex + 2 >= this.m_Grid.Columns.Count)
                            {
                                break;
                            }
                            row.Cells[stardardIndex + 2].Value = DemarcateEnv.Instance.ToFrequenceString(mRange.Standards[stardardIndex]);
                        }
                    }
                }
            }
            ResizeColumnWidth();
        }

        /// <summary>
        /// The count typed in the box sets how many standard columns exist. Unparsable text counts
        /// as 1 and negatives as 0. Shrinking removes trailing columns along with their values and
        /// renumbers the headers. Growing appends numbered columns. For example, with 2 standard
        /// columns (4 in total), entering "4" adds columns 3 and 4.
        /// </summary>
        private void OnStandardCountChanged(object sender, RoutedEventArgs e)
        {
            int nStandardCount = Math.Max(0, this.cbStandardCount.Text.ToInt32(1));
            if (nStandardCount == this.m_Grid.Columns.Count - 2)
            {
                return;
            }
            if (nStandardCount < this.m_Grid.Columns.Count - 2)
            {
                int nRemoveCount = (this.m_Grid.Columns.Count - 2) - nStandardCount;
                for (int i = 0; i < nRemoveCount; i++)
                {
                    this.m_Grid.Columns.RemoveAt(this.m_Grid.Columns.Count - 1);
                }
                for (int column = 2; column < this.m_Grid.Columns.Count; column++)
                {
                    this.m_Grid.Columns[column].HeaderText = String.Format(ObdeVio.MultiLanguage.GetText(35490) + "{0}" + ObdeVio.MultiLanguage.GetText(35491), column - 2 + 1);
                }
            }
            else
            {
                int nStartIndex = this.m_Grid.Columns.Count - 2;
                int nAddCount = nStandardCount + 2 - this.m_Grid.Columns.Count;
                for (int i = 0; i < nAddCount; i++)
                {
                    DataGridViewTextBoxColumn tbcolumn = new DataGridViewTextBoxColumn();
                    tbcolumn.HeaderText = String.Format(ObdeVio.MultiLanguage.GetText(35490) + "{0}" + ObdeVio.MultiLanguage.GetText(35491), nStartIndex + i + 1);
                    this.m_Grid.Columns.Add(tbcolumn);
                }
            }
            ResizeColumnWidth();
        }

        /// <summary>
        /// When the rows are taller than the grid, 20 pixels are set aside for the vertical scroll
        /// bar. The width left after the first two columns, minus 5, is split evenly among the
        /// standard columns, each at least 100. For example, width 600 with 40 + 80 leaves 475,
        /// which gives 158 each for 3 columns. With no standard columns the method returns before
        /// dividing.
        /// </summary>
        private void ResizeColumnWidth()
        {
            int nRowAllHeight = m_Grid.Rows.Count * m_Grid.RowTemplate.Height + m_Grid.ColumnHeadersHeight;
            int nGridWidth = m_Grid.Width;
            if (nRowAllHeight > m_Grid.Height)
            {
                nGridWidth = nGridWidth - 20;
            }
            int nRestWidth = nGridWidth - m_Grid.Columns[0].Width - m_Grid.Columns[1].Width - 5;
            if (m_Grid.Columns.Count - 2 <= 0)
            {
                return;
            }
            int averageWidth = nRestWidth / (m_Grid.Columns.Count - 2);
            if (averageWidth < 100)
            {
                averageWidth = 100;
            }
            for (int column = 2; column < m_Grid.Columns.Count; column++)
            {
                m_Grid.Columns[column].Width = averageWidth;
            }
        }

        /// <summary>
        /// Escape asks for confirmation first. OK closes the window without setting DialogResult or
        /// changing any of the results.
        /// </summary>
        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                if (MessageBoxResult.OK == MessageBox.Show(ObdeVio.MultiLanguage.GetText(35499), ObdeVio.MultiLanguage.GetText(35333), 
                    MessageBoxButton.OKCancel, 
                    MessageBoxImage.Asterisk))
                {
                    this.Close();
                }
            }
        }
    }
}
