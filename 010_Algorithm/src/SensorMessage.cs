namespace Algorithm
{
    /// <summary>
    /// 传感器信息
    /// </summary>
    public class SensorMessage 
    {
        /// <summary>
        /// 传感器编号
        /// </summary>
        public string ChannelID;
        /// <summary>
        /// 传感器名称
        /// </summary>
        public string SensorName;
        /// <summary>
        /// 传感器位置
        /// </summary>
        public string Position;
        /// <summary>
        /// 注释
        /// </summary>
        public string Description;
    }
}
