namespace Define
{
    /// <summary>
    /// 8254计数器通道的三个信号类型，即计数算法创建的脉冲方向、计数、位置信号(Algorithm.SIGNAL_TYPE 52~54)
    /// </summary>
    public enum SIGNAL_TYPE
    {
        CHANNEL_8254 = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_PULSE_DIRECTION,
        CHANNEL_8254_2 = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_PULSE_COUNTER,
        CHANNEL_8254CONTINUE = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_PULSE_POS,
    }
}
