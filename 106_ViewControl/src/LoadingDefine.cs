using Display;

namespace ViewControl
{
    /// <summary>
    /// LoadingChat收发的命令号/查询号。查信号列表与增删信号用宿主的号(LoadingControl增信号发3、删信号发4)；
    /// 多信号增删用OPERATE_PROCESS_MORELINE(与Bar图收Dictionary&lt;Signal,string&gt;的号相同)。
    /// </summary>
    public static class CommandID
    {
        public const int IDQ_GETDATE = QUERY_ID.OPERATE_QUERY_SIGNAL;
        public const int IDQ_GETLOADING = (int)DrawCmd.DhZyjcQueryLoading;
        public const int IDC_USERCHANGEDSIGNAL = (int)DrawCmd.DhZyjcChangeLoadingColumn;
        public const int IDC_REMOVE_SAMPLE_MONITOR = OPERATE_ID.OPERATE_ADD_LINE;
        public const int IDC_LAY_SAMPLE_MONITOR = OPERATE_ID.OPERATE_DELETE_LINE;
        public const int IDC_CHANGE_SIGNALS = (int)CmdTypes.CMD_SELECTSIGNALTRENDINFOSAMPLE;
    }

    /// <summary>
    /// LoadingView与LoadingChat之间的命令号。只在本插件内收发，值没有文件记载，为选定值(避开宿主所用的号)。
    /// 改列数只带一个int，与LoadingChat中收int的IDC_USERCHANGEDSIGNAL为同一命令。
    /// </summary>
    public enum DrawCmd
    {
        DhZyjcQueryLoading = 5001,
        DhZyjcChangeLoadingColumn = 5002,
    }

    /// <summary>
    /// LoadingControl发给LoadingChat的多信号命令(Dictionary&lt;Signal,string&gt;, 是否添加)
    /// </summary>
    public enum CmdTypes
    {
        CMD_SELECTSIGNALTRENDINFOSAMPLE = OPERATE_ID.OPERATE_PROCESS_MORELINE,
    }

    /// <summary>
    /// 数据表表头的文本编号。值没有文件记载，为选定值(取LoadingChat文本段32101~32167中未用的号)。
    /// </summary>
    public enum DHLangRs
    {
        LoadingChat_SignalHeader = 32144,
        LoadingChat_ZeroHeader = 32145,
        LoadingChat_DataHeader = 32146,
    }
}
