namespace ViewControl.RenneliaHardParam
{
    using Channel;

    /// <summary>
    /// 转速通道的硬件参数号(阈值、阈值比)。树中无处记载其数值：分析状态下同一输入框读信号的启动触发转速
    /// (RotateTrigValue)，故阈值取启动触发转速，阈值比("ON"/"OFF")取启动触发转速是否使用
    /// </summary>
    public enum Rennelia_Param
    {
        T_FaZhi = ParamShowDefine.SHOW_RENNELIA_TRIGVALUE,      //阈值
        T_FaZhi_Bi = ParamShowDefine.SHOW_RENNELIA_TRIGUSE      //是否使用阈值比
    }
}
