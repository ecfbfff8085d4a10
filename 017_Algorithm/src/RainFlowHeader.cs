using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 雨流信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class RainFlowHeader : SignalHeader
    {
        /// <summary>幅值方向区间数</summary>
        public int m_nMagBins;
        /// <summary>均值方向区间数</summary>
        public int m_nAveBins;
    }
}
