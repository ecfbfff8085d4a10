namespace Algorithm
{
    /// <summary>
    /// 倍频程统计信号属性
    /// </summary>
    public class OctaveStatAttri : ResultTypeAttri
    {
        /// <summary>统计类型 0-最大值 1-L10</summary>
        public int m_nDataType;
        protected override int ResultType { get { return m_nDataType; } set { m_nDataType = value; } }
    }
}
