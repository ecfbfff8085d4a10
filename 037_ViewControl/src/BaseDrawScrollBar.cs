/*
 * Pairs a vertical and a horizontal scroll bar over an off-screen data bitmap that can be larger
 * than the visible panel. The owner sets the panel and bitmap sizes, draws the bars, and reads
 * GetBitmapStartPos to learn which part of the bitmap to show. Mouse and key input goes to the
 * vertical bar first, and to the horizontal one only when the vertical bar declines it. Button
 * hits and keys come back as a ButtonKind, which the caller passes to ClickButton to move a bar by
 * one step.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ViewControl
{
    public class BaseDrawScrollBar
    {
        #region 滚动条参数
        private const int WUCHA = 3;
        private const int InvalidColumnIndex = -1;
        private VerticalScrollBar m_VerticalScrollBar;
        private HorizonScrollBar m_HorizonScrollBar;

        /// <summary>
        /// Off-screen image the content is drawn into. It starts at 200x200 and is recreated by
        /// SetBitmapArea when the requested size differs.
        /// </summary>
        private Bitmap m_DataBitmap;

        
        private bool m_IsDrawHorizonScrollBar;
        private bool m_IsDrawVerticalScrollBar;
        #endregion

        public BaseDrawScrollBar()
        {
            m_VerticalScrollBar = new VerticalScrollBar();
            m_HorizonScrollBar = new HorizonScrollBar();
            m_DataBitmap = new Bitmap(200, 200);

        }

        public Bitmap GetDataBitmap()
        {
            return m_DataBitmap;

        }

        public void ResetScrollBarLength()
        {
            m_VerticalScrollBar.ResetScrollBarLength();
            m_HorizonScrollBar.ResetScrollBarLength();
        }
        
        public void SetIsDrawHScrollBar(bool hDraw)
        {
            m_IsDrawHorizonScrollBar = hDraw;
        }
        public void SetIsDrawVScrollBar(bool vDraw)
        {
            m_IsDrawVerticalScrollBar = vDraw;
        }
        public void SetIsDrawScrollBar(bool hDraw, bool vDraw)
        {
            m_IsDrawHorizonScrollBar = hDraw;
            m_IsDrawVerticalScrollBar = vDraw;
        }

        public void SetIsDrawAllScrollBar(bool isdraw)
        {
            m_IsDrawHorizonScrollBar = isdraw;
            m_IsDrawVerticalScrollBar = isdraw;
        }
        public void SetPerScrollBar(float width, float height)
        {
            m_HorizonScrollBar.SetPerWidth(width);
            m_VerticalScrollBar.SetPerHeight(height);
        }


        public bool GetIsDrawHorizonScrollBar()
        {
            return m_IsDrawHorizonScrollBar;
        }
        public bool GetIsDrawVerticalScrollBar()
        {
            return m_IsDrawVerticalScrollBar;
        }
        public float GetVScrollBarWidth()
        {
            return m_VerticalScrollBar.GetScrollBarWidth();

        }
        public float GetHScrollBarHeight()
        {
            return m_HorizonScrollBar.GetScrollBarHeight();

        }

        public void SetPanelArea(float width, float height)
        {
            // The bars take height first, the reverse of this method's parameter order.
            m_VerticalScrollBar.SetVPanelArea(height, width);
            m_HorizonScrollBar.SetHPanelArea(height, width);
        }

        /// <summary>
        /// The total content size sets each bar's thumb size and scroll range. The bitmap is
        /// reallocated only when the size changes, and the int casts truncate fractional sizes.
        /// </summary>
        public void SetBitmapArea(float width, float height)
        {
            m_VerticalScrollBar.SetTotalHeight(height);
            m_HorizonScrollBar.SetTotalWidth(width);
            if (m_DataBitmap == null || m_DataBitmap.Height != height || m_DataBitmap.Width != width)
            {
                DiposeDataBitmap();
                m_DataBitmap = new Bitmap((int)width, (int)height);
            }
        }


        public void Draw(Graphics graph,bool isForWord)
        {
            DrawScrollBar(graph);
        }
        

        private void DrawScrollBar(Graphics graph)
        {
            // When both bars show, each leaves room for the corner square where they meet.
            bool isDrawSquare = m_IsDrawVerticalScrollBar && m_IsDrawHorizonScrollBar;
            if (m_IsDrawVerticalScrollBar)
            {
                m_VerticalScrollBar.Draw(graph, isDrawSquare);
            }
            if (m_IsDrawHorizonScrollBar)
            {
                m_HorizonScrollBar.Draw(graph, isDrawSquare);
            }
        }

        /// <summary>
        /// Converts each bar's thumb offset in track pixels into a content offset in bitmap pixels:
        /// X comes from the horizontal bar, Y from the vertical bar.
        /// </summary>
        public PointF GetBitmapStartPos()
        {
            PointF pos = new PointF(m_HorizonScrollBar.GetRealDragLength,
                                    m_VerticalScrollBar.GetRealDragLength);
            return pos;
        }


        #region 释放资源

        private void DiposeDataBitmap()
        {
            if (m_DataBitmap != null)
            {
                m_DataBitmap.Dispose();
                m_DataBitmap = null;
            }
        }

        

        public void Dispose()
        {
            DiposeDataBitmap();

            if (m_HorizonScrollBar != null)
            {
                m_HorizonScrollBar.Dispose();
                m_HorizonScrollBar = null;
            }
            if (m_VerticalScrollBar != null)
            {
                m_VerticalScrollBar.Dispose();
                m_VerticalScrollBar = null;
            }
        }
        #endregion

        /// <summary>
        /// 检测键盘按键，并对滚动条按键产生的动作进行处理
        /// </summary>
        /// <param name="key"></param>
        /// <returns>ture表示按键被滚动条处理了</returns>
        public bool IsKeyNeedDeal(Keys key,out ButtonKind buttonKind)
        {
            bool isKeyNeedDeal = false;
            buttonKind = ButtonKind.Non;

            // Up/Down belong to the vertical bar and Left/Right to the horizontal bar. Any other
            // key returns false with buttonKind left as Non.
            if (m_VerticalScrollBar.IsKeyNeedDeal(key,ref buttonKind))
            {
                isKeyNeedDeal = true;
            }
            else if (m_HorizonScrollBar.IsKeyNeedDeal(key, ref buttonKind))
            {
                isKeyNeedDeal = true;
            }
            return isKeyNeedDeal;
        }

        public bool IsMouseDownOnButton(Point p,out ButtonKind buttonKind)
        {
            bool isDeal = false;
            buttonKind = ButtonKind.Non;
            // The vertical buttons are tested first; the horizontal bar is checked only when the
            // point misses both of them.
            if (m_VerticalScrollBar.IsMouseDownOnButton(p,ref buttonKind))
            {
                isDeal = true;
            }
            else if(m_HorizonScrollBar.IsMouseDownOnButton(p,ref buttonKind))
            {
                isDeal = true;
            }
            
            return isDeal;
        }

        public void ClickButton(ButtonKind buttonKind)
        {

            // Up/Down move the vertical bar one row and Left/Right move the horizontal bar one
            // step; Non does nothing.
            switch (buttonKind)
            {
                case ButtonKind.Up:
                    m_VerticalScrollBar.Up(1);
                    break;
                case ButtonKind.Down:
                    m_VerticalScrollBar.Down(1);
                    break;
                case ButtonKind.Left:
                    m_HorizonScrollBar.Left();
                    break;
                case ButtonKind.Right:
                    m_HorizonScrollBar.Right();
                    break;
                default :
                    break;
            }
        }
        public void LeftButtonDown(Point p)
        {
            bool isDeal = false;

            if (isDeal) return;

            // Starts a thumb drag on whichever thumb contains the point, trying the vertical one
            // first. The outcome is not passed back to the caller.
            isDeal = m_VerticalScrollBar.DragScrollButton(p);
            if (isDeal) return;

            isDeal = m_HorizonScrollBar.DragScrollButton(p);
            


        }
        public void LeftButtonUp(Point p)
        {
            // Both bars are told; only a bar that started a drag applies a final move and ends the
            // drag.
            m_VerticalScrollBar.LeftButtonUp(p);
            m_HorizonScrollBar.LeftButtonUp(p);
        }
        public void MouseMove(Point p, Control control)
        {
            // While the vertical thumb is being dragged it takes the move; otherwise the
            // horizontal bar gets it.
            bool isValid = m_VerticalScrollBar.MouseMove(p);
            if (isValid)
            {
                return;
            }

            isValid = m_HorizonScrollBar.MouseMove(p);
            if (isValid)
            {
                return;
            }
        }
        public void MouseWheel(int wheelLines,bool isUp)
        {
            // The wheel moves only the vertical bar, by wheelLines row steps.
            m_VerticalScrollBar.MouseWheel(wheelLines, isUp);
        }


    }
}
