using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 传递函数类信号(传函、相干、脉冲、APS、CPSD)的信号头：在SignalHeader后加参考点的模态参数和传函类型
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class TransferHeader : SignalHeader
    {
        /// <summary>
        /// 参考点的模态参数
        /// </summary>
        public ModalParam m_RefModalInfo = new ModalParam();
        /// <summary>
        /// 传函类型
        /// </summary>
        public int m_nTransType;
    }
}
