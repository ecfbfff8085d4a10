namespace ParamSetup
{
    using System.Windows.Controls;

    /// <summary>
    /// DataGridColumn包装类
    /// </summary>
    class DataGridColumnItem
    {
        /// <summary>
        /// DataGridColumn
        /// </summary>
        private DataGridColumn m_DataGridColumn;

        /// <summary>
        /// 当前宽度
        /// </summary>
        private double m_DefaultWidth;

        /// <summary>
        /// 是否内部列
        /// </summary>
        private bool _IsInternalColumn;

        /// <summary>
        /// True marks a column kept out of the configurable set returned by GetSettingColumns.
        /// </summary>
        public bool IsinternalColumn
        {
            get { return _IsInternalColumn; }
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="column">DataGridColumn</param>
        /// <param name="defaultWidth">当前宽度</param>
        /// <param name="isInternalColumn">是否使用内部列</param>
        public DataGridColumnItem(DataGridColumn column, double defaultWidth, bool isInternalColumn)
        {
            // The column is stored as given; its width and its internal flag are fixed at
            // construction.
            m_DataGridColumn = column;
            m_DefaultWidth = defaultWidth;
            _IsInternalColumn = isInternalColumn;
        }

        /// <summary>
        /// 获取列宽
        /// </summary>
        /// <returns>列宽</returns>
        public double GetDefaultWidth()
        {
            return m_DefaultWidth;
        }

        /// <summary>
        /// 获取DataGridColumn类
        /// </summary>
        /// <returns>DataGridColumn类</returns>
        public DataGridColumn GetColumn()
        {
            return m_DataGridColumn;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
        }
    }
}
