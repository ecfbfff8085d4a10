namespace Algorithm
{
    /// <summary>
    /// 倍频程信号属性
    /// </summary>
    public class OctaveAttri : SignalAttri
    {
        /// <summary>倍频程算法参数</summary>
        public OctaveAlgParam m_AlgParam = new OctaveAlgParam();

        public override SignalAttri Clone()
        {
            OctaveAttri attri = (OctaveAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_AlgParam != null)
                attri.m_AlgParam = m_AlgParam.Clone();
            return attri;
        }
    }
}
