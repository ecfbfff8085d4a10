namespace Algorithm
{
    /// <summary>
    /// 数据回放时一台仪器的信息
    /// </summary>
    public class RebackMacInfo
    {
        /// <summary>
        /// 仪器IP地址
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// 仪器(通道组)ID
        /// </summary>
        public int ChannelGroupID { get; set; }
        /// <summary>
        /// 回放数据的ID
        /// </summary>
        public int ChannelID { get; set; }
    }
}
