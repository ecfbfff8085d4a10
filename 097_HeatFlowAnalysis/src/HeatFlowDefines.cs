// Command, query, group, algorithm, signal-type and text numbers that the heat-flow views send. The group, algorithm
// and signal types are AnalysisMath's and AnalysisInterface's; the others no file records: they are chosen
// (commands and queries 9701-9729, text ids 62682-62686) and marked so.
namespace HeatFlowAnalysis
{
    /// <summary>热流视图向图表发的查询/命令号(选定，无文件记载)</summary>
    static class QUERYCOMMAND
    {
        public const int COMMAND_ALLCOORDSAMELEVEL = 9701;
        public const int COMMAND_CHATEXECUTECMDIMMEDIATELY = 9702;
        public const int COMMAND_CHATUNFREEZECALLDOCMD = 9703;
        public const int COMMAND_CURRENTPOSTION = 9704;
        public const int COMMAND_DELALLGRAPH = 9705;
        public const int COMMAND_GETCHARTALLCOORDCONSTRAINT2 = 9706;
        public const int COMMAND_GETCURSORSDATA = 9707;
        public const int COMMAND_GETGRAPHICKSPERSECOND = 9708;
        public const int COMMAND_GETISALLCOORDSAMELEVEL = 9709;
        public const int COMMAND_GETSCALETYPE = 9710;
        public const int COMMAND_GETSELCHANRELCOORD2HAXIS = 9711;
        public const int COMMAND_GETSELSIGNALINFO = 9712;
        public const int COMMAND_GETSINGALSCURSORTPYE = 9713;
        public const int COMMAND_GETSPLITDISPLAYSTATUS = 9714;
        public const int COMMAND_PICTURECOL = 9715;
        public const int COMMAND_SELSIGNALINFO = 9716;
        public const int COMMAND_SETCURSORTYPE = 9717;
        public const int COMMAND_SETSCALETYPE = 9718;
        public const int COMMAND_SETSPLITDISPLAYSTATUS = 9719;
        public const int COMMAND_SHOWSERIESINFO = 9720;
        public const int COMMAND_XDOTLENGTH = 9721;
        public const int COMMAND_YDOTLENGTH = 9722;
        public const int FXCOMMAND_GRAPHDIGCOUNT = 9723;
        public const int FXCOMMAND_ISRELTIMEAXIS = 9724;
        public const int GET_SIGNAL_LINESTATUS = 9725;
    }

    /// <summary>图表命令号(选定，无文件记载)</summary>
    static class COMMAND
    {
        public const int COMMAND_GETORIGINALDATA = 9726;
        public const int COMMAND_KEEPCOORDINATESCOLORCHANGED = 9727;
    }

    static class CMD_0
    {
        public const int CLEAR_CURRENT_SELECT_SIGNAL = 9728; // chosen: no file records it
    }

    static class CMD_QUERY
    {
        public const int GET_CURSOR_INFO = 9729; // chosen: no file records it
    }

    /// <summary>热流分析的算法组与算法号：AnalysisMath 的 GROUP_TYPE.HEATFLOW_GROUP 与 ALGORITHM_TYPE.HEATFLOW_ALGORITHM</summary>
    static class GROUPTYPE
    {
        public const int ALGORITHM_GROUP = 16;
    }

    static class ALGORITHMID
    {
        public const int ALGORITHMID_HeatFlow = 16;
    }

    /// <summary>热流信号与二次仪表(外部通道)信号的类型号，同 CursorInfoManage 所比较的 58 与 74</summary>
    static class IMAGESIGNALTYPE
    {
        public const int Heat = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_HEATFLOW;
    }

    static class HeatFlowSignalType
    {
        public const int SEC2AMP = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_OUTDATA;
    }

    /// <summary>表格列头的文本ID(选定，无文件记载)</summary>
    static class TextResID
    {
        public const int IDS_WpfDataInfo_ChnName = 62682;
        public const int IDS_WpfDataInfo_Description = 62683;
        public const int IDS_WpfDataInfo_AvgValue = 62684;
        public const int IDS_WpfDataInfo_VirValue = 62685;
        public const int IDS_WpfDataInfo_CalValue = 62686;
    }
}
