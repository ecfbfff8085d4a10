// No part of the tree holds ACEnum, the chart command numbers this part sends through ExtFun.SendCmd. Each name
// takes the value of its OPERATE_ID synonym; the ones the chart has no handling for take unused numbers of
// OPERATE_ID's 90-99 band (the chart then answers false), as 115's ChatDefine does.
namespace Algorithm
{
    using Display;

    public static class ACEnum
    {
        public const int CHAT_CLEAR_ALL_LINE = OPERATE_ID.OPERATE_DEL_ALLLINE;
        public const int CHAT_SET_CURSOR_IN_ONLINE_SHOW = OPERATE_ID.OPERATE_SHOW_CURSORVALUE;
        public const int CHAT_SET_DEFDISPLAY = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE;
        public const int CHAT_SET_COORD_UNIT = OPERATE_ID.OPERATE_CHANGE_XUNIT;
        public const int CHAT_SET_CURSOR_DRAGGING = 93;
        public const int CHAT_DEFDISPLAY_VERTICALLINE = 94;
        public const int CHAT_FINISH_MAIN_TO_ASSOC_ALL = 95;
    }
}
