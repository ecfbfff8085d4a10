namespace Define
{
    /// <summary>
    /// 脉冲(转速)传感器类型，0为普通传感器(Algorithm.Msg.RENNELIA_SENSOR_PHOTOEIECTRIC为光电)
    /// </summary>
    public enum E_PulseSensorType
    {
        COMMON = 0,
    }
}
