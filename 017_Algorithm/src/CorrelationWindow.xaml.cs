/*
 * WPF window that edits a correlation group: one reference signal is picked from radio buttons and
 * any number of source signals from check boxes in mathLeftView. Each checked source asks the
 * group to add a correlation algorithm pairing it with the reference, and unchecking removes that
 * algorithm. After every change ShowOutPut resolves the destination signals for the current list
 * selection and shows one in dhPreview, with previous/next buttons when there are several. Init
 * must run before use: it drops old handlers, snapshots the parameters for IsNeedSet, loads the
 * controls, builds the lists and only then subscribes. Dispose undoes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace Algorithm
{
    /// <summary>
    /// CorrelationWindow.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class CorrelationWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Position within lsDes of the destination signal on show; the pre/back buttons move it,
        /// and GetDesSignal clamps it into 0..Count-1 but does not reset it when the list selection
        /// changes.
        /// </summary>
        private int SignalIndex = 0;

        CorrelationGroup m_CorrelationGroup;

        /// <summary>
        /// Copy of the parameters taken in Init; IsNeedSet compares the live parameters against it.
        /// </summary>
        CorrelationAlgParam m_CloneParam;

        ILookupSignal m_ilookupSignal;
        /////////////////////////////

        List<Signal> lsDes;
        /// <summary>
        ///中间控件绑定路径的信号
        /// </summary>
        private Signal CurSignal
        {
            get { return m_CurSignal; }
            // Moves the EventBaseChanged subscription from the old signal to the new one, so only
            // the signal currently shown can recolor the color block; a signal left subscribed
            // would keep changing it after it is no longer displayed.
            set
            {
                if (m_CurSignal != null)
                    m_CurSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
                m_CurSignal = value;
                if (m_CurSignal != null)
                    m_CurSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
        }

        /// <summary>
        /// Reference signal chosen in the radio list; while it is null Signal_Checked refuses to
        /// add algorithms.
        /// </summary>
        Signal m_RefSignal;

        Signal m_CurSignal;

        /// <summary>
        /// When true, every change is followed by DesGroupAutoCreateAlg on the group.
        /// </summary>
        bool m_IsConsiderLink;
        /////////////////////////////

        public CorrelationWindow()
        {
            InitializeComponent();

            mathLeftView.btnpre.Click += new RoutedEventHandler(btnpre_Click);
            mathLeftView.btnback.Click += new RoutedEventHandler(btnback_Click);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(CorrelationWindow_MouseLeftButtonDown);
            // The second check list is made visible and the unit text hidden for this window.
            mathLeftView.InputCheckList2.Visibility = System.Windows.Visibility.Visible;
            mathLeftView.txtBlockUnit.Visibility = System.Windows.Visibility.Collapsed;

        }

        public void Init(Group _CepstrumGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink
            )
        {
            // Unsubscribing first keeps a repeated Init from attaching each handler twice;
            // removing a handler that is not attached does nothing in .NET.
            DelEvent();

            this.m_CorrelationGroup = _CepstrumGroup as CorrelationGroup;

            // 用于保存状态
            this.m_CloneParam = this.m_CorrelationGroup.m_algParam.Clone();

            this.m_ilookupSignal = _ilookupSignal;

            this.m_IsConsiderLink = isConsiderLink;

            this.dhPreview.SetGroup(_CepstrumGroup);

            //滤波后信号
            ckxx.IsChecked = m_CorrelationGroup.m_algParam.m_ppfltxx;
            // 原始信号
            ckyy.IsChecked = m_CorrelationGroup.m_algParam.m_ppfltyy;

            // Set while the SelectionChanged handler is detached, so loading the saved count does
            // not write it back or recompute output.
            comAnalysisCount.SelectedItem = m_CorrelationGroup.m_algParam.m_AnalysisCount;

            // Runs before AddEvent, so any check events raised while the lists are built reach no
            // handler of this window.
            InitializeSignal();

            AddEvent();

            ShowOutPut();
        }

        public void Dispose()
        {
            // Child views are disposed before this window's own subscriptions are removed.
            mathLeftView.Dispose();

            dhPreview.Dispose();
            this.MouseLeftButtonDown -= CorrelationWindow_MouseLeftButtonDown;

            if (m_CurSignal != null)
                m_CurSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;

            DelEvent();
        }
        //判读是否存在参考信号
        private bool IsExistRefSignal(Signal signal)
        {

            if (m_CorrelationGroup != null)
            {
                // Matching is by serial number, not by object identity, so a different Signal
                // instance with the same serial number still counts as the reference.
                Signal m_signal = m_CorrelationGroup.GetRefSourceSignal();
                if (m_signal == null)
                {
                    return false;
                }
                //存在参考信号，则选中此参考信号
                if (m_signal.GetSerialNumber() == signal.GetSerialNumber())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        ////判读是否存在相关信号同时相关算法
        private bool IsExistSourceSignal(Signal signal)
        {
            if (m_CorrelationGroup == null) return false;


            // Used as the check-box list's validator; returns false when no group is set.
            if (m_CorrelationGroup.IsExistSourceSignalEx(signal))
            {
                return true;
            }

            return false;

        }

        private void InitializeSignal()
        {
            //参考信号列表
            SignalValidation signalValidation1 = new SignalValidation(this.m_CorrelationGroup);
            signalValidation1.IsSignalExist = IsExistRefSignal;
            signalValidation1.m_GetDesSignal = GetDesSignal;

            //原始信号和滤波后信号
            SignalValidation signalValidation = new SignalValidation(this.m_CorrelationGroup);
            signalValidation.IsSignalExist = IsExistSourceSignal;
            signalValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);

            // Read before the lists are built so that, when the group already has a reference,
            // checking sources works without first clicking a radio button.
            m_RefSignal = this.m_CorrelationGroup.GetRefSourceSignal();

            mathLeftView.InitSignals(m_CorrelationGroup,
                this.m_ilookupSignal,
                signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            mathLeftView.InitSignals(m_CorrelationGroup,
                this.m_ilookupSignal,
                signalValidation1, m_IsConsiderLink, ItemTypeEnum.RadioButton, false);

        }
        //参考信号中的点击事件
        private void Signal_Checked1(object sender, RoutedEventArgs e)
        {
            // Order matters: the group's reference changes first, output is recomputed, the group
            // updates, and linked destination groups are regenerated last.
            Signal tmpSignal = (e.Source as RadioButton).Tag as Signal;


            m_RefSignal = tmpSignal;

            m_CorrelationGroup.ChangeRefSignal(tmpSignal);
            ShowOutPut();
            m_CorrelationGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// Nothing to do here; the newly checked radio button's Checked handler replaces the
        /// reference.
        /// </summary>
        private void Signal_UnChecked1(object sender, RoutedEventArgs e)
        {

        }

        //原始信号和滤波后信号中的点击事件
        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            Signal tmpSignal = (e.Source as CheckBox).Tag as Signal;

            // Without a reference there is nothing to correlate against, so an error message is
            // shown and the check box is reverted.
            if (m_RefSignal != null)
            {
                m_CorrelationGroup.AddCorrelationAlgorithm(m_RefSignal, tmpSignal);

                ShowOutPut();
                m_CorrelationGroup.UpdateGroup();
                DesGroupAutoCreateAlg();
            }
            else
            {

                FenbeVel.WpfUtil.WinMsgBox(251, FenbeVel.DHMsgBoxIcon.Error);
                (e.Source as CheckBox).IsChecked = false;
            }
        }

        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            Signal tmpSignal = (e.Source as CheckBox).Tag as Signal;

            // The algorithm is found by its source signal and removed, followed by the same
            // recompute/update/link sequence as a check.
            CorrelationAlgorithm correlationAlg = m_CorrelationGroup.FindCorrelationAlg(tmpSignal);

            m_CorrelationGroup.DelAlg(correlationAlg);
            ShowOutPut();
            m_CorrelationGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }


        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
        }


        /// <summary>
        /// Resolves the destination signal to show. Example: the selected source has 3 destinations
        /// and SignalIndex is 5; the index is clamped to 2 and lsDes[2] is returned. With exactly
        /// one destination the index resets to 0. With none, null is returned and lsDes keeps the
        /// empty or null result.
        /// </summary>
        private Signal GetDesSignal()
        {
            // Clearing CurSignal first detaches the previous signal's color event even when no new
            // signal is found.
            CurSignal = null;
            if (SignalIndex < 0)
            {
                SignalIndex = 0;
            }

            lsDes = m_CorrelationGroup.GetDesSignalBySource2(mathLeftView.GetListBoxCurrentSelectSignal());

            if (lsDes == null || lsDes.Count == 0)
            {
                return CurSignal;
            }
            if (SignalIndex > lsDes.Count - 1)
            {
                SignalIndex = lsDes.Count - 1;
            }
            if (lsDes.Count == 1)
            {
                CurSignal = lsDes[0];
                SignalIndex = 0;
            }
            else if (lsDes.Count > SignalIndex)
            {
                CurSignal = lsDes[SignalIndex];
            }

            return CurSignal;
        }

        /// <summary>
        /// Recomputes everything that depends on the current selection: preview signal, list
        /// refresh, navigation buttons and the title text, which is set only for signal types 20
        /// and 21 and left empty otherwise.
        /// </summary>
        private void ShowOutPut()
        {
            String strTitle = "";
            int tSignalType = 0;

            // Hidden first; showperback then collapses or shows it according to the destination
            // count.
            mathLeftView.m_perbackgrid.Visibility = Visibility.Hidden;
            this.GetDesSignal();
            this.dhPreview.SetSignal(CurSignal);
            mathLeftView.Refresh();
            showperback();

            if (CurSignal != null)
            {
                strTitle = "";
                tSignalType = CurSignal.GetSignalType();
                switch (tSignalType)
                {
                    case 20:
                        strTitle = ObdeVio.MultiLanguage.GetText(5390);
                        break;
                    case 21:
                        strTitle = ObdeVio.MultiLanguage.GetText(5391);
                        break;
                    default:
                        break;
                }
                mathLeftView.m_signaltitle.Text = strTitle;
            }
            else
            {
                mathLeftView.m_signaltitle.Text = "";
            }

        }

        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Reached only for the signal in CurSignal, because the property setter keeps exactly
            // that subscription.
            mathLeftView.ColorBlock.Background =
                FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        /// <summary>
        /// Example: 3 destinations at index 0 disables pre and enables back; at index 2 back is
        /// disabled. With 0 or 1 destinations the grid is collapsed.
        /// </summary>
        private void showperback()
        {
            if (lsDes == null || lsDes.Count <= 1)
            {
                mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
                return;
            }

            mathLeftView.btnpre.IsEnabled = true;
            mathLeftView.btnback.IsEnabled = true;
            if (SignalIndex >= lsDes.Count - 1)
            {
                mathLeftView.btnback.IsEnabled = false;
            }
            if (SignalIndex <= 0)
            {
                mathLeftView.btnpre.IsEnabled = false;
            }
            mathLeftView.m_perbackgrid.Visibility = Visibility.Visible;
        }
        private void btnpre_Click(object sender, RoutedEventArgs e)
        {
            // Buttons are disabled at the ends, and GetDesSignal clamps any out-of-range value on
            // the next ShowOutPut.
            SignalIndex--;
            ShowOutPut();
        }

        private void btnback_Click(object sender, RoutedEventArgs e)
        {
            SignalIndex++;
            ShowOutPut();
        }

        private void AddEvent()
        {

            comAnalysisCount.SelectionChanged += new SelectionChangedEventHandler(comAnalysisCount_SelectionChanged);
            ckyy.Click += new RoutedEventHandler(ckyy_Click);
            ckxx.Click += new RoutedEventHandler(ckxx_Click);

            mathLeftViewAddEvent();

        }

        void comAnalysisCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is cast to int, so the combo box items must be boxed integers.
            if (comAnalysisCount.SelectedItem != null)
            {
                m_CorrelationGroup.SetAnalysisCount((int)comAnalysisCount.SelectedItem);
                ShowOutPut();
            }
        }

        void ckyy_Click(object sender, RoutedEventArgs e)
        {
            if (m_CorrelationGroup != null)
            {
                // Output is recomputed before UpdateGroup, the same order used by the signal
                // handlers.
                m_CorrelationGroup.Setppyy(ckyy.IsChecked.Value);
                ShowOutPut();
                m_CorrelationGroup.UpdateGroup();
            }
        }
        void ckxx_Click(object sender, RoutedEventArgs e)
        {
            if (m_CorrelationGroup != null)
            {
                m_CorrelationGroup.Setppxx(ckxx.IsChecked.Value);
                ShowOutPut();
                m_CorrelationGroup.UpdateGroup();
            }
        }

        void comAnalysisCount_DropDownClosed(object sender, EventArgs e)
        {
            m_CorrelationGroup.SetAnalysisCount((int)comAnalysisCount.SelectedValue);

            ShowOutPut();
        }

        /// <summary>
        /// New delegate instances still remove the earlier ones, because delegate equality compares
        /// target and method.
        /// </summary>
        private void DelEvent()
        {

            comAnalysisCount.SelectionChanged -= new SelectionChangedEventHandler(comAnalysisCount_SelectionChanged);
            mathLeftViewDelEvent();
            ckyy.Click -= new RoutedEventHandler(ckyy_Click);

            ckxx.Click -= new RoutedEventHandler(ckxx_Click);

        }

        private void mathLeftViewAddEvent()
        {
            mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
            mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
            mathLeftView.RefSignalChecked += new RoutedEventHandler(Signal_Checked1);
            mathLeftView.RefSignalUnchecked += new RoutedEventHandler(Signal_UnChecked1);
        }

        private void mathLeftViewDelEvent()
        {
            mathLeftView.SignalClick -= new RoutedEventHandler(ListBoxItem_Click);
            mathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked);
            mathLeftView.RefSignalChecked -= new RoutedEventHandler(Signal_Checked1);
            mathLeftView.RefSignalUnchecked -= new RoutedEventHandler(Signal_UnChecked1);
        }

        private void CorrelationWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press inside the top 20 pixels of the window starts a drag.
            if (new Rect(0, 0, this.Width, 20).Contains(e.GetPosition(this)))
                this.DragMove();
        }



        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DesGroupAutoCreateAlg()
        {
            // Destination groups are regenerated only when linking was requested in Init.
            if (m_IsConsiderLink == true && m_CorrelationGroup != null)
            {
                m_CorrelationGroup.DesGroupAutoCreateAlg();
            }
        }

        public void SetInputSignal(Signal sourceSignal)
        {
        }
        public void SetGroupParam()
        {
            // A clone is stored so later edits in this window do not alter the saved static
            // parameters.
            CorrelationGroup.m_StaticParam = m_CorrelationGroup.m_algParam.Clone();
        }
        /// <summary>
        /// True only when both the snapshot and the group exist and the current parameters differ
        /// from those captured in Init; every other case returns false.
        /// </summary>
        public bool IsNeedSet()
        {
            if (m_CloneParam != null)
            {
                if (m_CorrelationGroup != null)
                {
                    if (!m_CloneParam.IsSameParam(m_CorrelationGroup.m_algParam))
                        return true;
                }
                return false;
            }
            return false;
        }
    }
}
