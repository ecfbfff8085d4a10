namespace Algorithm
{
    /// <summary>
    /// 扫频分析信号属性
    /// </summary>
    public class SweptAttri : SignalAttri
    {
        /// <summary>扫频分析算法参数</summary>
        public SweptAlgParam m_SweptAlgParam = new SweptAlgParam();

        public override SignalAttri Clone()
        {
            SweptAttri attri = (SweptAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_SweptAlgParam != null)
                attri.m_SweptAlgParam = m_SweptAlgParam.Clone();
            return attri;
        }
    }
}
