/*
 * A dialog that edits the parameters of one FreqDomainIntegralGroup and picks which source signals
 * the group processes. Init must run first: it keeps the group, clones its parameters as a
 * snapshot, and calls InitLoad. InitLoad fills the signal list (mathLeftView) and the three
 * parameter controls, then attaches the event handlers. Checking or unchecking a signal creates or
 * deletes an algorithm in the group. Parameter edits go straight to the group through its setters,
 * so IsNeedSet finds changes by comparing the group with the snapshot, and Dispose detaches every
 * handler.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
//开发包
using ObdeVio;
using FenbeVel;
using DHCompute;

namespace  Algorithm
{
    /// <summary>
    /// FreqDomainIntegralWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FreqDomainIntegralWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Lookup interface received in Init and passed on to mathLeftView.InitSignals.
        /// </summary>
        private ILookupSignal m_ilookupSignal;
        /// <summary>
        /// Snapshot cloned in Init before any edit. The controls change the group's own parameters,
        /// never this clone, so IsNeedSet can compare the two.
        /// </summary>
        private FreqDomainIntegralParam m_FreqDomainIntegralParam = null;
        /// <summary>
        /// Algorithm whose source is the signal being handled. GetDesSignal and Signal_UnChecked
        /// both reassign it.
        /// </summary>
        private FreqDomainIntegralAlgorithm m_curDhAlg = null;
        /// <summary>
        /// Backing field for CurDesSignal; assign through the property so the event subscription
        /// moves with it.
        /// </summary>
        private FreqDomainIntegralSignal m_CurDesSignal;
        private FreqDomainIntegralGroup m_FreqDomainIntegralGroup;
        /// <summary>
        /// When true, checking or unchecking a signal also asks the group to run
        /// DesGroupAutoCreateAlg.
        /// </summary>
        private bool m_IsConsiderLink = false;
        /// <summary>
        /// Last down frequency sent to the group. DownFreqChange compares new values with it, and
        /// InitLoad seeds it from the group.
        /// </summary>
        private float oldDownFreq;
        /// <summary>
        /// Last coefficient sent to the group, used by FactorChange in the same way as oldDownFreq.
        /// </summary>
        private float oldfltCoief;
        public FreqDomainIntegralWindow()
        {
            InitializeComponent();
            mathLeftView.gridScale.Visibility = Visibility.Collapsed;
            // Lets the top strip of the window drag it; Dispose removes this handler.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);

           
        }


        /// <summary>
        /// The title comes from m_nIntergralType: 1 gives text 41104 and any other value gives
        /// 41105, and both labels get the same text.
        /// </summary>
        private void SetupDisplay()
        {
            if (m_FreqDomainIntegralGroup.m_FreqDomainIntegralParam.m_nIntergralType == 1)
            {
                tblSetup.Text = MultiLanguage.GetText(41104);
                tbTitle.Text = MultiLanguage.GetText(41104);
            }
            else
            {
                tblSetup.Text = MultiLanguage.GetText(41105);
                tbTitle.Text = MultiLanguage.GetText(41105);
            }
        }

        private FreqDomainIntegralSignal CurDesSignal
        {
            get { return m_CurDesSignal; }
            // Unsubscribes the old signal before subscribing the new one, so only the current
            // destination signal recolours the view; assigning null just detaches.
            set 
            {
                if (m_CurDesSignal != null)
                    m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                m_CurDesSignal = value;
                if (m_CurDesSignal != null)
                    m_CurDesSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
        }

        void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Paints the colour block with the colour of the signal carried by the event.
            mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        /// <summary>
        /// Rejects the group before storing anything, so a group of another type closes the window
        /// at once. A null lookup also closes it, but only after the parameter clone.
        /// </summary>
        public void Init(Group group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            m_ilookupSignal = ilookupSignal;
            m_FreqDomainIntegralGroup = group as FreqDomainIntegralGroup;
            if (m_FreqDomainIntegralGroup == null)
            {
                this.Close();
                return;
            }

            m_IsConsiderLink = isConsiderLink;
            m_FreqDomainIntegralParam = m_FreqDomainIntegralGroup.m_FreqDomainIntegralParam.Clone();
            if (ilookupSignal == null)
            {
                this.Close();
                return;
            }
            InitLoad();

        }
        private void InitLoad()
        {
            // Detaches handlers first so a second InitLoad cannot attach them twice, and so
            // filling the controls below does not feed values back into the group.
            DelEvent();
            SignalValidation sigValidation = new SignalValidation(m_FreqDomainIntegralGroup);
            // Supplies the list's validator with this window's lookup of the destination signal
            // and its signal filter.
            sigValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);                      
            sigValidation.IsSiganlValid = new IsValidHandler(this.IsValidHandler);
            mathLeftView.InitSignals(m_FreqDomainIntegralGroup,m_ilookupSignal, sigValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox,true);
            mathLeftView.GetOneSignal();
            // Always true here, because Init returns before InitLoad when the cast fails.
            if (m_FreqDomainIntegralGroup != null)
            {
                this.ckLowFreq.IsChecked = m_FreqDomainIntegralGroup.m_FreqDomainIntegralParam.m_LowFreqCutoff;
                this.nbDownFreq.Value = ObdeVio.ExtFun.ToDouble(m_FreqDomainIntegralGroup.m_FreqDomainIntegralParam.m_fltDownFreq);                      
                // Seeding with the loaded value means the change handlers only fire for values
                // that differ from the group's.
                oldDownFreq = m_FreqDomainIntegralGroup.m_FreqDomainIntegralParam.m_fltDownFreq;
                this.nbFactor.Value = ObdeVio.ExtFun.ToDouble(m_FreqDomainIntegralGroup.m_FreqDomainIntegralParam.m_fltCoief);
                oldfltCoief = m_FreqDomainIntegralGroup.m_FreqDomainIntegralParam.m_fltCoief;
            }
            SetupDisplay();
            // Handlers are attached only after the controls hold the group's values.
            AddEvent();
            ShowOutPut();
        }

        /// <summary>
        /// Accepts a signal only when its "Type" parameter can be read and equals 5; if the
        /// parameter cannot be read, the result is false.
        /// </summary>
        private bool IsValidHandler(Signal signal)
        {
            bool bValid = false;
            object objTemp = null;
            if (signal.GetParamValue("Type", null, out objTemp))
            {
                if ((int)objTemp != 5)
                {
                    bValid = false;
                }
                else
                {
                    bValid = true;
                }
            }
            return bValid;
        }
        private void ShowOutPut()
        {
            // Resolves the destination signal first, so its colour subscription is in place before
            // the list refreshes.
            GetDesSignal();
            SetLeftSignal();
        }
        private void SetLeftSignal()
        {
            mathLeftView.SetGroup(m_FreqDomainIntegralGroup);
            mathLeftView.Refresh();
            mathLeftView.ChangeSignal();
        }
        private Signal GetDesSignal()
        {
            // Clears both fields first. If the selected signal has no algorithm, or its algorithm
            // has no destination signals, the result is null and the colour subscription is
            // dropped. Only the first destination signal is used.
            Signal checkSignal = null;
            m_curDhAlg = null;
            CurDesSignal = null;
            checkSignal = mathLeftView.GetListBoxCurrentSelectSignal();
            m_curDhAlg = m_FreqDomainIntegralGroup.FindAlgBaseSourceSignal(checkSignal) as FreqDomainIntegralAlgorithm;

            if (m_curDhAlg != null && m_curDhAlg.DesSignals != null && m_curDhAlg.DesSignals.Count > 0)
            {                              
                CurDesSignal = m_curDhAlg.DesSignals[0] as FreqDomainIntegralSignal;             
            }
            return CurDesSignal;
        }
        //父组件传入接口
        public void SetInputSignal(Signal sourceSignal)
        {
            mathLeftView.SetInputSignal(sourceSignal);
        }

        //参数设置确认 回写接口
        public void SetGroupParam()
        {
            // Stores a clone of the group's current parameters, not of the snapshot, in the static
            // field shared by the class.
            FreqDomainIntegralGroup.m_StaticFreqDomainInteParam = m_FreqDomainIntegralGroup.m_FreqDomainIntegralParam.Clone();
        }

        //检查是否需要写回
        public bool IsNeedSet()
        {
            bool bNeedSet = false;
            // False when Init did not finish; true only when the group's parameters differ from
            // the snapshot taken in Init.
            if (m_FreqDomainIntegralGroup == null || m_FreqDomainIntegralParam == null)
            {
                bNeedSet = false;
            }
            else if (!m_FreqDomainIntegralParam.IsSameParam(m_FreqDomainIntegralGroup.m_FreqDomainIntegralParam))
            {
                bNeedSet = true;
            }
            return bNeedSet;
        }

        public void Dispose()
        {
            mathLeftView.Dispose();
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);

            if (CurDesSignal != null)
                CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);

            DelEvent();
        }

        #region ///事件

        private void AddEvent()
        {
            this.mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
            this.mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
            this.mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
            ckLowFreq.Click += new RoutedEventHandler(ckLowFreq_Click);
            this.nbFactor.ValueChanged += new RoutedEventHandler(FactorChange);
            this.nbDownFreq.ValueChanged += new RoutedEventHandler(DownFreqChange);
           
        }
        private void DelEvent()
        {
            this.nbFactor.ValueChanged -= new RoutedEventHandler(FactorChange);            
            this.mathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
            this.mathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked);
            ckLowFreq.Click -= new RoutedEventHandler(ckLowFreq_Click);
            this.mathLeftView.SignalClick -= new RoutedEventHandler(ListBoxItem_Click);
            this.nbDownFreq.ValueChanged -= new RoutedEventHandler(DownFreqChange);
         
        }
        /// <summary>
        /// Sends the checkbox state to the group, then reloads the down frequency from the group
        /// while DownFreqChange is detached, so the refresh is not sent back through SetLowFreq.
        /// </summary>
        private void ckLowFreq_Click(object sender, RoutedEventArgs e)
        {
            m_FreqDomainIntegralGroup.SetIsLowFreqCutoff(ckLowFreq.IsChecked.Value);
            this.nbDownFreq.ValueChanged -= new RoutedEventHandler(DownFreqChange);
            nbDownFreq.Value = ExtFun.ToDouble(m_FreqDomainIntegralGroup.m_FreqDomainIntegralParam.m_fltDownFreq);
            this.nbDownFreq.ValueChanged += new RoutedEventHandler(DownFreqChange);
        }

        //DownFreq控件事件

        private void DownFreqChange(object sender, RoutedEventArgs e)
        {
            // Ignores the value while the sender shows binding validation errors.
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }
            float fltFreq = (float)(this.nbDownFreq.Value);
            // Example: with the last value 10, a new 10.0000005 is within 1e-06 and nothing is
            // sent, while 10.5 calls SetLowFreq(10.5) and becomes the last value.
            if (Math.Abs(fltFreq - oldDownFreq) > 1e-06)
            {
                // If IsValid fails, the last value is kept, so a later valid entry is still
                // compared with the last accepted one.
                if (this.nbDownFreq.IsValid)
                {
                    m_FreqDomainIntegralGroup.SetLowFreq(fltFreq);
                    oldDownFreq = fltFreq;
                }
            }
        }
       


        //Factor控件事件
        private void FactorChange(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }
            float fltCoief = (float)(this.nbFactor.Value);
            // Same 1e-06 threshold as the down frequency: only real changes reach SetCoief.
            if (Math.Abs(fltCoief - oldfltCoief) > 1e-06)
            {
                if (this.nbFactor.IsValid)
                {
                    m_FreqDomainIntegralGroup.SetCoief(fltCoief);
                    oldfltCoief = fltCoief;
                }
            }
        }      
        #endregion

        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
        }
        /// <summary>
        /// The checkbox Tag holds the signal. Its algorithm is looked up and deleted, then the
        /// group and any linked group are updated.
        /// </summary>
        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            Signal signal = null;
            signal = (e.Source as CheckBox).Tag as Signal;
            m_curDhAlg = m_FreqDomainIntegralGroup.FindAlgBaseSourceSignal(signal) as FreqDomainIntegralAlgorithm;
            m_FreqDomainIntegralGroup.DeleteAlgorithm(m_curDhAlg);
            UpdataParent();
            DesGroupAutoCreateAlg();
        }
        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            Signal signal = null;
            FreqDomainIntegralAlgorithm curcom = null;
            signal = (e.Source as CheckBox).Tag as Signal;
            // Creates an algorithm of kind 37 and links the checked signal as its only source.
            curcom = m_FreqDomainIntegralGroup.CreateDHAlgorithm(37) as FreqDomainIntegralAlgorithm;
            curcom.LinkSignal(new Signal[] { signal });
            UpdataParent();
            DesGroupAutoCreateAlg();
        }
        private void DesGroupAutoCreateAlg()
        {
            // Does nothing unless Init was called with isConsiderLink true.
            if (!m_IsConsiderLink)
            {
                return;
            }
            if (m_FreqDomainIntegralGroup != null)
            {
                m_FreqDomainIntegralGroup.DesGroupAutoCreateAlg();
            }
        }
        private void UpdataParent()
        {
            if (m_FreqDomainIntegralGroup != null)
            {
                m_FreqDomainIntegralGroup.UpdateGroup();
            }
        }

        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Begin dragging the window
            Rect windowDrag = new Rect(0, 0, this.Width, 20);
            // Dragging starts only inside a strip 20 pixels high across the full width of the
            // window.
            if (windowDrag.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only closes the window; it writes no parameters itself.
            this.Close();
        }
    }
}
