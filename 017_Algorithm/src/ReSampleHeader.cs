using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 重采样信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class ReSampleHeader : SignalHeader
    {
        /// <summary>重采样频率</summary>
        public float m_ReSampleFreq;
    }
}
