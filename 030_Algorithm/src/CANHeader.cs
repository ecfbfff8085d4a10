using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// CAN通道的信号头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class CANHeader : HardwareChnHeader
    {
    }
}
