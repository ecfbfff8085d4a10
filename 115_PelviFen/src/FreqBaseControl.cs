/*
 * A WinForms control that hosts a ModeChat chart of frequency-response curves and gives it a
 * context menu for cursor type, displayed component (magnitude, real, imaginary) and Y scale
 * (linear, log, dB). AddLine turns each signal into line info through GetAddLineInfo, sends the
 * lines to the chart, then InitLine reapplies the cursor, component and axis settings held in
 * fields. Two instances can be paired through SetRelationshipData, after which cursor changes and
 * dB settings are also sent to the partner's chart. Cursor moves rewrite dataPosition, which
 * SelectRange returns only in SelectData mode when model data exists. The menu handlers find items
 * by position, so they depend on the layout InitPopMenu creates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Algorithm;
using Display;
using FenbeVel;
using ZalneBex;
using System.Drawing;

namespace PelviFen
{
    /// <summary>
    /// 模态分析和数据修匀中的频响函数画面
    /// </summary>
    public partial class FreqBaseControl : ViewControl.BaseControl
    {
        /// <summary>
        /// Signals from the latest AddLine call; null after AddLine(null) or CloseChat.
        /// </summary>
        private Signal[] sourceSignals;
        /// <summary>
        /// Block index and start/end sample indices of the selected range. GetAddLineInfo fills it
        /// only while it still equals its default, and each cursor event overwrites the start and
        /// end.
        /// </summary>
        private DataPosition dataPosition;
        /// <summary>
        /// Y scale mode: 0 linear, 1 logarithmic, 2 dB. InitLine also uses it as the index of the
        /// matching item in the coordinate submenu.
        /// </summary>
        private int yCoordType = 0;
        /// <summary>
        /// Component drawn on the Y axis; InitLine sends it to the chart unless the control is in
        /// ShowPhase mode.
        /// </summary>
        private SIGNAL_CAL_TYPE yCalType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE;
        private ModeChat modeChat;
        /// <summary>
        /// Partner control that receives this control's cursor and dB changes; it is set only
        /// through SetRelationshipData.
        /// </summary>
        private FreqBaseControl relationControl;
        /// <summary>
        /// Serialises AddLine so two calls cannot interleave their reset and line sending.
        /// </summary>
        private object locker = new object();
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Query object reused by GetCursor, which sets its operation id before every query.
        /// </summary>
        private QueryCommand qCmd = new QueryCommand((int)CHAT_RESPONSE.getSelectPeaklFreqInfo);
        public bool ShowAllData { get; set; }
        public bool IsShowDoubleCursor { get; set; } = false;
        /// <summary>
        /// Reference value for the dB scale, entered in a dialog; set to NaN when dB is switched
        /// off and 0 until then.
        /// </summary>
        private double DBValue { get; set; }
        /// <summary>
        /// Number of points on screen. It is set only for harmonic signals and is the end index
        /// used when the cursor is not a double cursor.
        /// </summary>
        private int screenDataCount = 0;
        /// <summary>
        /// Cursor captured at the start of AddLine, so InitLine and SetCursorType can put it back
        /// after the chart is reset.
        /// </summary>
        private CURSOR currentCursor = null;
        public ControlPurpose ControlPur { get; set; }
        public Action CursorPosChangedEnd { get; set; }
        /// <summary>
        /// Passes straight through to the chart's callback; assigning the same delegate again
        /// changes nothing.
        /// </summary>
        public Action OrderCountChanged
        {
            get { return this.modeChat.OrderCountChanged; }
            set
            {
                if (this.modeChat.OrderCountChanged != value)
                {
                    this.modeChat.OrderCountChanged = value;
                }
            }
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        public FreqBaseControl()
            : base()
        {
            // ShowAllData is set before InitBaseControl. InitBaseControl reads this.Handle, which
            // creates the window handle during construction.
            InitializeComponent();
            this.ShowAllData = true;
            this.InitBaseControl();
        }
        public int MaxOrder
        {
            get { return modeChat.MaxOrder; }
            set
            {
                modeChat.MaxOrder = value;
            }
        }
        /// <summary>
        /// 增加线条
        /// </summary>
        /// <param name="SourceSignals"></param>
        public void AddLine(Signal[] SourceSignals)
        {
            // The whole replace-and-draw sequence runs under the lock.
            lock (this.locker)
            {
                this.sourceSignals = SourceSignals;
                // A null array clears the chart's lines and returns without reset or repaint;
                // sourceSignals is left null.
                if (SourceSignals == null)
                {
                    ViewControl.ExtFun.SendCmd(this.m_Chat, (int)CHAT_CMD.CHAT_REMOVE_DRAW_LINE, null, null);
                    return;
                }
                // Read the cursor before Reset, so its position survives the reload.
                this.currentCursor = this.GetCursor();
                this.modeChat.Reset();
                this.DisposeBitmap();
                // Holds the result for the last signal that produced line info, so only that
                // signal decides the Hz unit.
                bool IsBlockSerial = false;
                List<AddLineInfo> addLineInfoList = new List<AddLineInfo>();
                foreach (Signal singal in this.sourceSignals)
                {
                    AddLineInfo lInfo;
                    // The bool result is ignored; a null lineInfo alone marks a signal as skipped.
                    this.GetAddLineInfo(singal, out lInfo);
                    if (lInfo != null)
                    {
                        IsBlockSerial = singal.IsBlcokSerial();
                        addLineInfoList.Add(lInfo);
                    }
                }
                ViewControl.ExtFun.SendCmd(this.m_Chat, (int)CHAT_CMD.CHAT_ADD_LINE, addLineInfoList, null);
                if (IsBlockSerial)
                {
                    ViewControl.ExtFun.SendCmd(this.m_Chat, (int)CHAT_OPTION.CHAT_OPTION_X_COORD_UNIT, "Hz", null);
                }
                // With an empty array no line is initialised. A paired control then clears the
                // chart's X data instead.
                if (this.sourceSignals != null && this.sourceSignals.Length > 0)
                {
                    this.InitLine();
                    if (this.relationControl != null)
                    {
                        // Peak info is refreshed here only for paired controls.
                        this.modeChat.GetPeakInfo(null, null);
                    }
                }
                else if (this.relationControl != null)
                {
                    this.modeChat.XData = null;
                }
                this.Invalidate();
            }
        }
        /// <summary>
        /// 添加菜单
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="handler"></param>
        public ToolStripMenuItem AddMenu(string displayName, EventHandler handler, bool isAddDefaultDeal = true, string tag = "")
        {
            // The menu is created on first use and attached as the control's context menu.
            if (this.m_ViewPopMenu == null)
            {
                this.m_ViewPopMenu = new ContextMenuStrip();
                this.ContextMenuStrip = this.m_ViewPopMenu;
            }
            ToolStripMenuItem Item = ControlHelper.BuildMenuItem(displayName, handler);
            Item.Tag = tag;
            if (isAddDefaultDeal)
            {
                // Default handling applies SetSelectPoint first to every other checked top-level
                // item, then to the clicked item.
                Item.Click += (object s, EventArgs e) =>
                {
                    ToolStripMenuItem CurItem = s as ToolStripMenuItem;
                    foreach (ToolStripMenuItem item in this.m_ViewPopMenu.Items)
                    {
                        if (item != CurItem && item.Checked)
                        {
                            ControlHelper.SetSelectPoint(item);
                        }
                    }
                    ControlHelper.SetSelectPoint(CurItem);
                };
            }
            this.m_ViewPopMenu.Items.Add(Item);
            return Item;
        }
        /// <summary>
        /// 移除菜单
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="handler"></param>
        public void RemoveMenuItem(string displayName, EventHandler handler)
        {
            ControlHelper.RemoveMenuItem(this.m_ViewPopMenu, displayName, handler);
        }
        /// <summary>
        /// 清除菜单
        /// </summary>
        public void ClearMenuItem()
        {
            if (this.m_ViewPopMenu != null)
            {
                this.m_ViewPopMenu.Items.Clear();
            }
        }
        /// <summary>
        /// 关闭图谱
        /// </summary>
        public override void CloseChat()
        {
            // After the base chart is closed, the query parameters and all references to chart,
            // signals, cursor and partner are dropped.
            base.CloseChat();
            if (this.qCmd != null)
            {
                this.qCmd.m_lParam = null;
                this.qCmd.m_wParam = null;
            }
            this.qCmd = null;
            this.modeChat = null;
            this.sourceSignals = null;
            this.currentCursor = null;
            this.relationControl = null;
        }
        /// <summary>
        /// 设置统一参数
        /// </summary>
        /// <param name="param"></param>
        public void SetStyleParamter(StyleParamter param)
        {
            // Does nothing when no chart was created.
            if (this.m_Chat != null)
            {
                this.m_Chat.SetStyleParam(param);
                this.m_Chat.ReSetStyleParam();
            }
        }
        public DataPosition ChatDataPosition { get { return this.dataPosition; } }
        public void SetRelationshipData(FreqBaseControl baseControl)
        {
            // The link goes one way only; each side of a pair must be linked separately.
            this.relationControl = baseControl;
        }
        public void SetSumData(double[] data)
        {
            // Stored on the chart, which uses the X data set by SetModeChatXData.
            this.modeChat.SumData = data;
        }
        public void SetMIFData(double[] data)
        {
            this.modeChat.MIFData = data;
        }
        public void SetCMIFData(double[] data)
        {
            this.modeChat.CMIFData = data;
        }
        /// <summary>
        /// 窗口变化
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Exceptions from resizing the chart are written to debug output and swallowed.
            try
            {
                base.OnSizeChanged(e);
                if (this.m_Chat != null)
                {
                    (this.m_Chat as ModeChat).Resize();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }
        /// <summary>
        /// 初始化图谱
        /// </summary>
        private void InitBaseControl()
        {
            // The chart is created on this control's window handle and client area. If creation
            // returns null, no cursor handler is attached and the menu and data methods have no
            // chart to use.
            this.modeChat = ModeChat.CreateCommonChat(this.Handle, this.ClientRectangle);
            if (this.modeChat != null)
            {
                ControlHelper.CreateChat(this, this.modeChat);
                this.modeChat.EventCursorPosChanged += EventCursorPosChanged;
            }
        }
        /// <summary>
        /// 数据光标改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventCursorPosChanged(object sender, CursorPosChangedArgs e)
        {
            // Nothing changes, including the callback, when the cursor query fails.
            CURSOR cursor = this.GetCursor();
            if (cursor != null)
            {
                if (cursor != null && cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_DOUBLE)
                {
                    // Positions are ordered so start never exceeds end; cursors at 120 and 40 give
                    // the range 40 to 120.
                    this.dataPosition.StartIndex = Math.Min(cursor.GetCursorPos(0), cursor.GetCursorPos(1));
                    this.dataPosition.EndIndex = Math.Max(cursor.GetCursorPos(0), cursor.GetCursorPos(1));
                    if (this.relationControl != null)
                    {
                        // The partner's chart gets the same cursor.
                        ViewControl.ExtFun.SendCmd(this.relationControl.GetChat(), (int)CHAT_CMD.CHAT_SET_CURSOR_POS, cursor, null);
                    }
                }
                else
                {
                    // Any other cursor type selects the whole screen, 0 to screenDataCount, and
                    // sends cursor type 0 to the partner's chart.
                    this.dataPosition.StartIndex = 0;
                    this.dataPosition.EndIndex = this.screenDataCount;
                    if (this.relationControl != null)
                    {
                        ViewControl.ExtFun.SendCmd(this.relationControl.GetChat(), (int)CHAT_CMD.CHAT_SET_CURSOR_TYPE, 0, null);
                    }
                }
                // Runs after dataPosition has been updated, so handlers read the new range.
                if (this.CursorPosChangedEnd != null)
                {
                    this.CursorPosChangedEnd();
                }
            }
        }
        /// <summary>
        /// 得到光标值
        /// </summary>
        /// <returns></returns>
        private CURSOR GetCursor()
        {
            CURSOR cur = null;
            // The shared query object is reused, so its operation id is reset before each query.
            this.qCmd.m_OperateID = (int)CHAT_OPTION.CHAT_OPTION_GET_CURSOR_POS;
            if (this.m_Chat.Query(this.qCmd))
            {
                // Null when the returned parameter is not a CURSOR.
                cur = this.qCmd.m_wParam as CURSOR;
            }
            return cur;
        }
        /// <summary>
        /// 选择范围值
        /// </summary>
        public DataPosition SelectRange
        {
            get
            {
                // Outside SelectData mode, or without modal data and signals, callers get an empty
                // default position.
                if (this.ControlPur != ControlPurpose.SelectData || !this.ValidationDataInfo()) { return default(DataPosition); }
                return this.dataPosition;
            }
        }
        /// <summary>
        /// 验证数据信息是否完整
        /// </summary>
        /// <returns></returns>
        private bool ValidationDataInfo()
        {
            ModelGlobalParam modelParam = ModelService.ST.ModelParam;
            IModalData modalData = ModelService.ST.ModalData;
            if (modalData == null) { return false; }
            // The selected modal data depends on the force type in the global model parameters.
            ModalData coModalData = modalData.GetCurSelModalData(modelParam.MeasureForceType);
            return coModalData != null && coModalData.Data.Signals != null && coModalData.Data.Signals.Count > 0;
        }
        /// <summary>
        /// 得到线条条件
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="lineinfo"></param>
        /// <returns></returns>
        private bool GetAddLineInfo(Signal signal, out AddLineInfo lineinfo)
        {
            // lineinfo is null whenever the method returns false.
            lineinfo = null;
            if (signal == null) { return false; }
            LineAgent agent = new LineAgent();
            if (this.m_Query != null)
            {
                // Read-count and freeze state are copied only when a query object exists.
                agent.m_nGetSerialDataFromFileCount = this.m_Query.GetShowSerialReadRealDataMaxCount();
                agent.m_bFreeze = this.m_Query.IsFreeze();
            }
            if (this.m_IsAnalysis)
            {
                double start = 0;
                double end;
                int blockIndex;
                if (signal.GetDataType() == 0)
                {
                    // For time data (type 0) the block is the instant count and the end time is
                    // (total + 1) / sample rate. For example, 1023 points at 1024 Hz end at 1.0 s.
                    blockIndex = signal.GetInstantCount();
                    end = (signal.GetTotalDataCount() + 1) / signal.GetSampleFreq();
                }
                else
                {
                    // Any other data type uses block 1 and a fixed 10-second end.
                    blockIndex = 1;
                    end = start + 10;
                }
                // Converts to a zero-based index: an instant count of 3 gives block 2, and 0 stays
                // 0.
                if (blockIndex > 0) { blockIndex--; }
                // Only the first analysis line sets the range; later AddLine calls keep the range
                // set by the cursor. With start 0, end 1.0 s and 1024 Hz, the range is 0 to 1024.
                if (this.dataPosition == default(DataPosition))
                {
                    this.dataPosition.BlockIndex = blockIndex;
                    this.dataPosition.StartIndex = (long)(start * signal.GetSampleFreq());
                    this.dataPosition.EndIndex = (long)(end * signal.GetSampleFreq());
                }
                if (this.ShowAllData)
                {
                    agent.setPositionInfo(this.m_IsAnalysis, blockIndex, start, end, start);
                }
                else
                {
                    // Without ShowAllData the view starts at block 0 and spans the signal's
                    // maximum screen size converted to seconds.
                    agent.setPositionInfo(this.m_IsAnalysis, 0, 0, signal.GetMaxScreenSize() / signal.GetSampleFreq(), start);
                }
            }
            // Real-time signals use the fixed online key; other signals use the active run's
            // serial number from the project.
            agent.m_strYRunSerialNumber = signal.IsRealTime() ? "OnLineRunSerialNumber" : (ModelService.ST.ModalData as ModalDataService).GetProject().GetActiveRunInfo().RunSerialNumber;
            agent.m_YSignal = signal;
            if (!agent.GetLineCondition(out lineinfo)) { return false; }
            if (signal.GetSignalType() == (int)DHSIGNAL_TYPE.ST_HARMONIC)
            {
                // For harmonic signals the screen point count is the analysis block size divided
                // by 2.56, plus one: 1024 gives 401. It is written into both the screen count and
                // the block maximum of the line.
                this.screenDataCount = (int)(signal.GetAnalysisBlockSize() / 2.56f) + 1;
                lineinfo.origin.m_Position.ScreenDataCount = screenDataCount;
                lineinfo.origin.m_Position.BlockMaxShowSize = screenDataCount;
            }
            return true;
        }
        /// <summary>
        /// 初始化曲线
        /// </summary>
        private void InitLine()
        {
            // Without a menu the else branch sets the cursor directly; with a menu, selection
            // modes replay the menu handlers.
            if (this.m_ViewPopMenu != null && this.m_ViewPopMenu.Items.Count > 0)
            {
                if (this.ControlPur == ControlPurpose.SelectData || this.ControlPur == ControlPurpose.ModeValidate)
                {
                    // Item 0 is unchecked and then its handler is run, so the cursor type is
                    // reapplied to both charts.
                    ToolStripMenuItem cursorType = this.m_ViewPopMenu.Items[0] as ToolStripMenuItem;
                    if (cursorType != null)
                    {
                        cursorType.Checked = false;
                        this.MenuItemClick_CursorChange(cursorType, null);
                    }
                    // The last top-level item is the coordinate submenu; the item at yCoordType is
                    // unchecked and its handler replayed to reapply the Y scale.
                    ToolStripMenuItem coordType = this.m_ViewPopMenu.Items[this.m_ViewPopMenu.Items.Count - 1] as ToolStripMenuItem;
                    if (coordType != null && coordType.DropDownItems.Count > 0)
                    {   //选中对应的菜单项
                        (coordType.DropDownItems[this.yCoordType] as ToolStripMenuItem).Checked = false;
                        if (this.yCoordType == 1)
                        {
                            this.LogCoord_Click(coordType.DropDownItems[this.yCoordType], null);
                        }
                        else if (this.yCoordType == 2)
                        {
                            // The null EventArgs makes DBCoord_Click skip the dialog and keep the
                            // stored DBValue.
                            this.DBCoord_Click(coordType.DropDownItems[this.yCoordType], null);
                        }
                        else
                        {
                            this.LineCoord_Click(coordType.DropDownItems[this.yCoordType], null);
                        }
                        //手动发送坐标改变消息
                        this.m_Chat.FireCursorPosChange();
                    }
                }
            }
            else
            {
                // The double cursor is used only when IsShowDoubleCursor is set; the saved cursor
                // is restored afterwards.
                ViewControl.ExtFun.SendCmd(this.m_Chat, (int)CHAT_OPTION.CHAT_OPTION_CURSOR_TYPE, (IsShowDoubleCursor ? CURSOR_TYPE.CURSOR_TYPE_DOUBLE : CURSOR_TYPE.CURSOR_TYPE_TIME), null);
                if (this.currentCursor != null)
                {
                    ViewControl.ExtFun.SendCmd(this.m_Chat, (int)CHAT_CMD.CHAT_SET_CURSOR_POS, this.currentCursor, null);
                }

            }
            // A phase view always draws phase, whatever yCalType holds.
            if (this.ControlPur == ControlPurpose.ShowPhase)
            {
                ViewControl.ExtFun.SendCmd(this.m_Chat, (int)CHAT_CMD.CHAT_SIGNAL_CAL_TYPE, (int)SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE, null);
            }
            else
            {
                ViewControl.ExtFun.SendCmd(this.m_Chat, (int)CHAT_CMD.CHAT_SIGNAL_CAL_TYPE, (int)this.yCalType, null);
            }
            ViewControl.ExtFun.SendCmd(this.m_Chat, (int)OTHER_DEFINE.CHAT_OTHER_OPTION_NEED_AUTO_SHOW_CURSOR_VALUE, true, null);
            ViewControl.ExtFun.SendCmd(this.m_Chat, (int)OTHER_DEFINE.CHAT_OTHER_OPTION_NEED_FLUSH_VIEW_BACKGROUND, false, null);
            ViewControl.ExtFun.SendCmd(this.m_Chat, (int)CHAT_CMD.CHAT_INIT_LINE, 16, null);
            ViewControl.ExtFun.SendCmd(this.m_Chat, (int)CHAT_OPTION.CHAT_OPTION_Y_COORD_TYPE, SCALE_TYPE.SCALE_TYPE_DEFAULT, null);
            ViewControl.ExtFun.SendCmd(this.m_Chat, (int)CHAT_OPTION.CHAT_OPTION_X_COORD_TYPE, SCALE_TYPE.SCALE_TYPE_DEFAULT, null);
        }
        /// <summary>
        /// 得到频率索引
        /// </summary>
        public int[] SelectFrqIndex
        {
            // Peak indices come from the chart's own peak info.
            get { return (this.m_Chat as ModeChat).PeakIndexInfo; }
        }
        public void SetShowMode(ControlPurpose controlPur)
        {
            this.ControlPur = controlPur;
            // The purpose is set on the chart too, before the menu is built.
            this.modeChat.ControlPur = controlPur;
            this.InitPopMenu();
            if (this.ControlPur == ControlPurpose.SelectData || this.ControlPur == ControlPurpose.ModeValidate)
            {
                // Item 3 is the magnitude entry, so selection modes start with magnitude shown.
                this.MagChat_Click(this.m_ViewPopMenu.Items[3], null);
            }
        }
        public void SetModeChatXData(double[] xData)
        {
            this.modeChat.XData = xData;
        }
        /// <summary>
        /// 显示数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemClick_ShowCursorValue(object sender, EventArgs e)
        {
            // The value display follows the item's check state after SetSelectPoint.
            ControlHelper.SetSelectPoint(sender as ToolStripMenuItem);
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            ControlHelper.SetChatParam(this.m_Chat, (int)CHAT_COMMON_OPTION.CHAT_OPTION_LINE_NEED_SHOW_CURRENT_VALUE, item.CheckState == CheckState.Checked);
        }
        /// <summary>
        /// 光标类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void MenuItemClick_CursorChange(object sender, EventArgs e)
        {
            ControlHelper.SetSelectPoint(sender as ToolStripMenuItem);
            ToolStripMenuItem cursorfreqItem = (ToolStripMenuItem)sender;
            // A checked item gives a double cursor; an unchecked one removes the cursor.
            CURSOR_TYPE cursorType = cursorfreqItem.CheckState != CheckState.Checked ? CURSOR_TYPE.CURSOR_TYPE_NONE : CURSOR_TYPE.CURSOR_TYPE_DOUBLE;
            if (this.m_ViewPopMenu != null)
            {
                // The same cursor type goes to this chart and, when paired, to the partner.
                this.SetCursorType(this, cursorType);
                if (this.relationControl != null)
                {
                    this.SetCursorType(this.relationControl, cursorType);
                }
                // Item 1 shows the cursor value; it is checked exactly when the cursor item is
                // not.
                ToolStripMenuItem showcursorValue = this.m_ViewPopMenu.Items[1] as ToolStripMenuItem;
                showcursorValue.Checked = !cursorfreqItem.Checked;
                this.MenuItemClick_ShowCursorValue(showcursorValue, null);
            }
        }
        /// <summary>
        /// 幅值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MagChat_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            ControlHelper.SetSelectPoint(item);
            // Magnitude, real and imaginary are adjacent items in that order. This handler
            // unchecks the two after it.
            int itemIndex = this.m_ViewPopMenu.Items.IndexOf(item);
            (this.m_ViewPopMenu.Items[++itemIndex] as ToolStripMenuItem).Checked = false;
            (this.m_ViewPopMenu.Items[++itemIndex] as ToolStripMenuItem).Checked = false;
            // The chart changes only when the clicked item ends up checked; unchecking keeps the
            // previous yCalType.
            if (item.Checked)
            {
                this.yCalType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE;
                ControlHelper.SetChatParam(this.m_Chat, (int)CHAT_CMD.CHAT_SIGNAL_CAL_TYPE, (int)this.yCalType);
                this.RefreshPeak();
            }
        }
        /// <summary>
        /// 实部
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RealChat_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            ControlHelper.SetSelectPoint(item);
            // Real sits between magnitude and imaginary, so the items before and after it are
            // unchecked.
            int itemIndex = this.m_ViewPopMenu.Items.IndexOf(item);
            (this.m_ViewPopMenu.Items[--itemIndex] as ToolStripMenuItem).Checked = false;
            (this.m_ViewPopMenu.Items[itemIndex + 2] as ToolStripMenuItem).Checked = false;
            if (item.Checked)
            {
                this.yCalType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_REAL;
                ControlHelper.SetChatParam(this.m_Chat, (int)CHAT_CMD.CHAT_SIGNAL_CAL_TYPE, (int)this.yCalType);
                this.RefreshPeak();
            }
        }
        /// <summary>
        /// 虚部
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VirChat_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            ControlHelper.SetSelectPoint(item);
            // Imaginary is last of the three, so the two items before it are unchecked.
            int itemIndex = this.m_ViewPopMenu.Items.IndexOf(item);
            (this.m_ViewPopMenu.Items[--itemIndex] as ToolStripMenuItem).Checked = false;
            (this.m_ViewPopMenu.Items[--itemIndex] as ToolStripMenuItem).Checked = false;
            if (item.Checked)
            {
                this.yCalType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_IMAGINARY;
                ControlHelper.SetChatParam(this.m_Chat, (int)CHAT_CMD.CHAT_SIGNAL_CAL_TYPE, (int)this.yCalType);
                this.RefreshPeak();
            }
        }
        /// <summary>
        /// 线性坐标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LineCoord_Click(object sender, EventArgs e)
        {
            // Acts only when CheckStatus reports the item checked; otherwise the scale stays as it
            // was.
            if (ControlHelper.CheckStatus(sender as ToolStripMenuItem))
            {
                this.yCoordType = 0;
                ViewControl.ExtFun.SendCmd(this.m_Chat, (int)CHAT_OPTION.CHAT_OPTION_Y_LOGARITHM, 0, null);
                this.RefreshPeak();
            }
        }
        /// <summary>
        /// 对数坐标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LogCoord_Click(object sender, EventArgs e)
        {
            // Checking selects logarithmic mode; unchecking returns to linear.
            if (ControlHelper.CheckStatus(sender as ToolStripMenuItem))
            {
                this.yCoordType = 1;
            }
            else
            {
                this.yCoordType = 0;
            }
            ViewControl.ExtFun.SendCmd(this.m_Chat, (int)CHAT_OPTION.CHAT_OPTION_Y_LOGARITHM, this.yCoordType, null);
            this.RefreshPeak();
        }
        /// <summary>
        /// 分贝坐标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DBCoord_Click(object sender, EventArgs e)
        {
            if (ControlHelper.CheckStatus(sender as ToolStripMenuItem))
            {
                // A null EventArgs marks a replay from InitLine, which skips the dialog and keeps
                // the stored DBValue.
                if (e != null)
                {
                    DoubleBox DB = new DoubleBox(new Point(-13, 10), "0", ObdeVio.MultiLanguage.GetText(4819));
                    DB.StartPosition = FormStartPosition.CenterParent;
                    DB.ShowDialog();
                    this.DBValue = DB.Value;
                    DB.Dispose();
                    DB = null;
                }
                this.yCoordType = 2;
            }
            else
            {
                // Turning dB off stores NaN as the reference and returns to linear mode.
                this.DBValue = double.NaN;
                this.yCoordType = 0;
            }
            ControlHelper.SetChatDB(this.m_Chat, this.yCoordType, this.DBValue);
            // The dB setting is also applied to the partner's chart when it exists.
            if (this.relationControl != null && this.relationControl.m_Chat != null)
            {
                ControlHelper.SetChatDB(this.relationControl.m_Chat, this.yCoordType, this.DBValue);
            }
            this.RefreshPeak();
        }
        /// <summary>
        /// 设置光标
        /// </summary>
        /// <param name="control"></param>
        /// <param name="cursorType"></param>
        private void SetCursorType(FreqBaseControl control, CURSOR_TYPE cursorType)
        {
            // The cursor type goes to the chart of the control passed in.
            ViewControl.ExtFun.SendCmd(control.GetChat(), (int)CHAT_CMD.CHAT_SET_CURSOR_TYPE, cursorType, null);
            if (this.currentCursor != null)
            {
                ViewControl.ExtFun.SendCmd(control.GetChat(), (int)CHAT_CMD.CHAT_SET_CURSOR_POS, this.currentCursor, null);
            }
            else if (!this.ShowAllData && currentCursor == null)
            {
                this.SetDefaultCursorPos(cursorType);
            }
            // Peaks are then refreshed on this control's chart.
            if (this.m_Chat != null)
            {
                (this.m_Chat as ModeChat).GetPeakInfo(null, null);
                this.Invalidate();
            }
        }
        /// <summary>
        /// 设置默认光标值
        /// </summary>
        /// <param name="cursorType"></param>
        private void SetDefaultCursorPos(CURSOR_TYPE cursorType)
        {
            CURSOR cursor = new CURSOR();
            cursor.ChangeCursorType(cursorType);
            // The cursor span comes from the global modal resource range; start 100 and end 612
            // give 512 points.
            int dataCount = (int)Math.Abs(ModelService.ST.ModalResourceData.DataPosition.EndIndex - ModelService.ST.ModalResourceData.DataPosition.StartIndex);
            cursor.SetDefaultCursorPos(0, dataCount,0,0);
            ViewControl.ExtFun.SendCmd(this.m_Chat, (int)CHAT_CMD.CHAT_SET_CURSOR_POS, cursor, null);
            this.RefreshPeak();
        }
        /// <summary>
        /// 刷新峰值
        /// </summary>
        private void RefreshPeak()
        {
            (this.m_Chat as ModeChat).GetPeakInfo(null, null);
            this.Invalidate();
        }

        /// <summary>
        /// 显示模式
        /// </summary>
        /// <param name="name"></param>
        public void SetYCalType(string name)
        {
            // The name is compared with four localised labels; any other name leaves yCalType
            // unchanged. The new value is sent to the chart at the next InitLine.
            if (name.Equals(ObdeVio.MultiLanguage.GetText(19944)))
            {
                this.yCalType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_REAL;
            }
            else if (name.Equals(ObdeVio.MultiLanguage.GetText(19945)))
            {
                this.yCalType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_IMAGINARY;
            }
            else if (name.Equals(ObdeVio.MultiLanguage.GetText(19946)))
            {
                this.yCalType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE;
            }
            else if (name.Equals(ObdeVio.MultiLanguage.GetText(19947)))
            {
                this.yCalType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE;
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // CloseChat runs only on explicit disposal and only when the component container
            // exists.
            if (disposing && (this.components != null))
            {
                this.CloseChat();
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化组件
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
