namespace Algorithm
{
    /// <summary>
    /// Links time-domain signals back to the run channels they were derived from.
    /// </summary>
    public interface ITimeAnalysisQuery
    {
        /// <summary>
        /// 是否为时域分析的信号
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <returns>True：是的；False：不是</returns>
        bool IsTimeAnalysisSignal(int signalType);
        /// <summary>
        /// 通过从历程信号序号查找源历程信号
        /// </summary>
        /// <param name="serialNumber">源信号的序列号</param>
        /// <returns>SourceInfo:信号信息；Null：失败</returns>
        Signal FindSourceSignal(string serialNumber);

        /// <summary>
        /// 时域分析各信号的序列号（复制分析到另一运行时替换源信号用）
        /// </summary>
        System.Collections.Generic.List<string> GetSrcSignalNames();

        /// <summary>
        /// 通过从历程信号序号查找源历程信号
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="serialNumber">源信号的序列号</param>
        /// <returns>SourceInfo:信号信息；Null：失败</returns>
        Signal FindSourceSignal(int signalType,string serialNumber);

        /// <summary>
        /// 查找历程信号对应的通道信号
        /// </summary>
        /// <param name="signal">信号</param>
        /// <returns>历程信号</returns>
        Signal FindSignalBaseSourceSignal(Signal signal);
    }
}
