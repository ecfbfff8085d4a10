namespace ZalneBex
{
    /// <summary>
    /// 频域图谱的参数配置(CSpectrumSignalProcess使用)
    /// </summary>
    public struct desSignalOperator
    {
        /// <summary>
		/// 输入/输出的信号的ID
		/// </summary>
        public string sdesSignalNum;
        /// <summary>
		/// 数据操作类
		/// </summary>
        public Algorithm.SourceDataOperator m_DataOperator;
        /// <summary>
        /// 历史瀑布图使用(跨进程操作)
        /// </summary>
        public Algorithm.OverlapBlockData m_averagefftwrap;
    }
}
