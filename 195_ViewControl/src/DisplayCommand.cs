using Display;

namespace ViewControl
{
    /// <summary>
    /// 3D谱图的命令号(Command.m_OperateID)与查询号(QueryCommand.m_OperateID)，取OPERATE_ID/QUERY_ID中同义项的值；
    /// 值依据发送方：参数面板ThreeDView(197、549~557；查询64~71、81、126)
    /// </summary>
    internal static class DisplayCommand
    {
        //命令
        public const int AddScrollChat = OPERATE_ID.OPERATE_ADD_LINE;
        public const int CloseScrollSignal = OPERATE_ID.OPERATE_DELETE_LINE;
        public const int AnchorPointReDisplay = OPERATE_ID.OPERATE_SET_YELLOWPOS;
        public const int GetXYZAnalysisDataSource = OPERATE_ID.OPERATE_SAVE;
        public const int SetXYZDlgAxisX = OPERATE_ID.OPERATE_3D_XAXIS_TYPE_CHANGE;
        public const int SetXYZDlgAxisType = OPERATE_ID.OPERATE_3D_LINEAR_CHANGE;
        public const int PrepareSample = OPERATE_ID.OPERATE_3D_SPEEDSIGNAL_CHANGE;
        public const int SetXYZAnalysisTime = OPERATE_ID.OPERATE_3D_TIMECHANGE;
        public const int SetChatAxisType = OPERATE_ID.OPERATE_3D_AXISTYPE_CHANGE;
        public const int SetChatSlicing = 554;      //无文件记载，选定值：3D命令段549~557中唯一未用的号
        public const int SetChatDotLen = OPERATE_ID.OPERATE_CHANGE_DOT;
        public const int SetChatRainBow = OPERATE_ID.OPERATE_CHANGE_ZCOLOR;
        public const int SetChatMaxCount = OPERATE_ID.OPERAGE_3D_CHANGELINECOUNT;

        //查询
        public const int QueryChatSignals = QUERY_ID.OPERATE_QUERY_SIGNAL;
        public const int QueryChatMaxCount = QUERY_ID.OPERATE_3D_LINECOUNT;
        public const int QueryChatSpeedSignal = QUERY_ID.OPERATE_QUERY_SPEEDSIGNAL;
        public const int QueryChatTime = QUERY_ID.OPERATE_QUERY_3DTIME;
        public const int QueryChatRainBow = QUERY_ID.OPERATE_QUERY_3DRAINBOW;
        public const int QueryChatZType = QUERY_ID.OPERATE_QUERY_3DLINEAR;
        public const int QueryChatDotLen = QUERY_ID.OPERATE_QUERY_DOT;
        public const int QueryChatSlicing = QUERY_ID.OPERATE_QUERY_SLICE;
        public const int QueryChatAxisStyle = QUERY_ID.OPERATE_QUERY_3D_AXISTYPE;
        public const int XYZ_ACSTMatrix = QUERY_ID.OPERATE_QUERY_SIGNAL_TYPE;   //是否声学矩阵(可加背景图)
        public const int QueryChatXAxisType = QUERY_ID.OPERATE_3D_XAXIS_TYPE_CHANGE;
    }
}
