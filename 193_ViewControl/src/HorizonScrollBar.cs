/*
 * Draws and drives a horizontal scroll bar over content made of columns of known widths. It keeps
 * the thumb position two ways: as a pixel offset within the track and as a count of columns
 * scrolled past. SetParam supplies the widths and the visible width, and Draw caches the arrow
 * bitmaps, lays out the arrows, track and thumb along the panel's bottom edge and paints them.
 * Mouse dragging moves the offset and derives the column count from it, while arrow steps change
 * the count and derive the offset, so both stay in step. Thumb width and maximum offset are
 * refreshed only by Draw, so Draw must run after SetParam and before input is handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// 水平滚动条
    /// </summary>
    internal class HorizonScrollBar
    {

        public HorizonScrollBar()
        {
        }

 
        /// <summary>
        /// Puts the thumb back at the start of the track with no columns scrolled past; the next
        /// Draw shows it there.
        /// </summary>
        public void ResetScrollBarLength()
        {
            m_DragLength = 0.0f;
            m_DragColumnCount = 0;
        }


        /// <summary>
        /// The second argument is stored as the visible content width used in every ratio below.
        /// The list is kept by reference, so later changes to it take effect on the next Draw.
        /// </summary>
        public void SetParam(List<float> lstWidth,  float panelHeight)
        {
            m_lstWidth = lstWidth;
            m_PanelWidth = panelHeight;
        }

        /// <summary>
        /// 计算总宽度
        /// </summary>
        /// <returns></returns>
        private float GetTotalWidth()
        {
            float width = 0.0f;
            foreach(float x in m_lstWidth)
            {
                width += x;
            }

            return width;
        }

        public float GetScrollBarHeight()
        {
            // Matches the 18-pixel arrow bitmaps and the 18-pixel corner square, so callers can
            // take this strip off their content area.
            return 18.0f;
        }

        /// <summary>
        ///  绘制函数
        /// </summary>
        /// <param name="g">绘制对象</param>
        /// <param name="panelWidth">面板宽度</param>
        /// <param name="panelHeight">面板高度</param>
        /// <param name="isDrawSquare">是否绘制正方形，如果为正方，则在滚动条右侧留出一个方块区域</param>
        public void Draw(Graphics g, float panelWidth, float panelHeight, bool isDrawSquare)
        {
            // Stored before layout because CalGraphicsInfo reads it to reserve the corner square.
            m_IsDrawSquare = isDrawSquare;

            // The buttons are created before layout because the layout reads their bitmap sizes.
            CreateButton();

            CalGraphicsInfo(g, panelWidth, panelHeight);

            DrawScrollBar(g);
        }

        /// <summary>
        /// 创建按钮
        /// </summary>
        private void CreateButton()
        { 
            CreateLeftButton();

            CreateRightButton();
        }

        /// <summary>
        /// 创建左按钮
        /// </summary>
        private void CreateLeftButton()
        {
            int width = 20;  //宽
            int height = 18; //高

            // The bitmap is rebuilt only when it is absent or of another size; with the fixed
            // 20x18 size it is drawn once and reused until Dispose clears it.
            if (m_LeftButton == null || m_LeftButton.Height != height || m_LeftButton.Width != width)
            {
                m_LeftButton = new Bitmap(width, height);
            }
            else
            {
                return;
            }
            Graphics g = Graphics.FromImage(m_LeftButton);
            g.Clear(ScrollBarDefine.m_Color);

            g.DrawRectangle(ScrollBarDefine.m_Pen, 0, 0, width, height);

            GraphicsPath path = new GraphicsPath();

            // Tip at the left edge at mid-height (1, 9) and base at x=16 from y=15 to y=3, so the
            // arrow points left.
            PointF p1 = new PointF(width - 4, height - 3);
            PointF p2 = new PointF(width - 4, 3);
            PointF p3 = new PointF(1.0F, height * 0.5f);

            path.Reset();
            path.AddLine(p3, p1);
            path.AddLine(p1, p2);
            path.AddLine(p2, p3);

            g.FillPath(ScrollBarDefine.m_ButtonBrush, path);
            g.DrawPath(ScrollBarDefine.m_Pen, path);
        }


        /// <summary>
        /// 创建右按钮
        /// </summary>
        private void CreateRightButton()
        {

            int width = 20;  //宽
            int height = 18; //高

            if (m_RightButton == null || m_RightButton.Width != width || m_RightButton.Height != height )
            {
                m_RightButton = new Bitmap(width, height);
            }
            else
            {
                return;
            }
            Graphics g = Graphics.FromImage(m_RightButton);
            g.Clear(ScrollBarDefine.m_Color);

            g.DrawRectangle(ScrollBarDefine.m_Pen, 0, 0, width, height);  //绘制按钮边框

            // Mirror of the left arrow: base at x=4 from y=3 to y=15 and tip at (19, 9), so it
            // points right.
            PointF p1 = new PointF(4, 3);
            PointF p2 = new PointF(4, height - 3);
            PointF p3 = new PointF(width - 1, height * 0.5f);

            GraphicsPath path = new GraphicsPath();

            path.AddLine(p1, p2);
            path.AddLine(p2, p3);
            path.AddLine(p3, p1);

            g.FillPath(ScrollBarDefine.m_ButtonBrush, path); //填充按钮
            g.DrawPath(ScrollBarDefine.m_Pen, path);         //绘制按钮
        }
    
        /// <summary>
        ///  计算绘制需要的相关信息
        /// </summary>
        /// <param name="g"></param>
        /// <param name="panelWidth"></param>
        /// <param name="panelHeight"></param>
        private void CalGraphicsInfo(Graphics g, float panelWidth, float panelHeight)
        {
            float rate = GetRate();

            float off = 0.0f;
            if(m_IsDrawSquare)
            {
                // Reserves 18 pixels at the right, the same as the bar height, leaving a square
                // corner at the end of the bar.
                off = 18.0f;
            }
            // Everything sits in an 18-pixel strip at the panel's bottom edge; the right arrow
            // ends off pixels short of the right edge.
            m_LeftRect = new RectangleF(0.0f, panelHeight - m_LeftButton.Height, m_LeftButton.Width, m_LeftButton.Height);
            m_RightRect = new RectangleF(panelWidth - m_RightButton.Width - off, m_LeftRect.Y, m_RightButton.Width, m_RightButton.Height);

            // The track lies between the arrows: a panel width of 400 with no square gives 400 -
            // 20 - 20 = 360 pixels starting at x=20.
            m_MiddleRect = new RectangleF( m_LeftButton.Width, m_LeftRect.Y, panelWidth - m_LeftRect.Width
                       - m_RightRect.Width - off,  m_LeftRect.Height);

          
            // Example: columns totalling 1200 with a visible width of 400 give rate 1/3, a
            // 120-pixel thumb and a maximum offset of 240.
            float scrollBarWidth = m_MiddleRect.Width * rate;

            m_MaxLength = m_MiddleRect.Width - scrollBarWidth;
            // Clamped here because the track can change size between draws. When the content fits,
            // the rate exceeds 1 and the maximum is negative; the first clamp then goes negative
            // and the second brings the offset back to 0.
            if (m_DragLength > m_MaxLength)
            {
                m_DragLength = m_MaxLength;
            }
            if (m_DragLength < 0)
            {
                m_DragLength = 0;
            }
            m_ScrollRect =  new RectangleF(m_MiddleRect.X + m_DragLength, m_MiddleRect.Y, scrollBarWidth, m_MiddleRect.Height);

         }

        private void DrawScrollBar(Graphics g)
        {
           
            g.DrawImage(m_LeftButton, m_LeftRect.X, m_LeftRect.Y);
            g.DrawImage(m_RightButton, m_RightRect.X, m_RightRect.Y);
            g.FillRectangle(ScrollBarDefine.m_Brush, m_ScrollRect.X, m_ScrollRect.Y, m_ScrollRect.Width, m_ScrollRect.Height);
            g.DrawRectangle(ScrollBarDefine.m_Pen, m_ScrollRect.X, m_ScrollRect.Y, m_ScrollRect.Width, m_ScrollRect.Height);


        }

 
        /// <summary>
        /// 计算滚动区域是内容展示区域的比率
        /// </summary>
        /// <returns></returns>
        private float GetRate()
        {

            // Uses the stored visible width, while the track geometry uses the panel width passed
            // to Draw.
            float rate = m_PanelWidth / this.GetTotalWidth();

            return rate;

        }

        /// <summary>
        ///  滚动长度换算为内容面板像素
        /// </summary>
        public float RealDragLength
        {
            get
            {
                // The thumb offset in content pixels, which callers shift their content by: with a
                // 120-pixel thumb and visible width 400, an offset of 90 gives 300.
                return this.GetRealWidth(m_DragLength);
            }
        }

        /// <summary>
        /// 将实际展示区域长度转换为滚动区域长度
        /// </summary>
        /// <param name="realWidth"></param>
        /// <returns></returns>
        private float GetScrolBarAreaWidth(float realWidth)
        {
            // Because the thumb width is the track width times visible over total, this scales
            // content pixels by track over total: 300 * 120 / 400 = 90. It relies on Draw having
            // set the thumb rectangle.
            return realWidth * m_ScrollRect.Width / m_PanelWidth;    
        }

       
        private float GetRealWidth(float scrollBarAreaWidth)
        {
            // Inverse of GetScrolBarAreaWidth, so it also needs a thumb width set by Draw.
            return scrollBarAreaWidth * m_PanelWidth / m_ScrollRect.Width;
        }

        /// <summary>
        /// 鼠标左击是否落在左右按钮上
        /// </summary>
        /// <param name="p"></param>
        /// <param name="buttonKind">按钮类型</param>
        /// <returns></returns>
        public bool IsMouseDownOnButton(Point p, ref ButtonKind buttonKind)
        {
            bool ret = false;
            // The left arrow is tested first; when neither arrow holds the point, buttonKind is
            // left as passed and false is returned.
            if(m_LeftRect.Contains(p))
            {
                ret = true;
                buttonKind = ButtonKind.Left;
            }
            else if(m_RightRect.Contains(p))
            {
                ret = true;
                buttonKind = ButtonKind.Right;
            }
            return ret;
        }

        /// <summary>
        /// 拖动按钮
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool DragScrollButton(Point p)
        {
            bool ret = false;
            // Only a press on the thumb starts a drag; the point becomes the reference for the
            // first move.
            if (m_ScrollRect.Contains(p))
            {
                m_IsLeftMouseDownOnScrollRect = true;

                m_MousePoint = p;
                
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="p"></param>
        public bool MouseMove(Point p)
        {
            
            // The return value tells the caller whether a drag is active, so it repaints only when
            // the thumb may have moved.
            if (m_IsLeftMouseDownOnScrollRect)
            {
                CalDragLengthAndRowIndex(p);
            }

            return m_IsLeftMouseDownOnScrollRect;

        }

        public void LeftButtonUp(Point p)
        {
            // Applies the release position as a final move before the drag ends, so movement after
            // the last move event still counts.
            if (m_IsLeftMouseDownOnScrollRect)
            {
                CalDragLengthAndRowIndex(p);
            }

            m_IsLeftMouseDownOnScrollRect = false;
        }

        /// <summary>
        /// 当前按下的健是否需要进行处理
        /// </summary>
        /// <param name="key"></param>
        /// <param name="buttonKind"></param>
        /// <returns></returns>
        public bool IsKeyNeedDeal(Keys key, ref ButtonKind buttonKind)
        {
            bool ret = false;
            // Only the Left and Right arrow keys are handled, mapped to the same kinds as the
            // arrow buttons; for other keys buttonKind is unchanged.
            if(key == Keys.Left)
            {
                ret = true;

                buttonKind = ButtonKind.Left;
            }
            else if(key == Keys.Right)
            {
                ret = true;
                buttonKind = ButtonKind.Right;
            }

            return ret;
        }


        public void Left()
        {
            // Steps back one column, never below 0, and then rebuilds the offset from the count.
            if (m_DragColumnCount > 0)
            {
                m_DragColumnCount--;
            }

            CalDragLength();
        }

        public void Right()
        {
            // Steps forward only while content remains right of the visible area; the offset is
            // rebuilt either way.
            if (IsCanRight)
            {
                m_DragColumnCount++;
            }

            CalDragLength();
        }


        /// <summary>
        /// 是否允许往右边移动
        /// </summary>
        private bool IsCanRight
        {

            get
            {
                bool ret = false;

                float width = 0.0f;
                int cnt = 0;

                // Hidden width on the left plus the visible width; if this is still below the
                // total, a step is allowed. With widths 100, 200, 300, 400, 200 and visible width
                // 400: a count of 2 gives 700 < 1200, which allows a step, and 4 gives 1400, which
                // does not.
                while (cnt < m_DragColumnCount)
                {
                    if (cnt >= m_lstWidth.Count)
                    {
                        break;
                    }
                    width += m_lstWidth[cnt];
                    cnt++;
                }

                width += this.m_PanelWidth;


                if (width < this.GetTotalWidth())
                {
                    ret = true;
                }
   
                return ret;
            }
        }

        private void CalDragLength()
        {
            float yPixel = 0.0f;
            int columnCount = 0;
            float dragLenth = 0.0f;

            // The count must not exceed the number of columns, since this loop has no bound check.
            while (columnCount < m_DragColumnCount)
            {
                yPixel += m_lstWidth[columnCount];
                columnCount++;
            }


            // With the numbers above, 2 columns give 300 content pixels, or 90 track pixels. Only
            // the upper clamp is needed, so the last columns cannot push the thumb past the track
            // end.
            dragLenth = GetScrolBarAreaWidth(yPixel);

            if (dragLenth > m_MaxLength)
            {
                dragLenth = m_MaxLength;
            }

            m_DragLength = dragLenth;

        }


        


        /// <summary>
        /// 计算滚动长度和行索引
        /// </summary>
        /// <param name="p"></param>
        private void CalDragLengthAndRowIndex(Point p)
        {
            // Only horizontal movement since the previous reference point counts, and it is added
            // to the current offset.
            int distance = p.X - m_MousePoint.X;
            float dragLength = 0.0f;
            dragLength = m_DragLength + distance;
            if (dragLength < 0.0f)
            {
                dragLength = 0.0f;
            }
            else if (dragLength > m_MaxLength)
            {
                dragLength = m_MaxLength;
            }

            m_DragLength = dragLength;
            
            // The count is derived from the new offset, so arrow steps continue from wherever the
            // drag left the thumb.
            CalDragColumnCount();

            // The reference moves on every step, so movement lost to clamping at an end is
            // dropped, and moving back moves the thumb at once.
            m_MousePoint = p;

        }


        /// <summary>
        /// 计算行滚动列序号
        /// </summary>
        private void CalDragColumnCount()
        {
            int dragColumnCount = 0;
            float dragLength = 0.0f;
            int cnt = 0;
            while(cnt < m_lstWidth.Count)
            {
                // Accumulates the columns' track widths; the first column whose end reaches the
                // offset sets the count, so a partly passed column counts. Track widths 30, 60, 90
                // and offset 50 give 30 < 50, then 90 >= 50, so the count is 2.
                dragLength += GetScrolBarAreaWidth(m_lstWidth[cnt]);

                if(dragLength >= m_DragLength)
                {
                    dragColumnCount = cnt + 1;
                    break;
                }
                cnt++;

            }
          

            // An offset of 0 passes the first test with a count of 1, so it is forced back to 0
            // here. If no column end reaches the offset, the count also stays 0.
            if(m_DragLength <= 0.0f)
            {
                dragColumnCount = 0;
            }
            m_DragColumnCount = dragColumnCount;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // The bitmaps are set to null after disposal so that a later Draw rebuilds them.
            if (this.m_LeftButton != null)
            {
                m_LeftButton.Dispose();
                m_LeftButton = null;
            }
            if (this.m_RightButton != null)
            {
                m_RightButton.Dispose();
                m_RightButton = null;
            }
            
        }

        /// <summary>
        /// 总内容需要展示的长度
        /// </summary>
        private List<float> m_lstWidth = null;

        /// <summary>
        /// 在内容面板上实际展示内容长度
        /// </summary>
        private float m_PanelWidth = 0.0f;

        /// <summary>
        ///  滚动长度,以滚动条区域像素来计算的
        /// </summary>
        private float m_DragLength = 0.0f;

        /// <summary>
        /// 滚动条开始的列序号
        /// </summary>
        private int m_DragColumnCount = 0;

        private Bitmap m_LeftButton = null;  //左按钮

        private Bitmap m_RightButton = null; //右按钮

        private RectangleF m_LeftRect;     //左侧剪头区域

        private RectangleF m_RightRect;    //右侧箭头区域

        private RectangleF m_MiddleRect;    //滚动条区域
        /// <summary>
        /// Its width is the divisor in both unit conversions.
        /// </summary>
        private RectangleF m_ScrollRect;    //滚动区域

        /// <summary>
        /// Updated on every drag step, not only at the press, so each move is measured from the
        /// previous point.
        /// </summary>
        private Point m_MousePoint;      //鼠标按下时的坐标点

        private bool m_IsLeftMouseDownOnScrollRect;  //鼠标左键按下了是否在滚动区域

        private bool m_IsDrawSquare;      //是否绘制正方形

        /// <summary>
        /// Track width minus thumb width, recomputed on each Draw; it is 0 before the first Draw.
        /// </summary>
        private float m_MaxLength;  //最大滚动长度

    }
}
