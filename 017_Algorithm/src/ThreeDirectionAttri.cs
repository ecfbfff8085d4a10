namespace Algorithm
{
    /// <summary>
    /// 三向信号属性
    /// </summary>
    public class ThreeDirectionAttri : ResultTypeAttri
    {
        /// <summary>三向算法参数</summary>
        public ThreeDirectionParam m_Param = new ThreeDirectionParam();
        /// <summary>统计类型</summary>
        public int m_StatType;
        protected override int ResultType { get { return m_StatType; } set { m_StatType = value; } }

        public override SignalAttri Clone()
        {
            ThreeDirectionAttri attri = (ThreeDirectionAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_Param != null)
                attri.m_Param = m_Param.Clone();
            return attri;
        }
    }
}
