namespace ViewControl
{
    /// <summary>
    /// 材料视图自有的命令号。没有文件记载其值，也无发送方，取值自选：
    /// 命令取OPERATE_ID未用的60-99段，查询取QUERY_ID之后未用的值
    /// </summary>
    internal enum MaterialOperate
    {
        eEndSingleTestData = 66,
        eDrawMoreUnder = 144,
    }
}
