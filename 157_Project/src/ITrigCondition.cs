namespace Project
{
    /// <summary>
    /// 触发条件的状态查询（TrigBase 实现，工程经由它回答 ITrig 的状态查询）
    /// </summary>
    public interface ITrigCondition
    {
        bool GetTriggerState();
        bool GetPauseState();
        bool GetLastIsStopState();
    }
}
