/*
 * Lists the network devices of the current group config in a WPF view and lets the user find,
 * link, unlink, remove, renumber and power them off. The rows come from two sources: the linked
 * set, re-read from m_HardWareCtrl.GetExistLinkMacInfo each time, and m_DisConnectMac, which holds
 * devices found or unlinked but not in the linked set. Most handlers stop sampling, hold
 * m_IsNeedRefresh false, write a new link state to the hardware controller, then call
 * RefreshNetItems, which rebuilds the bound collection and the button states. Edits made on a row
 * come back through connectionItem_PropertyChanged, which follows the same pattern. Init must run
 * before any refresh because it creates the bound collection.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ParamCommonControl.InterfaceSetup
{
    /// <summary>
    /// netview.xaml 的交互逻辑
    /// </summary>
    public partial class NetView : BaseView
    {
        #region

        /// <summary>
        /// Bound to machineListControl in Init. RefreshNetItems clears and refills this same
        /// instance instead of replacing it, so the binding stays valid. It is null until Init
        /// runs, and RefreshNetItems adds to it without a check.
        /// </summary>
        private ObservableCollection<ConnectionItem> Machines;

        #endregion

        #region

        /// <summary>
        /// Devices that can be linked but are not in the linked set; they are listed after the
        /// linked ones. Find replaces its content, linking a device takes it out, and unlinking one
        /// puts it back.
        /// </summary>
        private List<Channel.Channel_Key> m_DisConnectMac;

        /// <summary>
        /// Set false only when the query value IsCanModifyMachineNo is "0" after trimming; a
        /// missing, empty or other value keeps it true. When false, no row can edit its number and
        /// the auto-number button stays disabled.
        /// </summary>
        private bool isCanEditMacNo = true;

        public NetView()
        {
            InitializeComponent();
            // Created here rather than in Init, so handlers that touch it never see null.
            m_DisConnectMac = new List<Channel.Channel_Key>();
        }

        protected override void Init()
        {
            base.Init();
            Machines = new ObservableCollection<ConnectionItem>();
            machineListControl.ItemsSource = Machines; 
           
            //是否允许修改机号，如果允许修改机号，就显示自动设置机号按钮，如果不允许，就不显示自动设置机号按钮
            string isCanModifyMachineNo = m_MainController.GetQuery().GetDataValue("IsCanModifyMachineNo");
            if (!string.IsNullOrEmpty(isCanModifyMachineNo))
            {
                if (isCanModifyMachineNo.Trim() == "0")
                {
                    isCanEditMacNo = false;
                }
            }
            // RefreshNetItems later sets this again and also disables the button when no rows
            // exist.
            btnAutoSetNO.IsEnabled = isCanEditMacNo;

            //网络同步时钟
            bool useNetSync = (ObdeVio.ExtFun.ToInt(m_MainController.GetQuery().GetDataValue("EnableNetSynClk"))) == 1;
            // The clock button is shown only when EnableNetSynClk converts to exactly 1.
            btnNetClock.Visibility = GetVisibility(useNetSync);
            //网络透传设置
            btnNetSetup.Visibility = GetVisibility(m_HardWareCtrl.IsSupportSetupInterface(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType()));
        }

        #endregion

        public override void RefreshUI()
        {
            // A UI refresh just rebuilds the rows from the current link state.
            RefreshNetItems();
        }

        public override ViewType ViewType
        {
            get { return ViewType.Net; }
        }

        #region//  Event

        /// <summary>
        /// 查找按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Held false while the link state changes and set back to true once the rows are
            // rebuilt; the other handlers do the same.
            m_IsNeedRefresh = false;
            StopSample();
            // The found devices replace m_DisConnectMac wholesale, so a device found by an earlier
            // search and not linked since is dropped unless it is found again.
            List<Channel.Channel_Key> listCanAdder = m_HardWareCtrl.GetCanLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType()); //查找满足要求能加入的
            listCanAdder.Sort(Channel.Channel_Key.IPSort);
            m_DisConnectMac.Clear();
            m_DisConnectMac.AddRange(listCanAdder); //把查找到的能加入的加入到未连接的列表中，然后刷新列表到UI上
            ObservableCollection<ConnectionItem> Macs = Machines;
            if (listCanAdder != null)
            {
                // With several candidates the user picks in a dialog and only the picked ones are
                // linked. A single candidate is linked without asking, but only when no rows are
                // shown; otherwise it stays in m_DisConnectMac and appears as an unlinked row.
                if (listCanAdder.Count > 1)
                {
                    //弹出选择对话框
                    SelectMachineConnect selectMacConnect = new SelectMachineConnect();
                    selectMacConnect.SetParam(listCanAdder);
                    selectMacConnect.Owner = m_OwnerWindow;
                    selectMacConnect.ShowDialog();
                    List<Channel.Channel_Key> selectMac = selectMacConnect.selectMac;
                    // ConnectMachine does nothing for a null or empty list, so an empty selection
                    // links nothing.
                    ConnectMachine(selectMac);
                }
                else if (listCanAdder.Count == 1 && (Macs!=null && Macs.Count == 0))
                {
                    ConnectMachine(listCanAdder);
                }
            }
            RefreshNetItems();
            m_IsNeedRefresh = true;
            m_MainController.ChangeAllowStopSampleStatus(true);
        }

        /// <summary>
        /// 刷新网络按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The tip stays up until the finally block hides it, also when reconnecting
                // throws.
                m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(31610), false);
                m_IsNeedRefresh = false;
                StopSample();
                m_HardWareCtrl.ReConnectAllMac(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
                RefreshNetItems();
                m_IsNeedRefresh = true;
            }
            catch (Exception)
            {
            }

            finally
            {
                // Runs after success and after an exception, so the tip is hidden and stop-sample
                // is allowed again in both cases.
                m_MainController.HideTip();
                m_MainController.ChangeAllowStopSampleStatus(true);
            }
        }

        /// <summary>
        /// 全部连接按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAllConnect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(31611), false);
                m_IsNeedRefresh = false;
                StopSample();
                List<Channel.Channel_Key_Value> listMacInfo = m_HardWareCtrl.GetExistLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
                // The desired link set is every linked device plus every device waiting in
                // m_DisConnectMac. ModifyLinkMacInfo takes the whole set, not a change list.
                // Channel_Key_Value items go in as Channel_Key, so it derives from Channel_Key.
                List<Channel.Channel_Key> bindlist = new List<Channel.Channel_Key>(listMacInfo);
                bindlist.AddRange(m_DisConnectMac);
                ModifyLinkMacInfo(bindlist);
                // Cleared whatever ModifyLinkMacInfo returned; devices listed in its check result
                // are only reported in a message box.
                m_DisConnectMac.Clear();
                RefreshNetItems();
                m_IsNeedRefresh = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                m_MainController.HideTip();
                m_MainController.ChangeAllowStopSampleStatus(true);
            }
        }

        /// <summary>
        /// Hands the complete list of devices that should be linked to the hardware controller for
        /// the current instrument and interface type; an empty list unlinks everything.
        /// checkResultlist is read for Count without a null check, so the hardware call has to set
        /// it to a list. When it has entries, Channel_Key.GetMacSpaceNotEngoughInfo builds the text
        /// shown. The returned flag comes straight from the hardware call.
        /// </summary>
        private bool ModifyLinkMacInfo(List<Channel.Channel_Key> lstChannelKey)
        {
            List<Channel.Channel_Key> checkResultlist;
            bool suc = m_HardWareCtrl.ModifyLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType(), lstChannelKey, out checkResultlist);
            if (checkResultlist.Count > 0)
            {
                //通道设备不足错误信息
                string macnoError = Channel.Channel_Key.GetMacSpaceNotEngoughInfo(checkResultlist);
                MessageBox.Show(macnoError);
            }
            return suc;
        }

        /// <summary>
        /// 全部断开按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAllDisconnect_Click(object sender, RoutedEventArgs e)
        {
            m_IsNeedRefresh = false;
            StopSample();
            // The linked devices are read and sorted by IP before unlinking, because afterwards
            // the linked set is empty.
            List<Channel.Channel_Key_Value> listMacInfo = m_HardWareCtrl.GetExistLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
            listMacInfo.Sort(Channel.Channel_Key_Value.IPSort);
            if (ModifyLinkMacInfo(new List<Channel.Channel_Key>()))
            {
                // They move to the unlinked list only if the empty set was accepted; otherwise
                // they stay linked and are not listed twice.
                m_DisConnectMac.AddRange(listMacInfo);
            }
            RefreshNetItems();
            m_IsNeedRefresh = true;
            m_MainController.ChangeAllowStopSampleStatus(true);
        }

        /// <summary>
        /// 自动设置机号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAutoSetNO_Click(object sender, RoutedEventArgs e)
        {
            StopSample();

            // With nothing linked there is nothing to number, and the method returns before
            // m_IsNeedRefresh is touched.
            List<Channel.Channel_Key_Value> allChn = new List<Channel.Channel_Key_Value>(m_HardWareCtrl.GetExistLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType()));
            if (allChn.Count == 0)
            {
                return;
            }
            m_IsNeedRefresh = false;
            List<Channel.Channel_Key_Value> neddchangelist = new List<Channel.Channel_Key_Value>(); //需要修改机号的设备

            // The warning dialog chooses between two schemes: on true every linked device is
            // renumbered 0, 1, 2 and so on in IP order; otherwise only duplicated numbers are
            // moved. The proposed number is kept in m_bStatus, and only devices whose number
            // changes are collected for ChangeChannelGroupID.
            if (FenbeVel.DHMsgBox.ShowDialog(1189, FenbeVel.DHMsgBoxIcon.Warning, false) == true)
            {
                allChn.Sort(Channel.Channel_Key_Value.IPSort);
                int index = 0;
                // Example: IP-sorted devices numbered 3, 1, 2 get proposals 0, 1, 2; only the
                // first differs from its index, so only it is sent.
                foreach (Channel.Channel_Key_Value chn in allChn)
                {
                    chn.m_bStatus = index;
                    if (chn.m_nChannelGroupID != index)
                    {
                        neddchangelist.Add(chn);
                    }
                    index++;
                }
            }
            else
            {
                // For each number seen the first time, every other device carrying it goes to
                // missorder, so the first holder in list order keeps its number.
                // hasprocchannelgroupID stops a number from being gathered twice.
                List<Channel.Channel_Key_Value> missorder = new List<Channel.Channel_Key_Value>();
                List<int> hasprocchannelgroupID = new List<int>();
                foreach (Channel.Channel_Key_Value chn in allChn)
                {
                    int channelGroupId = chn.m_nChannelGroupID;
                    if (!hasprocchannelgroupID.Contains(channelGroupId))
                    {
                        hasprocchannelgroupID.Add(channelGroupId);
                        // s != chn compares references, so only the current device is left out.
                        var samechn = allChn.Where(s => s != chn && s.m_nChannelGroupID == channelGroupId).ToList();
                        if (samechn != null && samechn.Count!=0)
                        {
                            missorder.AddRange(samechn);
                        }
                    }
                } 
                // Every device first proposes its current number, so FindCanUseChannelGroupID sees
                // all numbers in use.
                allChn.ForEach(F => F.m_bStatus = F.m_nChannelGroupID);

                if (missorder.Count > 0)
                {
                    foreach (Channel.Channel_Key_Value chn in missorder)
                    {
                        // Each pick is written back before the next call, so two moved devices do
                        // not get the same number. Example: numbers 0, 0, 0 put the second and
                        // third in missorder; the second gets 1, then the third sees 0 and 1 taken
                        // and gets 2.
                        chn.m_bStatus = FindCanUseChannelGroupID(allChn);
                       
                        neddchangelist.Add(chn);
                    }
                }
            }
            // Nothing is sent when all numbers already match or no duplicates exist.
            if (neddchangelist.Count!=0)
            {
                m_HardWareCtrl.ChangeChannelGroupID(neddchangelist);
            }
            RefreshNetItems();
            m_IsNeedRefresh = true;
        }
        ///  寻找可用的状态值
        private int FindCanUseChannelGroupID(List<Channel.Channel_Key_Value> allChn)
        {
            // A null or empty list yields 0.
            if (allChn == null || allChn.Count == 0)
            {
                return 0;
            }
            int macId;
            // Returns the lowest value from 0 upward that no item holds in m_bStatus; if 0 to
            // Count-1 are all taken the loop ends at Count. Example: proposals 0, 0, 2 give 1;
            // proposals 0, 1, 2 give 3.
            for (macId = 0; macId < allChn.Count; macId++)
            {
                // This is LINQ's Count with a predicate, so each candidate scans the whole list.
                if (allChn.Count(F => F.m_bStatus == macId) == 0)
                {
                    break;
                }
            }

            return macId;
        }

        /// <summary>
        /// 全部移除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAllRemove_Click(object sender, RoutedEventArgs e)
        {
            m_IsNeedRefresh = false;
            StopSample();
            // Links nothing and forgets every unlinked device, so the refreshed list is empty and
            // the list buttons end up disabled. The result of ModifyLinkMacInfo is not checked
            // here.
            ModifyLinkMacInfo(new List<Channel.Channel_Key>());
            m_DisConnectMac.Clear();
            RefreshTipInfo(ObdeVio.MultiLanguage.GetText(1058));

            RefreshNetItems();
            m_IsNeedRefresh = true;
            m_MainController.ChangeAllowStopSampleStatus(true);

        }

        /// <summary>
        /// IP设置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnIPSetup_Click(object sender, RoutedEventArgs e)
        {
            NetSetup win = new NetSetup();
            win.Owner = m_OwnerWindow;
            // Modal; the rows are not refreshed after it closes.
            win.ShowDialog();
        }

        /// <summary>
        /// 网络同步时钟按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNetClock_Click(object sender, RoutedEventArgs e)
        {
            StopSample();
            // Sampling is stopped before the clock parameters are sent.
            m_HardWareCtrl.SetNetSyncClkParam();
        }

        private void btnSetup_Click(object sender, RoutedEventArgs e)
        {
            m_HardWareCtrl.SetupInterface(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
        }


        private void btnPowerOff_Click(object sender, RoutedEventArgs e)
        {
            // Power-off goes ahead only when the warning box returns true; any other answer
            // returns before sampling is stopped.
            bool status = FenbeVel.DHMsgBox.Show(ObdeVio.MultiLanguage.GetText(1069), FenbeVel.DHMsgBoxIcon.Warning, null, false, 9);
            if (!status)
            {
                return;
            }

            StopSample();
            m_HardWareCtrl.PowerOff(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
        }

        /// <summary>
        /// 连接设备
        /// </summary>
        /// <param name="lstChannelKey"></param>
        private void ConnectMachine(List<Channel.Channel_Key> lstChannelKey)
        {
            // Merges the linked devices with the new ones, sorts the result by IP and writes the
            // whole set, then drops the new ones from m_DisConnectMac whatever ModifyLinkMacInfo
            // returned. A null or empty list skips everything, including the tip. An exception
            // skips the removal from m_DisConnectMac, and the finally block still hides the tip.
            if (lstChannelKey != null && lstChannelKey.Count > 0)
            {
                try
                {
                    m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(31609), false);
                    StopSample();
                    List<Channel.Channel_Key_Value> listMacInfo = m_HardWareCtrl.GetExistLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
                    List<Channel.Channel_Key> bindlist = new List<Channel.Channel_Key>(listMacInfo);
                    bindlist.AddRange(lstChannelKey);
                    bindlist.Sort(Channel.Channel_Key.IPSort);
                    ModifyLinkMacInfo(bindlist);
                    lstChannelKey.ForEach(F => m_DisConnectMac.Remove(F));
                }
                catch (Exception)
                {
                }
                finally
                {
                    m_MainController.HideTip();
                }
            }
        }

        #endregion

        private void RefreshNetItems()
        {
            if (GetCurrentGroupConfigInstrumentType == null) return;
            // Config flag from IniCfgQuery for the current types; when false, no row becomes
            // editable.
            bool needEditMacId = Channel.IniCfgQuery.IsExistEditMacID(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
            bool needAutoSetNo = false;
            // Old rows lose their handler and are cleared before new ones are built, so they no
            // longer call back into this view.
            DisposeMachines();
            ObservableCollection<ConnectionItem> Macs = Machines;
            List<Channel.Channel_Key_Value> listMacInfo = m_HardWareCtrl.GetExistLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
            // Linked devices come first, ordered by Channel_Key_Value.Keysort, followed by
            // m_DisConnectMac in its own order.
            listMacInfo.Sort(Channel.Channel_Key_Value.Keysort);
            foreach (Channel.Channel_Key_Value chn in listMacInfo)
            {
                //连接成功且需要编辑机号时可以编辑机号
                bool isCanEditMachineId = chn.m_bStatus == 1 && needEditMacId;
                bool isEnable = true;
                ConnectionItem machine = new ConnectionItem
                {
                    ChannelKey = chn,
                    IPAddress = chn.m_strIP,
                    IPInfo = chn.m_strIP,
                    ChannelGroupID = chn.m_nChannelGroupID,
                    Status = chn.m_bStatus == 1,
                    Change = true,
                    m_MainController = m_MainController,
                    MacNumbers = MacNO,
                };
                // A row is editable only when editing is allowed by the query setting, its device
                // status is 1 and the config flag asks for editable numbers; every other case
                // disables it.
                if (isCanEditMacNo)
                {
                    if (!isCanEditMachineId)
                    {
                        isEnable = false;
                    }
                }
                else
                {
                    isEnable = false;
                }
                machine.IsEnable = isEnable;
                AddConnectionItemPropertyChangedEvent(machine);
                Macs.Add(machine);

                //判断是否需要重编机号
                if(isCanEditMachineId)
                {
                    // The auto-number button is shown once at least one row is editable.
                    needAutoSetNo = true;
                }
            }
            // Unlinked rows get only key, IP and number; Status, Change, IsEnable and MacNumbers
            // keep whatever defaults ConnectionItem gives them.
            foreach (Channel.Channel_Key chn in m_DisConnectMac)
            {
                ConnectionItem machine = new ConnectionItem
                {
                    ChannelKey = chn,
                    IPAddress = chn.m_strIP,
                    IPInfo = chn.m_strIP,
                    ChannelGroupID = chn.m_nChannelGroupID,
                    m_MainController = m_MainController,
                   
                };
                AddConnectionItemPropertyChangedEvent(machine);
                Macs.Add(machine);
            }
            // With no rows, every list button is off. Otherwise they are on, and auto-number also
            // needs isCanEditMacNo. Connect-all then needs an unlinked row and disconnect-all a
            // linked one. Example: one linked device and no unlinked ones leave connect-all
            // disabled and disconnect-all enabled.
            if (Macs.Count == 0)
            {
                btnFresh.IsEnabled = false;
                btnAllConnect.IsEnabled = false;
                btnAllDisconnect.IsEnabled = false;
                btnAutoSetNO.IsEnabled = false;
                btnAllRemove.IsEnabled = false;
            }
            else
            {
                btnFresh.IsEnabled = true;
                btnAllConnect.IsEnabled = true;
                btnAllDisconnect.IsEnabled = true;
                btnAutoSetNO.IsEnabled = isCanEditMacNo;
                btnAllRemove.IsEnabled = true;
            }

            if (m_DisConnectMac.Count == 0)
            {
                btnAllConnect.IsEnabled = false;
            }
            if (listMacInfo.Count == 0)
            {
                btnAllDisconnect.IsEnabled = false;
            }
            if (needAutoSetNo)
            {
                btnAutoSetNO.Visibility = Visibility.Visible;
            }
            else
            {
                btnAutoSetNO.Visibility = Visibility.Collapsed;
            }
            // Called only after every row has been added.
            ConnectionItem.InitFistLast(Macs);

            SetPowerOffButtonStatus();

            // okNum counts rows whose Status is true, and every other row counts in noNum. Rows
            // with Status true are grouped by number to find duplicates.
            int okNum = 0;
            int noNum = 0;
            Dictionary<int, List<ConnectionItem>> macNumInfo = new Dictionary<int, List<ConnectionItem>>();
            if (Macs != null && Macs.Count > 0)
            {
                foreach (ConnectionItem machine in Macs)
                {
                    if (machine.Status != null && machine.Status.Value == true)
                    {
                        if (macNumInfo.ContainsKey(machine.ChannelGroupID))
                        {
                            macNumInfo[machine.ChannelGroupID].Add(machine);
                        }
                        else
                        {
                            macNumInfo.Add(machine.ChannelGroupID, new List<ConnectionItem>() { machine });
                        }
                        okNum++;
                    }
                    else if (machine.Status == null || !machine.Status.Value)
                    {
                        noNum++;
                    }
                }
            }

            // Example: two connected rows numbered 2 and one numbered 3 give group 2 two entries,
            // so both get the multilingual text appended to IPInfo and isSameMacNum becomes true.
            bool isSameMacNum = false;
            //检查机号是否相同
            foreach (int macID in macNumInfo.Keys)
            {
                if (macNumInfo[macID] != null && macNumInfo[macID].Count > 1)
                {
                    isSameMacNum = true;
                    //给相同的机号设置提示，建议手动编号
                    foreach (ConnectionItem item in macNumInfo[macID])
                    {
                        // The row's handler is already hooked, but connectionItem_PropertyChanged
                        // has no case for IPInfo, so any notification for it is ignored.
                        item.IPInfo += ObdeVio.MultiLanguage.GetText(1055);
                    }
                }
            }
            // GetTipInfo builds the status line from the two counts and the duplicate flag.
            string tipInfo = GetTipInfo(okNum, noNum, isSameMacNum);
            RefreshTipInfo(tipInfo);
           
        }
        //通讯口 能上电下电
        private void SetPowerOffButtonStatus()
        {
            bool enableSupportPowerOff = m_HardWareCtrl.IsSupportPowerOff(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
            // Rechecked on every refresh for the current instrument and interface type.
            btnPowOff.Visibility = enableSupportPowerOff ? Visibility.Visible : Visibility.Collapsed;
           
        }

        private void DisposeMachines()
        {
            // Each row has its handler removed before the collection is cleared.
            ObservableCollection<ConnectionItem> Macs = Machines;
            if (Macs != null && Macs.Count > 0)
            {
                for (int i = 0; i < Macs.Count; i++)
                {
                    ConnectionItem machine = Macs[i];
                    if (machine != null)
                    {
                        RemoveConnectionItemPropertyChangedEvent(machine);
                    }
                }
                Macs.Clear();
            }
        }

        #region

        private void AddConnectionItemPropertyChangedEvent(ConnectionItem ConnectionItem)
        {
            if (ConnectionItem != null)
            {
                // One subscription is added per row each time a row is built; DisposeMachines
                // removes it.
                ConnectionItem.PropertyChanged += new PropertyChangedEventHandler(connectionItem_PropertyChanged);
            }
        }

        private void RemoveConnectionItemPropertyChangedEvent(ConnectionItem ConnectionItem)
        {
            if (ConnectionItem != null)
            {
                // A new delegate instance still unsubscribes, because delegates compare equal on
                // target and method.
                ConnectionItem.PropertyChanged -= new PropertyChangedEventHandler(connectionItem_PropertyChanged);
            }
        }

        private void connectionItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Each case re-reads the linked set from hardware, applies one row's edit and rebuilds
            // the rows. The rebuild replaces the row that raised the event, and sender is not read
            // after RefreshNetItems; changes here should keep it that way.
            ConnectionItem ConnectionItem = sender as ConnectionItem;
            switch (e.PropertyName)
            {
                // A renumbered row is sent to hardware only if its IP matches a linked device, and
                // the first match wins. The key's number is updated in place, and the hardware
                // call gets OldChannelGroupID, IP and the new number. A row that is not linked
                // gets no update and is rebuilt from its key in m_DisConnectMac.
                case "ChannelGroupID":
                    m_IsNeedRefresh = false;
                    List<Channel.Channel_Key_Value> listMacInfo = m_HardWareCtrl.GetExistLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
                    for (int i = 0; i < listMacInfo.Count; i++)
                    {
                        if (ConnectionItem.ChannelKey.m_strIP == listMacInfo[i].m_strIP)
                        {
                            ConnectionItem.ChannelKey.m_nChannelGroupID = ConnectionItem.ChannelGroupID;
                            m_HardWareCtrl.ChangeChannelGroupID(ConnectionItem.OldChannelGroupID, ConnectionItem.IPAddress, ConnectionItem.ChannelGroupID);
                            break;
                        }
                    }
                    RefreshNetItems();
                    m_IsNeedRefresh = true;
                    break;
                case "IsRemove":
                    m_IsNeedRefresh = false;
                    List<Channel.Channel_Key_Value> existMacInfo = m_HardWareCtrl.GetExistLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
                    List<Channel.Channel_Key> linkList1 = existMacInfo.ToList<Channel.Channel_Key>();
                    // When IsExistControl is true, devices are removed as a group sharing the
                    // first element returned by Channel_Key.GetIp. If no linked device shares it,
                    // every unlinked one that does is dropped from m_DisConnectMac. Otherwise
                    // every linked one that does is unlinked, and DelLinkMac gets both the
                    // remaining and the removed devices.
                    if (Channel.IniCfgQuery.IsExistControl(GetCurrentGroupConfigInstrumentType()))
                    {
                        // Stays true only when no linked device shares the removed row's first
                        // segment.
                        bool find = true;
                        string[] ipSeg = Channel.Channel_Key.GetIp(ConnectionItem.ChannelKey.m_strIP);
                        for (int i = 0; i < existMacInfo.Count; i++)
                        {
                            string[] ip = Channel.Channel_Key.GetIp(existMacInfo[i].m_strIP);
                            if (ip[0] == ipSeg[0])
                            {
                                find = false;
                                break;
                            }
                        }
                        if (find)
                        {
                            List<Channel.Channel_Key> bindlist = new List<Channel.Channel_Key>();
                            for (int i = 0; i < m_DisConnectMac.Count; i++)
                            {
                                string[] ip = Channel.Channel_Key.GetIp(m_DisConnectMac[i].m_strIP);
                                if (ip[0] == ipSeg[0])
                                {
                                    bindlist.Add(m_DisConnectMac[i]);
                                }
                            }
                            // Removal happens after the scan because removing inside the index
                            // loop would shift later items past the index.
                            bindlist.ForEach(F => m_DisConnectMac.Remove(F));
                        }
                        else
                        {
                            List<Channel.Channel_Key> removeList = new List<Channel.Channel_Key>();
                            for (int i = 0; i < existMacInfo.Count; i++)
                            {
                                string[] ip = Channel.Channel_Key.GetIp(existMacInfo[i].m_strIP);
                                if (ip[0] == ipSeg[0])
                                {
                                    removeList.Add(existMacInfo[i]);
                                }
                            }
                            removeList.ForEach(F => linkList1.Remove(F));
                            m_HardWareCtrl.DelLinkMac(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType(), linkList1, removeList);
                        }
                    }
                    else
                    {
                        // Otherwise one device is matched by both number and IP, first among
                        // unlinked devices, then among linked ones; a device found in neither is
                        // left as is before the refresh.
                        bool find = false;
                        //先搜索未连接的设备
                        for (int i = 0; i < m_DisConnectMac.Count; i++)
                        {
                            if (m_DisConnectMac[i].m_nChannelGroupID == ConnectionItem.ChannelKey.m_nChannelGroupID
                                && m_DisConnectMac[i].m_strIP == ConnectionItem.ChannelKey.m_strIP)
                            {
                                find = true;
                                m_DisConnectMac.Remove(m_DisConnectMac[i]);
                                break;
                            }
                        }
                        //如果未连接设备中没有搜到，直接操作
                        if (!find)
                        {
                            bool findLink = false;
                            //搜索连接中的设备
                            for (int i = 0; i < linkList1.Count; i++)
                            {
                                if (linkList1[i].m_nChannelGroupID == ConnectionItem.ChannelKey.m_nChannelGroupID
                                    && linkList1[i].m_strIP == ConnectionItem.ChannelKey.m_strIP)
                                {
                                    findLink = true;
                                    linkList1.Remove(linkList1[i]);
                                    break;
                                }
                            }
                            if (findLink)
                            {
                                // DelLinkMac gets the linked list without that device, plus its IP
                                // and number.
                                m_HardWareCtrl.DelLinkMac(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType(), linkList1, ConnectionItem.ChannelKey.m_strIP, ConnectionItem.ChannelKey.m_nChannelGroupID);
                            }
                        }
                    }
                    RefreshNetItems();
                    m_IsNeedRefresh = true;
                    m_MainController.ChangeAllowStopSampleStatus(true);
                    break;
                case "LinkStatus":
                    // Ticking the link box adds the key to the linked set, then drops the unlinked
                    // entry with the same number and IP.
                    if (ConnectionItem.LinkStatus == true)
                    {
                        m_IsNeedRefresh = false;
                        List<Channel.Channel_Key_Value> listMacInfo1 = m_HardWareCtrl.GetExistLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
                        List<Channel.Channel_Key> bindlist = listMacInfo1.ToList<Channel.Channel_Key>();
                        bindlist.Add(ConnectionItem.ChannelKey);
                        ModifyLinkMacInfo(bindlist);
                        
                        //删除未连接的
                        for (int i = 0; i < m_DisConnectMac.Count; i++)
                        {
                            if (m_DisConnectMac[i].m_nChannelGroupID == ConnectionItem.ChannelKey.m_nChannelGroupID && m_DisConnectMac[i].m_strIP == ConnectionItem.ChannelKey.m_strIP)
                            {
                                m_DisConnectMac.Remove(m_DisConnectMac[i]);
                                break;
                            }
                        }
                        RefreshNetItems();
                        m_IsNeedRefresh = true;
                    }
                    else
                    {
                        m_IsNeedRefresh = false;
                        // Unticking adds the key to m_DisConnectMac before any hardware write. The
                        // linked set is rewritten only when a linked device with the same IP and
                        // number is found; otherwise only the unlinked list changes.
                        m_DisConnectMac.Add(ConnectionItem.ChannelKey);
                        List<Channel.Channel_Key_Value> listMacInfo1 = m_HardWareCtrl.GetExistLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
                        bool find = false;
                        foreach (Channel.Channel_Key_Value Channel in listMacInfo1)
                        {
                            if (Channel.m_strIP == ConnectionItem.ChannelKey.m_strIP && Channel.m_nChannelGroupID == ConnectionItem.ChannelKey.m_nChannelGroupID)
                            {
                                find = true;
                                // The break right after Remove is needed, since continuing a
                                // foreach over a List after removing from it throws
                                // InvalidOperationException.
                                listMacInfo1.Remove(Channel);
                                break;
                            }
                        }
                        if (find)
                        {
                            ModifyLinkMacInfo(listMacInfo1.ToList<Channel.Channel_Key>());
                        }
                        RefreshNetItems();
                        m_IsNeedRefresh = true;
                    }
                    // Stop-sample permission is restored on both branches.
                    m_MainController.ChangeAllowStopSampleStatus(true);
                    break;
            }
        }

        public override void Dispose()
        {
            // Only unhooks and clears the rows; m_DisConnectMac and the hardware link state are
            // left untouched.
            DisposeMachines();
        }

        #endregion
    }
}
