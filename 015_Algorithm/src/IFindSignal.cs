namespace Algorithm
{
    /// <summary>
    /// Looks a signal up within a specific run, unlike ILookupSignal, whose lookups are not scoped
    /// by run.
    /// </summary>
    public partial interface IFindSignal
    {
        /// <summary>
        /// 根据某个设备，信号ID，信号序列号查找某个信号
        /// </summary>
        /// <param name="runSerialNumber"></param>
        /// <param name="signalType"></param>
        /// <param name="signalSerialNumber"></param>
        /// <returns></returns>
        Signal FindSignal(string runSerialNumber, int signalType, string signalSerialNumber);
    }
}
