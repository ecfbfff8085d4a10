/*
 * Draws each point of a series as a vertical bar from the plot's bottom edge up to its value,
 * using the pixel mapping and plot bounds that the grid stored in ChartInfo. Nothing is drawn
 * without points or a fill brush; a border brush adds a 1-pixel outline.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using QUANOFEN;
using System.Linq;

namespace QUANOFEN
{
    public class ColumnVisual : ChartVisual
    {
        Pen linePen;
        Brush fillBrush;

        public override void Render(DrawingContext dc)
        {
            if (ChartInfo == null)
                throw new ArgumentNullException("ChartInfo can not be null");

            if (DataSerial == null || DataSerial.DataPoints==null || DataSerial.DataPoints.Count <= 0)
                return;

            if (DataSerial.FillBrush == null)
                return;

            if (DataSerial.FillBrush != null)
            {
                fillBrush = DataSerial.FillBrush;
                fillBrush.Freeze();
            }

            if (DataSerial.BorderBrush !=null)
            {
                linePen = new Pen(DataSerial.BorderBrush, 1);
                linePen.Freeze();
            }

            var datas = DataSerial.DataPoints;
            var xMax = datas.Max(F => F.X);
            var xMin = datas.Min(F => F.X);

            // Bar width in pixels is the average pixel spacing between points, less 2 for a gap. A
            // single point has no spacing and is drawn as a narrow bar.
            var unit = (xMax - xMin) / (Math.Max(datas.Count - 1, 1) * ChartInfo.XUnit) - 2;
            for (int i = 0; i < datas.Count; i++)
            {
                XY2 point = datas[i];
                // The bar centre is (X - XMin) / XUnit + X1; for example X 10, XMin 0, XUnit 0.5
                // and X1 40 give 60. Both edges are clamped to X1 and X2.
                var x1 = (point.X - ChartInfo.XMin) / ChartInfo.XUnit - unit / 2 + ChartInfo.X1 ;
                x1 = x1 >= ChartInfo.X1 ? x1 : ChartInfo.X1;

                var x2 = (point.X - ChartInfo.XMin) / ChartInfo.XUnit + unit / 2 + ChartInfo.X1;
                x2 = x2 <= ChartInfo.X2 ? x2 : ChartInfo.X2;
                
                var y1 =  ChartInfo.Y2 - (point.Y - ChartInfo.YMin) / ChartInfo.YUnit;
                // A value below YMin would put the top under the baseline, so it is clamped to Y2
                // and the bar has no height.
                y1 = y1 >= ChartInfo.Y2 ? ChartInfo.Y2 : y1;
                 
                dc.DrawRectangle(fillBrush, linePen, new Rect(new Point(x1, y1), new Point(x2, ChartInfo.Y2)));
            }
        }
    }
}
