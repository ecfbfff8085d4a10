using System.Collections.Generic;

namespace OfficeReport.Excel.Writers
{
    /// <summary>
    /// Excel的一行：行号、行高与该行的单元格
    /// </summary>
    public class ExcelRow
    {
        /// <summary>
        /// 行号(从1开始)，与单元格的X相同
        /// </summary>
        public int RowIndex;

        /// <summary>
        /// 行高，大于0时写出为自定义行高
        /// </summary>
        public int height;

        /// <summary>
        /// 本行的单元格
        /// </summary>
        public List<ExcelCell> Cells = new List<ExcelCell>();
    }
}
