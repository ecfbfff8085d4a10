using System.Collections.Generic;
using Channel;

namespace ParamSetup
{
    /// <summary>
    /// 参数前置判断类
    /// 主要用于判定某几个通道是否是用于某一分组
    /// </summary>
    public class ParamGroupChannel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ParamGroupChannel()
        {
            // Channels starts as an empty list so grouping code can add to it at once, while Items
            // stays null until the group's options are fetched.
            Channels = new List<HardChannel>();
        }

        /// <summary>
        /// 通道集合
        /// </summary>
        public List<HardChannel> Channels { get; set; }

        /// <summary>
        /// 可选项列表
        /// </summary>
        public List<string> Items { get; set; }
    }
}
