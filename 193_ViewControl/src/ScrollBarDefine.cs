/*
 * Holds fixed scroll bar button sizes and shared drawing resources; the static constructor builds
 * the gray fill color, two solid brushes and one pen once, before any member is first used.
 */
using System.Drawing;

namespace ViewControl
{
    /// <summary>
    /// 定义滚动条中的相关常量
    /// </summary>
    class ScrollBarDefine
    {
        // 滚动条的宽度
        public const int ButtonWidth = 18;
        // 滚动条的高度
        public const int ButtonHeight = 20;

        // 滚动条颜色
        public static readonly Color m_Color;

        // 滚动条画刷
        public static readonly Brush m_Brush;

        // 按钮画刷
        public static readonly Brush m_ButtonBrush;

        /// <summary>
        /// Outline pen, in a darker gray than both brushes.
        /// </summary>
        public static readonly Pen m_Pen;

        static ScrollBarDefine()
        {
            m_Color = Color.FromArgb(180, 180, 180);

            m_Brush = new SolidBrush(m_Color);
            m_ButtonBrush = new SolidBrush(Color.FromArgb(200, 200, 200));

            m_Pen = new Pen(Color.FromArgb(100, 100, 100));
        }
    }
}
