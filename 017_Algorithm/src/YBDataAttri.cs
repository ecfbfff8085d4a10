namespace Algorithm
{
    /// <summary>
    /// 应变数据信号属性
    /// </summary>
    public class YBDataAttri : SignalAttri
    {
        /// <summary>结果数据类型</summary>
        public int m_DataType;
    }
}
