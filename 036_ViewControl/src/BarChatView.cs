/*
 * Lays out one bar chart per signal in a grid inside the parent control and keeps the bars in step
 * with signal events, command ids and a saved XML layout. View-level settings such as axis, unit,
 * range, bar type, stat type and alarm limits live in fields here and are pushed into every
 * BarChat, and AddController copies them into each new one, so old and new bars agree. Signal data
 * events only raise m_bRefresChat; RefreshChat later reads the data, reduces it by the stat type,
 * sets each bar's value and invalidates the parent, and DrawAllLine paints. In analysis mode,
 * values are instead read from file at the anchored position by SetValue(BarChat). Every add or
 * delete runs ReCalculate, which first fixes the row and column counts in ResetRowAndColumn and
 * then hands each chart its cell rectangle in row-major order.
 */
namespace ViewControl
{
    using System;
    using System.Xml;
    using System.Linq;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    using ObdeVio;
    using Display;
    using Algorithm;

    internal class BarChatView : Chat
    {
        /// <summary>
        /// Size of one grid cell, not of the whole view. ResetRowAndColumn can shrink it to fit the
        /// chart rectangle, and ReCalculate raises it to the parent's minimum size.
        /// </summary>
        private int m_nWidth;
        private int m_nHeight;
        /// <summary>
        /// Column count of the grid. It is the chart count, capped at m_nVertical.
        /// </summary>
        private int m_nXSize;
        /// <summary>
        /// Row count of the grid, computed as ceiling(count / m_nVertical) in ResetRowAndColumn.
        /// </summary>
        private int m_nYSize;
        /// <summary>
        /// Largest number of charts per row. Command 1 changes it and query 2 with 'C' reports it.
        /// </summary>
        private int m_nVertical = 8;
        /// <summary>
        /// Selects how raw samples become a bar value: 0 takes a single sample, and 1 to 4 take
        /// fields of CalStatInfo. It also selects the coordinate range rule in SetMaxMinCoordValue.
        /// </summary>
        private int m_nStatType;
        /// <summary>
        /// When true, every chart uses the shared m_dMinCoordValue/m_dMaxCoordValue instead of its
        /// own signal range.
        /// </summary>
        private bool m_bMaxMinArea;
        private bool m_bShowUnit = true;
        private bool m_bShowAxis = true;
        private bool m_bShowMaxMin;
        /// <summary>
        /// Template alarm settings. New charts copy it through CopyData, and the alarm commands
        /// update both it and every existing chart.
        /// </summary>
        private AlarmModel AlarmModel;
        /// <summary>
        /// Shared range, applied to the charts only when m_bMaxMinArea is set or command 403 sends
        /// a double.
        /// </summary>
        private double m_dMinCoordValue = -20000d;
        private double m_dMaxCoordValue = 20000d;
        /// <summary>
        /// Window handle, resized by command 1 and passed to ViewUtil.SetSignalOff.
        /// </summary>
        private nint m_pWnd;
        private BarType m_BarType = BarType.ThreeD;
        /// <summary>
        /// One cell rectangle per grid slot, indexed the same way as m_Controllers.
        /// </summary>
        private List<Rectangle> m_Rects = new List<Rectangle>();
        private List<BarChat> m_Controllers = new List<BarChat>();
        /// <summary>
        /// Set for a view built from saved values with no live signals. It skips event registration
        /// and the fit-to-chart shrink, and LoadLayOut builds charts from the saved ranges.
        /// </summary>
        private bool isForWord;
        /// <summary>
        /// Stored by command 414, written as StatTL, read back on load and reported by query 63.
        /// </summary>
        private int statTL;
        /// <summary>
        /// Length of the statistics window. It is multiplied by the sample frequency to get a
        /// sample count, so 1000 Hz × 0.1 gives 100 samples.
        /// </summary>
        private double m_IntervalTime = 0.1;
        /// <summary>
        /// Anchor position from command 5. Times the sample frequency, it gives the read offset,
        /// and it is compared with the x positions of stat data.
        /// </summary>
        private double m_nPosAfter;
        /// <summary>
        /// Index passed to the file reads in SetValue(BarChat), set together with m_nPosAfter.
        /// </summary>
        private int m_nInstantIndex;
        /// <summary>
        /// When true, DrawAllLine calls SetAlarm on each chart after drawing it.
        /// </summary>
        public bool m_IsSupportAudioAlarm;

        #region Constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BarChatView(nint hWnd, int width, int height, bool isForWord = false)
        {
            // Width and height are the size of one cell. The AlarmModel created here is the
            // template copied into every chart.
            m_pWnd = hWnd;
            m_nWidth = width;
            m_nHeight = height;
            this.AlarmModel = new AlarmModel();
            this.isForWord = isForWord;
        }
        #endregion

        #region SetMaxCoordValue
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMaxCoordValue(double dValue)
        {
            // Stores the shared top and overwrites every chart's top, whatever m_bMaxMinArea is.
            m_dMaxCoordValue = dValue;
            foreach (BarChat chat in m_Controllers)
            {
                chat.SetMaxCoordValue(dValue);
            }
        }
        #endregion

        #region SetMinCoordValue
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMinCoordValue(double dValue)
        {
            // Stores the shared bottom and overwrites every chart's bottom, whatever m_bMaxMinArea
            // is.
            m_dMinCoordValue = dValue;
            foreach (BarChat chat in m_Controllers)
            {
                chat.SetMinCoordValue(dValue);
            }
        }
        #endregion

        #region SetUnitShow
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetUnitShow(bool bValue)
        {
            m_bShowUnit = bValue;
            foreach (BarChat chat in m_Controllers)
            {
                chat.IsShowUnit = bValue;
            }
        }
        #endregion

        #region SetAxisShow
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAxisShow(bool bValue)
        {
            // With no charts the method returns before storing bValue, so m_bShowAxis keeps its
            // old value.
            if (m_Controllers == null)
            {
                return;
            }
            if (m_Controllers.Count == 0)
            {
                return;
            }
            m_bShowAxis = bValue;

            // Every m_nVertical-th chart always shows its axis, whatever bValue is. With
            // m_nVertical 8 these are indices 7, 15 and so on, the right end of each full row.
            for (int i = 0; i < m_Controllers.Count; i++)
            {
                if ((i + 1) % m_nVertical == 0)
                {
                    m_Controllers[i].IsShowAxis = true;
                }
                else
                {
                    m_Controllers[i].IsShowAxis = bValue;
                }
            }
            // The last chart always shows its axis as well, which covers a short final row. With
            // 10 charts and 8 columns, index 9 is forced on.
            m_Controllers[m_Controllers.Count - 1].IsShowAxis = true;
        }
        #endregion

