namespace ExportData
{
    using Algorithm;

    /// <summary>
    /// 峰谷值列表导出的内容
    /// </summary>
    enum ExportType
    {
        Peak,
        Valley,
        Both,
    }

    /// <summary>
    /// 导出格式(ExportParam.OutputType)，值同ExportParam的导出类型
    /// </summary>
    enum ExportTYPE
    {
        XLS = ExportParam.EXPORT_EXCEL,
        MATLAB = ExportParam.EXPORT_MATLAB,
        TEXT = ExportParam.EXPORT_TXT,
        UFF = ExportParam.EXPORT_UFF,
        WORD = ExportParam.EXPORT_WORD,
        HP = ExportParam.EXPORT_BMP,
        DAT = ExportParam.CYTETRO,
        MDB = ExportParam.EXPORT_ACCESS,
        REPORT = ExportParam.REPORT,
        AREA = ExportParam.AREA,
        WAV = ExportParam.EXPORT_WAV,
    }

    /// <summary>
    /// 时间通道的测量类型：其数据为时间值(TimeChnAttri.GetSerialDataType对56、57按时间值存储)
    /// </summary>
    enum MeasureType
    {
        SyncTime = 56,
        GPSTime = 57,
    }
}
