using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 高功率谱信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class HPHeader : SignalHeader
    {
        /// <summary>平均方式</summary>
        public AVERAGE_TYPE m_nAverageType;
        /// <summary>平均次数</summary>
        public int m_nAverageCount;
        /// <summary>重叠度</summary>
        public int m_nOverlap;
        /// <summary>加窗参数</summary>
        public WindowParam m_WindowParam = new WindowParam();
    }
}
