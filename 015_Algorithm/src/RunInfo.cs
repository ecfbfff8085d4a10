namespace Algorithm
{
    /// <summary>
    /// 运行实例(试验段)的概要信息，由IProject.GetRunInfo/GetActiveRunInfo给出
    /// </summary>
    public class RunInfo
    {
        /// <summary>
        /// 运行实例序列号；没有活动实例时为空串
        /// </summary>
        public string RunSerialNumber { get; set; }
        /// <summary>
        /// 显示名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 运行实例文件路径
        /// </summary>
        public string RunPath { get; set; }
        /// <summary>
        /// 运行实例所在目录
        /// </summary>
        public string RunDir { get; set; }
        /// <summary>
        /// 连续采样的运行实例需要回读数据
        /// </summary>
        public bool NeedRebackData { get; set; }
        /// <summary>
        /// 是否当前活动的运行实例
        /// </summary>
        public bool Active { get; set; }
    }
}
