/*
 * Draws a chart's grid, axis ticks and axis labels, and in the same layout pass writes the
 * plot-area bounds and the data-per-pixel scales into the shared ChartInfo that series visuals
 * read. Render requires ChartInfo and runs InitialRowCount, then the Y labels, horizontal lines,
 * vertical lines and X labels. That order matters: the Y labels set the left label width that the
 * lines depend on, and the vertical-line pass sets the column count that the X labels use.
 * DesireRender runs only the measuring part, with no drawing context, so layout values can be
 * computed before a real render.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Globalization;
using System.Windows.Controls;
using QUANOFEN;

namespace QUANOFEN
{
    class ChartBackgrid : DrawVisual
    {
        /// <summary>
        /// Number of vertical grid intervals; computed by DrawYLines and read afterwards by
        /// DrawXLabels.
        /// </summary>
        int columnCount;
        int rowCount;
        int unit = 5;
        /// <summary>
        /// Left band reserved for Y labels; it starts at 0, and DrawYLabels only ever widens it, to
        /// the widest label plus 5, unless it has been frozen.
        /// </summary>
        double yMaxAxisWidth;
        double ylineThickness = 2;
        double xlineThickness = 1;
        double fontsize = 12;
        double xMaxAxisHeight = 20;
        /// <summary>
        /// Length of a full tick mark and the gap between each label band and the plot.
        /// </summary>
        double dotWidth = 8;
        double actualLineHeight;
        double actualLineWidth;
        double penSize = 1;
        /// <summary>
        /// Preferred spacings; the actual spacing is stretched so that a whole number of intervals
        /// fills the space.
        /// </summary>
        double desireLineHeight = 50;
        double desireLineWidth = 120;
        string fontfamily = "Microsoft YaHei";
        Brush foregoundBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);

        internal ChartInfo ChartInfo { get; set; }

        internal int Decimal { get; set; }

        /// <summary>
        /// Y range of the grid, taken from ChartInfo, with 0 to 100 used when none is set.
        /// </summary>
        internal double MaxYValue 
        {
            get 
            { 
                if (ChartInfo != null)
                    return ChartInfo.YMax;

                return 100;
            }
        }

        internal double MinYValue 
        {
            get 
            {
                if (ChartInfo != null)
                    return ChartInfo.YMin;

                return 0;
            }
        }

        internal double MaxXValue 
        {
            get 
            {
                if (ChartInfo != null)
                    return ChartInfo.XMax;

                return 100;
            }
        }

        internal double MinXValue 
        {
            get 
            {
                if (ChartInfo != null)
                    return ChartInfo.XMin;
                
                return 0;
            }
        }

        /// <summary>
        /// Data units per horizontal pixel; the setter drops the value when there is no ChartInfo,
        /// as do the setters below.
        /// </summary>
        internal double XUnit 
        {
            get 
            {
                if (ChartInfo != null)
                    return ChartInfo.XUnit;

                return 0;
            }
            set
            {
                if (ChartInfo != null)
                    ChartInfo.XUnit = value;
            }
        }
        
        internal double YUnit 
        {
            get 
            {
                if (ChartInfo != null)
                    return ChartInfo.YUnit;
                
                return 0;
            }
            set
            {
                if (ChartInfo != null)
                    ChartInfo.YUnit = value;
            }
        }
        /// <summary>
        /// Left and right pixel edges of the plot, written by DrawYLabels.
        /// </summary>
        internal double X1
        {
            get 
            {
                if (ChartInfo != null)
                    return ChartInfo.X1;
                
                return 0;
            }
            set
            {
                if (ChartInfo != null)
                    ChartInfo.X1 = value;
            }
        }

        internal double X2 
        {
            get 
            {
                if (ChartInfo != null)
                    return ChartInfo.X2;
                
                return 0;
            }
            set
            {
                if (ChartInfo != null)
                    ChartInfo.X2 = value;
            }
        }

        internal System.Windows.Media.Brush ForegroundBrush
        {
            get
            {
                return foregoundBrush;
            }
            set
            {
                foregoundBrush = value;
            }     
        }

        internal bool isYMaxAxisWidthFrozen { get; set; }

        /// <summary>
        /// Assigning a width fixes it: DrawYLabels then leaves it unchanged even when a label is
        /// wider.
        /// </summary>
        internal double YMaxAxisWidth 
        {
            get
            {
                return yMaxAxisWidth;
            }
            set
            {
                yMaxAxisWidth = value;

                isYMaxAxisWidthFrozen = true;
            }
        }
        
        internal double Y1
        {
            get 
            {
                if (ChartInfo != null)
                    return ChartInfo.Y1;
                
                return 0;
            }
            set
            {
                if (ChartInfo != null)
                    ChartInfo.Y1 = value;
            }
        }

        internal double Y2 
        {
            get 
            {
                if (ChartInfo != null)
                    return ChartInfo.Y2;
                
                return 0;
            }
            set
            {
                if (ChartInfo != null)
                    ChartInfo.Y2 = value;
            }
        }

       
        // Indicate which lines (x, y called horizontal or vertical) should be shown.
        internal bool ShowXAxis { get; set; }
        internal bool ShowYAxis { get; set; }
        internal bool ShowXLines { get; set; }
        internal bool ShowYLines { get; set; }

        // The width and height of the bachground.
        internal double Width { get; set; }
        internal double Height { get; set;}
        internal Brush LineBrush{get;set;}
        internal ChartBackgrid()
        {
            ShowXAxis = true;
            ShowXLines = true;
            ShowYAxis = true;
            ShowYLines = true;
            Decimal = 2;
        }

        public override void Render(DrawingContext dc)
        {
            if (ChartInfo == null)
                throw new ArgumentNullException("ChartInfo can not be null");

            // Background will not draw, if not do this bind, it will be mouse seen bug.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(0,0,Width,Height));

            InitialRowCount();

            // Must precede the line passes, which place the plot's left edge at yMaxAxisWidth plus
            // dotWidth.
            DrawYLabels(dc);
            DrawXLines(dc);
            // Computes columnCount and actualLineWidth, so it has to run before DrawXLabels.
            DrawYLines(dc);
            DrawXLabels(dc);
        }

        public void DesireRender()
        {
            InitialRowCount();

            DrawYLabels(null); 
        }

        private void InitialRowCount()
        {
            // Example: Height 228 leaves h = 200, so rowCount = 4 and actualLineHeight = 50;
            // Height 240 leaves 212, which also gives 4 rows, each 53 pixels tall.
            double h = Height - xMaxAxisHeight - dotWidth;
            // A negative height leaves the previous row count and row height in place.
            if (h < 0) return;

            rowCount = (int)Math.Floor(h / desireLineHeight);

            if (rowCount < 1)
                rowCount = 1;

            actualLineHeight = h / rowCount;
        }

        private void DrawYLabels(DrawingContext dc)
        {
            // Value step per row; a Y range of 0 to 100 over 4 rows gives 25.
            double unitValue = (MaxYValue - MinYValue) / rowCount;
            if (ShowYAxis)
            {
                double text = Math.Round(MaxYValue, Decimal);
                for (int i = 0; i <= rowCount; i++)
                {
                    // The last label is set to the minimum directly rather than reached by
                    // repeated subtraction, so rounding cannot shift it.
                    if (i == rowCount)
                        text = Math.Round(MinYValue, Decimal);

                    FormattedText formatedText = GetFormattedText(text.ToString(), fontfamily, fontsize, foregoundBrush);

                    if (dc != null)
                        dc.DrawText(formatedText, new Point(0, i * actualLineHeight -formatedText.Height / 2));

                    text = Math.Round(text - unitValue, Decimal);

                    if (!isYMaxAxisWidthFrozen)
                        if (yMaxAxisWidth < formatedText.WidthIncludingTrailingWhitespace + 5)
                            yMaxAxisWidth = formatedText.WidthIncludingTrailingWhitespace + 5;
                }
            }

            // YUnit is data per pixel: with a step of 25 and h = 200, it is 25 / ((200 - 4) / 4) =
            // 25 / 49, about 0.51.
            YUnit = unitValue / ((Height - xMaxAxisHeight - dotWidth - ylineThickness * 2) / rowCount);
            X1 = yMaxAxisWidth + dotWidth + xlineThickness;
            X2 = Width;
        }

        private void DrawXLabels(DrawingContext dc)
        {
            var unitValue = (MaxXValue - MinXValue) / columnCount;
            if (ShowXAxis)
            {
                // X labels run from left to right starting at the minimum, with the last one set
                // to the maximum, as on the Y axis.
                double text = Math.Round(MinXValue, Decimal);
                for (int i = 0; i <= columnCount; i++)
                {
                    if (i == columnCount)
                        text = Math.Round(MaxXValue, Decimal);

                    var formatedText = GetFormattedText(text.ToString(), fontfamily, fontsize, foregoundBrush);

                    // Each label is centred horizontally under its vertical line, in the band
                    // below the ticks; unlike the Y labels, this step needs a real drawing
                    // context.
                    dc.DrawText(formatedText, new Point(i * actualLineWidth + yMaxAxisWidth + dotWidth - formatedText.WidthIncludingTrailingWhitespace / 2, Height - xMaxAxisHeight));

                    text = Math.Round(text + unitValue, Decimal);
                }
            }
            // Example: an X range of 0 to 300 over 3 columns with w = 460 gives 100 / ((460 - 2) /
            // 3), about 0.655 data units per pixel.
            XUnit = unitValue / ((Width - yMaxAxisWidth - dotWidth - xlineThickness*2) / columnCount);
        }

        private FormattedText GetFormattedText(String text, string typeface, double fontsize, Brush foregound)
        {
            return new FormattedText(
                text,
                                    CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                new Typeface(typeface),
                fontsize,
                foregound);
        }

        private void DrawXLines(DrawingContext dc)
        {
            // The pen width is divided by the display scale so that a 1-unit pen covers one device
            // pixel, for example 0.667 units at 150 percent scaling.
            double penFactor = GetDpiFactor();
            Pen p = new Pen(LineBrush, penSize * penFactor);
            double halfPenThick = p.Thickness / 2;
            GuidelineSet g = new GuidelineSet();
            p.Freeze();
            for (int j = 0; j <= rowCount; j++)
            {
                // With ShowXLines off, only the top and bottom edges are drawn.
                if (ShowXLines || j == 0 || j == rowCount)
                {
                    Point start = new Point(yMaxAxisWidth + dotWidth, actualLineHeight * j);
                    Point ending = new Point(Width, actualLineHeight * j);
                    // A guideline offset by half the pen width snaps the line to the pixel grid;
                    // the same set is reused, so each push also carries every earlier guideline.
                    g.GuidelinesY.Add(start.Y + halfPenThick);
                    dc.PushGuidelineSet(g);
                    dc.DrawLine(p, start, ending);
                    dc.Pop();
                }
            }

            for (int j = 0; j <= rowCount; j++)
            {
                // Without a Y axis the tick pass is skipped; returning here ends the method.
                if (!ShowYAxis)
                    return;

                double yUnit = actualLineHeight / unit;
                if (j != rowCount)
                {
                    for (int i = 0; i < unit; i++)
                    {
                        Point yUnitStart = new Point(yMaxAxisWidth + dotWidth / 2, actualLineHeight * j + yUnit * i);
                        // The first tick of each row sits on a grid line and spans the full
                        // dotWidth; the rest are half length.
                        if (i == 0)
                            yUnitStart = new Point(yMaxAxisWidth, actualLineHeight * j + yUnit * i);

                        Point yUnitEnd = new Point(yMaxAxisWidth + dotWidth, actualLineHeight * j + yUnit * i);

                        g.GuidelinesY.Add(yUnitStart.Y + halfPenThick);
                        dc.PushGuidelineSet(g); 
                        dc.DrawLine(p, yUnitStart, yUnitEnd);
                        dc.Pop();
                    }
                }
                else
                {
                    // The bottom boundary gets a single full-length tick, since no row lies below
                    // it.
                    Point yUnitEnd = new Point(yMaxAxisWidth + dotWidth, actualLineHeight * j);
                    Point yUnitStart = new Point(yMaxAxisWidth, actualLineHeight * j);
                    g.GuidelinesY.Add(yUnitStart.Y + halfPenThick);
                    dc.PushGuidelineSet(g);
                    dc.DrawLine(p, yUnitStart, yUnitEnd);
                    dc.Pop();
                }
            }
        }

        private void DrawYLines(DrawingContext dc)
        {
            // Plot width to the right of the label band and ticks; a negative width returns before
            // anything is updated, including Y1 and Y2.
            double w = Width - yMaxAxisWidth - dotWidth;
            if (w < 0) return;

            // Example: Width 500 with a 32-pixel label band leaves 460, which gives 3 columns of
            // about 153.3 pixels.
            columnCount = (int)Math.Floor(w / desireLineWidth);
            if (columnCount < 1)
                columnCount = 1;

            actualLineWidth = w / columnCount;

            double penFactor = GetDpiFactor();
            Pen p = new Pen(LineBrush, penSize * penFactor);
            double halfPenThick = p.Thickness / 2;
            GuidelineSet g = new GuidelineSet();
            p.Freeze();
            for (int j = 0; j <= columnCount; j++)
            {
                if (ShowYLines || j == 0 || j == columnCount)
                {
                    var start = new Point(yMaxAxisWidth + dotWidth + actualLineWidth * j, 0);
                    var ending = new Point(yMaxAxisWidth + dotWidth + actualLineWidth * j, Height - xMaxAxisHeight - dotWidth);
                    g.GuidelinesX.Add(start.X + halfPenThick);
                    dc.PushGuidelineSet(g);
                    dc.DrawLine(p, start, ending);
                    dc.Pop();
                }
            }
            for (int j = 0; j <= columnCount; j++)
            {
                if (!ShowXAxis)
                    break;

                double xUnit = actualLineWidth / unit;
                if (j != columnCount)
                {
                    for (int i = 0; i < unit; i++)
                    {
                        Point xUnitLineStart = new Point(yMaxAxisWidth + dotWidth + actualLineWidth * j + xUnit * i, Height - xMaxAxisHeight - dotWidth);
                        Point xUnitLineEnd = new Point(yMaxAxisWidth + dotWidth + actualLineWidth * j + xUnit * i, Height - xMaxAxisHeight - dotWidth / 2);
                        // As on the Y axis, the first tick of each column is full length and the
                        // rest reach down half as far.
                        if (i == 0)
                            xUnitLineEnd = new Point(yMaxAxisWidth + dotWidth + actualLineWidth * j + xUnit * i, Height - xMaxAxisHeight);

                        g.GuidelinesY.Add(xUnitLineStart.Y + halfPenThick);
                        dc.PushGuidelineSet(g);
                        dc.DrawLine(p, xUnitLineStart, xUnitLineEnd);
                        dc.Pop();
                    }
                }
                else
                {
                    Point xUnitLineStart = new Point(yMaxAxisWidth + dotWidth + actualLineWidth * j, Height - xMaxAxisHeight - dotWidth);
                    Point xUnitLineEnd = new Point(yMaxAxisWidth + dotWidth + actualLineWidth * j, Height - xMaxAxisHeight);
                    g.GuidelinesY.Add(xUnitLineStart.Y + halfPenThick);
                    dc.PushGuidelineSet(g);
                    dc.DrawLine(p, xUnitLineStart, xUnitLineEnd);
                    dc.Pop();

                }
            }

            // Vertical plot bounds for series visuals, inset by ylineThickness; Height 228 gives
            // Y1 = 2 and Y2 = 198.
            Y1 = ylineThickness;    
            Y2 = Height - xMaxAxisHeight - dotWidth - ylineThickness;
        }

        private double GetDpiFactor()
        {
            // Get Dpi from window.
            PresentationSource s = PresentationSource.FromVisual(this);
            // M11 is the horizontal device scale; when the visual is not attached to a
            // presentation source, a factor of 1 is used.
            if(s != null)
                return 1/s.CompositionTarget.TransformToDevice.M11;

            return 1.0;
        }
    }
}
