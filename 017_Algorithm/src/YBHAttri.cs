namespace Algorithm
{
    /// <summary>
    /// 应变花信号属性
    /// </summary>
    public class YBHAttri : ResultTypeAttri
    {
        /// <summary>应变花算法参数</summary>
        public YBHAlgParam m_YBHParam = new YBHAlgParam();
        /// <summary>数据类型(ENDataType)</summary>
        public int m_nDataType;
        protected override int ResultType { get { return m_nDataType; } set { m_nDataType = value; } }

        /// <summary>
        /// 应变花结果数据类型(m_nDataType 的取值)。编号树中无处记载，按 YBHAlgorithm.GetSortIndex
        /// 注释所说“显示顺序与编号不同(Q1 排在 E2 前)”选定为下列声明顺序
        /// </summary>
        public enum YBHType
        {
            YBH_E1 = 0,
            YBH_E2,
            YBH_Q1,
            YBH_Q2,
            YBH_TMAX,
            YBH_ANGLE,
            YBH_DIAGONAL,
            YBH_S1,
            YBH_S2,
            YBH_S3,
            YBH_S4,
            YBH_ESTIMATE,
        }

        public override SignalAttri Clone()
        {
            YBHAttri attri = (YBHAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_YBHParam != null)
                attri.m_YBHParam = m_YBHParam.Clone();
            return attri;
        }
    }
}
