/*
 * Lets the user pick source signals for a SimulateSpeedGroup, edit the group's single key value,
 * and see the colour of the current destination signal. Init runs a fixed order: detach handlers,
 * fill the signal list, show the key value, resolve the destination signal, refresh the list, then
 * attach handlers. Checking a signal creates a speed algorithm linked to it, and unchecking
 * deletes it; both then refresh the list, update the group and, in link mode, let the group
 * auto-create algorithms. Dispose detaches every handler this window attached.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalveDor;
using FenbeVel;
using FlowDesigner;

namespace Algorithm
{
    /// <summary>
    /// SimulateSpeedWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SimulateSpeedWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Set with an `as` cast in Init, so it is null when the group passed in is another type;
        /// DesGroupAutoCreateAlg returns early in that case.
        /// </summary>
        private SimulateSpeedGroup m_SimulateSpeedGroup;
        private ILookupSignal m_ILookupSignal;
        private Signal curDesSignal = null;
        /// <summary>
        /// The setter moves the EventBaseChanged subscription from the old destination signal to
        /// the new one, so at most one destination signal notifies this window at a time; assigning
        /// null only detaches.
        /// </summary>
        private Signal CurDesSignal
        {
            get { return curDesSignal; }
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
        /// Passed to the left view and decides whether checkbox changes also call the group's
        /// DesGroupAutoCreateAlg.
        /// </summary>
        private bool m_IsConsiderLink;

        /// <summary>
        /// 初始化SimulateSpeedWindow类的新实例。
        /// </summary>
        public SimulateSpeedWindow()
        {
            this.InitializeComponent();
            // Attached here rather than in AddEvent, so repeated Init calls leave it alone; only
            // Dispose removes it.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="group"></param>
        /// <param name="ilookupSignal"></param>
        /// <param name="iProject"></param>
        /// <param name="isConsiderLink">是否考虑链接(链接算法为真,一般模板</param>
        public void Init(Group group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            this.m_SimulateSpeedGroup = group as SimulateSpeedGroup;
            this.m_ILookupSignal = ilookupSignal;
            this.m_IsConsiderLink = isConsiderLink;
            // Detaching first keeps a second Init call from attaching every handler twice, because
            // removing a handler that is not attached does nothing.
            this.RemoveEvent();
            // Must precede GetDesSignal, which reads the selected signal from the list that
            // InitSignals fills.
            this.InitSignal();
            this.InitUI();
            this.GetDesSignal();
            this.ShowOutPut();
            // Handlers are attached last, so the setup steps above never run the check and uncheck
            // logic.
            this.AddEvent();
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitUI()
        {
            // Shows the group's stored key value; txtKeyValue_LostFocus writes edits back.
            this.txtKeyValue.Text = this.m_SimulateSpeedGroup.GetKeyValue().ToString();
        }

        private void InitSignal()
        {
            SignalValidation si = new SignalValidation(this.m_SimulateSpeedGroup);
            // SignalValidation gets these delegates so it can ask this window for the current
            // destination and validate signals; IsValidHandler accepts every signal.
            si.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);
            si.IsSiganlValid = new IsValidHandler(this.IsValidHandler);
            this.mathLeftView.InitSignals(m_SimulateSpeedGroup, m_ILookupSignal, si, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            this.mathLeftView.txtUnit.ItemsSource = SimulateSpeedParam.RenneliaUnits;
        }

        private Signal GetDesSignal()
        {
            Signal sigSource = mathLeftView.GetListBoxCurrentSelectSignal();
            // Finds the algorithm whose source is the selected list signal.
            DHAlgorithm desAlg = m_SimulateSpeedGroup.FindAlgBaseSourceSignal(sigSource);
            // Clearing first detaches the previous destination, even when no new one is found.
            CurDesSignal = null;
            if (desAlg == null || desAlg.DesSignals == null || desAlg.DesSignals.Count <= 0) return CurDesSignal;

            // Only the first destination is tracked, so an algorithm with destinations [A, B]
            // subscribes to A alone.
            CurDesSignal = desAlg.DesSignals[0];
            return CurDesSignal;
        }

        private bool IsValidHandler(Signal signal)
        {
            return true;
        }

        /// <summary>
        /// 事件处理
        /// </summary>
        private void AddEvent()
        {
            this.mathLeftView.SignalChecked += new RoutedEventHandler(mathLeftView_SignalChecked);
            this.mathLeftView.SignalUnchecked += new RoutedEventHandler(mathLeftView_SignalUnchecked);
            this.mathLeftView.SignalClick += new RoutedEventHandler(mathLeftView_SignalClick);
            this.btnOK.Click += new RoutedEventHandler(btnOK_Click);
            this.txtKeyValue.LostFocus += new RoutedEventHandler(txtKeyValue_LostFocus);
            this.txtKeyValue.KeyDown += new KeyEventHandler(txtKeyValue_KeyDown);
        }

        private void txtKeyValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string txtKey = this.txtKeyValue.Text;
            //如果为空,什么都不做
            if (String.IsNullOrEmpty(txtKey))
                return;
            float count;
            // TryParse uses the current culture; "2.5" stores 2.5f, while "abc" leaves the text
            // shown and the group unchanged.
            if (!float.TryParse(txtKey, out count))
                return;//如果不是数字,什么都不做
            this.m_SimulateSpeedGroup.SetKeyValue(count);
        }

        private void txtKeyValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter applies the same parse-and-store step; the null argument is safe because
                // that handler never reads it.
                this.txtKeyValue_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// 取消事件
        /// </summary>
        private void RemoveEvent()
        {
            this.mathLeftView.SignalChecked -= new RoutedEventHandler(mathLeftView_SignalChecked);
            this.mathLeftView.SignalUnchecked -= new RoutedEventHandler(mathLeftView_SignalUnchecked);
            this.mathLeftView.SignalClick -= new RoutedEventHandler(mathLeftView_SignalClick);
            this.btnOK.Click -= new RoutedEventHandler(btnOK_Click);
            this.txtKeyValue.LostFocus -= new RoutedEventHandler(txtKeyValue_LostFocus);
            this.txtKeyValue.KeyDown -= new KeyEventHandler(txtKeyValue_KeyDown);
        }

        /// <summary>
        /// 显示输出
        /// </summary>
        private void ShowOutPut()
        {
            // Resolves the destination again for the newly selected row before the list redraws.
            this.GetDesSignal();
            mathLeftView.Refresh();
        }

        /// <summary>
        /// 点中单行处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {
            this.ShowOutPut();
        }

        /// <summary>
        /// 复选框不选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mathLeftView_SignalUnchecked(object sender, RoutedEventArgs e)
        {
            // The checkbox's Tag carries the signal it stands for.
            Signal signal = (e.Source as CheckBox).Tag as Signal;
            // The signal is deleted before the refresh, so the list and destination lookup already
            // reflect the removal when UpdateGroup runs.
            m_SimulateSpeedGroup.DelSignal(signal);
            this.ShowOutPut();
            m_SimulateSpeedGroup.UpdateGroup();
            this.DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 复选框选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mathLeftView_SignalChecked(object sender, RoutedEventArgs e)
        {
            Signal source = (e.Source as CheckBox).Tag as Signal;
            // Each check creates a new algorithm and links only the checked signal as its source;
            // if the group returns null, nothing is linked but the refresh still runs.
            SimulateSpeedAlgorithm simulateSpeedAlg = m_SimulateSpeedGroup.CreateSimulateSpeedAlgorithm();
            if (simulateSpeedAlg != null)
                simulateSpeedAlg.LinkSignal(new Signal[] { source });

            this.ShowOutPut();
            m_SimulateSpeedGroup.UpdateGroup();
            this.DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 事件通知变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Repaints the colour block with the changed signal's colour when the destination
            // signal is altered from elsewhere.
            this.mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        /// <summary>
        /// 如果鼠标左键按下了，这窗体左右都可以动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a strip 20 pixels high across the top of the window starts a drag; clicks below
            // it are ignored.
            Rect rect = new Rect(0.0, 0.0, this.Width, 20.0);   //直线快捷栏的位置和大小
            if (rect.Contains(e.GetPosition(this)))
                this.DragMove();    //按住拖动，整个窗口移动
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Key value and checkbox changes are applied as they happen, so OK only closes.
            this.Close();
        }

        /// <summary>
        /// 自动创建子组
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            if (this.m_SimulateSpeedGroup == null)
            {
                return;
            }

            // Without link mode, checkbox changes stop after UpdateGroup.
            if (this.m_IsConsiderLink)
            {
                this.m_SimulateSpeedGroup.DesGroupAutoCreateAlg();
            }
        }

        /// <summary>
        /// 指定信号
        /// </summary>
        /// <param name="sourceSignal"></param>
        public void SetInputSignal(Signal sourceSignal)
        {
            // Forwards to the left view, which owns the signal list.
            this.mathLeftView.SetInputSignal(sourceSignal);
        }

        /// <summary>
        /// IMath members: this window has no group parameters to set and never reports needing
        /// them.
        /// </summary>
        public void SetGroupParam() { }
        public bool IsNeedSet() { return false; }

        public void Dispose()
        {
            // Detaches the destination subscription directly through the field's current value;
            // the field itself is not cleared.
            if (CurDesSignal != null)
                CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            RemoveEvent();
            // The left view is disposed after its handlers are removed.
            this.mathLeftView.Dispose();
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }
    }
}
