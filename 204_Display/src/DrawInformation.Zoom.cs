/*
 * Draws a chart's zoom controls and reports where each zoom button sits. DrawZoomOut paints filled
 * rounded markers with a minus bar, and ResetZoom paints outlined reset buttons with an icon. The
 * GetLocal methods return each button's rectangle, or false with an empty one. All of them read
 * positions, sizes and the X/Y show flags from m_PelsPosition, and the draw methods take colors
 * from m_Graph. A non-null m_SingleLineArea narrows which X buttons are drawn or reported, and the
 * peak-analysis button also needs the m_nXYChart flag of m_MiddleData.
 */
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing;
namespace Display
{
    public partial class DrawInformation : IDrawInformation
    {
        #region 公有函数
        //画缩放参考图
        public override void DrawZoomOut(Graphics graph)
        {
            // Nothing is drawn unless a single-line area exists, the layout object is set and a
            // graph supplies the two colors; each check returns silently.
            if (m_SingleLineArea == null)
                return;
            if (m_PelsPosition == null)
               return;
            Color zoomViewBackColor, zoomGridColor;
            // The corner radius of each marker, also used to size the minus bar so that it spans
            // the marker's middle.
            const int radius = 5;
            int left, top;
            int width = 0, height = 0;

            if (m_Graph == null)
                return;
            zoomViewBackColor = m_Graph.ZoomViewBack;
            zoomGridColor = m_Graph.ZoomGrid;

            if (m_PelsPosition.m_bShowZoomX)
            {
                left = m_PelsPosition.m_ipXZoomOutValue.X;
                top = m_PelsPosition.m_ipXZoomOutValue.Y;
                width = m_PelsPosition.m_nZoomInOutWidth;
                height = m_PelsPosition.m_nZoomInOutHeight;

                // The marker is a rounded rectangle filled in the grid color; the next line cuts a
                // minus sign into it with the background color.
                DrawRoundRectangle(left, top, width, height, radius, graph, zoomGridColor);
                // The bar is 2*radius+3 = 13 px wide and 3 px tall, centred on the marker: for
                // left 100, top 50, width 20, height 20 it starts at x = 100+10-1.5-5 = 103.5, y =
                // 58.5 and ends at x = 116.5, centred on 110.
                graph.FillRectangle(new SolidBrush(zoomViewBackColor), new RectangleF(left + width / 2f - 1.5f - radius, top + height / 2f - 1.5f, radius * 2 + 3f, 3f));
            }

            // Independent of the X block, so both markers are drawn in one call when both axes are
            // zoomable; they share one size but have separate positions.
            if (m_PelsPosition.m_bShowZoomY)
            {
                   left = m_PelsPosition.m_ipYZoomOutValue.X;
                   top = m_PelsPosition.m_ipYZoomOutValue.Y;
                   width = m_PelsPosition.m_nZoomInOutWidth;
                   height = m_PelsPosition.m_nZoomInOutHeight;
                   DrawRoundRectangle(left, top, width, height, radius, graph, zoomGridColor);
                   graph.FillRectangle(new SolidBrush(zoomViewBackColor), new RectangleF(left + width / 2f - 1.5f - radius, top + height / 2f - 1.5f, radius * 2 + 3f, 3f));
            }
        }

