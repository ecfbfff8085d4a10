using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 输出通道的信号头，m_AmpValue为输出放大倍数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class COutHeader : HardwareChnHeader
    {
        public float m_AmpValue = 1;
    }
}
