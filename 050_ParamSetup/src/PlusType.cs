namespace ParamSetup
{
    /// <summary>
    /// 计数通道上信号的来源，按通道的传感器类型(0-脉冲 1-转速 2-扭矩)
    /// </summary>
    public enum PlusType
    {
        PlusSianlByPlusChannel,         //计数通道的脉冲信号
        RenneliaChannelByPlusChannel,   //由计数通道得到的转速
        TorgueSignalByPlusChannel       //由计数通道得到的扭矩
    }
}
