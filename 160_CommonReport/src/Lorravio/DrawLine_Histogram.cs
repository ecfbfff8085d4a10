namespace CommonReport.Lorravio
{
    using System;
    using System.Drawing;
    using Display;

    /// <summary>
    /// 绘制直方条的线条
    /// </summary>
    class DrawLine_Histogram : DrawLineBase
    {
        /// <summary>
        /// 线条控制
        /// </summary>
        public BaseLineController m_LineController;

        
        /// <summary>
        /// 绘制直方条的方式
        /// </summary>
        /// <param name="graph"></param>
        public override void DrawLine(Graphics graph)
        {
            System.Drawing.Point[] pcs = this.m_PelsPosition.m_aLinePelsData;
            // Points come in pairs, one bar per pair; a single point draws nothing and a trailing
            // odd point is ignored.
            if (pcs == null || pcs.Length < 2)
            {
                return;
            }

            // 创建画笔和刷子
            Pen pen = new Pen(this.m_Graph.GetLineColor(), this.m_Graph.m_BoldLine);
            SolidBrush tmpBrush = new SolidBrush(m_Graph.GetLineColor());

            // 依次绘制矩形
            int axisYScreen = m_LineController.GetCalYPels().GetYAxisScreenPosition(0.0);  //Y坐标轴的位置
            for (int i = 0; i < pcs.Length - 1; i += 2)
            {
                System.Drawing.Point pe = pcs[i];
                System.Drawing.Point pe2 = pcs[i + 1];
                int tmpWidth = Math.Abs(pe2.X - pe.X);
                // The rectangle spans from the zero line to pe.Y, starting at whichever is higher,
                // so bars below the zero line reach up to the axis.
                int tmpHeight = Math.Abs(pe.Y - axisYScreen);

                // 矩形的坐标是左上角
                graph.FillRectangle(tmpBrush, pe.X, Math.Min(pe.Y, axisYScreen), tmpWidth, tmpHeight);
            }
            // Only the pen is disposed; the brush is left to the finalizer.
            pen.Dispose(); pen = null;
        }
    }
}
