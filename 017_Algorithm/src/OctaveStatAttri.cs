namespace Algorithm
{
    /// <summary>
    /// 倍频程统计信号属性
    /// </summary>
    public class OctaveStatAttri : SignalAttri
    {
        /// <summary>统计类型 0-最大值 1-L10</summary>
        public int m_nDataType;
    }
}
