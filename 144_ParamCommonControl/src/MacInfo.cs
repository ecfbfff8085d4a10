using Channel;
using System.Collections.Generic;

namespace ParamCommonControl
{
    /// <summary>
    /// 设备信息
    /// 因为设备信息包含channel  channel包含xml 但这个类本身表示的是 一种设备的参数信息 具体的通道参数信息 应当在channel类中
    /// 将xml还给channel
    /// </summary>
    class MacInfo
    {
        /// <summary>
        /// 当前可选channels
        /// </summary>
        public List<HardChannel> Channels
        {
            get;
            set;
        }

        public string m_MacName
        {
            get;
            set;
        }

        /// <summary>
        /// Channels starts as an empty list, never null, so callers can add to it without a check.
        /// </summary>
        public MacInfo()
        {
            Channels = new List<HardChannel>();
        }
    }
}
