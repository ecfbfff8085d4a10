namespace Algorithm
{
    /// <summary>
    /// 雨流信号属性
    /// </summary>
    public class RainFlowAttri : SignalAttri
    {
        /// <summary>雨流算法参数</summary>
        public RainFlowParam m_RainStreamParam = new RainFlowParam();
        /// <summary>自动获取雨流信号最值</summary>
        public AutoScaleHelper m_AutoScaleHelper = new AutoScaleHelper();

        public override SignalAttri Clone()
        {
            RainFlowAttri attri = (RainFlowAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_RainStreamParam != null)
                attri.m_RainStreamParam = m_RainStreamParam.Clone();
            if (m_AutoScaleHelper != null)
                attri.m_AutoScaleHelper = m_AutoScaleHelper.Clone();
            return attri;
        }
    }
}
