using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// Signal lookup by run serial number; results are written into the caller's list passed by
    /// ref.
    /// </summary>
    public partial interface IFindSignal
    {
        /// <summary>
        /// 查找某一信号
        /// </summary>
        /// <param name="runSerialNumber">运行实例序列号</param>
        /// <param name="lstSignalID">查找信号 有哪个分析结果（序列化号）</param>
        /// <param name="lstSignal">查找到的信号</param>
        /// <param name="isIncludePrjSignal"></param>
        /// <param name="isFindInside">是否查找内部信号</param>
        void FindTermSignal(string runSerialNumber,
            List<Int32> lstSignalID,
            ref List<Signal> lstSignal,
            bool isIncludePrjSignal = true,
            bool isFindInside = false);
    }
}
