namespace ParamCommonControl
{
    /// <summary>
    /// 系数类型
    /// </summary>
    public enum CoiefType
    {
        /// <summary>
        /// 增益
        /// </summary>
        Gain,
        /// <summary>
        /// 积分
        /// </summary>
        Intergral,
        /// <summary>
        /// 输入方式
        /// </summary>
        InputMode,
        /// <summary>
        /// 滤波
        /// </summary>
        Filter,
        /// <summary>
        /// 桥压
        /// </summary>
        BridgePress,
        /// <summary>
        /// 传感器
        /// </summary>
        Sensor,
        /// <summary>
        /// 电流
        /// </summary>
        Current,
        /// <summary>
        /// 采样频率
        /// </summary>
        SampleFreq,
        /// <summary>
        /// 放大器
        /// </summary>
        Amplifier,
        /// <summary>
        /// 卡类型
        /// </summary>
        Card,
        /// <summary>
        /// 8304型号
        /// </summary>
        Zero8304
    }
}
