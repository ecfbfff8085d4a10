using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 速度/里程信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class SpeedAndMileageHeader : SignalHeader
    {
        /// <summary>里程的工作基准</summary>
        public float m_MileageBase;
        /// <summary>里程的测量模式</summary>
        public int m_Mode;
    }
}
