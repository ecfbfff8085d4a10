using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 非稳态谐波信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class DistortionHeader : SignalHeader
    {
        /// <summary>计算数据块大小</summary>
        public int DataCount;
        /// <summary>计算方式 0-均值 1-最大值 2-最小值 3-RMS</summary>
        public int m_CalType;
        /// <summary>重叠度</summary>
        public int m_nOverlap;
    }
}
