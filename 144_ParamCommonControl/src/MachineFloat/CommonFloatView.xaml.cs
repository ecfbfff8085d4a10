/*
 * Shows a floating list of connected machines and lets the user remove or reconnect each. SetParam
 * builds one ConnectionItem per channel key through CreateItem, appends it to m_Machines, the
 * collection the items control displays, and picks a title from the count and connection kind. The
 * button handlers read the ConnectionItem bound to the clicked button, act through m_HardWareCtrl
 * and m_MainControl, and end with ChangeAllowStopSampleStatus(true).
 */
using Channel;
using Common;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ParamCommonControl.MachineFloat
{
    /// <summary>
    /// CommonFloatView.xaml 的交互逻辑
    /// </summary>
    public partial class CommonFloatView : BaseFloatView
    {
        public CommonFloatView()
        {
            InitializeComponent();
            machineItemsControl.ItemsSource = m_Machines; 
        }

        /// <summary>
        /// IPInfo is a fixed text when bFind1394 is set, else the IP or, if that is empty, the
        /// group number counted from 1 plus text 1134, e.g. group ID 0 gives "1" and that text.
        /// Remove shows only for m_bStatus 1 and is enabled only when not sampling and parameters
        /// may change; reconnect depends only on the latter.
        /// </summary>
        private ConnectionItem CreateItem(Channel_Key_Value v, bool bFind1394, IMainController mainControl)
        {
            bool bCanModifyParam = mainControl.IsCSCanModifyParam();//// 为true时代表所有情况下都可修改
            ConnectionItem item = new ConnectionItem();     
            item.ChannelKey = v;
            item.ChannelGroupID = v.m_nChannelGroupID;
            item.IPAddress = v.m_strIP;
            if (bFind1394)
            {
                item.IPInfo = MultiLanguage.GetText(362);
            }
            else
            {
              
                item.IPInfo = (string.IsNullOrEmpty(v.m_strIP) ? (v.m_nChannelGroupID + 1) + MultiLanguage.GetText(1134) : v.m_strIP);
            }
            item.m_MainController = this.m_MainControl;

            item.IsRemoveVisible = v.m_bStatus == 1;
            if (mainControl.IsSampling() || !bCanModifyParam)
            {
                item.IsRemoveEnable = false;
            }
            else
            {
                item.IsRemoveEnable = true;
            }
            item.IsReConnectEnable = bCanModifyParam;

            return item;
        }

        public override void SetParam(IMainController mainControl, List<Channel_Key_Value> lstKey)
        {
            base.SetParam(mainControl, lstKey);
            // base.SetParam runs before m_MainControl is read here. The scan stops at the first
            // group with interface type 1, and that one flag drives both item texts and title.
            var listChannelGrp = m_MainControl.GetOnLineGroupChannelManage().GetAllChannelGroup();
            bool bFind1394 = false;
            for (int i = 0; i < listChannelGrp.Count; ++i)
            {
                if (listChannelGrp[i].GetInterfaceType() == 1)
                {
                    bFind1394 = true;
                    break;
                }
            }

            foreach (Channel_Key_Value v in lstKey)
            {
                var item = CreateItem(v, bFind1394, mainControl);
                // Items are appended without clearing m_Machines, so rows from an earlier call
                // remain.
                m_Machines.Add(item);
            }
            int nCount = 0;
            nCount = m_Machines.Count;
            // No items gives text 1056; otherwise bFind1394 gives text 363, else auto-connect
            // picks text 399 over 364, both formatted with the count.
            if (nCount >= 1)
            {
                if (bFind1394)
                {
                    SetTitle(MultiLanguage.GetText(363));
                }
                else
                {
                    if (IsAutoConnect())
                    {
                        SetTitle(string.Format(MultiLanguage.GetText(399), nCount));
                    }
                    else
                    {
                         SetTitle(string.Format(MultiLanguage.GetText(364), nCount));
                    }

                }
            }
            else
            {
                SetTitle(MultiLanguage.GetText(1056));
            } 
        }

        /// <summary>
        /// True only when multi-hardware management is off and a Novacom_Radio instrument type
        /// exists.
        /// </summary>
        private bool IsAutoConnect()
        {
            if (m_MainControl.IsMultiHardWareManage())
            {
                return false;
            }
            if (m_MainControl.IsExistDefInstrumentType(Common.HardWareManage.DefInstrumentInfo.DefInstrumentType.Novacom_Radio))
            {
                return true;
            }
            return false;
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            ConnectionItem item = btn.DataContext as ConnectionItem;
            // Removal is refused while sampling, before any hardware lookup.
            if (m_MainControl.IsSampling())
            {
                return;
            }
            int nNum;
            int nSlot;
            m_HardWareCtrl.GetMacFromDefInstrumentType(item.ChannelKey, out nNum, out nSlot);

            var list = m_HardWareCtrl.GetExistLinkMacInfo(nNum, nSlot);
          
            // For an address with an underscore, every linked entry whose first GetIp part matches
            // is removed together; they are collected first because removing from list inside its
            // own foreach would throw. DelLinkMac gets both the remaining and removed entries.
            if (item.IPAddress.Contains("_"))    //// Simens  删除时一个IP也要删除。 多个MAC
            {
                string [] ipStrFirst = Channel_Key.GetIp(item.IPAddress);

                List<Channel_Key_Value> listSendDelInfo = new List<Channel_Key_Value>();   //// 删除字段数据中保存的值

                foreach (var channelItem in list)
                {
                    string [] ipStrTemp = Channel_Key.GetIp(channelItem.m_strIP);
                    if(ipStrTemp[0] == ipStrFirst[0])
                    {
                        listSendDelInfo.Add(channelItem);
                    }
                }
                listSendDelInfo.ForEach(F =>
               {
                   list.Remove(F);
               });
                m_HardWareCtrl.DelLinkMac(nNum, nSlot, list.ToList<Channel_Key>(), listSendDelInfo.ToList<Channel_Key>());
            }
            else
            {
                // Only the first entry matching by IP, or by channel group ID when the item has no
                // IP, is removed; the loop breaks at once because list was just shortened.
                for (int i = 0; i < list.Count; i++)
                {
                    if (!string.IsNullOrEmpty(item.IPAddress))
                    {
                        if ((list[i]).m_strIP == item.IPAddress)
                        {
                            list.Remove(list[i]);
                            m_HardWareCtrl.DelLinkMac(nNum, nSlot, list.ToList<Channel_Key>(), item.IPAddress, item.ChannelKey.m_nChannelGroupID);
                            break;
                        }
                    }
                    else if (list[i].m_nChannelGroupID == item.ChannelKey.m_nChannelGroupID)
                    {
                        list.Remove(list[i]);
                        m_HardWareCtrl.DelLinkMac(nNum, nSlot, list.ToList<Channel_Key>(), item.IPAddress, item.ChannelKey.m_nChannelGroupID);
                        break;
                    }
                }
            }
            // Runs even when no entry matched.
            m_MainControl.ChangeAllowStopSampleStatus(true);
        }

        private void btnRelink_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            ConnectionItem item = btn.DataContext as ConnectionItem;

            //如果在其他采样状态下执行重连，先停止该采样状态，执行重连后再启动该采样状态
            if (m_MainControl.IsScopeSample() && m_MainControl.IsSampling())
            {
                m_MainControl.StopSample(false);
            }

            // True only for sampling other than scope sampling, which is then left running and not
            // restarted; scope sampling was stopped above and ScopSample restarts it after the
            // relink, and with no sampling ScopSample starts afresh.
            bool bSampling = false;
            //处于时谱采样中执行重连不需要重启时谱采样
            if (!m_MainControl.IsScopeSample() && m_MainControl.IsSampling())
            {
                bSampling = true;
            }

            m_HardWareCtrl.ReLinkMac(item.IPAddress, item.ChannelGroupID);

            if (!bSampling)
            {
                m_MainControl.ScopSample();
            }

            m_MainControl.ChangeAllowStopSampleStatus(true);
        }
    }
}
