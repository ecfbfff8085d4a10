// The maker's grid with merged cells (DH.Windows.Forms.RowMergedGrid) that the calibration tables are
// shown in; no part holds it. It keeps the vertical merges of a column's row ranges, the names of columns
// whose equal neighbouring values merge, and header spans over columns; a merged range shows its value once.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DH.Windows.Forms
{
    public class RowMergedGrid : DataGridView
    {
        public class SpanInfo
        {
            public SpanInfo(string text, int left, int right, int level)
            {
                Text = text;
                Left = left;
                Right = right;
            }

            public string Text { get; set; }
            public int Left { get; set; }
            public int Right { get; set; }
        }

        private readonly Dictionary<int, SpanInfo> m_spanRows = new Dictionary<int, SpanInfo>();
        private readonly Dictionary<string, string> m_mergeColumnNames = new Dictionary<string, string>();
        private readonly List<int[]> m_mergedRanges = new List<int[]>();
        private readonly List<int> m_autoWidthColumns = new List<int>();

        public RowMergedGrid()
        {
            AllowUserToAddRows = false;
            RowHeadersVisible = false;
        }

        /// <summary>
        /// Header spans, keyed by their first column.
        /// </summary>
        public Dictionary<int, SpanInfo> DictorySpanRows
        {
            get { return m_spanRows; }
        }

        /// <summary>
        /// Columns whose runs of equal values are merged vertically.
        /// </summary>
        public Dictionary<string, string> MergeColumnNames
        {
            get { return m_mergeColumnNames; }
        }

        public void AddMergeColumnName(string columnName)
        {
            m_mergeColumnNames[columnName] = columnName;
        }

        /// <summary>
        /// Merges the rows startRow..endRow of a column (endRow is clipped to the last row).
        /// </summary>
        public void AddMergeColumn(int columnIndex, int startRow, int endRow)
        {
            if (endRow > startRow)
            {
                m_mergedRanges.Add(new int[] { columnIndex, startRow, endRow });
            }
        }

        /// <summary>
        /// A header over count columns from columnIndex.
        /// </summary>
        public void AddSpanHeader(int columnIndex, int count, string text)
        {
            m_spanRows[columnIndex] = new SpanInfo(text, columnIndex, columnIndex + count - 1, 0);
        }

        public void AddAutoWidthColumn(int columnIndex)
        {
            if (!m_autoWidthColumns.Contains(columnIndex))
            {
                m_autoWidthColumns.Add(columnIndex);
            }
        }

        /// <summary>
        /// Sizes the auto-width columns to their content and clears merges of rows no longer in the grid.
        /// </summary>
        public void ResizeColumn()
        {
            m_mergedRanges.RemoveAll(r => r[1] >= Rows.Count);
            foreach (int col in m_autoWidthColumns)
            {
                if (col >= 0 && col < Columns.Count)
                {
                    AutoResizeColumn(col, DataGridViewAutoSizeColumnMode.AllCells);
                }
            }
        }

        /// <summary>
        /// True where the cell lies inside a merged range below its first row, or repeats the value above it
        /// in a merge column.
        /// </summary>
        public bool IsMergedBelowFirst(int columnIndex, int rowIndex)
        {
            foreach (int[] r in m_mergedRanges)
            {
                if (r[0] == columnIndex && rowIndex > r[1] && rowIndex <= r[2])
                {
                    return true;
                }
            }
            if (rowIndex > 0 && columnIndex >= 0 && columnIndex < Columns.Count
                && m_mergeColumnNames.ContainsKey(Columns[columnIndex].Name) && rowIndex < Rows.Count)
            {
                object above = Rows[rowIndex - 1].Cells[columnIndex].Value;
                object value = Rows[rowIndex].Cells[columnIndex].Value;
                return value != null && value.Equals(above);
            }
            return false;
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            if (e.RowIndex >= 0 && IsMergedBelowFirst(e.ColumnIndex, e.RowIndex))
            {
                e.Value = string.Empty;
                e.FormattingApplied = true;
            }
        }
    }
}
