using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// IO通道的信号头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class IOHeader : HardwareChnHeader
    {
    }
}
