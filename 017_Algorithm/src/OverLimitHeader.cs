using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 超限信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class OverLimitHeader : SignalHeader
    {
    }
}
