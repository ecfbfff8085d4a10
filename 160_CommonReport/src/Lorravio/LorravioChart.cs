/*
 * Hosts a chart in a double-buffered control that paints itself. The constructor builds a
 * CommonChat bound to the control's window handle and wires it to a module that each subclass
 * supplies through CreateBaseModule. ChangeSelectLine turns signals into line descriptions, sends
 * them to the chart and forces a redraw. Painting renders the chart lines and any subclass extras
 * into an off-screen bitmap, which is then copied to the screen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Display;
using Algorithm;
using Common;

namespace CommonReport.Lorravio
{
    public abstract class LorravioChart : ViewControl.CommonControl
    {
        List<Signal> m_lstSignal;
        private LorravioChartType m_LorravioChartType;


        public LorravioChart(LorravioChartType lorravioChartType):base()
        {
            m_IsDesigner = false;
            m_LorravioChartType = lorravioChartType;
            this.Size = new System.Drawing.Size(435, 156);
            // User painting with double buffering lets BaseControl_Paint draw everything itself
            // without flicker.
            base.SetStyle(ControlStyles.UserPaint
                    | ControlStyles.AllPaintingInWmPaint |
                    ControlStyles.DoubleBuffer, true);

            // Reading Handle here creates the window if needed, so the chart is bound to a real
            // handle from the start.
            InitChat();
            m_lstSignal = new List<Signal>();
        }

        void InitChat()
        {
            m_Chat = CreateLorravioChat(this.Handle, this.ClientRectangle);
            ChartStyleParamSet styleParam = new ChartStyleParamSet();
            styleParam.SetStyle(CHART_STYLE.DEFAULT, true);
            m_Chat.SetStyleParam(styleParam.GetStyle());
            m_Chat.m_Parent = this;
        }

        /// <summary>
        /// The module and the chat refer to each other. The module gets the chat's handle, shared
        /// middle data and line controllers, and the chat gets the module, before INITIALIZE_CHAT
        /// sizes the chart to the given rectangle.
        /// </summary>
        Chat CreateLorravioChat(IntPtr hWnd, System.Drawing.Rectangle rect)
        {
            CommonChat chat = new CommonChat();
            chat.SetHWnd(hWnd);

            ICreateModule module = CreateBaseModule();
            module.SetHWnd(hWnd);
            module.SetMiddleData(chat.GetMiddleData());
            module.SetListController(chat.GetAllLineController());
            module.SetChat(chat);
            chat.SetCreateModule(module);
            
            Command command = new Command(((int)DisplayOperateId.INITIALIZE_CHAT));
            command.m_wParam = rect;
            chat.ReceiveOperateID(command);

            return chat;
        }

        protected abstract Display.ICreateModule CreateBaseModule();

        public void ChangeSelectLine(List<Signal> lstSignal, bool bReadBuffer)
        {
            // Null entries are dropped from the stored list, while the full list goes to
            // GetAddLineInfos, which skips nulls on its own.
            m_lstSignal.Clear();
            foreach (Signal signal in lstSignal)
            {
                if (signal != null)
                {
                    m_lstSignal.Add(signal);
                }
            }
            List<AddLineInfo> lstAddLineInfo = GetAddLineInfos(lstSignal, bReadBuffer);
            ViewControl.ExtFun.SendCmd(m_Chat, (int)DisplayOperateId.ADD_LINE_SETCONTROLLER, lstAddLineInfo, null);

            // Dropping the cached bitmap makes the next paint render the new lines instead of
            // reusing the old image.
            base.DisposeBitmap();
            this.Invalidate();
        }

        List<AddLineInfo> GetAddLineInfos(List<Signal> lstSignal, bool bBufferRead)
        {
            List<AddLineInfo> addLineInfos = new List<AddLineInfo>();
            if (lstSignal != null && lstSignal.Count > 0)
            {
                foreach (Signal signal in lstSignal)
                {
                    if (signal != null)
                    {
                        LineAgent agent = new LineAgent();
                        agent.m_YSignal = signal;
                        agent.m_bBufferRead = bBufferRead;
                        if (signal.IsRealTime())
                        {
                            // Real-time signals are read under a fixed online run serial number.
                            agent.m_strYRunSerialNumber = "OnLineRunSerialNumber";
                        }
                        agent.SetYScaleType(SCALE_TYPE.SCALE_TYPE_DEFAULT);
                        agent.SetXScaleType(SCALE_TYPE.SCALE_TYPE_DEFAULT);
                        AddLineInfo lineInfo;
                        // Signals whose line condition cannot be built are left out, so the result
                        // can be shorter than the input.
                        if (agent.GetLineCondition(out lineInfo))
                        {
                            addLineInfos.Add(lineInfo);
                        }
                    }
                }
            }

            return addLineInfos;
        }

        /// <summary>
        /// Hook for subclasses to draw on top of the chart lines in the same off-screen bitmap; it
        /// does nothing by default.
        /// </summary>
        protected virtual void DrawOtherInfo(System.Drawing.Graphics g)
        {
        }

        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            base.CreateBitmap();
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(ControlBitmap);
            // Limiting drawing to the paint event's clip region keeps a partial repaint from
            // drawing outside it.
            g.IntersectClip(e.Graphics.Clip);

            if (m_Chat != null)
            {
                m_Chat.DrawAllLine(g);
            }
            DrawOtherInfo(g);

            g.Dispose();
            base.DrawImage(e.Graphics);
        }

        /// <summary>
        /// Runs the paint path over the whole client area with a Graphics created for this control.
        /// </summary>
        public override void ForcePaintBitmap()
        {
            BaseControl_Paint(null, new PaintEventArgs(this.CreateGraphics(), this.ClientRectangle));
        }
    }

    public class GraphChart : LorravioChart
    {
        public GraphChart(LorravioChartType lorravioChartType)
            : base(lorravioChartType)
        {
        }

        protected override Display.ICreateModule CreateBaseModule()
        {
            return new GraphCreateModule();
        }
    }
}
