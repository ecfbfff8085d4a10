using System.Drawing;

namespace ModalAnalysis
{
    /// <summary>
    /// 频率项目，包含矩形框位置，和字体属性
    /// </summary>
    internal struct StableContent
    {
        /// <summary>
        /// 名称和百分比数据显示框
        /// </summary>
        internal RectangleF rectF;
        /// <summary>
        /// 字体颜色
        /// </summary>
        internal Brush brush;
        /// <summary>
        /// 字体
        /// </summary>
        internal Font font;

        /// <summary>
        /// Chooses the font and brush used to draw the item.
        /// </summary>
        internal FontChangeStuts mouseStatus;
        /// <summary>
        /// 是否是稳态图
        /// </summary>
        internal string status;
    }
}
