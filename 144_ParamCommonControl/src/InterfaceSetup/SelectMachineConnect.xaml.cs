/*
 * A dialog lists a set of channel keys as checkable rows, headed by an extra "all" row whose key
 * is null. SetParam rebuilds the rows, and every row's PropertyChanged is routed to
 * macInfo_PropertyChanged, which keeps the "all" row and the keyed rows in step. OK copies the
 * checked keyed rows into selectMac, Cancel empties it, and closing the window detaches the
 * handlers and clears the rows. Callers read selectMac after the dialog closes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using FenbeVel;
using Channel;
using System.ComponentModel;
using System;

namespace ParamCommonControl.InterfaceSetup
{
    /// <summary>
    /// SelectMachineConnect.xaml 的交互逻辑
    /// </summary> 
    public partial class SelectMachineConnect : DHWindow
    {
        /// <summary>
        /// Result of the dialog: the keys checked when OK was pressed, or an empty list after
        /// Cancel or before any confirm.
        /// </summary>
        public List<Channel_Key> selectMac;
        public SelectMachineConnect()
        {
            InitializeComponent();
            selectMac = new List<Channel_Key>();
            MacInfos = new ObservableCollection<MacInfo>();
            // The window is its own binding source, so the XAML binds to MacInfos directly.
            this.DataContext = this;
            this.Closed += SelectMachineConnect_Closed;
        }

        void SelectMachineConnect_Closed(object sender, System.EventArgs e)
        {
            Dispose();
        }

        public void SetParam(List<Channel_Key> lsChannelKey)
        {
            // Detaches handlers from and clears any rows from an earlier call before rebuilding; a
            // null or empty list leaves the dialog with no rows.
            Dispose();
            if (lsChannelKey == null || lsChannelKey.Count == 0)
            {
                return;
            }
            // The "all" row is added first and carries a null key, which is how
            // macInfo_PropertyChanged and OKClick tell it apart from real channels.
            MacInfo allINfo = CreateMacInfo(null);
            MacInfos.Add(allINfo);
            MacInfo item;
            foreach (Channel_Key key in lsChannelKey)
            {
                item = CreateMacInfo(key);
                MacInfos.Add(item);
            }
        }

        private MacInfo CreateMacInfo(Channel_Key channelKey)
        {
            MacInfo info = new MacInfo();
            // New rows start checked, so by default every channel and the "all" row are selected.
            info.IsCheck = true;
            info.m_ChannelKey = channelKey;
            string name = "";
            if (channelKey == null)
            {
                // The "all" row shows localized text; keyed rows show the key's IP string.
                name = MultiLanguage.GetText(10801);
            }
            else
            {
                name = channelKey.m_strIP;
            }
            info.MacIp = name;
            
            // Subscribing here means every row, including "all", reports check changes to
            // macInfo_PropertyChanged.
            RegisterPropertyChanged(info);
            return info;
        }

        private void macInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MacInfo changeInfo =sender as MacInfo;
            // With at most one row there is nothing to keep in step.
            if (changeInfo == null ||MacInfos.Count <= 1)
            {
                return;
            }
            if (changeInfo.m_ChannelKey == null)//All
            {
                bool bIsCheck = changeInfo.IsCheck;
                foreach (MacInfo item in MacInfos)
                {
                    if (item == changeInfo)
                    {
                        continue;
                    }
                    // The handler is detached while the item is set and reattached afterwards;
                    // otherwise each item's IsCheck change would re-enter this method and
                    // recompute the "all" row mid-loop.
                    UnRegisterPropertyChanged(item);
                    item.IsCheck = bIsCheck;
                    RegisterPropertyChanged(item);
                }
            }
            else//item
            {
                MacInfo allINfo = GetAllMacInfo();
                // "All" is checked only when every keyed row is checked; the count excludes the
                // "all" row by subtracting one. For example, with three keys of which two are
                // checked, 2 is not 3, so "all" becomes unchecked.
                bool bIsCheck = MacInfos.Where(s => s.m_ChannelKey != null && s.IsCheck == true).Count() == MacInfos.Count-1;
                if (allINfo != null)
                {
                    // Detaching first keeps this write from re-entering the handler and
                    // overwriting every keyed row.
                    UnRegisterPropertyChanged(allINfo);
                    allINfo.IsCheck = bIsCheck;
                    RegisterPropertyChanged(allINfo);
                }
            }
        }

        private MacInfo GetAllMacInfo()
        {
            MacInfo result = MacInfos.Where(s => s.m_ChannelKey == null).FirstOrDefault();
            return result;
        }

        private void OKClick(object sender, RoutedEventArgs e)
        {
            if (MacInfos != null && MacInfos.Count > 0)
            {
                // Only keyed rows count, so the "all" row never appears in the result;
                // Where/Select/ToList yields an empty list rather than null when nothing is
                // checked.
                selectMac = MacInfos.Where(s => s.IsCheck == true&&s.m_ChannelKey != null).Select(s => s.m_ChannelKey).ToList();
                if (selectMac == null)
                {
                    selectMac = new List<Channel_Key>();
                }
            }
            // If there are no rows, selectMac keeps its earlier contents.
            Close();
        }

        private void CancleClick(object sender, RoutedEventArgs e)
        {
            // Clearing tells the caller nothing was chosen.
            selectMac.Clear();
            Close();
        }

        /// <summary>
        /// Detaches this window's handler from every row before clearing, so discarded rows keep no
        /// reference to the window.
        /// </summary>
        private void Dispose()
        {
            if (MacInfos == null || MacInfos.Count == 0)
            {
                return;
            }
            foreach (MacInfo item in MacInfos)
            {
                UnRegisterPropertyChanged(item);
            }
            MacInfos.Clear();
        }

        private void RegisterPropertyChanged(MacInfo info)
        {
            if (info == null)
            {
                return;
            }
            info.PropertyChanged+=new PropertyChangedEventHandler(macInfo_PropertyChanged);
        }

        private void UnRegisterPropertyChanged(MacInfo info)
        {
            if (info == null)
            {
                return;
            }
            // A new delegate over the same target and method compares equal, so this removes the
            // handler added in RegisterPropertyChanged.
            info.PropertyChanged -= new PropertyChangedEventHandler(macInfo_PropertyChanged);
        }

        public ObservableCollection<MacInfo> MacInfos
        {
            get;
            set;
        }
    }

    public class MacInfo : NotifyPropertyChanged
    {
        /// <summary>
        /// Null marks the "all" row.
        /// </summary>
        public Channel_Key m_ChannelKey { get; set; }
        public string MacIp { get; set; }
        private bool _IsCheck;

        public bool IsCheck
        {
            get { return _IsCheck; }
            // The notification is raised on every set, even when the value does not change.
            set { _IsCheck = value; OnPropertyChanged("IsCheck"); }
        }
    }
}
