namespace ViewControl
{
    /// <summary>
    /// 界面类型
    /// </summary>
    public enum LoadDeviationStep
    {
        ParamSetup = 0,
        Result = 1,
    }
}
