/*
 * Draws a vertical cursor line on a 2D chart, using the layout in Chart.ChartInfo on each Render.
 * CurrentXValue is in data units and is turned into a pixel X. For each data series, the sample
 * lying within half a pixel of that X gets a double-headed arrow and a "Y:" text, after an "X:"
 * text, all collected in DataSeriesInfoList. Found samples are cached per series; Move steps each
 * cached sample to its neighbour, and the next Render snaps the cursor to those samples. Changing
 * CurrentXValue clears the cache, and Decorator's CurrentXValue is kept in step whenever the
 * cursor snaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace QUANOFEN
{
    /// <summary>
    /// 2D绑带光标组件，提供鼠标跟从、键盘上下左右键移动光标
    /// </summary>
    public class SingleCursorVisual : ChartVisual
    {
        public Chart2D Chart { get; set; }

        public SingleCursorDecorator Decorator { get; set; }

        /// <summary>
        /// The cursor position in data units, as opposed to the pixel X computed during rendering.
        /// </summary>
        private double currentXValue;
        private List<FormattedText> dataSeriesInfoList = new List<FormattedText>();
        private Brush cursorBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 255));
        private const double ArrowWidth = 10;
        /// <summary>
        /// The current sample for each series; Move changes it and a keyboard-driven render reads
        /// it.
        /// </summary>
        private Dictionary<DataSeries, XY2> currentXY2s = new Dictionary<DataSeries, XY2>();
        /// <summary>
        /// Set by Move and cleared at the end of the next render, so only one render follows each
        /// keyboard step.
        /// </summary>
        private bool isKeyMove = false;

        /// <summary>
        /// 显示数据的字体
        /// </summary>
        public string FontFamily { get; set; }
        /// <summary>
        /// 显示数据的字体大小
        /// </summary>
        public double FontSize { get; set; }
        /// <summary>
        /// 光标颜色
        /// </summary>
        public Color CursorColor { get; set; }
        /// <summary>
        /// 光标线类型
        /// </summary>
        public DashStyle LineStyleCursor1 { get; set; }

        /// <summary>
        /// 鼠标是否是手动移动了
        /// </summary>
        public bool IsMouseMove { get; set; }

        public override void Render(DrawingContext dc)
        {
            // A missing Chart throws; a chart with no ChartInfo is skipped without drawing.
            if (Chart == null) { throw new ArgumentNullException("Chart can not be null"); }
            ChartInfo = Chart.ChartInfo;
            if (ChartInfo == null) return;
            // Rebuilt each render so changes to CursorColor show; RenderSingleCursor then freezes
            // it.
            cursorBrush = new SolidColorBrush(CursorColor);
            RenderSingleCursor(dc);
        }

        /// <summary>
        /// 绘制单带光标
        /// </summary>
        /// <param name="dc"></param>
        private void RenderSingleCursor(DrawingContext dc)
        {
            if (null != cursorBrush && cursorBrush.CanFreeze)
            {
                cursorBrush.Freeze();
            }
            Pen linePen = new Pen(cursorBrush, 1);
            linePen.DashStyle = LineStyleCursor1;  
            linePen.Freeze();
            // The clone is unfrozen, so the 0.8 opacity applies only to the handle rectangle and
            // not to the line.
            Brush rect = cursorBrush.Clone();
            rect.Opacity = 0.8;
            if (rect.CanFreeze)
            {
                rect.Freeze();
            }

            //绘制游标分割线
            var x = (CurrentXValue - ChartInfo.XMin) / ChartInfo.XUnit + ChartInfo.X1 ;

            // 绘制 I 区
            dc.DrawRectangle(rect, null, new Rect(x - 4, ChartInfo.Y1 - 5, 8, 18));
            // 绘制线与游标的区域
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(x - 1, ChartInfo.Y1, 2, ChartInfo.Y2 - ChartInfo.Y1));
            // 绘制线
            dc.DrawLine(linePen, new Point(x, ChartInfo.Y1 - 1), new Point(x, ChartInfo.Y2 + 2));
            // A 14-point black "I" is centred on the handle drawn at the top of the line.
            var gField = GetFormattedText("I", FontFamily, 14, Brushes.Black);
            dc.DrawText(gField, new Point(x - gField.Width / 2, ChartInfo.Y1 - gField.Height / 2 + 5));

            //清空数据集的FormatText
            dataSeriesInfoList.Clear();
            // The list is rebuilt on every render, with this X line first and one Y line per
            // matched series after it.
            var indexFormatText = GetFormattedText("X: " + Math.Round(CurrentXValue, 4).ToString(), FontFamily, FontSize, Brushes.White);
            dataSeriesInfoList.Add(indexFormatText);

            //绘制箭头及取数据集
            if (ChartInfo.DataSeries != null)
            {
                foreach (DataSeries ds in ChartInfo.DataSeries)
                {
                    // Takes the first sample within half a pixel of the cursor line, and this is
                    // NaN when no sample is that close.
                    XY2 dp = GetCurrentDataPoint(ds, x);
                    // On a keyboard step, a cached series uses its stored sample whatever its
                    // distance, and the cursor takes that sample's X, so with several series the
                    // last cached one decides the position; uncached series get no arrow.
                    if (isKeyMove)
                    {
                        if (currentXY2s != null && currentXY2s.ContainsKey(ds))
                        {
                            dp = currentXY2s[ds];
                            RenderWEArrow(dc, ds, dp);
                            // The field is set directly so the stored samples of series handled
                            // later in this loop stay in place.
                            currentXValue = dp.X;
                            if (Decorator != null)
                                Decorator.CurrentXValue = dp.X;

                        }
                    }
                    else if (!double.IsNaN(dp.X))
                        RenderWEArrow(dc, ds, dp);

                    // A series with no sample near the line adds no Y text and no cache entry.
                    if (double.IsNaN(dp.X)) continue;
                    var y = dp.Y;
                    if (IsMouseMove)
                    {
                        // Going through the property clears the cache whenever X changes, so
                        // entries cached earlier in this loop are dropped.
                        CurrentXValue = dp.X;
                        if (Decorator != null)
                            Decorator.CurrentXValue = dp.X;
                    }
                    var yFormatText = GetFormattedText("Y: " + Math.Round(y, 4).ToString(), FontFamily, FontSize, ds.FillBrush);
                    dataSeriesInfoList.Add(yFormatText);
                    // Existing entries are kept, so a cached sample stays until CurrentXValue
                    // changes or Move replaces it.
                    if (currentXY2s != null && !currentXY2s.ContainsKey(ds)) { currentXY2s.Add(ds, dp); }

                }
            }
            isKeyMove = false;
        }

        /// <summary>
        /// 格式化文本
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fontSize"></param>
        /// <param name="foregound"></param>
        /// <returns></returns>
        private FormattedText GetFormattedText(string text, string typeface, double fontsize, Brush foregound)
        {
            return new FormattedText(text, System.Globalization.CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight,
                 new Typeface(typeface), fontsize, foregound);
        }

        /// <param name="dc"></param>
        /// <param name="ds"></param>
        /// <param name="xy"></param>
        private void RenderWEArrow(DrawingContext dc, DataSeries ds, XY2 xy)
        {
            // Converts data to pixels, with Y flipped so larger values sit higher; for example
            // XMin 0, XUnit 0.5 and X1 40 put x = 10 at pixel 60.
            var X = (xy.X - this.ChartInfo.XMin) / this.ChartInfo.XUnit + this.ChartInfo.X1;
            var Y = this.ChartInfo.Y2 - (xy.Y - this.ChartInfo.YMin) / this.ChartInfo.YUnit;

            Pen wp = new Pen(ds.FillBrush, 1);
            if (wp.CanFreeze)
            {
                wp.Freeze();
            }
            // Draws a 20-pixel horizontal line centred on the sample, with a 5-pixel arrowhead at
            // each end.
            dc.DrawLine(wp, new Point(X - ArrowWidth, Y), new Point(X - 5, Y - 5));
            dc.DrawLine(wp, new Point(X - ArrowWidth, Y), new Point(X - 5, Y + 5));
            dc.DrawLine(wp, new Point(X - ArrowWidth, Y), new Point(X + ArrowWidth, Y));
            dc.DrawLine(wp, new Point(X + ArrowWidth, Y), new Point(X + 5, Y - 5));
            dc.DrawLine(wp, new Point(X + ArrowWidth, Y), new Point(X + 5, Y + 5));
        }

        /// <summary>
        /// 移动游标
        /// </summary>
        /// <param name="isNext"></param>
        public void Move(bool isNext)
        {
            // The flag is set even when nothing is cached; the next render then draws arrows only
            // for series that have entries.
            isKeyMove = true;
            if (this.ChartInfo.DataSeries != null && currentXY2s != null)
            {
                foreach (DataSeries ds in this.ChartInfo.DataSeries)
                {
                    if (currentXY2s.ContainsKey(ds))
                    {
                        var xy2 = currentXY2s[ds];
                        if (ds.DataPoints != null)
                        {
                            // IndexOf matches by equality; at -1 a next step moves to the first
                            // sample and a previous step does nothing, and at either end of the
                            // list the sample stays put.
                            var index = ds.DataPoints.IndexOf(xy2);
                            if (isNext)
                            {
                                if (index < ds.DataPoints.Count - 1)
                                {
                                    var xyn = ds.DataPoints[++index];
                                    currentXY2s[ds] = xyn;
                                }
                            }
                            else
                            {
                                if (index > 0)
                                {
                                    var xyn = ds.DataPoints[--index];
                                    currentXY2s[ds] = xyn;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前数据源中与X位置对应的数据点
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        private XY2 GetCurrentDataPoint(DataSeries ds, double x)
        {
            // Takes the first sample in list order within 0.5 pixel, not the nearest; if none
            // matches, the result is (NaN, NaN).
            XY2 xy = ds.DataPoints.Where(
                r => Math.Abs((r.X - ChartInfo.XMin) / ChartInfo.XUnit + ChartInfo.X1 - x) < 0.5).DefaultIfEmpty(new XY2(double.NaN, double.NaN)).First();
            return xy;
        }

        /// <summary>
        /// 光标变化后FormatText
        /// </summary>
        public List<FormattedText> DataSeriesInfoList { get { return dataSeriesInfoList; } }

        public double CurrentXValue
        {
            get { return currentXValue; }
            set
            {
                // Setting the same value keeps the cache; a new value clears it, so the next
                // render looks up samples near the new position.
                if (currentXValue != value)
                {
                    currentXValue = value;
                    currentXY2s.Clear();
                }
            }
        }
    }
}
