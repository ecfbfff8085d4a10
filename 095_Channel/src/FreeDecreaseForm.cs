namespace Channel
{
    /// <summary>
    /// 自由衰减正弦（波形类型 50）：衰减时间
    /// </summary>
    public class FreeDecreaseForm : WaveForm
    {
        public float m_fltDecreaseTime;
    }
}
