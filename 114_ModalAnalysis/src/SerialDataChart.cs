/*
 * Draws one or more SerialDataEx curves on a shared scale. DrawData stores the curves and optional
 * per-curve pens and calls Render. DrawContent then recomputes one data range over all curves,
 * draws the outline and the reference grid, and plots each curve as connected segments.
 * GetDrawingPoints asks each curve for about one sample per pixel and maps values into the plot
 * area inside the margins, with y inverted. SetGDIColors keeps the WPF brush and the GDI colours
 * given to the grid helper in step.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QUANOFEN;

namespace ModalAnalysis
{
    class SerialDataChart : BaseChart
    {
        /// <summary>
        /// Also feeds every default pen, so SetGDIColors recolours the curves whenever no pens were
        /// supplied.
        /// </summary>
        private Brush defaultBrush = Brushes.Black;
        protected System.Drawing.Color backgroundGDI = System.Drawing.Color.White;
        protected System.Drawing.Color foregroundGDI = System.Drawing.Color.Black;

        private SerialDataEx[] curves = null;
        private Pen[] pens = null;
        /// <summary>
        /// Set on each DrawContent and read again by DrawReferenceFrame, so the grid labels and the
        /// curves use the same range.
        /// </summary>
        protected double xMin, xMax, yMin, yMax;

        public void DrawData(SerialDataEx[] curvesData, Pen[] pensData = null)
        {
            curves = curvesData;
            // When pens are given, there must be one per curve, at the same index as its curve.
            pens = pensData;
            Render();
        }

        protected Brush GetDefaultBrush()
        {
            return defaultBrush;
        }

        protected Pen CreateDefaultPen()
        {
            // Returns a new pen on each call, so a caller can change it freely, as DrawOutline
            // does with the thickness.
            Pen pen = new Pen(GetDefaultBrush(), 0.8);
            return pen;
        }

        /// <summary>
        /// Total number of curves.
        /// </summary>
        public int Count
        {
            get
            {
                if (curves == null)
                {
                    return 0;
                }
                return curves.Length;
            }
        }

        /// <summary>
        /// Get the data length of one curve. Assume all curves shares the same length.
        /// </summary>
        public long DataLength
        {
            get
            {
                if (Count <= 0)
                {
                    return 0;
                }
                return curves[0].Count;
            }
        }

        /// <summary>
        /// Clear the drawing.
        /// </summary>
        public void Clear()
        {
            curves = null;
            pens = null;
            Render();
        }

        

        /// <summary>
        /// Return the minimum and maximum values of all curves.
        /// </summary>
        protected void GetMinMax(SerialDataEx[] curves, 
            ref double xMin, 
            ref double xMax, 
            ref double yMin, 
            ref double yMax)
        {
            // Seeds start inverted so the first curve's bounds replace them.
            xMin = yMin = double.MaxValue;
            xMax = yMax = double.MinValue;

            foreach (SerialDataEx scurve in curves)
            {
                double sxMin = 0, sxMax = 0, syMin = 0, syMax = 0;

                scurve.GetMinMax(ref sxMin, ref sxMax, ref syMin, ref syMax);

                xMin = sxMin < xMin ? sxMin : xMin;
                xMax = sxMax > xMax ? sxMax : xMax;
                yMin = syMin < yMin ? syMin : yMin;
                yMax = syMax > yMax ? syMax : yMax;
            }

            // A flat range is widened by 1 on each side so the later division by the range has a
            // nonzero divisor; e.g. all y equal to 3 gives 2..4.
            if (xMin == xMax)
            {
                xMin -= 1;
                xMax += 1;
            }
            if (yMin == yMax)
            {
                yMin -= 1;
                yMax += 1;
            }
        }

        protected override void DrawContent(DrawingContext dc)
        {
            // The base content is drawn even when there are no curves to plot.
            base.DrawContent(dc);
            if (Count == 0)
            {
                return ;
            }

            
            // The range is recomputed from the current curves on every render and written into the
            // fields.
            GetMinMax(curves, ref xMin, ref xMax, ref yMin, ref yMax);


            // Draw the boundary.
            this.DrawOutline(dc);

            // Draw the reference lines.
            this.DrawReferenceFrame(dc);

            // Draw the serail data.
            DrawSerialData(dc, xMin, xMax, yMin, yMax, this.curves, pens);
        }

        /// <summary>
        /// Draw a collection of curves.
        /// </summary>
        protected virtual void DrawSerialData(DrawingContext dc, 
            double xMin, 
            double xMax, 
            double yMin, 
            double yMax, 
            SerialDataEx[] sds, 
            Pen[] ps = null)
        {
            for (int i = 0; i < this.Count; i++)
            {
                SerialDataEx sd = this.curves[i];
                // Without a pens array, each curve gets a fresh default pen.
                Pen pen = ps == null ? CreateDefaultPen() : ps[i];

                DrawSerialData(dc, xMin, xMax, yMin, yMax, sd, pen);
            }
        }

        /// <summary>
        /// Draw the curve.
        /// </summary>
        protected virtual void DrawSerialData(DrawingContext dc, 
            double xMin, 
            double xMax, 
            double yMin, 
            double yMax, 
            SerialDataEx sd, 
            Pen pen = null)
        {
            Pen cpen = (pen == null) ? CreateDefaultPen() : pen;
            Point[] points = this.GetDrawingPoints(sd, xMin, xMax, yMin, yMax);
            // Consecutive points are joined by lines, so a curve with fewer than two points draws
            // nothing.
            for (int i = 1; i < points.Length; i++)
            {
                dc.DrawLine(cpen, points[i - 1], points[i]);
            }   
        }

        protected virtual void DrawOutline(DrawingContext dc)
        {
            // Origin serves as the bottom-left corner, and the four lines close the plot
            // rectangle.
            Point pt0 = this.Origin;
            Point pt1 = new Point(pt0.X, chartMargin.Top);
            Point pt2 = new Point(pt0.X + ChartWidth, pt0.Y);
            Point pt3 = new Point(pt0.X + ChartWidth, chartMargin.Top);

            Pen pen = CreateDefaultPen();
            pen.Thickness = 0.4;
            dc.DrawLine(pen, pt1, pt0);
            dc.DrawLine(pen, pt0, pt2);

            dc.DrawLine(pen, pt1, pt3);
            dc.DrawLine(pen, pt3, pt2);
        }

        protected void DrawReferenceFrame(DrawingContext drawingContext)
        {
            if (this.curves != null)
            {
                double left = chartMargin.Left;
                double top = chartMargin.Top;
                double right = this.ActualWidth - chartMargin.Right;
                double bottom = this.ActualHeight - chartMargin.Bottom;

                Rect drawRect = new Rect(new Point(left, top), new Point(right, bottom));
                Rect dataRect = new Rect(new Point(xMin, yMin), new Point(xMax, yMax));
                // The helper gets the pixel rectangle and the same data range used for the curves,
                // so its labels line up with the plotted points.
                DrawingHelper.DrawReferenceFrame(
                    drawingContext, 
                    drawRect,
                    dataRect, 
                    "hz", 
                    "", 
                    backgroundGDI, 
                    foregroundGDI,
                    defaultBrush,
                    4, 
                    4,
                    null);
            }
        }

        /// <summary>
        /// To keep same color with other controls
        /// </summary>
        public void SetGDIColors(System.Drawing.Color background, System.Drawing.Color foreground)
        {
            defaultBrush = new SolidColorBrush(Color.FromArgb(foreground.A, foreground.R, foreground.G, foreground.B));
            backgroundGDI = background;
            foregroundGDI = foreground;
            Render();
        }

        /// <summary>
        /// Calculate the points from the raw data.
        /// </summary>
        protected virtual Point[] GetDrawingPoints(SerialDataEx sd,
            double xMin,
            double xMax,
            double yMin,
            double yMax)
        {
            // Process the data so that only the valid data for display is returns.
            double[] x = null, y = null;
            // Asks for one fewer sample than the plot width; JumpData returns how many it actually
            // supplied, and that count sizes the point array.
            int validDataNum = (int)(this.ChartWidth - 1 );
            validDataNum = sd.JumpData(out x, out y, validDataNum);

            // Make the points.
            Point[] pts = new Point[validDataNum];

            double xRange = xMax - xMin;
            double yRange = yMax - yMin;

            for (long i = 0; i < validDataNum; i++)
            {
                double xi = x[i];
                double yi = y[i];

                double xtran = xi - xMin;
                double ytran = yi - yMin;

                // Linear mapping into the plot area, with y flipped because screen y grows
                // downward; e.g. yMin 0, yMax 10 and a value of 10 land exactly at
                // chartMargin.Top.
                double xv = xtran / xRange * ChartWidth + chartMargin.Left;
                double yv = chartMargin.Top + ChartHeight - ytran / yRange * ChartHeight;

                pts[i] = new Point(xv, yv);
            }

            return pts;
        }
    }
}
