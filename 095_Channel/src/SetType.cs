namespace Channel
{
    /// <summary>
    /// CAN报文位图中一个格子的类型：空位、行列表头、已被信号占用
    /// </summary>
    public enum SetType
    {
        Non,
        headerSet,
        contentSet
    }
}
