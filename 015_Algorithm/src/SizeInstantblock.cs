namespace Algorithm
{
    /// <summary>
    /// 瞬时块大小
    /// </summary>
    public enum SizeInstantblock
    {
        INSTANTBLOCK_1024 = 1024,
    }
}
