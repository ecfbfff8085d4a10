/*
 * Draws each point of a line as a small filled dark-blue dot instead of a connected curve. Pixel
 * points are first clamped into the plotting area, inset by the dot size. Points whose Y value
 * equals ErrorGene are skipped. The builder must set m_LineController before DrawLine runs.
 */
using Display;
using System.Drawing;
using ObdeVio;

namespace ProjectModel
{
    class DrawLine_FreqGene : DrawLineBase
    {
        /// <summary>
        /// DrawLine reads Y values through this without a null check.
        /// </summary>
        public BaseLineController m_LineController;

        /// <summary>
        /// Dot width and height in pixels, also used as the inset margin when clamping.
        /// </summary>
        private const int EllipseRaidus = 8;

        /// <summary>
        /// 最小的频率
        /// </summary>
        public const int MinFreq = 10;

        /// <summary>
        /// 最大的频率
        /// </summary>
        public const int MaxFreq = 10000;

        /// <summary>
        /// 错误的编码
        /// </summary>
        public const int ErrorGene = 1000; 

        /// <summary>
        /// 矫正点的位置，防止出现跨域问题
        /// </summary>
        /// <param name="points"></param>
        private void CheekPoints(ref Point[] points)
        {
            int vLrad = ProjectModel.DrawLine_FreqGene.EllipseRaidus;
            // The allowed box is the graph area shrunk by the dot size on every side; e.g. a left
            // edge of 50 puts the minimum X at 58.
            int vLLeft = m_SingleLineArea.GetFGraphLeft() + vLrad;
            int vLRight = m_SingleLineArea.GetFGraphRight() - vLrad;
            int vLBottom = m_SingleLineArea.GetFGraphBottom() - vLrad;
            int vLTop = m_SingleLineArea.GetFGraphTop() + vLrad;
            for (int vLIndex = 0; vLIndex < points.Length; vLIndex++)
            {
                // Point is a struct, so the adjusted copy must be written back into the array.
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

        /// <summary>
        /// 绘制线
        /// </summary>
        /// <param name="graph">绘制句柄</param>
        public override void DrawLine(Graphics graph)
        {
            // This array belongs to the position data, so the clamping below changes the stored
            // pixel points themselves.
            Point[] points = m_PelsPosition.m_aLinePelsData;
            float[] yValue = m_LineController.GetLineCoordData().m_aYLineCoordData;
            if (points == null || points.Length == 0)
            {
                return;
            }
            if (yValue == null || yValue.Length == 0)
            {
                return;
            }
            // Points and values are matched by index, so arrays of different length draw nothing.
            if (points.Length != yValue.Length)
            {
                return;
            }


            CheekPoints(ref points);
            for (int vLIndex = 0; vLIndex < points.Length; vLIndex++)
            {
                if (yValue[vLIndex] != ErrorGene)
                {
                    // FillEllipse treats the point as the dot's top-left corner, so each dot
                    // extends 8 pixels right and down.
                    graph.FillEllipse(Brushes.DarkBlue, points[vLIndex].X,
                        points[vLIndex].Y, DrawLine_FreqGene.EllipseRaidus, DrawLine_FreqGene.EllipseRaidus);
                }
            }
        }


    }


}
