/*
 * Lays out and paints a table of rows into cached bitmaps, with optional vertical and horizontal
 * scroll bars, and turns mouse and key input into scrolling and column resizing. Each Draw call
 * runs a fixed sequence: GetInfo sizes rows and columns, the rows are stored and given those
 * sizes, the scroll bars are configured and painted, the bitmaps are resized if needed, and the
 * data (and optionally a fixed header row) is painted onto the target Graphics. The row list, both
 * scroll bars and the flags set during Draw are shared with the input methods, which change scroll
 * positions or cell widths that the next Draw then shows. Column dragging needs MouseMove to flag
 * the pointer as over a column border before LeftButtonDown starts the drag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// 表格控件绘制类
    /// </summary>
    internal class BaseDraw
    {
        private const int ScrollBarWuCha = 1;
        /// <summary>
        /// Ellipsis drawn after cell text that is too wide for its cell; its measured width is
        /// reserved at the cell's right end.
        /// </summary>
        private const string DOT = "...";
        /// <summary>
        /// Hit tolerance in pixels on each side of a column border in IsOnVerticalLine, so a border
        /// counts as hit over a window about 7 pixels wide.
        /// </summary>
        private const int WUCHA = 3;
        /// <summary>
        /// Sentinel for "no column": IsOnVerticalLine returns it when no border is hit, and
        /// DragColumn ignores it.
        /// </summary>
        const int InvalidColumnIndex = -1;
        
        #region 绘图信息对象
        /// <summary>
        /// Rows from the latest Draw call; row 0 also serves as the header whose cell widths define
        /// column borders for hit testing and width reuse.
        /// </summary>
        private List<TableRow> m_lstRow;
        private Pen m_GridPen;
        /// <summary>
        /// 面板颜色
        /// </summary>
        private Color m_PanelColor;
        /// <summary>
        /// 上下滚动条
        /// </summary>
        private VerticalScrollBar m_VerticalScrollBar;
        /// <summary>
        /// 左右滚动条
        /// </summary>
        private HorizonScrollBar m_HorizonScrollBar;
        /// <summary>
        /// 数据区域的图片缓存
        /// </summary>
        private Bitmap m_DataBitmap;
        /// <summary>
        /// Cache for row 0 when the header is painted separately; it scrolls only horizontally, so
        /// it stays at the top while the data scrolls.
        /// </summary>
        private Bitmap m_HeaderBitmap;
        #endregion

        /// <summary>
        /// 是否绘制横向滚动条
        /// </summary>
        private bool m_IsDrawHorizonScrollBar;
        /// <summary>
        /// 是否绘制纵向滚动条
        /// </summary>
        private bool m_IsDrawVerticalScrollBar;
        /// <summary>
        /// 是否可以使用上一次的列宽信息
        /// </summary>
        private bool m_IsCanUseLastWidth;

        /// <summary>
        /// 是否填充表格列头位图
        /// </summary>
        private bool m_IsFillRowHeaderBitmap;

        #region 左右拖动列属性
        /// <summary>
        /// 是否在竖线上
        /// </summary>
        private bool m_IsOnVerticalLine;
        /// <summary>
        /// 是否在拖动
        /// </summary>
        private bool m_IsPressingOnVerticalLine;
        /// <summary>
        /// 拖动列索引
        /// </summary>
        private int m_ColumnIndex;
        /// <summary>
        /// 拖动起始点
        /// </summary>
        private Point m_MouseDownPoint;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseDraw()
        {
            m_lstRow = new List<TableRow>();
            m_HorizonScrollBar = new HorizonScrollBar();
            // Width reuse starts enabled, but with an empty row list the first Draw still measures
            // widths from scratch.
            m_IsCanUseLastWidth = true;
            m_ColumnIndex = InvalidColumnIndex;
            m_VerticalScrollBar = new VerticalScrollBar();
            m_MouseDownPoint = new Point(0, 0);
        }

        /// <summary>
        /// 按数据绘制表格内容
        /// </summary>
        /// <param name="graph">绘图对象</param>
        /// <param name="lstRow">数据对象信息</param>
        /// <param name="drawParam">绘图信息</param>
        /// <param name="minWidth">列头最小宽度</param>
        /// <param name="isForWord">是否是打印Word绘图</param>
        /// <param name="isFillRowHeaderBitmap">是否填充表格列头位图, 不填充则由外部绘制列头</param>
        /// <param name="panelWidth">面板宽度</param>
        /// <param name="panelHeight">面板高度</param>
        public void Draw(
            Graphics graph,
            List<TableRow> lstRow,
            DrawParam drawParam,
            float minWidth,
            bool isForWord,
            bool isFillRowHeaderBitmap,
            float panelWidth,
            float panelHeight)
        {
            // Only the pen is released here, so each Draw builds a fresh pen with the current grid
            // colour; bitmaps are kept and resized later by CheckDataBitmap.
            DisposeDrawingInfo();
            m_GridPen = new Pen(drawParam.m_GridColor, 1);
            m_PanelColor = drawParam.m_PanelColor;

            // Chooses the layout for the whole call: with the flag set, row 0 goes to a separate
            // header bitmap and the data bitmap starts at row 1.
            m_IsFillRowHeaderBitmap = isFillRowHeaderBitmap;
            //决定是否绘制滚动条, 高度宽度, 各行列高度宽度
            float dataAreaHeight, dataAreaWidth;
            List<float> lstHeight, lstWidth;
            // GetInfo runs before m_lstRow is replaced, so it can still read the previous call's
            // column widths; it expects lstRow to hold at least one row, since it reads lstRow[0].
            GetInfo(lstRow,
                graph,
                drawParam.m_ContentFont,
                minWidth,
                panelWidth,
                panelHeight,
                out m_IsDrawVerticalScrollBar,
                out m_IsDrawHorizonScrollBar,
                out lstHeight,
                out dataAreaWidth,
                out lstWidth,
                out dataAreaHeight);
            // Old rows are released only when a different list arrives and the drawing is not for
            // Word; passing the same list again keeps its rows and the widths already stored in
            // them.
            if (!isForWord && !ReferenceEquals(m_lstRow, lstRow))
                DisposeTableRow();
            // From here on m_lstRow is the new list, which FillTableRow, the painting and the
            // mouse handlers all use.
            m_lstRow = lstRow;
            //填充行的高度、宽度和字体
            FillTableRow(lstHeight, lstWidth, drawParam.m_ContentFont);

            //绘制两个滚动条
            DrawScrollBar(graph, dataAreaHeight, dataAreaWidth, panelWidth, panelHeight, lstHeight, lstWidth);

            //判断数据区域缓存是否删除或者创建
            CheckDataBitmap(dataAreaHeight, dataAreaWidth);

            //绘制表格数据
            DrawData(graph);
        }

        /// <summary>
        /// 获取绘制信息
        /// </summary>
        private void GetInfo(
            List<TableRow> lstRow, 
            Graphics graph, 
            Font contentFont, 
            float minWidth, 
            float panelWidth,
            float panelHeight, 
            out bool isDrawVerticalScrollBar, 
            out bool isDrawHorizonScrollBar,
            out List<float> lstHeight, 
            out float dataAreaWidth, 
            out List<float> lstWidth, 
            out float dataAreaHeight)
        {
            //绘制用途, 不写入类属性
            int rowCount = lstRow.Count;
            //列数取第一行的数据列数
            int columnCount = lstRow[0].m_lstCell.Count;
            //各行高度
            lstHeight = new List<float>();
            // Every row gets a fixed height of 20, so the total height is simply 20 times the row
            // count.
            for (int i = 0; i < rowCount; i++)
            {
                lstHeight.Add(20);
            }
            //判断是否显示垂直滚动条
            isDrawVerticalScrollBar = false;
            // One pixel of slack: for example 30 rows give 600, which exceeds a 400-pixel panel
            // plus 1, so the vertical bar is shown.
            if (this.GetTotal(lstHeight) > panelHeight + 1)
            {
                isDrawVerticalScrollBar = true;
            }
            //数据绘图区域宽度
            dataAreaWidth = panelWidth;
            if (isDrawVerticalScrollBar)
            {
                // The vertical bar is decided first and its width shrinks the data area before
                // column widths are averaged.
                dataAreaWidth = dataAreaWidth - m_VerticalScrollBar.GetScrollBarWidth();
            }
            // Clamped to 1 so a very narrow panel never yields a zero or negative width for the
            // average or the bitmap.
            if (dataAreaWidth <= 0)
            {
                dataAreaWidth = 1;
            }
            //各列宽度
            lstWidth = null;
            //使用上次绘制的列宽信息, 如果有上次绘制的话
            if (m_lstRow != null &&
                m_lstRow.Count > 0 &&
                m_IsCanUseLastWidth)
            {
                List<TableCell> lstHeader = m_lstRow[0].m_lstCell;
                int lastColumnCount = lstHeader.Count;
                // Previous widths are reused only when the column count matches, since they come
                // from the old header row; any mismatch falls through to measuring.
                if (lastColumnCount == columnCount)
                {
                    lstWidth = lstHeader.Select(s => s.m_Width).ToList();
                }
            }
            // Fresh widths are computed when reuse is off, there are no earlier rows, or the
            // column count changed.
            if (lstWidth == null)
            {
                lstWidth = new List<float>();
                //每列的平均宽
                float averageWidth = TableRow.GetAverageWidth(dataAreaWidth, minWidth, columnCount);
                //每列的宽为当前列宽度和平均宽度的最大值
                for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    //默认用平均宽
                    float wCur = averageWidth;
                    //逐行测量, 找最宽的列
                    for (int i = 0; i < lstRow.Count; i++)
                    {
                        List<TableCell> lstCell = lstRow[i].m_lstCell;

                        //空白行
                        string content = "";
                        if (lstCell.Count > columnIndex)
                        {
                            content = lstCell[columnIndex].m_Content;
                        }

                        SizeF size = graph.MeasureString(content, contentFont);
                        // Ten pixels of padding; a column's width ends as the larger of the
                        // average width and the widest padded content in any row, and rows shorter
                        // than the column count are measured with an empty string.
                        float wContent = size.Width + 10;
                        if (wContent > wCur)
                        {
                            wCur = wContent;
                        }
                    }

                    // After this fresh measurement, reuse is switched back on so later Draw calls
                    // keep these widths, including any the user has dragged, until
                    // ControlSizeChanged clears it again.
                    lstWidth.Add(wCur);
                }
                //可以使用本次绘制的宽度信息
                m_IsCanUseLastWidth = true;
            }

            //判断是否显示横向滚动条
            isDrawHorizonScrollBar = false;
            // The total column width is compared with the full panel width plus one pixel, not
            // with the reduced data area width.
            if (this.GetTotal(lstWidth) > panelWidth + 1)//1个像素的误差, 超出1个像素才算可拉
            {
                isDrawHorizonScrollBar = true;
            }
            //数据绘图区域的高度
            dataAreaHeight = panelHeight;
            if (isDrawHorizonScrollBar)
            {
                // The horizontal bar's height is taken off the data area only after both bars have
                // been decided, then clamped to at least 1 like the width.
                dataAreaHeight = dataAreaHeight - m_HorizonScrollBar.GetScrollBarHeight();
            }
            if (dataAreaHeight <= 0)
            {
                dataAreaHeight = 1;
            }
        }

        /// <summary>
        /// 填充行的高度、宽度和字体
        /// </summary>
        private void FillTableRow(
            List<float> lstHeight, 
            List<float> lstWidth, 
            Font contentFont)
        {
            for (int i = 0; i < m_lstRow.Count; i++)
            {
                TableRow row = m_lstRow[i];
                // Each row gets the same width list, its own height and the content font; writing
                // the row back keeps the change in the list even if TableRow is a value type.
                row.SetWidthHeightFont(lstWidth, lstHeight[i], contentFont);
                m_lstRow[i] = row;
            }
        }

        /// <summary>
        /// 绘制两个滚动条
        /// </summary>
        private void DrawScrollBar(
            Graphics graph,
            float dataAreaHeight,
            float dataAreaWidth, 
            float panelWidth,
            float panelHeight,
            List<float> lstHeight,
            List<float> lstWidth)
        {
            // Both bars get their lengths and visible sizes even when not drawn, so their drag
            // offsets are based on the current layout.
            m_VerticalScrollBar.SetParam(lstHeight, dataAreaHeight);
            m_HorizonScrollBar.SetParam(lstWidth, dataAreaWidth);
            // The flag is passed to each bar, and it is true only when both bars are visible.
            bool isDrawDot = (m_IsDrawVerticalScrollBar && m_IsDrawHorizonScrollBar);
            if (m_IsDrawVerticalScrollBar)
            {
                m_VerticalScrollBar.Draw(graph, panelWidth, panelHeight, isDrawDot);
            }
            if (m_IsDrawHorizonScrollBar)
            {
                m_HorizonScrollBar.Draw(graph, panelWidth, panelHeight, isDrawDot);
            }
        }

        /// <summary>
        /// 绘制表格数据
        /// </summary>
        /// <param name="graph">绘图对象</param>
        private void DrawData(
            Graphics graph)
        {
            // Without a separate header the data bitmap holds every row from row 0 and is drawn at
            // the origin.
            if (!m_IsFillRowHeaderBitmap)//不填充表头图片时
            {
                FillDataBitmap(0);//从0行开始绘制
                graph.DrawImage(m_DataBitmap, new PointF(0, 0));
            }
            else
            {
                //绘制列头区域
                FillHeaderBitmap();
                //绘制数据区域
                FillDataBitmap(1);
                // Header at the top, data directly beneath it at the header bitmap's height, so
                // the two bitmaps line up with no gap or overlap.
                graph.DrawImage(m_HeaderBitmap, new PointF(0, 0));
                graph.DrawImage(m_DataBitmap, new PointF(0, m_HeaderBitmap.Height));
            }
        }

        /// <summary>
        /// 填充表头
        /// </summary>
        private void FillHeaderBitmap()
        {
            Graphics graphHeader = Graphics.FromImage(m_HeaderBitmap);
            //背景色
            graphHeader.Clear(m_PanelColor);
            float x;
            // The header follows only the horizontal offset, so it never scrolls vertically.
            if (!this.m_IsDrawHorizonScrollBar)
                x = 0;
            else
                x = this.m_HorizonScrollBar.RealDragLength;
            graphHeader.ResetTransform();
            // Shifting by the negative scroll offset lets the table be drawn in its own
            // coordinates while the bitmap bounds clip it to the visible window.
            graphHeader.TranslateTransform(-x, 0);

            // The header bitmap paints row 0 only, and it is assumed to exist because GetInfo
            // already read it.
            TableRow row = m_lstRow[0];
            //画横线
            float yPos = 0;
            this.DrawHorizonLine(graphHeader, row, ref yPos);

            //画竖线
            float top = 0;
            this.DrawVerticalLine(graphHeader, row, ref top);
            //画表头内容
            top = 0;
            this.DrawContent(graphHeader, row, ref top);
        }

        /// <summary>
        /// 填充数据图片   startRowIndex 开始绘制的行索引
        /// </summary>
        /// <param name="startRowIndex"></param>        
        private void FillDataBitmap(int startRowIndex)
        {
            //创建数据区域画布
            Graphics graphData = Graphics.FromImage(m_DataBitmap);
            //背景色
            graphData.Clear(m_PanelColor);
            float yPos;
            if (!this.m_IsDrawVerticalScrollBar)
                yPos = 0;
            else
                yPos = this.m_VerticalScrollBar.RealDragLength;
            float x;
            if (!this.m_IsDrawHorizonScrollBar)
                x = 0;
            else
                x = this.m_HorizonScrollBar.RealDragLength;
            graphData.ResetTransform();
            // Both offsets apply here, so scrolling moves content up and left by the dragged
            // amounts; with a bar hidden its offset is 0.
            graphData.TranslateTransform(-x, -yPos);
            //绘制横线
            float yPosLine1 = 0;
            // Three passes (horizontal lines, vertical lines, text) each keep their own running y,
            // all starting at 0 for startRowIndex, so with a separate header row 1 is drawn at the
            // top of the data bitmap.
            for (int i = startRowIndex; i < this.m_lstRow.Count; i++)//行
            {
                TableRow row = this.m_lstRow[i];
                this.DrawHorizonLine(graphData, row, ref yPosLine1);
            }
            //绘制竖线
            float left = 0;
            for (int j = startRowIndex; j < this.m_lstRow.Count; j++)
            {
                TableRow row1 = this.m_lstRow[j];
                this.DrawVerticalLine(graphData, row1, ref left);
            }
            //绘制内容
            float top = 0;
            for (int k = startRowIndex; k < this.m_lstRow.Count; k++)
            {
                TableRow row2 = this.m_lstRow[k];
                this.DrawContent(graphData, row2, ref top);
            }
        }

        /// <summary>
        /// 绘制表格横线
        /// </summary>
        /// <param name="graph">绘图对象</param>
        /// <param name="row">数据对象</param>
        /// <param name="yPos">当前纵坐标位置</param>
        private void DrawHorizonLine(
            Graphics graph, 
            TableRow row, 
            ref float yPos)
        {
            // The line goes at the bottom of the row, since y is advanced first; no line is drawn
            // above the first row in each bitmap.
            yPos = yPos + row.m_Height;
            PointF pointStart = new PointF(0.0f, yPos);
            PointF pointEnd = new PointF(row.GetTotalWidth(), yPos);
            graph.DrawLine(m_GridPen, pointStart, pointEnd);
        }

        /// <summary>
        /// 画竖线
        /// </summary>
        /// <param name="graph">绘图对象</param>
        /// <param name="row">数据行对象</param>
        /// <param name="yPos">当前竖坐标位置</param>
        private void DrawVerticalLine(
            Graphics graph, 
            TableRow row,
            ref float yPos)
        {
            float xPos = 0;
            for (int i = 0; i < row.m_lstCell.Count; i++)
            {
                // Each line is drawn at a cell's right edge, so the left edge at x = 0 gets no
                // line and the last one sits at the total width.
                xPos = xPos + row.m_lstCell[i].m_Width;
                PointF pointStart = new PointF(xPos, yPos);
                PointF pointEnd = new PointF(xPos, yPos + row.m_Height);
                graph.DrawLine(m_GridPen, pointStart, pointEnd);
            }
            // Advances the caller's y by this row's height so the next row's lines start where
            // this one ended.
            yPos = yPos + row.m_Height;
        }

        /// <summary>
        /// 绘制某行的内容, 并返回绘制位置
        /// </summary>
        /// <param name="graph">绘图对象</param>
        /// <param name="tableRow">数据行对象</param>
        /// <param name="top">绘制纵坐标</param>
        private void DrawContent(
            Graphics graph,
            TableRow tableRow,
            ref float top)
        {
            List<TableCell> lstCell = tableRow.m_lstCell;
            float xPos = 0;
            for (int i = 0; i < lstCell.Count; i++)
            {
                TableCell cell = lstCell[i];
                SizeF size = graph.MeasureString(cell.m_Content, cell.m_Font);//字体实际大小

                // Spare horizontal space in the cell; a negative value means the text is wider
                // than the cell.
                float w = cell.m_Width - size.Width;

                float width, x;
                if (w < 0)
                {
                    x = xPos;
                    SizeF dotSize = graph.MeasureString(DOT, cell.m_Font);//字体实际大小				
                    // The text box is narrowed by the ellipsis width; for example an 80-wide cell
                    // with text 120 wide and a 15-wide ellipsis clips the text to 65 and puts the
                    // ellipsis at 65.
                    width = cell.m_Width - dotSize.Width; 
                    RectangleF rectangle = new RectangleF(x, top + (tableRow.m_Height - size.Height) / 2, width, size.Height);
                    graph.DrawString(cell.m_Content, cell.m_Font, cell.m_Brush, rectangle);
                    // The ellipsis starts at the clipped box's right edge on the same top line, so
                    // it fills the space reserved for it.
                    PointF pointF = new PointF(rectangle.Left + rectangle.Width, rectangle.Top);
                    graph.DrawString(DOT, cell.m_Font, cell.m_Brush, pointF);
                }
                else
                {
                    // Fitting text is centred: a 100-wide cell with 60-wide text starts at xPos +
                    // 20; vertically it is centred in the row height in both branches.
                    x = xPos + w / 2;
                    width = size.Width;
                    RectangleF rectangle = new RectangleF(x, top + (tableRow.m_Height - size.Height) / 2, width, size.Height);
                    graph.DrawString(cell.m_Content, cell.m_Font, cell.m_Brush, rectangle);
                }
                xPos += cell.m_Width;
            }
            top = top + tableRow.m_Height;
        }

        /// <summary>
        /// 获取第一行的高度
        /// </summary>
        private float GetFirtstRowHeight()
        {
            return m_lstRow[0].m_Height;
        }

        /// <summary>
        /// 判断数据区域缓存是否删除或者创建
        /// </summary>
        private void CheckDataBitmap(
            float dataAreaHeight,
            float dataAreaWidth)
        {
            // Bitmap sizes are truncated to whole pixels, so fractional areas lose up to one
            // pixel.
            int width = (int)dataAreaWidth;
            if (m_IsFillRowHeaderBitmap)
            {
                float firstHeight = GetFirtstRowHeight();
                // One extra pixel so the header's bottom grid line, drawn at y = row height, falls
                // inside the bitmap.
                int headerHeight = (int)firstHeight + 1;
                if (m_HeaderBitmap == null)
                {
                    DisposeHeaderBitmap();
                    m_HeaderBitmap = new Bitmap(width, headerHeight);
                }
                else if (m_HeaderBitmap.Height != headerHeight || m_HeaderBitmap.Width != width)
                {
                    DisposeHeaderBitmap();
                    m_HeaderBitmap = new Bitmap(width, headerHeight);
                }
                // The data bitmap gets what is left of the data area: 400 of area with a 20-high
                // first row gives a 21-high header and a 379-high body.
                int bodyHeight = (int)(dataAreaHeight - headerHeight);
                if (bodyHeight <= 0)
                {
                    // A tiny panel still gets a 10-pixel body rather than an invalid bitmap size.
                    bodyHeight = 10;
                }
                if (m_DataBitmap == null)
                {
                    DiposeDataBitmap();
                    m_DataBitmap = new Bitmap(width, bodyHeight);
                }
                else if (m_DataBitmap.Height != bodyHeight || m_DataBitmap.Width != width)
                {
                    DiposeDataBitmap();
                    m_DataBitmap = new Bitmap(width, bodyHeight);
                }
            }
            else
            {
                int bodyHeight = (int)dataAreaHeight;
                if (m_DataBitmap == null)
                {
                    DiposeDataBitmap();
                    m_DataBitmap = new Bitmap(width, bodyHeight);
                }
                else if (m_DataBitmap.Height != bodyHeight || m_DataBitmap.Width != width)
                {
                    DiposeDataBitmap();
                    m_DataBitmap = new Bitmap(width, bodyHeight);
                }
            }
        }

        /// <summary>
        /// 重置滚动条大小, 控件大小改变时
        /// </summary>
        public void ControlSizeChanged()
        {
            // On resize both bars reset their lengths, and width reuse is turned off so the next
            // Draw measures columns for the new size.
            m_VerticalScrollBar.ResetScrollBarLength();
            m_HorizonScrollBar.ResetScrollBarLength();
            // Also callable from outside to force a fresh width measurement on the next Draw.
            SetIsCanUseLastWidth(false);
        }

        public void SetIsCanUseLastWidth(bool isCan)
        {
            m_IsCanUseLastWidth = isCan;
        }


        #region 辅助函数
        /// <summary>
        /// 计算总长度
        /// </summary>
        private float GetTotal(List<float> lst)
        {
            // Sums the list; an empty list gives 0.
            float total = 0;//总的行高
            for (int i = 0; i < lst.Count; i++)
            {
                total += lst[i];
            }
            return total;
        }
        #endregion

        #region 释放资源
        private void DisposeTableRow()
        {
            if (m_lstRow != null)
            {
                for (int i = 0; i < m_lstRow.Count; i++)
                {
                    TableRow row = m_lstRow[i];
                    row.Dispose();
                }
                // After each row is disposed the list is emptied, which also empties any list the
                // caller still holds by the same reference.
                m_lstRow.Clear();
            }
        }

        private void DiposeDataBitmap()
        {
            if (m_DataBitmap != null)
            {
                m_DataBitmap.Dispose();
                m_DataBitmap = null;
            }
        }

        private void DisposeHeaderBitmap()
        {
            if (m_HeaderBitmap != null)
            {
                m_HeaderBitmap.Dispose();
                m_HeaderBitmap = null;
            }
        }

        private void DisposeDrawingInfo()
        {
            if (m_GridPen != null)
            {
                m_GridPen.Dispose();
                m_GridPen = null;
            }
        }

        /// <summary>
        /// Releases the pen, rows and both bitmaps, then disposes the scroll bars and sets them to
        /// null, so the input methods cannot be used after this.
        /// </summary>
        public void Dispose()
        {
            DisposeDrawingInfo();
            DisposeTableRow();
            DisposeHeaderBitmap();
            DiposeDataBitmap();
            if (m_VerticalScrollBar != null)
            {
                m_VerticalScrollBar.Dispose();
                m_VerticalScrollBar = null;
            }
            if (m_HorizonScrollBar != null)
            {
                m_HorizonScrollBar.Dispose();
                m_HorizonScrollBar = null;
            }
        }

        #endregion
        #region 响应外部调用的方法
        /// <summary>
        /// 对外部所响应的方法
        /// </summary>
        public bool IsKeyNeedDeal(Keys key, out ButtonKind buttonKind)
        {
            bool isKeyNeedDeal = false;
            buttonKind = ButtonKind.Non;
            // The vertical bar is asked first; only when it declines is the horizontal bar asked,
            // and the reported kind comes from whichever bar matched.
            if (m_VerticalScrollBar.IsKeyNeedDeal(key, ref buttonKind))//是垂直滚动按键
            {
                isKeyNeedDeal = true;
            }
            else if (m_HorizonScrollBar.IsKeyNeedDeal(key, ref buttonKind))//是水平滚动按键
            {
                isKeyNeedDeal = true;
            }
            return isKeyNeedDeal;
        }

        /// <summary>
        /// 鼠标落在按钮上？
        /// </summary>
        public bool IsMouseDownOnButton(Point p, out ButtonKind buttonKind)
        {
            bool isMouseDownOnButton = false;
            buttonKind = ButtonKind.Non;
            if (m_VerticalScrollBar.IsMouseDownOnButton(p, ref buttonKind))
            {
                isMouseDownOnButton = true;
            }
            else if (m_HorizonScrollBar.IsMouseDownOnButton(p, ref buttonKind))
            {
                isMouseDownOnButton = true;
            }
            return isMouseDownOnButton;
        }

        /// <summary>
        /// 按钮被点击了
        /// 上下左右
        /// </summary>
        /// <param name="buttonKind"></param>
        public void ClickButton(ButtonKind buttonKind)
        {
            if (ButtonKind.Up == buttonKind)
            {
                // Up and down move the vertical bar by one step; left and right use the horizontal
                // bar's own default step.
                m_VerticalScrollBar.Up(1);
            }
            else if (ButtonKind.Down == buttonKind)
            {
                m_VerticalScrollBar.Down(1);
            }
            else if (ButtonKind.Left == buttonKind)
            {
                m_HorizonScrollBar.Left();
            }
            else if (ButtonKind.Right == buttonKind)
            {
                m_HorizonScrollBar.Right();
            }
        }

        /// <summary>
        /// 左键按下
        /// </summary>
        public void LeftButtonDown(Point p)
        {
            bool isMouseDownOnScrollButton = false;
            // Starting a column drag needs m_IsOnVerticalLine from an earlier MouseMove, and it
            // wins over grabbing either scroll bar.
            if (m_IsOnVerticalLine)
            {
                m_IsPressingOnVerticalLine = true;
                // The column is looked up again at the press point and the press point is stored
                // as the reference for the first drag step.
                m_ColumnIndex = IsOnVerticalLine(p.X);
                m_MouseDownPoint = p;
            }
            else if (m_VerticalScrollBar.DragScrollButton(p))
            {
                isMouseDownOnScrollButton = true;
            }
            else if (m_HorizonScrollBar.DragScrollButton(p))
            {
                isMouseDownOnScrollButton = true;
            }
        }

        /// <summary>
        /// 左键抬起
        /// </summary>
        public void LeftButtonUp(Point p)
        {
            m_IsPressingOnVerticalLine = false;
            m_VerticalScrollBar.LeftButtonUp(p);
            m_HorizonScrollBar.LeftButtonUp(p);
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        public void MouseMove(Point p, Control control)
        {
            // Hit testing runs on every move, and the resize cursor is set only when the pointer
            // is within tolerance of a column border.
            int columnIndex = IsOnVerticalLine(p.X);
            m_IsOnVerticalLine = (columnIndex != InvalidColumnIndex);
            if (m_IsOnVerticalLine)
            {
                if (control != null)
                {
                    control.Cursor = Cursors.VSplit;
                }
            }

            bool isDragingScrollBar = false;
            if (m_VerticalScrollBar.MouseMove(p))
            {
                isDragingScrollBar = true;
            }
            else if (m_HorizonScrollBar.MouseMove(p))
            {
                isDragingScrollBar = true;
            }

            // A scroll bar drag takes precedence, so column widths change only when neither bar
            // reports movement.
            if (!isDragingScrollBar)//不在滚动条滑块上拖动时
            {
                if (m_IsPressingOnVerticalLine)
                {
                    // Only the movement since the last event is applied, and the reference point
                    // then moves to the current point, so widths change step by step without
                    // drift.
                    DragColumn(m_ColumnIndex, p.X - m_MouseDownPoint.X);
                    m_MouseDownPoint = p;
                }
            }
        }

        /// <summary>
        /// 拖动单列
        /// </summary>
        /// <param name="columnIndex">拖动列索引</param>
        /// <param name="x">横向拖动距离</param>
        private void DragColumn(int columnIndex, int x)
        {
            if (columnIndex == InvalidColumnIndex)
            {
                return;
            }
            // No column is made narrower than 40 pixels by dragging.
            float tableMinWidth = 40;
            for (int rowIndex = 0; rowIndex < m_lstRow.Count; rowIndex++)
            {
                TableRow row = m_lstRow[rowIndex];
                List<TableCell> lstColumn = row.m_lstCell;
                // Rows where the dragged index is the last column or beyond are skipped, so the
                // table's right edge stays fixed.
                int lstColumnCount = lstColumn.Count;
                //最后一列不能拖动
                if (lstColumnCount - 1 <= columnIndex)
                {
                    continue;
                }
                TableCell columnFirst = lstColumn[columnIndex];
                float firstColumnWidth = columnFirst.m_Width;
                float newWidth = firstColumnWidth + x;
                if (newWidth < tableMinWidth)
                {
                    newWidth = tableMinWidth;
                }
                // The upper bound lets every other column keep 40 pixels: three columns totalling
                // 300 allow at most 300 - 80 = 220; beyond that the row is left unchanged.
                float oldTotalWidth = row.GetTotalWidth();
                //其余列都取最小宽度时, 本列可用的最大宽度
                float maxWidth = oldTotalWidth - (lstColumnCount - 1) * tableMinWidth;
                if (maxWidth < newWidth)
                {
                    continue;
                }
                // The dragged cell is written back before the total is measured again, so the new
                // total includes its new width.
                columnFirst.m_Width = newWidth;
                row.m_lstCell[columnIndex] = columnFirst;
                //其余列平均分摊宽度变化
                Dictionary<int, TableCell> dicChangedWidthColumn = new Dictionary<int, TableCell>();
                for (int i = 0; i < lstColumnCount; i++)
                {
                    if (i == columnIndex)
                    {
                        continue;
                    }
                    dicChangedWidthColumn.Add(i, lstColumn[i]);
                }
                if (dicChangedWidthColumn.Count > 0)
                {
                    float newTotalWidth = row.GetTotalWidth();
                    // The change in total width is split evenly among the other columns to keep
                    // the row total constant: widths 100, 100, 100 dragged +20 give 120, a total
                    // of 320, and -10 each for 120, 90, 90.
                    float averageColumnWidth = (oldTotalWidth - newTotalWidth) / dicChangedWidthColumn.Count;
                    foreach (int cellIndex in dicChangedWidthColumn.Keys)
                    {
                        TableCell cell = dicChangedWidthColumn[cellIndex];
                        cell.m_Width = cell.m_Width + averageColumnWidth;
                        row.m_lstCell[cellIndex] = cell;
                    }
                }
                m_lstRow[rowIndex] = row;
            }
        }
        /// <summary>
        /// 判断鼠标是否在竖线上, 如果在的话返回数据行的列头索引
        /// </summary>
        private int IsOnVerticalLine(int x)
        {
            int isOnVerticalLine = InvalidColumnIndex;
            // An empty row list means nothing can be hit, so the sentinel is returned.
            int rowCount = m_lstRow.Count;
            if (rowCount == 0)
            {
                return isOnVerticalLine;
            }
            //区域
            int realX = 0;
            if (m_IsDrawHorizonScrollBar)
                realX = (int)m_HorizonScrollBar.RealDragLength;
            int horizonMiniPos, horizonMaxPos;
            // The pointer x is moved into table coordinates by adding the horizontal scroll
            // offset, then widened by WUCHA on each side, with the lower end clamped at 0.
            horizonMiniPos = x + realX - WUCHA;
            if (horizonMiniPos < 0)
            {
                horizonMiniPos = 0;
            }
            horizonMaxPos = x + realX + WUCHA;

            // Borders come from row 0's widths only, and tables with fewer than two columns cannot
            // be resized.
            List<TableCell> lstCell = m_lstRow[0].m_lstCell;
            if (lstCell.Count < 2)
            {
                //只有一个列, 不能使用左右拖动
                return isOnVerticalLine;
            }

            float xPos = 0;
            int i = 0;
            // Only borders between columns are tested; the right edge of the last column is never
            // a drag target. For widths 100, 100, 100, x = 98 and no scroll, the window is 95 to
            // 101, and border 100 returns column 0.
            while (i < lstCell.Count - 1)//从前向后遍历
            {
                TableCell cell = lstCell[i];
                xPos += cell.m_Width;
                if (xPos >= horizonMiniPos)
                {
                    if (xPos <= horizonMaxPos)
                    {
                        isOnVerticalLine = i;
                        break;
                    }
                }
                i++;
            }
            return isOnVerticalLine;
        }

        public void MouseWheel(int wheelLines, bool isUp)
        {
            // The wheel scrolls only the vertical bar.
            m_VerticalScrollBar.MouseWheel(wheelLines, isUp);
        }
        #endregion
    }
}
