using DocumentFormat.OpenXml.Spreadsheet;

namespace OfficeReport.Excel.Wizards
{
    /// <summary>
    /// 新建工作表的默认行格式与页边距，与ExcelBigDataXmlWriter写出的值相同
    /// </summary>
    public struct WorksheetConsts
    {
        /// <summary>
        /// 共享实例，使用时须Clone
        /// </summary>
        public static readonly SheetFormatProperties DefaultSheetFormatProperties = new SheetFormatProperties
        {
            DefaultRowHeight = 13.5D,
            DyDescent = 0.15D
        };

        public static readonly PageMargins DefaultPageMargins = new PageMargins
        {
            Left = 0.7D,
            Right = 0.7D,
            Top = 0.75D,
            Bottom = 0.75D,
            Header = 0.3D,
            Footer = 0.3D
        };
    }
}
