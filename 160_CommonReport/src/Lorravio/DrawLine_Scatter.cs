/*
 * Draws one chart line for a statistics signal and chooses the style from the signal's stat type.
 * A string direction X, Y or Z draws a text marker at each pixel point, while the integer types 0
 * to 4 draw a polyline, dashed for type 4. CreateDrawLine_Scatter_Builder builds this drawer from
 * a line controller, and ScatterCreateModule installs that builder.
 */
using Display;
using Algorithm;
using System.Drawing;
using Common;
namespace CommonReport.Lorravio
{
    /// <summary>
    /// 散点图曲线信息
    /// </summary>
    class DrawLine_Scatter : DrawLineBase
    {
        /// <summary>
        /// Inset in pixels from each edge of the plot area, used when clamping marker positions.
        /// </summary>
        private const int DrawStringHalfPiex = 15;
        public StatSignal m_Signal;
        /// <summary>
        /// Maps a direction to its marker glyph; any other value gives an empty string.
        /// </summary>
        private static string GetDrawString(string direction)
        {
            string drawString = "";
            switch (direction)
            {
                case "X":
                    drawString = "+";
                    break;
                case "Y":
                    drawString = "×";
                    break;
                case "Z":
                    drawString = "○";
                    break;
            }
            return drawString;
        }
        /// <summary>
        /// Clamps every point into the plot area shrunk by DrawStringHalfPiex on each side,
        /// changing the array in place; for example, with a plot left edge of 100, a point at X 90
        /// moves to X 115.
        /// </summary>
        private void CheekPoints(ref Point[] points)
        {

            int left = m_SingleLineArea.GetFGraphLeft() + DrawStringHalfPiex;
            int right = m_SingleLineArea.GetFGraphRight() - DrawStringHalfPiex;
            int bottom = m_SingleLineArea.GetFGraphBottom() - DrawStringHalfPiex;
            int top = m_SingleLineArea.GetFGraphTop() + DrawStringHalfPiex;
            for (int i = 0; i < points.Length; i++)
            {
                Point p = points[i];
                if (p.X < left)
                {
                    p.X = left;
                }
                else if (p.X > right)
                {
                    p.X = right;
                }
                if (p.Y < top)
                {
                    p.Y = top;
                }
                else if (p.Y > bottom)
                {
                    p.Y = bottom;
                }
                points[i] = p;
            }
        }
        public override void DrawLine(Graphics graph)
        {
            // points refers to the stored pixel array itself, so the clamping below also changes
            // the data held in m_PelsPosition.
            Point[] points = m_PelsPosition.m_aLinePelsData;
            if (points == null || points.Length == 0)
            {
                return;
            }
            Pen myPen = new Pen(m_Graph.GetLineColor(), m_Graph.m_BoldLine);
            SolidBrush myBrush = new SolidBrush(m_Graph.GetLineColor());
            // m_StatType may hold a string or an int; a value of any other type, or an unlisted
            // string or number, draws nothing.
            object statType = m_Signal.m_StatType;
            if (statType is string)
            {
                string direction = statType.ToString();
                switch (direction)
                {
                    case "X":
                    case "Y":
                    case "Z":
                        {
                            CheekPoints(ref points);
                            string drawString = GetDrawString(direction);
                            for (int i = 0; i < points.Length; i++)
                            {
                                // Each marker is drawn with its top-left corner at the point,
                                // using the graph's info-title font.
                                graph.DrawString(drawString, m_Graph.m_lfInfoTitle, myBrush, points[i]);
                            }
                        }
                        break;
                }
            }
            else if (statType is int)
            {
                int type = (int)statType;
                switch (type)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        {
                            graph.DrawLines(myPen, points);
                        }
                        break;
                    case 4:
                        {
                            // Type 4 uses the custom dash pattern that LineStyle returns for index
                            // 1.
                            LineStyle cls = new LineStyle();
                            myPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                            myPen.DashPattern = cls.GetLineStyle(1);
                            graph.DrawLines(myPen, points);
                        }
                        break;
                }
            }
            myPen.Dispose();
            myPen = null;
        }
    }

    class CreateDrawLine_Scatter_Builder : ICreateDrawLine_Builder
    {
        public override IDrawLine CreateModel(BaseLineController singleline)
        {
            // The Y-axis signal is taken with as, so a signal that is not a StatSignal leaves
            // m_Signal null.
            DrawLineBase drawline = new DrawLine_Scatter() { m_Signal = singleline.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal as StatSignal };
            drawline.m_Graph = singleline.GetGraphAttribute();
            drawline.m_PelsPosition = singleline.GetPelsPosition();
            drawline.m_SingleLineArea = singleline.GetLineArea();

            return drawline;
        }
    }

    class ScatterCreateModule : CreateCommonModule
    {
        public ScatterCreateModule()
        {
            m_DrawLineBuilder = new CreateDrawLine_Scatter_Builder();
        }
    }

}
