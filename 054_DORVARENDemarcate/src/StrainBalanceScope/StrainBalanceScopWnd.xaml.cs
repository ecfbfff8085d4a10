/*
 * Runs a modal dialog for editing a strain balance template. A hosted Windows Forms grid lists
 * every gain value of the first usable channel in ascending order, each with a check box and one
 * column per standard value. Loaded builds the grid from the incoming MeasureRanges, name and
 * extended template, and changing the standard count adds or removes standard columns. Submit
 * checks every enabled row and, only when all pass, replaces MeasureRanges, TemplateName and
 * ExtendTemplate and closes with DialogResult true. Callers set these properties before showing
 * the window and read them back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Forms;
using ObdeVio;
using Channel;
using System.Diagnostics;
using DH;
using MessageBox = System.Windows.MessageBox;

namespace DORVAREN.Demarcate.StrainBalanceScope
{
    public partial class StrainBalanceScopWnd : Window
    {
        /// <summary>
        /// Hosted in windowsFormsHost1. Column 0 is the enable check box, column 1 the read-only
        /// scope value, and columns from 2 on hold standards.
        /// </summary>
        private DataGridView m_Grid;
        /// <summary>
        /// Serves as both input and output of the dialog; Submit swaps in a new list rather than
        /// editing this one.
        /// </summary>
        private List<MeasureRange<StrainBalanceRangeValue, int>> m_measureRanges = new List<MeasureRange<StrainBalanceRangeValue, int>>();
        private string m_sTemplateName = string.Empty;
        /// <summary>
        /// 附加信息
        /// </summary>
        private StrainBalanceExtendTemplate _extendTemplate;

        public StrainBalanceScopWnd()
        {
            InitializeComponent();

            // Users can neither add nor resize rows, so the rows are exactly the scope list built
            // in DHWindow_Loaded.
            this.m_Grid = new DataGridView();
            windowsFormsHost1.Child = this.m_Grid;
            m_Grid.RowHeadersVisible = false;
            m_Grid.AllowUserToAddRows = false;
            this.m_Grid.AllowUserToResizeRows = false;
        }
        
        /// <summary>
        /// 量程范围
        /// </summary>
        public List<MeasureRange<StrainBalanceRangeValue, int>> MeasureRanges
        {
            get
            {
                return m_measureRanges;
            }

            set
            {
                m_measureRanges = value;
            }
        }

        /// <summary>
        /// 模板名
        /// </summary>
        public string TemplateName
        {
            get
            {
                return m_sTemplateName;
            }
            set
            {
                this.m_sTemplateName = value;
            }
        }

        internal StrainBalanceExtendTemplate ExtendTemplate
        {
            get
            {
                return this._extendTemplate;
            }

            set
            {
                this._extendTemplate = value;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // MeasureRanges, TemplateName and ExtendTemplate are left as they were.
            this.DialogResult = false;
            this.Close();
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // A blank or whitespace-only template name stops the submit with a message.
            if (this.txtTemplateName.Text.Trim().Length < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(35484), MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // EndEdit commits a cell that is still being edited, so the loop below sees its typed
            // value.
            m_Grid.EndEdit();

            // nStandardCount is used only for the zero check; the loop itself walks the grid's
            // actual standard columns.
            int nStandardCount = this.cbStandardCount.Text.ToInt32(1);
            List<MeasureRange<StrainBalanceRangeValue, int>> ranges = new List<MeasureRange<StrainBalanceRangeValue, int>>();
            for (int i = 0; i < this.m_Grid.Rows.Count; i++)
            {
                DataGridViewRow row = this.m_Grid.Rows[i];
                // Only checked rows become ranges; unchecked rows are ignored even if they hold
                // values.
                bool enable = Convert.ToBoolean(row.Cells[0].Value);
                if (enable)
                {
                    MeasureRange<StrainBalanceRangeValue, int> measureRange = new MeasureRange<StrainBalanceRangeValue, int>();
                    measureRange.Scope = new StrainBalanceRangeValue();
                    measureRange.Scope.ScopeVal = Convert.ToInt32(row.Cells[1].Value);

                    measureRange.Scope.ScopeIndex = this.GetScopeIndex(measureRange.Scope.ScopeVal);
                    for (int j = 2; j < m_Grid.Columns.Count; j++)
                    {
                        // Each cell is checked in this order. A zero is rejected when only one
                        // standard is set, and a value already in the row is rejected. A value
                        // above the row's scope is rejected (scope 1000 with 1500 fails), and so
                        // is one above DemarcateEnv.StrainSourceMaxScope. Any conversion failure
                        // is reported for that cell. Each failure shows a message and returns,
                        // leaving the window open.
                        object cellValue = row.Cells[j].Value;
                        try
                        {
                            // Convert.ToInt32 turns a null cell into 0, so an untouched cell
                            // counts as zero and a second untouched cell in the same row fails the
                            // duplicate check. Text that is not an integer throws.
                            int nStandard = Convert.ToInt32(cellValue);
                            if (nStandardCount == 1 && nStandard == 0)
                            {
                                MessageBox.Show(MultiLanguage.GetText(35547), MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                                return;
                            }

                            string colName = this.m_Grid.Columns[j].HeaderText;

                            if (measureRange.Standards.Contains(nStandard))
                            {
                                string errorMsg = MultiLanguage.GetText(35542) + measureRange.Scope.ScopeVal.ToString() +
                                colName + MultiLanguage.GetText(35494);
                                MessageBox.Show(errorMsg, MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                                return;
                            }
                            if (nStandard > measureRange.Scope.ScopeVal)
                            {
                                string strInfo = colName + MultiLanguage.GetText(35548) + measureRange.Scope.ScopeVal.ToString();
                                MessageBox.Show(strInfo, MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                                return;
                            }
                            if (nStandard > DemarcateEnv.StrainSourceMaxScope)
                            {
                                string strInfo = colName + MultiLanguage.GetText(35549) + DemarcateEnv.StrainSourceMaxScope.ToString() + MultiLanguage.GetText(35287);
                                MessageBox.Show(strInfo, MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                                return;
                            }
                            measureRange.Standards.Add(nStandard);
                        }
                        catch (Exception)
                        {
                            string strCell = this.m_Grid.Columns[j].HeaderText;
                            string strInfo = MultiLanguage.GetText(35550) +
                                measureRange.Scope.ScopeVal.ToString() + strCell;
                            MessageBox.Show(strInfo, MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                            return;
                        }
                    }
                    ranges.Add(measureRange);
                }
            }
            // This is assigned only after every enabled row has passed, so a rejected submit
            // leaves the previous ranges untouched.
            m_measureRanges = ranges;

            m_sTemplateName = this.txtTemplateName.Text;

            // 附加信息
            this._extendTemplate = new StrainBalanceExtendTemplate();
            this._extendTemplate.ResultPrecision = this.txtResultPrecision.Text.ToInt32(0);
            this._extendTemplate.ErrorPrecision = this.txtErrorPrecision.Text.ToInt32(2);
            this._extendTemplate.DelayMilliseconds = this.txtDelay.Text.ToInt32(1000);
            this._extendTemplate.AverageBatchCount = this.txtAverage.Text.ToInt32(50);

            this.DialogResult=true;
            Close();
        }

         /// <summary>
        /// 获取量程索引
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        private int GetScopeIndex(int scope)
        {
            // Looks up the scope in the gain list of the first usable channel and returns its
            // position in that list as delivered, not in the sorted grid order. A scope that is
            // not found also yields 0, the same as the first entry. At least one usable channel
            // must exist, or channels[0] throws.
            List<HardChannel> channels = DemarcateEnv.Instance.UsefullChannels();
            List<string> scopeArray = DemarcateEnv.Instance.GetParamSelectValue(channels[0], AmpParamEnum.APM_GAIN);
            for (int i = 0; i < scopeArray.Count; i++)
            {
                if (scope == Convert.ToInt32(scopeArray[i]))
                {
                    return i;
                }
            }
            return 0;
        }

        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The sample configuration row is shown 85 high only for the inner version and
            // collapsed to 0 otherwise.
            int height=DemarcateEnv.IsInnerVersion?85:0;
            RowSampleCfg.Height = new GridLength(height);

            int nStation, nGroup;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nStation, out nGroup);
            this.txtTemplateName.Text = this.m_sTemplateName;

            List<HardChannel> usefulChannels = DemarcateEnv.Instance.UsefullChannels();
            List<string> scopeArray = DemarcateEnv.Instance.GetParamSelectValue(usefulChannels[0], AmpParamEnum.APM_GAIN);
            DataGridViewCheckBoxColumn chkColumn = new DataGridViewCheckBoxColumn();
            chkColumn.HeaderText = MultiLanguage.GetText(35488);
            chkColumn.Width = 60;
            m_Grid.Columns.Add(chkColumn);

            DataGridViewTextBoxColumn scopeColumn = new DataGridViewTextBoxColumn();
            scopeColumn.HeaderText = MultiLanguage.GetText(35538);
            scopeColumn.ReadOnly = true;
            m_Grid.Columns.Add(scopeColumn);

            // The number of standard columns follows the first range; with no ranges the grid
            // starts with none.
            int nCount = 0;
            if (this.m_measureRanges != null && this.m_measureRanges.Count >= 1)
            {
                nCount = this.m_measureRanges[0].Standards.Count;
            }
            for (int i = 0; i < nCount; i++)
            {
                DataGridViewTextBoxColumn commonColumn = new DataGridViewTextBoxColumn();
                commonColumn.HeaderText = string.Format(MultiLanguage.GetText(35551) + "{0}" + MultiLanguage.GetText(35234), (i+1));
                m_Grid.Columns.Add(commonColumn);
            }
            this.cbStandardCount.Text = nCount.ToString();

            if (this._extendTemplate != null)
            {
                this.txtErrorPrecision.Text = this._extendTemplate.ErrorPrecision.ToString();
                this.txtResultPrecision.Text = this._extendTemplate.ResultPrecision.ToString();
                this.txtDelay.Text = this._extendTemplate.DelayMilliseconds.ToString();
                this.txtAverage.Text = this._extendTemplate.AverageBatchCount.ToString();
            }
            // The gain list arrives as strings and is sorted as integers, so rows appear in
            // ascending scope order.
            List<int> scopeIntArray = new List<int>();
            foreach (string item in scopeArray)
            {
                scopeIntArray.Add(Convert.ToInt32(item));
            }
            scopeIntArray.Sort();
            foreach (int item in scopeIntArray)
            {
                this.m_Grid.Rows.Add(false, item);
            }

            //Fill the  DataGridView
            if (this.m_measureRanges != null)
            {
                // For each stored range, the row with the same scope gets its check box ticked and
                // the standards are copied left to right. Standards beyond the available columns
                // are dropped, so a range with four standards shows only three when the first
                // range has three.
                foreach (MeasureRange<StrainBalanceRangeValue, int> measureRange in this.m_measureRanges)
                {
                    foreach (DataGridViewRow row in this.m_Grid.Rows)
                    {
                        int scopeVal = Convert.ToInt32(row.Cells[1].Value);
                        if (measureRange.Scope.ScopeVal == scopeVal)
                        {
                            row.Cells[0].Value = true;
                            for (int i = 0; i < measureRange.Standards.Count; i++)
                            {
                                if (i + 2 >= m_Grid.Columns.Count)
                                {
                                    break;
                                }
                                row.Cells[i + 2].Value = measureRange.Standards[i];
                            }
                        }
                    }

                }
            }

            ResizeColumnWidth();
        }
        private void OnStandardCountChanged(object sender, RoutedEventArgs e)
        {
            // Negative input is clamped to 0.
            int nCount = Math.Max(0, this.cbStandardCount.Text.ToInt32(1));
            Trace.WriteLine("输入应变值数量：" + nCount.ToString());

            // The grid has Columns.Count - 2 standard columns; nothing changes when the count
            // already matches.
            if (nCount == this.m_Grid.Columns.Count - 2)
            {
                return;
            }
            else if (nCount < this.m_Grid.Columns.Count - 2)
            {
                // Surplus columns are removed from the right, discarding their values, and the
                // remaining columns are renumbered from 1.
                int nRemoveCount = this.m_Grid.Columns.Count - 2 - nCount;
                for (int i = 0; i < nRemoveCount; i++)
                {
                    this.m_Grid.Columns.RemoveAt(this.m_Grid.Columns.Count - 1);
                }

                for (int i = 2; i < m_Grid.Columns.Count; i++)
                {
                    this.m_Grid.Columns[i].HeaderText = string.Format(MultiLanguage.GetText(35551) + "{0}" + MultiLanguage.GetText(35234), i - 2 + 1);
                }
            }
            else
            {
                // New columns continue the numbering: with three standard columns and a count of
                // 5, two columns numbered 4 and 5 are appended.
                int i = this.m_Grid.Columns.Count - 2;
                int nAddedCount = nCount + 2 - this.m_Grid.Columns.Count;
                for (int j = 0; j < nAddedCount; j++)
                {
                    DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                    column.HeaderText = string.Format(MultiLanguage.GetText(35551) + "{0}" + MultiLanguage.GetText(35234), i + j + 1);
                    this.m_Grid.Columns.Add(column);
                }
            }
            ResizeColumnWidth();
        }

        /// <summary>
        /// Shares the width left after the check box and scope columns equally among the standard
        /// columns, with at least 100 each.
        /// </summary>
        private void ResizeColumnWidth()
        {
            if (m_Grid.Columns.Count <= 2)
            {
                return;
            }

            int rowCountHeight = m_Grid.Rows.Count * m_Grid.RowTemplate.Height + m_Grid.ColumnHeadersHeight;
            int width = m_Grid.Width;
            // When the rows plus the header are taller than the grid, 20 pixels are set aside for
            // the vertical scroll bar.
            if (rowCountHeight > m_Grid.Height)
            {
                width -= 20;
            }
            width = width - m_Grid.Columns[0].Width - m_Grid.Columns[1].Width-5;

            if (m_Grid.Columns.Count - 2 <= 0)
            {
                return;
            }

            // For example, a grid width of 600 with no scroll bar and first columns of 60 and 100
            // leaves 600 - 60 - 100 - 5 = 435. Split over three columns that gives 145 each; over
            // six columns the 72 is raised to 100.
            int avgWidth=width/(m_Grid.Columns.Count - 2);
            if (avgWidth < 100)
            {
                avgWidth = 100;
            }

            for (int i = 2; i < m_Grid.Columns.Count; i++)
            {
                m_Grid.Columns[i].Width = avgWidth;
            }
        }

        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape asks for confirmation and, on OK, closes without touching MeasureRanges,
            // TemplateName or ExtendTemplate.
            if (e.Key == Key.Escape)
            {
                if (MessageBox.Show(MultiLanguage.GetText(35553),
                    MultiLanguage.GetText(35333),
                    MessageBoxButton.OKCancel,
                    MessageBoxImage.Information) == MessageBoxResult.OK)
                {
                    this.Close();
                }
            }
        }
    }
}
