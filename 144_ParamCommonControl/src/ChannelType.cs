using System.Xml.Serialization;

namespace ParamCommonControl
{
    /// <summary>
    /// 通道类型
    /// </summary>
    public enum ChannelType
    {
        /// <summary>
        /// 设置默认值，没被使用
        /// </summary>
        Non = -1,

        /// <summary>
        /// 模拟通道
        /// </summary>
        AnalogChannel,

        /// <summary>
        /// 输出通道
        /// </summary>
        OutChannel,

        /// <summary>
        /// 485，232，PCI1714通道
        /// </summary>
        ValrolorIo,

        /// <summary>
        /// 数字量通道
        /// </summary>
        IoChannel
    }
}
