/*
 * Defines the shared scroll-bar sizes and colours and a vertical scroll bar drawn at a panel's
 * right edge. Each Draw rebuilds the layout from the panel height, the content height and the
 * thumb offset m_DragLength, clamping the offset into 0..m_MaxLength. The thumb height is the
 * track height scaled by the visible fraction. Buttons, keys and the wheel move the thumb by a
 * step derived from m_PerHeight, and dragging moves it by the mouse's pixel movement.
 * GetRealDragLength maps the thumb offset back to content pixels.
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
    /// A button is 18 wide by 14 tall on the vertical bar and turned to 14 by 18 on the horizontal
    /// bar. The colours, brushes and pen are created once and shared by every bar.
    /// </summary>
    internal class ScrollBarDefine
    {
        public const int ButtonWidth = 18;
        public const int ButtonHeight = 14;
        public const int DragMinWidth = 40;

        public static readonly Color m_Color;
        public static readonly Brush m_Brush;
        public static readonly Brush m_ButtonBrush;
        public static readonly Pen m_Pen;


        static ScrollBarDefine()
        {
            m_Color = Color.FromArgb(237, 237, 237);
            m_Brush = new SolidBrush(m_Color);
            m_ButtonBrush = new SolidBrush(Color.FromArgb(200, 200, 200));
            m_Pen = new Pen(Color.FromArgb(100, 100, 100));
        }
    }


    internal class VerticalScrollBar
    {
        #region 滚动条参数

        /// <summary>
        /// Panel and content heights both start at 200, which gives a thumb that fills the whole
        /// track until real sizes are set.
        /// </summary>
        private float m_PanelHeight = 200;
        private float m_PanelWidth;
        private float m_DataBitmapHeight = 200;
        /// <summary>
        /// Scroll step in content pixels per row; GetPerHeight converts it to track pixels.
        /// </summary>
        private float m_PerHeight = 2;
        private float m_DragLength;

        private Bitmap m_TopButton;
        private Bitmap m_BottomButton;

        private RectangleF m_TopRect;
        private RectangleF m_BottomRect;
        private RectangleF m_MiddleRect;
        private RectangleF m_ScrollRect;

        private Point m_MousePoint;
        private bool m_IsLeftMouseDownOnScrollRect;
        private bool m_IsDrawSquare;

        /// <summary>
        /// Largest thumb offset. CalGraphicsInfo recomputes it on each draw, and key, wheel and
        /// drag moves clamp against the last computed value.
        /// </summary>
        private float m_MaxLength;
        #endregion

        public VerticalScrollBar()
        {
            m_TopButton = null;
            m_BottomButton = null;
        }

        public void ResetScrollBarLength()
        {
            m_DragLength = 0;
        }
       
        public void SetParam(List<float> lstHeight, float panelHeight)
        {
            m_PanelHeight = panelHeight;
        }
        public void SetVPanelArea(float panelHeight,float panelWidth)
        {
            m_PanelHeight = panelHeight;
            m_PanelWidth = panelWidth;

        }

        public void SetTotalHeight(float height)
        {
            m_DataBitmapHeight = height;
        }

        public float GetScrollBarWidth()
        {
            return ScrollBarDefine.ButtonWidth;
        }
        /// <summary>
        /// The buttons must exist before CalGraphicsInfo runs, because it reads their sizes.
        /// </summary>
        public void Draw(Graphics g,bool isDrawSquare)
        {
            this.m_IsDrawSquare = isDrawSquare;
            CreateButton();
            CalGraphicsInfo();
            DrawScrollBar(g);
        }

        #region 按钮绘制
        private void CreateButton()
        {
            CreateTopButton();
            CreateBottomButton();
        }

        private void CreateTopButton()
        {
            int width = ScrollBarDefine.ButtonWidth;
            int height = ScrollBarDefine.ButtonHeight;
            // The button bitmap is built once and reused while its size is unchanged.
            if (m_TopButton != null && m_TopButton.Width == width && m_TopButton.Height == height)
            {
                return;
            }

            m_TopButton = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(m_TopButton);
            g.Clear(Color.FromArgb(ScrollBarDefine.m_Color.ToArgb()));
            g.DrawRectangle(ScrollBarDefine.m_Pen, 0, 0, width, height);

            #region 按钮箭头
            PointF firstPoint = new PointF(3, height - 4);
            PointF secondPoint=new PointF(width-3,height-4);
            // The apex sits (width-6)/2 above the base. With width 18 the base runs from x=3 to
            // x=15 at y=10 and the apex is at (9, 4), giving an upward triangle.
            PointF thirdPoint= new PointF(width*0.5f,height-(width-6)*0.5f-4);
            GraphicsPath gp = new GraphicsPath();
            gp.Reset();
            gp.AddLine(firstPoint, secondPoint);
            gp.AddLine(secondPoint, thirdPoint);
            gp.AddLine(thirdPoint, firstPoint);
            g.FillPath(ScrollBarDefine.m_ButtonBrush, gp);
            g.DrawPath(ScrollBarDefine.m_Pen, gp);
            #endregion
            
        }

        private void CreateBottomButton()
        {
            int width = ScrollBarDefine.ButtonWidth;
            int height = ScrollBarDefine.ButtonHeight;
            if (m_BottomButton != null && m_BottomButton.Width == width && m_BottomButton.Height == height)
            {
                return;
            }

            m_BottomButton = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(m_BottomButton);
            g.Clear(Color.FromArgb(ScrollBarDefine.m_Color.ToArgb()));
            g.DrawRectangle(ScrollBarDefine.m_Pen, 0, 0, width, height);

            #region 按钮箭头
            PointF firstPoint = new PointF(3, 4);
            PointF secondPoint = new PointF(width - 3, 4);
            // Mirror of the top arrow: the base is at y=4 from x=3 to x=15 and the apex is at (9,
            // 10), pointing down.
            PointF thirdPoint = new PointF(width * 0.5f, (width - 6) * 0.5f + 4);

            GraphicsPath gp = new GraphicsPath();
            gp.AddLine(firstPoint, secondPoint);
            gp.AddLine(secondPoint, thirdPoint);
            gp.AddLine(thirdPoint, firstPoint);
            g.FillPath(ScrollBarDefine.m_ButtonBrush, gp);
            g.DrawPath(ScrollBarDefine.m_Pen, gp);
            #endregion
        }

        public void CalGraphicsInfo()
        {
            float rate = GetRate();
            float bottomRectHeight = 0;
            // When both bars are shown, the bottom 18 pixels are kept for the corner square, so
            // the bottom button and the track end above it.
            if (m_IsDrawSquare)
            {
                bottomRectHeight = ScrollBarDefine.ButtonWidth;
            }
            //按钮信息
            m_TopRect =
                new RectangleF(m_PanelWidth - m_TopButton.Width, 0, m_TopButton.Width, m_TopButton.Height);
            m_BottomRect =
                new RectangleF(m_TopRect.Left, m_PanelHeight - bottomRectHeight - m_BottomButton.Height, m_BottomButton.Width, m_BottomButton.Height);
            //拖动区域信息

            //这里增加18的高度，是斜方块的高度
            m_MiddleRect =
                new RectangleF(m_PanelWidth - m_TopButton.Width, m_TopButton.Height,
                m_TopButton.Width,
                m_PanelHeight - bottomRectHeight - m_TopButton.Height - m_BottomButton.Height);

            //拖动条信息
            float barHeight = m_MiddleRect.Height * rate;

            // Example: panel 200, content 400, no corner square. The track is 200-14-14=172, the
            // thumb is 172*0.5=86 and the maximum offset is 86. Content shorter than the panel
            // makes this maximum negative, and the clamps below then hold the offset at 0.
            m_MaxLength = m_MiddleRect.Height-barHeight;
            if (m_DragLength > m_MaxLength)
            {
                m_DragLength = m_MaxLength;
            }
            if (m_DragLength < 0)
            {
                m_DragLength = 0;
            }

            m_ScrollRect
                = new RectangleF(m_MiddleRect.X, m_MiddleRect.Y + m_DragLength, m_MiddleRect.Width, barHeight);
        }


        /// <summary>
        /// Converts a content distance to track pixels, the inverse of GetRealHeight. With the
        /// example above, the default 2-pixel step becomes 86*2/200 = 0.86 track pixels.
        /// </summary>
        private float GetScrolBarAreaHeight(float realHeight)
        {
            return m_MaxLength * realHeight / (m_DataBitmapHeight - m_PanelHeight);
        }
        private float GetRealHeight(float mheight)
        {
            float realheight = 0;
            // A zero offset maps straight to 0. Otherwise, with the example above, offset 43 gives
            // 43*200/86 = 100 content pixels.
            if (mheight != 0)
            {
                realheight = mheight * (m_DataBitmapHeight - m_PanelHeight) / m_MaxLength;
            }
            return realheight;
        }

        private void DrawScrollBar(Graphics g)
        {
            g.DrawImage(m_TopButton,m_TopRect.X,m_TopRect.Y);
            g.DrawImage(m_BottomButton, m_BottomRect.X, m_BottomRect.Y);

            RectangleF rectangleF = m_ScrollRect;
            g.FillRectangle(ScrollBarDefine.m_Brush, rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
            g.DrawRectangle(ScrollBarDefine.m_Pen, rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        }

        #endregion

        private float GetRate()
        {
            // Visible fraction of the content, e.g. 200/400 = 0.5.
            float rate = m_PanelHeight / m_DataBitmapHeight;
            return rate;
        }

        public float GetRealDragLength
        {
            get 
            {
                return GetRealHeight(m_DragLength);
            }
        }
        
        #region Y轴拖动
        public void SetPerHeight(float height)
        {
            m_PerHeight = height;
            
            
        }
        public float GetPerHeight()
        {
            return GetScrolBarAreaHeight(m_PerHeight);
        }

        public void MouseWheel(int wheelLines,bool isUp)
        {
            if (isUp)
            {
                Up(wheelLines);
            }
            else
            {
                Down(wheelLines);
            }
        }

        public bool IsMouseDownOnButton(Point p,ref ButtonKind buttonKind)
        {
            bool isDeal = false;
            if (m_TopRect.Contains(p))
            {
                isDeal = true;
                buttonKind = ButtonKind.Up;
            }
            else if (m_BottomRect.Contains(p))
            {
                isDeal = true;
                buttonKind = ButtonKind.Down;
            }
            return isDeal;
        }

        public bool DragScrollButton(Point p)
        {
            bool isDeal = false;
            if (m_ScrollRect.Contains(p))
            {
                isDeal = true;
                m_MousePoint = p;
                m_IsLeftMouseDownOnScrollRect = true;
            }
            return isDeal;
        }

        public void LeftButtonUp(Point p)
        {
            if (m_IsLeftMouseDownOnScrollRect)
            {
                CalDragLengthAndRowIndex(p);
                m_IsLeftMouseDownOnScrollRect = false;
            }
        }

        public bool MouseMove(Point p)
        {
            if (m_IsLeftMouseDownOnScrollRect)
            {
                CalDragLengthAndRowIndex(p);
            }
            // Returns true while a thumb drag is in progress, which lets BaseDrawScrollBar skip
            // the horizontal bar.
            return m_IsLeftMouseDownOnScrollRect;
        }

        /// <summary>
        /// 检测键盘按键，并对滚动条按键产生的动作进行处理
        /// </summary>
        /// <param name="key"></param>
        /// <returns>ture表示按键被滚动条处理了</returns>
        public  bool IsKeyNeedDeal(Keys key, ref ButtonKind buttonKind)
        { 
            bool isKeyNeedDeal = false;
            if (key == Keys.Up)
            {
                isKeyNeedDeal = true;
                buttonKind = ButtonKind.Up;
            }
            else if (key == Keys.Down)
            {
                isKeyNeedDeal = true;
                buttonKind = ButtonKind.Down;
            }
            return isKeyNeedDeal;
        }

        public void Up(int rowCount)
        {
            // Steps back one row at a time and stops at 0; each step is clamped so the offset
            // never goes negative.
            for (int i = 0; i < rowCount;i++ )
            {
                if (m_DragLength > 0)
                {
                    m_DragLength = ((m_DragLength - GetPerHeight()) < 0) ? 0 : (m_DragLength - GetPerHeight());
                }
                else
                {
                    break;
                }
            }
            CalDragLength();
        }

        /// <summary>
        /// 向下滚动几行
        /// </summary>
        /// <param name="rowCount"></param>
        public void Down(int rowCount)
        {
            
            // Each row adds one step while room remains. The last step may overshoot m_MaxLength,
            // and CalDragLength then trims it back.
            for (int i = 0; i < rowCount; i++)
            {
                if (!IsCanDown)
                {
                    break;
                }
                m_DragLength += GetPerHeight();
            }
            CalDragLength();
        }

        private bool IsCanDown
        {
            get
            {
                bool isCanDown = false;
                if (m_MaxLength - m_DragLength > 0)
                {
                    isCanDown = true;
                }
                return isCanDown;
            }
        }

        private void CalDragLength()
        {
            if (m_DragLength > m_MaxLength)
            {
                m_DragLength = m_MaxLength;
            }
        }

        /// <summary>
        /// 计算拖动长度
        /// </summary>
        /// <param name="p"></param>
        private void CalDragLengthAndRowIndex(Point p)
        {
            // The thumb moves by the mouse's vertical movement since the last event, in track
            // pixels, and the new point becomes the reference for the next move.
            int delta = (p.Y - m_MousePoint.Y);
            CalDragLengthAndRowIndex(delta);


            m_MousePoint = p;
            
        }

        private void CalDragLengthAndRowIndex(int delta)
        {
            // The result is clamped to 0..m_MaxLength.
            float dragLenght = m_DragLength;
            dragLenght += delta;
            if (dragLenght < 0)
            {
                dragLenght = 0;
            }
            else if(dragLenght>m_MaxLength)
            {
                dragLenght = m_MaxLength;
            } 

            m_DragLength = dragLenght;
        }

        

      

        #endregion

        /// <summary>
        /// 释放按钮位图
        /// </summary>
        public void Dispose()
        {
            // Only the button bitmaps are owned here; the shared ScrollBarDefine brushes and pen
            // are left alone.
            if (m_TopButton != null)
            {
                m_TopButton.Dispose();
                m_TopButton = null;
            }
            if (m_BottomButton != null)
            {
                m_BottomButton.Dispose();
                m_BottomButton = null;
            }
         
        }


    }
}
