/*
 * A chart preview control that shows one or more signals as lines and keeps the chart in sync with
 * them. InitChat creates the chart, and ChangeSelectLine then swaps the displayed signals.
 * Swapping detaches the old signals' events, attaches the new ones and sends the chart one
 * add-line command. Signal events then trigger redraws or Y-range updates until CloseChat detaches
 * them. Painting renders the chart into an offscreen bitmap. Cursor data can be read into a
 * CursorInfo and written back.
 */
using Algorithm;
using Display;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ViewControl;

namespace PreviewControl
{
    public partial class CommonPreview : CommonControl
    {
        /// <summary>
        /// 是否已经初始化右键菜单
        /// </summary>
        private bool m_IsInitPopMenu = false;

        /// <summary>
        /// The non-null signals this control is currently subscribed to. UnRegisterSignal walks
        /// this list to detach handlers, so it must always mirror exactly what ChangeSelectLine
        /// subscribed.
        /// </summary>
        private List<Signal> m_lstSignal;

        /// <summary>
        /// Optional query supplied to InitChat; when null, line agents keep their own default for
        /// the file read count.
        /// </summary>
        private IQuery m_Query;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CommonPreview()
        {
            InitializeComponent();

            //这个值设为true时表示将使用在OnPaint事件中传入的PaintEventArgs对象中的图形上下文
            //这个值设为flase时表示而在WM_PAINT消息中使用图形上下文
            //缺省为TRUE
            SetStyle(ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer, true);
            Size = new Size(435, 156);

            m_IsInitPopMenu = false;

            //默认不是设计器视图
            m_IsDesigner = false;

            // 传进来的曲线数据
            m_lstSignal = new List<Signal>();
        }

        /// <summary>
        /// 初始化图表对象
        /// </summary>
        /// <param name="iQuery"></param>        
        public void InitChat(IQuery iQuery = null)
        {
            // The chart is created here from Handle and ClientRectangle, so InitChat must run
            // before ChangeSelectLine, UpdateDataSource or the cursor methods use m_Chat.
            m_Query = iQuery;

            //创建图表对象
            DisplayFacade display = new DisplayFacade();
            m_Chat = display.CreateNoZoomBtnCommonChat(Handle, ClientRectangle);

            m_Chat.m_Parent = this;
        }

        /// <summary>
        /// 关闭图表的相关信息
        /// </summary>
        public override void CloseChat()
        {
            // Detach signal events before the base closes the chart, so later signal updates do
            // not reach a closed chart.
            UnRegisterSignal();
            base.CloseChat();
        }

        /// <summary>
        /// 修改选中线
        /// </summary>
        public void ChangeSelectLine(List<Signal> lstSignal, bool bReadBuffer)
        {
            // 先注销原来数据源的事件
            if (lstSignal == null)
            {
                // A null list is treated as empty: old signals are still detached and an empty
                // add-line command is still sent.
                lstSignal = new List<Signal>();
            }

            // Must run before m_lstSignal is rebuilt below, because UnRegisterSignal walks the old
            // contents; otherwise the previous signals would keep raising events into this
            // control.
            UnRegisterSignal();

            // 只有一条曲线数据时，要注册位置发生变化的响应时间
            if (lstSignal.Count == 1)
            {
                // Y-range tracking is used only for exactly one signal: for [a],
                // a.CoordinateChanged is attached; for [a, b], neither gets it. A single null
                // entry attaches nothing.
                Signal tmpSignal = lstSignal[0];
                if (tmpSignal != null)
                {
                    tmpSignal.CoordinateChanged += m_oldSignal_CoordinateChanged;
                }
            }

            // 添加线
            foreach (Signal item in lstSignal)
            {
                if (item != null)
                {
                    // Every non-null signal triggers a chart refresh when its data changes.
                    item.EventDataChanged += UpdateDataSource;
                }
            }

            // Rebuilt from the same non-null filter used for subscribing. A signal listed twice is
            // subscribed twice and stored twice, so UnRegisterSignal also detaches it twice.
            m_lstSignal.Clear();
            foreach (Signal item in lstSignal)
            {
                if (item != null)
                {
                    m_lstSignal.Add(item);
                }
            }

            // Nulls are skipped here too, so a list of only nulls yields an empty info list, and
            // OPERATE_ADDL_MORE_LINE is still sent with it.
            List<AddLineInfo> infos = GetAddLineInfos(lstSignal, bReadBuffer);
            ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_ADDL_MORE_LINE, infos);

