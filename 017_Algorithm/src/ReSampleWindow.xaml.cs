/*
 * Runs a WPF dialog that sets up a resample algorithm group. Checking a source signal in the left
 * list creates a resample algorithm linked to it, unchecking removes it, and a numeric box sets
 * the target sample frequency. Init must run after construction: it detaches handlers, fills the
 * list, control and chart, refreshes the output, and only then attaches handlers. The current
 * destination signal is the first output of the algorithm fed by the selected list item.
 * ShowOutPut and ResetReSampleFreqControl recompute it, update the preview and show hints from
 * comparing the source and target frequencies.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using ObdeVio;
using FenbeVel;

namespace Algorithm
{
    /// <summary>
    /// ReSampleWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReSampleWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// 算法组
        /// </summary>
        private ReSampleGroup reSampleGroup;
        #region 管理选择信号
        /// <summary>
        /// 数据接口
        /// </summary>
        private ILookupSignal ilookupSignal;

        /// <summary>
        /// The setter unsubscribes the previous signal before assigning, then subscribes the new
        /// one, so at most one signal at a time drives EventSignalInfoChangeByOtherPath; assigning
        /// null just detaches.
        /// </summary>
        private Signal CurDesSignal
        {
            get
            {
                return curDesSignal;
            }
            set
            {
                if (null != curDesSignal)
                {
                    curDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
                curDesSignal = value;
                if (null != curDesSignal)
                {
                    curDesSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
            }
        }
        private Signal curDesSignal;
        /// <summary>
        /// True while Init runs ShowOutPut, so ResetReSampleFreqControl does not attach the
        /// ValueChanged handler that AddEvent attaches afterwards; without it the handler would be
        /// attached twice and fire twice per change.
        /// </summary>
        private bool isFirst = false;
        #endregion

        /// <summary>
        /// 是否考虑链路
        /// </summary>
        private bool m_IsConsiderLink;
        /// <summary>
        /// 算法交流窗口构造
        /// </summary>
        public ReSampleWindow()
        {
            InitializeComponent();
            //隐藏单位
            mathLeftView.txtUnit.Visibility = Visibility.Collapsed;
            mathLeftView.txtBlockUnit.Visibility = Visibility.Collapsed;
            //初始化变量
            isFirst = true;
            //算法深度交流窗口界面拖动
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }
        #region IMath 成员
        /// <summary>
        /// 初始化参数数据集
        /// </summary>
        /// <param name="reSampleGroup"></param>
        public void Init(Group reSampleGroup, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            m_IsConsiderLink = isConsiderLink;

            this.reSampleGroup = reSampleGroup as ReSampleGroup;

            this.ilookupSignal = ilookupSignal;

            // Detaching first lets Init be called again on the same window without stacking
            // handlers, and keeps InitUI's value assignment from reaching
            // nbSampleFreq_ValueChanged.
            RemoveEvent();

            this.ValidBinding();

            InitSignal();

            InitUI();

            InitChat();
            //初始化期间刷新输出,不挂接界面事件
            isFirst = true;
            ShowOutPut();
            isFirst = false;

            AddEvent();
        }
        /// <summary>
        /// 验证绑定
        /// </summary>
        private void ValidBinding()
        {
            //设置目标相关Bindding
            nbReSampleFreq.ValidateBinding("ReSampleSampleFreq");
        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitUI()
        {
            // Seeds the box from the group; the destination signal's own frequency may replace it
            // later in ResetReSampleFreqControl.
            nbReSampleFreq.Value = reSampleGroup.GetReSampleFreq();
        }

        /// <summary>
        /// 初始化信号
        /// </summary>
        private void InitSignal()
        {
            // The validation object gets two callbacks: one to find the output signal for the
            // selection and one that accepts only time-series signals.
            SignalValidation signalvalidation = new SignalValidation(reSampleGroup);
            signalvalidation.m_GetDesSignal = GetDesSignal;
            signalvalidation.IsSiganlValid = IsValidHandler;
            this.mathLeftView.InitSignals(reSampleGroup, ilookupSignal, signalvalidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
        }
        /// <summary>
        /// 获取处理信号对象
        /// </summary>
        /// <returns></returns>
        private Signal GetDesSignal()
        {
            // Resetting to null first means that when the selected source has no algorithm, or its
            // algorithm has no outputs, the result is null rather than the previous signal.
            CurDesSignal = null;
            Signal source = mathLeftView.GetListBoxCurrentSelectSignal();
            DHAlgorithm g = this.reSampleGroup.FindAlgBaseSourceSignal(source);
            if (null != g)
            {
                if (g.DesSignals != null && g.DesSignals.Count > 0)
                {
                    // Only the first output signal is tracked, even if the algorithm has several.
                    CurDesSignal = g.DesSignals[0];
                }
            }

            return CurDesSignal;
        }

        /// <summary>
        /// 信号是否有效
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private bool IsValidHandler(Signal signal)
        {
            // Null signals and non-time-series signals both yield false.
            bool Success = false;
            if (signal != null)
            {
                if (signal.IsTimeSerial())
                {
                    Success = true;
                }
            }
            return Success;
        }
        /// <summary>
        /// 初始化图表
        /// </summary>
        private void InitChat()
        {
            ViewControl.ViewControlParam param = new ViewControl.ViewControlParam();
            // The preview chart is limited to the signal type code 1 before the group is attached
            // to it.
            param.SupportSignalType = new int[] { 1 };

            this.dhPreview.commonPreview.SetChartParam(param);
            this.dhPreview.SetGroup(reSampleGroup);
        }

        private void ShowOutPut()
        {
            // Recomputes the destination so the list refresh and preview use the current
            // selection; ResetReSampleFreqControl recomputes it again on its own.
            this.GetDesSignal();
            this.mathLeftView.Refresh();
            this.dhPreview.SetSignal(CurDesSignal);
            ResetReSampleFreqControl();
        }

        private void ResetReSampleFreqControl()
        {
            this.GetDesSignal();
            // The group's frequency is the fallback; when a destination signal exists, its actual
            // sample frequency replaces it, so the box shows what the output really has.
            float sampleFreq = this.reSampleGroup.GetReSampleFreq();
            float freq = 0.0f;
            Signal source = null;

            if (null != CurDesSignal)
            {
                sampleFreq = CurDesSignal.GetSampleFreq();
            }

            // The handler is detached while the value is set in code; otherwise the assignment
            // would fire nbSampleFreq_ValueChanged, write the value back to the group and re-enter
            // this method.
            RemoveUIEvent();
            nbReSampleFreq.Value = sampleFreq;
            if (!isFirst)
            {
                //初始化期间由Init统一挂接事件
                AddUIEvent();
            }

            string effectiveMsg = "";
            Visibility visibility = Visibility.Collapsed;
            string sameMsg = "";
            Visibility sameVisibility = Visibility.Collapsed;


            string errorMsg = "";
            Visibility errorVisibility = Visibility.Collapsed;

            if (null != CurDesSignal)
            {
                source = this.mathLeftView.GetListBoxCurrentSelectSignal();
                if (null != source)
                {
                    freq = source.GetSampleFreq();
                    // Shown when neither frequency divides the other. Example: source 1000 and
                    // target 250 give 1000 % 250 = 0, so no tip. Target 300 gives 1000 % 300 = 100
                    // and 300 % 1000 = 300, so the tip appears.
                    if (freq % sampleFreq != 0 && sampleFreq % freq != 0)
                    {
                        effectiveMsg = MultiLanguage.GetText(20501);
                        visibility = Visibility.Visible;
                    }
                    // An equal source and target frequency gets its own tip, independent of the
                    // divisibility check.
                    if (freq == sampleFreq)
                    {
                        sameMsg = MultiLanguage.GetText(20502);
                        sameVisibility = Visibility.Visible;
                    }
                    // Resample.CheckFreq also receives the source's total data count, narrowed to
                    // int; a false result shows the error tip.
                    if (Resample.CheckFreq(sampleFreq, freq, (int)source.GetTotalDataCount()) == false)
                    {
                        errorMsg = MultiLanguage.GetText(20529);
                        errorVisibility = Visibility.Visible;
                    }
                    // When both the divisibility tip and the error tip apply, only the error tip
                    // stays visible.
                    if (visibility == Visibility.Visible && errorVisibility == Visibility.Visible)
                    {
                        visibility = Visibility.Collapsed;
                    }
                }
            }
            // All three tips are rewritten on every call, so they clear when there is no
            // destination or no selected source.
            effectiveTip.Text = effectiveMsg;
            effectiveTip.Visibility = visibility;
            sameFreqTip.Text = sameMsg;
            sameFreqTip.Visibility = sameVisibility;
            errorFreqTip.Text = errorMsg;
            errorFreqTip.Visibility = errorVisibility;
        }

        /// <summary>
        /// 移除所有事件
        /// </summary>
        void RemoveEvent()
        {
            //移除事件
            RemoveMathLeftEvent();
            RemoveUIEvent();
        }
        /// <summary>
        /// 移除列表事件
        /// </summary>

        void RemoveMathLeftEvent()
        {
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(mathLeftView_SignalUnchecked);
            this.mathLeftView.SignalClick -= new RoutedEventHandler(mathLeftView_SignalClick);
            mathLeftView.SignalChecked -= new RoutedEventHandler(mathLeftView_SignalChecked);
            
        }
        /// <summary>
        /// 移除UI事件
        /// </summary>
        void RemoveUIEvent()
        {
            // Removing a handler that was never attached leaves the event unchanged, so
            // RemoveUIEvent can be called before any AddUIEvent.
            this.nbReSampleFreq.ValueChanged -= new System.Windows.RoutedEventHandler(this.nbSampleFreq_ValueChanged);
        }
        /// <summary>
        /// 增加所有事件
        /// </summary>
        void AddEvent()
        {
            //增加事件
            AddMathLeftEvent();
            AddUIEvent();
        }
        /// <summary>
        /// 添加列表事件
        /// </summary>
        void AddMathLeftEvent()
        {

            this.mathLeftView.SignalUnchecked += new RoutedEventHandler(mathLeftView_SignalUnchecked);
            this.mathLeftView.SignalClick += new RoutedEventHandler(mathLeftView_SignalClick);
            this.mathLeftView.SignalChecked += mathLeftView_SignalChecked;
        }

        /// <summary>
        /// 添加UI事件
        /// </summary>
        void AddUIEvent()
        {
            this.nbReSampleFreq.ValueChanged += new System.Windows.RoutedEventHandler(this.nbSampleFreq_ValueChanged);
        }

        void mathLeftView_SignalChecked(object sender, RoutedEventArgs e)
        {
            // Each list checkbox carries its Signal in Tag, and the routed event's Source is that
            // checkbox.
            Signal source = (e.Source as System.Windows.Controls.CheckBox).Tag as Signal;

            // If the group returns no algorithm, no link is made, but the output is still
            // refreshed and the group updated.
            ReSampleAlgorithm rfa = this.reSampleGroup.CreateReSampleAlgorithm();
            if (null != rfa)
            {
                rfa.LinkSignal(new Signal[] { source });
            }
            // The preview is refreshed before UpdateGroup and the linked-group rebuild run; the
            // unchecked handler uses the same order.
            this.ShowOutPut();
            this.reSampleGroup.UpdateGroup();
            this.DesGroupAutoCreateAlg();
        }
        void mathLeftView_SignalUnchecked(object sender, RoutedEventArgs e)
        {
            Signal source = (e.Source as System.Windows.Controls.CheckBox).Tag as Signal;
            // Unchecking removes the signal from the group instead of creating anything.
            this.reSampleGroup.DelSignal(source);
            this.ShowOutPut();
            this.reSampleGroup.UpdateGroup();
            this.DesGroupAutoCreateAlg();
        }

        void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {
            // Clicking only changes the selection, so only the destination, preview and tips are
            // recomputed.
            ShowOutPut();

        }

        private void nbSampleFreq_ValueChanged(object sender, RoutedEventArgs e)
        {

            // While the box has binding validation errors, the typed value is neither stored in
            // the group nor used to refresh the tips.
            if (System.Windows.Controls.Validation.GetErrors(this.nbReSampleFreq).Count > 0)
            {
                return;
            }

            double value = this.nbReSampleFreq.Value;
            // The double from the control is narrowed to float for the group. The refresh that
            // follows may reset the box to the destination signal's actual frequency, with this
            // handler detached during that assignment.
            reSampleGroup.SetReSampleFreq((float)value);
            this.ResetReSampleFreqControl();
        }

        /// <summary>
        /// 信号基本信息改变时通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Only the signal currently held in CurDesSignal is subscribed, so only its changes
            // recolor the left view's color block.
            mathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());

        }
        private void FallWindow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Dragging starts only from a strip 20 units high across the full window width at the
            // top.
            Rect r = new Rect(0, 0, this.Width, 20);
            if (true == r.Contains(e.GetPosition(this)))
            {
                //窗口拖动
                this.DragMove();
            }
        }

        private void btnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        /// <summary>
        /// 调用自动生成算法集
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Linked groups are rebuilt only when Init was told to consider links, and only once a
            // group is set.
            if (this.m_IsConsiderLink)
            {
                if (null != reSampleGroup)
                {
                    this.reSampleGroup.DesGroupAutoCreateAlg();
                    
                }
            }
        }
        /// <summary>
        /// 设置输入信号
        /// </summary>
        /// <param name="sourceSignal"></param>
        public void SetInputSignal(Signal sourceSignal)
        {
            this.mathLeftView.SetInputSignal(sourceSignal);
        }
        /// <summary>
        /// 设置组参数控件
        /// </summary>
        public void SetGroupParam()
        {

        }
        /// <summary>
        /// 是否需要弹出窗口配置参数
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            // Returning false reports that this algorithm never needs a separate parameter dialog.
            return false;
        }
        /// <summary>
        /// 销毁窗口GroupWin
        /// </summary>
        public void Dispose()
        {
            // Detaches the drag handler and disposes the signal list before the destination
            // subscription and the remaining handlers are released.
            this.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            this.mathLeftView.Dispose();

            if (null != curDesSignal)
            {


                // Removes the change subscription added by the CurDesSignal setter, so the signal
                // no longer calls back into this disposed window.
                this.CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }

            this.RemoveEvent();

            // The preview is disposed last, after every handler that could refresh it has been
            // detached.
            this.dhPreview.Dispose();

        }
    }
}
