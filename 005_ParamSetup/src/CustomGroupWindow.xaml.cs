/*
 * Lets the user split the shown analog channels into named custom groups and save them as
 * CustomChn records. SetParam builds one ChannelItem per hard channel that the online analysis
 * maps to a signal. It then builds one WpfGroup per stored CustomChn, or a single default group
 * listing every channel when none is stored. Each stored group lists a null All entry, then its
 * own checked channels, then the channels no group has claimed. WpfGroup wraps its ChannelItems in
 * WpfItem rows and keeps the All box and the channel boxes in step through PropertyChanged
 * handlers, which it detaches while it sets values itself. The combo box selection decides which
 * group's rows the list box binds to, and confirming validates the name, turns every group into a
 * CustomChn and saves the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Channel;
using Common;
using ObdeVio;
using FenbeVel;
using Algorithm;
using System.Windows;
using System.Windows.Controls;

namespace ParamSetup
{
    public partial class CustomGroupWindow : DHWindow
    {
        /// <summary>
        /// Every channel that can be grouped, one per shown analog hard channel with a matching
        /// signal; all groups share these objects, so group membership is compared by reference
        /// against them.
        /// </summary>
        private List<ChannelItem> m_lstChannelItem;
        /// <summary>
        /// Groups shown in the combo box; their order is the saved order, and their count sets the
        /// default name of a new group.
        /// </summary>
        private ObservableCollection<WpfGroup> m_lstGroup;
        /// <summary>
        /// Group most recently shown in the list box; a name typed in the combo box text is applied
        /// to this group, not to whatever the combo box currently selects.
        /// </summary>
        private WpfGroup m_LastSelectGroup;

        /// <summary>
        /// Binds the combo box to the empty group collection; the UI handlers are attached later by
        /// SetParam, so Closed is the only event wired here.
        /// </summary>
        public CustomGroupWindow()
        {
            InitializeComponent();
            m_lstChannelItem = new List<ChannelItem>();
            m_lstGroup = new ObservableCollection<WpfGroup>();
            cmbGroup.ItemsSource = m_lstGroup;
            cmbGroup.DisplayMemberPath = "GroupName";

            this.Closed += CustomGroupWindow_Closed;
        }

        /// <summary>
        /// Attaches the UI handlers; RemoveEvent detaches the same set, so calling the pair around
        /// programmatic changes keeps handlers from being attached twice.
        /// </summary>
        private void AddEvent()
        {
            this.cmbGroup.LostFocus += cmbGroup_LostFocus;
            this.cmbGroup.KeyDown += cmbGroup_KeyDown;
            cmbGroup.SelectionChanged += cmbGroup_SelectionChanged;
            btnAdd.Click += btnAdd_Click;
            btnRemove.Click += btnRemove_Click;
            cbAllChannel.Click += cbAllChannel_Click;
            btnSure.Click += btnSure_Click;
            btnCancle.Click += btnCancle_Click;
        }

        private void RemoveEvent()
        {
            this.cmbGroup.LostFocus -= cmbGroup_LostFocus;
            this.cmbGroup.KeyDown -= cmbGroup_KeyDown;
            cmbGroup.SelectionChanged -= cmbGroup_SelectionChanged;
            btnAdd.Click -= btnAdd_Click;
            btnRemove.Click -= btnRemove_Click;
            cbAllChannel.Click -= cbAllChannel_Click;
            btnSure.Click -= btnSure_Click;
            btnCancle.Click -= btnCancle_Click;
        }

        #region 接口函数

        /// <summary>
        /// Fills channels and groups from the controller and the stored groups; handlers are
        /// removed first so the selection set below does not fire them, and are attached again at
        /// the end.
        /// </summary>
        public void SetParam(IMainController mainController)
        {
            RemoveEvent();

            List<CustomChn> lstCustom = CustomChn.GetCustomChns();

            //重要是这个，因为两者前后的顺序不同，而方法：GetSignalBaseHardChannel只寻找第一个，
            //所以如果这里是从HardChannel去找，会导致与数据库中存储的不同
            AnalysisTime dataAnaly = mainController.GetOnlineAnalysisTime() as AnalysisTime;

            // Hard channels with no signal in the analysis are left out, so they never appear in
            // any group and are never saved.
            List<HardChannel> lstAnalogChannels = mainController.GetOnLineGroupChannelManage().GetShowAnalogChannels();
            foreach (HardChannel hardChannel in lstAnalogChannels)
            {
                Signal signal = dataAnaly.GetSignalBaseHardChannel(hardChannel);
                if (signal != null)
                {
                    ChannelItem item = new ChannelItem();
                    item.m_HardChannel = hardChannel;
                    item.m_Signal = signal;
                    m_lstChannelItem.Add(item);
                }
            }

            // With nothing stored, one default group numbered 1 offers every channel with none
            // checked.
            if (lstCustom.Count == 0)
            {
                List<ChannelItem> lstItem = GetItems(m_lstChannelItem);
                WpfGroup analyGroup = new WpfGroup(lstItem, 1);
                m_lstGroup.Add(analyGroup);
            }
            else
            {
                //已经分好组的所有通道
                List<ChannelItem> lstSelectItem = new List<ChannelItem>();
                // First pass collects every channel claimed by any stored group; a stored key that
                // matches no current channel is skipped, and the break keeps only the first
                // matching channel per key.
                foreach (CustomChn custom in lstCustom)
                {
                    List<Channel_Key> lstDatabaseChannelKey = custom.Chns;
                    foreach (Channel_Key databaseKey in lstDatabaseChannelKey)
                    {
                        foreach (ChannelItem item in m_lstChannelItem)
                        {
                            if (databaseKey.IsTheSameChannel(item.m_HardChannel))
                            {
                                lstSelectItem.Add(item);
                                break;
                            }
                        }
                    }
                }

                //所有未分组的通道
                List<ChannelItem> lstAnalogDataChannel = new List<ChannelItem>();
                // Channels claimed by no stored group; every stored group also offers these, so a
                // free channel appears in each group's list.
                foreach (ChannelItem item in m_lstChannelItem)
                {
                    if (!lstSelectItem.Contains(item))
                    {
                        lstAnalogDataChannel.Add(item);
                    }
                }

                // Second pass rebuilds each stored group's own members in stored key order.
                foreach (CustomChn custom in lstCustom)
                {
                    List<ChannelItem> lstGroupAnaData = new List<ChannelItem>();
                    List<Channel_Key> lstDatabaseChannelKey = custom.Chns;
                    foreach (Channel_Key databaseKey in lstDatabaseChannelKey)
                    {
                        foreach (ChannelItem item in m_lstChannelItem)
                        {
                            if (databaseKey.IsTheSameChannel(item.m_HardChannel))
                            {
                                lstGroupAnaData.Add(item);
                                break;
                            }
                        }
                    }

                    // Rows are the All entry, the group's own channels, then the free ones, with
                    // duplicates dropped; only the group's own channels start checked.
                    List<ChannelItem> lstAnaDataItem = GetItems(lstGroupAnaData, lstAnalogDataChannel);
                    WpfGroup analyGroup = new WpfGroup(lstAnaDataItem, custom.Name);
                    analyGroup.SetSelect(lstGroupAnaData);
                    m_lstGroup.Add(analyGroup);
                }
            }

            // Selects the first group and calls the handler with null arguments, which skips its
            // drop-down check so the list box is bound at once.
            cmbGroup.SelectedIndex = 0;
            cmbGroup_SelectionChanged(null, null);

            AddEvent();
        }

        #endregion

        #region 事件

        /// <summary>
        /// Any key closes the drop-down so typing edits the name text; only Return commits the
        /// name, through the same path as losing focus.
        /// </summary>
        private void cmbGroup_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            cmbGroup.IsDropDownOpen = false;
            if (e.Key != System.Windows.Input.Key.Return)
            {
                return;
            }

            cmbGroup_LostFocus(null, null);
        }

        /// <summary>
        /// Renames the last shown group to the combo box text if IsRightGroupName accepts it; a
        /// rejected name leaves the group unchanged after its message.
        /// </summary>
        private void cmbGroup_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_LastSelectGroup == null)
            {
                return;
            }

            string tempGroupName = cmbGroup.Text;
            bool bRight = IsRightGroupName(m_LastSelectGroup, tempGroupName);
            if (!bRight)
            {
                return;
            }

            m_LastSelectGroup.GroupName = tempGroupName;

            // Reselects the renamed group with the handler detached so the selection change does
            // not run it, then refreshes the binding directly.
            cmbGroup.SelectionChanged -= cmbGroup_SelectionChanged;
            cmbGroup.SelectedItem = m_LastSelectGroup;
            cmbGroup_SelectionChanged(null, null);
            cmbGroup.SelectionChanged += cmbGroup_SelectionChanged;
        }

        /// <summary>
        /// A real selection event is acted on only while the drop-down is open, that is, a choice
        /// from the list; calls from this class pass null arguments and always rebind.
        /// </summary>
        void cmbGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e != null && !cmbGroup.IsDropDownOpen)
            {
                return;
            }

            WpfGroup tempGroup = GetSelectGroup();
            if (tempGroup != null)
            {
                m_LastSelectGroup = tempGroup;
                SetDataContext(tempGroup);
            }
        }

        /// <summary>
        /// Rebuilds the current group's rows after the All Channel box changes: its checked
        /// channels come first and stay checked, followed by every channel when the box is checked
        /// or only the unclaimed ones when not.
        /// </summary>
        private void cbAllChannel_Click(object sender, RoutedEventArgs e)
        {
            WpfGroup tempGroup = GetSelectGroup();
            if (tempGroup == null)
            {
                return;
            }

            // The selection is read before Init because Init recreates every row unchecked.
            List<ChannelItem> lstSelect = tempGroup.GetSelectChannel();

            List<ChannelItem> lstCan = GetCanUseChannelItems();
            List<ChannelItem> lstTemp = GetItems(lstSelect, lstCan);
            tempGroup.Init(lstTemp);
            tempGroup.SetSelect(lstSelect);
        }

        /// <summary>
        /// Removes the current group and shows the first remaining one, or an empty list when none
        /// is left; the handler is detached so the removal and reselection do not run it.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            WpfGroup tempGroup = GetSelectGroup();
            if (tempGroup == null)
            {
                return;
            }

            cmbGroup.SelectionChanged -= cmbGroup_SelectionChanged;

            // Dispose detaches the group's row handlers before the group leaves the collection.
            DisposeWpfGroup(tempGroup);
            m_lstGroup.Remove(tempGroup);

            if (m_lstGroup.Count > 0)
            {
                cmbGroup.SelectedIndex = 0;
                cmbGroup_SelectionChanged(null, null);
            }
            else
            {
                SetDataContext(null);
            }

            cmbGroup.SelectionChanged += cmbGroup_SelectionChanged;
        }

        /// <summary>
        /// Adds a new group offering all channels or only unclaimed ones, depending on the All
        /// Channel box, with none checked. Its default name uses the group count plus one, so with
        /// 2 groups the new one gets number 3.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            int count = m_lstGroup.Count + 1;
            List<ChannelItem> lstAll = GetCanUseChannelItems();
            List<ChannelItem> lstItem = GetItems(lstAll);
            cmbGroup.SelectionChanged -= cmbGroup_SelectionChanged;

            WpfGroup analyGroup = new WpfGroup(lstItem, count);
            m_lstGroup.Add(analyGroup);
            cmbGroup.SelectedItem = analyGroup;

            cmbGroup_SelectionChanged(null, null);
            cmbGroup.SelectionChanged += cmbGroup_SelectionChanged;
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// An empty or duplicate name for the current group stops the save and keeps the window
        /// open; the name saved for each group is its GroupName property.
        /// </summary>
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            WpfGroup tempGroup = GetSelectGroup();
            if (tempGroup != null)
            {
                string tempGroupName = cmbGroup.Text;
                bool bRight = IsRightGroupName(tempGroup, tempGroupName);
                if (!bRight)
                {
                    return;
                }
            }

            // Each group becomes one CustomChn holding only its checked channels, in group order;
            // a group with nothing checked is still saved.
            List<CustomChn> lstCustom = new List<CustomChn>();

            foreach (WpfGroup wpfGroup in m_lstGroup)
            {
                lstCustom.Add(wpfGroup.GetCustomChn());
            }

            CustomChn.SaveCustomChns(lstCustom);
            
            Close();
        }

        /// <summary>
        /// After a channel box changes, rebuilds every other group so it offers its own checked
        /// channels plus whatever no group now claims; a channel checked here leaves the other
        /// groups' lists unless they have it checked too.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            List<ChannelItem> lstLeft = GetLeftChannels();

            WpfGroup tempGroup = GetSelectGroup();
            foreach (WpfGroup wpfGroup in m_lstGroup)
            {
                if (wpfGroup != tempGroup)
                {
                    List<ChannelItem> lstSelect = wpfGroup.GetSelectChannel();
                    List<ChannelItem> lstTemp = GetItems(lstSelect, lstLeft);
                    wpfGroup.Init(lstTemp);
                    wpfGroup.SetSelect(lstSelect);
                }
            }
        }

        #endregion

        #region 功能函数

        /// <summary>
        /// Detaches one group's row handlers and empties its rows.
        /// </summary>
        private void DisposeWpfGroup(WpfGroup wpfGroup)
        {
            wpfGroup.Dispose();
        }

        /// <summary>
        /// Disposes every group, then empties the collection, which also empties the combo box
        /// list.
        /// </summary>
        private void DisposeWpfGroups()
        {
            foreach (WpfGroup wpfGroup in m_lstGroup)
            {
                DisposeWpfGroup(wpfGroup);
            }

            m_lstGroup.Clear();
        }

        #endregion

        #region 功能函数

        /// <summary>
        /// 窗体关闭
        /// </summary>
        void CustomGroupWindow_Closed(object sender, System.EventArgs e)
        {
            // Handlers are removed first so clearing the bound collection cannot raise selection
            // events into this window.
            RemoveEvent();
            DisposeWpfGroups();
            m_lstChannelItem.Clear();
        }

        /// <summary>
        /// Points the list box at the group's rows and binds the All Channel box to the group; a
        /// null group shows an empty list and clears that binding.
        /// </summary>
        private void SetDataContext(WpfGroup wpfGroup)
        {
            if (wpfGroup != null)
            {
                m_ListBoxGroup.ItemsSource = wpfGroup.Items;
            }
            else
            {
                m_ListBoxGroup.ItemsSource = new ObservableCollection<WpfItem>();
            }

            cbAllChannel.DataContext = wpfGroup;
        }

        /// <summary>
        /// Accepts a name that is not empty and not used by any other group; the group being
        /// checked may keep its own name. The comparison is exact and case-sensitive, so a name
        /// differing only in case passes. Each rejection shows a message box.
        /// </summary>
        private bool IsRightGroupName(WpfGroup analusisGroup, string groupName)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                MessageBox.Show(MultiLanguage.GetText(7317));
                return false;
            }

            bool bSame = false;
            foreach (WpfGroup wpfGroup in m_lstGroup)
            {
                if (wpfGroup != analusisGroup)
                {
                    if (wpfGroup.GroupName == groupName)
                    {
                        bSame = true;
                        break;
                    }
                }
            }

            if (bSame)
            {
                MessageBox.Show(MultiLanguage.GetText(7316));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Merges the lists in order into one list headed by a null entry, which WpfItem shows as
        /// the All row; duplicates are dropped by reference, so [a,b] and [b,c] give [null,a,b,c].
        /// With no lists at all the result is empty, with no null head.
        /// </summary>
        private List<ChannelItem> GetItems(params List<ChannelItem>[] lstlstItem)
        {
            List<ChannelItem> lstItems = new List<ChannelItem>();
            if (lstlstItem == null || lstlstItem.Length == 0)
            {
                return lstItems;
            }

            lstItems.Add(null);//为了第一项是：All
            foreach (List<ChannelItem> lstItem in lstlstItem)
            {
                foreach (ChannelItem item in lstItem)
                {
                    if (!lstItems.Contains(item))
                    {
                        lstItems.Add(item);
                    }
                }
            }

            return lstItems;
        }

        /// <summary>
        /// Returns a copy of all channels when the All Channel box is checked, otherwise the
        /// channels no group has checked.
        /// </summary>
        private List<ChannelItem> GetCanUseChannelItems()
        {
            List<ChannelItem> lstCan = null;
            if (cbAllChannel.IsChecked.Value)
            {
                lstCan = new List<ChannelItem>();
                lstCan.AddRange(m_lstChannelItem);
            }
            else
            {
                lstCan = GetLeftChannels();
            }

            return lstCan;
        }

        /// <summary>
        /// A channel counts as used only when some group holds it checked; being listed unchecked
        /// in a group does not claim it. The work grows with channels times groups times rows.
        /// </summary>
        private List<ChannelItem> GetLeftChannels()
        {
            List<ChannelItem> lstLeft = new List<ChannelItem>();
            foreach (ChannelItem item in m_lstChannelItem)
            {
                bool bUsed = false;
                foreach (WpfGroup wpfGroup in m_lstGroup)
                {
                    foreach (WpfItem wpfItem in wpfGroup.Items)
                    {
                        //这里只能比较地址，不能通过SignalBase来比较，因为SignalBase可能有相同的
                        if (wpfItem.m_ChannelItem != null && wpfItem.m_ChannelItem == item)
                        {
                            if (wpfItem.IsCheck)
                            {
                                bUsed = true;
                                break;
                            }
                        }
                    }
                    if (bUsed)
                    {
                        break;
                    }
                }
                if (!bUsed)
                {
                    lstLeft.Add(item);
                }
            }

            return lstLeft;
        }

        /// <summary>
        /// Returns null when nothing is selected or the selection is not a WpfGroup.
        /// </summary>
        private WpfGroup GetSelectGroup()
        {
            if (cmbGroup.SelectedItem == null)
            {
                return null;
            }

            WpfGroup tempGroup = cmbGroup.SelectedItem as WpfGroup;
            return tempGroup;
        }

        #endregion
    }

    /// <summary>
    /// Pairs a hard channel with the signal the analysis maps it to; instances are made once in
    /// SetParam and shared by reference across all groups.
    /// </summary>
    class ChannelItem
    {
        public HardChannel m_HardChannel;
        public Signal m_Signal;
    }

    /// <summary>
    /// One group's view model: a name and its rows, where a row with a null channel, first when
    /// built through GetItems, acts as the All box.
    /// </summary>
    class WpfGroup : INotifyPropertyChanged
    {
        public const string GroupNamePropertyName = "GroupName";
        private string _GroupName;

        public string GroupName
        {
            get { return _GroupName; }

            set
            {
                _GroupName = value;
                OnPropertyChanged(GroupNamePropertyName);
            }
        }

        /// <summary>
        /// Bound as the list box ItemsSource; Init empties and refills this same collection, so the
        /// binding stays on it.
        /// </summary>
        public ObservableCollection<WpfItem> Items = new ObservableCollection<WpfItem>();

        /// <summary>
        /// The default name fills a localized pattern with the index, so index 3 puts 3 into that
        /// pattern.
        /// </summary>
        public WpfGroup(List<ChannelItem> lstChannelItem, int groupIndex)
        {
            Init(lstChannelItem);

            GroupName = string.Format(MultiLanguage.GetText(7315), groupIndex);
        }

        public WpfGroup(List<ChannelItem> lstChannelItem, string groupName)
        {
            Init(lstChannelItem);

            GroupName = groupName;
        }

        /// <summary>
        /// Replaces all rows with new unchecked WpfItems, one per entry including the null All
        /// entry, each with this group's handler attached; the old rows lose their handler first.
        /// </summary>
        public void Init(List<ChannelItem> lstChannelItem)
        {
            ClearItems();

            foreach (ChannelItem channelItem in lstChannelItem)
            {
                WpfItem item = new WpfItem(channelItem);

                AddPropertyChangedEvent(item);

                Items.Add(item);
            }
        }

        /// <summary>
        /// Checked channels in row order, without the All row.
        /// </summary>
        public List<ChannelItem> GetSelectChannel()
        {
            return Items.Where(s => s.m_ChannelItem != null && s.IsCheck).Select(s => s.m_ChannelItem).ToList();
        }

        /// <summary>
        /// 设置选中状态
        /// </summary>
        public void SetSelect(List<ChannelItem> lstSelect)
        {
            // Handlers are detached while a box is set so each change does not recompute the All
            // box; SetCkAllStatus runs once after the loop. Rows whose channel is not in lstSelect
            // keep their current state.
            foreach (WpfItem wpfItem in Items)
            {
                if (wpfItem.m_ChannelItem != null && lstSelect.Contains(wpfItem.m_ChannelItem))
                {
                    RemovePropertyChangedEvent(wpfItem);
                    wpfItem.IsCheck = true;
                    AddPropertyChangedEvent(wpfItem);
                }
            }

            SetCkAllStatus();
        }

        /// <summary>
        /// Builds a stored key for each checked channel; the All row is skipped whatever its state.
        /// </summary>
        public CustomChn GetCustomChn()
        {
            CustomChn analyGroup = new CustomChn();
            analyGroup.Name = _GroupName;

            foreach (WpfItem item in Items)
            {
                if (item.m_ChannelItem != null && item.IsCheck)
                {
                    analyGroup.Chns.Add(new Channel_Key(item.m_ChannelItem.m_HardChannel));
                }
            }

            return analyGroup;
        }

        #region 功能函数

        private void AddPropertyChangedEvent(WpfItem wpfItem)
        {
            if (wpfItem != null)
            {
                wpfItem.PropertyChanged += wpfItem_PropertyChanged;
            }
        }

        private void RemovePropertyChangedEvent(WpfItem wpfItem)
        {
            if (wpfItem != null)
            {
                wpfItem.PropertyChanged -= wpfItem_PropertyChanged;
            }
        }

        /// <summary>
        /// The All row is the first row whose channel is null; returns null when there is none.
        /// </summary>
        private WpfItem FindAllItem()
        {
            WpfItem wpfItemAll = null;
            foreach (WpfItem wpfItem in Items)
            {
                if (wpfItem.m_ChannelItem == null)
                {
                    wpfItemAll = wpfItem;
                    break;
                }
            }

            return wpfItemAll;
        }

        /// <summary>
        /// Checks the All box only when every other row is checked, so with no other rows it ends
        /// checked. Its handler is detached so this does not spread to the channel boxes.
        /// </summary>
        private void SetCkAllStatus()
        {
            WpfItem wpfItemAll = FindAllItem();
            if (wpfItemAll == null)
            {
                return;
            }
            bool bCheck = true;
            foreach (WpfItem wpfItem in Items)
            {
                if (wpfItem != wpfItemAll)
                {
                    if (wpfItem.IsCheck == false)
                    {
                        bCheck = false;
                        break;
                    }
                }
            }

            RemovePropertyChangedEvent(wpfItemAll);
            wpfItemAll.IsCheck = bCheck;
            AddPropertyChangedEvent(wpfItemAll);
        }

        #endregion

        #region 事件

        /// <summary>
        /// Ticking All copies its state to every channel box, with their handlers detached so each
        /// does not recompute All; ticking a channel box recomputes All. Other property names are
        /// ignored, and a group with no All row does nothing.
        /// </summary>
        void wpfItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WpfItem wpfItemAll = FindAllItem();
            if (wpfItemAll == null)
            {
                return;
            }

            WpfItem wpfItem = sender as WpfItem;

            string name = e.PropertyName;
            switch (name)
            {
                case "IsCheck":
                    {
                        if (wpfItem == wpfItemAll)
                        {
                            foreach (WpfItem item in Items)
                            {
                                if (item != wpfItemAll)
                                {
                                    RemovePropertyChangedEvent(item);
                                    item.IsCheck = wpfItem.IsCheck;
                                    AddPropertyChangedEvent(item);
                                }
                            }
                        }
                        else
                        {
                            SetCkAllStatus();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handlers are removed before the rows are dropped so old rows no longer call back into
        /// this group.
        /// </summary>
        private void ClearItems()
        {
            foreach (WpfItem item in Items)
            {
                RemovePropertyChangedEvent(item);
            }

            Items.Clear();
        }

        #endregion

        /// <summary>
        /// Only empties the rows and detaches their handlers; subscribers to this group's own
        /// PropertyChanged are left in place.
        /// </summary>
        public void Dispose()
        {
            ClearItems();
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged so bindings, such as the combo box showing GroupName, refresh.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }

    /// <summary>
    /// One check box row: its text, a checked flag that raises IsCheck notifications, and the
    /// channel it stands for, null for the All row.
    /// </summary>
    class WpfItem : INotifyPropertyChanged
    {
        private bool _IsCheck;

        public ChannelItem m_ChannelItem;

        #region 构造函数

        /// <summary>
        /// The text is the signal name, followed by its detail in parentheses when the detail is
        /// not empty; a null channel gets a localized text instead. The flag starts false without
        /// raising a notification.
        /// </summary>
        public WpfItem(ChannelItem channleItem)
        {
            string str = "";
            if (channleItem != null)
            {
                Signal signal = channleItem.m_Signal;
                str += signal.GetName();

                string detail = signal.GetSignalDetail();
                if (!string.IsNullOrEmpty(detail))
                {
                    str += "(" + detail + ")";
                }
            }
            else
            {
                str = MultiLanguage.GetText(818);
            }
            Content = str;
            
            m_ChannelItem = channleItem;

            _IsCheck = false;
        }

        #endregion

        public string Content { get; set; }

        public bool IsCheck
        {
            get { return _IsCheck; }

            // Notifies on every assignment, even when the value is unchanged, which is why callers
            // detach handlers around their own writes.
            set
            {
                _IsCheck = value;

                OnPropertyChanged("IsCheck");
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }

    /// <summary>
    /// Plugin entry that reports this module's info and, on request, builds its setup form.
    /// </summary>
    [docosahexaenoicacid]
    public class ParamSetupPlugin : ParamSetupInterface
    {
        /// <summary>
        /// With noForm true, only the info is returned and mainForm is set to null; otherwise a
        /// ChannelSetup form is created, given the controller, hardware control, chat event and
        /// online analysis, and returned through mainForm. The key, localized name and icon path
        /// are the same in both cases.
        /// </summary>
        public override PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true)
        {
            if (noForm)
            {
                mainForm = null;
            }
            else
            {
                ChannelSetup setup = new ChannelSetup();
                setup.SetDisplay();
                setup.SetParam(m_MainController, m_HardWareCtrl, m_ProcessChatEvent, 
                    m_MainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime);
                mainForm = setup;
            }

            return new PluginInfo
            {
                Key = "575F7D0E-2283-49AA-AA17-E898F9BC5B32".ToGuid(),
                Name = ObdeVio.MultiLanguage.GetText(23),
                Icon = @"/AnalogSetup;Component/Source/Images/AnalogSetup.png",
            };
        }
    }
}
