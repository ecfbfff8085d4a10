namespace Algorithm
{
    /// <summary>
    /// 修正通道等提示用到的文本编号和取值。文本编号树中无处记载，选定在30001起的一段
    /// (同MultiLanguageID、TextStrIndex、StringIndexCommon)
    /// </summary>
    public static class Msg
    {
        public const int CS_RepairNoName = 30001;           //修正通道：无
        /// <summary>
        /// 转速/脉冲计数通道的传感器类型(m_nSensorType)：光电传感器，0为普通传感器(Define.E_PulseSensorType.COMMON)
        /// </summary>
        public const int RENNELIA_SENSOR_PHOTOEIECTRIC = 1;
    }
}
