/*
 * WinForms control that hosts a chart engine and paints it double-buffered through a bitmap. The
 * constructor builds the chart at once via CreateChat, which relies on the virtual CreateModule.
 * The base CreateModule returns null, so a derived class must supply a module. ChangeSelectLine
 * turns the chosen signals into line requests and repaints. Painting draws the chart lines, then
 * the overridable DrawOtherInfo on top. Resizing leaves a band of Offset pixels below the chart,
 * where DrawBottomInfo centres three lines of text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Display;
using ObdeVio;
using ViewControl;
using Algorithm;

namespace ProjectModel
{
    public class GeneChart : CommonControl
    {
        /// <summary>
        /// After a resize, a 156-pixel-high control leaves 96 pixels for the chart.
        /// </summary>
        private const int Offset = 60;

        List<Signal> m_lstSignal;
        /// <summary>
        /// 计算结果的字体
        /// </summary>
        protected static readonly Font BoldFont
            = new Font("微软雅黑", 13, FontStyle.Bold);

        protected static readonly Font RegularFont
            = new Font("微软雅黑", 13, FontStyle.Regular);
        public GeneChart()
        {
            m_IsDesigner = false;
            this.Size = new System.Drawing.Size(435, 156);
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            // Runs inside the constructor, so a CreateModule override is called before the derived
            // constructor body and must not depend on its fields.
            InitChat();
            m_lstSignal = new List<Signal>();
        }

        /// <summary>
        /// 初始化chat
        /// </summary>
        private void InitChat()
        {
            // Reading Handle here forces the window handle to be created during construction.
            m_Chat = CreateChat(this.Handle, this.ClientRectangle);
            Common.ChartStyleParamSet boardStyle = new Common.ChartStyleParamSet();

            // 设置基础样式
            boardStyle.SetStyle(CHART_STYLE.BLACK, true);

            // The black preset is used, with the channel font replaced by the bold font.
            StyleParamter param = boardStyle.GetStyle();
            param.FontChannel = BoldFont;
            m_Chat.SetStyleParam(param);
            m_Chat.m_Parent = this;
        }

        /// <summary>
        /// 创建一个 ICreateModule
        /// </summary>
        /// <returns></returns>
        protected virtual ICreateModule CreateModule()
        {
            // Derived charts must override this, because CreateChat calls methods on the result
            // without a null check.
            ICreateModule baseCreateModule = null;
            return baseCreateModule;
        }

        /// <summary>
        /// 创建Chat
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="rect"></param>
        private Chat CreateChat(IntPtr hWnd, Rectangle rect)
        {
            CommonChat chat = new CommonChat();
            chat.SetHWnd(hWnd);
            ICreateModule createManager = CreateModule();
            createManager.SetHWnd(hWnd);
            // The module shares the chat's middle data and line controller list, so lines it
            // creates land in this chat.
            createManager.SetMiddleData(chat.GetMiddleData());
            createManager.SetListController(chat.GetAllLineController());
            createManager.SetChat(chat);
            chat.SetCreateModule(createManager);
            // The first resize uses the full client rectangle; later resizes subtract Offset.
            Command cmd = new Command(OPERATE_ID.OPERATE_VIEW_RESIZE);
            cmd.m_wParam = rect;
            chat.ReceiveOperateID(cmd);
            return chat;
        }

        /// <summary>
        /// 改变选中的通道
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <param name="bReadBuffer"></param>
        public void ChangeSelectLine(List<Signal> lstSignal, bool bReadBuffer)
        {
            // The stored list drops nulls; the line request is built from the caller's list, where
            // nulls are skipped again.
            m_lstSignal.Clear();
            foreach (var item in lstSignal)
            {
                if (item != null)
                {
                    m_lstSignal.Add(item);
                }
            }

            List<AddLineInfo> lstLine = GetAddLineInfos(lstSignal, bReadBuffer);
            ViewControl.ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_ADDL_MORE_LINE_EX, lstLine);

            // The cached bitmap is dropped so the next paint rebuilds it with the new lines.
            base.DisposeBitmap();
            base.Invalidate();
        }

        /// <summary>
        /// 获得AddLilen信息
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <param name="bBufferRead"></param>
        /// <returns></returns>
        private List<AddLineInfo> GetAddLineInfos(List<Signal> lstSignal, bool bBufferRead)
        {
            List<AddLineInfo> lstAddLine = new List<AddLineInfo>();
            if (lstSignal != null && lstSignal.Count > 0)
            {
                foreach (var item in lstSignal)
                {
                    if (item != null)
                    {
                        BaseAgent lineAgent = new LineAgent();
                        lineAgent.m_YSignal = item;
                        lineAgent.m_bBufferRead = bBufferRead;
                        if (item.IsRealTime())
                        {
                            lineAgent.m_strYRunSerialNumber = SystemGlobalOption.ONLINE_RUN_SERIALNUMBER;
                        }
                        lineAgent.SetYScaleType(SCALE_TYPE.SCALE_TYPE_DEFAULT);
                        lineAgent.SetXScaleType(SCALE_TYPE.SCALE_TYPE_DEFAULT);
                        AddLineInfo addLineInfo;
                        // Signals whose agent yields no line condition are left out, so the result
                        // may be shorter than the input.
                        if (lineAgent.GetLineCondition(out addLineInfo))
                        {
                            lstAddLine.Add(addLineInfo);
                        }
                    }
                }
            }
            return lstAddLine;
        }

        protected virtual void DrawOtherInfo(Graphics g)
        {

        }

        protected void DrawBottomInfo(Graphics g,
            string str1, string str2, string str3)
        {
            List<BaseLineController> lstLine =
                (m_Chat as CommonChat).GetAllLineController();
            // Uses only the first line's area and colour; with no lines, nothing is drawn.
            if (lstLine.Count == 0)
            {
                return;
            }

            int bottom = lstLine[0].GetLineArea().GetFGraphBottom();
            int left = lstLine[0].GetLineArea().GetFGraphLeft();
            int width = lstLine[0].GetLineArea().GetGraphWidth();

            Brush brush = new SolidBrush(lstLine[0].GetGraphAttribute().GetLineColor());

            SizeF size1 = g.MeasureString(str1, BoldFont);
            // Each string is centred in the graph width; e.g. left 30, width 400 and a 100-pixel
            // string give X 180. The first string sits 15 pixels below the graph bottom, and each
            // next one starts under the previous one's height.
            PointF pos1 = new PointF((width - size1.Width) / 2 + left, bottom + 15);
            g.DrawString(str1, BoldFont, brush, pos1);

            SizeF size2 = g.MeasureString(str2, RegularFont);
            PointF pos2 = new PointF((width - size2.Width) / 2 + left, pos1.Y + size1.Height);
            g.DrawString(str2, RegularFont, brush, pos2);

            SizeF size3 = g.MeasureString(str3, RegularFont);
            PointF pos3 = new PointF((width - size3.Width) / 2 + left, pos2.Y + size2.Height);
            g.DrawString(str3, RegularFont, brush, pos3);


        }

        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            base.CreateBitmap();

            Graphics graph = Graphics.FromImage(this.ControlBitmap);
            // Drawing into the bitmap is limited to the region being repainted.
            graph.IntersectClip(e.Graphics.Clip);
            if (m_Chat != null)
            {
                m_Chat.DrawAllLine(graph);
            }
            // Drawn after the lines, so subclass text lands on top.
            DrawOtherInfo(graph);
            graph.Dispose();
            base.DrawImage(e.Graphics);
        }

        protected override void BaseControl_Resize(object sender, EventArgs e)
        {
            if (m_Chat != null)
            {
                Rectangle bounds = ClientRectangle;
                bounds.Height -= Offset;
                if (!ViewControl.ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_VIEW_RESIZE, bounds))
                {
                    Invalidate();
                }
            }
        }

        public override void ForcePaintBitmap()
        {
            // Paints at once with a new Graphics instead of waiting for a paint message.
            BaseControl_Paint(null, new PaintEventArgs(this.CreateGraphics(), ClientRectangle));
        }
    }
}
