using Display;

namespace ModalAnalysis
{
    /// <summary>
    /// Command and query numbers the modal chart controls send to their chart (Chat): each name takes the value of
    /// its synonym in OPERATE_ID/QUERY_ID, as ModalControl's CHAT_CMD does. Those the chart has no handler for take
    /// the unused OPERATE_ID numbers 93-95 (chosen, no file records them; the chart answers false).
    /// </summary>
    public enum MODULE_INVOKE
    {
        MV_DEL_MOVELLINE = OPERATE_ID.OPERATE_DEL_ALLLINE,
        MV_SUPPORT_MULTILINE = OPERATE_ID.OPERATE_ADDL_MORE_LINE,           // wParam: List<AddLineInfo>
        MV_SET_XAXIS_LABEL = OPERATE_ID.OPERATE_CHANGE_XUNIT,
        MV_SET_XAXIS_COORD_TYPE = OPERATE_ID.OPERATE_XSCALE_CHANGE,
        MV_SET_YAXIS_COORD_TYPE = OPERATE_ID.OPERATE_YCALTYPE_CHANGE,      // wParam: the Y calculation type
        MV_SET_LINEAR_COORD_TYPE = OPERATE_ID.OPERATE_YTYPE_CHANGE,        // 0 linear, 1 logarithmic, 2 dB
        MV_SWITCH_CURSOR_TYPE = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE,
        MV_SET_CURSOR = OPERATE_ID.OPERATE_CHANGE_CURSORVALUE,
        MV_SYNC_CURSOR = OPERATE_ID.OPERATE_CHANGE_CURSORVALUE,
        MV_SET_CURSOR_VALUE_SHOW_STATE = OPERATE_ID.OPERATE_SHOW_CURSORVALUE,
        MV_GET_CURSOR = QUERY_ID.OPERATE_GET_CURSORVALUE,                  // query
        MV_SET_XAXIS_AUTO_CALCULATE = 93,
        MV_AUTO_DRAW_LINE = 94,
        MV_STYLE = 95,
    }
}
