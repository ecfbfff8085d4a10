namespace OfficeReport.Excel
{
    /// <summary>
    /// 单元格水平对齐；hGeneral/hLeft/hCenter/xlLeft为调用处所用的别名
    /// </summary>
    public enum HorizontalAlignment
    {
        General,
        Left,
        Center,
        Right,
        hGeneral = General,
        hLeft = Left,
        hCenter = Center,
        xlLeft = Left
    }

    /// <summary>
    /// 单元格垂直对齐；Middle/vCenter为居中、VTop为顶端、xlBottom为底端的别名
    /// </summary>
    public enum VerAlignment
    {
        Top,
        Center,
        Bottom,
        Middle = Center,
        vCenter = Center,
        VTop = Top,
        xlBottom = Bottom
    }
}
