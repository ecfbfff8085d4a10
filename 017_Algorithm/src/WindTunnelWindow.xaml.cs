/*
 * Lets the user pick source signals for a TunnelGroup, recomputes the group when the preview
 * cursors move, and lists each result row (name with left, right and overall values) in an
 * embedded WinForms control. Init must run first. It wires the left signal view's check and click
 * events and starts a timer that polls the preview's four cursors about three times a second. It
 * also subscribes FillData to the first algorithm's EventChange. Each tick hands a TunnelAlgParam
 * to SetPos, which recalculates only when positions or times differ from the group's stored
 * parameters, or when a signal change raised m_isupdate.
 */
namespace Algorithm
{
    using System;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.Linq;
    using System.Windows;

    using System.Windows.Input;
    using System.Windows.Controls;

    using PhrasesAnalysis;
    using PreviewControl;
    using System.Runtime.CompilerServices;
    using System.Runtime;
    using ObdeVio;
    using FuntionLib;

    /// <summary>
    /// WindTunnelWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WindTunnelWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Polls the preview cursors; Init sets its interval and starts it, and Button_Click stops
        /// it before closing.
        /// </summary>
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Set once FillData is attached to the first algorithm's EventChange, so Init and the
        /// check handlers attach it at most once.
        /// </summary>
        private bool m_user = false;
        /// <summary>
        /// Forces one recalculation on the next SetPos even when the cursors have not moved; SetPos
        /// clears it after recalculating or when the group has no source signals.
        /// </summary>
        private bool m_isupdate = true;

        /// <summary>
        /// Cast from the Group given to Init; it is null if that group is not a TunnelGroup.
        /// </summary>
        private TunnelGroup m_TunnelGroup = null;

        private ILookupSignal m_ilookupSignal = null;

        /// <summary>
        /// Destination signal read back at the end of each ShowOutPut; when it is null the left
        /// view's title is blanked.
        /// </summary>
        private Signal m_curSignal = null;

        private WindTunnelControl windTunnelControl = new WindTunnelControl();

        /// <summary>
        /// Last rows shown by FillData; Signal_UnChecked filters the removed signal's rows out of
        /// it and redisplays the rest.
        /// </summary>
        private List<Filldata> _resultDatas;

        /// <summary>
        /// When true, each signal change also makes the group rebuild its destination algorithms.
        /// </summary>
        private bool m_IsConsiderLink;

        /// <summary>
        /// Signal currently loaded in the preview, kept so SetSignal can skip reloading the same
        /// one.
        /// </summary>
        private Signal m_temSignal;

        public WindTunnelWindow()
        {
            // The WinForms result control is placed inside the WindowsFormsHost and set to fill
            // it, and the preview starts with no signal.
            InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(WindTunnel_MouseLeftButtonDown);
            this.wfDatahost.Child = windTunnelControl;
            windTunnelControl.Dock = System.Windows.Forms.DockStyle.Fill;
            dhdataPreview.InitDataPreview(null);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Unhooks dragging and the left view's handlers and disposes the hosted controls.
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(WindTunnel_MouseLeftButtonDown);
            mathLeftView.Dispose();
            dhdataPreview.Dispose();
            wfDatahost.Dispose();
            DelEvent();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Reads the instant index, screen start, current time and two cursor pairs from the
            // preview; if GetFourCursorData reports failure the tick does nothing. The sender and
            // event arguments are not read, so AllSelectClick can call this directly with nulls.
            if (dhdataPreview != null)
            {
                int nInstantIndex = 0;
                double tmScreenStart = 0, tmNowDataTime = 0;
                long nScreenStartPos = 0, nFirstLeft = 0, nFirstRight = 0, nSecondLeft = 0, nSecondRight = 0;
                if (dhdataPreview.GetFourCursorData(out nInstantIndex, out tmScreenStart, out tmNowDataTime,
                    out nScreenStartPos, out nFirstLeft, out nFirstRight, out nSecondLeft, out nSecondRight))
                {
                    TunnelAlgParam param = new TunnelAlgParam();
                    param.m_nInstantIndex = nInstantIndex;
                    param.m_tmNowDataTime = tmNowDataTime;
                    param.m_tmScreenStart = tmScreenStart;
                    param.m_nScreenStartPos = nScreenStartPos;
                    param.m_nFirstLeft = nFirstLeft;
                    param.m_nFirstRight = nFirstRight;
                    param.m_nSecondLeft = nSecondLeft;
                    param.m_nSecondRight = nSecondRight;
                    SetPos(param);
                }
            }
        }


