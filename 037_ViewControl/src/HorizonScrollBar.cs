/*
 * Horizontal counterpart of the vertical scroll bar, drawn along the bottom of a panel. Each Draw
 * lays out the left and right buttons and the track from the panel width, the content width and
 * the thumb offset m_DragLength, clamped to 0..m_MaxLength. The thumb width is scaled by the
 * visible fraction. Left and Right move one step of m_PerWidth content pixels converted to track
 * pixels, and dragging follows the mouse's horizontal pixel movement. GetRealDragLength gives the
 * content X offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ViewControl
{
    internal class HorizonScrollBar
    {
        #region 滚动条参数

        private float m_PanelHeight = 200;
        private float m_PanelWidth;
        private float m_DataBitmapWidth = 200;
        /// <summary>
        /// Step in content pixels per Left/Right move, 130 by default and replaced through
        /// SetPerWidth.
        /// </summary>
        private float m_PerWidth = 130;
        private float m_DragLength;

        private Bitmap m_LeftButton;
        private Bitmap m_RightButton;

        private RectangleF m_LeftRect;
        private RectangleF m_RightRect;
        private RectangleF m_MiddleRect;
        private RectangleF m_ScrollRect;

        private Point m_MousePoint;
        private bool m_IsLeftMouseDownOnScrollRect;
        private bool m_IsDrawSquare;
        private float m_MaxLength;
        #endregion

        public HorizonScrollBar()
        {
            m_LeftButton = null;
            m_RightButton = null;
        }

        public void ResetScrollBarLength()
        {
            m_DragLength = 0;
        }

        public void SetParam(List<float> lstWidth, float panelHeight)
        {
            m_PanelWidth = panelHeight;
        }
        public void SetHPanelArea(float panelHeight, float panelWidth)
        {
            m_PanelHeight = panelHeight;
            m_PanelWidth = panelWidth;
        }

        public void SetTotalWidth(float width)
        {
            m_DataBitmapWidth = width;
        }

        public float GetScrollBarHeight()
        {
            return ScrollBarDefine.ButtonWidth;
        }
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
            CreateLeftButton();
            CreateRightButton();
        }

        private void CreateLeftButton()
        {
            // The left button swaps the defined sizes to 14 wide by 18 tall.
            int width = ScrollBarDefine.ButtonHeight;
            int height = ScrollBarDefine.ButtonWidth;
            if (m_LeftButton != null && m_LeftButton.Width == width && m_LeftButton.Height == height)
            {
                return;
            }

            m_LeftButton = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(m_LeftButton);
            g.Clear(Color.FromArgb(ScrollBarDefine.m_Color.ToArgb()));
            g.DrawRectangle(ScrollBarDefine.m_Pen, 0, 0, width, height);

            #region 按钮箭头
            // The arrow points left: the base is at x=10 from y=3 to y=15 and the apex is at (4,
            // 9), since (18-6)/2 = 6.
            PointF firstPoint = new PointF(width - 4 - (height - 6) * 0.5f, height * 0.5f);
            PointF secondPoint = new PointF(width - 4, height - 3);
            PointF thirdPoint = new PointF(width - 4, 3);

            GraphicsPath gp = new GraphicsPath();
            gp.Reset();
            gp.AddLine(firstPoint, secondPoint);
            gp.AddLine(secondPoint, thirdPoint);
            gp.AddLine(thirdPoint, firstPoint);
            g.FillPath(ScrollBarDefine.m_ButtonBrush, gp);
            g.DrawPath(ScrollBarDefine.m_Pen, gp);
            #endregion

        }

        private void CreateRightButton()
        {
            // Uses the same 14 by 18 size as the left button. The arrow base is at x=4 from y=3 to
            // y=15 and the apex is at (10, 9), pointing right.
            int width = 14;
            int height = 18;
            if (m_RightButton != null && m_RightButton.Width == width && m_RightButton.Height == height)
            {
                return;
            }

            m_RightButton = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(m_RightButton);
            g.Clear(Color.FromArgb(ScrollBarDefine.m_Color.ToArgb()));
            g.DrawRectangle(ScrollBarDefine.m_Pen, 0, 0, width, height);

            #region 按钮箭头
            PointF firstPoint = new PointF(4, 3);
            PointF secondPoint = new PointF(4, height - 3);
            PointF thirdPoint = new PointF((height-6) * 0.5f + 4, height * 0.5f);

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
            float rightRectRectWidth = 0;
            // When the vertical bar is also shown, the right button and the track stop 18 pixels
            // short of the right edge to leave the corner square.
            if (m_IsDrawSquare)
            {
                rightRectRectWidth = ScrollBarDefine.ButtonWidth;
            }
            //按钮信息
            m_LeftRect =
                new RectangleF(0, m_PanelHeight - m_LeftButton.Height, m_LeftButton.Width, m_LeftButton.Height);
            // Both buttons sit on the bottom edge, at the left button's Y.
            m_RightRect =
                new RectangleF(m_PanelWidth - m_RightButton.Width-rightRectRectWidth, m_LeftRect.Y, m_RightButton.Width, m_RightButton.Height);

            //拖动区域信息
            m_MiddleRect =
                new RectangleF(m_LeftButton.Width, m_LeftRect.Y, m_PanelWidth - m_LeftRect.Width - m_RightRect.Width-rightRectRectWidth, m_LeftRect.Height);
            
            //拖动条信息
            float barWidth = m_MiddleRect.Width * rate;
            // Example: panel 300 wide, content 600, corner square shown. The track is 300-14-14-18
            // = 254, the thumb is 127 and the maximum offset is 127. Content narrower than the
            // panel makes the maximum negative, and the clamps below hold the offset at 0.
            m_MaxLength = m_MiddleRect.Width - barWidth;
            if (m_DragLength > m_MaxLength)
            {
                m_DragLength = m_MaxLength;
            }
            if (m_DragLength < 0)
            {
                m_DragLength = 0;
            }

            m_ScrollRect = new RectangleF(m_MiddleRect.X + m_DragLength, m_MiddleRect.Y,
                barWidth, m_MiddleRect.Height);
        }

        private void DrawScrollBar(Graphics g)
        {
            g.DrawImage(m_LeftButton, m_LeftRect.X, m_LeftRect.Y);
            g.DrawImage(m_RightButton, m_RightRect.X, m_RightRect.Y);

            RectangleF rectangleF = m_ScrollRect;
            g.FillRectangle(ScrollBarDefine.m_Brush, rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
            g.DrawRectangle(ScrollBarDefine.m_Pen, rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        }

        #endregion


        private float GetRate()
        {
            float rate = m_PanelWidth / m_DataBitmapWidth;


            return rate;
        }

        public float GetRealDragLength
        {
            get 
            {
                return GetRealWidth(m_DragLength);
            }
        }

        #region X轴拖动

        private float GetScrolBarAreaWidth(float realWidth)
        {
            // Converts content pixels to track pixels. With the example above, the default
            // 130-pixel step becomes 130*127/300 ≈ 55 track pixels.
            return realWidth * m_MaxLength / (m_DataBitmapWidth - m_PanelWidth);
        }
        private float GetRealWidth(float width)
        {
            float realwidth = 0;
            // Zero maps straight to 0. Otherwise, with the example above, offset 127 gives
            // 127*300/127 = 300, the full scrollable width.
            if (width != 0)
            {
                realwidth = width * (m_DataBitmapWidth - m_PanelWidth) / m_MaxLength;
            }
            return realwidth;
        }



        public bool IsMouseDownOnButton(Point p,ref ButtonKind buttonKind)
        {
            bool isDeal = false;
            if (m_LeftRect.Contains(p))
            {
                isDeal = true;
                buttonKind = ButtonKind.Left;
            }
            else if (m_RightRect.Contains(p))
            {
                isDeal = true;
                buttonKind = ButtonKind.Right;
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

        public bool MouseMove(Point p)
        {
            if (m_IsLeftMouseDownOnScrollRect)
            {
                CalDragLengthAndRowIndex(p);
            }
            return m_IsLeftMouseDownOnScrollRect;
        }

        public void LeftButtonUp(Point p)
        {
            if (m_IsLeftMouseDownOnScrollRect)
            {
                CalDragLengthAndRowIndex(p);
                m_IsLeftMouseDownOnScrollRect = false;
            }
        }

        /// <summary>
        /// 检测键盘按键，并对滚动条按键产生的动作进行处理
        /// </summary>
        /// <param name="key"></param>
        /// <returns>ture表示按键被滚动条处理了</returns>
        public bool IsKeyNeedDeal(Keys key,ref ButtonKind buttonKind)
        {
            bool isKeyNeedDeal = false;
            // Only Left and Right are claimed; for other keys buttonKind is left unchanged.
            if (key == Keys.Left)
            {
                isKeyNeedDeal = true;
                buttonKind = ButtonKind.Left;
            }
            else if (key == Keys.Right)
            {
                isKeyNeedDeal = true;
                buttonKind = ButtonKind.Right;
            }
            return isKeyNeedDeal;
        }

        public void Left()
        {
            // Moves back one step, clamped at 0.
            if (m_DragLength > 0)
            {
                m_DragLength = ((m_DragLength - GetPerWidth()) < 0) ? 0 : (m_DragLength - GetPerWidth());
            }
        }
        public void Right()
        {
            // One step is added while room remains, then CalDragLength trims any overshoot to
            // m_MaxLength.
            if (IsCanRight)
            {
                m_DragLength += GetPerWidth();
            }
            CalDragLength();
        }

        private bool IsCanRight
        {
            get
            {
                bool isCanRight = false;
                if (m_MaxLength - m_DragLength > 0)
                {
                    isCanRight = true;
                }
                return isCanRight;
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
            // The thumb follows the horizontal mouse movement since the last point, in track
            // pixels, clamped to 0..m_MaxLength. The new point becomes the reference for the next
            // move.
            int delta = (p.X - m_MousePoint.X);
            float dragLenght = m_DragLength;
            dragLenght += delta;
            if (dragLenght < 0)
            {
                dragLenght = 0;
            }
            else if (dragLenght > m_MaxLength)
            {
                dragLenght = m_MaxLength;
            }


            m_DragLength = dragLenght;
            m_MousePoint = p;
        }

        public void SetPerWidth(float width)
        {
            m_PerWidth = width;
        }

        public float GetPerWidth()
        {
            return GetScrolBarAreaWidth(m_PerWidth);
        }

      
        #endregion

        /// <summary>
        /// 释放按钮位图
        /// </summary>
        public void Dispose()
        {
            // Only the button bitmaps are released; the shared ScrollBarDefine objects remain.
            if (m_LeftButton != null)
            {
                m_LeftButton.Dispose();
                m_LeftButton = null;
            }
            if (m_RightButton != null)
            {
                m_RightButton.Dispose();
                m_RightButton = null;
            }
        }


    }
}
