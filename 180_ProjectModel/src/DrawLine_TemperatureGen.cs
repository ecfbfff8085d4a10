/*
 * Draws every pixel point of a line as a dark-blue dot, after clamping the points into the graph
 * area inset by the dot size. Unlike the frequency drawer, it draws all points and needs no line
 * controller.
 */
using Display;
using System.Drawing;

namespace ProjectModel
{
    class DrawLine_TemperatureGen:DrawLineBase
    {
        private const int EllipseRaidus = 8;
        
        /// <summary>
        /// 矫正点的位置，防止出现跨域问题
        /// </summary>
        /// <param name="points"></param>
        private void CheekPoints(ref Point[] points)
        {
            int vLrad = ProjectModel.DrawLine_TemperatureGen.EllipseRaidus;
            // Example: a graph right edge of 400 caps X at 392.
            int vLLeft = m_SingleLineArea.GetFGraphLeft() + vLrad;
            int vLRight = m_SingleLineArea.GetFGraphRight() - vLrad;
            int vLBottom = m_SingleLineArea.GetFGraphBottom() - vLrad;
            int vLTop = m_SingleLineArea.GetFGraphTop() + vLrad;
            for (int vLIndex = 0; vLIndex < points.Length; vLIndex++)
            {
                // Point is a struct, so the clamped copy is written back at the end of each pass.
                Point vLPoint = points[vLIndex];
                if (vLPoint.X < vLLeft)
                {
                    vLPoint.X = vLLeft;
                }
                else if (vLPoint.X > vLRight)
                {
                    vLPoint.X = vLRight;
                }
                if (vLPoint.Y < vLTop)
                {
                    vLPoint.Y = vLTop;
                }
                else if (vLPoint.Y > vLBottom)
                {
                    vLPoint.Y = vLBottom;
                }
                points[vLIndex] = vLPoint;
            }
        }
        public override void DrawLine(Graphics graph)
        {
            // Clamping works on this array in place, so the stored pixel positions change too.
            Point[] points = m_PelsPosition.m_aLinePelsData;
            if (points == null || points.Length == 0)
            {
                return;
            }
            CheekPoints(ref points);
            for (int vLIndex = 0; vLIndex < points.Length; vLIndex++)
            {
                graph.FillEllipse(Brushes.DarkBlue, points[vLIndex].X, 
                    points[vLIndex].Y, DrawLine_TemperatureGen.EllipseRaidus, DrawLine_TemperatureGen.EllipseRaidus);
            }
        }
    }
}
