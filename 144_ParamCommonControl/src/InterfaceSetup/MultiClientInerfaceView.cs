/*
 * A WPF user control that lists server IP addresses as ConnectionItem rows and lets the user
 * search, reconnect, disconnect or close the owner window. SetParam must run before any button
 * works: it removes old click handlers, takes the hardware controller and online group channel
 * manager from the main controller, sets the Find button's visibility, rebuilds the list and
 * attaches the handlers again. Each button that changes connections first stops sampling, then
 * acts through the hardware controller, then rebuilds the list. RefreshMachineItems unhooks and
 * clears the old rows before adding new ones, and Dispose does the same cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using ObdeVio;
using Common;
using Channel;


namespace ParamCommonControl.InterfaceSetup
{
    /// <summary>
    /// MultiClientView.xaml 的交互逻辑
    /// </summary>
    public partial class MultiClientInerfaceView : UserControl, IInterfaceView
    {
        /// <summary>
        /// This collection is the ItemsSource of machineListControl, so rows added or cleared here
        /// show in the list at once; only its contents change, never the instance.
        /// </summary>
        ObservableCollection<ConnectionItem> m_Machines;
        private IMainController m_MainController = null;
        ///客户端下IP相关
        //主 控制组件
        private IHardWareCtrl m_HardWareCtrl = null;
        //在线组处理
        private GroupChannelManage m_GroupChannelManage = null;

        public MultiClientInerfaceView()
        {
            InitializeComponent();

            m_Machines = new ObservableCollection<ConnectionItem>();
            this.machineListControl.ItemsSource = m_Machines;
        }

        #region 实现接口成员
        public void SetParam(IMainController mainController)
        {
            // Handlers are removed first so that calling SetParam again does not attach each click
            // handler twice; removing a handler that is not attached has no effect.
            RemoveEvent();
            m_MainController = mainController;
            m_HardWareCtrl = mainController.GetHardWareCtrl();
            m_GroupChannelManage = m_MainController.GetOnLineGroupChannelManage();
            // ControlMode is read only here, so the host must set it before calling SetParam.
            SetVisibility();
            RefreshMachineItems();
            AddEvent();
        }
        /// <summary>
        /// 根据模式，决定部分按钮是否隐藏
        /// </summary>
        private void SetVisibility()
        {
            // Find is shown only when ControlMode is 2; any other value collapses it.
            this.btnFind.Visibility = (ControlMode == 2) ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion
        #region 接口成员

        public bool IsCloseSoftWare { get; set; }

        public Window OwnerWindow { get; set; }
        #endregion

        /// <summary>
        /// 控制模式
        /// </summary>
        public int ControlMode { get; set; }

        #region 事件相关

        /// <summary>
        /// 添加事件处理
        /// </summary>
        private void AddEvent()
        {
            btnFind.Click += new RoutedEventHandler(btnFind_Click);
            btnRefresh.Click += new RoutedEventHandler(btnRefresh_Click);
            btnOk.Click += new RoutedEventHandler(btnOk_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            btnDisConnect.Click += new RoutedEventHandler(btnDisConnect_Click);
        }
        /// <summary>
        /// 移除事件处理
        /// </summary>
        private void RemoveEvent()
        {
            btnFind.Click -= new RoutedEventHandler(btnFind_Click);
            btnRefresh.Click -= new RoutedEventHandler(btnRefresh_Click);
            btnOk.Click -= new RoutedEventHandler(btnOk_Click);
            btnCancel.Click -= new RoutedEventHandler(btnCancel_Click);
            btnDisConnect.Click -= new RoutedEventHandler(btnDisConnect_Click);
        }

        #region 按钮事件
        /// <summary>
        /// 搜索事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Sampling is stopped before connections are changed, and the list is rebuilt
            // afterwards so it shows the new link states.
            m_MainController.StopSample(false); 
            m_HardWareCtrl.ReConnectAllMac();
            RefreshMachineItems();
        }
        

        /// <summary>
        /// 断开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDisConnect_Click(object sender, RoutedEventArgs e)
        {
            m_MainController.StopSample(false); 
            // The loop covers the rows from the last refresh, so every listed IP is disconnected,
            // whether or not it was linked; the collection is rebuilt only after the loop, not
            // while it is being enumerated.
            foreach (ConnectionItem item in m_Machines)
            {
                this.m_HardWareCtrl.DisConnectServer(item.IPAddress);
            }
            RefreshMachineItems();
        }

        void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            m_MainController.StopSample(false); 
            m_HardWareCtrl.ReConnectAllServer();
            RefreshMachineItems();
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // OwnerWindow must be set by the host; Cancel and OK both only close it.
            this.OwnerWindow.Close();
        }

        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.OwnerWindow.Close();
        }
        #endregion

        #endregion

        #region 实现接口

        public UserControl GetUserControl()
        {
            return this;
        }

        #endregion
        #region 私有方法

        /// <summary>
        /// 刷新设备列表项目
        /// </summary>
        private void RefreshMachineItems()
        {
            // Old rows are unhooked and cleared first, so each refresh builds the list from
            // scratch.
            DisposeMachines();
            // The first list holds all server IPs, and the second holds the ones now linked.
            List<string> ipList = GroupChannelManage.GetCSServerIP();
            List<string> linkIpList = m_GroupChannelManage.GetLinkServerIP();

            for (int i = 0; i < ipList.Count; i++)
            {
                // Status is true only when the IP is in the linked list, for example servers {A,
                // B} with linked {B} give A offline and B online.
                bool status =linkIpList.Contains(ipList[i]);
                string info = ipList[i];
                string tooltip = "";
                // Only a linked server that still has an unlinked channel gets the marker, so A
                // becomes "A (!)" with the localized tooltip; any other row keeps its plain IP and
                // an empty tooltip.
                if (status && m_GroupChannelManage.IsServerExistUnLinkGroupChannel(ipList[i]))
                {
                    info = info + " (!)";
                    tooltip = MultiLanguage.GetText(31608); //这个提示仅客户端会有，意思是这个ip存在未联网通道
                }
                ConnectionItem item = new ConnectionItem() { IPAddress = ipList[i], IPInfo = info, Status = status, m_MainController = m_MainController, Change = false, IsRemoveVisible = false, ToolTip = tooltip };
                AddConnectionItemPropertyChangedEvent(item);
                m_Machines.Add(item);
            }
                    
            // This runs once after all rows are added, so it sees the complete list, even when the
            // list is empty.
            ConnectionItem.InitFistLast(m_Machines);
        }

        private void AddConnectionItemPropertyChangedEvent(ConnectionItem ConnectionItem)
        {
            if (ConnectionItem != null)
            {
                ConnectionItem.PropertyChanged += new PropertyChangedEventHandler(connectionItem_PropertyChanged);
            }
        }

        private void RemoveConnectionItemPropertyChangedEvent(ConnectionItem ConnectionItem)
        {
            if (ConnectionItem != null)
            {
                ConnectionItem.PropertyChanged -= new PropertyChangedEventHandler(connectionItem_PropertyChanged);
            }
        }

        /// <summary>
        /// 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void connectionItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsRemove":
                case "LinkStatus":
                    break;
            }
        }

        private void DisposeMachines()
        {
            ObservableCollection<ConnectionItem> rows = this.m_Machines;
            // A null or empty collection leaves nothing to unhook.
            if (rows == null || rows.Count == 0)
            {
                return;
            }
            for (int i = 0; i < rows.Count; i++)
            {
                ConnectionItem item = rows[i];
                if (item != null)
                {
                    RemoveConnectionItemPropertyChangedEvent(item);
                }
            }
            // The list is cleared only after every row is unhooked, so removed items keep no
            // reference to this control through PropertyChanged.
            rows.Clear();
        }

        #endregion

        #region IDisposeUsercontrol

        public void Dispose()
        {
            // Button handlers and row handlers are both detached here, which undoes what SetParam
            // and RefreshMachineItems attached.
            RemoveEvent();
            DisposeMachines();
        }
        #endregion
    }
}
