/*
 * Provides a WPF window for editing the heat flow algorithms of one group, with one WPFHeatFlow
 * row in ShowHeatFlows per source signal that has an algorithm. The window is its own DataContext,
 * so the rows are bound straight from ShowHeatFlows. After construction, Init must be called: it
 * stores the group, lookup and link flag, fills the signal list in mathLeftView, builds rows for
 * signals that are already selected, shows the current destination signal and only then attaches
 * the list handlers. Checking a signal creates and links a new algorithm and row; unchecking
 * deletes them. Both paths re-sort the rows, refresh the output view and update the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DHCompute;
using System.ComponentModel;
using FenbeVel;
using AnalysisInterface;
using System.Collections.ObjectModel;

namespace Algorithm
{
    /// <summary>
    /// Interaction logic for HeatFlowWindow.xaml
    /// </summary>
    public partial class HeatFlowWindow : Window, IDisposable, INotifyPropertyChanged, IMath
    {
        /// <summary>
        /// Backing field for the bound rows. The setter raises PropertyChanged because SortOutPut
        /// and btnOk_Click replace the whole collection instead of changing it in place.
        /// </summary>
        ObservableCollection<WPFHeatFlow> _ShowHeatFlows;
        public ObservableCollection<WPFHeatFlow> ShowHeatFlows
        {
            get { return _ShowHeatFlows; }
            set { _ShowHeatFlows = value; OnPropertyChanged("ShowHeatFlows"); }
        }
        /// <summary>
        /// 处理热流
        /// </summary>
        private HeatFlowGroup m_HeatFlowGroup;
        private ILookupSignal m_ilookupSignal;
        /// <summary>
        /// First destination signal of the algorithm for the list's current selection, or null when
        /// there is none.
        /// </summary>
        Signal m_CurDesSignal;

        /// <summary>
        /// The setter moves the EventBaseChanged subscription from the old signal to the new one,
        /// so only the current destination repaints the color block. Assigning null only
        /// unsubscribes.
        /// </summary>
        Signal CurDesSignal
        {
            get { return m_CurDesSignal; }
            set
            {
                if (m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
                m_CurDesSignal = value;
                if (m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
            }
        }
        /// <summary>
        /// When true, every check or uncheck also asks the group to auto-create algorithms for its
        /// destination group.
        /// </summary>
        bool m_IsConsiderLink;
        /// <summary>
        /// 构造函数
        /// </summary>
        public HeatFlowWindow()
        {
            InitializeComponent();

            _ShowHeatFlows = new ObservableCollection<WPFHeatFlow>();
            // Handler delegates built from the same method compare equal, so the matching -= in
            // Dispose removes this subscription.
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.FallWindow_MouseLeftButtonDown);
            // Bindings to ShowHeatFlows resolve against the window itself.
            this.DataContext = this;


            this.mathLeftView.txtBlockUnit.Visibility = Visibility.Collapsed;



        }


        /// <summary>
        /// Detaches the list handlers, the destination signal subscription and the drag handler,
        /// then disposes the left view. m_CurDesSignal itself is left set.
        /// </summary>
        public void Dispose()
        {
            DelEvent();

            if (m_CurDesSignal != null)
            {
                m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
            this.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(this.FallWindow_MouseLeftButtonDown);
            mathLeftView.Dispose();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(Group _HeatFlowGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            
            // Handlers are removed first, so calling Init again does not subscribe twice. They are
            // attached again only at the end, after the list is filled.
            DelEvent();
            this.m_ilookupSignal = _ilookupSignal;

            this.m_IsConsiderLink = isConsiderLink;

            this.m_HeatFlowGroup = _HeatFlowGroup as HeatFlowGroup;

            // InitSignal must run before InitLoad, because InitLoad reads the selected signals
            // from the view that InitSignal fills.
            InitSignal();
            InitLoad();

            ShowOutPut();

            AddEvent();
        }
        /// <summary>
        /// 初始化加载
        /// </summary>
        private void InitLoad()
        {
            List<Signal> SourceSignal;
            {
                SourceSignal = mathLeftView.GetAllSelectSignal();
            }
            // Selected signals that have no algorithm in the group get no row.
            foreach (Signal signal in SourceSignal)
            {
                //初始化一个有效
                HeatFlowAlgorithm heatFlowAlg = m_HeatFlowGroup.FindAlgBaseSourceSignal(signal) as HeatFlowAlgorithm;
                if (heatFlowAlg == null)
                    continue;
                //算法存在
                WPFHeatFlow wpfHeatFlow = new WPFHeatFlow();
                // IsInit is true while the parameters are copied and false afterwards.
                // Signal_Checked uses the same pattern.
                wpfHeatFlow.IsInit = true;
                wpfHeatFlow.Alg = heatFlowAlg;
                // Unchecking later finds the row by this serial number, not by name.
                wpfHeatFlow.SignalSerialNumber = signal.GetSerialNumber();//设置信号序号
                wpfHeatFlow.SignalName = signal.GetName();
                wpfHeatFlow.Voltage = heatFlowAlg.m_AlgParam.m_fltVoltage;
                wpfHeatFlow.Alpha = heatFlowAlg.m_AlgParam.m_fltAlpha;
                wpfHeatFlow.Pck = heatFlowAlg.m_AlgParam.m_fltpck;
                wpfHeatFlow.IsInit = false;//不初始化
                ShowHeatFlows.Add(wpfHeatFlow);
            }
        }

        /// <summary>
        /// 加载输出界面
        /// </summary>
        private void ShowOutPut()
        {
            // Recomputing the destination also moves the color-change subscription before the view
            // is refreshed.
            this.GetDesSignal();

            this.mathLeftView.Refresh();
        }
        /// <summary>
        /// Raises the System.Windows.Window.Initialized event.
        /// </summary>
        /// <param name="e">
        /// An System.EventArgs that contains the event data.
        /// </param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

        }
        /// <summary>
        /// 初始化控件中的某些信号
        /// </summary>
        private void InitSignal()
        {
            SignalValidation backSignalValidation;
            {
                backSignalValidation = new SignalValidation(m_HeatFlowGroup);
            }

            //源信号验证方法
            backSignalValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);

            // Items are shown as check boxes, and their Checked and Unchecked events drive
            // Signal_Checked and Signal_UnChecked.
            mathLeftView.InitSignals(m_HeatFlowGroup, m_ilookupSignal, backSignalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
        }
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
                //移除选中信号
                mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
                //选中选中信号
                mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);

                mathLeftView.SignalClick += new RoutedEventHandler(mathLeftView_SignalClick);
    
        }

        void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {
             // A click changes the current selection, so the destination signal is recomputed.
             ShowOutPut();
        }
        /// <summary>
        /// 移除事件
        /// </summary>
        private void DelEvent()
        {
                //移除选中信号
                mathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked);
                //选中
                mathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
                // Removing a handler that was never added has no effect, so this also works on the
                // first Init.
                mathLeftView.SignalClick -= new RoutedEventHandler(mathLeftView_SignalClick);

        }
        /// <summary>
        /// 获取当前源信号
        /// </summary>
        private Signal GetDesSignal()
        {
            // Clearing first leaves the result null, with the old signal unsubscribed, whenever no
            // algorithm or no destination is found.
            CurDesSignal = null;

            Signal CurrentHeatFlowSignal = mathLeftView.GetListBoxCurrentSelectSignal();

            HeatFlowAlgorithm CurrentHeatFlowAlg = (HeatFlowAlgorithm)m_HeatFlowGroup.FindAlgBaseSourceSignal(CurrentHeatFlowSignal);
            if (CurrentHeatFlowAlg != null && CurrentHeatFlowAlg.DesSignals != null && CurrentHeatFlowAlg.DesSignals.Count > 0)
            {
                // Only the first destination signal is used.
                CurDesSignal = CurrentHeatFlowAlg.DesSignals[0];
            }

            return (CurDesSignal);
        }
        /// <summary>
        /// 选中信号之后，处理感兴趣信号
        /// </summary>
        void Signal_Checked(object sender, RoutedEventArgs e)
        {
            // Each check box carries its Signal in Tag.
            Signal signal = (sender as CheckBox).Tag as Signal;
            // If no algorithm is created, no row is added, but the rows are still re-sorted and
            // refreshed and the group is still updated.
            HeatFlowAlgorithm heatFlowAlg = m_HeatFlowGroup.CreateHeatFlowAlg();
            if (heatFlowAlg != null)
            {
                heatFlowAlg.LinkSourceSignal(signal);

                WPFHeatFlow wpfHeatFlow = new WPFHeatFlow();

                wpfHeatFlow.IsInit = true;
                wpfHeatFlow.Alg = heatFlowAlg;
                //信息行赋值
                wpfHeatFlow.SignalSerialNumber = signal.GetSerialNumber();//设置信号序号
                wpfHeatFlow.SignalName = signal.GetName();//输入和输出都是信号名称
                wpfHeatFlow.Voltage = heatFlowAlg.m_AlgParam.m_fltVoltage;
                wpfHeatFlow.Alpha = heatFlowAlg.m_AlgParam.m_fltAlpha;
                wpfHeatFlow.Pck = heatFlowAlg.m_AlgParam.m_fltpck;
                wpfHeatFlow.IsInit = false;

                ShowHeatFlows.Add(wpfHeatFlow);

                // Auto-creation runs only after a new row has been added.
                DesGroupAutoCreateAlg();
            }
            SortOutPut();
            ShowOutPut();
            m_HeatFlowGroup.UpdateGroup();

        }
        /// <summary>
        /// 对集合重排序
        /// </summary>
        private void SortOutPut()
        {
            try
            {
                // The rows are sorted in a copy, and a new collection is assigned so that the
                // setter notifies the bindings.
                List<WPFHeatFlow> disHeatFlows = new List<WPFHeatFlow>(ShowHeatFlows);
                disHeatFlows.Sort(SortHeatFlow);
                ShowHeatFlows = new ObservableCollection<WPFHeatFlow>(disHeatFlows);
            }
            catch
            {
                // On any exception, the rows are kept in their current order in a fresh
                // collection, which still raises PropertyChanged.
                ShowHeatFlows = new ObservableCollection<WPFHeatFlow>(ShowHeatFlows);
            }
        }
        private int SortHeatFlow(WPFHeatFlow flow1, WPFHeatFlow flow2)
        {
            String str1 = flow1.SignalName;
            String str2 = flow2.SignalName;

            // The order comes from WpfExtFun.SortChannel, applied to the two signal names.
            return FenbeVel.WpfExtFun.SortChannel(str1, str2);
        }


        /// <summary>
        /// Holds the signal so that its IsSameSignal method can be passed to Where as a predicate
        /// that compares serial numbers.
        /// </summary>
        private sealed class SignalMatcher { public Signal _signal; public bool IsSameSignal(WPFHeatFlow F) { return F.SignalSerialNumber == _signal.GetSerialNumber(); } }

        /// <summary>
        /// 取消选定信号之后，处理不感兴趣的信号
        /// </summary>
        void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            SignalMatcher matcher = new SignalMatcher() {  _signal=(sender as CheckBox).Tag as Signal };

            //从算法中删除
            m_HeatFlowGroup.DelAlgBySignal(matcher._signal);

            // Takes the first row with the same serial number, or null if the signal never had a
            // row.
            WPFHeatFlow disHeatFlow = ShowHeatFlows.Where(matcher.IsSameSignal).FirstOrDefault();

            if (disHeatFlow != null)
            {
                //从属性面板等中删除
                ShowHeatFlows.Remove(disHeatFlow);
            }

            SortOutPut();
            ShowOutPut();
            m_HeatFlowGroup.UpdateGroup();
            // Unlike Signal_Checked, auto-creation here runs after UpdateGroup and runs whether or
            // not a row was found.
            DesGroupAutoCreateAlg();
        }
        #region
        /// <summary>
        /// 界面最高点拉住可以移动窗体
        /// </summary>
        private void FallWindow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Rect rect;
            // Only a 20-pixel band across the full width at the top starts a drag. For example, a
            // click at y = 15 moves the window, but one at y = 25 does not.
            rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
                this.DragMove();
        }

        #endregion
        /// <summary>
        /// 当通道id变化时
        /// </summary>
        void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Repaints the color block with the new color of the signal that raised the event.
            this.mathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }
        /// <summary>
        /// 确定按钮事件
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting the rows to null raises PropertyChanged, so the bindings let go of the rows
            // before the window closes.
            ShowHeatFlows = null;
            this.Close();
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// 自动生成算法
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Auto-creation runs only when the link flag is set and a group is present.
            if (m_IsConsiderLink && null != m_HeatFlowGroup)
            {
                m_HeatFlowGroup.DesGroupAutoCreateAlg();
            }
        }
        /// <summary>
        /// Forwards the source signal straight to the left view.
        /// </summary>
        public void SetInputSignal(Signal sourceSignal)
        {
            this.mathLeftView.SetInputSignal(sourceSignal);
        }
        /// <summary>
        /// This IMath member does nothing in this window.
        /// </summary>
        public void SetGroupParam()
        {
        }
        /// <summary>
        /// Always reports that no extra parameter setting is needed.
        /// </summary>
        public bool IsNeedSet()
        {
            return false;
        }
    }
}
