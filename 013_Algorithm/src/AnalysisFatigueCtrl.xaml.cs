/*
 * Edits one fatigue analysis group through a WPF control. It chooses or creates the group, lists
 * the output channels of matching source groups found in the project's runs, and turns each
 * checked channel into a fatigue algorithm. It also previews the selected material's S-N and ε-N
 * curves and runs the calculation in the background. The host calls SetInterface, which picks a
 * group in LoadGroup and hands it to Init; Init rebuilds the channel list, the settings and the
 * charts with every handler detached, then reattaches them. Afterwards each control handler writes
 * its value straight into m_FatigueGroup, the state all members share, and toggling the
 * whole-project box swaps that group and runs Init again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Display;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 疲劳分析控件
    /// </summary>
    public partial class AnalysisFatigueCtrl : UserControl, AnalysisMainForm, IDisposable
    {
        /// <summary>
        /// Set only by SetInterface. Its Groups, its project and its group-creating methods are the
        /// source of every group this control loads, so SetInterface must run before any handler
        /// fires.
        /// </summary>
        private DHAnalysis m_DHAnalysis;
        private ILookupSignal m_ILookupSignal;
        /// <summary>
        /// Backs listInputChannel from the constructor on, so clearing and refilling it in
        /// InitSignal updates the list directly. The first entry added is the row named by
        /// m_CkAllTag, and each later entry carries one channel's signals.
        /// </summary>
        private ObservableCollection<WpfSignal> m_WpfSignals = new ObservableCollection<WpfSignal>();
        /// <summary>
        /// The group being edited. Every setting handler and both signal-check handlers write into
        /// it, and Init replaces it.
        /// </summary>
        private FatigueGroup m_FatigueGroup;
        /// <summary>
        /// Rebuilt in Init for the current group; it decides which listed channels start out
        /// checked.
        /// </summary>
        private SignalValidation m_SignalValidation;
        /// <summary>
        /// Recreated by OpenFileWatch on each AddEvent call, after the earlier instance is
        /// disposed.
        /// </summary>
        private FileSystemWatcher fileWatcher;

        private Task m_CalTask;
        private CancellationTokenSource m_CancelTokenSource;

        /// <summary>
        /// Localized text used both as the name of the first list row and as the Tag value that
        /// SetCkAllVisible looks for.
        /// </summary>
        private string m_CkAllTag = ObdeVio.MultiLanguage.GetText(MultiLanguageString.Src_AnalysisFatigueCtrl_Xaml_P0);
        /// <summary>
        /// These three localized names are compared with each group's algorithm name in InitSignal.
        /// Only groups whose name equals one of them supply channels, so the comparison follows the
        /// current language's text.
        /// </summary>
        private string YBH_GROUP = ObdeVio.MultiLanguage.GetText(MultiLanguageString.Common_CalLinearAlg_CurrentGroup_YBH);
        private string FILTER_GROUP = ObdeVio.MultiLanguage.GetText(MultiLanguageString.Common_CalLinearAlg_CurrentGroup_FilterCurve);
        private string ANALOG_GROUP = ObdeVio.MultiLanguage.GetText(MultiLanguageString.Common_CalLinearAlg_CurrentGroup_AnalogVoltage);

        public AnalysisFatigueCtrl()
        {
            // The list is bound once here, and later refills reuse the same collection instance,
            // so the binding never needs renewing.
            InitializeComponent();
            listInputChannel.ItemsSource = m_WpfSignals;
            // Unloading the control disposes both preview charts and detaches the file watcher
            // handler.
            Unloaded += AnalysisFatigueCtrl_Unloaded;
        }

        void AnalysisFatigueCtrl_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// watch Material.xml 文件
        /// </summary>
        public void OpenFileWatch()
        {
            // Turning off events and detaching the handler before disposing keeps a replaced
            // watcher from firing into this control. It also keeps repeated AddEvent calls from
            // stacking handlers.
            if (fileWatcher != null)
            {
                fileWatcher.EnableRaisingEvents = false;
                fileWatcher.Changed -= fileWatcher_Changed;
                fileWatcher.Dispose();
            }
            // The watched folder is the config directory plus a subfolder named by the current
            // language type, so each language has its own Material.xml. Only last-write changes to
            // that file name raise Changed.
            fileWatcher = new FileSystemWatcher(Path.Combine(Utility.CfgDir, MultiLanguage.LanguageType));
            fileWatcher.NotifyFilter = NotifyFilters.LastWrite;
            fileWatcher.Filter = "Material.xml";
            fileWatcher.Changed += fileWatcher_Changed;
            fileWatcher.EnableRaisingEvents = true;
        }
        /// <summary>
        /// 材料更新，更新控件
        /// </summary>
        void fileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Changed is raised off the UI thread, so the combo box update is queued on the
            // dispatcher. By then AddEvent has attached combMaterialList_SelectionChanged, so
            // resetting the items and selection also redraws the curves and stores the material in
            // the group.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                //重新加载组合框
                var materialList = MaterialManager.GetMaterialList();
                combMaterialList.ItemsSource = materialList;
                // The group's material stays selected if its ID still appears in the reloaded
                // list. If it was removed, or no ID was stored, the first entry is chosen instead.
                if (!string.IsNullOrEmpty(m_FatigueGroup.GetSelectedMaterial().MaterialID) && materialList.Exists(t => t.MaterialID == m_FatigueGroup.GetSelectedMaterial().MaterialID))
                {
                    combMaterialList.SelectedValue = m_FatigueGroup.GetSelectedMaterial().MaterialID;
                }
                else
                {
                    combMaterialList.SelectedIndex = 0;
                }
                return;
            }));
        }
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="group">疲劳组</param>
        /// <param name="ilookupSignal">信号搜索</param>
        internal void Init(FatigueGroup group, ILookupSignal ilookupSignal)
        {
            // Handlers are detached first so that loading values into the controls in InitUI does
            // not fire them and write values back into the group mid-load.
            RemoveEvent();
            m_FatigueGroup = group;
            m_ILookupSignal = ilookupSignal;

            // The validation object is built before InitSignal because InitSignal uses it to
            // preset each row's check state.
            m_SignalValidation = new SignalValidation(m_FatigueGroup);
            InitSignal(group, ilookupSignal);
            // InitUI must come before InitChat, which draws the curves of whatever material InitUI
            // selected. The material SelectionChanged handler is not attached yet, so InitChat
            // draws them explicitly.
            InitUI();
            InitChat();
            // AddEvent also restarts the file watcher.
            AddEvent();
        }
        /// <summary>
        /// 加载相对应的分析组
        /// </summary>
        private void LoadGroup()
        {
            FatigueGroup loadGroup = null;
            // With exactly one group in the analysis, that group is used unless it is flagged as a
            // whole-project analysis. In that case the project-level group is looked up with
            // FindPrjGroup and created if none is found. With zero or several groups, a fresh
            // group is created.
            if (m_DHAnalysis.Groups.Count == 1)
            {
                loadGroup = m_DHAnalysis.Groups[0] as FatigueGroup;
                //如果是分析工程
                if (loadGroup.GetIsAnalysisProject())
                {
                    var list = m_DHAnalysis.FindPrjGroup(3);
                    if (list.Count > 0)
                    {
                        loadGroup = list[0] as FatigueGroup;
                    }
                    else
                    {
                        loadGroup = m_DHAnalysis.PrjAnalysisCreateGroup(3) as FatigueGroup;
                    }
                }
            }
            else
            {
                //创建分析组
                loadGroup = m_DHAnalysis.CreateGroup(0) as FatigueGroup;
            }
            // Whatever group is chosen goes through the full Init, so all lists and controls
            // reflect it.
            Init(loadGroup, m_ILookupSignal);
        }
        #region 初始化
        /// <summary>
        /// 界面初始化
        /// </summary>
        public void InitUI()
        {
            // Both method boxes get int-keyed dictionaries, and the group's stored int values are
            // assigned as SelectedValue. The keys returned by the two helpers must therefore match
            // what the group stores.
            combCalculateMethodType.ItemsSource = GetCalculateMethodTypes();
            combFatigueMethodType.ItemsSource = GetFatigueMethodTypes();
            combMaterialList.ItemsSource = MaterialManager.GetMaterialList();

            combCalculateMethodType.SelectedValue = m_FatigueGroup.GetCalculateMethodType();
            combFatigueMethodType.SelectedValue = m_FatigueGroup.GetFatigueMethodType();
            txtRangeNum.Value = m_FatigueGroup.GetRangeNum();
            txtWorkTimeOneDay.Value = m_FatigueGroup.GetWorkTimeOneDay();
            txtWorkTimeOneYear.Value = m_FatigueGroup.GetWorkTimeOneYear();
            txtHasWorkTime.Value = m_FatigueGroup.GetHasWorkTime();
            txtRemoveLoopPer.Value = m_FatigueGroup.GetRemoveLoopPer();

            ckbIsRemoveLoop.IsChecked = m_FatigueGroup.GetIsRemoveLoop();
            ckbIsRemoveUnusualPoint.IsChecked = m_FatigueGroup.GetIsRemoveUnusualPoint();
            ckbIsRemoveTrend.IsChecked = m_FatigueGroup.GetIsRemoveTrend();
            ckbIsAllPro.IsChecked = m_FatigueGroup.GetIsAnalysisProject();
            //根据组赋值，如果未选择，就默认选中第一项
            if (!string.IsNullOrEmpty(m_FatigueGroup.GetSelectedMaterial().MaterialID))
            {
                combMaterialList.SelectedValue = m_FatigueGroup.GetSelectedMaterial().MaterialID;
            }
            else
            {
                combMaterialList.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// 获取疲劳计算方式
        /// </summary>
        private Dictionary<int, string> GetCalculateMethodTypes()
        {
            // Only key 0 exists, so this box can only set the calculation method to 0.
            return new Dictionary<int, string>() { { 0, ObdeVio.MultiLanguage.GetText(MultiLanguageString.Src_AnalysisFatigueCtrl_Xaml_S) } };
        }
        /// <summary>
        /// 获取疲劳分析方式
        /// </summary>
        private Dictionary<int, string> GetFatigueMethodTypes()
        {
            // Key 0 is S-N and key 1 is ε-N. btCal_Click reads the same stored value, and 0
            // selects the S-N progress count.
            return new Dictionary<int, string>() { { 0, "S-N" }, { 1, "ε-N" } };
        }
        #endregion
        #region 消息绑定
        /// <summary>
        /// 添加事件
        /// </summary>
        public void AddEvent()
        {
            // Both method boxes share one handler, which tells them apart by control Name; the
            // five numeric boxes and the four check boxes are grouped the same way.
            combCalculateMethodType.SelectionChanged += ComboBox_SelectionChanged;
            combFatigueMethodType.SelectionChanged += ComboBox_SelectionChanged;
            combMaterialList.SelectionChanged += combMaterialList_SelectionChanged;
            txtRangeNum.ValueChanged += TextBox_Changed;
            txtWorkTimeOneDay.ValueChanged += TextBox_Changed;
            txtWorkTimeOneYear.ValueChanged += TextBox_Changed;
            txtHasWorkTime.ValueChanged += TextBox_Changed;
            txtRemoveLoopPer.ValueChanged += TextBox_Changed;
            ckbIsRemoveLoop.Click += CheckBox_Click;
            ckbIsRemoveTrend.Click += CheckBox_Click;
            ckbIsRemoveUnusualPoint.Click += CheckBox_Click;
            ckbIsAllPro.Click += CheckBox_Click;
            OpenFileWatch();
        }
        /// <summary>
        /// 删除事件
        /// </summary>
        public void RemoveEvent()
        {
            // Must mirror AddEvent exactly, since any handler left out here would be attached
            // twice after the next Init.
            combCalculateMethodType.SelectionChanged -= ComboBox_SelectionChanged;
            combFatigueMethodType.SelectionChanged -= ComboBox_SelectionChanged;
            combMaterialList.SelectionChanged -= combMaterialList_SelectionChanged;
            txtRangeNum.ValueChanged -= TextBox_Changed;
            txtWorkTimeOneDay.ValueChanged -= TextBox_Changed;
            txtWorkTimeOneYear.ValueChanged -= TextBox_Changed;
            txtHasWorkTime.ValueChanged -= TextBox_Changed;
            txtRemoveLoopPer.ValueChanged -= TextBox_Changed;
            ckbIsRemoveLoop.Click -= CheckBox_Click;
            ckbIsRemoveTrend.Click -= CheckBox_Click;
            ckbIsRemoveUnusualPoint.Click -= CheckBox_Click;
            ckbIsAllPro.Click -= CheckBox_Click;
        }
        #endregion
        #region 实现父类方法
        public UserControl GetUserControl()
        {
            // Returns the control itself for the host to place.
            return this;
        }

        public void SetInterface(Analysis analysis, ILookupSignal lookupSignal, IProject project)
        {
            // The analysis is stored as a DHAnalysis, and then LoadGroup selects the group and
            // runs Init.
            m_DHAnalysis = analysis as DHAnalysis;
            m_ILookupSignal = lookupSignal;
            LoadGroup();
        }
        #endregion
        #region 信号初始化

        /// <summary>
        /// 信号加载
        /// </summary>
        /// <param name="group"></param>
        public void InitSignal(FatigueGroup group, ILookupSignal ilookupSignal)
        {
            // The list is emptied first, so every early return below leaves it empty rather than
            // holding the previous group's channels.
            ClearWpfSignals();
            //获取符合的信号
            IProject iProject = m_DHAnalysis.m_Project;
            // Holds one inner list per scanned run, each containing that run's qualifying groups.
            List<List<Group>> grouplist = new List<List<Group>>();//这是组列表，用来存放符合的组
            foreach (RunInfo runInfo in iProject.GetRunInfo())
            {
                var group1 = new List<Group>();
                // Only active runs are scanned, unless the group is a whole-project analysis, in
                // which case every run is. A scanned run adds its list even when that list is
                // empty.
                if (group.GetIsAnalysisProject() || runInfo.Active)
                {
                    IRun iRun = iProject.GetIRun(runInfo.RunSerialNumber);
                    List<AnalysisInfo> analysisInfo = iRun.GetAnalysisManage().GetAnalysisInfo();
                    for (int i = 0; i < analysisInfo.Count; i++)
                    {
                        Analysis analysis = iRun.GetAnalysisManage().GetAnalysisByCreate(analysisInfo[i].MethodType);
                        for (int j = 0; j < analysis.Groups.Count; j++)
                        {
                            var groupAlgName = analysis.Groups[j].GetGroupAlgName();
                            if (groupAlgName == YBH_GROUP || groupAlgName == ANALOG_GROUP || groupAlgName == FILTER_GROUP)
                            {
                                // A matching group with no algorithms, or with no algorithm
                                // producing output signals, is skipped and the scan goes on.
                                if (analysis.Groups[j].Algorithms.Count == 0) continue;
                                if (!analysis.Groups[j].Algorithms.Exists(t => t.DesSignals.Count > 0)) continue;
                                group1.Add(analysis.Groups[j]);
                            }
                        }
                    }
                    grouplist.Add(group1);
                }
            }
            // Each inner list is one channel: its first signal comes from the reference run, and
            // the rest are the matching signals from other runs.
            List<List<Signal>> signalList = new List<List<Signal>>();//这是该工程所有信号的列表
            {
                List<Group> list = new List<Group>();//这是交集
                // No run was scanned, so there is nothing to list.
                if (grouplist.Count == 0) return;
                //获取共同的通道组
                if (!group.GetIsAnalysisProject() || grouplist.Count == 1)
                {
                    // This branch uses only the first scanned run. Each output signal that is
                    // switched on and for which IsInside is false becomes a single-signal channel.
                    list = grouplist[0];
                    //遍历每个通道的信号，分别添加
                    foreach (var filGroup in list)
                    {
                        foreach (var alg in filGroup.Algorithms)
                        {
                            foreach (var signal in alg.DesSignals)
                            {
                                if (signal.IsSignalStatusON() && !signal.IsInside())
                                {
                                    var listSignal = new List<Signal>();
                                    listSignal.Add(signal);
                                    signalList.Add(listSignal);
                                }
                            }
                        }
                    }
                }
                else
                {
                    //获取组数最多的项
                    List<Group> minlist = new List<Group>();
                    // The run with the most qualifying groups becomes the reference and is taken
                    // out of grouplist, so the loop compares it only against the other runs. Its
                    // list is the same instance, so the RemoveAt below drops groups from it
                    // directly.
                    list = grouplist.OrderByDescending(t => t.Count).First();
                    grouplist.Remove(list);
                    //找到交集
                    for (int i = 0; i < list.Count; i++)
                    {
                        // For each reference group, every other run is searched for the first
                        // group that IsSameGroup accepts, and matches are added to minlist as they
                        // are found, before the reference group itself.
                        var isExist = false;
                        foreach (var group1 in grouplist)
                        {
                            int sum = 0;
                            foreach (var group2 in group1)
                            {
                                // IsSameGroup matches when at least one algorithm of list[i] has
                                // a counterpart in group2; neither group is modified.
                                if (IsSameGroup(list[i], group2))
                                {
                                    minlist.Add(group2);
                                    break;
                                }
                                else
                                {
                                    sum += 1;
                                }
                            }
                            //直接选择跳出
                            if (sum == group1.Count)
                            {
                                // sum equals the run's group count when none of its groups
                                // matched, including a run with no qualifying groups at all. The
                                // reference group is then dropped.
                                isExist = true;
                                break;
                            }
                        }
                        if (isExist)
                        {
                            // Removing at i and stepping i back keeps the next group, which slides
                            // into position i, from being skipped.
                            list.RemoveAt(i);
                            i--;
                            continue;
                        }
                        // A reference group that matched in every other run is added after the
                        // matches found for it.
                        minlist.Add(list[i]);
                    }
                    // No reference group survived, so no channel is common to the runs.
                    if (minlist.Count == 0) return;
                    //分组
                    var grouplistGroup = new List<List<Group>>();
                    var grouplist1 = new List<Group>();
                    // Clustering walks minlist in order and compares each group only with the
                    // first group of the current cluster; a non-matching group starts a new
                    // cluster. For example, minlist [A1, A2, B1], where A2 matches A1 and B1 does
                    // not, gives clusters [A1, A2] and [B1].
                    var listOne = minlist[0];//这是临时变量，当前的组
                    grouplist1.Add(listOne);
                    grouplistGroup.Add(grouplist1);
                    //进行分组
                    for (int i = 1; i < minlist.Count; i++)
                    {
                        if (IsSameGroup(listOne, minlist[i]))
                        {
                            grouplist1.Add(minlist[i]);
                        }
                        else
                        {
                            listOne = minlist[i]; //更改值
                            grouplist1 = new List<Group>();
                            grouplist1.Add(listOne);
                            grouplistGroup.Add(grouplist1);
                        }
                    }
                    //遍历分组列表，如果组内数钟该信号的信息都一致，则添加
                    for (var y = 0; y < grouplistGroup.Count; y++)
                    {
                        // The first group of each cluster sets the channel order. The signals at
                        // the same index of the matching algorithm in the other groups are taken
                        // as the same channel from other runs; an algorithm that some group lacks
                        // gives no channel.
                        var filGroup = grouplistGroup[y].FirstOrDefault();
                        if (filGroup == null) return;
                        for (int x = 0; x < filGroup.Algorithms.Count; x++)
                        {
                            var alg = filGroup.Algorithms[x];
                            // For each algorithm of the leading group, the IsSameParam partner is
                            // looked up in every other group of the cluster. Find yields null
                            // where no partner exists, and the algorithm is then skipped.
                            var sameAlgs = grouplistGroup[y].Skip(1).Select(g => g.Algorithms.Find(t => alg.IsSameParam(t))).ToList();
                            if (sameAlgs.Contains(null)) continue;
                            // Signals are paired by position: index i of the leading algorithm
                            // takes index i from each partner algorithm, so each partner needs at
                            // least as many output signals.
                            for (int i = 0; i < alg.DesSignals.Count; i++)
                            {
                                var signal = alg.DesSignals[i];
                                if (signal.IsSignalStatusON() && !signal.IsInside())
                                {
                                    var listSignal = new List<Signal>();
                                    listSignal.Add(signal);
                                    foreach (var sameAlg in sameAlgs)
                                    {
                                        listSignal.Add(sameAlg.DesSignals[i]);
                                    }
                                    signalList.Add(listSignal);
                                }
                            }
                        }
                    }
                }
                // Rows are built only when at least one channel was found. The first row, named by
                // m_CkAllTag, carries no signal list.
                if (signalList != null && signalList.Count > 0)
                {
                    WpfSignal justForAll = new WpfSignal();
                    justForAll.SignalName = m_CkAllTag;
                    m_WpfSignals.Add(justForAll);
                    foreach (var signals in signalList)
                    {
                        //这里是ckbItem
                        var wpfSignal = new WpfSignal();
                        wpfSignal.m_SignalList = signals;
                        wpfSignal.SignalName = signals[0].GetName();
                        // A row starts checked when the validation object reports its first
                        // signal, the one from the reference run, as already present in the group.
                        wpfSignal.IsChecked = m_SignalValidation.IsSignalExist(signals[0]);
                        m_WpfSignals.Add(wpfSignal);
                    }
                }
            }
        }
        /// <summary>
        /// 判断两个组的算法是否一致
        /// </summary>
        private bool IsSameGroup(Group group1, Group group2)
        {
            // Groups of different types never match.
            if (group1.GroupType != group2.GroupType)
            {
                return false;
            }
            // matched counts the algorithms of group1 that have at least one IsSameParam partner
            // in group2; sum counts the non-partners, so sum below group2's count means a partner
            // exists. For example, if group2 holds P and Q and an algorithm matches only Q, then
            // sum is 1 and 1 < 2, so the result is true. An empty group2 always gives false.
            var matched = 0;
            for (var x = 0; x < group1.Algorithms.Count; x++)
            {
                var sum = 0;
                foreach (var alg in group2.Algorithms)
                {
                    if (!group1.Algorithms[x].IsSameParam(alg))
                    {
                        sum++;
                    }
                }
                //算法一致，计数
                if (sum < group2.Algorithms.Count)
                {
                    matched++;
                }
            }
            if (matched == 0) return false;
            return true;
        }
        /// <summary>
        /// 设置选择项的可见性
        /// </summary>
        private bool SetCkAllVisible(bool isVisible)
        {
            // Looks for the container whose first child is a check box tagged with m_CkAllTag,
            // shows or collapses it, and reports whether one was found. The typed foreach casts
            // every item to StackPanel.
            bool isFind = false;
            foreach (StackPanel sp in listInputChannel.Items)
            {
                CheckBox ckbItemAll = sp.Children[0] as CheckBox;
                if (ckbItemAll != null && ckbItemAll.Tag is string && ckbItemAll.Tag.ToString() == m_CkAllTag)
                {
                    sp.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                    isFind = true;
                    break;
                }
            }
            return isFind;
        }
        #endregion
        #region 组合框修改事件
        /// <summary>
        /// 清空
        /// </summary>
        public void ClearWpfSignals()
        {
            // Clearing the bound collection empties the list at once.
            m_WpfSignals.Clear();
        }
        /// <summary>
        /// 计算方式和疲劳分析方式
        /// </summary>
        void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combType = sender as ComboBox;
            if (combType == null) return;
            // SelectedValue is converted to an int before dispatch, and Convert.ToInt32 turns a
            // null selection into 0.
            int value = Convert.ToInt32(combType.SelectedValue);
            // The switch is on control Name, so renaming either combo box stops its value from
            // reaching the group.
            switch (combType.Name)
            {
                case "combCalculateMethodType":
                    m_FatigueGroup.SetCalculateMethodType(value);
                    break;
                case "combFatigueMethodType":
                    m_FatigueGroup.SetFatigueMethodType(value);
                    break;
            }
        }
        /// <summary>
        /// 统计信号条件设置
        /// </summary>
        private void TextBox_Changed(object sender, RoutedEventArgs e)
        {
            FenbeVel.NumericBox txt = sender as FenbeVel.NumericBox;
            if (txt == null) return;
            // Whole-number settings are cast to int and the time settings to float before being
            // stored.
            var value = txt.Value;
            switch (txt.Name)
            {
                case "txtRangeNum":
                    m_FatigueGroup.SetRangeNum((int)value);
                    break;
                case "txtWorkTimeOneDay":
                    m_FatigueGroup.SetWorkTimeOneDay((float)value);
                    break;
                case "txtWorkTimeOneYear":
                    m_FatigueGroup.SetWorkTimeOneYear((float)value);
                    break;
                case "txtHasWorkTime":
                    m_FatigueGroup.SetHasWorkTime((float)value);
                    break;
                case "txtRemoveLoopPer":
                    m_FatigueGroup.SetRemoveLoopPer((int)value);
                    break;
            }
        }
        /// <summary>
        /// 信号掐头去尾类型设置
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ckbIsRemove = sender as CheckBox;
            if (ckbIsRemove == null) return;
            // A null IsChecked becomes false just like an unchecked one, so an indeterminate box
            // counts as unchecked.
            bool value = (bool)(ckbIsRemove.IsChecked == true ? ckbIsRemove.IsChecked : false);
            switch (ckbIsRemove.Name)
            {
                case "ckbIsRemoveUnusualPoint":
                    m_FatigueGroup.SetIsRemoveUnusualPoint(value);
                    break;
                case "ckbIsRemoveTrend":
                    m_FatigueGroup.SetIsRemoveTrend(value);
                    break;
                case "ckbIsRemoveLoop":
                    m_FatigueGroup.SetIsRemoveLoop(value);
                    break;

                case "ckbIsAllPro":
                    // The fresh FatigueGroup is what Init receives when the box is checked but the
                    // current group is not of the fatigue group type.
                    FatigueGroup loadGroup = new FatigueGroup();
                    if (value)
                    {
                        // When the box is checked on a fatigue-type group, that group is flagged
                        // as whole-project, and the project-level group is found with FindPrjGroup
                        // or made with CreatePrjGroup.
                        if (m_FatigueGroup.GroupType == MathDefine.FATIGUE_GROUP)
                        {
                            m_FatigueGroup.SetIsAnalysisProject(true);
                            var list = m_DHAnalysis.FindPrjGroup(3);
                            if (list.Count > 0)
                            {
                                loadGroup = list[0] as FatigueGroup;
                            }
                            else
                            {
                                loadGroup = m_DHAnalysis.CreatePrjGroup(3) as FatigueGroup;
                            }
                        }
                    }
                    else
                    {
                        // When the box is unchecked, a lone group in the analysis is reused with
                        // its project flag cleared; otherwise a fresh group is created.
                        if (m_DHAnalysis.Groups.Count == 1)
                        {
                            loadGroup = m_DHAnalysis.Groups[0] as FatigueGroup;
                            loadGroup.SetIsAnalysisProject(false);
                        }
                        else
                        {
                            loadGroup = m_DHAnalysis.CreateGroup(0) as FatigueGroup;
                        }
                    }
                    // Init reloads channels, settings and charts for the new group. Because
                    // InitSignal reads the project flag, the channel list switches between active
                    // runs only and all runs.
                    Init(loadGroup, m_ILookupSignal);
                    break;
            }
        }
        /// <summary>
        /// 材料切换
        /// </summary>
        private void combMaterialList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Material item = combMaterialList.SelectedItem as Material;
            // A null selection, such as while the item list is being replaced, is ignored.
            if (item == null) return;
            // Both previews are redrawn before the material is stored in the group.
            ShowSnLine(item);
            ShowEnLine(item);
            m_FatigueGroup.SetSelectedMaterial(item);
        }
        private void ShowSnLine(Material item)
        {
            // Detaching any group from the preview first means only the signal built here is
            // shown.
            prevSNLine.SetGroup(null);
            Signal signal = new Signal();
            signal.GetAttri().m_StateValid = 0;
            signal.SetColor(System.Drawing.Color.Red.ToArgb());
            signal.SetXUnit(ObdeVio.MultiLanguage.GetText(MultiLanguageString.Src_AnalysisFatigueCtrl_Xaml));
            signal.SetUnit("MPa");
            signal.SetDataBuffer(new DataBuffer(1));
            signal.SetAutoGetScale(true);
            signal.Reset();
            // Stored S-N points are used when present, with keys going to X and values to Y.
            List<KeyValuePair<float, float>> SNDataList = Material.LoadXYInfo(item, 0);
            if (SNDataList.Count != 0)
            {
                float[] x = new float[SNDataList.Count];
                float[] y = new float[SNDataList.Count];

                // The screen size is set to the point count so the whole curve fits.
                signal.SetMaxScreenSize(SNDataList.Count);
                for (int i = 0; i < SNDataList.Count; i++)
                {
                    x[i] = SNDataList[i].Key;
                    y[i] = SNDataList[i].Value;
                }
                signal.SaveBlockDataToBuffer(0, SNDataList.Count, y, x, false, false);
                prevSNLine.SetSignal(signal);
                Command enableChatSwitch = new Command(Display.Command.COMMAND_EN.CMD_ENABLE_CHATSWITCH, 0, false);
                prevSNLine.commonPreview.GetChat().ReceiveOperateID(enableChatSwitch);//禁止图形切换
                Command autoScale = new Command(Command.COMMAND_EN.CMD_AUTO_SCALE);
                autoScale.m_wParam = Display.SCALE_TYPE.SCALE_YT_TYPE;
                autoScale.m_nLineIndex = 0;
                prevSNLine.commonPreview.GetChat().ReceiveOperateID(autoScale);

            }
            else if (!CheckParam(item))
            {
                // With no stored points but every material parameter set, a three-point curve is
                // built from ResistDraw. For example, ResistDraw 1000 gives max 500 and the values
                // 900, 500, 500, while ResistDraw 2000 reaches the 1400 limit, so max is 700 and
                // the values are 1800, 700, 700. The other array is 10^3, 10^6 and 10^12 in both
                // cases.
                float max = 0;
                if (item.ResistDraw < 1400)
                {
                    max = (float)(0.5 * item.ResistDraw);
                }
                else
                {
                    max = 700;
                }
                float[] x = { (float)(0.9 * item.ResistDraw), max, max };
                float[] y = { (float)Math.Pow(10, 3), (float)Math.Pow(10, 6), (float)Math.Pow(10, 12) };
                signal.SaveBlockDataToBuffer(0, 3, x, y, false, false);
                prevSNLine.SetSignal(signal);
                Command enableChatSwitch = new Command(Display.Command.COMMAND_EN.CMD_ENABLE_CHATSWITCH, 0, false);
                prevSNLine.commonPreview.GetChat().ReceiveOperateID(enableChatSwitch);//禁止图形切换
                // This branch also sends the related-axis command before auto-scaling.
                Command scalexyType = new Command(Command.COMMAND_EN.CMD_RELATED_AXIS, 0, (int)Display.SCALE_XY_TYPE.SCALE_Y_TYPE);
                prevSNLine.commonPreview.GetChat().ReceiveOperateID(scalexyType);
                Command autoScale = new Command(Command.COMMAND_EN.CMD_AUTO_SCALE);
                autoScale.m_wParam = Display.SCALE_TYPE.SCALE_YT_TYPE;
                autoScale.m_nLineIndex = 0;
                prevSNLine.commonPreview.GetChat().ReceiveOperateID(autoScale);
            }
            else
            {
                // A material with neither stored points nor a full parameter set leaves the chart
                // empty.
                prevSNLine.SetSignal(null);
            }

            // The white panel and black axes are applied in every branch, including the empty one.
            Display.StyleParamter styleParamter = new Display.StyleParamter();
            styleParamter.ClrChartPanel = System.Drawing.Color.White;
            styleParamter.ClrXAxis = System.Drawing.Color.Black;
            styleParamter.ClrYAxis = System.Drawing.Color.Black;
            prevSNLine.commonPreview.GetChat().SetStyleParam(styleParamter);
            prevSNLine.commonPreview.GetChat().ReSetStyleParam();
        }
        private void ShowEnLine(Material item)
        {
            prevENLine.SetGroup(null);
            Signal signal = new Signal();
            signal.GetAttri().m_StateValid = 0;
            signal.SetColor(System.Drawing.Color.Red.ToArgb());
            signal.SetXUnit(ObdeVio.MultiLanguage.GetText(MultiLanguageString.Src_AnalysisFatigueCtrl_Xaml));
            signal.SetUnit("με");
            signal.SetDataBuffer(new DataBuffer(1));
            signal.SetAutoGetScale(true);
            signal.Reset();
            // Index 1 loads the ε-N points, where index 0 loaded the S-N ones.
            List<KeyValuePair<float, float>> ENDataList = Material.LoadXYInfo(item, 1);
            if (ENDataList.Count != 0)
            {
                float[] inX = null;
                float[] inY = null;
                // The stored points are converted by ConvertToTrendData before drawing, while the
                // stored count is still passed as the point count.
                Material.ConvertToTrendData(2, ENDataList, out inX, out inY);
                signal.SaveBlockDataToBuffer(0, ENDataList.Count, inY, inX, false, false);
                prevENLine.SetSignal(signal);
                Command enableChatSwitch = new Command(Display.Command.COMMAND_EN.CMD_ENABLE_CHATSWITCH, 0, false);
                prevENLine.commonPreview.GetChat().ReceiveOperateID(enableChatSwitch);//禁止图形切换
                Command autoScale = new Command(Command.COMMAND_EN.CMD_AUTO_SCALE);
                autoScale.m_wParam = Display.SCALE_TYPE.SCALE_YT_TYPE;
                autoScale.m_nLineIndex = 0;
                prevENLine.commonPreview.GetChat().ReceiveOperateID(autoScale);
            }
            else if (!CheckParam(item))
            {
                // The fallback builds 106 X values. Indices 0 to 99 step by a factor of 10^0.06,
                // running from 1 up to about 10^5.94, and the last six run from 10^7 to 10^12 in
                // factors of ten.
                float[] inX = new float[10 + 96];
                float[] inY = new float[10 + 96];
                float data = 0;
                for (int i = 0; i < 100; i++)
                {
                    data = (float)Math.Pow(10, i * 0.06);
                    inX[i] = data;
                }
                data = 10E+5f;//0.0001大约为场算法300
                for (int i = 0; i < 6; i++)
                {
                    data *= 10;
                    inX[100 + i] = data;
                }
                // CalcEpsilona fills the matching Y values from the material parameters.
                // ENDataList is filled here only to supply the point count of 106.
                Material.CalcEpsilona(inX, item, ref inY);
                for (int i = 0; i < inY.Length; i++)
                {
                    ENDataList.Add(new KeyValuePair<float, float>(inX[i], inY[i]));
                }
                signal.SaveBlockDataToBuffer(0, ENDataList.Count, inY, inX, false, false);
                prevENLine.SetSignal(signal);
                Command enableChatSwitch = new Command(Display.Command.COMMAND_EN.CMD_ENABLE_CHATSWITCH, 0, false);
                prevENLine.commonPreview.GetChat().ReceiveOperateID(enableChatSwitch);//禁止图形切换
                Command scalexyType = new Command(Command.COMMAND_EN.CMD_RELATED_AXIS, 0, (int)Display.SCALE_XY_TYPE.SCALE_Y_TYPE);
                prevENLine.commonPreview.GetChat().ReceiveOperateID(scalexyType);
                Command autoScale = new Command(Command.COMMAND_EN.CMD_AUTO_SCALE);
                autoScale.m_wParam = Display.SCALE_TYPE.SCALE_YT_TYPE;
                autoScale.m_nLineIndex = 0;
                prevENLine.commonPreview.GetChat().ReceiveOperateID(autoScale);
            }
            else
            {
                prevENLine.SetSignal(null);
            }
            Display.StyleParamter styleParamter = new Display.StyleParamter();
            styleParamter.ClrChartPanel = System.Drawing.Color.White;
            styleParamter.ClrXAxis = System.Drawing.Color.Black;
            styleParamter.ClrYAxis = System.Drawing.Color.Black;
            prevENLine.commonPreview.GetChat().SetStyleParam(styleParamter);
            prevENLine.commonPreview.GetChat().ReSetStyleParam();
        }
        private bool CheckParam(Material material)
        {
            // Returns false only when the name is non-null and non-empty and all ten numeric
            // parameters are non-zero. Any missing value gives true, and callers draw a computed
            // curve only on false.
            if (material.MaterialName != "" && (material.MaterialName != null) && !material.Berth.Equals(0) &&
                !material.ResistDraw.Equals(0) && !material.Spring.Equals(0)
                && !material.LoopIntensityC.Equals(0) && !material.FatigueIntensityC.Equals(0) && !material.LoopIndurateE.Equals(0)
                && !material.FatigueIntensityE.Equals(0) && !material.FatigueExtendE.Equals(0) && !material.FatigueExtendC.Equals(0)
                && !material.GapSpringE.Equals(0))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion
        #region 图形界面
        /// <summary>
        /// 以下为chat初始化
        /// </summary>
        public void InitChat()
        {
            // With no selected material, both previews are cleared instead of drawn.
            prevSNLine.SetGroup(null);
            prevENLine.SetGroup(null);
            Material item = combMaterialList.SelectedItem as Material;
            if (item == null)
            {
                prevENLine.SetSignal(null);
                prevSNLine.SetSignal(null);
                return;
            }
            // ε-N is drawn before S-N here, the reverse of the material handler; each chart is
            // drawn independently.
            ShowEnLine(item);
            ShowSnLine(item);
        }
        /// <summary>
        /// 以下为物理内存释放
        /// </summary>
        public void Dispose()
        {
            // Only the watcher's Changed handler is detached here, while both preview controls are
            // disposed.
            if (fileWatcher != null)
            {
                fileWatcher.Changed -= fileWatcher_Changed;
            }
            prevSNLine.Dispose();
            prevENLine.Dispose();
        }
        #endregion
        #region 信号选择处理
        private void ckbItem_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            if (checkbox == null) return;
            // A check box with an empty Tag takes the bulk path, checking every row that is
            // unchecked and has a non-empty SerialNumber. Single rows are matched to check boxes
            // through Tag and SerialNumber.
            if (checkbox.Tag.ToString()=="")
            {
                var query = m_WpfSignals.Where(t =>
                {
                    return t.IsChecked == false && t.SerialNumber != "";
                });
                foreach (var item in query)
                {
                    item.IsChecked = true;
                }
                return;
            }
            // For a single row, a new fatigue algorithm is created in the group and given the
            // row's whole signal list, one signal per run, as its sources. UpdateGroup then
            // commits the change.
            FatigueAlgorithm alg = m_FatigueGroup.CreateDHAlgorithm(MathDefine.FATIGUE_ALGORITHM) as FatigueAlgorithm;
            //用户选择的信号
            WpfSignal wpfSignal = m_WpfSignals.FirstOrDefault(t =>
            {
                return t.SerialNumber == checkbox.Tag.ToString();
            });
            if (wpfSignal == null) return;
            alg.LinkSourceSignal(wpfSignal.m_SignalList);
            m_FatigueGroup.UpdateGroup();
        }

        private void ckbItem_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            if (checkbox == null) return;
            // Mirrors the bulk path of ckbItem_Checked, this time unchecking the checked rows.
            if (checkbox.Tag.ToString()=="")
            {
                var query = m_WpfSignals.Where(t =>
                {
                    return t.IsChecked == true && t.SerialNumber != "";
                });
                foreach (var item in query)
                {
                    item.IsChecked = false;
                }
                return;
            }
            var wpfSignal = m_WpfSignals.FirstOrDefault(t =>
            {
                return t.SerialNumber == checkbox.Tag.ToString();
            });
            if (wpfSignal == null) return;
            // The algorithm to remove is found through the row's first signal, the one from the
            // reference run.
            DHAlgorithm delAlg = m_FatigueGroup.FindAlgBaseSourceSignal(wpfSignal.m_SignalList[0]);
            m_FatigueGroup.DeleteAlgorithm(delAlg);
            m_FatigueGroup.UpdateGroup();
        }
        #endregion
        #region 计算
        private void btCal_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is calculated when no channel has been checked.
            if (m_FatigueGroup.Algorithms.Count == 0) return;
            m_CancelTokenSource = new CancellationTokenSource();
            CalProgress progress = new CalProgress(m_CancelTokenSource);
            // The progress maximum depends on the fatigue method: S-N counts 2 per source signal,
            // while ε-N counts 1 per algorithm plus 20 per source signal. For example, two
            // algorithms with one source signal each give 4 for S-N and 42 for ε-N.
            int doCount = 0;
            if (m_FatigueGroup.m_FatigueAlgParam.m_FatigueMethodType == 0)
            {
                foreach (var item in m_FatigueGroup.Algorithms)
                {
                    doCount += 2 * item.SourceSignals.Count;
                }
            }
            else
            {
                foreach (var item in m_FatigueGroup.Algorithms)
                {
                    doCount += 1 + 20 * item.SourceSignals.Count;
                }
            }
            progress.SetMax(doCount);
            // The algorithms run one after another on a worker task. Cancellation from the
            // progress window is checked before each algorithm starts, and the token source is
            // also passed into each calculation.
            m_CalTask = Task.Factory.StartNew(() =>
            {
                foreach (var algorithm in m_FatigueGroup.Algorithms)
                {
                    FatigueAlgorithm fatigueAlg = algorithm as FatigueAlgorithm;
                    if (!m_CancelTokenSource.IsCancellationRequested)
                    {
                        fatigueAlg.ProjectCalRange(m_CancelTokenSource, progress);
                    }
                }
                if (!m_CancelTokenSource.IsCancellationRequested)
                {
                    // When not cancelled, the bar is set to its maximum on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        progress.ProValue = doCount;
                    }));
                    m_CalTask.Wait(1000);
                }

                // This final step runs whether or not the run was cancelled: on the UI thread it
                // closes the dialog, re-enables the button and refreshes the project's shown data.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    progress.Close();
                    btCal.IsEnabled = true;
                    //更新工程数据
                    IProject iProject = m_DHAnalysis.m_Project;
                    iProject.UpdateShowData();
                }));

            }, m_CancelTokenSource.Token);
            // The button is disabled before ShowDialog, which blocks this handler until the task's
            // final step closes the dialog.
            btCal.IsEnabled = false;
            progress.ShowDialog();
        }
        #endregion
        #region 界面详情判断
        private void ckbItem_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion
    }
}
