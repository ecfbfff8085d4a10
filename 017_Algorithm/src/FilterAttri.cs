namespace Algorithm
{
    /// <summary>
    /// 滤波信号属性
    /// </summary>
    public class FilterAttri : SignalAttri
    {
        /// <summary>设计方法</summary>
        public int m_nDesignType;
        /// <summary>滤波方式</summary>
        public int m_nFilterMode;
        /// <summary>滤波类型</summary>
        public int m_nFilterType;
    }
}
