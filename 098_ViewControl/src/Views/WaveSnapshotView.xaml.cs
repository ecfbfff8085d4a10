/*
 * Hosts three Windows Forms preview charts for the incident, reflected and transmitted waves
 * inside this WPF view and keeps them in step. When one chart's time range or cursor changes, a
 * handler copies the change to the other two. It detaches the handlers from all three charts while
 * it does this and re-attaches them afterwards. InitUI loads the model's calculation signals into
 * the charts when the user arrives from the signal-selection step. On unload, each chart's cursor
 * span is written back to the model as wave head and tail and checked for a positive length, and
 * Dispose detaches the handlers and closes the charts.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DockStyle = System.Windows.Forms.DockStyle;

namespace ViewControl.Views
{
    /// <summary>
    /// WaveSnapshotView.xaml 的交互逻辑
    /// </summary>
    public partial class WaveSnapshotView : UserControl
    {

        #region ===============字段定义=================

        /// <summary>
        /// The model is read for signals, method and digit counts, and written to on unload with
        /// the wave spans and possibly the step.
        /// </summary>
        private HopkinsonModel hopkinson = null;

        /// <summary>
        /// The charts map to wave IDs 0, 1 and 2 in the order of these fields, as used by
        /// UserControl_Unloaded.
        /// </summary>
        private PreviewControl.CommonPreview m_RuSheChart;//入射图
        private PreviewControl.CommonPreview m_FanSheChart;//反射图
        private PreviewControl.CommonPreview m_TouSheChart;//透射图

        #endregion

        #region ================构造函数=================

        /// <summary>
        /// All three charts are created here, so the chart fields are set from construction until
        /// Dispose clears them.
        /// </summary>
        public WaveSnapshotView(HopkinsonModel hopkinsonModel, Algorithm.IQuery iQuery)
        {
            InitializeComponent();

            hopkinson = hopkinsonModel;

            AddCharts(iQuery);
        }

        private void AddCharts(Algorithm.IQuery iQuery)
        {
            CreateChart(out m_RuSheChart, m_RuShePanel, iQuery);
            CreateChart(out m_FanSheChart, m_FanShePanel, iQuery);
            CreateChart(out m_TouSheChart, m_TouShePanel, iQuery);
        }

        /// <summary>
        /// The out parameter lets one helper fill whichever chart field is passed. Each chart is
        /// initialised with the query before it is placed in its Forms panel, which it fills.
        /// </summary>
        private void CreateChart(out PreviewControl.CommonPreview commonPreview, System.Windows.Forms.Panel panel, Algorithm.IQuery iQuery)
        {
            commonPreview = new PreviewControl.CommonPreview();
            commonPreview.Dock = DockStyle.Fill;

            commonPreview.InitChat(iQuery);

            panel.Controls.Add(commonPreview);
        }
        #endregion

        #region ================事件定义=================

        /// <summary>
        /// Removing a handler that is not attached does nothing, so this is safe to call before any
        /// handler has been added.
        /// </summary>
        private void RemoveAllChartMaxMinChangedHandler()
        {
            m_RuSheChart.GetChat().ChatMaxMinChanged -= SetPreViewMaxMin;

            m_FanSheChart.GetChat().ChatMaxMinChanged -= SetPreViewMaxMin;

            m_TouSheChart.GetChat().ChatMaxMinChanged -= SetPreViewMaxMin;

        }

        /// <summary>
        /// Adding without a prior removal would subscribe twice, so every caller removes the
        /// handlers first.
        /// </summary>
        private void AddAllChartMaxMinChangedHandler()
        {
            m_RuSheChart.GetChat().ChatMaxMinChanged += SetPreViewMaxMin;

            m_FanSheChart.GetChat().ChatMaxMinChanged += SetPreViewMaxMin;

            m_TouSheChart.GetChat().ChatMaxMinChanged += SetPreViewMaxMin;
        }

        private void RemoveAllCursorPosChangedEvent()
        {
            m_RuSheChart.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
            m_FanSheChart.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
            m_TouSheChart.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
        }

        private void AddAllCursorPosChangedEvent()
        {
            m_RuSheChart.GetChat().EventCursorPosChanged += ChartCursorPosChangedEvent;
            m_FanSheChart.GetChat().EventCursorPosChanged += ChartCursorPosChangedEvent;
            m_TouSheChart.GetChat().EventCursorPosChanged += ChartCursorPosChangedEvent;
        }

        /// <summary>
        /// Returns the charts other than the given one. If the argument is none of the three, all
        /// three are returned.
        /// </summary>
        private List<PreviewControl.CommonPreview> GetNeedSetChart(PreviewControl.CommonPreview commonPreview)
        {
            List<PreviewControl.CommonPreview> NeedSetChart = new List<PreviewControl.CommonPreview>();
            if (m_RuSheChart != commonPreview)
            {
                NeedSetChart.Add(m_RuSheChart);
            }
            if (m_FanSheChart != commonPreview)
            {
                NeedSetChart.Add(m_FanSheChart);
            }
            if (m_TouSheChart != commonPreview)
            {
                NeedSetChart.Add(m_TouSheChart);
            }
            return NeedSetChart;
        }

        /// <summary>
        /// Handlers are detached during the update, so any change raised while the other charts are
        /// set is not handled again. Otherwise the change could echo between the charts.
        /// </summary>
        private bool SetPreViewMaxMin(object sender, Display.ChatMaxMinEventArgs e)
        {
            RemoveAllChartMaxMinChangedHandler();

            // The event comes from the inner Display.Chat; its m_Parent is the wrapping preview,
            // which identifies the source chart.
            PreviewControl.CommonPreview commonPreview = ((sender as Display.Chat).m_Parent as PreviewControl.CommonPreview);
            List<PreviewControl.CommonPreview> NeedSetChart = GetNeedSetChart(commonPreview);
            foreach (PreviewControl.CommonPreview preView in NeedSetChart)
            {
                preView.SetTimeArea(e.m_PreviewInfo);
            }

            AddAllChartMaxMinChangedHandler();
            return true;
        }

        /// <summary>
        /// Follows the same detach, copy, re-attach pattern for cursors. The source chart is found
        /// from e.m_Chat rather than from the sender, so e must not be null.
        /// </summary>
        private void ChartCursorPosChangedEvent(object sender = null, Display.CursorPosChangedArgs e = null)
        {
            RemoveAllCursorPosChangedEvent();

            PreviewControl.CursorInfo ci = new PreviewControl.CursorInfo();

            PreviewControl.CommonPreview commonPreview = (e.m_Chat.m_Parent as PreviewControl.CommonPreview);
            // Reads the source chart's cursor state, which is then pushed unchanged to the other
            // two charts.
            commonPreview.GetCursorData(out ci);

            List<PreviewControl.CommonPreview> NeedSetChart = GetNeedSetChart(commonPreview);
            foreach (PreviewControl.CommonPreview preView in NeedSetChart)
            {
                preView.ChangeCursorSelectPos(ci);
            }

            AddAllCursorPosChangedEvent();
        }
        #endregion

        #region ================公有方法=================

        /// <summary>
        /// Loads the signal and sets scaling on both axes. The cursor type is double, and the
        /// context menu is hidden. The time area is applied only when one is given; otherwise the
        /// chart keeps its own.
        /// </summary>
        private void ChangeSelectLine(PreviewControl.CommonPreview chart, Display.ChatMaxMinEventArgs cmm, Algorithm.Signal signal)
        {
            chart.ChangeSelectLine(signal, signal.IsRealTime());

            ExtFun.SendCmd(chart.GetChat(), Display.CmdListEnum.CMD_SET_SCALE_TYPE, Display.SCALE_TYPE.ALL_VER_HOR, null);

            if (cmm != null)
            {
                ExtFun.SendCmd(chart.GetChat(), Display.CmdListEnum.CMD_SET_TIMEAREA, cmm, null);
            }

            ExtFun.SendCmd(chart.GetChat(), Display.CmdListEnum.CMD_SET_CURSOR_TYPE, Display.CURSOR_TYPE.C_DOUBLE, null);
            ExtFun.SendCmd(chart.GetChat(), Display.CmdListEnum.CMD_SET_SHOW_CONTEXT_MENU, false, null);
        }

        /// <summary>
        /// Group-box visibility is updated before the null check, so it matches the method even
        /// without signals. Charts are reloaded only when arriving from SignalSelect, so returning
        /// from a later step keeps the user's cursor positions. The reflected chart is fed the
        /// incident signal, and the transmitted chart the transmitted signal.
        /// </summary>
        public void InitUI(Display.ChatMaxMinEventArgs cmm, HopkinsonStep lastStep)
        {
            UpdateControls(hopkinson.CalculateMethod);
            if (hopkinson.IncidentCalSignal == null || hopkinson.PenetrableCalSignal == null)
            {
                return;
            }

            ChangeXDigitalCount(hopkinson.m_XDigitalCount);
            ChangeYDigitalCount(hopkinson.m_YDigialCount);

            //仅从数据选择步骤过来时才重新调整图
            if (lastStep == HopkinsonStep.SignalSelect)
            {
                // Handlers are detached while loading so the three reloads do not trigger
                // synchronisation among themselves.
                RemoveAllCursorPosChangedEvent();
                RemoveAllChartMaxMinChangedHandler();

                Algorithm.Signal inSignal = hopkinson.IncidentCalSignal;

                ChangeSelectLine(m_RuSheChart, cmm, inSignal);

                ChangeSelectLine(m_FanSheChart, cmm, inSignal);

                Algorithm.Signal outSignal = hopkinson.PenetrableCalSignal;

                ChangeSelectLine(m_TouSheChart, cmm, outSignal);

                AddAllCursorPosChangedEvent();

                AddAllChartMaxMinChangedHandler();
            }
        }

        /// <summary>
        /// 根据计算方式更新控件
        /// </summary>
        /// <param name="method"></param>
        private void UpdateControls(CalculateMethod method)
        {
            // Example: IncidenceTransmission hides the reflected box, IncidenceReflect hides the
            // transmitted box, and any other method shows both; the incident box is never hidden
            // here.
            gbReflex.Visibility = method == CalculateMethod.IncidenceTransmission ? Visibility.Collapsed : Visibility.Visible;
            gbPenetrable.Visibility = method == CalculateMethod.IncidenceReflect ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Reads each chart's long-cursor start and end and makes them absolute by adding the cycle
        /// start. Example: cycle 1000, start 200, end 50 gives 1200 and 1050, stored as head 1050
        /// and tail 1200 for that wave ID.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (hopkinson.IncidentCalSignal == null || hopkinson.PenetrableCalSignal == null)
            {
                return;
            }
            if (m_RuSheChart == null || m_FanSheChart == null || m_TouSheChart == null)
            {
                return;
            }

            {
                int chat_id = 0;
                double amp_left = 0;
                double amp_right = 0;
                long spos_cycle = 0;  //循环开始点
                long spos_long = 0;  //长光标开始点
                long npos_long = 0;
                long spos_short = 0;  //短光标开始点
                long npos_short = 0;

                Display.CURSOR_TYPE cursNum = Display.CURSOR_TYPE.C_NONE;

                PreviewControl.CommonChart.GetCursorData(m_RuSheChart.GetChat(), out chat_id,
                    out amp_left, out amp_right, out spos_cycle,
                    out spos_long, out npos_long, out spos_short, out npos_short, out cursNum);

                UpdateWaveHeadTail(0, spos_cycle + spos_long, spos_cycle + npos_long);
            }

            {
                int chat_id = 0;
                double amp_left = 0;
                double amp_right = 0;
                long spos_cycle = 0;  //循环开始点
                long spos_long = 0;  //长光标开始点
                long npos_long = 0;
                long spos_short = 0;  //短光标开始点
                long npos_short = 0;

                Display.CURSOR_TYPE cursNum = Display.CURSOR_TYPE.C_NONE;

                PreviewControl.CommonChart.GetCursorData(m_FanSheChart.GetChat(), out chat_id,
                    out amp_left, out amp_right, out spos_cycle,
                    out spos_long, out npos_long, out spos_short, out npos_short, out cursNum);

                UpdateWaveHeadTail(1, spos_cycle + spos_long, spos_cycle + npos_long);
            }

            {
                int chat_id = 0;
                double amp_left = 0;
                double amp_right = 0;
                long spos_cycle = 0;  //循环开始点
                long spos_long = 0;  //长光标开始点
                long npos_long = 0;
                long spos_short = 0;  //短光标开始点
                long npos_short = 0;

                Display.CURSOR_TYPE cursNum = Display.CURSOR_TYPE.C_NONE;

                PreviewControl.CommonChart.GetCursorData(m_TouSheChart.GetChat(), out chat_id,
                    out amp_left, out amp_right, out spos_cycle,
                    out spos_long, out npos_long, out spos_short, out npos_short, out cursNum);

                UpdateWaveHeadTail(2, spos_cycle + spos_long, spos_cycle + npos_long);
            }

            // If a participating span is empty or reversed, the view shows a numbered message box
            // and sets the model's step back to WaveSnapshot.
            if (!CheckCutoff(hopkinson.IndexCutff))
            {
                FenbeVel.WpfUtil.WinMsgBox(3571);
                hopkinson.HopkinsonStep = HopkinsonStep.WaveSnapshot;
            }
        }

        /// <summary>
        /// 更新波形截取
        /// </summary>
        /// <param name="waveID"></param>
        /// <param name="lpos1"></param>
        /// <param name="rpos1"></param>
        private void UpdateWaveHeadTail(int waveID, long lpos1, long rpos1)
        {
            // Puts the two cursor positions in ascending order, so the head is never after the
            // tail whichever cursor the user placed first.
            long lpos = lpos1 < rpos1 ? lpos1 : rpos1;
            long rpos = lpos1 < rpos1 ? rpos1 : lpos1;

            hopkinson.UpdateWaveHeadTail(waveID, lpos, rpos);

        }

        /// <summary>
        /// 检查参与计算的波形截取长度是否有效
        /// </summary>
        /// <param name="indexCutff"></param>
        /// <returns></returns>
        private bool CheckCutoff(long[,] indexCutff)
        {
            // eventWaveID is the wave left out of the check. IncidenceReflect skips 2,
            // IncidenceTransmission skips 1, and any other method uses 3, which skips none.
            // Example: with IncidenceReflect, row lengths 150 and 0 for waves 0 and 1 give a
            // minimum of 0, so the check fails.
            int eventWaveID = 3;
            switch (hopkinson.CalculateMethod)
            {
                case CalculateMethod.IncidenceReflect:
                    eventWaveID = 2;
                    break;
                case CalculateMethod.IncidenceTransmission:
                    eventWaveID = 1;
                    break;
                default:
                    break;
            }
            long minValue = long.MaxValue;
            for (int waveIndex = 0; waveIndex < 3; waveIndex++)
            {
                if (waveIndex == eventWaveID)
                {
                    continue;
                }

                // Column 0 of each row is the head and column 1 is the tail, so a negative or zero
                // difference counts as invalid.
                long len = indexCutff[waveIndex, 1] - indexCutff[waveIndex, 0];

                if (minValue >= len)
                {

                    minValue = len;
                }
            }
            return minValue > 0;
        }

        /// <summary>
        /// Sends the x-axis number pattern to all three charts so their labels agree.
        /// </summary>
        public void ChangeXDigitalCount(int digitalCount)
        {
            ExtFun.SendCmd(m_RuSheChart.GetChat(), Display.CmdListEnum.CMD_SET_NUMBER_PATTERN_X, digitalCount, null);
            ExtFun.SendCmd(m_FanSheChart.GetChat(), Display.CmdListEnum.CMD_SET_NUMBER_PATTERN_X, digitalCount, null);
            ExtFun.SendCmd(m_TouSheChart.GetChat(), Display.CmdListEnum.CMD_SET_NUMBER_PATTERN_X, digitalCount, null);
        }

        /// <summary>
        /// Sends the y-axis number pattern to all three charts so their labels agree.
        /// </summary>
        public void ChangeYDigitalCount(int digitalCount)
        {
            ExtFun.SendCmd(m_RuSheChart.GetChat(), Display.CmdListEnum.CMD_SET_NUMBER_PATTERN_Y, digitalCount, null);
            ExtFun.SendCmd(m_FanSheChart.GetChat(), Display.CmdListEnum.CMD_SET_NUMBER_PATTERN_Y, digitalCount, null);
            ExtFun.SendCmd(m_TouSheChart.GetChat(), Display.CmdListEnum.CMD_SET_NUMBER_PATTERN_Y, digitalCount, null);
        }

        #endregion
        #region ================资源释放=================
        /// <summary>
        /// Handler removal dereferences the chart fields, so it runs before they are set to null.
        /// For each chart, the Forms panel is cleared and its host disposed before the chart is
        /// closed and released.
        /// </summary>
        public void Dispose()
        {
            RemoveAllChartMaxMinChangedHandler();
            RemoveAllCursorPosChangedEvent();

            m_RuShePanel.Controls.Clear();
            m_RuSheHost.Dispose();
            m_RuSheHost.Child = null;
            if (m_RuSheChart != null)
            {
                m_RuSheChart.CloseChat();
                m_RuSheChart = null;
            }

            m_FanShePanel.Controls.Clear();
            m_FanSheHost.Dispose();
            m_FanSheHost.Child = null;
            if (m_FanSheChart != null)
            {
                m_FanSheChart.CloseChat();
                m_FanSheChart = null;
            }

            m_TouShePanel.Controls.Clear();
            m_TouSheHost.Dispose();
            m_TouSheHost.Child = null;
            if (m_TouSheChart != null)
            {
                m_TouSheChart.CloseChat();
                m_TouSheChart = null;
            }
        }

        #endregion
    }
}
