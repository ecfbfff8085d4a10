namespace MilaRix
{
    using Display;

    /// <summary>
    /// 曲线/表格控件命令号：映射到显示部件处理同一件事的 OPERATE_ID。
    /// Where no OPERATE_ID exists the number is chosen here (marked); the chart then answers false.
    /// </summary>
    public static class CMD_TYPE
    {
        public const int AddLine = OPERATE_ID.OPERATE_ADD_LINE;
        public const int ClearAll = OPERATE_ID.OPERATE_DEL_ALLLINE;
        public const int CalXType = OPERATE_ID.OPERATE_XCALTYPE_CHANGE;
        public const int CursorType = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE;
        public const int IsShowLegend = OPERATE_ID.OPERATE_SHOW_LEGEND;
        public const int IsShowTableSpeSig = 900;   // chosen number: no OPERATE_ID for it
        public const int LabelPointWidth = 901;     // chosen number: no OPERATE_ID for it
        public const int LabelPointHeight = 902;    // chosen number: no OPERATE_ID for it
        public const int IsLockCursor = 903;        // chosen number: no OPERATE_ID for it
    }

    /// <summary>
    /// 年月/年月日时间通道的测量类型 (compared with Signal.GetMeasureType()).
    /// Values chosen here (no file records them), above Channel's MEASURE_TYPE numbers.
    /// </summary>
    public static class MeasureType
    {
        public const int mtTimeYearMonth = 240;     // chosen number
        public const int mtTimeYearMonthDay = 241;  // chosen number
    }

    /// <summary>
    /// 刹车/PB相对时刻通道的测量类型. Values chosen here (no file records them).
    /// </summary>
    public enum MeaType : short
    {
        MeaType_Brake = 242,        // chosen number
        MeaType_PBRelAct = 243,     // chosen number
    }

    /// <summary>
    /// 导出文本用到的语言文字号 (config/&lt;language&gt;/language.xml); ids chosen in 62900-62929.
    /// </summary>
    public enum LangIndex
    {
        Transform = 62900,      // chosen text id
        RelativeTime = 62901,   // chosen text id
        AbsoluteTime = 62902,   // chosen text id
    }
}
