/*
 * A lead-resistance dialog built on BaseInfoWindow. It lays out a grid of channel name, EID,
 * signal detail and result cells for the selected channels. On OK it writes each successful result
 * back to the hardware. Column setup is static, so it is shared by every instance and done only
 * once. OK calls StopSample, sends each passing strain channel's value as parameter 30 (doubled
 * for half bridges), calls ScopSample, raises RefreshChannel and closes. The static
 * GetCanResistanceTestChannel pairs input keys with UI channels and keeps only the pairs the
 * hardware reports as lead-resistance capable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Channel;
using ObdeVio;
using Common;

namespace ParamSetup
{
    class StrainLeadWindow : BaseInfoWindow
    {
        /// <summary>
        /// 刷新界面
        /// </summary>
        public event Action RefreshChannel;

        public StrainLeadWindow()
        {
            this.Title = MultiLanguage.GetText(7243);  //引线电阻
            // Sets the backing field directly rather than through IsMax, so constructing the
            // window never changes its state.
            _IsMax = this.WindowState == System.Windows.WindowState.Maximized;
        }

        /// <summary>
        /// Static fields: the column layout is built by the first window and reused by all later
        /// ones.
        /// </summary>
        private static bool m_bInitCommonColumnMgr = false;
        private static CommonColumnMgr m_CommonColumnMgr = new CommonColumnMgr();

        private bool _IsMax;
        /// <summary>
        /// 是否最大化
        /// </summary>
        public bool IsMax
        {
            get { return _IsMax; }
            set
            {
                _IsMax = value;
                if (_IsMax)
                {
                    this.WindowState = System.Windows.WindowState.Maximized;
                }
                else
                {
                    this.WindowState = System.Windows.WindowState.Normal;
                }
            }
        }



        protected override void SetVisibility()
        {
            this.tbTip.Visibility = Visibility.Collapsed;
        }

        protected override void InitButtonPanel()
        {
            // The panel is cleared first so that repeated calls do not add the same buttons twice.
            this.buttonPanel.Children.Clear();
            this.AddButton(7086, this.btnExport);
            this.AddButton(7244, this.btnOK_Click);
            this.AddButton(7195, this.btnCancel_Click);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Sampling is stopped before any parameter is modified, and ScopSample is called only
            // after the loop ends.
            m_MainController.StopSample(false);
            // 设置
            for (int i = 0; i < lstKeyValue.Count; i++)
            {
                // lstKeyValue and m_lstWPFChannel are read by the same index, so they must stay
                // aligned, and m_lstWPFChannel must be at least as long.
                Channel_Key_Value value = lstKeyValue[i];
                Channel.HardChannel hardChannel = m_lstWPFChannel[i].m_HardChannel;
                // Only entries with status 1 whose measure info is a StrainParam are written; all
                // others are skipped.
                if (value.m_bStatus == 1 && hardChannel.m_MeasureInfo is StrainParam)
                {
                    StrainParam strainParam = hardChannel.m_MeasureInfo as StrainParam;
                    BRIDGE_TYPE type = strainParam.GetBridgeType();
                    float fValue = Convert.ToSingle(value.m_fltValue);
                    if (type == BRIDGE_TYPE.BRIDGE_HALF_TYPE)
                    {
                        // Example: a half-bridge channel measured at 1.5 is sent as 3.
                        fValue = fValue * 2;
                    }
                    m_HardWareCtrl.ModifyParam(value, 30, fValue.ToString(), false, true);
                }
            }
            m_MainController.ScopSample();
            // RefreshChannel fires after ScopSample and before Close, so subscribers see the
            // updated parameters.
            if (RefreshChannel != null)
            {
                RefreshChannel();
            }
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void InitValue()
        {
            // Results is a flat list with one WpfColumn per cell, ordered by channel and then by
            // column. For example, 2 channels with 4 columns give 8 entries. Clearing it first
            // stops a rebuild from appending to old cells.
            Results.Clear();
            List<CommonColumn> lstColumns = m_CommonColumnMgr.GetUseColumn();
            // With no columns in use or no selected channels, Results is left empty.
            if (lstColumns.Count <= 0)
            {
                return;
            }

            // Columns are matched by their localized header text, so these IDs must match the ones
            // passed to Add in InitCommonColumnMgr.
            string strChannal = MultiLanguage.GetText(7159);
            string strEID = MultiLanguage.GetText(7260);
            string strSignalDetail = MultiLanguage.GetText(405);
            string strResult = MultiLanguage.GetText(438);
            Dictionary<WPFChannel, Channel_Key_Value> dicResult = GetSelectChannel();
            if (dicResult.Count == 0)
            {
                return;
            }
            foreach (WPFChannel wpfChannel in dicResult.Keys)
            {
                foreach (CommonColumn column in lstColumns)
                {
                    string text = column.m_ColumnName;
                    string value = "";
                    // A column that matches none of the headers gives an empty black cell.
                    Brush color = Brushes.Black;
                    // 判断列名
                    if (text == strChannal)
                    {
                        value = wpfChannel.ChannelName;
                    }
                    else if (text == strEID)
                    {
                        value = wpfChannel.EID;
                    }
                    else if (text == strSignalDetail)
                    {
                        value = wpfChannel.SignalDetail;
                    }
                    else if (text == strResult)
                    {
                        Channel_Key_Value result = dicResult[wpfChannel];
                        // Status 1 shows the value to two decimals in green, e.g. 0.456 becomes
                        // "0.46"; any other status shows text 7022 in red.
                        if (result.m_bStatus == 1)
                        {
                            value = result.m_fltValue.ToString("f2");
                            color = Brushes.Green;
                        }
                        else
                        {
                            value = MultiLanguage.GetText(7022);
                            color = Brushes.Red;
                        }

                    }
                    Results.Add(new WpfColumn(value, color));
                }
            }
        }

        protected override CommonColumnMgr GetCommonColumnMgr()
        {
            return m_CommonColumnMgr;
        }

        protected override void InitCommonColumnMgr()
        {
            // Only the first call builds the columns; later windows skip this.
            if (m_bInitCommonColumnMgr)
            {
                return;
            }
            m_bInitCommonColumnMgr = true;
            m_CommonColumnMgr.Add(MultiLanguage.GetText(7159), true, false);
            // Whether the EID column exists is decided by the hardware seen at that first call.
            bool bSupportLead = m_HardWareCtrl.IsSupportEID();
            if (bSupportLead)
            {
                m_CommonColumnMgr.Add(MultiLanguage.GetText(7260), false, false);
            }
            m_CommonColumnMgr.Add(MultiLanguage.GetText(405), false, false);
            m_CommonColumnMgr.Add(MultiLanguage.GetText(438), true, true);
        }


        /// <summary>
        /// Results are appended to the ref lists without clearing them first, so any existing
        /// entries also go through the filter and count. Null inputs return false and leave both
        /// lists untouched.
        /// </summary>
        public static bool GetCanResistanceTestChannel(IHardWareCtrl hardctrl, List<WPFChannel> lstAllWpfChannel, List<Channel_Key_Value> lstValue, ref List<Channel_Key_Value> lstFeachChannelKey, ref List<WPFChannel> lstFeachWPFChannel)
        {
            if (lstValue == null || lstAllWpfChannel == null)
            {
                return false;
            }

            // Every channel that matches a key is added as a pair. A key matching two channels is
            // added twice, which keeps the two lists index-aligned.
            foreach (Channel_Key_Value channelKey in lstValue)
            {
                foreach (WPFChannel wpfChannel in lstAllWpfChannel)
                {
                    Channel.HardChannel hardchannel = wpfChannel.m_HardChannel;
                    if (channelKey.IsTheSameChannel(hardchannel))
                    {
                        lstFeachChannelKey.Add(channelKey);
                        lstFeachWPFChannel.Add(wpfChannel);
                    }
                }
            }
            List<Channel.Channel_Key_Value> lstTempChannelKey = new List<Channel.Channel_Key_Value>();
            List<WPFChannel> lstTempWPFChannel = new List<WPFChannel>();
            for (int i = 0; i < lstFeachChannelKey.Count; i++)
            {
                Channel.Channel_Key_Value temp = lstFeachChannelKey[i];
                WPFChannel wpfChannel = lstFeachWPFChannel[i];
                // Support is checked for one key at a time by wrapping it in a single-element
                // list.
                List<Channel.Channel_Key> lstTempCodefineKey = new List<Channel.Channel_Key>();
                lstTempCodefineKey.Add(temp);
                if (!hardctrl.IsSupportLeadResistant(lstTempCodefineKey))
                {
                    lstTempChannelKey.Add(temp);
                    lstTempWPFChannel.Add(wpfChannel);
                }
            }
            // Unsupported entries are removed only after the indexed loop finishes. List.Remove
            // drops the first equal occurrence.
            foreach (Channel.Channel_Key_Value keyValue in lstTempChannelKey)
            {
                lstFeachChannelKey.Remove(keyValue);
            }
            foreach (WPFChannel keyValue in lstTempWPFChannel)
            {
                lstFeachWPFChannel.Remove(keyValue);
            }
            bool bValid = false;
            // The result is true only when at least one pair remains and both lists have the same
            // length.
            if (lstFeachChannelKey.Count == lstFeachWPFChannel.Count && lstFeachChannelKey.Count > 0)
            {
                bValid = true;
            }
            return bValid;
        }
    }
}
