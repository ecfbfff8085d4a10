using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 根据ID查找算法信号
    /// </summary>
    public interface ILookupSignal
    {
        /// <summary>
        /// 根据 信号序列号 查找算法信号
        /// </summary>
        /// <param name="signalSerialNumber"></param>
        /// <returns></returns>
        Signal FindSignal(string signalSerialNumber);

        /// <summary>
        /// 根据 信号类型 信号序列号 查找算法信号
        /// </summary>
        /// <param name="signalSerialNumber"></param>
        /// <returns></returns>
        Signal FindSignal(int signalType, string signalSerialNumber);

        /// <summary>
        /// 批量查找对应的信号
        /// </summary>
        /// <param name="signalIDs"></param>
        /// <param name="outSignals"></param>
        void FindSignal(List<int> signalIDs,ref List<Signal> outSignals,bool isIncludePrjSignal=true,bool isFindInside=false);
    }
}
