namespace Algorithm
{
    /// <summary>
    /// 成对(开始/结束，SampleEvent.m_bStart)或单点出现的采样事件类型，取值与SampleEvent的事件常量相同
    /// </summary>
    public enum NonAtomEventType
    {
        /// <summary>
        /// 存储开始/停止
        /// </summary>
        START_STOPSTORE = SampleEvent.STORE_EVENT,
        /// <summary>
        /// 触发准备点(单点事件，位置为触发延迟点)
        /// </summary>
        PREPARE_VALROLOR = SampleEvent.TRIGGER_EVENT,
        /// <summary>
        /// 触发采集段的开始/结束
        /// </summary>
        START_VALROLOR = SampleEvent.VALROLOR_TRIG_EVENT,
    }
}
