using System.Collections.Generic;
using System.Drawing;
using System.IO.Packaging;

namespace OfficeReport.Excel.Writers
{
    /// <summary>
    /// Excel写出器：Begin打开包，SetPageIndex选页，WriteSet写行，EndWrite结束一页，End完成整个文件
    /// </summary>
    public interface IExcelWriter
    {
        void Begin(Package package);

        void SetPageIndex(int index, List<ExcelCellWidthParam> widthParam = null);

        void MergeCell(int startColumn, int endColumn, int startRow, int EndRow);

        void WriteSet(ExcelRowsSet rows);

        void EndWrite();

        void End();

        void SetBackGroundColor(int X, int Y, Color color, ref ExcelRowsSet rowSet, int MargX = -1, int MargY = -1);

        void SetFontStyle(int X, int Y, ExcelFont fontStyle, ref ExcelRowsSet rowSet, int MargX = -1, int MargY = -1, bool saveColor = true);

        void SetCellBorder(int X, int Y, ref ExcelRowsSet rowSet, int MargX = -1, int MargY = -1, bool IsInnerBorder = false);

        void SetWarpText(int X, int Y, int MargX = -1, int MargY = -1);
    }
}
