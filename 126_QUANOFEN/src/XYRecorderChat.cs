/*
 * Plots one or more X-Y lines in a chart framed by margins, with numeric axis labels in exponent
 * notation. AddLines stores valid line pairs in an XYRecordSet and renders. DrawContent then takes
 * the combined bounds of all lines, widens a zero-width range, draws tick labels and units, and
 * maps each sample into the plot area using originPoint, chartWidth and chartHeigth. Unit texts
 * and the line type are stored in the record set, and the chart re-renders on resize or when a
 * digit count changes.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;

namespace QUANOFEN
{
    public class XYRecorderChat : BasicChat
    {
        public XYRecorderChat():base()
        {
            m_RecordSet = new XYRecordSet();
            this.SizeChanged += new SizeChangedEventHandler(XYRecorderChat_SizeChanged);
        }

        void XYRecorderChat_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Render();
        }

        /// <summary>
        /// Margins of 40 left and right and 20 top and bottom leave room for the axis labels and
        /// for the Y unit drawn in the top margin.
        /// </summary>
        protected override Thickness chartMargin
        {
            get
            {
                return new Thickness(40, 20, 40, 20);
            }
        }

        public string YAxieText
        {
            get
            {
                return m_RecordSet.UnitY;
            }
            set
            {
                m_RecordSet.UnitY = value;
            }
        }

        public string XAxieText
        {
            get
            {
                return m_RecordSet.UnitX;
            }
            set
            {
                m_RecordSet.UnitX = value;
            }
        }

        public XYLineType XYLineType
        {
            get
            {
                return m_RecordSet.XYLineType;
            }
            set
            {
                m_RecordSet.XYLineType = value;
            }
        }

        public override int YDigitalCount
        {
            get
            {
                return _YDigitalCount;
            }
            set
            {
                _YDigitalCount = value;
                this.Render();
            }
        }

        public override int XDigitalCount
        {
            get
            {
                return _XDigitalCount;
            }
            set
            {
                _XDigitalCount = value;
                this.Render();
            }
        }

        /// <summary>
        /// Does not render: the old lines stay on screen until the next render, such as from
        /// AddLines or a resize.
        /// </summary>
        public void ClearLines()
        {
            m_RecordSet.ClearLines();
        }

        public void AddLines(List<float[]> lstXData, List<float[]> lstYData, List<Brush> lstBrush, int yDigitalCount = 2, int xDigitalCount = 2)
        {
             // The fields are set directly rather than through the properties, so only the single
             // Render at the end runs.
             _YDigitalCount = yDigitalCount;
             _XDigitalCount = xDigitalCount;
            // lstYData and lstBrush are indexed by the same i, so each needs at least as many
            // entries as lstXData. Pairs with a null array or unequal lengths are skipped without
            // notice.
            for (int i = 0; i < lstXData.Count; i++)
            {
                float[] xData = lstXData[i];
                float[] yData = lstYData[i];
                if (null != xData && null != yData && xData.Length == yData.Length)
                {
                    m_RecordSet.AddLine(xData, yData, lstBrush[i]);
                }
            }
            Render();
        }

        protected override void DrawContent(System.Windows.Media.DrawingContext drawingContext)
        {
            base.DrawContent(drawingContext);

            if (m_RecordSet.LineCount == 0)
            {
                return;
            }

            float minX, maxX;
            m_RecordSet.GetMinMaxX(out minX, out maxX);

            // A single X value would make the scale divide by zero; widening the range to
            // min..min+1 puts all points at the left edge.
            if (minX == maxX)
            {
                maxX = minX + 1;
            }

            float minY, maxY;
            m_RecordSet.GetMinMaxY(out minY, out maxY);

            // A flat Y range is widened by 1 on each side, so a constant line is drawn across the
            // middle of the plot.
            if (minY == maxY)
            {
                maxY += 1;
                minY -= 1;
            }

            // The Rect carries the data range, not screen coordinates; DrawAxes reads only its
            // Left, Top, Width and Height to build labels.
            DrawAxes(drawingContext, new Rect(minX, minY, maxX - minX, maxY - minY), m_RecordSet.UnitX, m_RecordSet.UnitY);

            List<XYRecordData> xyRecordSets = m_RecordSet.GetLines();
            for (int i = 0; i < xyRecordSets.Count; i++)
            {
                DrawXYRecordSet(drawingContext, xyRecordSets[i], minX, maxX, minY, maxY);
            }
        }

        private void DrawAxes(System.Windows.Media.DrawingContext drawingContext, Rect rect, string unitX, string unitY)
        {
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.GetCultureInfo("en-us");
            FlowDirection flowDirection = FlowDirection.LeftToRight;
            Typeface typeface = new Typeface("Verdana");

            // numGrids ticks give numGrids - 1 intervals, and labels go at both ends and at every
            // interval boundary.
            double xGridWidth = chartWidth / (numGrids - 1);
            double yGridHeight = chartHeigth / (numGrids - 1);

            for (int i = 0; i < numGrids; i++)
            {
                double a = (double)i / (numGrids - 1);

                // xAxiePoint 为 x坐标轴上文字的输出起始点位置
                Point xAxiePoint = new Point(originPoint.X + xGridWidth * i, originPoint.Y);

                // The label interpolates linearly across the data range and uses exponent format;
                // with 2 digits, 12345 shows as 1.23E+004.
                string str = (rect.Width * a + rect.Left).ToString("E" + _XDigitalCount.ToString());

                FormattedText text = new FormattedText(str,
                    culture, flowDirection, typeface, 10, Brushes.WhiteSmoke);

                // 根据每一标记点在 x轴的方位确定该文字的对齐方式。 最左边的标记左对齐，
                // 最右边标记右对齐， 其余居中对齐
                if (0 == i)
                {
                    text.TextAlignment = TextAlignment.Left;
                }
                else if ((numGrids - 1) == i)
                {
                    text.TextAlignment = TextAlignment.Right;
                }
                else
                {
                    text.TextAlignment = TextAlignment.Center;
                }
                drawingContext.DrawText(text, xAxiePoint);

                // The X unit is drawn left-aligned at the last tick, so it starts where the
                // right-aligned last value ends.
                if ((numGrids - 1) == i)
                {
                    FormattedText unitText = new FormattedText(string.Format("{0}", unitX),
                        culture, flowDirection, typeface, 10, Brushes.WhiteSmoke);
                    unitText.TextAlignment = TextAlignment.Left;
                    drawingContext.DrawText(unitText, xAxiePoint);
                }

                // 获取竖排文字的 输出起始点坐标
                Point yAxiePoint = new Point(originPoint.X - 18, originPoint.Y - i * yGridHeight);
                // 竖排文字的内容
                string yText = (rect.Height * a + rect.Top).ToString("E" + _YDigitalCount.ToString());
                // 根据字符 和 字体创建 文本处理对象
                FormattedText FormattedYText = new FormattedText(yText, culture, flowDirection,
                    typeface, 10, Brushes.WhiteSmoke);
                FormattedYText.TextAlignment = TextAlignment.Left;

                // The first label is shifted up by its full length and middle labels by half,
                // which places the rotated text relative to its tick; the last label is not
                // shifted.
                if (0 == i)
                {
                    yAxiePoint.Y -= FormattedYText.Width;
                }
                else if ((numGrids - 1) != i)
                {
                    yAxiePoint.Y -= FormattedYText.Width / 2;
                }
                // 调用辅助方法输出竖排文字
                DrawingHelper.DrawTextVertically(drawingContext, FormattedYText, yAxiePoint,
                    FormattedYText.Height, FormattedYText.Width, System.Drawing.Color.LightSlateGray);

                if ((numGrids - 1) == i) // 最后输出轴的单位
                {
                    FormattedText unitText = new FormattedText(string.Format(" {0}", unitY),
                        culture, flowDirection, typeface, 10, Brushes.WhiteSmoke);
                    unitText.TextAlignment = TextAlignment.Center;

                    // The unit is centered on the left margin and vertically centered in the top
                    // margin. A 13-pixel-high text with a top margin of 20 is drawn at y 3.5.
                    drawingContext.DrawText(unitText, new Point(chartMargin.Left, chartMargin.Top / 2 - unitText.Height / 2));
                }

            }
        }

        private void DrawXYRecordSet(DrawingContext drawingContext, XYRecordData xyRecordData, float minX, float maxX, float minY, float maxY)
        {
            Point[] drawingPoints = GetDrawingPoints(xyRecordData, minX, maxX, minY, maxY);

            Pen linePen = new Pen(xyRecordData.LineBrush, 1);

            // Any type other than Line draws dots and any type other than Dot draws segments, so a
            // value that is neither draws both.
            if (m_RecordSet.XYLineType != XYLineType.Line)
            {
                for (int i = 0; i < drawingPoints.Length; i++)
                {
                    drawingContext.DrawEllipse(xyRecordData.LineBrush, linePen, drawingPoints[i], 1, 1);
                }
            }
            if (m_RecordSet.XYLineType != XYLineType.Dot)
            {
                // Segments join consecutive samples in stored order, not in order of X.
                for (int i = 0; i < drawingPoints.Length - 1; i++)
                {
                    drawingContext.DrawLine(linePen, drawingPoints[i], drawingPoints[i + 1]);
                }
            }
        }

        private Point[] GetDrawingPoints(XYRecordData xyRecordData, float minX, float maxX, float minY, float maxY)
        {
            Point[] result = new Point[xyRecordData.Length];

            for (int i = 0; i < result.Length; i++)
            {
                float x = 0, y = 0;
                xyRecordData.GetData(i, ref x, ref y);
                result[i] = GetDrawingLocation(x, y, minX, maxX, minY, maxY);
            }
            return result;
        }

        private Point GetDrawingLocation(float x, float y, float minX, float maxX, float minY, float maxY)
        {
            // For X in 0..10, chartWidth 400 and originPoint.X 40, x = 2.5 maps to 140. Y is
            // subtracted because screen Y grows downward: y = 0 in -1..1, with chartHeigth 200 and
            // originPoint.Y 220, maps to 120.
            float a = (x - minX) / (maxX - minX);
            float b = (y - minY) / (maxY - minY);

            return new Point(originPoint.X + chartWidth * a, originPoint.Y - chartHeigth * b);
        }

        private XYRecordSet m_RecordSet;

    }
}
