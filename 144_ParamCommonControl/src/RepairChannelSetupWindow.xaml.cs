/*
 * Lets the user pick one repair channel and assign it to every channel in a list. SetParam must be
 * called before the window is shown: it stores the channels and fills the combo box with only
 * those repair names that every channel offers. The combo selection is kept in m_SelectChn. OK
 * applies it to each channel's AnalysisTime and raises Character so summary text refreshes.
 * Cancel, or OK with nothing chosen, just closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenbeVel;
using ParamCommonControl;
using System.Linq;
using ObdeVio;
using Channel;
using Common;

namespace ParamCommonControl
{
    /// <summary>
    /// RepairChannelSetupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RepairChannelSetupWindow : DHWindow
    {
        List<WPFChannelInfo> m_lstChnInfo;
        private IHardWareCtrl m_IHardWareCtrl;
        private string m_SelectChn = "";
        public RepairChannelSetupWindow()
        {
            InitializeComponent();
        }

        public void SetParam(List<WPFChannelInfo> lstChnInfo, IHardWareCtrl _IHardWareCtrl)
        {
            m_IHardWareCtrl = _IHardWareCtrl;
            m_lstChnInfo = lstChnInfo;
            InitBindingChannel();
        }

        /// <summary>
        /// 初始化绑定下拉框
        /// </summary>
        private void InitBindingChannel()
        {
            if (m_lstChnInfo.Count==0)
            {
                return;
            }
            // Keeps the intersection of all channels' repair lists: [A,B,C], then [B,C], then [C]
            // leaves [C]. With a single channel its list is used as is. A channel without a hard
            // channel contributes an empty list and so empties the result.
            List<string> lstChnName = GetSelectVals(m_lstChnInfo[0]);
            List<string> lstRemove = new List<string>();
            for (int i = 1; i < m_lstChnInfo.Count; i++)
            {
                List<string> lstTemp = GetSelectVals(m_lstChnInfo[i]);
                foreach (string rName in lstChnName)
                {
                    if (!lstTemp.Contains(rName))
                    {
                        lstRemove.Add(rName);
                    }
                }
                lstChnName.RemoveAll(F => lstRemove.Contains(F));
            }
            cmbRepairChn.ItemsSource = lstChnName;
        }
        private List<string> GetSelectVals(WPFChannelInfo info)
        {

            HardChannel hard = info.m_HardChannel;
            List<string> lstChnName = null;
            if (hard != null)
            {
                lstChnName = info.m_AnalysisTime.GetRepairList(hard, info.m_InstruementManage);
            }
            if (lstChnName == null)
            {
                lstChnName = new List<string>();
            }
            return lstChnName;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(m_SelectChn))
            {
                foreach (WPFChannelInfo info in m_lstChnInfo)
                {
                    info.m_AnalysisTime.SetRepairChn(info.m_InstruementManage, info.m_HardChannel, m_SelectChn);
                    // The Character summary reads the repair channel name through GetSelectVal, so
                    // this notification makes bound views show the new assignment.
                    info.OnPropertyChanged("Character");
                }
            }
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void cmbRepairChn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            if (combox == null || combox.SelectedItem == null)
            {
                return;
            }
            m_SelectChn = combox.SelectedItem.ToString();
        }
    }
}