        //画还原坐标按钮
        public override void ResetZoom(Graphics graph)
        {
            // Unlike DrawZoomOut, the reset buttons are drawn whether or not a single-line area
            // exists; that area only changes the X-only case below.
            if (m_PelsPosition == null)
                return;
            Color zoomGridColor;
            int width = 0, height = 0;
            int left = 0, top = 0;
            const int radius = 5;

            if (m_Graph == null)
                return;
            zoomGridColor = m_Graph.ZoomGrid;

            // With both axes zoomable a single combined XY reset button replaces the separate
            // ones, so the method returns before the per-axis blocks.
            if ((m_PelsPosition.m_bShowZoomX) && (m_PelsPosition.m_bShowZoomY))
            {
                left = m_PelsPosition.m_ipXYZoomResetValue.X;
                top = m_PelsPosition.m_ipXYZoomResetValue.Y;
                width = m_PelsPosition.m_nZoomResetWidth;
                height = m_PelsPosition.m_nZoomResetHeight;
                DrawBorder(left, top, width, height, radius, graph, zoomGridColor);
                graph.DrawIcon(Properties.Resources.x_y_resetIcon, left, top);                
                return;
            }

            if (m_PelsPosition.m_bShowZoomX)
            {
                left = m_PelsPosition.m_ipXZoomResetValue.X;
                top = m_PelsPosition.m_ipXZoomResetValue.Y;
                width = m_PelsPosition.m_nZoomResetWidth;
                height = m_PelsPosition.m_nZoomResetHeight;
                // Because the both-axes case has already returned, the Y flag is always false
                // here, so the width is zeroed whenever a single-line area exists; the border is
                // then built with zero width while the icon is still drawn at its position.
                if ((m_SingleLineArea != null) && (!m_PelsPosition.m_bShowZoomY))
                {
                    width = 0;
                }

                DrawBorder(left, top, width, height, radius, graph, zoomGridColor);
                graph.DrawIcon(Properties.Resources.x_resetIcon, left, top);
                // Without a single-line area the code falls through, but the Y flag is false in
                // this branch, so the Y block below draws nothing.
                if (m_SingleLineArea != null)
                    return;
            }
            
            // In practice this draws only in the Y-only case, since the other combinations
            // returned or left the Y flag false.
            if (m_PelsPosition.m_bShowZoomY)
            {
                left = m_PelsPosition.m_ipYZoomResetValue.X;
                top = m_PelsPosition.m_ipYZoomResetValue.Y;
                width = m_PelsPosition.m_nZoomResetWidth;
                height = m_PelsPosition.m_nZoomResetHeight;
                DrawBorder(left, top, width, height, radius, graph, zoomGridColor);
                graph.DrawIcon(Properties.Resources.y_resetIcon, left, top);
            }
        }

        //得到检波器区域的水平缩放坐标
        public override bool GetLocalXZoomIn(out Rectangle rect)
        {
            // Every failing path assigns an empty rectangle before returning false, as the out
            // parameter requires, so callers must test the return value rather than the rectangle.
            if (m_PelsPosition == null)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            if (!m_PelsPosition.m_bShowZoomX)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            Point ptTemp = m_PelsPosition.m_ipXZoomInValue;
            // All four zoom-in and zoom-out buttons share this one width and height; only their
            // top-left points differ.
            int width = m_PelsPosition.m_nZoomInOutWidth;
            int height = m_PelsPosition.m_nZoomInOutHeight;

            // In single-line mode the X zoom buttons are reported only when Y zoom is shown as
            // well.
            if (m_SingleLineArea != null)
            {
                if (!m_PelsPosition.m_bShowZoomY)
                {
                    rect = new Rectangle(0, 0, 0, 0);
                    return false;
                }
            }

            rect = new Rectangle(ptTemp.X, ptTemp.Y, width, height);
            return true;
        }

        //得到检波器区域的水平缩小坐标
        public override bool GetLocalXZoomOut(out Rectangle rect)
        {
            if (m_PelsPosition == null)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            if (!m_PelsPosition.m_bShowZoomX)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            // Same rules as GetLocalXZoomIn, using the zoom-out point that DrawZoomOut paints at.
            Point ptTemp = m_PelsPosition.m_ipXZoomOutValue;
            int width = m_PelsPosition.m_nZoomInOutWidth;
            int height = m_PelsPosition.m_nZoomInOutHeight;

            if (m_SingleLineArea != null)
            {
                if (!m_PelsPosition.m_bShowZoomY)
                {
                    rect = new Rectangle(0, 0, 0, 0);
                    return false;
                }
            }

            rect = new Rectangle(ptTemp.X, ptTemp.Y, width, height);
            return true;
        }

