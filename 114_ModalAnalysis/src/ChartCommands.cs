using Display;

namespace Display
{
    /// <summary>
    /// Command and query numbers the stabilisation chart (StabileControl) sends to its chart: each takes its
    /// synonym in OPERATE_ID/QUERY_ID, as ModalControl's UI_COMMAND does; the two the chart has no handler for take
    /// the unused OPERATE_ID numbers 96-97 (chosen, no file records them; the chart answers false).
    /// </summary>
    public static class EnumCommand
    {
        public const int REMOVE_LINE = OPERATE_ID.OPERATE_DEL_ALLLINE;
        public const int SET_LINEs = OPERATE_ID.OPERATE_ADDL_MORE_LINE;       // wParam: List<AddLineInfo>
        public const int SET_X_SCALE_TYPE = OPERATE_ID.OPERATE_XSCALE_CHANGE;
        public const int SET_Y_SCALE_TYPE = OPERATE_ID.OPERATE_SCALE_CHANGE;
        public const int SET_YCOORD_TYPE = OPERATE_ID.OPERATE_YTYPE_CHANGE;   // 0 linear, 1 logarithmic, 2 dB
        public const int GET_IPOS_BY_LOGIC = QUERY_ID.OPERATE_QUERY_PELS;     // query: values -> screen points
        public const int SET_AUTO_UPDATE_COORD = 96;
        public const int SET_AUTO_REST = 97;
    }
}

namespace ModalAnalysis
{
    /// <summary>
    /// Query numbers ModeChat asks its chart, as ModalControl's ModeChat OperateID.
    /// </summary>
    public static class QUERY
    {
        public const int QUERY_PEAKINFO = QUERY_ID.OPERATE_QUERY_CURSORPEAKLIST;        // peaks between two cursors
        public const int QUERY_POSYAXISVALUE = QUERY_ID.OPERATE_QUERT_YVALUEBASEPELSE;  // screen Y -> value
        public const int QUERY_CURSORINFO = QUERY_ID.OPERATE_GET_CURSORVALUE;
    }

    /// <summary>
    /// Text ids of the stabilisation chart's menu: the same texts as FreqBaseControl's axis menu; 4819 is the dB
    /// reference input of ModalControl's FreqBaseControl.
    /// </summary>
    public static class RES
    {
        public const int _LINE_COORD = (int)DHLanguageManager.TextId.P3_LinearAxis;
        public const int _LG_COORD = (int)DHLanguageManager.TextId.P3_LogarithmicAxis;
        public const int _DB_COORD = (int)DHLanguageManager.TextId.P3_DecibelsAxis;
        public const int _R_INPUT_REF_VALUE = (int)DHLanguageManager.TextId.dBReference;
    }

    /// <summary>
    /// Chart style numbers: CT_GRAPH_STYLE8 is style 8 (sent with MODULE_INVOKE.MV_STYLE);
    /// CT_GET_GRAPH_AGENT is only the first number of a query command that is set again before each query.
    /// </summary>
    public enum STYLE_TYPE
    {
        CT_GRAPH_STYLE8 = 8,
        CT_GET_GRAPH_AGENT = QUERY_ID.OPERATE_GET_CURSORVALUE,
    }
}
