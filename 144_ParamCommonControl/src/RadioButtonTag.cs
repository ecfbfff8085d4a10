using Channel;

namespace ParamCommonControl
{
    /// <summary>
    /// 信号源选择单选按钮的 Tag：对应的硬件通道及其通道组
    /// </summary>
    class RadioButtonTag
    {
        public HardChannel m_HardChannel;
        public ChannelGroup m_ChannelGroup;
    }
}
