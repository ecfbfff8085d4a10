namespace Algorithm
{
    /// <summary>
    /// 计算总值
    /// </summary>
    public class TotalValue
    {
        /// <summary>
        /// 窗类型
        /// </summary>
        public int m_nWinType;

        /// <summary>
        /// 计算总值
        /// </summary>
        /// <param name="lstData">数据</param>
        /// <returns>总值</returns>
        public virtual float Cal(int nStart, int nEnd, float[] lstData)
        {
            // The base class always returns 0; CreateModule uses it for unlisted spectrum types.
            return 0;
        }
    }
}
