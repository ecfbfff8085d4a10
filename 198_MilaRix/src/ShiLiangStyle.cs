using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MilaRix
{
    /// <summary>
    /// Draws the vector (矢量) chart of ShiLiangControl on a square canvas: rings for the amplitude range
    /// RMin..RMax, spokes every 30 degrees, and one arrow per ShiLiangData (angle in degrees, length
    /// by amplitude), with a legend of the names.
    /// </summary>
    public class ShiLiangStyle
    {
        private static readonly Brush[] LineBrushes = { Brushes.Red, Brushes.Blue, Brushes.Green, Brushes.Orange, Brushes.Purple, Brushes.Brown, Brushes.Magenta, Brushes.Teal };

        public Canvas ChartCanvas { get; set; }
        public double RMax { get; set; }
        public double RMin { get; set; }
        public List<ShiLiangData> DataList { get; set; }

        private double Radius { get { return Math.Min(ChartCanvas.Width, ChartCanvas.Height) / 2 * 0.9; } }
        private Point Center { get { return new Point(ChartCanvas.Width / 2, ChartCanvas.Height / 2); } }

        /// <summary>
        /// Point of an amplitude at an angle (degrees, counter-clockwise from the right).
        /// </summary>
        public Point ToPoint(double r, double angle)
        {
            double span = RMax - RMin;
            double len = span > 0 ? (r - RMin) / span * Radius : 0;
            double a = angle * Math.PI / 180;
            return new Point(Center.X + len * Math.Cos(a), Center.Y - len * Math.Sin(a));
        }

        public void SetChartAxes()
        {
            const int rings = 4;
            for (int i = 1; i <= rings; i++)
            {
                double r = Radius * i / rings;
                Ellipse ring = new Ellipse { Width = 2 * r, Height = 2 * r, Stroke = Brushes.Gray, StrokeThickness = 0.5 };
                Canvas.SetLeft(ring, Center.X - r);
                Canvas.SetTop(ring, Center.Y - r);
                ChartCanvas.Children.Add(ring);
                TextBlock label = new TextBlock { Text = (RMin + (RMax - RMin) * i / rings).ToString("G4"), FontSize = 9 };
                Canvas.SetLeft(label, Center.X + r);
                Canvas.SetTop(label, Center.Y);
                ChartCanvas.Children.Add(label);
            }
            for (int angle = 0; angle < 360; angle += 30)
            {
                Point end = ToPoint(RMax, angle);
                ChartCanvas.Children.Add(new Line { X1 = Center.X, Y1 = Center.Y, X2 = end.X, Y2 = end.Y, Stroke = Brushes.LightGray, StrokeThickness = 0.5 });
            }
        }

        public void AddShiLiangChart(Canvas legendCanvas)
        {
            if (DataList == null)
                return;
            for (int i = 0; i < DataList.Count; i++)
            {
                ShiLiangData data = DataList[i];
                Brush brush = LineBrushes[i % LineBrushes.Length];
                Point end = ToPoint(data.m_rData, data.m_Angle);
                ChartCanvas.Children.Add(new Line { X1 = Center.X, Y1 = Center.Y, X2 = end.X, Y2 = end.Y, Stroke = brush, StrokeThickness = 2 });
                Ellipse head = new Ellipse { Width = 6, Height = 6, Fill = brush };
                Canvas.SetLeft(head, end.X - 3);
                Canvas.SetTop(head, end.Y - 3);
                ChartCanvas.Children.Add(head);
                if (legendCanvas != null)
                {
                    Rectangle mark = new Rectangle { Width = 12, Height = 4, Fill = brush };
                    Canvas.SetLeft(mark, 4);
                    Canvas.SetTop(mark, 8 + i * 16);
                    legendCanvas.Children.Add(mark);
                    TextBlock name = new TextBlock { Text = data.m_Name, FontSize = 11 };
                    Canvas.SetLeft(name, 20);
                    Canvas.SetTop(name, 2 + i * 16);
                    legendCanvas.Children.Add(name);
                }
            }
        }
    }
}
