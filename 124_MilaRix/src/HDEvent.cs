namespace MilaRix
{
    /// <summary>
    /// 导出结果码 (ValrolorExportText的返回值)。written for the join: no file records the values,
    /// they are chosen here (0 = 成功, as ExcelExport returns 0 on success).
    /// </summary>
    public enum HDEvent
    {
        NoError = 0,
        NoDataExport = 1,
        NotEnoughDiskSpace = 2,
        ExportDataAscError = 3,
    }
}
