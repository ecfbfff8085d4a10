using System;
using System.Net;

namespace Channel
{
    /// <summary>
    /// ini文件读写(GroupChannelManage导出标定系数用)
    /// </summary>
    public class IniRead : ObdeVio.CommonIniFile
    {
        public IniRead(string strFilePath)
            : base(strFilePath)
        {
        }

        public void WriteInt(string section, string key, int value)
        {
            WriteString(section, key, value.ToString());
        }
    }

    /// <summary>
    /// C/S模式的公共函数
    /// </summary>
    public static class CCommonFuncForCS
    {
        //本机地址：空串、localhost或回环地址
        public static bool IsLocalIP(string strIP)
        {
            if (string.IsNullOrEmpty(strIP))
                return true;
            if (string.Equals(strIP, "localhost", StringComparison.OrdinalIgnoreCase))
                return true;
            IPAddress address;
            return IPAddress.TryParse(strIP, out address) && IPAddress.IsLoopback(address);
        }
    }

    public static class StringFormatExt
    {
        //多语言格式串格式化
        public static string MultiLanguguageFormat(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
