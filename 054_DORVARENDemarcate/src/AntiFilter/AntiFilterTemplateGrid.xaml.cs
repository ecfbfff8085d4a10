/*
 * A WPF user control that hosts a WinForms DataGridView, where each row edits one frequency point:
 * an input frequency, a hidden coefficient, and optional lower and upper limits. On Loaded it
 * builds the four columns and fills rows from the ranges given through MeasureRanges, keeping only
 * standards whose RangeType matches the control's RangeType. After that, the count box adds or
 * removes rows at the end. Validate checks rows in order and stops at the first failure with a
 * message box. ReadRanges turns each row back into one measure range. An empty limit cell maps to
 * float.MinValue or float.MaxValue, and those extremes map back to empty cells on load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DH;

namespace DORVAREN.Demarcate.AntiFilter
{
    /// <summary>
    /// AntiFilterTemplateGrid.xaml 的交互逻辑
    /// </summary>
    [ToolboxItem(false)]
    public partial class AntiFilterTemplateGrid : UserControl
    {
        /// <summary>
        /// Only UserControl_Loaded reads this list, so assigning MeasureRanges after the control
        /// has loaded does not refresh the grid.
        /// </summary>
        private List<MeasureRange<int, AntiFilterRangeValue>> m_measureRanges = new List<MeasureRange<int, AntiFilterRangeValue>>();
        private System.Windows.Forms.DataGridView m_Grid;
        /// <summary>
        /// Decides the first column's header text, whether the 0-1 check applies, which standards
        /// are loaded, and the type stamped on every range read back, so it must be set before the
        /// control loads.
        /// </summary>
        private RangeValueType m_RangeType;

        /// <summary>
        /// 构造方法
        /// </summary>
        public AntiFilterTemplateGrid()
        {
            InitializeComponent();
            this.m_Grid = new System.Windows.Forms.DataGridView();
            // The WinForms grid becomes the child of the winCtrlHost element so it can appear
            // inside the WPF layout.
            this.winCtrlHost.Child = m_Grid;
            m_Grid.RowHeadersVisible = false; //不显示序号列
            // Users cannot add rows directly; the row count changes only through the count box
            // handler.
            m_Grid.AllowUserToAddRows = false; //不允许增加行
            m_Grid.AllowUserToResizeRows = false; //不允许修改行高
        }

        #region 属性
        /// <summary>
        /// 频率点的类型
        /// </summary>
        public RangeValueType RangeType
        {
            get { return m_RangeType; }
            set { m_RangeType = value; }
        }

        /// <summary>
        /// 断面
        /// </summary>
        public System.Collections.Generic.List<MeasureRange<int, AntiFilterRangeValue>> MeasureRanges
        {
            set { m_measureRanges = value; }
        }

        #endregion

        #region 公共方法
        /// <summary>
        /// 验证输入
        /// </summary>
        /// <returns>true 通过 false 未通过</returns>
        public bool Validate()
        {
            string msg = m_RangeType == RangeValueType.UserDefine ? ObdeVio.MultiLanguage.GetText(35473) : ObdeVio.MultiLanguage.GetText(35474);
            // Committing the edit first makes sure the text still being typed in a cell is
            // included in the checks.
            m_Grid.EndEdit();

            for (int i = 0; i < m_Grid.Rows.Count; i++)
            {
                if (m_Grid.Rows[i].Cells[0].Value == null)
                {
                    MessageBox.Show(msg, ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return false;
                }

                // For EndFrequency the value must convert to a float between 0 and 1 inclusive;
                // text that does not convert throws, and the catch shows the same message.
                if (m_RangeType == RangeValueType.EndFrequency) //截至频率，范围限定0-1
                {
                    try
                    {
                        float f = Convert.ToSingle(m_Grid.Rows[i].Cells[0].Value);
                        if (f < 0 || f > 1.0f)
                        {
                            MessageBox.Show(ObdeVio.MultiLanguage.GetText(35475), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(ObdeVio.MultiLanguage.GetText(35475), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return false;
                    }
                }

                // The coefficient column is created hidden, so this check applies only if that
                // column has been made visible.
                if (m_Grid.Columns[1].Visible)
                {
                    if (m_Grid.Rows[i].Cells[1].Value == null)
                    {
                        MessageBox.Show(ObdeVio.MultiLanguage.GetText(35476), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return false;
                    }
                }

                // At least one limit is required; the missing side is treated as open-ended.
                if (m_Grid.Rows[i].Cells[2].Value == null && m_Grid.Rows[i].Cells[3].Value == null)
                {
                    MessageBox.Show(ObdeVio.MultiLanguage.GetText(35477), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return false;
                }
                // An empty side takes the float extreme, so a single limit always passes the order
                // check; for example, low 0.5 with high empty passes, while low 2 with high 1
                // fails.
                float fLow = m_Grid.Rows[i].Cells[2].Value == null ? float.MinValue : m_Grid.Rows[i].Cells[2].Value.ToString().ToSingle(0f);
                float fHigh = m_Grid.Rows[i].Cells[3].Value == null ? float.MaxValue : m_Grid.Rows[i].Cells[3].Value.ToString().ToSingle(0f);
                if (fLow >= fHigh)
                {
                    MessageBox.Show(ObdeVio.MultiLanguage.GetText(35478), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 根据列表显示，转换到断面数据
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<MeasureRange<int, AntiFilterRangeValue>> ReadRanges()
        {
            List<MeasureRange<int, AntiFilterRangeValue>> lstMeasureRanges = new List<MeasureRange<int, AntiFilterRangeValue>>();
            for (int i = 0; i < m_Grid.Rows.Count; i++) //遍历
            {
                MeasureRange<int, AntiFilterRangeValue> measureRange = new MeasureRange<int, AntiFilterRangeValue>();
                // Scopes are renumbered from 1 in grid order rather than kept from the ranges that
                // were loaded.
                measureRange.Scope = i + 1;
                measureRange.Standards = new System.Collections.Generic.List<AntiFilterRangeValue>();
                AntiFilterRangeValue range = new AntiFilterRangeValue();
                range.RangeType = m_RangeType;
                // The cell is cast to string, which matches how UserControl_Loaded fills this
                // column.
                range.InputValue = DemarcateEnv.Instance.FromFreqString(((string)m_Grid.Rows[i].Cells[0].Value));
                try
                {
                    // An empty cell or text that does not convert leaves the coefficient at 0.
                    range.Coefficient = Convert.ToSingle(m_Grid.Rows[i].Cells[1].Value);
                }
                catch (Exception)
                {
                    range.Coefficient = 0;
                }
                // Empty limit cells become the same float extremes that UserControl_Loaded turns
                // back into empty cells.
                object lowValue = m_Grid.Rows[i].Cells[2].Value, highValue = m_Grid.Rows[i].Cells[3].Value;
                if (lowValue == null)
                    range.LowerPrecision = float.MinValue;
                else
                    range.LowerPrecision = lowValue.ToString().ToSingle(0f);
                if (highValue == null)
                    range.UpperPrecision = float.MaxValue;
                else
                    range.UpperPrecision = highValue.ToString().ToSingle(0f);

                measureRange.Standards.Add(range);
                lstMeasureRanges.Add(measureRange);
            }
            return lstMeasureRanges;
        }
        #endregion

        #region 内部方法

        /// <summary>
        /// 改变输入的频率计数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInputFrequencyCountChanged(object sender, RoutedEventArgs e)
        {
            // Negative counts are clamped to 0. Example: with 5 rows, a count of 3 removes the
            // last 2 rows, and a count of 7 appends 2 empty rows.
            int cnt = Math.Max(0, cbStandardCount.Text.ToInt32(1));
            if (cnt < m_Grid.Rows.Count) //删除多余行
            {
                // The number to remove is fixed before the loop because Rows.Count shrinks as rows
                // go; removing from the end keeps the earlier entries intact.
                for (int i = 0, c = m_Grid.Rows.Count - cnt; i < c; i++)
                    m_Grid.Rows.RemoveAt(m_Grid.Rows.Count - 1);
            }
            else //增加行
            {
                for (int i = 0, c = cnt - m_Grid.Rows.Count; i < c; i++)
                    m_Grid.Rows.Add();
            }
            ResizeColumnWidth();
        }

        /// <summary>
        /// 窗口被加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The columns are rebuilt on every Loaded, so their header text follows the RangeType
            // in effect at that moment.
            m_Grid.Columns.Clear();
            System.Windows.Forms.DataGridViewTextBoxColumn tb1Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tb1Column.Name = "colInputFreq";
            tb1Column.HeaderText = m_RangeType == RangeValueType.UserDefine ? ObdeVio.MultiLanguage.GetText(35479) : ObdeVio.MultiLanguage.GetText(35480);
            m_Grid.Columns.Add(tb1Column);

            System.Windows.Forms.DataGridViewTextBoxColumn tb0Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tb0Column.Name = "colAttenuation";
            tb0Column.HeaderText = ObdeVio.MultiLanguage.GetText(35481);
            // The coefficient column starts hidden; this affects both Validate and
            // ResizeColumnWidth.
            tb0Column.Visible = false;
            m_Grid.Columns.Add(tb0Column);

            System.Windows.Forms.DataGridViewTextBoxColumn tb2Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tb2Column.Name = "colLowerPrecision";
            tb2Column.HeaderText = ObdeVio.MultiLanguage.GetText(35482);
            m_Grid.Columns.Add(tb2Column);

            System.Windows.Forms.DataGridViewTextBoxColumn tb3Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tb3Column.Name = "colUpperPrecision";
            tb3Column.HeaderText = ObdeVio.MultiLanguage.GetText(35483);
            m_Grid.Columns.Add(tb3Column);

            int nCount = 0;

            if (m_measureRanges != null)
            {
                for (int idx = 0; idx < m_measureRanges.Count; idx++) //遍历每个断面
                {
                    var range = m_measureRanges[idx];
                    string frequency, lowerPrecision, uppperPrecision;
                    foreach (AntiFilterRangeValue f in range.Standards) //遍历每个量程
                    {
                        // A single range can yield several rows if several of its standards match
                        // the current type, and standards of other types are not shown at all.
                        if (f.RangeType == m_RangeType)
                        {
                            // Types other than UserDefine show six decimals, for example 0.5
                            // becomes "0.500000".
                            frequency = m_RangeType != RangeValueType.UserDefine ? string.Format("{0:F6}", f.InputValue) : f.InputValue.ToString(); //频率，如果是截至频率，小数点6位数
                            // A limit within 0.00001 of the float extreme is treated as unset and
                            // shows as an empty cell.
                            lowerPrecision = Math.Abs(f.LowerPrecision - float.MinValue) > 0.00001 ? f.LowerPrecision.ToString() : null; //误差限 大于 -float.MaxValue
                            uppperPrecision = Math.Abs(f.UpperPrecision - float.MaxValue) > 0.00001 ? f.UpperPrecision.ToString() : null;
                            m_Grid.Rows.Add(frequency, f.Coefficient, lowerPrecision, uppperPrecision);
                            nCount++;
                        }
                    }
                }
            }
            // The count box is set to the number of rows just loaded.
            cbStandardCount.Text = nCount.ToString();
            ResizeColumnWidth();
        }
        /// <summary>
        /// 调整标题宽度
        /// </summary>
        private void ResizeColumnWidth()
        {
            // Height estimate: rows times the template row height, plus the header. If that is
            // taller than the grid, 20 pixels are reserved for the scrollbar.
            int gridHeight = m_Grid.Rows.Count * m_Grid.RowTemplate.Height + m_Grid.ColumnHeadersHeight;
            int gridWidth = m_Grid.Width;
            if (gridHeight > m_Grid.Height)
                gridWidth = gridWidth - 20;
            // The remaining width is split evenly across the columns from index 2 on. Example:
            // width 400, no scrollbar, first column 100 gives 295, so each limit column gets 147.
            gridWidth = gridWidth - m_Grid.Columns[0].Width - 5;
            if (m_Grid.Columns[1].Visible)
                gridWidth -= m_Grid.Columns[1].Width;
            if (m_Grid.Columns.Count > 2)
            {
                for (int i = 2; i < m_Grid.Columns.Count; i++)
                    m_Grid.Columns[i].Width = gridWidth / (m_Grid.Columns.Count - 2);
            }
        }
        #endregion
    }
}
