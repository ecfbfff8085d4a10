namespace Algorithm
{
    /// <summary>
    /// 检查此信号是否已经有对应的信号存在
    /// <note>
    /// signal为点数据，SwepSignal信号；
    /// 则查找同域下对应此索引的SwepSignal信号
    /// </note>
    /// </summary>
    /// <param name="signal"></param>
    /// <returns></returns>
    public delegate bool IsExistSourceSignalHandler(Signal signal);
}
