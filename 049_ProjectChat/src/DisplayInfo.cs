namespace ProjectChat
{
    using System.Drawing;

    /// <summary>
    /// 显示项对象
    /// </summary>
    public class DisplayInfo
    {
        /// <summary>
        /// 标题信息
        /// </summary>
        public string titleInfo;
        /// <summary>
        /// 标题的宽度
        /// </summary>
        public float titleWidth;
        /// <summary>
        /// 值的信息
        /// </summary>
        public string valueInfo;
        /// <summary>
        /// 值的颜色
        /// </summary>
        public Color fontColor;
        /// <summary>
        /// 背影颜色
        /// </summary>
        public Color backColor;
        /// <summary>
        /// 标题的颜色
        /// </summary>
        public Color titleColor;
        /// <summary>
        /// 字体的类型
        /// </summary>
        public Font font;

        /// <summary>
        /// 构造
        /// </summary>
        public DisplayInfo()
        {
            // Background defaults to half-transparent dark grey (alpha 128 of 255), so the chart
            // shows through; the colors and font are not set and must be assigned before drawing.
            this.backColor = Color.FromArgb(128, 60,60,60);
        }
    }
}
