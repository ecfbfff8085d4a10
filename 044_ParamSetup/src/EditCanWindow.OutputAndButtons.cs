/*
 * Edits the output value of the CAN channel selected in dgChnlst and handles the dialog's OK and
 * Cancel buttons. SetOutputVisible shows either a numeric text box or a time-signal combo box,
 * depending on cbValueType. The handlers of those two editors write the new value into the
 * channel, flag the changed parameter with ModifyCANSignalParam and then send the hardware setup
 * again through ChangeChannelInfo. Because each accepted edit takes effect at once, Cancel
 * restores backupCANChnParam and reapplies it, while OK only detaches handlers and closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Algorithm;
using Channel;

namespace ParamSetup
{
    /// <summary>
    /// Interaction logic for EditCanWindow.xaml
    /// </summary>
    public partial class EditCanWindow
    {
        /// <summary>
        /// 输出值编辑事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbOutputValue_LostFocus(Object sender, RoutedEventArgs e)
        {
            var strOutputValue = tbOutputValue.Text;
            int numBits;
            ulong valueMaximum, valueMinimum;
            String strTemp;
            long signedValueMaximum, signedValueMinimum;
            String outputHint;
            // Nothing happens without a selected row, and SelectedIndex is used directly as an
            // index into LstChannel, so the grid rows and that list must stay in the same order.
            if (dgChnlst.SelectedItem != null)
            {
                // 获取当前通道
                var channel = m_WPFMessage.LstChannel[dgChnlst.SelectedIndex];

                // 无符号数的情况
                if (channel.DataType == chnDataType.Unsigned)
                {
                    numBits = channel.DataLength;

                    // 超出长度限制
                    if (numBits == MAX_CHANNEL_COUNT)
                    {
                        // When the data length equals MAX_CHANNEL_COUNT, the upper bound is taken
                        // straight from UInt64.MaxValue instead of from the power-of-two formula.
                        valueMaximum = UInt64.MaxValue;
                    }
                    else
                    {
                        // Example: an 8-bit channel gives 2^8 - 1 = 255, so the accepted range is
                        // 0 to 255.
                        valueMaximum = (UInt64) (Math.Pow(2, numBits) - 1);
                    }

                    valueMinimum = 0;
                    // 成功从tb中读出无符号整数
                    if (!String.IsNullOrEmpty(strOutputValue) && UInt64.TryParse(strOutputValue, out var outputValue))
                    {
                        // An unchanged value is skipped, so a plain focus loss causes no parameter
                        // flag and no hardware reconfiguration.
                        if ((channel.OutputValue) != (long)outputValue)
                        {
                            if (outputValue >= valueMinimum && outputValue <= valueMaximum)
                            {
                                // The value is stored first, then the OutputValue parameter is
                                // flagged, then the hardware configuration is sent again.
                                channel.OutputValue = (long)outputValue;
                                channel.ModifyCANSignalParam(ChannelParamType.Channel_OutputValue);
                                ChangeChannelInfo();
                            }
                            else
                            {
                                // Text 21718 is used as a format string filled with the permitted
                                // minimum and maximum, and the return leaves the channel
                                // untouched.
                                strTemp = ObdeVio.MultiLanguage.GetText(21718);
                                outputHint = String.Format(strTemp, valueMinimum, valueMaximum);
                                Tools.DefaultTools.FromStrToMsgbox(outputHint);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Empty or non-numeric text, including a leading minus sign, fails
                        // UInt64.TryParse and only shows text 21719.
                        MessageBox.Show(ObdeVio.MultiLanguage.GetText(21719));
                        return;
                    }
                }
                // 有符号数的情况
                else if (channel.DataType == chnDataType.Signed)
                {
                    numBits = channel.DataLength;
                    // Example: 8 bits gives a maximum of 2^7 - 1 = 127 and a minimum of 1 - 2^7 =
                    // -127.
                    signedValueMaximum = (long)(Math.Pow(2, numBits-1)) - 1;
                    signedValueMinimum = (long)(1 - Math.Pow(2, numBits-1));
                    // 成功从tb中读出有符号整数
                    if (!String.IsNullOrEmpty(strOutputValue) && Int64.TryParse(strOutputValue, out var outputValue))
                    {
                        // Unlike the unsigned branch, there is no check for an unchanged value, so
                        // any in-range entry triggers a parameter flag and a reconfiguration.
                        if (outputValue >= signedValueMinimum && outputValue <= signedValueMaximum)
                        {
                            channel.OutputValue = outputValue;
                            channel.ModifyCANSignalParam(ChannelParamType.Channel_OutputValue);
                            ChangeChannelInfo();
                        }
                        else
                        {
                            strTemp = ObdeVio.MultiLanguage.GetText(21718);
                            outputHint =
                                String.Format(strTemp, signedValueMinimum, signedValueMaximum);
                            Tools.DefaultTools.FromStrToMsgbox(outputHint);
                            return;
                        }
                    }
                    else
                    {
                        Tools.DefaultTools.FromStrToMsgbox(ObdeVio.MultiLanguage.GetText(21719));
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// 输出通道选择改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbOutputChn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index;
            Signal tempSignal;
            index = cbOutputChn.SelectedIndex;
            // SelectedIndex is -1 when the combo box has no selection, and nothing is written
            // then.
            if (index == -1)
            {
                return;
            }

            tempSignal = new Signal();
            // 输出值通道有效，将输出通道序号写入通道
            tempSignal = m_SelectedChannel.AllTimeSignal[index];

            if (m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].TimeSignal
                != tempSignal)
            {
                // 输出通道序号更改即修改通道configKey值
                m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].TimeSignal = tempSignal;
                // Both the signal type and its serial number are flagged for the newly assigned
                // TimeSignal before the configuration is sent again.
                m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_TimeSignalType);
                m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_TimeSignalSerialNumber);
                ChangeChannelInfo();
            }
        }

        /// <summary>
        /// 设置输出值文本框是否可见
        /// </summary>
        private void SetOutputVisible()
        {
            // 设置输出值类型文字不可见
            tbValueType.Visibility = Visibility.Collapsed;
            // 设置输出值类型下拉框不可见
            cbValueType.Visibility = Visibility.Collapsed;
            // 设置输出值冒号左侧文字不可见
            tbValueName.Visibility = Visibility.Collapsed;
            // 设置输出值文本框不可见
            tbOutputValue.Visibility = Visibility.Collapsed;
            // 设置输出值下拉框不可见
            cbOutputChn.Visibility = Visibility.Collapsed;

            // All five controls are collapsed first, so nothing stays visible when no row is
            // selected; the branches below reveal only what fits the chosen value type.
            if (dgChnlst.SelectedItem != null)
            {
                // 获取当前通道
                var channel = m_WPFMessage.LstChannel[dgChnlst.SelectedIndex];
                tbValueType.Visibility = Visibility.Visible;
                cbValueType.Visibility = Visibility.Visible;
                // 将冒号左侧文字设为可见
                tbValueName.Visibility = Visibility.Visible;

                // Index 0 edits a fixed number and index 1 picks a time signal; any other index
                // leaves only the type label, the type selector and the name label visible.
                if (cbValueType.SelectedIndex == 0)
                {
                    // 冒号左侧文字设文本为"输出值：" 
                    tbValueName.Text = ObdeVio.MultiLanguage.GetText(21716);
                    // 将冒号右侧的文本框设为可见
                    tbOutputValue.Visibility = Visibility.Visible;
                    // The text box is refilled from the channel, so it always shows the stored
                    // value rather than leftover input.
                    tbOutputValue.Text = channel.OutputValue.ToString();
                    cbOutputChn.Visibility = Visibility.Collapsed;
                }
                else if (cbValueType.SelectedIndex == 1)
                {
                    tbValueName.Text = ObdeVio.MultiLanguage.GetText(21717);
                    tbOutputValue.Visibility = Visibility.Collapsed;
                    // 将通道选择的下拉框设为可见
                    cbOutputChn.Visibility = Visibility.Visible;
                    // 设置输出通道的值
                    for (int i = 0; i < channel.AllTimeSignal.Count; i++)
                    {
                        // This selects the position of the channel's current TimeSignal. With no
                        // match the combo box keeps its previous selection, and with several
                        // matches the last one wins.
                        if (channel.TimeSignal == channel.AllTimeSignal[i])
                        {
                            cbOutputChn.SelectedIndex = i;
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// 修改通道参数
        /// </summary>
        private void ChangeChannelInfo()
        {
            // 设置CAN硬件主控参数
            ChangeChannel.ChangeChannelInfo(m_MainController, m_HardWareCtrl, m_HardChannel);
        }

        /// <summary>
        /// This event is raised only through OnPropertyChanged, for bindings that observe this
        /// window.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // When there are no subscribers the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// When loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UniformGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // The grid is stored because it exists only after loading, and SetColumns returns
            // early until this field is set.
            m_UniformGrid = sender as UniformGrid;
            SetColumns();
        }

        /// <summary>
        /// 获取属性面板列数
        /// </summary>
        /// <returns></returns>
        private int GetColumnCount()
        {
            // The column count is one more than the highest child index; for example, a maximum
            // index of 8 gives 9 columns.
            return XMLDevCANFields.Instance.GetMaxChildIndex() + 1;
        }

        /// <summary>
        /// 设置属性面板列面板
        /// </summary>
        private void SetColumns()
        {
            // 初始化时不设置
            if (m_UniformGrid == null)
            {
                return;
            }

            // 设置属性面板列数
            m_UniformGrid.Columns = 9;
        }

        #region 按钮事件

        /// <summary>
        /// 取消功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // This clears the pending-change flag and puts back the parameters saved before
            // editing. ChangeChannelInfo must run after the restore so the controller receives the
            // old values again.
            m_MainController.GetParamOperator().SetChannelParamChange(false);
            m_HardChannel.m_MeasureInfo = backupCANChnParam;
            // 主控重新配置
            ChangeChannelInfo();
            // Handlers are detached before closing so that later control changes no longer write
            // into the channel.
            RemoveEvents();
            ChnRemoveEvent();
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// 确认功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            // Edits were applied as they were made, so confirming needs no further write, only
            // detaching handlers and closing with a true result.
            RemoveEvents();
            ChnRemoveEvent();
            DialogResult = true;
            Close();
        }
        #endregion

        /// <summary>
        /// 设置列表控件的数据源
        /// </summary>
        /// <param name="control"></param>
        /// <param name="source"></param>
        internal static void SetItemsSource(object control, object source)
        {
            ((ItemsControl)control).ItemsSource = (System.Collections.IEnumerable)source;
        }

    }
}
