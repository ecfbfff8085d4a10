/*
 * Handles mouse interaction on the data panel of a signal preview control by turning pixel offsets
 * into signal time. On mouse move, one of four flags decides the action: m_isline moves the yellow
 * line, m_leftmove or m_rightmove drags one edge of the selected section, and m_ismove slides the
 * whole section. With no flag set, mouse move manages a hover zoom area instead. Mouse up clears
 * the flags, raises the section-changed event when the value differs from the last one reported,
 * stops m_timer and repaints. Mouse up, mouse move and right click all return at once while
 * m_Backtimer is enabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PreviewControl.Source.CustomControls;
using System.Windows.Forms;
using Algorithm;
using ViewControl;
using System.Windows.Forms.Design;
using System.Windows.Forms.Integration;
using System.Xml.XPath;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace PreviewControl
{
    public partial class DataPreview : CommonControl, IDataPreview
    {
        #region DataPanel相关

        protected  void DataPanel_MouseUp(object sender, MouseEventArgs e)
        {
            EndChangeDataSection();
        }

        private void EndChangeDataSection()
        {
            // While m_Backtimer runs, the drag flags stay set, so the drag goes on until a later
            // mouse up.
            if (m_Backtimer.Enabled)
            {
                return;
            }
            // Must be read before the flags are cleared. It is the end time only after a
            // right-edge drag; line and whole-section drags report the begin time.
            double a = m_rightmove ? __useendtime : __usebegintime;
            m_leftmove = false;
            m_rightmove = false;
            m_isline = false;
            m_ismove = false;
            Cursor = Cursors.Default;
            // A release at the same time as the last report raises no second event.
            if (m_lastmessagetime != a)
            {
                m_lastmessagetime = a;
                FireSectionDataChangedEvent();
            }
            // Blocks the calling thread for twice m_timer.Interval, then stops that timer and
            // drops the zoom state before a full repaint.
            System.Threading.Thread.Sleep(m_timer.Interval * 2);
            m_timer.Enabled = false;
            m_bZoom = false;
            Invalidate(true);
        }

        /// <summary>
        /// True while any drag mode is active.
        /// </summary>
        private bool IsOperatorStatus()
        {
            return m_isline || m_ismove || m_leftmove || m_rightmove;
        }
        protected void DataPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_Backtimer.Enabled)
            {
                return;
            }
            if (IsOperatorStatus())
            {
                if (m_isline)
                {
                    // Clamps the pointer to the panel. Example: width 500, total time 10, start 2,
                    // x=250 gives 250*10/500+2 = 7; x=-30 gives the start time 2.
                    double a = e.X;
                    if (e.X < 0)
                    {
                        a = 0;
                    }
                    if (e.X > DataPanel.Width)
                    {
                        a = DataPanel.Width;
                    }
                    double curtime = (a) * GetSignalTotalTime()/ DataPanel.Width + m_SignalStartTime;
                    SetYellowLinePos(curtime);
                    m_lastmovedt = DateTime.Now;
                    return;
                }
                if(m_rightmove)
                {
                    ChangeCurTypeToDefault();
                    // The offset is measured from the press position against m_temend, captured at
                    // press, so errors don't add up over many move events. With width 500 and
                    // total time 10, 50 px right adds 1.0.
                    double offsetx = (e.X - MouseDownX) * GetSignalTotalTime() / DataPanel.Width;
                    double end = m_temend + offsetx;
                    if (end > m_SignalEndTime)
                    {
                        end = m_SignalEndTime;
                    }
                    // Keeps the section at least 0.01 long. This check runs after the cap at
                    // signal end, so it wins when begin is within 0.01 of that end.
                    if (end <= __usebegintime)
                    {
                        end = __usebegintime + 0.01;
                    }
                    __useendtime = end;
                    CheckYellowLinePos();
                    DataPanel.Invalidate(true);
                    m_lastmovedt = DateTime.Now;
                    return;
                }
                if (m_leftmove)
                {
                    ChangeCurTypeToDefault();
                    double offsetx = (e.X - MouseDownX) * GetSignalTotalTime() / DataPanel.Width;
                    double position = offsetx + m_MouseDownLeftMoveStartTime;
                    double begin = position;

                    // Clamped to the signal start, then kept 0.01 before the end time, but never
                    // below 0.
                    if (position < m_SignalStartTime)
                    {
                        begin = m_SignalStartTime;
                    }
                    if (position >= __useendtime)
                    {
                        begin = __useendtime - 0.01;
                        if (begin < 0)
                        {
                            begin = 0;
                        }
                    }
                    __usebegintime = begin;
                    CheckYellowLinePos();
                    DataPanel.Invalidate(true);
                    m_lastmovedt = DateTime.Now;
                    return;
                }
                if (m_ismove)
                {
                    ChangeCurTypeToDefault();
                    double offsetx = (e.X - MouseDownX) * GetSignalTotalTime() / DataPanel.Width;

                    double startpositiontime = offsetx + m_MouseDownLeftMoveStartTime;
                    if (startpositiontime < m_SignalStartTime)
                    {
                        startpositiontime = m_SignalStartTime;
                    }
                    // Keeps the section width captured at press. The start is first raised to the
                    // signal start, then pulled back so the end stays inside the signal; a width
                    // longer than the signal leaves the start before the signal start.
                    if (startpositiontime + m_MouseDownUseSelectTime > m_SignalEndTime)
                    {
                        startpositiontime = m_SignalEndTime - m_MouseDownUseSelectTime;
                    }
                    __usebegintime = startpositiontime;
                    __useendtime = m_MouseDownUseSelectTime + startpositiontime;
                    CheckYellowLinePos();
                    DataPanel.Invalidate(true);
                    m_lastmovedt = DateTime.Now;
                    return;
                }
            }
            else
            {
                // Hover zoom applies only when the markers m_left and m_right are 15 px apart or
                // less. Hovering between them widens the hit area by intervalLength on each side,
                // and the zoom ends once the pointer is more than 5 px outside that area.
                if (Math.Abs(m_right - m_left) > 15)
                {
                    if (m_bZoom)
                    {
                        m_bZoom = false;
                        base.Invalidate(true);
                    }
                }
                else if (m_bZoom)
                {
                    if (e.X < m_ZoomLeft - 5 || e.X > m_ZoomRight + 5)
                    {
                        m_bZoom = false;
                        Invalidate(true);
                    }
                }
                else if (e.X >= m_left && e.X <= m_right)
                {
                    m_ZoomLeft = m_left - intervalLength;
                    m_ZoomRight = m_right + intervalLength;
                    m_bZoom = true;
                    Invalidate(true);
                }
                if (m_bZoom)
                {
                    CheckSelectStatus(e.X, m_ZoomLeft, m_ZoomRight, true);
                    return;
                }
                CheckSelectStatus(e.X, m_left, m_right, true);
            }
        }

        /// <summary>
        /// Pulls the yellow line to the nearest edge of the section when a drag leaves it outside.
        /// </summary>
        private void CheckYellowLinePos()
        {
            if (__useendtime < m_userYellowLine)
            {
                m_userYellowLine = __useendtime;
            }
            if (__usebegintime > m_userYellowLine)
            {
                m_userYellowLine = __usebegintime;
            }
        }

        #region 对应不同的状态进行的事件操作
        protected void Right_Click(object sender, EventArgs e)
        {
            if (m_Backtimer.Enabled)
            {
                return;
            }
            try
            {
                // The dialog opens only when the control is initialized and has a signal. Any
                // exception while building or showing it is swallowed.
                if (m_PreViewState == PreViewState.NotInit || m_signal == null || m_isNull)
                {
                    return;
                }
                var f = new PreviewControl.Source.CustomControls.DHParameter();
                f.Init(this);
                f.ShowDialog();
                f.Dispose();
            }
            catch (Exception)
            { 
            
            }
        }
        #endregion

        #region 鼠标滑过显示的整体过程
        /// <summary>
        /// Only DataPanel is repainted, so its new width is used in the pixel-to-time mapping.
        /// </summary>
        protected override void BaseControl_Resize(object sender, System.EventArgs e)
        {
            if (DataPanel != null)
            {
                DataPanel.Invalidate();
            }
        }
        #endregion

        #endregion
    }
}
