/*
 * Hosts a ModeChat frequency chart in a WinForms control and turns Signal objects into line
 * descriptions the chart draws. It also publishes the cursor-selected data range to the shared
 * ModelData.ST object for the modal calculation. AddLine builds one AddLineInfo per signal through
 * GetAddLineInfo and sends them to the chart, and InitLine then reapplies axis, cursor and
 * Y-representation state kept in fields such as yCoordType and yCalType. The context menu from
 * InitPopMenu drives those fields, and its handlers depend on fixed item positions. A partner
 * control set with SetRelationshipData receives this control's cursor type, cursor position and dB
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using Algorithm;
using Display;
using ViewControl;
using FenbeVel;
using ObdeVio;
using System.Drawing;
using ModalParam = ZalneBex.ModelParamFileInfo;
using ZalneBex;
using Project;
using ModalAnalysis.Views;
using ExtFun = ViewControl.ExtFun;

namespace ModalAnalysis
{
    public class FreqBaseControl : BaseControl
    {
        /// <summary>
        /// Backing field read by GetCalData for the tunnel list, the block size and the input and
        /// output test node counts.
        /// </summary>
        private DataFileInfo currentInfo = null;
        public DataFileInfo CurrentFileInfo 
        {
            get { return currentInfo; }
            set { currentInfo = value; }
        }

        /// <summary>
        /// When true, GetAddLineInfo positions the line over the full span it computes. When false
        /// it shows GetMaxScreenSize samples from time zero, and SetCursorType may place a default
        /// cursor. The constructor sets it to true.
        /// </summary>
        internal bool ShowAllData { get; set; }
        /// <summary>
        /// Read by InitLine only when the context menu has no items, to choose between a single and
        /// a double cursor.
        /// </summary>
        internal bool IsShowDoubleCursor { get; set; }
        private Signal[] sourceSignals = null;
        /// <summary>
        /// Block, start and end indexes of the selected range. The first GetAddLineInfo call seeds
        /// it, cursor moves update it, and GetCalData hands it to ModelData.ST.
        /// </summary>
        private DataPosition dataPosition = new DataPosition();
        /// <summary>
        /// Index into the representation submenu built by InitPopMenu: 0 linear, 1 logarithmic, 2
        /// dB, in the order of its three drop-down items. InitLine uses it to replay the choice
        /// after lines are replaced.
        /// </summary>
        private int yCoordType = 0;  //线性坐标
        /// <summary>
        /// Sent to the chart by InitLine unless the control shows phase. The magnitude, real and
        /// imaginary menu handlers change it.
        /// </summary>
        private SIGNAL_CAL_TYPE yCalType = SIGNAL_CAL_TYPE.SCT_CAL_2FFT;  //2倍FFT
        private ModeChat modeChat;
        /// <summary>
        /// Partner set by SetRelationshipData. Cursor type, cursor sync and dB settings from this
        /// control are forwarded to its chart.
        /// </summary>
        private FreqBaseControl relationControl = null;
        /// <summary>
        /// Number of points shown for an operating signal, computed in GetAddLineInfo. It is used
        /// as the end index when the cursor is not a double cursor.
        /// </summary>
        private int screenDataCount = 0;
        /// <summary>
        /// dB reference entered in the DoubleBox dialog. It becomes NaN when dB mode is turned off.
        /// </summary>
        private double DBValue { get; set; }
        /// <summary>
        /// Cursor captured at the start of AddLine before the chart is reset, so that InitLine and
        /// SetCursorType can put it back.
        /// </summary>
        private CURSOR currentCursor = null;
        private System.ComponentModel.IContainer components = null;
        internal ControlPurpose ControlPur { get; set; }
        /// <summary>
        /// ShowAllData is set before InitBaseControl creates the chart from this control's handle
        /// and client area.
        /// </summary>
        public FreqBaseControl()
        {
            InitializeComponent();

            ShowAllData = true;
            InitBaseControl();
        }

        /// <summary>
        /// Replaces the drawn lines with one per signal, under locker. Null input stores null and
        /// deletes the lines without touching cursor or menu state. Otherwise the current cursor is
        /// saved before the chart is reset, and signals whose line info cannot be built are
        /// skipped.
        /// </summary>
        internal void AddLine(Signal[] SourceSignals)
        {
            lock (locker)
            {
                this.sourceSignals = SourceSignals;
                if (SourceSignals == null)
                {
                    ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_DEL_MOVELLINE, null, null);
                    return;
                }

                this.currentCursor = this.GetCursor();

                this.modeChat.Reset();
                this.ControlBitmap = null;
                bool isBlockSerial = false;
                List<AddLineInfo> addLineInfo = new List<AddLineInfo>();
                foreach (Signal signal in sourceSignals)
                {
                    AddLineInfo ali;
                    GetAddLineInfo(signal, out ali);
                    if (ali != null)
                    {
                        // Overwritten for each accepted signal, so only the last one decides
                        // whether the X label becomes Hz.
                        isBlockSerial = signal.IsBlcokSerial();
                        addLineInfo.Add(ali);
                    }
                }
                ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_SUPPORT_MULTILINE, addLineInfo, null);
                if (isBlockSerial)
                {
                    ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_SET_XAXIS_LABEL, "Hz", null);
                }
                // An empty array still sends an empty line list but skips InitLine. With a partner
                // control, the peak X data is then cleared instead of recomputed.
                if (sourceSignals != null && sourceSignals.Length > 0)
                {
                    InitLine();
                    if (relationControl != null)
                    {
                        modeChat.GetPeakInfo();
                    }
                }
                else
                {
                    if (relationControl != null)
                    {
                        modeChat.XData = null;
                    }
                }
                Invalidate();
            }
        }

        /// <summary>
        /// 添加弹出菜单项
        /// </summary>
        public void AddMenu(string displayName, EventHandler handler, string tag = "")
        {
            // Creates and attaches the menu on first use. New items are appended, which changes
            // which item is last, and InitLine treats the last item as the representation submenu.
            if (m_ViewPopMenu == null)
            {
                m_ViewPopMenu = new System.Windows.Forms.ContextMenuStrip();
                this.ContextMenuStrip = m_ViewPopMenu;
            }
            ToolStripMenuItem item = ControlHelper.BuildMenuItem(displayName, handler);
            item.Tag = tag;
            m_ViewPopMenu.Items.Add(item);
        }

        /// <summary>
        /// 清空弹出菜单项
        /// </summary>
        public void ClearMenuItem()
        {
            if (m_ViewPopMenu != null)
            {
                m_ViewPopMenu.Items.Clear();
            }
        }
        public override void CloseChat()
        {
            // After the base chat closes, the shared query command's parameters are cleared so no
            // cursor stays referenced through it. GetCursor cannot be used afterwards because qCmd
            // is null.
            base.CloseChat();
            if (qCmd != null)
            {
                qCmd.m_lParam = null;
                qCmd.m_wParam = null;
            }
            qCmd = null;
            modeChat = null;
            currentInfo = null;
            sourceSignals = null;
            currentCursor = null;
            relationControl = null;
        }

        internal void SetStyleParamter(StyleParamter param)
        {
            if (m_Chat != null)
            {
                m_Chat.SetStyleParam(param);
            }
        }


        internal DataPosition ChatDataPosition
        {
            get { return this.dataPosition; }
        }

        object locker = new object();
        /// <summary>
        /// Reused for every chart query. GetCursor overwrites its operation ID before each call, so
        /// the ID given here holds only until the first query.
        /// </summary>
        QueryCommand qCmd = new QueryCommand((int)(STYLE_TYPE.CT_GET_GRAPH_AGENT));



        #region
        /// <summary>
        /// 获取显示数据
        /// </summary>
        public void GetCalData()
        {
            // Acts only for SelectData controls whose file has at least one tunnel. For the
            // PolyLSCF method it first raises the calculation-status event with false. It then
            // copies the selected range, the test node counts and the first tunnel's block size
            // into ModelData.ST.
            if (ControlPur != ControlPurpose.SelectData || this.CurrentFileInfo == null || this.CurrentFileInfo.Tunnels == null || this.CurrentFileInfo.Tunnels.Count == 0)
                return;
            if (ControlPur == ControlPurpose.SelectData && ModelData.ST.ModelST.SelectedRecognizeMethod.Method == ModalID.PolyLSCF)
            {
                ModelEvent.ST.FireCalStatusChangedEvent(false);
            }
            ModelData.ST.Dataposition = this.dataPosition;
            ModelData.ST.InputTestNodeCount = this.CurrentFileInfo.InputTestNodeCount;
            ModelData.ST.OutputTestNodeCount = this.CurrentFileInfo.OutputTestNodeCount;
            ModelData.ST.BlockSize = this.CurrentFileInfo.Tunnels[0].BlockSize;

        }
        #endregion
        /// <summary>
        /// 获取测点信息
        /// </summary>
        private bool GetAddLineInfo(Signal signal, out AddLineInfo lineinfo)
        {
            // Builds the chart's line description for one signal through a LineAgent. It returns
            // false with null info when the signal is null or GetLineCondition fails.
            lineinfo = null;
            if (signal == null)
            {
                return false;
            }

            LineAgent agent = new LineAgent();
            if (m_Query != null)
            {
                agent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                agent.m_bFreeze = m_Query.IsFreeze();
            }

            double startTime;
            double endTime;
            Int32 instanceNo;
            // In analysis mode, the instance and time area come from the preview pane instead of
            // the signal.
            if (this.m_IsAnalysis)
            {
                PreviewInfo info = this.m_DataPreView.GetTimeArea();
                instanceNo = info.InstantIndex;
                startTime = info.StartTime;
                endTime = info.EndTime;
                agent.setPositionInfo(this.m_IsAnalysis, instanceNo, startTime, endTime, this.m_DataPreView.GetYellowLinePos());

            }
            else
            {
                startTime = 0;
                // Block data uses the instant count and a span of (total + 1) / sample rate; for
                // example, 1023 samples at 512 Hz give an end time of 2.0 s. Other data uses the
                // total count when there is no file path, otherwise the block index at the
                // signal's end time, with a fixed 10 s span.
                if (signal.GetDataType() == EDataType.BLOCK_DATATYPE)
                {
                    instanceNo = signal.GetInstantCount();
                    endTime = (signal.GetTotalDataCount() + 1) / signal.GetSampleFreq();
                }
                else
                {
                    instanceNo = string.IsNullOrEmpty(signal.GetFilePath()) ? (int)signal.GetTotalDataCount() : signal.GetBlockDataIndex(0, (double)signal.GetTotalDataCount() / signal.GetSampleFreq());
                    endTime = startTime + 10;

                }
                // Turns the count into a zero-based index and leaves 0 unchanged.
                if (instanceNo > 0)
                {
                    instanceNo--;
                }
                // dataPosition is seeded only while it still equals its default; later values come
                // from cursor events. Indexes are time times sample rate, so 2.0 s at 512 Hz gives
                // an end index of 1024.
                if (this.dataPosition == default(DataPosition))
                {
                    this.dataPosition.BlockIndex = instanceNo;
                    this.dataPosition.StartIndex = (int)(startTime * signal.GetSampleFreq());
                    this.dataPosition.EndIndex = (int)(endTime * signal.GetSampleFreq());
                }
                if (ShowAllData)
                {
                    agent.setPositionInfo(this.m_IsAnalysis, instanceNo, startTime, endTime, startTime);
                }
                else
                {
                    agent.setPositionInfo(this.m_IsAnalysis, 0, 0, signal.GetMaxScreenSize() / signal.GetSampleFreq(), startTime);
                }

            }
            // Real-time signals use a fixed serial string. Otherwise the active run of the current
            // project supplies the serial number, so a project with an active run must exist at
            // this point.
            agent.m_strYRunSerialNumber = signal.IsRealTime() ? "OnLineRunSerialNumber" : MAGlobal.ST.CurProject.GetActiveRun().m_RunSerialNumber;
            agent.m_YSignal = signal;

            if (!agent.GetLineCondition(out lineinfo))
            {
                return false;
            }

            // Operating signals show block size / 2.56 + 1 points after truncation; for example,
            // 1024 gives 401. The value is also stored in screenDataCount for later cursor resets.
            if (signal.GetSignalType() == SIGNAL_TEST_TYPE.STT_OPERAT_SIGNAL)
            {
                screenDataCount = (int)(signal.GetAnalysisBlockSize() / 2.56f) + 1;
                lineinfo.origin.m_Position.ScreenDataCount = screenDataCount;
                lineinfo.origin.m_Position.BlockMaxShowSize = screenDataCount;
            }
            return true;
        }

        /// <summary>
        /// 初始化线
        /// </summary>
        private void InitLine()
        {
            // Axis and style setup is sent first and cursor and representation state after it. The
            // Y-axis coordinate command goes out twice: here with a scale type, and at the end
            // with the phase or yCalType value.
            ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_SET_XAXIS_AUTO_CALCULATE, true, null);        //设置坐标自动计算，基于副本
            ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_AUTO_DRAW_LINE, false, null);    //设置不自动画线
            ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_STYLE, (int)STYLE_TYPE.CT_GRAPH_STYLE8, null);       //设置样式
            ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_SET_XAXIS_COORD_TYPE, SCALE_TYPE.E_XSCALE_DATA, null);     //设置坐标类型
            ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_SET_YAXIS_COORD_TYPE, SCALE_TYPE.E_XSCALE_DATA, null);

            // For SelectData and ModeValidate, the user's cursor and coordinate choices are
            // replayed by unchecking the item and calling its handler. This assumes item 0 is the
            // cursor item and the last item is the representation submenu. The handlers get null
            // event args, so DBCoord_Click skips its dialog and keeps the stored DBValue.
            if (m_ViewPopMenu != null && m_ViewPopMenu.Items.Count > 0)
            {
                if (ControlPur == ControlPurpose.SelectData || ControlPur == ControlPurpose.ModeValidate)
                {
                    ToolStripMenuItem item = m_ViewPopMenu.Items[0] as ToolStripMenuItem;
                    if (item != null)
                    {
                        item.Checked = false;
                        MenuItemClick_CursorChange(item, null);
                    }
                    item = m_ViewPopMenu.Items[m_ViewPopMenu.Items.Count - 1] as ToolStripMenuItem;
                    if (item != null && item.DropDownItems.Count > 0)
                    {
                        (item.DropDownItems[yCoordType] as ToolStripMenuItem).Checked = false;
                        if (yCoordType == 1)
                        {
                            LogCoord_Click(item.DropDownItems[yCoordType], null);
                        }
                        else if (yCoordType == 2)
                        {
                            DBCoord_Click(item.DropDownItems[yCoordType], null);
                        }
                        else
                        {
                            LineCoord_Click(item.DropDownItems[yCoordType], null);
                        }
                        m_Chat.FireCursorPosChange();
                    }
                }
            }
            else
            {
                // With no menu items, IsShowDoubleCursor chooses the cursor type and the cursor
                // saved by AddLine is restored.
                ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_SWITCH_CURSOR_TYPE, IsShowDoubleCursor ? CURSOR_TYPE.CURSOR_TYPE_DOUBLE : CURSOR_TYPE.CURSOR_TYPE_SINGLE, null);
                if (currentCursor != null)
                {
                    ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_SET_CURSOR, currentCursor, null);
                }
            }

            if (ControlPur == ControlPurpose.ShowPhase)
            {
                ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_SET_YAXIS_COORD_TYPE, (int)SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE, null);
            }
            else
            {
                ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_SET_YAXIS_COORD_TYPE, (int)yCalType, null);
            }
        }

        #region
        /// <summary>选中坐标</summary>
        internal int[] SelectFrqIndex { get { return (this.m_Chat as ModeChat).PeakIndexInfo; } }

        /// <summary>设置显示模式</summary>
        internal void SetShowMode(ControlPurpose controlPur)
        {
            // The purpose must be set before InitPopMenu, which builds a different menu for each
            // purpose. Item 3 is the magnitude entry in the full menu, so SelectData and
            // ModeValidate start out showing magnitude.
            this.ControlPur = controlPur;
            this.modeChat.ControlPur = controlPur;
            this.InitPopMenu();
            if (ControlPur == ControlPurpose.SelectData || ControlPur == ControlPurpose.ModeValidate)
            {
                this.MagChat_Click(this.m_ViewPopMenu.Items[3], null);
            }
        }

        /// <summary>
        /// 设ModeChat的X数据
        /// </summary>
        internal void SetModeChatXData(double[] xData)
        {
            this.modeChat.XData = xData;
        }
        internal void SetRelationshipData(FreqBaseControl baseControl)
        {
            // Links only this control to the partner. Calling it on both controls makes the
            // mirroring go both ways.
            relationControl = baseControl;
        }

        internal void SetSumData(double[] data)
        {
            this.modeChat.SumData = data;
        }

        internal void SetMIFData(double[] data)
        {
            this.modeChat.MIFData = data;

        }

        internal void SetCMIFData(double[] data)
        {
            this.modeChat.CMIFData = data;
        }
        #endregion

        #region 菜单点击事件
        private void MenuItemClick_ShowCursorValue(object sender, EventArgs e)
        {
            // Sends the item's checked state to the chart as cursor-value visibility, read after
            // ControlHelper.SetSelectPoint has handled the item.
            ControlHelper.SetSelectPoint(sender as ToolStripMenuItem);
            ToolStripMenuItem menu_Item = (ToolStripMenuItem)sender;
            ControlHelper.SetChatParam<bool>(m_Chat, (int)MODULE_INVOKE.MV_SET_CURSOR_VALUE_SHOW_STATE, menu_Item.CheckState == CheckState.Checked);
        }
        private void MenuItemClick_CursorChange(object sender, EventArgs e)
        {
            // Checked means a double cursor and unchecked means none. The type goes to this chart
            // and to the partner's. The show-cursor-value item at index 1 is then set to the
            // inverse of this item's check, and its handler runs.
            ControlHelper.SetSelectPoint(sender as ToolStripMenuItem);
            ToolStripMenuItem menu_Item = (ToolStripMenuItem)sender;
            CURSOR_TYPE cursorTye = CURSOR_TYPE.CURSOR_TYPE_NONE;
            if (menu_Item.CheckState == CheckState.Checked)
            {
                cursorTye = CURSOR_TYPE.CURSOR_TYPE_DOUBLE;
            }
            if (m_ViewPopMenu != null)
            {
                this.SetCursorType(this, cursorTye);
                if (relationControl != null)
                {
                    this.SetCursorType(this.relationControl, cursorTye);
                }
                //显示光标值菜单项
                ToolStripMenuItem checkedItem = m_ViewPopMenu.Items[1] as ToolStripMenuItem;
                checkedItem.Checked = !menu_Item.Checked;
                MenuItemClick_ShowCursorValue(checkedItem, null);
            }
        }
        /// <summary>幅值</summary>
        private void MagChat_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            ControlHelper.SetSelectPoint(item);
            // Magnitude, real and imaginary sit at positions 3 to 5. This handler unchecks the
            // next two; RealChat_Click unchecks the ones before and after it, and VirChat_Click
            // the two before it.
            int index = this.m_ViewPopMenu.Items.IndexOf(item);
            (this.m_ViewPopMenu.Items[++index] as ToolStripMenuItem).Checked = false;
            (this.m_ViewPopMenu.Items[++index] as ToolStripMenuItem).Checked = false;
            // Only a checked item changes yCalType, so unchecking leaves the chart on its last
            // representation.
            if (item.Checked)
            {
                yCalType = SIGNAL_CAL_TYPE.SCT_CAL_2FFT;
                ControlHelper.SetChatParam<int>(m_Chat, (int)MODULE_INVOKE.MV_SET_YAXIS_COORD_TYPE, (int)yCalType);
            }
        }

        /// <summary>实部</summary>
        private void RealChat_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            ControlHelper.SetSelectPoint(item);
            // --index gives the previous item and ++index + 1 the next; for the real item at 4,
            // that is 3 and 5.
            int index = this.m_ViewPopMenu.Items.IndexOf(item);
            (this.m_ViewPopMenu.Items[--index] as ToolStripMenuItem).Checked = false;
            (this.m_ViewPopMenu.Items[++index + 1] as ToolStripMenuItem).Checked = false;
            if (item.Checked)
            {
                yCalType = SIGNAL_CAL_TYPE.SCT_CAL_REFFT;
                ControlHelper.SetChatParam<int>(m_Chat, (int)MODULE_INVOKE.MV_SET_YAXIS_COORD_TYPE, (int)yCalType);
            }
        }

        /// <summary>虚部</summary>
        private void VirChat_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            ControlHelper.SetSelectPoint(item);
            int index = this.m_ViewPopMenu.Items.IndexOf(item);
            (this.m_ViewPopMenu.Items[--index] as ToolStripMenuItem).Checked = false;
            (this.m_ViewPopMenu.Items[--index] as ToolStripMenuItem).Checked = false;
            if (item.Checked)
            {
                yCalType = SIGNAL_CAL_TYPE.SCT_CAL_IMFFT;
                ControlHelper.SetChatParam<int>(m_Chat, (int)MODULE_INVOKE.MV_SET_YAXIS_COORD_TYPE, (int)yCalType);
            }
        }

        /// <summary>线性坐标</summary>
        private void LineCoord_Click(object sender, EventArgs e)
        {
            // Only a checked result switches to linear. Unlike the log and dB handlers, nothing is
            // sent when the item ends up unchecked.
            if (ControlHelper.CheckStatus(sender as ToolStripMenuItem))
            {
                yCoordType = 0;
                ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_SET_LINEAR_COORD_TYPE, 0, null);
            }
        }

        /// <summary>对数坐标</summary>
        private void LogCoord_Click(object sender, EventArgs e)
        {
            // Unchecking falls back to linear (0). Either value is then sent as the linear
            // coordinate type.
            if (ControlHelper.CheckStatus(sender as ToolStripMenuItem))
            {
                yCoordType = 1;

            }
            else
            {
                yCoordType = 0;
            }
            ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_SET_LINEAR_COORD_TYPE, yCoordType, null);
        }

        /// <summary> dB坐标</summary>
        private void DBCoord_Click(object sender, EventArgs e)
        {
            if (ControlHelper.CheckStatus(sender as ToolStripMenuItem))
            {
                // A call with null event args, as InitLine makes, keeps the stored DBValue. A real
                // click opens the DoubleBox dialog for the reference, starting at 0.
                if (e != null)
                {
                    DoubleBox db = new DoubleBox(new System.Drawing.Point(-13, 10), "0", MultiLanguage.GetText((int)DHLanguageManager.TextId.dBReference));
                    db.StartPosition = FormStartPosition.CenterParent;
                    db.ShowDialog();
                    this.DBValue = db.Value;
                    db.Dispose();
                    db = null;
                }

                yCoordType = 2;
            }
            else
            {
                // Turning dB off sets the reference to NaN and returns to linear.
                DBValue = double.NaN;
                yCoordType = 0;
            }
            // The same mode and reference are also applied to the partner's chart.
            ControlHelper.SetChatDB(m_Chat, yCoordType, DBValue);
            if (relationControl != null && relationControl.m_Chat != null)
            {
                ControlHelper.SetChatDB(relationControl.m_Chat, yCoordType, DBValue);
            }
        }

        #endregion


        protected override void InitPopMenu()
        {
            // A menu is built only for SelectData, ModeValidate and ShowFunction; other purposes
            // keep the existing menu. The full layout is cursor, show cursor value, separator,
            // magnitude, real, imaginary, separator, representation. ShowFunction gets only the
            // representation item.
            if (this.ControlPur == ControlPurpose.SelectData
                || ControlPur == ControlPurpose.ModeValidate || ControlPur == ControlPurpose.ShowFunction)
            {
                m_ViewPopMenu = new System.Windows.Forms.ContextMenuStrip();
                ToolStripMenuItem toolStripMenuItem = ControlHelper.BuildMenuItem((int)DHLanguageManager.TextId.CP_ShowRepresentation, null);

                if (ControlPur != ControlPurpose.ShowFunction)
                {
                    m_ViewPopMenu.Items.Add(ControlHelper.BuildMenuItem((int)DHLanguageManager.TextId.CP_Cursor, MenuItemClick_CursorChange));
                    m_ViewPopMenu.Items.Add(ControlHelper.BuildMenuItem((int)DHLanguageManager.TextId.P3_ShowCursorValue, MenuItemClick_ShowCursorValue));
                    m_ViewPopMenu.Items.Add(new ToolStripSeparator());
                    m_ViewPopMenu.Items.Add(ControlHelper.BuildMenuItem((int)DHLanguageManager.TextId.IA_Magnitude, MagChat_Click));
                    m_ViewPopMenu.Items.Add(ControlHelper.BuildMenuItem((int)DHLanguageManager.TextId.IA_RealPart, RealChat_Click));
                    m_ViewPopMenu.Items.Add(ControlHelper.BuildMenuItem((int)DHLanguageManager.TextId.IA_ImaginaryPart, VirChat_Click));
                    m_ViewPopMenu.Items.Add(new ToolStripSeparator());
                }
                // The submenu order matches yCoordType values 0, 1 and 2.
                toolStripMenuItem.DropDownItems.Add(ControlHelper.BuildMenuItem((int)DHLanguageManager.TextId.P3_LinearAxis, LineCoord_Click));
                toolStripMenuItem.DropDownItems.Add(ControlHelper.BuildMenuItem((int)DHLanguageManager.TextId.P3_LogarithmicAxis, LogCoord_Click));
                toolStripMenuItem.DropDownItems.Add(ControlHelper.BuildMenuItem((int)DHLanguageManager.TextId.P3_DecibelsAxis, DBCoord_Click));
                m_ViewPopMenu.Items.Add(toolStripMenuItem);

                this.ContextMenuStrip = m_ViewPopMenu;

            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // After the base resize, the chart is resized to the new client area.
            base.OnSizeChanged(e);
            (m_Chat as ModeChat).Resize();
        }

        /// <summary>初始化BaseControl</summary>
        private void InitBaseControl()
        {
            // Reading Handle forces the window handle to be created, and the chart is built on it
            // with the current client rectangle. Cursor moves are then routed to
            // EventCursorPosChanged.
            modeChat = ModeChat.CreateCommonChat(this.Handle, this.ClientRectangle);
            if (modeChat != null)
            {
                ControlHelper.CreateChat(this, modeChat);
                modeChat.EventCursorPosChanged += EventCursorPosChanged;
            }
        }

        /// <summary>
        /// 光标位置改变
        /// </summary>
        private void EventCursorPosChanged(object sender, CursorPosChangedArgs e)
        {
            // With a double cursor, its two positions become the selected range and the partner
            // syncs to that cursor. Any other cursor type resets the range to 0 through
            // screenDataCount and switches the partner's cursor to type 0. The range is then
            // republished through GetCalData.
            CURSOR cursor = this.GetCursor();
            if (cursor == null)
            {
                return;
            }
            if (cursor != null && cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_DOUBLE)
            {
                dataPosition.StartIndex = cursor.GetCursorPos(0);
                dataPosition.EndIndex = cursor.GetCursorPos(1);

                if (relationControl != null)
                {
                    ExtFun.SendCmd(relationControl.GetChat(), (int)MODULE_INVOKE.MV_SYNC_CURSOR, cursor, null);
                }
            }
            else
            {
                this.dataPosition.StartIndex = 0;
                this.dataPosition.EndIndex = this.screenDataCount;
                if (relationControl != null)
                {
                    ExtFun.SendCmd(relationControl.GetChat(), (int)MODULE_INVOKE.MV_SWITCH_CURSOR_TYPE, 0, null);
                }

            }

            this.GetCalData();
        }

        //获取ModeChat光标的位置用
        private CURSOR GetCursor()
        {
            CURSOR cur = null;
            // The shared query command is retargeted to cursor retrieval. The chart returns the
            // cursor in m_wParam, and a failed query yields null.
            qCmd.m_OperateID = (int)(MODULE_INVOKE.MV_GET_CURSOR);
            if (this.m_Chat.Query(qCmd))
            {
                cur = qCmd.m_wParam as CURSOR;
            }
            return cur;
        }

        /// <summary>
        /// 设置光标类型
        /// </summary>
        private void SetCursorType(FreqBaseControl control, CURSOR_TYPE cursorType)
        {
            // If a cursor was saved, it is put on the target control's chart. Otherwise, with
            // ShowAllData off, a default cursor spanning the calculation range is placed on this
            // control's own chart. Peaks are then recomputed for this control's chart and it is
            // repainted.
            ExtFun.SendCmd(control.GetChat(), (int)MODULE_INVOKE.MV_SWITCH_CURSOR_TYPE, cursorType, null);

            if (currentCursor != null)
            {
                ExtFun.SendCmd(control.GetChat(), (int)MODULE_INVOKE.MV_SET_CURSOR, currentCursor, null);
            }
            else
            {
                if (!ShowAllData && currentCursor == null)
                {
                    SetDefaultCursorPos(cursorType);
                }
            }

            if (m_Chat != null)
            {
                (m_Chat as ModeChat).GetPeakInfo();
                Invalidate();
            }
        }

        private void SetDefaultCursorPos(CURSOR_TYPE cursorType)
        {
            CURSOR cur = new CURSOR();
            cur.ChangeCursorType(cursorType);
            // Width of the shared calculation range; for example, start 10 and end 410 give 400.
            // Abs keeps it positive if the indexes are reversed.
            Int32 dataSize = (int)Math.Abs(ModelData.ST.CalDataPosition.EndIndex - ModelData.ST.CalDataPosition.StartIndex);
            cur.SetDefaultCursorPos(0, dataSize, 0, 0);
            ExtFun.SendCmd(m_Chat, (int)MODULE_INVOKE.MV_SET_CURSOR, cur, null);
        }
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent always creates components, so a disposing call also closes the
            // chat through CloseChat before the base dispose.
            if (disposing && (components != null))
            {
                this.CloseChat();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
