namespace Algorithm
{
    /// <summary>
    /// 冲击波形类型(半正弦、后峰锯齿、梯形、前峰锯齿)，按整数存盘
    /// </summary>
    public enum StockWaveType
    {
        HalfSinPluse = 0,
        BeheadPluse = 1,
        TrapeziaPluse = 2,
        FowardPluse = 3
    }
}
