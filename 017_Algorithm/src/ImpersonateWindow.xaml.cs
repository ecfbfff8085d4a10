/*
 * Runs a WPF dialog where the user picks input signals for a curve-fitting group and chooses a
 * rank from 1 to 19. Init stores the group and the lookup, snapshots the group's parameters, fills
 * the signal list and rank combo, shows the output and only then wires the UI events, so setting
 * the initial selection does not fire the handlers. Checking a signal makes the group create an
 * algorithm linked to it, and unchecking removes that algorithm. Both paths refresh the output,
 * update the group and, when links are considered, let the group build destination algorithms.
 * GetDesSignal tracks the first destination signal of the selected source and follows its color
 * changes.
 */
using System;
using System.Linq;
using TalveDor;
using DHCompute;
using System.Windows;

namespace Algorithm
{
    /// <summary>
    /// 曲线拟合对话框界面
    /// </summary>
    public partial class ImpersonateWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Items for the rank combo, filled in the constructor.
        /// </summary>
        private int[] Rank = new int[19];
        private ImpersonateGroup m_ImpersonateGroup;
        /// <summary>
        /// Snapshot of the group's parameters taken in Init, which IsNeedSet compares against the
        /// live parameters.
        /// </summary>
        private ImpersonateAlgParam m_CloneParam;
        private ILookupSignal m_ilookupSignal;
        private bool m_IsConsiderLink;

