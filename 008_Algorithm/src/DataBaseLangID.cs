namespace Algorithm
{
    /// <summary>
    /// 发送模块提示的文本编号(选定，源码未记录)
    /// </summary>
    public enum DataBaseLangID
    {
        CreateThreadFaile = 30101,  //创建发送线程失败
    }
}
