/*
 * Lays out and paints a list of DisplayInfo items as a two-column table. The first item is a
 * header band across the full width. Each later item is a row whose title is right-aligned against
 * the value column. GetMaxWidth measures every item with the given Graphics, fills in each item's
 * titleWidth, and stores column widths and row heights in fields. The DrawingString overloads read
 * those fields to place backgrounds and text. MaxWidth and MaxHeight report the last measured
 * layout, so a caller can size a surface after GetMaxWidth or Drawing has run.
 */
namespace ProjectChat
{
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// 绘制对象
    /// </summary>
    public class DrawContent
    {
        /// <summary>
        /// 标题最大宽度
        /// </summary>
        private float maxTitleWidth;
        /// <summary>
        /// 标题最大高度
        /// </summary>
        private float maxTitleHeight;
        /// <summary>
        /// 第一个值最大宽度
        /// </summary>
        private float maxFirstValueWidth;
        /// <summary>
        /// 第二个值最大宽度
        /// </summary>
        private float maxSecondValueWidth;
        /// <summary>
        /// 值的高度
        /// </summary>
        private float valueHeiht;
        /// <summary>
        /// 最大宽度
        /// </summary>
        private float maxWidth;
        /// <summary>
        /// 总行数
        /// </summary>
        private int rowCount;

        /// <summary>
        /// 最大高度
        /// </summary>
        public int MaxHeight
        {
            // Header height plus one row height for each remaining item; e.g. a header of 20, rows
            // of 15 and four items give 20 + 15 × 3 = 65. Items skipped at draw time still count
            // here.
            get { return (int)(this.maxTitleHeight + this.valueHeiht * (this.rowCount - 1)); }
        }

        /// <summary>
        /// 最大宽度
        /// </summary>
        public int MaxWidth
        {
            get { return (int)this.maxWidth; }
        }

        /// <summary>
        /// 绘制
        /// </summary>
        public void Drawing(Graphics g, List<DisplayInfo> content)
        {
            // Measuring must come first, because the draw methods read the widths, heights and
            // titleWidth values it sets. The list must hold at least one item, since content[0] is
            // taken as the header.
            this.rowCount = content.Count;
            GetMaxWidth(g, content);
            DrawingString(g, content[0]);

            for (int i = 1; i < content.Count; i++)
            {
                // Row i is drawn in slot i - 1, so the first item after the header sits directly
                // below the header band.
                DrawingString(g, content[i], i - 1);
            }
        }

        /// <summary>
        /// 获得最大宽度
        /// </summary>
        public void GetMaxWidth(Graphics g, List<DisplayInfo> content)
        {
            rowCount = content.Count;
            // valueHeiht is not reset here, so it keeps its earlier value if no row in this list
            // sets it.
            maxTitleWidth = maxFirstValueWidth = maxSecondValueWidth = maxTitleHeight = 0;
            for (int i = 0; i < content.Count; i++)
            {
                // A title with no value is measured as a header-style item. Its width feeds
                // maxTitleWidth, and its height becomes maxTitleHeight, so the last such item
                // measured sets the header height.
                if (!string.IsNullOrEmpty(content[i].titleInfo) && string.IsNullOrEmpty(content[i].valueInfo))
                {
                    SizeF titleSize = g.MeasureString(content[i].titleInfo, content[i].font);

                    maxTitleHeight = titleSize.Height;
                    content[i].titleWidth = titleSize.Width;
                    if (this.maxTitleWidth < titleSize.Width)
                    {
                        this.maxTitleWidth = titleSize.Width;
                    }
                }
                else
                {
                    // Items with a value form the two columns: their titles set the first column
                    // width and the row height, and their values set the second column width.
                    if (!string.IsNullOrEmpty(content[i].titleInfo))
                    {
                        SizeF titleSize = g.MeasureString(content[i].titleInfo, content[i].font);

                        valueHeiht = titleSize.Height;
                        content[i].titleWidth = titleSize.Width;
                        if (this.maxFirstValueWidth < titleSize.Width)
                        {
                            this.maxFirstValueWidth = titleSize.Width;
                        }
                    }

                    if (!string.IsNullOrEmpty(content[i].valueInfo))
                    {
                        SizeF valueSize = g.MeasureString(content[i].valueInfo, content[i].font);

                        if (this.maxSecondValueWidth < valueSize.Width)
                        {
                            this.maxSecondValueWidth = valueSize.Width;
                        }
                    }
                }
            }

            // The width is the larger of the header width and the two columns side by side, plus 4
            // pixels; e.g. a header of 100 with columns of 40 and 50 gives 104, while a header of
            // 80 gives 94.
            maxWidth = (maxTitleWidth > (maxFirstValueWidth + maxSecondValueWidth) ? maxTitleWidth : (maxFirstValueWidth + maxSecondValueWidth)) + 4;
        }

        /// <summary>
        /// 描述绘制值对
        /// </summary>
        private void DrawingString(Graphics g, DisplayInfo content, int rowIndex)
        {
            // An item with no title draws nothing, so its row slot stays empty.
            if (string.IsNullOrEmpty(content.titleInfo))
            {
                return;
            }

            g.FillRectangle(new SolidBrush(content.backColor), 0, this.maxTitleHeight + (rowIndex * this.valueHeiht), this.maxWidth, this.valueHeiht);
            // Each title ends at maxFirstValueWidth + 2, so titles line up on their right edge;
            // e.g. a column of 40 and a title width of 30 put the title at x = 12.
            g.DrawString(content.titleInfo, content.font, new SolidBrush(content.titleColor), this.maxFirstValueWidth + 2 - content.titleWidth, this.maxTitleHeight + (rowIndex * this.valueHeiht));

            if (string.IsNullOrEmpty(content.valueInfo))
            {
                return;
            }

            // Values start at the shared column edge, 2 pixels to the right of the widest row
            // title.
            g.DrawString(content.valueInfo, content.font, new SolidBrush(content.fontColor), this.maxFirstValueWidth + 2, this.maxTitleHeight + (rowIndex * this.valueHeiht));
        }

        /// <summary>
        /// 描述绘制标题
        /// </summary>
        private void DrawingString(Graphics g, DisplayInfo content)
        {
            if (string.IsNullOrEmpty(content.titleInfo))
            {
                return;
            }

            // The header band spans the full measured width at the top, with its title drawn from
            // the left edge.
            g.FillRectangle(new SolidBrush(content.backColor), 0, 0, this.maxWidth, this.maxTitleHeight);
            g.DrawString(content.titleInfo, content.font, new SolidBrush(content.titleColor), 0, 0);
        }
    }
}
