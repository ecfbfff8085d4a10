namespace Algorithm
{
    /// <summary>
    /// 状态线信号属性
    /// </summary>
    public class StatusLineAttri : SignalAttri
    {
        /// <summary>状态线算法参数</summary>
        public StatusLineParam m_Param = new StatusLineParam();

        public override SignalAttri Clone()
        {
            StatusLineAttri attri = (StatusLineAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_Param != null)
                attri.m_Param = m_Param.Clone();
            return attri;
        }
    }
}
