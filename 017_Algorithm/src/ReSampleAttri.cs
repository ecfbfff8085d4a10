namespace Algorithm
{
    /// <summary>
    /// 重采样信号属性
    /// </summary>
    public class ReSampleAttri : SignalAttri
    {
        /// <summary>重采样算法参数</summary>
        public ReSampleParam m_ReSampleParam = new ReSampleParam();

        public override SignalAttri Clone()
        {
            ReSampleAttri attri = (ReSampleAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_ReSampleParam != null)
                attri.m_ReSampleParam = m_ReSampleParam.Clone();
            return attri;
        }
    }
}
