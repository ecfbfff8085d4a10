/*
 * A WPF window that edits a statistics demo group. Init binds it to a StatDemoGroup and a signal
 * lookup, fills the embedded signal picker, loads block size and the max/min flags into the
 * controls, then attaches the control handlers. The picker's add and remove callbacks create or
 * delete one stat algorithm per source signal. Checkbox and combo changes are written straight
 * into the group, so both buttons only close the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace Algorithm
{
    /// <summary>
    /// StatView.xaml 的交互逻辑
    /// </summary>
    public partial class StatView : Window
    {
        #region member
        private StatDemoGroup m_Group = null;
        private ILookupSignal m_IlookupSignal = null;
        #endregion
        #region 构造函数
        public StatView()
        {
            InitializeComponent();
            // Offers block sizes 2^0 through 2^15 (1 to 32768) as double values, whose text, such
            // as 1024, is later turned to an int by ToInt.
            for (int i = 0; i < 16; i++)
            {
                this.comBoAnalysisCount.Items.Add(Math.Pow(2, i));
            }
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            ExtFunction.SetOwner(this);
        }
        #endregion
        #region public
        internal void Init(StatDemoGroup _Group, ILookupSignal _ilookupSignal)
        {
            // Detaching first keeps a repeated Init from subscribing the same handlers twice.
            // Attaching them only after InitUI means loading values into the controls is not
            // written back to the group.
            RemoveEvent();
            m_Group = _Group;
            this.m_IlookupSignal = _ilookupSignal;
            InitSignals();
            InitUI();
            AddEvent();
        }
        #endregion
        #region private
        /// <summary>
        /// 初始化UI
        /// </summary>
        private void InitUI()
        {
            this.comBoAnalysisCount.Text = m_Group.GetAnalysisBlockSize().ToString();
            this.cbMax.IsChecked = m_Group.IsCalMax();
            this.cbMin.IsChecked = m_Group.IsCalMin();
        }
        /// <summary>
        /// 初始化信号
        /// </summary>
        private void InitSignals()
        {
            // The picker reports additions and removals through this delegate object, so the
            // group's algorithms follow the signal selection.
            SignalDelegate signalDelegate = new SignalDelegate();
            signalDelegate.AddSignal += new Action<Signal>(this.AddSignal);
            signalDelegate.RemoveSignal += new Action<Signal>(this.RemoveSiganl);
            this.signalView1.InitSignals(m_Group, m_IlookupSignal, signalDelegate);
        }
        /// <summary>
        /// 添加信号
        /// </summary>
        /// <param name="signal"></param>
        private void AddSignal(Signal signal)
        {
            // Each added signal gets its own new algorithm. With no group, or when the group
            // returns no algorithm, the signal is not linked.
            StatAlgorithm alg = null;
            if (m_Group != null)
            {
                alg = m_Group.CreateStatAlgorithm();
            }

            if (alg != null)
            {
                alg.LinkSourceSignal(signal);
            }
        }
        /// <summary>
        /// 删除信号
        /// </summary>
        /// <param name="signal"></param>
        private void RemoveSiganl(Signal signal)
        {
            // The reverse of AddSignal: the algorithm is located by the source signal it was
            // linked to, then removed from the group.
            DHAlgorithm alg = m_Group.FindAlgBaseSourceSignal(signal);
            m_Group.DeleteAlgorithm(alg);
        }
        /// <summary>
        /// 得到目标信号
        /// </summary>
        /// <param name="signal">源信号</param>
        /// <returns></returns>
        private Signal GetDesSignal(Signal signal)
        {
            // Returns the first output signal of the algorithm fed by the given source, or null
            // when there is no such algorithm or it has no outputs.
            Signal desSig = null;
            DHAlgorithm alg = m_Group.FindAlgBaseSourceSignal(signal);
            if (alg != null && alg.DesSignals != null && alg.DesSignals.Count > 0)
            {
                desSig = alg.DesSignals[0];
            }
            return desSig;
        }

        /// <summary>
        /// 增加事件
        /// </summary>
        private void AddEvent()
        {
            this.cbMin.Click += new System.Windows.RoutedEventHandler(this.cbMin_Click);
            this.cbMax.Click += new System.Windows.RoutedEventHandler(this.cbMax_Click);
            this.comBoAnalysisCount.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comBoAnalysisCount_SelectionChanged);
        }
        /// <summary>
        /// 清理事件
        /// </summary>
        private void RemoveEvent()
        {
            this.cbMax.Click -= new System.Windows.RoutedEventHandler(this.cbMax_Click);
            this.cbMin.Click -= new System.Windows.RoutedEventHandler(this.cbMin_Click);
            this.comBoAnalysisCount.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(this.comBoAnalysisCount_SelectionChanged);
        }
        /// <summary>
        /// 最小值
        /// </summary>
        private void cbMin_Click(object sender, RoutedEventArgs e)
        {
            // Applies the new checkbox state to the group at once, with no separate apply step.
            this.m_Group.SetCalMin(this.cbMin.IsChecked.Value);
        }
        /// <summary>
        /// 最大值
        /// </summary>
        private void cbMax_Click(object sender, RoutedEventArgs e)
        {
            this.m_Group.SetCalMax(this.cbMax.IsChecked.Value);
        }
        /// <summary>
        /// 计算块大小
        /// </summary>
        private void comBoAnalysisCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can report an empty selection, and then nothing is written.
            if (this.comBoAnalysisCount.SelectedItem == null) { return; }
            this.m_Group.SetAnalysisBlockSize(this.comBoAnalysisCount.SelectedItem.ToString().ToInt());
        }
        private void FallWindow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a press inside the top 20-pixel strip drags the window, so that strip acts as a
            // title bar.
            Rect r = new Rect(0, 0, this.Width, 20);
            if (r.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Settings were already applied as they changed, so cancel does not undo them.
        /// </summary>
        private void btnCancle(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnSure(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
