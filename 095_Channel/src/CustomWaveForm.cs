namespace Channel
{
    /// <summary>
    /// 自定义波形（波形类型 24）：绑定信号的通道号与系数 A、B
    /// </summary>
    public class CustomWaveForm : WaveForm
    {
        public int m_nChnId;
        public float m_fltAValue;
        public float m_fltBValue;
    }
}
