/*
 * Lays out one dial gauge per added signal in a grid of equal cells and draws them into an
 * off-screen bitmap that a scroll bar pans across the host panel. View-wide settings live in
 * fields here; each setting command stores the value and pushes it to every NewMeterChat, and
 * AddController copies the current values into each new gauge. Any change in gauge count or cell
 * size goes through ReCalculate, which rebuilds the cell rectangles and the scroll parameters
 * before the next DrawAllLine. Signal events only flag a repaint or update one gauge, and
 * RefreshChat later turns that flag into an Invalidate on the UI thread. SaveLayOut and LoadLayOut
 * use the same XML element names, so a saved layout can rebuild the same gauges.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using Algorithm;
using Display;
using System.Windows.Forms;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// Chat subclass for the meter view; it owns the gauge list, the grid geometry and the shared
    /// alarm template, and answers the base class's command, query, layout and mouse hooks.
    /// </summary>
    class NewMeterChatView : Chat
    {
        /// <summary>
        /// Template alarm settings: each new gauge copies it in AddController, and every alarm
        /// command writes both this object and each gauge's own model so later gauges inherit the
        /// change.
        /// </summary>
        AlarmModel m_AlarmModel { get; set; }
        /// <summary>
        /// Stored by ANALYSISGETDATAByTLPART, returned by the TL query and saved as "StatTL";
        /// nothing in this class draws with it.
        /// </summary>
        int m_StatTL;
        /// <summary>
        /// Upper limit on gauges per row: ResetRowAndColumn uses min(count, m_Vertical) columns and
        /// as many rows as needed, so 5 gauges with the default 4 give 4 columns and 2 rows.
        /// </summary>
        int m_Vertical = 4;  //图表连接时，默认图表为竖排的情况
        /// <summary>
        /// Size of one grid cell in pixels, not of the whole view; ResetRowAndColumn may shrink it
        /// to fit the chart rectangle and ReCalculate may raise it to the parent's minimum size.
        /// </summary>
        int m_Width;
        int m_Height;
        /// <summary>
        /// m_XSize is the column count and m_YSize the row count, both recomputed from the gauge
        /// count by ResetRowAndColumn.
        /// </summary>
        int m_XSize;
        int m_YSize;  //图表行列数
        /// <summary>
        /// Mapped by SetMeterType to the dial's sweep angle in degrees.
        /// </summary>
        int m_MeterType = 3;       //仪表图表, 默认为3. 3/4圆
        bool m_IsShowUnit = true;
        /// <summary>
        /// Statistic type pushed to every gauge's value source; set by ANALYSISGETDATA and returned
        /// by GETLINECHATCUTDOWN.
        /// </summary>
        int m_StatType;
        /// <summary>
        /// Pushed to every gauge's value source; ANALYSISGETDATA replaces it only when its double
        /// parameter is not double.MinValue.
        /// </summary>
        double m_IntervalTime = 0.1;
        /// <summary>
        /// View-wide dial range, applied to each gauge only while m_ShowMaxMinArea is true;
        /// otherwise each gauge uses its own signal's range.
        /// </summary>
        double m_MinCoordValue = -20000d;
        double m_MaxCoordValue = 20000d;
        /// <summary>
        /// Whether each gauge draws its max/min values; pushed to all gauges by SetMaxMinShow.
        /// </summary>
        bool m_ShowMaxMin;
        /// <summary>
        /// Chooses the range source in SetMaxMinCoordValue: true for the view-wide
        /// m_MaxCoordValue/m_MinCoordValue, false for the signal's own range.
        /// </summary>
        bool m_ShowMaxMinArea = false;
        /// <summary>
        /// Cell rectangles in row-major order; m_Rects[i] belongs to m_Controllers[i], and there
        /// are at least as many cells as gauges.
        /// </summary>
        List<Rectangle> m_Rects = new List<Rectangle>();
        /// <summary>
        /// Gauges in the order they were added; that order decides which cell each one gets.
        /// </summary>
        List<NewMeterChat> m_Controllers = new List<NewMeterChat>();   
        /// <summary>
        /// Host window handle: passed to ViewUtil.SetSignalOff, and used by CHANGECHATSHAPE to
        /// resize the hosting control when it is not IntPtr.Zero.
        /// </summary>
        IntPtr m_Hwnd;
        /// <summary>
        /// Analysis anchor position and instant index set by SHOWANALYSISCHAT; both are copied into
        /// every gauge, including gauges added later.
        /// </summary>
        double m_PosAfter;
        int m_Instantindex = 0;
        /// <summary>
        /// Export mode: no signal events are subscribed, cells are not shrunk to the chart
        /// rectangle, and LoadLayOut rebuilds gauges from saved values without looking up signals.
        /// </summary>
        bool m_IsForWord = false;
        /// <summary>
        /// Owns the off-screen data bitmap, the visible window position and the scroll bar drawing
        /// and hit testing.
        /// </summary>
        BaseDrawScrollBar m_BaseDrawScrollBar;

        /// <summary>
        /// Stores the host handle and initial cell size and creates an empty alarm template; gauges
        /// are only created later through ADD, ADDALLLINECHART or LoadLayOut.
        /// </summary>
        public NewMeterChatView(IntPtr hWnd, int width, int height, bool isForWord = false)
        {
            m_Hwnd = hWnd;
            m_Width = width;
            m_Height = height;
            m_IsForWord = isForWord;
            m_AlarmModel = new AlarmModel();
            m_BaseDrawScrollBar = new BaseDrawScrollBar();
        }

        /// <summary>
        /// Builds one gauge: the value source gets the signal identity plus the view's current
        /// analysis settings, the drawer gets label, unit, range, style and alarms; the gauge is
        /// then appended, all gauges get the meter type again, the signal is subscribed unless in
        /// export mode, and the grid is recomputed. The gauge is returned so the caller can fetch
        /// data or set a saved value.
        /// </summary>
        NewMeterChat AddController(string name, string unit, string serialNumber, string runSerialNumber, int signalType, double maxCV, double minCV, Signal signal = null)
        {
            NewMeterChat controller = new NewMeterChat();
            controller.GetNewGetMeterSignalValue().m_SelectSignal = signal;
            controller.GetNewGetMeterSignalValue().m_SignalType = signalType;
            controller.GetNewGetMeterSignalValue().m_SerialNumber = serialNumber;
            controller.GetNewGetMeterSignalValue().m_RunSerialNumber = runSerialNumber;
            controller.GetNewGetMeterSignalValue().SetStatType(m_StatType);
            controller.GetNewGetMeterSignalValue().SetIntervalTime(m_IntervalTime);
            controller.GetNewGetMeterSignalValue().SetIsAnalysisChat(m_isAnalysisChat);
            controller.GetNewGetMeterSignalValue().SetPosAfter(m_PosAfter);
            controller.GetNewGetMeterSignalValue().SetInstantIndex(m_Instantindex);

            controller.GetNewDrawMeterGraph().SignalName = name;
            controller.GetNewDrawMeterGraph().SignalUnit = unit;
            controller.GetNewDrawMeterGraph().IsShowUnit = m_IsShowUnit;
            controller.GetNewDrawMeterGraph().SetIsShowMaxMinValue(m_ShowMaxMin);
            // MaxCV/MinCV keep the signal's own range; SetMaxMinCoordValue then decides which
            // range the dial actually uses.
            controller.GetNewDrawMeterGraph().SetMaxCV(maxCV);
            controller.GetNewDrawMeterGraph().SetMinCV(minCV);
            SetMaxMinCoordValue(controller, maxCV, minCV);
            controller.GetNewDrawMeterGraph().SetStyle(m_CurrentStyle);
            // The gauge's own alarm model is filled from the template and handed to the drawer, so
            // the later per-gauge writes in SyncReceiveOperateID (for example UpAlarm1) reach what
            // the drawer uses.
            controller.GetAlarmModel().CopyData(m_AlarmModel);
            controller.GetNewDrawMeterGraph().SetAlarmModel(controller.GetAlarmModel());

            m_Controllers.Add(controller);

            // Reapplied to every gauge, which also gives the new one its sweep angle.
            SetMeterType(m_MeterType);

            // In export mode the signal may be null and no events are wired; UnRegisterSignal also
            // ignores null.
            if (!m_IsForWord)
            {
                RegisterSignal(signal);
            }
            
            // Must run after the Add: ReCalculate indexes m_Rects by controller position, so the
            // new gauge needs the extra cell created here.
            ReCalculate();
            return controller;
        }

        /// <summary>
        /// Converts the meter kind into a sweep angle (quarter 90, half 180, three-quarter 270,
        /// full 360) and sends it to every gauge; any other value sends 0 but is still stored.
        /// </summary>
        void SetMeterType(int type)
        {
            m_MeterType = type;
            int kind = 0;
            switch (m_MeterType)
            {
                case (int)DefaultGlobalValue.MeterKind.QUARTERR:
                    {
                        kind = 90;
                    }
                    break;
                case (int)DefaultGlobalValue.MeterKind.HALFR:
                    {
                        kind = 180;
                    }
                    break;
                case (int)DefaultGlobalValue.MeterKind.THREEQUARTERR:
                    {
                        kind = 270;
                    }
                    break;
                case (int)DefaultGlobalValue.MeterKind.ALLR:
                    {
                        kind = 360;
                    }
                    break;
            }
            m_Controllers.ForEach(F => F.GetNewDrawMeterGraph().SetDrawGraphType(kind));
        }

        /// <summary>
        /// Stores the flag for gauges added later and applies it to every existing gauge at once.
        /// </summary>
        public void SetUnitShow(bool value)
        {
            m_IsShowUnit = value;
            m_Controllers.ForEach(F => F.GetNewDrawMeterGraph().IsShowUnit = value);
        }

        /// <summary>
        /// Sets a single maximum for all gauges and keeps it in m_MaxCoordValue, which is saved and
        /// is used again by SetMaxMinCoordValue in view-wide range mode.
        /// </summary>
        void SetMaxCoordValue(double dValue)
        {
            m_MaxCoordValue = dValue;
            foreach (var chat in m_Controllers)
            {
                chat.GetNewDrawMeterGraph().SetMaxCoordValue(dValue);
            }
        }

        /// <summary>
        /// Minimum counterpart of SetMaxCoordValue, with the same storage and use of
        /// m_MinCoordValue.
        /// </summary>
        void SetMinCoordValue(double dValue)
        {
            m_MinCoordValue = dValue;
            foreach (var chat in m_Controllers)
            {
                chat.GetNewDrawMeterGraph().SetMinCoordValue(dValue);
            }
        }

        /// <summary>
        /// Stores the flag for later gauges and applies it to every current gauge.
        /// </summary>
        void SetMaxMinShow(bool bValue)
        {
            m_ShowMaxMin = bValue;
            foreach (var chat in m_Controllers)
            {
                chat.GetNewDrawMeterGraph().SetIsShowMaxMinValue(bValue);
            }
        }

        /// <summary>
        /// Derives rows and columns from the gauge count, then in normal mode shrinks the cell size
        /// so the grid fits the parent's chart rectangle; it never enlarges cells.
        /// </summary>
        void ResetRowAndColumn()
        {
            BaseControl wave = m_Parent as BaseControl;
            Rectangle rectangle = wave.GetChartRect();
            int width = rectangle.Width;
            int height = rectangle.Height;

            int num = m_Controllers.Count;

            // Ceiling division: 5 gauges with limit 4 give (4)/4+1 = 2 rows; with 0 gauges, -1/4
            // truncates to 0 in C#, so there is still 1 row.
            m_YSize = (num - 1) / m_Vertical + 1;
            if (num <= m_Vertical)
            {
                // Zero gauges still get one column, so the grid always has at least one cell and
                // the divisions below never divide by zero.
                m_XSize = (0 ==  num)  ? 1 : num;
            }
            else
            {
                m_XSize = m_Vertical;
            }

            if (!m_IsForWord)
            {
                // Shrinks only when the whole grid overflows: 4 columns of 300 px in an 800 px
                // chart give 1200 > 800, so the cell width becomes 800/4 = 200.
                if (m_Width * m_XSize > width)
                {
                    m_Width = width / m_XSize;
                }

                if (m_Height * m_YSize > height)
                {
                    m_Height = height / m_YSize;
                }
            }
        }

        /// <summary>
        /// Recomputes the grid, clamps the cell size to the parent's minimums, rebuilds the cell
        /// rectangles, hands each gauge its cell and updates the scroll bar; every change in count
        /// or size must pass through here before the next draw.
        /// </summary>
        void ReCalculate()
        {
            ResetRowAndColumn();

            BaseControl wave = m_Parent as BaseControl;
            // The minimums are applied after the fit-to-chart shrink, so they win; the grid can
            // then be larger than the chart rectangle, and that is what turns the scroll bars on.
            if (m_Width < wave.ControlMoveProcesser.MinWidth)
            {
                m_Width = wave.ControlMoveProcesser.MinWidth;
            }

            // The parent's minimum height includes its title, so the title height is subtracted to
            // get the minimum for a cell.
            if (m_Height < (wave.ControlMoveProcesser.MinHeight - GetTitleHeight()))
            {
                m_Height = wave.ControlMoveProcesser.MinHeight - GetTitleHeight();
            }

            m_Rects.Clear();
            // Row-major: cell (row i, column j) sits at (m_Width*j, m_Height*i), so with 4 columns
            // gauge 5 (index 4) starts the second row.
            for (int i = 0; i < m_YSize; i++)
                for (int j = 0; j < m_XSize; j++)
                {
                    m_Rects.Add(new Rectangle(m_Width * j, m_Height * i, m_Width, m_Height));
                }

            for (int i = 0; i < m_Controllers.Count; i++)
            {
                m_Controllers[i].GetNewDrawMeterGraph().ReCalculate(m_Rects[i]);
            }

            // The panel is the visible chart rectangle and the bitmap is the whole grid, columns ×
            // cell width by rows × cell height.
            SetBaseDrawScrollParam(GetChartRect().Width, GetChartRect().Height, m_Width * m_XSize, m_Height * m_YSize);
        }

        Rectangle GetChartRect()
        {
            BaseControl wave = m_Parent as BaseControl;
            Rectangle rectangle = wave.GetChartRect();
            return rectangle;
        }

        /// <summary>
        /// Returns 0 when there is no parent, so the minimum-height check in ReCalculate uses the
        /// full minimum height.
        /// </summary>
        int GetTitleHeight()
        {
            if (m_Parent == null)
            {
                return 0;
            }
            return (m_Parent as BaseControl).GetTitleHeight();
        }

        /// <summary>
        /// Sets up the scroll bar for a panel of one size showing a grid of another: bars are shown
        /// when the two differ by more than 4 px in either direction, the bitmap grows by the
        /// thickness of any visible bar, and one scroll step is one cell.
        /// </summary>
        void SetBaseDrawScrollParam(float panelWidth, float panelHeight, float bitmapWidth,float bitmapHeight)
        {
            m_BaseDrawScrollBar.ResetScrollBarLength();
            // The 4 px margin ignores small rounding gaps: a panel of 800×600 with a grid of
            // 800×602 shows no bars, while 800×610 does.
            m_BaseDrawScrollBar.SetIsDrawAllScrollBar(Math.Abs(bitmapWidth - panelWidth) > 4f ||
                Math.Abs(bitmapHeight - panelHeight) > 4f);
            m_BaseDrawScrollBar.SetPanelArea(panelWidth,panelHeight);

            float bitmapDataWidth = bitmapWidth;
            float bitmapDataHeight = bitmapHeight;

            // A horizontal bar covers the bottom strip, so the bitmap is made taller by its height
            // to let the last row scroll clear of it; the vertical bar widens the bitmap the same
            // way.
            if (m_BaseDrawScrollBar.GetIsDrawHorizonScrollBar())
            {
                bitmapDataHeight += m_BaseDrawScrollBar.GetHScrollBarHeight();
            }

            if (m_BaseDrawScrollBar.GetIsDrawVerticalScrollBar())
            {
                bitmapDataWidth += m_BaseDrawScrollBar.GetVScrollBarWidth();
            }

            m_BaseDrawScrollBar.SetBitmapArea(bitmapDataWidth, bitmapDataHeight);
            m_BaseDrawScrollBar.SetPerScrollBar(m_Width, m_Height);
        }

        /// <summary>
        /// Wires all six signal events to this view; both deletion and closing route to
        /// SignalDeleted. A null signal is skipped.
        /// </summary>
        void RegisterSignal(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                signal.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>(UnitChanged);
                signal.CoordinateChanged += new EventHandler<SignalEventArgs>(CoordinateChanged);
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalClosed += new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventStatusChanged += new EventHandler<SignalEventArgs>(SignalOff);
            }
        }

        /// <summary>
        /// Removes the same six handlers; .NET delegate removal matches by target and method, so
        /// the newly created delegates here unsubscribe the ones added in RegisterSignal.
        /// </summary>
        void UnRegisterSignal(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                signal.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>(UnitChanged);
                signal.CoordinateChanged -= new EventHandler<SignalEventArgs>(CoordinateChanged);
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(SignalOff);
            }
        }

        /// <summary>
        /// Acts only when the signal reports its status is no longer ON, and passes the first
        /// gauge's run serial number for the whole view.
        /// </summary>
        void SignalOff(object sender, SignalEventArgs e)
        {
            if (!e.datachangesignal.IsSignalStatusON())
            {
                ViewUtil.SetSignalOff(m_Controllers[0].GetNewGetMeterSignalValue().m_RunSerialNumber, e.datachangesignal, m_Hwnd);    //控件状态设置为Off
            } 
        }


        /// <summary>
        /// Deleting or closing a signal removes its gauge, its subscriptions and its cell.
        /// </summary>
        void SignalDeleted(object sender, SignalEventArgs e)
        {
            DeleteController(e.datachangesignal);
        }

        /// <summary>
        /// Looks up the gauge by serial number, stores the signal's new range as that gauge's own
        /// range, then lets SetMaxMinCoordValue choose which range is drawn.
        /// </summary>
        void CoordinateChanged(object sender, SignalEventArgs e)
        {
            NewMeterChat chat = m_Controllers.Find(F => F.GetNewGetMeterSignalValue().m_SerialNumber == e.datachangesignal.GetSerialNumber());

            double dmax = e.datachangesignal.GetMaxCoordValue();
            double dmin = e.datachangesignal.GetMinCoordValue();
            chat.GetNewDrawMeterGraph().SetMaxCV(dmax);
            chat.GetNewDrawMeterGraph().SetMinCV(dmin);
            SetMaxMinCoordValue(chat, dmax, dmin);
        }

        /// <summary>
        /// 设置仪表图表上线和下线值
        /// </summary>
        /// <param name="chat">仪表图表对象</param>
        /// <param name="dmax">仪表图表对象返回的最大值</param>
        /// <param name="dmin">仪表图表对象返回的最小值</param>
        void SetMaxMinCoordValue(NewMeterChat chat, double dmax, double dmin)
        {
            //根据选择显示最大最小区域来显示值
            if (m_ShowMaxMinArea)
            {
                // In view-wide mode dmax/dmin are ignored for drawing but MaxCV/MinCV were already
                // stored by the caller, so the gauge's own range stays available.
                chat.GetNewDrawMeterGraph().SetMaxCoordValue(m_MaxCoordValue);
                chat.GetNewDrawMeterGraph().SetMinCoordValue(m_MinCoordValue);
                return;
            }
            chat.GetNewDrawMeterGraph().SetMaxCoordValue(dmax);
            chat.GetNewDrawMeterGraph().SetMinCoordValue(dmin);
        }

        /// <summary>
        /// Updates the unit label of the matching gauge; signals for which IsBlcokSerial is true
        /// and serial numbers with no gauge are ignored.
        /// </summary>
        void UnitChanged(object sender, SignalInfoChangeEventArgs e)
        {
            NewMeterChat chat = m_Controllers.Find(F => F.GetNewGetMeterSignalValue().m_SerialNumber == e.datachangesignal.GetSerialNumber()  && !e.datachangesignal.IsBlcokSerial());

            if (null == chat)
            {
                return;
            }

            chat.GetNewDrawMeterGraph().SignalUnit = e.datachangesignal.GetUnit();
        }

        /// <summary>
        /// Does not read the data: it only sets m_bRefresChat for a known, non-block signal, and
        /// the gauges read their values when DrawAllLine runs.
        /// </summary>
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            Signal signal = args.datachangesignal;
            NewMeterChat chat = m_Controllers.Find(F => F.GetNewGetMeterSignalValue().m_SerialNumber == signal.GetSerialNumber() && !signal.IsBlcokSerial());

            if (null == chat)
            {
                return;
            }

            m_bRefresChat = true;
        }

        /// <summary>
        /// Puts every gauge's value source into sampling mode; SetValueByPos turns this off again
        /// for position-based analysis.
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            m_Controllers.ForEach(F => F.GetNewGetMeterSignalValue().SetIsStartSample(true));

            return true;
        }

        /// <summary>
        /// Clears the target, draws all gauges into the full-grid bitmap, copies the scrolled-to
        /// window of it onto the panel and then draws the scroll bars on top.
        /// </summary>
        public override void DrawAllLine(Graphics g)
        {
            g.Clear(m_CurrentStyle.ClrChartPanel);

            // The Graphics is made on the scroll bar's bitmap and disposed after the loop; the
            // bitmap stays owned by m_BaseDrawScrollBar.
            Graphics drawG = Graphics.FromImage(m_BaseDrawScrollBar.GetDataBitmap());

            drawG.Clear(m_CurrentStyle.ClrChartPanel);
            foreach (var line in m_Controllers)
            {
                // Each gauge fetches its current value immediately before drawing, so every
                // repaint shows fresh data.
                line.GetCurrentValue();
                line.DrawChat(drawG);
            } 
            drawG.Dispose();

            // The destination starts at the origin and the source at the scroll position with the
            // same size, so the copy is 1:1 with no scaling.
            g.DrawImage(m_BaseDrawScrollBar.GetDataBitmap(), GetDrawRect(new PointF(0f, 0f)), GetDrawRect(m_BaseDrawScrollBar.GetBitmapStartPos()), GraphicsUnit.Pixel);
            m_BaseDrawScrollBar.Draw(g,m_IsForWord);
        }

        /// <summary>
        /// Returns a rectangle at the given point the size of the parent minus any visible scroll
        /// bar: a parent 800×600 with a vertical bar of width w gives (800 − w)×600.
        /// </summary>
        System.Drawing.RectangleF GetDrawRect(PointF point)
        {
            float width = m_Parent.Width;
            float height = m_Parent.Height;
            if (m_BaseDrawScrollBar.GetIsDrawHorizonScrollBar())
            {
                height -= m_BaseDrawScrollBar.GetHScrollBarHeight();
            }

            if (m_BaseDrawScrollBar.GetIsDrawVerticalScrollBar())
            {
                width -= m_BaseDrawScrollBar.GetVScrollBarWidth();
            }

            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(point, new SizeF(width, height));
            return rect;
        }

        /// <summary>
        /// Forwards the command to synchronized views when allowed, handles the commands that
        /// change the gauge set or cell size, then passes every command to SyncReceiveOperateID for
        /// settings changes; it returns true for any command.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            if (EventSendSyncViewOperate != null && m_bSendSyncView)
            {
                EventSendSyncViewOperate(cmd, this);
            }

            switch (cmd.m_OperateID)
            {
                case (int)DefaultGlobalValue.CommandID.ADD:
                    {
                        // m_wParam carries the Signal and m_lParam its run serial number; other
                        // m_wParam types are ignored. Unlike ADDALLLINECHART, this path does not
                        // look for a gauge that already shows the signal.
                        if (cmd.m_wParam is Signal)
                        {
                            Signal signal = (Signal)cmd.m_wParam;

                            NewMeterChat chat = AddController(signal.GetName(), signal.GetUnit(), signal.GetSerialNumber(), (string)cmd.m_lParam, signal.GetSignalType(), signal.GetMaxCoordValue(), signal.GetMinCoordValue(), signal);

                            // Pulls the signal's data into the new gauge at once so it shows a
                            // value before the next data event.
                            SetValue(chat);
                        }
                    }
                    break;
                case (int)DefaultGlobalValue.CommandID.DELETE:
                    {
                        DeleteController((Signal)cmd.m_wParam);
                    }
                    break;
                case (int)DefaultGlobalValue.CommandID.CHANGECHATSIZE:
                    { 
                        // Needs a Rectangle and an existing grid; m_YSize is at least 1 whenever
                        // m_XSize is set by ResetRowAndColumn.
                        if (cmd.m_wParam is Rectangle && m_XSize > 0)
                        {
                            Rectangle rect = (Rectangle)cmd.m_wParam;
                            // The requested size is capped at the grandparent's size and split
                            // evenly: 1000×500 with 4 columns and 2 rows gives 250×250 cells, and
                            // integer division drops any remainder.
                            int width = (rect.Width > m_Parent.Parent.Width) ?
                                m_Parent.Parent.Width : rect.Width;
                            int height = (rect.Height > m_Parent.Parent.Height) ?
                                m_Parent.Parent.Height : rect.Height;

                            m_Width = width / m_XSize;
                            m_Height = height / m_YSize;

                            ReCalculate();

                            RefreshControl();
                        }
                    }
                    break;
                case (int)DefaultGlobalValue.CommandID.ADDALLLINECHART:
                    {
                        // m_lParam picks add or remove; the dictionary maps each signal to its run
                        // serial number.
                        bool addAll = (bool)cmd.m_lParam;
                        var dic = cmd.m_wParam as Dictionary<Signal, string>;
                        if (addAll)
                        {
                            // Except compares with the selected signals of the existing gauges, so
                            // only signals not yet shown are added.
                            foreach (var item in dic.Keys.Except(m_Controllers.Select(t => t.GetNewGetMeterSignalValue().m_SelectSignal)))
                            {
                                NewMeterChat chat = AddController(item.GetName(), item.GetUnit(), item.GetSerialNumber(), dic[item], item.GetSignalType(), item.GetMaxCoordValue(), item.GetMinCoordValue(), item);

                                SetValue(chat);
                            }
                        }
                        else
                        {
                            foreach (var item in dic.Keys)
                            {
                                DeleteController(item);
                            }
                        }
                    }
                    break;

            }
            // Every command, including ones handled above, is also passed on; SyncReceiveOperateID
            // clears m_bSendSyncView and the next line sets it back to true.
            SyncReceiveOperateID(cmd);

            m_bSendSyncView = true;
            return true;
        }

        /// <summary>
        /// Applies the settings commands that synchronized views share: layout shape, unit caption,
        /// meter type, analysis parameters, range limits and alarm thresholds and colours;
        /// m_bSendSyncView is cleared first, and the panel is repainted for any command.
        /// </summary>
        public override void SyncReceiveOperateID(Command cmd)
        {
            m_bSendSyncView = false;
            switch (cmd.m_OperateID)
            {
                case (int)DefaultGlobalValue.CommandID.CHANGECHATSHAPE:
                    {
                        // m_wParam becomes the new per-row limit; after ReCalculate the host
                        // control is resized to the grid size, capped at the grandparent's size.
                        m_Vertical = ObdeVio.ExtFun.ToInt(cmd.m_wParam.ToString());
                        ReCalculate();

                        if (m_Hwnd != IntPtr.Zero)
                        {
                            int width = m_Width * m_XSize > m_Parent.Parent.Width ? m_Parent.Parent.Width : m_Width * m_XSize;
                            int height = m_Height * m_YSize > m_Parent.Parent.Height ? m_Parent.Parent.Height : m_Height * m_YSize;

                            Control c = Control.FromHandle(m_Hwnd);
                            c.Width = width;
                            c.Height = height;
                        }
                    }
                    break;
                case (int)DefaultGlobalValue.CommandID.METERCHATCAPVISIBLE:
                    {
                        SetUnitShow((bool)cmd.m_wParam);
                    }
                    break;
                case (int)DefaultGlobalValue.CommandID.CHANGEMETERTYPE:
                    {
                        SetMeterType((int)cmd.m_wParam);
                    }
                    break;
                case (int)DefaultGlobalValue.CommandID.SHOWMAXMINVALUE:
                    {

                        // Non-bool parameters are ignored.
                        if (cmd.m_wParam is bool)
                        {
                            SetMaxMinShow((bool)cmd.m_wParam);
                        }
                    }
                    break;
                case (int)DefaultGlobalValue.CommandID.ANALYSISGETDATA:
                    {

                        // Both parameter types must match; double.MinValue keeps the current
                        // interval, and SetValueByPos then refetches every gauge with the new
                        // settings.
                        if (cmd.m_wParam is int && cmd.m_lParam is double)
                        {
                            m_StatType = (int)cmd.m_wParam;

                            m_Controllers.ForEach(F => F.GetNewGetMeterSignalValue().SetStatType(m_StatType));
                            if ((double)cmd.m_lParam != double.MinValue)
                            {
                                m_IntervalTime = (double)cmd.m_lParam;
                                m_Controllers.ForEach(F => F.GetNewGetMeterSignalValue().SetIntervalTime(m_IntervalTime));
                            }
                            
                            SetValueByPos();
                        }
                      
                    }
                    break;
                case (int)DefaultGlobalValue.CommandID.APOSCHATANALYSIS:
                    {
                        // Only the parameter types are checked, their values are not used; every
                        // gauge is refetched.
                        if (cmd.m_wParam is int && cmd.m_lParam is int)
                        {
                            SetValueByPos();
                        }                      
                    }
                    break;
                case (int)DefaultGlobalValue.CommandID.SHOWANALYSISCHAT:
                    {
                        // Stores the anchor position and instant index in the view and in every
                        // gauge before refetching, so gauges added later use them too.
                        var args= (AnchorPointEventArgs)cmd.m_wParam;
                        m_PosAfter = args.m_pos;
                        m_Instantindex = args.m_nIntantIndex;
                        foreach (var analysis in m_Controllers)
                        {
                            analysis.GetNewGetMeterSignalValue().SetPosAfter(m_PosAfter);
                            analysis.GetNewGetMeterSignalValue().SetInstantIndex(m_Instantindex);
                        }
                        args = null;
                        SetValueByPos();                     
                    }
                    break;
                case (int)DefaultGlobalValue.CommandID.ANALYSISGETDATAByTLPART:  //区间间隔时间
                    {
                        // Only stored; it is returned by the TL query and saved.
                        m_StatTL = (int)cmd.m_wParam;              
                    }
                    break;
                case (int)DefaultGlobalValue.CommandID.SHOWCHATMAXMINVALUE:
                    {
                        // Only sets the flag; it applies the next time SetMaxMinCoordValue runs,
                        // in AddController or CoordinateChanged.
                        m_ShowMaxMinArea = (bool)cmd.m_wParam;
                    }
                    break;
                case (int)DefaultGlobalValue.CommandID.SETMAXMINLIMITVALUE:
                    {
                        // Each bound is handled on its own: a string resets every gauge to its own
                        // signal's bound without touching m_MaxCoordValue, while a double sets one
                        // value for all gauges and stores it.
                        if (cmd.m_wParam is string)
                        {
                            foreach (var chat in m_Controllers)
                            {
                                chat.GetNewDrawMeterGraph().SetMaxCoordValue(chat.GetNewDrawMeterGraph().GetMaxCV());
                            }
                        }
                        else if (cmd.m_wParam is double)
                        {
                            SetMaxCoordValue((double)cmd.m_wParam);
                        }

                        if (cmd.m_lParam is string)
                        {
                            foreach (var chat in m_Controllers)
                            {
                                chat.GetNewDrawMeterGraph().SetMinCoordValue(chat.GetNewDrawMeterGraph().GetMinCV());
                            }
                        }
                        else if (cmd.m_lParam is double)
                        {
                            SetMinCoordValue((double)cmd.m_lParam);
                        }
                    }
                    break;
                // Sets the flag on the template and on each gauge's own alarm model.
                case (int)DefaultGlobalValue.CommandID.SHOWUPALARM1:
                    m_AlarmModel.UpAlarm1 = (bool)cmd.m_wParam;
                    m_Controllers.ForEach(F => F.GetAlarmModel().UpAlarm1 = m_AlarmModel.UpAlarm1);
                    break;
                // m_wParam is an ARGB colour and m_lParam the threshold; one brush object is
                // shared by the template and all gauges, and ResetValue redraws values in analysis
                // mode.
                case (int)DefaultGlobalValue.CommandID.SETUP1COLOR:
                    int upClr = (int)cmd.m_wParam;

                    SolidBrush upBrush = new SolidBrush(Color.FromArgb(upClr));
                    m_AlarmModel.BrushForUpValue1 = upBrush;
                    m_Controllers.ForEach(F => F.GetAlarmModel().BrushForUpValue1 = upBrush);

                    double upY = (double)cmd.m_lParam;
                    m_AlarmModel.UpValue1 = upY;
                    m_Controllers.ForEach(F => F.GetAlarmModel().UpValue1 = upY);
                    ResetValue();
                    break;
                // Same as SHOWUPALARM1 for the second upper alarm.
                case (int)DefaultGlobalValue.CommandID.SHOWUPALARM2:
                    m_AlarmModel.UpAlarm2 = (bool)cmd.m_wParam;
                    m_Controllers.ForEach(F => F.GetAlarmModel().UpAlarm2 = m_AlarmModel.UpAlarm2);
                  
                    break;
                // Same pattern as SETUP1COLOR for the second upper threshold and colour.
                case (int)DefaultGlobalValue.CommandID.SETUP2COLOR:
                    int up2Clr = (int)cmd.m_wParam;
                    SolidBrush up2Brush = new SolidBrush(Color.FromArgb(up2Clr));
                    m_AlarmModel.BrushForUpValue2 = up2Brush;
                    m_Controllers.ForEach(F => F.GetAlarmModel().BrushForUpValue2 = up2Brush);

                    double up2Y = (double)cmd.m_lParam;
                    m_AlarmModel.UpValue2 = up2Y;
                    m_Controllers.ForEach(F => F.GetAlarmModel().UpValue2 = up2Y);
                    ResetValue();
                    break;
                // Only the normal-value colour changes; no threshold is involved.
                case (int)DefaultGlobalValue.CommandID.SETLINECOLOR:
                    int normalClr = (int)cmd.m_wParam;
                    SolidBrush normalBrush = new SolidBrush(Color.FromArgb(normalClr));
                    m_AlarmModel.BrushForNomalValue = normalBrush;
                    m_Controllers.ForEach(F => F.GetAlarmModel().BrushForNomalValue = normalBrush);
                    ResetValue();
                    break;
                // Same pattern as SETUP1COLOR for the second lower threshold and colour.
                case (int)DefaultGlobalValue.CommandID.SETLOW2COLOR:
                    int low2Clr = (int)cmd.m_wParam;

                    SolidBrush low2Brush = new SolidBrush(Color.FromArgb(low2Clr));
                    m_AlarmModel.BrushForLowValue2 = low2Brush;
                    m_Controllers.ForEach(F => F.GetAlarmModel().BrushForLowValue2 = low2Brush);

                    double low2Y = (double)cmd.m_lParam;
                    m_AlarmModel.LowValue2 = low2Y;
                    m_Controllers.ForEach(F => F.GetAlarmModel().LowValue2 = low2Y);
                    ResetValue();
                    break;
                // Flag for the second lower alarm, set on the template and each gauge.
                case (int)DefaultGlobalValue.CommandID.SHOWLOW2ALARM:
                    m_AlarmModel.LowAlarm2 = (bool)cmd.m_wParam;
                    m_Controllers.ForEach(F => F.GetAlarmModel().LowAlarm2 = m_AlarmModel.LowAlarm2);
               
                    break;
                // Same pattern as SETUP1COLOR for the first lower threshold and colour.
                case (int)DefaultGlobalValue.CommandID.SETLOW1COLOR:
                    int low1Clr = (int)cmd.m_wParam;

                    SolidBrush low1Brush = new SolidBrush(Color.FromArgb(low1Clr));
                    m_AlarmModel.BrushForLowValue1 = low1Brush;
                    m_Controllers.ForEach(F => F.GetAlarmModel().BrushForLowValue1 = low1Brush);

                    double low1Y = (double)cmd.m_lParam;
                    m_AlarmModel.LowValue1 = low1Y;
                    m_Controllers.ForEach(F => F.GetAlarmModel().LowValue1 = low1Y);
                    ResetValue();
                    break;
                // Flag for the first lower alarm, set on the template and each gauge.
                case (int)DefaultGlobalValue.CommandID.SHOWLOW1ALARM:
                    m_AlarmModel.LowAlarm1 = (bool)cmd.m_wParam;
                    m_Controllers.ForEach(F => F.GetAlarmModel().LowAlarm1 = m_AlarmModel.LowAlarm1);           
                    break;
                // These IDs are accepted but change nothing here; the panel is still refreshed.
                case (int)DefaultGlobalValue.CommandID.INITCHATDATA:
                    break;
                case (int)DefaultGlobalValue.CommandID.ADJUSTING_CURVEDIRECTION:
                    break;
                case (int)DefaultGlobalValue.CommandID.ADJUSTING_Y_RANGE:
                    break;
                case (int)DefaultGlobalValue.CommandID.SET_CONTROLLERCOLOR:
                    break;
            }

            RefreshControl();
        }

        /// <summary>
        /// Answers by writing into cmd.m_wParam and cmd.m_lParam; IDs not listed leave the command
        /// unchanged, and true is returned in every case.
        /// </summary>
        public override bool Query(QueryCommand cmd)
        {
            switch (cmd.m_OperateID)
            {
                case (int)DefaultGlobalValue.QueryCommandID.METERCHATCAPVISIBLE:
                    cmd.m_wParam = m_IsShowUnit;
                    break;
                case (int)DefaultGlobalValue.QueryCommandID.GETLINECHATCUTDOWN:
                    cmd.m_wParam = m_StatType;
                    break;

                case (int)DefaultGlobalValue.QueryCommandID.SHOWMAXMINVALUE:
                    cmd.m_wParam = m_ShowMaxMin;
                    break;

                case (int)DefaultGlobalValue.QueryCommandID.SHOWCHATMAXMINVALUE:
                    // The array holds the maximum first, then the minimum.
                    cmd.m_lParam = new double[] { m_MaxCoordValue, m_MinCoordValue };
                    cmd.m_wParam = m_ShowMaxMinArea;
                    break;


                // One SignalInfo per gauge in gauge order, each carrying that gauge's run serial
                // number.
                case (int)DefaultGlobalValue.QueryCommandID.GETADDEDSIGNAL:
                    {
                        List<SignalInfo> signalinfos = new List<SignalInfo>();
                        foreach (var line in m_Controllers)
                        {
                            signalinfos.Add(new SignalInfo(line.GetNewGetMeterSignalValue().m_SelectSignal) { RunSerialNumber = line.GetNewGetMeterSignalValue().m_RunSerialNumber });
                        }
                        cmd.m_wParam = signalinfos;
                    }
                    break;

                case (int)DefaultGlobalValue.QueryCommandID.GETMETERCHATTYPE:
                    {
                        cmd.m_wParam = m_MeterType;
                    }
                    break;
                case (int)(DefaultGlobalValue.QueryCommandID.CHANGECHATSHAPE):
                    {
                        // With the character 'C' it returns the per-row limit and 8; otherwise a
                        // Rectangle with columns and rows in X/Y and the whole grid size in
                        // Width/Height, plus a Point of columns and rows.
                        if ((cmd.m_wParam != null) && ('C' == (char)cmd.m_wParam))
                        {
                            cmd.m_wParam = m_Vertical;
                            cmd.m_lParam = 8;
                        }
                        else
                        {
                            // Before any layout m_XSize is 0, so the cell size and a 1×1 grid are
                            // reported instead.
                            if (m_XSize == 0)
                            {
                                cmd.m_wParam = new Rectangle(m_XSize, m_YSize, m_Width, m_Height);
                                Point point = new Point();
                                point.X = 1;
                                point.Y = 1;
                                cmd.m_lParam = point;
                            }
                            else
                            {
                                cmd.m_wParam = new Rectangle(m_XSize, m_YSize, m_Width * m_XSize, m_Height * m_YSize);
                                Point point = new Point();
                                point.X = m_XSize;
                                point.Y = m_YSize;
                                cmd.m_lParam = point;
                            }
                        }
                    }
                    break;
                case (int)(DefaultGlobalValue.QueryCommandID.SHOWCIRCLECHATBORDER):
                    {
                        // This view always reports that the circular border is shown.
                        cmd.m_wParam = true;
                    }
                    break;

                case (int)DefaultGlobalValue.QueryCommandID.TL:
                    // Returns the stored interval index and the interval time together.
                    cmd.m_wParam = m_StatTL;
                    cmd.m_lParam = m_IntervalTime;
                    break;
          
                // The GET* alarm queries return either an alarm flag, or a threshold in m_wParam
                // with its brush colour as ARGB in m_lParam.
                case (int)DefaultGlobalValue.QueryCommandID.GETUP1:
                    cmd.m_wParam = m_AlarmModel.UpAlarm1;
                    break;
                case (int)DefaultGlobalValue.QueryCommandID.GETUP1CLR:
                    cmd.m_wParam = m_AlarmModel.UpValue1;
                    cmd.m_lParam = m_AlarmModel.BrushForUpValue1.Color.ToArgb();
                    break;
                case (int)DefaultGlobalValue.QueryCommandID.GETUP2:
                    cmd.m_wParam = m_AlarmModel.UpAlarm2;
                    break;
                case (int)DefaultGlobalValue.QueryCommandID.GETUP2CLR:
                    cmd.m_wParam = m_AlarmModel.UpValue2;
                    cmd.m_lParam = m_AlarmModel.BrushForUpValue2.Color.ToArgb();
                    break;
                case (int)DefaultGlobalValue.QueryCommandID.GETLINECLR:
                    // There is no threshold for the normal colour, so 0 goes in m_wParam.
                    cmd.m_wParam = 0;
                    cmd.m_lParam = m_AlarmModel.BrushForNomalValue.Color.ToArgb();
                    break;
                case (int)DefaultGlobalValue.QueryCommandID.GETLOW2:
                    cmd.m_wParam = m_AlarmModel.LowAlarm2;
                    break;
                case (int)DefaultGlobalValue.QueryCommandID.GETLOW2CLR:
                    cmd.m_wParam = m_AlarmModel.LowValue2;
                    cmd.m_lParam = m_AlarmModel.BrushForLowValue2.Color.ToArgb();
                    break;
                case (int)DefaultGlobalValue.QueryCommandID.GETLOW1:
                    cmd.m_wParam = m_AlarmModel.LowAlarm1;
                    break;
                case (int)DefaultGlobalValue.QueryCommandID.GETLOW1CLR:
                    cmd.m_wParam = m_AlarmModel.LowValue1;
                    cmd.m_lParam = m_AlarmModel.BrushForLowValue1.Color.ToArgb();
                    break;
                // Accepted with no answer; the command is left as it was.
                case (int)DefaultGlobalValue.QueryCommandID.GETCHARTINFO:
                    break;
                case (int)DefaultGlobalValue.QueryCommandID.SAVEANALYSISIVALUE:
                    break;
                case (int)DefaultGlobalValue.QueryCommandID.SETSAMPLEINGINFO:    //采集参数
                    break;
            }

            return true;
        }

        /// <summary>
        /// Only in analysis mode: pushes each gauge's current value to its drawer again so new
        /// alarm thresholds and colours take effect without new data.
        /// </summary>
        void ResetValue()
        {
            if (m_isAnalysisChat)
            {
                m_Controllers.ForEach(F => F.GetNewDrawMeterGraph().SetDrawValue(F.GetNewGetMeterSignalValue().GetCurrentValue(), null));
            }
        }
        
        /// <summary>
        /// Turns off sampling mode on every gauge, then pulls data again from its signal using the
        /// updated statistic, interval and anchor settings.
        /// </summary>
        void SetValueByPos()
        {
            foreach (var chat in m_Controllers)
            {
                chat.GetNewGetMeterSignalValue().SetIsStartSample(false);

                SetValue(chat);
            }
        }

        /// <summary>
        /// Writes one MiddleData element with the view settings and alarm template, then one
        /// LineController per gauge holding its signal identity and its last value and range;
        /// LoadLayOut reads the same element names back.
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            if (null == m_Controllers)
            {
                return;
            }
            // View-wide settings; the colours are stored as ARGB integers so LoadLayOut can
            // rebuild them with Color.FromArgb.
            XmlElement elelntism = node.OwnerDocument.CreateElement("MiddleData");
            ObdeVio.ExtFun.AddChild(elelntism, "TotalLine", m_Controllers.Count);
            ObdeVio.ExtFun.AddChild(elelntism, "Vertical", m_Vertical);
            ObdeVio.ExtFun.AddChild(elelntism, "XSize", m_XSize);
            ObdeVio.ExtFun.AddChild(elelntism, "YSize", m_YSize);
            ObdeVio.ExtFun.AddChild(elelntism, "Cap", m_IsShowUnit);
            ObdeVio.ExtFun.AddChild(elelntism, "MeterType", m_MeterType);
            ObdeVio.ExtFun.AddChild(elelntism, "StatT", m_StatType);
            ObdeVio.ExtFun.AddChild(elelntism, "StatTL", m_StatTL);
            ObdeVio.ExtFun.AddChild(elelntism, "TL", m_IntervalTime);
            ObdeVio.ExtFun.AddChild(elelntism, "MaxCoordValue", m_MaxCoordValue);
            ObdeVio.ExtFun.AddChild(elelntism, "MinCoordValue", m_MinCoordValue);
            
            ObdeVio.ExtFun.AddChild(elelntism, "ShMM", m_ShowMaxMin);
            ObdeVio.ExtFun.AddChild(elelntism, "ClrChartPanel", m_CurrentStyle.ClrChartPanel.ToArgb());
            ObdeVio.ExtFun.AddChild(elelntism, "ClrCoord", m_CurrentStyle.ClrCoord.ToArgb());
            ObdeVio.ExtFun.AddChild(elelntism, "PosAfter", m_PosAfter);
            ObdeVio.ExtFun.AddChild(elelntism, "ShowMaxMinArea", m_ShowMaxMinArea);

            m_AlarmModel.SaveLayOut(elelntism);

            node.AppendChild(elelntism);

            for (int i = 0; i < m_Controllers.Count; i++)
            {
                XmlElement line = node.OwnerDocument.CreateElement("LineController");

                XmlElement axisDataCondition = node.OwnerDocument.CreateElement("AxisDataCondition");
                XmlAttribute xyAttribute = node.OwnerDocument.CreateAttribute("AxisType");
                xyAttribute.Value = "Y";
                axisDataCondition.Attributes.Append(xyAttribute);

                //信号类型
                ObdeVio.ExtFun.AddChild(axisDataCondition, "SignalType", m_Controllers[i].GetNewGetMeterSignalValue().m_SelectSignal.GetSignalType());
                // When replaceInfo asks for it and the gauge's run serial number is the literal
                // "OnLineRunSerialNumber", the identity saved is the associated signal's serial
                // number with the active run serial number; without an associated signal the
                // gauge's own identity is saved.
                if (replaceInfo.NeedSaveAssicateSignalInfo && m_Controllers[i].GetNewGetMeterSignalValue().m_RunSerialNumber == "OnLineRunSerialNumber")
                {
                    if (m_Controllers[i].GetNewGetMeterSignalValue().m_SelectSignal.AssicateSignal != null)
                    {
                        ObdeVio.ExtFun.AddChild(axisDataCondition, "SerialNumber", m_Controllers[i].GetNewGetMeterSignalValue().m_SelectSignal.AssicateSignal.GetSerialNumber());
                        ObdeVio.ExtFun.AddChild(axisDataCondition, "RunSerialNumber", replaceInfo.ActiveRunSerialNumber);
                    }
                    else
                    {
                        ObdeVio.ExtFun.AddChild(axisDataCondition, "SerialNumber", m_Controllers[i].GetNewGetMeterSignalValue().m_SelectSignal.GetSerialNumber());
                        ObdeVio.ExtFun.AddChild(axisDataCondition, "RunSerialNumber", m_Controllers[i].GetNewGetMeterSignalValue().m_RunSerialNumber);
                    }
                }
                else
                {
                    ObdeVio.ExtFun.AddChild(axisDataCondition, "SerialNumber", m_Controllers[i].GetNewGetMeterSignalValue().m_SelectSignal.GetSerialNumber());
                    ObdeVio.ExtFun.AddChild(axisDataCondition, "RunSerialNumber", m_Controllers[i].GetNewGetMeterSignalValue().m_RunSerialNumber);
                }

                ObdeVio.ExtFun.AddChild(axisDataCondition, "SignalName", m_Controllers[i].GetNewDrawMeterGraph().SignalName);
                line.AppendChild(axisDataCondition);

                XmlElement layData = node.OwnerDocument.CreateElement("LayOutData");
                // The current value and the gauge's own range are saved so an export-mode load can
                // draw the gauge without a signal.
                ObdeVio.ExtFun.AddChild(layData, "LineSourceDataY", m_Controllers[i].GetNewGetMeterSignalValue().GetCurrentValue());
                ObdeVio.ExtFun.AddChild(layData, "MaxCV", m_Controllers[i].GetNewDrawMeterGraph().GetMaxCV());
                ObdeVio.ExtFun.AddChild(layData, "MinCV", m_Controllers[i].GetNewDrawMeterGraph().GetMinCV());
                line.AppendChild(layData); 
                node.AppendChild(line);
            }
        }

        /// <summary>
        /// Restores view settings and then rebuilds the gauges; outside export mode a signal finder
        /// is required, and the load stops if there is no MiddleData.
        /// </summary>
        public override void LoadLayOut(XmlNode chatnode,IFindSignal findsignal = null, ISignalInfoQuery query=null)
        {
            if (!m_IsForWord)
            {
                if (null == findsignal || m_Controllers == null)
                {
                    return;
                }
            }

            double valueY = 0;
            double maxv = 0;
            double minv = 0;
            int signalType = -1;
            string serialNumber = "";
            string signalName = "";
            string unit = "";
            string runSerialNumber = "";

            XmlNode elementism = chatnode.SelectSingleNode("MiddleData");

            if(null == elementism)
            {
                return;
            }

            // Settings are read before any gauge is created because AddController copies the
            // current fields into each new gauge.
            ObdeVio.ExtFun.GetValue(elementism, "Vertical", ref m_Vertical);
            ObdeVio.ExtFun.GetValue(elementism, "XSize", ref m_XSize);
            ObdeVio.ExtFun.GetValue(elementism, "YSize", ref m_YSize);
            ObdeVio.ExtFun.GetValue(elementism, "Cap", ref m_IsShowUnit);
            ObdeVio.ExtFun.GetValue(elementism, "MeterType", ref m_MeterType);
            ObdeVio.ExtFun.GetValue(elementism, "StatT", ref m_StatType);
            ObdeVio.ExtFun.GetValue(elementism, "StatTL", ref m_StatTL);
            ObdeVio.ExtFun.GetValue(elementism, "TL", ref m_IntervalTime);
            // One integer is reused for both colours; each is converted right after it is read.
            int iValue = 0;
            ObdeVio.ExtFun.GetValue(elementism, "ClrChartPanel", ref iValue);
            m_CurrentStyle.ClrChartPanel = Color.FromArgb(iValue);
            ObdeVio.ExtFun.GetValue(elementism, "ClrCoord", ref iValue);
            m_CurrentStyle.ClrCoord = Color.FromArgb(iValue);
            ObdeVio.ExtFun.GetValue(elementism, "PosAfter", ref m_PosAfter);

            ObdeVio.ExtFun.GetValue(elementism, "MaxCoordValue", ref m_MaxCoordValue);
            ObdeVio.ExtFun.GetValue(elementism, "MinCoordValue", ref m_MinCoordValue);
            ObdeVio.ExtFun.GetValue(elementism, "ShMM", ref m_ShowMaxMin);
            ObdeVio.ExtFun.GetValue(elementism, "ShowMaxMinArea", ref m_ShowMaxMinArea);

            // The alarm template is loaded before the gauges so CopyData in AddController picks it
            // up.
            m_AlarmModel.LoadLayOut(elementism);

            // Each LineController becomes one gauge, in saved order, which also gives the same
            // cells as before.
            foreach (XmlNode lineCNode in chatnode.SelectNodes("LineController"))
            {
                XmlNode axisDataConditionNode = lineCNode.SelectSingleNode("AxisDataCondition");
                //图例的名称
                ObdeVio.ExtFun.GetValue(axisDataConditionNode, "SignalName", ref signalName);
                //图例的单位
                ObdeVio.ExtFun.GetValue(axisDataConditionNode, "SignalUnit", ref unit);
                ObdeVio.ExtFun.GetValue(axisDataConditionNode, "SerialNumber", ref serialNumber);
                ObdeVio.ExtFun.GetValue(axisDataConditionNode, "SignalType", ref signalType);
                ObdeVio.ExtFun.GetValue(axisDataConditionNode, "RunSerialNumber", ref runSerialNumber);

                XmlNode layNode = lineCNode.SelectSingleNode("LayOutData");
                ObdeVio.ExtFun.GetValue(layNode, "LineSourceDataY", ref valueY);
                ObdeVio.ExtFun.GetValue(layNode, "MaxCV", ref maxv);
                ObdeVio.ExtFun.GetValue(layNode, "MinCV", ref minv);

                // Export mode builds the gauge from the saved name, unit and range with no signal,
                // then shows the saved value.
                if (m_IsForWord)
                {
                    m_XSize = 1;
                    m_YSize = 1;
                    AddController(signalName, unit, serialNumber, runSerialNumber, signalType,maxv, minv);
                    // The gauge just added is the last in the list, so the saved value goes to it.
                    m_Controllers[m_Controllers.Count - 1].GetNewDrawMeterGraph().SetDrawValue(valueY, null);
                }
                else
                {
                    // Outside export mode the signal is found by run serial number, type and
                    // serial number; a gauge whose signal is not found is skipped, and the live
                    // signal's type and range replace the saved ones.
                    Signal signal = findsignal.FindSignal(runSerialNumber, signalType, serialNumber);
                    if (signal != null)
                    {
                        AddController(signalName, unit, serialNumber, runSerialNumber, signal.GetSignalType(), signal.GetMaxCoordValue(), signal.GetMinCoordValue(), signal);
                        m_Controllers[m_Controllers.Count - 1].GetNewDrawMeterGraph().SetDrawValue(valueY, null);
                    }
                }
            }
        }

        /// <summary>
        /// After the base call, pushes m_CurrentStyle to every gauge so style changes reach each
        /// dial.
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();

            foreach (var chat in m_Controllers)
            {
                chat.GetNewDrawMeterGraph().SetStyle(m_CurrentStyle);
            }
        }

        /// <summary>
        /// Stops refreshing, unsubscribes every gauge's signal and disposes the scroll bar; the
        /// gauges stay in the list.
        /// </summary>
        public override void CloseChat()
        {
            m_bRefresChat = false;
            m_Controllers.ForEach(F => UnRegisterSignal(F.GetNewGetMeterSignalValue().m_SelectSignal));
            if (null != m_BaseDrawScrollBar)
            {
                m_BaseDrawScrollBar.Dispose();
            }
        }

        /// <summary>
        /// Repaints only when not frozen and a data change was flagged; Invoke runs the Invalidate
        /// on the parent's UI thread and waits for it.
        /// </summary>
        public override void RefreshChat()
        {
            if (m_bFreeze||!m_bRefresChat)
            {
                return;
            }
            if (m_Parent != null)
            {
                m_Parent.Invoke(new Action(() =>
                {
                    RefreshControl();
                }));
            }
        }

        /// <summary>
        /// Invalidate only queues a repaint; DrawAllLine does the drawing later.
        /// </summary>
        void RefreshControl()
        {
            if (m_Parent != null)
            {
                m_Parent.Invalidate();
            }
        }

        /// <summary>
        /// Unsubscribes the signal, removes the gauge whose serial number matches and recomputes
        /// the grid; if none matches, List.Remove(null) just returns false and the grid is still
        /// recomputed.
        /// </summary>
        void DeleteController(Signal signal)
        {
            UnRegisterSignal(signal);
            NewMeterChat chat = m_Controllers.Find(F => F.GetNewGetMeterSignalValue().m_SerialNumber == signal.GetSerialNumber());
            m_Controllers.Remove(chat);

            ReCalculate();
        }

        /// <summary>
        /// Loads the gauge's value from its signal now instead of waiting for the next draw.
        /// </summary>
        void SetValue(NewMeterChat chat)
        {
            chat.GetNewGetMeterSignalValue().GetDataFromSignal();
        }


        /// <summary>
        /// Wheel scrolling only works when the vertical bar is shown; otherwise the wheel is
        /// ignored and nothing is repainted.
        /// </summary>
        public void MouseWheel(int wheelLines, bool isUp)
        {
            if (!m_BaseDrawScrollBar.GetIsDrawVerticalScrollBar())
            {
                return;
            }
            m_BaseDrawScrollBar.MouseWheel(wheelLines, isUp);

            RefreshControl();
        }

        /// <summary>
        /// Word data files are not supported by this view; both methods return false.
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
        /// A press on a scroll button runs that button's action; any other press is given to the
        /// scroll bar as a possible drag start. The panel repaints and the click is reported as
        /// handled.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            ButtonKind btnKind = ButtonKind.Non;
            bool isMouseDownOnButton = m_BaseDrawScrollBar.IsMouseDownOnButton(point, out btnKind);

            if (isMouseDownOnButton)
            {
                m_BaseDrawScrollBar.ClickButton(btnKind);
                RefreshControl();
            }
            else
            {
                m_BaseDrawScrollBar.LeftButtonDown(point);
                RefreshControl();
            }
            return true;
        }

        /// <summary>
        /// Right-button, double-click and key input are not handled and return false; wheel
        /// scrolling goes through the public MouseWheel(int, bool) instead of MouseWheel(long,
        /// IntPtr).
        /// </summary>
        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Every move goes to the scroll bar, with the parent for coordinates, and repaints, so a
        /// drag started in LButtonDown moves the view.
        /// </summary>
        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            m_BaseDrawScrollBar.MouseMove(point,m_Parent);
            RefreshControl();
            return true;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Ends any scroll bar drag and repaints.
        /// </summary>
        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            m_BaseDrawScrollBar.LeftButtonUp(point);
            RefreshControl();
            return true;
        }

        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }
    }
}
