using Channel;

namespace ParamSetup
{
    /// <summary>
    /// 计数通道编辑窗口写给硬件的参数号，取ParamShowDefine中的参数显示号。
    /// 树中无处直接记载这几个名字对应哪个参数号：按窗口中的用途(位置、速度、零值、启动复位)在计数/脉冲参数中选定，
    /// 转换系数取灵敏度，复位(CLR)取脉冲重启设定
    /// </summary>
    public enum HardParamID
    {
        ValueA = ParamShowDefine.SHOW_PULSE_POSCOEF,        //位置系数(txtPos)
        ValueB = ParamShowDefine.SHOW_PULSE_SPEEDCOEF,      //速度系数(txtSpeed)
        TransFactor = ParamShowDefine.SHOW_CHANNEL_SENSECOEF,
        Zero = ParamShowDefine.SHOW_PULSE_ZERO,             //传感器归零值
        InitReset = ParamShowDefine.SHOW_PULSE_START_RESET, //开始测量时复位
        CLR = ParamShowDefine.SHOW_PULSE_RESET_SET          //复位
    }
}
