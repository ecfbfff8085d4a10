namespace Algorithm
{
    /// <summary>
    /// 峰值信号属性
    /// </summary>
    public class PeakValueAttri : SignalAttri
    {
        /// <summary>FFT算法参数</summary>
        public FFTAlgParam m_FFTAlgParam = new FFTAlgParam();
        /// <summary>峰值算法参数</summary>
        public PeakValueParam m_Param = new PeakValueParam();

        public override SignalAttri Clone()
        {
            PeakValueAttri attri = (PeakValueAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_FFTAlgParam != null)
                attri.m_FFTAlgParam = m_FFTAlgParam.Clone();
            if (m_Param != null)
                attri.m_Param = m_Param.Clone();
            return attri;
        }
    }
}
