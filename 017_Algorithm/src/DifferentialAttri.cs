namespace Algorithm
{
    /// <summary>
    /// 微分信号属性
    /// </summary>
    public class DifferentialAttri : SignalAttri
    {
        /// <summary>微分算法参数</summary>
        public DifferentialAlgParam m_DiffAlgParam = new DifferentialAlgParam();

        public override SignalAttri Clone()
        {
            DifferentialAttri attri = (DifferentialAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_DiffAlgParam != null)
                attri.m_DiffAlgParam = m_DiffAlgParam.Clone();
            return attri;
        }
    }
}