            // Dropping the cached bitmap before invalidating makes the next paint recreate it and
            // draw the new lines.
            DisposeBitmap();
            Invalidate();

            // Builds the context menu only on the first call that leaves at least one signal;
            // later calls do nothing.
            InitPopMenu();
        }

        /// <summary>
        /// 修改选中线
        /// </summary>
        public void ChangeSelectLine(Signal _curSignal, bool bReadBuffer)
        {
            // A null signal becomes a one-element list holding null, which subscribes nothing and
            // sends an empty info list.
            ChangeSelectLine(
                new List<Signal> { _curSignal }, bReadBuffer);
        }

        /// <summary>
        /// 更新数据源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Both flags are set before RefreshChat so the redraw reprocesses the sample data
            // instead of reusing the previous result.
            m_Chat.m_bRefresChat = true;
            m_Chat.m_bProcessSampleData = true;
            m_Chat.RefreshChat();
        }

        /// <summary>
        /// 关联信号位置发生变化时的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_oldSignal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            // Copies the signal's coordinate range to the chart's Y axis: the minimum goes in
            // m_wParam and the maximum in m_lParam.
            Command cmd = new Command(
                OPERATE_ID.OPERATE_COORDINATE_EDIT_Y_MAXMIN);
            cmd.m_wParam = e.datachangesignal.GetMinCoordValue();
            cmd.m_lParam = e.datachangesignal.GetMaxCoordValue();
            m_Chat.ReceiveOperateID(cmd);
        }

        /// <summary>
        /// 关闭关联信号位置发生变化时的事件
        /// </summary>
        void UnRegisterSignal()
        {
            // Removing a handler that was never attached is a no-op for C# events, so this is
            // harmless on an empty or repeated call.
            foreach (Signal sig in m_lstSignal)
            {
                // 删除数据更新事件
                sig.EventDataChanged -= UpdateDataSource;

                // 删除位置发生变化的时间
                sig.CoordinateChanged -= m_oldSignal_CoordinateChanged;
            }
        }

        /// <summary>
        /// 获取线的参数
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <param name="bBufferRead"></param>
        /// <returns></returns>
        private List<AddLineInfo> GetAddLineInfos(List<Signal> lstSignal, bool bBufferRead)
        {
            // Stays empty for a null or empty input, and also when no agent yields a line
            // condition.
            List<AddLineInfo> infos = new List<AddLineInfo>();

            if (lstSignal != null && lstSignal.Count > 0)
            {
                BaseAgent agent;
                AddLineInfo info;

                foreach (Signal item in lstSignal)
                {
                    if (item != null)
                    {
                        // One new line agent per non-null signal, with both axes set to the
                        // default scale type.
                        agent = new LineAgent();
                        agent.m_YSignal = item;
                        agent.m_bBufferRead = bBufferRead;
                        if (m_Query != null)
                        {
                            // The maximum count of serial data read from file is taken from the
                            // query only when one was supplied.
                            agent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                        }
                        if (item.IsRealTime())
                        {
                            // Real-time signals get a fixed run serial number tag; other signals
                            // leave it unset.
                            agent.m_strYRunSerialNumber = "OnLineRunSerialNumber";
                        }
                        agent.SetYScaleType(SCALE_TYPE.SCALE_TYPE_DEFAULT);
                        agent.SetXScaleType(SCALE_TYPE.SCALE_TYPE_DEFAULT);


                        // Only agents that produce a line condition are added, so the result can
                        // be shorter than the input list.
                        if (agent.GetLineCondition(out info))
                        {
                            infos.Add(info);
                        }
                    }
                }
            }

            return infos;
        }

        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            // Draws into an offscreen bitmap first and then copies it to the screen, which works
            // with the double-buffer style set in the constructor to avoid flicker.
            CreateBitmap();

            Region old = e.Graphics.Clip;
            Graphics pmpGraphics = Graphics.FromImage(ControlBitmap);
            // Limiting bitmap drawing to the paint clip region means only the invalidated area is
            // redrawn.
            pmpGraphics.IntersectClip(old);
            if (null != m_Chat)
            {
                m_Chat.DrawAllLine(pmpGraphics);
            }

            //画图操作
            base.DrawImage(e.Graphics);
        }

        /// <summary>
        /// 初始化右键菜单
        /// </summary>
        protected virtual void InitPopMenu()
        {
            // 菜单只能添加一次否则菜单项会重复出现
            if (!m_IsInitPopMenu && m_lstSignal.Count > 0)
            {
                // Set first so this block runs at most once and menu items are never added twice.
                m_IsInitPopMenu = true;

                ContextMenuStrip oPopMenu = new ContextMenuStrip();

                //添加菜单的右键按下响应事件
                oPopMenu.Opening += new System.ComponentModel.CancelEventHandler(Menu_Opening);

                //设置窗体视图的右键菜单
                m_ViewPopMenu = oPopMenu;

                //设置右键菜单 --预留
                this.SetMenuForCursorType(10003, "10300,10301");

                this.SetMenuForStatInfo(10004, "10400,10401,10402,10403,10404,10405");

                //非实时数据时添加复制图片菜单
                if (!m_lstSignal[0].IsRealTime() && m_Chat.GetSytleParam() != null)
                {
                    // Copy-image is offered only when the first signal is not real-time and the
                    // chart has a style parameter.
                    AddMenuOfCopyImage();
                }
            }
        }

        protected override void BaseControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_Chat == null)
            {
                return;
            }

            // Cleared on every press, so a menu appears only if this press passes the designer
            // check and the line hit test below.
            ContextMenuStrip = null;

            //设计器视图不显示右键菜单
            if (m_IsDesigner)
            {
                // In designer view the press is also not forwarded to the chart.
                return;
            }

            //如果允许显示右键菜单，则设置特征值右键菜单
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd,
                QUERY_ID.OPERATE_QUERY_ISINLINEAREA,
                e.Location))
            {
                // The hit test result counts only when m_wParam is a boolean true; any other value
                // leaves the menu off.
                if ((m_QueyCmd.m_wParam is bool) && ((bool)m_QueyCmd.m_wParam))
                {
                    //显示特征值右键菜单
                    ContextMenuStrip = m_ViewPopMenu;
                }
            }

            // A left press is forwarded and ends handling; a right press is forwarded after the
            // menu has been chosen above.
            if (e.Button == MouseButtons.Left)
            {
                if (m_Chat != null)
                {
                    //设置鼠标按下位置及事件相关信息到控件窗体
                    m_Chat.LButtonDown(
                        new Point(e.X, e.Y), Handle);
                }
                return;
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (m_Chat != null)
                {
                    m_Chat.RButtonDown(new
                        Point(e.X, e.Y),
                        Handle);
                }
            }
        }

        /// <summary>
        /// 获取光标数据
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool GetCursorData(out CursorInfo info)
        {
            return GetCursorData(m_Chat, out info);
        }

        /// <summary>
        /// 获取光标数据
        /// </summary>
        /// <param name="chat"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool GetCursorData(Chat chat, out CursorInfo info)
        {
            // Pre-filled so that a failed query still returns an info with cursortype 0 and all
            // other fields at their defaults.
            info = new CursorInfo();
            info.cursortype = 0;

            // One command object serves two queries. The active line signal query must succeed
            // first; then the ID is switched to read the cursor value.
            QueryCommand query = new QueryCommand(QUERY_ID.OPERATE_QUERY_ACTIVELINE_SIGNAL);
            if (!chat.Query(query))
            {
                return false;
            }

            query.m_OperateID = QUERY_ID.OPERATE_GET_CURSORVALUE;
            if (!chat.Query(query))
            {
                return false;
            }

            // Relies on the cursor query having placed a CURSOR in m_wParam; the cast throws if it
            // did not.
            CURSOR cursor = (CURSOR)query.m_wParam;
            info.cursortype = (int)cursor.GetCursorType();

            // Which fields are filled depends on the type. For example, DOUBLE fills nLeft1 and
            // nRight1 plus their select positions and leaves the second pair at defaults.
            switch (cursor.GetCursorType())
            {
                case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                    info.nLeft1 = cursor.GetCursorPos((int)CURSOR_POS.LEFT1);
                    info.nRight1 = cursor.GetCursorPos((int)CURSOR_POS.RIGHT1);
                    info.nLeft2 = cursor.GetCursorPos((int)CURSOR_POS.LEFT2);
                    info.nRight2 = cursor.GetCursorPos((int)CURSOR_POS.RIGHT2);
                    info.nSelectLeft1 = cursor.GetSelectPos((int)CURSOR_POS.LEFT1);
                    info.nSelectRight1 = cursor.GetSelectPos((int)CURSOR_POS.RIGHT1);
                    info.nSelectLeft2 = cursor.GetSelectPos((int)CURSOR_POS.LEFT2);
                    info.nSelectRight2 = cursor.GetSelectPos((int)CURSOR_POS.RIGHT2);
                    break;

                case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
                case CURSOR_TYPE.CURSOR_TYPE_DBL:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE:
                case CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ:
                case CURSOR_TYPE.CURSOR_TYPE_BANDWIDTH:
                    // For these single-position types the cursor position is stored in
                    // nSelectLeft1, not nLeft1, and no select positions are read.
                    info.nSelectLeft1 = cursor.GetCursorPos((int)CURSOR_POS.LEFT1);
                    break;

                case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                    info.nLeft1 = cursor.GetCursorPos((int)CURSOR_POS.LEFT1);
                    info.nRight1 = cursor.GetCursorPos((int)CURSOR_POS.RIGHT1);
                    info.nSelectLeft1 = cursor.GetSelectPos((int)CURSOR_POS.LEFT1);
                    info.nSelectRight1 = cursor.GetSelectPos((int)CURSOR_POS.RIGHT1);
                    break;

                case CURSOR_TYPE.CURSOR_TYPE_THREE:
                    info.nLeft1 = cursor.GetCursorPos((int)CURSOR_POS.LEFT1);
                    info.nRight1 = cursor.GetCursorPos((int)CURSOR_POS.RIGHT1);
                    info.nLeft2 = cursor.GetCursorPos((int)CURSOR_POS.LEFT2);
                    info.nSelectLeft1 = cursor.GetSelectPos((int)CURSOR_POS.LEFT1);
                    info.nSelectRight1 = cursor.GetSelectPos((int)CURSOR_POS.RIGHT1);
                    info.nSelectLeft2 = cursor.GetSelectPos((int)CURSOR_POS.LEFT2);
                    break;

                // Unlisted cursor types still return true, with only cursortype set.
                default:
                    break;
            }

            return true;
        }

        public void ChangeCursorSelectPos(CursorInfo cursorinfo)
        {
            // Reverses GetCursorData by building a new CURSOR from the info. All four default and
            // select positions are passed whatever the type, so unused fields are sent as they
            // stand.
            CURSOR cursor = new CURSOR();
            cursor.m_bUserSelect = cursorinfo.bUserSelect;
            cursor.ChangeCursorType((CURSOR_TYPE)cursorinfo.cursortype);
            cursor.SetDefaultCursorPos((int)cursorinfo.nLeft1, (int)cursorinfo.nRight1, (int)cursorinfo.nLeft2, (int)cursorinfo.nRight2);
            cursor.SetSelectCursorPos((int)cursorinfo.nSelectLeft1, (int)cursorinfo.nSelectRight1, (int)cursorinfo.nSelectLeft2, (int)cursorinfo.nSelectRight2);
            ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_CHANGE_CURSORVALUE, cursor);
        }
    }
}
