namespace Algorithm
{
    /// <summary>
    /// 辅助定义
    /// </summary>
    public static class ExFunction
    {
        /// <summary>
        /// Interlocked.CompareExchange(ref v, 1, 0)用的锁状态：0未锁，1已锁
        /// </summary>
        public enum SycnLock
        {
            unLocked = 0,
            Locked = 1,
        }
    }
}
