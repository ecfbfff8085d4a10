/*
 * Wraps grid columns in DataGridColumnItem entries kept in insertion order, so callers can get
 * every column, only the user-configurable ones, or a column's stored default width. Items are
 * registered through Add before any query. Lookups by column compare references, and Dispose
 * passes the call on to each stored item.
 */
namespace ParamSetup
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;

    /// <summary>
    /// DataGridColumnMgr
    /// </summary>
    class DataGridColumnMgr
    {
        /// <summary>
        /// 当前宽度
        /// </summary>
        private const double ColumnWidth = 200;
        /// <summary>
        /// DataGridColumnItem集合
        /// </summary>
        private List<DataGridColumnItem> m_lstColumn;

        /// <summary>
        /// ctor
        /// </summary>
        public DataGridColumnMgr()
        {
            m_lstColumn = new List<DataGridColumnItem>();
        }

        /// <summary>
        /// 增加DataGridColumnItem
        /// </summary>
        /// <param name="item">DataGridColumnItem</param>
        public void Add(DataGridColumnItem item)
        {
            m_lstColumn.Add(item);
        }

        /// <summary>
        /// 获取DataGridColumn类
        /// </summary>
        /// <returns>DataGridColumn类</returns>
        public List<DataGridColumn> GetDataGridColumns()
        {
            // A new list is built on each call, so changing it does not change the stored items.
            return m_lstColumn.Select(s => s.GetColumn()).ToList();
        }
        
        /// <summary>
        /// 获取DataGridColumn类
        /// </summary>
        /// <returns>DataGridColumn类</returns>
        public List<DataGridColumn> GetSettingColumns()
        {
            List<DataGridColumn> columns = new List<DataGridColumn>();
            foreach(DataGridColumnItem item in m_lstColumn)
            {
                // Internal columns are left out so that they are not offered for configuration.
                if (!item.IsinternalColumn)
                {
                    columns.Add(item.GetColumn());
                }
            }
            return columns;
        }

        /// <summary>
        /// 获取列宽
        /// </summary>
        /// <param name="column">DataGridColumn</param>
        /// <returns>列宽</returns>
        public double GetDefaultWidth(DataGridColumn column)
        {
            DataGridColumnItem item = GetDataGridColumnItem(column);
            // A column that was never added falls back to the 200 default; a separately created
            // column gets 200 even if a similar one was registered.
            if (item == null) { return ColumnWidth; }
            return item.GetDefaultWidth();
        }

        /// <summary>
        /// 获取DataGridColumnItem
        /// </summary>
        /// <param name="column">DataGridColumn</param>
        /// <returns>DataGridColumnItem</returns>
        private DataGridColumnItem GetDataGridColumnItem(DataGridColumn column)
        {
            // DataGridColumn does not overload ==, so this is a reference match; when the same
            // column was added twice, the first item's width wins.
            return m_lstColumn.Where(s => s.GetColumn() == column).FirstOrDefault();
        }
        
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            foreach (DataGridColumnItem item in m_lstColumn)
            {
                item.Dispose();
            }
        }
    }
}
