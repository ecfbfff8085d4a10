using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// 采样事件类型(SampleEvent.m_nEventType)的枚举名，值为SampleEvent中的同义常量
    /// </summary>
    public enum TheEventType
    {
        ET_Basic = SampleEvent.BASIC_EVENT,
        ET_Store = SampleEvent.STORE_EVENT,
        ET_Trigger = SampleEvent.TRIGGER_EVENT,
        ET_Remarks = SampleEvent.REMARK_EVENT,
    }

    /// <summary>
    /// 消息框所属的程序部分；DHMsgBox在其倒计时参数处接收它(autoClose为false时不用)，取其它调用处的默认值
    /// </summary>
    public enum AppLabel
    {
        Analysis = 9,
    }
}
