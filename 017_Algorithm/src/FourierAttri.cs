namespace Algorithm
{
    /// <summary>
    /// 傅里叶信号属性
    /// </summary>
    class FourierAttri : SignalAttri
    {
        /// <summary>傅里叶算法参数</summary>
        public FourierParam m_FourierParam = new FourierParam();

        public override SignalAttri Clone()
        {
            FourierAttri attri = (FourierAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_FourierParam != null)
                attri.m_FourierParam = m_FourierParam.Clone();
            return attri;
        }
    }
}
