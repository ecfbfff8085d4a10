namespace Algorithm
{
    /// <summary>
    /// FFT信号属性
    /// </summary>
    public class FFTAttri : ResultTypeAttri
    {
        /// <summary>FFT算法参数</summary>
        public FFTAlgParam m_FFTAlgParam = new FFTAlgParam();
        /// <summary>频谱结果类型</summary>
        public int m_nType;
        protected override int ResultType { get { return m_nType; } set { m_nType = value; } }

        public override SignalAttri Clone()
        {
            FFTAttri attri = (FFTAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_FFTAlgParam != null)
                attri.m_FFTAlgParam = m_FFTAlgParam.Clone();
            return attri;
        }
    }
}
