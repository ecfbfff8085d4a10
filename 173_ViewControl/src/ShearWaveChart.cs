/*
 * Draws one shear-wave trace with a pair of cursors and overlays a speed read-out computed from
 * the gap between them. Init stores the ShearWaveSingleModel and whether this is the first chart
 * (red text, model slot 1) or the second (blue text, slot 2). SetChartView then sets up double
 * cursors that move as a pair and subscribes to cursor moves. A cursor move runs RecalSpeed, which
 * writes the start position and sample gap into the model and passes the gap to CalSpeed, while
 * ChangeCursor places the cursors from given values. CalSpeed ends in SetSpeed, whose flag makes
 * the paint handler draw the result box.
 */
using PreviewControl;
using Display;
using Algorithm;
using System.Windows.Forms;
using System.Drawing;
using System;
using ObdeVio;
namespace ViewControl
{
    public class ShearWaveChart : CommonPreview
    {
        /// <summary>
        /// Gates the result overlay in BaseControl_Paint: SetSpeed sets it and Reset clears it, so
        /// no speed is drawn until one has been calculated.
        /// </summary>
        private bool m_bCalSpeed;
        /// <summary>
        /// True selects the model's m_nStartPos1/m_nDs1 slot and red speed text; false selects slot
        /// 2 and blue text.
        /// </summary>
        private bool m_bFirstChart;
        private float m_fltSpeed;
        public ShearWaveSingleModel m_ShearWaveSingleModel;
        public ShearWaveChart()
        {
            m_bCalSpeed = false;
        }

        public void Init(bool isRed, ShearWaveSingleModel model)
        {
            m_bFirstChart = isRed;
            m_ShearWaveSingleModel = model;
            // The chart object must exist before GetChat() is used on the next lines and in
            // SetChartView.
            base.InitChat(null);
            Common.ChartStyleParamSet style = new Common.ChartStyleParamSet();
            style.SetStyle(CHART_STYLE.DEFAULT, true);
            GetChat().SetStyleParam(style.GetStyle());
        }

        public void SetChartView(Signal signal)
        {
            // Configures the view for cursor measurement: auto scaling, two cursors that move
            // together, no cursor value labels and the integral line flag. The handler added last
            // is removed again in Dispose.
            this.ChangeSelectLine(signal, true);
            this.SetContextMenu(null);
            ExtFun.SendCmd(this.GetChat(), OPERATE_ID.OPERATE_SCALE_CHANGE, SCALE_TYPE.SCALE_TYPE_AUTO, null);
            ExtFun.SendCmd(this.GetChat(), OPERATE_ID.OPERATE_CURSORTYPE_CHANGE, CURSOR_TYPE.CURSOR_TYPE_DOUBLE, null);
            ExtFun.SendCmd(this.GetChat(), OPERATE_ID.OPERATE_SHOW_CURSORVALUE, false, null);
            ExtFun.SendCmd(this.GetChat(), OPERATE_ID.OPERATE_CURSOR_PAIRMOVE, true, null);

            ExtFun.SendCmd(this.GetChat(), OPERATE_ID.OPERATE_SHOW_YELLOWLINE, (int)ShowLineBit.INTEGRAL, null);
            // Each call adds one more handler, so a second SetChartView call would run RecalSpeed
            // twice per cursor move.
            AddCursorChangedEvent(GetChat());
        }

        public void Reset()
        {
            m_bCalSpeed = false;
        }

        /// <summary>
        /// Stores the value and invalidates the control, so the next paint draws the overlay with
        /// it.
        /// </summary>
        public void SetSpeed(float speed)
        {
            m_fltSpeed = speed;
            m_bCalSpeed = true;
            this.Invalidate();
        }

        private void AddCursorChangedEvent(Chat chat)
        {
            if (chat != null)
            {
                chat.EventCursorPosChanged += new EventHandler<CursorPosChangedArgs>(ChartView_EventCursorPosChanged);
            }
        }

        private void RemoveCursorChangedEvent(Chat chat)
        {
            if (chat != null)
            {
                chat.EventCursorPosChanged -= new EventHandler<CursorPosChangedArgs>(ChartView_EventCursorPosChanged);
            }
        }

        private void ChartView_EventCursorPosChanged(object sender, CursorPosChangedArgs e)
        {
            RecalSpeed();
        }

