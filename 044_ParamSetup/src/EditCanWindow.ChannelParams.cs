/*
 * Handles edits made to the selected CAN channel's parameters in the editing window: name, unit,
 * waveform colour and data format. Every handler reads the channel at dgChnlst.SelectedIndex from
 * m_WPFMessage.LstChannel, so a row must be selected. Each accepted change follows the same order:
 * write the channel field, call ModifyCANSignalParam with the matching parameter type, call
 * ChangeChannelInfo, then update the ShowChannels entry at the same index. Enter-key handlers
 * forward to the lost-focus handlers, so both ways of committing share one validation path.
 * ChnAddEvent must be paired with ChnRemoveEvent when the window closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;

using FenbeVel;
using ParamSetup;
using ObdeVio;
using Channel;
using Microsoft.Win32;
namespace ParamSetup
{
    /// <summary>
    /// CAN协议 编辑窗口类
    /// </summary>
    public partial class EditCanWindow : Window
    {
        #region 内部函数定义
        /// <summary>
        /// 为CAN窗体相关控件添加事件函数
        /// </summary>
        private void ChnAddEvent()
        {
            // Text fields get both KeyDown and LostFocus, so pressing Enter commits a value
            // without the user having to leave the field.
            tbChannelName.KeyDown += new KeyEventHandler(tbchannelName_KeyDown);//通道名称按下
            tbChannelName.LostFocus += new RoutedEventHandler(tbchannelName_LostFocus);//通道名称失去焦点
            cbChannelUnit.KeyDown += new KeyEventHandler(cbChannelUnit_KeyDown);//通道单位按下
            cbChannelUnit.PreviewKeyDown += new KeyEventHandler(WpfExtFun.cmbUnit_PreviewKeyDown);//点击下拉框方向键
            cbChannelUnit.LostFocus += new RoutedEventHandler(cbchannelUnit_LostFocus);//通道单位失去焦点
            cbChannelUnit.SelectionChanged += new SelectionChangedEventHandler(cbchannelUnit_SelectionChanged);//通道单位值改变
            ColorBlock.MouseLeftButtonDown += new MouseButtonEventHandler(ColorBlock_MouseLeftButtonDown);//设置颜色



            cbDataFormat.SelectionChanged += new SelectionChangedEventHandler(cbDataFormat_SelectionChanged);//数据格式值改变
            cbDataType.SelectionChanged += new SelectionChangedEventHandler(cbDataType_SelectionChanged);//数据类型值改变
            tbStartPosion.KeyDown += new KeyEventHandler(tbStartPosion_KeyDown);//起始位置按下
            tbStartPosion.LostFocus += new RoutedEventHandler(tbStartPosion_LostFocus);//起始位置失去焦点
            tbLength.KeyDown += new KeyEventHandler(tbLength_KeyDown);//长度按下
            tbLength.LostFocus += new RoutedEventHandler(tbLength_LostFocus);//长度失去焦点
            tbCoefficient.KeyDown += new KeyEventHandler(tbCoefficient_KeyDown);//系数按下
            tbCoefficient.LostFocus += new RoutedEventHandler(tbCoefficient_LostFocus);//系数失去焦点
            tbOffset.KeyDown += new KeyEventHandler(tbOffset_KeyDown);//偏移量按下
            tbOffset.LostFocus += new RoutedEventHandler(tbOffset_LostFocus);//偏移量失去焦点


            tbMaxValue.KeyDown += new KeyEventHandler(tbMaxValue_KeyDown);//系数列表最大值
            tbMaxValue.LostFocus += new RoutedEventHandler(tbMaxValue_LostFocus);
            tbMinValue.KeyDown += new KeyEventHandler(tbMinValue_KeyDown);//系数列表最小值
            tbMinValue.LostFocus += new RoutedEventHandler(tbMinValue_LostFocus);
            cbValueType.SelectionChanged += new SelectionChangedEventHandler(cbValueType_SelectionChanged);//系数列表系数类型
            tbOutputValue.LostFocus += new RoutedEventHandler(tbOutputValue_LostFocus);//系数列表输出值失去焦点
            tbOutputValue.KeyDown += new KeyEventHandler(tbOutputValue_KeyDown);//系数列表输出值按下
            cbOutputChn.SelectionChanged += new SelectionChangedEventHandler(cbOutputChn_SelectionChanged);//系数列表输出通道
            // The same handler serves Checked and Unchecked, so one method reacts to both states
            // of the box.
            cbAuto.Checked += new RoutedEventHandler(cbAuto_Checked);//自动系数计算勾选
            cbAuto.Unchecked += new RoutedEventHandler(cbAuto_Checked);
        }
        /// <summary>
        /// 移除CAN窗体相关控件事件函数，加载事件后需要在关闭窗体时移除相关事件函数
        /// </summary>
        private void ChnRemoveEvent()
        {
            // Every subscription made in ChnAddEvent is undone here. Removing by method group
            // works because delegates compare equal by target and method.
            tbChannelName.KeyDown -= tbchannelName_KeyDown;
            tbChannelName.LostFocus -= tbchannelName_LostFocus;
            cbChannelUnit.KeyDown -= cbChannelUnit_KeyDown;
            cbChannelUnit.PreviewKeyDown -= WpfExtFun.cmbUnit_PreviewKeyDown;
            cbChannelUnit.LostFocus -= cbchannelUnit_LostFocus;
            cbChannelUnit.SelectionChanged -= cbchannelUnit_SelectionChanged;
            ColorBlock.MouseLeftButtonDown -= ColorBlock_MouseLeftButtonDown;


            cbDataFormat.SelectionChanged -= cbDataFormat_SelectionChanged;
            cbDataType.SelectionChanged -= cbDataType_SelectionChanged;
            tbStartPosion.KeyDown -= tbStartPosion_KeyDown;
            tbStartPosion.LostFocus -= tbStartPosion_LostFocus;
            tbLength.KeyDown -= tbLength_KeyDown;
            tbLength.LostFocus -= tbLength_LostFocus;
            tbCoefficient.KeyDown -= tbCoefficient_KeyDown;
            tbCoefficient.LostFocus -= tbCoefficient_LostFocus;
            tbOffset.KeyDown -= tbOffset_KeyDown;
            tbOffset.LostFocus -= tbOffset_LostFocus;

            tbMaxValue.LostFocus -= tbMaxValue_LostFocus;
            tbMaxValue.KeyDown -= tbMaxValue_KeyDown;
            tbMinValue.KeyDown -= tbMinValue_KeyDown;
            tbMinValue.LostFocus -= tbMinValue_LostFocus;
            cbValueType.SelectionChanged -= cbValueType_SelectionChanged;
            tbOutputValue.LostFocus -= tbOutputValue_LostFocus;
            tbOutputValue.KeyDown -= tbOutputValue_KeyDown;
            cbOutputChn.SelectionChanged -= cbOutputChn_SelectionChanged;
            cbAuto.Checked -= cbAuto_Checked;
            cbAuto.Unchecked -= cbAuto_Checked;
        }

        /// <summary>
        /// 通道名称按下事件
        /// </summary>
        private void tbchannelName_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return commits; any other key falls through to normal text editing.
            if (e.Key != Key.Return)
            {
                return;
            }
            // Reuses the lost-focus logic so Enter and leaving the box validate and save the same
            // way.
            tbchannelName_LostFocus(sender, e);

        }

        /// <summary>
        /// 通道名称失去焦点事件
        /// </summary>
        private void tbchannelName_LostFocus(object sender, RoutedEventArgs e)
        {           
            // Surrounding spaces are ignored, for example "  Speed " is compared and stored as
            // "Speed".
            string strText = tbChannelName.Text.Trim();
            WPFChannel channela = m_WPFMessage.LstChannel[dgChnlst.SelectedIndex];
            // An unchanged name exits early, so no signal update or refresh is triggered.
            if (channela.ChnName == strText)
            {
                return;
            }
            // An empty name is rejected and the box is restored to the stored name.
            if (strText.Length == 0)
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(18529));
                tbChannelName.Text = channela.ChnName;
                return;
            }
            bool isExist = false;
            // Names must be unique across the list. The channel's own entry is skipped by ID, and
            // the comparison is exact and case-sensitive: "Speed" clashes with an existing
            // "Speed", but "speed" does not.
            foreach (WPFChannel channelb in m_WPFMessage.LstChannel)
            {
                if (channelb.ID == channela.ID)
                {
                    continue;
                }

                if (channelb.ChnName == strText)
                {
                    isExist = true;
                    break;
                }
            }
            if (isExist)
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21710));
                tbChannelName.Text = channela.ChnName;
                return;
            }
            // The model is written before ChangeChannelInfo and before the ShowChannels display
            // entry is updated.
            m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ChnName = strText;
            m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_Name);
            ChangeChannelInfo();
            ShowChannels[dgChnlst.SelectedIndex].Name = strText;
        }

        /// <summary>
        /// 通道单位按下事件
        /// </summary>
        private void cbChannelUnit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            cbchannelUnit_LostFocus(sender, e);
        }

        /// <summary>
        /// 通道单位失去焦点
        /// </summary>
        private void cbchannelUnit_LostFocus(object sender, RoutedEventArgs e)
        {
            // Text is used instead of SelectedItem so that typed units outside the list are
            // accepted. Unlike the name, the value is not trimmed.
            if (m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ChnUnit == cbChannelUnit.Text)
            {
                return;
            }
            m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ChnUnit = cbChannelUnit.Text;
            m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_Unit);
            ChangeChannelInfo();
            ShowChannels[dgChnlst.SelectedIndex].Unit = cbChannelUnit.Text;
        }

        /// <summary>
        /// 通道单位改变事件
        /// </summary>
        private void cbchannelUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the text matches no list item; that case is left to the
            // lost-focus path.
            int index = cbChannelUnit.SelectedIndex;
            if (index == -1)
            {
                return;
            }

            // Only a different unit is written, so selecting the current unit again causes no
            // update.
            if (m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ChnUnit != cbChannelUnit.SelectedItem.ToString())
            {
                m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ChnUnit = cbChannelUnit.SelectedItem.ToString();
                m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_Unit);
                ChangeChannelInfo();
                ShowChannels[dgChnlst.SelectedIndex].Unit = m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ChnUnit;
            }

        }

        /// <summary>
        /// 设置波形颜色
        /// </summary>
        private void ColorBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            WPFChannel channel = m_WPFMessage.LstChannel[dgChnlst.SelectedIndex];
            // The old brush is kept so it can be put back if the colour call yields nothing.
            Brush oldBrush = ColorBlock.Background;
            int SelectTextColorNum = 0;
            ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(ref SelectTextColorNum, ColorBlock.Background);
            // A null result while a brush existed is treated as no choice: the old brush is
            // restored and nothing is saved.
            if (ColorBlock.Background == null && oldBrush != null)
            {
                ColorBlock.Background = oldBrush;
                return;
            }
            // The chosen brush goes to the channel, the signal, the display entry and finally the
            // CAN UI refresh.
            channel.ForeBrush = ColorBlock.Background;
            channel.ModifyCANSignalParam(ChannelParamType.Channel_Color);
            ChangeChannelInfo();
            ShowChannels[dgChnlst.SelectedIndex].Brush = ColorBlock.Background;
            RefreshChannelCanUI();
        }

        /// <summary>
        /// 数据格式改变事件
        /// </summary>
        private void cbDataFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           // The combo index is cast straight to chnDataFormat, so the items must stay in the
           // enum's order.
           int index = cbDataFormat.SelectedIndex;
            bool canChange = false;
            if (index == -1)
            {
                return;
            }
            WPFChannel channel = m_WPFMessage.LstChannel[dgChnlst.SelectedIndex];
            // Picking the format the channel already has does nothing. This check also stops the
            // handler from running again when the combo is reset in the rejection branch.
            if ((int)channel.Dataformat == index)
            {
                return;
            }
            // Position layout is checked for the proposed format while keeping the current start
            // index and length. A false result rejects the change before any overlap test.
            canChange = CalWpfChannelPosion(channel, channel.StartIndex, channel.DataLength, (chnDataFormat)cbDataFormat.SelectedIndex);
            if (canChange)
            {
                // The channel's AllPosion is then compared with every other channel's. Any shared
                // position rejects the format. For example, {8..15} against another channel's
                // {12..19} shares 12.
                foreach (WPFChannel chn in m_WPFMessage.LstChannel)
                {
                    if (channel == chn)
                    {
                        continue;
                    }
                    foreach (int posao in channel.AllPosion)
                    {
                        if (chn.AllPosion.Contains(posao))
                        {                      
                            canChange = false;
                            // The break leaves only the inner loop. The outer loop keeps going,
                            // but canChange stays false, so the result is unchanged.
                            break;
                        }
                    }
                }
            }

            if (canChange)
            {
               
                // The format is stored only after both the layout check and the overlap check
                // pass.
                m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].Dataformat = (chnDataFormat)cbDataFormat.SelectedIndex;
                m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].ModifyCANSignalParam(ChannelParamType.Channel_DataFormat);
                ChangeChannelInfo();
                RefreshChannelCanUI();
                return;
            }
            else
            {
                // On rejection the combo is set back to the stored format. The SelectionChanged
                // this raises returns early because the index now equals the channel's format.
                cbDataFormat.SelectedIndex = (int)(m_WPFMessage.LstChannel[dgChnlst.SelectedIndex].Dataformat);
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21704));
                // RefreshChannelCanUI runs on both outcomes, after the message box has been
                // dismissed.
                RefreshChannelCanUI();
                return;
            }
        }
        #endregion
    }
}
