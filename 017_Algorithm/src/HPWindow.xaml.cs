/*
 * Edits the settings of an HP group in a WPF dialog and previews the group's results. Init keeps
 * the group and clones its selection and FFT parameters for later comparison. It then fills the
 * signal lists and the settings controls through InitLoad, and only after that attaches the
 * controls' change handlers, which from then on write straight into m_HPGroup. Checking an input
 * signal pairs it with the current reference signal as a new algorithm, and choosing a radio
 * button changes the reference. Most changes end in ShowOutPut, which looks up the result signals
 * of the selected source, previews one of them and updates the previous/next navigation. Dispose
 * detaches the event handlers and disposes the left view and the preview.
 */
namespace Algorithm
{
    using ObdeVio;
    using FenbeVel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    /// <summary>
    /// HPWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HPWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Position of the previewed signal within lsDes; the navigation buttons move it and
        /// GetDesSignal clamps it back into range.
        /// </summary>
        int SignalIndex = 0;
        /// <summary>
        /// Result signals the group produces for the source signal currently selected in the left
        /// view; replaced on every GetDesSignal call.
        /// </summary>
        List<Signal> lsDes;
        HPGroup m_HPGroup;
        /// <summary>
        /// Copies of the group's selection and FFT parameters taken in Init; IsNeedSet compares the
        /// live parameters against them.
        /// </summary>
        HP_SEL m_CloneSelParam = null;
        FFTAlgParam m_CloneAlgParam = null;
        ILookupSignal m_ilookupsignal;
        /// <summary>
        /// Reference signal that every newly checked input is paired with; while it is null,
        /// checking an input is refused.
        /// </summary>
        Signal m_RefSignal = null;
        bool m_IsConsiderLink = false;
        private Signal m_CurSignal = null;
        /// <summary>
        /// The setter moves the EventBaseChanged subscription from the old signal to the new one,
        /// so only the previewed signal's changes reach EventSignalInfoChangeByOtherPath; assigning
        /// null, as GetDesSignal does first, just detaches.
        /// </summary>
        private Signal CurSignal
        {
            get { return m_CurSignal; }
            set
            {
                if (m_CurSignal != null)
                    m_CurSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;

                m_CurSignal = value;

                if (m_CurSignal != null)
                    m_CurSignal.EventBaseChanged += EventSignalInfoChangeByOtherPath;
            }
        }
        public HPWindow()
        {
            InitializeComponent();
            // The previous and next buttons in the left view step through the result signals; the
            // unit label is hidden and the second check list is shown.
            mathLeftView.btnback.Click += new RoutedEventHandler(btnback_Click);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(HPWindow_MouseLeftButtonDown);//窗体移动事件
            mathLeftView.btnpre.Click += new RoutedEventHandler(btnpre_Click);
            mathLeftView.txtBlockUnit.Visibility = Visibility.Collapsed;
            mathLeftView.InputCheckList2.Visibility = Visibility.Visible;

        }
        public void Init(Group _hpgroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // Removing the left view handlers before adding them again keeps a repeated Init from
            // attaching each handler twice.
            mathLeftViewDelEvent();
            this.m_HPGroup = _hpgroup as HPGroup;
            m_ilookupsignal = _ilookupSignal;
            m_IsConsiderLink = isConsiderLink;
            m_CloneSelParam = m_HPGroup.m_HPSel.Clone();//需要这个存储原始数据，重新加载
            m_CloneAlgParam = m_HPGroup.m_FFTAlgParam.Clone();

            dhPreview.SetGroup(_hpgroup);
            mathLeftViewAddEvent();
            // Fills the window combo with six localized texts from consecutive text ids; its index
            // is cast straight to and from WIN_TYPE, so the order of these entries must match that
            // enumeration.
            m_comwin.Items.Clear();
            int nLineBegin = 5274;
            for (; nLineBegin < 5280; ++nLineBegin)
            {
                m_comwin.Items.Add(ObdeVio.MultiLanguage.GetText(nLineBegin));
            }
            InitLoad();

            // These handlers are attached only after InitLoad has set the controls from the group,
            // so those initial assignments do not fire them and write back into the group.
            m_ckRealType.Checked += new RoutedEventHandler(m_ckRealType_Checked);
            m_ckAvgType.Checked += new RoutedEventHandler(m_ckAvgType_Checked);
            m_comwin.SelectionChanged += new SelectionChangedEventHandler(m_comwin_SelectionChanged);
            m_comline.SelectionChanged += new SelectionChangedEventHandler(m_comline_SelectionChanged);
            nbAveCount.ValueChanged += new RoutedEventHandler(nbAveCount_ValueChanged);
            m_over.SelectionChanged += new SelectionChangedEventHandler(m_over_SelectionChanged);
            m_over.KeyDown += new KeyEventHandler(cmbOverlap_KeyDown);
            m_over.LostFocus += new RoutedEventHandler(cmbOverlap_LostFocus);

            m_over.Text = m_HPGroup.GetOverlap().ToString();
            ShowOutPut();
        }
        void InitLoad()
        {
            // Cached so that Signal_Checked can pair newly checked inputs with it.
            m_RefSignal = m_HPGroup.GetRefSourceSignal();

            // 输入信号特征
            SignalValidation inputSignalValidation = new SignalValidation(m_HPGroup);
            inputSignalValidation.IsSignalExist = IsExistSourceSignal;
            inputSignalValidation.m_GetDesSignal = this.GetDesSignal;

            // 参考信号特征
            SignalValidation refSignalValidation = new SignalValidation(m_HPGroup);
            refSignalValidation.IsSignalExist = IsExistRefSignal;
            refSignalValidation.m_GetDesSignal = this.GetDesSignal;

            mathLeftView.InitSignals(m_HPGroup, m_ilookupsignal, inputSignalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            mathLeftView.InitSignals(m_HPGroup, m_ilookupsignal, refSignalValidation, m_IsConsiderLink, ItemTypeEnum.RadioButton, false);

            // Average mode checks the average box and shows the overlap and count controls; real
            // spectrum mode checks the other box and hides them.
            if (m_HPGroup.CalAverage())
            {
                m_ckRealType.IsChecked = false;
                m_ckAvgType.IsChecked = true;
                IsShowAvg(true);
            }
            else
            {
                m_ckRealType.IsChecked = true;
                m_ckAvgType.IsChecked = false;
                IsShowAvg(false);
            }

            // Analysis lines are shown as block size times 100/256 with integer division, e.g.
            // 1024 becomes 400; m_comline_SelectionChanged applies the inverse.
            int analysisBlockSize = m_HPGroup.GetAnalysisBlockSize();
            m_comline.Text = (analysisBlockSize * 100 / 256).ToString();
            SetFreScreenValue(analysisBlockSize);
            m_comwin.SelectedIndex = (int)m_HPGroup.GetWindowType();

            m_over.Text = m_HPGroup.GetOverlap().ToString();
            nbAveCount.Value = m_HPGroup.GetAverageCount();//求平均平均阶数
            ShowOutPut();
        }
        /// <summary>
        /// 设置窗体标题栏的频率分辨率
        /// </summary>
        private void SetFreScreenValue(int count)
        {
            // Resolution is the sample frequency of a signal from the left view divided by the
            // block size, e.g. 10240 / 1024 = 10; nothing changes when the view returns no signal.
            Signal signal = mathLeftView.GetOneSignal();
            if (signal != null)
            {
                float sampleFreq = signal.GetSampleFreq();
                tbFreScreenValue.Text = string.Format(ObdeVio.MultiLanguage.GetText(5507), ObdeVio.ExtFun.ToString(sampleFreq / count, 3, "f"));
            }
        }

        private bool IsExistRefSignal(Signal signal)
        {
            if (m_HPGroup == null)
                return false;
            // Matching is by serial number, so a different Signal instance with the same serial
            // number still counts as the reference.
            Signal souSignal = m_HPGroup.GetRefSourceSignal();
            if (souSignal != null)
            {
                if (souSignal.GetSerialNumber() == signal.GetSerialNumber())
                {
                    return true;
                }
            }

            return false;
        }
        private bool IsExistSourceSignal(Signal signal)
        {
            if (m_HPGroup == null)
                return false;

            return m_HPGroup.IsExistSourceSignalEx(signal);
        }

        public void Dispose()
        {
            // Undoes the subscriptions made in Init and by the CurSignal setter and disposes the
            // child views; the signal event is detached through the field, not through the setter.
            mathLeftView.Dispose();
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(HPWindow_MouseLeftButtonDown);
            if (m_CurSignal != null)
                m_CurSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;

            dhPreview.Dispose();
            mathLeftViewDelEvent();
            m_ckRealType.Checked -= new RoutedEventHandler(m_ckRealType_Checked);
            m_ckAvgType.Checked -= new RoutedEventHandler(m_ckAvgType_Checked); ;
            m_comwin.SelectionChanged -= new SelectionChangedEventHandler(m_comwin_SelectionChanged);
            m_comline.SelectionChanged -= new SelectionChangedEventHandler(m_comline_SelectionChanged);
            m_over.KeyDown -= new KeyEventHandler(cmbOverlap_KeyDown);
            m_over.LostFocus -= new RoutedEventHandler(cmbOverlap_LostFocus);
            m_over.SelectionChanged -= new SelectionChangedEventHandler(m_over_SelectionChanged);
            nbAveCount.ValueChanged -= new RoutedEventHandler(nbAveCount_ValueChanged);
        }
        /// <summary>
        /// 左键窗体移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HPWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press within the top 20 pixels of the window starts a drag, so clicks on the
            // controls below are unaffected.
            Rect rc = new Rect(0, 0, this.Width, 20);
            if (rc.Contains(e.GetPosition(this)))
            {
                this.DragMove();//窗体移动
            }
        }
        void IsShowAvg(bool isShow)
        {
            if (isShow)
            {
                txtOverLap.Visibility = Visibility.Visible;
                tbAveCount.Visibility = Visibility.Visible;
                nbAveCount.Visibility = Visibility.Visible;
            }
            else
            {
                txtOverLap.Visibility = Visibility.Collapsed;
                tbAveCount.Visibility = Visibility.Collapsed;
                nbAveCount.Visibility = Visibility.Collapsed;
            }
        }
        void btnpre_Click(object sender, RoutedEventArgs e)
        {
            // A step below zero is clamped back to 0 by GetDesSignal during ShowOutPut.
            SignalIndex--;
            ShowOutPut();

        }

