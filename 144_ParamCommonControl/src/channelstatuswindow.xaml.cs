/*
 * A reusable dialog that lists channel statuses. AddStatusInfos turns channel key/value entries
 * into labelled status rows in ChnStatusItems, and the window binds to that list through itself as
 * DataContext. The OK button hides the window instead of closing it, and hiding clears the list.
 * Each showing therefore lists only the rows added since the last hide.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Channel;
using ObdeVio;
using FenbeVel;

namespace ParamCommonControl
{
    /// <summary>
    /// ChannelStatusWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelStatusWindow : DHWindow
    {
        public ChannelStatusWindow()
        {
            InitializeComponent();
            // Using the window itself as DataContext lets the XAML bind directly to
            // ChnStatusItems.
            this.DataContext = this;
            this.ResetCloseBtnEvent = true;
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(IsVisibleChangedEvent);
        }

        private void IsVisibleChangedEvent(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool))
                return;
            // The list is cleared only on a change to hidden. Becoming visible leaves the rows
            // already added in place.
            bool bignore = !(bool)e.NewValue;
            if (bignore && ChnStatusItems != null)
            {
                ChnStatusItems.Clear();
            }
        }

        public void AddStatusInfos(GroupChannelManage mgr, List<Channel.Channel_Key_Value> lstValue)
        {
            // A null or empty list adds no rows.
            if (lstValue != null && lstValue.Count > 0)
            {
                string strchn = MultiLanguage.GetText(685);
                Dictionary<string, int> dictFormatChnInfos = new Dictionary<string, int>();
                ChannelGroup group;
                HardChannel ch;
                int module = 0, collect = 0;

                foreach (Channel.Channel_Key_Value stbl in lstValue)
                {
                    mgr.GetChannel(stbl, out group, out ch);

                    string strmacid;
                    // With no matching channel, or an instrument type that IsExistControl rejects,
                    // the label is machine plus one and channel plus one. For example, machine 0
                    // and channel 3 give "1-4". Otherwise text 685 is filled with the module and
                    // collect indices plus one.
                    if (ch == null || !IniCfgQuery.IsExistControl(ch.m_nInstrumentType))
                    {
                        strmacid = Convert.ToString(stbl.m_nMachineID + 1) + "-" + Convert.ToString(stbl.m_nMacChnID + 1);
                    }
                    else//除了泰克外，其他采集卡都显示采集卡的分组索引
                    {
                        HardChannel.GetCollectInfo(ch.m_nInstrumentType, ch.m_nMachineID, ref module, ref collect);
                        strmacid = string.Format(strchn, (module + 1).ToString(), (collect + 1).ToString());
                    }
                    // Entries with the same label merge into one row, and the last entry's status
                    // wins. For example, two "1-4" entries with status 0 and then 1 give one row
                    // with status 1.
                    if (dictFormatChnInfos.ContainsKey(strmacid))
                    {
                        dictFormatChnInfos[strmacid] = stbl.m_bStatus;
                        continue;
                    }
                    else
                    {
                        dictFormatChnInfos.Add(strmacid, stbl.m_bStatus);
                    }

                }

                foreach(string key in dictFormatChnInfos.Keys)
                {
                    WPFChannelStatus status = new WPFChannelStatus();
                    status.ChnId = key;
                    status.Status = dictFormatChnInfos[key];
                    // Rows are appended to the existing list without clearing it, so repeated
                    // calls while the window is visible add up.
                    ChnStatusItems.Add(status);
                }
            }   
        }
        private ObservableCollection<WPFChannelStatus> _ChnStatusItems = new ObservableCollection<WPFChannelStatus>();
        public ObservableCollection<WPFChannelStatus> ChnStatusItems
        {
            get { return _ChnStatusItems; }
            // Replacing the collection raises no change notification, so bindings keep the old
            // instance.
            set { _ChnStatusItems = value; }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Hiding keeps the instance open for reuse, and IsVisibleChangedEvent then clears the
            // rows.
            this.Hide();
        }
    }
    /// <summary>
    /// 列表显示的通道状态
    /// </summary>
    public class WPFChannelStatus : NotifyPropertyChanged
    {
        private string _ChnId;
        public string ChnId
        {
            get { return _ChnId; }
            set { _ChnId = value; OnPropertyChanged("ChnId"); }
        }
        private int _Status;
        public int Status
        {
            get { return _Status; }
            set { _Status = value; OnPropertyChanged("Status"); }
        }
    }
}
