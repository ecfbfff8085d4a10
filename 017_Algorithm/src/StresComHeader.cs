using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 应力合成信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class StresComHeader : SignalHeader
    {
        /// <summary>第一统计区段</summary>
        public float m_fltFirstValue;
        /// <summary>第二统计区段</summary>
        public int m_nSecondPoints;
        /// <summary>数值类型</summary>
        public int m_nValueType;
        /// <summary>统计方法</summary>
        public int m_nStatType;
    }
}
