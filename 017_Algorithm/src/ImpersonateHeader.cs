using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 模拟信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class ImpersonateHeader : SignalHeader
    {
        /// <summary>阶数</summary>
        public int m_nRankCount;
        /// <summary>开始位置</summary>
        public double m_dbStart;
        /// <summary>结束位置</summary>
        public double m_dbEnd;
        /// <summary>当前位置</summary>
        public int m_nInstantIndex;
    }
}
