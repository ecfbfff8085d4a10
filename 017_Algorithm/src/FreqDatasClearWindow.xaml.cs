/*
 * Edits a frequency-clear group: signals checked in the left list are linked to algorithms the
 * group creates, and the frequency points in the grid are kept in step with the group's parameter
 * list. Each edit, whether the count box, a cell or a check box, is pushed into the group right
 * away, and the grid is then rebuilt from the group's list with an alarm line. Init must run
 * before use. It detaches the handlers, loads the signals and the UI, resolves the target signal,
 * refreshes the view and only then attaches the handlers. Dispose detaches the handlers and the
 * target-signal subscription.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using TalveDor;
using AnalysisInterface;
using FenbeVel;
using ObdeVio;
namespace Algorithm
{
    /// <summary>
    /// FreqDatasClearWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FreqDatasClearWindow : Window,IMath, IDisposable
    {
        #region 成员变量
        ILookupSignal m_ILookupSignal;                                      //信源查找接口
        private FreqDatasClearGroup m_FreqDatasClearGroup = null;           //当前的内部组
        private Boolean m_IsConsiderLink;                                   //当前组是否考虑内部连接
        /// <summary>
        /// This collection is the grid's ItemsSource. GetObsParam rebuilds it from the group's
        /// list, so row objects are replaced after each committed edit.
        /// </summary>
        private ObservableCollection<FreqDatasParam> m_ObsFreqDatasParam;  //预消除频率数据集合

        private Signal curDesSignal = null;                                     //当前目标信号
        /// <summary>
        /// The setter moves the EventBaseChanged subscription from the old target to the new one,
        /// so only the current target repaints the color block. Assigning null just unsubscribes
        /// the previous signal.
        /// </summary>
        private Signal CurDesSignal
        {
            get { return curDesSignal; }
            set
            {
                if (curDesSignal != null)
                {
                    curDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
                }
                if (value != null)
                {
                    value.EventBaseChanged += EventSignalInfoChangeByOtherPath;
                }
                curDesSignal = value;
            }
        }
        #endregion 成员变量

        #region UI
        /// <summary>
        /// 构造
        /// </summary>
        public FreqDatasClearWindow()
        {
            InitializeComponent();
            MouseLeftButtonDown += FallWindow_MouseLeftButtonDown;
            m_ObsFreqDatasParam = new ObservableCollection<FreqDatasParam>();
            // The grid binds to the collection once, and later changes reach it through
            // ObservableCollection notifications.
            m_DataGrid.ItemsSource = m_ObsFreqDatasParam;

            //屏蔽不需要的按键
            this.mathLeftView.txtUnit.Visibility = System.Windows.Visibility.Collapsed;
            this.mathLeftView.txtBlockUnit.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// 颜色更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Paints the color block with the color of the signal carried in the event arguments.
            this.mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }
        /// <summary>
        /// 拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press in the top 20-pixel strip starts a drag, so clicks lower in the window
            // still reach its controls.
            if (new Rect(0, 0, Width, 20).Contains(e.GetPosition(this)))
            { this.DragMove(); }
        }
        #endregion UI

        #region 添加删除事件
        /// <summary>
        /// 挂载事件
        /// </summary>
        private void AddEvent()
        {
            // Handlers are removed with fresh delegate instances elsewhere. This works because
            // delegate equality compares target and method. Init calls RemoveEvent first, so
            // repeated Init calls do not stack subscriptions.
            mathLeftView.SignalUnchecked += new RoutedEventHandler(mathLeftView_SignalUnchecked);
            mathLeftView.SignalClick += new RoutedEventHandler(mathLeftView_SignalClick);
            mathLeftView.SignalChecked += new RoutedEventHandler(mathLeftView_SignalChecked);
            nbFreqCount.ValueChanged += new RoutedEventHandler(nbFreqCount_ValueChanged);
        }
        /// <summary>
        /// 卸载事件
        /// </summary>
        private void RemoveEvent()
        {
            mathLeftView.SignalChecked -= new RoutedEventHandler(mathLeftView_SignalChecked);
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(mathLeftView_SignalUnchecked);
            mathLeftView.SignalClick -= new RoutedEventHandler(mathLeftView_SignalClick);
            nbFreqCount.ValueChanged -= new RoutedEventHandler(nbFreqCount_ValueChanged);
        }
        #endregion 添加删除事件

        #region 信源添加事件
        /// <summary>
        /// 当前bar被点击时，改变当前列表框内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
        }
        /// <summary>
        /// 信源被移除事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mathLeftView_SignalUnchecked(object sender, RoutedEventArgs e)
        {
            // The check box Tag holds the signal. The group drops it, the view and target are
            // refreshed, and the group is updated before any link-based auto creation.
            Signal signal = (e.Source as CheckBox).Tag as Signal;
            m_FreqDatasClearGroup.DelSignal(signal);
            ShowOutPut();
            m_FreqDatasClearGroup.UpdateGroup();

            DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 信源被添加事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mathLeftView_SignalChecked(object sender, RoutedEventArgs e)
        {
            Signal signal = (e.Source as CheckBox).Tag as Signal;
            //判断是否添加到组
            FreqDatasClearAlgorithm algorithm = m_FreqDatasClearGroup.CreateFreqDatasClearAlgorithm();
            if (algorithm != null)
            {
                algorithm.LinkSignal(new Signal[] { signal });
            }
            ShowOutPut();
            m_FreqDatasClearGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 频点消除个数变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbFreqCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            // When binding validation reports errors on the sender, the count and the rows stay as
            // they are.
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }

            // Growing while the group already has points continues from the last row in steps of
            // 5. Rows 15 and 20 with a new value of 4 add row 3 at 25 and row 4 at 30. This reads
            // Last(), so the grid must already hold rows.
            if ((int)nbFreqCount.Value > m_FreqDatasClearGroup.GetFreqCount())
            {
                if (m_FreqDatasClearGroup.GetFreqCount() >= 1)
                {
                    for (int i = m_FreqDatasClearGroup.GetFreqCount(); i < nbFreqCount.Value; i++)
                    {
                        FreqDatasParam param = new FreqDatasParam();
                        param.ID = i + 1;
                        param.FreqData = m_ObsFreqDatasParam.Last().FreqData + 5;
                        m_ObsFreqDatasParam.Add(param);
                    }
                }
                else
                {
                    // With an empty group, rows start at 15 and step by 5. A value of 3 gives 15,
                    // 20 and 25.
                    for (int i = 0; i < nbFreqCount.Value; i++)
                    {
                        FreqDatasParam param = new FreqDatasParam();
                        param.ID = i + 1;
                        if (i == 0)
                        {
                            param.FreqData = 15;
                        }
                        else
                        {
                            param.FreqData = m_ObsFreqDatasParam[i - 1].FreqData + 5;
                        }
                        m_ObsFreqDatasParam.Add(param);
                    }
                }
            }
            else if ((int)nbFreqCount.Value < m_FreqDatasClearGroup.GetFreqCount())
            {
                // Shrinking removes rows from the end down to the new count. Five rows and a value
                // of 2 remove indices 4, 3 and 2.
                for (int i = m_ObsFreqDatasParam.Count - 1; i >= (int)nbFreqCount.Value; i--)
                {
                    m_ObsFreqDatasParam.RemoveAt(i);
                }
            }
            // The count goes to the group first, then the row values. GetObsParam then rebuilds
            // the sorted grid and the alarm from the group.
            m_FreqDatasClearGroup.SetFreqCount((int)nbFreqCount.Value);
            SetObsParamToGroup();
            GetObsParam();
        }
        #endregion 信源添加事件

        #region 增删表格控件
        //TextBox回车 焦点消失事件
        private void FreqData_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the cell the same way as leaving it.
            if (e.Key == Key.Return)
            {
                FreqData_LostFocus(sender, e);
            }
        }
        // TextBox焦点消失，为增删部分提供接口数据
        private void FreqData_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null)
            {
                return;
            }
            if (txt.DataContext == null)
            {
                return;
            }
            FreqDatasParam param = txt.DataContext as FreqDatasParam;
            float freq;
            // Text that does not parse as a float is ignored, and the row keeps its previous
            // value.
            if (float.TryParse(txt.Text, out freq))
            {
                param.FreqData = freq;
                SetObsParamToGroup();
                GetObsParam();
            }
        }
        //从底层参数向UI数据（m_ObsFreqDatasParam）传递数据
        private void GetObsParam()
        {
            // The grid is cleared and the group's list is sorted before the rows are rebuilt from
            // it. IDs are renumbered 1..n in ascending frequency order.
            m_ObsFreqDatasParam.Clear();
            m_FreqDatasClearGroup.GetListParam().Sort();

            Boolean bFreq = false;
            string strAlarm = string.Empty;
            int i = 0;
            // Alarm text 52758 is set when the lowest frequency is below 15. Text 52757 is set
            // when any adjacent gap is below 5. The gap check runs later and overwrites, so for
            // 12, 20, 23 the gap of 3 decides the message.
            if (m_FreqDatasClearGroup.GetListParam().Count > 0
                && m_FreqDatasClearGroup.GetListParam()[0] < 15)
            {
                bFreq = true;
                strAlarm = ObdeVio.MultiLanguage.GetText(52758);
            }
            for (i = 0; i < m_FreqDatasClearGroup.GetListParam().Count; i++)
            {
                FreqDatasParam param = new FreqDatasParam();
                param.ID = i + 1;
                param.FreqData = m_FreqDatasClearGroup.GetListParam()[i];
                if (i > 0 && m_FreqDatasClearGroup.GetListParam()[i]
                    - m_FreqDatasClearGroup.GetListParam()[i - 1] < 5)
                {
                    bFreq = true;
                    strAlarm = ObdeVio.MultiLanguage.GetText(52757);
                }
                m_ObsFreqDatasParam.Add(param);
            }

            if (bFreq)
            {
                tbAlarm.Text = strAlarm;
            }
            else
            {
                // With no violation the alarm line is cleared, so a resolved problem stops
                // showing.
                tbAlarm.Text = string.Empty;
            }
        }
        // 从UI数据传递到底层参数
        private void SetObsParamToGroup()
        {
            // The group receives a new list of the row frequencies in current grid order.
            m_FreqDatasClearGroup.SetListParam(m_ObsFreqDatasParam.Select(data => data.FreqData).ToList());
        }
        #endregion  增删表格控件

        #region 算法
        /// <summary>
        /// 考虑内部连接的算法处理
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Automatic creation of algorithms for the group runs only when internal links are
            // considered and a group is set.
            if (m_FreqDatasClearGroup != null && m_IsConsiderLink == true)
            {
                m_FreqDatasClearGroup.DesGroupAutoCreateAlg();
            }
        }
        #endregion 算法

        #region 外部调用
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="group"></param>
        /// <param name="ilookupSignal"></param>
        /// <param name="isConsiderLink"></param>
        public void Init(Group group, ILookupSignal ilookupSignal,IProject iProject, Boolean isConsiderLink)
        {
            // A group of any other type leaves m_FreqDatasClearGroup null, and the later steps
            // call methods on it.
            m_IsConsiderLink = isConsiderLink;
            m_FreqDatasClearGroup = group as FreqDatasClearGroup;
            m_ILookupSignal = ilookupSignal;
            RemoveEvent();//卸载原组件的事件
            InitSignal();
            InitUI();
            GetDesSignal();
            ShowOutPut();
            AddEvent();
        }
        /// <summary>
        /// 初始化UI
        /// </summary>
        private void InitUI()
        {
            // Handlers are detached at this point, so setting the count does not trigger
            // nbFreqCount_ValueChanged to regenerate rows.
            nbFreqCount.Value = m_FreqDatasClearGroup.GetFreqCount();
            GetObsParam();
        }
        ///初始化信源
        ///
        void InitSignal()
        {
            // The validator gets two callbacks: IsValidHandler, which accepts every signal, and
            // GetDesSignal, which resolves the target signal.
            SignalValidation signalValidation = new SignalValidation(m_FreqDatasClearGroup);
            signalValidation.IsSiganlValid = new IsValidHandler(this.IsValidHandler);
            signalValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);
            mathLeftView.InitSignals(m_FreqDatasClearGroup, m_ILookupSignal, signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
        }
        /// <summary>
        /// 获取当前目标信号
        /// </summary>
        /// <returns></returns>
        private Signal GetDesSignal()
        {
            // The target is reset and then resolved from the algorithm whose source is the list
            // box selection. It becomes that algorithm's first destination signal, or null when
            // there is no algorithm or no destinations.
            CurDesSignal = null;
            Signal signal = mathLeftView.GetListBoxCurrentSelectSignal();
            DHAlgorithm algorithm = m_FreqDatasClearGroup.FindAlgBaseSourceSignal(signal);
            if (algorithm == null)
            { return CurDesSignal; }
            if (algorithm.DesSignals == null || algorithm.DesSignals.Count <= 0)
            { return CurDesSignal; }
            CurDesSignal = algorithm.DesSignals[0];
            return CurDesSignal;

        }
        /// <summary>
        /// 展示输出
        /// </summary>
        private void ShowOutPut()
        {
            //刷新目标信源点
            GetDesSignal();
            //刷新界面
            mathLeftView.Refresh();

        }
        /// <summary>
        /// 每个信源是否合法
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private Boolean IsValidHandler(Signal signal)
        {
            // No signal is rejected here.
            Boolean isValid = true;
            return isValid;
        }
        /// <summary>
        /// 根据外部传入信源选定列表框信源
        /// </summary>
        /// <param name="sourceSignal"></param>
        public void SetInputSignal(Signal sourceSignal)
        {
            // The left view selects the given signal in its list box.
            mathLeftView.SetInputSignal(sourceSignal);//设置输入信源
        }
        /// <summary>
        /// 将数据更新到组
        /// </summary>
        public void SetGroupParam()
        {
        }
        /// <summary>
        /// 新建窗口时是否需要
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            // Reports that the window needs no setup when it is created.
            return false;
        }

        /// <summary>
        ///  资源释放退出
        /// </summary>
        public void Dispose()
        {
            // The target-signal subscription is detached before the handlers and the left view are
            // released.
            if (CurDesSignal != null)
            {
                CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
            }
            RemoveEvent();
            MouseLeftButtonDown -= FallWindow_MouseLeftButtonDown;
            mathLeftView.Dispose();
        }
        #endregion 外部调用

        /// <summary>
        /// Closing applies nothing, because every edit has already been pushed into the group.
        /// </summary>
        private void btnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// OK also only closes, since the grid and the count were written to the group as they
        /// changed.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
