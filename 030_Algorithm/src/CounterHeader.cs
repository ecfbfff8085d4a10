using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 脉冲计数通道的信号头，m_nNumber为每个存盘点的记录数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class CounterHeader : HardwareChnHeader
    {
        public int m_nNumber;
    }
}
