/*
 * Draws a small info box onto a chart: a gray title bar holding Title, above a translucent dark
 * panel that lists the prebuilt text rows in DataSeriesInfoList. Render requires Chart and takes
 * its ChartInfo on every call. It returns without drawing when ChartInfo is null or when no row
 * list has been set. The box sits at POrigin, which is filled from ChartInfo.X1 and Y1 only while
 * it is NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;

namespace QUANOFEN
{
    public class ChartVisual : DrawVisual
    {
        public DataSeries DataSerial { get; set; }

        public ChartInfo ChartInfo { get; set; }
    }

    public class DrawVisual : DrawingVisual
    {
        /// <summary>
        /// Empty hook that subclasses override to paint into a supplied DrawingContext.
        /// </summary>
        public virtual void Render(DrawingContext dc)
        {
        }
    }


    public class SingleCursorInfoVisual : ChartVisual
    {
        public Point POrigin = new Point(double.NaN, double.NaN);

        public Chart2D Chart
        {
            get;
            set;
        }

        public string FontFamily
        {
            get;
            set;
        }

        public double FontSize
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        private List<FormattedText> dataSeriesInfoList;

        public override void Render(DrawingContext dc)
        {
            if (null == Chart)
            {
                throw new ArgumentNullException("Chart can not be null");
            }

            ChartInfo = Chart.ChartInfo;

            if (null == this.ChartInfo)
            {
                return;
            }
            RenderSelectionInfos(dc);
        }

        private void RenderSelectionInfos(DrawingContext dc)
        {
            // 设置 minWidth 和 rowHeight 的 最小值 是为了视觉效果，不让绘制出来的结果太小，看不清
            const double minWidth = 80;
            double rowHightInterval = 20;

            // 先根据字体大小算出每行的高度，目的是为了确定 titleRect 的初始值
            FormattedText title = GetFormattedText(this.Title, FontFamily, FontSize, Brushes.Black);
            rowHightInterval = title.Height + 5;


            if (null == dataSeriesInfoList)
            {
                return;
            }

            // 算出列宽值 
            double width = 0;
            if (dataSeriesInfoList.Count > 0)
            {
                // Width is the widest row plus 6 pixels of padding: rows 120 and 60 wide give 126.
                // Anything under 80 is raised to 80, including the result for an empty list.
                width = this.dataSeriesInfoList.Max(F => F.Width) + 6;
            }
            width = width < minWidth ? minWidth : width;

            // 计算总体高度
            double totalHeigth = this.dataSeriesInfoList.Sum(F => F.Height + 2);

            // Once set, POrigin is no longer overwritten, so the box stays in place on later
            // renders.
            if (double.IsNaN(POrigin.X) || double.IsNaN(POrigin.Y))
            {
                POrigin.X = this.ChartInfo.X1;
                POrigin.Y = this.ChartInfo.Y1;
            }

            // Rows start one title-bar height below the origin, at the top of the dark panel.
            double y = rowHightInterval;

            dc.DrawRectangle(Brushes.Gray, null, new Rect(POrigin.X, POrigin.Y, width, rowHightInterval));
            dc.DrawText(title, new Point(POrigin.X + 3, POrigin.Y + 2));

            // 绘制数据体背景
            dc.DrawRectangle(new SolidColorBrush(Color.FromArgb(0x88, 0, 0, 0)), null, new Rect(POrigin.X, POrigin.Y + rowHightInterval, width, totalHeigth));

            // 输出行

            if (this.dataSeriesInfoList.Count > 0)
            {
                foreach (var formateText in this.dataSeriesInfoList)
                {
                    dc.DrawText(formateText, new Point(POrigin.X + 3, POrigin.Y + 2 + y));
                    // Each row advances by its own height plus 2, the same term summed into
                    // totalHeigth, so the panel's height matches the rows.
                    y = y + formateText.Height + 2;
                }
            }
        }

        private FormattedText GetFormattedText(string text, string typeface, double fontsize, Brush foregound)
        {
            return new FormattedText(text, System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight, new Typeface(typeface), fontsize, foregound);
        }

        internal List<FormattedText> DataSeriesInfoList
        {
            get { return dataSeriesInfoList; }
            set { dataSeriesInfoList = value; }
        }
    }
}
