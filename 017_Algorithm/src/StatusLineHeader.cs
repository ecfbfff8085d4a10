using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 状态线信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class StatusLineHeader : SignalHeader
    {
    }
}
