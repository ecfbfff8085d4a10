// Names that DataView and ModifyWindow use and no file of the tree holds; written from their callers.
namespace MilaRix
{
    /// <summary>
    /// Text ids of the stress-compensation module's messages and table headers (language.xml 62466-62478, chosen).
    /// </summary>
    static class ResIDStress
    {
        public const int StressCom_ToBeSaved = 62466;
        public const int StressCom_YuIsNull = 62467;
        public const int StressCom_ContainCalResult = 62468;
        public const int StressCom_CalItemName = 62469;
        public const int StressCom_Serial = 62470;
        public const int StressCom_ChannelNumber = 62471;
        public const int StressCom_VesselNumber = 62472;
        public const int StressCom_ChangeOrder = 62473;
        public const int StressCom_LoadVesselNumber = 62474;
        public const int StressCom_ExcelOpenFileFalse = 62475;
        public const int StressCom_LoadVesselNumberSucess = 62476;
        public const int StressCom_LoadVesselNumberFalse = 62477;
        public const int StressCom_SaveExcel = 62478;
    }

    /// <summary>
    /// Text ids shared by the modules' messages (language.xml 62479, chosen).
    /// </summary>
    static class ResIDBase
    {
        public const int Attention = 62479;
    }
}

namespace Display
{
    /// <summary>
    /// The chart information ids the stress-compensation views use: the chart command that sets the shown time
    /// range (BaseLineController's command 190: start time, screen time) and the signal type of the
    /// stress-composition result that the module gathers from each run (AnalysisMath's second-level signal).
    /// </summary>
    enum CHART_INFOR
    {
        CI_TIMELINE_VIEW_LINE_MOVE = 190,
        CI_HORB_EA_VALUE = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_STRESSCOM_SECOND,
    }
}
