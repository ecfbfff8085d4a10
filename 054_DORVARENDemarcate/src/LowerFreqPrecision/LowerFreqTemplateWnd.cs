/*
 * A dialog for editing a low-frequency precision template: its name, input voltage, lower and
 * upper targets, precision, delay, average count, and one standard frequency per grid row. The
 * caller sets the properties before showing the window. DHWindow_Loaded copies them into the text
 * boxes and the grid, and OnStandardCountChanged grows or shrinks the grid rows. btnSubmit_Click
 * validates the input, rebuilds MeasureRanges, stores the other values and sets DialogResult to
 * true. An empty target box is stored as 1e-10 (lower) or 1e10 (upper), and Loaded turns those
 * exact values back into an empty box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;

using System.Windows.Forms;
using DH;
using MessageBox = System.Windows.MessageBox;


namespace DORVAREN.Demarcate.LowerFreqPrecision
{
    /// <summary>
    /// LowerFreqTemplateWnd.xaml 的交互逻辑
    /// </summary>
    public partial class LowerFreqTemplateWnd : Window
    {
        /// <summary>
        /// A WinForms grid hosted in windowsFormsHost1. Column 0 holds the 1-based row number and
        /// column 1 the frequency text that submit parses.
        /// </summary>
        DataGridView m_Grid;
        /// <summary>
        /// 量程组合
        /// </summary>
        List<MeasureRange<int, float>> m_measureRanges = new List<MeasureRange<int, float>>();
        /// <summary>
        /// 模板名称
        /// </summary>
        string m_sTemplateName = string.Empty;

        /// <summary>
        /// Overwritten on submit from txtInputVoltage, passing 0 to the conversion.
        /// </summary>
        int m_InputVoltage = 5000;

        /// <summary>
        /// The initial target values are shown unless they equal the empty-box values 1e-10 and
        /// 1e10.
        /// </summary>
        float m_LowerTarget = -4;

        float m_UpperTarget = -2;

        /// <summary>
        /// Each initial value here equals the argument passed to that field's conversion in
        /// btnSubmit_Click.
        /// </summary>
        int _resultPrecision = 2;
        int _errorPrecision = 3;
        int _delay = 1000;
        int _avgCount = 100;

        /// <summary>
        /// Only the grid's behaviour is set here. Its two columns are added in DHWindow_Loaded, so
        /// the grid has no columns before the window loads.
        /// </summary>
        public LowerFreqTemplateWnd()
        {
            InitializeComponent();
            m_Grid = new DataGridView();
            windowsFormsHost1.Child = m_Grid;
            m_Grid.RowHeadersVisible = false;
            m_Grid.AllowUserToAddRows = false;
            m_Grid.AllowUserToResizeRows = false;
        }
        /// <summary>
        /// 量程组合
        /// </summary>
        public List<MeasureRange<int, float>> MeasureRanges
        {
            // Returns the live list. Submit replaces it with a new list instead of editing it in
            // place.
            get { return m_measureRanges; }
            set { m_measureRanges = value; }
        }

        /// <summary>
        /// 模板名称
        /// </summary>
        public string TemplateName
        {
            get { return m_sTemplateName; }
            set { m_sTemplateName = value; }
        }


        public int InputVoltage
        {
            get { return m_InputVoltage; }
            set { m_InputVoltage = value; }
        }

        public float LowerTarget
        {
            get { return m_LowerTarget; }
            set { m_LowerTarget = value; }
        }

        public float UpperTarget
        {
            get { return m_UpperTarget; }
            set { m_UpperTarget = value; }
        }

        /// <summary>
        /// 结果精度
        /// </summary>
        public int ResultPrecision
        {
            get { return _resultPrecision; }
            set { _resultPrecision = value; }
        }
        /// <summary>
        /// 误差精度
        /// </summary>
        public int ErrorPrecision
        {
            get { return _errorPrecision; }
            set { _errorPrecision = value; }
        }
        /// <summary>
        /// 延时取数(ms)
        /// </summary>
        public int Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }
        /// <summary>
        /// 均值点数
        /// </summary>
        public int AverageCount
        {
            get { return _avgCount; }
            set { _avgCount = value; }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves every property exactly as the caller supplied it.
            DialogResult = false;
            Close();
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order (name, input voltage, targets), and the first failure shows
            // a message and keeps the dialog open.
            if (this.txtTemplateName.Text.Trim().Length < 1)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35484), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (txtInputVoltage.Text.Trim().Length < 1)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35519), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (txtLowerTarget.Text.Trim().Length < 1 && txtUpperTarget.Text.Trim().Length < 1)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35520), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Commits any cell still being edited, so its text is visible in Cells[1].Value.
            m_Grid.EndEdit();
            List<MeasureRange<int, float>> resultRanges = new List<MeasureRange<int, float>>();
            // Each row becomes one MeasureRange with Scope equal to the 1-based row number and
            // exactly one standard value.
            for (int nRow = 0; nRow < m_Grid.Rows.Count; nRow++)
            {
                System.Windows.Forms.DataGridViewRow row = m_Grid.Rows[nRow];
                object cell = row.Cells[1].Value;
                if (cell == null)
                {
                    // An empty frequency cell aborts the submit, and the message names the 1-based
                    // row.
                    string sError = string.Format(ObdeVio.MultiLanguage.GetText(35521) + "{0}" + ObdeVio.MultiLanguage.GetText(35522), nRow + 1);
                    MessageBox.Show(sError, ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                MeasureRange<int, float> range = new MeasureRange<int, float>();
                range.Scope = nRow + 1;
                // The cast assumes the cell holds a string.
                string sFrequence = (string)cell;
                float val = ReadFrequence(sFrequence);
                // Rejects a row whose parsed value is already in an earlier row, using exact float
                // equality. If row 3 parses to the same value as row 1, the message names row 3.
                foreach (MeasureRange<int, float> sample in resultRanges)
                {
                    if (sample.Standards.Contains(val))
                    {
                        string sError = string.Format(ObdeVio.MultiLanguage.GetText(35523) + "{0}" + ObdeVio.MultiLanguage.GetText(35524), nRow + 1);
                        MessageBox.Show(sError, ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                }
                range.Standards.Add(val);
                resultRanges.Add(range);
            }
            // Assigned only after every row passes, so a rejected submit keeps the previous
            // ranges.
            m_measureRanges = resultRanges;
            m_sTemplateName = this.txtTemplateName.Text;

            m_InputVoltage = this.txtInputVoltage.Text.ToInt32(0);
            _delay = this.txtDelay.Text.ToInt32(1000);
            _avgCount = this.txtAvgCount.Text.ToInt32(100);
            _resultPrecision = this.txtResultPrecision.Text.ToInt32(2);
            _errorPrecision = this.txtErrorPrecision.Text.ToInt32(3);
            // The test is on the untrimmed text, so only a truly empty box gets 1e-10 here (1e10
            // for the upper target on the next line). Both values come from the same
            // Convert.ToSingle(Math.Pow(...)) expression that DHWindow_Loaded compares against.
            m_LowerTarget = (txtLowerTarget.Text == "") ? Convert.ToSingle(Math.Pow(10, -10)) : this.txtLowerTarget.Text.ToSingle(0f);
            m_UpperTarget = (txtUpperTarget.Text == "") ? Convert.ToSingle(Math.Pow(10, 10)) : this.txtUpperTarget.Text.ToSingle(0f);

            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Turns grid text into a number through DemarcateEnv. DHWindow_Loaded uses
        /// ToFrequenceString to show the stored numbers.
        /// </summary>
        float ReadFrequence(string frequence)
        {
            return (float)DemarcateEnv.Instance.FromFreqString(frequence);
        }

        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The delay and average rows get a height of 30 only when IsInnerVersion is set and
            // are collapsed to 0 otherwise. Their values are still saved on submit.
            int rowHeight = DemarcateEnv.IsInnerVersion ? 30 : 0;
            RowSampleAvg.Height = RowSampleDelay.Height = new System.Windows.GridLength(rowHeight);

            int boardNo = 0;
            int channelNo = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out boardNo, out channelNo);

            this.txtAvgCount.Text = this._avgCount.ToString();
            this.txtDelay.Text = this._delay.ToString();
            this.txtErrorPrecision.Text = this._errorPrecision.ToString();
            this.txtResultPrecision.Text = this._resultPrecision.ToString();

            this.txtTemplateName.Text = this.m_sTemplateName;
            this.txtInputVoltage.Text = this.m_InputVoltage.ToString();
            // Exact float comparison works because the same expression produced the stored value
            // at submit.
            this.txtLowerTarget.Text = (m_LowerTarget == Convert.ToSingle(Math.Pow(10, -10))) ? string.Empty : this.m_LowerTarget.ToString();
            this.txtUpperTarget.Text = (m_UpperTarget == Convert.ToSingle(Math.Pow(10, 10))) ? string.Empty : this.m_UpperTarget.ToString();

            DemarcateEnv.Instance.UsefullChannels();

            // Column 0 is read-only. Its width of 40 is later overwritten by ResizeColumnWidth.
            DataGridViewTextBoxColumn columnIndex = new DataGridViewTextBoxColumn();
            columnIndex.HeaderText = string.Format(ObdeVio.MultiLanguage.GetText(35525));
            columnIndex.ReadOnly = true;
            columnIndex.Width = 40;
            columnIndex.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            columnIndex.HeaderCell.Style.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            m_Grid.Columns.Add(columnIndex);

            DataGridViewTextBoxColumn columnConfStr = new DataGridViewTextBoxColumn();
            columnConfStr.HeaderText = string.Format(ObdeVio.MultiLanguage.GetText(35452));
            columnConfStr.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            columnConfStr.HeaderCell.Style.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            m_Grid.Columns.Add(columnConfStr);

            // Sums Standards.Count over all ranges. For ranges built by submit each holds one
            // standard, so the sum equals the number of ranges.
            int nStandards = 0;
            if (m_measureRanges != null)
            {
                foreach (MeasureRange<int, float> range in m_measureRanges)
                {
                    nStandards = nStandards + range.Standards.Count;
                }
            }
            cbStandardCount.Text = nStandards.ToString();

            {
                // Writes straight into Rows[row], so the grid must already have at least as many
                // rows as there are ranges when this runs.
                if (m_measureRanges != null && m_measureRanges.Count > 0)
                {
                    int row = 0;
                    foreach (MeasureRange<int, float> range in m_measureRanges)
                    {
                        m_Grid.Rows[row].Cells[0].Value = (row + 1).ToString();
                        // Only the first standard of each range is shown.
                        m_Grid.Rows[row].Cells[1].Value = DemarcateEnv.Instance.ToFrequenceString(range.Standards[0]);

                        row++;
                    }
                }
                ResizeColumnWidth();
            }
        }

        private void OnStandardCountChanged(object sender, RoutedEventArgs e)
        {
            // Unparseable text becomes 1 and a negative count becomes 0.
            int nCount = Math.Max(0, cbStandardCount.Text.ToInt32(1));
            Trace.WriteLine("标准值数量：" + nCount.ToString());
            if (nCount == m_Grid.Rows.Count)
            {
                return;
            }
            // Rows are removed from and added at the end. For example, going from 5 rows to 3
            // removes rows 5 and 4 and leaves rows 1 to 3 as they were.
            if (nCount < m_Grid.Rows.Count)
            {
                int nRemove = m_Grid.Rows.Count - nCount;
                for (int i = 0; i < nRemove; i++)
                {
                    m_Grid.Rows.RemoveAt(m_Grid.Rows.Count - 1);
                }
            }
            else
            {
                int nAdd = nCount - m_Grid.Rows.Count;
                for (int i = 0; i < nAdd; i++)
                {
                    m_Grid.Rows.Add();
                }
            }
            // Renumbers every row, so the index column stays 1-based and continuous after any
            // change.
            for (int i = 0; i < m_Grid.Rows.Count; i++)
            {
                m_Grid.Rows[i].Cells[0].Value = (i + 1).ToString();
            }
            ResizeColumnWidth();
        }

        /// <summary>
        /// Splits the grid width evenly across the columns with a minimum of 100 each. rowWidth is
        /// really the total content height (rows × template height + header).
        /// </summary>
        void ResizeColumnWidth()
        {
            int rowWidth = m_Grid.Rows.Count * m_Grid.RowTemplate.Height + m_Grid.ColumnHeadersHeight;
            int totalWidth = m_Grid.Width;
            // For example, with a grid 400 wide and 2 columns: if the content fits, each column is
            // (400−5)/2 = 197; if it is taller than the grid, each is (400−20−5)/2 = 187.
            if (rowWidth > m_Grid.Height)
                totalWidth -= 20;
            totalWidth -= 5;
            int colWidth = totalWidth / m_Grid.Columns.Count;
            if (colWidth < 100)
                colWidth = 100;
            for (int i = 0; i < m_Grid.Columns.Count; i++)
            {
                m_Grid.Columns[i].Width = colWidth;
            }
        }

        /// <summary>
        /// Escape asks for confirmation and closes without setting DialogResult.
        /// </summary>
        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                if (MessageBox.Show(ObdeVio.MultiLanguage.GetText(35526), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
                {
                    Close();
                }
            }
        }


    }
}
