namespace OfficeReport.Excel
{
    /// <summary>
    /// 文档保护级别，写入扩展属性DocSecurity时取其整数值
    /// </summary>
    public enum DocSecturities
    {
        None = 0
    }
}
