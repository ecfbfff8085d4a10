/*
 * Shows each signal's latest or statistical value as a text cell in a grid, with one DigitalChat
 * per signal and up to m_nVertical cells per row. Signals enter through ReceiveOperateID or
 * LoadLayOut, which call AddController. After that, each signal's data events set a refresh flag
 * that RefreshChat consumes by pulling values through GetNewData and SetValue, reading recorded
 * files in analysis mode and live buffers otherwise. Display, statistic and alarm settings are
 * held once on the view, pushed to every cell by SyncReceiveOperateID, reported by Query and
 * persisted by SaveLayOut and LoadLayOut. CloseChat detaches the signal, hardware and timer
 * handlers the view attached.
 */
using System; 
using System.Collections.Generic;
using System.Linq;
using Display;
using System.Windows.Forms;
using System.Drawing;
using Algorithm;
using System.Xml;
using Common;
//数字波形窗口的实现类
namespace ViewControl
{
    /// <summary>
    /// A Chat subclass that draws no curves, only value cells. When isForWord is set, it builds
    /// cells from saved layout text without live signals or a timer.
    /// </summary>
    class DigitalChatView : Chat
    {
        /// <summary>
        /// Elapsed-time format used for NTP time channels: the milliseconds, then a further
        /// field with the nanoseconds within the millisecond.
        /// </summary>
        const string NtpTimeFormat = "yyyy-MM-dd HH:mm:ss.fff.";
        //统计时间长度
        int statTL;
        //窗口宽度
        int m_nWidth;
        /// <summary>
        /// Height of one cell in pixels, paired with m_nWidth. Both may be shrunk to fit the chart
        /// rectangle in ResetRowAndColumn and raised to the parent's minimum in ReCalculate.
        /// </summary>
        int m_nHeight;
        /// <summary>
        /// Columns actually used: the controller count, capped at m_nVertical.
        /// </summary>
        int m_nXSize;
        /// <summary>
        /// Rows used: the controller count divided by m_nVertical, rounded up, and never less than
        /// 1.
        /// </summary>
        int m_nYSize;
        /// <summary>
        /// Column limit per row. Sync command 1 changes it, and Query 2 reports it when asked with
        /// 'C'.
        /// </summary>
        int m_nVertical = 4;
        //统计方式
        int m_nStatType;
        /// <summary>
        /// 0 shows numbers. Any other value makes time-series and statistic cells show time text
        /// built by SetTimeValue, and m_nDotLenOrDTType then chooses the time format.
        /// </summary>
        int m_nXCalType;
        //数字显示精度
        int m_nDotLenOrDTType = 3;
        /// <summary>
        /// Copied to each new cell and set on all cells by sync command 408.
        /// </summary>
        bool m_bShowUnit = true;
        /// <summary>
        /// Copied to each new cell and set on all cells by sync command 400.
        /// </summary>
        bool m_aShowDiscription;
        /// <summary>
        /// Template of alarm flags, thresholds and brushes. Each alarm sync command updates it
        /// together with every cell's own model, and AddController copies it into new cells.
        /// </summary>
        AlarmModel AlarmModel;
        /// <summary>
        /// Statistics window in seconds: at 1000 Hz, 0.1 covers 100 samples. Command 405 changes it
        /// and also turns it into the timer interval in milliseconds.
        /// </summary>
        double m_IntervalTime = 0.1;
        /// <summary>
        /// Host window handle. It is given to every cell, passed to ViewUtil.SetSignalOff and used
        /// to resize the host control in sync command 1.
        /// </summary>
        IntPtr m_pWnd;
        /// <summary>
        /// Created only for screen views. Its ticks repaint the parent while no statistic is
        /// selected.
        /// </summary>
        System.Windows.Forms.Timer m_Timer;
        /// <summary>
        /// Cell rectangles in row-major order, rebuilt by ReCalculate. Entry n belongs to
        /// m_Controllers[n].
        /// </summary>
        List<Rectangle> m_Rects = new List<Rectangle>();
        //单通道对应的DigitalChat类
        List<DigitalChat> m_Controllers = new List<DigitalChat>();
        /// <summary>
        /// Cursor position in seconds from the start of a record, set by sync command 5. SetValue
        /// multiplies it by the sample rate to get a sample position.
        /// </summary>
        double m_nPosAfter;
        /// <summary>
        /// Record index read together with m_nPosAfter in analysis mode.
        /// </summary>
        int m_nInstantIndex;
        /// <summary>
        /// True for report output: no timer, no signal event registration, and LoadLayOut adds
        /// cells from saved text without looking up signals.
        /// </summary>
        bool isForWord;
        /// <summary>
        /// Set by Init from the query value. When true, DrawAllLine runs each cell's alarm check
        /// after drawing it.
        /// </summary>
        public bool m_IsSupportAudioAlarm;
        /// <summary>
        /// Stored by Init. IsBalance uses it to reach the project, and CloseChat uses it to detach
        /// the zero-value handler.
        /// </summary>
        IMainController m_MainController;
        /// <summary>
        /// Localized texts used for signal type 52 cells: this one for a value of exactly 0,
        /// NiDirection for any other value.
        /// </summary>
        static readonly string ZhengDirection = ObdeVio.MultiLanguage.GetText(275);
        static readonly string NiDirection = ObdeVio.MultiLanguage.GetText(276);
        /// <summary>
        /// Text shown in place of a number when a cell's signal is reported unbalanced.
        /// </summary>
        static readonly string NoBalance = ObdeVio.MultiLanguage.GetText(7336);
        //构造函数
        public DigitalChatView(IntPtr hWnd, int width, int height, bool isForWord = false)
        {
            // Width and height are only the starting cell size. ResetRowAndColumn and ReCalculate
            // adjust them once cells are added.
            m_pWnd = hWnd;
            m_nWidth = width;
            m_nHeight = height;
            this.isForWord = isForWord;
            this.AlarmModel = new AlarmModel();
            // Only screen views get a timer, so for isForWord views m_Timer stays null.
            if (isForWord == false)
            {
                m_Timer = new System.Windows.Forms.Timer();
                m_Timer.Interval = 100;
                m_Timer.Tick += RefreshPanel;
            }
        }

