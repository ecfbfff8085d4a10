namespace ViewControl
{
    /// <summary>
    /// 表格统计列：平均值、最大值、判定，依次排在第 8、9、10 列
    /// </summary>
    public enum StatEnum
    {
        Ave = 0,
        Max = 1,
        PanDing = 2
    }
}
