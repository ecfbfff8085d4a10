namespace ViewControl
{
    /// <summary>
    /// 表格类控件需要使用的相应的定义
    /// </summary>
    class TableDefine
    {
        /// <summary>
        /// 行高
        /// </summary>
        public const int RowHeight = 20;
        /// <summary>
        /// 边框相距字体的距离
        /// </summary>
        public const int Interval = 5;
        /// <summary>
        /// double click change column width, min width
        /// </summary>
        public const int DragMinWidth = 40;
    }
}
