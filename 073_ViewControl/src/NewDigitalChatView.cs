/*
 * Shows one numeric readout per signal in a grid with at most m_nVertical cells per row, and
 * paints all cells into an off-screen bitmap that a BaseDrawScrollBar scrolls and crops to the
 * parent control. ReceiveOperateID handles resizing and adding or removing signals, then passes
 * every command to SyncReceiveOperateID. SyncReceiveOperateID stores each display or alarm setting
 * in a view-wide field and copies it into every NewDigitalChat, and AddController gives later
 * controllers the same values. Signal events update names, units and descriptions, or remove
 * cells. A data change only sets m_bRefresChat, and RefreshChat later invalidates the parent so
 * DrawAllLine repaints. SaveLayOut and LoadLayOut write and read the same XML element names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using ObdeVio;
using Algorithm;
using Display;
using System.Xml;
using Common;
using Signal = Algorithm.Signal;

namespace ViewControl
{
    public class NewDigitalChatView : Chat
    {
        /// <summary>
        /// Set only by command 414, saved as "StatTL" and returned by Query 63. Nothing else in
        /// this class reads it.
        /// </summary>
        private int m_nStatTL;
        /// <summary>
        /// Width in pixels of one grid cell. ResetRowAndColumn can shrink it so the grid fits the
        /// chart area, and command 0 can set it directly.
        /// </summary>
        private int m_nWidth;
        /// <summary>
        /// Height in pixels of one grid cell. It is shrunk and floored the same way as m_nWidth.
        /// </summary>
        private int m_nHeight;
        /// <summary>
        /// x方向数据个数
        /// </summary>
        private int m_nXSize;
        /// <summary>
        /// y方向数据个数
        /// </summary>
        private int m_nYSize;
        /// <summary>
        /// Largest number of cells in one row. It starts at 4, is changed by command 1, and is used
        /// as a divisor when the row and column counts are computed.
        /// </summary>
        private int m_nVertical;
        /// <summary>
        /// 统计 有效值（RMS），平均值（Ave），最大值（Max），最小值（Min）
        /// </summary>
        private int m_nStatType;
        /// <summary>
        /// X 轴计算方式
        /// </summary>
        private int m_nXCalType;
        /// <summary>
        /// 小数和时间类型
        /// </summary>
        private int m_nDotLenOrDTType;
        /// <summary>
        /// Copied into each controller's graph as IsShowUnit, both on add and by command 408.
        /// </summary>
        private bool m_bShowUnit;
        /// <summary>
        /// Copied into each controller's graph as IsShowDiscription, both on add and by command
        /// 400.
        /// </summary>
        private bool m_aShowDiscription;
        /// <summary>
        /// Passed to each controller through SetIntervalTime. Command 405 changes it only when its
        /// double argument is not double.MinValue.
        /// </summary>
        private double m_IntervalTime;

        /// <summary>
        /// Window handle given to every graph. Command 1 also resizes this window through
        /// Control.FromHandle, and skips the resize when the handle is IntPtr.Zero.
        /// </summary>
        private nint m_pWnd;
        /// <summary>
        /// One rectangle per grid cell, in row-major order, rebuilt by ReCalculate. Entry i is the
        /// cell of controller i, so the list is at least as long as m_Controllers.
        /// </summary>
        private List<Rectangle> m_Rects;
        /// <summary>
        /// Readouts in display order. A controller's index decides its grid cell, and removing one
        /// shifts every later controller back by one cell.
        /// </summary>
        private List<NewDigitalChat> m_Controllers = new List<NewDigitalChat>();
        /// <summary>
        /// Starts from the m_pos of a freshly constructed AnchorPointEventArgs and is replaced by
        /// command 5. New controllers receive the current value.
        /// </summary>
        private double m_nPosAfter = (new AnchorPointEventArgs()).m_pos;
        /// <summary>
        /// Instant index from the last command 5, handed to each new controller.
        /// </summary>
        private int m_nInstantIndex;

        //平面回放和文件显示使用
        private bool m_IsForWord = false;
        /// <summary>
        /// Read from the query value "IsSupportAudioAlarm" in Init. AddController copies it when a
        /// controller is created, so controllers that already exist keep their earlier setting.
        /// </summary>
        public bool m_bIsSupportAudioAlarm = false; // 支持音频报警
        /// <summary>
        /// Set by Init. IsBalance treats a null value as balanced, and CloseChat reads it without a
        /// null check.
        /// </summary>
        private IMainController m_MainController;

        //控制滚动条属性
        private int m_MaxLength = 0;
        /// <summary>
        /// Template alarm settings. AddController copies them into each new controller, and the
        /// alarm commands update both this template and every existing controller.
        /// </summary>
        private AlarmModel m_AlarmModel = new AlarmModel();
        /// <summary>
        /// Owns the off-screen bitmap, the scroll position and the scroll bar geometry used by
        /// drawing and mouse handling. CloseChat disposes it.
        /// </summary>
        private BaseDrawScrollBar m_BaseDrawScrollBar;

        /// <summary>
        /// Stores the host window handle and the starting cell size. With isForWord set, the grid
        /// is not clamped to the chart area, signal events are not subscribed, and LoadLayOut
        /// creates controllers without looking up live signals.
        /// </summary>
        public NewDigitalChatView(IntPtr hWnd, int width, int height, bool isForWord = false)
        {
            m_pWnd = hWnd;
            m_nWidth = width;
            m_nHeight = height;
            m_IsForWord = isForWord;
            m_nVertical = 4;
            m_Rects = new List<Rectangle>();
            m_BaseDrawScrollBar = new BaseDrawScrollBar();
        }

        #region 与Displaychat相同的地方

        /// <summary>
        /// Creates a readout configured from the current view-wide fields, so a signal added later
        /// matches settings changed earlier. The controller is added to the list before ReCalculate
        /// runs, which is what gives it a rectangle in m_Rects. Outside the isForWord mode, the
        /// signal's events are also subscribed. A null signal is allowed: the description becomes
        /// empty, the balance flag becomes true, and RegisterSignal returns without subscribing.
        /// </summary>
        private NewDigitalChat AddController(string name, string unit, string serialNumber, string runSerialNumber, int signalType, Signal signal = null)
        {
            NewDigitalChat c = new NewDigitalChat();
            c.GetNewGetDigitalSignalValue().SetXCalType(m_nXCalType);

            if (signal != null)
            {
                c.GetNewGetDigitalSignalValue().m_SelectSignal = signal;
            }

            c.GetNewDrawDigitalGraph().SignalName = name;
            c.GetNewDrawDigitalGraph().SignalUnit = unit;
            c.GetNewGetDigitalSignalValue().m_SignalType = signalType;
            c.GetNewDrawDigitalGraph().IsShowUnit = m_bShowUnit;
            c.GetNewDrawDigitalGraph().IsShowDiscription = m_aShowDiscription;
            c.GetNewGetDigitalSignalValue().m_SerialNumber = serialNumber;
            c.GetNewGetDigitalSignalValue().m_RunSerialNumber = runSerialNumber;
            c.GetNewGetDigitalSignalValue().SetDotLen(m_nDotLenOrDTType);
            c.GetNewDrawDigitalGraph().SetDateTimeType(m_nDotLenOrDTType);
            // IsBalance returns true for a null signal, so controllers created by LoadLayOut
            // without a signal count as balanced.
            c.GetNewGetDigitalSignalValue().SetIsBalance(IsBalance(signal));
            // 设置该诵道统计信息
            c.GetNewGetDigitalSignalValue().SetStatType(m_nStatType);
            if (signal != null)
            {
                c.GetNewDrawDigitalGraph().SingleDiscription = signal.GetSignalDetail();
            }
            else
            {
                c.GetNewDrawDigitalGraph().SingleDiscription = "";
            }

            c.GetNewDrawDigitalGraph().SetStyle(m_CurrentStyle);
            c.GetNewGetDigitalSignalValue().SetIntervalTime(m_IntervalTime);
            c.GetNewGetDigitalSignalValue().SetIsAnalysisChat(m_isAnalysisChat); // 设置离线分析

            // Starting at 0 lets DrawAllLine grow this length from the real strings on the next
            // paint.
            c.SetCurrentStrLength(0);                                  //设置字符串的大小，首先设置为0

            c.GetNewDrawDigitalGraph().HWnd = m_pWnd;
            // The anchor position and instant index are copied here so the new readout shows the
            // same moment as the existing ones.
            c.GetNewGetDigitalSignalValue().SetPosAfter(m_nPosAfter);
            c.GetNewGetDigitalSignalValue().SetInstantIndex(m_nInstantIndex);
            //设置报警模型参数
            c.GetAlarmModel().CopyData(m_AlarmModel);

            c.SetSupportAudioAlarm(m_bIsSupportAudioAlarm);

            m_Controllers.Add(c);

            if (!m_IsForWord)
            {
                RegisterSignal(signal);
            }

            // Recomputes the whole grid and the scroll bar ranges, because the number of rows or
            // columns can change with each added cell.
            ReCalculate();
            return c;
        }

        /// <summary>
        /// Must run before CloseChat, which dereferences m_MainController. The zero-value event is
        /// subscribed only when m_isAnalysisChat is false at the time of this call.
        /// </summary>
        public void Init(IMainController main)
        {
            m_MainController = main;
            // Only the exact string "1" turns audio alarms on; any other value, including a
            // missing one, leaves them off.
            m_bIsSupportAudioAlarm = main.GetQuery().GetDataValue("IsSupportAudioAlarm") == "1";
            if (m_isAnalysisChat == false)
            {
                main.GetHardWareCtrl().ZeroValueChange += new EventHandler<System.EventArgs>(DigitalChatView_ZeroValueChange);
            }
        }

        /// <summary>
        /// On a hardware zero change, recomputes each controller's balance flag from its selected
        /// signal, then rereads all data and repaints once.
        /// </summary>
        void DigitalChatView_ZeroValueChange(object sender, System.EventArgs e)
        {
            for (int i = 0; i < m_Controllers.Count; i++)
            {
                m_Controllers[i].GetNewGetDigitalSignalValue().SetIsBalance(IsBalance(m_Controllers[i].GetNewGetDigitalSignalValue().m_SelectSignal));
            }
            GetNewData();
        }

        /// <summary>
        /// Every controller pulls its current value from its signal, and the parent is invalidated
        /// once at the end rather than once per controller.
        /// </summary>
        private void GetNewData()
        {
            foreach (var item in m_Controllers)
            {
                SetValue(item);
            }
            RefreshControl();
        }

        /// <summary>
        /// Returns true unless every condition holds: the signal exists, its type is 1, a main
        /// controller is set, and the project supports balance result display for the signal's
        /// instrument type. In that case the channel, keyed by machine IP, channel group and
        /// channel ID, is checked against the active run in offline analysis mode. With no active
        /// run the result is true. Otherwise the project's online state decides.
        /// </summary>
        private bool IsBalance(Signal signal)
        {
            if (signal == null)
            {
                return true;
            }

            if (signal.GetSignalType() != 1)
            {
                return true;
            }

            if (m_MainController == null)
            {
                return true;
            }

            IProject currenProject = m_MainController.GetIProject();

            if (!currenProject.IsSupportBalanceReresultDisplay(signal.GetInstrumentType()))
            {
                return true;
            }

            if (m_isAnalysisChat)
            {
                IRun run = currenProject.GetActiveIRun();
                if (run != null)
                {
                    return run.IsChnBalance(signal.GetMachineIP(), signal.GetChannelGroupID(), signal.GetChannelID());
                }
                return true;
            }
            return currenProject.IsOnlineChnBalance(signal.GetMachineIP(), signal.GetChannelGroupID(), signal.GetChannelID());
        }

        /// <summary>
        /// Scroll bars are enabled only when the bitmap and the panel differ by more than 4 pixels
        /// in width or height. For example, a panel of 400×300 with a bitmap of 402×300 shows none,
        /// while a bitmap of 410×300 does. When a bar is drawn, its thickness is added to the
        /// bitmap area on the other axis, so the last row or column can be scrolled out from under
        /// the bar.
        /// </summary>
        private void SetBaseDrawScrollParam(float panelWidth, float panelHeight, float bitmapWidth, float bitmapHeight)
        {
            m_BaseDrawScrollBar.ResetScrollBarLength();

            m_BaseDrawScrollBar.SetIsDrawAllScrollBar(Math.Abs(bitmapWidth - panelWidth) > 4 || Math.Abs(bitmapHeight - panelHeight) > 4);

            m_BaseDrawScrollBar.SetPanelArea(panelWidth, panelHeight);

            float bitmapTotalWidth = bitmapWidth;

            float bitmapTotalHeight = bitmapHeight;

            if (m_BaseDrawScrollBar.GetIsDrawHorizonScrollBar())
            {
                bitmapTotalHeight += m_BaseDrawScrollBar.GetHScrollBarHeight();
            }

            if (m_BaseDrawScrollBar.GetIsDrawVerticalScrollBar())
            {
                bitmapTotalWidth += m_BaseDrawScrollBar.GetVScrollBarWidth();
            }

            m_BaseDrawScrollBar.SetBitmapArea(bitmapTotalWidth, bitmapTotalHeight);

            // The scroll step is set to the size of one cell, so one step moves by one row or one
            // column.
            m_BaseDrawScrollBar.SetPerScrollBar(m_nWidth, m_nHeight);
        }
        /// <summary>
        /// 获取显示控件的大小
        /// </summary>
        private Rectangle GetChartRect()
        {
            //获取数据所在的矩形区域
            BaseControl pControl = m_Parent as BaseControl;
            // Casts m_Parent to BaseControl without a check, so the parent must be a BaseControl
            // here.
            Rectangle rtRect = pControl.GetChartRect();

            return rtRect;
        }

        /// <summary>
        /// 重新设置矩形区域
        /// </summary>
        private void ResetRowAndColumn()
        {
            // Computes the row and column counts and fits the cell size to the chart area. With 6
            // controllers and 4 columns per row, m_nYSize = 5/4+1 = 2 and m_nXSize = 4. With 0
            // controllers, integer division of -1 by 4 gives 0, so both counts are 1. Cells only
            // shrink here: 4 columns of 200 px in a 600 px area become 150 px each. A smaller area
            // never makes them grow back.
            BaseControl pControl = m_Parent as BaseControl;
            //获取当前图形区域
            Rectangle rcParent = pControl.GetChartRect();
            int nWidth = rcParent.Width;
            int nHeight = rcParent.Height;

            //以下计算矩形区域
            int nValues = m_Controllers.Count;

            m_nYSize = (nValues - 1) / m_nVertical + 1;
            m_nXSize = nValues <= m_nVertical ? (nValues == 0 ? 1 : nValues) : m_nVertical;

            // In the isForWord mode the stored cell size is kept as is, and the grid may be larger
            // than the parent.
            if (!m_IsForWord)
            {
                if (m_nWidth * m_nXSize > nWidth)
                {
                    m_nWidth = nWidth / m_nXSize;
                }
                if (m_nHeight * m_nYSize > nHeight)
                {
                    m_nHeight = nHeight / m_nYSize;
                }
            }

            // m_nWidth 可能会减小到某个极限尺寸
            if (m_nWidth < pControl.ControlMoveProcesser.MinWidth)
            {
                m_nWidth = pControl.ControlMoveProcesser.MinWidth;
            }

            if (m_nHeight < pControl.ControlMoveProcesser.MinHeight - GetTitleHeight())
            {
                m_nHeight = pControl.ControlMoveProcesser.MinHeight - GetTitleHeight();
            }
        }

        /// <summary>
        /// Returns 0 without a parent; otherwise the parent's title height.
        /// </summary>
        private int GetTitleHeight()
        {
            if (m_Parent == null)
            {
                return 0;
            }
            BaseControl pControl = m_Parent as BaseControl;
            return pControl.GetTitleHeight();
        }

        /// <summary>
        /// Same counting and shrinking as ResetRowAndColumn, but uses the totals passed in, and
        /// floors the height at the full MinHeight without subtracting a title height.
        /// </summary>
        private void NewResetRowAndColumn(int totalWidth,int totalHeight)
        {
            int nValues = m_Controllers.Count;

            m_nYSize = (nValues - 1) / m_nVertical + 1;
            m_nXSize = nValues <= m_nVertical ? (nValues == 0 ? 1 : nValues) : m_nVertical;

            if (!m_IsForWord)
            {
                if (m_nWidth * m_nXSize > totalWidth)
                {
                    m_nWidth = totalWidth / m_nXSize;
                }
                if (m_nHeight * m_nYSize > totalHeight)
                {
                    m_nHeight = totalHeight / m_nYSize;
                }
            }

            BaseControl pControl = m_Parent as BaseControl;
            if (m_nWidth < pControl.ControlMoveProcesser.MinWidth)
            {
                m_nWidth = pControl.ControlMoveProcesser.MinWidth;
            }
            if (m_nHeight < pControl.ControlMoveProcesser.MinHeight)
            {
                m_nHeight = pControl.ControlMoveProcesser.MinHeight;
            }
        }


        //计算每一个对象应该占据的区域
        private void ReCalculate()
        {
            // Rectangles are added row by row, so controller i lands in row i / m_nXSize and
            // column i % m_nXSize. With 6 controllers, 4 columns and 150×80 cells, controller 5
            // gets (150, 80, 150, 80). Two cells of the 8 built stay empty. The scroll bar is then
            // sized from the full grid, 600×160 in this example.
            ResetRowAndColumn();

            //计算每一个Controller的矩形区域
            m_Rects.Clear();
            for (int nRow = 0; nRow < m_nYSize; nRow++)
            {
                for (int nColumn = 0; nColumn < m_nXSize; nColumn++)
                {
                    m_Rects.Add(new Rectangle(m_nWidth * nColumn, m_nHeight * nRow, m_nWidth, m_nHeight));
                }
            }

            for (int i = 0; i < m_Controllers.Count; i++)
            {
                m_Controllers[i].GetNewDrawDigitalGraph().ReCalculate(m_Rects[i]);
            }

            //设置呈现控件的参数
            SetBaseDrawScrollParam(GetChartRect().Width, GetChartRect().Height, m_nWidth * m_nXSize, m_nHeight * m_nYSize);
        }

        /// <summary>
        /// Computes only the counts and the shrunken cell size, with no rectangles and no minimum
        /// sizes. Here m_nXSize is 0 when there are no controllers, and the width division is then
        /// skipped because 0 is not larger than a non-negative total. In the isForWord mode it
        /// returns right after counting.
        /// </summary>
        private void NewReCalculate(int totalWidth,int totalHeight)
        {

            int nValues = m_Controllers.Count;

            m_nYSize = (nValues - 1) / m_nVertical + 1;
            m_nXSize = nValues <= m_nVertical ? nValues : m_nVertical;
            if (m_IsForWord)
            {
                return;
            }
            if (m_nWidth * m_nXSize > totalWidth)
            {
                m_nWidth = totalWidth / m_nXSize;
            }
            if (m_nHeight * m_nYSize > totalHeight)
            {
                m_nHeight = totalHeight / m_nYSize;
            }
        }
        #endregion

        //注册下信号的事件
        private void RegisterSignal(Signal signal)
        {
            // A null signal is ignored. Deleting a signal and closing it both lead to
            // SignalDeleted, and so to the removal of its cell.
            if (signal == null)
            {
                return;
            }
            //当数据发生改变后重新获得一次数据
            signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(UpdateDataSource);
            //单位发生改变需要改变标题颜色
            signal.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>(UnitChanged);
            //曲线删除时删除
            signal.EventDelSignal += new EventHandler<SignalEventArgs>(SignalDeleted);
            //信号关闭时删除
            signal.EventSignalClosed += new EventHandler<SignalEventArgs>(SignalDeleted);
            //信号断线时关闭曲线
            signal.EventStatusChanged += new EventHandler<SignalEventArgs>(SignalOff);
            //信号名称发生改变时重绘标题
            signal.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>(Signal_EventSignalNameChanged);
            //信号序列号发生改变后重置信号数据源
            signal.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>(Signal_EventSignalSerialChanged);
            //当基准发生改变时做响应的改变
            signal.EventBaseChanged += new EventHandler<SignalEventArgs>(signal_EventBaseChanged);
        }

        /// <summary>
        /// Mirrors RegisterSignal one event at a time. Removing a newly created delegate works
        /// because C# delegate equality compares the target object and the method, not the delegate
        /// instance.
        /// </summary>
        private void UnRegisterSignal(Signal signal)
        {
            if (signal == null)
            {
                return;
            }
            signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
            signal.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>(UnitChanged);
            signal.EventDelSignal -= new EventHandler<SignalEventArgs>(SignalDeleted);
            signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SignalDeleted);
            signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(SignalOff);
            signal.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>(Signal_EventSignalNameChanged);
            signal.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>(Signal_EventSignalSerialChanged);
            signal.EventBaseChanged -= new EventHandler<SignalEventArgs>(signal_EventBaseChanged);
        }

        //基准发生改变时更新信号描述
        private void signal_EventBaseChanged(object sender, SignalEventArgs e)
        {
            // Matches by the serial number of each controller's selected signal; only the first
            // match has its description refreshed.
            NewDigitalChat c = m_Controllers.Where(f => f.GetNewGetDigitalSignalValue().m_SelectSignal != null
                && f.GetNewGetDigitalSignalValue().m_SelectSignal.GetSerialNumber() == e.datachangesignal.GetSerialNumber()).FirstOrDefault();
            if (c == null)
            {
                return;
            }

            c.GetNewDrawDigitalGraph().SingleDiscription = e.datachangesignal.GetSignalDetail();
        }

        //单位发生改变修改绘图坐标的单位
        private void UnitChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // Matches on the stored m_SerialNumber rather than on the selected signal. When
            // IsBlcokSerial is true for the event signal, no controller matches and the unit stays
            // the same.
            NewDigitalChat c = m_Controllers.Find(F => F.GetNewGetDigitalSignalValue().m_SerialNumber == e.datachangesignal.GetSerialNumber() && !e.datachangesignal.IsBlcokSerial());
            if (c != null)
            {
                c.GetNewDrawDigitalGraph().SignalUnit = e.datachangesignal.GetUnit();
            }
        }

        //信号序列号发生改变后重置信号数据源
        private void Signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // Copies the event signal's serial number into m_SerialNumber of the controller whose
            // selected signal has that serial. UnitChanged, UpdateDataSource and DeleteController
            // look controllers up by m_SerialNumber, so they find it again after the change.
            NewDigitalChat s = m_Controllers.Where(F => F.GetNewGetDigitalSignalValue().m_SelectSignal != null && F.GetNewGetDigitalSignalValue().m_SelectSignal.GetSerialNumber() == e.datachangesignal.GetSerialNumber()).FirstOrDefault();
            if (s != null)
            {
                s.GetNewGetDigitalSignalValue().m_SerialNumber = e.datachangesignal.GetSerialNumber();
            }
        }

        //信号名称发生改变后重置绘图标题
        private void Signal_EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // Only the first controller showing this signal gets the new name.
            NewDigitalChat s = m_Controllers.Where(F => F.GetNewGetDigitalSignalValue().m_SelectSignal != null && F.GetNewGetDigitalSignalValue().m_SelectSignal.GetSerialNumber() == e.datachangesignal.GetSerialNumber()).FirstOrDefault();
            if (s == null)
            {
                return;
            }

            s.GetNewDrawDigitalGraph().SignalName = e.datachangesignal.GetName();
        }

        //断线时关闭曲线
        private void SignalOff(object sender, SignalEventArgs e)
        {
            // Does nothing while the signal reports its status as on. Otherwise it passes the run
            // serial number of the first controller in the list to ViewUtil.SetSignalOff, whatever
            // signal the event names.
            if (e.datachangesignal.IsSignalStatusON())
            {
                return;
            }
            ViewUtil.SetSignalOff(m_Controllers[0].GetNewGetDigitalSignalValue().m_RunSerialNumber, e.datachangesignal, m_pWnd);
        }

        //通道关闭时删除所对应的数字显示
        private void SignalDeleted(object sender, SignalEventArgs e)
        {
            // Removes the cell, unsubscribes its events and recalculates the grid.
            DeleteController(e.datachangesignal);
        }

        //更新数据源
        private void UpdateDataSource(object sender, DataChangedEventArgs e)
        {
            // Reads no data here. It only sets m_bRefresChat when one of the shown signals
            // changed, and the next RefreshChat then invalidates the parent. Signals for which
            // IsBlcokSerial is true are ignored.
            if (e.datachangesignal.IsBlcokSerial())
            {
                return;
            }
            NewDigitalChat c = m_Controllers.Find(F => F.GetNewGetDigitalSignalValue().m_SerialNumber == e.datachangesignal.GetSerialNumber() && !e.datachangesignal.IsBlcokSerial());
            if (c == null)
            {
                return;
            }
            m_bRefresChat = true;
        }

        //开启样本采集之前的一些预处理工作
        public override bool PrepareSample(Sample_Info sampleinfo)
            {
                // The displayed values are cleared first, then each controller is told that
                // sampling has started.
                ClearValue();

                m_Controllers.ForEach(F =>
                {
                    F.GetNewGetDigitalSignalValue().SetIsStartSample(true);
                });

                return true;
            }

            //清空显示的数据
            private void ClearValue()
            {
                // An empty string is set as the draw value of every controller, then the parent is
                // invalidated once.
                foreach (NewDigitalChat c in m_Controllers)
                {
                    c.GetNewDrawDigitalGraph().SetDrawValue("", null);
                }
                RefreshControl();
            }

        public override bool EndSample()
        {
            // Final values are read while the controllers are still in sampling mode, and the flag
            // is cleared afterwards.
            GetNewData();

            m_Controllers.ForEach(F =>
            {
                F.GetNewGetDigitalSignalValue().SetIsStartSample(false);
            });

            return base.EndSample();
        }

        //刷新本身的控件
        private void RefreshControl()
            {
                // Invalidate only marks the parent for repainting; the painting itself happens
                // later on the UI thread.
                if (m_Parent == null)
                {
                    return;
                }
                m_Parent.Invalidate();
            }

        //重写父类刷新窗口函数
        public override void RefreshChat()
         {
             // Returns early when frozen, when no data change has been flagged, or when there is
             // no parent. Control.Invoke runs the invalidation on the parent's UI thread and waits
             // for it, so this method can be called from another thread.
             if (m_bFreeze == true)
             {
                 return;
             }

             if (m_bRefresChat == false)
             {
                 return;
             }

             if (m_Parent == null)
             {
                 return;
             }

            Action action = () =>
            {
                RefreshControl();
            };
            m_Parent.Invoke(action);
        }

        /// <summary>绘制一条曲线，包括坐标以及相关</summary>
        /// <remarks></remarks>
        public override void DrawAllLine(Graphics g)
        {
            //设置背景风格
            g.Clear(m_CurrentStyle.ClrChartPanel);
            // Cells are drawn into the scroll bar's full-size bitmap, not onto g. The Graphics
            // made for the bitmap is disposed after both passes.
            Graphics graphics = Graphics.FromImage(m_BaseDrawScrollBar.GetDataBitmap());
            graphics.Clear(m_CurrentStyle.ClrChartPanel);

            // The first pass widens the text field. Each controller whose DrawStrOrValue returns
            // false is given the largest string length seen so far. m_MaxLength keeps its value
            // between paints and only grows until command 404 sets it to 0 or the last controller
            // is deleted. So a controller early in the list picks up a longer length found further
            // on at the next paint.
            foreach (NewDigitalChat chatController in m_Controllers)
            {
                chatController.GetCurrentDrawStr();
                if (chatController.DrawStrOrValue())
                {
                    continue;
                }
                m_MaxLength = Math.Max(m_MaxLength, chatController.GetCurrentStrLength());
                chatController.SetCurrentStrLength(m_MaxLength);
            }

            // The second pass draws every controller, including those skipped in the first pass,
            // into its own rectangle on the bitmap.
            foreach (NewDigitalChat chatController in m_Controllers)
            {
                chatController.DrawChat(graphics);
            }
            graphics.Dispose();

            //绘制图形
            g.DrawImage(m_BaseDrawScrollBar.GetDataBitmap(), GetDrawRect(new PointF(0, 0)), GetDrawRect(m_BaseDrawScrollBar.GetBitmapStartPos()), GraphicsUnit.Pixel);

            //绘制滚动条
            m_BaseDrawScrollBar.Draw(g, m_IsForWord);
        }

        /// <summary>
        /// Visible size is the parent's size minus the thickness of each bar that is drawn, placed
        /// at the given point. It is used both as the target and as the source window.
        /// </summary>
        private RectangleF GetDrawRect(PointF point)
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
            RectangleF rectangle = new RectangleF(point, new SizeF(width, height));
            return rectangle;
        }

        /// <summary>数据处理</summary>
        /// <remarks></remarks>
        /// <returns></returns>
        public override bool ReceiveOperateID(Command cmd)
        {
            // The command is first sent to synchronised views when someone subscribes and
            // m_bSendSyncView is true. SyncReceiveOperateID sets that flag to false as it starts,
            // and this method sets it back to true only after it has finished. Layout and signal
            // commands are handled here, and every command then goes through SyncReceiveOperateID
            // as well. The return value is always true.
            if (EventSendSyncViewOperate != null && m_bSendSyncView)
            {
                EventSendSyncViewOperate(cmd, this);
            }

            switch (cmd.m_OperateID)
            {
                // The rectangle from the command is clamped to the grandparent's size, then split
                // evenly. For example, 1000×400 in an 800×600 grandparent with 4 columns and 2
                // rows gives 800×400, so cells of 200×200. The m_nXSize check prevents a division
                // by zero.
                case 0: // 垂直滚动条的问题
                    {
                        if (cmd.m_wParam is Rectangle && m_nXSize > 0)
                        {
                            Rectangle rect = (Rectangle)(cmd.m_wParam);
                            int totalWidth = 0;
                            int totalHeight = 0;
                            totalWidth = rect.Width > m_Parent.Parent.Width ? m_Parent.Parent.Width : rect.Width;
                            totalHeight = rect.Height > m_Parent.Parent.Height ? m_Parent.Parent.Height : rect.Height;

                            m_nWidth = totalWidth / m_nXSize;
                            m_nHeight = totalHeight / m_nYSize;

                            ReCalculate();
                            RefreshControl();
                        }
                    }
                    break;
                // m_lParam carries the run serial number as a string. The new cell reads its first
                // value right away.
                case 3: // 添加信号
                    if (cmd.m_wParam is Signal)
                    {
                        Signal signal = (Signal)(cmd.m_wParam);
                        NewDigitalChat chat = AddController(signal.GetName(), signal.GetUnit(), signal.GetSerialNumber(), (string)cmd.m_lParam, signal.GetSignalType(), signal);
                        SetValue(chat);
                    }
                    break;
                // m_wParam is cast to Signal without a type check.
                case 4: // 删除信号
                    DeleteController((Signal)(cmd.m_wParam));
                    break;
                // m_wParam maps each signal to its run serial number. When m_lParam is true, only
                // signals that no controller already shows are added, so repeated entries do not
                // create duplicate cells. When it is false, every listed signal is removed.
                case 7: // 初始化显示
                    {
                        Dictionary<Signal, string> signals = cmd.m_wParam as Dictionary<Signal, string>;
                        if ((bool)(cmd.m_lParam))
                        {
                            foreach (Signal s in signals.Keys.Except(m_Controllers.Select(F => F.GetNewGetDigitalSignalValue().m_SelectSignal)))
                            {
                                NewDigitalChat chat = AddController(s.GetName(), s.GetUnit(), s.GetSerialNumber(), signals[s], s.GetSignalType(), s);
                                SetValue(chat);
                            }
                        }
                        else
                        {
                            foreach (Signal s in signals.Keys)
                            {
                                DeleteController(s);
                            }
                        }
                    }
                    break;
            }

            SyncReceiveOperateID(cmd);
            m_bSendSyncView = true;
            return true;
        }

        /// <summary>设置数据点属性</summary>
        /// <remarks></remarks>
        private void SetValue(NewDigitalChat chat)
        {
            // The controller reads its current value from its own selected signal.
            chat.GetNewGetDigitalSignalValue().GetDataFromSignal();
        }

        /// <summary>同步操作</summary>
        /// <remarks></remarks>
        public override void SyncReceiveOperateID(Command cmd)
        {
            // Each case below stores the value in the view-wide field or alarm template first and
            // then copies it into every controller. Controllers created later by AddController
            // therefore get the same setting.
            m_bSendSyncView = false;
            switch (cmd.m_OperateID)
            {
                // The new column count goes through ToString and ExtFun.ToInt. After the grid is
                // rebuilt, the host window is resized to the grid, capped at the grandparent. For
                // example, 4 columns of 150 px give 600 px, which becomes 500 px inside a 500 px
                // grandparent.
                case 1: // 设置列数
                    {
                        m_nVertical = ObdeVio.ExtFun.ToInt(cmd.m_wParam.ToString());
                        ReCalculate();
                        if (m_pWnd != IntPtr.Zero)
                        {
                            int width = m_nWidth * m_nXSize > m_Parent.Parent.Width ? m_Parent.Parent.Width : m_nWidth * m_nXSize;
                            int height = m_nHeight * m_nYSize > m_Parent.Parent.Height ? m_Parent.Parent.Height : m_nHeight * m_nYSize;
                            Control wnd = Control.FromHandle(m_pWnd);
                            wnd.Width = width;
                            wnd.Height = height;
                        }
                        RefreshControl();
                    }
                    break;
                // m_wParam must be an AnchorPointEventArgs. All readouts move to the new position
                // and reread their values.
                case 5: // 设置位置指针
                    {
                        AnchorPointEventArgs e = (AnchorPointEventArgs)cmd.m_wParam;
                        m_nPosAfter = e.m_pos;
                        m_nInstantIndex = e.m_nIntantIndex;
                        foreach (NewDigitalChat chat in m_Controllers)
                        {
                            chat.GetNewGetDigitalSignalValue().SetPosAfter(m_nPosAfter);
                            chat.GetNewGetDigitalSignalValue().SetInstantIndex(m_nInstantIndex);
                        }
                        GetNewData();
                    }
                    break;
                // Only a repaint follows, because the description is a display setting of the
                // graph.
                case 400: //设置是否显示实际数据
                    {
                        bool bShow = (bool)(cmd.m_wParam);
                        m_aShowDiscription = bShow;
                        foreach (NewDigitalChat c1 in m_Controllers)
                        {
                            c1.GetNewDrawDigitalGraph().IsShowDiscription = bShow;
                        }
                        RefreshControl();
                    }
                    break;
                // Applies only when both arguments are boxed ints. m_MaxLength is set to 0 so
                // DrawAllLine measures the field width again from the reformatted strings.
                case 404: //设置X轴计算方式和小数类型
                    {
                        if (cmd.m_wParam is int && cmd.m_lParam is int)
                        {
                            m_nXCalType = (int)cmd.m_wParam;
                            m_nDotLenOrDTType = (int)cmd.m_lParam;
                            foreach (NewDigitalChat chart in m_Controllers)
                            {
                                chart.GetNewGetDigitalSignalValue().SetXCalType(m_nXCalType);
                                chart.GetNewGetDigitalSignalValue().SetDotLen(m_nDotLenOrDTType);
                                chart.GetNewDrawDigitalGraph().SetDateTimeType(m_nDotLenOrDTType);
                            }
                            m_MaxLength = 0;
                            int maxLength = 0;
                            // Each controller rereads its data, and the integer-part length of its
                            // current value string is measured with GetStrMaxLength; null values
                            // are skipped.
                            foreach (NewDigitalChat chat in m_Controllers)
                            {
                                chat.GetNewGetDigitalSignalValue().GetDataFromSignal();
                                object value = chat.GetNewGetDigitalSignalValue().GetStrCurrentValue();
                                if (value == null)
                                {
                                    continue;
                                }
                                maxLength = Math.Max(maxLength, GetStrMaxLength(value.ToString()));
                            }
                            GetNewData();
                        }
                    }
                    break;
                // Requires an int statistic type and a double interval. double.MinValue in
                // m_lParam updates the statistic type and leaves the interval unchanged.
                case 405: //设置统计方式和间隔时间
                    {
                        if (cmd.m_wParam is int && cmd.m_lParam is double)
                        {
                            m_nStatType = (int)cmd.m_wParam;
                            foreach (NewDigitalChat chart in m_Controllers)
                            {
                                chart.GetNewGetDigitalSignalValue().SetStatType(m_nStatType);
                            }
                            if ((double)cmd.m_lParam != double.MinValue)
                            {
                                m_IntervalTime = (double)cmd.m_lParam;
                                foreach (NewDigitalChat chart in m_Controllers)
                                {
                                    chart.GetNewGetDigitalSignalValue().SetIntervalTime(m_IntervalTime);
                                }
                            }
                            GetNewData();
                        }
                    }
                    break;
                // Only a repaint follows; no data is read again.
                case 408: //设置是否显示单位
                    {
                        bool bShowUnit = (bool)cmd.m_wParam;
                        m_bShowUnit = bShowUnit;
                        foreach (NewDigitalChat chart in m_Controllers)
                        {
                            chart.GetNewDrawDigitalGraph().IsShowUnit = bShowUnit;
                        }
                        RefreshControl();
                    }
                    break;
                // Only stored; it is saved to the layout and returned by Query 63.
                case 414: //设置示波图统计
                    m_nStatTL = (int)(cmd.m_wParam);
                    break;
                // Alarm switch cases (415, 417, 420, 422) only set the flag and do not redraw or
                // reread anything.
                case 415: //设置是否上值1报警
                    {
                        m_AlarmModel.UpAlarm1 = (bool)cmd.m_wParam;
                        for (int i = 0; i < m_Controllers.Count; i++)
                        {
                            m_Controllers[i].GetAlarmModel().UpAlarm1 = m_AlarmModel.UpAlarm1;
                        }
                    }
                    break;
                // m_wParam is an ARGB int, the same form Query returns through ToArgb, and
                // m_lParam is the threshold as a double. The template and every controller share
                // this one brush object. ResetValue then refreshes the values in offline analysis
                // mode.
                case 416: //设置上值一报警颜色和上值1
                    {
                        m_AlarmModel.BrushForUpValue1 = new SolidBrush(Color.FromArgb((int)cmd.m_wParam));
                        foreach (NewDigitalChat digChat in m_Controllers)
                        {
                            digChat.GetAlarmModel().BrushForUpValue1 = m_AlarmModel.BrushForUpValue1;
                        }
                        m_AlarmModel.UpValue1 = (double)(cmd.m_lParam);
                        foreach (NewDigitalChat digChat in m_Controllers)
                        {
                            digChat.GetAlarmModel().UpValue1 = m_AlarmModel.UpValue1;
                        }
                        ResetValue();
                    }
                    break;
                // Same pattern as 415, for the second upper limit.
                case 417: //设置第二上限报警状态
                    {
                        m_AlarmModel.UpAlarm2 = (bool)cmd.m_wParam;
                        for (int i = 0; i < m_Controllers.Count; i++)
                        {
                            m_Controllers[i].GetAlarmModel().UpAlarm2 = m_AlarmModel.UpAlarm2;
                        }
                    }
                    break;
                // Same pattern as 416, for the second upper limit's colour and value.
                case 418: //设置第二上限报警颜色和上值二
                    {
                        m_AlarmModel.BrushForUpValue2 = new SolidBrush(Color.FromArgb((int)cmd.m_wParam));
                        foreach (NewDigitalChat digChat in m_Controllers)
                        {
                            digChat.GetAlarmModel().BrushForUpValue2 = m_AlarmModel.BrushForUpValue2;
                        }
                        m_AlarmModel.UpValue2 = (double)(cmd.m_lParam);
                        foreach (NewDigitalChat digChat in m_Controllers)
                        {
                            digChat.GetAlarmModel().UpValue2 = m_AlarmModel.UpValue2;
                        }
                        ResetValue();
                    }
                    break;
                // Only a colour is sent here; no threshold comes with it.
                case 419: //设置正常值颜色
                    {
                        m_AlarmModel.BrushForNomalValue = new SolidBrush(Color.FromArgb((int)cmd.m_wParam));
                        foreach (NewDigitalChat digChat in m_Controllers)
                        {
                            digChat.GetAlarmModel().BrushForNomalValue = m_AlarmModel.BrushForNomalValue;
                        }
                        ResetValue();
                    }
                    break;
                // Same pattern as 415, for the second lower limit.
                case 420: //下值2状态设置
                    {
                        m_AlarmModel.LowAlarm2 = (bool)cmd.m_wParam;
                        for (int i = 0; i < m_Controllers.Count; i++)
                        {
                            m_Controllers[i].GetAlarmModel().LowAlarm2 = m_AlarmModel.LowAlarm2;
                        }
                    }
                    break;
                // Same pattern as 416, for the second lower limit's colour and value.
                case 421: //下值2颜色和下值2设置
                    {
                        m_AlarmModel.BrushForLowValue2 = new SolidBrush(Color.FromArgb((int)cmd.m_wParam));
                        foreach (NewDigitalChat digChat in m_Controllers)
                        {
                            digChat.GetAlarmModel().BrushForLowValue2 = m_AlarmModel.BrushForLowValue2;
                        }
                        m_AlarmModel.LowValue2 = (double)cmd.m_lParam;
                        foreach (NewDigitalChat digChat in m_Controllers)
                        {
                            digChat.GetAlarmModel().LowValue2 = m_AlarmModel.LowValue2;
                        }
                        ResetValue();
                    }
                    break;
                // Same pattern as 415, for the first lower limit.
                case 422: //下值1状态设置
                    {
                        m_AlarmModel.LowAlarm1 = (bool)cmd.m_wParam;
                        for (int i = 0; i < m_Controllers.Count; i++)
                        {
                            m_Controllers[i].GetAlarmModel().LowAlarm1 = m_AlarmModel.LowAlarm1;
                        }
                    }
                    break;
                // Same pattern as 416, for the first lower limit's colour and value.
                case 423: //下值1颜色和下值1设置
                    {
                        m_AlarmModel.BrushForLowValue1 = new SolidBrush(Color.FromArgb((int)cmd.m_wParam));
                        foreach (NewDigitalChat digChat in m_Controllers)
                        {
                            digChat.GetAlarmModel().BrushForLowValue1 = m_AlarmModel.BrushForLowValue1;
                        }
                        m_AlarmModel.LowValue1 = (double)cmd.m_lParam;
                        foreach (NewDigitalChat digChat in m_Controllers)
                        {
                            digChat.GetAlarmModel().LowValue1 = m_AlarmModel.LowValue1;
                        }
                        ResetValue();
                    }
                    break;
            }
        }

        /// <summary>
        /// 离线分析时重新获取数据并设置显示值
        /// </summary>
        private void ResetValue()
        {
            // Does nothing outside offline analysis mode. Otherwise each controller rereads its
            // data and shows the resulting string, and controllers with a null value keep what
            // they had.
            if (!m_isAnalysisChat)
            {
                return;
            }
            foreach (NewDigitalChat c in m_Controllers)
            {
                c.GetNewGetDigitalSignalValue().GetDataFromSignal();
                string value = c.GetNewGetDigitalSignalValue().GetStrCurrentValue();
                if (value == null)
                {
                    continue;
                }
                c.GetNewDrawDigitalGraph().SetDrawValue(value, null);
            }
        }

        /// <summary>
        /// 获取字符串整数部分的长度
        /// </summary>
        private int GetStrMaxLength(string str)
        {
            // Length of the text before the first dot, or of the whole string when there is none.
            // For example, "123.45" gives 3, "-7" gives 2 because the sign counts, and null or ""
            // gives 0.
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }
            if (!str.Contains("."))
            {
                return str.Length;
            }
            return str.Substring(0, str.IndexOf('.')).Length;
        }

        /// <summary>
        /// 重设 风格
        /// </summary>
        public override void ReSetStyleParam()
        {
            // After the base call, the current m_CurrentStyle is pushed to every graph.
            base.ReSetStyleParam();
            foreach (NewDigitalChat c in m_Controllers)
            {
                c.GetNewDrawDigitalGraph().SetStyle(m_CurrentStyle);
            }
        }

        //chat VV关闭
        public override void CloseChat()
        {
            // Clearing m_bRefresChat first makes later RefreshChat calls return early. Then each
            // signal's events are unsubscribed, the scroll bar and its bitmap are disposed, and
            // the zero-value handler is removed. This needs Init to have set m_MainController.
            m_bRefresChat = false;
            foreach (NewDigitalChat c in m_Controllers)
            {
                UnRegisterSignal(c.GetNewGetDigitalSignalValue().m_SelectSignal);
            }
            if (m_BaseDrawScrollBar != null)
            {
                m_BaseDrawScrollBar.Dispose();
            }
            m_MainController.GetHardWareCtrl().ZeroValueChange -= new EventHandler<System.EventArgs>(DigitalChatView_ZeroValueChange);
        }

        /// <summary>删除Controller</summary>
        /// <remarks></remarks>
        private void DeleteController(Signal signal)
        {
            // Events are unsubscribed before the lookup. The controller is found by
            // m_SerialNumber; when none matches, List.Remove receives null and returns false
            // without throwing. m_MaxLength becomes 1 when the last cell goes, and the grid is
            // rebuilt in either case.
            UnRegisterSignal(signal);
            NewDigitalChat c=m_Controllers.Find(F=> F.GetNewGetDigitalSignalValue().m_SerialNumber == signal.GetSerialNumber());
            m_Controllers.Remove(c);
            if (m_Controllers.Count == 0)
            {
                m_MaxLength = 1;
            }
            ReCalculate();
        }
        /// <summary>
        /// 鼠标滚动消息,处理滚动条滚动
        /// </summary>
        /// <param name="wheelLines"></param>
        /// <param name="isUp"></param>
        public void MouseWheel(int wheelLines, bool isUp)
        {
            // Wheel input scrolls only when the vertical bar is shown; otherwise it is ignored and
            // no repaint is requested.
            if (!m_BaseDrawScrollBar.GetIsDrawVerticalScrollBar())
            {
                return;
            }
            m_BaseDrawScrollBar.MouseWheel(wheelLines, isUp);
            RefreshControl();
        }
        /// <summary>
        /// 暂时得监曲线控件并不提供保存图片文件
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool SaveWordData(string strPath)
        {
            // Returns false and writes nothing.
            return false;
        }
        /// <summary>
        /// 暂时的该控件也不提供装载图片的方法
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool LoadWordData(string strPath)
        {
            // Returns false and reads nothing.
            return false;
        }

        /// <summary>
        /// 鼠标左键按下消息，处理滚动条相关
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool LButtonDown(Point point, nint pWnd)
        {
            //判断是否按下按钮
            ButtonKind buttonKind = default(ButtonKind);
            // A press on a scroll button steps the scroll position. Any other press goes to
            // LeftButtonDown at that point. Both paths repaint and report the message as handled.
            if (!m_BaseDrawScrollBar.IsMouseDownOnButton(point, out buttonKind))
            {
                m_BaseDrawScrollBar.LeftButtonDown(point);
            }
            else
            {
                m_BaseDrawScrollBar.ClickButton(buttonKind);
            }
            RefreshControl();
            return true;
        }

        /// <summary>
        /// 鼠标右键按下消息
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool RButtonDown(Point point, nint pWnd)
        {
            // The right-button, double-click, wheel and key handlers in this class return false
            // and change nothing.
            return false;
        }

        /// <summary>
        /// 鼠标右键抬起
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool RButtonUp(Point point, nint pWnd)
        {
            return false;
        }

        /// <summary>
        /// 鼠标左键双击消息
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool LButtonDblClk(Point point, nint pWnd)
        {
            return false;
        }

        /// <summary>
        /// 鼠标移动消息处理滚动条相关
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool MouseMove(Point point, nint pWnd)
        {
            // The parent is passed along with the point; every move triggers a repaint.
            m_BaseDrawScrollBar.MouseMove(point, m_Parent);
            RefreshControl();
            return true;
        }

        /// <summary>
        /// 鼠标 滚轮消息
        /// </summary>
        /// <param name="detal"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool MouseWheel(long detal, nint pWnd)
        {
            return false;
        }

        /// <summary>
        /// 鼠标左键抬起消息
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool LButtonUp(Point point, nint pWnd)
        {
            // Ends the scroll bar interaction at the release point and repaints.
            m_BaseDrawScrollBar.LeftButtonUp(point);
            RefreshControl();
            return true;
        }

        /// <summary>
        /// 键盘按下消息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool KeyDown(Keys key, nint pWnd)
        {
            return false;
        }

        /// <summary>
        /// 键盘抬起消息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool KeyUp(Keys key, nint pWnd)
        {
            return false;
        }


        /// <summary>
        /// 查询本对象信息
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override bool Query(QueryCommand cmd)
        {
            // Answers are written back into the command's m_wParam and m_lParam. Unknown IDs leave
            // the command unchanged, and the return value is always true.
            switch (cmd.m_OperateID)
            {
                case 0: // 获取曲线 数字控件的信号信息
                    {
                        // One SignalInfo per controller, in display order, each carrying that
                        // controller's run serial number.
                        List<SignalInfo> s = new List<SignalInfo>();
                        foreach (NewDigitalChat c in m_Controllers)
                        {
                            SignalInfo signalInfo = new SignalInfo(c.GetNewGetDigitalSignalValue().m_SelectSignal);
                            signalInfo.RunSerialNumber = c.GetNewGetDigitalSignalValue().m_RunSerialNumber;
                            s.Add(signalInfo);
                        }
                        cmd.m_wParam = s;
                    }
                    break;
                case 2: // 区域信息
                    {
                        // When m_wParam holds the char 'C', the column limit is returned with the
                        // number 16. Otherwise, when the grid is empty, the raw fields and a
                        // scroll range of (1,1) are returned. In the normal case, X and Y hold the
                        // column and row counts and Width and Height the whole grid in pixels. For
                        // example, 4 columns by 2 rows of 150×80 cells give Rectangle(4,2,600,160)
                        // and Point(4,2).
                        if (cmd.m_wParam != null && (char)cmd.m_wParam == 'C')
                        {
                            cmd.m_wParam = m_nVertical;
                            cmd.m_lParam = 16;
                        }
                        else if (m_nXSize == 0)
                        {
                            cmd.m_wParam = new Rectangle(m_nXSize, m_nYSize, m_nWidth, m_nHeight);
                            Point chartScrollRange = new Point();
                            chartScrollRange.X = 1;
                            chartScrollRange.Y = 1;
                            cmd.m_lParam = chartScrollRange;
                        }
                        else
                        {
                            float width = m_nWidth * m_nXSize;
                            float height = m_nHeight * m_nYSize;
                            cmd.m_wParam = new Rectangle(m_nXSize, m_nYSize, (int)width, (int)height);
                            Point chartScrollRange = new Point();
                            chartScrollRange.X = m_nXSize;
                            chartScrollRange.Y = m_nYSize;
                            cmd.m_lParam = chartScrollRange;
                        }
                    }
                    break;
                // This query always answers true.
                case 3:
                    cmd.m_wParam = true;
                    break;
                case 50: // 小数的类型
                    cmd.m_wParam = m_nDotLenOrDTType;
                    break;
                case 52: // 上界二
                    {
                        cmd.m_wParam = m_AlarmModel.UpValue2;
                        Color c = m_AlarmModel.BrushForUpValue2.Color;
                        cmd.m_lParam = c.ToArgb();
                    }
                    break;
                case 53: // 下界二
                    {
                        cmd.m_wParam = m_AlarmModel.LowValue2;
                        Color c = m_AlarmModel.BrushForLowValue2.Color;
                        cmd.m_lParam = c.ToArgb();
                    }
                    break;
                case 54: // 上界二的状态
                    cmd.m_wParam = m_AlarmModel.UpAlarm2;
                    break;
                case 55: // 下界二的状态
                    cmd.m_wParam = m_AlarmModel.LowAlarm2;
                    break;
                case 56: // 正常值颜色
                    {
                        // m_wParam is set to 0 here; the normal colour comes back in m_lParam as
                        // an ARGB int.
                        cmd.m_wParam = 0;
                        Color c = m_AlarmModel.BrushForNomalValue.Color;
                        cmd.m_lParam = c.ToArgb();
                    }
                    break;
                case 57: // 是否显示单位
                    cmd.m_wParam = m_bShowUnit;
                    break;
                case 60: // 计算X类型
                    cmd.m_wParam = m_nXCalType;
                    break;
                case 61: // 显示统计方式
                    cmd.m_wParam = m_nStatType;
                    break;
                case 63: // 示波图统计
                    cmd.m_wParam = m_nStatTL;
                    cmd.m_lParam = m_IntervalTime;
                    break;
                case 117: // 上界一的状态
                    cmd.m_wParam = m_AlarmModel.UpAlarm1;
                    break;
                case 118: // 上界一的值
                    {
                        cmd.m_wParam = m_AlarmModel.UpValue1;
                        Color c = m_AlarmModel.BrushForUpValue1.Color;
                        cmd.m_lParam = c.ToArgb();
                    }
                    break;
                case 119: // 下界一的状态
                    cmd.m_wParam = m_AlarmModel.LowAlarm1;
                    break;
                case 120: // 下界一的值
                    {
                        cmd.m_wParam = m_AlarmModel.LowValue1;
                        Color c = m_AlarmModel.BrushForLowValue1.Color;
                        cmd.m_lParam = c.ToArgb();
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// 保存布局
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // Writes one MiddleData element with the view-wide settings and the alarm template.
            // Then it writes one LineController per readout, in display order, with the signal
            // identity and the current value string. LoadLayOut reads back the same element names.
            if (m_Controllers == null)
            {
                return;
            }
            XmlDocument doc = node.OwnerDocument;

            XmlElement middleData = doc.CreateElement("MiddleData");
            ObdeVio.ExtFun.AddChild(middleData, "TotalLine", m_Controllers.Count);
            ObdeVio.ExtFun.AddChild(middleData, "Vertical", m_nVertical);
            ObdeVio.ExtFun.AddChild(middleData, "XSize", m_nXSize);
            ObdeVio.ExtFun.AddChild(middleData, "YSize", m_nYSize);
            ObdeVio.ExtFun.AddChild(middleData, "Cap", m_bShowUnit);
            ObdeVio.ExtFun.AddChild(middleData, "XCalT", m_nXCalType);
            ObdeVio.ExtFun.AddChild(middleData, "DLDT", m_nDotLenOrDTType);
            ObdeVio.ExtFun.AddChild(middleData, "StatT", m_nStatType);
            ObdeVio.ExtFun.AddChild(middleData, "StatTL", m_nStatTL);
            ObdeVio.ExtFun.AddChild(middleData, "TL", m_IntervalTime);
            ObdeVio.ExtFun.AddChild(middleData, "ClrChartPanel", m_CurrentStyle.ClrChartPanel.ToArgb());
            ObdeVio.ExtFun.AddChild(middleData, "ClrCoord", m_CurrentStyle.ClrCoord.ToArgb());
            ObdeVio.ExtFun.AddChild(middleData, "PosAfter", m_nPosAfter);
            m_AlarmModel.SaveLayOut(middleData);
            node.AppendChild(middleData);

            for (int i = 0; i < m_Controllers.Count; i++)
            {
                NewDigitalChat chat = m_Controllers[i];
                Signal selectSignal = chat.GetNewGetDigitalSignalValue().m_SelectSignal;

                XmlElement lineController = doc.CreateElement("LineController");
                XmlElement axisData = doc.CreateElement("AxisDataCondition");
                XmlAttribute axisType = doc.CreateAttribute("AxisType");
                axisType.Value = "Y";
                axisData.Attributes.Append(axisType);
                ObdeVio.ExtFun.AddChild(axisData, "SignalType", selectSignal.GetSignalType());

                // When replaceInfo asks for it, and the controller's run serial is the literal
                // "OnLineRunSerialNumber" and the signal has an associated signal, the associated
                // signal's serial is saved together with the active run serial in place of the
                // controller's own values.
                if (replaceInfo.NeedSaveAssicateSignalInfo
                    && chat.GetNewGetDigitalSignalValue().m_RunSerialNumber == "OnLineRunSerialNumber"
                    && selectSignal.AssicateSignal != null)
                {
                    ObdeVio.ExtFun.AddChild(axisData, "SerialNumber", selectSignal.AssicateSignal.GetSerialNumber());
                    ObdeVio.ExtFun.AddChild(axisData, "RunSerialNumber", replaceInfo.ActiveRunSerialNumber);
                }
                else
                {
                    ObdeVio.ExtFun.AddChild(axisData, "SerialNumber", chat.GetNewGetDigitalSignalValue().m_SerialNumber);
                    ObdeVio.ExtFun.AddChild(axisData, "RunSerialNumber", chat.GetNewGetDigitalSignalValue().m_RunSerialNumber);
                }

                ObdeVio.ExtFun.AddChild(axisData, "SignalName", chat.GetNewDrawDigitalGraph().SignalName);
                ObdeVio.ExtFun.AddChild(axisData, "SignalUnit", chat.GetNewDrawDigitalGraph().SignalUnit);
                lineController.AppendChild(axisData);

                XmlElement layOutData = doc.CreateElement("LayOutData");
                // Saved as the formatted string, which LoadLayOut later keeps as text or parses as
                // a double depending on m_nXCalType.
                ObdeVio.ExtFun.AddChild(layOutData, "LineSourceDataY", chat.GetNewGetDigitalSignalValue().GetStrCurrentValue());
                lineController.AppendChild(layOutData);
                node.AppendChild(lineController);
            }
        }

        /// <summary>
        /// 装载布局
        /// </summary>
        public override void LoadLayOut(XmlNode chatnode, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            // Outside the isForWord mode, nothing is loaded without a signal finder. The view-wide
            // settings and the alarm template are read before any cell is created, so
            // AddController copies the loaded values into every new controller. The stored XSize
            // and YSize are overwritten again by the grid recalculation in AddController.
            if (!m_IsForWord)
            {
                if (findsignal == null)
                {
                    return;
                }
                if (m_Controllers == null)
                {
                    return;
                }
            }

            object drawValue = null;
            int signalType = -1;
            int color = 0;
            string signalName = "";
            string signalUnit = "";
            string serialNumber = "";
            string runSerialNumber = "";

            XmlNode middleData = chatnode.SelectSingleNode("MiddleData");
            if (middleData == null)
            {
                return;
            }
            ObdeVio.ExtFun.GetValue(middleData, "Vertical", ref m_nVertical);
            ObdeVio.ExtFun.GetValue(middleData, "XSize", ref m_nXSize);
            ObdeVio.ExtFun.GetValue(middleData, "YSize", ref m_nYSize);
            ObdeVio.ExtFun.GetValue(middleData, "Cap", ref m_bShowUnit);
            ObdeVio.ExtFun.GetValue(middleData, "XCalT", ref m_nXCalType);
            ObdeVio.ExtFun.GetValue(middleData, "DLDT", ref m_nDotLenOrDTType);
            ObdeVio.ExtFun.GetValue(middleData, "StatT", ref m_nStatType);
            ObdeVio.ExtFun.GetValue(middleData, "StatTL", ref m_nStatTL);
            ObdeVio.ExtFun.GetValue(middleData, "TL", ref m_IntervalTime);
            // The same int variable is reused for both colours; each is converted with
            // Color.FromArgb right after it is read.
            ObdeVio.ExtFun.GetValue(middleData, "ClrChartPanel", ref color);
            m_CurrentStyle.ClrChartPanel = Color.FromArgb(color);
            ObdeVio.ExtFun.GetValue(middleData, "ClrCoord", ref color);
            m_CurrentStyle.ClrCoord = Color.FromArgb(color);
            ObdeVio.ExtFun.GetValue(middleData, "PosAfter", ref m_nPosAfter);
            m_AlarmModel.LoadLayOut(middleData);

            foreach (XmlNode lineNode in chatnode.SelectNodes("LineController"))
            {
                XmlNode axisData = lineNode.SelectSingleNode("AxisDataCondition");
                ObdeVio.ExtFun.GetValue(axisData, "SignalName", ref signalName);
                ObdeVio.ExtFun.GetValue(axisData, "SignalUnit", ref signalUnit);
                ObdeVio.ExtFun.GetValue(axisData, "SerialNumber", ref serialNumber);
                ObdeVio.ExtFun.GetValue(axisData, "SignalType", ref signalType);
                ObdeVio.ExtFun.GetValue(axisData, "RunSerialNumber", ref runSerialNumber);

                XmlNode layOutData = lineNode.SelectSingleNode("LayOutData");
                string lineSourceData = string.Empty;
                ObdeVio.ExtFun.GetValue(layOutData, "LineSourceDataY", ref lineSourceData);

                // A nonzero m_nXCalType keeps the saved text as it is. Otherwise an empty string
                // becomes 0 and other text is parsed as a double. "12.5" gives 12.5, and text that
                // does not parse gives 0, because TryParse sets its out value to 0 on failure.
                if (m_nXCalType != 0)
                {
                    drawValue = lineSourceData;
                }
                else if (lineSourceData == "")
                {
                    drawValue = 0;
                }
                else
                {
                    double value;
                    double.TryParse(lineSourceData, out value);
                    drawValue = value;
                }

                // In the isForWord mode no live signal is needed: each saved line becomes a
                // readout with a null signal that shows the saved value.
                if (m_IsForWord)
                {
                    m_nXSize = 1;
                    m_nYSize = 1;
                    AddController(signalName, signalUnit, serialNumber, runSerialNumber, signalType, null);
                    m_Controllers[m_Controllers.Count - 1].GetNewDrawDigitalGraph().SetDrawValue(drawValue, null);
                    continue;
                }

                // Lines whose signal cannot be found by run serial number, type and serial number
                // are skipped, so the loaded grid can have fewer cells than were saved.
                Signal signal = findsignal.FindSignal(runSerialNumber, signalType, serialNumber);
                if (signal == null)
                {
                    continue;
                }
                AddController(signalName, signalUnit, serialNumber, runSerialNumber, signal.GetSignalType(), signal);
                m_Controllers[m_Controllers.Count - 1].GetNewDrawDigitalGraph().SetDrawValue(drawValue, null);
            }
        }
    }
}
