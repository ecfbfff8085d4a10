/*
 * Lays out one bar graph per signal in a grid of equal cells, keeps each bar tied to its signal's
 * events, and applies configuration commands to every bar at once. Commands enter through
 * ReceiveOperateID, which handles layout and adding or removing signals and then always passes the
 * same command on to SyncReceiveOperateID for display, statistics and alarm settings. View-level
 * fields hold the current settings, so AddController can give a newly added bar the same state as
 * the existing ones, and Query and SaveLayOut can report or store those settings. Any change in
 * the bar count goes through ReCalculate, which rebuilds the grid cells and the scroll bar sizes.
 * DrawAllLine paints every bar into the scroll bar's off-screen bitmap and copies the visible part
 * to the screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Display;
using Algorithm;
using System.Linq;

namespace ViewControl
{
    /// <summary>
    /// 柱状图类
    /// </summary>
    class NewBarChatView : Chat
    {
        //不支持柱图显示的测量类型
        private const int UnsupportedMeasureTypeA = 56;
        /// <summary>
        /// AddController compares a signal's measure type against this constant and the one above
        /// it; a signal that matches either one gets no bar, and AddController returns null, which
        /// callers check before using the result.
        /// </summary>
        private const int UnsupportedMeasureTypeB = 57;

        //柱图单元块的宽高
        private int m_nWidth = 0;
        /// <summary>
        /// Size of one grid cell. The constructor seeds it, ResetRowAndColumn shrinks it so the
        /// grid fits the chart rectangle, ReCalculate raises it to the parent's minimum, and the
        /// arrange and column-count commands derive it from a target rectangle.
        /// </summary>
        private int m_nHeight = 0;

        //柱图共同体,x方向上多少个，y方向上多少个
        private int m_nXSize = 0;
        /// <summary>
        /// Column count (m_nXSize) and row count (m_nYSize) of the grid. ResetRowAndColumn computes
        /// them from the number of bars and m_nVertical. Cells are filled row by row, so bar i sits
        /// in row i / m_nXSize and column i % m_nXSize.
        /// </summary>
        private int m_nYSize = 0;

        //分多少行，一行多少个
        private int m_nVertical = 0;

        //保存统计类型：max min aver sd
        private int m_nStatType = -1;

        //保存醒目区域信息
        private bool m_bMaxMinArea = false;
        /// <summary>
        /// These view-level display flags, together with m_bMaxMinArea above, are copied onto each
        /// bar that AddController creates. They are also returned by Query and written by
        /// SaveLayOut. m_bMaxMinArea is only read by SetMaxMinCoordValue, where it decides whether
        /// bars use this shared coordinate range or a range derived from their own limits.
        /// </summary>
        private bool m_bShowUnit = false;
        private bool m_bShowAxis = false;
        private bool m_bShowMaxMin = false;

        //保存报警信息
        private AlarmModel m_AlarmModel = null;

        //保存坐标信息
        private double m_dMinCoordValue = 0;
        /// <summary>
        /// Shared coordinate range, applied to bars by SetMaxMinCoordValue only while m_bMaxMinArea
        /// is true. SetMaxCoordValue and SetMinCoordValue push it to every bar directly, whatever
        /// that flag says.
        /// </summary>
        private double m_dMaxCoordValue = 500;

        /// <summary>
        /// 所属控件的窗口句柄
        /// </summary>
        private IntPtr m_pWnd = IntPtr.Zero;

        /// <summary>
        /// 柱图类型
        /// </summary>
        private BarType m_BarType = BarType.发展型;

        /// <summary>
        /// 矩形区域集
        /// </summary>
        private List<Rectangle> m_Rects = new List<Rectangle>();

        /// <summary>
        /// 柱图类集合
        /// </summary>
        private List<NewBarChat> m_Controllers = new List<NewBarChat>();

        //是否操作记录回放
        private bool m_IsForWord = false;

        //保存统计周期
        private int m_StatTL = 1;

        //保存采样间隔
        private double m_IntervalTime = 1000;

        /// <summary>
        /// Anchor position received through OPERATE_ANCHORPOINT. It is handed to each bar's value
        /// source, including bars added later, and is saved as PosAfter.
        /// </summary>
        private double m_nPosAfter = 0;

        /// <summary>
        /// Instant index received together with m_nPosAfter. It is handed to every existing bar and
        /// to each bar created afterwards.
        /// </summary>
        private int m_nInstantIndex = 0;

        public bool m_IsSupportAudioAlarm;

        //采样启动标记
        private bool m_IsStartSample = false;

        /// <summary>
        ///  柱图显示的基本滚动条对象
        /// </summary>
        private BaseDrawScrollBar m_BaseDrawScrollBar = null;

        /// <summary>
        /// hWnd is the owning window, which OPERATE_VERTICAL resizes. width and height are the
        /// starting cell size. When isForWord is true, signals are not subscribed, cells are not
        /// shrunk to fit the chart, and LoadLayOut builds bars without looking up live signals.
        /// ReCalculate dereferences m_Parent as a BaseControl, so bars can be added only after
        /// m_Parent is set.
        /// </summary>
        public NewBarChatView(IntPtr hWnd, int width, int height, bool isForWord = false)
        {
            m_pWnd = hWnd;
            m_nWidth = width;
            m_nHeight = height;
            m_IsForWord = isForWord;
            // By default at most eight bars go in one row, until OPERATE_VERTICAL or a loaded
            // layout changes this.
            m_nVertical = 8;
            m_AlarmModel = new AlarmModel();
            m_BaseDrawScrollBar = new BaseDrawScrollBar();
        }

        #region 设置数据的方法

        /// <summary>
        /// 设置最大坐标值
        /// </summary>
        /// <param name="dValue"></param>
        private void SetMaxCoordValue(double dValue)
        {
            // Stores the value and overrides the upper coordinate of every existing bar, without
            // checking m_bMaxMinArea. A bar added later gets this value only through
            // SetMaxMinCoordValue.
            m_dMaxCoordValue = dValue;

            foreach (NewBarChat chat in m_Controllers)
            {
                chat.GetNewDrawBarGraph().SetMaxCoordValue(dValue);
            }
        }

        /// <summary>
        /// 设置最小坐标值
        /// </summary>
        /// <param name="dValue"></param>
        private void SetMinCoordValue(double dValue)
        {
            // Counterpart of SetMaxCoordValue for the lower coordinate. It also bypasses the
            // m_bMaxMinArea check.
            m_dMinCoordValue = dValue;

            foreach (NewBarChat chat in m_Controllers)
            {
                chat.GetNewDrawBarGraph().SetMinCoordValue(dValue);
            }
        }

        /// <summary>
        /// 改变数据单位的显示状态
        /// </summary>
        /// <param name="bValue"></param>
        private void SetUnitShow(bool bValue)
        {
            m_bShowUnit = bValue;

            foreach (NewBarChat chat in m_Controllers)
            {
                chat.GetNewDrawBarGraph().IsShowUnit = bValue;
            }
        }

        /// <summary>
        /// 改变坐标轴的显示状态
        /// </summary>
        /// <param name="bValue"></param>
        private void SetAxisShow(bool bValue)
        {
            // With no bars the method returns before storing bValue, so m_bShowAxis keeps its
            // previous value in that case.
            if (this.m_Controllers == null) return;

            if (this.m_Controllers.Count <= 0) return;

            m_bShowAxis = bValue;

            for (int i = 0; i < this.m_Controllers.Count; i++)
            {
                // The last bar of each full row always shows its axis. With m_nVertical 8 and 10
                // bars, index 7 shows its axis no matter what, and indexes 0 to 6 and 8 follow
                // bValue.
                if ((i + 1) % this.m_nVertical == 0)
                {
                    this.m_Controllers[i].GetNewDrawBarGraph().SetIsShowAxis(true);
                }
                else
                {
                    this.m_Controllers[i].GetNewDrawBarGraph().SetIsShowAxis(bValue);
                }
            }

            // The final bar in the list always shows its axis. In the example above this is index
            // 9, even though its row is only partly filled.
            this.m_Controllers[this.m_Controllers.Count - 1].GetNewDrawBarGraph().SetIsShowAxis(true);
        }

        /// <summary>
        /// 改变醒目区域的边界值显示
        /// </summary>
        /// <param name="bValue"></param>
        private void SetMaxMinShow(bool bValue)
        {
            m_bShowMaxMin = bValue;

            foreach (NewBarChat chat in m_Controllers)
            {
                chat.GetNewDrawBarGraph().SetIsShowMaxMinValue(bValue);
            }
        }



        /// <summary>
        /// 改变柱图形类型
        /// </summary>
        /// <param name="barType"></param>
        private void SetBarType(BarType barType)
        {
            // The enum is passed to each graph as its underlying int, and it is kept so
            // AddController can apply the same type to bars added later.
            m_BarType = barType;

            foreach (NewBarChat chat in m_Controllers)
            {
                chat.GetNewDrawBarGraph().SetDrawGraphType((int)barType);
            }
        }

        /// <summary>
        /// 添加柱图类
        /// </summary>
        /// <param name="name">信号名称</param>
        /// <param name="serialNumber">信号序列号</param>
        /// <param name="runSerialNumber">运行库序列号</param>
        /// <param name="maxCV">最大值</param>
        /// <param name="minCV">最小值</param>
        /// <param name="signal">信号对象</param>
        /// <returns></returns>
        private NewBarChat AddController(string name, string serialNumber, string runSerialNumber, double maxCV, double minCV, Signal signal = null)
        {
            // signal may be null, as in the playback path of LoadLayOut. In that case the
            // measure-type check is skipped and no events are subscribed.
            if (signal != null && (signal.GetMeasureType() == UnsupportedMeasureTypeB || signal.GetMeasureType() == UnsupportedMeasureTypeA))
            {
                return null;
            }

            NewBarChat Controller = new NewBarChat();

            // The value source keeps the signal, its serial number and its run serial number.
            // m_SerialNumber is the key that DeleteController, CoordinateChanged and
            // UpdateDataSource use to find this bar.
            Controller.GetNewGetBarSignalValue().m_SelectSignal = signal;
            Controller.GetNewGetBarSignalValue().m_SerialNumber = serialNumber;

            //保存运行库序列号
            Controller.GetNewGetBarSignalValue().m_RunSerialNumber = runSerialNumber;

            // The current statistics type, interval, analysis mode, anchor position and instant
            // index are copied in so the new bar computes values the same way as the existing
            // ones.
            Controller.GetNewGetBarSignalValue().SetStatType(m_nStatType);

            //设置统计周期
            Controller.GetNewGetBarSignalValue().SetIntervalTime(m_IntervalTime);
            Controller.GetNewGetBarSignalValue().SetIsAnalysisChat(m_isAnalysisChat);
            Controller.GetNewGetBarSignalValue().SetPosAfter(m_nPosAfter);
            Controller.GetNewGetBarSignalValue().SetInstantIndex(m_nInstantIndex);
            Controller.GetNewDrawBarGraph().SignalName = name;
            Controller.GetNewDrawBarGraph().IsShowUnit = m_bShowUnit;
            Controller.GetNewDrawBarGraph().SetIsShowAxis(m_bShowAxis);
            Controller.GetNewDrawBarGraph().SetIsShowMaxMinValue(m_bShowMaxMin);

            // Keeps the range given to the graph from having zero width. For example, limits of 5
            // and 5 become a maximum of 6 and a minimum of 5.
            if (maxCV == minCV)
            {
                maxCV++;
            }

            Controller.GetNewDrawBarGraph().SetMaxCV(maxCV);
            Controller.GetNewDrawBarGraph().SetMinCV(minCV);
            // This must come after SetMaxCV and SetMinCV, because when m_bMaxMinArea is false
            // SetMaxMinCoordValue derives the coordinate range from those limits.
            SetMaxMinCoordValue(Controller);

            Controller.GetNewDrawBarGraph().SetDrawGraphType((int)m_BarType);
            Controller.GetNewDrawBarGraph().SetStyle(m_CurrentStyle);
            // The graph draws with the bar's own AlarmModel. That model's data is then filled from
            // the view-level m_AlarmModel, so later alarm commands must update both models, as
            // SyncReceiveOperateID does.
            Controller.GetNewDrawBarGraph().SetAlarmModel(Controller.GetAlarmModel());
            Controller.GetNewDrawBarGraph().HWnd = m_pWnd;
            Controller.GetAlarmModel().CopyData(m_AlarmModel);

            m_Controllers.Add(Controller);

            // In playback mode no signal events are subscribed, so the bar only changes through
            // commands and loaded values.
            if (!m_IsForWord)
            {
                RegisterSignal(signal);
            }

            // ReCalculate runs after the bar is added to the list, so the rebuilt grid includes a
            // cell for it. ReCalculate indexes m_Rects by controller position.
            ReCalculate();

            return Controller;
        }

        /// <summary>
        /// 计算矩形区域
        /// </summary>
        private void ReCalculate()
        {
            // The order matters. ResetRowAndColumn sets the grid and may shrink the cells. The
            // cells are then raised to the parent's minimum size, rebuilt, assigned to the bars in
            // list order, and finally measured for the scroll bars. Because the minimum is applied
            // after the shrink, the grid can end up larger than the chart area, and the scroll
            // bars then show.
            BaseControl pControl = this.m_Parent as BaseControl;

            ResetRowAndColumn();

            if (m_nWidth < pControl.ControlMoveProcesser.MinWidth)
            {
                m_nWidth = pControl.ControlMoveProcesser.MinWidth;
            }

            if (m_nHeight < pControl.ControlMoveProcesser.MinHeight - GetTitleHeight())
            {
                m_nHeight = pControl.ControlMoveProcesser.MinHeight - GetTitleHeight();
            }

            m_Rects.Clear();

            // ResetRowAndColumn makes m_nXSize × m_nYSize at least equal to the number of bars, so
            // each bar below finds a cell. With 10 bars and 8 columns there are 16 cells, and only
            // the first 10 are used.
            for (int i = 0; i < m_nYSize; i++)
            {
                for (int j = 0; j < m_nXSize; j++)
                {
                    m_Rects.Add(new Rectangle(m_nWidth * j, m_nHeight * i, m_nWidth, m_nHeight));
                }
            }

            for (int i = 0; i < m_Controllers.Count; i++)
            {
                m_Controllers[i].GetNewDrawBarGraph().ReCalculate(m_Rects[i]);
            }

            //设置滚动条大小
            SetBaseDrawScrollParam(GetChartRect().Width, GetChartRect().Height, m_nWidth * m_nXSize, m_nHeight * m_nYSize);
        }

        /// <summary>
        /// 获取绘图的区域
        /// </summary>
        /// <returns></returns>
        private Rectangle GetChartRect()
        {
            BaseControl pControl = this.m_Parent as BaseControl;

            Rectangle rect = pControl.GetChartRect();

            return rect;
        }

        /// <summary>
        /// 重置行列数
        /// </summary>
        private void ResetRowAndColumn()
        {

            //为了自适应，需重新确定行列数，以达到刚好填满分配的每个矩形区域。

            int nWidth = 0, nHeight = 0;

            BaseControl pControl = this.m_Parent as BaseControl;

            Rectangle rect = pControl.GetChartRect();

            nWidth = rect.Width;
            nHeight = rect.Height;

            int nNum = m_Controllers.Count;

            // Worked values: 10 bars with m_nVertical 8 give 9/8+1 = 2 rows and 8 columns. 3 bars
            // give 1 row and 3 columns. 0 bars give (−1)/8+1 = 1 row, because integer division
            // truncates toward zero, and 1 column.
            m_nYSize = (nNum - 1) / m_nVertical + 1;
            if (nNum > m_nVertical)
            {
                m_nXSize = m_nVertical;
            }
            else
            {
                m_nXSize = nNum == 0 ? 1 : nNum;
            }

            // Cells only shrink here, never grow. For example, 8 columns of 100 in a chart 600
            // wide need 800, so the width becomes 600/8 = 75. In playback mode the stored size is
            // kept as it is.
            if (!m_IsForWord)
            {
                //重新计算当前柱图的宽与高
                if (m_nWidth * m_nXSize > nWidth)
                {
                    m_nWidth = nWidth / m_nXSize;
                }
                if (m_nHeight * m_nYSize > nHeight)
                {
                    m_nHeight = nHeight / m_nYSize;
                }
            }

            // The first and last indexes of each row use the full column count. With 10 bars and 8
            // columns, row 1 spans indexes 8 to 15, so bar 8 is flagged as first in its row, and
            // no bar there matches end index 15.
            List<int> firstIndex = new List<int>();
            List<int> endIndex = new List<int>();

            for (int i = 0; i < m_nYSize; i++)
            {
                firstIndex.Add(i * m_nXSize);
                endIndex.Add(i * m_nXSize + m_nXSize - 1);
            }

            for (int nThisIndex = 0; nThisIndex < m_Controllers.Count; nThisIndex++)
            {
                m_Controllers[nThisIndex].GetNewDrawBarGraph().IsFirstOfTheRow = firstIndex.Contains(nThisIndex);
                m_Controllers[nThisIndex].GetNewDrawBarGraph().IsLastOfTheRow = endIndex.Contains(nThisIndex);

                // First row means an index below m_nXSize. Last row means an index from
                // m_nXSize*(m_nYSize−1) up to m_nXSize*m_nYSize−1, for example 8 to 15 for an 8×2
                // grid.
                m_Controllers[nThisIndex].GetNewDrawBarGraph().IsTheFirstRow = (nThisIndex >= m_nXSize * 0) && !(nThisIndex > (m_nXSize - 1));
                m_Controllers[nThisIndex].GetNewDrawBarGraph().IsTheLastRow = (nThisIndex >= (m_nXSize * (m_nYSize - 1))) && !(nThisIndex > m_nXSize * m_nYSize - 1);
            }
        }

        /// <summary>
        /// 设置滚动条参数
        /// </summary>
        /// <param name="panelWidth"></param>
        /// <param name="panelHeight"></param>
        /// <param name="bitmapWidth"></param>
        /// <param name="bitmapHeight"></param>
        private void SetBaseDrawScrollParam(float panelWidth, float panelHeight, float bitmapWidth, float bitmapHeight)
        {
            float newBitmapWidth = 0;
            float newBitmapHeight = 0;

            m_BaseDrawScrollBar.ResetScrollBarLength();

            // Scroll bars are turned on when the content differs from the panel by more than 4
            // pixels in either direction. A 600×400 panel with 600×402 content shows none, while
            // 600×410 turns them on.
            if ((Math.Abs(bitmapWidth - panelWidth) > 4) || Math.Abs(bitmapHeight - panelHeight) > 4)
            {
                m_BaseDrawScrollBar.SetIsDrawAllScrollBar(true);
            }
            else
            {
                m_BaseDrawScrollBar.SetIsDrawAllScrollBar(false);
            }

            //设置panel区域参数
            m_BaseDrawScrollBar.SetPanelArea(panelWidth, panelHeight);

            //重新计算位图区域参数
            newBitmapWidth = bitmapWidth;
            newBitmapHeight = bitmapHeight;

            // The bitmap is enlarged by the thickness of each visible scroll bar. GetDrawRect
            // later subtracts that thickness from the visible area, so the full grid can still be
            // scrolled into view.
            if (m_BaseDrawScrollBar.GetIsDrawHorizonScrollBar())
            {
                newBitmapHeight += m_BaseDrawScrollBar.GetHScrollBarHeight();
            }

            if (m_BaseDrawScrollBar.GetIsDrawVerticalScrollBar())
            {
                newBitmapWidth += m_BaseDrawScrollBar.GetVScrollBarWidth();
            }

            //设置参数
            m_BaseDrawScrollBar.SetBitmapArea(newBitmapWidth, newBitmapHeight);
            m_BaseDrawScrollBar.SetPerScrollBar(m_nWidth, m_nHeight);
        }

        /// <summary>
        /// 删除柱图类
        /// </summary>
        /// <param name="signal">信号对象</param>
        private void DeleteController(Signal signal)
        {
            // Events are removed first, so a signal that is closing fires nothing more into this
            // view. The bar is found by its stored serial number, and only the first match is
            // removed. If nothing matches, Remove gets null and the list is unchanged.
            UnRegisterSignal(signal);

            NewBarChat Controller = m_Controllers.Find(delegate(NewBarChat t)
                            {
                                return t.GetNewGetBarSignalValue().m_SerialNumber == signal.GetSerialNumber();
                            });

            m_Controllers.Remove(Controller);

            // The grid is rebuilt only when a parent exists, because ReCalculate reads the
            // parent's chart rectangle.
            if (m_Parent != null)
            {
                ReCalculate();
            }
        }

        /// <summary>
        /// 注册信息事件处理
        /// </summary>
        /// <param name="signal"></param>
        private void RegisterSignal(Signal signal)
        {
            // Closing and deleting a signal both go to SignalDeleted. UnRegisterSignal removes the
            // same seven handlers. Removing works with new delegate instances because delegates
            // compare equal when they have the same target and method.
            if (signal != null)
            {
                signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                signal.CoordinateChanged += new EventHandler<SignalEventArgs>(CoordinateChanged);
                signal.EventSignalClosed += new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
                signal.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalNameChanged);
                signal.EventStatusChanged += new EventHandler<SignalEventArgs>(SignalOff);
            }
        }

        /// <summary>
        /// 删除信号事件处理
        /// </summary>
        /// <param name="signal"></param>
        private void UnRegisterSignal(Signal signal)
        {
            if (signal != null)
            {
                signal.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
                signal.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalNameChanged);
                signal.CoordinateChanged -= new EventHandler<SignalEventArgs>(CoordinateChanged);
                signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(SignalOff);
            }
        }
        /// <summary>
        /// The bar is found through its signal object rather than its stored serial, which may be
        /// out of date. The stored m_SerialNumber is then updated to the signal's current serial,
        /// so lookups by serial keep working. Only the first matching bar is updated.
        /// </summary>
        void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            NewBarChat Controller = m_Controllers.Where(s => s.GetNewGetBarSignalValue().m_SelectSignal != null && s.GetNewGetBarSignalValue().m_SelectSignal.GetSerialNumber() == e.datachangesignal.GetSerialNumber()).FirstOrDefault();
            if (Controller != null)
            {
                Controller.GetNewGetBarSignalValue().m_SerialNumber = e.datachangesignal.GetSerialNumber();
            }
        }

        /// <summary>
        /// The bar is found the same way as above. Its label takes the signal's new name, and the
        /// control is invalidated so the label is redrawn.
        /// </summary>
        void signal_EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            NewBarChat Controller = m_Controllers.Where(s => s.GetNewGetBarSignalValue().m_SelectSignal != null && s.GetNewGetBarSignalValue().m_SelectSignal.GetSerialNumber() == e.datachangesignal.GetSerialNumber()).FirstOrDefault();

            if (Controller != null)
            {
                Controller.GetNewDrawBarGraph().SignalName = e.datachangesignal.GetName();
                RefreshControl();
            }
        }

        /// <summary>
        /// 信号关闭事件的外部处理接口函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignalOff(object sender, SignalEventArgs e)
        {
            // Acts only when the signal has turned off. The run serial number passed on comes from
            // the first bar in the list, not from the bar bound to this signal.
            if (e.datachangesignal.IsSignalStatusON() == false)
            {
                ViewUtil.SetSignalOff(m_Controllers[0].GetNewGetBarSignalValue().m_RunSerialNumber, e.datachangesignal, m_pWnd);
            }
        }

        /// <summary>
        /// 信号删除事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignalDeleted(object sender, SignalEventArgs e)
        {
            // Closing and deleting are handled the same way: the bar for that signal is removed
            // and the grid is rebuilt.
            DeleteController(e.datachangesignal);
        }

        /// <summary>
        /// 坐标范围改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CoordinateChanged(object sender, SignalEventArgs e)
        {
            // The bar's limits take the signal's new range, and the coordinate policy is applied
            // again. Nothing is invalidated here, so the change shows on the next repaint.
            NewBarChat Controller = m_Controllers.Find(s => s.GetNewGetBarSignalValue().m_SerialNumber == e.datachangesignal.GetSerialNumber());
            Controller.GetNewDrawBarGraph().SetMaxCV(e.datachangesignal.GetMaxCoordValue());
            Controller.GetNewDrawBarGraph().SetMinCV(e.datachangesignal.GetMinCoordValue());
            SetMaxMinCoordValue(Controller);
        }

        /// <summary>
        /// 数据更新事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateDataSource(object sender, DataChangedEventArgs e)
        {
            // Only sets m_bRefresChat, and only for a signal that has a bar and is not block
            // serial. The new value itself is read in DrawAllLine through GetCurrentValue, and the
            // repaint is driven by RefreshChat.
            NewBarChat Controller = m_Controllers.Find(s => s.GetNewGetBarSignalValue().m_SerialNumber == e.datachangesignal.GetSerialNumber() && !e.datachangesignal.IsBlcokSerial());
            if (Controller != null)
            {
                m_bRefresChat = true;
            }
        }

        #endregion

        #region IAnalysisPoint 成员
        /// <summary>
        /// 设置取样启动标记
        /// </summary>
        /// <param name="sampleinfo"></param>
        /// <returns></returns>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            //启动取样
            foreach (NewBarChat Controller in m_Controllers)
            {
                // Each bar starts sampling from a drawn value of zero, and its value source is
                // marked as sampling.
                Controller.GetNewDrawBarGraph().SetDrawValue(0d, 0d);
                Controller.GetNewGetBarSignalValue().SetIsStartSample(true);
            }
            return true;
        }

        /// <summary>
        /// 结束取样
        /// </summary>
        /// <returns></returns>
        public override bool EndSample()
        {
            // SetValueByPos clears the sampling flag on every bar and pulls fresh data before the
            // base class finishes the sample.
            SetValueByPos();
            return base.EndSample();
        }
        #endregion

        #region IDataChatBox 成员
        /// <summary>
        /// 绘制所有信息
        /// </summary>
        /// <param name="g"></param>
        public override void DrawAllLine(Graphics g)
        {
            // Every bar is drawn into the full-size off-screen bitmap at its own cell. The region
            // that starts at the scroll offset, and is the size of the visible area, is then
            // copied to the top-left of g. The scroll bars are drawn last, on top.
            g.Clear(m_CurrentStyle.ClrChartPanel);

            Graphics dataGrahpic = Graphics.FromImage(m_BaseDrawScrollBar.GetDataBitmap());

            dataGrahpic.Clear(m_CurrentStyle.ClrChartPanel);

            foreach (NewBarChat Controller in m_Controllers)
            {
                // The current value is fetched just before drawing, so each paint shows the latest
                // data whether or not m_bRefresChat was set.
                Controller.GetCurrentValue();
                Controller.DrawChat(dataGrahpic);
            }
            dataGrahpic.Dispose();
            g.DrawImage(m_BaseDrawScrollBar.GetDataBitmap(), GetDrawRect(new PointF(0, 0)), GetDrawRect(m_BaseDrawScrollBar.GetBitmapStartPos()), GraphicsUnit.Pixel);

            m_BaseDrawScrollBar.Draw(g, m_IsForWord);
        }

        /// <summary>
        /// 获得绘图区域
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private RectangleF GetDrawRect(PointF point)
        {
            // Visible area is the parent's size minus the thickness of the visible scroll bars. A
            // parent of 800×600 with a 17-pixel vertical bar gives 783×600. The same size serves
            // as the destination at the origin and as the source at the scroll offset.
            float width = (m_Parent as BaseControl).Width;
            float height = (m_Parent as BaseControl).Height;

            if (m_BaseDrawScrollBar.GetIsDrawHorizonScrollBar())
            {
                height -= m_BaseDrawScrollBar.GetHScrollBarHeight();
            }

            if (m_BaseDrawScrollBar.GetIsDrawVerticalScrollBar())
            {
                width -= m_BaseDrawScrollBar.GetVScrollBarWidth();
            }

            return new System.Drawing.RectangleF(point, new SizeF(width, height));
        }

        /// <summary>
        /// 获取标题栏的高度
        /// </summary>
        /// <returns></returns>
        private int GetTitleHeight()
        {
            if (m_Parent == null)
            {
                return 0;
            }
            else
            {
                return (m_Parent as BaseControl).GetTitleHeight();
            }
        }

        /// <summary>
        /// The command is first forwarded to synchronized views unless it arrived through
        /// synchronization. After the structural cases, every command also goes through
        /// SyncReceiveOperateID, which clears m_bSendSyncView. The flag is set again at the end, so
        /// the next direct command is broadcast again. The method always returns true.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            if (EventSendSyncViewOperate != null && m_bSendSyncView)
            {
                EventSendSyncViewOperate(cmd, this);
            }

            switch (cmd.m_OperateID)
            {
                case (int)OperateID.OPERATE_ARRANGE:
                    {
                        // Needs a grid that has already been computed. The target rectangle is
                        // capped at the grandparent's size and then divided among the cells. For
                        // example, 900×500 in an 800×600 grandparent becomes 800×500, and with 8×2
                        // the cells become 100×250. ReCalculate may then shrink them again to fit
                        // the chart.
                        if (cmd.m_wParam is Rectangle && m_nXSize > 0)
                        {
                            Rectangle rect = (Rectangle)cmd.m_wParam;

                            int nWidth = 0; int nHeight = 0;

                            if (rect.Width > m_Parent.Parent.Width)
                            {
                                nWidth = m_Parent.Parent.Width;
                            }
                            else
                            {
                                nWidth = rect.Width;
                            }

                            if (rect.Height > m_Parent.Parent.Height)
                            {
                                nHeight = m_Parent.Parent.Height;
                            }
                            else
                            {
                                nHeight = rect.Height;
                            }

                            m_nWidth = nWidth / m_nXSize;
                            m_nHeight = nHeight / m_nYSize;

                            ReCalculate();
                            RefreshControl();
                        }
                        break;
                    }
                case (int)OperateID.OPERATE_ADDSIGNAL:
                    {
                        if (cmd.m_wParam is Signal)
                        {
                            Signal signal = (Signal)cmd.m_wParam;
                            // m_lParam carries the run serial number as a string. When the signal
                            // is accepted, data is pulled immediately so the bar is not empty
                            // until the next update.
                            NewBarChat newBarChat = AddController(signal.GetName(), signal.GetSerialNumber(), (string)cmd.m_lParam, signal.GetMaxCoordValue(), signal.GetMinCoordValue(), signal);
                            if (newBarChat != null)
                            {
                                SetValue(newBarChat);
                            }
                        }
                        break;
                    }
                case (int)OperateID.OPERATE_DELETESIGNAL:
                    {
                        if (cmd.m_wParam is Signal)
                        {
                            DeleteController((Signal)cmd.m_wParam);
                        }
                        break;
                    }
                case (int)OperateID.OPERATE_SYNCXYCOUNT:
                    {
                        // m_lParam chooses between adding and removing, and m_wParam maps each
                        // signal to its run serial number. When adding, Except skips signals that
                        // already have a bar, so sending the same set twice adds nothing more.
                        bool bAdd = (bool)cmd.m_lParam;
                        Dictionary<Signal, string> barSignals = cmd.m_wParam as Dictionary<Signal, string>;

                        if (bAdd)
                        {
                            NewBarChat newBarChat = null;
                            //遍历查找缺少的
                            foreach (Signal signal in barSignals.Keys.Except(m_Controllers.Select(t => t.GetNewGetBarSignalValue().m_SelectSignal)))
                            {
                                newBarChat = AddController(signal.GetName(), signal.GetSerialNumber(), barSignals[signal], signal.GetMaxCoordValue(), signal.GetMinCoordValue(), signal);
                                if (newBarChat == null) continue;

                                SetValue(newBarChat);
                            }
                        }
                        else
                        {
                            //删除柱图类
                            foreach (Signal signal in barSignals.Keys)
                            {
                                DeleteController(signal);
                            }
                        }
                        break;
                    }
                default:
                    break;
            }

            SyncReceiveOperateID(cmd);
            m_bSendSyncView = true;
            return true;
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
            m_bSendSyncView = false;

            switch (cmd.m_OperateID)
            {
                case (int)OperateID.OPERATE_VERTICAL://垂直同步
                    {
                        // Changes the number of bars per row and rebuilds the grid, then resizes
                        // the owning window to the grid's pixel size, capped at the grandparent's
                        // size. For example, 10 bars with 5 per row and cells of 120×90 give a
                        // 600×180 window.
                        m_nVertical = ObdeVio.ExtFun.ToInt(cmd.m_wParam.ToString());

                        ReCalculate();

                        if (m_pWnd != IntPtr.Zero)
                        {
                            int nWidth = 0; int nHeight = 0;

                            if (m_nWidth * m_nXSize > m_Parent.Parent.Width)
                            {
                                nWidth = m_Parent.Parent.Width;
                            }
                            else
                            {
                                nWidth = m_nWidth * m_nXSize;
                            }

                            if (m_nHeight * m_nYSize > m_Parent.Parent.Height)
                            {
                                nHeight = m_Parent.Parent.Height;
                            }
                            else
                            {
                                nHeight = m_nHeight * m_nYSize;
                            }

                            Control control = Control.FromHandle(m_pWnd);
                            control.Width = nWidth;
                            control.Height = nHeight;
                        }
                        break;
                    }
                case (int)OperateID.OPERATE_ANCHORPOINT:
                    {
                        AnchorPointEventArgs anchorPoint = (AnchorPointEventArgs)cmd.m_wParam;
                        // The anchor is stored for future bars and passed to every existing bar.
                        // SetValueByPos then stops sampling and pulls each bar's value for that
                        // position.
                        m_nPosAfter = anchorPoint.m_pos;
                        m_nInstantIndex = anchorPoint.m_nIntantIndex;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetNewGetBarSignalValue().SetPosAfter(m_nPosAfter);
                            Controller.GetNewGetBarSignalValue().SetInstantIndex(m_nInstantIndex);
                        }
                        SetValueByPos();
                        break;
                    }
                case (int)OperateID.OPERATE_HORLINE:
                    {
                        if (!(cmd.m_wParam is bool)) break;
                        SetAxisShow((bool)cmd.m_wParam);
                        break;
                    }
                case (int)OperateID.MSG_802_CTRLCONDITION_MAXMINVALUE:
                    {
                        // A string in m_wParam resets each bar's upper coordinate to its own
                        // maximum limit and leaves m_dMaxCoordValue as it was. A double sets one
                        // shared value on all bars. m_lParam is handled the same way for the lower
                        // coordinate.
                        if (cmd.m_wParam is string)
                        {
                            foreach (NewBarChat Controller in m_Controllers)
                            {
                                Controller.GetNewDrawBarGraph().SetMaxCoordValue(Controller.GetNewDrawBarGraph().GetMaxCV());
                            }
                        }
                        else if (cmd.m_wParam is double)
                        {
                            SetMaxCoordValue((double)cmd.m_wParam);
                        }

                        if (cmd.m_lParam is string)
                        {
                            foreach (NewBarChat Controller in m_Controllers)
                            {
                                Controller.GetNewDrawBarGraph().SetMinCoordValue(Controller.GetNewDrawBarGraph().GetMinCV());
                            }
                        }
                        else if (cmd.m_lParam is double)
                        {
                            SetMinCoordValue((double)cmd.m_lParam);
                        }
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_STATISTICS://设置统计
                    {
                        // m_wParam must hold a boxed int and m_lParam a boxed double, because
                        // unboxing to any other type throws. double.MinValue means the interval
                        // stays as it is. The coordinate policy is applied again because RMS and
                        // SD use different ranges.
                        m_nStatType = (int)cmd.m_wParam;

                        if ((double)cmd.m_lParam != double.MinValue)
                        {
                            m_IntervalTime = (double)cmd.m_lParam;
                            m_Controllers.ForEach(delegate(NewBarChat F)
                            {
                                F.GetNewGetBarSignalValue().SetIntervalTime(m_IntervalTime);
                            });
                        }

                        for (int i = 0; i < m_Controllers.Count; i++)
                        {
                            m_Controllers[i].GetNewGetBarSignalValue().SetStatType(m_nStatType);
                            m_Controllers[i].GetNewDrawBarGraph().SetStatType(m_nStatType);
                            SetMaxMinCoordValue(m_Controllers[i]);
                        }
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_SHOWMAXMIN://设置是否显示最大值和最小值
                    {
                        if (!(cmd.m_wParam is bool)) break;
                        // Only the flag is stored. Existing bars change only when
                        // SetMaxMinCoordValue runs again, after an add, a coordinate change or a
                        // statistics change.
                        m_bMaxMinArea = (bool)cmd.m_wParam;
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_DRAWGRAPH:
                    {
                        if (!(cmd.m_wParam is int)) break;
                        SetBarType((BarType)(int)cmd.m_wParam);
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_CAP:
                    {
                        if (!(cmd.m_wParam is bool)) break;
                        SetUnitShow((bool)cmd.m_wParam);
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_SHOWMAXVALUE:
                    {
                        if (!(cmd.m_wParam is bool)) break;
                        SetMaxMinShow((bool)cmd.m_wParam);
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_STATTIME://设置统计周期
                    {
                        // Stored only for Query and SaveLayOut. No bar receives it here.
                        m_StatTL = (int)cmd.m_wParam;
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_ALARMLINE1:
                    {
                        // Each alarm setting is written to the view-level model, which new bars
                        // copy through CopyData, and to each existing bar's own model.
                        m_AlarmModel.UpAlarm1 = (bool)cmd.m_wParam;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetAlarmModel().UpAlarm1 = m_AlarmModel.UpAlarm1;
                        }
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_COLORUP1:
                    {
                        int color = (int)cmd.m_wParam;
                        // m_wParam is an ARGB int and m_lParam the threshold. The same brush
                        // object is shared by the view-level model and every bar's model.
                        SolidBrush brush = new System.Drawing.SolidBrush(Color.FromArgb(color));
                        m_AlarmModel.BrushForUpValue1 = brush;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetAlarmModel().BrushForUpValue1 = brush;
                        }

                        double dTempValue = (double)cmd.m_lParam;
                        m_AlarmModel.UpValue1 = dTempValue;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetAlarmModel().UpValue1 = dTempValue;
                        }
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_ALARMLINE2:
                    {
                        m_AlarmModel.UpAlarm2 = (bool)cmd.m_wParam;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetAlarmModel().UpAlarm2 = m_AlarmModel.UpAlarm2;
                        }
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_COLORUP2:
                    {
                        int color = (int)cmd.m_wParam;
                        SolidBrush brush = new System.Drawing.SolidBrush(Color.FromArgb(color));
                        m_AlarmModel.BrushForUpValue2 = brush;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetAlarmModel().BrushForUpValue2 = brush;
                        }

                        double dTempValue = (double)cmd.m_lParam;
                        m_AlarmModel.UpValue2 = dTempValue;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetAlarmModel().UpValue2 = dTempValue;
                        }
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_COLORNOMAL:
                    {
                        int color = (int)cmd.m_wParam;
                        SolidBrush brush = new System.Drawing.SolidBrush(Color.FromArgb(color));
                        m_AlarmModel.BrushForNomalValue = brush;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetAlarmModel().BrushForNomalValue = brush;
                        }

                        // Only analysis charts rebuild their cells after the normal color changes.
                        if (m_isAnalysisChat)
                        {
                            ReCalculate();
                        }
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_LOWALARMLINE2:
                    {
                        m_AlarmModel.LowAlarm2 = (bool)cmd.m_wParam;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetAlarmModel().LowAlarm2 = m_AlarmModel.LowAlarm2;
                        }
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_COLORLOW2:
                    {
                        int color = (int)cmd.m_wParam;
                        SolidBrush brush = new System.Drawing.SolidBrush(Color.FromArgb(color));
                        m_AlarmModel.BrushForLowValue2 = brush;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetAlarmModel().BrushForLowValue2 = brush;
                        }

                        double dTempValue = (double)cmd.m_lParam;
                        m_AlarmModel.LowValue2 = dTempValue;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetAlarmModel().LowValue2 = dTempValue;
                        }
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_LOWALARMLINE1:
                    {
                        m_AlarmModel.LowAlarm1 = (bool)cmd.m_wParam;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetAlarmModel().LowAlarm1 = m_AlarmModel.LowAlarm1;
                        }
                    }
                    break;
                case (int)OperateID.MSG_802_CTRLCONDITION_COLORLOW1:
                    {
                        int color = (int)cmd.m_wParam;
                        SolidBrush brush = new System.Drawing.SolidBrush(Color.FromArgb(color));
                        m_AlarmModel.BrushForLowValue1 = brush;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetAlarmModel().BrushForLowValue1 = brush;
                        }

                        double dTempValue = (double)cmd.m_lParam;
                        m_AlarmModel.LowValue1 = dTempValue;
                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            Controller.GetAlarmModel().LowValue1 = dTempValue;
                        }
                    }
                    break;
                default:
                    break;
            }

            // Every command ends with an invalidate, including command IDs that no case handles.
            RefreshControl();
        }

        /// <summary>
        /// 查询功能
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override bool Query(QueryCommand cmd)
        {
            // Results go back through the command's m_wParam and m_lParam. The method returns true
            // even for command IDs it does not handle.
            switch (cmd.m_OperateID)
            {
                case (int)OperateID.OPERATE_ARRANGE:
                    {
                        List<SignalInfo> data = new List<SignalInfo>();

                        foreach (NewBarChat Controller in m_Controllers)
                        {
                            data.Add(new SignalInfo(Controller.GetNewGetBarSignalValue().m_SelectSignal)
                            {
                                RunSerialNumber = Controller.GetNewGetBarSignalValue().m_RunSerialNumber
                            });
                        }

                        cmd.m_wParam = data;
                        break;
                    }
                case (int)OperateID.OPERATE_SENDSYNCVIEW:
                    {
                        // m_wParam must be a boxed char when it is not null. 'C' asks for the
                        // number of bars per row, returned with 16 in m_lParam. Otherwise the
                        // Rectangle packs the grid counts into X and Y and the pixel size into
                        // Width and Height. For example, 8×2 cells of 100×80 give (8, 2, 800, 160)
                        // and Point(8, 2).
                        if (cmd.m_wParam != null && (char)cmd.m_wParam == 'C')
                        {
                            cmd.m_wParam = m_nVertical;
                            cmd.m_lParam = 16;
                        }
                        else if (m_nXSize != 0)
                        {
                            cmd.m_wParam = new Rectangle(m_nXSize, m_nYSize, m_nWidth * m_nXSize, m_nHeight * m_nYSize);
                            Point p = new Point();
                            p.X = m_nXSize;
                            p.Y = m_nYSize;
                            cmd.m_lParam = p;
                        }
                        else
                        {
                            // With no grid computed, a single cell's size is reported along with a
                            // 1×1 grid.
                            cmd.m_wParam = new Rectangle(m_nXSize, m_nYSize, m_nWidth, m_nHeight);
                            Point p = new Point();
                            p.X = 1;
                            p.Y = 1;
                            cmd.m_lParam = p;
                        }
                        break;
                    }
                case (int)OperateID.OPERATE_ADDSIGNAL:
                    {
                        cmd.m_wParam = true;
                        break;
                    }
                case (int)OperateID.OPERATE_DRAWGRAPH:
                    {
                        cmd.m_wParam = (int)m_BarType;
                        break;
                    }
                case (int)OperateID.OPERATE_CAP:
                    {
                        cmd.m_wParam = m_bShowUnit;
                        break;
                    }
                case (int)OperateID.OPERATE_SHOWMAXMIN://是否显示最大值和最小值
                    cmd.m_wParam = m_bMaxMinArea;
                    break;

                case (int)OperateID.OPERATE_STATISTIC://统计类型
                    cmd.m_wParam = m_nStatType;
                    break;
                case (int)OperateID.OPERATE_STATTL://统计周期与统计区间
                    cmd.m_wParam = m_StatTL;
                    cmd.m_lParam = m_IntervalTime;
                    break;
                case (int)OperateID.OPERATE_SHOWMAXVALUE://显示最大值
                    cmd.m_wParam = m_bShowMaxMin;
                    break;
                case (int)OperateID.OPERATE_MAXCOORDVALUE://最大值与最小值
                    cmd.m_wParam = m_dMaxCoordValue;
                    cmd.m_lParam = m_dMinCoordValue;
                    break;
                // Each alarm query returns the threshold in m_wParam and the brush color as an
                // ARGB int in m_lParam, the same form the color commands accept.
                case (int)OperateID.OPERATE_ALARMLINE_COLORUP1:
                    cmd.m_wParam = m_AlarmModel.UpValue1;
                    cmd.m_lParam = m_AlarmModel.BrushForUpValue1.Color.ToArgb();
                    break;
                case (int)OperateID.OPERATE_ALARMLINE_COLORUP2:
                    cmd.m_wParam = m_AlarmModel.UpValue2;
                    cmd.m_lParam = m_AlarmModel.BrushForUpValue2.Color.ToArgb();
                    break;
                case (int)OperateID.OPERATE_ALARMLINE_COLORLOW1:
                    cmd.m_wParam = m_AlarmModel.LowValue1;
                    cmd.m_lParam = m_AlarmModel.BrushForLowValue1.Color.ToArgb();
                    break;
                case (int)OperateID.OPERATE_ALARMLINE_COLORLOW2:
                    cmd.m_wParam = m_AlarmModel.LowValue2;
                    cmd.m_lParam = m_AlarmModel.BrushForLowValue2.Color.ToArgb();
                    break;
                case (int)OperateID.OPERATE_ALARMLINE_COLORNOMAL:
                    cmd.m_wParam = 0;
                    cmd.m_lParam = m_AlarmModel.BrushForNomalValue.Color.ToArgb();
                    break;
                case (int)OperateID.OPERATE_ALARMLINE1:
                    cmd.m_wParam = m_AlarmModel.UpAlarm1;
                    break;
                case (int)OperateID.OPERATE_ALARMLINE2:
                    cmd.m_wParam = m_AlarmModel.UpAlarm2;
                    break;
                case (int)OperateID.OPERATE_LOWALARMLINE1:
                    cmd.m_wParam = m_AlarmModel.LowAlarm1;
                    break;
                case (int)OperateID.OPERATE_LOWALARMLINE2:
                    cmd.m_wParam = m_AlarmModel.LowAlarm2;
                    break;
                default:

                    break;
            }
            return true;
        }

        /// <summary>
        /// 保存布局到数据文件
        /// </summary>
        /// <param name="node"></param>
        /// <param name="replaceInfo"></param>
        /// <param name="bSaveData"></param>
        /// <param name="bWordSave"></param>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            if (this.m_Controllers == null)
            {
                return;
            }

            // MiddleData holds the view-wide settings and alarm model, and one LineController
            // follows for each bar. LoadLayOut reads these back by the same element names.
            XmlElement element = node.OwnerDocument.CreateElement("MiddleData");

            ObdeVio.ExtFun.AddChild(element, "TotalLine", this.m_Controllers.Count);
            ObdeVio.ExtFun.AddChild(element, "Vertical", this.m_nVertical);
            ObdeVio.ExtFun.AddChild(element, "XSize", this.m_nXSize);
            ObdeVio.ExtFun.AddChild(element, "YSize", this.m_nYSize);
            ObdeVio.ExtFun.AddChild(element, "Cap", this.m_bShowUnit);
            ObdeVio.ExtFun.AddChild(element, "Axis", this.m_bShowAxis);
            ObdeVio.ExtFun.AddChild(element, "ShMM", this.m_bShowMaxMin);
            ObdeVio.ExtFun.AddChild(element, "StatT", this.m_nStatType);
            ObdeVio.ExtFun.AddChild(element, "StatTL", this.m_StatTL);
            ObdeVio.ExtFun.AddChild(element, "TL", this.m_IntervalTime);
            ObdeVio.ExtFun.AddChild(element, "DrawT", (int)this.m_BarType);
            ObdeVio.ExtFun.AddChild(element, "MaxCV", this.m_dMaxCoordValue);
            ObdeVio.ExtFun.AddChild(element, "MinCV", this.m_dMinCoordValue);
            ObdeVio.ExtFun.AddChild(element, "MMArea", this.m_bMaxMinArea);
            ObdeVio.ExtFun.AddChild(element, "ClrChartPanel", this.m_CurrentStyle.ClrChartPanel.ToArgb());
            ObdeVio.ExtFun.AddChild(element, "ClrCoord", this.m_CurrentStyle.ClrCoord.ToArgb());
            ObdeVio.ExtFun.AddChild(element, "ClrYAxis", this.m_CurrentStyle.ClrYAxis.ToArgb());
            ObdeVio.ExtFun.AddChild(element, "PosAfter", this.m_nPosAfter);
            this.m_AlarmModel.SaveLayOut(element);

            node.AppendChild(element);

            for (int i = 0; i < this.m_Controllers.Count; i++)
            {
                XmlElement lineController = node.OwnerDocument.CreateElement("LineController");

                XmlElement axisDataCondition = node.OwnerDocument.CreateElement("AxisDataCondition");

                XmlAttribute attrEx = node.OwnerDocument.CreateAttribute("AxisType");
                attrEx.Value = "Y";
                axisDataCondition.Attributes.Append(attrEx);

                Signal selectSignal = this.m_Controllers[i].GetNewGetBarSignalValue().m_SelectSignal;

                ObdeVio.ExtFun.AddChild(axisDataCondition, "SignalType", selectSignal.GetSignalType());

                // When online signals are being replaced, a bar bound to the online run serial
                // number and having an associated signal is saved under that associated signal's
                // serial number and the active run serial number, so reloading binds to that
                // signal.
                if (replaceInfo.NeedSaveAssicateSignalInfo && this.m_Controllers[i].GetNewGetBarSignalValue().m_RunSerialNumber == "OnLineRunSerialNumber" && selectSignal.AssicateSignal != null)
                {
                    ObdeVio.ExtFun.AddChild(axisDataCondition, "SerialNumber", selectSignal.AssicateSignal.GetSerialNumber());
                    ObdeVio.ExtFun.AddChild(axisDataCondition, "RunSerialNumber", replaceInfo.ActiveRunSerialNumber);
                }
                else
                {
                    ObdeVio.ExtFun.AddChild(axisDataCondition, "SerialNumber", selectSignal.GetSerialNumber());
                    ObdeVio.ExtFun.AddChild(axisDataCondition, "RunSerialNumber", this.m_Controllers[i].GetNewGetBarSignalValue().m_RunSerialNumber);
                }

                ObdeVio.ExtFun.AddChild(axisDataCondition, "SignalName", this.m_Controllers[i].GetNewDrawBarGraph().SignalName);

                lineController.AppendChild(axisDataCondition);

                XmlElement layOutData = node.OwnerDocument.CreateElement("LayOutData");
                // The bar's current value is saved, and LoadLayOut restores it with SetDrawValue
                // after rebuilding the bar.
                ObdeVio.ExtFun.AddChild(layOutData, "LineSourceDataY", this.m_Controllers[i].GetNewGetBarSignalValue().GetCurrentValue());
                ObdeVio.ExtFun.AddChild(layOutData, "MaxCV", this.m_Controllers[i].GetNewDrawBarGraph().GetMaxCV());
                ObdeVio.ExtFun.AddChild(layOutData, "MinCV", this.m_Controllers[i].GetNewDrawBarGraph().GetMinCV());

                lineController.AppendChild(layOutData);
                node.AppendChild(lineController);
            }
        }

        /// <summary>
        /// 从布局文件加载
        /// </summary>
        /// <param name="chatnode"></param>
        /// <param name="findsignal"></param>
        /// <param name="query"></param>
        public override void LoadLayOut(XmlNode chatnode, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            // Outside playback mode a signal finder is required, and without one nothing is
            // loaded.
            if (this.m_IsForWord == false)
            {
                if (findsignal == null || this.m_Controllers == null)
                {
                    return;
                }
            }

            int AssocateType = -1;
            int clr = 0;
            double dSourceDataY = 0;
            double maxCV = 0;
            double minCV = 0;
            string signalName = "";
            string serialNumber = "";
            string run = "";

            XmlNode medNode = chatnode.SelectSingleNode("MiddleData");

            // Settings go straight into the fields without being pushed to existing bars. They
            // take effect through AddController for the bars created in the loop below.
            ObdeVio.ExtFun.GetValue(medNode, "Vertical", ref this.m_nVertical);
            ObdeVio.ExtFun.GetValue(medNode, "XSize", ref this.m_nXSize);
            ObdeVio.ExtFun.GetValue(medNode, "YSize", ref this.m_nYSize);
            ObdeVio.ExtFun.GetValue(medNode, "Cap", ref this.m_bShowUnit);
            ObdeVio.ExtFun.GetValue(medNode, "Axis", ref this.m_bShowAxis);
            ObdeVio.ExtFun.GetValue(medNode, "ShMM", ref this.m_bShowMaxMin);
            ObdeVio.ExtFun.GetValue(medNode, "StatT", ref this.m_nStatType);
            ObdeVio.ExtFun.GetValue(medNode, "StatTL", ref this.m_StatTL);
            ObdeVio.ExtFun.GetValue(medNode, "TL", ref this.m_IntervalTime);

            int iBarType = 0;
            ObdeVio.ExtFun.GetValue(medNode, "DrawT", ref iBarType);
            // The bar type is stored as an int by SaveLayOut and cast back to the enum.
            this.m_BarType = (BarType)iBarType;

            ObdeVio.ExtFun.GetValue(medNode, "MaxCV", ref this.m_dMaxCoordValue);
            ObdeVio.ExtFun.GetValue(medNode, "MinCV", ref this.m_dMinCoordValue);
            ObdeVio.ExtFun.GetValue(medNode, "MMArea", ref this.m_bMaxMinArea);

            // One int is reused for the three colors. Each color is read and then applied to the
            // current style before the next read.
            ObdeVio.ExtFun.GetValue(medNode, "ClrChartPanel", ref clr);
            this.m_CurrentStyle.ClrChartPanel = Color.FromArgb(clr);
            ObdeVio.ExtFun.GetValue(medNode, "ClrCoord", ref clr);
            this.m_CurrentStyle.ClrCoord = Color.FromArgb(clr);
            ObdeVio.ExtFun.GetValue(medNode, "ClrYAxis", ref clr);
            this.m_CurrentStyle.ClrYAxis = Color.FromArgb(clr);

            ObdeVio.ExtFun.GetValue(medNode, "PosAfter", ref this.m_nPosAfter);

            this.m_AlarmModel.LoadLayOut(medNode);

            foreach (XmlNode lineNode in chatnode.SelectNodes("LineController"))
            {
                XmlNode axisData = lineNode.SelectSingleNode("AxisDataCondition");
                ObdeVio.ExtFun.GetValue(axisData, "SignalName", ref signalName);
                ObdeVio.ExtFun.GetValue(axisData, "SerialNumber", ref serialNumber);
                ObdeVio.ExtFun.GetValue(axisData, "SignalType", ref AssocateType);
                ObdeVio.ExtFun.GetValue(axisData, "RunSerialNumber", ref run);

                XmlNode layOutData = lineNode.SelectSingleNode("LayOutData");
                ObdeVio.ExtFun.GetValue(layOutData, "LineSourceDataY", ref dSourceDataY);
                ObdeVio.ExtFun.GetValue(layOutData, "MaxCV", ref maxCV);
                ObdeVio.ExtFun.GetValue(layOutData, "MinCV", ref minCV);

                // In playback mode each bar is built from the saved name, serial number and range,
                // without a signal. Otherwise the live signal is looked up, its current range is
                // used instead of the saved one, and entries whose signal cannot be found are
                // skipped.
                if (this.m_IsForWord)
                {
                    //操作记录回放时按单行单列显示
                    this.m_nXSize = 1;
                    this.m_nYSize = 1;

                    AddController(signalName, serialNumber, run, maxCV, minCV, null);
                }
                else
                {
                    Signal findSignal = findsignal.FindSignal(run, AssocateType, serialNumber);

                    if (findSignal == null)
                    {
                        continue;
                    }

                    AddController(signalName, serialNumber, run, findSignal.GetMaxCoordValue(), findSignal.GetMinCoordValue(), findSignal);
                }

                // AddController appends to the list, so the bar just created is the last one, and
                // it receives the saved value.
                m_Controllers[m_Controllers.Count - 1].GetNewDrawBarGraph().SetDrawValue(dSourceDataY, 0d);
            }
        }
        #endregion

        #region IRefreshChat 成员
        /// <summary>
        /// 刷新图像
        /// </summary>
        public override void RefreshChat()
        {
            // Repaints only after new data has arrived, while a parent exists and the view is not
            // frozen. Invoke runs the invalidate on the parent's UI thread. The flag is not
            // cleared here.
            if (m_bRefresChat && m_Parent != null && !m_bFreeze)
            {
                m_Parent.Invoke(new Action(() => RefreshControl()));
            }
            return;
        }

        /// <summary>
        /// 刷新控件，使其无效
        /// </summary>
        private void RefreshControl()
        {
            if (m_Parent != null)
            {
                m_Parent.Invalidate();
            }
        }

        /// <summary>
        /// 关闭图形类
        /// </summary>
        public override void CloseChat()
        {
            // Refreshing stops first. Every bar's signal is then unsubscribed, and the scroll
            // bar's resources are released. The bars stay in the list.
            m_bRefresChat = false;

            m_Controllers.ForEach(delegate(NewBarChat F)
            {
                UnRegisterSignal(F.GetNewGetBarSignalValue().m_SelectSignal);
            });

            if (m_BaseDrawScrollBar != null)
            {
                m_BaseDrawScrollBar.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// 设置数据进入图像。
        /// </summary>
        /// <param name="chat"></param>
        private void SetValue(NewBarChat chat)
        {
            // Pulls the bar's value from its signal into the value source.
            chat.GetNewGetBarSignalValue().GetDataFromSignal();
        }

        /// <summary>
        /// 设置最大最小区间值
        /// </summary>
        /// <param name="chat"></param>
        private void SetMaxMinCoordValue(NewBarChat chat)
        {
            // The shared range applies when m_bMaxMinArea is true. Otherwise the range comes from
            // the bar's own limits and the statistics type. MAX, MIN and AVER use the limits
            // unchanged. RMS with a maximum of 100 gives an upper coordinate of 70.7 and a lower
            // one of 0. SD keeps the maximum and uses 0 as the minimum. Any other type, including
            // the initial −1, leaves the range untouched.
            if (m_bMaxMinArea)
            {
                chat.GetNewDrawBarGraph().SetMaxCoordValue(m_dMaxCoordValue);
                chat.GetNewDrawBarGraph().SetMinCoordValue(m_dMinCoordValue);
            }
            else
            {
                double max = chat.GetNewDrawBarGraph().GetMaxCV();
                double min = chat.GetNewDrawBarGraph().GetMinCV();
                int type = m_nStatType;
                switch (type)
                {
                    case (int)StatType.MAX:
                    case (int)StatType.MIN:
                    case (int)StatType.AVER:
                        {
                            chat.GetNewDrawBarGraph().SetMaxCoordValue(max);
                            chat.GetNewDrawBarGraph().SetMinCoordValue(min);
                            break;
                        }
                    case (int)StatType.RMS:
                        {
                            chat.GetNewDrawBarGraph().SetMaxCoordValue(max * 0.707);
                            chat.GetNewDrawBarGraph().SetMinCoordValue(0);
                            break;
                        }
                    case (int)StatType.SD:
                        {
                            chat.GetNewDrawBarGraph().SetMaxCoordValue(max);
                            chat.GetNewDrawBarGraph().SetMinCoordValue(0);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 根据起止位置设置柱图数据进入图像。
        /// </summary>
        private void SetValueByPos()
        {
            // Sampling stops on each bar before its data is pulled again, so the value reflects
            // the stored anchor position.
            foreach (NewBarChat chat in m_Controllers)
            {
                chat.GetNewGetBarSignalValue().SetIsStartSample(false);

                SetValue(chat);
            }
        }
        #region 滚动鼠标按键移动
        /// <summary>
        /// 滚动鼠标的滚轮
        /// </summary>
        /// <param name="wheelLines"></param>
        /// <param name="isUp"></param>
        public void MouseWheel(int wheelLines, bool isUp)
        {
            // Scrolls only when the vertical scroll bar is showing, and redraws only in that case.
            if (m_BaseDrawScrollBar.GetIsDrawVerticalScrollBar())
            {
                m_BaseDrawScrollBar.MouseWheel(wheelLines, isUp);
                RefreshControl();
            }
        }
        #endregion 滚动鼠标按键移动

        #region  IWordData 成员
        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }


        #endregion

        #region IMouseReceiver 成员

        /// <summary>
        /// A press on a scroll button scrolls one step. Any other press is passed to the scroll bar
        /// as the start of a drag. The event is always reported as handled.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            ButtonKind buttonkind = default(ButtonKind);
            bool ret = false;

            ret = m_BaseDrawScrollBar.IsMouseDownOnButton(point, out buttonkind);

            if (ret)
            {
                m_BaseDrawScrollBar.ClickButton(buttonkind);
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
        /// Right button, double click, the long-delta wheel and keys are all reported as not
        /// handled. Wheel scrolling goes through the public MouseWheel(int, bool) instead.
        /// </summary>
        public override bool RButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            // Every move is passed to the scroll bar, with the parent for cursor handling, and
            // triggers a redraw so a drag in progress is shown.
            m_BaseDrawScrollBar.MouseMove(point, m_Parent);
            RefreshControl();
            return true;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            // Ends any scroll bar drag that LButtonDown started.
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

        #endregion
    }
}
