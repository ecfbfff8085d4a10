namespace Channel
{
    /// <summary>
    /// 延迟参数改变项（存储规则子界面传给 OnParamChangedEvent），选定值（树中无记载）
    /// </summary>
    public enum RefreshParamViewStatusCode
    {
        DELAYTIME = 201,
        DELAY_MODE,
        DELAY_UNIT,
    }
}
