using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Packaging;
using OfficeReport.Excel.Wizards;
using OfficeReport.Excel.Writers;

namespace OfficeReport.Excel
{
    /// <summary>
    /// 2007格式(xlsx)的Excel写出：CreateExcel建好带N页的空工作簿并打开写出器，
    /// SetSheetIndex选页(以1为单位)，AddRow写入行，Close结束当前页并完成文件
    /// </summary>
    public class OpenXmlExcel
    {
        private ExcelBigDataXmlWriter writer;

        private int pageIndex = 0;

        private static readonly string[] HorizontalNames = { "general", "left", "center", "right" };

        private static readonly string[] VerticalNames = { "top", "center", "bottom" };

        /// <summary>
        /// 当前写入的页索引(以1为单位)，未选页时为0
        /// </summary>
        public int PageIndex
        {
            get { return pageIndex; }
        }

        /// <summary>
        /// 新建页数为sheetCount的工作簿，页名为Sheet1..SheetN
        /// </summary>
        public bool CreateExcel(string path, int sheetCount)
        {
            List<string> titles = new List<string>();
            for (int i = 1; i <= sheetCount; i++)
            {
                titles.Add("Sheet" + i);
            }
            return CreateExcel(path, titles);
        }

        /// <summary>
        /// 新建工作簿，每个标题一页，顺序即页序
        /// </summary>
        public bool CreateExcel(string path, List<string> sheetTitles)
        {
            CreateExcelReportWizard wizard = new CreateExcelReportWizard();
            wizard.SetTargetPath(path);
            wizard.SetStructInfos(new ExcelStructInfo() { SheetTitles = sheetTitles });
            wizard.SetVersionInfos(new ExcelVersionInfo());
            wizard.SetPackageInfo(new PackageInfo());
            wizard.ExcutingReport();

            writer = new ExcelBigDataXmlWriter();
            writer.Begin(Package.Open(path, FileMode.Open, FileAccess.ReadWrite));
            pageIndex = 0;
            return true;
        }

        /// <summary>
        /// 结束当前页并开始写第index页；已在该页时不做任何事
        /// </summary>
        public void SetSheetIndex(int index, List<ExcelCellWidthParam> widthParam = null)
        {
            if (index == pageIndex)
                return;
            if (pageIndex > 0)
                writer.EndWrite();
            writer.SetPageIndex(index, widthParam);
            pageIndex = index;
        }

        /// <summary>
        /// 向当前页写入行集合
        /// </summary>
        public bool AddRow(ExcelRowsSet rows)
        {
            writer.WriteSet(rows);
            return true;
        }

        public void MergeCell(int startColumn, int endColumn, int startRow, int EndRow)
        {
            writer.MergeCell(startColumn, endColumn, startRow, EndRow);
        }

        public void SetBackGroundColor(int X, int Y, Color color, ref ExcelRowsSet rowSet, int MargX = -1, int MargY = -1)
        {
            writer.SetBackGroundColor(X, Y, color, ref rowSet, MargX, MargY);
        }

        public void SetCellBorder(int X, int Y, ref ExcelRowsSet rowSet, int MargX = -1, int MargY = -1, bool IsInnerBorder = false)
        {
            writer.SetCellBorder(X, Y, ref rowSet, MargX, MargY, IsInnerBorder);
        }

        public void SetWarpText(int X, int Y, int MargX = -1, int MargY = -1)
        {
            writer.SetWarpText(X, Y, MargX, MargY);
        }

        /// <summary>
        /// 设置字体与对齐；fontName为空时用默认字体，argb为字体颜色
        /// </summary>
        public void SetFontStyle(int X, int Y, ref ExcelRowsSet rowSet, HorizontalAlignment horAlignment, VerAlignment verAlignment,
            int argb, int fontSize, string fontName, bool Overstriking, int MargX = -1, int MargY = -1, bool saveColor = true)
        {
            ExcelFont font = new ExcelFont();
            font.FontColor = Color.FromArgb(argb);
            font.FontSize = fontSize;
            if (!string.IsNullOrEmpty(fontName))
                font.FontName = fontName;
            font.Overstriking = Overstriking;
            // 枚举有别名，ToString不定，按值取样式表的对齐名称
            font.Horizontal = HorizontalNames[(int)horAlignment];
            font.Vertical = VerticalNames[(int)verAlignment];
            writer.SetFontStyle(X, Y, font, ref rowSet, MargX, MargY, saveColor);
        }

        /// <summary>
        /// 结束当前页并完成文件；可重复调用，未建文件时不做任何事
        /// </summary>
        public void Close()
        {
            if (writer == null)
                return;
            if (pageIndex > 0)
                writer.EndWrite();
            writer.End();
            writer = null;
            pageIndex = 0;
        }
    }
}
