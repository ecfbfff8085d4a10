namespace Display
{
    /// <summary>
    /// 计算 drawing 显示坐标类
    /// </summary>
    public class CalCoordValuePels {
        /// <summary>
        /// x 轴坐标计算对象
        /// </summary>
        public CalXValuePels m_CalXValuePels;
        /// <summary>
        /// y 轴坐标计算对象
        /// </summary>
        public CalYValuePels m_CalYValuePels;
        /// <summary>
        /// CalValuePels
        /// 计算坐标对应显示区域值
        /// </summary>
        public void CalValuePels() {
            // The two axes are computed independently; either object may be absent and is then
            // skipped without affecting the other.
            if (m_CalXValuePels != null) {
                m_CalXValuePels.GetXValuePels();
            }
            if (m_CalYValuePels != null) {
                m_CalYValuePels.GetYValuePels();
            }
        }
    }
}
