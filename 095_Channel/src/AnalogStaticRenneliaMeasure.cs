namespace Channel
{
    /// <summary>
    /// 静态转速测量通道参数：每转脉冲数、传动比和显示方式
    /// </summary>
    public class AnalogStaticRenneliaMeasure : SignalBaseParam
    {
        public int m_nPulse = 1;            //每转脉冲数
        public float m_fltRatio;            //传动比
        public int m_nShowType;             //显示方式
    }
}
