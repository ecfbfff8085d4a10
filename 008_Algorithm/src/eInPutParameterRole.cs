namespace Algorithm
{
    /// <summary>
    /// 组输入参数的角色(Group.GetInputSignalID 的索引)；源信号为 0，与其他面板的 GetInputSignalID(0) 一致
    /// </summary>
    public enum eInPutParameterRole
    {
        SourceSignal = 0,
    }
}
