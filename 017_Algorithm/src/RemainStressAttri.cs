namespace Algorithm
{
    /// <summary>
    /// 残余应力信号属性
    /// </summary>
    public class RemainStressAttri : ResultTypeAttri
    {
        /// <summary>结果数据类型</summary>
        public int m_DataType;
        protected override int ResultType { get { return m_DataType; } set { m_DataType = value; } }
        /// <summary>建立时的计算参数</summary>
        public RemainStressParam m_Param;
    }
}