        void btnback_Click(object sender, RoutedEventArgs e)
        {
            // A step past the last result is clamped to the last index by GetDesSignal during
            // ShowOutPut.
            ++SignalIndex;
            ShowOutPut();

        }
        void ShowOutPut()
        {
            // Hidden first; showperback then picks collapsed or visible once lsDes is known.
            mathLeftView.m_perbackgrid.Visibility = Visibility.Hidden;
            GetDesSignal();
            dhPreview.SetSignal(CurSignal);
            mathLeftView.Refresh();
            showperback();

            if (CurSignal != null)
            {
                string signalTitle = string.Empty;

                int signalType = CurSignal.GetSignalType();

                // The title text is set only for this signal type; any other type clears it.
                if (signalType == 156)
                {
                    signalTitle = ObdeVio.MultiLanguage.GetText(36802);
                }
                mathLeftView.m_signaltitle.Text = signalTitle;
            }
            else
            {
                mathLeftView.m_signaltitle.Text = "";
            }
        }
        private Signal GetDesSignal()
        {
            // Cleared up front so that every early return yields null and drops the previous
            // signal's event subscription.
            CurSignal = null;
            if (SignalIndex < 0)
                SignalIndex = 0;

            Signal souSignal = mathLeftView.GetListBoxCurrentSelectSignal();
            lsDes = this.m_HPGroup.GetDesSignalBySource2(souSignal);
            if (lsDes == null)
            {
                return CurSignal;
            }
            if (lsDes.Count == 0)
            {
                return CurSignal;
            }

            // With 3 results and index 5 the index becomes 2; with a single result it is always 0.
            if (SignalIndex >= lsDes.Count)
                SignalIndex = lsDes.Count - 1;

            if (lsDes.Count == 1)
                SignalIndex = 0;

            if (lsDes.Count > SignalIndex)
            {
                CurSignal = lsDes[SignalIndex];
            }
            return CurSignal;
        }
        /// <summary>
        /// 信号信息改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {

