/*
 * A chart built on CommonPreview that turns the gap between its two cursor lines into a speed and
 * draws it as a text overlay. After Init configures the chart and subscribes to cursor moves, each
 * cursor change goes through CalSpeed, whether it comes from the user, from ChangeCursor or from
 * ChangeDepth. CalSpeed stores the speed, and the chart reports start, width and speed to the
 * shared model along with its row index and channel flag. Painting draws the lines into a cached
 * bitmap and adds the overlay once a speed has been set.
 */
using Algorithm;
using ObdeVio;
using Display;
using PreviewControl;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// 实现每个波形图的类
    /// </summary>
    public class ShearWaveChart : CommonPreview
    {
        #region 属性数据
        /// <summary>
        /// False until the first speed is set; Reset clears it again, which hides the overlay.
        /// </summary>
        private bool m_bCalSpeed;                                  //速度是否有效标志位
        private bool m_bChn2Chart;                                 //是否是通道2的波形图
        private int m_nCurrentDepth;                              //当前深度
        private float m_fltSpeed;                                   //速度值
        public ShearWaveDoubleModel m_ShearWaveDoubleModel;        //数据Model
        public int m_nIndex;                                       //当前控件的索引
        #endregion

        public ShearWaveChart()
            : base()
        {
            m_bCalSpeed = false;
        }

        /// <summary>
        /// 波形图初始化
        /// </summary>
        /// <param name="isChn2Chart">当前图是否是通道2</param>
        /// <param name="lstSignal"></param>
        /// <param name="model"></param>
        /// <param name="depth"></param>
        /// <param name="Index"></param>
        public void Init(bool isChn2Chart, List<Signal> lstSignal, ShearWaveDoubleModel model, int depth, int Index)
        {
            m_ShearWaveDoubleModel = model;
            m_bChn2Chart = isChn2Chart;
            m_nCurrentDepth = depth;
            m_nIndex = Index;

            // The steps below all act on the chart returned by GetChat, so this call comes first.
            base.InitChat(null);

            Common.ChartStyleParamSet data = new Common.ChartStyleParamSet();
            data.SetStyle(CHART_STYLE.DEFAULT, true);
            base.GetChat().SetStyleParam(data.GetStyle());

            base.ChangeSelectLine(lstSignal, true);
            base.SetContextMenu(null);

            ExtFun.SendCmd(base.GetChat(), CommandId.CMD_ID_SCALETYPE, SCALE_TYPE.SCALE_TYPE_DEFAULT, null);	                 //设置笛卡尔直角坐标系
            // The double cursor provides the left and right lines whose positions give the start
            // and the width in the cursor handler.
            ExtFun.SendCmd(base.GetChat(), CommandId.CMD_ID_SETCURSOR, CURSOR_TYPE.CURSOR_TYPE_DOUBLE, null);	    //设置游标类型
            ExtFun.SendCmd(base.GetChat(), CommandId.CMD_ID_SHOWADATEASTEXT, true, null);				//设置时标为True
            ExtFun.SendCmd(base.GetChat(), CommandId.CMD_ID_SHOW_CURSOR_TIPS, false, null);						//设置是否显示游标

            AddCursorChangedEvent(base.GetChat());
        }

        public void Reset()
        {
            m_bCalSpeed = false;
        }

        /// <summary>
        /// 设置速度
        /// <paramref name="speed"/>设置的速度数值
        /// </summary>
        public void SetSpeed(float speed)
        {
            m_fltSpeed = speed;
            m_bCalSpeed = true;

            Invalidate();
        }

        private void AddCursorChangedEvent(Display.Chat chat)
        {
            if (chat != null)
            {
                chat.EventCursorPosChanged += ChartView_EventCursorPosChanged;
            }
        }

        private void RemoveCursorChangedEvent(Display.Chat chat)
        {
            if (chat != null)
            {
                chat.EventCursorPosChanged -= ChartView_EventCursorPosChanged;
            }
        }

        /// <summary>
        /// The width is the absolute distance between the cursor lines, so either order gives a
        /// positive value. If the data-range query fails, nothing is recomputed or reported.
        /// ChangeDepth calls this handler with null arguments, which are never read.
        /// </summary>
        private void ChartView_EventCursorPosChanged(object sender, Display.CursorPosChangedArgs e)
        {
            CursorInfo cursorInfo = new PreviewControl.CursorInfo();
            base.GetCursorData(out cursorInfo);      //获得游标信息

            QueryCommand queryCommandAttr = new QueryCommand(CommandId.CMD_ID_GETCHATDATARANGE);
            if (!base.GetChat().Query(queryCommandAttr))
            {
                return;
            }

            long posStart = cursorInfo.nLeft1;
            long posEnd = cursorInfo.nRight1;

            int ds = (int)Math.Abs(posEnd - posStart);

            CalSpeed(ds);

            m_ShearWaveDoubleModel.ChangeCursor(m_nIndex, m_bChn2Chart, (int)posStart, ds, m_fltSpeed);
        }

        /// <summary>
        /// Lines and overlay are drawn into the cached bitmap, clipped to the invalid region, and
        /// the bitmap is then copied to the screen in one step.
        /// </summary>
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            base.CreateBitmap();

            System.Drawing.Graphics gpCache = System.Drawing.Graphics.FromImage(ControlBitmap);
            gpCache.IntersectClip(e.Graphics.Clip);

            if (m_Chat != null)
            {
                m_Chat.DrawAllLine(gpCache);
            }

            if (m_bCalSpeed)
            {
                DrawRes(gpCache);
            }

            gpCache.Dispose();

            DrawImage(e.Graphics);
        }

        /// <summary>
        /// The band width comes from the measured width of the time and speed text; the band sits
        /// 30 px from the top with a 5 px margin. The speed text is drawn 30 px right of the time
        /// text, in red for the channel-2 chart and blue otherwise.
        /// </summary>
        private void DrawRes(System.Drawing.Graphics g)
        {
            string sDis = string.Format(MultiLanguage.GetText(53689));
            string sTime = string.Format(MultiLanguage.GetText(53690));
            string sSpeed = string.Format(MultiLanguage.GetText(53691), m_fltSpeed);

            System.Drawing.Font f = new System.Drawing.Font("Microsoft YaHei", 9);
            System.Drawing.SizeF sF = g.MeasureString(sTime + sSpeed, f);
            int nWidths = (int)sF.Width;


            System.Drawing.Rectangle bandRect = new System.Drawing.Rectangle(Width - nWidths - 5, 30, nWidths + 5, 50);
            System.Drawing.Brush b = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(128, 0, 0, 0));
            g.FillRectangle(b, bandRect);
            g.DrawString(sDis, f, new System.Drawing.SolidBrush(System.Drawing.Color.Black), new System.Drawing.Rectangle(Width - nWidths, 35, nWidths, 40));

            g.DrawString(sTime, f, new System.Drawing.SolidBrush(System.Drawing.Color.Black), new System.Drawing.Rectangle(Width - nWidths, 55, nWidths, 40));
            System.Drawing.Color c = m_bChn2Chart ? System.Drawing.Color.Red : System.Drawing.Color.Blue;
            g.DrawString(sSpeed, f, new System.Drawing.SolidBrush(c), new System.Drawing.Rectangle(Width - nWidths + 30, 55, nWidths, 40));
        }

        public override void ForcePaintBitmap()
        {
            // Repaints immediately with a new Graphics covering the whole client area instead of
            // waiting for a paint message.
            BaseControl_Paint(null, new PaintEventArgs(CreateGraphics(), ClientRectangle));
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes while the chart is still reachable through GetChat, before base
            // disposal.
            RemoveCursorChangedEvent(base.GetChat());
            base.Dispose(disposing);
        }

        /// <summary>
        /// Moves the cursors to startPos and startPos + ds, then recomputes and reports the speed
        /// itself; for example, startPos 100 and ds 40 put the lines at 100 and 140.
        /// </summary>
        public void ChangeCursor(int startPos, int ds)
        {
            PreviewControl.CursorInfo cursorInfo = new CursorInfo();
            base.GetCursorData(out cursorInfo);
            cursorInfo.nLeft1 = startPos;
            cursorInfo.nRight1 = startPos + ds;
            base.ChangeCursorSelectPos(cursorInfo);

            CalSpeed(ds);

            m_ShearWaveDoubleModel.ChangeCursor(m_nIndex, m_bChn2Chart, startPos, ds, m_fltSpeed);
        }

        /// <summary>
        /// The path length is the hypotenuse of depth and the model's distance; dividing it by ds
        /// samples and multiplying by the sample frequency gives length per unit time, rounded to 3
        /// decimals. For example, depth 3 and distance 4 give 5, and with ds 50 at 1000 this gives
        /// 100. A ds of 0 gives infinity, or NaN when the path length is also 0.
        /// </summary>
        private void CalSpeed(int ds)
        {
            double fltDis = Math.Sqrt(m_nCurrentDepth * m_nCurrentDepth +
              m_ShearWaveDoubleModel.m_fltDistance * m_ShearWaveDoubleModel.m_fltDistance);
            float fltCalSpeed = (float)Math.Round(fltDis / ds * m_ShearWaveDoubleModel.m_fltSampleFreq, 3);

            SetSpeed(fltCalSpeed);
        }

        /// <summary>
        /// Re-runs the cursor handler so the speed for the current cursors reflects the new depth
        /// and is reported to the model.
        /// </summary>
        public void ChangeDepth(int newDepth)
        {
            m_nCurrentDepth = newDepth;

            ChartView_EventCursorPosChanged(null, null);
        }
    }
}
