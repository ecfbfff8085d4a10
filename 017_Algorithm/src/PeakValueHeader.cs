using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 峰值信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class PeakValueHeader : SignalHeader
    {
    }
}