            // Repaints the left view's color block with the changed signal's color.
            mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());

        }

        void showperback()
        {
            // The navigation grid stays collapsed when there is no result list or only one result;
            // with several, both buttons are enabled first and then the one pointing past an end
            // is disabled, e.g. index 0 of 3 disables only previous.
            if (lsDes == null)
            {
                mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
                return;
            }

            ////有多个结果
            if (lsDes.Count > 1)
            {
                mathLeftView.btnpre.IsEnabled = true;
                mathLeftView.btnback.IsEnabled = true;
            }
            else
            {
                mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
                return;
            }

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

        #region Event

        #region 竖列信号栏事件

        void mathLeftViewAddEvent()
        {
            mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
            mathLeftView.RefSignalChecked += new RoutedEventHandler(Signal_Checked1);
            mathLeftView.RefSignalUnchecked += new RoutedEventHandler(Signal_UnChecked1);
            mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
        }


        void Signal_Checked(object sender, RoutedEventArgs e)
        {
            // The check box's Tag holds the signal it stands for.
            Signal souSignal = (e.Source as CheckBox).Tag as Signal;

            // Without a reference no algorithm can be added, so a warning is shown and the box is
            // unchecked again.
            if (m_RefSignal == null)
            {
                FenbeVel.WpfUtil.WinMsgBox(251, DHMsgBoxIcon.Warning);
                (e.Source as CheckBox).IsChecked = false;
                return;
            }

            // Adds an algorithm pairing the reference with this input, refreshes the preview,
            // updates the group and, when linking is on, lets linked groups create matching
            // algorithms.
            m_HPGroup.AddHPAlgorithm(m_RefSignal, souSignal);
            ShowOutPut();
            m_HPGroup.UpdateGroup();
            DesGroupAutoCreateAlg();

        }

        void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            Signal souSignal = ((e.Source as CheckBox).Tag) as Signal;
            // Removes the algorithm found for this input, then refreshes the same way as a check.
            HPAlgorithm hpAlg = m_HPGroup.FindHPAlg(souSignal);
            m_HPGroup.DelAlg(hpAlg);
            ShowOutPut();
            m_HPGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        void DesGroupAutoCreateAlg()
        {
            // Only acts when the window was opened with isConsiderLink set.
            if (m_IsConsiderLink)
            {
                if (m_HPGroup != null)
                {
                    m_HPGroup.DesGroupAutoCreateAlg();
                }
            }
        }
        #endregion

        #region 内部信号栏事件
        void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            // Selecting another source only needs the preview refreshed; the sender and arguments
            // are unused, so m_comline_SelectionChanged calls it with nulls.
            ShowOutPut();
        }
        void Signal_Checked1(object sender, RoutedEventArgs e)
        {
            Signal refsignal = (e.Source as RadioButton).Tag as Signal;
            // Both the cached field and the group change, so later checked inputs and the group's
            // existing algorithms use the new reference.
            m_RefSignal = refsignal;
            m_HPGroup.ChangeRefSignal(refsignal);
            ShowOutPut();
            m_HPGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        void Signal_UnChecked1(object sender, RoutedEventArgs e)
        {

        }

        void mathLeftViewDelEvent()
        {
            mathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked);
            mathLeftView.RefSignalChecked -= new RoutedEventHandler(Signal_Checked1);
            mathLeftView.RefSignalUnchecked -= new RoutedEventHandler(Signal_UnChecked1);
            mathLeftView.SignalClick -= new RoutedEventHandler(ListBoxItem_Click);
        }
        #endregion

        #region 按钮点击事件
        void Button_Click(object sender, RoutedEventArgs e)
        {
            // Writes the group's signal headers before the window closes.
            m_HPGroup.SetSignalHead();
            this.Close();
        }

        /// <summary>
        /// 实谱
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        void m_ckRealType_Checked(object sender, RoutedEventArgs e)
        {
            // Real spectrum mode turns averaging off and hides the overlap and count controls.
            m_HPGroup.SetCalAverage(false);
            IsShowAvg(false);
            ShowOutPut();
            DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 平均
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_ckAvgType_Checked(object sender, RoutedEventArgs e)
        {
            m_HPGroup.SetCalAverage(true);
            ShowOutPut();
            DesGroupAutoCreateAlg();
            IsShowAvg(true);
        }
        /// <summary>
        /// 窗函数类型改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_comwin_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index maps directly to WIN_TYPE, matching the order the combo was filled in
            // Init.
            m_HPGroup.SetWindowType((WIN_TYPE)m_comwin.SelectedIndex);
        }
        public void SetInputSignal(Signal sourceSignal)
        {

        }
        public void SetGroupParam()
        {
            // Stores copies of the current parameters in static fields of HPGroup, shared by every
            // instance rather than kept on this group.
            HPGroup.m_StaticSelParam = m_HPGroup.m_HPSel.Clone();
            HPGroup.m_StaticAlgParam = m_HPGroup.m_FFTAlgParam.Clone();
        }

        public bool IsNeedSet()
        {
            if (m_HPGroup == null)
                return false;

            // Returns true when either parameter set differs from the copy taken in Init; before
            // Init the copies are null and nothing counts as changed.
            if (m_CloneSelParam != null && !m_CloneSelParam.IsSameParam(m_HPGroup.m_HPSel))
                return true;

            if (m_CloneAlgParam != null && !m_CloneAlgParam.IsSameParam(m_HPGroup.m_FFTAlgParam))
                return true;

            return false;
        }
        #endregion

        /// <summary>
        /// 分析线数改变触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_comline_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int lines;
            // Item content is a line count, converted back to a block size, e.g. 400 * 256 / 100 =
            // 1024; the resolution and preview are then updated from that size.
            int.TryParse(((ContentControl)m_comline.Items[m_comline.SelectedIndex]).Content.ToString(), out lines);
            lines = lines * 256 / 100;
            m_HPGroup.SetAnalysisBlockSize(lines);
            SetFreScreenValue(lines);
            ListBoxItem_Click(null, null);
        }
        /// <summary>
        /// 交叠百分比
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cmbOverlap_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = m_over.Text;
            int value = 0;
            // Only whole numbers 0 to 99 are accepted; empty, non-numeric or out-of-range text
            // such as 150 is replaced with the group's current overlap, and the group is written
            // only when the value actually changes.
            if (!String.IsNullOrEmpty(text) && int.TryParse(text, out value))
            {
                if (value >= 0 && value <= 99)
                {
                    if (m_HPGroup.GetOverlap() != value)
                    {
                        m_HPGroup.SetOverlap(value);
                    }
                }
                else
                {
                    m_over.Text = m_HPGroup.GetOverlap().ToString();
                }
            }
            else
            {
                m_over.Text = m_HPGroup.GetOverlap().ToString();
            }
        }
        /// <summary>
        /// 交叠回车触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cmbOverlap_KeyDown(object sender, KeyEventArgs e)
        {
            // Return applies the typed overlap immediately, with the same checks as losing focus.
            if (e.Key == Key.Return)
            {
                cmbOverlap_LostFocus(sender, e);
            }
        }
        void m_over_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int value = 0;
            ComboBox cmbOverlap = sender as ComboBox;
            if (cmbOverlap != null && cmbOverlap.SelectedIndex != -1)
            {
                // A selected item whose content does not parse leaves value at 0, which is then
                // applied as the overlap; this path has no range check.
                int.TryParse(((ContentControl)cmbOverlap.Items[cmbOverlap.SelectedIndex]).Content.ToString(), out value);
                if (m_HPGroup.GetOverlap() != value)
                {
                    m_HPGroup.SetOverlap(value);
                }
            }
        }
        /// <summary>
        /// 平均次数值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbAveCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            // A value the control flags as invalid is not written to the group.
            if (!Validation.GetHasError(nbAveCount))
            {
                m_HPGroup.SetAverageCount((int)nbAveCount.Value);
            }
        }

        #endregion
    }
}
