namespace Project
{
    /// <summary>
    /// 工程模块用到的全局常量
    /// </summary>
    internal static class Global
    {
        // 1 GB 的字节数。No file records the value; chosen as 1024^3, ulong since CheckDiskIsEnough
        // divides a ulong byte count by it.
        public const ulong ONE_GB = 1024UL * 1024UL * 1024UL;
    }
}
