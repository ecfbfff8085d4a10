namespace Channel
{
    /// <summary>
    /// 扫频波（波形类型 3）：扫频方式 m_nWidthUnit（0 线性，1 对数）与扫频速率
    /// </summary>
    public class SaoWaveForm : WaveForm
    {
        public int m_nWidthUnit;
        public float m_fltValue;
    }
}
