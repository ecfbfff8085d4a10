/*
 * Chart that plots a list of SerialData lines, one pen per line, on top of BasicChat's drawing.
 * Draw stores the lists and units and re-renders. DrawContent then either shows a centred error
 * message, or lets the base draw, computes one shared x/y range over all lines, draws the
 * reference frame and maps each line's reduced points to pixels between originPoint and endpoint.
 * Draw keeps the caller's list references, so ClearData and DrawError empty the caller's lists
 * too.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Collections.Generic;
using System.Globalization;


namespace QUANOFEN
{
    public class SerialDataChat : BasicChat
    {
        protected List<SerialData> lines;
        protected List<Pen> pens;

        /// <summary>
        /// Shared range of all lines, recomputed on each render by GetMinMax, with the y range
        /// widened by ZoomY.
        /// </summary>
        protected double maxYValue;
        protected double minYValue;
        protected double maxXValue;
        protected double minXValue;
        /// <summary>
        /// Data-space rectangle of that range, handed with the pixel area to DrawingHelper.
        /// </summary>
        protected Rect dataArea;
        protected string unitX;
        protected string unitY;

        /// <summary>
        /// When non-empty, DrawContent shows this text instead of the data.
        /// </summary>
        protected string errorMsg;

        protected double zoomY;
        public double ZoomY
        {
            get { return zoomY; }
            set
            {
                // Values below 1 become 1, so the y range can only be widened, never narrowed.
                if (value != zoomY)
                    zoomY = value < 1 ? 1 : value;
            }
        }
        public int Count
        {
            get
            {
                if (lines == null)
                {
                    return 0;
                }
                return lines.Count;
            }
        }

        public SerialDataChat()
        {
            ChartBackground = Brushes.Transparent;
            ChartOutline = new Pen(Brushes.Black, 1.0);
        }

        public virtual void Draw(List<SerialData> drawingLines, List<Pen> drawingPengs, string unitXText = "s", string unitYText = "mv", double zoomY = 1)//D2版本
        {
            // DrawLines indexes pens in step with lines, so pens needs at least as many entries.
            lines = drawingLines;
            pens = drawingPengs;
            unitX = unitXText;
            unitY = unitYText;
            ZoomY = zoomY;
            // A new Draw clears an earlier error so the data is shown again.
            if (!string.IsNullOrEmpty(errorMsg))
            {
                errorMsg = string.Empty;
            }
            Render();
        }

        protected override void DrawContent(DrawingContext drawingContext)
        {
            if (!string.IsNullOrEmpty(errorMsg))
            {
                DrawErrorMsg(drawingContext, errorMsg);
                return;
            }

            base.DrawContent(drawingContext);//控制图表大小属性及坐标轴
            if (lines != null && 0 < lines.Count)
            {
                // The range is taken before drawing so the frame and every line share one scale.
                GetMinMax(lines);
                DrawReferenceFrame(drawingContext);
                DrawLines(drawingContext, lines);
            }
            
        }
        
        protected void DrawErrorMsg(DrawingContext drawingContext, string msg)
        {
            FormattedText errorText = new FormattedText(msg, CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight, 
                new Typeface(FontFamily, FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), FontSize, ChartOutline.Brush);
            Point errorPoint = new Point((ActualWidth - errorText.Width) / 2,
                (ActualHeight - errorText.Height) / 2);
            drawingContext.DrawText(errorText, errorPoint);
        }

        public void DrawError(string msg)
        {
            errorMsg = msg;
            // Emptied so that once the error is cleared, a render shows no stale lines.
            if (lines != null && pens != null)
            {
                lines.Clear();
                pens.Clear();
            }
            Render();
        }

        public virtual void ClearData()
        {
            if (lines != null)
                lines.Clear();
            if (pens != null)
                pens.Clear();
            Render();
        }

 
        protected void DrawReferenceFrame(DrawingContext drawingContext)//顶线及右侧线
        {
            if (lines != null)
            {
                DrawingHelper.DrawReferenceFrame(drawingContext,
                    new Rect(new Point(originPoint.X, endpoint.Y), new Point(endpoint.X, originPoint.Y)),
                    dataArea, unitX, unitY, backgroundGDI, foregroundGDI, ChartOutline.Brush, 4, 4);
            }
        }

        protected void DrawLines(DrawingContext drawingContext, List<SerialData> drawingLines)
        {
            for (int i = 0; i < drawingLines.Count; ++i)
            {
                SerialData line = drawingLines[i];
                DrawLine(drawingContext, line, minYValue, maxYValue, minXValue, maxXValue, pens[i]);
            }
        }

        protected void DrawLine(DrawingContext drawingContext, SerialData line, double minY, double maxY, double minX, double maxX, Pen pen)
        {
            Point[] points = GetChartPoints(line, minY, maxY, minX, maxX);
            for (int i = 1; i < points.Length; ++i)
            {
                drawingContext.DrawLine(pen, points[i - 1], points[i]);
            }
        }

        private Point[] GetChartPoints(SerialData line, double minY, double maxY, double minX, double maxX)
        {
            Point[] points = new Point[line.DrawingCount];
            double width = endpoint.X - originPoint.X;
            double height = originPoint.Y - endpoint.Y;
            double xDistance = maxX - minX;
            double yDistance = maxY - minY;
            for (int i = 0; i < line.DrawingCount; ++i)
            {
                Point chartPoint = new Point();
                double x = 0;
                double y = 0;
                line.GetDrawingData(i, ref x, ref y);
                // With an x range of 0..100 on a 400 px width, x = 25 lands 100 px right of the
                // origin; y is subtracted because screen y grows downward.
                double xPos = (x - minXValue) / (xDistance) * width;
                double yPos = (y - minYValue) / yDistance * height;
                chartPoint.X = originPoint.X + xPos;
                chartPoint.Y = originPoint.Y - yPos;
                points[i] = chartPoint;
            }
            return points;
        }

        private void GetMinMax(List<SerialData> drawingLines)
        {
            maxYValue = Double.MinValue;
            minYValue = Double.MaxValue;
            maxXValue = Double.MinValue;
            minXValue = Double.MaxValue;

            foreach (SerialData data in drawingLines)
            {
                maxYValue = maxYValue > data.MaxYValue ? maxYValue : data.MaxYValue;
                minYValue = minYValue < data.MinYValue ? minYValue : data.MinYValue;
                maxXValue = maxXValue > data.MaxXValue ? maxXValue : data.MaxXValue;
                minXValue = minXValue < data.MinXValue ? minXValue : data.MinXValue;
            }

            // Flat data would give a zero span; widening by 1 each way (3 becomes 2..4) keeps the
            // division in GetChartPoints finite.
            if (minYValue == maxYValue)
            {
                minYValue--;
                maxYValue++;
            }

            double middle = (maxYValue + minYValue) / 2;
            // Scales around the middle: range 0..10 with ZoomY 2 becomes -5..15, drawing the lines
            // at half height.
            double distance = (maxYValue - minYValue) * ZoomY;
            minYValue = (middle - distance / 2);
            maxYValue = (middle + distance / 2);
            dataArea = new Rect(new Point(minXValue, minYValue), new Point(maxXValue, maxYValue));
        }

     
    }
}