        //得到分区区域的垂直缩放坐标
        public override bool GetLocalYZoomIn(out Rectangle rect)
        {
            if (m_PelsPosition == null)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            if (!m_PelsPosition.m_bShowZoomY)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            // Uses the Y zoom-in point with the shared zoom button size.
            Point ptTemp = m_PelsPosition.m_ipYZoomInValue;
            int width = m_PelsPosition.m_nZoomInOutWidth;
            int height = m_PelsPosition.m_nZoomInOutHeight;

            if (m_SingleLineArea != null)
            {
                if (!m_PelsPosition.m_bShowZoomY)
                {
                    rect = new Rectangle(0, 0, 0, 0);
                    return false;
                }
            }
            rect = new Rectangle(ptTemp.X, ptTemp.Y, width, height);
            return true;
        }

        //得到分区区域的垂直缩小坐标
        public override bool GetLocalYZoomOut(out Rectangle rect)
        {         
            if (m_PelsPosition == null)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            if (!m_PelsPosition.m_bShowZoomY)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            // This getter has no single-line check, so its result depends only on the layout
            // object and the Y flag.
            Point ptTemp = m_PelsPosition.m_ipYZoomOutValue;
            int width = m_PelsPosition.m_nZoomInOutWidth;
            int height = m_PelsPosition.m_nZoomInOutHeight;

            rect = new Rectangle(ptTemp.X, ptTemp.Y, width, height);
            return true;
        }

        //得到峰值分析区域的垂直缩放坐标
        public override bool GetLocalPeakAnalysis(out Rectangle rect)
        {
            if (m_PelsPosition == null)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            // Both the X zoom flag and the XY-chart flag must be set; either one false hides the
            // button.
            if (!(m_PelsPosition.m_bShowZoomX && m_MiddleData.m_nXYChart))
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            Point ptTemp = m_PelsPosition.m_ipPeakAnalysisValue;
            // The peak-analysis button uses the fit size rather than the zoom button size. It is
            // shown, like the fit buttons, only when the X axis is zoomable on an XY chart.
            int width = m_PelsPosition.m_nFitWidth;
            int height = m_PelsPosition.m_nFitHeight;

            rect = new Rectangle(ptTemp.X, ptTemp.Y, width, height);
            return true;
        }

        //得到还原X轴的坐标点
        public override bool GetLocalXZoomReset(out Rectangle rect)
        {
            if (m_PelsPosition == null)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            if (!m_PelsPosition.m_bShowZoomX)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            Point ptTemp = m_PelsPosition.m_ipXZoomResetValue;
            // Reset buttons have their own size, separate from the zoom-in and zoom-out buttons.
            int width = m_PelsPosition.m_nZoomResetWidth;
            int height = m_PelsPosition.m_nZoomResetHeight;

            // With a single-line area and Y zoom hidden, no X reset rectangle is reported, even
            // though ResetZoom still draws the X reset icon in that case.
            if (m_SingleLineArea != null)
            {
                if (!m_PelsPosition.m_bShowZoomY)
                {
                    rect = new Rectangle(0, 0, 0, 0);
                    return false;
                }
            }
            rect = new Rectangle(ptTemp.X, ptTemp.Y, width, height);
            return true;
        }

        //得到还原Y轴的坐标点
        public override bool GetLocalYZoomReset(out Rectangle rect)
        {
            if (m_PelsPosition == null)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            if (!m_PelsPosition.m_bShowZoomY)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            Point ptTemp = m_PelsPosition.m_ipYZoomResetValue;
            int width = m_PelsPosition.m_nZoomResetWidth;
            int height = m_PelsPosition.m_nZoomResetHeight;

            if (m_SingleLineArea != null)
            {
                if (!m_PelsPosition.m_bShowZoomY)
                {
                    rect = new Rectangle(0, 0, 0, 0);
                    return false;
                }
            }
            rect = new Rectangle(ptTemp.X, ptTemp.Y, width, height);
            return true;
        }

