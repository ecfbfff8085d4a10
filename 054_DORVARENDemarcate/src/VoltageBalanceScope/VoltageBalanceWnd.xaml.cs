/*
 * Lets the user edit a template name and a list of voltage standard values in a Windows Forms grid
 * hosted inside a WPF dialog. The caller sets MeasureRanges and TemplateName before showing the
 * dialog; on load, the grid shows the stored values, and the count box decides how many rows
 * exist. Submit validates every row, optionally under the DH43019 voltage rule. Only when all rows
 * pass does it replace MeasureRanges with a single scope-0 range and close with DialogResult true.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace DORVAREN.Demarcate.VoltageBalanceScope
{
    /// <summary>
    /// VoltageBalanceWnd.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class VoltageBalanceWnd : Window
    {
        private System.Windows.Forms.DataGridView m_Grid;
        private List<MeasureRange<int, float>> m_measureRanges = new List<MeasureRange<int, float>>();
        private string m_sTemplateName = string.Empty;
        /// <summary>
        /// The grid is created in code and placed in the XAML host with row headers, user-added
        /// rows and row resizing disabled, so only the count box changes the number of rows.
        /// </summary>
        public VoltageBalanceWnd()
        {
            InitializeComponent();
            this.m_Grid = new System.Windows.Forms.DataGridView();
            windowsFormsHost1.Child = this.m_Grid;
            m_Grid.RowHeadersVisible = false;
            m_Grid.AllowUserToAddRows = false;
            m_Grid.AllowUserToResizeRows = false;
        }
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
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (txtTemplateName.Text.Trim().Length < 1)
            {
                System.Windows.MessageBox.Show(MultiLanguage.GetText(35484), MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // Commits any cell still being edited so that its value is read below.
            m_Grid.EndEdit();
            // Results go into a local list and reach the fields only after every row passes, so a
            // rejected submit leaves MeasureRanges unchanged and keeps the dialog open.
            List<MeasureRange<int, float>> arMeasureRanges = new List<MeasureRange<int, float>>();
            MeasureRange<int, float> mr = new MeasureRange<int, float>();
            mr.Scope = 0;
            arMeasureRanges.Add(mr);
            for (int index = 0; index < m_Grid.Rows.Count; index++)
            {
                System.Windows.Forms.DataGridViewRow objRow = m_Grid.Rows[index];
                object obj = objRow.Cells[0].Value;
                if (obj == null)
                {
                    string text = String.Format(MultiLanguage.GetText(35521) + "{0}" + MultiLanguage.GetText(35522), index + 1);
                    System.Windows.MessageBox.Show(text, MultiLanguage.GetText(35533), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                float fValue;
                try
                {
                    fValue = Convert.ToSingle(obj);
                    foreach (MeasureRange<int, float> mrTemp in arMeasureRanges)
                    {
                        // Duplicates are found by exact float equality against the values already
                        // accepted from earlier rows.
                        if (mrTemp.Standards.Contains(fValue))
                        {
                            string text = String.Format(MultiLanguage.GetText(35523) + "{0}" + MultiLanguage.GetText(35524), index + 1);
                            System.Windows.MessageBox.Show(text, MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return;
                        }
                    }
                    if (DemarcateEnv.UsingDh43019VoltageRule)
                    {
                        // Values below 10, which includes every negative value, must be multiples
                        // of 0.1. For example, 2.5 gives a factor of 250 and passes, 2.25 gives
                        // 225 and fails the %10 test, and 2.255 gives a fractional factor and
                        // fails the first test. Values of 10 or more must be multiples of 10.
                        if (fValue < 10)
                        {
                            float factor = fValue * 100.0f;
                            int factorInteger = (int)factor;
                            if (Math.Abs(factor - factorInteger) > 0)
                            {
                                string prompt = MultiLanguage.GetText(35523) + (index + 1) + MultiLanguage.GetText(35612);
                                System.Windows.MessageBox.Show(prompt, MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }
                            else if (factorInteger % 10 != 0)
                            {
                                string prompt = MultiLanguage.GetText(35523) + (index + 1) + MultiLanguage.GetText(35613);
                                System.Windows.MessageBox.Show(prompt, MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }
                        }
                        else if (fValue % 10.0f != 0)
                        {
                            string prompt = MultiLanguage.GetText(35523) + (index + 1) + MultiLanguage.GetText(35614);
                            System.Windows.MessageBox.Show(prompt, MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return;
                        }

                        // The magnitude limit of 99990 applies only under this rule.
                        if (Math.Abs(fValue) > 99990)
                        {
                            System.Windows.MessageBox.Show(MultiLanguage.GetText(35615), MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return;
                        }
                    }
                    mr.Standards.Add(fValue);
                }
                catch (Exception)
                {
                    string text = String.Format(MultiLanguage.GetText(35523) + "{0}" + MultiLanguage.GetText(35616), index + 1);
                    System.Windows.MessageBox.Show(text, MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
            }
            m_measureRanges = arMeasureRanges;
            m_sTemplateName = txtTemplateName.Text;
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Finds scope among the selectable values of parameter 5 for the first usable channel and
        /// returns its position, or 0 when it is absent. A non-numeric entry makes Convert.ToInt32
        /// throw.
        /// </summary>
        private int GetScopeIndex(int scope)
        {
            List<Channel.HardChannel> channels = DemarcateEnv.Instance.UsefullChannels();
            List<string> apertures = DemarcateEnv.Instance.GetParamSelectValue(channels[0], 5);
            for (int i = 0; i < apertures.Count; i++)
            {
                if (scope == Convert.ToInt32(apertures[i]))
                {
                    return i;
                }
            }
            return 0;
        }
        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The two sample rows are collapsed to zero height unless the inner-version flag is
            // set, which gives them a height of 30.
            int delta = DemarcateEnv.IsInnerVersion ? 30 : 0;
            RowSampleDelay.Height = RowSampleAverage.Height = new System.Windows.GridLength(delta);
            int sampleRate = 0, latchTime = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out sampleRate, out latchTime);
            txtTemplateName.Text = m_sTemplateName;

            System.Windows.Forms.DataGridViewTextBoxColumn colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colName.HeaderText = String.Format(MultiLanguage.GetText(35611));
            colName.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            colName.HeaderCell.Style.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            m_Grid.Columns.Add(colName);

            int standardCount = 0;
            if (m_measureRanges != null)
            {
                foreach (var mr in m_measureRanges)
                {
                    standardCount += mr.Standards.Count;
                }
            }
            // Sets the count box to the total number of stored values across all ranges.
            cbStandardCount.Text = standardCount.ToString();
            if (m_measureRanges != null && m_measureRanges.Count > 0)
            {
                foreach (var mr in m_measureRanges)
                {
                    // Rows are indexed directly, so the grid must already hold at least this many
                    // rows. Each range writes from row 0, with every value formatted to one
                    // decimal.
                    for (int index = 0; index < mr.Standards.Count; index++)
                    {
                        System.Windows.Forms.DataGridViewRow objRow = m_Grid.Rows[index];
                        objRow.Cells[0].Value = String.Format("{0:F1}", mr.Standards[index]);
                    }
                }
            }
            ResizeColumnWidth();
        }
        /// <summary>
        /// Grows or shrinks the grid to the number in the count box, never below zero, by adding or
        /// removing rows at the end. For example, 5 rows and a count of 3 removes the last 2 rows,
        /// and their values are lost.
        /// </summary>
        private void OnStandardCountChanged(object sender, RoutedEventArgs e)
        {
            int nCount = Math.Max(0, DH.StringExtension.ToInt32(cbStandardCount.Text, 1));
            if (nCount == m_Grid.Rows.Count)
            {
                return;
            }
            else if (nCount < m_Grid.Rows.Count)
            {
                int nRemoveCount = m_Grid.Rows.Count - nCount;
                for (int i = 0; i < nRemoveCount; i++)
                {
                    m_Grid.Rows.RemoveAt(m_Grid.Rows.Count - 1);
                }
            }
            else
            {
                int nAddCount = nCount - m_Grid.Rows.Count;
                for (int i = 0; i < nAddCount; i++)
                {
                    m_Grid.Rows.Add();
                }
            }
            ResizeColumnWidth();
        }
        /// <summary>
        /// Splits the grid width evenly across columns, with a minimum of 100 pixels per column. It
        /// subtracts 20 when the rows plus header are taller than the grid, and 5 more in every
        /// case. For example, a 300-pixel grid with one column and 10 rows of 22 plus a 23-pixel
        /// header gives 243, which exceeds a 200-pixel height, so the column gets 300 − 20 − 5 =
        /// 275.
        /// </summary>
        private void ResizeColumnWidth()
        {
            int height = m_Grid.Rows.Count * this.m_Grid.RowTemplate.Height + m_Grid.ColumnHeadersHeight;
            int realWidth = m_Grid.Width;
            if (height > this.m_Grid.Height)
            {
                realWidth -= 20;
            }
            realWidth -= 5;
            int width = realWidth / m_Grid.Columns.Count;
            if (width < 100)
            {
                width = 100;
            }
            for (int i = 0; i < m_Grid.Columns.Count; i++)
            {
                m_Grid.Columns[i].Width = width;
            }
        }
        /// <summary>
        /// Escape closes the dialog only after the user confirms with OK. DialogResult is left
        /// unset, so ShowDialog returns false.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (System.Windows.MessageBox.Show(MultiLanguage.GetText(35617), MultiLanguage.GetText(35333), MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                {
                    this.Close();
                }
            }
        }
    }
}
