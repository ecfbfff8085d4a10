using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 平滑滤波信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class SmoothFilterHeader : SignalHeader
    {
        /// <summary>平滑点数</summary>
        public int m_SmoothPoint;
        /// <summary>是否去掉最大最小值</summary>
        public bool m_bDelMaxMin;
        /// <summary>是否去掉最大值</summary>
        public bool m_bDelMax;
        /// <summary>是否去掉最小值</summary>
        public bool m_bDelMin;
    }
}
