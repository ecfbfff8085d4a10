/*
 * Uses WMI both to report whether the processor address width is 64 bits and to give one network
 * adapter a static IP address, subnet mask and optional gateway. The 64-bit check runs once in the
 * static constructor, and its result is cached in a static field that the property returns.
 * SetIPAddress finds an IP-enabled adapter by SettingID and skips the work when the current first
 * address and mask already match, and also the gateway if one is given. Otherwise it calls
 * EnableStatic and then SetGateways, maps the outcome to codes 0 to 3, and logs failures.
 */
using System;
using System.Management;

namespace ObdeVio
{
    public class MachineInfo
    {
        /// <summary>
        /// Cached result, written only by the static constructor.
        /// </summary>
        private static bool is64;

        static MachineInfo()
        {
            // The static constructor runs once before any static member is used, so the WMI query
            // is not repeated on later reads of Is64BitOS.
            is64 = CheckOS();
        }

        /// <summary>
        /// 操作系统是否为64位
        /// </summary>
        public static bool Is64BitOS
        {
            get { return MachineInfo.is64; }
            private set { }
        }

        /// <summary>
        /// 检测处理器地址宽度是否为64位
        /// </summary>
        /// <returns>true为64位，否则为32位</returns>
        private static bool CheckOS()
        {
            bool flag = false;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("select AddressWidth from Win32_Processor");
            ManagementObjectCollection searcherObj = searcher.Get();
            searcher = null;

            // One processor reporting "64" is enough to return true; an empty result leaves the
            // flag false.
            foreach (ManagementObject managementObj in searcherObj)
            {
                if (managementObj["AddressWidth"].ToString() == "64")
                {
                    flag = true;
                    break;
                }
            }
            searcherObj = null;
            return flag;
        }

        /// <summary>
        /// 设置IP地址
        /// </summary>
        /// <param name="connectionID">连接ID(网卡SettingID)</param>
        /// <param name="ip">IP地址</param>
        /// <param name="submask">子网掩码</param>
        /// <param name="getway">网关</param>
        /// <param name="dns">首选DNS,备用ＤＮＳ</param>
        /// <returns>返回类型 0：Error;1:Success;2:IP与掩码已相同或未找到网卡;3:IP、掩码与网关均已相同</returns>
        public static int SetIPAddress(string connectionID, string ip, string submask, string getway = null, string dns = null)
        {
            int flag;
            try
            {
                // Escapes backslashes and single quotes so the ID stays inside the quoted WQL
                // literal; a null ID becomes empty, matches no adapter, and yields 2.
                string safeID = (connectionID ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                string ipIndex = string.Format("select * from Win32_NetworkAdapterConfiguration where IPEnabled=true and SettingID='{0}'", safeID);
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(ipIndex);
                ManagementBaseObject methodParams = null;
                ManagementBaseObject invokeObj = null;
                ManagementObjectCollection searchObjs = searcher.Get();
                searcher = null;
                foreach (ManagementObject obj in searchObjs)
                {
                    // An invalid ip or mask skips the adapter; if every adapter is skipped, the
                    // loop ends and the method returns 2, the same as when no adapter is found.
                    if (ExtFun.IsNotValid(ip) || ExtFun.IsNotValid(submask))
                    {
                        continue;
                    }

                    // Only the first entry of each array is compared. A null IPAddress array makes
                    // the indexing throw, which the catch turns into 0.
                    bool sameAddress = (((string[])obj.Properties["IPAddress"].Value)[0] == ip) && (((string[])obj.Properties["IPSubnet"].Value)[0] == submask);
                    if (sameAddress)
                    {
                        // Without a gateway argument, a matching address and mask return 2. With
                        // one, the first current gateway must also match to return 3; otherwise
                        // the settings are applied again.
                        if (getway == null)
                        {
                            return 2;
                        }
                        string[] gateways = (string[])obj.Properties["DefaultIPGateway"].Value;
                        if ((gateways != null) && (gateways.Length > 0) && (gateways[0] == getway))
                        {
                            return 3;
                        }
                    }

                    methodParams = obj.GetMethodParameters("EnableStatic");
                    methodParams["IPAddress"] = new string[] { ip };
                    methodParams["SubnetMask"] = new string[] { submask };
                    invokeObj = obj.InvokeMethod("EnableStatic", methodParams, null);
                    if (getway != null)
                    {
                        string staticRe = invokeObj.Properties["ReturnValue"].Value.ToString();
                        // EnableStatic results of 0 or 1 count as success; any other value is
                        // logged and returns 0 before the gateway is touched.
                        if ((staticRe != "0") && (staticRe != "1"))
                        {
                            Utility.WriteLog(string.Format("Set IP Address -> EnableStatic Error\tReturnValue = {0}", staticRe), Utility.LogLevel.Error);
                            return 0;
                        }
                        methodParams = obj.GetMethodParameters("SetGateways");
                        methodParams["DefaultIPGateway"] = new string[] { getway };
                        invokeObj = obj.InvokeMethod("SetGateways", methodParams, null);
                    }
                    // When a gateway is given, EnableStatic was checked above and this reads the
                    // SetGateways result; 0 means success and 1 means success that needs a reboot.
                    string re = invokeObj.Properties["ReturnValue"].Value.ToString();
                    // With no gateway argument, re holds the EnableStatic result. Every path in
                    // the loop body returns, so only the first matching adapter is changed.
                    if ((re == "0") || (re == "1"))
                    {
                        return 1;
                    }
                    Utility.WriteLog(string.Format("Set IP Address -> EnableStatic Error\tReturnValue = {0}", re), Utility.LogLevel.Error);
                    return 0;
                }
                searchObjs = null;
                // Reached only when no adapter matched the query or every adapter was skipped.
                flag = 2;
            }
            catch (Exception ex)
            {
                // Any exception, including a WMI failure, is logged with its stack trace and
                // returns 0.
                Utility.WriteLog(string.Format("Set IP Address Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Error);
                flag = 0;
            }
            return flag;
        }
    }
}
