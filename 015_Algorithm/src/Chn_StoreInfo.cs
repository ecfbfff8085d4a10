namespace Algorithm
{
    /// <summary>
    /// 通道存储信息
    /// </summary>
    public struct Chn_StoreInfo
    {
        /// <summary>
        /// 信号类型
        /// </summary>
        public ushort m_SignalType;

        /// <summary>
        /// 通道组内ID
        /// </summary>
        public int m_GroupChannelID;

        /// <summary>
        /// 机器ID
        /// </summary>
        public int m_MachineID;

        ///通道脚标
        public ushort m_MacChnID;

        ///数据脚标
        public ushort m_DataIndex;

        /// <summary>
        /// 设置默认值
        /// </summary>
        public void SetDefaultValue()
        {
            // Every field is set to ushort.MaxValue (65535) as the unset marker, including the two
            // int fields.
            m_SignalType = ushort.MaxValue;
            m_GroupChannelID = ushort.MaxValue;
            m_MachineID = ushort.MaxValue;
            m_MacChnID = ushort.MaxValue;
            m_DataIndex = ushort.MaxValue;
        }
    }

}
