namespace Algorithm
{
    /// <summary>
    /// 传递路径合成信号(类型203，TTRAlgorithm 唯一的输出)：各源谱乘以其传递函数后逆变换、逐点相加得到的时域信号
    /// </summary>
    public class TTRSignal : Signal
    {
        public TTRSignal()
        {
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_TRANS_RATE;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }
    }
}
