/*
 * A borderless WPF dialog that edits a frequency-domain differential group. Checking a source
 * signal in the left list (mathLeftView) creates an algorithm in the group linked to that signal,
 * and unchecking it deletes that algorithm; each change updates the group and, when link handling
 * is on, lets destination groups regenerate their algorithms. Init must run first: it clones the
 * group's parameters as a snapshot, then InitLoad fills the controls and wires the events. The
 * cutoff, factor and low-frequency checkbox write straight into the group, and IsNeedSet compares
 * the snapshot with the group's live parameters. The selected signal's first output is tracked so
 * that a color change on it repaints the color block.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FlowDesigner;
using ObdeVio;
using FenbeVel;
using DHCompute;



namespace Algorithm
{
    /// <summary>
    /// FreqDomainDifferentialWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FreqDomainDifferentialWindow : Window,IDisposable,IMath
    {

        /// <summary>
        /// Lookup service handed to the left view when it builds its signal list.
        /// </summary>
        private ILookupSignal m_ilookupSignal;
        /// <summary>
        /// Snapshot cloned in Init and not written afterwards; IsNeedSet uses it only to tell
        /// whether the dialog changed the group.
        /// </summary>
        private FreqDomainDifferentialParam m_FreqDomainDifferentialParam;
        /// <summary>
        /// Algorithm found for the currently selected source signal, or for the signal last
        /// unchecked; GetDesSignal resets it on every call.
        /// </summary>
        private FreqDomainDifferentialAlgorithm m_curDhAlg;


        /// <summary>
        /// Output signal whose EventBaseChanged this window listens to; assign it through
        /// CurDesSignal so the previous subscription is dropped.
        /// </summary>
        private FreqDomainDifferentialSignal m_CurDesSignal;
        private FreqDomainDifferentialSignal CurDesSignal
        {
            get { return m_CurDesSignal; }
            set
            {
                // Unsubscribe from the old signal before replacing it, so a signal that is no
                // longer shown cannot repaint this window's color block.
                if (m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
                }
                m_CurDesSignal = value;
                if (m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged += EventSignalInfoChangeByOtherPath;
                }
            }
        }

        /// <summary>
        /// Group being edited; it stays null when Init receives a group of another type, and the
        /// window then closes.
        /// </summary>
        private FreqDomainDifferentialGroup m_FreqDomainDifferentialGroup = null;

        /// <summary>
        /// Last values sent to the group; the change handlers compare against them to skip calls
        /// when the box reports no real change.
        /// </summary>
        private float oldDownFreq;
        private float oldfltCoief;
      
        public FreqDomainDifferentialWindow()
        {
            WindowHelper.HideIcon(this);
            InitializeComponent();
            mathLeftView.gridScale.Visibility = Visibility.Collapsed;
            this.MouseLeftButtonDown += FallWindow_MouseLeftButtonDown;
        }

        private void SetupDisplay()
        {
            // The title is picked from the group's live parameters, not the snapshot, so it
            // follows whichever differential type the group holds.
            if (m_FreqDomainDifferentialGroup.m_FreqDomainDifferentialParam.m_nDifferentialType == EDifferentialType.FrequencyDifferentialAlgorithm)
            {
                tbTitle.Text = MultiLanguage.GetText(52051);//频域微分

                tblSetup.Text = MultiLanguage.GetText(52051);//频域微分
            }
            else
            {
                tbTitle.Text = MultiLanguage.GetText(52054);//频率倍数

                tblSetup.Text = MultiLanguage.GetText(52054);//频率倍数
            }
        }

        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Fired when the output signal changes from elsewhere; only its color is reflected
            // here.
            mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());

        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="group"></param>
        /// <param name="ilookupSignal"></param>
        /// <param name="iProject"></param>
        public void Init(Group group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            m_IsConsiderLink = isConsiderLink;
            // The as cast yields null for any other group type, which leads to Close below instead
            // of loading.
            m_FreqDomainDifferentialGroup = group as FreqDomainDifferentialGroup;
            m_ilookupSignal = ilookupSignal;
            if (m_FreqDomainDifferentialGroup != null)
            {
                // Clone before InitLoad so the snapshot holds the state as it was when the dialog
                // opened.
                m_FreqDomainDifferentialParam = m_FreqDomainDifferentialGroup.m_FreqDomainDifferentialParam.Clone();
            }
            if ((m_FreqDomainDifferentialGroup != null) && (ilookupSignal != null))
            {
                InitLoad();
            }
            else
            {
                this.Close();
            }
        }

        private bool m_IsConsiderLink;

        /// <summary>
        /// 初始化界面加载
        /// </summary>
        private void InitLoad()
        {
            // Detach first so a repeated InitLoad cannot attach handlers twice; the controls are
            // then filled before AddEvent, so setting their values does not fire the change
            // handlers.
            DelEvent();
            SignalValidation signalValidation = new SignalValidation(m_FreqDomainDifferentialGroup);
            // The validation object calls back into this window to resolve the output signal and
            // to filter which signals are acceptable.
            signalValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);
            signalValidation.IsSiganlValid = new IsValidHandler(this.IsValidHandler);

            mathLeftView.InitSignals(m_FreqDomainDifferentialGroup, m_ilookupSignal, signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox,true);
            mathLeftView.GetOneSignal();

            if (m_FreqDomainDifferentialGroup != null)
            {
                ckLowFreq.IsChecked = m_FreqDomainDifferentialGroup.m_FreqDomainDifferentialParam.m_LowFreqCutoff;
                nbDownFreq.Value = m_FreqDomainDifferentialGroup.m_FreqDomainDifferentialParam.m_fltDownFreq.ToDouble();
                // Seed the last-sent values from the group, so the first edit is compared with
                // what was loaded.
                oldDownFreq = m_FreqDomainDifferentialGroup.m_FreqDomainDifferentialParam.m_fltDownFreq;
                nbFactor.Value = (m_FreqDomainDifferentialGroup.m_FreqDomainDifferentialParam.m_fltCoief).ToDouble();
                oldfltCoief = m_FreqDomainDifferentialGroup.m_FreqDomainDifferentialParam.m_fltCoief;
            }
            SetupDisplay();
            AddEvent();
            ShowOutPut();
        }

        private bool IsValidHandler(Signal signal)
        {
            bool isvalid = false;
            object tempObject;
            // Only signals whose "Type" parameter equals FFT_SEL.REAL_POS are accepted; a signal
            // without that parameter is rejected.
            if (signal.GetParamValue("Type", null, out tempObject))
            {
                if ((int)tempObject == FFT_SEL.REAL_POS)
                {
                    isvalid = true;
                }
            }
            return isvalid;
        }

        /// <summary>
        ///显示输出源
        /// </summary>
        private void ShowOutPut()
        {
            // The output signal is resolved before the left view refreshes.
            GetDesSignal();
            SetLeftSignal();
        }

        private void SetLeftSignal()
        {
            mathLeftView.SetGroup(m_FreqDomainDifferentialGroup);
            mathLeftView.Refresh();
            mathLeftView.ChangeSignal();
        }
        /// <summary>
        /// 获取输出源
        /// </summary>
        /// <returns></returns>
        private Signal GetDesSignal()
        {
            // Both are cleared first, so a selection with no algorithm, or an algorithm with no
            // outputs, returns null; the setter also detaches the previous signal.
            m_curDhAlg = null;
            CurDesSignal = null;
            Signal curSelectSignal = mathLeftView.GetListBoxCurrentSelectSignal();
            m_curDhAlg = m_FreqDomainDifferentialGroup.FindAlgBaseSourceSignal(curSelectSignal) as FreqDomainDifferentialAlgorithm;
            if (m_curDhAlg != null)
            {
                if ((m_curDhAlg.DesSignals != null) && (m_curDhAlg.DesSignals.Count > 0))
                {
                    // Only the first output of the algorithm is used.
                    CurDesSignal = m_curDhAlg.DesSignals[0] as FreqDomainDifferentialSignal; 
                }
            }
            return CurDesSignal;
        }

        public void SetInputSignal(Signal sourceSignal)
        {
            mathLeftView.SetInputSignal(sourceSignal);
        }

        public void SetGroupParam()
        {
            // Copies the group's current parameters into the static field as a clone, so later
            // edits to the group do not change the stored copy.
            FreqDomainDifferentialGroup.m_StaticFreqDomainInteParam = m_FreqDomainDifferentialGroup.m_FreqDomainDifferentialParam.Clone();
        }

        public bool IsNeedSet()
        {
            bool bIsNeedSet = false;
            // False when Init failed to load a group; otherwise true only when the snapshot and
            // the live parameters differ.
            if ((m_FreqDomainDifferentialParam != null) && (m_FreqDomainDifferentialGroup != null))
            {
                if (!m_FreqDomainDifferentialParam.IsSameParam(m_FreqDomainDifferentialGroup.m_FreqDomainDifferentialParam))
                {
                    {
                        bIsNeedSet = true;
                    }
                }
            }
            return bIsNeedSet;
        }
        #region  对象的释放
        public void Dispose()
        {
            // Release the left view and every handler this window attached, including the output
            // signal's subscription.
            mathLeftView.Dispose();
            this.MouseLeftButtonDown -= FallWindow_MouseLeftButtonDown;
            if (m_CurDesSignal != null)
            {
                m_CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
            }
            DelEvent();
        }
        #endregion

        #region 事件 

        private void AddEvent()
        {
            mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
            mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
            nbDownFreq.ValueChanged += new System.Windows.RoutedEventHandler(this.DownFreqChange);
            nbFactor.ValueChanged += new System.Windows.RoutedEventHandler(this.FactorChange);
            ckLowFreq.Click += new RoutedEventHandler(ckLowFreq_Click);
        }

        private void DelEvent()
        {
            mathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked);

            mathLeftView.SignalClick -= new RoutedEventHandler(ListBoxItem_Click);
            nbDownFreq.ValueChanged -= new System.Windows.RoutedEventHandler(this.DownFreqChange);
            nbFactor.ValueChanged -= new System.Windows.RoutedEventHandler(this.FactorChange);

            ckLowFreq.Click -= new RoutedEventHandler(ckLowFreq_Click);
        }

        /// <summary>
        /// 是否进行低频补偿显示审核
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckLowFreq_Click(object sender, RoutedEventArgs e)
        {
            // The group applies the flag and may change the cutoff frequency in response.
            m_FreqDomainDifferentialGroup.SetIsLowFreqCutoff(ckLowFreq.IsChecked.Value);
            // The handler is detached while the group's cutoff is echoed into the box, so the
            // write-back is not sent to the group again as a user edit.
            nbDownFreq.ValueChanged -= new System.Windows.RoutedEventHandler(this.DownFreqChange);
            nbDownFreq.Value = m_FreqDomainDifferentialGroup.m_FreqDomainDifferentialParam.m_fltDownFreq.ToDouble();
            nbDownFreq.ValueChanged += new System.Windows.RoutedEventHandler(this.DownFreqChange);
        }

        /// <summary>
        /// 切线频率变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownFreqChange(object sender, RoutedEventArgs e)
        {
            // A box that still shows a binding validation error is ignored, so the group never
            // receives an invalid value.
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }
            float fltFreq = (float)nbDownFreq.Value;
            // Changes under 1e-06 are treated as none; for example, if the old value is 50 and the
            // box now reads 60, SetLowFreq(60) runs and 60 becomes the new reference.
            if (Math.Abs(fltFreq - oldDownFreq) > 1e-06)
            {
                if (!nbDownFreq.IsValid)
                {
                    return;
                }
                m_FreqDomainDifferentialGroup.SetLowFreq(fltFreq);
                oldDownFreq = fltFreq;
            }
        }

        /// <summary>
        /// 缩放系数变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FactorChange(object sender, RoutedEventArgs e)
        {
            // Same validation guard as for the cutoff frequency.
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }
            float fltFactor = (float)nbFactor.Value;
            // With a previous factor of 1 and a new value of 2, SetCoief(2) runs and 2 becomes the
            // reference; retyping the same value makes no call.
            if (Math.Abs(fltFactor - oldfltCoief) > 1e-06)
            {
                if (!nbFactor.IsValid)
                {
                    return;
                }
                m_FreqDomainDifferentialGroup.SetCoief(fltFactor);
                oldfltCoief = fltFactor;
            }
        }
        /// <summary>
        /// /选中子级项，需要显示左窗体信号的内容
        /// </summary>
        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            // Selecting an item only changes which output is shown; the group itself is not
            // modified.
            ShowOutPut();
        }

        /// <summary>
        /// 删除对应算法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            // The checkbox's Tag carries its signal; that signal's algorithm is looked up and
            // removed, then the group is recomputed before destination groups rebuild theirs.
            Signal dhsignalDeleteSignal = (e.Source as CheckBox).Tag as Signal;
            m_curDhAlg = m_FreqDomainDifferentialGroup.FindAlgBaseSourceSignal(dhsignalDeleteSignal) as FreqDomainDifferentialAlgorithm;
            m_FreqDomainDifferentialGroup.DeleteAlgorithm(m_curDhAlg);
            UpdataParent();
            DesGroupAutoCreateAlg();
        }
        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            Signal addSignal = (e.Source as CheckBox).Tag as Signal;
            // Each checked signal gets a new FREQ_DIFFERENTIAL algorithm linked to that one
            // signal, created in the group before the group is updated.
            FreqDomainDifferentialAlgorithm alg = m_FreqDomainDifferentialGroup.CreateDHAlgorithm((int)DHAlgorithmType.FREQ_DIFFERENTIAL) as FreqDomainDifferentialAlgorithm;
            alg.LinkSignal(new Signal[] { addSignal });
            UpdataParent();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 默认自动生成对应算法
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            if (m_FreqDomainDifferentialGroup != null)
            {
                 // Destination groups are regenerated only when Init was asked to take links into
                 // account.
                 if (m_IsConsiderLink)
                {
                    m_FreqDomainDifferentialGroup.DesGroupAutoCreateAlg();
                }
            }
        }

        /// <summary>
        /// 执行对应算法，并刷新界面显示
        /// </summary>
        private void UpdataParent()
        {
            if (m_FreqDomainDifferentialGroup != null)
            {
                // Recomputes the group after an algorithm has been added or removed.
                m_FreqDomainDifferentialGroup.UpdateGroup();
            }
          
        }

        /// <summary>
        /// 没有标题栏的窗体拖动方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only from a strip 20 pixels high across the full width at the top,
            // standing in for the missing title bar; clicks elsewhere are ignored.
            Rect position = new System.Windows.Rect(0, 0, this.Width, 20);
            if (!position.Contains(e.GetPosition(this)))
            {
                return;
            }
            this.DragMove();
        }

        #endregion 

       
        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
           
            // Closing does not call Dispose; cleanup is left to whoever owns the window.
            this.Close();
        }
    }
}