        public ImpersonateWindow()
        {
            // Index 0 holds 1 and index 18 holds 19, so the combo offers ranks 1 through 19.
            for (int i = 0; i < 19; i++)
            {
                Rank[i] = i + 1;
            }
            InitializeComponent();
            mathLeftView.txtBlockUnit.Visibility = Visibility.Collapsed;

            // This handler is detached again in Dispose.
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);//鼠标事件 
        }

        /// <summary>
        /// ＩＤＩＳＰｏｓａｂｉｅ接口实现
        /// </summary>
        public void Dispose()
        {
            mathLeftView.Dispose();
            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            this.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            // Drops the color subscription left on the last tracked destination signal.
            if (m_CurDesSignal != null)
            {
                m_CurDesSignal.EventBaseChanged -= new EventHandler<Algorithm.SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
            DelEvent();
        }

        /// <summary>
        /// 加载初始化
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="_ImpersonateGroup"></param>
        public void Init(Group _ImpersonateGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // Detaching first keeps a repeated Init from subscribing each handler twice; removing
            // a handler that was never added does nothing.
            DelEvent();
            this.m_IsConsiderLink = isConsiderLink;
            m_ilookupSignal = _ilookupSignal;
            // The group must be an ImpersonateGroup; otherwise the cast yields null and the next
            // line throws.
            m_ImpersonateGroup = _ImpersonateGroup as ImpersonateGroup;
            // The clone is taken before any edit in this dialog, so later changes to the live
            // parameters show up in IsNeedSet.
            m_CloneParam = m_ImpersonateGroup.m_AlgParam.Clone();
            InitSignal();
            InitLoad();
            ShowOutPut();
            AddEvent();
        }

        /// <summary>
        /// 初始化界面信息
        /// </summary>
        private void InitLoad()
        {
            comboImpersonate.ItemsSource = Rank;
            // A stored rank outside 1..19, such as 0 or 25, leaves the combo unselected, and
            // Signal_Checked then ignores checks until a rank is picked.
            if (!comboImpersonate.Items.Contains(m_ImpersonateGroup.RankCount))
            {
                return;
            }
            comboImpersonate.SelectedItem = m_ImpersonateGroup.RankCount;
        }

        /// <summary>
        /// 添加界面事件
        /// </summary>
        private void AddEvent()
        {
            mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
            comboImpersonate.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(comboImpersonate_SelectionChanged);
            mathLeftView.SignalClick += new RoutedEventHandler(mathLeftView_SignalClick);
        }
        void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
        }
        /// <summary>
        /// 删除界面事件
        /// </summary>
        private void DelEvent()
        {
            mathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked);
            comboImpersonate.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(comboImpersonate_SelectionChanged);
            mathLeftView.SignalClick -= new RoutedEventHandler(mathLeftView_SignalClick);

        }

        private void comboImpersonate_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips a null selection, for example when the combo is cleared.
            if (comboImpersonate.SelectedItem is int)
            {
                m_ImpersonateGroup.RankCount = (int)comboImpersonate.SelectedItem;
            }
        }

        /// <summary>
        /// 初始化输入源
        /// </summary>
        private void InitSignal()
        {
            SignalValidation SignalValidation = new SignalValidation(m_ImpersonateGroup);
            SignalValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);
            mathLeftView.InitSignals(m_ImpersonateGroup, m_ilookupSignal, SignalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
        }

        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            // With no rank selected, checking a signal creates no algorithm and leaves the group
            // unchanged.
            if (!(comboImpersonate.SelectedItem is int))
            {
                return;
            }
            // Each checkbox carries its Signal in Tag.
            Signal signal = (e.Source as System.Windows.Controls.CheckBox).Tag as Signal;
            ImpersonateAlgorithm impersonateAlg = m_ImpersonateGroup.CreateImpersonateAlg();
            // CreateImpersonateAlg may return null, and then no signal is linked.
            if (impersonateAlg != null)
            {
                impersonateAlg.LinkSignal(new Signal[] { signal });
            }
            ShowOutPut();
            // The group is updated only after the output refresh, and destination algorithms are
            // built last.
            m_ImpersonateGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 取消勾选输入源
        /// </summary>
        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            Signal signal = (e.Source as System.Windows.Controls.CheckBox).Tag as Signal;
            m_ImpersonateGroup.DelAlgBySignal(signal);
            ShowOutPut();
            m_ImpersonateGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        private Signal m_CurDesSignal = null;
        /// <summary>
        /// The setter moves the EventBaseChanged subscription from the old signal to the new one,
        /// so at most one destination signal drives the color block.
        /// </summary>
        private Signal CurDesSignal
        {
            set
            {
                if (m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged -= new EventHandler<Algorithm.SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
                m_CurDesSignal = value;
                if (m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged += new EventHandler<Algorithm.SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
            }
            get
            {
                return m_CurDesSignal;
            }
        }

        /// <summary>
        /// 获取目的源
        /// </summary>
        private Signal GetDesSignal()
        {
            // Clearing first makes the result null when the selected source has no algorithm or no
            // destinations.
            CurDesSignal = null;
            Signal SelectSignal = mathLeftView.GetListBoxCurrentSelectSignal();
            DHAlgorithm Targetalgorithm = m_ImpersonateGroup.FindAlgBaseSourceSignal(SelectSignal);
            // An algorithm with two destination signals yields DesSignals[0]; any later
            // destinations are ignored.
            if (Targetalgorithm != null && Targetalgorithm.DesSignals != null && Targetalgorithm.DesSignals.Count > 0)
            {
                CurDesSignal = Targetalgorithm.DesSignals[0];
            }
            return CurDesSignal;
        }

        /// <summary>
        /// 显示输出
        /// </summary>
        private void ShowOutPut()
        {
            // This same lookup is handed to SignalValidation as a delegate in InitSignal.
            this.GetDesSignal();
            mathLeftView.Refresh();
        }

        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Repaints the color block with the color of the destination signal that raised the
            // change.
            mathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        /// <summary>
        /// 窗口随鼠标移动
        /// </summary>
        private void FallWindow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a press in the top strip, 20 pixels high across the full width, drags the
            // window; a click at y=15 drags and one at y=25 does not.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                DragMove();
            }
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Events are detached before closing; Dispose detaches them again, which is harmless.
            DelEvent();
            this.Close();
        }

        /// <summary>
        /// 控制是否需要自动生成目的源
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Destination algorithms are built only when links are considered and a group is set.
            if (m_IsConsiderLink)
            {
                if (m_ImpersonateGroup == null)
                {
                    return;
                }
                m_ImpersonateGroup.DesGroupAutoCreateAlg();
            }
        }

        public void SetInputSignal(Signal sourceSignal)
        {
            this.mathLeftView.SetInputSignal(sourceSignal);
        }
        public void SetGroupParam()
        {
            // Stores a clone of the current parameters in a static field of ImpersonateGroup,
            // which all instances share.
            ImpersonateGroup.m_StaticParam = m_ImpersonateGroup.m_AlgParam.Clone();
        }
        public bool IsNeedSet()
        {
            // The result is true only when both the group and the snapshot exist and their
            // parameters differ; otherwise it is false.
            bool result = false;
            if (m_ImpersonateGroup == null)
            {
                return false;
            }
            if (m_CloneParam == null)
            {
                return false;
            }
            if (!m_CloneParam.IsSameParam((m_ImpersonateGroup.m_AlgParam)))
            {
                return true;
            }
            return result;
        }
    }
}
