using System;
using System.Net;
using NetFwTypeLibWin7;

namespace ParamCommonControl
{
    /// <summary>
    /// 网络设置用到的防火墙开关与 IP 地址校验
    /// </summary>
    public static class NetUtil
    {
        /// <summary>
        /// enable 为 null 时只读取，为 bool 时设置当前配置文件的防火墙开关；返回当前开关状态，
        /// 取不到防火墙（HNetCfg.FwPolicy2 不可用）时返回 null
        /// </summary>
        public static object GetSetFirewallStatus(object enable)
        {
            Type type = Type.GetTypeFromProgID("HNetCfg.FwPolicy2");
            if (type == null)
            {
                return null;
            }
            INetFwPolicy2 policy = (INetFwPolicy2)Activator.CreateInstance(type);
            NET_FW_PROFILE_TYPE2_ profile = (NET_FW_PROFILE_TYPE2_)policy.CurrentProfileTypes;
            if (enable is bool)
            {
                policy[profile] = (bool)enable;
            }
            return policy[profile];
        }

        /// <summary>
        /// 点分四段的 IPv4 地址
        /// </summary>
        public static bool IsIPAddress(string ip)
        {
            IPAddress address;
            return !string.IsNullOrEmpty(ip) && ip.Split('.').Length == 4
                && IPAddress.TryParse(ip, out address) && address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;
        }
    }
}
