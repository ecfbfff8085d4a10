namespace Channel
{
    /// <summary>
    /// 阶次正弦（波形类型 51）：阶次
    /// </summary>
    public class OrderSineForm : WaveForm
    {
        public int m_nOrder;
    }
}
