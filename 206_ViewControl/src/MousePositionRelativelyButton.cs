using System.Windows.Controls;
using System.Windows;
using Display;

namespace ViewControl
{
    /// <summary>
    /// 鼠标相对控件位置
    /// </summary>
    enum MousePositionRelativelyButton
    {
        /// <summary>
        /// Non is the first member, so it is the enum's default value.
        /// </summary>
        Non,
        /// <summary>
        /// 放大，还原图表
        /// </summary>
        BlowUpOrRevert,
        /// <summary>
        /// 关闭
        /// </summary>
        Close,
        /// <summary>
        /// 置前
        /// </summary>
        Front
    }
}