        /// <summary>
        /// Reads the current cursors and derives the sample gap between them. If the chart reports
        /// no existing line data, it returns before touching the model or the speed. Math.Abs makes
        /// cursor order irrelevant: left 120 and right 80 give ds 40, and the model is stored with
        /// start 120.
        /// </summary>
        public void RecalSpeed()
        {
            CursorInfo m_CursorInfo = default(CursorInfo);
            GetCursorData(out m_CursorInfo);
            QueryCommand queryChatInfo = new QueryCommand(QUERY_ID.OPERATE_QUERY_ALLINE_EXISTDATA);
            bool ret = GetChat().Query(queryChatInfo);
            if (ret == false)
            {
                return;
            }

            long nLeftPos = m_CursorInfo.nLeft1;
            long nRadPos = m_CursorInfo.nRight1;
            int ds = (int)Math.Abs(nRadPos - nLeftPos);
            // The cursor values are written back into the model slot that belongs to this chart,
            // so they are kept for later use.
            if (m_bFirstChart)
            {
                m_ShearWaveSingleModel.m_nStartPos1 = (int)nLeftPos;
                m_ShearWaveSingleModel.m_nDs1 = ds;
            }
            else
            {
                m_ShearWaveSingleModel.m_nStartPos2 = (int)nLeftPos;
                m_ShearWaveSingleModel.m_nDs2 = ds;
            }
            CalSpeed(ds);
        }
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            // Painting goes to an off-screen bitmap clipped to the invalidated region; the
            // finished image is copied to the screen only at the end.
            CreateBitmap();
            Graphics g = Graphics.FromImage(ControlBitmap);
            g.IntersectClip(e.Graphics.Clip);

            if (m_Chat != null)
            {//绘制曲线
                m_Chat.DrawAllLine(g);
            }
            if (m_bCalSpeed)
            {
                // The overlay is drawn after the curves so that it sits on top of them.
                DrawRes(g);
            }
            g.Dispose();

            DrawImage(e.Graphics);
        }

        private void DrawRes(Graphics g)
        {
            Rectangle imageRect = GetChartRect();
            // The box is anchored 200 px in from the right edge and 30 px from the top, so it
            // follows the control's width.
            Rectangle textRect = new Rectangle(this.Width - 200, 30, 150, 50);
            // Alpha 128 makes the black box half transparent, so the trace under it stays visible.
            Brush brush = new SolidBrush(Color.FromArgb(128, 0, 0, 0));
            string start = string.Format(ObdeVio.MultiLanguage.GetText(ConstMultiLangDef.SHEARWAVESPEED_CHAT_START));
            string ds = string.Format(ObdeVio.MultiLanguage.GetText(ConstMultiLangDef.SHEARWAVESPEED_CHAT_DURATION));
            string str = string.Format(ObdeVio.MultiLanguage.GetText(ConstMultiLangDef.SHEARWAVESPEED_CHAT_SPEED), m_fltSpeed);
            Font font = new Font("Microsoft YaHei", 9);
            g.FillRectangle(brush, textRect);
            g.DrawString(start, font, new SolidBrush(Color.Black), new Rectangle(this.Width - 190, 35, 150, 40));
            g.DrawString(ds, font, new SolidBrush(Color.Black), new Rectangle(this.Width - 190, 55, 150, 40));
            var color = m_bFirstChart? Color.Red:Color.Blue;
            // The speed value is drawn 30 px to the right of the duration label on the same row,
            // in this chart's colour.
            g.DrawString(str, font, new SolidBrush(color), new Rectangle(this.Width - 190 + 30, 55, 150, 40));
        }

        public override void ForcePaintBitmap()
        {
            // Builds paint arguments over the whole client area from a new Graphics, so the full
            // bitmap is redrawn outside a normal paint event.
            BaseControl_Paint(null, new PaintEventArgs(this.CreateGraphics(), this.ClientRectangle));
        }

        protected override void Dispose(bool disposing)
        {
            // The cursor handler is removed before the base class disposes the chart, while
            // GetChat() still returns it.
            RemoveCursorChangedEvent(GetChat());
            base.Dispose(disposing);
        }
        /// <summary>
        /// Places the cursors at startPos and startPos + ds and recalculates the speed. Unlike
        /// RecalSpeed, it does not write to the model; for example, start 200 and ds 60 put the
        /// cursors at 200 and 260.
        /// </summary>
        public void ChangeCursor(int startPos, int ds)
        {
            CursorInfo m_CursorInfo = default(CursorInfo);
            GetCursorData(out m_CursorInfo);
            m_CursorInfo.nLeft1 = startPos;
            m_CursorInfo.nRight1 = startPos + ds;
            ChangeCursorSelectPos(m_CursorInfo);
            CalSpeed(ds);
        }

        /// <summary>
        /// Speed is the straight-line path sqrt(depth² + distance²) divided by the travel time ds /
        /// sampleFreq, rounded to three decimals. With depth 50, distance 1, ds 100 and 1000 Hz
        /// this gives 50.01 / 100 × 1000 = 500.1. Because the division is done in double, ds 0
        /// gives infinity rather than an exception.
        /// </summary>
        private void CalSpeed(int ds)
        {
            double dis = Math.Sqrt(m_ShearWaveSingleModel.m_nDepth * m_ShearWaveSingleModel.m_nDepth + m_ShearWaveSingleModel.m_fltDistance * m_ShearWaveSingleModel.m_fltDistance);
            float speed = (float)Math.Round(dis / ds * m_ShearWaveSingleModel.m_fltSampleFreq, 3);
            SetSpeed(speed);
        }
    }
}
