namespace Algorithm
{
    /// <summary>
    /// 全局常量开关
    /// </summary>
    public static class SSDHConstValue
    {
        /// <summary>
        /// 为true时离线(非在线)状态下算法不计算
        /// </summary>
        public static bool bObdeVio_ONLY_UIR = false;
    }
}
