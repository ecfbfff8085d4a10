/*
 * Lets the user drag overlay boxes drawn on a chart: the channel-info legend, the cursor readout,
 * the statistics box, and the peak, fz and valley lists. LButtonDown hit-tests these boxes in a
 * fixed order, stores the pointer position and the box's starting top-left corner, and sets one
 * drag flag. While a flag is set, MouseMove turns the pointer displacement into a new top-left
 * corner, passes it to the matching IDrawInformation setter and invalidates the window. LButtonUp
 * clears the flags. The Set* methods must be called first, because most paths use the injected
 * objects without null checks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Display
{
    /// <summary>
    /// Only one drag flag is set per press, because LButtonDown returns as soon as a box is hit.
    /// </summary>
    public class ControlMove : IRespond
    {
      

        //条件信息
		
        private Condition m_Condition;

        private SingleLineArea m_LineArea;

        private IDrawInformation m_DrawInformation;
        private PelsPosition m_PelsPosition;
        private Chat m_Chat;
		
        /// <summary>
        /// Pointer position at the moment of the press; MouseMove subtracts it from the current
        /// pointer to get the drag displacement.
        /// </summary>
        private Point m_HitPoint;
        /// <summary>
        /// Top-left corner of the box under the pointer at press time, shared by the cursor, stat,
        /// peak, fz and valley drags.
        /// </summary>
        private Point m_LastPoint;
        /// <summary>
        /// Separate start corner for the channel-info legend, which is clamped against the client
        /// rectangle instead of the single-line area.
        /// </summary>
        private Point m_LastPointChInfo;
        /// <summary>
        /// Hit and drag flags; LButtonDown sets one and LButtonUp clears it.
        /// </summary>
        private bool m_bHitCursorInfo;
        private bool m_drag;
        private bool m_bHitChInfo;
        private bool m_dragChInfo;
        private bool m_statedrag;
        private bool m_peakdrag;
        private bool m_fzdrag;
        private bool m_valleydrag;
        public ControlMove() 
        {
		
            m_drag = false;
            m_bHitCursorInfo = false;
            m_bHitChInfo = false;
            m_dragChInfo = false;
            m_statedrag=false;
            m_peakdrag=false;
            m_fzdrag=false;
		m_valleydrag=false;
        }

        /// <summary>
        /// The setters only store references; call them before routing mouse events here.
        /// </summary>
        public void SetCondition(Condition condition) 
        {
            m_Condition = condition;
        }


        public void SetSingleLineArea(SingleLineArea singleArea) 
        {

            m_LineArea = singleArea;

        }

        public void SetPelsPosition(PelsPosition pelsposition)
        {
            m_PelsPosition = pelsposition;
        }

        public void SetDrawInformation(IDrawInformation drawInformation)
        {
            m_DrawInformation = drawInformation;
        }

        public void SetChat(Chat chat) 
        {
            m_Chat = chat;
        }

        /// <summary>
        /// Tests the boxes in priority order (channel info, cursor, stat, peak, fz, valley), so
        /// where boxes overlap the earlier one is chosen. Returns true only when a drag has
        /// started.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            if (m_Condition == null)
                return false;

            List<Rectangle> chInfoRt = null;
            // The legend can only be hit when GetChInfoLegend reports true; the rectangle list it
            // outputs is not used here.
            if (m_DrawInformation != null && m_DrawInformation.GetChInfoLegend(out chInfoRt))
            {
                if (m_DrawInformation.m_rtChInfo.Contains(point))
                {
                    m_HitPoint = point;
                    m_LastPointChInfo.X = m_DrawInformation.m_rtChInfo.Left;
                    m_LastPointChInfo.Y = m_DrawInformation.m_rtChInfo.Top;
                    m_bHitChInfo = true;
                    m_dragChInfo = true;
                    (m_DrawInformation).SetDragChInfo();
                    return true;

                }
            }

            // The cursor readout is hit-testable only while a cursor type other than NONE is
            // active.
            if (m_Condition.m_Cursor.GetCursorType() != CURSOR_TYPE.CURSOR_TYPE_NONE && m_DrawInformation != null && m_DrawInformation.m_rtCursor.Contains(point))
            {
                // m_PelsPosition is dereferenced without a null check, so SetPelsPosition must
                // have been called before a cursor or stat box can be pressed.
                m_PelsPosition.m_bNeedCalCursorInfoPos = false;
                m_HitPoint = point;
                m_LastPoint.X = m_DrawInformation.m_rtCursor.Left;
                m_LastPoint.Y = m_DrawInformation.m_rtCursor.Top;
                m_bHitCursorInfo = true;

                m_drag = true;
                return true;
            }

            if (m_Condition.m_bStat && m_DrawInformation != null && m_DrawInformation.m_RtStatInfo.Contains(point))
            {
                m_PelsPosition.m_bNeedCalStatPos = false;
                m_HitPoint = point;
                m_LastPoint.X = m_DrawInformation.m_RtStatInfo.Left;
                m_LastPoint.Y = m_DrawInformation.m_RtStatInfo.Top;
                m_statedrag = true;


                return true;
            }

            if (m_Condition.m_bPeakList && m_DrawInformation!=null  && m_DrawInformation.m_rtPeakList.Contains(point))
            {
                m_HitPoint = point;
                m_LastPoint.X = m_DrawInformation.m_rtPeakList.Left;
                m_LastPoint.Y = m_DrawInformation.m_rtPeakList.Top;
                m_peakdrag = true;
                return true;


            }

            if (m_Condition.m_bFzList && m_DrawInformation!=null  && m_DrawInformation.m_rtFzList.Contains(point))
            {
            
                m_HitPoint = point;
                m_LastPoint.X = m_DrawInformation.m_rtFzList.Left;
                m_LastPoint.Y = m_DrawInformation.m_rtFzList.Top;
                m_fzdrag = true;
                return true;
            
            
            }


		    if(m_Condition.m_bValleyList && m_DrawInformation!=null && m_DrawInformation.m_rtValleyList.Contains(point))
            {
                m_HitPoint = point;
                m_LastPoint.X = m_DrawInformation.m_rtValleyList.Left;
                m_LastPoint.Y = m_DrawInformation.m_rtValleyList.Top;
                m_valleydrag = true;
                return true;
            }

            return false;

        }

        /// <summary>
        /// Returns true when a cursor or legend drag ends and false otherwise, even when a stat or
        /// list drag was active.
        /// </summary>
        public override bool LButtonUp(Point point, IntPtr pWnd)
        {

            if (m_bHitCursorInfo)
            {

                int len_x = point.X - m_HitPoint.X;
                int len_y = point.Y - m_HitPoint.Y;
                Point move = Point.Empty;
                Rectangle hit_rt = m_DrawInformation.m_rtCursor;
                move.X = hit_rt.Left + len_x;
                move.Y = hit_rt.Top + len_y;
                m_bHitCursorInfo = false;
                m_drag = false; ;
                return true;
            }
            if (m_bHitChInfo)
            {
                int len_x = point.X - m_HitPoint.X;
                int len_y = point.Y - m_HitPoint.Y;
                Rectangle hit_rt = m_DrawInformation.m_rtChInfo;
                Point move = Point.Empty;
                move.X = hit_rt.Left + len_x;
                move.Y = hit_rt.Top + len_y;
                m_bHitChInfo = false;
                m_dragChInfo = false;
                return true;
            }
		// Ending these drags only clears their flags; the box keeps the position MouseMove last
		// set.
		if(m_statedrag)
            {
                m_statedrag = false;
            }
            if (m_peakdrag)
            {
                m_peakdrag = false;
            }
            if (m_fzdrag)
            {
                m_fzdrag = false;
            }
            if (m_valleydrag)
            {
                m_valleydrag = false;
            }

            return false;     
        }

        /// <summary>
        /// Handles at most one drag per call, checked in the same priority as LButtonDown, and
        /// returns false when no drag is active, so the event can go elsewhere.
        /// </summary>
        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            Point Bottom_Right_yz_pt = Point.Empty;
            Point Bottom_Right_pt = Point.Empty;
            Point fz_pt = Point.Empty;
            Point move = Point.Empty;
            if (m_dragChInfo)
            {
                // New corner = pointer displacement + start corner. Example: press at (200,150)
                // with the legend at (100,50), pointer now at (230,170) gives (130,70).
                move.X = point.X - m_HitPoint.X + m_LastPointChInfo.X;
                move.Y = point.Y - m_HitPoint.Y + m_LastPointChInfo.Y;

                //控件区域约束
                Bottom_Right_pt.X = m_LineArea.m_rtClientRect.Right - m_LastPointChInfo.X - m_DrawInformation.m_rtChInfo.Width;
                // Bottom_Right_pt holds the largest displacement that keeps the legend inside the
                // client rectangle. Example: Right 500, start X 100, width 80 gives 320; dragging
                // 400 right sets X to 320+100 = 420, so the right edge lands on 500.
                Bottom_Right_pt.Y = m_LineArea.m_rtClientRect.Bottom - m_LastPointChInfo.Y - m_DrawInformation.m_rtChInfo.Height;

                if (point.X - m_HitPoint.X > Bottom_Right_pt.X)
                {
                    if (point.Y - m_HitPoint.Y > Bottom_Right_pt.Y)
                    {
                        move.X = Bottom_Right_pt.X + m_LastPointChInfo.X;
                        move.Y = Bottom_Right_pt.Y + m_LastPointChInfo.Y;
                    }
                    else
                    {
                        move.X = Bottom_Right_pt.X + m_LastPointChInfo.X;

                    }
                }
                else
                {
                    if (point.Y - m_HitPoint.Y > Bottom_Right_pt.Y)
                    {
                        move.Y = Bottom_Right_pt.Y + m_LastPointChInfo.Y;

                    }
                }
                // After the right and bottom clamps, pin the corner to the left and top edges. If
                // the box is wider than the area, the left edge wins.
                if (move.X < m_LineArea.m_rtClientRect.Left)
                {
                    move.X = m_LineArea.m_rtClientRect.Left;
                }
                if (move.Y < m_LineArea.m_rtClientRect.Top)
                {
                    move.Y = m_LineArea.m_rtClientRect.Top;
                }
                m_DrawInformation.SetChInfoRectTrackerDisMove(move);
                ControlRefresh(pWnd);
                return true;
            }

            // The cursor readout uses the same displacement-and-clamp scheme as the legend,
            // bounded by m_SingleRect instead of the client rectangle.
            if (m_drag)
            {
                Point cursor_pt = Point.Empty;
                Point cursor_bound = Point.Empty;
                cursor_pt.X = point.X - m_HitPoint.X + m_LastPoint.X;
                cursor_pt.Y = point.Y - m_HitPoint.Y + m_LastPoint.Y;

                cursor_bound.X = m_LineArea.m_SingleRect.Right - m_LastPoint.X - m_DrawInformation.m_rtCursor.Width;
                cursor_bound.Y = m_LineArea.m_SingleRect.Bottom - m_LastPoint.Y - m_DrawInformation.m_rtCursor.Height;

                // Each axis is clamped on its own: exceeding the X limit puts the right edge on
                // m_SingleRect.Right without changing Y.
                if (point.X - m_HitPoint.X > cursor_bound.X)
                    cursor_pt.X = cursor_bound.X + m_LastPoint.X;
                if (point.Y - m_HitPoint.Y > cursor_bound.Y)
                    cursor_pt.Y = cursor_bound.Y + m_LastPoint.Y;

                if (cursor_pt.X < m_LineArea.m_SingleRect.Left)
                {
                    cursor_pt.X = m_LineArea.m_SingleRect.Left;
                }
                if (cursor_pt.Y < m_LineArea.m_SingleRect.Top)
                {
                    cursor_pt.Y = m_LineArea.m_SingleRect.Top;
                }
                m_DrawInformation.SetRectTrackerDisMove(cursor_pt);
                ControlRefresh(pWnd);
                return true;
            }

            // The stat box follows the same clamp as the cursor readout, using m_RtStatInfo's size
            // to find the largest allowed displacement.
            if(m_statedrag)
            {
                 Point hit_pt = Point.Empty;

                 Bottom_Right_yz_pt = Point.Empty;

                      hit_pt.X = point.X - m_HitPoint.X + m_LastPoint.X;
                      hit_pt.Y = point.Y - m_HitPoint.Y + m_LastPoint.Y;

                 Bottom_Right_yz_pt.X = m_LineArea.m_SingleRect.Right - m_LastPoint.X - m_DrawInformation.m_RtStatInfo.Width;
                 Bottom_Right_yz_pt.Y = m_LineArea.m_SingleRect.Bottom - m_LastPoint.Y - m_DrawInformation.m_RtStatInfo.Height;

                      if(point.X - m_HitPoint.X > Bottom_Right_yz_pt.X)
                          hit_pt.X = Bottom_Right_yz_pt.X + m_LastPoint.X;
                      if(point.Y - m_HitPoint.Y > Bottom_Right_yz_pt.Y)
                          hit_pt.Y = Bottom_Right_yz_pt.Y + m_LastPoint.Y;

                      if (hit_pt.X < m_LineArea.m_SingleRect.Left)
                          hit_pt.X = m_LineArea.m_SingleRect.Left;
                      if (hit_pt.Y < m_LineArea.m_SingleRect.Top)
                          hit_pt.Y = m_LineArea.m_SingleRect.Top;

                      m_DrawInformation.SetStatRectTrackerDisMove(hit_pt);
                      ControlRefresh(pWnd);
                      return true;
           }
            
            // The peak list's new corner is the start corner plus the pointer displacement, passed
            // to SetPeakRectTrackerDisMove; peak_bound is computed but not applied.
            if (m_peakdrag)
            {
                Point peak_pt = Point.Empty;
                Point peak_bound = Point.Empty;
                peak_pt.X = point.X - m_HitPoint.X + m_LastPoint.X;
                peak_pt.Y = point.Y - m_HitPoint.Y + m_LastPoint.Y;
                peak_bound.X = m_LineArea.m_SingleRect.Right - m_LastPoint.X - m_DrawInformation.m_rtPeakList.Width;
                peak_bound.Y = m_LineArea.m_SingleRect.Bottom - m_LastPoint.Y - m_DrawInformation.m_rtPeakList.Height;
                m_DrawInformation.SetPeakRectTrackerDisMove(peak_pt);
                ControlRefresh(pWnd);
                return true;
            }
           
            // The fz list follows the same pattern as the peak list, with its own setter on
            // IDrawInformation.
            if (m_fzdrag)
            {
                fz_pt = Point.Empty;
                Point fz_bound = Point.Empty;
                fz_pt.X = point.X - m_HitPoint.X +m_LastPoint.X;
                fz_pt.Y = point.Y - m_HitPoint.Y + m_LastPoint.Y;

                fz_bound.X = m_LineArea.m_SingleRect.Right - m_LastPoint.X - m_DrawInformation.m_rtFzList.Width;
                fz_bound.Y = m_LineArea.m_SingleRect.Bottom - m_LastPoint.Y - m_DrawInformation.m_rtFzList.Height;

                m_DrawInformation.SetFzRectTrackerDisMove(fz_pt);
                ControlRefresh(pWnd);
                return true;
            }

            // The valley list reuses Bottom_Right_pt for its limits and passes the moved corner to
            // SetValleyRectTrackerDisMove.
            if (m_valleydrag)
            {
                Point hit_xz_point = Point.Empty;
                Bottom_Right_pt = Point.Empty;
              
                hit_xz_point.X = point.X - m_HitPoint.X + m_LastPoint.X;
                hit_xz_point.Y = point.Y - m_HitPoint.Y + m_LastPoint.Y;

                Bottom_Right_pt.X = m_LineArea.m_SingleRect.Right - m_LastPoint.X - m_DrawInformation.m_rtValleyList.Width;
                Bottom_Right_pt.Y = m_LineArea.m_SingleRect.Bottom - m_LastPoint.Y - m_DrawInformation.m_rtValleyList.Height;

                m_DrawInformation.SetValleyRectTrackerDisMove(hit_xz_point);
                ControlRefresh(pWnd);
                return true;
            }


            return false;
        }

        /// <summary>
        /// Repaints after each drag step so the box is redrawn at its new position.
        /// </summary>
        private void ControlRefresh(IntPtr pWnd)
        {
            //将句柄所标识的非托管窗口封送给托管代码
            Control ctl=Control.FromHandle(pWnd);
            // FromHandle returns null when the handle is not a managed control; then nothing is
            // invalidated.
            if (ctl!=null)  
              ctl.Invalidate();//刷新范围为整个客户区
        }


        private void SetBoundRect(ref Rectangle rect) {
        }
    }
}
