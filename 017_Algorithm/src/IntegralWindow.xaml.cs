/*
 * A WPF window that edits the parameters of an integral algorithm group and shows a filter
 * response for the selected signal. Init must run after construction: it takes a parameter
 * snapshot, and InitLoad fills the signal list and controls and then attaches the handlers.
 * Checking or unchecking a signal creates or deletes that signal's algorithm in the group. Each
 * control handler writes its value to the group and redraws through ShowText. ShowOutPut runs
 * GetDesSignal, SetLeftSignal and ShowText in that order, so the redraw uses the current output
 * signal.
 */
using System;
using ObdeVio;
using DHCompute;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using FenbeVel;
using System.Windows.Input;



namespace Algorithm
{
    public partial class IntegralWindow : Window, System.IDisposable, IMath
    {
        /// <summary>
        /// 滤波器
        /// </summary>
        IntegralDiffFilter m_aFilter = new IntegralDiffFilter();
        /// <summary>
        /// 分组
        /// </summary>
        IntegralGroup m_IntegralGroup = null;
        /// <summary>
        /// 副本参数
        /// </summary>
        IntergralAlgParam m_CloneParam = null;
        /// <summary>
        /// IlookUp的接口
        /// </summary>
        private ILookupSignal m_ilookupSignal;
        /// <summary>
        /// 效验规则
        /// </summary>
        RuleValidator Rule;
        /// <summary>
        /// 当前算法
        /// </summary>
        IntegralAlgorithm m_curDhAlg;
        /// <summary>
        /// 串行算法的输出信号
        /// </summary>
        IntegralSignal m_CurDesSignal;
        /// <summary>
        /// 是否考虑连接
        /// </summary>
        bool m_IsConsiderLink;
        /// <summary>
        /// 上一次的下限频率
        /// </summary>
        float oldDownFreq;
        /// <summary>
        /// 上一次的系数
        /// </summary>
        float oldfltCoief;

        /// <summary>
        /// 输出信号的接口
        /// </summary>
        private IntegralSignal CurDesSignal
        {

            get
            {
                return this.m_CurDesSignal;
            }
            // Detaching from the old signal before replacing it means events from an earlier
            // output signal stop changing the color block; both steps allow null.
            set
            {
                if (m_CurDesSignal != null)
                    m_CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
                this.m_CurDesSignal = value;
                if (m_CurDesSignal != null)
                    m_CurDesSignal.EventBaseChanged += EventSignalInfoChangeByOtherPath;
            }
        }
        /// <summary>
        /// 根据积分类型设置标题文字
        /// </summary>
        private void SetupDisplay()
        {
            // Any integral type other than 1 falls to the second text, and the title and setup
            // labels always get the same text.
            if (this.m_IntegralGroup.m_IntergralAlgParam.m_nIntergralType == 1)
            {
                this.tbTitle.Text = ObdeVio.MultiLanguage.GetText(5315);
                this.tblSetup.Text = ObdeVio.MultiLanguage.GetText(5315);
            }
            else
            {
                this.tbTitle.Text = ObdeVio.MultiLanguage.GetText(5316);
                this.tblSetup.Text = ObdeVio.MultiLanguage.GetText(5316);
            }
        }
        public IntegralWindow()
        {
            InitializeComponent();
            this.mathLeftView.gridScale.Visibility = Visibility.Visible;
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.EditChannal_MouseLeftButtonDown);
            // Must run in the constructor, because InitLoad writes Rule.Freq and Rule would still
            // be null without it.
            ValidateBinding();
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Detaching by a new delegate instance works because delegates compare equal when they
            // have the same target and method.
            mathLeftView.Dispose();
            wfhost.Dispose();
            this.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(this.EditChannal_MouseLeftButtonDown);
            if (this.m_CurDesSignal != null)
            {
                m_CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
            }
            DelEvent();
        }
        /// <summary>
        /// 对界面做效验
        /// </summary>
        private void ValidateBinding()
        {
            // Rule holds the validation for the lower-frequency and factor boxes; InitLoad later
            // gives it a frequency taken from a signal's sample rate.
            this.Rule = WpfExtFun.ValidateBinding(nbDownFreq, "LessFreqValue", this.nbFactor, "FileStartNum");
        }
        /// <summary>
        /// 显示谱的方法
        /// </summary>
        private void ShowText()
        {

            // With no output signal, or with smoothing unchecked, the panel gets null and draws no
            // filter.
            if (CurDesSignal != null)
            {
                if (ckBoxSmooth.IsChecked.Value)
                {
                    // The band, rate and cutoff are set before CalCoef, which takes the rank
                    // count; the phase and max/min steps come after it, so the panel receives the
                    // filter only once every step has run. The rate comes from the output signal,
                    // and the cutoff and rank come from the group's live parameters.
                    m_aFilter.SetBand(2);
                    m_aFilter.SetRate(m_CurDesSignal.GetSampleFreq());
                    m_aFilter.SetFreq2(m_IntegralGroup.m_IntergralAlgParam.m_fltDownFreq);
                    m_aFilter.CalCoef(m_IntegralGroup.m_IntergralAlgParam.m_nRankCount);
                    m_aFilter.getUnwrapedPhase();
                    m_aFilter.GetMaxMin();
                    pPanel.SetIntegralDiffFilter(m_aFilter);
                }
                else
                    pPanel.SetIntegralDiffFilter(null);
            }
            else
                pPanel.SetIntegralDiffFilter(null);

        }
        /// <summary>
        /// 更新分组
        /// </summary>
        private void UpdataParent()
        {
            // Returns early if Init never stored an integral group.
            if (m_IntegralGroup == null)
                return;
            m_IntegralGroup.UpdateGroup();
        }

