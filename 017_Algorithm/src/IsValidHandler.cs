namespace Algorithm
{
    /// <summary>
    /// 信号是否有效
    /// </summary>
    /// <param name="signal">Signal</param>
    /// <returns>true：有效；false：无效</returns>
    public delegate bool IsValidHandler(Signal signal);
}
