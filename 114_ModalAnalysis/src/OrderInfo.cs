namespace ModalAnalysis
{
    /// <summary>
    /// 模态图纵坐标轴信息
    /// </summary>
    internal struct OrderInfo
    {
        /// <summary>
        /// The area that contains the axis label text.
        /// </summary>
        internal System.Drawing.RectangleF rectF;
        /// <summary>
        /// 文本
        /// </summary>
        internal string text;
        /// <summary>
        /// 画刷
        /// </summary>
        internal System.Drawing.Brush brush;
    }
}