        //得到还原XY的坐标点
        public override bool GetLocalXYZoomReset(out Rectangle rect)
        {
            if (m_PelsPosition == null)
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }

            // The combined reset rectangle exists only when both axes are zoomable, the same
            // condition under which ResetZoom draws the combined button.
            if ((!m_PelsPosition.m_bShowZoomX) || (!m_PelsPosition.m_bShowZoomY))
            {
                rect = new Rectangle(0, 0, 0, 0);
                return false;
            }
            Point ptTemp = m_PelsPosition.m_ipXYZoomResetValue;
            int width = m_PelsPosition.m_nZoomResetWidth;
            int height = m_PelsPosition.m_nZoomResetHeight;

            rect = new Rectangle(ptTemp.X, ptTemp.Y, width, height);
            return true;
        }

        #endregion
        #region 私有函数
        //画圆角矩形
        private void DrawRoundRectangle(int left, int top, int width, int height, int radius, Graphics graph, Color color)
        {

            // The path runs clockwise from the top edge: top line, top-right arc from 270 to 360
            // degrees, right edge, bottom-right arc, bottom edge, bottom-left arc, left edge,
            // top-left arc. Each arc lies in a 2*radius square in its corner.
            GraphicsPath gp = new GraphicsPath();
            Pen pen = new Pen(color, 1);
            gp.AddLine(left + radius, top, left + width - radius, top);
            gp.AddArc(left + width - radius * 2, top, radius * 2, radius * 2, 270, 90);
            gp.AddLine(left + width, top + radius, left + width, top + height - radius);

            gp.AddArc(left + width - radius * 2, top + height - radius * 2, radius * 2, radius * 2, 0, 90);
            gp.AddLine(left + width - radius, top + height, left + radius, top + height);
            gp.AddArc(left, top + height - radius * 2, radius * 2, radius * 2, 90, 90);
            gp.AddLine(left, top + height - radius, left, top + radius);
            gp.AddArc(left, top, radius * 2, radius * 2, 180, 90);
            gp.CloseFigure();

            graph.DrawPath(pen, gp);
            // The fill is inset by radius/2 on each side, so its square corners stay inside the
            // arcs. For width 20 and radius 5 it starts 2.5 px in and is 15 px wide, while the arc
            // on the corner's diagonal lies only about 1.46 px in.
            RectangleF rcFill = new RectangleF(left + radius / 2f, top + radius / 2f, width - radius, height - radius);
            graph.FillRectangle(new SolidBrush(color), rcFill);
        }

        //画还原坐标的外面边框
        private void DrawBorder(int left, int top, int width, int height, int radius, Graphics graph, Color color)
        {

            // Builds the same clockwise outline as DrawRoundRectangle, but only strokes it and
            // leaves the inside unfilled, so the icon drawn afterwards sits on the plain
            // background.
            GraphicsPath gp = new GraphicsPath();
            Pen pen = new Pen(color, 1);
            gp.AddLine(left + radius, top, left + width - radius, top);
            gp.AddArc(left + width - radius * 2, top, radius * 2, radius * 2, 270, 90);
            gp.AddLine(left + width, top + radius, left + width, top + height - radius);

            gp.AddArc(left + width - radius * 2, top + height - radius * 2, radius * 2, radius * 2, 0, 90);
            gp.AddLine(left + width - radius, top + height, left + radius, top + height);
            gp.AddArc(left, top + height - radius * 2, radius * 2, radius * 2, 90, 90);
            gp.AddLine(left, top + height - radius, left, top + radius);
            gp.AddArc(left, top, radius * 2, radius * 2, 180, 90);
            gp.CloseFigure();
            graph.DrawPath(pen, gp);
        }
        #endregion
   
    }
}
