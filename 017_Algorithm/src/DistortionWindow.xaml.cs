/*
 * Edits a distortion channel group. Init takes the group, a signal lookup and a link flag,
 * snapshots the group's parameters, fills the left signal list, sets the calculation-type radio
 * buttons, refreshes the view and then attaches the UI handlers. Checking a signal adds a
 * distortion algorithm linked to it, and unchecking removes the signal. Both paths refresh the
 * view, update the group and, when linkage is on, let the group create destination algorithms. The
 * current destination signal is the first destination of the algorithm found for the selected
 * source, and its change event recolors the color block. IsNeedSet compares the snapshot with the
 * live parameters, and SetGroupParam stores the live parameters in a type-level field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Algorithm;
using TalveDor;
using DHCompute;
using FlowDesigner;
using FenbeVel;
using AnalysisInterface;

namespace Algorithm
{
    /// <summary>
    /// DistortionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DistortionWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// 当前失真度通道组
        /// </summary>
        private DistortionGroup m_DistortionGroup;
        /// <summary>
        /// 打开窗口时克隆的配置参数
        /// </summary>
        private DistortionParam m_CloneParam;
        /// <summary>
        /// 得到信号集合接口
        /// </summary>
        private ILookupSignal m_ilookupSignal;
        /// <summary>
        /// 当前目的信号
        /// </summary>
        private Signal m_CurDesSignal;
        /// <summary>
        /// 是否联动
        /// </summary>
        private bool m_IsConsiderLink;
        /// <summary>
        /// 得到和设置当前目的信号
        /// </summary>
        private Signal CurDesSignal
        {
            get { return m_CurDesSignal; }
            set
            {
                // The old signal is unsubscribed before the switch, so a signal that is no longer
                // current stops recoloring the color block.
                if (m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
                m_CurDesSignal = value;
                if (m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public DistortionWindow()
        {
            //
            // support WindowsXP and Windows7
            //
            Global.WindowXPAdapter_Mini(this);
            InitializeComponent();
            // The handler starts a drag only when the press lands in the top 20-pixel strip.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            mathLeftView.txtBlockUnit.Visibility = Visibility.Collapsed;
            this.Closed += new EventHandler(DistortionWindow_Closed);
        }
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            this.Closed -= new EventHandler(DistortionWindow_Closed);
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            // This uses the field directly, so the reference stays set while its handler is
            // removed.
            if (m_CurDesSignal != null)
            {
                m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
            DelEvent();
        }
        /// <summary>
        /// OnInitialized
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }
        /// <summary>
        /// 初始化通道组数据
        /// </summary>
        /// <param name="_DistortionGroup">目的通道组</param>
        /// <param name="_ilookupSignal">得到信号集合接口</param>
        /// <param name="iProject">项目接口</param>
        /// <param name="isConsiderLink">是否联动</param>
        public void Init(Group _DistortionGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // Handlers are removed before anything else, so calling Init again does not attach
            // them twice; removing a handler that was never attached has no effect.
            DelEvent();
            m_IsConsiderLink = isConsiderLink;
            m_ilookupSignal = _ilookupSignal;
            // Init requires a DistortionGroup: for any other Group the cast gives null and the
            // Clone call on the next line throws.
            m_DistortionGroup = _DistortionGroup as DistortionGroup;
            // The snapshot is taken before any edit in this window, and IsNeedSet later compares
            // the live parameters against it.
            m_CloneParam = m_DistortionGroup.m_Param.Clone();
            InitSignal();
            InitLoad();
            // ShowOutPut runs after InitSignal because it reads the list's current selection.
            ShowOutPut();
            AddEvent();
        }
        /// <summary>
        /// 初始化设置源信号列表代理函数
        /// </summary>
        private void InitSignal()
        {
            SignalValidation signalValidation = new SignalValidation(m_DistortionGroup);//新建实例对象
            // The validator gets a delegate back into this window, so it can ask for the current
            // destination signal whenever it needs it.
            signalValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);//实例对象数据（函数）赋值
            mathLeftView.InitSignals(m_DistortionGroup, m_ilookupSignal, signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
        }
        /// <summary>
        /// 配置参数初始化
        /// </summary>
        private void InitLoad()
        {
            //获取算法计算方式
            int calType = m_DistortionGroup.GetCalType();
            // A value of 0 checks rbKuaiSu and 1 checks rbJingQue; any other value leaves both
            // radio buttons unchanged.
            switch (calType)
            {
                case 0:
                    rbKuaiSu.IsChecked = true;
                    break;
                case 1:
                    rbJingQue.IsChecked = true;
                    break;
            }
        }
        /// <summary>
        /// DelEvent
        /// </summary>
        private void DelEvent()
        {
            mathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked);
            mathLeftView.SignalClick -= new RoutedEventHandler(mathLeftView_SignalClick);
            // Clicks from the radio buttons bubble up to spCalType, so one handler on the panel
            // serves both buttons.
            spCalType.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(rbCalType_Click));
        }

        private void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
        }
        /// <summary>
        /// AddEvent
        /// </summary>
        private void AddEvent()
        {
            mathLeftView.SignalClick += new RoutedEventHandler(mathLeftView_SignalClick);
            spCalType.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(rbCalType_Click));
            mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);

        }
        /// <summary>
        /// rbCalType_Click
        /// </summary>
        private void rbCalType_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rb = e.OriginalSource as RadioButton;
            // OriginalSource is the element actually clicked; a click from anything else in the
            // panel matches neither branch and changes nothing.
            if (rb == rbKuaiSu)
            {
                // The type is written only when it differs, so clicking rbKuaiSu while the type is
                // already 0 leaves the group untouched.
                if (m_DistortionGroup.GetCalType() != 0)
                {
                    m_DistortionGroup.SetCalType(0);
                }

            }
            else if (rb == rbJingQue)
            {
                if (m_DistortionGroup.GetCalType() != 1)
                {
                    m_DistortionGroup.SetCalType(1);
                }
            }
        }
        /// <summary>
        /// 选中时触发此事件,并解算源信号
        /// </summary>
        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            // The checkbox's Tag carries the signal that the list item represents.
            Signal SourceSignal = (e.OriginalSource as CheckBox).Tag as Signal;
            DistortionAlgorithm algorithm = null;
            if (algorithm == null)
            {
                // The group's factory creates a new algorithm on every check; if it returns some
                // other type, the cast gives null and the check does nothing.
                algorithm = m_DistortionGroup.CreateDHAlgorithm(TypeEnum.Distortion) as DistortionAlgorithm;//创建失真度算法
            }
            if (algorithm != null)
            {
                algorithm.LinkSignal(new Signal[] { SourceSignal });//算法的链接信号集
                // The view is refreshed first, then the group is updated, and the destination
                // group is handled last.
                ShowOutPut();
                m_DistortionGroup.UpdateGroup();
                DesGroupAutoCreateAlg();
            }
        }
        /// <summary>
        /// 取消选中时触发此事件，并解算源信号
        /// </summary>
        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            // The signal is taken from the checkbox Tag in the same way as in Signal_Checked.
            m_DistortionGroup.DelSignal((e.OriginalSource as CheckBox).Tag as Signal);
            ShowOutPut();
            m_DistortionGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 得到当前目的信号
        /// </summary>
        /// <returns>返回当前目的信号</returns>
        private Signal GetDesSignal()
        {
            DHAlgorithm algorithm = null;
            // The property is cleared first, so when no algorithm matches the selection the old
            // subscription is dropped and null is returned.
            CurDesSignal = null;
            Signal SourceSignal = mathLeftView.GetListBoxCurrentSelectSignal();
            algorithm = m_DistortionGroup.FindAlgBaseSourceSignal(SourceSignal);
            if (algorithm != null)
            {
                if (algorithm.DesSignals != null && algorithm.DesSignals.Count > 0)
                {
                    // Only the first destination signal is used; any further destinations are
                    // ignored here.
                    CurDesSignal = algorithm.DesSignals[0];
                }
            }
            return CurDesSignal;
        }
        /// <summary>
        /// 显示设置项到界面上
        /// </summary>
        private void ShowOutPut()
        {
            // The return value is discarded, because the call only serves to update CurDesSignal
            // and its change subscription.
            this.GetDesSignal();
            mathLeftView.Refresh();
        }
        /// <summary>
        /// 根据其它路线改变其信号信息时触发此函数，功能更改颜色块的颜色
        /// </summary>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // The brush follows the color of the signal that raised the event, not a value stored
            // in this window.
            mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }
        /// <summary>
        /// 窗体拖动
        /// </summary>
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The strip spans the window width and is 20 pixels high, so a press at y = 25 does
            // not start a drag.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }
        /// <summary>
        /// 确定按钮
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Closing also raises Closed, which calls DelEvent again; that second removal has no
            // effect.
            DelEvent();
            this.Close();
        }
        /// <summary>
        /// DistortionWindow_Closed
        /// </summary>
        private void DistortionWindow_Closed(object sender, EventArgs e)
        {
            DelEvent();
        }

        #region IMath 成员

        /// <summary>
        /// 自动创建目的通道
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Destination algorithms are created only when linkage was requested at Init.
            if (m_IsConsiderLink)
            {
                if (m_DistortionGroup != null)
                {
                    m_DistortionGroup.DesGroupAutoCreateAlg();
                }
            }
        }
        /// <summary>
        /// 是否需要设置并更新
        /// </summary>
        public bool IsNeedSet()
        {
            // Without a snapshot, that is before Init has run, there is nothing to compare, so no
            // update is reported.
            if (m_CloneParam == null)
            {
                return false;
            }
            if (m_DistortionGroup == null)
            {
                return false;
            }
            else
            {
                // The method reports true only when the live parameters differ from the snapshot
                // taken at Init.
                if (m_CloneParam.IsSameParam(m_DistortionGroup.m_Param))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// 设置信号(代理设置界面选中的信号，设置算法)
        /// </summary>
        /// <param name="sourceSignal">设置的源信号</param>
        public void SetInputSignal(Signal sourceSignal)
        {
            // The left view handles selecting the signal in its list.
            mathLeftView.SetInputSignal(sourceSignal);
        }
        /// <summary>
        /// 设置通道组参数
        /// </summary>
        public void SetGroupParam()
        {
            // A clone of the live parameters is stored in the type-level field, so later edits in
            // this window go to the group's own object rather than to that stored object.
            DistortionGroup.m_StaticParam = m_DistortionGroup.m_Param.Clone();//克隆配置参数，便于下次调用配置参数
        }
        #endregion
    }
}
