/*
 * Paints the data preview and its side panels. DataPanel_Paint keeps a panel-sized bitmap in
 * ControlBitmap and draws into it through the field g. The bitmap holds either a solid
 * signal-colored fill, a waveform polyline in flipped Y coordinates, or a plain line-colored fill.
 * Each paint copies that bitmap and then overlays the selection or zoom bracket, shading outside
 * it, a marker line and the time labels. leftpanel_Paint keeps one button bitmap per GetCurType
 * value in m_drawbutton. DrawTriggerPre and DrawTriggerBack draw those buttons and record each
 * button's bounds as StartPoint/EndPoint, which IsInMiddle can test clicks against.
 * RespondClickTrigIcon resets the time area, reloads data and asks leftpanel to repaint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PreviewControl
{
    public partial class DataPreview : ViewControl.CommonControl, Algorithm.IDataPreview
    {

        protected void DataPanel_Paint(object sender, PaintEventArgs e)
        {
            // With no samples or the null flag set, the panel shows only a message on black and
            // returns before the cached bitmap is touched or drawn.
            if (m_TotalCount == 0 || m_isNull == true)
            {
                e.Graphics.Clear(Color.Black);
                e.Graphics.DrawString("Data Null", Font, Brushes.Green, 10f, 10f);
                return;
            }
            // Without a signal, the panel is just cleared to black and nothing else is drawn.
            if (m_signal == null)
            {
                e.Graphics.Clear(Color.Black);
                return;
            }

            // 设置画布
            if (ControlBitmap == null
                || ControlBitmap.Width != DataPanel.ClientRectangle.Width
                || ControlBitmap.Height != DataPanel.ClientRectangle.Height)
            {
                // The cached bitmap is rebuilt only when it is missing or the panel size has
                // changed, so a change in data alone does not redraw it here.
                if (ControlBitmap != null)
                {
                    ControlBitmap.Dispose();
                }
                ControlBitmap = new Bitmap(DataPanel.ClientRectangle.Width, DataPanel.ClientRectangle.Height);
                // g is a field and stays bound to this bitmap after the method returns.
                g = Graphics.FromImage(ControlBitmap);

                // In this mode the bitmap is filled with the signal's color and no waveform is
                // drawn. CalNoDataRectangle runs before the loop that reads m_lstNoDataPels.
                if (m_bSignalDataMax)
                {
                    CalNoDataRectangle();
                    if (m_signal != null)
                    {
                        g.Clear(Color.FromArgb(ReadSignalColor(m_signal)));
                    }
                    else
                    {
                        g.Clear(Color.Black);
                    }

                    #region 画无信号的区域
                    for (int i = 0; i < m_lstNoDataPels.Count; i++)
                    {
                        g.ExcludeClip(m_lstNoDataPels[i]);
                    }
                    #endregion
                }
                else if (m_LinePels != null)
                {
                    // 绘制波形图
                    g.Clear(Color.Black);
                    // This matrix maps y to Height - y, so Y grows upward. With Height 100, a
                    // point at Y=30 lands on pixel row 70.
                    Matrix o = new Matrix(1f, 0f, 0f, -1f, 0f, DataPanel.ClientRectangle.Height);
                    g.Transform = o;

                    #region 画无信号的区域
                    // The clip is set after the transform, so the no-data rectangles are given in
                    // the same flipped coordinates as the line points, and segments inside them
                    // are not drawn.
                    for (int i = 0; i < m_lstNoDataPels.Count; i++)
                    {
                        g.ExcludeClip(m_lstNoDataPels[i]);
                    }
                    #endregion

                    // Each point is joined to the next one. An array with fewer than two points
                    // draws nothing.
                    for (int i = 0; i < m_LinePels.Length - 1; i++)
                    {
                        g.DrawLine(m_linepen, m_LinePels[i].X, m_LinePels[i].Y, m_LinePels[i + 1].X, m_LinePels[i + 1].Y);
                    }
                    // Clip and transform are reset so that later drawing through g starts
                    // unflipped and unclipped.
                    g.ResetClip();
                    g.ResetTransform();
                }
                else
                {
                    // With no line points available, the whole bitmap is filled with the line
                    // color.
                    g.Clear(m_lineclr);
                }
            }

            // The time labels sit 15 pixels above the panel's bottom edge.
            int y = DataPanel.Height - 15;//线的y

            //显示当前帧位置
            int x = 8;

            // The selection edges are recomputed in pixels on every paint from the current begin
            // and end times, not taken from the cached bitmap.
            m_left = GetPelsPosFromValue(__usebegintime);
            m_right = GetPelsPosFromValue(__useendtime);
            e.Graphics.DrawImage(ControlBitmap, 0, 0);

            // In zoom mode the bracket follows m_ZoomLeft/m_ZoomRight instead of the selection
            // times.
            if (m_bZoom)
            {
                e.Graphics.DrawLine(m_borderPen, m_ZoomLeft, 0, m_ZoomLeft, DataPanel.ClientRectangle.Height);
                e.Graphics.DrawLine(m_borderPen, m_ZoomRight, 0, m_ZoomRight, DataPanel.ClientRectangle.Height);
                e.Graphics.DrawLine(m_borderPen, m_ZoomLeft, 1, m_ZoomRight, 1);
                e.Graphics.DrawLine(m_borderPen, m_ZoomLeft, DataPanel.ClientRectangle.Height - 1, m_ZoomRight, DataPanel.ClientRectangle.Height - 1);
            }
            else
            {
                e.Graphics.DrawLine(m_borderPen, m_left, 0, m_left, DataPanel.ClientRectangle.Height);
                e.Graphics.DrawLine(m_borderPen, m_right, 0, m_right, DataPanel.ClientRectangle.Height);
                e.Graphics.DrawLine(m_borderPen, m_left, 1, m_right, 1);
                e.Graphics.DrawLine(m_borderPen, m_left, DataPanel.ClientRectangle.Height - 1, m_right, DataPanel.ClientRectangle.Height - 1);
            }

            //判断是否有选择区域的变化;
            if (isSelected)
            {
                // A selected area gets a thicker orange top and bottom edge drawn over the normal
                // border.
                m_selborderPen = new Pen(Color.Orange, 3f);
                e.Graphics.DrawLine(m_selborderPen, m_left, 1, m_right, 1);
                e.Graphics.DrawLine(m_selborderPen, m_left, DataPanel.ClientRectangle.Height - 1, m_right, DataPanel.ClientRectangle.Height - 1);
            }
            if (m_bZoom == false)
            {
                // This shades the strip left of the bracket and the strip from its right edge
                // onward. The width passed is DataPanel.Right, so the fill can extend past the
                // panel and is clipped there.
                e.Graphics.FillRectangle(m_backbrush, 0, 0, m_left, DataPanel.Height);
                e.Graphics.FillRectangle(m_backbrush, m_right, 0, DataPanel.Right, DataPanel.Height);
            }
            else
            {
                e.Graphics.FillRectangle(m_backbrush, 0, 0, m_ZoomLeft, DataPanel.Height);
                e.Graphics.FillRectangle(m_backbrush, m_ZoomRight, 0, DataPanel.Right, DataPanel.Height);
            }

            // 绘制刻度线
            float yellowLine = GetPelsPosFromValue(m_userYellowLine);
            // The marker line spans the full height at the pixel position of m_userYellowLine.
            e.Graphics.DrawLine(m_borderPen, yellowLine, 0f, yellowLine, DataPanel.ClientRectangle.Height);

            // Labels are drawn only when the panel is taller than 15 pixels.
            if (y > 0)
            {
                // The end label is right-aligned with an 8-pixel margin. Example: width 300 and
                // text width 60 give 300 - 8 - 60 + 1 = 233.
                int rightpoint = DataPanel.Width - x - (int)e.Graphics.MeasureString(m_endtime.ToString(), Font).Width + 1;

                //收尾显示开始和结束时间
                if (m_bIsContinue == true)
                {
                    e.Graphics.DrawString(m_starttime.ToString(), Font, m_fontbrush, x, y);
                }
                else
                {
                    // Instant mode adds a 1-based position, so index 0 of 5 instants shows
                    // "(1/5)".
                    string text = string.Format("{0} ({1}/{2})", m_starttime.ToString(), m_nIntantIndex + 1, m_nInstantCount);
                    e.Graphics.DrawString(text, Font, m_fontbrush, x, y);
                }
                e.Graphics.DrawString(m_endtime.ToString(), Font, m_fontbrush, rightpoint, y);
            }
        }


        protected void panel123_Paint(object sender, PaintEventArgs e)
        {
            #region 三个按钮

            Rectangle r;
            // Only a non-stopped state draws the image at (5,5) in its natural size; STOP clears
            // the panel to black.
            if (this.m_PreViewState != PreViewState.STOP)
            {
                r = new Rectangle(new Point(5, 5), this.m_bmpNav3.Size);
            }
            else
            {
                e.Graphics.Clear(Color.Black);
                return;
            }
            e.Graphics.DrawImage(this.m_bmpNav3, r);
            #endregion

        }

        protected void leftpanel_Paint(object sender, PaintEventArgs e)
        {
            if (m_PreViewState == PreViewState.STOP)
            {
                e.Graphics.Clear(Color.Black);
                return;
            }

            // Each button bitmap is built once per type and reused afterwards; a later resize of
            // leftpanel does not rebuild it.
            if (m_drawbutton[GetCurType()] == null)
            {
                m_drawbutton[GetCurType()] = new DrawButton();
                m_drawbutton[GetCurType()].m_bitmap = new Bitmap(leftpanel.ClientRectangle.Width, leftpanel.ClientRectangle.Height);
                Graphics g = Graphics.FromImage(m_drawbutton[GetCurType()].m_bitmap);

                switch (GetCurType())
                {
                    case 1:
                        DrawTriggerPre(g);
                        break;
                    case 2:
                        DrawTriggerBack(g);
                        break;
                    // Type 3 draws both icons into its own bitmap. Because both helpers write
                    // bounds into entry GetCurType(), entry 3 keeps the rectangle set by
                    // DrawTriggerPre, which runs second.
                    case 3:
                        DrawTriggerBack(g);
                        DrawTriggerPre(g);
                        m_drawbutton[1] = new DrawButton();
                        m_drawbutton[1].m_bitmap = new Bitmap(leftpanel.ClientRectangle.Width, leftpanel.ClientRectangle.Height);
                        // The type 1 bitmap is built here too, with m_CurType set to 1 around the
                        // call and restored to 3 afterwards.
                        m_CurType = 1;
                        DrawTriggerPre(Graphics.FromImage(m_drawbutton[1].m_bitmap));
                        m_CurType = 3;
                        break;
                    default:
                        // For any other type, the bounds cover the whole panel less a 5-pixel
                        // margin, and the image is drawn at its natural size.
                        m_drawbutton[GetCurType()].StartPoint = new Point(5, 5);
                        m_drawbutton[GetCurType()].EndPoint = new Point(leftpanel.ClientRectangle.Width - 5, leftpanel.ClientRectangle.Height - 5);
                        Rectangle r = new Rectangle(new Point(m_drawbutton[GetCurType()].StartPoint.X, m_drawbutton[GetCurType()].StartPoint.Y), m_bmpNav4.Size);
                        g.DrawImage(m_bmpNav4, r);
                        break;
                }
            }

            e.Graphics.Clear(Color.Black);
            e.Graphics.DrawImage(this.m_drawbutton[GetCurType()].m_bitmap, 0, 0);
        }



        /// <summary>  
        /// 绘制背景区域的相关图标
        /// </summary>  
        protected void DrawTriggerBack(Graphics g)
        {
            Rectangle r;
            int x;
            // x is half the width left after three 5-pixel gaps. Width 115 gives x=50, this
            // rectangle spans 60 to 110 and the DrawTriggerPre one spans 5 to 55.
            x = (leftpanel.ClientRectangle.Width - 15) / 2;
            this.m_drawbutton[GetCurType()].StartPoint = new Point(leftpanel.ClientRectangle.Width - 5 - x, 5);
            this.m_drawbutton[GetCurType()].EndPoint = new Point(leftpanel.ClientRectangle.Width - 5, leftpanel.ClientRectangle.Height - 5);
            // The same rectangle is filled gray, gets the icon, and is kept as the button's
            // bounds.
            r = new Rectangle(this.m_drawbutton[GetCurType()].StartPoint, new Size(this.m_drawbutton[GetCurType()].EndPoint.X - this.m_drawbutton[GetCurType()].StartPoint.X, this.m_drawbutton[GetCurType()].EndPoint.Y - this.m_drawbutton[GetCurType()].StartPoint.Y));
            g.FillRectangle(Brushes.Gray, r);
            g.DrawImage(m_bmpNav2, r);
        }

        protected void DrawTriggerPre(Graphics g)
        {
            Rectangle r;
            int x;
            x = (this.leftpanel.ClientRectangle.Width - 15) / 2;
            this.m_drawbutton[GetCurType()].StartPoint = new Point(5, 5);
            this.m_drawbutton[GetCurType()].EndPoint = new Point(5 + x, this.leftpanel.ClientRectangle.Height - 5);
            r = new Rectangle(this.m_drawbutton[GetCurType()].StartPoint, new Size(this.m_drawbutton[GetCurType()].EndPoint.X - this.m_drawbutton[GetCurType()].StartPoint.X, this.m_drawbutton[GetCurType()].EndPoint.Y - this.m_drawbutton[GetCurType()].StartPoint.Y));
            g.FillRectangle(Brushes.Gray, r);
            g.DrawImage(this.m_bmpNav1, r);
        }

        /// <summary>
        /// 判断当前鼠标所在的坐标是否在区域中；
        /// </summary>
        /// <param name="e"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        protected bool IsInMiddle(MouseEventArgs e, Point p1, Point p2)
        {
            // Both bounds are inclusive, so a click exactly on an edge counts as inside.
            if (e.X >= p1.X && e.X <= p2.X && e.Y >= p1.Y && e.Y <= p2.Y)
            {
                return true;

            }
            return false;
        }

        /// <summary>
        /// 鼠标在当前的按钮上的处理函数;
        /// </summary>
        protected void RespondClickTrigIcon()
        {
            double start = 0;
            double end = 0;
            // The block size defaults to 1024 when there is no signal to read it from.
            int cur = 1024;

            if (!m_bIsContinue)
            {
                // In instant mode the current time area is re-applied and the current instant is
                // reloaded from offset 0.
                SetTimeAreaEx(m_SaveDataInfoIndex, __usebegintime, __useendtime, m_userYellowLine, false);

                //循环操作数据头;
                if (m_signal != null)
                {
                    cur = ReadSampleBlockSize(m_signal);
                }
                GetShowData(m_nIntantIndex, 0, cur);
            }
            else
            {
                // A missing list, an out-of-range index or an empty data set leaves everything
                // unchanged, and the panel is not invalidated.
                if (m_lstSaveDataInfo == null || m_lstSaveDataInfo.Count <= m_SaveDataInfoIndex)
                {
                    return;
                }
                if (m_TotalCount <= 0)
                {
                    return;
                }
                // start is the block's position in time and end its duration, so the area runs
                // from start to start + end. With position 2000, count 1000 and frequency 1000,
                // that is 2 to 3.
                start = m_lstSaveDataInfo[m_SaveDataInfoIndex].nTotalDataPos / m_SampleFreq;
                end = m_lstSaveDataInfo[m_SaveDataInfoIndex].nPerDataCount / m_SampleFreq;
                SetTimeAreaEx(0, start, start + end, m_userYellowLine, false);
            }

            // leftpanel is repainted so it shows the current button state.
            leftpanel.Invalidate();
        }
    }
}
