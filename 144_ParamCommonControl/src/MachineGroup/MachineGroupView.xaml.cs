/*
 * Edits how chassis numbers are split into channel groups and writes the result to the hardware
 * control. SetParam loads the hardware team map into m_CurrentGroup as WpfGroup objects and fills
 * the group-count and current-group combo boxes while their handlers are detached. It then
 * reattaches the handlers. Changing the count adds or disposes groups at the end of the list,
 * choosing a group binds it to groupSetUpGrid, and auto grouping rebuilds all groups from the
 * online channel groups. Chassis numbers shown are hardware ids plus one. GetErrorMessage reports
 * chassis used by two groups, and Sure writes the groups only when they differ from the
 * hardware's.
 */
using Channel;
using Common;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ParamCommonControl.MachineGroup
{
    /// <summary>
    /// MachineGroupView.xaml 的交互逻辑
    /// </summary>
    public partial class MachineGroupView : UserControl
    {
        /// <summary>
        /// 界面显示的最大通道组数量
        /// </summary>
        private const int MaxGroupCount = 8;

        /// <summary>
        /// 主控制器提供通过
        /// </summary>
        private IMainController m_MainController;

        /// <summary>
        /// 硬件通道的机箱号
        /// </summary>
        private List<int> m_AllMachineId;

        /// <summary>
        /// 当前通道组下拉框
        /// </summary>
        private ObservableCollection<string> m_CmbCurrentGroup;

        /// <summary>
        /// 当前通道组
        /// </summary>
        private ObservableCollection<WpfGroup> m_CurrentGroup;

        /// <summary>
        /// Only builds the empty collections and combo sources; all data is loaded later by
        /// SetParam.
        /// </summary>
        public MachineGroupView()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// 初始化下拉框和通道组集合
        /// </summary>
        private void Init()
        {
            // Offers counts 1 through MaxGroupCount as ints, which is why
            // cmbGroupCount_SelectionChanged can cast SelectedItem straight to int.
            List<int> counts = new List<int>();
            for (int i = 0; i < MaxGroupCount; i++)
            {
                counts.Add(i + 1);
            }
            cmbGroupCount.ItemsSource = counts;

            m_CmbCurrentGroup = new ObservableCollection<string>();
            // Binding to the ObservableCollection lets InitCmbCurrentGroup change the names in
            // place without setting ItemsSource again.
            cmbCurrentGroup.ItemsSource = m_CmbCurrentGroup;

            m_CurrentGroup = new ObservableCollection<WpfGroup>();
        }

        /// <summary>
        /// 初始化当前模块控件
        /// </summary>
        /// <param name="mainController"></param>
        public void SetParam(IMainController mainController)
        {
            // Detaching first keeps repeated SetParam calls from adding handlers twice. It also
            // keeps the selection changes below from running cmbGroupCount_SelectionChanged while
            // loading.
            RemoveEvent();

            m_MainController = mainController;

            //初始化机箱号
            m_AllMachineId = GetMachines();

            //加载通道组
            InitGroups();

            //下拉框的操作在这里为了避免在加载的时候触发下拉框的事件
            cmbGroupCount.SelectedItem = m_CurrentGroup.Count;
            //设置当前通道组的下拉框项
            InitCmbCurrentGroup(m_CurrentGroup.Count);
            //设置选中下拉框的第一项
            SetDefaultGroup();

            // Handlers come back only after both combos hold their loaded values, so later user
            // choices are the first to run them.
            AddEvent();
        }

        /// <summary>
        /// Paired with RemoveEvent: each -= there removes a delegate built from the same method and
        /// target, so repeated add and remove calls stay balanced.
        /// </summary>
        private void AddEvent()
        {
            cmbGroupCount.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbGroupCount_SelectionChanged);
            cmbCurrentGroup.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbCurrentGroup_SelectionChanged);
            txtMachineId.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(txtMachineId_PreviewKeyDown);
            btnAutoGroup.Click += new RoutedEventHandler(btnAutoGroup_Click);
        }

        private void RemoveEvent()
        {
            cmbGroupCount.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cmbGroupCount_SelectionChanged);
            cmbCurrentGroup.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cmbCurrentGroup_SelectionChanged);
            txtMachineId.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(txtMachineId_PreviewKeyDown);
            btnAutoGroup.Click -= new RoutedEventHandler(btnAutoGroup_Click);
        }

        /// <summary>
        /// Any key that is neither in FenbeVel.NumberInputKey.IntGreaterZeroNumKeys nor the comma
        /// key is marked handled, so the text box never receives it.
        /// </summary>
        private void txtMachineId_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            IEnumerable<Key> inputKey = null;
            inputKey = FenbeVel.NumberInputKey.IntGreaterZeroNumKeys;
            List<Key> specialKeys = new List<Key>();
            specialKeys.Add(Key.OemComma);
            List<Key> allInputKeys = new List<Key>(inputKey);
            allInputKeys.AddRange(specialKeys);
            if (!allInputKeys.Contains(e.Key))
            {
                e.Handled = true;
            }
        }


        /// <summary>
        /// 设置当前通道组的下拉框的选项并触发选项改变事件
        /// </summary>
        private void SetDefaultGroup()
        {
            // With no groups there is nothing to select, and the grid keeps its previous
            // DataContext.
            if (m_CurrentGroup.Count == 0)
            {
                return;
            }
            cmbCurrentGroup.SelectedIndex = 0;
            // Called directly because cmbGroupCount_SelectionChanged calls this with the handler
            // detached, and because setting an index that is already 0 raises no event.
            cmbCurrentGroup_SelectionChanged(null, null);
        }

        /// <summary>
        /// 获得当前通道组的下拉框中选择的通道组
        /// </summary>
        /// <returns></returns>
        private WpfGroup GetCurrentGroup()
        {
            WpfGroup group = null;

            int idx = cmbCurrentGroup.SelectedIndex;
            // Guards against no selection (-1) and against an index past the end of
            // m_CurrentGroup.
            if (idx == -1 || m_CurrentGroup.Count <= idx)
            {
                return group;
            }
            group = m_CurrentGroup[idx];

            return group;
        }

        /// <summary>
        /// 当前通道组的下拉框选中改变的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbCurrentGroup_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            WpfGroup group = GetCurrentGroup();
            if (group == null)
            {
                return;
            }
            // Binding the grid to the selected group sends its edits straight to that WpfGroup;
            // ckAll is set by hand from the group's all-checked state.
            groupSetUpGrid.DataContext = group;
            ckAll.IsChecked = group.GetIsAllCheck();
        }

        /// <summary>
        /// 修改通道组数量的时候 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cmbGroupCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbGroupCount.SelectedItem == null)
            {
                return;
            }

            // The cast holds because Init fills cmbGroupCount with ints only.
            int count = (int)cmbGroupCount.SelectedItem;

            int oldCount = m_CurrentGroup.Count;

            // The selected group and its index are read before InitCmbCurrentGroup clears the
            // combo, which drops its selection; with no selection idx is -1.
            WpfGroup group = GetCurrentGroup();

            int idx = m_CurrentGroup.IndexOf(group);

            //取消触发通道组修改的选择改变
            cmbCurrentGroup.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cmbCurrentGroup_SelectionChanged);

            // Rebuilds the combo with count names; with the handler detached, the lost selection
            // here does not rebind the grid.
            InitCmbCurrentGroup(count);

            // Example: growing from 3 to 5 creates groups with indexes 3 and 4, named with 4 and
            // 5, each with no chassis selected and each listened to.
            if (count > oldCount)
            {
                //增加通道组的数量
                for (int i = 0; i < (count - oldCount); i++)
                {
                    WpfGroup g = CreateWpfGroup(oldCount + i);
                    m_CurrentGroup.Add(g);
                }

                // Restores the earlier selection index; the grid still shows that same group, so
                // no rebinding is needed.
                cmbCurrentGroup.SelectedIndex = idx;
            }
            else
            {
                //是否已经处于减少的范围内了
                bool enable = false;

                // Example: shrinking from 5 to 2 collects the groups at indexes 2, 3 and 4 for
                // detaching, disposing and removal, and sets enable if the selected group is among
                // them. When count equals oldCount the loop is empty and only the selection is
                // restored.
                List<WpfGroup> oldGroups = new List<WpfGroup>();

                //获得需要删除的通道组
                for (int i = count; i < oldCount; i++)
                {
                    WpfGroup oldGroup = m_CurrentGroup[i];
                    oldGroups.Add(oldGroup);

                    if (group == oldGroup)
                    {
                        enable = true;
                    }
                }

                ClearWpfGroups(oldGroups);

                if (enable == true)
                {
                    //之前显示的通道组被清除了,那么设置成默认的通道组选项显示
                    SetDefaultGroup();
                }
                else
                {
                    // The selected group survived at the same index, so only the combo selection
                    // is put back.
                    cmbCurrentGroup.SelectedIndex = idx;
                }
            }
            // Reattached last so the next user choice in cmbCurrentGroup rebinds the grid.
            cmbCurrentGroup.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbCurrentGroup_SelectionChanged);
        }

        /// <summary>
        /// 获得硬件通道的机箱号
        /// </summary>
        /// <returns></returns>
        private List<int> GetMachines()
        {
            // Collects each distinct channel group id plus one in first-seen order, so ids 0, 0, 2
            // give [1, 3]. It returns an empty list when there is no online manager or it has no
            // groups.
            List<int> machoines = new List<int>();

            GroupChannelManage groupChannelManage = m_MainController.GetOnLineGroupChannelManage();
            if (groupChannelManage == null)
            {
                return machoines;
            }

            List<ChannelGroup> groups = groupChannelManage.GetAllChannelGroup();
            if (groups == null || groups.Count == 0)
            {
                return machoines;
            }

            int machine;
            foreach (ChannelGroup group in groups)
            {
                machine = group.GetChannelGroupID();
                machine += 1;
                if (!machoines.Contains(machine))
                {
                    machoines.Add(machine);
                }
            }
            return machoines;
        }

        /// <summary>
        /// 获得硬件通道组信息
        /// </summary>
        /// <returns></returns>
        private List<MapTeam> GetHardWareTeamInfo()
        {
            // A null result is replaced by an empty list so callers can read Count directly.
            IHardWareCtrl hwCtrl = m_MainController.GetHardWareCtrl();
            List<MapTeam> teams = hwCtrl.GetMapTeamID();
            if (teams == null)
            {
                teams = new List<MapTeam>();
            }
            return teams;
        }

        /// <summary>
        /// 初始化通道组
        /// </summary>
        private void InitGroups()
        {
            // Releases groups from an earlier SetParam first, so their handlers and resources do
            // not linger.
            ClearWpfGroups();

            List<MapTeam> teams = GetHardWareTeamInfo();
            // With no hardware teams a single default team is used, so the view starts with one
            // group.
            if (teams.Count == 0)
            {
                teams.Add(CreateDefaultMapTeam());
            }

            for (int i = 0; i < teams.Count; i++)
            {
                MapTeam team = teams[i];

                int[] machineIds = team.m_ID;
                int[] selectMachineId = new int[machineIds.Length];
                // Hardware chassis ids are shown plus one: m_ID {0, 2} becomes {1, 3}.
                for (int j = 0; j < machineIds.Length; j++)
                {
                    selectMachineId[j] = machineIds[j] + 1;
                }

                // The list position i becomes the group index, not team.m_TeamID.
                WpfGroup wpfgroup = new WpfGroup(i, team.m_TeamName, selectMachineId, team.m_Count, m_AllMachineId);

                //注册监听,当机箱号有修改的时候更新全选按钮
                AddPropertyChangedEvent(wpfgroup);

                m_CurrentGroup.Add(wpfgroup);
            }
        }

        /// <summary>
        /// 监听通道组修改事件
        /// </summary>
        /// <param name="wpfGroup"></param>
        private void AddPropertyChangedEvent(WpfGroup wpfGroup)
        {
            if (wpfGroup != null)
            {
                wpfGroup.PropertyChanged += new PropertyChangedEventHandler(wpfGroup_PropertyChanged);
            }
        }

        /// <summary>
        /// 解除监听
        /// </summary>
        /// <param name="wpfGroup"></param>
        private void RemovePropertyChangedEvent(WpfGroup wpfGroup)
        {
            if (wpfGroup != null)
            {
                wpfGroup.PropertyChanged -= new PropertyChangedEventHandler(wpfGroup_PropertyChanged);
            }
        }

        void wpfGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Whichever group raised the event, ckAll is read back from the selected group, so it
            // keeps matching the group on screen.
            WpfGroup wpfGroup = GetCurrentGroup();
            if (wpfGroup == null)
            {
                return;
            }
            string pName = e.PropertyName;
            switch (pName)
            {
                case "IsAllCheck":
                    {
                        ckAll.IsChecked = wpfGroup.GetIsAllCheck();
                        break;
                    }
            }
        }

        /// <summary>
        /// 创建默认通道组
        /// </summary>
        /// <returns></returns>
        private MapTeam CreateDefaultMapTeam()
        {
            // Same name as CreateWpfGroup gives its first group, with team id 0 and count 0.
            return new MapTeam 
            { 
                m_TeamName = string.Format(MultiLanguage.GetText(22240), 1),
                m_TeamID = 0,
                m_Count = 0,
            };
        }

        /// <summary>
        /// 创建通道组
        /// </summary>
        /// <returns></returns>
        private WpfGroup CreateWpfGroup(int index)
        {
            // index is zero-based, so index 0 is named with 1.
            string groupName = string.Format(MultiLanguage.GetText(22240), index + 1);

            // null and 0 give a group with no chassis selected, offering every chassis in
            // m_AllMachineId.
            WpfGroup group = new WpfGroup(index, groupName, null, 0, m_AllMachineId);
            AddPropertyChangedEvent(group);
            return group;
        }

        /// <summary>
        /// Names are regenerated from numbers only, so names from the hardware or from auto
        /// grouping are never what this combo shows.
        /// </summary>
        private void InitCmbCurrentGroup(int groupCount)
        {
            //通道组数量修改,修改当前通道组的名称显示
            m_CmbCurrentGroup.Clear();

            for (int i = 0; i < groupCount; i++)
            {
                string name = string.Format(MultiLanguage.GetText(22240), (i + 1));
                m_CmbCurrentGroup.Add(name);
            }
        }

        /// <summary>
        /// 清除集合中所有的通道组
        /// </summary>
        private void ClearWpfGroups()
        {
            // Works on a copy because ClearWpfGroup removes from m_CurrentGroup, which would break
            // a foreach over the live collection.
            ClearWpfGroups(m_CurrentGroup.ToList());
        }

        /// <summary>
        /// 清除集合中某些通道组
        /// </summary>
        /// <param name="lstGroup"></param>
        private void ClearWpfGroups(List<WpfGroup> lstGroup)
        {
            if (lstGroup == null || lstGroup.Count == 0)
            {
                return;
            }

            foreach (WpfGroup g in lstGroup)
            {
                ClearWpfGroup(g);
            }
        }

        /// <summary>
        /// 清除单个通道组
        /// </summary>
        /// <param name="wpfGroup"></param>
        private void ClearWpfGroup(WpfGroup wpfGroup)
        {
            // Detaching before Dispose stops the group from reaching wpfGroup_PropertyChanged once
            // it is disposed.
            RemovePropertyChangedEvent(wpfGroup);
            wpfGroup.Dispose();
            m_CurrentGroup.Remove(wpfGroup);
        }

        /// <summary>
        /// 检测是否有多个组中包含了相同的通道
        /// </summary>
        public string GetErrorMessage()
        {
            string msg = "";
            // Every pair of groups is compared. Only the first overlap found is reported, and an
            // empty string means none was found.
            for (int k = 0; k < m_CurrentGroup.Count - 1 && string.IsNullOrEmpty(msg); k++)
            {
                // Group k's ids are compared with every later group, and later groups with no ids
                // are skipped. Example: groups {1, 2}, {3}, {2} report the first and third group
                // with id 2.
                List<int> machineIds = m_CurrentGroup[k].GetSelectMachineId();
                string groupName1 = m_CurrentGroup[k].GroupName;

                for (int i = k + 1; i < m_CurrentGroup.Count; i++)
                {
                    WpfGroup curGroup = m_CurrentGroup[i];
                    List<int> cIds = curGroup.GetSelectMachineId();
                    if (cIds.Count == 0)
                    {
                        continue;
                    }

                    bool enable = false;
                    foreach (int id in machineIds)
                    {
                        if (cIds.Contains(id))
                        {
                            enable = true;
                            msg = string.Format(MultiLanguage.GetText(22249), groupName1, curGroup.GroupName, id);
                            break;
                        }
                    }
                    if (enable)
                    {
                        // Ends the inner loop; the outer loop then stops because msg is no longer
                        // empty.
                        break;
                    }
                }
            }
            return msg;
        }

        public void Sure()
        {
            // Saved hardware teams are compared with the edited ones position by position.
            List<MapTeam> oldGroups = GetHardWareTeamInfo();

            List<MapTeam> newGroups = new List<MapTeam>();
            foreach (WpfGroup group in m_CurrentGroup)
            {
                newGroups.Add(group.GetMapTeam());
            }

            // The write happens when the counts differ or any team at the same position fails
            // IsSameMapTeam; an unchanged set is not written.
            bool isSameTeam = false;

            if (oldGroups.Count == newGroups.Count)
            {
                for (int i = 0; i < oldGroups.Count; i++)
                {
                    if (!oldGroups[i].IsSameMapTeam(newGroups[i]))
                    {
                        isSameTeam = true;
                        break;
                    }
                }
            }
            else
            {
                isSameTeam = true;
            }

            if (isSameTeam)
            {
                m_MainController.GetHardWareCtrl().ChangeMapTeamID(newGroups);
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Groups are released first, then the control's own handlers are detached.
            ClearWpfGroups();
            RemoveEvent();
        }

        /// <summary>
        /// 转换全选按钮的选中状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckAll_Click(object sender, RoutedEventArgs e)
        {
            WpfGroup group = GetCurrentGroup();
            if (group == null)
            {
                return;
            }

            // The click has already toggled ckAll, so every chassis of the selected group is set
            // to its new state.
            bool isChecked = ckAll.IsChecked.Value;
            group.SetMachineCheckStatus(isChecked);
        }


        private void btnAutoGroup_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation first, since every current group is replaced below.
            if (!FenbeVel.DHMsgBox.Show(22285, FenbeVel.DHMsgBoxIcon.Error, null, false, 9))
            {
                return;
            }
            GroupChannelManage groupChannelManage = m_MainController.GetOnLineGroupChannelManage();
            if (groupChannelManage == null)
            {
                return;
            }

            List<ChannelGroup> groups = groupChannelManage.GetAllChannelGroup();
            if (groups == null || groups.Count == 0)
            {
                return;
            }

            List<AutoGroup> autoGroups = new List<AutoGroup>();
            foreach (ChannelGroup group in groups)
            {
                int interfaceType = group.GetInterfaceType();
                int instrumentType = group.GetInstrumentType();
                //界面机箱号为硬件通道机箱号+1
                int machine = group.GetChannelGroupID();
                machine += 1;
                // Channel groups are keyed by the pair of instrument and interface type; each new
                // pair starts an AutoGroup named through IniCfgQuery.
                AutoGroup autoGroup = autoGroups.Find(F => F.InstrumentType == instrumentType && F.InterfaceType == interfaceType);
                if (autoGroup == null)
                {
                    autoGroup = new AutoGroup();
                    autoGroup.InterfaceType = interfaceType;
                    autoGroup.InstrumentType = instrumentType;
                    autoGroup.InstrumentName = IniCfgQuery.GetInstrumentName(instrumentType, interfaceType);
                    autoGroups.Add(autoGroup);
                }
                // Example: ids 0 and 1 of one type and 2 of another give two groups, {1, 2} and
                // {3}.
                if (!autoGroup.MachineLst.Contains(machine))
                {
                    autoGroup.MachineLst.Add(machine);
                }
            }

            ClearWpfGroups();

            int idx = 0;
            foreach (AutoGroup autoGroup in autoGroups)
            {
                // The group takes the instrument name, while the combo still shows numbered names
                // from InitCmbCurrentGroup.
                WpfGroup g = new WpfGroup(idx, autoGroup.InstrumentName, null, 0, m_AllMachineId);
                // Checks exactly this AutoGroup's chassis among all of m_AllMachineId and unchecks
                // the rest.
                foreach (var machine in g.Machines)
                {
                    var mlst = autoGroup.MachineLst;
                    if (mlst.Exists(F => F == machine.MachineId))
                    {
                        machine.IsChecked = true;
                    }
                    else
                    {
                        machine.IsChecked = false;
                    }
                }
                AddPropertyChangedEvent(g);
                m_CurrentGroup.Add(g);
                idx++;
            }

            SetDefaultGroup();
            // With handlers attached, a changed count runs cmbGroupCount_SelectionChanged. There
            // count equals m_CurrentGroup.Count, so nothing is added or removed; it only renames
            // the combo and restores the selection. An unchanged count raises no event.
            cmbGroupCount.SelectedItem = m_CurrentGroup.Count;

            autoGroups.Clear();
        }


     
    }

    /// <summary>
    /// Gathers the distinct display chassis numbers of one instrument and interface type pair
    /// during auto grouping.
    /// </summary>
    class AutoGroup
    {
        public int InstrumentType;
        public int InterfaceType;
        public string InstrumentName;
        public List<int> MachineLst = new List<int>();
    }

}
