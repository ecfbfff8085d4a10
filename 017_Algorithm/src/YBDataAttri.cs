namespace Algorithm
{
    /// <summary>
    /// 应变数据信号属性
    /// </summary>
    public class YBDataAttri : ResultTypeAttri
    {
        /// <summary>结果数据类型</summary>
        public int m_DataType;
        protected override int ResultType { get { return m_DataType; } set { m_DataType = value; } }
    }
}
