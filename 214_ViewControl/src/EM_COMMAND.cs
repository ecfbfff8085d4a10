using Display;

namespace ViewControl
{
    /// <summary>
    /// Command numbers the measure views send to their signal charts; the same numbers
    /// MeasureWrestShake sends (109 cursor type, 178 with false).
    /// </summary>
    public static class EM_COMMAND
    {
        public const int SETCUSORTYPE = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE;
        public const int PANELSCROLLCONTENT = OPERATE_ID.OPERATE_SHOW_YELLOWLINE;
    }
}
