// Written from its callers (OrderAlgorithm.InitAttriAndHeader, the order signals): no file of this part holds it.
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 阶次信号文件头：the order range, resolution and speed range the signal was computed with.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class OrderBodeHeader : SignalHeader
    {
        public int OrderCycleCount;
        public int orderUpLimit;
        public float startSpeed;
        public float endSpeed;
    }
}
