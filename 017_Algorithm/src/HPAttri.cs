namespace Algorithm
{
    /// <summary>
    /// 高功率谱信号属性
    /// </summary>
    public class HPAttri : SignalAttri
    {
        /// <summary>FFT算法参数</summary>
        public FFTAlgParam m_FFTAlgParam = new FFTAlgParam();
        /// <summary>是否平均谱</summary>
        public bool m_IsAverage;

        public override SignalAttri Clone()
        {
            HPAttri attri = (HPAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_FFTAlgParam != null)
                attri.m_FFTAlgParam = m_FFTAlgParam.Clone();
            return attri;
        }
    }
}
