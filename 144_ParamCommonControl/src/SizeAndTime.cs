namespace ParamCommonControl
{
    /// <summary>
    /// Holds a size estimate together with a time estimate.
    /// </summary>
    internal struct SizeAndTime
    {
        /// <summary>
        /// 预估文件个数
        /// </summary>
        public long m_FileSize;
        /// <summary>
        /// 预估时间
        /// </summary>
        public float m_RebackTime;
    }

    /// <summary>
    /// 采样类型
    /// </summary>
    internal enum RateType
    {
        /// <summary>
        /// Milliseconds.
        /// </summary>
        Ms,
        /// <summary>
        /// Seconds.
        /// </summary>
        S,
    }
}
