/*
 * Hosts a draggable window for editing a sweep-frequency group. The user picks one reference
 * signal from a radio list and any number of target signals from a check list, and each check or
 * uncheck adds or removes a sweep-frequency algorithm on the group. Init must run before use: it
 * takes a parameter snapshot, fills both lists and wires the handlers. Every change funnels
 * through ShowOutPut, which uses GetDesSignal to pick the output signal at SignalIndex from those
 * derived from the list's selected signal, and shows it in the preview. The previous and next
 * buttons move SignalIndex, and Dispose unhooks the handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PreviewControl;
using ObdeVio;
using System.Windows.Forms;
using FenbeVel;

namespace Algorithm
{
    /// <summary>
    /// SweepFreqWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SweepFreqWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// 源或目标信号下标
        /// </summary>
        private int SignalIndex = 0;

        /// <summary>
        /// 扫描频率组件
        /// </summary>
        private SweepFreqGroup m_SweepFreqGroup;
        /// <summary>
        /// Clone of the group's parameters taken in Init; IsNeedSet compares it with the live
        /// parameters to tell whether anything was edited.
        /// </summary>
        private SweepFreqParam m_CloneParam;
        /// <summary>
        /// 信号实时跟新接口
        /// </summary>
        private ILookupSignal m_ilookupSignal;

        /// <summary>
        /// Output signals of the currently selected list signal, rebuilt by each GetDesSignal call;
        /// SignalIndex indexes into it and showperback reads its count.
        /// </summary>
        private List<Signal> lsDes;//目标信号列表
        /// <summary>
        /// Set from the group in InitializeSignal and by each reference radio check; target checks
        /// are refused while it is null.
        /// </summary>
        private Signal m_RefSignal; //参考信号
        private Signal m_CurSignal;  //当前信号
        /// <summary>
        /// Passed to the list view and, when true, makes every selection change also call the
        /// group's DesGroupAutoCreateAlg.
        /// </summary>
        private bool m_IsConsiderLink;

        /// <summary>
        /// The setter moves the EventBaseChanged subscription from the old signal to the new one,
        /// so the color block only follows the signal on display; assigning null just unsubscribes.
        /// </summary>
        private Signal CurSignal  //当前信号
        {
            get { return m_CurSignal; }
            set
            {
                if (m_CurSignal != null)
                {
                    m_CurSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
                m_CurSignal = value;
                if (m_CurSignal != null)
                {
                    m_CurSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
            }
        }
        /// <summary>
        /// Wires the title-strip drag and the previous/next buttons once per window; the list
        /// view's selection events are wired later by Init through AddEvent.
        /// </summary>
        public SweepFreqWindow()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(SweepFreqWindow_MouseLeftButtonDown);
            mathLeftView.btnback.Click += new RoutedEventHandler(btnback_Click);
            mathLeftView.btnpre.Click += new RoutedEventHandler(btnpre_Click);
            mathLeftView.InputCheckList2.Visibility = Visibility.Visible;
            mathLeftView.txtBlockUnit.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 初始化类
        /// </summary>
        /// <param name="_SweepFreqGroup">扫描频率Group</param>
        /// <param name="_ilookupSignal">定位信号源</param>
        /// <param name="iProject">目标信号类型标识符</param>
        public void Init(Group _SweepFreqGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // Removing the handlers first keeps a repeated Init from subscribing them twice, and
            // keeps the SelectedItem assignment below from reaching SetAnalysisCount.
            DelEvent();
            this.m_SweepFreqGroup = _SweepFreqGroup as SweepFreqGroup;
            // The snapshot for IsNeedSet is taken before any edit in this window reaches the
            // group.
            m_CloneParam = m_SweepFreqGroup.m_algParam.Clone();
            this.m_IsConsiderLink = isConsiderLink;
            this.m_ilookupSignal = _ilookupSignal;
            comAnalysisCount.SelectedItem = this.m_SweepFreqGroup.m_algParam.m_AnalysisBlockSize;
            dhPreview.SetGroup(_SweepFreqGroup);
            InitializeSignal();
            // Handlers go on only after the lists are filled and the combo box is set, and
            // ShowOutPut then draws the first output.
            AddEvent();
            ShowOutPut();
        }

        #region 释放
        public void Dispose()
        {
            // Releases the preview and the list view, then removes the signal subscription and the
            // handlers added in the constructor and in AddEvent.
            dhPreview.Dispose();
            mathLeftView.Dispose();
            if (CurSignal != null)
            {
                // Removal works with a freshly built delegate because delegates made from the same
                // target and method compare equal.
                CurSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }

            DelEvent();

            MouseLeftButtonDown -= new MouseButtonEventHandler(SweepFreqWindow_MouseLeftButtonDown);
        }
        #endregion
        #region 辅助函数

        /// <summary>
        /// 是否为当前参考信号
        /// </summary>
        /// <param name="signal"></param>
        private bool IsExistRefSignal(Signal signal) //是否存在参考信号
        {
            Signal SrcSignal;
            if (m_SweepFreqGroup == null)
            {
                return false;
            }
            SrcSignal = m_SweepFreqGroup.GetRefSourceSignal();
            if (SrcSignal == null)
            {
                return false;
            }
            // Matches by serial number, not by reference, so only the group's current reference
            // source counts as present.
            if (SrcSignal.GetSerialNumber() != signal.GetSerialNumber()) return false;
            return true;
        }

        /// <summary>
        /// //是否存在源信号（源信号是外面的）
        /// </summary>
        /// <param name="signal"></param>
        private bool IsExistSourceSignal(Signal signal)
        {
            // Returns false before Init has set the group; otherwise the group decides.
            if (m_SweepFreqGroup == null)
            {
                return false;
            }
            return m_SweepFreqGroup.IsExistSourceSignalEx(signal);
        }

        #endregion

        /// <summary>
        /// 初始化信号配置信息
        /// </summary>
        private void InitializeSignal()
        {
            m_RefSignal = m_SweepFreqGroup.GetRefSourceSignal();
            // Two validators feed the two lists: the check-box list of targets uses
            // IsExistSourceSignal, the radio list of references uses IsExistRefSignal, and both
            // resolve output signals through GetDesSignal.
            SignalValidation isExistSourceValidation = new SignalValidation(m_SweepFreqGroup);
            isExistSourceValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);
            isExistSourceValidation.IsSignalExist = new IsExistSourceSignalHandler(IsExistSourceSignal);
            SignalValidation isExistRefValidation = new SignalValidation(m_SweepFreqGroup);
            isExistRefValidation.IsSignalExist = new IsExistSourceSignalHandler(IsExistRefSignal);
            isExistRefValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);

            mathLeftView.InitSignals(m_SweepFreqGroup, m_ilookupSignal, isExistSourceValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            mathLeftView.InitSignals(m_SweepFreqGroup, m_ilookupSignal, isExistRefValidation, m_IsConsiderLink, ItemTypeEnum.RadioButton, false);
        }

        /// <summary>
        /// 参考信号选择事件
        /// </summary>
        private void Signal_Checked1(object sender, RoutedEventArgs e)
        {
            // The radio button's Tag carries its Signal. The group and m_RefSignal are both
            // switched to it before the output is redrawn and the group refreshed.
            Signal signal = (e.Source as System.Windows.Controls.RadioButton).Tag as Signal;
            m_SweepFreqGroup.ChangeRefSignal(signal);
            m_RefSignal = signal;
            ShowOutPut();
            m_SweepFreqGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 参考信号不选择事件
        /// </summary>
        private void Signal_UnChecked1(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 目标信号选择事件
        /// </summary>
        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            Signal desSignal;
            desSignal = (e.Source as System.Windows.Controls.CheckBox).Tag as Signal;
            // A target needs a reference to pair with, so without one a message is shown and the
            // box is unchecked again.
            if (m_RefSignal == null)
            {
                WpfUtil.WinMsgBox(251, DHMsgBoxIcon.Information);
                (e.Source as System.Windows.Controls.CheckBox).IsChecked = false;
                return;
            }
            // Creates an algorithm that pairs the current reference with this target.
            m_SweepFreqGroup.AddSweepFreqAlgorithm(m_RefSignal, desSignal);
            ShowOutPut();
            m_SweepFreqGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 目标信号不选择事件
        /// </summary>
        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            Signal desSignal;
            desSignal = (e.Source as System.Windows.Controls.CheckBox).Tag as Signal;
            // Looks up the algorithm by its target signal and removes it from the group.
            SweepFreqAlgorithm algorithm = m_SweepFreqGroup.FindSweepFreqAlg(desSignal);
            m_SweepFreqGroup.DelAlg(algorithm);
            ShowOutPut();
            m_SweepFreqGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 点击显示图片事件
        /// </summary>
        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
        }
        /// <summary>
        /// 获取目标信号
        /// </summary>
        /// <returns></returns>
        private Signal GetDesSignal()
        {
            // Clearing first unsubscribes the old signal and leaves CurSignal null on any early
            // return below.
            CurSignal = null;
            // SignalIndex is clamped into 0..Count-1. For example, with 3 outputs an index of 5
            // becomes 2, and an index of -1 (after btnpre) becomes 0.
            if (SignalIndex < 0)
            {
                SignalIndex = 0;
            }
            Signal signal = mathLeftView.GetListBoxCurrentSelectSignal();
            lsDes = m_SweepFreqGroup.GetDesSignalBySource2(signal);
            if (lsDes == null)
            {
                return null;
            }
            if (lsDes.Count == 0)
            {
                return null;
            }
            if (SignalIndex >= lsDes.Count)
            {
                SignalIndex = lsDes.Count - 1;
            }
            // A single output always resets the index to 0, so if the list later grows, paging
            // starts from its first entry.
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
        /// 右侧输出
        /// </summary>
        private void ShowOutPut()
        {
            string title = "";
            int type = 0;
            // The navigation grid is hidden up front; showperback shows it again only when there
            // are several outputs.
            mathLeftView.m_perbackgrid.Visibility = Visibility.Hidden;
            GetDesSignal();
            // The preview receives CurSignal even when it is null, which happens when the selected
            // signal has no outputs.
            dhPreview.SetSignal(CurSignal);
            mathLeftView.Refresh();
            showperback();
            // With no output the title is cleared and the type lookup below is skipped.
            if (CurSignal == null)
            {
                mathLeftView.m_signaltitle.Text = "";
                return;
            }
            // Only signal types 151 to 155 get a localized title; any other type leaves the title
            // empty.
            type = CurSignal.GetSignalType();
            switch (type)
            {
                case 151:
                    {
                        title = ObdeVio.MultiLanguage.GetText(36702);
                        break;
                    }
                case 152:
                    {
                        title = ObdeVio.MultiLanguage.GetText(36703);
                        break;
                    }
                case 153:
                    {
                        title = ObdeVio.MultiLanguage.GetText(36704);
                        break;
                    }
                case 154:
                    {
                        title = ObdeVio.MultiLanguage.GetText(36705);
                        break;
                    }
                case 155:
                    {
                        title = ObdeVio.MultiLanguage.GetText(36706);
                        break;
                    }
                default:
                    break;
            }
            mathLeftView.m_signaltitle.Text = title;
        }

        /// <summary>
        /// 信号类型发生改变
        /// </summary>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Repaints the color block from the color of the signal that raised the change.
            mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }
        /// <summary>
        /// 是否显示返回
        /// </summary>
        private void showperback()
        {
            // The buttons are disabled at the ends of the list. For example, with 3 outputs, index
            // 0 disables previous and index 2 disables next.
            if (lsDes != null && lsDes.Count > 1)
            {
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
            else
            {
                mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 上一个信号
        /// </summary>
        private void btnpre_Click(object sender, RoutedEventArgs e)
        {
            // There is no bounds check here: GetDesSignal clamps the index during ShowOutPut, and
            // showperback disables this button at the first entry.
            SignalIndex--;
            ShowOutPut();
        }

        /// <summary>
        /// 下一个信号
        /// </summary>
        private void btnback_Click(object sender, RoutedEventArgs e)
        {
            // The upper bound is handled the same way: GetDesSignal clamps to the last entry, and
            // showperback disables this button there.
            SignalIndex++;
            ShowOutPut();
        }

        #region Event
        /// <summary>
        /// 增加事件
        /// </summary>
        private void AddEvent()
        {
            comAnalysisCount.SelectionChanged += new SelectionChangedEventHandler(comAnalysisCount_SelectionChanged);
            mathLeftViewAddEvent();
        }

        private void comAnalysisCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null guard covers selection changes that leave nothing selected; otherwise the
            // chosen block size goes to the group and the output is redrawn.
            if (comAnalysisCount.SelectedItem != null)
            {
                this.m_SweepFreqGroup.SetAnalysisCount((int)comAnalysisCount.SelectedItem);
                ShowOutPut();
            }
        }

        private void comAnalysisCount_DropDownClosed(object sender, EventArgs e)
        {
            // Applies the chosen block size the same way as the SelectionChanged handler, but
            // reads SelectedValue.
            m_SweepFreqGroup.SetAnalysisCount((int)comAnalysisCount.SelectedValue);
            ShowOutPut();
        }
        /// <summary>
        /// 删除事件
        /// </summary>
        private void DelEvent()
        {
            // Mirrors AddEvent. Removing a handler that is not attached has no effect, so Init can
            // call this before the first AddEvent.
            comAnalysisCount.SelectionChanged -= new SelectionChangedEventHandler(comAnalysisCount_SelectionChanged);
            mathLeftViewDelEvent();
        }
        /// <summary>
        /// 添加事件mathleftview
        /// </summary>
        private void mathLeftViewAddEvent()
        {
            // Target check-box events and reference radio events come from the same list view,
            // each routed to its own pair of handlers.
            this.mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);  //目标
            this.mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
            this.mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
            this.mathLeftView.RefSignalChecked += new RoutedEventHandler(Signal_Checked1);
            this.mathLeftView.RefSignalUnchecked += new RoutedEventHandler(Signal_UnChecked1);

        }
        /// <summary>
        /// 取消事件mathleftview
        /// </summary>
        private void mathLeftViewDelEvent()
        {
            this.mathLeftView.RefSignalChecked -= new RoutedEventHandler(Signal_Checked1);
            this.mathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
            this.mathLeftView.SignalClick -= new RoutedEventHandler(ListBoxItem_Click);
            this.mathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked); ;
            this.mathLeftView.RefSignalUnchecked -= new RoutedEventHandler(Signal_UnChecked1);

        }
        private void SweepFreqWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses inside a 20-pixel strip across the top of the window start a drag.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
        /// <summary>
        /// 分组自动创建算法
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Group-wide auto creation runs only when Init was given isConsiderLink as true and a
            // group is set.
            if (this.m_IsConsiderLink)
            {
                if (m_SweepFreqGroup != null)
                {
                    m_SweepFreqGroup.DesGroupAutoCreateAlg();
                }
            }
        }
        #region IAlgorithm 成员

        /// <summary>
        /// 设置输入信号
        /// </summary>
        /// <param name="sourceSignal"></param>
        public void SetInputSignal(Signal sourceSignal)
        {
        }

        /// <summary>
        /// 设置组参数
        /// </summary>
        public void SetGroupParam()
        {
            // Stores the Clone of the group's current parameters in the static
            // SweepFreqGroup.m_StaticParam.
            SweepFreqGroup.m_StaticParam = m_SweepFreqGroup.m_algParam.Clone();
        }

        /// <summary>
        /// 是否要修改组参数
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            // Returns false until Init has run. Otherwise it returns true when IsSameParam judges
            // the live parameters different from the snapshot taken in Init.
            if (m_SweepFreqGroup == null)
            {
                return false;
            }
            if (m_CloneParam == null)
            {
                return false;
            }
            return !m_CloneParam.IsSameParam(m_SweepFreqGroup.m_algParam);
        }
        #endregion
    }
}