        /// <summary>
        /// 拖动控件
        /// </summary>
        private void EditChannal_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The top 20 pixels across the full width act as a title bar: a press at y = 12 starts
            // a drag, while a press at y = 25 does nothing.
            System.Windows.Rect emptyCanvas = new System.Windows.Rect(0, 0, this.Width, 20);

            if (emptyCanvas.Contains(e.GetPosition(this)))
                this.DragMove();
        }
        /// <summary>
        /// 退出功能
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        public void Init(Group _IntegralGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            this.m_IsConsiderLink = isConsiderLink;

            // If the group is not an IntegralGroup, or the lookup is null, the window closes and
            // none of the controls are loaded.
            m_IntegralGroup = _IntegralGroup as IntegralGroup;

            this.m_ilookupSignal = _ilookupSignal;

            if (m_IntegralGroup == null)
            {
                this.Close();
                return;
            }

            // The clone is taken before any edit, so IsNeedSet later compares against the
            // parameters as they were when the window opened.
            this.m_CloneParam = this.m_IntegralGroup.m_IntergralAlgParam.Clone();

            if (_ilookupSignal != null)
                InitLoad();
            else
                this.Close();
        }
        /// <summary>
        /// 控件初始化方法
        /// </summary>
        private void InitLoad()
        {
            SignalValidation sv;
            // Handlers are detached while the controls are filled, so setting their values does
            // not fire the change handlers and write the same values back to the group. This also
            // prevents double subscription if InitLoad runs again.
            DelEvent();
            sv = new SignalValidation(m_IntegralGroup);
            // The validation object gets a delegate to GetDesSignal, so it can look up the current
            // output signal on demand.
            sv.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);
            mathLeftView.InitSignals(m_IntegralGroup, m_ilookupSignal, sv, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            Signal aSingnal = mathLeftView.GetOneSignal();

            // If the view returns no signal, Rule.Freq keeps its previous value.
            if (aSingnal != null)
                Rule.Freq = aSingnal.GetSampleFreq();

            if (m_IntegralGroup != null)
            {
                ckBoxSmooth.IsChecked = m_IntegralGroup.m_IntergralAlgParam.m_bSmooth;
                nrRankCount.Value = m_IntegralGroup.m_IntergralAlgParam.m_nRankCount;
                nbDownFreq.Value = ObdeVio.ExtFun.ToDouble(m_IntegralGroup.m_IntergralAlgParam.m_fltDownFreq);
                // These stored values are the baselines that the change handlers compare against,
                // so unchanged values are not pushed to the group.
                oldDownFreq = m_IntegralGroup.m_IntergralAlgParam.m_fltDownFreq;

                nbFactor.Value = ObdeVio.ExtFun.ToDouble(m_IntegralGroup.m_IntergralAlgParam.m_fltCoief);

                oldfltCoief = m_IntegralGroup.m_IntergralAlgParam.m_fltCoief;
            }
            SetupDisplay();
            AddEvent();
            // Runs after AddEvent, so the first draw happens with the handlers already attached.
            ShowOutPut();
        }
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            mathLeftView.SignalChecked += new System.Windows.RoutedEventHandler(this.Signal_Checked);
            mathLeftView.SignalUnchecked += new System.Windows.RoutedEventHandler(this.Signal_UnChecked);
            mathLeftView.SignalClick += new System.Windows.RoutedEventHandler(this.ListBoxItem_Click);
            nbFactor.ValueChanged += new System.Windows.RoutedEventHandler(this.FactorChange);
            ckBoxSmooth.Click += new System.Windows.RoutedEventHandler(this.ckBoxSmooth_Click);
            nbDownFreq.ValueChanged += new System.Windows.RoutedEventHandler(this.DownFreqChange);
            nrRankCount.ValueChanged += new System.Windows.RoutedEventHandler(this.RankCount_Changed);
        }
        /// <summary>
        /// 删除事件
        /// </summary>
        private void DelEvent()
        {
            mathLeftView.SignalChecked -= new System.Windows.RoutedEventHandler(this.Signal_Checked);
            mathLeftView.SignalUnchecked -= new System.Windows.RoutedEventHandler(this.Signal_UnChecked);
            mathLeftView.SignalClick -= new System.Windows.RoutedEventHandler(this.ListBoxItem_Click);
            nbFactor.ValueChanged -= new System.Windows.RoutedEventHandler(this.FactorChange);
            ckBoxSmooth.Click -= new System.Windows.RoutedEventHandler(this.ckBoxSmooth_Click);
            nbDownFreq.ValueChanged -= new System.Windows.RoutedEventHandler(this.DownFreqChange);
            nrRankCount.ValueChanged -= new System.Windows.RoutedEventHandler(this.RankCount_Changed);
        }
        /// <summary>
        /// 串行checkbox选中事件
        /// </summary>
        private void Signal_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            Signal aSignal;
            IntegralAlgorithm iIntegralAlgorithm;
            // The checkbox Tag carries the signal that the new algorithm will be linked to.
            aSignal = (e.Source as System.Windows.Controls.CheckBox).Tag as Signal;

            // The group creates one algorithm and links it to this single signal. The group is
            // then updated, and dependent groups may build their own algorithms.
            iIntegralAlgorithm = m_IntegralGroup.CreateDHAlgorithm(1) as IntegralAlgorithm;
            iIntegralAlgorithm.LinkSignal(new Signal[] { aSignal });
            UpdataParent();
            DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 串行checkbox取消选中事件
        /// </summary>
        private void Signal_UnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            Signal aSingnal = (e.Source as System.Windows.Controls.CheckBox).Tag as Signal;
            // This overwrites m_curDhAlg with the unchecked signal's algorithm, so the field no
            // longer refers to the selected output's algorithm until GetDesSignal runs again.
            m_curDhAlg = m_IntegralGroup.FindAlgBaseSourceSignal(aSingnal) as IntegralAlgorithm;
            m_IntegralGroup.DeleteAlgorithm(m_curDhAlg);
            UpdataParent();
            DesGroupAutoCreateAlg();

        }
        /// <summary>
        /// 显示二个面板的图形内容
        /// </summary>
        private void ListBoxItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowOutPut();

        }
        /// <summary>
        /// 根据当前选中的信号来得到其算法的输出信号
        /// </summary>
        /// <returns></returns>
        private Signal GetDesSignal()
        {
            // Both fields are cleared first, and the property setter detaches the old signal's
            // event. The method returns null when the selected signal has no algorithm, when
            // DesSignals is null, or when the list is empty. Otherwise it uses the first output,
            // which is null if that output is not an IntegralSignal.
            Signal aCurSignal = null;
            m_curDhAlg = null;
            CurDesSignal = null;
            aCurSignal = mathLeftView.GetListBoxCurrentSelectSignal();
            m_curDhAlg = m_IntegralGroup.FindAlgBaseSourceSignal(aCurSignal) as IntegralAlgorithm;
            if (m_curDhAlg == null)
                return CurDesSignal;
            if (m_curDhAlg.DesSignals == null)
                return CurDesSignal;
            if (m_curDhAlg.DesSignals.Count > 0)
                CurDesSignal = m_curDhAlg.DesSignals[0] as IntegralSignal;
            return CurDesSignal;

        }
        /// <summary>
        /// 显示内容
        /// </summary>
        private void ShowOutPut()
        {
            // GetDesSignal must come first, because ShowText reads CurDesSignal to get the sample
            // rate.
            GetDesSignal();
            SetLeftSignal();
            ShowText();
        }
        /// <summary>
        /// 显示控件中的列表的图形
        /// </summary>
        private void SetLeftSignal()
        {
            mathLeftView.SetGroup(m_IntegralGroup);
            mathLeftView.Refresh();
            mathLeftView.ChangeSignal();
        }
        /// <summary>
        /// 阶数改变时
        /// </summary>
        private void RankCount_Changed(object sender, System.Windows.RoutedEventArgs e)
        {
            // The new rank changes the filter order used in the next ShowText.
            if (m_IntegralGroup != null)
                m_IntegralGroup.SetRankCount(nrRankCount.Value);
            ShowText();
        }
        /// <summary>
        /// 是否光滑处理
        /// </summary>
        private void ckBoxSmooth_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // After the toggle the group's lower frequency is read back into the box. The handler
            // is detached during that write, so DownFreqChange does not fire and call SetLowFreq
            // again.
            m_IntegralGroup.SetIsSmooth(ckBoxSmooth.IsChecked.Value);
            ShowText();
            nbDownFreq.ValueChanged -= new System.Windows.RoutedEventHandler(this.DownFreqChange);
            nbDownFreq.Value = ObdeVio.ExtFun.ToDouble(m_IntegralGroup.m_IntergralAlgParam.m_fltDownFreq);
            nbDownFreq.ValueChanged += new System.Windows.RoutedEventHandler(this.DownFreqChange);
        }
        /// <summary>
        /// 下限频率改变时
        /// </summary>
        private void DownFreqChange(object sender, System.Windows.RoutedEventArgs e)
        {
            float fltFreq;
            // While the box shows a validation error, the handler exits without pushing a value or
            // redrawing.
            if (System.Windows.Controls.Validation.GetErrors(sender as System.Windows.Controls.TextBox).Count > 0)
                return;
            fltFreq = (float)nbDownFreq.Value;
            // Changes within 0.000001 are ignored: going from 10 to 10.0000005 is not sent to the
            // group, but the redraw below still runs.
            if (Math.Abs(fltFreq - oldDownFreq) > 0.000001)
            {
                if (nbDownFreq.IsValid)
                {
                    m_IntegralGroup.SetLowFreq(fltFreq);
                    oldDownFreq = fltFreq;
                }
            }
            ShowText();
        }
        /// <summary>
        /// 幅值权是否改变
        /// </summary>
        private void FactorChange(object sender, System.Windows.RoutedEventArgs e)
        {
            float fltCoief;
            if (System.Windows.Controls.Validation.GetErrors(sender as System.Windows.Controls.TextBox).Count > 0)
                return;

            // Same pattern as DownFreqChange: skip on a validation error, ignore changes within
            // 0.000001, and update the baseline only after a valid value is sent to the group.
            fltCoief = (float)nbFactor.Value;
            if (Math.Abs(fltCoief - oldfltCoief) > 0.000001)
            {
                if (nbFactor.IsValid)
                {
                    m_IntegralGroup.SetCoief(fltCoief);
                    oldfltCoief = fltCoief;
                }
            }
            ShowText();

        }
        /// <summary>
        /// 信号源改变，更新颜色块
        /// </summary>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // The color block takes the color of the changed signal carried in the event
            // arguments, which is not necessarily the selected one.
            this.mathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }
        /// <summary>
        /// 如果是自动建立算法则向算法组中添加算法
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {

            // Dependent groups build algorithms only when the window was opened with linking
            // considered.
            if (!m_IsConsiderLink)
                return;
            if (m_IntegralGroup != null)
                m_IntegralGroup.DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 顶部选中算法调用
        /// </summary>
        public void SetInputSignal(Signal sourceSignal)
        {
            this.mathLeftView.SetInputSignal(sourceSignal);
        }
        /// <summary>
        /// 外部调用时获得副本参数
        /// </summary>
        public void SetGroupParam()
        {
            // The static parameter holds a clone of the group's current parameters, not the
            // snapshot taken in Init.
            IntegralGroup.m_StaticParam = this.m_IntegralGroup.m_IntergralAlgParam.Clone(); ;
        }
        /// <summary>
        /// 当前参数是否与副本的参数相同
        /// </summary>
        public bool IsNeedSet()
        {
            // Returns false if Init never stored a snapshot or a group. Otherwise it returns true
            // only when the live parameters differ from the snapshot.
            bool bIsChange = false;
            if (m_CloneParam == null)
                return bIsChange;
            if (m_IntegralGroup == null)
                return bIsChange;
            if (!m_CloneParam.IsSameParam(m_IntegralGroup.m_IntergralAlgParam))
                bIsChange = true;

            return bIsChange;
        }
    }
}
