/*
 * Marks two Y values on the chart with dash-dot lines across the plot width, each inside a band
 * reaching lineHeight (10 pixels) above and below it. ChartInfo is read from Chart on every
 * render, so the lines follow the grid's current scale. Rendering stops quietly if that info is
 * missing, but a missing Chart throws.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using QUANOFEN;

namespace QUANOFEN
{
    public class NoisyBoundedVisual : ChartVisual
    {
        Pen linePen;
        double lineHeight = 10;

        public Chart2D Chart { get; set; }

        public double BoundedValue1 { get; set; }

        public double BoundedValue2 { get; set; }

        public override void Render(DrawingContext dc)
        {
            if (Chart == null)
                throw new ArgumentNullException("Chart can not be null");

            this.ChartInfo = Chart.ChartInfo;
            if (ChartInfo == null)
                return;

            backBrush.Freeze();

            if (lineBrush != null && lineBrush.CanFreeze)
                lineBrush.Freeze();

            linePen = new Pen(LineBrush, 1);
            linePen.DashStyle = DashStyles.DashDot;

            if (linePen.CanFreeze)
                linePen.Freeze();

            var from = ChartInfo.Y2 - (BoundedValue1 - ChartInfo.YMin) / ChartInfo.YUnit;
            var to = ChartInfo.Y2 - (BoundedValue2 - ChartInfo.YMin) / ChartInfo.YUnit;

            // The band uses a transparent brush, so it paints nothing visible while still covering
            // the 20-pixel area.
            dc.DrawRectangle(backBrush, null, new Rect(new Point(ChartInfo.X1, from - lineHeight), new Point(ChartInfo.X2, from + lineHeight)));
            dc.DrawLine(linePen,new Point(ChartInfo.X1,from),new Point(ChartInfo.X2,from));

            dc.DrawRectangle(backBrush, null, new Rect(new Point(ChartInfo.X1, to - lineHeight), new Point(ChartInfo.X2, to + lineHeight)));
            dc.DrawLine(linePen, new Point(ChartInfo.X1, to), new Point(ChartInfo.X2, to));

        }
     
        Brush lineBrush = Brushes.Black;
        public Brush LineBrush 
        {
            get { return lineBrush; }
            set 
            {
                // Null is ignored, so the line brush is never null.
                if (value != null)
                    lineBrush = value;
            }
        }

        Brush backBrush = Brushes.Transparent;
    }
}
