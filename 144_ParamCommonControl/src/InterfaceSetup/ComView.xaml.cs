/*
 * Shows the devices currently linked over the instrument's communication interface as a list of
 * ConnectionItem entries, and lets the user reconnect them or reassign their channel group.
 * ZigbeeInit rebuilds the whole list from the hardware controller on RefreshUI, after a reconnect
 * and after a group change. Each item's PropertyChanged is hooked while the item is in the list
 * and unhooked by ClearItems before the list is cleared or the view is disposed. The reconnect and
 * the group change clear m_IsNeedRefresh around their work and set it again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Collections.ObjectModel;
using ObdeVio;
using System.ComponentModel;
using Common;
using Channel;

namespace ParamCommonControl.InterfaceSetup
{
    /// <summary>
    /// ComView.xaml 的交互逻辑
    /// </summary>
    public partial class ComView : BaseView
    {
        /// <summary>
        /// Bound as the ItemsSource of Zigbeeitems in the constructor, so adding or clearing items
        /// updates the list on screen.
        /// </summary>
        private ObservableCollection<ConnectionItem> m_ConnectionItems;

        public ComView()
        {
            InitializeComponent();
            m_ConnectionItems = new ObservableCollection<ConnectionItem>();

            Zigbeeitems.ItemsSource = m_ConnectionItems;
        }
        private void btnSetup_Click(object sender, RoutedEventArgs e)
        {
            m_HardWareCtrl.SetupInterface(GetCurrentGroupConfigInstrumentType(),GetCurrentGroupConfigInterfaceType());
        }

        protected override void Init()
        {
            base.Init();
            //如果支持设置就显示，否则隐藏按钮
            btnZigbeeSetup.Visibility = GetVisibility(m_HardWareCtrl.IsSupportSetupInterface(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType()));
        }

        public override void RefreshUI()
        {           
            ZigbeeInit();
        }

        public override ViewType ViewType
        {
            get { return ViewType.Com;}
        }

        private void btnZigbeeFind_Click(object sender, RoutedEventArgs e)
        {
            // Refresh is suspended while acquisition is stopped, all devices are reconnected and
            // the list is rebuilt, then enabled again.
            m_IsNeedRefresh = false;
            StopSample();//先停止采集
            m_HardWareCtrl.ReConnectAllMac(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
            ZigbeeInit();
            m_IsNeedRefresh = true;
        }

        private void ZigbeeInit()
        {
            // Unhooks and drops the previous items so that a rebuild leaves no stale handlers
            // behind.
            ClearItems();
            System.Windows.Media.ImageSource image = null;
            int nInstrumentType = GetCurrentGroupConfigInstrumentType();
            string Imagepath = Channel.IniCfgQuery.GetInstrumentImage(nInstrumentType);
            // A single image, chosen by instrument type, is shared by every item.
            image = global::Common.DHNode.LoadBitmap(1, Imagepath);

            List<Channel_Key_Value> ExistChannelKeys = m_HardWareCtrl.GetExistLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
            foreach (Channel_Key_Value item in ExistChannelKeys)
            {
                // The label formats the group ID plus one into a localized text, so group 0 is
                // shown as 1; Change starts as false.
                ConnectionItem connectionItem = new ConnectionItem()
                {
                    ChannelKey = item,
                    ImageResource = image,
                    StrMachineNumber = string.Format(MultiLanguage.GetText(1109), item.m_nChannelGroupID + 1),
                    m_MainController = m_MainController,
                    IPAddress = item.m_strIP,
                    ChannelGroupID = item.m_nChannelGroupID,
                    MacNumbers = MacNO,
                    Change = false
                };
                // Hooked so that a group change made through the item is passed on to the
                // hardware.
                connectionItem.PropertyChanged += new PropertyChangedEventHandler(ConnectionItem_PropertyChanged);
                m_ConnectionItems.Add(connectionItem);
            }
            //设置第一个与最后一个
            ConnectionItem.InitFistLast(m_ConnectionItems);

            List<Channel_Key> allChannelKeys = m_HardWareCtrl.GetCanLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());                                      
            List<Channel_Key> emptyChannelKeys = new List<Channel_Key>();
            // Linkable devices whose group ID is not among the linked ones count as empty; for
            // example, linked groups {0,2} and linkable groups {0,1,2,3} give empty {1,3}, so the
            // tip is built from the counts 2 and 2.
            List<int> ExistChannelKeysIndex = ExistChannelKeys.Select(s => s.m_nChannelGroupID).ToList();
            foreach (Channel_Key item in allChannelKeys)
            {
                int index = item.m_nChannelGroupID;
                if (!ExistChannelKeysIndex.Contains(index))
                {
                    emptyChannelKeys.Add(item);
                }
            }
            string tipInfo = GetTipInfo(ExistChannelKeys.Count, emptyChannelKeys.Count);
            RefreshTipInfo(tipInfo);
        }
        private void ConnectionItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ConnectionItem curItem = (sender as ConnectionItem);
            #region 匹配更改
            switch (e.PropertyName)
            {
                case "ChannelGroupID"://匹配更改
                    m_IsNeedRefresh = false;
                    // The item's key is updated first, then the hardware moves the device at that
                    // IP address from OldChannelGroupID to the new ID, and the list is rebuilt
                    // from hardware state; the rebuild also unhooks this handler from the item
                    // that raised it.
                    curItem.ChannelKey.m_nChannelGroupID = curItem.ChannelGroupID;
                    m_HardWareCtrl.ChangeChannelGroupID(curItem.OldChannelGroupID, curItem.IPAddress, curItem.ChannelGroupID);
                    ZigbeeInit();
                    m_IsNeedRefresh = true;
                    break;
                default:
                    break;
            }
            #endregion
        }
       
        private void ClearItems()
        {
            foreach (ConnectionItem Item in m_ConnectionItems)
            {
                Item.PropertyChanged -= ConnectionItem_PropertyChanged;
            }
            m_ConnectionItems.Clear();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Unhooks the item handlers after base cleanup so that the items no longer call back
            // into a disposed view.
            ClearItems();
        }
    }
}
