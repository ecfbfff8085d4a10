namespace Algorithm
{
    /// <summary>
    /// 非稳态谐波信号属性
    /// </summary>
    public class DistortionAttri : SignalAttri
    {
        /// <summary>非稳态谐波算法参数</summary>
        public DistortionParam m_param = new DistortionParam();

        public override SignalAttri Clone()
        {
            DistortionAttri attri = (DistortionAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_param != null)
                attri.m_param = m_param.Clone();
            return attri;
        }
    }
}
