/*
 * Lets the user drag a mark along a vertical pole beside a single line area to shift that line's Y
 * coordinate range. MouseMove shows or hides the pole as the pointer enters or leaves the strip
 * left of the area. When the pole appears, it places the mark from the line's data range and the
 * axis range. LButtonDown starts a drag only on the mark, MouseMove turns each accepted pixel step
 * into a shifted min/max sent through Chat as a Command, and LButtonUp ends the drag. The setters
 * and EventGetLineMaxMin must be supplied before the mouse handlers can do any work.
 */
namespace Display
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class LineAreaMove : IRespond
    {
        public LineAreaMove()
        {
            this.m_PelsPosition = null;
            this.m_LineArea = null;
            this.m_Chat = null;
            this.m_bMouseLeaveEventAdded = false;
            this.m_bCanMove = false;
        }

        /// <summary>
        /// Detaches the MouseLeave handler from the control it was attached to in MouseMove and
        /// drops the callback and chat references.
        /// </summary>
        public override void Dispose()
        {
            this.EventGetLineMaxMin = null;
            if (this.m_panel != null)
            {
                this.m_panel.MouseLeave -= new EventHandler(this.MouseLeaver);
            }
            this.m_panel = null;
            this.m_Chat = null;
        }

        /// <summary>
        /// The pole shows only for points inside m_SingleRect and left of m_FlbPoint.X; in
        /// detached-line mode no active line is needed, otherwise m_bActiveLine must be set.
        /// </summary>
        private bool GetPoleShowAble(Point point)
        {
            bool bShow = false;
            if (this.m_MiddleData.m_bLineDetach)
            {
                if ((point.X < this.m_LineArea.m_FlbPoint.X) && this.m_LineArea.m_SingleRect.Contains(point))
                {
                    bShow = true;
                }
            }
            else if ((this.m_Condition.m_bActiveLine && (point.X < this.m_LineArea.m_FlbPoint.X)) && this.m_LineArea.m_SingleRect.Contains(point))
            {
                bShow = true;
            }
            return bShow;
        }

        /// <summary>
        /// Starts a drag only when the press lands on the mark, remembering where within the mark
        /// it was grabbed and snapshotting the scale's single-line max/min as the range to shift.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            if (MiddleData.m_bVATest)
            {
                return false;
            }
            if (((this.m_LineArea == null) || (this.m_PelsPosition == null)) || (this.m_Chat == null))
            {
                return false;
            }
            if (!this.m_PelsPosition.m_rtMarkOnPole.Contains(point))
            {
                return false;
            }
            this.m_bCanMove = true;
            this.m_ptStart = point;
            // Grab offset inside the mark, so the mark keeps its position relative to the pointer
            // instead of jumping its top edge to the cursor.
            this.m_fltDelta = point.Y - this.m_PelsPosition.m_rtMarkOnPole.Y;
            this.m_dbMaxCoord = this.m_Condition.m_Scale.m_dbSingleMaxY;
            this.m_dbMinCoord = this.m_Condition.m_Scale.m_dbSingleMinY;
            return true;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            this.m_bCanMove = false;
            return false;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            if (MiddleData.m_bVATest)
            {
                return false;
            }
            if (this.EventGetLineMaxMin == null)
            {
                return false;
            }
            // Recomputing and repainting only on a change in visibility keeps plain pointer motion
            // from invalidating the strip on every move.
            if (this.m_PelsPosition.m_bShowYPole != this.GetPoleShowAble(point))
            {
                this.m_PelsPosition.m_bShowYPole = this.GetPoleShowAble(point);
                if (this.m_PelsPosition.m_bShowYPole)
                {
                    double dbLineMax;
                    double dbLineMin;
                    this.EventGetLineMaxMin(out dbLineMax, out dbLineMin);
                    double dbLineMid = (dbLineMax + dbLineMin) / 2.0;
                    double dbAxisMax = this.m_Condition.m_Scale.m_dbSingleCoordMaxY;
                    double dbAxisMin = this.m_Condition.m_Scale.m_dbSingleCoordMinY;
                    double dbAxisMid = (dbAxisMax + dbAxisMin) / 2.0;
                    double dbMidOffset = dbLineMid - dbAxisMid;
                    float fltHalfHeight = (this.m_LineArea.m_FlbPoint.Y - this.m_LineArea.m_FltPoint.Y) / 2f;
                    float fltMarkOffset = (float) ((dbMidOffset / (((dbLineMax - dbLineMin) / 2.0) + (Math.Abs((double) (dbAxisMax - dbAxisMin)) / 2.0))) * fltHalfHeight);
                    this.SetMarkOnPolePosition(((this.m_LineArea.m_FlbPoint.Y + this.m_LineArea.m_FltPoint.Y) / 2f) - fltMarkOffset);
                }
                Control control = Control.FromHandle(pWnd);
                // MouseLeave is hooked once, to the first control seen, so the pole can be hidden
                // when the pointer leaves the window.
                if ((!this.m_bMouseLeaveEventAdded && (this.m_panel == null)) && (control != null))
                {
                    control.MouseLeave += new EventHandler(this.MouseLeaver);
                    this.m_panel = control;
                }
                // Only the strip between the area's left edge and m_FltPoint.X is repainted, which
                // is where the pole and mark are drawn.
                Rectangle rtLineMoveUp = new Rectangle(this.m_LineArea.m_SingleRect.X, this.m_LineArea.m_SingleRect.Y, this.m_LineArea.m_FltPoint.X - this.m_LineArea.m_SingleRect.X, this.m_LineArea.m_SingleRect.Height);
                if (control != null)
                {
                    control.Invalidate(rtLineMoveUp);
                }
            }
            if (!this.m_bCanMove)
            {
                return false;
            }
            this.m_ptEnd = point;
            int nDeltaY = this.m_ptEnd.Y - this.m_ptStart.Y;
            // Pixel step as a fraction of the area's half height; e.g. 20 px over a 200 px tall
            // area gives 0.2.
            double dbShift = nDeltaY / ((this.m_LineArea.m_FlbPoint.Y - this.m_LineArea.m_FltPoint.Y) / 2.0);
            // A position outside the area is rejected with no command and without moving
            // m_ptStart, so the next delta is measured from the last accepted point; returning
            // true still claims the event.
            if (!this.SetMarkOnPolePosition(this.m_ptEnd.Y - this.m_fltDelta))
            {
                return true;
            }
            double dbDataMax;
            double dbDataMin;
            Command command;
            this.EventGetLineMaxMin(out dbDataMax, out dbDataMin);
            command = new Command(0x89);
            // Converts the fraction to data units with the same half-range sum used to place the
            // mark; e.g. 0.2 with data 0..10 and range 20 gives 0.2*(5+10)=3, added to both ends
            // so the span is kept.
            dbShift *= ((dbDataMax - dbDataMin) / 2.0) + (Math.Abs((double) (this.m_dbMaxCoord - this.m_dbMinCoord)) / 2.0);
            this.m_dbMaxCoord += dbShift;
            this.m_dbMinCoord += dbShift;
            command.m_wParam = this.m_dbMinCoord;
            command.m_lParam = this.m_dbMaxCoord;
            command.m_nLineIndex = this.m_LineArea.GetLineIndex();
            this.m_Chat.ReceiveOperateID(command);
            this.m_ptStart = this.m_ptEnd;
            return true;
        }

        protected void MouseLeaver(object sender, EventArgs e)
        {
            // Once set, this flag keeps MouseMove from subscribing again.
            this.m_bMouseLeaveEventAdded = true;
            bool bWasShown = this.m_PelsPosition.m_bShowYPole;
            this.m_PelsPosition.m_bShowYPole = false;
            // Repaints only when the pole was visible, so leaving without it shown costs no
            // redraw.
            if (bWasShown)
            {
                Rectangle rtLineMoveUp = new Rectangle(this.m_LineArea.m_SingleRect.X, this.m_LineArea.m_SingleRect.Y, this.m_LineArea.m_FltPoint.X - this.m_LineArea.m_SingleRect.X, this.m_LineArea.m_SingleRect.Height);
                if (sender is Control)
                {
                    (sender as Control).Invalidate(rtLineMoveUp);
                }
            }
        }

        public void SetChat(Chat chat)
        {
            this.m_Chat = chat;
        }

        public void SetCondition(Condition condition)
        {
            this.m_Condition = condition;
        }

        public void SetLineArea(SingleLineArea area)
        {
            this.m_LineArea = area;
        }

        public void SetLineCoordData(LineCoordData linedata)
        {
            this.m_LineCoordData = linedata;
        }

        public void SetMiddleData(MiddleData middledata)
        {
            this.m_MiddleData = middledata;
        }

        public void SetOriginDatacondition(OriginDataCondition condition)
        {
            this.m_Origin = condition;
        }

        public void SetPelsPosition(PelsPosition pelsposition)
        {
            this.m_PelsPosition = pelsposition;
        }

        /// <summary>
        /// Accepts a mark centre only between m_FltPoint.Y and m_FlbPoint.Y inclusive, then builds
        /// a 10 px tall mark centred on it, taking X and width from m_rtLineMoveUp.
        /// </summary>
        private bool SetMarkOnPolePosition(float flt)
        {
            if (flt < this.m_LineArea.m_FltPoint.Y)
            {
                return false;
            }
            if (flt > this.m_LineArea.m_FlbPoint.Y)
            {
                return false;
            }
            this.m_PelsPosition.m_rtMarkOnPole.X = this.m_PelsPosition.m_rtLineMoveUp.X;
            this.m_PelsPosition.m_rtMarkOnPole.Width = this.m_PelsPosition.m_rtLineMoveUp.Width;
            this.m_PelsPosition.m_rtMarkOnPole.Y = flt - 5f;
            this.m_PelsPosition.m_rtMarkOnPole.Height = 10f;
            return true;
        }

        private const int MarkHeight = 5;
        private MiddleData m_MiddleData;
        private SingleLineArea m_LineArea;
        private PelsPosition m_PelsPosition;
        private LineCoordData m_LineCoordData;
        private Chat m_Chat;
        private OriginDataCondition m_Origin;
        private Condition m_Condition;
        private bool m_bMouseLeaveEventAdded;
        private bool m_bCanMove;
        private Point m_ptStart;
        private Point m_ptEnd;
        /// <summary>
        /// Current shifted Y range; starts from the scale at LButtonDown and accumulates each
        /// accepted drag step.
        /// </summary>
        private double m_dbMaxCoord;
        private double m_dbMinCoord;
        private float m_fltDelta;
        private Control m_panel;

        /// <summary>
        /// Supplies the line's current data max and min; without a handler MouseMove does nothing.
        /// </summary>
        public event EventGetMaxMinHandler EventGetLineMaxMin;

        public delegate double EventGetMaxMinHandler(out double dbMax, out double dbMin);
    }
}
