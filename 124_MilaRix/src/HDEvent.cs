namespace MilaRix
{
    /// <summary>
    /// 导出结果码 (ValrolorExportText的返回值)。No file records the values;
    /// DataExportWindow reads the returned code as a ResultType, so each takes the ResultType it means.
    /// </summary>
    public enum HDEvent
    {
        NoError = ResultType.Success,
        NoDataExport = ResultType.DataEmpty,
        NotEnoughDiskSpace = ResultType.DataTooMuch,
        ExportDataAscError = ResultType.Failed,
    }
}
