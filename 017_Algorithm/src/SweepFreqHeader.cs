using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 扫频信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class SweepFreqHeader : SignalHeader
    {
    }
}
