namespace OfficeReport.Excel.Writers
{
    /// <summary>
    /// 单元格画细线的边，名字即为有线的边
    /// </summary>
    public enum BorderStyle
    {
        left_top,
        top,
        right_top,
        right,
        right_bottom,
        bottom,
        left_bottom,
        left,
        left_right_top,
        left_right_bottom,
        top_bottom_left,
        top_bottom_right,
        left_top_right_bottom,
        top_buttom,
        left_right
    }
}