        /// <summary>
        /// 执行Excute接口、设置初始信号量
        /// </summary>
        /// <param name="_TunnelGroup"></param>
        /// <param name="_ilookupSignal"></param>
        /// <param name="iProject"></param>
        /// <param name="isConsiderLink"></param>
        public void Init(Group _TunnelGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // Removes handlers from any earlier Init before AddEvent re-adds them, so a second
            // Init does not attach the left-view handlers twice.
            DelEvent();
            m_IsConsiderLink = isConsiderLink;
            m_ilookupSignal = _ilookupSignal;
            m_TunnelGroup = _TunnelGroup as TunnelGroup;

            SignalValidation signalValidation = new SignalValidation(m_TunnelGroup);
            // The validator gets GetDesSignal as a callback so it can read the group's current
            // destination signal when it checks signals.
            signalValidation.m_GetDesSignal = this.GetDesSignal;
            mathLeftView.InitSignals(m_TunnelGroup, m_ilookupSignal, signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);

            AddEvent();
            // The interval is in milliseconds, so the cursors are read roughly three times per
            // second.
            timer.Interval = 330;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
            // The group may have no algorithm yet, so the same subscription is retried in both
            // check handlers until one exists and m_user is set.
            if (!m_user)
            {
                if (m_TunnelGroup.Algorithms.Count > 0)
                {
                    ((m_TunnelGroup.Algorithms[0]) as TunnelAlgorithm).EventChange += new TunnelAlgorithm.HandleFillData(FillData);
                    m_user = true;
                }
            }
            ShowOutPut();
        }
        /// <summary>
        /// 添加源信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            // Each checkbox's Tag carries the Signal it stands for.
            Signal signal = ((e.Source as CheckBox).Tag as Signal);
            m_TunnelGroup.AddTurnSourceSinal(signal);
            if (!m_user)
            {
                if (m_TunnelGroup.Algorithms.Count > 0)
                {
                    ((m_TunnelGroup.Algorithms[0]) as TunnelAlgorithm).EventChange += new TunnelAlgorithm.HandleFillData(FillData);
                    m_user = true;
                }
            }
            // Raising the flag makes the next SetPos recalculate even if the cursors stay put.
            m_isupdate = true;
            ShowOutPut();
            // The group is refreshed first, then its destination algorithms are rebuilt from the
            // new inputs.
            UpdateGroup();
            DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 移除源信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            var _signal = ((e.Source as CheckBox).Tag as Signal);

            m_TunnelGroup.DelTurnSourceSignal(_signal, true);

            if (!m_user)
            {
                if (m_TunnelGroup.Algorithms.Count > 0)
                {
                    ((m_TunnelGroup.Algorithms[0]) as TunnelAlgorithm).EventChange += new TunnelAlgorithm.HandleFillData(FillData);
                    m_user = true;
                }
            }

            m_isupdate = true;

            ShowOutPut();

            // Example: with rows for A and B shown, unchecking B keeps only rows not named B, and
            // FillData redraws the grid with A alone.
            if (_resultDatas != null)
            {
                string name = _signal.GetName();
                _resultDatas = _resultDatas.FindAll(
                    F => F.name != name
                    );
                FillData(_resultDatas);
            }