        /// <summary>
        /// Until Init runs, IsBalance treats every signal as balanced because m_MainController is
        /// null. Analysis views skip the zero-value subscription, so only online views react to
        /// hardware zeroing.
        /// </summary>
        public void Init(IMainController main)
        {
            m_MainController = main;
            // Audio alarms are enabled only when the query returns exactly "1".
            m_IsSupportAudioAlarm = main.GetQuery().GetDataValue("IsSupportAudioAlarm") == "1";
            if (m_isAnalysisChat)
                return;
            main.GetHardWareCtrl().ZeroValueChange += new EventHandler<EventArgs>(DigitalChatView_ZeroValueChange);
        }
        /// <summary>
        /// After hardware zeroing, recomputes each cell's balance state and reloads every value, so
        /// cells whose channel is now unbalanced switch to the NoBalance text.
        /// </summary>
        void DigitalChatView_ZeroValueChange(object sender, EventArgs e)
        {
            for (int i = 0; i < m_Controllers.Count; i++)
            {
                m_Controllers[i].IsBalance = IsBalance(m_Controllers[i].Signal);
            }
            GetNewData();
        }
        /// <summary>
        /// Returns false only when all of these hold: the signal is type 1, the project supports
        /// balance result display for its instrument type, and the channel (machine IP, group ID,
        /// channel ID) is reported unbalanced. A null signal, no main controller, or no active run
        /// in analysis mode all count as balanced.
        /// </summary>
        private bool IsBalance(Signal signal)
        {
            if (signal == null)
                return true;
            if (signal.GetSignalType() != 1)
                return true;
            if (m_MainController == null)
                return true;
            IProject project = m_MainController.GetIProject();
            if (!project.IsSupportBalanceReresultDisplay(signal.GetInstrumentType()))
                return true;
            // Analysis views ask the active run, which holds the recorded channel states. Online
            // views ask the project for the live channel state.
            if (m_isAnalysisChat)
            {
                IRun run = project.GetActiveIRun();
                if (run == null)
                    return true;
                return run.IsChnBalance(signal.GetMachineIP(), signal.GetChannelGroupID(), signal.GetChannelID());
            }
            return project.IsOnlineChnBalance(signal.GetMachineIP(), signal.GetChannelGroupID(), signal.GetChannelID());
        }
        /// <summary>
        /// Works out the grid from the controller count. With 5 controllers and m_nVertical 4,
        /// m_nYSize = (5-1)/4+1 = 2 and m_nXSize = 4, so rows start at indexes 0 and 4 and end at 3
        /// and 7. With no controllers, (0-1)/4 truncates to 0, giving one row and zero columns.
        /// </summary>
        private void ResetRowAndColumn()
        {
            BaseControl bcParent = m_Parent as BaseControl;
            int width = 0;
            int height = 0;
            Rectangle rect = bcParent.GetChartRect();
            width = rect.Width;
            height = rect.Height;
            int count = m_Controllers.Count;
            m_nYSize = (count - 1) / m_nVertical + 1;
            if (count > m_nVertical)
                m_nXSize = m_nVertical;
            else
                m_nXSize = count;
            // Screen views shrink the cell so the whole grid fits the chart rectangle. For
            // example, a 300-pixel cell in 4 columns inside a 1000-pixel chart becomes 1000/4 =
            // 250.
            if (isForWord == false)
            {
                if (m_nWidth * m_nXSize > width)
                    m_nWidth = width / m_nXSize;
                if (m_nHeight * m_nYSize > height)
                    m_nHeight = height / m_nYSize;
            }
            // End indexes are computed for full rows. On a short last row, the final real cell is
            // therefore not flagged as last of the row: with 5 cells, cell 4 is first of its row
            // but not last.
            List<int> listStartIndex = new List<int>();
            List<int> listEndIndex = new List<int>();
            for (int i = 0; i < m_nYSize; i++)
            {
                int startIndex = i * m_nXSize;
                listStartIndex.Add(startIndex);
                listEndIndex.Add(startIndex + m_nXSize - 1);
            }
            int startFirstRow = 0;
            int endFirstRow = m_nXSize - 1;
            int startLastRow = m_nXSize * (m_nYSize - 1);
            int endLastRow = (m_nXSize * m_nYSize) - 1;
            // Each cell gets four position flags: whether it starts or ends a row, and whether it
            // lies in the first or the last row.
            for (int num = 0; num < m_Controllers.Count; num++)
            {
                m_Controllers[num].IsFirstOfTheRow = listStartIndex.Contains(num);
                m_Controllers[num].IsLastOfTheRow = listEndIndex.Contains(num);
                m_Controllers[num].IsTheFirstRow = num >= startFirstRow && num <= endFirstRow;
                m_Controllers[num].IsTheLastRow = num >= startLastRow && num <= endLastRow;
            }
        }
        /// <summary>
        /// Recomputes the grid, raises the cell size to the parent's minimum, then gives every
        /// controller its rectangle. Runs after each add or remove and after a resize command.
        /// </summary>
        private void ReCalculate()
        {
            BaseControl bcParent = m_Parent as BaseControl;
            ResetRowAndColumn();
            OperateControlSize sizeProcesser = bcParent.ControlMoveProcesser;
            if (m_nWidth < sizeProcesser.MinWidth)
                m_nWidth = sizeProcesser.MinWidth;
            // The parent's minimum height includes the title bar, so only the remainder is
            // required of one cell.
            int minHeight = sizeProcesser.MinHeight - GetTitleHeight();
            if (m_nHeight < minHeight)
                m_nHeight = minHeight;
            m_Rects.Clear();
            // Builds m_nXSize*m_nYSize rectangles row by row. That count is never below the
            // controller count (5 cells give 4x2 = 8), so indexing m_Rects by controller number
            // stays in range.
            for (int i = 0; i < m_nYSize; i++)
            {
                for (int j = 0; j < m_nXSize; j++)
                {
                    m_Rects.Add(new Rectangle(m_nWidth * j, m_nHeight * i, m_nWidth, m_nHeight));
                }
            }
            for (int num = 0; num < m_Controllers.Count; num++)
                m_Controllers[num].ReCalculate(m_Rects[num]);
        }
        /// <summary>
        /// Creates a cell for one signal, seeds it with the view-wide display and alarm settings,
        /// subscribes it to character-width sharing, and relays out the grid. The signal may be
        /// null for isForWord views; the description is then empty and no events are registered. No
        /// value is filled in here, so callers follow with SetValue or a saved value.
        /// </summary>
        private DigitalChat AddController(string name, string unit, string serialNumber, string runSerialNumber, int signalType, Signal signal = null)
        {
            DigitalChat chat = new DigitalChat();
            chat.Signal = signal;
            chat.IsBalance = IsBalance(signal);
            chat.SignalType = signalType;
            chat.HWnd = m_pWnd;
            chat.SignalName = name;
            chat.SignalUnit = unit;
            if (signal == null)
            {
                chat.SingleDiscription = "";
            }
            else
            {
                chat.SingleDiscription = signal.GetSignalDetail();
            }
            chat.IsShowUnit = m_bShowUnit;
            chat.IsShowDiscription = m_aShowDiscription;
            chat.DotLen = m_nDotLenOrDTType;
            // Each cell keeps its own AlarmModel filled from the template. That is why
            // SyncReceiveOperateID writes every alarm change into both the template and each cell.
            chat.AlarmModel.CopyData(this.AlarmModel);
            chat.SerialNumber = serialNumber;
            chat.RunSerialNumber = runSerialNumber;
            chat.SetStyle(m_CurrentStyle);
            chat.MinCharWidthChanged += new Action<int>(MinCharWidthChanged);
            m_Controllers.Add(chat);
            if (isForWord == false)
                RegisterSignal(signal);
            ReCalculate();
            return chat;
        }
        /// <summary>
        /// Detaches the signal's events, finds its cell by the signal's current serial number,
        /// resets the shared character width of all cells to 0, then removes the cell and relays
        /// out the rest.
        /// </summary>
        private void DeleteController(Signal signal)
        {
            UnRegisterSignal(signal);
            DigitalChat chat = m_Controllers.Find(F => F.SerialNumber == signal.GetSerialNumber());
            MinCharWidthChanged(0);
            chat.MinCharWidthChanged -= new Action<int>(MinCharWidthChanged);
            m_Controllers.Remove(chat);
            ReCalculate();
        }