        #region SetMaxMinShow
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMaxMinShow(bool bValue)
        {
            m_bShowMaxMin = bValue;
            foreach (BarChat chat in m_Controllers)
            {
                chat.IsShowMaxMinValue = bValue;
            }
        }
        #endregion

        #region SetBarType
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetBarType(BarType barType)
        {
            m_BarType = barType;
            foreach (BarChat chat in m_Controllers)
            {
                chat.BarType = barType;
            }
        }
        #endregion

        #region ReCalculate
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReCalculate()
        {
            // The cast assumes m_Parent is a BaseControl; it is dereferenced below without a
            // check.
            BaseControl parent = m_Parent as BaseControl;
            // Runs first so m_nXSize/m_nYSize match the chart count and the cell may be shrunk.
            // The minimum clamps below can enlarge the cell again.
            ResetRowAndColumn();
            if (m_nWidth < parent.ControlMoveProcesser.MinWidth)
            {
                m_nWidth = parent.ControlMoveProcesser.MinWidth;
            }
            // The parent's minimum height includes the title bar, so the title height is taken off
            // to get a minimum for the cell alone.
            if (m_nHeight < parent.ControlMoveProcesser.MinHeight - GetTitleHeight())
            {
                m_nHeight = parent.ControlMoveProcesser.MinHeight - GetTitleHeight();
            }
            // Rebuilds the cells row by row. With 3 columns and 100×50 cells, slot 4 is nX 1, nY
            // 1, which gives (100, 50, 100, 50).
            m_Rects.Clear();
            for (int nY = 0; nY < m_nYSize; nY++)
            {
                for (int nX = 0; nX < m_nXSize; nX++)
                {
                    m_Rects.Add(new Rectangle(m_nWidth * nX, m_nHeight * nY, m_nWidth, m_nHeight));
                }
            }
            // m_Rects holds m_nXSize × m_nYSize ≥ chart count entries, so m_Rects[i] exists for
            // each chart.
            for (int i = 0; i < m_Controllers.Count; i++)
            {
                m_Controllers[i].ReCalculate(m_Rects[i]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetRowAndColumn()
        {
            Rectangle rtChart = (m_Parent as BaseControl).GetChartRect();
            int nChartWidth = rtChart.Width;
            int nChartHeight = rtChart.Height;
            int nCount = m_Controllers.Count;
            // Integer ceiling of count / m_nVertical. With 10 charts and 8 per row: (9/8)+1 = 2
            // rows and 8 columns. With 0 charts, (-1)/8 truncates to 0, which gives 1 row and 0
            // columns.
            m_nYSize = (nCount - 1) / m_nVertical + 1;
            if (nCount <= m_nVertical)
            {
                m_nXSize = nCount;
            }
            else
            {
                m_nXSize = m_nVertical;
            }
            if (!isForWord)
            {
                // Only shrinks, never grows. For example, a 600-wide chart area with 8 columns of
                // 100 gives 800 > 600, so the cell width becomes 75.
                if (m_nWidth * m_nXSize > nChartWidth)
                {
                    m_nWidth = nChartWidth / m_nXSize;
                }
                if (m_nHeight * m_nYSize > nChartHeight)
                {
                    m_nHeight = nChartHeight / m_nYSize;
                }
            }
            // Index of the first and last slot of each row. For 8 columns and 2 rows these are {0,
            // 8} and {7, 15}.
            List<int> colItem = new List<int>();
            List<int> lastColItem = new List<int>();
            for (int nY = 0; nY < m_nYSize; nY++)
            {
                int nOffset = nY * m_nXSize;
                colItem.Add(nOffset);
                lastColItem.Add(nOffset + m_nXSize - 1);
            }
            for (int i = 0; i < m_Controllers.Count; i++)
            {
                m_Controllers[i].IsFirstOfTheRow = colItem.Contains(i);
                m_Controllers[i].IsLastOfTheRow = lastColItem.Contains(i);
                // The first row is slots 0 to m_nXSize-1.
                m_Controllers[i].IsTheFirstRow = (i >= 0) && (i <= m_nXSize - 1);
                // The last row is slots m_nXSize*(m_nYSize-1) to m_nXSize*m_nYSize-1. With 10
                // charts in 8×2 that is 8 to 15, so charts 8 and 9 get the flag.
                m_Controllers[i].IsTheLastRow = (i >= m_nXSize * (m_nYSize - 1)) && (i <= m_nXSize * m_nYSize - 1);
            }
        }
        #endregion

        #region AddController

        [MethodImpl(MethodImplOptions.NoInlining)]
        private BarChat AddController(string name, string serialNumber, string runSerialNumber, double maxCV, double minCV, Signal signal = null)
        {
            // Signals whose GetMeasureType returns 57 or 56 get no chart. The method returns null,
            // and callers check for it before using the result.
            if (signal != null)
            {
                if (signal.GetMeasureType() == 57 || signal.GetMeasureType() == 56)
                {
                    return null;
                }
            }
            BarChat chat = new BarChat();
            chat.Signal = signal;
            chat.m_BarControl = m_Parent as BarControl;
            chat.SignalName = name;
            chat.IsShowAxis = m_bShowAxis;
            chat.IsShowUnit = m_bShowUnit;
            chat.IsShowMaxMinValue = m_bShowMaxMin;
            chat.BarType = m_BarType;
            // Copies the view's current alarm settings so the new bar matches those already shown.
            chat.AlarmModel.CopyData(this.AlarmModel);
            chat.SetStatType(m_nStatType);
            chat.SerialNumber = serialNumber;
            chat.RunSerialNumber = runSerialNumber;
            chat.MaxCV = maxCV;
            chat.MinCV = minCV;
            // Must follow the MaxCV/MinCV assignments, because SetMaxMinCoordValue reads them back
            // from the chart.
            SetMaxMinCoordValue(chat);
            chat.SetStyle(m_CurrentStyle);
            m_Controllers.Add(chat);
            // In Word mode there is no live signal to follow, so no events are subscribed.
            if (!isForWord)
            {
                RegisterSignal(signal);
            }
            // Every add relays the whole grid, since the row and column counts may change.
            ReCalculate();
            return chat;
        }
        #endregion

        #region SetMaxMinCoordValue
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMaxMinCoordValue(BarChat chat)
        {
            // The shared range overrides the per-signal range entirely.
            if (m_bMaxMinArea)
            {
                chat.SetMaxCoordValue(m_dMaxCoordValue);
                chat.SetMinCoordValue(m_dMinCoordValue);
                return;
            }
            double dMaxCV = chat.MaxCV;
            double dMinCV = chat.MinCV;
            // Stat types 0 to 2 keep the signal's own range. Any value outside 0 to 4 leaves the
            // chart's range unchanged.
            switch (m_nStatType)
            {
                case 0:
                case 1:
                case 2:
                {
                    chat.SetMaxCoordValue(dMaxCV);
                    chat.SetMinCoordValue(dMinCV);
                    return;
                }
                case 3:
                {
                    // Type 3 scales the top by 0.707 and pins the bottom at 0, so a signal max of
                    // 10 gives a range of 0 to 7.07.
                    chat.SetMaxCoordValue(dMaxCV * 0.707);
                    chat.SetMinCoordValue(0.0);
                    return;
                }
                case 4:
                {
                    // Type 4 keeps the signal's top but pins the bottom at 0.
                    chat.SetMaxCoordValue(dMaxCV);
                    chat.SetMinCoordValue(0.0);
                    return;
                }
            }
        }
        #endregion

        #region DeleteController
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteController(Signal signal)
        {
            // Unsubscribes first so no more events for this signal arrive while the chart is
            // removed.
            UnRegisterSignal(signal);
            // Matched by SerialNumber. If none matches, Find gives null and List.Remove removes
            // nothing, but the grid is still recalculated.
            BarChat chat = m_Controllers.Find(F => F.SerialNumber == signal.GetSerialNumber());
            m_Controllers.Remove(chat);
            ReCalculate();
        }
        #endregion

        #region CloseChat
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CloseChat()
        {
            // Clearing the flag makes a pending RefreshChat return early. The charts stay in the
            // list; only their signal events are detached.
            m_bRefresChat = false;
            foreach (BarChat chat in m_Controllers)
            {
                UnRegisterSignal(chat.Signal);
            }
        }
        #endregion

        #region DrawAllLine
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawAllLine(Graphics graph)
        {
            // Clears the whole surface with the panel color, then each chart paints inside the
            // cell ReCalculate gave it.
            graph.Clear(m_CurrentStyle.ClrChartPanel);

            foreach (BarChat chat in m_Controllers)
            {
                chat.Draw(graph);
                if (this.m_IsSupportAudioAlarm)
                {
                    chat.SetAlarm();
                }
            }
        }
        #endregion

        #region RegisterSignal
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterSignal(Signal signal)
        {
            if (signal == null)
            {
                return;
            }
            // Both deletion and closing of a signal route to SignalDeleted. Data changes only mark
            // a refresh as needed.
            signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(UpdateDataSource);
            signal.CoordinateChanged += new EventHandler<SignalEventArgs>(CoordinateChanged);
            signal.EventDelSignal += new EventHandler<SignalEventArgs>(SignalDeleted);
            signal.EventSignalClosed += new EventHandler<SignalEventArgs>(SignalDeleted);
            signal.EventStatusChanged += new EventHandler<SignalEventArgs>(SignalOff);
            signal.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalNameChanged);
            signal.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void signal_EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // Finds the chart whose signal has the same serial number as the event's signal, then
            // updates the shown name and repaints.
            BarChat chat = this.m_Controllers.Where(s => s.Signal != null && s.Signal.GetSerialNumber() == e.datachangesignal.GetSerialNumber()).FirstOrDefault();
            if (chat == null)
            {
                return;
            }
            chat.SignalName = e.datachangesignal.GetName();
            this.m_Parent.Invalidate();
        }
        #endregion

        #region UnRegisterSignal
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnRegisterSignal(Signal signal)
        {
            if (signal != null)
            {
                // Removing a newly built delegate works because delegates compare equal by target
                // and method, so each handler added in RegisterSignal is detached.
                signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                signal.CoordinateChanged -= new EventHandler<SignalEventArgs>(CoordinateChanged);
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(SignalOff);
                signal.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalNameChanged);
                signal.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // Matches on the signal's current serial number and copies it into chart.SerialNumber.
            // That field is the key that DeleteController, CoordinateChanged and UpdateDataSource
            // search by.
            BarChat chat = this.m_Controllers.Where(s => s.Signal != null && s.Signal.GetSerialNumber() == e.datachangesignal.GetSerialNumber()).FirstOrDefault();
            if (chat != null)
            {
                chat.SerialNumber = e.datachangesignal.GetSerialNumber();
            }
        }
        #endregion

        #region CoordinateChanged
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CoordinateChanged(object sender, SignalEventArgs e)
        {
            // Looks the chart up by SerialNumber, stores the signal's new range and reapplies it
            // through SetMaxMinCoordValue, so the shared-range mode and stat-type rules still win.
            BarChat chat = m_Controllers.Find(F => F.SerialNumber == e.datachangesignal.GetSerialNumber());
            chat.MaxCV = e.datachangesignal.GetMaxCoordValue();
            chat.MinCV = e.datachangesignal.GetMinCoordValue();
            SetMaxMinCoordValue(chat);
        }
        #endregion

        #region SignalDeleted
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SignalDeleted(object sender, SignalEventArgs e)
        {
            DeleteController(e.datachangesignal);
        }
        #endregion

        #region SignalOff
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SignalOff(object sender, SignalEventArgs e)
        {
            // Acts only when the status change turned the signal off, and passes the run serial
            // number of the first chart.
            if (!e.datachangesignal.IsSignalStatusON())
            {
                ViewUtil.SetSignalOff(m_Controllers[0].RunSerialNumber, e.datachangesignal, m_pWnd);
            }
        }
        #endregion

        #region Query
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Query(QueryCommand cmd)
        {
            // Results go back in cmd.m_wParam/m_lParam and the method always returns true. Ids not
            // listed leave cmd untouched.
            switch (cmd.m_OperateID)
            {
                case 0:
                {
                    // One SignalInfo per chart, carrying the run serial number the chart was added
                    // with.
                    List<SignalInfo> listSignal = new List<SignalInfo>();
                    foreach (BarChat m_Controller in m_Controllers)
                    {
                        SignalInfo info = new SignalInfo(m_Controller.Signal);
                        info.RunSerialNumber = m_Controller.RunSerialNumber;
                        listSignal.Add(info);
                    }
                    cmd.m_wParam = listSignal;
                    break;
                }
                case 2:
                {
                    // A 'C' request returns only the column limit m_nVertical.
                    if (cmd.m_wParam != null && (char)cmd.m_wParam == 'C')
                    {
                        cmd.m_wParam = m_nVertical;
                        break;
                    }
                    // Packs the column and row counts into X/Y and the total grid size into
                    // Width/Height. For example, 8×2 cells of 100×50 gives (8, 2, 800, 100), with
                    // the point (8, 2).
                    if (m_nXSize != 0)
                    {
                        cmd.m_wParam = new Rectangle(m_nXSize, m_nYSize, m_nWidth * m_nXSize, m_nHeight * m_nYSize);
                        Point pt = new Point();
                        pt.X = m_nXSize;
                        pt.Y = m_nYSize;
                        cmd.m_lParam = pt;
                    }
                    else
                    {
                        // With no columns, the size of one cell is reported and the point is (1,
                        // 1).
                        cmd.m_wParam = new Rectangle(m_nXSize, m_nYSize, m_nWidth, m_nHeight);
                        Point pt = new Point();
                        pt.X = 1;
                        pt.Y = 1;
                        cmd.m_lParam = pt;
                    }
                    break;
                }
                case 3:
                {
                    cmd.m_wParam = true;
                    break;
                }
                case 51:
                {
                    cmd.m_wParam = m_dMaxCoordValue;
                    cmd.m_lParam = m_dMinCoordValue;
                    break;
                }
                case 52:
                {
                    // Each alarm query returns a threshold or enable flag, with the brush color as
                    // an ARGB int where there is one.
                    cmd.m_wParam = this.AlarmModel.UpValue2;
                    cmd.m_lParam = this.AlarmModel.BrushForUpValue2.Color.ToArgb();
                    break;
                }
                case 53:
                {
                    cmd.m_wParam = this.AlarmModel.LowValue2;
                    cmd.m_lParam = this.AlarmModel.BrushForLowValue2.Color.ToArgb();
                    break;
                }
                case 54:
                {
                    cmd.m_wParam = this.AlarmModel.UpAlarm2;
                    break;
                }
                case 55:
                {
                    cmd.m_wParam = this.AlarmModel.LowAlarm2;
                    break;
                }
                case 56:
                {
                    cmd.m_wParam = 0;
                    cmd.m_lParam = this.AlarmModel.BrushForNomalValue.Color.ToArgb();
                    break;
                }
                case 57:
                {
                    cmd.m_wParam = m_bShowUnit;
                    break;
                }
                case 58:
                {
                    cmd.m_wParam = m_bShowMaxMin;
                    break;
                }
                case 59:
                {
                    cmd.m_wParam = m_bMaxMinArea;
                    break;
                }
                case 60:
                {
                    cmd.m_wParam = (int)m_BarType;
                    break;
                }
                case 61:
                {
                    cmd.m_wParam = m_nStatType;
                    break;
                }
                case 63:
                {
                    // Returns the stored statTL together with the statistics interval.
                    cmd.m_wParam = statTL;
                    cmd.m_lParam = m_IntervalTime;
                    break;
                }
                case 117:
                {
                    cmd.m_wParam = this.AlarmModel.UpAlarm1;
                    break;
                }
                case 118:
                {
                    cmd.m_wParam = this.AlarmModel.UpValue1;
                    cmd.m_lParam = this.AlarmModel.BrushForUpValue1.Color.ToArgb();
                    break;
                }
                case 119:
                {
                    cmd.m_wParam = this.AlarmModel.LowAlarm1;
                    break;
                }
                case 120:
                {
                    cmd.m_wParam = this.AlarmModel.LowValue1;
                    cmd.m_lParam = this.AlarmModel.BrushForLowValue1.Color.ToArgb();
                    break;
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetTitleHeight()
        {
            // Without a parent there is no title bar, so 0 is used.
            if (m_Parent == null)
            {
                return 0;
            }
            return (m_Parent as BaseControl).GetTitleHeight();
        }
        #endregion

        #region ReceiveOperateID

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReceiveOperateID(Command cmd)
        {
            // Forwards the command to sync-view listeners before applying it, unless
            // m_bSendSyncView was cleared by a direct SyncReceiveOperateID call.
            if (EventSendSyncViewOperate != null && m_bSendSyncView)
            {
                EventSendSyncViewOperate(cmd, this);
            }
            switch (cmd.m_OperateID)
            {
                case 0:
                {
                    // The new total size is split into cells. For example, 800×100 over 8×2 gives
                    // 100×50. The column check keeps the division defined.
                    if ((cmd.m_wParam is Rectangle) && m_nXSize > 0)
                    {
                        Rectangle rect = (Rectangle)cmd.m_wParam;
                        m_nWidth = rect.Width / m_nXSize;
                        m_nHeight = rect.Height / m_nYSize;
                        ReCalculate();
                    }
                    break;
                }
                case 3:
                {
                    if (cmd.m_wParam is Signal)
                    {
                        Signal item = (Signal)cmd.m_wParam;
                        // m_lParam carries the run serial number the new chart is tied to.
                        BarChat chat = AddController(item.GetName(), item.GetSerialNumber(), (string)cmd.m_lParam, item.GetMaxCoordValue(), item.GetMinCoordValue(), item);
                        if (chat != null)
                        {
                            // In analysis mode this reads the bar's value at the current anchor
                            // position. Otherwise it returns without setting one.
                            SetValue(chat);
                        }
                    }
                    break;
                }
                case 4:
                {
                    if (cmd.m_wParam is Signal)
                    {
                        DeleteController((Signal)cmd.m_wParam);
                    }
                    break;
                }
                case 7:
                {
                    // Batch form: m_lParam says add (true) or remove (false), and m_wParam maps
                    // each signal to its run serial number.
                    bool bAdd = (bool)cmd.m_lParam;
                    Dictionary<Signal, string> dictSignals = cmd.m_wParam as Dictionary<Signal, string>;
                    if (bAdd)
                    {
                        // Except skips signals that already have a chart, so a repeated add does
                        // not create duplicates.
                        foreach (Signal signal in dictSignals.Keys.Except(m_Controllers.Select(t => t.Signal)))
                        {
                            BarChat chat = AddController(signal.GetName(), signal.GetSerialNumber(), dictSignals[signal], signal.GetMaxCoordValue(), signal.GetMinCoordValue(), signal);
                            if (chat != null)
                            {
                                SetValue(chat);
                            }
                        }
                    }
                    else
                    {
                        foreach (Signal signal in dictSignals.Keys)
                        {
                            DeleteController(signal);
                        }
                    }
                    break;
                }
            }
            // Display settings are handled by the same switch used for synced views, which clears
            // m_bSendSyncView. The flag is restored afterwards so the next local command is
            // forwarded again.
            SyncReceiveOperateID(cmd);
            m_bSendSyncView = true;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetValue(BarChat chat, float[] data, int index)
        {
            // valueMin is set only for stat type 2. Every other type passes 0 as the minimum.
            double value = 0.0, valueMin = 0.0;
            CalStatInfo info = new CalStatInfo();
            if (m_nStatType == 0)
            {
                // Type 0 uses the single sample at index. Callers pass the last valid index.
                value = data[index];
            }
            else
            {
                // The other types compute statistics over the buffer from 0 up to index, capped at
                // the buffer length. Callers pass Length-1 or nReadBytes-1.
                info.CalStat(0L, (index < data.Length) ? index : data.Length, data);
            }
            // Picks one CalStatInfo field per stat type. Type 0 already has its value, and any
            // other unlisted type leaves 0.
            switch (m_nStatType)
            {
                case 1:
                {
                    value = info.m_fltValueAve;
                    break;
                }
                case 2:
                {
                    value = info.m_fltValueMax;
                    valueMin = info.m_fltValueMin;
                    break;
                }
                case 3:
                {
                    value = info.m_fltValueVir1;
                    break;
                }
                case 4:
                {
                    value = info.m_fltValueVir;
                    break;
                }
            }
            chat.SetValue(value, valueMin);
        }
        #endregion

        #region UpdateDataSource
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            Signal signal = args.datachangesignal;
            // Events for block serials or signals without a chart are ignored.
            BarChat chat = this.m_Controllers.Find(F => F.SerialNumber == signal.GetSerialNumber() && !signal.IsBlcokSerial());
            if (chat == null)
            {
                return;
            }
            // Only marks that new data exists. Reading is deferred to RefreshChat, so several
            // events between refreshes cost one read.
            m_bRefresChat = true;
        }
        #endregion

        #region RefreshChat
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RefreshChat()
        {
            // Does nothing while frozen or when no data event arrived since the last refresh.
            if (m_bFreeze || !m_bRefresChat)
            {
                return;
            }
            foreach (BarChat chat in m_Controllers)
            {
                Signal signal = chat.Signal;
                if (signal.IsTimeSerial())
                {
                    // One-element placeholder. ProcessData may replace it through ref, and it
                    // advances chat.LastPosition so the next call continues from there.
                    float[] fData = new float[1];
                    bool bHasData = ViewUtil.ProcessData(signal, m_nStatType, m_IntervalTime, ref fData, ref chat.LastPosition);
                    if (bHasData && fData != null && fData.Length > 0)
                    {
                        // The whole returned buffer is reduced, ending at its last sample.
                        SetValue(chat, fData, fData.Length - 1);
                    }
                }
                else if (signal.IsStatSerial())
                {
                    // Stat serials already hold computed values, so the latest one is shown
                    // directly.
                    chat.SetValue(signal.GetLastStatBufferValue(), 0.0);
                }
            }
            // Repaints once after all bars are updated, then clears the flag so nothing repeats
            // until new data arrives.
            this.m_Parent.Invalidate();
            m_bRefresChat = false;
        }
        #endregion

        #region SaveLayOut
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            if (m_Controllers == null)
            {
                return;
            }
            // Writes one MiddleData element of view settings plus the alarm model, then one
            // LineController per chart. The element and key names must match the ones LoadLayOut
            // reads.
            XmlElement ChatElement = node.OwnerDocument.CreateElement("MiddleData");
            ChatElement.AddChild("TotalLine", m_Controllers.Count);
            ChatElement.AddChild("Vertical", m_nVertical);
            ChatElement.AddChild("XSize", m_nXSize);
            ChatElement.AddChild("YSize", m_nYSize);
            ChatElement.AddChild("Cap", m_bShowUnit);
            ChatElement.AddChild("Axis", m_bShowAxis);
            ChatElement.AddChild("ShMM", m_bShowMaxMin);
            ChatElement.AddChild("StatT", m_nStatType);
            ChatElement.AddChild("StatTL", statTL);
            ChatElement.AddChild("TL", m_IntervalTime);
            ChatElement.AddChild("DrawT", (int)m_BarType);
            ChatElement.AddChild("MaxCV", m_dMaxCoordValue);
            ChatElement.AddChild("MinCV", m_dMinCoordValue);
            ChatElement.AddChild("MMArea", m_bMaxMinArea);
            ChatElement.AddChild("ClrChartPanel", m_CurrentStyle.ClrChartPanel.ToArgb());
            ChatElement.AddChild("ClrCoord", m_CurrentStyle.ClrCoord.ToArgb());
            ChatElement.AddChild("ClrYAxis", m_CurrentStyle.ClrYAxis.ToArgb());
            ChatElement.AddChild("PosAfter", m_nPosAfter);
            this.AlarmModel.SaveLayOut(ChatElement);
            node.AppendChild(ChatElement);
            for (int i = 0; i < m_Controllers.Count; i++)
            {
                Signal signal = m_Controllers[i].Signal;
                XmlElement LineElement = node.OwnerDocument.CreateElement("LineController");
                XmlElement SignalNumElement = node.OwnerDocument.CreateElement("AxisDataCondition");
                XmlAttribute attribute = node.OwnerDocument.CreateAttribute("AxisType");
                attribute.Value = "Y";
                SignalNumElement.Attributes.Append(attribute);
                SignalNumElement.AddChild("SignalType", signal.GetSignalType());
                // When asked, a chart on the online run with an associated signal is saved under
                // that signal's serial number and the active run serial number, so it resolves to
                // the associated signal on reload.
                if (replaceInfo.NeedSaveAssicateSignalInfo && m_Controllers[i].RunSerialNumber == "OnLineRunSerialNumber" && signal.AssicateSignal != null)
                {
                    SignalNumElement.AddChild("SerialNumber", signal.AssicateSignal.GetSerialNumber());
                    SignalNumElement.AddChild("RunSerialNumber", replaceInfo.ActiveRunSerialNumber);
                }
                else
                {
                    SignalNumElement.AddChild("SerialNumber", signal.GetSerialNumber());
                    SignalNumElement.AddChild("RunSerialNumber", m_Controllers[i].RunSerialNumber);
                }
                SignalNumElement.AddChild("SignalName", m_Controllers[i].SignalName);
                LineElement.AppendChild(SignalNumElement);
                XmlElement el = node.OwnerDocument.CreateElement("LayOutData");
                // The bar's current value is saved as LineSourceDataY, and LoadLayOut restores it
                // as the bar's first value.
                el.AddChild("LineSourceDataY", m_Controllers[i].GetValue());
                el.AddChild("MaxCV", m_Controllers[i].MaxCV);
                el.AddChild("MinCV", m_Controllers[i].MinCV);
                LineElement.AppendChild(el);
                node.AppendChild(LineElement);
            }
        }
        #endregion

        #region LoadLayOut
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoadLayOut(XmlNode chatnode, IFindSignal findSignal = null, ISignalInfoQuery siQuery = null)
        {
            // Outside Word mode, a signal finder is required to turn saved serial numbers back
            // into signals.
            if (!isForWord && (findSignal == null || m_Controllers == null))
            {
                return;
            }
            int nSignalType = -1;
            int nColor = 0;
            int nBarType = 0;
            double LineSourceDataY = 0.0, MaxCV = 0.0, MinCV = 0.0;
            string sSignalName = "", sSerialNumber = "", sRunSerialNumber = "";
            // View settings are read before any chart is created, so AddController copies the
            // loaded unit, axis, max/min, bar type, stat type and alarm settings into each new
            // chart.
            XmlNode node = chatnode.SelectSingleNode("MiddleData");
            node.GetValue("Vertical", ref m_nVertical);
            node.GetValue("XSize", ref m_nXSize);
            node.GetValue("YSize", ref m_nYSize);
            node.GetValue("Cap", ref m_bShowUnit);
            node.GetValue("Axis", ref m_bShowAxis);
            node.GetValue("ShMM", ref m_bShowMaxMin);
            node.GetValue("StatT", ref m_nStatType);
            node.GetValue("StatTL", ref statTL);
            node.GetValue("TL", ref m_IntervalTime);
            // Charts that already exist get the loaded stat type. TotalLine is written on save but
            // not read here.
            for (int i = 0; i < m_Controllers.Count; i++)
            {
                m_Controllers[i].SetStatType(m_nStatType);
            }
            node.GetValue("DrawT", ref nBarType);
            m_BarType = (BarType)nBarType;
            node.GetValue("MaxCV", ref m_dMaxCoordValue);
            node.GetValue("MinCV", ref m_dMinCoordValue);
            node.GetValue("MMArea", ref m_bMaxMinArea);
            node.GetValue("ClrChartPanel", ref nColor);
            m_CurrentStyle.ClrChartPanel = Color.FromArgb(nColor);
            node.GetValue("ClrCoord", ref nColor);
            m_CurrentStyle.ClrCoord = Color.FromArgb(nColor);
            node.GetValue("ClrYAxis", ref nColor);
            m_CurrentStyle.ClrYAxis = Color.FromArgb(nColor);
            node.GetValue("PosAfter", ref m_nPosAfter);
            this.AlarmModel.LoadLayOut(node);

            // Each saved LineController becomes a chart, in saved order.
            foreach (XmlNode node2 in chatnode.SelectNodes("LineController"))
            {
                XmlNode conditionNode = node2.SelectSingleNode("AxisDataCondition");
                conditionNode.GetValue("SignalName", ref sSignalName);
                conditionNode.GetValue("SerialNumber", ref sSerialNumber);
                conditionNode.GetValue("SignalType", ref nSignalType);
                conditionNode.GetValue("RunSerialNumber", ref sRunSerialNumber);
                XmlNode node3 = node2.SelectSingleNode("LayOutData");
                node3.GetValue("LineSourceDataY", ref LineSourceDataY);
                node3.GetValue("MaxCV", ref MaxCV);
                node3.GetValue("MinCV", ref MinCV);
                // Word mode builds bars from the saved range and value alone, with no Signal
                // attached. AddController's ReCalculate then recomputes the grid from the chart
                // count.
                if (isForWord)
                {
                    m_nXSize = 1;
                    m_nYSize = 1;
                    AddController(sSignalName, sSerialNumber, sRunSerialNumber, MaxCV, MinCV);
                    this.m_Controllers[this.m_Controllers.Count - 1].SetValue(LineSourceDataY, 0.0);
                }
                else
                {
                    // Lookup by run serial number, signal type and serial number. Signals that are
                    // not found are skipped, so the grid may hold fewer charts than were saved.
                    Signal signal = findSignal.FindSignal(sRunSerialNumber, nSignalType, sSerialNumber);
                    if (signal == null)
                    {
                        continue;
                    }
                    // The range comes from the live signal, not from the saved MaxCV/MinCV.
                    AddController(sSignalName, sSerialNumber, sRunSerialNumber, signal.GetMaxCoordValue(), signal.GetMinCoordValue(), signal);
                    this.m_Controllers[this.m_Controllers.Count - 1].SetValue(LineSourceDataY, 0.0);
                }
            }
        }
        #endregion

        #region Load And Save Word Data

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool SaveWordData(string strPath)
        {
            // Always returns false without touching the path.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadWordData(string strPath)
        {
            // Always returns false without touching the path.
            return false;
        }
        #endregion

        #region Message
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool KeyDown(Keys key, nint pWnd)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool KeyUp(Keys key, nint pWnd)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LButtonDblClk(Point point, nint pWnd)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LButtonDown(Point point, nint pWnd)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LButtonUp(Point point, nint pWnd)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool MouseMove(Point point, nint pWnd)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool MouseWheel(long detal, nint pWnd)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool RButtonDown(Point point, nint pWnd)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool RButtonUp(Point point, nint pWnd)
        {
            return false;
        }
        #endregion
        #region MessageOperate

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Resets every bar to zero when a sample starts.
            foreach (BarChat chat in m_Controllers)
            {
                chat.SetValue(0.0, 0.0);
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SyncReceiveOperateID(Command cmd)
        {
            // Cleared here so a direct call from another view leaves forwarding off for the next
            // ReceiveOperateID. ReceiveOperateID sets it back to true after its own call.
            m_bSendSyncView = false;
            switch (cmd.m_OperateID)
            {
                case 1:
                {
                    // New column limit. The grid counts are recomputed and the window resized to
                    // cell × count plus the title. For example, 10 charts at 5 per row gives 5×2,
                    // so the window is 500 wide for 100-wide cells.
                    this.m_nVertical = ObdeVio.ExtFun.ToInt(cmd.m_wParam.ToString());
                    ResetRowAndColumn();
                    if (m_pWnd != IntPtr.Zero)
                    {
                        Control wnd = Control.FromHandle(m_pWnd);
                        wnd.Width = m_nWidth * m_nXSize;
                        wnd.Height = m_nHeight * m_nYSize + GetTitleHeight();
                    }
                    break;
                }
                case 5:
                {
                    // The anchor carries the position and index that SetValue(BarChat) reads at.
                    // Every bar is then refreshed from file.
                    AnchorPointEventArgs anchor = (AnchorPointEventArgs)cmd.m_wParam;
                    m_nPosAfter = anchor.m_pos;
                    m_nInstantIndex = anchor.m_nIntantIndex;
                    SetValueByPos();
                    break;
                }
                case 106:
                {
                    if (cmd.m_wParam is bool)
                    {
                        SetAxisShow((bool)cmd.m_wParam);
                    }
                    break;
                }
                case 403:
                {
                    // A string asks each chart to return to its own signal top; a double sets the
                    // shared top. The bottom is handled the same way through m_lParam. Neither
                    // changes m_bMaxMinArea.
                    if (cmd.m_wParam is string)
                    {
                        foreach (BarChat chat in m_Controllers)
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
                        foreach (BarChat chat in m_Controllers)
                        {
                            chat.SetMinCoordValue(chat.MinCV);
                        }
                    }
                    else if (cmd.m_lParam is double)
                    {
                        SetMinCoordValue((double)cmd.m_lParam);
                    }
                    break;
                }
                case 405:
                {
                    m_nStatType = (int)cmd.m_wParam;
                    // double.MinValue in m_lParam means keep the current interval and change only
                    // the stat type.
                    if ((double)cmd.m_lParam != double.MinValue)
                    {
                        m_IntervalTime = (double)cmd.m_lParam;
                    }
                    for (int i = 0; i < m_Controllers.Count; i++)
                    {
                        // Each chart gets the new stat type, and its range is redone because types
                        // 3 and 4 pin the bottom at 0.
                        m_Controllers[i].SetStatType(m_nStatType);
                        SetMaxMinCoordValue(m_Controllers[i]);
                    }
                    break;
                }
                case 406:
                {
                    if (cmd.m_wParam is bool)
                    {
                        // Only the flag is stored. Existing ranges change the next time
                        // SetMaxMinCoordValue runs for a chart.
                        m_bMaxMinArea = (bool)cmd.m_wParam;
                    }
                    break;
                }
                case 407:
                {
                    if (cmd.m_wParam is int)
                    {
                        SetBarType((BarType)((int)cmd.m_wParam));
                    }
                    break;
                }
                case 408:
                {
                    if (cmd.m_wParam is bool)
                    {
                        SetUnitShow((bool)cmd.m_wParam);
                    }
                    break;
                }
                case 410:
                {
                    if (cmd.m_wParam is bool)
                    {
                        SetMaxMinShow((bool)cmd.m_wParam);
                    }
                    break;
                }
                case 414:
                {
                    statTL = (int)cmd.m_wParam;
                    break;
                }
                case 415:
                {
                    // Each alarm command writes the template and then every chart, so current and
                    // future charts agree.
                    this.AlarmModel.UpAlarm1 = (bool)cmd.m_wParam;
                    for (int i = 0; i < m_Controllers.Count; i++)
                    {
                        m_Controllers[i].AlarmModel.UpAlarm1 = this.AlarmModel.UpAlarm1;
                    }
                    break;
                }
                case 416:
                {
                    int nColor = (int)cmd.m_wParam;
                    // One brush instance is shared by the template and all charts.
                    SolidBrush brush = new SolidBrush(Color.FromArgb(nColor));
                    this.AlarmModel.BrushForUpValue1 = brush;
                    foreach (BarChat chat in m_Controllers)
                    {
                        chat.AlarmModel.BrushForUpValue1 = brush;
                    }
                    double dValue = (double)cmd.m_lParam;
                    this.AlarmModel.UpValue1 = dValue;
                    foreach (BarChat chat in m_Controllers)
                    {
                        chat.AlarmModel.UpValue1 = dValue;
                    }
                    break;
                }
                case 417:
                {
                    this.AlarmModel.UpAlarm2 = (bool)cmd.m_wParam;
                    for (int i = 0; i < m_Controllers.Count; i++)
                    {
                        m_Controllers[i].AlarmModel.UpAlarm2 = this.AlarmModel.UpAlarm2;
                    }
                    break;
                }
                case 418:
                {
                    int nColor = (int)cmd.m_wParam;
                    SolidBrush brush = new SolidBrush(Color.FromArgb(nColor));
                    this.AlarmModel.BrushForUpValue2 = brush;
                    foreach (BarChat chat in m_Controllers)
                    {
                        chat.AlarmModel.BrushForUpValue2 = brush;
                    }
                    double dValue = (double)cmd.m_lParam;
                    this.AlarmModel.UpValue2 = dValue;
                    foreach (BarChat chat in m_Controllers)
                    {
                        chat.AlarmModel.UpValue2 = dValue;
                    }
                    break;
                }
                case 419:
                {
                    int nColor = (int)cmd.m_wParam;
                    SolidBrush brush = new SolidBrush(Color.FromArgb(nColor));
                    this.AlarmModel.BrushForNomalValue = brush;
                    foreach (BarChat chat in m_Controllers)
                    {
                        chat.AlarmModel.BrushForNomalValue = brush;
                    }
                    // In analysis mode, the normal-value color change also relays the grid.
                    if (this.m_isAnalysisChat)
                    {
                        ReCalculate();
                    }
                    break;
                }
                case 420:
                {
                    this.AlarmModel.LowAlarm2 = (bool)cmd.m_wParam;
                    for (int i = 0; i < m_Controllers.Count; i++)
                    {
                        m_Controllers[i].AlarmModel.LowAlarm2 = this.AlarmModel.LowAlarm2;
                    }
                    break;
                }
                case 421:
                {
                    int nColor = (int)cmd.m_wParam;
                    SolidBrush brush = new SolidBrush(Color.FromArgb(nColor));
                    this.AlarmModel.BrushForLowValue2 = brush;
                    foreach (BarChat chat in m_Controllers)
                    {
                        chat.AlarmModel.BrushForLowValue2 = brush;
                    }
                    double dValue = (double)cmd.m_lParam;
                    this.AlarmModel.LowValue2 = dValue;
                    foreach (BarChat chat in m_Controllers)
                    {
                        chat.AlarmModel.LowValue2 = dValue;
                    }
                    break;
                }
                case 422:
                {
                    this.AlarmModel.LowAlarm1 = (bool)cmd.m_wParam;
                    for (int i = 0; i < m_Controllers.Count; i++)
                    {
                        m_Controllers[i].AlarmModel.LowAlarm1 = this.AlarmModel.LowAlarm1;
                    }
                    break;
                }
                case 423:
                {
                    int nColor = (int)cmd.m_wParam;
                    SolidBrush brush = new SolidBrush(Color.FromArgb(nColor));
                    this.AlarmModel.BrushForLowValue1 = brush;
                    foreach (BarChat chat in m_Controllers)
                    {
                        chat.AlarmModel.BrushForLowValue1 = brush;
                    }
                    double dValue = (double)cmd.m_lParam;
                    this.AlarmModel.LowValue1 = dValue;
                    foreach (BarChat chat in m_Controllers)
                    {
                        chat.AlarmModel.LowValue1 = dValue;
                    }
                    break;
                }
            }
            // Every synced command ends with a repaint of the parent.
            this.m_Parent.Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetValueByPos()
        {
            // Rereads every bar at the current anchor. Used after an anchor move and at the end of
            // a sample.
            foreach (BarChat chat in m_Controllers)
            {
                SetValue(chat);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetValue(BarChat chat)
        {
            // Outside analysis mode the values come from RefreshChat, so nothing is read from file
            // here.
            if (!m_isAnalysisChat)
            {
                return;
            }
            float[] data = null;
            float[] xPosData = null;
            Signal signal = chat.Signal;
            // The anchor converted to a sample offset. For example, 1000 Hz × 2.5 gives 2500.
            long nInstantOffset = (long)(signal.GetSampleFreq() * m_nPosAfter);
            if (signal.IsTimeSerial())
            {
                int nInstantIndex = m_nInstantIndex;
                if (m_nStatType == 0)
                {
                    // Type 0 reads one sample at the anchor and shows it directly.
                    signal.ReadSerialDataFromFile(nInstantIndex, nInstantOffset, 1L, ref data, ref xPosData, false);
                    if (data != null && data.Length > 0)
                    {
                        chat.SetValue(data[0], 0.0);
                    }
                }
                else if (signal.GetDataType() == 0)
                {
                    // Reads a window that ends at the anchor. With 1000 Hz and 0.1, that is 100
                    // samples starting at 2400. The start is clamped to 0 when the anchor is
                    // closer to the beginning than one window.
                    int nReadCount = (int)(signal.GetSampleFreq() * m_IntervalTime);
                    long nStart = (nInstantOffset - nReadCount > 0L) ? nInstantOffset - nReadCount : 0L;
                    long nReadBytes = signal.ReadSerialDataFromFile(nInstantIndex, nStart, nReadCount, ref data, ref xPosData, false);
                    if (nReadBytes > 0L)
                    {
                        // The count returned by the read sets the last index used for the
                        // statistics.
                        SetValue(chat, data, ((int)nReadBytes) - 1);
                    }
                }
            }
            else if (signal.IsStatSerial())
            {
                List<float[]> listDatas = null;
                // Reads up to 100000 stat points from the anchor offset.
                signal.ReadStatDataFromFile(m_nInstantIndex, nInstantOffset, 100000L, out data, out xPosData, out listDatas);
                if (data.Length == 0)
                {
                    return;
                }
                double value = 0.0;
                bool bMarked = false;
                // Takes the first point whose x position lies past the anchor; the last element is
                // never checked. If none matches, the first value is shown.
                for (int index = 0; index < (data.Length - 1); index++)
                {
                    if (xPosData[index] > m_nPosAfter)
                    {
                        bMarked = true;
                        value = data[index];
                        break;
                    }
                }
                if (!bMarked)
                {
                    value = data[0];
                }
                chat.SetValue(value, 0.0);
            }
        }

        #endregion

        #region EndSample
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool EndSample()
        {
            // Brings every bar to the anchor position before the base end-of-sample handling runs.
            SetValueByPos();
            return base.EndSample();
        }
        #endregion

        #region ReSetStyleParam
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReSetStyleParam()
        {
            // Runs the base first, then pushes m_CurrentStyle into every chart so the bars match
            // the view's style.
            base.ReSetStyleParam();
            foreach (BarChat chat in m_Controllers)
            {
                chat.SetStyle(this.m_CurrentStyle);
            }
        }
        #endregion
    }
}
