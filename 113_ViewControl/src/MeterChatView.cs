/*
 * Lays out one gauge dial (MeterChat) per signal in a grid inside a parent chart control and keeps
 * each dial's shown value in step with its signal. AddController builds each dial, copies the
 * view-wide settings onto it (unit display, alarm model, coordinate range, style and meter type),
 * subscribes to its signal's events and recomputes the grid through ReCalculate. In a live view, a
 * data-changed event only sets a refresh flag, which RefreshChat then consumes. In an analysis
 * view, anchor moves and the end of sampling call SetValueByPos, which reads the value at the
 * anchor position from file. Settings changed through SyncReceiveOperateID are pushed to every
 * dial, and SaveLayOut and LoadLayOut carry them, plus one entry per dial, through XML.
 */
using ObdeVio;

namespace ViewControl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;

    using Display;
    using Algorithm;
    /// <summary>
    /// 仪表盘控制类
    /// </summary>
    public class MeterChatView : Chat
    {
        /// <summary>
        /// 统计类型
        /// </summary>
        private int statType;

        /// <summary>
        /// 刷新时间
        /// </summary>
        private int statTL;

        /// <summary>
        /// 每个控件的宽
        /// </summary>
        private int width;
        /// <summary>
        /// 每个控件的高
        /// </summary>
        private int height;

        /// <summary>
        /// 控件多少列
        /// </summary>
        private int xSize;

        /// <summary>
        /// 控件多少行
        /// </summary>
        private int ySize;

        /// <summary>
        /// 每行最多可以放多少个
        /// </summary>
        private int vertical = 4;

        /// <summary>
        /// 仪表盘样式
        /// </summary>
        private int meterType = 3;

        /// <summary>
        /// 单位是否显示
        /// </summary>
        private bool isShowUnit = true;

        /// <summary>
        /// 采样间隔
        /// </summary>
        private double intervalTime = 0.1;
       
        /// <summary>
        /// 是否显示最大最小值
        /// </summary>
        private bool showMaxMin;

        /// <summary>
        /// 是否使用同一份坐标
        /// </summary>
        private bool showMaxMinArea = false;

        /// <summary>
        /// 绘图区域
        /// </summary>
        private List<Rectangle> rects = new List<Rectangle>();

        /// <summary>
        /// 控制模块集合
        /// </summary>
        private List<MeterChat> controllers = new List<MeterChat>();
        /// <summary>
        /// 对话框句柄
        /// </summary>
        private IntPtr wnd;

        /// <summary>
        /// 读取数据
        /// </summary>
        private Timer timer;

        /// <summary>
        /// 下边坐标值
        /// </summary>
        private double minCoordValue = -20000.0f;

        /// <summary>
        /// 上边坐标值
        /// </summary>
        private double maxCoordValue = 20000.0f;
        /// <summary>
        /// 锚点距离起点
        /// </summary>
        private double posAfter;

        /// <summary>
        /// 锚点索引
        /// </summary>
        private int instantindex;

        /// <summary>
        /// 文本是否有用
        /// </summary>
        private bool isForWord;

        /// <summary>
        /// 报警数据模本
        /// </summary>
        private AlarmModel AlarmModel{get;set;}

        /// <summary>
        /// Stores the window handle and the nominal size of one dial. Outside Word mode it also
        /// starts a 100 ms WinForms timer whose Tick calls RefreshPanel, so an instantaneous-mode
        /// view repaints about ten times a second. In Word mode timer stays null, and CloseChat
        /// checks for that.
        /// </summary>
        public MeterChatView(IntPtr hWnd, int width, int height, bool isForWord = false)
        {
            this.wnd = hWnd;
            this.width = width;
            this.height = height;
            this.isForWord = isForWord;
            // Serves as the template for alarm settings: AddController copies it into every new
            // dial, and the alarm commands update it together with the existing dials.
            this.AlarmModel = new AlarmModel();
            if (!isForWord)
            {
                timer = new System.Windows.Forms.Timer();
                // Starting value only; choosing a statistic type with a positive interval in
                // SyncReceiveOperateID replaces it with intervalTime × 1000.
                timer.Interval = 100;
                timer.Enabled = true;
                timer.Tick += new EventHandler(RefreshPanel);
                timer.Start();
            }
        }

        /// <summary>
        /// 设置单位选项
        /// </summary>
        /// <param name="value">是否显示单位</param>
        public void SetUnitShow(bool value)
        {
            // Stored as well as pushed to the existing dials, so that dials added later through
            // AddController pick up the same setting.
            isShowUnit = value;
            controllers.ForEach(F => F.IsShowUnit = value);
        }

        /// <summary>
        /// 计算行数和列数
        /// </summary>
        private void ResetRowAndColumn()
        {
            //绘图控件的矩形区域
            BaseControl baseChat = m_Parent as BaseControl;
            // Requires m_Parent to be a BaseControl. The as cast yields null for any other parent,
            // and this call then throws a NullReferenceException.
            Rectangle rect = baseChat.GetChartRect();

            //rect.Width绘图矩形的宽度
            //rect.Height 绘图矩形的长度
            int wndWidth = rect.Width;
            int wndHeight = rect.Height;
            int count = controllers.Count;

            // Rows come from ceiling division of the dial count by vertical. With vertical = 4, 9
            // dials give (8/4)+1 = 3 rows and 4 dials give 1 row. With no dials, integer division
            // truncates -1/4 to 0, so ySize is 1 while xSize becomes 0.
            ySize = ((count - 1) / vertical) + 1;
            // Columns are the dial count capped at vertical: 3 dials give 3 columns, 9 dials give
            // 4.
            if (count <= vertical)//列数
                xSize = count;
            else
                xSize = vertical;

            // Only shrinks a dial, never enlarges it, and only on screen. For example, width 300
            // with 4 columns in a 1000-pixel rect gives 1200 > 1000, so width becomes 1000/4 =
            // 250. With no dials, xSize is 0 and both products are 0, so nothing changes.
            if (!isForWord)
            {
                //保证控件的宽度不小于控件应有区域
                if (width * xSize > wndWidth)
                {
                    width = wndWidth / xSize;
                }
                if (height * ySize > wndHeight)
                {
                    height = wndHeight / ySize;
                }
            }
        }

        #region 重新计算各项仪表的摆放区域
        /// <summary>
        /// 计算区域
        /// </summary>
        private void ReCalculate()
        {
            //绘图控件
            BaseControl baseChat = m_Parent as BaseControl;
            // Row and column counts, and any shrinking, must happen before the minimum-size clamps
            // below; otherwise the clamps would be undone.
            ResetRowAndColumn();

            //保证每项区域不小于仪表显示区域
            if (width < baseChat.ControlMoveProcesser.MinWidth)
            {
                // This clamp runs after the shrink, so when the parent is too narrow for that many
                // columns, the grid can end up wider than the chart rect.
                width = baseChat.ControlMoveProcesser.MinWidth;
            }

            // The height minimum is the parent's minimum height less the title bar, because the
            // title takes part of the control's height.
            if (height < baseChat.ControlMoveProcesser.MinHeight - GetTitleHeight())
            {
                height = baseChat.ControlMoveProcesser.MinHeight - GetTitleHeight();
            }

            // Cells are rebuilt in row-major order. With 2 columns of 200×150, cell 0 is at (0,0),
            // cell 1 at (200,0) and cell 2 at (0,150). xSize × ySize is never smaller than the
            // dial count, so rects[i] exists for every dial.
            rects.Clear();
            for (int j = 0; j < ySize; j++)
            {
                for (int i = 0; i < xSize; i++)
                {
                    rects.Add(new Rectangle(width * i, height * j, width, height));
                }
            }
            // Dial i gets cell i, so the order of the controllers list sets where each dial is
            // placed.
            for (int i = 0; i < controllers.Count; i++)
            {
                controllers[i].ReCalculate(rects[i]);
            }
        }
        #endregion

        #region 添加和删除仪表控件
        /// <summary>
        /// 增加控制模块并添加观察指针到算法模块
        /// </summary>
        /// <param name="name">信号名</param>
        /// <param name="unit">单位</param>
        /// <param name="serialNumber">序列唯一标识</param>
        /// <param name="runSerialNumber">运行时序列标识</param>
        /// <param name="signalType">信号类型</param>
        /// <param name="maxCV">最大坐标值</param>
        /// <param name="minCV">最小坐标值</param>
        /// <param name="signal">信号</param>
        private MeterChat AddController(string name, string unit, string serialNumber,
            string runSerialNumber, int signalType, double maxCV, double minCV, Signal signal = null)
        {
            MeterChat meterChat = new MeterChat();
            meterChat.Signal = signal;
            meterChat.SignalType = signalType;
            meterChat.HWnd = this.wnd;
            meterChat.SignalName = name;
            meterChat.SignalUnit = unit;
            meterChat.IsShowUnit = isShowUnit;
            // Copies the thresholds, flags and brushes from the view's alarm template, so a new
            // dial matches those already shown.
            meterChat.AlarmModel.CopyData(this.AlarmModel);

            meterChat.SerialNumber = serialNumber;
            meterChat.RunSerialNumber = runSerialNumber;
            meterChat.IsShowMaxMinValue = showMaxMin;
            meterChat.MaxCV = maxCV;
            meterChat.MinCV = minCV;
            // Must follow the MaxCV/MinCV assignments, because when the shared range is off,
            // SetMaxMinCoordValue applies exactly those two values.
            SetMaxMinCoordValue(meterChat);
            meterChat.SetStyle(m_CurrentStyle);
            controllers.Add(meterChat);
            // Runs after the Add, so the current sweep angle reaches the new dial along with every
            // existing one.
            SetMeterType(meterType);
            // Word-mode dials subscribe to no events, and LoadLayOut creates them without a
            // signal.
            if (!isForWord)
            {
                RegisterSignal(signal);
            }
            // Relays out the grid for the new count, which may add a row or column and resize
            // every cell.
            ReCalculate();
            return meterChat;
        }

        /// <summary>
        /// 删除一个控制器，安全判断
        /// </summary>
        /// <param name="signal">信号</param>
        private void DeleteController(Signal signal)
        {
            // Unsubscribes before removal so that no later event from this signal reaches the view
            // for a dial that is gone.
            UnRegisterSignal(signal);
            // Matches by serial number. If no dial matches, Find returns null and
            // List.Remove(null) leaves the list unchanged, but the grid is still recomputed.
            MeterChat chat = controllers.Find(F => F.SerialNumber == signal.GetSerialNumber());
            controllers.Remove(chat);
            ReCalculate();
        }
        #endregion

        #region 控制器与业务线交互部分  事件注册、取消、回调函数
        /// <summary>
        /// 注册业务事件
        /// </summary>
        /// <param name="signal">注册信号</param>
        private void RegisterSignal(Signal signal)
        {
            // A null signal is skipped, which covers the signal-less dials created in Word mode.
            if (signal != null)
            {
                signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                signal.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>(UnitChanged);
                signal.CoordinateChanged += new EventHandler<SignalEventArgs>(CoordinateChanged);
                // Both deletion and closing of a signal go to SignalDeleted, so either one removes
                // the dial.
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalClosed += new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventStatusChanged += new EventHandler<SignalEventArgs>(SignalOff);
            }
        }

        /// <summary>
        /// 取消业务事件
        /// </summary>
        /// <param name="signal">取消信号</param>
        private void UnRegisterSignal(Signal signal)
        {
            if (signal != null)
            {
                // Removal works with fresh delegate instances because delegates compare equal when
                // they have the same target and method.
                signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                signal.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>(UnitChanged);
                signal.CoordinateChanged -= new EventHandler<SignalEventArgs>(CoordinateChanged);
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(SignalOff);
            }
        }

        /// <summary>
        /// 仪表盘坐标改变,重新设置仪表坐标
        /// </summary>
        private void CoordinateChanged(object sender, SignalEventArgs e)
        {
            // Refreshes the dial's own stored range from the signal, then applies it through
            // SetMaxMinCoordValue, which uses the shared range instead when that is enabled.
            MeterChat meterChat = controllers.Find(F => F.SerialNumber == e.datachangesignal.GetSerialNumber());
            meterChat.MaxCV = e.datachangesignal.GetMaxCoordValue();
            meterChat.MinCV = e.datachangesignal.GetMinCoordValue();
            SetMaxMinCoordValue(meterChat);
        }

        /// <summary>
        /// Chooses which range a dial shows. With showMaxMinArea on, every dial uses the view-wide
        /// range, which defaults to -20000..20000 whatever the signal's own range. With it off,
        /// each dial uses its own MaxCV/MinCV.
        /// </summary>
        private void SetMaxMinCoordValue(MeterChat chat)
        {
            if (showMaxMinArea)
            {
                chat.SetMaxCoordValue(maxCoordValue);
                chat.SetMinCoordValue(minCoordValue);
            }
            else
            {
                chat.SetMaxCoordValue(chat.MaxCV);
                chat.SetMinCoordValue(chat.MinCV);
            }
        }

        /// <summary>
        /// 单位改变?
        /// </summary>
        private void UnitChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // Block serial signals never match, so a unit change on one is ignored; the null check
            // then covers both that case and an unknown serial.
            MeterChat chat = controllers.Find(F => F.SerialNumber == e.datachangesignal.GetSerialNumber()
                && !e.datachangesignal.IsBlcokSerial());
            if (chat == null)
            {
                return;
            }
            chat.SignalUnit = e.datachangesignal.GetUnit();
        }

        /// <summary>
        /// 删除一个通道
        /// </summary>
        private void SignalDeleted(object sender, SignalEventArgs e)
        {
            // Goes through DeleteController, so unsubscribing, removal and relayout all happen.
            DeleteController(e.datachangesignal);
        }

        /// <summary>
        /// 信号关闭
        /// </summary>
        private void SignalOff(object sender, SignalEventArgs e)
        {
            // Acts only when the status event reports the signal as off.
            if (!e.datachangesignal.IsSignalStatusON())
            {
                // Passes the RunSerialNumber of the first dial in the list, together with the
                // signal and the window handle.
                ViewUtil.SetSignalOff(controllers[0].RunSerialNumber, e.datachangesignal, wnd);
            }
        }
        #endregion

        /// <summary>
        /// 整体绘制
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {
            // Clears with the panel colour first, because each dial draws only within the cell
            // ReCalculate gave it.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
            controllers.ForEach(F => F.Draw(graph));
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override bool Query(QueryCommand cmd)
        {
            // Answers are returned by filling cmd.m_wParam and m_lParam. Unknown IDs leave cmd
            // untouched, and the method returns true in every case.
            switch (cmd.m_OperateID)
            {
                case QueryCommand.OperateID.RequestAllSignalInfo:
                    List<SignalInfo> signalInfos = new List<SignalInfo>();
                    foreach (MeterChat chat in controllers)
                    {
                        // One SignalInfo per dial, tagged with the dial's run serial number so the
                        // caller can tell runs apart.
                        signalInfos.Add(new SignalInfo(chat.Signal) { RunSerialNumber = chat.RunSerialNumber });
                    }
                    cmd.m_wParam = signalInfos;
                    break;
                case QueryCommand.OperateID.RequestShowUnit:
                    cmd.m_wParam = isShowUnit;
                    break;
                case QueryCommand.OperateID.RequestMeterType:
                    cmd.m_wParam = meterType;
                    break;
                case QueryCommand.OperateID.RequestShowMaxMinValue:
                    cmd.m_wParam = showMaxMin;
                    break;
                case QueryCommand.OperateID.RequestMaxMinCoord:
                    cmd.m_wParam = showMaxMinArea;
                    // The array order is maximum first, then minimum, matching the order
                    // SaveLayOut writes them.
                    cmd.m_lParam = new double[] { maxCoordValue, minCoordValue };
                    break;
                case QueryCommand.OperateID.RequestRowAndCloumn:
                    // A 'C' char in m_wParam asks for the dials-per-row limit; anything else asks
                    // for the grid extent.
                    if (cmd.m_wParam != null && (char)cmd.m_wParam == 'C')
                    {
                        cmd.m_wParam = vertical;
                    }
                    else
                    {
                        // With no dials xSize is 0. The answer then falls back to one cell's size
                        // and a 1×1 count, so the caller never receives a zero extent.
                        if (xSize == 0)
                        {
                            cmd.m_wParam = new Rectangle(xSize, ySize, width, height);
                            cmd.m_lParam = new Point() { X = 1, Y = 1 };
                        }
                        else
                        {
                            // X and Y carry the column and row counts, while Width and Height
                            // carry the total pixel size. For example, 3 columns by 2 rows of
                            // 200×150 cells gives (3, 2, 600, 300).
                            cmd.m_wParam = new Rectangle(xSize, ySize, width * xSize, height * ySize);
                            cmd.m_lParam = new Point() { X = xSize, Y = ySize };
                        }
                    }
                    break;
                case QueryCommand.OperateID.ShowShortcutTab:
                    cmd.m_wParam = true;
                    break;
                case QueryCommand.OperateID.RequestStatType:
                    cmd.m_wParam = this.statType;
                    break;
                case QueryCommand.OperateID.RequestStatTL:
                    cmd.m_wParam = this.statTL;
                    cmd.m_lParam = this.intervalTime;
                    break;
                #region 报警
                // The alarm answers come in pairs. Each flag ID returns whether that limit is
                // enabled. Each boundary ID returns the threshold in m_wParam and the brush colour
                // as an ARGB int in m_lParam.
                case QueryCommand.OperateID.OverstepBoundaryParam1235:
                    cmd.m_wParam = this.AlarmModel.UpAlarm1;
                    break;
                case QueryCommand.OperateID.Boundary1312:
                    cmd.m_wParam = this.AlarmModel.UpValue1;
                    cmd.m_lParam = this.AlarmModel.BrushForUpValue1.Color.ToArgb();
                    break;
                case QueryCommand.OperateID.OverstepBoundaryParam1234:
                    cmd.m_wParam = this.AlarmModel.UpAlarm2;
                    break;
                case QueryCommand.OperateID.Boundary1311:
                    cmd.m_wParam = this.AlarmModel.UpValue2;
                    cmd.m_lParam = this.AlarmModel.BrushForUpValue2.Color.ToArgb();
                    break;
                case QueryCommand.OperateID.NormalParam1216:
                    // The normal range has no threshold of its own, so only its colour is
                    // meaningful and m_wParam is 0.
                    cmd.m_wParam = 0;
                    cmd.m_lParam = this.AlarmModel.BrushForNomalValue.Color.ToArgb();
                    break;
                case QueryCommand.OperateID.OverstepBoundaryParam1236:
                    cmd.m_wParam = this.AlarmModel.LowAlarm2;
                    break;
                case QueryCommand.OperateID.Boundary1313:
                    cmd.m_wParam = this.AlarmModel.LowValue2;
                    cmd.m_lParam = this.AlarmModel.BrushForLowValue2.Color.ToArgb();
                    break;

                case QueryCommand.OperateID.OverstepBoundaryParam1237:
                    cmd.m_wParam = this.AlarmModel.LowAlarm1;
                    break;
                case QueryCommand.OperateID.Boundary1314:
                    cmd.m_wParam = this.AlarmModel.LowValue1;
                    cmd.m_lParam = this.AlarmModel.BrushForLowValue1.Color.ToArgb();
                    break;
                #endregion
            }
            return true;
        }

        /// <summary>
        ///  返回控件标题高度
        /// </summary>
        private int GetTitleHeight()
        {
            // Without a parent there is no title, so callers subtract nothing from the height.
            if (m_Parent == null)
            {
                return 0;
            }
            return (m_Parent as BaseControl).GetTitleHeight();
        }

        /// <summary>
        /// 分析OperateID,进行多优先级的操作
        /// </summary>
        /// <param name="cmd">命令</param>
        public override bool ReceiveOperateID(Command cmd)
        {
            // Forwards the command to synchronised views before handling it, but only while
            // m_bSendSyncView is true. SyncReceiveOperateID clears the flag, and it is set again
            // once that call returns.
            if (EventSendSyncViewOperate != null && m_bSendSyncView)
            {
                EventSendSyncViewOperate(cmd, this);
            }
            switch (cmd.m_OperateID)
            {
                case Command.OperateID.AddSignal:
                    // Any other payload type is ignored without error.
                    if (cmd.m_wParam is Signal)
                    {
                        Signal signal = (Signal)cmd.m_wParam;
                        // m_lParam carries the run serial number as a string. The dial's
                        // coordinate range comes from the signal itself.
                        MeterChat chat = AddController(signal.GetName(), signal.GetUnit(),
                            signal.GetSerialNumber(), (string)cmd.m_lParam, signal.GetSignalType(),
                            signal.GetMaxCoordValue(), signal.GetMinCoordValue(), signal);
                        // Reads an initial value for the new dial; SetValue only does this in an
                        // analysis view.
                        SetValue(chat);
                    }
                    break;
                case Command.OperateID.RemoveSignal:
                    DeleteController((Signal)cmd.m_wParam);
                    break;
                case Command.OperateID.ResizeBound:
                    // Splits the new bounds evenly. For example, 900×400 with 3 columns and 2 rows
                    // gives 300×200 per cell, and ReCalculate may then shrink or clamp that
                    // further. The xSize > 0 guard avoids dividing by zero when there are no
                    // dials; ySize is at least 1 whenever it holds.
                    if (cmd.m_wParam is Rectangle && xSize > 0)
                    {
                        Rectangle rect = (Rectangle)cmd.m_wParam;
                        width = rect.Width / xSize;
                        height = rect.Height / ySize;
                        ReCalculate();
                    }
                    break;
                case Command.OperateID.ShowAllSignal:
                    // m_lParam holds the show/hide flag, and m_wParam maps each signal to its run
                    // serial number.
                    bool bshow = (bool)cmd.m_lParam;
                    Dictionary<Signal, string> signals = cmd.m_wParam as Dictionary<Signal, string>;
                    if (bshow)
                    {
                        // Except skips signals that already have a dial, so showing all signals
                        // twice adds no duplicates.
                        foreach (Signal signal in signals.Keys.Except(controllers.Select(t => t.Signal)))
                        {
                            MeterChat chat = AddController(signal.GetName(), signal.GetUnit(),
                                signal.GetSerialNumber(), signals[signal], signal.GetSignalType(),
                                signal.GetMaxCoordValue(), signal.GetMinCoordValue(), signal);
                            SetValue(chat);
                        }
                    }
                    else
                    {
                        // Signals without a dial just get unsubscribed and a relayout.
                        foreach (Signal signal in signals.Keys)
                        {
                            DeleteController(signal);
                        }
                    }
                    break;
            }
            // Applies the view-level part of the command afterwards. SyncReceiveOperateID handles
            // a different set of IDs, so most commands reach only one of the two switches.
            SyncReceiveOperateID(cmd);
            m_bSendSyncView = true;
            return true;
        }
        #region  刷新数据相关处理
        /// <summary>
        /// 设置仪表样式
        /// </summary>
        private void SetMeterType(int type)
        {
            // Maps style 1–4 to a sweep angle of 90, 180, 270 or 360 degrees; any other value
            // passes 0. The default style 3 gives 270.
            meterType = type;
            int graphType = 0;
            switch (meterType)
            {
                case 1:
                    graphType = 90;
                    break;
                case 2:
                    graphType = 180;
                    break;
                case 3:
                    graphType = 270;
                    break;
                case 4:
                    graphType = 360;
                    break;
            }
            controllers.ForEach(F => F.SetMeterType(graphType));
        }

        /// <summary>
        /// 根据锚点和模式设置所有数据
        /// </summary>
        private void SetValueByPos()
        {
            // Re-reads every dial's value at the current anchor, using posAfter and instantindex
            // as the last AnchorMove set them.
            controllers.ForEach(F => SetValue(F));
        }

        /// <summary>
        /// 设置单个数据
        /// </summary>
        private void SetValue(MeterChat chat)
        {
            // Dials are filled from the anchor only in an analysis view; live values come through
            // RefreshChat.
            if(!m_isAnalysisChat)
            {
                return;
            }
            float[] fData = null;
            float[] fXData = null;
            Signal signal = chat.Signal;
            // Turns the anchor's distance from the start into a sample index. For example,
            // posAfter 2.5 at a sample rate of 1000 gives 2500, and the cast drops any fraction.
            long nSampleLen = (long)(posAfter * signal.GetSampleFreq());
            //时间采样数据
            if (signal.IsTimeSerial())
            {
                // The anchor's index is passed as the first argument of each read.
                int nTimeVChannelIndex = instantindex;

                //瞬秒
                if (statType == (int)QueryCommand.KeySidUnsid.NotSelectOnly)
                {
                    if (m_isAnalysisChat)
                    {
                        // Reads one sample at the anchor position.
                        signal.ReadSerialDataFromFile(nTimeVChannelIndex, nSampleLen, 1, ref fData, ref fXData, false);
                    }
                    else
                    {
                        long bufferEndPos = signal.GetSerialBufferEndPos();
                        signal.ReadSerialDataFromBuffer(nTimeVChannelIndex,
                            bufferEndPos <= 0 ? 0 : bufferEndPos - 1, 1, ref fData, ref fXData, false);
                    }
                    //赋值
                    if (fData != null && fData.Length > 0)
                    {
                        // Only the first returned sample is shown; when the read returns nothing,
                        // the dial keeps its old value.
                        chat.SetValue(fData[0]);
                    }
                }
                else//统计
                {
                    //如果时间类型为模拟通道
                    if (signal.GetDataType() == (int)QueryCommand.SignalDataType.Analog)
                    {
                        // The statistic window length in samples: a 1000 Hz rate with a 0.1 s
                        // interval gives 100. The int cast truncates any fraction.
                        int nStatLen = (int)(signal.GetSampleFreq() * intervalTime);
                        long nRecLen = 0;
                        //读取文件或缓存
                        if (m_isAnalysisChat)
                        {
                            // The file read asks for one sample starting at the anchor. The count
                            // it returns bounds the data passed on.
                            nRecLen = signal.ReadSerialDataFromFile(nTimeVChannelIndex, nSampleLen, 1, ref fData, ref fXData, false);
                        }
                        else
                        {
                            nRecLen = signal.ReadSerialDataFromBuffer(nTimeVChannelIndex, nSampleLen, nStatLen, ref fData, ref fXData, false);
                        }
                        //测量完毕
                        if (nRecLen > 0)
                        {
                            // Passes the last valid index. In a statistic mode, the second
                            // SetValue overload uses it as the end of the range it summarises.
                            SetValue(chat, fData, (int)nRecLen - 1);
                        }
                    }
                }
            }
            else if (signal.IsStatSerial())
            {
                // Same index computation as nSampleLen above.
                long pointPos = (long)(posAfter * signal.GetSampleFreq());
                List<float[]> statDatas = null;
                // Reads up to 100000 statistic points starting at the anchor position; the
                // per-point detail lists are not needed and are dropped.
                signal.ReadStatDataFromFile(instantindex, pointPos, 100000, 
                    out fData, out fXData, out statDatas);
                statDatas = null;

                double value = 0;
                if (fData.Length != 0)
                {
                    bool isSetValue = false;
                    // Picks the first point whose x lies past the anchor, checking every point
                    // except the last. If none qualifies, it falls back to the first point. For
                    // example, with x = {0,1,2,3}, posAfter 1.5 selects index 2, while posAfter 5
                    // selects index 0.
                    for (int i = 0; i < fData.Length - 1; i++)
                    {
                        if (fXData[i] > posAfter)
                        {
                            value = fData[i];
                            isSetValue = true;
                            break;
                        }
                    }

                    if (!isSetValue)
                    {
                        value = fData[0];
                    }
                }

                // The value is applied only when points were returned; otherwise the dial keeps
                // its previous reading.
                if (fData != null && fData.Length > 0)
                {
                    chat.SetValue(value);
                }
            }
            fData = null;
            fXData = null;
        }

        /// <summary>
        /// 设置单个数据
        /// </summary>
        private void SetValue(MeterChat chat, float[] fData, int nIndex)
        {
            // In instantaneous mode the dial shows fData[nIndex]. Every other mode runs the
            // statistics over the array and takes one result from them.
            double value = 0;
            //不统计
            CalStatInfo calResult = new CalStatInfo();
            if (statType == (int)QueryCommand.KeySidUnsid.NotSelectOnly)
            {
                value = fData[nIndex];
            }
            else//统计
            {
                // The range starts at 0 and ends at nIndex, or at the array length when nIndex is
                // beyond it. For example, 100 samples with nIndex 99 passes 99.
                calResult.CalStat(0, nIndex < fData.Length ? nIndex : fData.Length, fData);
            }
            fData = null;
            // Average, maximum or minimum is chosen by statType. Instantaneous mode keeps the raw
            // sample. Any other statistic type leaves the value at 0.
            switch (statType)
            {
                case (int)QueryCommand.KeySidUnsid.Numerical:
                    value = calResult.m_fltValueAve;
                    break;
                case (int)QueryCommand.KeySidUnsid.Max:
                    value = calResult.m_fltValueMax;
                    break;
                case (int)QueryCommand.KeySidUnsid.Min:
                    value = calResult.m_fltValueMin;
                    break;
            }
            calResult = null;
            chat.SetValue(value);
        }

        /// <summary>
        /// 使用信号数据替换旧数据，收到数据了
        /// </summary>
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            Signal signal = args.datachangesignal;
            // Only marks the view as needing a refresh; the actual read waits until RefreshChat.
            // Block serial signals and signals without a dial are ignored.
            MeterChat chat = controllers.Find(F => F.SerialNumber == signal.GetSerialNumber() && !signal.IsBlcokSerial());
            if (chat == null)
            {
                return;
            }
            m_bRefresChat = true;
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public override void RefreshChat()
        {
            //冻结或不需要更新
            if (m_bFreeze || !m_bRefresChat)
            {
                return;
            }
            // For a time series, ViewUtil.ProcessData fills fData from the signal. It receives the
            // dial's LastPosition by reference, so the read position is kept separately for each
            // dial.
            foreach (MeterChat chat in controllers)
            {
                Signal signal = chat.Signal;
                if (signal.IsTimeSerial())
                {
                    float[] fData = new float[1];
                    bool bRefresh = ViewUtil.ProcessData(signal, statType, intervalTime, ref fData, ref chat.LastPosition);
                    if (bRefresh && fData != null && fData.Length > 0)
                    {
                        // Passes the last index. In instantaneous mode that shows the newest
                        // sample; in a statistic mode it summarises the whole array.
                        SetValue(chat, fData, fData.Length - 1);
                    }
                    fData = null;
                }
                else if (signal.IsStatSerial())
                {
                    // A statistic series shows the latest buffered statistic value directly.
                    chat.SetValue(signal.GetLastStatBufferValue());
                }
            }
            // Statistic modes repaint here because their timer is stopped. Instantaneous mode
            // leaves repainting to the timer's RefreshPanel.
            if (statType != (int)QueryCommand.KeySidUnsid.NotSelectOnly)
            {
                m_Parent.Invalidate();
            }
            // Cleared so that the next call does nothing until UpdateDataSource flags new data.
            m_bRefresChat = false;
        }

        /// <summary>
        /// 定时更新面板
        /// </summary>
        public void RefreshPanel(object sender, EventArgs e)
        {
            // Repaints only in instantaneous mode; statistic modes repaint from RefreshChat
            // instead.
            if (statType != (int)QueryCommand.KeySidUnsid.NotSelectOnly)
            {
                return;
            }
            m_Parent.Invalidate();
        }
        #endregion
        #region  完成序列化及反序列化相关工作
        /// <summary>
        /// 将当前绘图内容派生保存在xml页面中
        /// </summary>
        /// <param name="node"></param>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            if (controllers == null)
            {
                return;
            }
            // View-level settings go into one MiddleData element, then each dial gets a
            // LineController element. The element names must match those LoadLayOut reads.
            XmlElement middleData = node.OwnerDocument.CreateElement("MiddleData");
            // LoadLayOut recreates dials from the LineController elements, not from this count.
            ObdeVio.ExtFun.AddChild(middleData, "TotalLine", controllers.Count);
            ObdeVio.ExtFun.AddChild(middleData, "Vertical", vertical);
            ObdeVio.ExtFun.AddChild(middleData, "XSize", xSize);
            ObdeVio.ExtFun.AddChild(middleData, "YSize", ySize);
            ObdeVio.ExtFun.AddChild(middleData, "Cap", isShowUnit);
            ObdeVio.ExtFun.AddChild(middleData, "MeterType", meterType);
            ObdeVio.ExtFun.AddChild(middleData, "StatT", statType);
            ObdeVio.ExtFun.AddChild(middleData, "StatTL", statTL);
            ObdeVio.ExtFun.AddChild(middleData, "TL", intervalTime);
            ObdeVio.ExtFun.AddChild(middleData, "MaxCoordValue", maxCoordValue);
            ObdeVio.ExtFun.AddChild(middleData, "MinCoordValue", minCoordValue);
            ObdeVio.ExtFun.AddChild(middleData, "ShMM", showMaxMin);
            ObdeVio.ExtFun.AddChild(middleData, "ClrChartPanel", m_CurrentStyle.ClrChartPanel.ToArgb());
            ObdeVio.ExtFun.AddChild(middleData, "ClrCoord", m_CurrentStyle.ClrCoord.ToArgb());
            ObdeVio.ExtFun.AddChild(middleData, "PosAfter", posAfter);
            ObdeVio.ExtFun.AddChild(middleData, "ShowMaxMinArea", showMaxMinArea);
            // The alarm model writes its own children inside MiddleData, and LoadLayOut reads them
            // back from the same element.
            AlarmModel.SaveLayOut(middleData);
            node.AppendChild(middleData);
            for (int i = 0; i < controllers.Count; i++)
            {
                XmlElement lineController = node.OwnerDocument.CreateElement("LineController");
                XmlElement dataCondition = node.OwnerDocument.CreateElement("AxisDataCondition");
                XmlAttribute axisType = node.OwnerDocument.CreateAttribute("AxisType");
                axisType.Value = "Y";
                dataCondition.Attributes.Append(axisType);
                ObdeVio.ExtFun.AddChild(dataCondition, "SignalType", controllers[i].Signal.GetSignalType());
                // When replaceInfo asks for it and the dial belongs to the online run, the dial is
                // saved under its associated signal's serial number and replaceInfo's active run
                // serial number. Without an associated signal, it falls back to its own
                // identifiers.
                if (replaceInfo.NeedSaveAssicateSignalInfo && controllers[i].RunSerialNumber == "OnLineRunSerialNumber")
                {
                    if (controllers[i].Signal.AssicateSignal != null)
                    {
                        ObdeVio.ExtFun.AddChild(dataCondition, "SerialNumber", controllers[i].Signal.AssicateSignal.GetSerialNumber());
                        ObdeVio.ExtFun.AddChild(dataCondition, "RunSerialNumber", replaceInfo.ActiveRunSerialNumber);
                    }
                    else
                    {
                        ObdeVio.ExtFun.AddChild(dataCondition, "SerialNumber", controllers[i].Signal.GetSerialNumber());
                        ObdeVio.ExtFun.AddChild(dataCondition, "RunSerialNumber", controllers[i].RunSerialNumber);
                    }
                }
                else
                {
                    ObdeVio.ExtFun.AddChild(dataCondition, "SerialNumber", controllers[i].Signal.GetSerialNumber());
                    ObdeVio.ExtFun.AddChild(dataCondition, "RunSerialNumber", controllers[i].RunSerialNumber);
                }
                ObdeVio.ExtFun.AddChild(dataCondition, "SignalName", controllers[i].SignalName);
                ObdeVio.ExtFun.AddChild(dataCondition, "SignalUnit", controllers[i].SignalUnit);

                lineController.AppendChild(dataCondition);
                XmlElement chatData = node.OwnerDocument.CreateElement("LayOutData");
                // The current displayed value is saved so that Word mode can show it again without
                // any signal.
                ObdeVio.ExtFun.AddChild(chatData, "LineSourceDataY", controllers[i].GetValue());
                ObdeVio.ExtFun.AddChild(chatData, "MaxCV", controllers[i].MaxCV);
                ObdeVio.ExtFun.AddChild(chatData, "MinCV", controllers[i].MinCV);
                lineController.AppendChild(chatData);
                node.AppendChild(lineController);
            }
        }

        /// <summary>
        /// 加载主要参数部分的数据内容
        /// </summary>
        /// <param name="chatnode"></param>
        public override void LoadLayOut(XmlNode chatnode, IFindSignal findSignal = null, ISignalInfoQuery siQuery = null)
        {
            // On screen a signal lookup is required to rebuild dials. Word mode goes ahead without
            // one.
            if (!isForWord)
            {
                if (findSignal == null || controllers == null)
                {
                    return;
                }
            }
            double fValue = 0;
            double fMaxCV = 0;
            double fMinCV = 0;
            int signalType = -1;
            int colorValue = 0;
            string signalName = "";
            string signalUnit = "";
            string signalSerialNumber = "";
            string runSerialNumber = "";
            XmlNode tempChatNode = chatnode.SelectSingleNode("MiddleData");
            if (tempChatNode == null)
            {
                return;
            }
            // xSize and ySize are read back, but the ReCalculate inside each AddController call
            // recomputes them from the dial count.
            ObdeVio.ExtFun.GetValue(tempChatNode, "Vertical", ref vertical);
            ObdeVio.ExtFun.GetValue(tempChatNode, "XSize", ref xSize);
            ObdeVio.ExtFun.GetValue(tempChatNode, "YSize", ref ySize);
            ObdeVio.ExtFun.GetValue(tempChatNode, "Cap", ref isShowUnit);
            ObdeVio.ExtFun.GetValue(tempChatNode, "MeterType", ref meterType);
            ObdeVio.ExtFun.GetValue(tempChatNode, "StatT", ref statType);
            ObdeVio.ExtFun.GetValue(tempChatNode, "StatTL", ref statTL);
            ObdeVio.ExtFun.GetValue(tempChatNode, "TL", ref intervalTime);
            // One variable holds both colours in turn, and each is applied right after it is read.
            ObdeVio.ExtFun.GetValue(tempChatNode, "ClrChartPanel", ref colorValue);
            m_CurrentStyle.ClrChartPanel = Color.FromArgb(colorValue);
            ObdeVio.ExtFun.GetValue(tempChatNode, "ClrCoord", ref colorValue);
            m_CurrentStyle.ClrCoord = Color.FromArgb(colorValue);
            ObdeVio.ExtFun.GetValue(tempChatNode, "PosAfter", ref posAfter);
            ObdeVio.ExtFun.GetValue(tempChatNode, "MaxCoordValue", ref maxCoordValue);
            ObdeVio.ExtFun.GetValue(tempChatNode, "MinCoordValue", ref minCoordValue);
            ObdeVio.ExtFun.GetValue(tempChatNode, "ShMM", ref showMaxMin);
            ObdeVio.ExtFun.GetValue(tempChatNode, "ShowMaxMinArea", ref showMaxMinArea);
            // The view template is restored before any dial is added, so every AddController below
            // copies the loaded alarm settings.
            AlarmModel.LoadLayOut(tempChatNode);
            XmlNodeList controllerNodes = chatnode.SelectNodes("LineController");
            foreach (XmlNode controllerNode in controllerNodes)
            {
                XmlNode conditionNode = controllerNode.SelectSingleNode("AxisDataCondition");
                ObdeVio.ExtFun.GetValue(conditionNode, "SignalName", ref signalName);
                ObdeVio.ExtFun.GetValue(conditionNode, "SignalUnit", ref signalUnit);
                ObdeVio.ExtFun.GetValue(conditionNode, "SerialNumber", ref signalSerialNumber);
                ObdeVio.ExtFun.GetValue(conditionNode, "SignalType", ref signalType);
                ObdeVio.ExtFun.GetValue(conditionNode, "RunSerialNumber", ref runSerialNumber);
                XmlNode dataNode = controllerNode.SelectSingleNode("LayOutData");
                ObdeVio.ExtFun.GetValue(dataNode, "LineSourceDataY", ref fValue);
                ObdeVio.ExtFun.GetValue(dataNode, "MaxCV", ref fMaxCV);
                ObdeVio.ExtFun.GetValue(dataNode, "MinCV", ref fMinCV);
                // Word mode builds signal-less dials from the saved range and value alone.
                if (isForWord)
                {
                    xSize = ySize = 1;
                    AddController(signalName, signalUnit, signalSerialNumber, runSerialNumber, signalType, fMaxCV, fMinCV);
                    // The new dial is the last in the list, so the saved reading goes onto it.
                    controllers[controllers.Count - 1].SetValue(fValue);
                }
                else
                {
                    // On screen each entry is resolved to a live signal; entries that cannot be
                    // resolved are skipped. The range then comes from the signal, not from the
                    // saved MaxCV/MinCV.
                    Signal signal = findSignal.FindSignal(runSerialNumber, signalType, signalSerialNumber);
                    if (signal != null)
                    {
                        AddController(signalName, signalUnit, signalSerialNumber, runSerialNumber, signal.GetSignalType(),
                            signal.GetMaxCoordValue(), signal.GetMinCoordValue(), signal);
                        controllers[controllers.Count - 1].SetValue(fValue);
                    }
                }
            }
        }

        /// <summary>
        /// 保存文本时，编辑页面抠图样式
        /// </summary>
        /// <param name="strPath"></param>
        public override bool SaveWordData(string strPath)
        {
            // Writes nothing and reports false.
            return false;
        }

        /// <summary>
        /// 还原文本时，编辑页面抠图样式
        /// </summary>
        /// <param name="strPath"></param>
        public override bool LoadWordData(string strPath)
        {
            // Reads nothing and reports false.
            return false;
        }

        /// <summary>
        /// 删除一个类时关闭的工作
        /// </summary>
        public override void CloseChat()
        {
            // Stops pending refreshes, unsubscribes every dial's signal and detaches the timer.
            // The timer is null in Word mode, hence the check. The dial list itself is left as it
            // is.
            this.m_bRefresChat = false;
            controllers.ForEach(F => UnRegisterSignal(F.Signal));
            if (timer != null)
            {
                timer.Tick -= new EventHandler(RefreshPanel);
                timer.Stop();
            }
        }

        /// <summary>
        /// 按键按下
        /// </summary>
        public override bool KeyDown(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            // Key presses are not handled by this view.
            return false;
        }

        /// <summary>
        /// 按键抬起
        /// </summary>
        public override bool KeyUp(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 双击左键
        /// </summary>
        /// <param name="point">鼠标位置</param>
        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 绘图区域域鼠标左键按下
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            // Left presses report true, while every other mouse and key handler here reports
            // false.
            return true;
        }

        /// <summary>
        /// 放开左键
        /// </summary>
        /// <param name="point"></param>
        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 滚轮消息
        /// </summary>
        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 点击右键
        /// </summary>
        /// <param name="point"></param>
        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 放开右键
        /// </summary>
        /// <param name="point"></param>
        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 分析开始前的一些信息
        /// </summary>
        /// <param name="sampleinfo"></param>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // No preparation is needed before sampling.
            return true;
        }

        /// <summary>
        /// Once analysis ends, every dial is filled from the anchor position before the base
        /// handling runs.
        /// </summary>
        public override bool EndSample()
        {
            //分析完毕时
            SetValueByPos();
            return base.EndSample();
        }
        #endregion

        /// <summary>
        /// 处理信息
        /// </summary>
        /// <param name="cmd"></param>
        public override void SyncReceiveOperateID(Command cmd)
        {
            // Clears the sync flag; ReceiveOperateID sets it again after this returns. The parent
            // is repainted after every command, handled or not.
            m_bSendSyncView = false;
            switch (cmd.m_OperateID)
            {
                case Command.OperateID.SetLute:
                    // Sets dials per row from the payload's text form, then relays out the grid.
                    vertical = ObdeVio.ExtFun.ToInt(cmd.m_wParam.ToString());
                    ReCalculate();
                    if (wnd != IntPtr.Zero)
                    {
                        // Resizes the host window to fit the grid plus the title. For example, 3
                        // columns of 200 give 600 wide, and 2 rows of 150 plus a 30-pixel title
                        // give 330 high.
                        Control ctrl = Control.FromHandle(wnd);
                        ctrl.Width = width * xSize;
                        ctrl.Height = height * ySize + GetTitleHeight();
                    }
                    break;
                case Command.OperateID.SetUnitShow:
                    SetUnitShow((bool)cmd.m_wParam);
                    break;
                case Command.OperateID.SetMeterType:
                    SetMeterType((int)cmd.m_wParam);
                    break;
                case Command.OperateID.SetShowMaxMinValue:
                    if (cmd.m_wParam is bool)
                    {
                        SetMaxMinShow((bool)cmd.m_wParam);
                    }
                    break;
                case Command.OperateID.SetStatType:
                    // Acts only when both payload types match. Instantaneous mode runs the timer;
                    // statistic modes stop it and rely on RefreshChat to repaint.
                    if (cmd.m_wParam is int && cmd.m_lParam is double)
                    {
                        statType = (int)cmd.m_wParam;
                        if (statType == (int)QueryCommand.KeySidUnsid.NotSelectOnly)
                        {
                            timer.Start();
                        }
                        else
                        {
                            timer.Stop();
                        }
                        // double.MinValue means keep the current interval.
                        if((double)cmd.m_lParam!=double.MinValue)
                        {
                            intervalTime = (double)cmd.m_lParam;
                            if (intervalTime > 0)
                            {
                                // Converts seconds to milliseconds: 0.5 becomes 500. A
                                // non-positive interval is stored but leaves the timer interval as
                                // it was.
                                timer.Interval = (int)(intervalTime * 1000);   //定时刷新数据
                            }
                        }
                        //设置数据为当前点数据
                        SetValueByPos();
                    }
                    break;
                case Command.OperateID.SendOffLineDataPos:
                    if (cmd.m_wParam is int && cmd.m_lParam is int)
                    {
                        // The two ints are only type-checked; values are re-read from the stored
                        // anchor.
                        SetValueByPos();
                    }
                    break;
                case Command.OperateID.AnchorMove:
                    // Stores the anchor position and index that SetValue reads from, then
                    // refreshes every dial.
                    AnchorPointEventArgs anchorInfo = (AnchorPointEventArgs)cmd.m_wParam;
                    posAfter = anchorInfo.m_pos;
                    instantindex = anchorInfo.m_nIntantIndex;
                    anchorInfo = null;
                    SetValueByPos();
                    break;
                case Command.OperateID.SetStatTL:
                    statTL = (int)cmd.m_wParam;
                    break;
                case Command.OperateID.SetMaxMinCoordType:
                    // Only the flag changes. Existing dials keep their current range until
                    // SetMaxMinCoordValue runs again, through CoordinateChanged or a new dial.
                    showMaxMinArea = (bool)cmd.m_wParam;
                    break;
                case Command.OperateID.SetMaxMinCoord:
                    // A string payload sends each dial back to its own MaxCV. A double payload
                    // stores a shared maximum and applies it to every dial. The minimum is handled
                    // the same way from m_lParam.
                    if (cmd.m_wParam is string)
                    {
                        foreach (MeterChat chat in controllers)
                        {
                            chat.SetMaxCoordValue(chat.MaxCV);
                        }
                    }
                    else if (cmd.m_wParam is double)
                    {
                        SetMaxCoordValue((double)cmd.m_wParam);
                    }
                    if (cmd.m_lParam is string)
                    {
                        foreach (MeterChat chat in controllers)
                        {
                            chat.SetMinCoordValue(chat.MinCV);
                        }
                    }
                    else if (cmd.m_lParam is double)
                    {
                        SetMinCoordValue((double)cmd.m_lParam);
                    }
                    break;
                #region 报警相关
                // Flag commands update the template and every dial alike. Boundary commands build
                // one brush from the ARGB int in m_wParam and take the threshold from m_lParam;
                // that same brush instance is shared by the template and all dials.
                case Command.OperateID.OverstepBoundaryParam1235:
                    this.AlarmModel.UpAlarm1 = (bool)cmd.m_wParam;
                    controllers.ForEach(F => F.AlarmModel.UpAlarm1 = this.AlarmModel.UpAlarm1);
                    break;
                case Command.OperateID.Boundary1312:
                    int colorvalue = (int)cmd.m_wParam;
                    SolidBrush brush = new SolidBrush(Color.FromArgb(colorvalue));
                    this.AlarmModel.BrushForUpValue1 = brush;
                    controllers.ForEach(F => F.AlarmModel.BrushForUpValue1 = brush);
                    double value = (double)cmd.m_lParam;
                    this.AlarmModel.UpValue1 = value;
                    controllers.ForEach(F => F.AlarmModel.UpValue1 = value);
                    // Re-sets each dial's current value after the threshold change; ResetValue
                    // does this only in an analysis view.
                    ResetValue();
                    break;
                case Command.OperateID.OverstepBoundaryParam1234:
                    this.AlarmModel.UpAlarm2 = (bool)cmd.m_wParam;
                    controllers.ForEach(F => F.AlarmModel.UpAlarm2 = this.AlarmModel.UpAlarm2);
                    break;
                case Command.OperateID.Boundary1311:
                    int uppercolorvalue = (int)cmd.m_wParam;
                    SolidBrush upperbrush = new SolidBrush(Color.FromArgb(uppercolorvalue));
                    this.AlarmModel.BrushForUpValue2 = upperbrush;
                    controllers.ForEach(F => F.AlarmModel.BrushForUpValue2 = upperbrush);

                    double uppervalue = (double)cmd.m_lParam;
                    this.AlarmModel.UpValue2 = uppervalue;
                    controllers.ForEach(F => F.AlarmModel.UpValue2 = uppervalue);
                    ResetValue();
                    break;
                case Command.OperateID.NormalParam1216:
                    int normalcolorvalue = (int)cmd.m_wParam;
                    SolidBrush normalbrush = new SolidBrush(Color.FromArgb(normalcolorvalue));
                    this.AlarmModel.BrushForNomalValue = normalbrush;
                    controllers.ForEach(F => F.AlarmModel.BrushForNomalValue = normalbrush);
                    ResetValue();
                    break;
                case Command.OperateID.OverstepBoundaryParam1236:
                    this.AlarmModel.LowAlarm2 = (bool)cmd.m_wParam;
                    controllers.ForEach(F => F.AlarmModel.LowAlarm2 = this.AlarmModel.LowAlarm2);
                    break;
                case Command.OperateID.Boundary1313:
                    int lowercolorvalue = (int)cmd.m_wParam;
                    SolidBrush lowerbrush = new SolidBrush(Color.FromArgb(lowercolorvalue));
                    this.AlarmModel.BrushForLowValue2 = lowerbrush;
                    controllers.ForEach(F => F.AlarmModel.BrushForLowValue2 = lowerbrush);

                    double lowervalue = (double)cmd.m_lParam;
                    this.AlarmModel.LowValue2 = lowervalue;
                    controllers.ForEach(F => F.AlarmModel.LowValue2 = lowervalue);
                    ResetValue();
                    break;
                case Command.OperateID.OverstepBoundaryParam1237:
                    this.AlarmModel.LowAlarm1 = (bool)cmd.m_wParam;
                    controllers.ForEach(F => F.AlarmModel.LowAlarm1 = this.AlarmModel.LowAlarm1);
                    break;
                case Command.OperateID.Boundary1314:
                    int lastcolorvalue = (int)cmd.m_wParam;
                    SolidBrush lastbrush = new SolidBrush(Color.FromArgb(lastcolorvalue));
                    this.AlarmModel.BrushForLowValue1 = lastbrush;
                    controllers.ForEach(F => F.AlarmModel.BrushForLowValue1 = lastbrush);
                    double lastvalue = (double)cmd.m_lParam;
                    this.AlarmModel.LowValue1 = lastvalue;
                    controllers.ForEach(F => F.AlarmModel.LowValue1 = lastvalue);
                    ResetValue();
                    break;
                #endregion
            }
            m_Parent.Invalidate();
        }
        /// <summary>
        /// In an analysis view, feeds each dial its own current value again.
        /// </summary>
        private void ResetValue()
        {
            //如果是分析视图，重新计算值
            if (m_isAnalysisChat)
                controllers.ForEach(F => F.SetValue(F.GetValue()));
        }
        #region  更改最小最大坐标值
        /// <summary>
        /// 设置最大坐标值。该函数区别与setmaxcoord，setmaxcoord为设置后重绘仪表盘
        /// </summary>
        /// <param name="dValue">最大值</param>
        private void SetMaxCoordValue(double dValue)
        {
            // Stores the shared maximum and applies it to every dial without touching each dial's
            // MaxCV, so a later string payload can still restore the per-dial maxima.
            maxCoordValue = dValue;
            foreach (MeterChat meter in controllers)
            {
                meter.SetMaxCoordValue(dValue);
            }
        }

        /// <summary>
        /// 设置最小坐标值。该函数区别与setmincoord，setmincoord为设置后重绘仪表盘
        /// </summary>
        /// <param name="dValue">最小值</param>
        private void SetMinCoordValue(double dValue)
        {
            // Stores the shared minimum and applies it to every dial without touching each dial's
            // MinCV.
            minCoordValue = dValue;
            foreach (MeterChat meter in controllers)
            {
                meter.SetMinCoordValue(dValue);
            }
        }
        #endregion

        /// <summary>
        ///     控制是否显示最大最小值
        /// </summary>
        /// <param name="bValue">是否显示最大最小值</param> 
        private void SetMaxMinShow(bool bValue)
        {
            // Stored so that dials added later inherit the setting, and applied to the existing
            // dials now.
            showMaxMin = bValue;
            foreach (MeterChat meter in controllers)
            {
                meter.IsShowMaxMinValue = bValue;
            }
        }

        /// <summary>
        /// 样式改变
        /// </summary>
        public override void ReSetStyleParam()
        {
            // The base handling runs first; the current style is then pushed to every dial.
            base.ReSetStyleParam();
            controllers.ForEach(F => F.SetStyle(m_CurrentStyle));
        }
    }
}
