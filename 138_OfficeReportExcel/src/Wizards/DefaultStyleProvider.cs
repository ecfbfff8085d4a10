using DocumentFormat.OpenXml.Spreadsheet;

namespace OfficeReport.Excel.Wizards
{
    /// <summary>
    /// 新建工作簿的默认样式表：一种字体、两种内置填充、空边框，
    /// 格式0为常规，格式1为日期时间(numFmt 176)，与ExcelBigDataXmlWriter的内置样式一致
    /// </summary>
    public class DefaultStyleProvider
    {
        public const uint DateTimeFormatId = 176;

        public NumberingFormats ProvideNumberingFormats()
        {
            return new NumberingFormats(new NumberingFormat { NumberFormatId = DateTimeFormatId, FormatCode = @"yyyy/m/d\ h:mm:ss.000" }) { Count = 1U };
        }

        public Fonts ProvideFonts()
        {
            return new Fonts(new Font(new FontSize { Val = 11D }, new Color { Theme = 1U }, new FontName { Val = "Arial" },
                new FontFamilyNumbering { Val = 2 }, new FontScheme { Val = FontSchemeValues.Minor })) { Count = 1U };
        }

        public Fills ProvideFills()
        {
            return new Fills(new Fill(new PatternFill { PatternType = PatternValues.None }),
                new Fill(new PatternFill { PatternType = PatternValues.Gray125 })) { Count = 2U };
        }

        public Borders ProvideBorders()
        {
            return new Borders(new Border(new LeftBorder(), new RightBorder(), new TopBorder(), new BottomBorder(), new DiagonalBorder())) { Count = 1U };
        }

        public CellStyleFormats ProvideCellStyleFormats()
        {
            return new CellStyleFormats(new CellFormat { NumberFormatId = 0U, FontId = 0U, FillId = 0U, BorderId = 0U }) { Count = 1U };
        }

        public CellFormats ProvideCellFormats()
        {
            return new CellFormats(new CellFormat { NumberFormatId = 0U, FontId = 0U, FillId = 0U, BorderId = 0U, FormatId = 0U },
                new CellFormat { NumberFormatId = DateTimeFormatId, FontId = 0U, FillId = 0U, BorderId = 0U, FormatId = 0U, ApplyNumberFormat = true }) { Count = 2U };
        }

        public CellStyles ProvideCellStyles()
        {
            return new CellStyles(new CellStyle { Name = "Common", FormatId = 0U, BuiltinId = 0U }) { Count = 1U };
        }

        public DifferentialFormats ProvideDifferentialFormats()
        {
            return new DifferentialFormats { Count = 0U };
        }

        public TableStyles ProvideTableStyles()
        {
            return new TableStyles { Count = 0U, DefaultTableStyle = "TableStyleMedium2", DefaultPivotStyle = "PivotStyleMedium9" };
        }
    }
}
