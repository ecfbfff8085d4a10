// Names that the vessel-data module's files use and no file of the tree holds; written from their callers.
using Display;

namespace MilaRix
{
    /// <summary>
    /// Text ids of the module's messages, table headers and report captions (language.xml). Texts the
    /// stress-compensation module (190) already holds keep its ids (62467-62479); the rest are 62535-62542.
    /// </summary>
    public enum MultiLanguageEnum
    {
        MLE_StrayVibManager_ThresholdHint = 62467,   //先输入阈值
        MLE_FoundOtherResult = 62468,                //已有结果，是否重新计算
        MLE_StrayVibManager_Analysing = 62469,       //正在计算{0}
        MLE_ID = 62470,
        MLE_ChannelNumber = 62471,
        MLE_VesselNumber = 62472,
        MLE_LoadingPointNumber = 62474,
        MLE_File_CannotOpenFile = 62475,
        MLE_File_ImportPointNameSuccess = 62476,
        MLE_File_ImportPointNameFailure = 62477,
        MLE_Export_ExportExcel = 62478,
        MLE_Hint = 62479,
        MLE_Export_ExportChart = 62535,
        MLE_FreqChart = 62536,
        MLE_PleaseWait = 62537,
        MLE_Project_LoadLastLayout = 62538,
        MLE_Statistics_StrayVib = 62539,
        MLE_StrayVibManager_AmpHint = 62540,
        MLE_StrayVibManager_AnalysingChart = 62541,
        MLE_TimeChart = 62542,
    }

    /// <summary>
    /// The chart commands ChartHelper sends to a preview chart (Chat.SendCmd): the operate ids the charts answer
    /// </summary>
    public enum eChartCommandType
    {
        eCCT_sXCoordinateMinMaxValue = OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN,
        eCCT_bYellowLineVisible = OPERATE_ID.OPERATE_SHOW_YELLOWLINE,
        eCCT_sXType = OPERATE_ID.OPERATE_XTYPE_CHANGE,
        eCCT_IsDisplayLengend = OPERATE_ID.OPERATE_SHOW_LEGEND,
        eCCT_eScaleType = OPERATE_ID.OPERATE_SCALE_CHANGE,
        eCCT_StatInfo = OPERATE_ID.OPERATE_DRAW_STAT_CHANGE,
    }

    /// <summary>
    /// The statistics a chart shows (wParam of eCCT_StatInfo): of the selected line, and at the yellow cursor.
    /// No file records the numbers: chosen values.
    /// </summary>
    public enum eStatInfoType
    {
        eSIT_SelectLine = 0,
        eSIT_Yellow = 1,
    }

    /// <summary>
    /// The report file kinds of the save dialog's filter (SaveFileDialog.FilterIndex, from 1): Excel first,
    /// then Word. Chosen order (the filter text 33482 is in no language file).
    /// </summary>
    public enum FileType
    {
        TYPE_EXCEL = 1,
        TYPE_WORD = 2,
    }
}
