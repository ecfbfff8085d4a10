namespace Algorithm
{
    /// <summary>
    /// 平滑滤波信号属性
    /// </summary>
    public class SmoothFilterAttri : SignalAttri
    {
        /// <summary>平滑滤波参数</summary>
        public SmoothFilterParam m_SmoothParam = new SmoothFilterParam();

        public override SignalAttri Clone()
        {
            SmoothFilterAttri attri = (SmoothFilterAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_SmoothParam != null)
                attri.m_SmoothParam = m_SmoothParam.Clone();
            return attri;
        }
    }
}
