namespace Algorithm
{
    /// <summary>
    /// AE保存设置信号属性
    /// </summary>
    public class AESaveSetAttri : SignalAttri
    {
        /// <summary>AE保存设置参数</summary>
        public AESaveSetParam m_AESaveSetParam = new AESaveSetParam();

        public override SignalAttri Clone()
        {
            AESaveSetAttri attri = (AESaveSetAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_AESaveSetParam != null)
                attri.m_AESaveSetParam = m_AESaveSetParam.Clone();
            return attri;
        }
    }
}
