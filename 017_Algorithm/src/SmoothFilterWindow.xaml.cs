/*
 * Edits a smoothing-filter group: the point count, whether maximum and/or minimum values are
 * deleted, and which source signals carry a smoothing algorithm. Init keeps the group, snapshots
 * its parameter into m_CloneParam, loads the controls, sets up the signal list and only then
 * subscribes the control handlers. Each handler writes straight into the group. Checking or
 * unchecking a signal creates or deletes its algorithm, then refreshes the output, updates the
 * group and may auto-create in a linked group. IsNeedSet compares the group's current parameter
 * with the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
namespace Algorithm
{
    /// <summary>
    /// Interaction logic for SmoothFilterWindow.xaml
    /// </summary>
    public partial class SmoothFilterWindow : Window, IDisposable, IMath
    {
        public SmoothFilterWindow()
        {
            InitializeComponent();
            // The drag handler is added here and removed only in Dispose, so the DelEvent/AddEvent
            // pair in Init never touches it.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }

        //本对话框算法组，本对话框内算法的参数都是暂时性的，只有按确认时才赋值到真正算法组算法上。
        SmoothFilterGroup m_SmoothFilterGroup;

        //本对话框参数
        SmoothFilterParam m_CloneParam;

        //属性页,更新解析树时要使用
        ILookupSignal m_ilookupSignal;

        //工程
        IProject m_iProject;

        //正在处理中的当前期望信号
        Signal m_CurDesSignal;

        //组级通道选择状态，用于区别组有没有完成。
        bool m_IsConsiderLink;

        /// <summary>
        /// 当前期望信号，赋值时切换信号信息改变事件的订阅。
        /// </summary>
        private Signal CurDesSignal
        {
            // The handler is removed from the old signal before the field changes, so at most one
            // signal at a time repaints the colour block.
            set
            {
                if (m_CurDesSignal != null)
                    m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                m_CurDesSignal = value;

                if (m_CurDesSignal != null)
                    m_CurDesSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
            get
            {
                return m_CurDesSignal;
            }
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        public void Dispose()
        {
            // Dispose releases the list view, the drag handler, the colour subscription and then
            // the control handlers.
            this.mathLeftView.Dispose();
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);

            if (m_CurDesSignal != null)
                m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);

            DelEvent();
        }

       
        protected override void OnInitialized(EventArgs e)
        {         
            base.OnInitialized(e);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(Group _Group, ILookupSignal _ilookupSignal, IProject iProject,bool isConsiderLink)
        {
            // Removing handlers first means a repeated Init does not stack a second copy of each
            // handler.
            DelEvent();
            m_IsConsiderLink = isConsiderLink;

            m_ilookupSignal = _ilookupSignal;
            // _Group must be a SmoothFilterGroup, because the next line dereferences the result of
            // this cast.
            this.m_SmoothFilterGroup = _Group as SmoothFilterGroup;
            m_iProject = iProject;
            // The snapshot is taken before any handler can change the group, so IsNeedSet measures
            // every edit made in this dialog.
            this.m_CloneParam = this.m_SmoothFilterGroup.m_SmoothParam.Clone();
            // InitUI fills the controls before AddEvent, so loading values does not fire handlers
            // that would write them back into the group.
            InitUI();
            InitSignal();
            ShowOutPut();
            AddEvent();
        }

        private void InitUI()
        {            
            this.nbPointCount.Value = m_SmoothFilterGroup.GetSmoothPoint();
            this.cbMaxMin.IsChecked = m_SmoothFilterGroup.GetDelMaxMin();
            this.cbMax.IsChecked = m_SmoothFilterGroup.GetDelMax();
            this.cbMin.IsChecked = m_SmoothFilterGroup.GetDelMin();
            // The max/min detail panel is shown only while deleting max/min is enabled.
            this.spDel.Visibility = (m_SmoothFilterGroup.GetDelMaxMin() ? Visibility.Visible : Visibility.Collapsed);
        }

        private void AddEvent()
        {
            this.mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
            this.mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
            this.cbMaxMin.Click += new RoutedEventHandler(cbMaxMin_Click);
            this.cbMax.Click += new RoutedEventHandler(cbMax_Click);
            this.cbMin.Click += new RoutedEventHandler(cbMin_Click);
            nbPointCount.ValueChanged += new RoutedEventHandler(nbPointCount_ValueChanged);
            this.mathLeftView.SignalClick += new RoutedEventHandler(mathLeftView_SignalClick);
        }

        void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
        }

        private void DelEvent()
        {
            this.mathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
            this.mathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked);
            this.cbMaxMin.Click -= new RoutedEventHandler(cbMaxMin_Click);
            this.cbMax.Click -= new RoutedEventHandler(cbMax_Click);
            this.cbMin.Click -= new RoutedEventHandler(cbMin_Click);
            this.nbPointCount.ValueChanged -= new RoutedEventHandler(nbPointCount_ValueChanged);
            this.mathLeftView.SignalClick -= new RoutedEventHandler(mathLeftView_SignalClick);
        }

        /// <summary>
        /// 初始化几个关键的委托
        /// </summary>
        private void InitSignal()
        {
            SignalValidation signalValidation = new SignalValidation(m_SmoothFilterGroup);
            // The validation object receives GetDesSignal as a delegate, so the list view can ask
            // for the current destination signal.
            signalValidation.m_GetDesSignal = new GetDesSignal(GetDesSignal);
            this.mathLeftView.InitSignals(m_SmoothFilterGroup, this.m_ilookupSignal, signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
        }

        private void Signal_Checked(object sender, RoutedEventArgs e)
        {            
            // When the point count fails validation, no algorithm is created or linked.
            if (!CheckIsValid())
            {
                return;
            }
            Signal curSignal = ((e.Source as System.Windows.Controls.CheckBox).Tag) as Signal;
            // CreateSmoothAlgorithm may return null; the output is still refreshed and the group
            // updated in that case.
            SmoothFilterAlgorithm smoothFilterAlgorithm = m_SmoothFilterGroup.CreateSmoothAlgorithm();
            if (smoothFilterAlgorithm != null)
            {
                smoothFilterAlgorithm.LinkSignal(new Signal[] { curSignal });
            }
            this.ShowOutPut();
            // The group is updated before the linked group is asked to create its algorithms, so
            // that step sees the new algorithm set.
            m_SmoothFilterGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 取消选择
        /// </summary>
        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {            
            Signal curSignal = ((e.Source as System.Windows.Controls.CheckBox).Tag) as Signal;
            // The algorithm whose source is this signal is removed before the output is refreshed
            // and the group updated.
            m_SmoothFilterGroup.DelAlgBySignal(curSignal);

            this.ShowOutPut();
            m_SmoothFilterGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }


        /// <summary>
        /// 获取当前列表框中选中的期望信号
        /// </summary>
        /// <returns>第一个选择的期望信号</returns>
        private Signal GetDesSignal()
        {
            DHAlgorithm alg = null;
            // Clearing the property first drops the colour subscription, so when nothing is found
            // no stale signal keeps repainting.
            CurDesSignal = null;

            Signal listBoxSignal = this.mathLeftView.GetListBoxCurrentSelectSignal();
            alg = m_SmoothFilterGroup.FindAlgBaseSourceSignal(listBoxSignal);

            // Returns null when the selected signal has no algorithm or the algorithm has no
            // destination signals.
            if (alg == null || alg.DesSignals == null || alg.DesSignals.Count <= 0)
            {
                return CurDesSignal;
            }

            // Only the first destination is tracked; any further destinations are ignored.
            CurDesSignal = alg.DesSignals[0];
            return CurDesSignal;
        }

        /// <summary>
        /// 显示输出
        /// </summary>
        private void ShowOutPut()
        {
            GetDesSignal();
            this.mathLeftView.Refresh();
        }

        /// <summary>
        /// 信息改变
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">信号参数</param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Repaints the colour block with the colour of the signal that raised the change.
            mathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        /// <summary>
        /// 移动对话框
        /// </summary>        
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The top 20 pixels across the full width act as a title bar, and dragging starts only
            // from inside that strip.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// nbPointCount值改变
        /// </summary>
        private void nbPointCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (CheckIsValid() == false) return;
            else
            {
                // The cast to int drops any fractional part of the control's value.
                m_SmoothFilterGroup.SetSmoothPoint((int)nbPointCount.Value);
            }
        }

        /// <summary>
        /// 判断数据是有效
        /// </summary>
        /// <returns>有效返回True，无效返回false，并且显示错误信息</returns>
        private bool CheckIsValid()
        {
            bool isvalid = true;
            // The message is cleared on each call, so an error stays visible only until the next
            // passing check.
            this.lblInfo.Content = "";

            //有在线采集过数据
            if (m_SmoothFilterGroup.IsOnLine())
            {
                // Validation is skipped, and the value accepted, once the group reports it is
                // online.
                return isvalid;
            }

            List<Signal> selectSignal = this.mathLeftView.GetAllSelectSignal();
            // With no signals selected there is no sample frequency to check against, so the value
            // is accepted.
            if (selectSignal.Count == 0) return isvalid;

            if (m_iProject == null || m_iProject.GetActiveIRun() == null)
            {
                return isvalid;
            }

            int cur = (int)nbPointCount.Value;
            // The limit comes from the total data count at the first selected signal's sample
            // frequency. For example, a total of 1000 accepts point counts from 0 to 1000, while
            // 1200 fails.
            long min = m_iProject.GetActiveIRun().GetSampleDataCollect().GetTotalDataCount(selectSignal[0].GetSampleFreq(), -1);
            // The failing case leaves the three-part message in lblInfo and returns false.
            if (!(cur >= 0 && cur <= min))
            {
                isvalid = false;
                this.lblInfo.Content = ObdeVio.MultiLanguage.GetText(51088) + Environment.NewLine + ObdeVio.MultiLanguage.GetText(51089) + Environment.NewLine + ObdeVio.MultiLanguage.GetText(51090);
            }

            return isvalid;
        }

        /// <summary>
        /// 勾选最大最小按钮
        /// </summary>
        private void cbMaxMin_Click(object sender, RoutedEventArgs e)
        {
            bool isDel;
            bool? isDelTemp = this.cbMaxMin.IsChecked;
            // A two-state checkbox gives true or false here; Value would throw if IsChecked were
            // null.
            isDel = isDelTemp.Value;
            m_SmoothFilterGroup.SetDelMaxMin(isDel);
            // Visibility is read back from the group, so the panel follows what the group actually
            // stored.
            this.spDel.Visibility = (m_SmoothFilterGroup.GetDelMaxMin() ? Visibility.Visible : Visibility.Collapsed);
        }

        /// <summary>
        /// 删除最大
        /// </summary>
        private void cbMax_Click(object sender, RoutedEventArgs e)
        {
            bool isDel;
            bool? isDelTemp = this.cbMax.IsChecked;
            isDel = isDelTemp.Value;
            // Stored in the group at once; the setting does not wait for the OK button.
            m_SmoothFilterGroup.SetDelMax(isDel);
        }

        /// <summary>
        /// 删除最小
        /// </summary>
        private void cbMin_Click(object sender, RoutedEventArgs e)
        {
            bool isDel;
            bool? isDelTemp = this.cbMin.IsChecked;
            isDel = isDelTemp.Value;
            m_SmoothFilterGroup.SetDelMin(isDel);
        }

        /// <summary>
        /// 确定按钮事件
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // OK does not copy anything from m_CloneParam; edits were already written into the
            // group by the handlers.
            DelEvent();

            this.Close();
        }

        /// <summary>
        /// 设置当组
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Linked creation runs only when Init was told to consider links.
            if (m_IsConsiderLink && m_SmoothFilterGroup != null)
                m_SmoothFilterGroup.DesGroupAutoCreateAlg();
        }

        public void SetInputSignal(Signal sourceSignal)
        {
            this.mathLeftView.SetInputSignal(sourceSignal);
        }

        public void SetGroupParam()
        {
            
        }

        /// <summary>
        /// 判断是否需要设置
        /// </summary>
        public bool IsNeedSet()
        {
            // Returns true only when both the group and the snapshot exist and the group's current
            // parameter differs from the snapshot, for example after the point count changes from
            // 5 to 7.
            bool isSet = false;
            if (this.m_SmoothFilterGroup == null)
            {
                isSet = false;
            }
            else if (this.m_CloneParam == null)
            {
                isSet = false;
            }
            else if (this.m_CloneParam.IsSameParam(m_SmoothFilterGroup.m_SmoothParam) == false)
            {
                isSet = true;
            }
            return isSet;
        }
    }
}
