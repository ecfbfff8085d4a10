using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 统计信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class StatHeader : SignalHeader
    {
        /// <summary>计算方式</summary>
        public int m_nCalType;
        /// <summary>统计间隔</summary>
        public int m_nInterval;
        /// <summary>重叠度</summary>
        public int m_nOverlap;
        /// <summary>按位记录参与统计的项</summary>
        public int m_bitvalidvalue;
    }
}
