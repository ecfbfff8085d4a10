/*
 * Scatter chart built on the Lorravio chart that supplies its own create module. On each draw it
 * writes a legend line centred at the top: the chosen line type followed by the X, Y and Z marker
 * symbols.
 */
using Display;

namespace CommonReport.Lorravio
{
    /// <summary>
    /// 狼牙棒图显示
    /// </summary>
    public class ScatterChart: LorravioChart
    {
        /// <summary>
        /// 绘制线类型
        /// </summary>
        public string m_LineType = "";
        public ScatterChart(LorravioChartType lorravioChartType)
            : base(lorravioChartType)
        { }

        /// <summary>
        /// Stores the label text and invalidates the control so the legend is redrawn with it.
        /// </summary>
        public void SetLineType(string str)
        {
            m_LineType = str;           
            Invalidate();
        }

        protected override ICreateModule CreateBaseModule()
        {
            return new ScatterCreateModule();
        }

        protected override void DrawOtherInfo(System.Drawing.Graphics g)
        {
            string drawString = m_LineType + "  X:+ Y:× Z:○";
            System.Drawing.Font drawFont = new System.Drawing.Font("微软雅黑", 10);
            //绘制位置
            int width = this.ClientRectangle.Width;
            System.Drawing.SizeF strSize = g.MeasureString(drawString, drawFont);
            // Centres the text horizontally and skips drawing when the text is wider than the
            // control. Example: width 400 and text width 300 give x = 50.
            var length = (width - strSize.Width) / 2;
            if (length < 0)
            {
                return;
            }
            g.DrawString(drawString, drawFont, System.Drawing.Brushes.Black, new System.Drawing.PointF(length, 5));
        }
    }
}
