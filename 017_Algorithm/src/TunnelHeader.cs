using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 隧道信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class TunnelHeader : SignalHeader
    {
        /// <summary>源信号个数</summary>
        public int m_nSignalCount;
        /// <summary>每个信号的结果值个数</summary>
        public int m_nValueCount;
    }
}
