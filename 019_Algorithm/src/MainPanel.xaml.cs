/*
 * Edits one shared MTS collection-condition object through a WPF panel and pushes every change to
 * the MTS side. SetInterface stores the analysis, signal-lookup and MTS interfaces, decides
 * whether the panel is read-only, builds the trigger-channel list and calls InitParam. InitParam
 * copies the condition into the controls with the handlers detached, then reattaches them. Each
 * handler writes a changed value into the condition and calls UpdateSampleParam, which downloads
 * the condition as XML and reruns InitParam, so the whole panel is redrawn from it. Two bound
 * collections hold the available and the selected MTS states.
 */
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;

//MTS采集包括以下几种情况：
//   1.有效值采集。不需要采集MTS和波形文件。单次采集。
//   2.MTS采集定时采集。有连续或单次采集。可能需要波形文件作为对比
//   3.MTS事件采集。需要波形文件。
//       1.单次采集
//       2.循环采集

namespace Algorithm
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : System.Windows.Controls.UserControl,AnalysisMainForm
    {

        /// <summary>
        /// Condition object returned by the analysis in SetInterface. Handlers change its fields in
        /// place and every control is refilled from it, so it is the single source of the panel's
        /// values. While it is null, InitParam leaves the controls at their defaults and never
        /// attaches handlers.
        /// </summary>
        private PlaneTrigCondition m_PlaneTrigCondition; //MTS采集条件

        /// <summary>
        /// Available states: every state reported by the MTS interface except those whose m_SIGID
        /// is already selected. It is bound to lbCanSelectPoint and is only cleared and refilled,
        /// never replaced, so the binding made in the constructor stays valid.
        /// </summary>
        private ObservableCollection<WPFMTSChn> m_LeftCanSelectPoints; //左边可用的MTS状态
        /// <summary>
        /// Selected states, rebuilt from m_SelMTSID on every refresh. The same instance feeds both
        /// lbSelectedPoint and the cbMTSSIGID combo, so emptying it also empties that combo.
        /// </summary>
        private ObservableCollection<WPFMTSChn> m_RightSelectedPoints; //右边已选的MTS状态

        private ILookupSignal m_ILookupSignal; //查信号接口
        private AnalysisMTS m_AnalysisMTS; //分析算法

        /// <summary>
        /// Source of the MTS state lists and the target of each parameter download.
        /// </summary>
        private IMTS m_IMTS; //获得MTS信息接口

        /// <summary>
        /// Signal type ids passed to FindSignal when the trigger-channel list is built; the
        /// constructor puts the single id 1 in it.
        /// </summary>
        private List<int> m_sourceSignalTypes; //事件采集通道类型
        /// <summary>
        /// Candidate trigger channels for cbTrigChannel, built once in SetInterface.
        /// GetSelectMTSChannel searches it, so it must exist before InitParam runs.
        /// </summary>
        private ObservableCollection<MTSChannel> m_lstMTSChannel; //第三张界面的查信号的信号源

        /// <summary>
        /// True when the panel is read-only. SetInterface sets it when the analysis is not online
        /// or the project's CS mode is 0.
        /// </summary>
        private bool m_IsAnalysis; //判断是否是分析模式
   
        #region 构造方法

        public MainPanel()
        {
            InitializeComponent();
            m_sourceSignalTypes = new List<int>();
            m_sourceSignalTypes.Add(1);

            m_LeftCanSelectPoints = new ObservableCollection<WPFMTSChn>();
            lbCanSelectPoint.ItemsSource = m_LeftCanSelectPoints;

            m_RightSelectedPoints = new ObservableCollection<WPFMTSChn>();
            lbSelectedPoint.ItemsSource = m_RightSelectedPoints;
            // The selected list doubles as the item source of the status combo, so cbMTSSIGID can
            // only offer states that are currently selected.
            cbMTSSIGID.ItemsSource = m_RightSelectedPoints;
        }

        #endregion

        #region 界面表现方法

        /// <summary>
        /// 初始化窗口参数
        /// </summary>
        private void InitParam()
        {
            m_IMTS.GetPlaneTrigCondition();//先取一次MTS采集参数

            // Without a condition there is nothing to show. Returning here also leaves the
            // handlers detached, so no control change is written anywhere.
            if (m_PlaneTrigCondition == null) return;

            // Handlers are detached first so that setting SelectedIndex, Value and IsChecked below
            // does not fire them. Otherwise each assignment could write back, download and call
            // InitParam again from inside itself.
            DelEvent();
            //第一张界面
            cbCollectDataMode.SelectedIndex = m_PlaneTrigCondition.m_CollectDataMode;
            cbEventMode.SelectedIndex = m_PlaneTrigCondition.m_EventMode;
            cbDataAverageType.SelectedIndex = m_PlaneTrigCondition.m_DataAverageType;
            nbAverageCounts.Value = m_PlaneTrigCondition.m_DataAveragePoint;
            ckDelMinMax.IsChecked = m_PlaneTrigCondition.m_DelMinMax;
            // The interval is parsed from its string form, and TryParse sets value to 0 if that
            // fails. If the field is single precision, the string route gives the short decimal
            // (0.1f shows as 0.1) rather than the widened binary value.
            double value=0;
            double.TryParse(m_PlaneTrigCondition.m_TimeInterval.ToString(), out value);
            nbTimeInterval.Value = value;
            nbTimes.Value = m_PlaneTrigCondition.m_Times;
            ckIsCycle.IsChecked = m_PlaneTrigCondition.m_IsCycle;

            //第二张界面
            txMTSFilePath.Text = m_PlaneTrigCondition.m_MTSFilePath;
            // The available list is rebuilt only when an MTS file path is set; with an empty path
            // it keeps whatever it held before.
            if (!String.IsNullOrEmpty(m_PlaneTrigCondition.m_MTSFilePath))
            {
                GetAllMTSStatus();
            }
            // Must run before GetMTSChn below, which looks up the stored status id in the selected
            // list that this call rebuilds.
            GetCheckedMTSStatus();

            //第三张界面
            double.TryParse(m_PlaneTrigCondition.m_TrigUpValue.ToString(), out value);
            nbTrigUpValue.Value = value;
            double.TryParse(m_PlaneTrigCondition.m_TrigLowValue.ToString(), out value);
            nbTrigLowValue.Value = value;
            ckTongbuMTSEvent.IsChecked = m_PlaneTrigCondition.m_TongbuMTSEvent;
            ckUseMTSSampleStatus.IsChecked = m_PlaneTrigCondition.m_UseMTSSampleStatus;
            // A result of -1, when the stored id is not among the selected states, leaves the
            // combo with no selection.
            cbMTSSIGID.SelectedIndex = GetMTSChn();
            // Index into m_lstMTSChannel, which SetInterface fills and binds before the first
            // call.
            cbTrigChannel.SelectedIndex = GetSelectMTSChannel();
            ckIsUseTrigChn.IsChecked = m_PlaneTrigCondition.m_UseTrigChan;
            ckCanHandelTrug.IsChecked = m_PlaneTrigCondition.m_EnableHandTrig;

            // Visibility depends on the combo indices set above, so this runs after them and
            // before AddEvent.
            ChangeControlStatus();
            // Reattached last. Because DelEvent ran first, each handler ends up subscribed once
            // however many refreshes happen.
            AddEvent();
        }

        /// <summary>
        /// 获取MTS状态
        /// </summary>
        /// <returns></returns>
        private int GetMTSChn()
        {
            // Linear scan comparing m_SIGID; the last match wins and -1 means none. With selected
            // ids X, Y, X and a stored id X, the result is 2.
            int selectindex = -1;
            for (int i = 0; i < m_RightSelectedPoints.Count ; i++)
            {
                if (m_PlaneTrigCondition.m_MTSSIGID == m_RightSelectedPoints[i].SelectedWPFMTSChn.m_SIGID)
                {
                    selectindex = i;
                }
            }

            return (selectindex);
        }

        /// <summary>
        /// 根据State号获得MTS通道名
        /// </summary>
        private MTSChn GetMTSChnFromGID(string gid)
        {
            // Queries the MTS interface on each call and returns the last status whose m_SIGID
            // equals gid. When no status has that id, it returns a freshly constructed MTSChn.
            MTSChn mtsChn = new MTSChn();
            List<MTSChn> lstMTSChn = m_IMTS.GetAllMTSStatus();
            foreach (MTSChn temp in lstMTSChn)
            {
                if (gid == temp.m_SIGID)
                {
                    mtsChn = temp;
                }
            }
            return (mtsChn);
        }

        /// <summary>
        /// //获得所有MTS状态
        /// </summary>
        private void GetAllMTSStatus()
        {
            // Filters the full status list by m_SIGID against the stored selection, so after a
            // refresh a state never appears on both sides. A null list from the MTS interface
            // leaves the available list untouched.
            List<MTSChn> lstMTSChn = m_IMTS.GetAllMTSStatus();
            List<MTSChn> lstSelectedMTSChn = m_PlaneTrigCondition.m_SelMTSID;

            if (lstMTSChn != null)
            {
                m_LeftCanSelectPoints.Clear();
                
                foreach (MTSChn temp in lstMTSChn)
                {
                    if (!ContaiSameMTS(temp, lstSelectedMTSChn))
                    {
                        WPFMTSChn wcn = new WPFMTSChn { SelectedWPFMTSChn = temp, SelectedMTSChnlName = temp.m_Name };
                        m_LeftCanSelectPoints.Add(wcn);
                    }
               }
            }
        }

        /// <summary>
        /// 判断两个MTS通道是否包含相同的MTS
        /// </summary>
        /// <param name="m_MTSChn"></param>
        /// <param name="lstSelectedMTSChn"></param>
        /// <returns></returns>
        private bool ContaiSameMTS(MTSChn m_MTSChn, List<MTSChn> lstSelectedMTSChn)
        {
            // Membership is decided by m_SIGID alone, and the loop stops at the first match. An
            // empty selection gives false.
            bool iscontaimtschn = false;
            foreach (MTSChn temp in lstSelectedMTSChn)
            {
                if (temp.m_SIGID == m_MTSChn.m_SIGID)
                {
                    iscontaimtschn = true;
                    break;
                }
            }
            return (iscontaimtschn);
        }

        /// <summary>
        /// //获得已选MTS状态
        /// </summary>
        private void GetCheckedMTSStatus()
        {
            // Each selected MTSChn is wrapped for display under its m_Name. A null selection list
            // leaves the right list as it was.
            List<MTSChn> lstMTSChn = m_PlaneTrigCondition.m_SelMTSID;

            if (lstMTSChn != null)
            {
                m_RightSelectedPoints.Clear();
                foreach (MTSChn temp in lstMTSChn)
                {
                    WPFMTSChn wcn = new WPFMTSChn { SelectedWPFMTSChn = temp, SelectedMTSChnlName = temp.m_Name };
                    m_RightSelectedPoints.Add(wcn);
                }
            }
        }

        /// <summary>
        /// 查可被选择的事件通道
        /// </summary>
        private ObservableCollection<MTSChannel> GetMTSChannel(List<int> typeIDS)
        {
            // This local shares the field's name but is a new collection; SetInterface assigns the
            // result to the field.
            ObservableCollection<MTSChannel> m_lstMTSChannel = new ObservableCollection<MTSChannel>();
            List<Signal> lstSignals = new List<Signal>();
            // FindSignal fills lstSignals by ref for the given type ids.
            m_ILookupSignal.FindSignal(typeIDS, ref lstSignals, true, false);

            foreach (Signal tempSignal in lstSignals)
            {
                // The four ids copied here (group, IP, cell and channel) are what
                // GetSelectMTSChannel and cbTrigChannel_SelectionChanged compare to identify a
                // channel.
                MTSChannel mtsChannel = new MTSChannel
                {
                    TrigChnName = tempSignal.GetName(),
                    m_TrigGroupID = tempSignal.GetChannelGroupID(),
                    m_TrigIP = tempSignal.GetMachineIP(),
                    m_TrigChn = tempSignal.GetChannelID(),
                    m_TrigCellID = tempSignal.GetMacCellID()
                };

                m_lstMTSChannel.Add(mtsChannel);
            }
            return (m_lstMTSChannel);
        }

        /// <summary>
        /// 选择通道
        /// </summary>
        private int GetSelectMTSChannel()
        {
            // A channel matches only when its group id, IP, cell id and channel id all equal the
            // stored trigger fields. The last match wins, and -1 means no selection.
            int selectIndex = -1;
            MTSChannel mtsChannel = new MTSChannel();

            for (int i = 0; i < m_lstMTSChannel.Count; i++)
            {
                if ((m_lstMTSChannel[i].m_TrigGroupID == m_PlaneTrigCondition.m_TrigGroupID) &&
                    (m_lstMTSChannel[i].m_TrigIP == m_PlaneTrigCondition.m_TrigIP) &&
                    (m_lstMTSChannel[i].m_TrigCellID == m_PlaneTrigCondition.m_TrigCellID) &&
                    (m_lstMTSChannel[i].m_TrigChn == m_PlaneTrigCondition.m_TrigChn))
                {
                    selectIndex = i;
                }
            }
            return (selectIndex);
        }

        /// <summary>
        /// 更新到算法中的采集参数
        /// </summary>
        private void UpdateSampleParam()
        {
            // Serialises the whole condition, not just the changed field, then refreshes every
            // control from it. Each handler calls this only when its value differs from the stored
            // one, so unchanged input causes no download.
            m_IMTS.DownLoadMTSParam(m_PlaneTrigCondition.ConvertToXML());
            InitParam();
        }

        /// <summary>
        /// 改变界面各个控件的状态
        /// </summary>
        private void ChangeControlStatus()
        {
            // Read-only mode first disables every editing control and hides the available list and
            // the move buttons. The later steps only enable controls with !m_IsAnalysis, which is
            // false here, so those controls stay disabled.
            if (m_IsAnalysis)
            {
                var enable = !m_IsAnalysis;

                cbCollectDataMode.IsEnabled = enable;
                cbEventMode.IsEnabled = enable;
                cbDataAverageType.IsEnabled = enable;
                nbAverageCounts.IsEnabled = enable;
                ckDelMinMax.IsEnabled = enable;
                nbTimeInterval.IsEnabled = enable;
                nbTimes.IsEnabled = enable;
                ckIsCycle.IsEnabled = enable;

                txMTSFilePath.IsEnabled = enable;
                btnMTSPath.IsEnabled = enable;
                btnAdd.IsEnabled = enable;
                btnRemove.IsEnabled = enable;
                btnAllAdd.IsEnabled = enable;
                btnAllRemove.IsEnabled = enable;
                ckTongbuMTSEvent.IsEnabled = enable;

                ckUseMTSSampleStatus.IsEnabled = enable;
                cbMTSSIGID.IsEnabled = enable;
                cbTrigChannel.IsEnabled = enable;
                nbTrigUpValue.IsEnabled = enable;
                nbTrigLowValue.IsEnabled = enable;
                ckIsUseTrigChn.IsEnabled = enable;
                ckCanHandelTrug.IsEnabled = enable;

                gdCanSelectPoint.Visibility = System.Windows.Visibility.Collapsed;
                gdButton.Visibility = System.Windows.Visibility.Collapsed;
            }

            // All mode-specific parts start hidden and are revealed below according to the current
            // selections. Outside read-only mode, controls not named here keep their current
            // enabled state.
            gdTimeCollect.Visibility = System.Windows.Visibility.Collapsed;
            gdMTSEventCollect.Visibility = System.Windows.Visibility.Collapsed;
            gdTrig.Visibility = System.Windows.Visibility.Collapsed;
            txEventMode.Visibility = System.Windows.Visibility.Collapsed;
            cbEventMode.Visibility = System.Windows.Visibility.Collapsed;


            // These four start disabled and are re-enabled only by the matching branches below.
            ckDelMinMax.IsEnabled = false;
            nbTimes.IsEnabled = !m_IsAnalysis;
            cbMTSSIGID.IsEnabled = false;
            cbTrigChannel.IsEnabled = false;


            //改变第一张界面的平均相关的东西
            txAverageCount.Visibility = System.Windows.Visibility.Collapsed;
            nbAverageCounts.Visibility = System.Windows.Visibility.Collapsed;
            ckDelMinMax.Visibility = System.Windows.Visibility.Collapsed;
            txDataAverage.Visibility = System.Windows.Visibility.Visible;
            cbDataAverageType.Visibility = System.Windows.Visibility.Visible;
            // Average type index 1 is the only choice that shows the point count and the min/max
            // option.
            if (cbDataAverageType.SelectedIndex == 1)
            {
                ckDelMinMax.Visibility = System.Windows.Visibility.Visible;
                ckDelMinMax.IsEnabled = !m_IsAnalysis;
                txAverageCount.Visibility = System.Windows.Visibility.Visible;
                nbAverageCounts.Visibility = System.Windows.Visibility.Visible;
            }

            // Index 1 shows the timed-collection group. With cycling on, the count box is
            // disabled; the flag is read from the condition rather than from the check box.
            if (cbCollectDataMode.SelectedIndex == 1)
            {
                gdTimeCollect.Visibility = System.Windows.Visibility.Visible;
                if (m_PlaneTrigCondition.m_IsCycle)
                {
                    nbTimes.IsEnabled = false;
                }
            }

            // Index 2 shows the event controls. Example, not read-only, event mode 0, sample
            // status on: the event-mode combo shows, the event and trigger groups stay hidden, and
            // cbMTSSIGID and cbTrigChannel are both enabled. Any other collect mode leaves all
            // three groups hidden.
            if (cbCollectDataMode.SelectedIndex == 2)
            {
                txEventMode.Visibility = System.Windows.Visibility.Visible;
                cbEventMode.Visibility = System.Windows.Visibility.Visible;
                gdMTSEventCollect.Visibility = System.Windows.Visibility.Visible;
                gdTrig.Visibility = System.Windows.Visibility.Visible;

                if (cbEventMode.SelectedIndex == 0)
                {
                    gdMTSEventCollect.Visibility = System.Windows.Visibility.Collapsed;
                    gdTrig.Visibility = System.Windows.Visibility.Collapsed;
                }
                if (m_PlaneTrigCondition.m_UseMTSSampleStatus)
                {
                    cbMTSSIGID.IsEnabled = !m_IsAnalysis;
                }
                cbTrigChannel.IsEnabled = !m_IsAnalysis;

            }
        }

        #endregion

        #region 处理界面事件

        /// <summary>
        /// 添加控件事件
        /// </summary>
        private void AddEvent()
        {
            // Must list the same handlers as DelEvent. A handler added here but not there would
            // fire during InitParam and gain one more subscription on every refresh.
            cbCollectDataMode.SelectionChanged += new SelectionChangedEventHandler(cbCollectDataMode_SelectionChanged);
            cbEventMode.SelectionChanged += new SelectionChangedEventHandler(cbEventMode_SelectionChanged);
            cbDataAverageType.SelectionChanged += new SelectionChangedEventHandler(cbDataAverageType_SelectionChanged);
            ckDelMinMax.Click += new RoutedEventHandler(ckDelMinMax_Click);
            nbTimeInterval.ValueChanged += new RoutedEventHandler(nbTimeInterval_ValueChanged);
            nbTimes.ValueChanged += new RoutedEventHandler(nbTimes_ValueChanged);
            btnMTSPath.Click += new RoutedEventHandler(btnMTSPath_Click);
            btnAdd.Click += new RoutedEventHandler(btnAdd_Click);
            btnRemove.Click += new RoutedEventHandler(btnRemove_Click);
            btnAllAdd.Click += new RoutedEventHandler(btnAllAdd_Click);
            btnAllRemove.Click += new RoutedEventHandler(btnAllRemove_Click);
            ckUseMTSSampleStatus.Click += new RoutedEventHandler(ckUseMTSSampleStatus_Click);
            cbMTSSIGID.SelectionChanged += new SelectionChangedEventHandler(cbMTSSIGID_SelectionChanged);
            cbTrigChannel.SelectionChanged += new SelectionChangedEventHandler(cbTrigChannel_SelectionChanged);
            nbTrigUpValue.ValueChanged += new RoutedEventHandler(nbTrigUpValue_ValueChanged);
            nbTrigLowValue.ValueChanged += new RoutedEventHandler(nbTrigLowValue_ValueChanged);
            ckIsCycle.Click += new RoutedEventHandler(ckIsCycle_Click);
            nbAverageCounts.ValueChanged += new RoutedEventHandler(nbAverageCounts_ValueChanged);
            ckTongbuMTSEvent.Click += new RoutedEventHandler(ckTongbuMTSEvent_Click);
            lbCanSelectPoint.MouseDoubleClick += new MouseButtonEventHandler(lbCanSelectPoint_MouseDoubleClick);
            lbSelectedPoint.MouseDoubleClick += new MouseButtonEventHandler(lbSelectedPoint_MouseDoubleClick);
            ckCanHandelTrug.Click += new RoutedEventHandler(ckCanHandelTrug_Click);
            ckIsUseTrigChn.Click += new RoutedEventHandler(ckIsUseTrigChn_Click);
        }
        
        /// <summary>
        /// 删除控件事件
        /// </summary>
        private void DelEvent()
        {
            // Removing a delegate that is not subscribed does nothing, so this is harmless on the
            // first InitParam, before AddEvent has run. The new delegates match the subscribed
            // ones because they wrap the same method on the same instance.
            cbCollectDataMode.SelectionChanged -= new SelectionChangedEventHandler(cbCollectDataMode_SelectionChanged);
            cbEventMode.SelectionChanged -= new SelectionChangedEventHandler(cbEventMode_SelectionChanged);
            cbDataAverageType.SelectionChanged -= new SelectionChangedEventHandler(cbDataAverageType_SelectionChanged);
            ckDelMinMax.Click -= new RoutedEventHandler(ckDelMinMax_Click);
            nbTimeInterval.ValueChanged -= new RoutedEventHandler(nbTimeInterval_ValueChanged);
            nbTimes.ValueChanged -= new RoutedEventHandler(nbTimes_ValueChanged);
            btnMTSPath.Click -= new RoutedEventHandler(btnMTSPath_Click);
            btnAdd.Click -= new RoutedEventHandler(btnAdd_Click);
            btnRemove.Click -= new RoutedEventHandler(btnRemove_Click);
            btnAllAdd.Click -= new RoutedEventHandler(btnAllAdd_Click);
            btnAllRemove.Click -= new RoutedEventHandler(btnAllRemove_Click);
            ckUseMTSSampleStatus.Click -= new RoutedEventHandler(ckUseMTSSampleStatus_Click);
            cbMTSSIGID.SelectionChanged -= new SelectionChangedEventHandler(cbMTSSIGID_SelectionChanged);
            cbTrigChannel.SelectionChanged -= new SelectionChangedEventHandler(cbTrigChannel_SelectionChanged);
            nbTrigUpValue.ValueChanged -= new RoutedEventHandler(nbTrigUpValue_ValueChanged);
            nbTrigLowValue.ValueChanged -= new RoutedEventHandler(nbTrigLowValue_ValueChanged);
            ckIsCycle.Click -= new RoutedEventHandler(ckIsCycle_Click);
            nbAverageCounts.ValueChanged -= new RoutedEventHandler(nbAverageCounts_ValueChanged);
            ckTongbuMTSEvent.Click -= new RoutedEventHandler(ckTongbuMTSEvent_Click);
            lbCanSelectPoint.MouseDoubleClick -= new MouseButtonEventHandler(lbCanSelectPoint_MouseDoubleClick);
            lbSelectedPoint.MouseDoubleClick -= new MouseButtonEventHandler(lbSelectedPoint_MouseDoubleClick);
            ckCanHandelTrug.Click -= new RoutedEventHandler(ckCanHandelTrug_Click);
            ckIsUseTrigChn.Click -= new RoutedEventHandler(ckIsUseTrigChn_Click);
        }

        /// <summary>
        /// 改变是否使用触发通道
        /// </summary>
        private void ckIsUseTrigChn_Click(object sender, RoutedEventArgs e)
        {
            // Every handler below compares the control with the stored field and writes and
            // downloads only on a difference. The direct cast requires IsChecked to hold a value.
            Boolean isChecked = (bool)ckIsUseTrigChn.IsChecked;
            if (isChecked != m_PlaneTrigCondition.m_UseTrigChan)
            {
                m_PlaneTrigCondition.m_UseTrigChan = isChecked;
                UpdateSampleParam();
            }
        }

        /// <summary>
        /// 改变是否允许界面触发
        /// </summary>
        private void ckCanHandelTrug_Click(object sender, RoutedEventArgs e)
        {
            // Stored as m_EnableHandTrig; the refresh redraws the box from that field.
            Boolean isChecked = (bool)ckCanHandelTrug.IsChecked;
            if (isChecked != m_PlaneTrigCondition.m_EnableHandTrig)
            {
                m_PlaneTrigCondition.m_EnableHandTrig = isChecked;
                UpdateSampleParam();
            }
        }

        /// <summary>
        /// 改变是否为循环采集
        /// </summary>
        private void ckIsCycle_Click(object sender, RoutedEventArgs e)
        {
            // The refresh runs ChangeControlStatus, which disables the count box in timed mode
            // while cycling is on.
            Boolean isChecked = (bool)ckIsCycle.IsChecked;
            if (isChecked != m_PlaneTrigCondition.m_IsCycle)
            {
                m_PlaneTrigCondition.m_IsCycle = isChecked;
                UpdateSampleParam();
            }
        }

        /// <summary>
        /// 将右边的点全部移动到左边
        /// </summary>
        private void btnAllRemove_Click(object sender, RoutedEventArgs e)
        {
            // Refills the available list with every state from the MTS interface, unfiltered, and
            // empties the selection. If the interface returns null, neither list changes and
            // nothing is downloaded.
            List<MTSChn> lstMTSChn = m_IMTS.GetAllMTSStatus();

            if (lstMTSChn != null)
            {
                m_LeftCanSelectPoints.Clear();
                foreach (MTSChn temp in lstMTSChn)
                {
                    WPFMTSChn wcn = new WPFMTSChn { SelectedWPFMTSChn = temp, SelectedMTSChnlName = temp.m_Name };
                    m_LeftCanSelectPoints.Add(wcn);
                }
                m_RightSelectedPoints.Clear();
                SetSelMTSID();
            }
        }

        /// <summary>
        /// 左边的MTS状态都移到右边
        /// </summary>
        private void btnAllAdd_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of btnAllRemove_Click: every state becomes selected, and SetSelMTSID then
            // downloads the new selection.
            List<MTSChn> lstMTSChn = m_IMTS.GetAllMTSStatus();

            if (lstMTSChn != null)
            {
                m_RightSelectedPoints.Clear();
                foreach (MTSChn temp in lstMTSChn)
                {
                    WPFMTSChn wcn = new WPFMTSChn { SelectedWPFMTSChn = temp, SelectedMTSChnlName = temp.m_Name };
                    m_RightSelectedPoints.Add(wcn);
                }
                m_LeftCanSelectPoints.Clear();
                SetSelMTSID();
            }
        }

        /// <summary>
        /// 根据界面设置已选列表
        /// </summary>
        private void SetSelMTSID()
        {
            // Stores the underlying MTSChn objects, in the order shown, as the new selection.
            m_PlaneTrigCondition.m_SelMTSID = m_RightSelectedPoints.Select(item => item.SelectedWPFMTSChn).ToList();
            // An empty selection also clears the stored status id, because cbMTSSIGID then has no
            // items to pick from.
            if (m_PlaneTrigCondition.m_SelMTSID.Count <= 0)
            {
                m_PlaneTrigCondition.m_MTSSIGID = "";
            }
            // The download and refresh come first, and the refresh rebuilds the selected list from
            // the new selection. Only after that is the analysis told to reload it.
            UpdateSampleParam();
            m_AnalysisMTS.SetSelMTSID();
        }

        /// <summary>
        /// 将右边的点移动到左边
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // Moves the same wrapper object between the two lists. With nothing selected, the
            // click does nothing.
            WPFMTSChn mtsChn = lbSelectedPoint.SelectedItem as WPFMTSChn;

            if (mtsChn != null)
            {
                m_LeftCanSelectPoints.Add(mtsChn);
                m_RightSelectedPoints.Remove(mtsChn);
                SetSelMTSID();
            }
        }

        /// <summary>
        /// 将左边的点移动到右边
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The item is added to the right list before it is removed from the left. The refresh
            // in SetSelMTSID then rebuilds the selected wrappers from the stored selection.
            WPFMTSChn mtsChn = lbCanSelectPoint.SelectedItem as WPFMTSChn;

            if (mtsChn != null)
            {
                m_RightSelectedPoints.Add(mtsChn);
                m_LeftCanSelectPoints.Remove(mtsChn);
                SetSelMTSID();
            }
        }

        /// <summary>
        /// 将左边的点双击移动到右边
        /// </summary>
        private void lbCanSelectPoint_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Uses SelectedItem, not the item under the pointer, so a double-click on empty space
            // moves whatever was last selected.
            WPFMTSChn mtsChn = lbCanSelectPoint.SelectedItem as WPFMTSChn;
            if (mtsChn != null)
            {
                m_RightSelectedPoints.Add(mtsChn);
                m_LeftCanSelectPoints.Remove(mtsChn);
                SetSelMTSID();
            }
        }

        /// <summary>
        /// 将右边的点双击移动到左边
        /// </summary>
        private void lbSelectedPoint_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Same move as btnRemove_Click, triggered by a double-click and subject to the same
            // SelectedItem rule.
            WPFMTSChn mtsChn = lbSelectedPoint.SelectedItem as WPFMTSChn;
            if (mtsChn != null)
            {
                m_LeftCanSelectPoints.Add(mtsChn);
                m_RightSelectedPoints.Remove(mtsChn);
                SetSelMTSID();
            }
        }

        /// <summary>
        /// 选择硬盘上的MTS文件
        /// </summary>
        private void btnMTSPath_Click(object sender, RoutedEventArgs e)
        {
            // WinForms dialog limited to a single .dat file.
            OpenFileDialog mtsOpenFileDialog = new OpenFileDialog();
            mtsOpenFileDialog.Multiselect = false;
            mtsOpenFileDialog.Filter = "MTS文件(*.dat)|*.dat";

            string strMTSPath = m_PlaneTrigCondition.m_MTSFilePath;

            // Cancelling keeps the previous path. That path is still written back and downloaded,
            // so the panel refreshes either way.
            if (mtsOpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    strMTSPath = mtsOpenFileDialog.FileName;
                }
                catch
                { }
            }
            m_PlaneTrigCondition.m_MTSFilePath = strMTSPath;
            UpdateSampleParam();
        }

        /// <summary>
        /// 采集次数
        /// </summary>
        private void nbTimes_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The cast truncates, so a fractional value such as 3.7 is stored as 3.
            Int32 timesArg = (Int32)nbTimes.Value;
            if (timesArg != m_PlaneTrigCondition.m_Times)
            {
                m_PlaneTrigCondition.m_Times = timesArg;
                UpdateSampleParam();
            }
        }

        /// <summary>
        ///时间间隔 
        /// </summary>
        private void nbTimeInterval_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Compared with a 1e-7 tolerance so that rounding the box value to Single does not
            // count as a change. Example: stored 0.5 and box 0.5 give a difference of 0 and no
            // download.
            Single timeIntervalArg = (Single)nbTimeInterval.Value;
            if (Math.Abs(timeIntervalArg - m_PlaneTrigCondition.m_TimeInterval) > 0.0000001)
            {
                m_PlaneTrigCondition.m_TimeInterval = timeIntervalArg;
                UpdateSampleParam();
            }
        }

        /// <summary>
        /// 是否去除极大极小值
        /// </summary>
        private void ckDelMinMax_Click(object sender, RoutedEventArgs e)
        {
            // This box is visible and enabled only while average type 1 is chosen.
            Boolean isChecked = (bool)ckDelMinMax.IsChecked;
            if (isChecked != m_PlaneTrigCondition.m_DelMinMax)
            {
                m_PlaneTrigCondition.m_DelMinMax = isChecked;
                UpdateSampleParam();
            }
        }

        /// <summary>
        /// ModeTypem统计方式
        /// </summary>
        private void cbDataAverageType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is cast to Byte; in an unchecked context, no selection (-1) would
            // become 255.
            Byte modeTypeArg = (Byte)cbDataAverageType.SelectedIndex;
            if (modeTypeArg != m_PlaneTrigCondition.m_DataAverageType)
            {
                m_PlaneTrigCondition.m_DataAverageType = modeTypeArg;
                UpdateSampleParam();
            }
        }

        /// <summary>
        /// 采集类型
        /// </summary>
        private void cbCollectDataMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // DataModeChanged notifies the analysis even when the stored mode did not change.
            Byte collectTypeArg = (Byte)cbCollectDataMode.SelectedIndex;
            if (collectTypeArg != m_PlaneTrigCondition.m_CollectDataMode)
            {
                m_PlaneTrigCondition.m_CollectDataMode = collectTypeArg;
                UpdateSampleParam();
            }

            DataModeChanged();
        }

        /// <summary>
        /// 事件方式
        /// </summary>
        private void cbEventMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // After the refresh, event mode 0 hides the event and trigger groups. The analysis is
            // notified either way.
            Byte evenModeArg = (Byte)cbEventMode.SelectedIndex;
            if (evenModeArg != m_PlaneTrigCondition.m_EventMode)
            {
                m_PlaneTrigCondition.m_EventMode = evenModeArg;
                UpdateSampleParam();
            }

            DataModeChanged();
        }

        /// <summary>
        /// 触发通道电压下限
        /// </summary>
        private void nbTrigLowValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            // A low value that is not below the stored upper limit is not stored, yet the refresh
            // still runs and puts the stored value back into the box. Example: upper limit 5,
            // typed 6: the low limit stays and the box reverts.
            Single trigLowValueArg = (Single)nbTrigLowValue.Value;
            if (Math.Abs(trigLowValueArg - m_PlaneTrigCondition.m_TrigLowValue) > 0.0000001)
            {
                if (trigLowValueArg < m_PlaneTrigCondition.m_TrigUpValue)
                {
                    m_PlaneTrigCondition.m_TrigLowValue = trigLowValueArg;
                }
                UpdateSampleParam();
            }
        }

        /// <summary>
        /// 触发通道电压上限
        /// </summary>
        private void nbTrigUpValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Mirror rule: the upper limit is kept only when it is above the stored low limit;
            // otherwise the refresh restores the box.
            Single trigUpValueArg = (Single)nbTrigUpValue.Value;
            if (Math.Abs(trigUpValueArg - m_PlaneTrigCondition.m_TrigUpValue) > 0.0000001)
            {
                if (trigUpValueArg > m_PlaneTrigCondition.m_TrigLowValue)
                {
                    m_PlaneTrigCondition.m_TrigUpValue = trigUpValueArg;
                }
                UpdateSampleParam();
            }
        }

        /// <summary>
        /// 改变触发通道
        /// </summary>
        private void cbTrigChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null item, as when the combo has no selection, is ignored.
            MTSChannel channel = cbTrigChannel.SelectedItem as MTSChannel;
            if (channel == null)
                return;
            // The channel counts as changed if any of its four ids differs. All four are then
            // copied together, so the stored trigger never mixes ids from two channels.
            if ((channel.m_TrigIP != m_PlaneTrigCondition.m_TrigIP) ||
                (channel.m_TrigGroupID != m_PlaneTrigCondition.m_TrigGroupID) ||
                (channel.m_TrigChn != m_PlaneTrigCondition.m_TrigChn) ||
                (channel.m_TrigCellID != m_PlaneTrigCondition.m_TrigCellID))
            {
                m_PlaneTrigCondition.m_TrigIP = channel.m_TrigIP;
                m_PlaneTrigCondition.m_TrigGroupID = channel.m_TrigGroupID;
                m_PlaneTrigCondition.m_TrigChn = channel.m_TrigChn;
                m_PlaneTrigCondition.m_TrigCellID = channel.m_TrigCellID;
                UpdateSampleParam();
            }
        }

        /// <summary>
        /// 改变MTS状态通道
        /// </summary>
        private void cbMTSSIGID_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the status id is stored from the chosen wrapper.
            WPFMTSChn chn = cbMTSSIGID.SelectedItem as WPFMTSChn;
            if (chn == null) return;
            if (chn.SelectedWPFMTSChn.m_SIGID != m_PlaneTrigCondition.m_MTSSIGID)
            {
                m_PlaneTrigCondition.m_MTSSIGID = chn.SelectedWPFMTSChn.m_SIGID;
                UpdateSampleParam();
            }
        }

        /// <summary>
        /// 是否使用MTS的简易状态
        /// </summary>
        private void ckUseMTSSampleStatus_Click(object sender, RoutedEventArgs e)
        {
            // After the refresh, cbMTSSIGID is enabled only while this flag is on, in collect mode
            // 2 and outside read-only mode.
            Boolean isChecked = (bool)ckUseMTSSampleStatus.IsChecked;
            if (isChecked != m_PlaneTrigCondition.m_UseMTSSampleStatus)
            {
                m_PlaneTrigCondition.m_UseMTSSampleStatus = isChecked;
                UpdateSampleParam();
            }
            DataModeChanged();
        }

        /// <summary>
        /// 是否同步采集
        /// </summary>
        private void ckTongbuMTSEvent_Click(object sender, RoutedEventArgs e)
        {
            Boolean isChecked = (bool)ckTongbuMTSEvent.IsChecked;
            if (isChecked != m_PlaneTrigCondition.m_TongbuMTSEvent)
            {
                m_PlaneTrigCondition.m_TongbuMTSEvent = isChecked;
                UpdateSampleParam();
            }
        }

        /// <summary>
        /// 数据分段统计点数
        /// </summary>
        private void nbAverageCounts_ValueChanged(object sender, RoutedEventArgs e)
        {
           // The cast truncates a fractional count. The box is shown only for average type 1.
           Int32 counts=(Int32)nbAverageCounts.Value;
           if (counts != m_PlaneTrigCondition.m_DataAveragePoint)
           {
               m_PlaneTrigCondition.m_DataAveragePoint = counts;
               UpdateSampleParam();
           }
        }

        #endregion

        #region 实现Analysis接口

        /// <summary>
        /// 获得界面实现的接口
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.UserControl GetUserControl()
        {
            // Returns the panel itself for the host to place.
            return this;
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public void SetInterface(Analysis analysis, ILookupSignal lookupSignal, IProject project)
        {
            // analysis must be an AnalysisMTS. The as-cast otherwise gives null, and the next use
            // of m_AnalysisMTS fails.
            m_AnalysisMTS = analysis as AnalysisMTS;
            this.m_ILookupSignal = lookupSignal;
            m_IMTS = project.GetMTSQuery();
            m_PlaneTrigCondition = m_AnalysisMTS.GetTrigCondition();
            // Read-only unless the analysis is online and the project's CS mode is not 0. Online
            // with mode 1 is editable; offline or mode 0 is not.
            if (m_AnalysisMTS.IsOnLine)
            {
                m_IsAnalysis = false;
            }
            else
            {
                m_IsAnalysis = true;
            }
            if (project.GetCSMode()==0)//仿真模式
            {
                m_IsAnalysis = true;
            }
            // Built and bound before InitParam, because InitParam selects a trigger channel by its
            // index in this list.
            m_lstMTSChannel = GetMTSChannel(m_sourceSignalTypes);
            cbTrigChannel.ItemsSource = m_lstMTSChannel;
            InitParam();
            
        }

        public void Dispose()
        {
            // Handlers are detached first, so the selection changes caused by clearing the bound
            // collections reach no handler and nothing is downloaded.
            DelEvent();
            m_LeftCanSelectPoints.Clear();
            m_RightSelectedPoints.Clear();
            m_lstMTSChannel.Clear();
        }

       

        //通知界面改变
        private void DataModeChanged()
        {
            // Forwards the notification to the analysis. It is called by the collect-mode,
            // event-mode and sample-status handlers.
            m_AnalysisMTS.DataModeChanged();
        }

        #endregion
    }
}
