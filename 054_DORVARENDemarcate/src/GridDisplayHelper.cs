/*
 * Creates the text columns for the data grids: each is read-only, cannot be sorted, has centred
 * cells and header, and is at least 80 pixels wide.
 */
using System.Windows.Forms;

namespace DORVAREN.Demarcate
{
    class GridDisplayHelper
    {
        public static DataGridViewTextBoxColumn CreateTextBoxColumn(string colName, string headerText)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.HeaderText = headerText;
            column.Name =colName;
            // Users can neither edit the values in these cells nor reorder the rows by clicking
            // the header.
            column.ReadOnly = true;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column.MinimumWidth = 80;
            return column;
        }
    }
}
