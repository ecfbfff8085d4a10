/*
 * Backs the dialog that edits an injection group, whose two input combo boxes and three number
 * fields (start angle, cycle times, teeth count) read from and write straight back to that group.
 * Init runs the setup in a fixed order: fill the input lists, detach the handlers, load the left
 * channel view, copy the group's values into the controls, then reattach the handlers. Checking or
 * unchecking a signal in the left view links it to, or removes it from, the group. The window also
 * tracks the destination signal for the selected source and recolours a block whenever that signal
 * changes. Dispose undoes every subscription.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Algorithm
{
    /// <summary>
    /// InjectionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InjectionWindow : IDisposable, IMath
    {
        /// <summary>
        /// Backing field of CurDesSignal; whichever signal it holds is the one whose
        /// EventBaseChanged event this window is subscribed to.
        /// </summary>
        private Signal m_Signal;
        private ILookupSignal m_IlookupSignal;
        private InjectionGroup m_InjectionGroup;
        private bool m_IsConsiderLink;
        /// <summary>
        /// Only the drag handler is wired here; the other handlers use m_InjectionGroup and
        /// m_IlookupSignal, so Init must run before the window is used.
        /// </summary>
        public InjectionWindow()
        {
            InitializeComponent();
            MouseLeftButtonDown += InjectionWindow_MouseLeftButtonDown;
        }

        /// <summary>
        /// The setter moves the EventBaseChanged subscription from the old signal to the new one,
        /// so only the current destination signal recolours the block; assigning null just
        /// unsubscribes.
        /// </summary>
        private Signal CurDesSignal
        {
            set
            {
                if (m_Signal != null)
                {
                    m_Signal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
                }
                m_Signal = value;
                if (m_Signal != null)
                {
                    m_Signal.EventBaseChanged += EventSignalInfoChangeByOtherPath;
                }
            }
            get { return m_Signal; }
        }

        #region IMath

        /// <summary>
        /// The group is expected to be an InjectionGroup; any other type leaves m_InjectionGroup
        /// null and the calls in InitUI throw. The input lists are filled before InitUI so its
        /// SelectedItem assignments can find their items. DelEvent comes before InitUI so those
        /// assignments do not write back into the group, and it keeps a repeated Init from stacking
        /// duplicate handlers.
        /// </summary>
        public void Init(Group group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            m_IlookupSignal = ilookupSignal;

            m_IsConsiderLink = isConsiderLink;
            m_InjectionGroup = group as InjectionGroup;

            LoadInputSignal();
            DelEvent();
            LoadChannels();
            InitUI();
            AddEvent();
        }

        #region 初始化界面

        private void InitUI()
        {
            cbInput1.SelectedItem = m_IlookupSignal.FindSignal(m_InjectionGroup.GetLowSignalType(), m_InjectionGroup.GetLowSignalSerial());

            cbInput2.SelectedItem = m_IlookupSignal.FindSignal(m_InjectionGroup.GetHighSignalType(), m_InjectionGroup.GetHighSignalSerial());

            //入轴#角度
            nbStartAngle.Value = m_InjectionGroup.GetStartAngle();
            // The group stores int.MaxValue where the field shows 0, and nbCycleTimes_ValueChanged
            // maps 0 back, so the pair round-trips: a group value of 5 shows as 5, and
            // int.MaxValue shows as 0.
            nbCycleTimes.Value = m_InjectionGroup.GetCycleTimes() == int.MaxValue ? 0 : m_InjectionGroup.GetCycleTimes();
            nbPlunsCount.Value = m_InjectionGroup.GetTeethCount();

            // The field is enabled first, so a window reused for an online group does not stay
            // disabled from an earlier offline one.
            nbCycleTimes.IsEnabled = true;
            if (!m_InjectionGroup.IsOnLine())
            {
                nbCycleTimes.IsEnabled = false;
            }
        }

        /// <summary>
        /// Input 1 lists type 50 signals and input 2 lists type 53 signals, and the two lookups
        /// differ in their last flag; opening either drop-down later replaces its list.
        /// </summary>
        private void LoadInputSignal()
        {
            var typeList = new List<int> { 50 };
            List<Signal> inputList = new List<Signal>();
            m_IlookupSignal.FindSignal(typeList, ref inputList, true, true);
            cbInput1.ItemsSource = inputList;

            var highTypeList = new List<int> { 53 };
            List<Signal> inputHighList = new List<Signal>();
            m_IlookupSignal.FindSignal(highTypeList, ref inputHighList, true, false);
            cbInput2.ItemsSource = inputHighList;
        }

        private Signal GetPhaseSignal(Signal speedSignal)
        {
            List<Signal> sourcereuslts = new List<Signal>();
            int[] speed_signal_type = new int[1];
            speed_signal_type[0] = 50;
            List<int> signaltypes = new List<int>(speed_signal_type);
            m_IlookupSignal.FindSignal(signaltypes, ref sourcereuslts, true, true);
            if (sourcereuslts.Count > 0)
            {
                foreach (Signal signal in sourcereuslts)
                {
                    if (signal.GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_RENNELIA_KEYPHASE)
                    {
                        continue;
                    }
                    if (signal.GetAttri().m_MacChnID != speedSignal.GetAttri().m_MacChnID)
                    {
                        continue;
                    }
                    if (signal.GetAttri().m_MachineID != speedSignal.GetAttri().m_MachineID)
                        continue;
                    if (signal.GetAttri().m_MacCellID != speedSignal.GetAttri().m_MacCellID)
                        continue;
                    return signal;
                }
            }
            return null;
        }

        /// <summary>
        /// The validator receives GetDesSignal as a delegate, so the left view can ask for the
        /// destination signal of its current selection; ShowOutPut then resolves that signal once
        /// and refreshes.
        /// </summary>
        private void LoadChannels()
        {
            var signalValidation = new SignalValidation(m_InjectionGroup);
            signalValidation.m_GetDesSignal = GetDesSignal;

            m_MathLeftView.InitSignals(m_InjectionGroup, m_IlookupSignal, signalValidation,
                                      m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            ShowOutPut();
        }


        private void LoadCurrentGroup()
        {
			List<DHAlgorithm> algs = m_InjectionGroup.Algorithms;
            if (algs.Count != 1)
                return;
            var alg = algs[0] as InjectionAlogrithm;
            // Input 1 and input 2 are both read as the type-18 rennelia input of the single
            // algorithm; nothing changes when the group holds no algorithm or more than one.
            var signal = alg.GetInputRenneliaSignal(18);

            if (signal != null)
                cbInput1.SelectedItem = signal;

            var signalPhase = alg.GetInputRenneliaSignal(18);
            if (signalPhase != null)
                cbInput2.SelectedItem = signalPhase;
        }

        #endregion

        #region 事件
        /// <summary>
        /// Maps the source signal selected in the left view to the algorithm built on it.
        /// CurDesSignal becomes non-null only when that algorithm is an InjectionAlogrithm with at
        /// least one destination signal, in which case GetSignalFormSource supplies it. Because
        /// each assignment goes through the setter, the colour subscription follows the result.
        /// </summary>
        private Signal GetDesSignal()
        {
            CurDesSignal = null;
            var alga = m_MathLeftView.GetListBoxCurrentSelectSignal();

            var alg = m_InjectionGroup.FindAlgBaseSourceSignal(alga) as InjectionAlogrithm;
            if (alg == null)
            {
                CurDesSignal = null;
            }
            else
            {
                if (alg.DesSignals == null)
                {
                    CurDesSignal = null;
                }
                else if (alg.DesSignals.Count > 0)
                {
                    CurDesSignal = alg.GetSignalFormSource(alga);
                }
                else
                {
                    CurDesSignal = null;
                }
            }
            return CurDesSignal;
        }

        /// <summary>
        /// Mirrors DelEvent exactly, so any handler added here must also be removed there.
        /// </summary>
        private void AddEvent()
        {
            m_MathLeftView.SignalChecked += Signal_Checked;
            m_MathLeftView.SignalUnchecked += Signal_UnChecked;
            m_MathLeftView.SignalClick += Signal_Click;

            cbInput1.SelectionChanged += cbInput1_SelectionChanged;
            cbInput2.SelectionChanged += cbInput2_SelectionChanged;

            nbStartAngle.ValueChanged += nbStartAngle_ValueChanged;
            nbCycleTimes.ValueChanged += nbCycleTimes_ValueChanged;
            nbPlunsCount.ValueChanged += nbPlunsCount_ValueChanged;

        }

        /// <summary>
        /// Removing a handler that was never attached has no effect, so Init can call this before
        /// AddEvent has ever run.
        /// </summary>
        private void DelEvent()
        {
            m_MathLeftView.SignalChecked -= Signal_Checked;
            m_MathLeftView.SignalUnchecked -= Signal_UnChecked;
            m_MathLeftView.SignalClick -= Signal_Click;

            cbInput1.SelectionChanged -= cbInput1_SelectionChanged;
            cbInput2.SelectionChanged -= cbInput2_SelectionChanged;

            nbStartAngle.ValueChanged -= nbStartAngle_ValueChanged;
            nbCycleTimes.ValueChanged -= nbCycleTimes_ValueChanged;
            nbPlunsCount.ValueChanged -= nbPlunsCount_ValueChanged;
        }

        /// <summary>
        /// 目标信号的信息发生了改变,更改当前界面上的颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Only the current CurDesSignal raises this, and the block takes the colour of the
            // signal carried in the event data.
            m_MathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        private void ShowOutPut()
        {
            // Called for its side effect of updating CurDesSignal and its subscription; the
            // returned signal is not used.
            this.GetDesSignal();
            m_MathLeftView.Refresh();
        }

        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            // Each check box carries its Signal in Tag. The signal is linked before UpdateGroup
            // and the automatic creation, so both already see it.
            var sourceSignal = (e.OriginalSource as CheckBox).Tag as Signal;
            LinkSignal(sourceSignal);
            ShowOutPut();

            m_InjectionGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            // Same order as Signal_Checked, so the removal is applied before the group is updated.
            var sourceSignal = (e.OriginalSource as CheckBox).Tag as Signal;
            DelSignal(sourceSignal);
            ShowOutPut();

            m_InjectionGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        private void Signal_Click(object sender, RoutedEventArgs e)
        {
            // A plain click only changes which signal is selected, so the destination signal is
            // resolved again but the group is left unchanged.
            ShowOutPut();
        }

        //为了连接算法，把左边的信号加到流程图中  
        private void LinkSignal(Signal sourceSignal)
        {
            m_InjectionGroup.LinkSourceSignal(sourceSignal);
        }

        //由于删除是一个一个进行删除的，所以一次只删除一个信号就行了
        private void DelSignal(Signal signal)
        {
            m_InjectionGroup.DelAlgBySignal(signal);
        }

        /// <summary>
        /// 目标组创建算法
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Automatic creation happens only when Init was called with isConsiderLink set to
            // true.
            if (m_IsConsiderLink && m_InjectionGroup != null)
            {
                m_InjectionGroup.DesGroupAutoCreateAlg();
            }
        }

        private void cbInput1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is negative when the selection is cleared, and then there is nothing
            // to apply.
            if (cbInput1.SelectedIndex < 0)
            {
                return;
            }
            var sourceSignal = cbInput1.SelectedItem as Signal;

            //更改输入通信
            ChangeInputSignal(m_InjectionGroup.GetInjLowSignal(), sourceSignal);

            m_InjectionGroup.SetInjLowSignal(sourceSignal);

            CheckSpeedSignalsFreq();
        }

        private void cbInput2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbInput2.SelectedIndex < 0)
            {
                return;
            }
            var signal = cbInput2.SelectedItem as Signal;
            //更改输入通信
            ChangeInputSignal(m_InjectionGroup.GetInjHighSignal(), signal);
            m_InjectionGroup.SetInjHighSignal(signal);

            CheckSpeedSignalsFreq();
        }

        private void ChangeInputSignal(Signal oldsignal, Signal newSignal)
        {
            m_InjectionGroup.ChangeInputSignal(oldsignal, newSignal);
        }

        /// <summary>
        /// Warns only when both inputs are set and input 1 samples faster than input 2. For
        /// example, 2000 against 1000 shows the message, while equal rates pass. The selection has
        /// already been stored in the group by the time the warning appears.
        /// </summary>
        private void CheckSpeedSignalsFreq()
        {
            if (m_InjectionGroup.GetInjLowSignal() != null && m_InjectionGroup.GetInjHighSignal() != null)
            {
                if (m_InjectionGroup.GetInjLowSignal().GetSampleFreq() > m_InjectionGroup.GetInjHighSignal().GetSampleFreq())
                {
                    MessageBox.Show("输入1信号的采样频率必须小于输入2信号的采样频率，请检查设置!");
                    return;
                }
            }
        }

        /// <summary>
        /// 齿数改变以后要影响 和分组类型有关的量
        /// </summary>
        private void nbPlunsCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The cast to int drops any fraction, so 12.7 is stored as 12.
            m_InjectionGroup.SetTeethCount((int)nbPlunsCount.Value);
        }

        private void nbCycleTimes_ValueChanged(object sender, RoutedEventArgs e)
        {
            // This reverses the mapping in InitUI: 0 is stored as int.MaxValue and any other value
            // is stored unchanged, so 3 stays 3.
            m_InjectionGroup.SetCycleTimes((int)nbCycleTimes.Value == 0 ? int.MaxValue : (int)nbCycleTimes.Value);
        }
        /// <summary>
        /// 入轴#角度
        /// </summary>
        private void nbStartAngle_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The field value is narrowed to float before it is stored.
            m_InjectionGroup.SetStartAngle((float)nbStartAngle.Value);
        }

        #endregion

        //把原信号传递进来
        public void SetInputSignal(Signal sourceSignal)
        {
            // Passes the source signal straight through to the left view.
            m_MathLeftView.SetInputSignal(sourceSignal);
        }

        //关闭窗口时，需要设置全局参数时调用，如果不需要，那就没有必要设置全局参数
        public void SetGroupParam()
        {
        }


        public bool IsNeedSet()
        {
            // Always returns false.
            bool isNeedSet = false;
            return isNeedSet;
        }

        /// <summary>
        /// Undoes the constructor's drag handler, the destination signal subscription and every
        /// handler from AddEvent. It reads m_Signal directly, so nothing is resolved again while
        /// the window is being torn down.
        /// </summary>
        public void Dispose()
        {
            m_MathLeftView.Dispose();
            this.MouseLeftButtonDown -= InjectionWindow_MouseLeftButtonDown;

            if (m_Signal != null)
            {
                m_Signal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
            }

            DelEvent();
        }

        #endregion

        #region EventHandle

        private void InjectionWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
			// Only a strip 20 pixels high across the full width of the window starts a drag;
			// DragMove is called from this left-button-down handler, where the button is still
			// held.
			Rect srcRect = new Rect(0, 0, this.Width, 20);
			if (srcRect.Contains(e.GetPosition(this)))
			{
				this.DragMove();

			}
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only closes the window; the subscriptions are undone by Dispose, not here.
            this.Close();
        }

        /// <summary>
        /// Each opening of the drop-down rebuilds the list from type 18 signals, replacing the list
        /// that LoadInputSignal set.
        /// </summary>
        private void cbInput1_DropDownOpened(object sender, System.EventArgs e)
        {
            var typeList = new List<int> { 18 };
            List<Signal> inputList = new List<Signal>();
            m_IlookupSignal.FindSignal(typeList, ref inputList, true, false);
            cbInput1.ItemsSource = inputList;
        }

        private void cbInput2_DropDownOpened(object sender, System.EventArgs e)
        {
            // Same rebuild for input 2, also from type 18 signals, with the same flags as input 1.
            var highTypeList = new List<int> { 18 };
            List<Signal> inputHighList = new List<Signal>();
            m_IlookupSignal.FindSignal(highTypeList, ref inputHighList, true, false);
            cbInput2.ItemsSource = inputHighList;
        }
        #endregion
    }
}
