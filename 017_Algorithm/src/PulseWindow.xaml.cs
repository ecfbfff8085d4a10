/*
 * Shows a dialog where the user picks source signals for a pulse group and previews the resulting
 * output signal. Init stores the group, the lookup interface and the link flag. It then detaches
 * the handlers, fills the left list with checkboxes, sets up the preview chart, shows the current
 * output and reattaches the handlers. Checking a signal creates a pulse algorithm linked to it,
 * and unchecking deletes the algorithm found for that signal; both then refresh the preview,
 * update the group and, when the link flag is set, have the group build target-group algorithms.
 * The current output signal lives in CurDesSignal, whose setter moves the color-change
 * subscription so the left view's color block follows that signal.
 */
using AnalysisInterface;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FuntionLib;
using PreviewControl;
using ViewControl;
using DHCompute;

namespace Algorithm
{
    /// <summary>
    /// PulseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PulseWindow : Window, IDisposable, IMath
    {
        public PulseWindow()
        {
            InitializeComponent();
            // The handler only starts a drag when the press lands in the top strip of the window,
            // so the rest of the window keeps normal mouse behaviour.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }

        private PulseGroup m_Group = null;
        private ILookupSignal ilookupSignal = null;
        private Signal curDesSignal = null;
        /// <summary>
        /// The setter unsubscribes from the previous signal before switching, so only the current
        /// output signal can recolor the color block; assigning null just drops the old
        /// subscription.
        /// </summary>
        private Signal CurDesSignal
        {
            get { return curDesSignal; }
            set
            {
                if (curDesSignal != null)
                {
                    curDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
                curDesSignal = value;
                if (curDesSignal == null)
                    return;
                curDesSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
        }
        /// <summary>
        /// When true, every check or uncheck also asks the group to create its target-group
        /// algorithms.
        /// </summary>
        private bool m_IsConsiderLink = false;

        /// <summary>
        /// 输入信号参数窗口初始化.
        /// </summary>
        /// <param name="_Group">待设置的信号组.</param>
        /// <param name="ilookupSignal">关联联级左视图框查看存在的路径信号接口.</param>
        public void Init(Group _Group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            //输入信号参数窗口初始化
            m_Group = _Group as PulseGroup;
            this.ilookupSignal = ilookupSignal;
            m_IsConsiderLink = isConsiderLink;
            // Handlers are removed first so that calling Init again does not subscribe them twice;
            // removing a delegate that was never added does nothing in C#.
            RemoveEvent();
            InitInputSignal();
            InitChat();
            ShowOutPut();
            AddEvent();
        }
        /// <summary>
        /// 初始化参数设置界面
        /// </summary>
        private void InitInputSignal()
        {
            // The validator gets GetDesSignal as a callback so it can ask for the output signal of
            // whichever list item is currently selected.
            SignalValidation signalValidation = new SignalValidation(m_Group);
            signalValidation.m_GetDesSignal = new GetDesSignal(GetDesSignal);
            this.mathLeftView.InitSignals(m_Group, ilookupSignal, signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            this.mathLeftView.txtUnit.ItemsSource = ShaftPowerParam.lstUnit;
        }
        private void InitChat()
        {
            ViewControlParam param = new ViewControlParam();
            // The preview chart is limited to the single signal type code listed here.
            param.SupportSignalType = new int[] { 143 };
            this.dhPreview.commonPreview.SetChartParam(param);
            this.dhPreview.SetGroup(m_Group);
        }
        /// <summary>
        /// 获取目标信号
        /// </summary>
        private Signal GetDesSignal()
        {
            // Resetting first means that when no algorithm matches the selection, the result is
            // null and the old signal's color subscription is dropped.
            CurDesSignal = null;
            Signal currentSelectSignal = mathLeftView.GetListBoxCurrentSelectSignal();
            DHAlgorithm alg = m_Group.FindAlgBaseSourceSignal(currentSelectSignal);
            if (null != alg && null != alg.DesSignals && alg.DesSignals.Count > 0)
            {
                // Only the first target signal is used; an algorithm with three DesSignals shows
                // just DesSignals[0].
                CurDesSignal = alg.DesSignals[0]; // 一个输入信号是目标信号的情形
            }
            
            return CurDesSignal;          
        }
        /// <summary>
        /// 显示输出信号
        /// </summary>
        private void ShowOutPut()
        {
            // Called for its side effect of updating CurDesSignal before the preview is pointed at
            // it; when nothing matches, null is passed to SetSignal.
            this.GetDesSignal();
            //刷新上层框中的参数
            this.mathLeftView.Refresh();
            this.dhPreview.SetSignal(CurDesSignal);
        }
        /// <summary>
        /// 添加事件.
        /// </summary>
        private void AddEvent()
        {
            AddUIEvent();
            AddMathLeftViewEvent();
        }
        /// <summary>
        /// 添加界面事件
        /// </summary>
        private void AddUIEvent()
        {

        }
        /// <summary>
        /// 添加路径选择视图事件
        /// </summary>
        private void AddMathLeftViewEvent()
        {
            //路径选择事件.
            this.mathLeftView.SignalChecked += new RoutedEventHandler(mathLeftView_SignalChecked);
            this.mathLeftView.SignalUnchecked += new RoutedEventHandler(mathLeftView_SignalUnchecked);
            this.mathLeftView.SignalClick += new RoutedEventHandler(mathLeftView_SignalClick);
        }
        /// <summary>
        /// 移除事件.
        /// </summary>
        private void RemoveEvent()
        {
            RemoveUIEvent();
            RemoveMathLeftViewEvent();
        }
        /// <summary>
        /// 移除界面事件.
        /// </summary>
        private void RemoveUIEvent()
        {
        }
        /// <summary>
        /// 移除路径选择视图事件.
        /// </summary>
        private void RemoveMathLeftViewEvent()
        {
            if (this.mathLeftView != null)
            {
                this.mathLeftView.SignalUnchecked -= new RoutedEventHandler(mathLeftView_SignalUnchecked);
                this.mathLeftView.SignalChecked -= new RoutedEventHandler(mathLeftView_SignalChecked);
            }
            this.mathLeftView.SignalClick -= new RoutedEventHandler(mathLeftView_SignalClick);
        }

        /// <summary>
        /// 参数选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mathLeftView_SignalChecked(object sender, RoutedEventArgs e)
        {
            // The checkbox Tag carries the signal, and a checkbox without a Signal tag is ignored.
            Signal currentSignal = (((e.Source as CheckBox).Tag) as Signal);
            if (null == currentSignal)
            {
                return;
            }

            // Each checked signal gets its own new pulse algorithm linked to just that signal, so
            // the uncheck handler can later find and delete it by source signal.
            PulseAlgorithm pulseAlg = m_Group.CreatePulseAlgorithm();
            pulseAlg.LinkSignal(new Signal[] { currentSignal });//视图左边选择框联动.

            ShowOutPut();
            m_Group.UpdateGroup();

            //创建目标组算法
            DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 取消参数选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mathLeftView_SignalUnchecked(object sender, RoutedEventArgs e)
        {
            // 移除一个路径，其他的路径还在，算法还需要
            Signal currentSignal = ((CheckBox)e.OriginalSource).Tag as Signal;
            // The tag is read from OriginalSource here, while the checked handler reads it from
            // Source.
            DHAlgorithm alg = m_Group.FindAlgBaseSourceSignal(currentSignal);
            m_Group.DeleteAlgorithm(alg);
            ShowOutPut();
            m_Group.UpdateGroup();

            // 创建目标组
            DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 刷新视图事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {
            // Clicking a list item only refreshes the output shown for the new selection; the
            // group itself is not changed.
            ShowOutPut();
        }
        /// <summary>
        /// 算法目标组的自动创建
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Both conditions must hold; with no group, or with linking not considered, nothing is
            // created.
            if (null != m_Group)
            {
                if (m_IsConsiderLink)
                {
                    m_Group.DesGroupAutoCreateAlg();
                }
            }
        }

        void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Uses the color of the signal carried in the event args, so a color change made
            // elsewhere shows up in this window.
            this.mathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        /// <summary>
        /// 窗口拖动.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The strip spans the full window width and is 20 units tall; a press at y = 10 drags
            // the window, a press at y = 25 does not.
            Rect rect = new Rect(0, 0, this.Width, 20);
            Point mousePosition = e.GetPosition(this);
            if (rect.Contains(mousePosition))
                this.DragMove();
        }
        private void btnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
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
        /// 绑定参数到算法模型上
        /// </summary>
        public void SetGroupParam()
        {

        }

        /// <summary>
        /// 判断是否需要参数设置
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            // Always false, so this window reports that no extra parameter step is needed, which
            // matches SetGroupParam binding nothing.
            return false;
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Child controls are released first, then the left-view handlers are detached.
            this.mathLeftView.Dispose();
            RemoveEvent();
            //预览控件释放
            this.dhPreview.Dispose();
            // 统一的释放
            if (CurDesSignal != null)
            {
                // Detaches from the current output signal directly instead of assigning null to
                // CurDesSignal, which has the same effect on the subscription.
                CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
            // Undoes the drag subscription made in the constructor.
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);

        }
    }
}
