// 实验图所用、树中无别处持有的编号组(从调用处写出，只含调用到的成员)
namespace ViewControl
{
    /// <summary>
    /// 图形命令：数据域自动扫描开关。图形(075 OPERATE_ID)无此命令，取OPERATE_ID之外的选定值，图形不处理时不起作用
    /// </summary>
    public enum Chat_ENUM
    {
        CHAT_DATA_DOMAIN_AUTO_SCAN_ENABLE = 8101,
    }

    /// <summary>
    /// 分析组的运算类型：统计(应变花)组即017 YBHGroup的组类型3
    /// </summary>
    public enum OperationType
    {
        Statistic = 3,
    }
}
