namespace Algorithm
{
    /// <summary>
    /// 叠加功能类
    /// </summary>
    public class Average
    {
        /// <summary>
        ///指数叠加系数
        /// </summary>
        protected float m_expValue;
        /// <summary>
        /// 所使用的叠加方法
        /// </summary>
        protected AVERAGE_TYPE m_nAverageType;
        /// <summary>
        /// 单次叠加数据点数
        /// </summary>
        protected int m_nDataCount;
        /// <summary>
        /// 保存叠加后的数据
        /// </summary>
        protected float[] m_aReAverageData;
        /// <summary>
        /// 已经叠加的次数
        /// </summary>
        protected int m_nAverageCountFinsihed;
        /// <summary>
        /// 设置总共需要叠加的次数，如果已经达到该次数，叠加过程会自动暂停，直到重新设置了叠加次数，或是开始了新的一次叠加。
        /// </summary>
        protected int m_nMaxAverageTimes;
        /// <summary>
        /// 实虚
        /// </summary>
        protected bool m_bAmpPha;
        /// <summary>
        /// 设置指数叠加系数（一般设为2）
        /// </summary>
        /// <param name="_expvalue"></param>
        public void SetExpValue(float _expvalue)
        {
            // No range check is made on the factor.
            m_expValue = _expvalue;
        }
        /// <summary>
        /// 获取当前叠加次数
        /// </summary>
        /// <returns>叠加次数</returns>
        public int GetAverageCount()
        {
            return m_nAverageCountFinsihed;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public Average()
        {
            // Default exponential averaging factor is 2; the other fields keep their default
            // values until set elsewhere.
            m_expValue = 2.0F;
        }

    }
}
