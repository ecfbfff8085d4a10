namespace Algorithm
{
    /// <summary>
    /// 概率密度信号属性
    /// </summary>
    public class DensityAttri : SignalAttri
    {
        /// <summary>概率密度算法参数</summary>
        public DensityAlgParam m_DensityAlgParam = new DensityAlgParam();

        public override SignalAttri Clone()
        {
            DensityAttri attri = (DensityAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_DensityAlgParam != null)
                attri.m_DensityAlgParam = m_DensityAlgParam.Clone();
            return attri;
        }
    }
}
