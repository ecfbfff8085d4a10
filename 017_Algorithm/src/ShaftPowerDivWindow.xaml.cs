/*
 * Provides a dialog for editing a shaft power division group: input signals appear as checkboxes,
 * pulse signals fill a combo box, and a preview shows the output derived from the selected input.
 * Init must run after construction. It detaches handlers, stores the lookup and group, fills both
 * lists, configures the preview and shows the current output, and only then attaches handlers.
 * Checking an input pairs it with the chosen pulse signal in a new algorithm, unchecking removes
 * it, and changing the pulse replaces the group's reference. After each change the group is
 * updated and, when links are considered, downstream algorithms are regenerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TalveDor;
using AnalysisInterface;
using FenbeVel;
using FuntionLib;
using Common;
using System.Windows.Documents;
using System.Windows.Input;
using ViewControl;
using FlowDesigner;
using FlowDesigner.Properties;
using System.Windows.Controls.Primitives;
using PreviewControl;

namespace Algorithm
{
    /// <summary>
    /// ShaftPowerDivWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ShaftPowerDivWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Set by an `as` cast in Init, so it stays null until Init runs with a ShaftPowerDivGroup.
        /// </summary>
        ShaftPowerDivGroup m_Group = null;
        public ShaftPowerDivWindow()
        {
            InitializeComponent();
            // Attached here for the window's lifetime and detached in Dispose.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }
        ILookupSignal ilookupSignal;
        /// <summary>
        /// Holds the pulse signal that was selected when the combo box was filled in
        /// InitPulseSignal.
        /// </summary>
        Signal oldRenneliaSignal = null;

        public void Init(Group _Group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // Detaching first means a repeated Init does not attach each handler twice.
            RemoveEvent();
            {
                this.ilookupSignal = ilookupSignal;
                m_Group = _Group as ShaftPowerDivGroup;
                m_IsConsiderLink = isConsiderLink;
                // Controls are filled before AddEvent, so setting SelectedIndex during
                // InitPulseSignal does not run cmbPulse_SelectionChanged.
                InitInputSignal();
                InitPulseSignal();
                InitChat();
                ShowOutPut();
                AddEvent();
            }
        }


        private void InitInputSignal()
        {
            // The validation object receives this window's output lookup and pulse-type check as
            // delegates.
            SignalValidation sv = new SignalValidation(this.m_Group);

            sv.m_GetDesSignal = new GetDesSignal(GetDesSignal);

            sv.IsSiganlValid = new IsValidHandler(IsValidHandler);


            this.mathLeftView.InitSignals(m_Group, ilookupSignal, sv, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            this.mathLeftView.txtUnit.Text = "kW";

            Signal signal;
            // The group's reference signal is shown in the input list as unchecked.
            signal = m_Group.GetRefSignal();
            if (signal != null)
                this.mathLeftView.SetUnCheckSignal(signal);
        }

        /// <summary>
        /// 初始化脉冲信号
        /// </summary>
        private void InitPulseSignal()
        {
            List<int> signalTypelist = new List<int>();
            // Only signals with type code 185 are gathered as pulse candidates.
            signalTypelist.Add(185);
            List<Signal> pluseSignalList = new List<Signal>();
            this.ilookupSignal.FindSignal(signalTypelist, ref pluseSignalList, true, false);
            foreach (var item in pluseSignalList)
            {
                ComboBoxItem comboBoxItem = new ComboBoxItem();
                comboBoxItem.Tag = item;
                comboBoxItem.Content = item.GetName();
                cmbPulse.Items.Add(comboBoxItem);
            }
            if (pluseSignalList != null)
            {
                if (pluseSignalList.Count > 0)
                {
                    Signal refSignal = m_Group.GetRefSignal();
                    int selectIndex = 0;
                    // The first item is selected by default, or the group's reference signal if
                    // there is one. For example, with items [A, B, C] and reference B the index is
                    // 1. A reference missing from the list gives -1, which leaves the combo box
                    // with nothing selected.
                    if (refSignal != null)
                        selectIndex = pluseSignalList.IndexOf(refSignal);
                    cmbPulse.SelectedIndex = selectIndex;
                    oldRenneliaSignal = GetRefPulseSignal();
                }
            }
        }

        private void InitChat()
        {
            ViewControlParam vcp = new ViewControlParam();
            // Limits the preview chart to signals of type 186.
            vcp.SupportSignalType = new int[] { 186 };
            dhPreview.commonPreview.SetChartParam(vcp);

            dhPreview.SetGroup(m_Group);
        }

        /// <summary>
        /// 校验信号 计数器的轴功率值弹出的信号类型
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private bool IsValidHandler(Signal signal)
        {
            // A null signal, or one of any other type, fails the check.
            if (signal != null && signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_SHAFTPOWER)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        bool m_IsConsiderLink;

        Signal curDesSignal = null;
        /// <summary>
        /// The setter moves the EventBaseChanged subscription from the old signal to the new one,
        /// so only the current output drives the colour block. Assigning null only unsubscribes.
        /// </summary>
        private Signal CurDesSignal
        {
            get
            {
                return curDesSignal;
            }
            set
            {
                if (curDesSignal != null)
                    curDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                curDesSignal = value;
                if (curDesSignal != null)
                    curDesSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
        }
        /// <summary>
        /// 获取轴功率算法节点的在线轴功率数值派生
        /// </summary>
        /// <returns></returns>
        private Signal GetDesSignal()
        {
            // Clearing first drops the previous subscription, so null is returned when no
            // algorithm or output is found.
            CurDesSignal = null;
            Signal InputSignal = this.mathLeftView.GetListBoxCurrentSelectSignal();

            // Uses the first derived signal of the algorithm whose source is the highlighted
            // input. A missing algorithm, or a null or empty DesSignals, leaves the result null.
            DHAlgorithm dhAlg = m_Group.FindAlgBaseSourceSignal(InputSignal);
            if (dhAlg != null && dhAlg.DesSignals != null)
            {
                if (dhAlg.DesSignals.Count > 0)
                {
                    CurDesSignal = dhAlg.DesSignals[0];
                }
            }
            return CurDesSignal;
        }

        private void ShowOutPut()
        {
            // The return value is unused because GetDesSignal stores its result in CurDesSignal,
            // which the preview reads.
            GetDesSignal();
            this.mathLeftView.Refresh();
            dhPreview.SetSignal(this.CurDesSignal);
        }

        private void AddEvent()
        {
            AddUIEvent();
            this.AddMathLeftViewEvent();
        }
        private void AddUIEvent()
        {
            cmbPulse.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbPulse_SelectionChanged);
        }
        private void AddMathLeftViewEvent()
        {
            this.mathLeftView.SignalClick += new System.Windows.RoutedEventHandler(this.mathLeftView_SignalClick);
            this.mathLeftView.SignalChecked += new System.Windows.RoutedEventHandler(this.mathLeftView_SignalChecked);
            this.mathLeftView.SignalUnchecked += new System.Windows.RoutedEventHandler(this.mathLeftView_SignalUnchecked);
        }

        private void RemoveEvent()
        {
            RemoveUIEvent();
            this.RemoveMathLeftViewEvent();
        }
        private void RemoveUIEvent()
        {
            cmbPulse.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cmbPulse_SelectionChanged);
        }
        private void RemoveMathLeftViewEvent()
        {
            this.mathLeftView.SignalClick -= new System.Windows.RoutedEventHandler(this.mathLeftView_SignalClick);
            this.mathLeftView.SignalChecked -= new System.Windows.RoutedEventHandler(this.mathLeftView_SignalChecked);
            this.mathLeftView.SignalUnchecked -= new System.Windows.RoutedEventHandler(this.mathLeftView_SignalUnchecked);
        }

        private void cmbPulse_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Signal signal = GetRefPulseSignal();
            // An empty selection is ignored and leaves the group unchanged.
            if (signal != null)
            {
                m_Group.ChangeRefPulseSignal(signal);
                m_Group.UpdateGroup();
                DesGroupAutoCreateAlg();
            }
        }

        /// <summary>
        /// Collapses every pulse item whose signal is checked as an input and re-shows the rest, so
        /// one signal is never offered in both roles. With A checked and items A and B, A is hidden
        /// and B is shown. Items are only collapsed, never removed, so they return once unchecked.
        /// </summary>
        private void cmbPulse_DropDownOpened(object sender, EventArgs e)
        {
            var signals = mathLeftView.GetAllSelectSignal();

            foreach (var item in this.cmbPulse.Items)
            {
                ComboBoxItem comboBoxItem = item as ComboBoxItem;

                if (signals.Contains(comboBoxItem.Tag as Signal))
                {
                    comboBoxItem.Visibility = Visibility.Collapsed;
                    continue;
                }
                comboBoxItem.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns the Tag of the selected ComboBoxItem. It returns null when nothing is selected
        /// or the item is not a ComboBoxItem.
        /// </summary>
        private Signal GetRefPulseSignal()
        {
            Signal signal;
            object tem = cmbPulse.SelectedItem;
            if (tem != null)
            {
                if (tem is ComboBoxItem)
                {
                    ComboBoxItem tempSignal = tem as ComboBoxItem;
                    signal = tempSignal.Tag as Signal;
                }
                else
                {
                    signal = null;
                }
            }
            else
            {
                signal = null;
            }

            return signal;
        }

        private void mathLeftView_SignalChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            Signal inputSignal;
            inputSignal = (e.Source as CheckBox).Tag as Signal;
            Signal oldRefSignal = GetRefPulseSignal();

            // An input cannot be its own pulse reference, so the check is undone and the group is
            // left untouched.
            if (inputSignal == oldRefSignal)
            {
                (e.Source as CheckBox).IsChecked = false;
                return;
            }
            else if (oldRefSignal != null)
            {
                this.m_Group.AddShaftPowerAlgorithm(oldRefSignal, inputSignal);
            }

            m_Group.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        private void mathLeftView_SignalUnchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            Signal inputSignal;
            inputSignal = (e.Source as CheckBox).Tag as Signal;
            // Removes the group's entry for the unchecked input before the group is rebuilt.
            m_Group.DelPulseSignal(inputSignal);

            m_Group.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        private void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {
            // Re-resolves the output for the newly highlighted input and points the preview at it.
            ShowOutPut();
        }

        private void btnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region 移动窗口
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only from the top strip, 20 units high across the full width. A
            // press at y=15 drags the window; a press at y=25 does not.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }
        #endregion

        /// <summary>
        /// 发生任意地方改变引起改变颜色的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Recolours the colour block with the colour of the signal carried by the change
            // event.
            mathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        public void Dispose()
        {
            mathLeftView.Dispose();

            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            // Unsubscribes directly rather than through the setter, leaving the field as it is.
            if (CurDesSignal != null)
                CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            RemoveEvent();
            dhPreview.Dispose();
        }

        private void DesGroupAutoCreateAlg()
        {
            // Regeneration happens only when Init was told to consider links and a group is
            // present.
            if (m_IsConsiderLink == true)
            {
                if (m_Group != null)
                {
                    m_Group.DesGroupAutoCreateAlg();
                }
            }
        }
        /// <summary>
        /// This IMath member does nothing here, and neither does SetGroupParam.
        /// </summary>
        public void SetInputSignal(Signal sourceSignal)
        {
        }

        public void SetGroupParam()
        {

        }

        public bool IsNeedSet()
        {
            // This window always reports that it needs setting.
            return true;
        }
    }
}
