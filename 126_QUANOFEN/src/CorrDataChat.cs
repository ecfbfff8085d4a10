/*
 * Draws one data series with a hatched gray band behind a chosen index range. Draw stores the
 * series, pen and range, then calls Render. DrawContent later paints the band first and the base
 * chart's content over it, or only an error message when one is set. The band's horizontal extent
 * comes from mapping indices through dataLength, which Draw sets from the series count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;

namespace QUANOFEN
{
    public class CorrDataChat : SerialDataChat
    {
        public CorrDataChat()
            : base()
        {
            // The same pen outlines the band and, through CreateTileBrush, draws the crosses in
            // each tile.
            shadowPen = new Pen(Brushes.LightGray, 1);

            shadowBrush = CreateTileBrush(shadowPen, 20);
        }

        /// <summary>
        /// zoomY and dataLength are updated before the range check. An invalid range still changes
        /// them, but it keeps the previous lines and band and skips Render. The range must satisfy
        /// 0 &lt;= start &lt; end &lt; sd.Count, so for 100 points a start of 10 with an end of 10
        /// is rejected.
        /// </summary>
        public void Draw(SerialData sd, Pen pen, int start, int end, double zoomY = 1)
        {
            if (null == sd)
            {
                return;
            }

            this.ZoomY = zoomY;
            this.dataLength = sd.Count;

            if (start < 0 || start >= sd.Count
             || end < 0 || end >= sd.Count
             || end  <= start)
            {
                return;
            }

            this.shadowStartIndex = start;
            this.shadowEndIndex = end;

            lines = new List<SerialData>(1);
            lines.Add(sd);

            pens = new List<Pen>(1);
            pens.Add(pen);

            // DrawContent shows only the message while errorMsg is non-empty, so it must be
            // cleared here for the series to appear.
            errorMsg = string.Empty;

            Render();
        }

        protected override void DrawContent(System.Windows.Media.DrawingContext drawingContext)
        {
            if (!string.IsNullOrEmpty(errorMsg))
            {
                DrawErrorMsg(drawingContext, errorMsg);
                return;
            }

            if (null != lines && 0 < lines.Count)
            {
                // The band goes down first so the series lines drawn by the base class sit on top
                // of it.
                DrawGridShadow(drawingContext);
                base.DrawContent(drawingContext);
            }
        }

        private void DrawGridShadow(DrawingContext drawingContext)
        {
            Rect rectShodow = GetShadowRect();
            drawingContext.DrawRectangle(shadowBrush, shadowPen, rectShodow);
        }

        private Rect GetShadowRect()
        {
            // Index to pixel: with dataLength 1000, chartWidth 400 and originPoint.X 40, index 250
            // maps to 0.25 * 400 + 40 = 140.
            double start = ((double)shadowStartIndex / dataLength) * chartWidth + originPoint.X;
            double end = ((double)shadowEndIndex / dataLength) * chartWidth + originPoint.X;

            return new Rect( new Point(start, originPoint.Y) , new Point(end, endpoint.Y));
        }

        // 根据网格的大小，创建棋盘底纹的 Brush 
        private Brush CreateTileBrush(Pen tilePen, double gridSize = 20)
        {
            // 创建 “×” 的数据模型
            LineGeometry line1 = new LineGeometry();
            line1.StartPoint = new Point(0, 0);
            line1.EndPoint = new Point(gridSize, gridSize);

            LineGeometry line2 = new LineGeometry();
            line2.StartPoint = new Point(0, gridSize);
            line2.EndPoint = new Point(gridSize, 0);

            GeometryGroup gourp = new GeometryGroup();
            gourp.Children.Add(line1);
            gourp.Children.Add(line2);

            Geometry tileGeometry = gourp;

            GeometryDrawing gemotryDrawing = new GeometryDrawing( new SolidColorBrush(Colors.Transparent),
                tilePen, tileGeometry);

            // Absolute viewport units keep each tile gridSize by gridSize whatever rectangle is
            // filled, so the crosses repeat instead of stretching across the band.
            return new DrawingBrush()
            {

                Drawing = gemotryDrawing,
                TileMode = TileMode.Tile,
                Stretch = Stretch.None,
                Viewport = new Rect(0, 0, gridSize, gridSize),
                ViewportUnits = BrushMappingMode.Absolute
            };
        }


 
        private int shadowStartIndex;
        private int shadowEndIndex;
        private Brush shadowBrush;
        private Pen shadowPen;

        private int dataLength;
    }
}
