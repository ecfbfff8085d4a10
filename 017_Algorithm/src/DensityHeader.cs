using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 概率密度信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class DensityHeader : SignalHeader
    {
        /// <summary>是否自动取统计上下限</summary>
        public bool m_bAutoPickData;
        /// <summary>统计上限</summary>
        public float m_fltMax;
        /// <summary>统计下限</summary>
        public float m_fltMin;
        /// <summary>统计区间数</summary>
        public int m_nBins;
    }
}
