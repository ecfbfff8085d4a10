namespace ViewControl
{
    /// <summary>
    /// 新Bar图(NewBarChatView)收发的命令号与查询号。与旧Bar图(BarChatView)及BarView、StatDataType、
    /// AlarmSetup所发的数字相同，按两者一一对应的处理取值。
    /// </summary>
    public enum OperateID
    {
        // 命令与查询共用
        OPERATE_ARRANGE = 0,
        OPERATE_VERTICAL = 1,
        OPERATE_SENDSYNCVIEW = 2,
        OPERATE_ADDSIGNAL = 3,
        OPERATE_DELETESIGNAL = 4,
        OPERATE_ANCHORPOINT = 5,
        OPERATE_SYNCXYCOUNT = 7,
        OPERATE_HORLINE = 106,

        // 查询
        OPERATE_MAXCOORDVALUE = 51,
        OPERATE_ALARMLINE_COLORUP2 = 52,
        OPERATE_ALARMLINE_COLORLOW2 = 53,
        OPERATE_ALARMLINE2 = 54,
        OPERATE_LOWALARMLINE2 = 55,
        OPERATE_ALARMLINE_COLORNOMAL = 56,
        OPERATE_CAP = 57,
        OPERATE_SHOWMAXVALUE = 58,
        OPERATE_SHOWMAXMIN = 59,
        OPERATE_DRAWGRAPH = 60,
        OPERATE_STATISTIC = 61,
        OPERATE_STATTL = 63,
        OPERATE_ALARMLINE1 = 117,
        OPERATE_ALARMLINE_COLORUP1 = 118,
        OPERATE_LOWALARMLINE1 = 119,
        OPERATE_ALARMLINE_COLORLOW1 = 120,

        // 命令
        MSG_802_CTRLCONDITION_MAXMINVALUE = 403,
        MSG_802_CTRLCONDITION_STATISTICS = 405,
        MSG_802_CTRLCONDITION_SHOWMAXMIN = 406,
        MSG_802_CTRLCONDITION_DRAWGRAPH = 407,
        MSG_802_CTRLCONDITION_CAP = 408,
        MSG_802_CTRLCONDITION_SHOWMAXVALUE = 410,
        MSG_802_CTRLCONDITION_STATTIME = 414,
        MSG_802_CTRLCONDITION_ALARMLINE1 = 415,
        MSG_802_CTRLCONDITION_COLORUP1 = 416,
        MSG_802_CTRLCONDITION_ALARMLINE2 = 417,
        MSG_802_CTRLCONDITION_COLORUP2 = 418,
        MSG_802_CTRLCONDITION_COLORNOMAL = 419,
        MSG_802_CTRLCONDITION_LOWALARMLINE2 = 420,
        MSG_802_CTRLCONDITION_COLORLOW2 = 421,
        MSG_802_CTRLCONDITION_LOWALARMLINE1 = 422,
        MSG_802_CTRLCONDITION_COLORLOW1 = 423,
    }

    /// <summary>
    /// 统计类型(StatDataType的下拉序号，命令405/查询61)。1~4与旧Bar图的统计分支相同
    /// (1平均、2最大最小、3有效值、4标准差)；MIN的序号没有文件记载，选定0(旧Bar图对0与1、2同样处理坐标)。
    /// </summary>
    public enum StatType
    {
        MIN = 0,
        AVER = 1,
        MAX = 2,
        RMS = 3,
        SD = 4,
    }

    /// <summary>
    /// NewDrawBarGraph的统计画法，与旧BarChat同序号：0从零线到值(超目标)，2以第二个值为下端(上下限)。
    /// </summary>
    public enum EnumStatType
    {
        ExceedTarget = 0,
        UpDown = 2,
    }
}
