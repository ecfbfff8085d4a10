namespace Algorithm
{
    /// <summary>
    /// 通用文本编号(选定，见Msg)
    /// </summary>
    public enum StringIndexCommon
    {
        BURST = 30011,      //外时钟采样时X轴的单位(脉冲)
    }
}
