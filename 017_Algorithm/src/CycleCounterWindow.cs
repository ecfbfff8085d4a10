/*
 * Provides a WPF dialog for editing a cycle counter group by choosing its input signals in a
 * left-hand list and entering a key value. Init stores the group, lookup interface and link flag,
 * fills the signal list, shows the key value, resolves the destination signal and then subscribes
 * the UI handlers. Checking a signal creates a cycle counter algorithm linked to it, and
 * unchecking deletes that signal from the group. Both paths refresh the output, update the group
 * and, when linking is enabled, let the group auto-create downstream algorithms. The current
 * destination signal is tracked through a property that moves its change subscription, and Dispose
 * releases the view, the handlers and that subscription.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenbeVel;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    /// CycleCounterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CycleCounterWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Assigned in Init with an `as` cast, so it is null unless a CycleCounterGroup is passed;
        /// Init and the signal handlers use it without a null check.
        /// </summary>
        CycleCounterGroup m_CycleCounterGroup;
        ILookupSignal m_ILookupSignal;
        /// <summary>
        /// Backing field for CurDesSignal; assign it only through the property so the
        /// EventBaseChanged subscription follows the value.
        /// </summary>
        private Signal curDesSignal;
        /// <summary>
        /// When false, DesGroupAutoCreateAlg does nothing, so checking or unchecking signals never
        /// triggers automatic downstream creation.
        /// </summary>
        private bool m_IsConsiderLink;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CycleCounterWindow()
        {
            DHWindowHelp.UpdateStyle(this);
            InitializeComponent();
            // The unit text block and unit box are hidden because this computation takes no unit
            // input.
            this.mathLeftView.txtBlockUnit.Visibility = System.Windows.Visibility.Collapsed;    //不支持积木块
            this.mathLeftView.txtUnit.Visibility = Visibility.Collapsed;
            // Attached once here and detached in Dispose, separately from the handlers that
            // AddEvent and RemoveEvent manage.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }


        /*
         * 窗口初始化
         * 
         * 
         * group：编辑的周期计数器模块
         * ilookupSignal：追踪信息接口
         * iProject：主要用于获取项目工序路径
         * isConsiderLink:是否需要关联
         * 
         * */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(Group group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            m_IsConsiderLink = isConsiderLink;
            m_CycleCounterGroup = group as CycleCounterGroup;
            m_ILookupSignal = ilookupSignal;
            // Detaching first means a repeated Init call does not leave duplicate handlers once
            // AddEvent runs again at the end.
            RemoveEvent();
            // The left view must be filled before GetDesSignal, which reads its current selection.
            InitSignal();
            InitUI();
            this.GetDesSignal();
            ShowOutPut();
            AddEvent();
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitUI()
        {
            // Displays the stored key value with default float formatting; edits are written back
            // by txtKeyValue_LostFocus.
            this.txtKeyValue.Text = m_CycleCounterGroup.GetKeyValue().ToString();
        }

        /// <summary>
        /// 初始化输入输出信号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitSignal()
        {
            SignalValidation mySignalValidation = new SignalValidation(m_CycleCounterGroup);
            mySignalValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);
            // IsValidHandler accepts every signal, so this check never filters the list.
            mySignalValidation.IsSiganlValid = new IsValidHandler(this.IsValidHandler);
            //初始化左侧输入信号
            this.mathLeftView.InitSignals(m_CycleCounterGroup, m_ILookupSignal, mySignalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);//当前运算的输入信号初始化
        }

        /// <summary>
        /// 计算设计信号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Signal GetDesSignal()
        {
            // Clearing through the property first drops the subscription on the previous signal,
            // so a stale signal stops recolouring the block even when no new destination is found.
            CurDesSignal = null;
            Signal CurSignal = this.mathLeftView.GetListBoxCurrentSelectSignal();
            DHAlgorithm NewDHAlgorithm = m_CycleCounterGroup.FindAlgBaseSourceSignal(CurSignal);
            // Only the first destination signal is used; a null algorithm, a null list or an empty
            // list leave CurDesSignal null.
            if (NewDHAlgorithm != null && null != NewDHAlgorithm.DesSignals && NewDHAlgorithm.DesSignals.Count > 0)
            {
                CurDesSignal = NewDHAlgorithm.DesSignals[0];
            }
            return CurDesSignal;
        }

        private Signal CurDesSignal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return curDesSignal; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Moving the subscription from the old signal to the new one keeps at most one
                // signal wired to EventSignalInfoChangeByOtherPath.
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
        /// 信号是否有效
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsValidHandler(Signal signal)
        {
            // Always true, so every signal passes validation.
            return true;
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEvent()
        {
            mathLeftView.SignalClick += new RoutedEventHandler(mathLeftView_SignalClick);
            mathLeftView.SignalChecked += new RoutedEventHandler(mathLeftView_SignalChecked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(mathLeftView_SignalUnchecked);
            this.txtKeyValue.LostFocus +=new RoutedEventHandler(txtKeyValue_LostFocus);
            this.txtKeyValue.KeyDown +=new KeyEventHandler(txtKeyValue_KeyDown);
            btnOK.Click += new RoutedEventHandler(btnOK_Click);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txtKeyValue_LostFocus(object sender, RoutedEventArgs e)
        {
           // Empty text is ignored and the group keeps its previous key value.
           string txt = txtKeyValue.Text;
             if (string.IsNullOrEmpty(txt))
             {
                return;
             }
            float count = 0f;
            // Parsing uses the current culture; "12.5" stores 12.5, while "abc" leaves both the
            // group value and the text box unchanged.
            if (float.TryParse(txt, out count))
            {
                m_CycleCounterGroup.SetKeyValue(count);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txtKeyValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return commits through the same path as losing focus; the null argument is fine
                // because that handler never reads it.
                this.txtKeyValue_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveEvent()
        {
            // Removal works with new delegate instances because delegates compare equal by target
            // and method; removing a handler that was never added does nothing.
            mathLeftView.SignalClick -= new RoutedEventHandler(mathLeftView_SignalClick);
            mathLeftView.SignalChecked -= new RoutedEventHandler(mathLeftView_SignalChecked);
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(mathLeftView_SignalUnchecked);
            this.txtKeyValue.LostFocus -= new RoutedEventHandler(txtKeyValue_LostFocus);
            this.txtKeyValue.KeyDown -=new KeyEventHandler(txtKeyValue_KeyDown);
            btnOK.Click -= new RoutedEventHandler(btnOK_Click);
        }

        /// <summary>
        /// 处理输出
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowOutPut()
        {
            // Re-resolves the destination, since the selected or checked signals may have changed,
            // before redrawing the view.
            this.GetDesSignal();
            this.mathLeftView.Refresh();
        }

        /// <summary>
        /// 左侧信号点击
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
        }

        /// <summary>
        /// 左侧信号取消选中
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mathLeftView_SignalUnchecked(object sender, RoutedEventArgs e)
        {
            // The event source is expected to be a CheckBox whose Tag holds the Signal it
            // represents.
            Signal signal = (e.Source as CheckBox).Tag as Signal;
            // Order matters: remove the signal, refresh the view, update the group, then run the
            // optional automatic linking on the updated group.
            m_CycleCounterGroup.DelSignal(signal);
            ShowOutPut();
            m_CycleCounterGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 左侧信号选中
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mathLeftView_SignalChecked(object sender, RoutedEventArgs e)
        {
            Signal signal = (e.Source as CheckBox).Tag as Signal;
            // Creation may return null; the signal is then left unlinked, but the view and the
            // group are still refreshed.
            CycleCounterAlgorithm m_CycleCounter = m_CycleCounterGroup.CreateCycleCounterAlgorithm();
            if (m_CycleCounter != null)
            {
                m_CycleCounter.LinkSourceSignal(signal);
            }
            ShowOutPut();
            m_CycleCounterGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 信号匹配
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Runs whenever the current destination signal raises EventBaseChanged, copying that
            // signal's colour into the left view's colour block.
            int color = e.datachangesignal.GetColor();
            this.mathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(color);
        }

        /// <summary>
        /// 移动
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the top 20-pixel strip starts a drag; a click at y = 25 leaves the window in
            // place.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 点击表头关闭窗体
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnClose(object sender, RoutedEventArgs e)
        {
            // Closes the window only; group changes were already applied as each signal was
            // checked or the key value committed.
            this.Close();
        }  
        
           

        /// <summary>
        /// 点击确定按钮关闭窗体
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Needs no save step, because every edit has already been written to the group by the
            // handlers above.
            this.Close();
        }

        /// <summary>
        /// 自动关联
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DesGroupAutoCreateAlg()
        {
            // Null when Init has not run or was given a group that is not a CycleCounterGroup.
            if (m_CycleCounterGroup == null)
            {
                return;
            }
            if (m_IsConsiderLink)
            {
                m_CycleCounterGroup.DesGroupAutoCreateAlg();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetInputSignal(Signal sourceSignal)
        {
            // Forwards the source signal to the left view, which owns the input list.
            this.mathLeftView.SetInputSignal(sourceSignal);
        }

        /// <summary>
        /// Intentionally empty: this dialog has no extra group parameters to apply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetGroupParam()
        {
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsNeedSet()
        {
            // Always false, so callers are told no further setup is required.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {          
            // Disposes the left view first, then detaches this window's handlers.
            this.mathLeftView.Dispose();
            RemoveEvent();
            // Detaches the destination signal's change handler, leaving the field set, so a later
            // colour change no longer reaches this window.
            if (CurDesSignal != null)
            {
                CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
            }

            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }

    }
}
