namespace CommonReport
{
    using Algorithm;
    using Display;

    /// <summary>
    /// 报告界面类型(DHReport选择的模板)，值与ExportParam.ReportType的报告编号相同
    /// </summary>
    public enum WpfReportType
    {
        Pcb = ExportParam.REPORT_TYPE_PCB,
        StressComposition = ExportParam.REPORT_TYPE_STRESSCOM,
        TSCommonStat = ExportParam.REPORT_TYPE_TIMESERIALCOMMON,
        TSAlarmStat = ExportParam.REPORT_TYPE_TIMESERIALALARM,
        FFTStat = ExportParam.REPORT_TYPE_FFT,
        SRSStat = ExportParam.REPORT_TYPE_SRS,
        GalnoNiaSignleRecord = ExportParam.SYDELIASIGNLE,
        SydeLiasElecSerialRecord = ExportParam.GUIZOUSERIAL,
        GalnoNiaCycleRecord = ExportParam.SYDELIACYCLE,
        SensorCheck = ExportParam.SENSORCHECK,
        RainFlow = ExportParam.RainFlow,
        AllTestView = ExportParam.AllRun,
        Lorravio = ExportParam.VelsaTro,
        Octave = ExportParam.OctaveReport,
        DifferentSampleFreq = ExportParam.DifferentSamplefreqReport,
        AllTestStatView = ExportParam.AllRunStat,
        Lanlafen = ExportParam.LANLAFENReport,
        InjectionAnalysisView = ExportParam.RalveRioPenYouQi,
    }

    /// <summary>
    /// 报告导出类型(Report按ExportParam.ReportType选择保存方式)，与WpfReportType一一对应
    /// </summary>
    public enum EnumExportReport
    {
        Pcb = WpfReportType.Pcb,
        Loc = WpfReportType.StressComposition,
        YBH518 = WpfReportType.TSCommonStat,
        TimeSerialReport = WpfReportType.TSAlarmStat,
        R518 = WpfReportType.FFTStat,
        GSTZ518 = WpfReportType.SRSStat,
        Results = WpfReportType.GalnoNiaSignleRecord,
        Serial = WpfReportType.SydeLiasElecSerialRecord,
        Cycle = WpfReportType.GalnoNiaCycleRecord,
        SensorCheck = WpfReportType.SensorCheck,
        LaiLiuJi = WpfReportType.RainFlow,
        RawOutput = WpfReportType.AllTestView,
        Lorravio = WpfReportType.Lorravio,
        FenleNia = WpfReportType.Octave,
        DifferSanmple = WpfReportType.DifferentSampleFreq,
        StatBatch = WpfReportType.AllTestStatView,
        LANLAFEN = WpfReportType.Lanlafen,
        VelreTiaInjectParams = WpfReportType.InjectionAnalysisView,
    }

    /// <summary>
    /// 全通道报告的输出格式(ExportUserSelTmpParam.OutPutType)，值同ExportParam的导出类型
    /// </summary>
    public enum DataOutputTypeEnum
    {
        EXCEL = ExportParam.EXPORT_EXCEL,
        MATLAB = ExportParam.EXPORT_MATLAB,
        TXT = ExportParam.EXPORT_TXT,
        WORD = ExportParam.EXPORT_WORD,
    }

    /// <summary>
    /// 报告出图时发给视图的命令号
    /// </summary>
    public enum CMD
    {
        DATACONSTRAIN = OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN,
        XAXISTYPE = OPERATE_ID.OPERATE_XCALTYPE_CHANGE,
        MAGNIFYLINE = OPERATE_ID.OPERATE_SCALE_CHANGE,
    }

    public enum DisplayOperateId
    {
        INITIALIZE_CHAT = OPERATE_ID.OPERATE_VIEW_RESIZE,
        ADD_LINE_SETCONTROLLER = OPERATE_ID.OPERATE_ADDL_MORE_LINE,
    }

    public enum COMMON_DISPLAY_OPERATEID
    {
        QUERY_ARABAIA_CUTLINES = QUERY_ID.OPERATE_QUERY_XMAXMIN,
        DRAW_LINE_BY_XYDATA = QUERY_ID.OPERATE_QUERY_PELS,
    }
}
