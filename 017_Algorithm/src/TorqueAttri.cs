namespace Algorithm
{
    /// <summary>
    /// 扭矩信号属性
    /// </summary>
    public class TorqueAttri : SignalAttri
    {
        /// <summary>扭矩算法参数</summary>
        public TorqueParam m_TorqueParam = new TorqueParam();

        public override SignalAttri Clone()
        {
            TorqueAttri attri = (TorqueAttri)base.Clone();
            if (m_TorqueParam != null)
                attri.m_TorqueParam = (TorqueParam)m_TorqueParam.Clone();
            return attri;
        }
    }
}
