/*
 * Event handlers that commit edits from the channel-editing controls into the channel selected in
 * dgChnlst. Each handler reads its control and validates the input. It returns early when the
 * value equals what is stored. Otherwise it writes the value into the WPFChannel at the same index
 * in m_WPFMessage.LstChannel, calls ModifyCANSignalParam with the matching ChannelParamType, and
 * then calls ChangeChannelInfo. Pressing Return in a text box calls that box's LostFocus handler,
 * so both ways of committing share one path. Start-position and length edits also pass through
 * CalWpfChannelPosion and an overlap check against every other channel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using AnalysisInterface;
using Channel;

namespace ParamSetup
{
    /// <summary>
    /// EditCanWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditCanWindow : Window
    {
        #region ui响应函数


        /// <summary>
        /// 修改数据类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbDataType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the combo box has no selection, for example while its items
            // are being reset, so that case is ignored rather than cast into a data type.
            int changeDataType = cbDataType.SelectedIndex;
            if (changeDataType == -1 ||
                (int)m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].DataType == cbDataType.SelectedIndex)
                return;

            // The combo box index is cast straight to chnDataType, so the item order in cbDataType
            // must match the enum's numeric order.
            this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].DataType = (chnDataType)cbDataType.SelectedIndex;

            // The new type is stored first, and only then is ModifyCANSignalParam told that the
            // data type changed, so it sees the new value.
            this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_DataType);

            ChangeChannelInfo();
        }

        /// <summary>
        /// 修改起始位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbStartPosion_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only the Return key commits. KeyEventArgs derives from RoutedEventArgs, so the same
            // event object can be handed to the LostFocus handler.
            if (e.Key != System.Windows.Input.Key.Return)
                return;
            tbStartPosion_LostFocus(sender, e);
        }

        /// <summary>
        /// 修改起始位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbStartPosion_LostFocus(object sender, RoutedEventArgs e)
        {
            string strText = tbStartPosion.Text;
            // Every handler here indexes LstChannel by the grid's selected row, so grid rows and
            // list entries must stay in the same order.
            WPFChannel currentEditChannel = this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex];
            int newStartPoit = 0;
            bool ret = false;

            // The comparison is on text, not on the parsed number. For example, "5" against
            // StartIndex 5 returns at once, but "05" parses to 5 and still runs the full check.
            if (strText == currentEditChannel.StartIndex.ToString())
                return;

            //起始位置为数字，数值范围0-63
            if (string.IsNullOrEmpty(strText) || !int.TryParse(strText, out newStartPoit) ||
                newStartPoit < 0 || newStartPoit > 63)
            {
                //显示原来的字符串
                tbStartPosion.Text = currentEditChannel.StartIndex.ToString();
                // Input that is empty, not an integer, or outside 0–63 is rejected. For example,
                // "70" parses but fails newStartPoit > 63. The box is restored to the stored
                // StartIndex before the localized message 21705 is shown.
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21705));
                RefreshChannelCanUI();
                return;
            }

            // The candidate start is checked with the channel's current DataLength. StartIndex is
            // not assigned until every check passes.
            ret = CalWpfChannelPosion(currentEditChannel, newStartPoit, currentEditChannel.DataLength, chnDataFormat.Null);
            if (ret == false)
            {
                //显示原来的字符串
                tbStartPosion.Text = currentEditChannel.StartIndex.ToString();
                // A false result from CalWpfChannelPosion rejects the start position with message
                // 21722, leaving the stored StartIndex unchanged.
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21722));
                RefreshChannelCanUI();
                return;
            }

            //判断是否与原通道冲突
            if (this.m_WPFMessage.LstChannel.Count != 0)
            {
                // This overlap test reads currentEditChannel.AllPosion as it stands after the
                // CalWpfChannelPosion call and compares it with every other channel. Reference
                // equality skips the channel being edited.
                foreach (WPFChannel tmpChannel in this.m_WPFMessage.LstChannel)
                {
                    if (currentEditChannel == tmpChannel)
                        continue;

                    foreach (int tmpPosion in currentEditChannel.AllPosion)
                    {
                        // If any one position is shared, ret becomes false. The break leaves only
                        // the inner loop, but ret is never set back to true, so one conflict
                        // anywhere is enough to reject the edit.
                        if (tmpChannel.AllPosion.Contains(tmpPosion))
                        {
                            ret = false;
                            break;
                        }
                    }
                }
            }

            if (ret == false)
            {
                tbStartPosion.Text = currentEditChannel.StartIndex.ToString();
                // On an overlap, the text is restored and message 21704 is shown.
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21704));   //文本号同213的CAN编辑窗口：位置冲突
                RefreshChannelCanUI();
                return;
            }

            // StartIndex is written only after range, CalWpfChannelPosion and overlap checks have
            // all passed.
            currentEditChannel.StartIndex = newStartPoit;

            currentEditChannel.ModifyCANSignalParam(ChannelParamType.Channel_StartPos);
            ChangeChannelInfo();
            // RefreshChannelCanUI runs on success as well as on every rejection, so the CAN view
            // is redrawn either way.
            RefreshChannelCanUI();
        }
        /// <summary>
        /// 长度输入框keyDown的响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbLength_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // As with the start position, Return forwards to the LostFocus handler so both commit
            // paths run the same validation.
            if (e.Key != System.Windows.Input.Key.Return)
                return;
            tbLength_LostFocus(sender, e);
        }
        /// <summary>
        /// 长度输入框失去焦点的响应函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbLength_LostFocus(object sender, RoutedEventArgs e)
        {
            string strText = tbLength.Text;
            int digit = 0;
            WPFChannel curEditChannel = this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex];
            bool ret = false;

            // A string equal to the stored DataLength counts as no change. "8" against 8 returns,
            // while "08" goes through validation.
            if (strText == curEditChannel.DataLength.ToString()) return;

            //数值范围0-63
            if (string.IsNullOrEmpty(strText) || !int.TryParse(strText, out digit) || digit < 0 || digit > 63)
            {
                //显示原来的字符串
                tbLength.Text = curEditChannel.DataLength.ToString();
                // Length follows the same 0–63 rule as start position, so 0 is accepted here and
                // then left to CalWpfChannelPosion to judge.
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21705));
                RefreshChannelCanUI();
                return;
            }

            // The candidate length is checked against the unchanged StartIndex, mirroring the
            // start-position handler with the roles swapped.
            ret = CalWpfChannelPosion(curEditChannel, curEditChannel.StartIndex, digit, chnDataFormat.Null);
            if (ret == false)
            {
                //显示原来的字符串
                tbLength.Text = curEditChannel.DataLength.ToString();
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21722));
                RefreshChannelCanUI();
                return;
            }

            //判断是否与原通道冲突
            if (this.m_WPFMessage.LstChannel.Count != 0)
            {
                // This is the same overlap scan as for start position: a single shared position
                // with any other channel leaves ret false.
                foreach (WPFChannel tmpChannel in this.m_WPFMessage.LstChannel)
                {
                    if (curEditChannel == tmpChannel)
                        continue;

                    foreach (int tmpPosion in curEditChannel.AllPosion)
                    {
                        if (tmpChannel.AllPosion.Contains(tmpPosion))
                        {
                            ret = false;
                            break;
                        }
                    }
                }
            }

            if (ret == false)
            {
                tbLength.Text = curEditChannel.DataLength.ToString();
                // A length conflict shows message 21706, where a start-position conflict shows
                // 21704.
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21706));
                RefreshChannelCanUI();
                return;
            }

            // DataLength is committed only after every check, followed by the change notification
            // and UI refresh, in the same order as for start position.
            this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].DataLength = digit;

            this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_Length);
            ChangeChannelInfo();
            RefreshChannelCanUI();
        }
        /// <summary>
        /// 比例因子修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbCoefficient_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return commits the factor through the LostFocus handler.
            if (e.Key != System.Windows.Input.Key.Return)
                return;
            tbCoefficient_LostFocus(sender, e);
        }
        /// <summary>
        /// 比例因子修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbCoefficient_LostFocus(object sender, RoutedEventArgs e)
        {
            // Unlike the integer fields, these float handlers do not write the stored value back
            // into the text box on bad input. The invalid text stays visible after the message.
            string strText = tbCoefficient.Text;
            float digit = 0.0f;
            if (string.IsNullOrEmpty(strText))
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21708));   //文本号同213的CAN编辑窗口：请输入一个浮点数
                return;
            }
            // float.TryParse uses the current culture's number format. For example, "1.50" parses
            // to 1.5, and if Coefficient is already 1.5 nothing is modified.
            if (float.TryParse(strText, out digit))
            {
                // Exact float equality is used to detect a no-op edit.
                if (this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].Coefficient == (float)(digit))
                {
                    return;
                }
                else
                {
                    this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].Coefficient = (float)(digit);
                    this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_Factor);
                    ChangeChannelInfo(); 
                    // Besides the channel model, the parallel ShowChannels entry at the same index
                    // also receives the new factor, so both lists must be indexed alike.
                    ShowChannels[dgChnlst.SelectedIndex].Coefficient = (float)(digit);
                }
            }
            else
            {
                // Text that is not empty but does not parse gets the same message 21708 as empty
                // text.
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21708));
            }
        }

        /// <summary>
        /// 物理零点修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbOffset_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return commits the offset through the LostFocus handler.
            if (e.Key != System.Windows.Input.Key.Return)
                return;
            tbOffset_LostFocus(sender, e);
        }
        /// <summary>
        /// 物理零点修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbOffset_LostFocus(object sender, RoutedEventArgs e)
        {
            // Offset follows the same flow as the factor: reject empty text, parse as float, skip
            // an equal value, otherwise store, notify, and mirror into ShowChannels.
            string strText = tbOffset.Text;
            float digit = 0.0f;
            if (string.IsNullOrEmpty(strText))
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21708));
                return;
            }
            if (float.TryParse(strText, out digit))
            {
                if (this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].Offset == (float)(digit))
                {
                    return;
                }
                else
                {
                    this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].Offset = (float)(digit);
                    this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_Offset);
                    ChangeChannelInfo();
                    // Like the factor, the offset is copied into ShowChannels after
                    // ChangeChannelInfo.
                    ShowChannels[dgChnlst.SelectedIndex].Offset = (float)(digit);
                }
            }
            else
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21708));
            }
        }

        /// <summary>
        /// 物理最小值输入框输入值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbMinValue_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return commits the minimum through the LostFocus handler.
            if (e.Key != System.Windows.Input.Key.Return)
                return;
            tbMinValue_LostFocus(sender, e);
        }
        /// <summary>
        /// 物理最小值输入框值修改后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbMinValue_LostFocus(object sender, RoutedEventArgs e)
        {
            // MinScale follows the same parse and compare flow, but unlike the factor and offset
            // it updates only the LstChannel entry, not ShowChannels.
            string strText = tbMinValue.Text;
            float digit = 0.0f;
            if (string.IsNullOrEmpty(strText))
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21708));
                return;
            }
            if (float.TryParse(strText, out digit))
            {
                if (this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].MinScale == (float)(digit))
                {
                    return;
                }
                else
                {
                    this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].MinScale = (float)(digit);
                    // Channel_Minimum tells ModifyCANSignalParam which parameter changed. No
                    // ordering check against MaxScale is made here.
                    this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_Minimum);
                    ChangeChannelInfo();
                }
            }
            else
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21708));
            }
        }

        /// <summary>
        /// 物理最大值输入框keyDown执行函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbMaxValue_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return commits the maximum through the LostFocus handler.
            if (e.Key != System.Windows.Input.Key.Return)
                return;
            tbMaxValue_LostFocus(sender, e);
        }
        /// <summary>
        /// 物理最大值输入框lostFocus执行函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbMaxValue_LostFocus(object sender, RoutedEventArgs e)
        {
            // MaxScale mirrors the minimum handler: it compares against the stored value and, on
            // change, stores, notifies and calls ChangeChannelInfo without touching ShowChannels.
            string strText = tbMaxValue.Text;
            float digit = 0.0f;
            if (string.IsNullOrEmpty(strText))
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21708));
                return;
            }
            if (float.TryParse(strText, out digit))
            {
                if (this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].MaxScale == (float)(digit))
                {
                    return;
                }
                else
                {
                    this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].MaxScale = (float)(digit);
                    this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_Maximum);
                    ChangeChannelInfo();
                }
            }
            else
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21708));
            }
        }

        /// <summary>
        /// 是否为自动计算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbAuto_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool. .Value reads its current value.
            this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].IsAuto = cbAuto.IsChecked.Value;

            // While automatic calculation is on, the minimum and maximum boxes are disabled, and
            // they are re-enabled when it is off. This method stores IsAuto but does not call
            // ModifyCANSignalParam or ChangeChannelInfo.
            tbMinValue.IsEnabled = !cbAuto.IsChecked.Value;
            tbMaxValue.IsEnabled = !cbAuto.IsChecked.Value;
        }

        /// <summary>
        /// 状态改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbValueType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int chgIndex = cbValueType.SelectedIndex;
            // -1 means the combo box has no selection, so nothing is written.
            if (chgIndex == -1) return;

            //设置输入输出
            if (this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ValueType == cbValueType.SelectedIndex)
            {
                return;
            }

            // ValueType is stored as the plain combo box index, so item order in cbValueType
            // defines the stored values.
            this.m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ValueType = chgIndex;

            this.m_WPFMessage.LstChannel[this.dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_ValueType);
            ChangeChannelInfo();
            // After the change is recorded, SetOutputVisible updates the controls that depend on
            // the value type.
            SetOutputVisible();
        }

        /// <summary>
        /// 输出框KeyDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbOutputValue_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return forwards to tbOutputValue_LostFocus, matching the other input boxes.
            if (e.Key != System.Windows.Input.Key.Return)
                return;
            tbOutputValue_LostFocus(sender, e);
        }
        #endregion
    }
}
