namespace FenbeVel
{
    /// <summary>
    /// ExcelGrid 中一个单元格的位置与状态
    /// </summary>
    public interface IExcelGridCell
    {
        int RowIndex { get; set; }
        int ColumnIndex { get; set; }
        bool IsCompleted { get; set; }
        bool IsSelected { get; set; }
    }
}
