namespace ViewControl
{
    /// <summary>
    /// 统计报表界面文字在 language.xml 中的编号（MultiLanguage.GetText 的参数）。
    /// 树中没有文件记载这些编号的值：以下数值为选定值（取本插件文本段 375x 之后未用的号）。
    /// </summary>
    public static class LanguageType
    {
        public enum GetIndex
        {
            IDCHART_DATA_CALCULATE_NOW = 3770,      //正在计算数据
            IDMENU_ACTION_STAT_MINGYI,              //名义
            IDMENU_ACTION_STAT_SPLEVEL,             //速度等级
            IDMENU_ACTION_STAT_R_MINGYI,            //名义(行)
            IDMENU_ACTION_STAT_F_CI,                //频次
        }
    }

    /// <summary>
    /// 统计报表图表名称的文本编号(选定值，同上)
    /// </summary>
    public enum eChatName
    {
        ReportData = 3751,
    }

    /// <summary>
    /// 报表所读的信号类型：平稳性(加速度)信号是AnalysisStable的StableSignal(类型70)，
    /// 其速度源是GPS速度或脉冲信号(AnalysisStable取速度源的两种类型)
    /// </summary>
    public enum CalculateType
    {
        S_STABLE_SPEED = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_RAILWAY_RUN,
        ORIGIN_FLIGHT_SPEED = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_GPS,
        ORIGIN_UAV_XVELOCITY = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_PULSE,
    }
}

namespace Common
{
    /// <summary>
    /// 报表控件发给本插件图表(StatTableChat.ReceiveOperateID)的命令号：7 为一批信号(Dictionary, bool)
    /// </summary>
    public enum eChat_Cmd
    {
        ReportData_UpData = Display.OPERATE_ID.OPERATE_PROCESS_MORELINE,
    }
}

namespace Display
{
    /// <summary>
    /// 报表控件向本插件图表(StatTableChat.Query)查询的编号：0 为选中的信号
    /// </summary>
    public enum eQueryType
    {
        SelectLine = QUERY_ID.OPERATE_QUERY_SIGNAL,
    }
}
