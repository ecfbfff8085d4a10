namespace Channel
{
    // 采样参数取值（与 LimitSampleParam、CheckSampleMode 中直接写出的数值相同）

    /// <summary>
    /// 存储方式（SoftSampleParam.GetStoreType）
    /// </summary>
    public enum enumStoreType
    {
        TYPE_CONTINUE = 0,      //连续存盘
        TYPE_INSTANT = 1        //瞬态（内存）
    }

    /// <summary>
    /// 采样方式（SampleParam.m_nSampleMode）
    /// </summary>
    public enum enumSampleMode
    {
        MODE_INSTANT = 1,
        MODE_CONTINUE = 2
    }

    /// <summary>
    /// 开始存储的触发方式（StartStoreParam.GetTeamTrigType）
    /// </summary>
    public enum enumStartStoreTriggerType
    {
        TYPE_TIME = 2,                  //时间
        TYPE_SIGNAL_TIME_MIXED = 6      //信号与时间（高级）
    }

    /// <summary>
    /// 结束存储的方式（EndStoreParam.TriggerType）
    /// </summary>
    public enum enumStopStoreTriggerType
    {
        TYPE_BLOCK_TIME = 2             //满足时间长度
    }

    /// <summary>
    /// 结束存储的时间类型（EndStoreParam.GetTimeType）
    /// </summary>
    public enum enumStoreConfition
    {
        CONDITION_AND = 1
    }
}
