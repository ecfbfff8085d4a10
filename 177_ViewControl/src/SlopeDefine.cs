using Display;

namespace ViewControl
{
    /// <summary>
    /// 斜率图使用的命令号，取OPERATE_ID中同义项的值
    /// </summary>
    public enum EChatOpID
    {
        /// <summary>
        /// 建图并刷新：m_wParam为绘图区域(同其它视图在建图后发的0号命令)
        /// </summary>
        CreateRefreshChart = OPERATE_ID.OPERATE_VIEW_RESIZE,
    }

    /// <summary>
    /// 选中曲线时的加线/删线
    /// </summary>
    public enum CmdCreateModule
    {
        ADDANALYSISLINEINFO = OPERATE_ID.OPERATE_ADD_LINE,
        DELANALYSISLINEINFO = OPERATE_ID.OPERATE_DELETE_LINE,
    }

    public enum CmdSlopeStyle
    {
        /// <summary>
        /// 光标类型：m_wParam为CURSOR_TYPE的值(同光标菜单发的号)
        /// </summary>
        CURSORTYPE = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE,
    }

    public enum CmdGlobalSet
    {
        /// <summary>
        /// 背景图(047参数面板所用的197号)
        /// </summary>
        DRAWBACKIMAGE = OPERATE_ID.OPERATE_SAVE,
    }

    /// <summary>
    /// 斜率图光标菜单的子项：无光标、单光标、双光标(10300加CURSOR_TYPE的值)
    /// </summary>
    public static class SlopeCursor
    {
        public const string CURSOR_TYPE = "10300,10301,10302";
    }

    public static class ViewBuilder
    {
        public static class CreateViewControlModule
        {
            /// <summary>
            /// 斜率图光标菜单的标题文字号(同其它视图的光标菜单10003)
            /// </summary>
            public static class COMMON_SLOPE
            {
                public const int ID = 10003;
            }
        }
    }
}
