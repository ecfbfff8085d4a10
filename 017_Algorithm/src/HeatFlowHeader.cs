using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 热流信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class HeatFlowHeader : SignalHeader
    {
        /// <summary>开始位置</summary>
        public double m_dbStartPos;
        /// <summary>结束位置</summary>
        public double m_dbEnd;
        /// <summary>当前位置</summary>
        public int m_nInstantIndex;
        /// <summary>pck</summary>
        public float m_fltpck;
        /// <summary>Alpha</summary>
        public float m_fltAlpha;
        /// <summary>电压</summary>
        public float m_fltVoltage;
    }
}
