using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 扭振通道的信号头：计数频率和每转脉冲数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class TorqueHeader : HardwareChnHeader
    {
        public int m_Freq;
        public int m_nPulse;
    }
}
