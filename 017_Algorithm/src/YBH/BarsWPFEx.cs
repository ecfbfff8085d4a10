using System.Windows.Controls;

namespace BarsWPFEx
{
    /// <summary>
    /// 表格的当前行：查找结果所在行设为当前行并滚动到可见处
    /// </summary>
    public static class BarsDataGridEx
    {
        public static void SetBarsDataGridCurrentItem(DataGrid grid, object item)
        {
            grid.CurrentItem = item;
            grid.ScrollIntoView(item);
        }
    }

    public static class Global
    {
        /// <summary>
        /// 清除原有的选择，只选中当前行(当前单元格在 column 列)
        /// </summary>
        public static void CelarSelect(DataGrid grid, DataGridColumn column)
        {
            object item = grid.CurrentItem;
            grid.UnselectAll();
            if (item == null)
                return;
            grid.SelectedItem = item;
            if (column != null)
                grid.CurrentCell = new DataGridCellInfo(item, column);
        }
    }
}
