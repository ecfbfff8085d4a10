namespace Algorithm
{
    /// <summary>
    /// 分析块大小
    /// </summary>
    public enum Block_Size
    {
        Block_Size_1024 = 1024,
    }
}
