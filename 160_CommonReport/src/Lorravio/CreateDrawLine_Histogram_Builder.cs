/*
 * Builds the histogram drawing object for a line. CreateModel ties a DrawLine_Histogram to the
 * given line controller and fills in the graph attribute, pixel positions and line area, each
 * fetched from that same controller once, at creation.
 */
using Display;

namespace CommonReport.Lorravio
{
    /// <summary>
    /// 创建绘制直方条的方式
    /// </summary>
    class CreateDrawLine_Histogram_Builder : ICreateDrawLine_Builder
    {
        /// <summary>
        /// 创建IDrawLine，这是用于绘制直方条的方式
        /// </summary>
        /// <param name="singleline"></param>
        /// <returns></returns>
        public override IDrawLine CreateModel(BaseLineController singleline)
        {
            DrawLineBase drawLine = new DrawLine_Histogram()
            {
                m_LineController = singleline,
            };
            drawLine.m_Graph = singleline.GetGraphAttribute();
            drawLine.m_PelsPosition = singleline.GetPelsPosition();
            drawLine.m_SingleLineArea = singleline.GetLineArea();
            return drawLine;
        }
    }
}
