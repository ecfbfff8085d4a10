using Display;

namespace ViewControl
{
    /// <summary>
    /// 表下方曲线图(CommonPreview)的命令号：同一处 185 StaticStatusChat 发 109(光标类型)与 178(黄线显示)
    /// </summary>
    public enum enumCallBackID
    {
        iID_SET_CURSOR_LINE_TYPE = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE,
        iID_SET_ADD_STAT_VALUE = OPERATE_ID.OPERATE_SHOW_YELLOWLINE,
    }

    /// <summary>
    /// 本件用到的文字号：62471 为已有的 "Channel"；62743-62745 为选定(无文件记载)
    /// </summary>
    public enum MultiLanguageRes
    {
        TIME_PLOT_XML_Channel = 62471,
        TIME_PLOT_XML_Unit = 62743,
        CMN_hour = 62744,
        CMN_RecAndDisp = 62745,
    }
}
