/*
 * Hosts the settings window for a pulse shaft-power group: the user picks a pulse signal in a
 * combo box and checks output signals in a list, and each choice updates the group. Init stores
 * the group, lookup object and link flag, fills the input list, the pulse combo and the chart,
 * shows the output, and only then attaches the UI handlers. Check, uncheck and combo-change
 * handlers edit the group, call UpdateGroup, then run DesGroupAutoCreateAlg. GetDesSignal picks
 * the first destination signal of the algorithm behind the selected list item, and CurDesSignal
 * keeps one colour-change subscription on it, which Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PreviewControl;
using System.Windows.Input;
using FenbeVel;
using ViewControl;

namespace Algorithm
{
    /// <summary>
    /// 计数器轴功率界面
    /// </summary>
    public partial class PulseShaftPowerWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// 显示对象
        /// </summary>
        private PulseShaftPowerGroup m_Group;

        /// <summary>
        /// 查询功能对象
        /// </summary>
        private ILookupSignal ilookupSignal;

        /// <summary>
        /// Holds the pulse signal that the combo shows right after InitPulseSignal, when the list
        /// is not empty.
        /// </summary>
        private Signal oldRenneliaSignal;

        /// <summary>
        /// 当前输出模拟量曲线变量
        /// </summary>
        private Signal curDesSignal;

        /// <summary>
        /// 当前输出模拟量曲线
        /// </summary>
        private Signal CurDesSignal
        {
            get
            {
                return curDesSignal;
            }
            // Moves the EventBaseChanged subscription from the old signal to the new one, so only
            // the current output signal can recolour the colour block; assigning null just
            // detaches.
            set
            {
                if (curDesSignal != null)
                {
                    curDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
                }

                curDesSignal = value;

                if (curDesSignal != null)
                {
                    curDesSignal.EventBaseChanged += EventSignalInfoChangeByOtherPath;
                }
            }
        }

        /// <summary>
        /// 是否加入关联系统
        /// </summary>
        private bool m_IsConsiderLink;

        /// <summary>
        /// 计数器轴功率参数设置窗口
        /// </summary>
        public PulseShaftPowerWindow()
        {
            InitializeComponent();
            // Paired with the removal in Dispose; dragging uses the 20-pixel top band checked in
            // FallWindow_MouseLeftButtonDown.
            MouseLeftButtonDown += FallWindow_MouseLeftButtonDown;
        }

        /// <summary>
        /// init
        /// </summary>
        /// <param name="_Group">group</param>
        /// <param name="ilookupSignal">查询功能对象</param>
        /// <param name="iProject">work space</param>
        /// <param name="isConsiderLink">group关联 true:加入关联</param>
        public void Init(Group _Group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            this.ilookupSignal = ilookupSignal;
            // The later steps of Init dereference m_Group, so the group passed in must be a
            // PulseShaftPowerGroup.
            m_Group = _Group as PulseShaftPowerGroup;

            m_IsConsiderLink = isConsiderLink;

            // Detaching first means a second Init call does not leave handlers attached twice, and
            // the combo selection set during InitPulseSignal runs with no SelectionChanged handler
            // attached.
            RemoveEvent();

            // Order matters: the list must be filled before ShowOutPut reads its selection, and
            // the combo must be filled before GetRefPulseSignal is used.
            InitInputSignal();
            InitPulseSignal();
            InitChat();

            //显示输出图像
            ShowOutPut();

            //为控件添加事件
            AddEvent();
        }

        /// <summary>
        /// 初始化输入信号
        /// </summary>
        private void InitInputSignal()
        {
            SignalValidation m_SignalValidation = new SignalValidation(m_Group);
            // The list control calls back into this window for validation (only ProductionRennelia
            // signals pass) and for the destination signal of a row.
            m_SignalValidation.IsSiganlValid = new IsValidHandler(this.IsValidHandler);
            m_SignalValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);

            mathLeftView.InitSignals(m_Group, ilookupSignal, m_SignalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            mathLeftView.txtUnit.Text = "kW";

            // Skipped when the group has no reference signal yet.
            Signal sourceSignal = m_Group.GetRefSignal();
            if (sourceSignal != null)
                mathLeftView.SetUnCheckSignal(sourceSignal);
        }

        /// <summary>
        /// 初始化脉冲信号
        /// </summary>
        private void InitPulseSignal()
        {
            List<int> allow = new List<int>();
            allow.Add(GroupType.ProductionRennelia);

            List<Signal> pulseSignallist = new List<Signal>();
            // Only ProductionRennelia signals are listed. This matches IsValidHandler, so the combo
            // and the validation accept the same signal type.
            ilookupSignal.FindSignal(allow, ref pulseSignallist, true, false);

            foreach (var signal in pulseSignallist)
            {
                System.Windows.Controls.ComboBoxItem cbi = new System.Windows.Controls.ComboBoxItem();
                cbi.Tag = signal;
                cbi.Content = signal.GetName();
                cmbPulse.Items.Add(cbi);
            }

            // The null check is redundant after the list is created, but an empty result leaves
            // the combo without a selection and oldRenneliaSignal null.
            if (pulseSignallist != null && pulseSignallist.Count > 0)
            {
                Signal pulseSignal = null;
                //默认选择第一个
                pulseSignal = m_Group.GetRefSignal();

                int index = 0;

                // If the reference signal is not in the list, IndexOf gives -1 and the combo ends
                // up with no selected item; with no reference signal, index 0 selects the first
                // entry.
                if (pulseSignal != null)
                    index = pulseSignallist.IndexOf(pulseSignal);

                cmbPulse.SelectedIndex = index;

                oldRenneliaSignal = GetRefPulseSignal();
            }
        }

        /// <summary>
        /// 初始化chart
        /// </summary>
        private void InitChat()
        {
            ViewControlParam param = new ViewControlParam();
            // The preview chart is limited to Analog signals, which matches the kW output shown in
            // the list.
            param.SupportSignalType = new int[] { GroupType.Analog };
            dhPreview.commonPreview.SetChartParam(param);
            dhPreview.SetGroup(m_Group);
        }


        /// <summary>
        /// Valid Hander
        /// </summary>
        /// <param name="signal">signal</param>
        /// <returns>结果</returns>
        private bool IsValidHandler(Signal signal)
        {
            //可用返回true
            if (signal != null && signal.GetSignalType() == GroupType.ProductionRennelia)
            {
                // Signals that are null or of any type other than ProductionRennelia are rejected.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 信号有效性验证代理方法,获取DES模拟量
        /// </summary>
        /// <returns>DesSignal</returns>
        private Signal GetDesSignal()
        {
            // Reset first so the old subscription is dropped and the method returns null when no
            // algorithm or destination exists.
            CurDesSignal = null;
            Signal pulseSignal = mathLeftView.GetListBoxCurrentSelectSignal();
            // Example: if the selected row is signal S and the group has an algorithm sourced from
            // S with destinations [D1, D2], CurDesSignal becomes D1.
            DHAlgorithm outputAlg = m_Group.FindAlgBaseSourceSignal(pulseSignal);
            if (outputAlg != null)
            {
                if (outputAlg.DesSignals != null)
                {
                    if (outputAlg.DesSignals.Count() > 0)
                    {
                        CurDesSignal = outputAlg.DesSignals[0];
                    }
                }
            }

            return CurDesSignal;
        }

        /// <summary>
        /// 显示输出图像
        /// </summary>
        private void ShowOutPut()
        {
            //计算输出信号,把MathLeftView中列表的选中项信号计算出来
            GetDesSignal();

            // GetDesSignal has already set CurDesSignal, so the preview shows the output of the
            // currently selected row, or nothing when it is null.
            mathLeftView.Refresh();
            dhPreview.SetSignal(CurDesSignal);
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            AddUIEvent();
            AddMathLeftViewEvent();
        }

        /// <summary>
        /// 添加控件事件
        /// </summary>
        private void AddUIEvent()
        {
            cmbPulse.SelectionChanged += cmbPulse_SelectionChanged;
        }

        /// <summary>
        /// 添加MathLeft中的事件
        /// </summary>
        private void AddMathLeftViewEvent()
        {
            // These are removed later with fresh delegate instances; that works because delegates
            // that share a target and method compare equal.
            mathLeftView.SignalChecked += new RoutedEventHandler(mathLeftView_SignalChecked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(mathLeftView_SignalUnchecked);
            mathLeftView.SignalClick += new RoutedEventHandler(mathLeftView_SignalClick);
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            RemoveUIEvent();
            RemoveMathLeftViewEvent();
        }

        /// <summary>
        /// 移除UI时间
        /// </summary>
        private void RemoveUIEvent()
        {
            cmbPulse.SelectionChanged -= cmbPulse_SelectionChanged;
        }

        /// <summary>
        /// 移除MathLefttView中的事件
        /// </summary>
        private void RemoveMathLeftViewEvent()
        {
            mathLeftView.SignalChecked -= new RoutedEventHandler(mathLeftView_SignalChecked);
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(mathLeftView_SignalUnchecked);
            mathLeftView.SignalClick -= new RoutedEventHandler(mathLeftView_SignalClick);
        }

        /// <summary>
        /// 脉冲信号选择改变方法
        /// </summary>
        private void cmbPulse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A combo item without a Signal tag, or no selection, ends the handler without
            // touching the group.
            Signal renneliaSignal = GetRefPulseSignal();
            if (renneliaSignal == null)
                return;

            m_Group.ChangeRefPulseSignal(renneliaSignal);

            //去掉旧的脉冲信号的源标志
            m_Group.UpdateGroup();

            // Runs last so linked groups see the updated reference pulse.
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 脉冲下拉框打开时隐藏已选中的输出信号
        /// </summary>
        private void cmbPulse_DropDownOpened(object sender, EventArgs e)
        {
            // Signals already checked as outputs are hidden from the pulse list, which complements
            // the self-mapping check in mathLeftView_SignalChecked.
            System.Collections.Generic.List<Signal> selSgl = mathLeftView.GetAllSelectSignal();

            foreach (System.Windows.Controls.ComboBoxItem item in this.cmbPulse.Items)
            {
                Signal sgl = item.Tag as Signal;
                if (selSgl.Contains(sgl))
                {
                    item.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    item.Visibility = System.Windows.Visibility.Visible;
                }
            }

        }

        /// <summary>
        /// 获得脉冲信号
        /// </summary>
        /// <returns>脉冲信号</returns>
        private Signal GetRefPulseSignal()
        {
            Signal reuslt = null;
            object selectItem = cmbPulse.SelectedItem;
            // Anything other than a ComboBoxItem, including no selection, yields null.
            if (selectItem is ComboBoxItem)
            {
                ComboBoxItem sItem = selectItem as ComboBoxItem;
                if (sItem.Tag == null)
                {
                    return null;
                }
                reuslt = sItem.Tag as Signal;
            }
            return reuslt;
        }

        /// <summary>
        /// 输出曲线选中事件
        /// </summary>
        private void mathLeftView_SignalChecked(object sender, RoutedEventArgs e)
        {
            Signal renneliaSignal = GetRefPulseSignal();
            // The checkbox Tag carries the signal of the row that was checked.
            Signal outSignal = (e.Source as CheckBox).Tag as Signal;
            // A signal cannot be its own pulse source, so the checkbox is reset and the group is
            // left unchanged.
            if (outSignal == renneliaSignal)
            {
                //转速不能映射自身
                (e.Source as CheckBox).IsChecked = false;
                return;
            }

            // With no pulse selected, the check adds no algorithm, but the group is still
            // refreshed and linked groups are still updated.
            if (renneliaSignal != null)
            {
                m_Group.AddShaftPowerAlgorithm(renneliaSignal, outSignal);
            }

            m_Group.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 输出曲线反向选中事件
        /// </summary>
        private void mathLeftView_SignalUnchecked(object sender, RoutedEventArgs e)
        {
            Signal outSignal = (e.Source as CheckBox).Tag as Signal;
            // Unchecking removes the output through DelPulseSignal, then the same refresh and link
            // steps follow as for checking.
            m_Group.DelPulseSignal(outSignal);

            //去掉源标志
            m_Group.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 输出曲线点击事件
        /// </summary>
        private void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {
            // Clicking a row only re-resolves and redraws its output; it does not change the
            // group.
            ShowOutPut();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void btnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 窗口鼠标按下事件
        /// </summary>
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The rectangle starts at (0,0), so a press at (100, 15) starts a drag while one at
            // (100, 25) does not.
            Rect rect = new Rect();
            rect.Width = this.Width;
            rect.Height = 20;
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 颜色修改响应事件
        /// </summary>
        /// <param name="sender">控件实例</param>
        /// <param name="e">参数</param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Runs when the current output signal changes elsewhere; the block takes that signal's
            // new colour.
            mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Releases the child controls and every subscription this window made: the drag
            // handler, the output-signal colour handler and the UI handlers.
            mathLeftView.Dispose();

            this.MouseLeftButtonDown -= FallWindow_MouseLeftButtonDown;

            if (CurDesSignal != null)
            {
                CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
            }

            RemoveEvent();

            dhPreview.Dispose();
        }

        /// <summary>
        ///添加关联group
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Linked groups are touched only when Init was called with isConsiderLink true.
            if (m_Group != null && m_IsConsiderLink)
            {
                m_Group.DesGroupAutoCreateAlg();
            }
        }

        /// <summary>
        /// 设置输入信号
        /// </summary>
        /// <param name="sourceSignal">输入信号</param>
        public void SetInputSignal(Signal sourceSignal)
        {
            //不需要实现
        }

        /// <summary>
        /// 设置相关参数
        /// </summary>
        public void SetGroupParam()
        {
            //不需要实现
        }

        /// <summary>
        /// 判断算法是否需要设置
        /// </summary>
        /// <returns>设置标识，如果不需要设置，返回ture，否则返回false</returns>
        public bool IsNeedSet()
        {
            // This window always reports that the algorithm needs to be set up.
            return true;
        }
    }
}
