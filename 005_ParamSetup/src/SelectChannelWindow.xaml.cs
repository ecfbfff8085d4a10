/*
 * Window that shows channels grouped by machine as a check tree and, after it closes, reports
 * which channels were ticked. A caller fills it with SetChannels, shows it, then reads IsOK and
 * GetSelectedChannel; the tree lives in Items, which stays filled after closing.
 * TreeItemDataPropertyChanged keeps the checks consistent: a machine's state spreads down to its
 * signals, and a signal's change recomputes its machine. Wherever that code sets IsCheck itself,
 * it detaches the handler first and re-attaches it afterwards, so the change does not feed back
 * into the same logic.
 */
namespace ParamSetup
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Input;
    using FenbeVel;

    /// <summary>
    /// 选择关联测点窗口
    /// </summary>
    public partial class SelectChannelWindow : DHWindow
    {
        /// <summary>
        /// 是否点击了确定
        /// </summary>
        public bool IsOK = false;

        /// <summary>
        /// 模块树
        /// </summary>
        private ObservableCollection<TreeItemData> Items;
        /// <summary>
        /// 构造函数
        /// </summary>
        public SelectChannelWindow()
        {           
            InitializeComponent();

            // The tree binds to this collection once; SetChannels later clears and refills it in
            // place, so the binding stays valid.
            Items = new ObservableCollection<TreeItemData>();
            treeView.ItemsSource = Items;

            // Button handlers are attached here and detached when the window closes.
            Closed += SelectChannelWindow_Closed;
            AddEvent();
        }

        private void SelectChannelWindow_Closed(object sender, EventArgs e)
        {
            RemoveEvent();
        }

        /// <summary>
        /// 设置测点
        /// </summary>
        /// <param name="Channels">测点集合</param>
        public void SetChannels(ObservableCollection<WPFChannel> Channels)
        {
            // Clearing first means a repeated call replaces the previous tree rather than adding
            // to it, and a null or empty argument leaves the tree empty.
            Items.Clear();

            if (Channels == null || Channels.Count == 0) { return; }

            Dictionary<MacInfo, List<WPFChannel>> Dict = new Dictionary<MacInfo, List<WPFChannel>>();
            for (int i = 0; i < Channels.Count; i++)
            {
                WPFChannel channel = Channels[i];
                // Null channels and channels without a hardware channel are skipped and never
                // appear in the tree.
                if (channel == null) { continue; }

                Channel.HardChannel hardChannel = channel.m_HardChannel;
                if (hardChannel == null) { continue; }

                MacInfo info = new MacInfo();
                // Shown machine numbers are one higher than the stored id; for example, a stored
                // id of 0 is labelled as machine 1.
                info.m_MachineId = hardChannel.m_nMachineID + 1;
                info.m_Ip = hardChannel.m_strMachineIP;
                // Channels whose keys compare equal share one list and therefore one machine node,
                // and each list keeps the channels' original order.
                if (!Dict.ContainsKey(info)) { Dict.Add(info, new List<WPFChannel>()); }
                Dict[info].Add(channel);
            }

            if (Dict == null || Dict.Count == 0) { return; }

            string strMachineStringFormat1 = ObdeVio.MultiLanguage.GetText(7247); //{0}号机
            string strMachineStringFormat2 = ObdeVio.MultiLanguage.GetText(7248); //{0}号机 {1}
            foreach (MacInfo key in Dict.Keys)
            {
                List<WPFChannel> plst = Dict[key];
                if (plst == null || plst.Count == 0) { return; }

                string MachineIp = key.m_Ip;
                int MachineId = key.m_MachineId;

                string MachineInfo = "";
                // Machines without an IP get the number-only label; otherwise the label carries
                // both the number and the IP.
                if (string.IsNullOrEmpty(MachineIp))
                {
                    MachineInfo = string.Format(strMachineStringFormat1, MachineId);
                }
                else
                {
                    MachineInfo = string.Format(strMachineStringFormat2, MachineId, MachineIp);
                }

                TreeItemData machineItem = new TreeItemData();

                machineItem.Name = MachineInfo;
                machineItem.m_TreeItemType = TreeItemType.Machine;
                // Every item is subscribed, so checking a machine or a signal runs
                // TreeItemDataPropertyChanged.
                AddPropertyChangedEvent(machineItem);

                Items.Add(machineItem);

                for (int i = 0; i < plst.Count; i++)
                {
                    WPFChannel signal = plst[i];
                    TreeItemData SignalItem = new TreeItemData();
                    SignalItem.Name = signal.Signal.GetName();
                    SignalItem.m_WpfChannel = signal;
                    SignalItem.m_TreeItemType = TreeItemType.Signal;
                    // The parent link is what lets a signal's change recompute its machine's
                    // state.
                    SignalItem.m_Parent = machineItem;
                    AddPropertyChangedEvent(SignalItem);
                    machineItem.Items.Add(SignalItem);
                }
            }
        }

        /// <summary>
        /// 给项添加侦听
        /// </summary>
        /// <param name="itemData">项</param>
        private void AddPropertyChangedEvent(TreeItemData itemData)
        {
            if (itemData == null) { return; }
            itemData.PropertyChanged += TreeItemDataPropertyChanged;
        }

        /// <summary>
        /// 去除项的侦听
        /// </summary>
        /// <param name="itemData">项</param>
        private void RemovePropertyChangedEvent(TreeItemData itemData)
        {
            if (itemData == null) { return; }
            itemData.PropertyChanged -= TreeItemDataPropertyChanged;
        }

        /// <summary>
        /// 项发生改变事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">变化参数</param>
        private void TreeItemDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {            
            TreeItemData itemData = sender as TreeItemData;
            if (itemData == null) { return; }

            TreeItemType itemType = itemData.m_TreeItemType;

            switch (e.PropertyName)
            {
                // Only IsCheck is handled here; the Icon notification raised alongside it falls
                // through.
                case "IsCheck":
                    if (itemType == TreeItemType.Machine)
                    {
                        // Checking or unchecking a machine sets all of its signals to the same
                        // state.
                        SelectMachine(itemData, itemData.IsCheck);
                    }
                    else if (itemType == TreeItemType.Signal)
                    {
                        TreeItemData machineItem = itemData.m_Parent;
                        if (machineItem == null) { return; }

                        ObservableCollection<TreeItemData> signalItems = machineItem.Items;
                        if (signalItems == null || signalItems.Count == 0) { return; }

                        // The machine counts as checked when at least one signal is; with one of
                        // three ticked this gives true, and Icon then shows the partial image.
                        bool bIsCheck = false;
                        for (int i = 0; i < signalItems.Count; i++)
                        {
                            if (signalItems[i].IsCheck)
                            {
                                bIsCheck = true;
                                break;
                            }
                        }

                        // Detaching stops this assignment from running the machine branch, whose
                        // SelectMachine call would force every signal to the machine's state. For
                        // example, unchecking one of three ticked signals leaves the machine true
                        // and would re-tick that signal.
                        RemovePropertyChangedEvent(machineItem);
                        machineItem.IsCheck = bIsCheck;
                        AddPropertyChangedEvent(machineItem);
                    }
                    break;
            }
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            btnOK.Click += btnOK_Click;
            btnCancel.Click += btnCancel_Click;
            ckAll.Click += ckAll_Click;
        }

        /// <summary>
        /// 去除事件
        /// </summary>
        private void RemoveEvent()
        {
            btnOK.Click -= btnOK_Click;
            btnCancel.Click -= btnCancel_Click;
            ckAll.Click -= ckAll_Click;
        }

        /// <summary>
        /// 全选测量通道
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件参数</param>
        private void ckAll_Click(object sender, RoutedEventArgs e)
        {
            if (Items == null || Items.Count == 0) { return; }

            // IsChecked must hold a value here, because reading Value of a null nullable throws.
            bool bIsCheck = ckAll.IsChecked.Value;

            for (int i = 0; i < Items.Count; i++)
            {
                TreeItemData machineItem = Items[i];
                if (machineItem == null) { continue; }

                // Signals are set first, then the machine, with the machine's handler detached so
                // SelectMachine does not run a second time.
                SelectMachine(machineItem, bIsCheck);

                RemovePropertyChangedEvent(machineItem);
                machineItem.IsCheck = bIsCheck;
                AddPropertyChangedEvent(machineItem);
            }
        }

        /// <summary>
        /// 选中机器
        /// </summary>
        /// <param name="machineItem">机器树数据</param>
        /// <param name="isSelect">是否选中</param>
        private void SelectMachine(TreeItemData machineItem, bool isSelect)
        {
            if (machineItem == null) { return; }

            ObservableCollection<TreeItemData> signalItems = machineItem.Items;
            if (signalItems == null || signalItems.Count == 0) { return; }

            foreach (TreeItemData signalItem in signalItems)
            {
                // Each signal's handler is detached while it changes; otherwise every signal would
                // recompute and reassign its machine in the middle of this loop.
                RemovePropertyChangedEvent(signalItem);
                signalItem.IsCheck = isSelect;
                AddPropertyChangedEvent(signalItem);
            }
        }

        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件参数</param>
        private void ImageMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
            if (image == null || !(image.DataContext is TreeItemData)) { return; }
            TreeItemData treeItemData = image.DataContext as TreeItemData;

            // The toggle goes through IsCheck, so the property-changed handler applies the usual
            // machine or signal rules to the click.
            treeItemData.IsCheck = !treeItemData.IsCheck;
        }

        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件参数</param>
        private void TextBlockMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.TextBlock image = sender as System.Windows.Controls.TextBlock;
            if (image == null || !(image.DataContext is TreeItemData)) { return; }

            TreeItemData treeItemData = image.DataContext as TreeItemData;
            if (treeItemData.m_TreeItemType == TreeItemType.Machine) { return; }//机器名称不能选中

            // Only signal text toggles here; a machine can still be toggled through its image.
            treeItemData.IsCheck = !treeItemData.IsCheck;
        }

        /// <summary>
        /// 选择号机
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // IsOK is set before Close, so it is already true when Closed handlers run or the
            // caller checks it; closing any other way leaves it false.
            this.IsOK = true;
            Close();
        }

        /// <summary>
        /// 取消选号机画面
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 得到选择的测点
        /// </summary>
        /// <returns>返回选择的测点</returns>
        public ObservableCollection<WPFChannel> GetSelectedChannel()
        {
            // The list is built fresh on each call from the signal items' own IsCheck; a machine's
            // flag is ignored, and the order follows the tree, machine by machine.
            ObservableCollection<WPFChannel> SelectedChannel = new ObservableCollection<WPFChannel>();

            if (Items != null && Items.Count > 0)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    TreeItemData machineItemData = Items[i];
                    if (machineItemData == null) { continue; }

                    ObservableCollection<TreeItemData> SignalItemDatas = machineItemData.Items;
                    if (SignalItemDatas == null || SignalItemDatas.Count == 0) { continue; }

                    for (int j = 0; j < SignalItemDatas.Count; j++)
                    {
                        TreeItemData SignaiItemData = SignalItemDatas[j];

                        if (SignaiItemData.IsCheck)
                        {
                            WPFChannel channel = SignaiItemData.m_WpfChannel;
                            // Items without a channel are left out, so the result can be shorter
                            // than the number of ticked items.
                            if (channel != null) { SelectedChannel.Add(channel); }
                        }
                    }
                }
            }

            return SelectedChannel;
        }
    }
}
