/*
 * Keeps an ordered list of CommonColumn entries that callers build with Add, then filter by the
 * use flag or look up by name.
 */
namespace ParamSetup
{
    using System.Collections.Generic;
    using System.Linq;

    public class CommonColumnMgr
    {
        public List<CommonColumn> m_lstCommonColumn;

        public CommonColumnMgr()
        {
            m_lstCommonColumn = new List<CommonColumn>();
        }

        /// <summary>
        /// There is no duplicate check, so adding a name twice stores two entries, and
        /// FindCommonColumn then returns the earlier one.
        /// </summary>
        public void Add(string columnName, bool bUse = true, bool bInside = false)
        {
            CommonColumn _Column = new CommonColumn(columnName);
            _Column.m_bUse = bUse;
            _Column.m_bInside = bInside;
            m_lstCommonColumn.Add(_Column);
        }

        public List<CommonColumn> GetUseColumn()
        {
            // Only m_bUse filters here, since m_bInside plays no part, and the result keeps
            // insertion order.
            List<CommonColumn> Column = m_lstCommonColumn.Where(s => s.m_bUse).ToList();
            if (Column == null)
            {
                Column = new List<CommonColumn>();
            }

            return Column;
        }

        public CommonColumn FindCommonColumn(string columnName)
        {
            // The match is an exact, case-sensitive string comparison, and the result is null when
            // no entry has that name.
            CommonColumn column = m_lstCommonColumn.Where(s => s.m_ColumnName == columnName).FirstOrDefault();

            return column;
        }

    }
}