            UpdateGroup();
            DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 算法信号更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
        }
        /// <summary>
        /// 设置判决算法显示当前信号
        /// </summary>
        /// <param name="signal"></param>
        public void SetSignal(Signal signal)
        {
            // Reference comparison; asking for the loaded signal again, or for null while none is
            // loaded, returns without touching the preview.
            if (signal == m_temSignal)
            {
                return;
            }

            {
                CursorInfo cursorinfo = new CursorInfo();

                // Positions come from the parameters the group last accepted in SetPos, not from a
                // fresh read of the preview.
                double tmScreenStart = m_TunnelGroup.m_AlgParam.m_tmScreenStart;
                int nInstantIndex = m_TunnelGroup.m_AlgParam.m_nInstantIndex;

                double tmNow = m_TunnelGroup.m_AlgParam.m_tmNowDataTime;

                // Example: a screen start of 2.0 and a current time of 0.5 give 2.5 as the time
                // passed to the preview.
                double tmTime = tmNow + tmScreenStart;

                long newLeft1 = m_TunnelGroup.m_AlgParam.m_nFirstLeft;
                long newRight1 = m_TunnelGroup.m_AlgParam.m_nFirstRight;
                long newLeft2 = m_TunnelGroup.m_AlgParam.m_nSecondLeft;
                long newRight2 = m_TunnelGroup.m_AlgParam.m_nSecondRight;

                m_temSignal = signal;

                dhdataPreview.SetPreviewSignal(signal,
                    nInstantIndex, tmScreenStart, tmTime, 0);

                // The cursor info carries both left/right pairs so the shown signal displays the
                // group's current calculation ranges.
                cursorinfo.cursortype = 4;
                cursorinfo.bUserSelect = false;
                cursorinfo.nLeft1 = newLeft1;
                cursorinfo.nRight1 = newRight1;
                cursorinfo.nLeft2 = newLeft2;
                cursorinfo.nRight2 = newRight2;

                dhdataPreview.ShowSignal(signal, cursorinfo, false, false, null);
            }
        }

        /// <summary>
        /// 根据游标参数设置计算区间
        /// </summary>
        /// <param name="param"></param>
        public void SetPos(TunnelAlgParam param)
        {
            // Times are doubles, so they are compared within this small tolerance rather than for
            // exact equality.
            System.Double tolerance = 0.0000000001;
            // With no source signals nothing can be computed, so any pending update is dropped.
            if (m_TunnelGroup.GetSourceSignalCount() == 0)
            {
                m_isupdate = false;
                return;
            }

            // Any differing integer position or instant index counts as a change.
            bool changed = !(param.m_nScreenStartPos == m_TunnelGroup.m_AlgParam.m_nScreenStartPos
                && param.m_nFirstLeft == m_TunnelGroup.m_AlgParam.m_nFirstLeft
                && param.m_nFirstRight == m_TunnelGroup.m_AlgParam.m_nFirstRight
                && param.m_nSecondLeft == m_TunnelGroup.m_AlgParam.m_nSecondLeft
                && param.m_nSecondRight == m_TunnelGroup.m_AlgParam.m_nSecondRight
                && param.m_nInstantIndex == m_TunnelGroup.m_AlgParam.m_nInstantIndex);

            // Example: a screen start differing by 1e-12 is treated as unchanged, while one
            // differing by 1e-6 marks a change.
            if (Math.Abs(param.m_tmScreenStart - m_TunnelGroup.m_AlgParam.m_tmScreenStart) > tolerance
                || Math.Abs(param.m_tmNowDataTime - m_TunnelGroup.m_AlgParam.m_tmNowDataTime) > tolerance)
            {
                changed = true;
            }

            if (changed)
            {
                // The new parameters are stored before recalculating, and clearing the flag stops
                // the block below from recalculating a second time.
                m_TunnelGroup.SetParam(param);
                m_TunnelGroup.ReCalc();
                m_isupdate = false;
            }

            // Cursors unchanged but a signal change is pending: recalculate with the stored
            // parameters.
            if (m_isupdate)
            {
                m_TunnelGroup.ReCalc();
                m_isupdate = false;
            }
        }

        /// <summary>
        /// 设置目标信号
        /// </summary>
        /// <param name="data"></param>
        public void FillData(List<Filldata> data)
        {
            // The grid is cleared first, so a null list leaves it empty while _resultDatas keeps
            // its previous rows.
            windTunnelControl.ClearData();
            if (data == null)
            {
                return;
            }
            _resultDatas = data;
            foreach (Filldata item in data)
            {
                // One grid row per item in list order, each value formatted through
                // ExtFun.ToString with the arguments 6 and "f".
                windTunnelControl.AddData(item.name, ObdeVio.ExtFun.ToString(item.leftflt, 6, "f"), ObdeVio.ExtFun.ToString(item.rightflt, 6, "f"), ObdeVio.ExtFun.ToString(item.flt, 6, "f"));
            }
        }
        /// <summary>
        /// 加载判决算法显示信号
        /// </summary>
        private void ShowOutPut()
        {
            m_curSignal = null;
            // A non-null selection marks an update so the next SetPos recalculates for it.
            Signal signal = this.mathLeftView.GetListBoxCurrentSelectSignal();
            if (signal != null)
            {
                m_isupdate = true;
            }
            SetSignal(signal);
            mathLeftView.Refresh();
            // Read after the view refreshes, so it reflects the group's destination signal after
            // any signal changes.
            m_curSignal = m_TunnelGroup.GetDesSignal();
            if (m_curSignal == null)
            {
                this.mathLeftView.m_signaltitle.Text = "";
            }
        }

        /// <summary>
        /// Handed to SignalValidation in Init as its way to read the destination signal.
        /// </summary>
        private Signal GetDesSignal()
        {
            return m_TunnelGroup.GetDesSignal();
        }

        private void AddEvent()
        {
            mathLeftViewAddEvent();
        }

        private void DelEvent()
        {
            mathLeftViewDelEvent();
        }

        private void mathLeftViewAddEvent()
        {
            mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
            mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
            mathLeftView.AllSelectClick += new RoutedEventHandler(mathLeftView_AllSelectClick);
        }

        private void mathLeftViewDelEvent()
        {
            // Removing with new delegate instances works because delegates compare equal by target
            // and method.
            mathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked);
            mathLeftView.SignalClick -= new RoutedEventHandler(ListBoxItem_Click);
            mathLeftView.AllSelectClick -= new RoutedEventHandler(mathLeftView_AllSelectClick);
        }

        void mathLeftView_AllSelectClick(object sender, RoutedEventArgs e)
        {
            // Acts only when the sender is a CheckBox that is now checked; a null sender or an
            // unchecked box is ignored.
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null)
                return;
            bool? isChecked = checkBox.IsChecked;
            if (isChecked == false)
                return;
            mathLeftView.SetFirstCheckedSignalStatus(ItemTypeEnum.CheckBox);
            ShowOutPut();
            // Runs a tick at once so the recalculation does not wait for the next timer interval.
            timer_Tick(null, null);
        }
        private void WindTunnel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a 20-pixel strip along the top of the window, across its full width, starts a
            // window drag.
            Rect canDrag = new Rect(0.0, 0.0, this.Width, 20.0);
            if (canDrag.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Detaches FillData and stops the timer before closing.
            if (m_TunnelGroup.Algorithms.Count > 0)
            {
                (m_TunnelGroup.Algorithms[0] as TunnelAlgorithm).EventChange -= new TunnelAlgorithm.HandleFillData(FillData);
            }
            if (timer != null)
            {
                timer.Stop();
            }
            this.Close();
        }
        /// <summary>
        /// 分析组重新赋值
        /// </summary>
        private void UpdateGroup()
        {
            if (m_TunnelGroup != null)
            {
                m_TunnelGroup.UpdateGroup();
            }
        }
        /// <summary>
        /// 信号组根据输入信号进行解析
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Destination algorithms are rebuilt only when links are considered and a group is
            // set.
            if (m_IsConsiderLink && m_TunnelGroup != null)
            {
                m_TunnelGroup.DesGroupAutoCreateAlg();
            }
        }
        /// <summary>
        /// 对输入的信号判断是否标准化
        /// </summary>
        /// <param name="sourceSignal"></param>
        public void SetInputSignal(Signal sourceSignal)
        {
            // Passes the source signal straight to the left view.
            mathLeftView.SetInputSignal(sourceSignal);
        }
        /// <summary>
        /// 设置优先取当前开窗采样率//暂时为空
        /// </summary>
        public void SetGroupParam()
        { }
        /// <summary>
        /// 判断信号是否需要自动设置值
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            // Always false, so callers are always told that no automatic setting is needed.
            return false;
        }
    }
}
