namespace ViewControl
{
    /// <summary>
    /// 稳定性表格图收发的命令号，取宿主所发命令(OPERATE_ID/QUERY_ID)中同义项的值：
    /// 基础控件按(信号, 试验序号)发来增删线；参数面板按500改小数位数
    /// </summary>
    public enum OperateCmd
    {
        VIEW_GETCHECKSIGNALS = Display.QUERY_ID.OPERATE_QUERY_SIGNAL,
        ADD_ONLINESIGNAL = Display.OPERATE_ID.OPERATE_ADD_LINE,
        DEL_ONLINESIGNAL = Display.OPERATE_ID.OPERATE_DELETE_LINE,
        VIEW_CHANNELDIGITCHANGE = Display.OPERATE_ID.OPERATE_TABLE_DIGITES_CHANGE,
        VIEW_DELETEALLCHANNEL = Display.OPERATE_ID.OPERATE_DEL_ALLLINE,
    }
}

namespace Meter
{
    /// <summary>
    /// 表格所找的信号类型：计算得到的加速度(平稳性)信号是AnalysisStable的StableSignal(类型70)，
    /// 其超级采样的父信号是时域采样信号
    /// </summary>
    public enum SIGNAL_DEFINE
    {
        SIGNAL_SUPER_SAMPLE = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TIME,
        SIGNAL_ACCELERATION_COMPUTED = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_RAILWAY_RUN,
    }
}
