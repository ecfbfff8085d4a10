namespace Define
{
    /// <summary>
    /// 硬件通道数据的类型定义
    /// </summary>
    public static class HardChannelData
    {
        /// <summary>
        /// 通道样式(m_nChannelStyle)：动态(模拟)通道为0，同Channel.CHANNEL_STYLE.ANALOG_CHANNEL_STYLE
        /// </summary>
        public enum ChannelStyle
        {
            ChannelStyle_Dynamic = 0,
        }
    }
}
