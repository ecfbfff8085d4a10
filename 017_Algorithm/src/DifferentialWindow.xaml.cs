/*
 * A dialog for editing a differential group. Init keeps the group and the signal lookup and
 * snapshots the group's parameters, then InitLoad fills the left signal view and the filter
 * controls from those parameters and attaches the change handlers. Checking a signal in the view
 * adds an algorithm linked to it, and unchecking removes it. Control edits go straight into the
 * group's parameters, and ShowText redraws the integral filter curve for the output of the
 * selected signal. IsNeedSet compares the snapshot with the current parameters, and SetGroupParam
 * stores a clone of them in the group's static parameter field.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PreviewControl;
using ObdeVio;
using FenbeVel;

namespace Algorithm
{
    /// <summary>
    /// Interaction logic for DifferentialWindow.xaml
    /// </summary>
    public partial class DifferentialWindow : Window, System.IDisposable,IMath
    {
        /// <summary>
        /// 积分微分
        /// </summary>
        private IntegralDiffFilter m_aFilter;
        /// <summary>
        /// 显示进入窗口的验证规则
        /// </summary>
        private FenbeVel.RuleValidator Rule;
        /// <summary>
        /// 差分组
        /// </summary>
        DifferentialGroup m_DifferentialGroup = null;
        /// <summary>
        /// Parameter snapshot cloned in Init before any handler is attached. IsNeedSet compares it
        /// with the live parameters to detect edits made in this window.
        /// </summary>
        DifferentialAlgParam m_CloneParam = null;
        ILookupSignal m_ilookupSignal;
        /// <summary>
        /// The algorithm whose source is the signal selected in the list. GetDesSignal clears it
        /// and looks it up again on every call.
        /// </summary>
        DifferentialAlgorithm m_curDhAlg;
        
        /// <summary>
        /// 获得当前的差分信号
        /// </summary>
        DifferentialSignal CurDesSignal
        {
            // Moves the EventBaseChanged subscription from the old output signal to the new one,
            // so only the current output repaints the color block. Assigning null only
            // unsubscribes.
            set 
            {
                if (m_CurDesSignal != null)
                    m_CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
                m_CurDesSignal = value;
                if (m_CurDesSignal != null)
                    m_CurDesSignal.EventBaseChanged += EventSignalInfoChangeByOtherPath;
            }
            get
            {
                return m_CurDesSignal;
            }
        }
        DifferentialSignal m_CurDesSignal = null;

        /// <summary>
        /// ValidateBinding must run after InitializeComponent because it uses the nbUpFreq and
        /// nbCoief controls. Rule is read later in InitLoad, so Init has to come after
        /// construction.
        /// </summary>
        public DifferentialWindow()
        {
            m_aFilter = new IntegralDiffFilter();
            this.InitializeComponent();
            mathLeftView.gridScale.Visibility = Visibility.Visible;
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
            ValidateBinding();
        }

        public void Dispose()
        {
            mathLeftView.Dispose();
            wfhost.Dispose();
            // Removing a newly created delegate still detaches the handler, because delegate
            // equality compares the target and the method.
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
            if (CurDesSignal != null)
                CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
            DelEvent();
        }

        private void ValidateBinding()
        {
            Rule = FenbeVel.WpfExtFun.ValidateBinding(this.nbUpFreq, "LessFreqValue", this.nbCoief, "DifferCoief");
        }
        /// <summary>
        /// 无条件初始化参数
        /// </summary>
        /// <param name="_DifferentialGroup"></param>
        /// <param name="_ilookupSignal"></param>
        /// <param name="iProject"></param>
        public void Init(Group _DifferentialGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // The link flag is stored before the early returns. When the lookup is null, the clone
            // has already been taken by the time the window closes.
            m_IsConsiderLink = isConsiderLink;
            this.m_DifferentialGroup = _DifferentialGroup as DifferentialGroup;
            if (this.m_DifferentialGroup == null)
            {
                this.Close();
                return;
            }
            m_CloneParam = m_DifferentialGroup.m_DifferentialAlgParam.Clone();
            this.m_ilookupSignal = _ilookupSignal;
            if (_ilookupSignal == null)
            {
                this.Close();
                return;
            }
            
            InitLoad();
        }
        /// <summary>
        /// 显示差分
        /// </summary>
        void ShowText()
        {
            // A missing output signal or an unticked filter box passes null to the panel, which
            // clears the curve. Otherwise the band, the output's sample rate and the cutoff are
            // set before CalCoef computes coefficients for the rank count, and the phase and
            // extrema are computed before the filter goes to the panel.
            if (CurDesSignal == null || ckFilter.IsChecked != true)
            {
                pPanel.SetIntegralDiffFilter(null);
                return;
            }
            m_aFilter.SetBand(1);
            m_aFilter.SetRate(CurDesSignal.GetSampleFreq());
            m_aFilter.SetFreq1(m_DifferentialGroup.m_DifferentialAlgParam.m_fltUpFreq);
            m_aFilter.CalCoef(m_DifferentialGroup.m_DifferentialAlgParam.m_nRankCount);
            m_aFilter.getUnwrapedPhase();
            m_aFilter.GetMaxMin();
            pPanel.SetIntegralDiffFilter(m_aFilter);
        }

        private void InitLoad()
        {
            // Handlers are detached first, so the control values below are assigned without firing
            // the change handlers. A repeated call also cannot subscribe them twice.
            DelEvent();
            SignalValidation s = new SignalValidation(m_DifferentialGroup);
            // The validator gets GetDesSignal as a callback, so it resolves the current output
            // signal on demand.
            s.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);
            mathLeftView.InitSignals(m_DifferentialGroup,m_ilookupSignal,s, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);

            Signal sourceSignal=this.mathLeftView.GetOneSignal();
            
            if (sourceSignal != null)
            {
                Rule.Freq = sourceSignal.GetSampleFreq();
                oldUpFreq = sourceSignal.GetAnalysisFreq();
            }
            if (m_DifferentialGroup != null)
            {
                // oldUpFreq and oldCoief become the baselines that the change handlers compare
                // against, so loading these values counts as no edit.
                ckFilter.IsChecked = m_DifferentialGroup.m_DifferentialAlgParam.m_bFilter;
                nrRankCount.Value = m_DifferentialGroup.m_DifferentialAlgParam.m_nRankCount;
                nbUpFreq.Value = ExtFun.ToDouble(m_DifferentialGroup.m_DifferentialAlgParam.m_fltUpFreq);
                oldUpFreq = m_DifferentialGroup.m_DifferentialAlgParam.m_fltUpFreq;
                nbCoief.Value = ExtFun.ToDouble(m_DifferentialGroup.m_DifferentialAlgParam.m_fltCoief);
                oldCoief = m_DifferentialGroup.m_DifferentialAlgParam.m_fltCoief;
            }

            // Headings come first, then the handlers are attached, and ShowOutPut draws the first
            // output.
            SetupDisplay();
            AddEvent();
            ShowOutPut();
        }
        /// <summary>
        /// 添加委托
        /// </summary>
        private void AddEvent()
        {
            this.mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
            this.mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
            this.mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
            this.nrRankCount.ValueChanged += new RoutedEventHandler(RankCount_Changed);
            this.nbCoief.ValueChanged += new RoutedEventHandler(nbCoiefValueChanged);
            this.nbUpFreq.ValueChanged += new RoutedEventHandler(nbUPFreqValueChanged);
            this.ckFilter.Click += new RoutedEventHandler(ckFilter_Click);
        }
        
        private void DelEvent()
        {
            this.mathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
            this.mathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked);
            this.mathLeftView.SignalClick -= new RoutedEventHandler(ListBoxItem_Click);
            this.nrRankCount.ValueChanged -= new RoutedEventHandler(RankCount_Changed);
            this.nbCoief.ValueChanged -= new RoutedEventHandler(nbCoiefValueChanged);
            this.nbUpFreq.ValueChanged -= new RoutedEventHandler(nbUPFreqValueChanged);
            this.ckFilter.Click -= new RoutedEventHandler(ckFilter_Click);
        }

        void SetupDisplay()
        {
            // Type 1 selects one text id for both headings, and any other type selects the other
            // id.
            if (m_DifferentialGroup.m_DifferentialAlgParam.m_nDifferentialType==1)
            {
                tbTitle.Text = MultiLanguage.GetText(5317);
                tbDiffSetup.Text = MultiLanguage.GetText(5317);
            }
            else
            {
                tbTitle.Text = MultiLanguage.GetText(5318);
                tbDiffSetup.Text = MultiLanguage.GetText(5318);
            }
        }

        #region 事件处理

        private void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging is only allowed from a strip 20 pixels high across the full window width.
            Rect rect = new Rect(0, 0, this.Width, 20);

            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            // The checkbox Tag carries the Signal. A new algorithm from CreateDHAlgorithm(2) is
            // linked to that single signal. The group is then updated, and dependent algorithms
            // are regenerated when links are considered.
            Signal selectSignal = (e.Source as CheckBox).Tag as Signal;
            DifferentialAlgorithm dhAlg;
            dhAlg = m_DifferentialGroup.CreateDHAlgorithm(2) as DifferentialAlgorithm;
            dhAlg.LinkSignal(new Signal[] { selectSignal });
           
            UpdataParent();
            DesGroupAutoCreateAlg();
        }

        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            Signal selectSignal = (e.Source as CheckBox).Tag as Signal;

            DHAlgorithm dhAlg;
            // The algorithm to delete is found by its source signal, which is the reverse of the
            // link made in Signal_Checked.
            dhAlg = m_DifferentialGroup.FindAlgBaseSourceSignal(selectSignal);
            m_DifferentialGroup.DeleteAlgorithm(dhAlg);
            UpdataParent();
            DesGroupAutoCreateAlg();
        }
        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
        }
        
        private Signal GetDesSignal()
		{
            // Both fields are reset first. A selection with no algorithm, with null outputs or
            // with no outputs therefore yields null, and ShowText clears the curve. Only the first
            // output is used, and it becomes null if it is not a DifferentialSignal.
            m_curDhAlg = null;
            CurDesSignal = null;
            Signal selectSignal = this.mathLeftView.GetListBoxCurrentSelectSignal();
            m_curDhAlg = m_DifferentialGroup.FindAlgBaseSourceSignal(selectSignal) as DifferentialAlgorithm;
			if (m_curDhAlg == null )
				return CurDesSignal;
            if (m_curDhAlg.DesSignals == null)
                return CurDesSignal;

            if (m_curDhAlg.DesSignals.Count >0)
                CurDesSignal = m_curDhAlg.DesSignals[0]as DifferentialSignal;

            return CurDesSignal;
        }

        private void ShowOutPut()
        {
            // GetDesSignal must run before ShowText, because ShowText reads CurDesSignal.
            GetDesSignal();
            SetLeftSignal();
            ShowText();
        }
        void SetLeftSignal()
        {
            mathLeftView.SetGroup(m_DifferentialGroup);
            mathLeftView.Refresh();
            mathLeftView.ChangeSignal();
        }

        private void RankCount_Changed(object sender, RoutedEventArgs e)
        {
            if (m_DifferentialGroup != null)
                m_DifferentialGroup.SetRankCount(this.nrRankCount.Value);
            ShowText();
        }
        /// <summary>
        /// 积分滤波
        /// </summary>
        private void ckFilter_Click(object sender, RoutedEventArgs e)
        {
            m_DifferentialGroup.SetIsFilter(ckFilter.IsChecked.Value);
            ShowText();

            // The up-frequency box is reloaded from the group parameter with its handler detached.
            // This keeps the refresh from going back through nbUPFreqValueChanged and writing into
            // the group again.
            this.nbUpFreq.ValueChanged -= new RoutedEventHandler(nbUPFreqValueChanged);
            nbUpFreq.Value = ExtFun.ToDouble(m_DifferentialGroup.m_DifferentialAlgParam.m_fltUpFreq);
            this.nbUpFreq.ValueChanged += new RoutedEventHandler(nbUPFreqValueChanged);
        }
       
        #region 公共变量

        /// <summary>
        /// The last values written to the group. Edits within 0.000001 of these are not written
        /// again.
        /// </summary>
        float oldUpFreq, oldCoief;
        private void nbUPFreqValueChanged(object sender, RoutedEventArgs e)
        {
            // Nothing happens while the box has validation errors. For example, with oldUpFreq at
            // 50 and an entry of 50.0000005, nothing is stored but the curve is still redrawn.
            if (Validation.GetErrors(sender as TextBox).Count <= 0)
            {
                float currentUpFreq = (float)this.nbUpFreq.Value;
                if (Math.Abs(currentUpFreq - oldUpFreq) > 0.000001)
                {
                    if (this.nbUpFreq.IsValid)
                    {
                        m_DifferentialGroup.SetUpFreq(currentUpFreq);
                        oldUpFreq = currentUpFreq;
                    }

                }
                ShowText();
            }
        }

        private void nbCoiefValueChanged(object sender, RoutedEventArgs e)
        {
           // Unlike the up frequency, the coefficient is not read by ShowText, so a change here is
           // stored without redrawing the curve.
           if( Validation.GetErrors(sender as TextBox).Count <= 0)
           {
               float currentCoief = (float)this.nbCoief.Value;
                if (nbCoief.IsValid)
                {
                    if (Math.Abs(currentCoief - oldCoief) > 0.000001)
                    {
                        m_DifferentialGroup.SetCoief(currentCoief);
                        oldCoief = currentCoief;
                    }
 
                }
           }              
        }

        /// <summary>
        /// 更新父控件
        /// </summary>
        void UpdataParent()
        {
            if (m_DifferentialGroup != null)
                m_DifferentialGroup.UpdateGroup();
        }

        /// <summary>
        /// 当同一个信号的属性被其他路经改变时，处理 信号的属性的改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Repaints the color block with the color of the signal reported as changed.
            mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        private void DesGroupAutoCreateAlg()
        {
            if (m_DifferentialGroup == null)
                return;

            // Dependent algorithms are regenerated only when the window was opened with link
            // handling enabled.
            if (m_IsConsiderLink)
                m_DifferentialGroup.DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 是否考虑组内关联
        /// </summary>
        bool m_IsConsiderLink = false;
        public void SetInputSignal(Signal sourceSignal)
        {
            mathLeftView.SetInputSignal(sourceSignal);
        }
        #endregion
        #region IMath 成员

        public void SetGroupParam()
        {
            // Stores a clone rather than the group's own parameter instance, so the static field
            // does not share that object.
            DifferentialGroup.m_StaticParam = m_DifferentialGroup.m_DifferentialAlgParam.Clone();

        }

        public bool IsNeedSet()
        {
            // Returns false when Init closed the window before taking the snapshot or no group is
            // present. Otherwise it returns true only when IsSameParam reports that the live
            // parameters differ from the snapshot.
            bool result = false;
            if (m_CloneParam == null)
                return false;
            if (this.m_DifferentialGroup == null)
                return false;
            if(!m_CloneParam.IsSameParam(m_DifferentialGroup.m_DifferentialAlgParam))
            {
                result = true;
            }
            return result;
        }
		#endregion

        #endregion

    }
}
