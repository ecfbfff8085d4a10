using System.Drawing;

namespace Display
{
    /// <summary>
    /// 绘图辅助：画线、水平文字.
    /// </summary>
    public static class GraphUtility
    {
        public static void DrawLine(Graphics graph, Pen pen, int x1, int y1, int x2, int y2)
        {
            graph.DrawLine(pen, x1, y1, x2, y2);
        }

        /// <summary>
        /// 以ptCenter为中心水平绘制文字.
        /// </summary>
        public static void DrawItemTextHorizontal(Graphics graph, string strText, Font font, Brush brush, Point ptCenter)
        {
            SizeF size = graph.MeasureString(strText, font);
            graph.DrawString(strText, font, brush, ptCenter.X - size.Width / 2, ptCenter.Y - size.Height / 2);
        }
    }
}
