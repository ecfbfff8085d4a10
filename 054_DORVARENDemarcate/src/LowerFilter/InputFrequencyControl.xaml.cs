/*
 * Shows an editable grid of input frequencies, each with an optional lower and upper limit, plus a
 * sample-frequency picker, and turns them into LowerFilterPrecision entries. BindPrecisions fills
 * the rows and remembers the sample frequency before the control loads. OnControlLoaded then lists
 * the hardware's sample frequencies, preselects one and stores the raw array in the combo box's
 * Tag. The count text box adds or trims rows. Validate checks the rows, and ReadPrecisions maps
 * the selected index back through the Tag array to build the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DH;
using DH.Windows.Forms;


namespace DORVAREN.Demarcate.LowerFilter
{
    /// <summary>
    /// InputFrequencyControl.xaml 的交互逻辑
    /// </summary>
    public partial class InputFrequencyControl : UserControl
    {
        /// <summary>
        /// 第一列 ：信号频率列
        /// </summary>
        const int COLUMN_FREQUENCY = 0;
        /// <summary>
        /// 第二列下限
        /// </summary>
        const int COLUMN_LOWER = 1;
        /// <summary>
        /// 第三列上限
        /// </summary>
        const int COLUMN_UPPER = 2;

        private DH.Windows.Forms.RowMergedGrid _gridView;
        /// <summary>
        /// Sample frequency taken from the last bound precision; -1 means none has been bound, so
        /// loading falls back to the hardware's current rate.
        /// </summary>
        private float _selectedFrequency = -1f;


        /// <summary>
        /// 构造器
        /// </summary>
        public InputFrequencyControl()
        {
            InitializeComponent();

            // The grid is a Windows Forms control placed in the WPF host. With adding, deleting
            // and resizing turned off, only the count text box can change the number of rows.
            this._gridView = new DH.Windows.Forms.RowMergedGrid();
            this._gridView.AllowUserToAddRows = _gridView.AllowUserToDeleteRows =
                _gridView.AllowUserToOrderColumns = _gridView.AllowUserToResizeColumns = _gridView.AllowUserToResizeRows =
                _gridView.RowHeadersVisible = false;
            this.winFormHost.Child = this._gridView;

            this.InitializeGridColumns();
        }

        /// <summary>
        /// 初始化表格列
        /// </summary>
        private void InitializeGridColumns()
        {
            _gridView.Columns.Clear();

            //第一列: 信号频率列
            //第二列: 下限
            //第三列: 上限
            _gridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                GridDisplayHelper.CreateTextBoxColumn("colInputFrequency",ObdeVio.MultiLanguage.GetText(35452)),
                GridDisplayHelper.CreateTextBoxColumn("colLower", ObdeVio.MultiLanguage.GetText(35504)),
                GridDisplayHelper.CreateTextBoxColumn("colUpper", ObdeVio.MultiLanguage.GetText(35505))});

            // All three columns are editable, so the user types the frequency as well as both
            // limits.
            _gridView.Columns[0].ReadOnly = _gridView.Columns[1].ReadOnly = _gridView.Columns[2].ReadOnly = false;
            // Puts one shared header over columns 1 and 2 (lower and upper).
            this._gridView.AddSpanHeader(1, 2, ObdeVio.MultiLanguage.GetText(35506));
        }


        /// <summary>
        /// 输入频率个数 修改时触发。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInputFrequencyCountChanged(object sender, TextChangedEventArgs e)
        {
            int curRow = _gridView.Rows.Count;
            // Text that is not a number reads as 0, and a negative count is clamped to 0, so
            // either case removes every row.
            int expectRows = Math.Max(0, StringExtension.ToInt32(txtInputFrequencyCount.Text, 0));
            if (curRow == expectRows)
            {
                return;
            }

            // Example: with 3 rows, entering 5 adds 2 empty rows at the end, and entering 1
            // removes the last 2 rows; earlier rows are never touched.
            if (curRow < expectRows)
            {
                for (int i = 0; i < expectRows - curRow; ++i)
                {
                    _gridView.Rows.Add(new object[] { null, null, null });
                }
            }
            else
            {
                for (int i = 0; i < curRow - expectRows; ++i)
                {
                    _gridView.Rows.RemoveAt(_gridView.Rows.Count - 1);
                }
            }

            this.ResizeColumnWidth();
        }

        /// <summary>
        /// 尽量将所有的栏位排满 表格的宽度
        /// </summary>
        private void ResizeColumnWidth()
        {
            // Estimates the content height from the row count so it can tell whether the rows are
            // taller than the grid.
            int gridViewHeight = _gridView.Rows.Count * _gridView.RowTemplate.Height + _gridView.ColumnHeadersHeight;
            int gridViewWidth = _gridView.Width - 5;
            if (gridViewHeight > _gridView.Height)
            {
                // When the rows overflow the grid, 17 more pixels are held back from the width
                // shared between the columns.
                gridViewWidth -= 17;
            }

            gridViewWidth -= _gridView.Columns[COLUMN_FREQUENCY].Width;
            // The width left after the frequency column is split evenly between the limit columns.
            // Example: width 505 with overflowing rows gives 505-5-17=483; minus a 100-wide
            // frequency column gives 383, so each limit column is 191. Widths are never set below
            // 100.
            int columnWidth = gridViewWidth / (_gridView.Columns.Count - 1);
            if (columnWidth < 100)
            {
                columnWidth = 100;
            }
            for (int i = 1; i < _gridView.Columns.Count; ++i)
            {
                _gridView.Columns[i].Width = columnWidth;
            }
        }

        /// <summary>
        /// 加载数据时。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            // 振动仪支持的采样率
            float[] sampleFrequenceList = DemarcateEnv.Instance.HardWare.GetSampleFreqList();
            float selectedFreq = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            // A sample frequency set earlier by BindPrecisions takes priority over the hardware's
            // current rate, so BindPrecisions must run before the control loads for this to apply.
            if (_selectedFrequency > 0f)
            {
                selectedFreq = _selectedFrequency;
            }

            // ReadPrecisions uses this array to turn the selected index back into the exact value,
            // because the item text is rounded for display.
            cbSampleFrequency.Tag = sampleFrequenceList;

            int selectedIndex = -1;
            for (int i = 0; i < sampleFrequenceList.Length; i++)
            {
                float freq = sampleFrequenceList[i];
                // Labels: 500 shows as "500", 25600 as "25.6K", 2560000 as "2.56M".
                if (freq < 1000)
                {
                    cbSampleFrequency.Items.Add(freq.ToString());
                }
                else if (freq < 1000000)
                {
                    cbSampleFrequency.Items.Add(string.Format("{0}K", freq / 1000));
                }
                else
                {
                    cbSampleFrequency.Items.Add(string.Format("{0}M", freq / 1000000));
                }

                // The float comparison uses a small tolerance rather than exact equality.
                if (Math.Abs(freq - selectedFreq) <= 0.00001)
                {
                    selectedIndex = i;
                }
            }

            // If the wanted rate is not in the list, the first entry is selected instead. An empty
            // list leaves the index at -1.
            if (cbSampleFrequency.Items.Count > 0 && selectedIndex == -1)
            {
                selectedIndex = 0;
            }
            cbSampleFrequency.SelectedIndex = selectedIndex;

            this.ResizeColumnWidth();
        }

        /// <summary>
        /// 绑定精度设定
        /// </summary>
        /// <param name="precisions"></param>
        public void BindPrecisions(List<LowerFilterPrecision> precisions)
        {
            foreach (LowerFilterPrecision precision in precisions)
            {
                this._selectedFrequency = precision.SampleFrequency;
                string frequenceString = DemarcateEnv.Instance.ToFrequenceString(precision.InputFrequency);
                this._gridView.Rows.Add(new object[] { frequenceString, precision.Lower, precision.Upper });
            }

            // Rows are added before the count is set. When the grid starts empty, the count
            // matches the row count, so the change handler returns early and keeps the bound rows.
            this.txtInputFrequencyCount.Text = precisions.Count.ToString();
        }

        /// <summary>
        /// 验证输入频率的有效性.
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            if (cbSampleFrequency.Items.Count < 1 || cbSampleFrequency.SelectedIndex < 0)
            {
                System.Windows.Forms.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35507), ObdeVio.MultiLanguage.GetText(35333), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return false;
            }

            int validCount = 0;
            for (int i = 0; i < _gridView.Rows.Count; ++i)
            {
                object frequency = _gridView.Rows[i].Cells[COLUMN_FREQUENCY].Value;
                object lower = _gridView.Rows[i].Cells[COLUMN_LOWER].Value;
                object upper = _gridView.Rows[i].Cells[COLUMN_UPPER].Value;

                // Rows with no frequency, or with both limits empty, are skipped here and also
                // dropped by ReadPrecisions.
                if (frequency == null)
                {
                    continue;
                }

                if (lower == null && upper == null)
                {
                    continue;
                }

                if (lower != null && upper != null)
                {
                    // If a limit cannot be parsed, the lower one becomes float.MinValue and the
                    // upper one float.MaxValue, so the order check is only made when both parse.
                    float l = lower.ToString().ToSingle(float.MinValue);
                    float u = upper.ToString().ToSingle(float.MaxValue);
                    if (l > u)
                    {
                        System.Windows.Forms.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35508), ObdeVio.MultiLanguage.GetText(35333), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
                ++validCount;
            }

            // Returns false with no message when no row has both a frequency and at least one
            // limit.
            return validCount > 0;
        }

        /// <summary>
        /// 读取精度设定
        /// </summary>
        /// <returns></returns>
        public List<LowerFilterPrecision> ReadPrecisions()
        {
            // Commits the cell being edited so its value is included in the result.
            this._gridView.EndEdit();
            
            float[] sampleFrequenceList = cbSampleFrequency.Tag as float[];
            // The Tag is only set when the control loads, so calling this earlier returns null.
            if (sampleFrequenceList == null)
            {
                return null;
            }

            int index = cbSampleFrequency.SelectedIndex;
            float selectedSampleFrequency = sampleFrequenceList[index];
            
            List<LowerFilterPrecision> precisions = new List<LowerFilterPrecision>();
            for (int i = 0; i < _gridView.Rows.Count; ++i)
            {
                object frequency = _gridView.Rows[i].Cells[COLUMN_FREQUENCY].Value;
                object lower =_gridView.Rows[i].Cells[COLUMN_LOWER].Value;
                object upper =_gridView.Rows[i].Cells[COLUMN_UPPER].Value;

                if (frequency == null)
                {
                    continue;
                }

                if (lower == null && upper == null)
                {
                    continue;
                }

                LowerFilterPrecision precision = new LowerFilterPrecision();
                precision.SampleFrequency = selectedSampleFrequency;
                // The frequency text is parsed back from its display form, and the result is
                // truncated to an int.
                precision.InputFrequency = (int)DemarcateEnv.Instance.FromFreqString(frequency.ToString());
                // An empty limit is stored as an open bound (float.MinValue or float.MaxValue). A
                // limit that is present but cannot be parsed becomes 0 instead.
                precision.Lower = float.MinValue;
                precision.Upper = float.MaxValue;
                if (lower != null)
                {
                    precision.Lower = DH.StringExtension.ToSingle(lower.ToString(), 0.0f);
                }
                if (upper != null)
                {
                    precision.Upper = DH.StringExtension.ToSingle(upper.ToString(), 0.0f);
                }

                precisions.Add(precision);
            }
            return precisions;
        }
    }
}