        /// <summary>
        /// Broadcasts one cell's reported minimum character width to every cell, so all cells hold
        /// the same m_nCharWidth.
        /// </summary>
        void MinCharWidthChanged(int mincharWidth)
        {
            m_Controllers.ForEach(delegate(DigitalChat F) { F.m_nCharWidth = mincharWidth; });
        }

        /// <summary>
        /// Each handler attached here has a matching removal in UnRegisterSignal. Delegate removal
        /// matches by target and method, so both lists must name the same methods. Deleting and
        /// closing a signal both lead to SignalDeleted.
        /// </summary>
        private void RegisterSignal(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                signal.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>(UnitChanged);
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalClosed += new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventStatusChanged += new EventHandler<SignalEventArgs>(SignalOff);
                signal.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
                signal.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalNameChanged);
            }
        }
        private void UnRegisterSignal(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                signal.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>(UnitChanged);
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(SignalOff);
                signal.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
                signal.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalNameChanged);
            }
        }

        /// <summary>
        /// Finds the cell by comparing its signal's serial number with the event signal's, then
        /// copies that serial into SerialNumber. UnitChanged, UpdateDataSource and DeleteController
        /// all match cells against SerialNumber.
        /// </summary>
        void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            DigitalChat chat = m_Controllers.Where(s => (s.Signal != null) && (s.Signal.GetSerialNumber() == e.datachangesignal.GetSerialNumber())).FirstOrDefault();
            if (chat == null)
                return;
            chat.SerialNumber = e.datachangesignal.GetSerialNumber();
        }
        /// <summary>
        /// The name is part of the cell's text, so the parent is repainted at once.
        /// </summary>
        void signal_EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            DigitalChat chat = m_Controllers.Where(s => (s.Signal != null) && (s.Signal.GetSerialNumber() == e.datachangesignal.GetSerialNumber())).FirstOrDefault();
            if (chat == null)
                return;
            chat.SignalName = e.datachangesignal.GetName();
            m_Parent.Invalidate();
        }
        /// <summary>
        /// Block-serial signals are ignored. Only the unit text changes, and no repaint is
        /// requested here.
        /// </summary>
        void UnitChanged(object sender, SignalInfoChangeEventArgs e)
        {
            DigitalChat chat = m_Controllers.Find(F => F.SerialNumber == e.datachangesignal.GetSerialNumber() && !e.datachangesignal.IsBlcokSerial());
            if (chat == null)
                return;
            chat.SignalUnit = e.datachangesignal.GetUnit();
        }
        private void SignalDeleted(object sender, SignalEventArgs e)
        {
            DeleteController(e.datachangesignal);
        }
        /// <summary>
        /// Acts only when the status changes to off. It passes the first cell's run serial number
        /// for the whole view.
        /// </summary>
        private void SignalOff(object sender, SignalEventArgs e)
        {
            if (e.datachangesignal.IsSignalStatusON() == false)
                ViewUtil.SetSignalOff(m_Controllers[0].RunSerialNumber, e.datachangesignal, m_pWnd);
        }

        /// <summary>
        /// Clears with the panel colour, then each cell draws itself in the rectangle ReCalculate
        /// gave it. With audio alarms supported, each cell's alarm check runs right after its draw.
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {
            graph.Clear(m_CurrentStyle.ClrChartPanel);
            foreach (DigitalChat chat in m_Controllers)
            {
                chat.Draw(graph);
                if (m_IsSupportAudioAlarm)
                {
                    chat.SetAlarm();
                }
            }
        }

        /// <summary>
        /// Answers read requests by operate ID and always returns true, leaving cmd untouched for
        /// unknown IDs. ID 0 lists the shown signals with their run serial numbers. The setting IDs
        /// mirror sync commands: 50 and 60 go with 404, 61 with 405, 63 with 414 and 405, 57 with
        /// 408, 117-120 with 415, 416, 422 and 423, and 52-56 with 418, 421, 417, 420 and 419.
        /// Colours are returned as ARGB integers.
        /// </summary>
        public override bool Query(QueryCommand cmd)
        {
            switch (cmd.m_OperateID)
            {
                case 0:
                    {
                        List<SignalInfo> list = new List<SignalInfo>();
                        foreach (DigitalChat chat in m_Controllers)
                        {
                            list.Add(new SignalInfo(chat.Signal) { RunSerialNumber = chat.RunSerialNumber });
                        }
                        cmd.m_wParam = list;
                    }
                    break;
                case 1:
                    break;
                case 2:
                    // Asked with 'C', returns the column limit and the constant 8. Otherwise
                    // returns a Rectangle whose X and Y carry the column and row counts and whose
                    // size is the whole grid: 4 columns by 2 rows of 250x80 cells give (4, 2,
                    // 1000, 160).
                    if ((cmd.m_wParam != null) && (((char)cmd.m_wParam) == 'C'))
                    {
                        cmd.m_wParam = m_nVertical;
                        cmd.m_lParam = 8;
                    }
                    else if (m_nXSize != 0)
                    {
                        cmd.m_wParam = new System.Drawing.Rectangle(m_nXSize, m_nYSize, m_nWidth * m_nXSize, m_nHeight * m_nYSize);
                        cmd.m_lParam = new System.Drawing.Point(m_nXSize, m_nYSize);
                    }
                    else
                    {
                        // With no columns yet, reports zero counts, the size of a single cell and
                        // an origin of (1, 1).
                        cmd.m_wParam = new Rectangle(this.m_nXSize, this.m_nYSize, m_nWidth, m_nHeight);
                        //原点坐标
                        System.Drawing.Point originPoint = new System.Drawing.Point(1, 1);
                        cmd.m_lParam = originPoint;
                    }
                    break;
                case 3:
                    cmd.m_wParam = true;
                    break;
                case 50:
                    cmd.m_wParam = m_nDotLenOrDTType;
                    break;
                case 52:
                    cmd.m_wParam = AlarmModel.UpValue2;
                    cmd.m_lParam = AlarmModel.BrushForUpValue2.Color.ToArgb();
                    break;
                case 53:
                    cmd.m_wParam = AlarmModel.LowValue2;
                    cmd.m_lParam = AlarmModel.BrushForLowValue2.Color.ToArgb();
                    break;
                case 54:
                    cmd.m_wParam = AlarmModel.UpAlarm2;
                    break;
                case 55:
                    cmd.m_wParam = AlarmModel.LowAlarm2;
                    break;
                case 56:
                    cmd.m_wParam = 0;
                    cmd.m_lParam = AlarmModel.BrushForNomalValue.Color.ToArgb();
                    break;
                case 57:
                    cmd.m_wParam = m_bShowUnit;
                    break;
                case 60:
                    cmd.m_wParam = m_nXCalType;
                    break;
                case 61:
                    cmd.m_wParam = m_nStatType;
                    break;
                case 63:
                    cmd.m_wParam = statTL;
                    cmd.m_lParam = m_IntervalTime;
                    break;
                case 117:
                    cmd.m_wParam = AlarmModel.UpAlarm1;
                    break;
                case 118:
                    cmd.m_wParam = this.AlarmModel.UpValue1;
                    cmd.m_lParam = AlarmModel.BrushForUpValue1.Color.ToArgb();
                    break;
                case 119:
                    cmd.m_wParam = AlarmModel.LowAlarm1;
                    break;
                case 120:
                    cmd.m_wParam = AlarmModel.LowValue1;
                    cmd.m_lParam = AlarmModel.BrushForLowValue1.Color.ToArgb();
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Forwards the command to synchronized views unless this call came through
        /// synchronization. It then applies structural changes: 0 resize, 3 add one signal, 4
        /// remove, 7 batch add or remove. Every command is then offered to SyncReceiveOperateID,
        /// and forwarding is re-enabled.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            if (EventSendSyncViewOperate != null && m_bSendSyncView)
                EventSendSyncViewOperate(cmd, this);
            switch (cmd.m_OperateID)
            {
                case 0:
                    // Splits the new total size evenly: a 1000x160 rectangle over 4 columns and 2
                    // rows gives 250x80 cells. The command is ignored while m_nXSize is 0.
                    if (cmd.m_wParam is Rectangle && m_nXSize > 0)
                    {
                        Rectangle rect = (Rectangle)cmd.m_wParam;
                        m_nWidth = rect.Width / m_nXSize;
                        m_nHeight = rect.Height / m_nYSize;
                        ReCalculate();
                    }
                    break;
                case 3:
                    if (cmd.m_wParam is Signal)
                    {
                        Signal s = (Signal)cmd.m_wParam;
                        // m_lParam carries the run serial number. The new cell is filled
                        // immediately instead of waiting for the next data event.
                        DigitalChat chat = AddController(s.GetName(),
                            s.GetUnit(), s.GetSerialNumber(), (string)cmd.m_lParam, s.GetSignalType(), s);
                        SetValue(chat);
                    }
                    break;
                case 4:
                    DeleteController((Signal)cmd.m_wParam);
                    break;
                case 7:
                    {
                        // m_lParam says whether to add or remove. m_wParam maps each signal to its
                        // run serial number.
                        bool isAddSignal = (bool)cmd.m_lParam;
                        Dictionary<Signal, string> runSerialNumberMap = cmd.m_wParam as Dictionary<Signal, string>;
                        if (isAddSignal)
                        {
                            // Only signals not already shown are added, so repeating a batch does
                            // not duplicate cells.
                            foreach (var item in runSerialNumberMap.Keys.Except(m_Controllers.Select(t => t.Signal)))
                            {
                                DigitalChat chat = AddController(item.GetName(),
                                item.GetUnit(), item.GetSerialNumber(), runSerialNumberMap[item], item.GetSignalType(), item);
                                SetValue(chat);
                            }
                        }
                        else
                        {
                            foreach (var item in runSerialNumberMap.Keys)
                            {
                                DeleteController(item);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            // Settings share the same ID space, so every command is also passed to
            // SyncReceiveOperateID. That call clears m_bSendSyncView, which is set back here so
            // the next direct command is forwarded again.
            SyncReceiveOperateID(cmd);
            m_bSendSyncView = true;
            return true;
        }

        /// <summary>
        /// Analysis views only: after an alarm setting changes, passes each cell's current value
        /// back into its SetValue, skipping cells with no value.
        /// </summary>
        private void ResetValue()
        {
            if (!m_isAnalysisChat)
                return;
            foreach (var item in m_Controllers)
            {
                object strValue = item.GetValue();
                if (strValue == null)
                {
                    continue;
                }
                item.SetValue(strValue);
            }
        }
        /// <summary>
        /// After the base reset, gives every cell the view's current style.
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            foreach (DigitalChat chat in m_Controllers)
            {
                chat.SetStyle(m_CurrentStyle);
            }
        }
        /// <summary>
        /// 刷新界面数据
        /// </summary>
        private void GetNewData()
        {
            // Rereads every cell's value. Called after zeroing, cursor moves, display or statistic
            // changes, data refreshes and the end of sampling.
            foreach (DigitalChat chat in m_Controllers)
            {
                SetValue(chat);
            }
        }
        /// <summary>
        /// 判断当前信号是否是NTP信号
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private bool IsNtpMeasureType(Signal signal)
        {
            // Measure types 56 and 57 are the ones handled as NTP time channels.
            int measureType = signal.GetMeasureType();
            bool isNtpTimeType = (measureType == 56 || measureType == 57);
            return isNtpTimeType;
        }
        /// <summary>
        /// 获取NTP时间信号的值
        /// </summary>
        /// <param name="s"></param>
        /// <param name="index"></param>
        /// <param name="posAfter"></param>
        /// <returns></returns>
        private string GetNtpTimeValue(Signal s, int index, long posAfter)
        {
            // Reads one sample and formats it as a time. Analysis views read at posAfter in record
            // index from file. Online views read the newest buffered sample: end position minus
            // one, or 0 when the end position is not positive. Returns an empty string when
            // nothing is read.
            string ret = "";
            double[] data = null;
            double[] values = null;
            if (m_isAnalysisChat)
            {
                s.ReadSerialDataFromFile(index, posAfter, 1, ref values, ref data, false);
            }
            else
            {
                long bufferEndPos = s.GetSerialBufferEndPos();
                s.ReadSerialDataFromBuffer(index, bufferEndPos <= 0 ? 0 : bufferEndPos - 1, 1, ref values, ref data, false);
            }
            if (values == null || (values.Length <= 0))
            {
                return ret;
            }
            // The milliseconds come from NtpTimeFormat. The ticks left below one millisecond (0 to
            // 9999, 100 ns each) times 100 give nanoseconds, so a remainder of 1234 ticks appends
            // 123400.
            var dataTime = Signal.ConvertToValrolorTime(values[0]);
            ret = dataTime.ToString(NtpTimeFormat) + (dataTime.Ticks % TimeSpan.TicksPerMillisecond * 100).ToString("000000");
            return ret;
        }

        /// <summary>
        /// Produces one cell's value from its signal. Time-series signals give the newest sample, a
        /// statistic over the last m_IntervalTime seconds, or time text. Statistic-series signals
        /// give the value at the cursor or the newest value, shown as a number, direction text,
        /// shake-feeling text, CAN text or time text. posAfter turns cursor seconds into samples:
        /// 2.5 s at 1000 Hz is 2500.
        /// </summary>
        private void SetValue(DigitalChat chat)
        {
            float[] dstBuffer = null;
            float[] minValue = null;
            Signal s = chat.Signal;
            long posAfter = (long)(m_nPosAfter * s.GetSampleFreq());
            if (s.IsTimeSerial())
            {
                // NTP channels bypass statistics and the time display and return right after their
                // own formatting.
                int lastIndex = m_nInstantIndex;
                bool isNtpTimeType = IsNtpMeasureType(s);
                if (isNtpTimeType)
                {
                    chat.SetValue(GetNtpTimeValue(s, lastIndex, posAfter));
                    return;
                }
                DateTime dtStartTime = System.DateTime.Now;
                DateTime dtLastTime = System.DateTime.Now;
                bool isRefresh = false;
                // Analysis views work at the cursor. The start time is the record's start, and the
                // current time is the start plus the cursor offset.
                if (m_isAnalysisChat)
                {
                    dtStartTime = DateTime.FromBinary(s.GetStartSampleTime(lastIndex));
                    dtLastTime = dtStartTime.AddSeconds(m_nPosAfter);
                    // Samples are read here only when the cell shows numbers.
                    if (m_nXCalType == 0)
                    {
                        if (m_nStatType != 0)
                        {
                            // Reads a window that ends at the cursor: 1000 Hz and 0.1 s give 100
                            // samples from 2400 to 2500. The start is clamped to 0 near the
                            // beginning of the record.
                            long length = (long)(s.GetSampleFreq() * m_IntervalTime);
                            long posBefore;
                            if (posAfter - length > 0)
                                posBefore = posAfter - length;
                            else
                                posBefore = 0;
                            s.ReadSerialDataFromFile(lastIndex, posBefore, (int)length, ref dstBuffer, ref minValue, false);
                        }
                        else
                        {
                            // Without a statistic, only the single sample at the cursor is needed.
                            s.ReadSerialDataFromFile(lastIndex, posAfter, 1, ref dstBuffer, ref minValue, false);
                        }
                    }
                    isRefresh = dstBuffer != null && dstBuffer.Length > 0;
                }
                else
                {
                    // Online views use record 0, and the end time is the start plus the buffered
                    // length in seconds. ViewUtil.ProcessData fills dstBuffer, updates the cell's
                    // LastPosition by reference, and returns whether there is something to show.
                    dtStartTime = DateTime.FromBinary(s.GetStartSampleTime(0));
                    dtLastTime = dtStartTime.AddSeconds((double)(s.GetSerialBufferEndPos() / s.GetSampleFreq()));
                    isRefresh = ViewUtil.ProcessData(s, m_nStatType, m_IntervalTime, ref dstBuffer, ref chat.LastPosition);
                }
                // The newest sample is the last element, so index Length-1 is passed on.
                if (isRefresh && dstBuffer != null && dstBuffer.Length > 0)
                {
                    if (m_nXCalType != 0)
                        SetTimeValue(chat, dtLastTime, dtStartTime);
                    else
                        SetValue(chat, dstBuffer, dstBuffer.Length - 1);
                }
            }
            else if (s.IsStatSerial())
            {
                double value = 0;
                DateTime dtStartTime;
                DateTime dtCurrentTime;
                if (m_isAnalysisChat)
                {
                    List<float[]> statData = null;
                    // dstBuffer receives the values. minValue entries are compared with
                    // m_nPosAfter below, so they serve as times in seconds.
                    s.ReadStatDataFromFile(m_nInstantIndex, posAfter, 100000, out dstBuffer, out minValue, out statData);

                    statData = null;
                    if (dstBuffer.Length != 0)
                    {
                        bool isFound = false;
                        // Takes the first entry whose time is past the cursor, never checking the
                        // final entry; if none qualifies, the first value is shown. With times
                        // 0.5, 1.0, 1.5 and the cursor at 0.8, the value at 1.0 is chosen.
                        for (int j = 0; j < dstBuffer.Length - 1; j++)
                        {
                            if (minValue[j] > m_nPosAfter)
                            {
                                value = dstBuffer[j];
                                isFound = true;
                                break;
                            }
                        }
                        if (!isFound)
                            value = dstBuffer[0];
                    }
                    dtStartTime = DateTime.FromBinary(s.GetStartSampleTime(m_nInstantIndex));
                    dtCurrentTime = dtStartTime.AddSeconds(m_nPosAfter);
                }
                else
                {
                    // Online views show the newest statistic value. The time is the start plus the
                    // statistic buffer's maximum time.
                    value = s.GetLastStatBufferValue();
                    dtStartTime = DateTime.FromBinary(s.GetStartSampleTime(0));
                    dtCurrentTime = dtStartTime.AddSeconds(s.GetStatBufferMaxTime());
                }
                // Time text takes precedence. Otherwise signal type 52 shows a direction text, 167
                // a localized shake-feeling text, 32 a CAN display string built with the cell's
                // DotLen, and every other type the plain number.
                if (m_nXCalType != 0)
                    SetTimeValue(chat, dtCurrentTime, dtStartTime);
                else if (chat.SignalType == 52)
                    chat.SetValue(value == 0 ? ZhengDirection : NiDirection);
                else if (chat.SignalType == 167)
                    chat.SetValue(ObdeVio.MultiLanguage.GetText(CarOctave.GetShakeFeeling(value)));
                else if (chat.SignalType == 32)
                {
                    string valueSrt = CANSignal.GetCanSiganlDisplayString(s.GetName(), value, chat.DotLen);
                    chat.SetValue(valueSrt);
                }
                else
                    chat.SetValue(value);
            }
        }
        /// <summary>
        /// Turns a sample buffer into the shown value. Empty data or a negative index leaves the
        /// cell unchanged.
        /// </summary>
        void SetValue(DigitalChat chat, float[] data, int index)
        {
            object strValue;
            Double dblValue;
            CalStatInfo info;
            if ((data.Length == 0)) return;
            if ((index < 0))
            {
                return;
            }
            // An unbalanced channel shows the NoBalance text instead of any number.
            if (!chat.IsBalance)
            {
                strValue = NoBalance;
            }
            else
            {
                dblValue = 0;
                // m_nStatType 1 to 5 runs CalStatInfo over the buffer up to index, clamped to the
                // length, and picks the average, maximum, minimum, PSP2 or Vir result. Any other
                // non-zero type leaves 0.
                if (m_nStatType != 0)
                {
                    info = new CalStatInfo();
                    info.CalStat(0, index < data.Length ? index : data.Length, data);
                    switch (m_nStatType)
                    {
                        case 1:
                            dblValue = info.m_fltValueAve;
                            break;
                        case 2:
                            dblValue = info.m_fltValueMax;
                            break;
                        case 3:
                            dblValue = info.m_fltValueMin;
                            break;
                        case 4:
                            dblValue = info.m_fltValuePSP2;
                            break;
                        case 5:
                            dblValue = info.m_fltValueVir;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // With no statistic, the sample at index (the newest one when called from
                    // SetValue) is shown as is.
                    dblValue = data[index];
                }
                strValue = dblValue;
            }
            chat.SetValue(strValue);
        }

        /// <summary>
        /// m_nDotLenOrDTType picks the format: -2 shows the current time of day with tenths, -1 the
        /// current date, and any other value the elapsed time since start. For example, 3725.4 s
        /// elapsed gives 01:02:05.4.
        /// </summary>
        private void SetTimeValue(DigitalChat chat, DateTime current, DateTime start)
        {
            if (m_nDotLenOrDTType == -2)
            {
                //只显示时分秒
                chat.SetValue(current.ToString("HH:mm:ss.f"));
            }
            else if (m_nDotLenOrDTType == -1)
            {
                //显示年月日
                chat.SetValue(current.ToString("yyyy-MM-dd"));
            }
            else
            {
                // The elapsed ticks become a DateTime counted from year 1, so the time-of-day
                // format prints them as hours, minutes and seconds.
                DateTime dtTimeValue = new DateTime((current - start).Ticks);
                chat.SetValue(dtTimeValue.ToString("HH:mm:ss.f"));
            }
        }

        /// <summary>
        /// Marks the view dirty only when the changed signal belongs to a cell and is not a block
        /// serial. The work happens later in RefreshChat, so many data events cost a single
        /// refresh.
        /// </summary>
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            Signal signal = args.datachangesignal;
            DigitalChat chat = m_Controllers.Find(F => F.SerialNumber == signal.GetSerialNumber() && !signal.IsBlcokSerial());
            if (chat == null)
            {
                return;
            }
            m_bRefresChat = true;
        }
        /// <summary>
        /// Does nothing while frozen or when no data event has arrived since the last refresh.
        /// </summary>
        public override void RefreshChat()
        {
            if ((m_bFreeze))
            {
                return;
            }
            if (!m_bRefresChat)
            {
                return;
            }
            // Takes the largest m_MaxLength over all cells and gives it to each, so widths 5, 8
            // and 6 all become 8.
            int maxLength = 0;
            foreach (var item in m_Controllers)
            {
                int length = item.m_MaxLength;
                if (maxLength > item.m_MaxLength)
                {
                    length = maxLength;
                }
                maxLength = length;
            }
            foreach (var item in m_Controllers)
            {
                item.m_MaxLength = maxLength;
            }
            GetNewData();
            m_Parent.Invalidate();
            // The flag is cleared only after values are reloaded and a repaint is requested.
            m_bRefresChat = false;
        }
        /// <summary>
        /// Timer handler: repaints only while raw values are shown. With a statistic selected,
        /// nothing is repainted from here.
        /// </summary>
        public void RefreshPanel(object sender, EventArgs e)
        {
            if ((m_nStatType != 0))
            {
                return;
            }
            m_Parent.Invalidate();
        }
        /// <summary>
        /// Writes one MiddleData element with the view settings and alarm model, then one
        /// LineController per cell with the signal's identity and the value it currently shows.
        /// LoadLayOut reads back the same element names.
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            if (m_Controllers == null)
                return;
            XmlElement middleData = node.OwnerDocument.CreateElement("MiddleData");
            ObdeVio.ExtFun.AddChild(middleData, "TotalLine", m_Controllers.Count);
            ObdeVio.ExtFun.AddChild(middleData, "Vertical", m_nVertical);
            ObdeVio.ExtFun.AddChild(middleData, "XSize", m_nXSize);
            ObdeVio.ExtFun.AddChild(middleData, "YSize", m_nYSize);
            ObdeVio.ExtFun.AddChild(middleData, "Cap", m_bShowUnit);
            ObdeVio.ExtFun.AddChild(middleData, "XCalT", m_nXCalType);
            ObdeVio.ExtFun.AddChild(middleData, "DLDT", m_nDotLenOrDTType);
            ObdeVio.ExtFun.AddChild(middleData, "StatT", m_nStatType);
            ObdeVio.ExtFun.AddChild(middleData, "StatTL", statTL);
            ObdeVio.ExtFun.AddChild(middleData, "TL", m_IntervalTime);
            ObdeVio.ExtFun.AddChild(middleData, "ClrChartPanel", m_CurrentStyle.ClrChartPanel.ToArgb());
            ObdeVio.ExtFun.AddChild(middleData, "ClrCoord", m_CurrentStyle.ClrCoord.ToArgb());
            ObdeVio.ExtFun.AddChild(middleData, "PosAfter", m_nPosAfter);
            AlarmModel.SaveLayOut(middleData);
            node.AppendChild(middleData);
            for (int i = 0; i < m_Controllers.Count; i++)
            {
                XmlElement chartAxisNode = node.OwnerDocument.CreateElement("LineController");
                XmlElement axis = node.OwnerDocument.CreateElement("AxisDataCondition");
                XmlAttribute attri = node.OwnerDocument.CreateAttribute("AxisType");
                attri.Value = "Y";
                axis.Attributes.Append(attri);
                ObdeVio.ExtFun.AddChild(axis, "SignalType", m_Controllers[i].Signal.GetSignalType());
                // When replaceInfo asks for it, an online cell with an associated signal stores
                // that signal's serial number and the active run instead, so the layout refers to
                // the associated signal rather than the live one.
                if (replaceInfo.NeedSaveAssicateSignalInfo
                    && m_Controllers[i].RunSerialNumber == "OnLineRunSerialNumber"
                    && m_Controllers[i].Signal.AssicateSignal != null)
                {
                    ObdeVio.ExtFun.AddChild(axis, "SerialNumber", m_Controllers[i].Signal.AssicateSignal.GetSerialNumber());
                    ObdeVio.ExtFun.AddChild(axis, "RunSerialNumber", replaceInfo.ActiveRunSerialNumber);
                }
                else
                {
                    ObdeVio.ExtFun.AddChild(axis, "SerialNumber", m_Controllers[i].SerialNumber);
                    ObdeVio.ExtFun.AddChild(axis, "RunSerialNumber", m_Controllers[i].RunSerialNumber);
                }
                ObdeVio.ExtFun.AddChild(axis, "SignalName", m_Controllers[i].SignalName);
                ObdeVio.ExtFun.AddChild(axis, "SignalUnit", m_Controllers[i].SignalUnit);
                chartAxisNode.AppendChild(axis);
                XmlElement lineSourceDataY = node.OwnerDocument.CreateElement("LayOutData");
                // The shown value is saved too, so an isForWord view can redisplay it without any
                // signal.
                ObdeVio.ExtFun.AddChild(lineSourceDataY, "LineSourceDataY", m_Controllers[i].GetValue());
                chartAxisNode.AppendChild(lineSourceDataY);
                node.AppendChild(chartAxisNode);
            }
        }

        /// <summary>
        /// Restores the settings, then adds one cell per saved LineController, each starting with
        /// its saved value. Screen views need findSignal and skip entries whose signal cannot be
        /// found. isForWord views add cells without signals.
        /// </summary>
        public override void LoadLayOut(XmlNode chatnode, Algorithm.IFindSignal findSignal = null, Algorithm.ISignalInfoQuery siQuery = null)
        {
            if (isForWord == false)
            {
                if (findSignal == null || m_Controllers == null)
                {
                    return;
                }
            }
            object lineSourceDataY = null;
            int signalType = -1;
            int zoomInEnumber = 0;
            string signalName = "", signalUnit = "", serialNumber = "", runSerialNumber = "";
            XmlNode chartNode = chatnode.SelectSingleNode("MiddleData");
            if (chartNode == null)
            {
                return;
            }
            ObdeVio.ExtFun.GetValue(chartNode, "Vertical", ref m_nVertical);
            ObdeVio.ExtFun.GetValue(chartNode, "XSize", ref m_nXSize);
            ObdeVio.ExtFun.GetValue(chartNode, "YSize", ref m_nYSize);
            ObdeVio.ExtFun.GetValue(chartNode, "Cap", ref m_bShowUnit);
            ObdeVio.ExtFun.GetValue(chartNode, "XCalT", ref m_nXCalType);
            ObdeVio.ExtFun.GetValue(chartNode, "DLDT", ref m_nDotLenOrDTType);
            ObdeVio.ExtFun.GetValue(chartNode, "StatT", ref m_nStatType);
            ObdeVio.ExtFun.GetValue(chartNode, "StatTL", ref statTL);
            ObdeVio.ExtFun.GetValue(chartNode, "TL", ref m_IntervalTime);
            // One integer is reused to read both colours, which are stored as ARGB values.
            ObdeVio.ExtFun.GetValue(chartNode, "ClrChartPanel", ref zoomInEnumber);
            m_CurrentStyle.ClrChartPanel = Color.FromArgb(zoomInEnumber);
            ObdeVio.ExtFun.GetValue(chartNode, "ClrCoord", ref zoomInEnumber);
            m_CurrentStyle.ClrCoord = Color.FromArgb(zoomInEnumber);
            ObdeVio.ExtFun.GetValue(chartNode, "PosAfter", ref m_nPosAfter);
            AlarmModel.LoadLayOut(chartNode);
            foreach (XmlNode axis in chatnode.SelectNodes("LineController"))
            {
                XmlNode axisDataCoditionNode = axis.SelectSingleNode("AxisDataCondition");
                ObdeVio.ExtFun.GetValue(axisDataCoditionNode, "SignalName", ref signalName);
                ObdeVio.ExtFun.GetValue(axisDataCoditionNode, "SignalUnit", ref signalUnit);
                ObdeVio.ExtFun.GetValue(axisDataCoditionNode, "SerialNumber", ref serialNumber);
                ObdeVio.ExtFun.GetValue(axisDataCoditionNode, "SignalType", ref signalType);
                ObdeVio.ExtFun.GetValue(axisDataCoditionNode, "RunSerialNumber", ref runSerialNumber);
                XmlNode layoutDataNode = axis.SelectSingleNode("LayOutData");
                string unit = string.Empty;
                ObdeVio.ExtFun.GetValue(layoutDataNode, "LineSourceDataY", ref unit);
                double decimalValues;
                // Time text stays a string. Numeric text is parsed, and empty or unparsable text
                // becomes 0.
                if (m_nXCalType != 0)
                {
                    lineSourceDataY = unit;
                }
                else if (unit == "")
                {
                    lineSourceDataY = 0;
                }
                else
                {
                    double.TryParse(unit, out decimalValues);
                    lineSourceDataY = decimalValues;
                }
                // No signal lookup here. m_nXSize and m_nYSize are set to 1, then AddController
                // recomputes them from the controller count.
                if (isForWord)
                {
                    m_nXSize = 1;
                    m_nYSize = 1;
                    AddController(signalName, signalUnit, serialNumber, runSerialNumber, signalType);
                    m_Controllers[m_Controllers.Count - 1].SetValue(lineSourceDataY);
                }
                else
                {
                    Signal signal = findSignal.FindSignal(runSerialNumber, signalType, serialNumber);
                    if (signal == null)
                    {
                        continue;
                    }
                    // The found signal's type is used rather than the saved one.
                    AddController(signalName, signalUnit, serialNumber, runSerialNumber, signal.GetSignalType(), signal);
                    m_Controllers[m_Controllers.Count - 1].SetValue(lineSourceDataY);
                }
            }
        }

        /// <summary>
        /// This view neither saves nor loads report data; both calls return false.
        /// </summary>
        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// Stops further refreshes, detaches every cell's signal handlers, the hardware zero
        /// handler and the timer handler, then stops the timer.
        /// </summary>
        public override void CloseChat()
        {
            m_bRefresChat = false;
            foreach (var item in m_Controllers)
            {
                UnRegisterSignal(item.Signal);
            }
            (m_MainController.GetHardWareCtrl()).ZeroValueChange -= new EventHandler<EventArgs>(DigitalChatView_ZeroValueChange);
            m_Timer.Tick -= new EventHandler(RefreshPanel);
            m_Timer.Stop();
        }

        /// <summary>
        /// Keyboard and mouse input is not handled by this view; each of these handlers returns
        /// false.
        /// </summary>
        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// A new sampling run starts with every cell blank.
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            ClearValue();
            return true;
        }

        /// <summary>
        /// Sets every cell to an empty string and requests a repaint.
        /// </summary>
        private void ClearValue()
        {
            foreach (var item in m_Controllers)
            {
                item.SetValue("");
            }
            m_Parent.Invalidate();
        }

        /// <summary>
        /// At the end of sampling, every cell is reloaded with its final value before the base
        /// class finishes.
        /// </summary>
        public override bool EndSample()
        {
            GetNewData();
            return base.EndSample();
        }


        /// <summary>
        /// Returns 0 without a parent. Used for the minimum cell height and for sizing the host
        /// control.
        /// </summary>
        int GetTitleHeight()
        {
            if (m_Parent == null)
                return 0;
            return (m_Parent as BaseControl).GetTitleHeight();
        }

        /// <summary>
        /// Applies a setting change to the view and all cells, then repaints. Clearing
        /// m_bSendSyncView keeps a command that arrived through synchronization from being
        /// forwarded again; ReceiveOperateID sets it back afterwards.
        /// </summary>
        public override void SyncReceiveOperateID(Command cmd)
        {
            m_bSendSyncView = false;
            switch (cmd.m_OperateID)
            {
                case 1:
                    // A new column limit resizes the host control to the grid plus the title bar.
                    // For example, 4 columns of 250 and 2 rows of 80 with a 20-pixel title give
                    // 1000x180.
                    m_nVertical = ObdeVio.ExtFun.ToInt(cmd.m_wParam.ToString());
                    ResetRowAndColumn();
                    if ((m_pWnd != IntPtr.Zero))
                    {
                        Control pnlTemp = Control.FromHandle(m_pWnd);
                        pnlTemp.Width = m_nWidth * m_nXSize;
                        pnlTemp.Height = m_nHeight * m_nYSize + GetTitleHeight();
                    }
                    break;
                case 5:
                    {
                        AnchorPointEventArgs args = (AnchorPointEventArgs)cmd.m_wParam;
                        // Cursor move: stores the position and record index, then reloads every
                        // value.
                        m_nPosAfter = args.m_pos;
                        m_nInstantIndex = args.m_nIntantIndex;
                        GetNewData();
                    }
                    break;
                case 400:
                    {
                        bool isShowDiscription = (bool)cmd.m_wParam;
                        m_aShowDiscription = isShowDiscription;
                        foreach (DigitalChat chat in m_Controllers)
                        {
                            chat.IsShowDiscription = isShowDiscription;
                        }
                    }
                    break;
                case 404:
                    if (cmd.m_wParam is int && cmd.m_lParam is int)
                    {
                        // m_lParam is the number of decimal places or, for time display, -1 or -2
                        // (see SetTimeValue). The widest text currently shown, measured by
                        // DigitalChat.GetMaxLength, becomes every cell's m_MaxLength before values
                        // are reloaded.
                        m_nXCalType = (int)cmd.m_wParam;
                        m_nDotLenOrDTType = (int)cmd.m_lParam;
                        int maxLength = 0;
                        foreach (var item in m_Controllers)
                        {
                            object value = item.GetValue();
                            if (value == null)
                                continue;
                            string str = value.ToString();
                            int currentLength = DigitalChat.GetMaxLength(str);
                            maxLength = maxLength > currentLength ? maxLength : currentLength;
                        }
                        foreach (var item in m_Controllers)
                        {
                            item.m_MaxLength = maxLength;
                            item.DotLen = m_nDotLenOrDTType;
                        }
                        GetNewData();
                    }
                    break;
                case 405:
                    if (cmd.m_wParam is int && cmd.m_lParam is double)
                    {
                        // Choosing a statistic stops the timer. A double.MinValue in m_lParam
                        // keeps the current window.
                        m_nStatType = (int)cmd.m_wParam;
                        if (m_nStatType != 0)
                            m_Timer.Stop();
                        if (((double)cmd.m_lParam) != double.MinValue)
                        {
                            m_IntervalTime = (double)cmd.m_lParam;
                            if ((m_IntervalTime > 0))
                            {
                                // A positive window also becomes the timer interval: 0.5 s gives
                                // 500 ms.
                                m_Timer.Interval = (Int32)(m_IntervalTime * 1000);
                            }
                        }
                        GetNewData();
                    }
                    break;
                case 408:
                    {
                        bool isShowUnit = (bool)cmd.m_wParam;
                        m_bShowUnit = isShowUnit;
                        foreach (DigitalChat chat in m_Controllers)
                        {
                            chat.IsShowUnit = isShowUnit;
                        }
                    }
                    break;
                case 414:
                    // Only stored, saved with the layout and reported by Query 63.
                    statTL = (int)cmd.m_wParam;
                    break;
                case 415:
                    // Alarm on/off flags go into the template and into each cell's own model, so
                    // new and existing cells agree.
                    AlarmModel.UpAlarm1 = (bool)cmd.m_wParam;
                    for (int i = 0; i < m_Controllers.Count; i++)
                    {
                        m_Controllers[i].AlarmModel.UpAlarm1 = this.AlarmModel.UpAlarm1;
                    }
                    break;
                case 416:
                    {
                        // One brush is created and shared by the template and every cell. The
                        // threshold follows the same path, then analysis values are reapplied
                        // through ResetValue.
                        int mainColor = (int)cmd.m_wParam;
                        SolidBrush solidBrush = new SolidBrush(Color.FromArgb(mainColor));
                        AlarmModel.BrushForUpValue1 = solidBrush;
                        foreach (DigitalChat chat in m_Controllers)
                        {
                            chat.AlarmModel.BrushForUpValue1 = solidBrush;
                        }
                        double value = (double)cmd.m_lParam;
                        this.AlarmModel.UpValue1 = value;
                        foreach (DigitalChat chat in m_Controllers)
                        {
                            chat.AlarmModel.UpValue1 = value;
                        }
                        ResetValue();
                    }
                    break;
                case 417:
                    AlarmModel.UpAlarm2 = (bool)cmd.m_wParam;
                    for (int i = 0; i < m_Controllers.Count; i++)
                    {
                        m_Controllers[i].AlarmModel.UpAlarm2 = this.AlarmModel.UpAlarm2;
                    }
                    break;
                case 418:
                    {
                        int mainColor = (int)cmd.m_wParam;
                        SolidBrush solidBrush = new SolidBrush(Color.FromArgb(mainColor));
                        AlarmModel.BrushForUpValue2 = solidBrush;
                        foreach (DigitalChat chat in m_Controllers)
                        {
                            chat.AlarmModel.BrushForUpValue2 = solidBrush;
                        }
                        double value = (double)cmd.m_lParam;
                        AlarmModel.UpValue2 = value;
                        foreach (DigitalChat chat in m_Controllers)
                        {
                            chat.AlarmModel.UpValue2 = value;
                        }
                        ResetValue();
                    }
                    break;
                case 419:
                    {
                        int mainColor = (int)cmd.m_wParam;
                        SolidBrush solidBrush = new SolidBrush(Color.FromArgb(mainColor));
                        AlarmModel.BrushForNomalValue = solidBrush;
                        foreach (DigitalChat chat in m_Controllers)
                        {
                            chat.AlarmModel.BrushForNomalValue = solidBrush;
                        }
                        ResetValue();
                    }
                    break;
                case 420:
                    AlarmModel.LowAlarm2 = (bool)cmd.m_wParam;
                    for (int i = 0; i < m_Controllers.Count; i++)
                    {
                        m_Controllers[i].AlarmModel.LowAlarm2 = this.AlarmModel.LowAlarm2;
                    }
                    break;
                case 421:
                    {
                        int mainColor = (int)cmd.m_wParam;
                        SolidBrush solidBrush = new SolidBrush(Color.FromArgb(mainColor));
                        AlarmModel.BrushForLowValue2 = solidBrush;
                        foreach (DigitalChat chat in m_Controllers)
                        {
                            chat.AlarmModel.BrushForLowValue2 = solidBrush;
                        }
                        double value = (double)cmd.m_lParam;
                        AlarmModel.LowValue2 = value;
                        foreach (DigitalChat chat in m_Controllers)
                        {
                            chat.AlarmModel.LowValue2 = value;
                        }
                        ResetValue();
                    }
                    break;
                case 422:
                    AlarmModel.LowAlarm1 = (bool)cmd.m_wParam;
                    for (int i = 0; i < m_Controllers.Count; i++)
                    {
                        m_Controllers[i].AlarmModel.LowAlarm1 = this.AlarmModel.LowAlarm1;
                    }
                    break;
                case 423:
                    {
                        int mainColor = (int)cmd.m_wParam;
                        SolidBrush solidBrush = new SolidBrush(Color.FromArgb(mainColor));
                        AlarmModel.BrushForLowValue1 = solidBrush;
                        foreach (DigitalChat chat in m_Controllers)
                        {
                            chat.AlarmModel.BrushForLowValue1 = solidBrush;
                        }
                        double value = (double)cmd.m_lParam;
                        AlarmModel.LowValue1 = value;
                        foreach (DigitalChat chat in m_Controllers)
                        {
                            chat.AlarmModel.LowValue1 = value;
                        }
                        ResetValue();
                    }
                    break;
                default:
                    break;
            }
            // Every setting command ends with a repaint, unknown IDs included.
            m_Parent.Invalidate();
        }
    }
}
