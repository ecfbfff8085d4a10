// Names the exporters of ExportDatas use and no file holds. The result codes carry the values that
// DataExport.ShowTip reads (DATA_EXPORT_SUCCESS 0, FAILED 1, NULL 2, CANCELED 4, TOO_BIG 10); the format
// codes are ExportParam's; the text ids are those ExportData (082) uses for the same texts.
namespace ExportDatas
{
    using Algorithm;

    /// <summary>导出格式(ExportParam.OutputType)</summary>
    enum SirFileDate
    {
        ExcelDataType = ExportParam.EXPORT_EXCEL,
        MatLabDataType = ExportParam.EXPORT_MATLAB,
        TextDataType = ExportParam.EXPORT_TXT,
        UFFDataType = ExportParam.EXPORT_UFF,
        WordDataType = ExportParam.EXPORT_WORD,
        PictureDataType = ExportParam.EXPORT_BMP,
        OtherDataType = ExportParam.CYTETRO,
        AccessDataType = ExportParam.EXPORT_ACCESS,
        ReportDataType = ExportParam.REPORT,
        AreaDataType = ExportParam.AREA,
        WavDataType = ExportParam.EXPORT_WAV,
        Ascii2DataType = ExportParam.EXPORT_ASC,
    }

    /// <summary>导出格式的又一组名称</summary>
    enum FileSaveType
    {
        TYPE_EXCEL = ExportParam.EXPORT_EXCEL,
        TYPE_MAT = ExportParam.EXPORT_MATLAB,
        TYPE_UFF = ExportParam.EXPORT_UFF,
        TYPE_WORD = ExportParam.EXPORT_WORD,
        TYPE_REPORT_WORD = ExportParam.REPORT,
        TYPE_DOT = ExportParam.AREA,
    }

    enum ErrorCode
    {
        SUCCEED = 0,
        USER_CANCEL = 4,
        WRITE_ROW_MAX = 10,
    }

    enum OperationResult
    {
        OK = 0,
        CANCELED = 4,
        DATA_TOO_BIG = 10,
    }

    enum ExportMessage
    {
        Success = 0,
        ExceptionError = 1,
        SignalIsNull = 2,
        UserCancel = 4,
    }

    enum EXPORTRESUTL
    {
        INTERNALERROR = 1,
    }

    /// <summary>UFF58 的纵坐标数据类型(2单精度实数，4双精度实数)</summary>
    enum eUFOrdinateDataType
    {
        FLOAT = 2,
        DOUBLE = 4,
    }

    /// <summary>时间通道的测量类型：其数据为时间值</summary>
    enum DATATYPE
    {
        TIMEANALOG = 56,
        TIMEDIGITAL = 57,
    }

    /// <summary>导出用到的文本ID</summary>
    enum TEXTID
    {
        SIGNAL = 4070,
        RELATIVETIME = 4037,
        STARTTIME = 4039,
        GPSTIME = 4105,
        JISUANBIAOZHUNCHA = 4112,
        JISUANPIANFENGDU = 4113,
    }

    enum LanguageID
    {
        IDC_EXPORT_OUT = 4109,
        IDS_STRING6002 = 4086,
    }

    static class IDS
    {
        public const int IDS_DataSn = 16049;
        public const int IDS_AccessValue = 4068;
        public const int IDS_ChouDianAve = 4080;
        public const int IDS_RxTime = 186;
        public const int IDS_SpaceTime = 187;
        public const int IDS_Exporting = 4086;
        public const int IDS_ExportSplit = 4069;
    }

    /// <summary>图表命令(同ExportData的WordExport所发的编号)</summary>
    enum CHART_METHOD_CMD
    {
        SET_SCREEN_SHOT = 111,
        IS_BIND_QUERY_COMPLETED = 178,
    }

    /// <summary>按文字编号取 language.xml 的文本</summary>
    static class CollectDataUtil
    {
        public static string GetValue(string key)
        {
            return ObdeVio.MultiLanguage.GetText(key);
        }
    }
}

namespace Algorithm
{
    enum ExportResult
    {
        ER_OK = 0,
        ER_UnKow = 1,
        ER_NoData = 2,
        ER_Cancel = 4,
        ER_FileSizeExceedLimit = 10,
    }
}

namespace ObdeVio
{
    static class eLanguageID
    {
        public const int DATAEXPORT_PATH = 4048;
        public const int EXPORTWAV_NAME = 4071;
        public const int EXPORTWAV_PROPERTY = 4076;
        public const int EXPORTWAVFORMAT = 4117;
        public const int EXPORT_UFFDESCRIPTION = 62680; // chosen: no file records this text id
    }
}

namespace ExportDatas
{
    /// <summary>UFF 导出按信号类型选纵坐标数据类型的两种信号；编号为选定，无文件记载</summary>
    enum eSignalType
    {
        SIG_PATH = 933,       // chosen: no file records this signal type
        SIG_CAVITOAXIS = 934, // chosen: no file records this signal type
    }
}
