namespace Algorithm
{
    /// <summary>
    /// 剪切波速信号属性
    /// </summary>
    public class ShearWaveSpeedAttri : ResultTypeAttri
    {
        /// <summary>结果数据类型</summary>
        public int m_nDataType;
        protected override int ResultType { get { return m_nDataType; } set { m_nDataType = value; } }
        /// <summary>建立时的触发参数</summary>
        public TrigAlgParam m_Param;
    }
}
