/*
 * Handles adding, removing and selecting the signal channels of the CAN message being edited, all
 * through the shared list m_WPFMessage.LstChannel and the selected row of dgChnlst. Adding works
 * out an ID, a name and a start position, builds the channel, pushes its settings, then appends it
 * and selects the new last row. Removing deletes the selected channel. Each list change is pushed
 * with ModifyCANMessageParam and ChangeChannelInfo before the views are refreshed. Selecting a row
 * loads that channel into the settings panel and sets m_SelectedChannel and m_SelectedSignal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Resources;

using Common;
using Algorithm;
using Channel;

namespace ParamSetup
{
    /// <summary>
    /// EditCanWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditCanWindow : Window
    {
        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            // Stops before any position search once the message already holds the maximum number
            // of channels.
            if (m_WPFMessage.LstChannel.Count >= MAX_CHANNEL_COUNT)
            {
                MessageBox.Show("None");
                return;
            }

            bool isLast = true;
            int startIndex = 0;
            // IDs follow the last list entry, not the largest ID. For example, channels with IDs
            // 0, 5 and 2 give the new channel ID 3.
            int ID = 0;

            if (m_WPFMessage.LstChannel.Count == 0)
            {
                ID = 0;
            }
            else
            {
                startIndex = GetLastIndexInChannelCan();
                ID = m_WPFMessage.LstChannel[m_WPFMessage.LstChannel.Count - 1].ID + 1;
            }

            // When the next free index lies past the last allowed position, a gap is reused
            // instead. This is the smallest Posion among ChannelSets entries of type Non, but only
            // if it is below startIndex. For example, free positions 6 and 3 with startIndex 16
            // give 3. Clearing isLast marks the channel as filling a gap.
            if (startIndex > MAX_CHANNEL_COUNT - 1)
            {
                ///////////////寻找空位置
                bool result = false;
                foreach (WPFChannelSet item in ChannelSets)
                {
                    if (item.Type == SetType.Non)
                    {
                        result = true;
                        if (startIndex > item.Posion)
                        {
                            startIndex = item.Posion;
                        }
                        isLast = false;
                    }
                }

                if (result == false)
                {
                    MessageBox.Show("None");
                    return;
                }
            }

            AddChannel(startIndex, ID, isLast);
        }

        private void AddChannel(int StartIndex, int ID, bool IsLast)
        {
            string chnName = GetChnName();
            CANSignalParam chnParam = new CANSignalParam();

            // A channel placed in a gap starts one unit long, so it fits into the free slot.
            if (!IsLast)
            {
                chnParam.m_nLength = 1;
            }

            WPFChannel chn = WPFChannel.CreateWPFChannel(m_WPFMessage, chnParam, ID, chnName);

            bool isAuto = chn.SetAutoLength(StartIndex);

            // The data length is written back when SetAutoLength reports true or the channel fills
            // a gap. The message's data length is then updated to match.
            if (isAuto || !IsLast)
            {
                chn.DataLength = chnParam.m_nLength;
                m_WPFMessage.ModifyCANMessageParam(MessageParamType.Message_DataLength);
                ChangeChannelInfo();
            }

            // Only non-Rx messages get a time signal. The online query with IDs 1 and 2 fills the
            // list offered in cbOutputChn, and the first match becomes the channel's time signal.
            if (!m_WPFMessage.IsRx)
            {
                List<int> IDs = new List<int>();
                IDs.Add(1);
                IDs.Add(2);
                List<Signal> signals = new List<Signal>();
                m_MainController.GetOnlineQuery().FindSignal(IDs, ref signals, true, false);

                chn.AllTimeSignal = signals;

                if (signals.Count > 0)
                {
                    chn.TimeSignal = signals[0];
                    chn.ModifyCANSignalParam(ChannelParamType.Channel_TimeSignalType);
                    chn.ModifyCANSignalParam(ChannelParamType.Channel_TimeSignalSerialNumber);
                }
            }

            // The start index is set after SetAutoLength has already been given the same value.
            // The name, start position and colour are then pushed before the channel joins the
            // list.
            chn.StartIndex = StartIndex;

            chn.ModifyCANSignalParam(ChannelParamType.Channel_Name);
            chn.ModifyCANSignalParam(ChannelParamType.Channel_StartPos);
            chn.ModifyCANSignalParam(ChannelParamType.Channel_Color);

            m_WPFMessage.LstChannel.Add(chn);

            m_WPFMessage.ModifyCANMessageParam(MessageParamType.Message_SignalList);
            ChangeChannelInfo();

            RefreshChannelListUI();
            // The new channel is appended last, so selecting the last row selects it.
            dgChnlst.SelectedIndex = ShowChannels.Count - 1;
            RefreshChannelCanUI();
        }

        /// <summary>
        /// Builds a name one above the largest number found after "Channel_". For example,
        /// "Channel_0;Channel_3;" becomes the parts 0, 3 and an empty entry, which gives
        /// "Channel_4". With no matching name the result is "Channel_0". If no part parses as a
        /// number, the result is "Channel_1". Names such as "MyChannel_2" leave "My2", which fails
        /// to parse and is skipped.
        /// </summary>
        private string GetChnName()
        {
            string name = "";

            //找到存在的最大的ID
            int minID = 0;
            int serial = 0;
            //判重
            foreach (WPFChannel item in m_WPFMessage.LstChannel)
            {
                if (item.ChnName.Contains("Channel_"))
                {
                    name = name + item.ChnName + ";";
                    serial++;
                }
            }
            if (string.IsNullOrEmpty(name))
            {
                return "Channel_0";
            }
            // The trailing ';' leaves an empty last entry, which the loop skips.
            string[] seriallist = name.Replace("Channel_", "").Split(';');

            // If the first part is not a number, TryParse leaves minID at 0.
            int.TryParse(seriallist[0], out minID);

            for (int i = 0; i < seriallist.Length; i++)
            {
                string s = seriallist[i];
                if (string.IsNullOrEmpty(s))
                {
                    continue;
                }
                int j = 0;
                if (!int.TryParse(s, out j))
                {
                    continue;
                }
                if (minID >= j)
                {
                    continue;
                }
                minID = j;
            }

            return "Channel_" + (minID + 1).ToString();
        }

        private void btRemove_Click(object sender, RoutedEventArgs e)
        {
            if (m_WPFMessage.LstChannel.Count == 0)
            {
                return;
            }

            int chnIndex = dgChnlst.SelectedIndex;

            if (chnIndex != -1)
            {
                // List.Remove drops the first element equal to the one at the selected index.
                m_WPFMessage.LstChannel.Remove(m_WPFMessage.LstChannel[chnIndex]);
            }

            m_WPFMessage.ModifyCANMessageParam(MessageParamType.Message_SignalList);

            ChangeChannelInfo();

            RefreshChannelCanUI();
            RefreshChannelListUI();
            // After a removal the last remaining row is selected. With an empty list this is -1,
            // which hides the settings panel through the selection handler.
            dgChnlst.SelectedIndex = ShowChannels.Count - 1;
        }

        private void dgChnlst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = dgChnlst.SelectedIndex;

            if (index == -1)
            {
                ChnSetUpGrid.Visibility = Visibility.Collapsed;
                return;
            }

            RefreshChnSetUI();
        }

        private void RefreshChnSetUI()
        {
            ChnSetUpGrid.Visibility = Visibility.Visible;

            // Relies on the grid's row index matching the channel's position in LstChannel.
            m_SelectedChannel = m_WPFMessage.LstChannel[dgChnlst.SelectedIndex];

            // The controls are filled between ChnRemoveEvent and ChnAddEvent.
            ChnRemoveEvent();

            tbChannelName.Text = m_SelectedChannel.ChnName;
            // A unit missing from m_lstUnit gives -1, which leaves the combo box with no
            // selection.
            cbChannelUnit.SelectedIndex = IniCfgQuery.m_lstUnit.IndexOf(m_SelectedChannel.ChnUnit);
            ColorBlock.Background = m_SelectedChannel.ForeBrush;
            // Enum values are used directly as item indexes, so the combo box item order must
            // follow the enum order.
            cbDataFormat.SelectedIndex = (int)m_SelectedChannel.Dataformat;
            cbDataType.SelectedIndex = (int)m_SelectedChannel.DataType;
            tbStartPosion.Text = m_SelectedChannel.StartIndex.ToString();
            tbLength.Text = m_SelectedChannel.DataLength.ToString();
            tbCoefficient.Text = m_SelectedChannel.Coefficient.ToString();
            tbOffset.Text = m_SelectedChannel.Offset.ToString();

            cbValueType.SelectedIndex = m_SelectedChannel.ValueType;
            SetOutputVisible();

            if (m_WPFMessage.IsRx)
            {
                gd_MaxOrMinValue.Visibility = Visibility.Visible;

                tbMaxValue.Text = m_SelectedChannel.MaxScale.ToString();
                tbMinValue.Text = m_SelectedChannel.MinScale.ToString();

                cbAuto.IsChecked = m_SelectedChannel.IsAuto;
                // With automatic scaling checked, the manual max and min boxes are disabled.
                tbMaxValue.IsEnabled = !(bool)cbAuto.IsChecked;
                tbMinValue.IsEnabled = !(bool)cbAuto.IsChecked;
            }
            else
            {
                gd_MaxOrMinValue.Visibility = Visibility.Collapsed;

                cbOutputChn.ItemsSource = m_SelectedChannel.AllTimeSignal;

                int index = 0;
                foreach (Signal item in m_SelectedChannel.AllTimeSignal)
                {
                    if (item == m_SelectedChannel.TimeSignal)
                    {
                        break;
                    }
                    index++;
                }

                // If the time signal is not in the list, index equals Count and the previous
                // selection is kept.
                if (index < m_SelectedChannel.AllTimeSignal.Count)
                {
                    cbOutputChn.SelectedIndex = index;
                }
            }

            ChnAddEvent();

            // Finds the hardware signal whose name equals the channel name. If none matches,
            // m_SelectedSignal keeps its earlier value.
            List<Signal> signals = m_WPFMessage.m_HardwareInfo.m_AnalysisTime.GetSignalsBaseHardChannel(m_WPFMessage.m_HardwareInfo.m_HardChannel);

            foreach (Signal item in signals)
            {
                if (item.GetName() == m_SelectedChannel.ChnName)
                {
                    m_SelectedSignal = item;
                    break;
                }
            }
        }
    }
}
