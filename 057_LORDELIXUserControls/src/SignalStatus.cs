namespace ViewControl
{
    /// <summary>
    /// 信号状态提示：过载、超量程（OverLoadHint 只在超量程时显示）
    /// </summary>
    public enum SignalStatus
    {
        OverLoad,
        OverRange
    }
}
