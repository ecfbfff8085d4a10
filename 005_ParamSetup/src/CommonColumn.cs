/*
 * Holds one configurable column's name and two flags; the constructor sets only the name, so
 * m_bUse starts true and m_bInside starts false.
 */
namespace ParamSetup
{
    public class CommonColumn
    {
        /// <summary>
        /// 是否内部列。true：内部列，DataGridColumnDialog不会进行统计并显示该项进行配置。
        /// </summary>
        public bool m_bInside;

        /// <summary>
        /// 列名称
        /// </summary>
        public string m_ColumnName;

        /// <summary>
        /// 是否使用;true:使用，false：不使用不支持配置
        /// </summary>
        public bool m_bUse = true;

        public CommonColumn(string columnName)
        {
            m_ColumnName = columnName;
        }
    }
}
