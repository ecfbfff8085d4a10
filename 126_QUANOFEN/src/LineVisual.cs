/*
 * Draws a data series as a polyline of 1-pixel segments in the series fill brush. The point list
 * from JumpDataHelper.JumpData is stored in DataSerial.AttachInfo and reused on later renders
 * until ChartInfo.IsChartDataChanged is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;

namespace QUANOFEN
{
    public enum ViewType
    {
        Line,
        LineSeton
    }

    public class BigDataLineVisual : ChartVisual
    {
        Pen linePen;

        public override void Render(DrawingContext dc)
        {
            if (ChartInfo == null)
                throw new ArgumentNullException("ChartInfo can not be null");

            if (DataSerial == null || DataSerial.DataPoints == null || DataSerial.DataPoints.Count <= 0)
                return;

            if (DataSerial.FillBrush == null)
                return;

            linePen = new Pen(DataSerial.FillBrush, 1);

            DataSerial.FillBrush.Freeze();
            linePen.Freeze();

            IList<XY2> dataSource = null;
            IList<XY2> attachedPoints = DataSerial.AttachInfo as IList<XY2>;
            if (attachedPoints != null && !ChartInfo.IsChartDataChanged)
            {
                dataSource = attachedPoints;
            }
            else
            {
                var originalData = DataSerial.DataPoints;
                dataSource = JumpDataHelper.JumpData(originalData);
                DataSerial.AttachInfo = dataSource;
            }
          
            // Here is a simple DrawLine.
            var from = new Point(0, 0);
            var to = new Point(0, 0);
            // Fewer than two points draw nothing.
            for (int i = 0; i < dataSource.Count - 1; i++)
            {
                if (i != 0)
                {
                    // Each segment starts at the previous end point, so every point is mapped to
                    // pixels only once.
                    from = to;
                }
                else
                {
                    from.X = (dataSource[i].X - ChartInfo.XMin) / ChartInfo.XUnit + ChartInfo.X1;
                    // Y is flipped because screen Y grows downward: with Y2 198, YMin 0 and YUnit
                    // 0.5, a value of 25 lands at 198 - 50 = 148.
                    from.Y = ChartInfo.Y2 - (dataSource[i].Y - ChartInfo.YMin) / ChartInfo.YUnit;
                }
                to.X = (dataSource[i + 1].X - ChartInfo.XMin) / ChartInfo.XUnit + ChartInfo.X1;
                to.Y = ChartInfo.Y2 - (dataSource[i + 1].Y - ChartInfo.YMin) / ChartInfo.YUnit;

                dc.DrawLine(linePen, from, to);
            }
           
        }
    }
}
