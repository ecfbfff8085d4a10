/*
 * Edits a CAN message's own settings (name, ID, type, data length and output cycle) and works out
 * which bits of the 64-bit frame a channel occupies. Each text box commits when it loses focus,
 * and Return routes to that same lost-focus handler. Every commit handler returns early when the
 * input matches the stored value, validates it, writes it into m_WPFMessage, then calls
 * OnMessageParamChanged followed by ChangeChannelInfo. CalWpfChannelPosion fills each channel's
 * AllPosion list, and GetLastIndexInChannelCan reads those lists back to find the first free bit.
 */
using Channel;
using ObdeVio;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;



namespace ParamSetup
{
    /// <summary>
    /// EditCanWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditCanWindow : Window
    {
        /// <summary>
        /// Rebuilds channel.AllPosion from a start bit, a length and a format; -1 or Null arguments
        /// fall back to the channel's own StartIndex, DataLength and Dataformat. Returns false as
        /// soon as any computed bit falls outside 0..63, and true otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CalWpfChannelPosion(WPFChannel channel, int StartIdx = -1, int Length = -1, chnDataFormat Format = chnDataFormat.Null)
        {
            bool Flag = true;

            //取出位置信息
            int st = (StartIdx == -1) ? channel.StartIndex : StartIdx;
            int len = (Length == -1) ? channel.DataLength : Length;
            chnDataFormat format = (Format == chnDataFormat.Null) ? channel.Dataformat : Format;

            channel.AllPosion.Clear();

            // Intel layout takes consecutive bits, e.g. start 4, length 6 gives 4,5,6,7,8,9.
            if (format == chnDataFormat.Intel)
            {
                //循环取出每一位
                for (int bitIdx = st; bitIdx < st + len; bitIdx++)
                {
                    //判断是否定位正常，bit超出范围
                    if (bitIdx > 63)
                    {
                        return false;
                    }
                    if (bitIdx < 0)
                    {
                        return false;
                    }
                    channel.AllPosion.Add(bitIdx);
                }
            }
            else
            {
                // btIdx counts the byte boundaries crossed so far; each crossing moves the
                // following bits 16 positions back, into the previous byte.
                int btIdx = 0;
                //循环取出每一位
                for (int btTempLen = st; btTempLen < st + len; btTempLen++)
                {
                    // Example: start 12, length 8 gives 12,13,14,15; then (15+1)%8==0 makes btIdx
                    // 1, so 16..19 map to 0,1,2,3. Start 7, length 2 gives 7, then 8-16=-8, which
                    // fails.
                    int pos = btTempLen - btIdx * 16;
                    //判断是否定位正常，bit超出范围
                    if (pos > 63)
                    {
                        return false;
                    }
                    if (pos < 0)
                    {
                        return false;
                    }
                    channel.AllPosion.Add(pos);
                    if ((btTempLen + 1) % 8 == 0)
                    {
                        btIdx++;
                    }
                }
            }

            //通道定位正常
            return Flag;
        }

        /// <summary>
        /// Returns one past the highest bit used by any channel, e.g. channels on bits 0..7 and
        /// 12..15 give 16. With no channels it returns 0, but with channels whose AllPosion lists
        /// are all empty it returns 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetLastIndexInChannelCan()
        {
            if (m_WPFMessage.LstChannel.Count == 0)
            {
                return 0;
            }

            int lastPosition = 0;
            foreach (WPFChannel current in m_WPFMessage.LstChannel)
            {
                foreach (int position in current.AllPosion)
                {
                    lastPosition = ((lastPosition < position) ? position : lastPosition);
                }
            }
            return lastPosition + 1;
        }

        /// <summary>
        /// Attaches the commit handlers for the message fields plus the add, remove and
        /// channel-grid selection handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEvents()
        {
            this.tbMessageName.LostFocus += new RoutedEventHandler(this.tbName_LostFocus);
            this.tbMessageName.KeyDown += new KeyEventHandler(this.tbName_KeyDown);
            this.tbMessageID.LostFocus += new RoutedEventHandler(this.tbID_LostFocus);
            this.tbMessageID.KeyDown += new KeyEventHandler(this.tbID_KeyDown);
            this.cbMessageType.SelectionChanged += new SelectionChangedEventHandler(this.cbType_SelectionChanged);
            this.tbMessageLength.LostFocus += new RoutedEventHandler(this.tbMessageLength_LostFocus);
            this.tbMessageLength.KeyDown += new KeyEventHandler(this.tbMessageLength_KeyDown);
            this.tbMessageOutPutCyc.LostFocus += new RoutedEventHandler(this.tbMessageOutPutCyc_LostFocus);
            this.tbMessageOutPutCyc.KeyDown += new KeyEventHandler(this.tbMessageOutPutCyc_KeyDown);
            this.btAdd.Click += new RoutedEventHandler(this.btAdd_Click);
            this.btRemove.Click += new RoutedEventHandler(this.btRemove_Click);
            this.dgChnlst.SelectionChanged += new SelectionChangedEventHandler(this.dgChnlst_SelectionChanged);
        }

        /// <summary>
        /// Detaching with a freshly built delegate works because delegate equality compares target
        /// and method, so the instance attached in AddEvents is found and removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveEvents()
        {
            this.tbMessageName.LostFocus -= new RoutedEventHandler(this.tbName_LostFocus);
            this.tbMessageName.KeyDown -= new KeyEventHandler(this.tbName_KeyDown);
            this.tbMessageID.LostFocus -= new RoutedEventHandler(this.tbID_LostFocus);
            this.tbMessageID.KeyDown -= new KeyEventHandler(this.tbID_KeyDown);
            this.cbMessageType.SelectionChanged -= new SelectionChangedEventHandler(this.cbType_SelectionChanged);
            this.tbMessageLength.LostFocus -= new RoutedEventHandler(this.tbMessageLength_LostFocus);
            this.tbMessageLength.KeyDown -= new KeyEventHandler(this.tbMessageLength_KeyDown);
            this.btAdd.Click -= new RoutedEventHandler(this.btAdd_Click);
            this.btRemove.Click -= new RoutedEventHandler(this.btRemove_Click);
            this.dgChnlst.SelectionChanged -= new SelectionChangedEventHandler(this.dgChnlst_SelectionChanged);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tbName_KeyDown(object sender, KeyEventArgs e)
        {
            // Return commits the name exactly as leaving the box does; other keys are ignored.
            if (e.Key != Key.Return)
            {
                return;
            }
            this.tbName_LostFocus(sender, e);
        }

        //message设置名称 Message_Name
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tbName_LostFocus(object sender, RoutedEventArgs e)
        {
            //无修改名称，返回
            if (this.tbMessageName.Text == this.m_WPFMessage.MsgName)
            {
                return;
            }

            // The duplicate search skips the edited message by comparing IDs, which relies on IDs
            // being unique across WPFMessagelst, as the ID handler enforces.
            bool nameExists = false;
            foreach (WPFMessage current in this.WPFMessagelst)
            {
                if (current.MsgName == this.tbMessageName.Text && current.ID != this.m_WPFMessage.ID)
                {
                    nameExists = true;
                    break;
                }
            }

            //输入消息名已存在，恢复名称并返回
            if (nameExists)
            {
                // On a clash the box is reset to the stored name, so the rejected text does not
                // stay visible.
                MessageBox.Show(MultiLanguage.GetText(21710));
                this.tbMessageName.Text = this.m_WPFMessage.MsgName;
                return;
            }

            this.m_WPFMessage.MsgName = this.tbMessageName.Text;      //设置message名称
            //属性参数改变事件 Message_Name
            this.OnMessageParamChanged(this.m_WPFMessage, MessageParamType.Message_Name);
            this.ChangeChannelInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tbID_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            this.tbID_LostFocus(sender, e);
        }

        //message设置ID Message_ID
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tbID_LostFocus(object sender, RoutedEventArgs e)
        {
            string idText = this.tbMessageID.Text;
            // Compares against the decimal form of the stored ID, so the decimal text the box
            // shows counts as unchanged.
            if (idText == this.m_WPFMessage.ID.ToString())
            {
                return;
            }

            int parsedId;
            // The box is filled with the decimal ID in either display mode, so the text is read
            // as decimal. Values above 2147483647 fail here.
            if (string.IsNullOrEmpty(idText) || !int.TryParse(idText, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedId))
            {
                MessageBox.Show(MultiLanguage.GetText(21700));
                return;
            }

            // Reparsing as uint rejects negative inputs, e.g. "-5" parses as int but fails here.
            uint iD;
            if (!uint.TryParse(parsedId.ToString(), out iD))
            {
                MessageBox.Show(MultiLanguage.GetText(21700));
                return;
            }

            bool idExists = false;
            foreach (WPFMessage current in this.WPFMessagelst)
            {
                // An ID already used by another message is refused; the check excludes the current
                // message's own ID.
                if (current.ID == iD && current.ID != this.m_WPFMessage.ID)
                {
                    idExists = true;
                    MessageBox.Show(MultiLanguage.GetText(21699));
                    break;
                }
            }
            if (idExists)
            {
                return;
            }

            this.m_WPFMessage.ID = iD;
            // HexaId is lowercase hex without a prefix, e.g. 255 gives "ff"; in hex mode ShowID
            // becomes "FFh", otherwise "255".
            this.m_WPFMessage.HexaId = Convert.ToString((long)((ulong)iD), 16);
            if (this.m_IsHex)
            {
                this.m_WPFMessage.ShowID = this.m_WPFMessage.HexaId.ToUpper() + "h";
            }
            else
            {
                this.m_WPFMessage.ShowID = this.m_WPFMessage.ID.ToString();
            }
            this.OnMessageParamChanged(this.m_WPFMessage, MessageParamType.Message_ID);
            this.ChangeChannelInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and that case commits nothing.
            int typeIndex = this.cbMessageType.SelectedIndex;
            if (typeIndex == -1)
            {
                return;
            }
            // The index is cast straight to MessageType, so the combo box items must stay in the
            // same order as the enum values.
            if (this.m_WPFMessage.messageType == (MessageType)typeIndex)
            {
                return;
            }
            this.m_WPFMessage.messageType = (MessageType)typeIndex;
            this.OnMessageParamChanged(this.m_WPFMessage, MessageParamType.Message_Type);
            this.ChangeChannelInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tbMessageLength_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            this.tbMessageLength_LostFocus(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tbMessageLength_LostFocus(object sender, RoutedEventArgs e)
        {
            // Length is the frame's byte count; the text is compared with the stored value before
            // parsing.
            string lengthText = this.tbMessageLength.Text;
            int length = this.m_WPFMessage.DataLength;
            if (length.ToString() == lengthText)
            {
                return;
            }

            int newLength;
            // Only 1 to 8 bytes are accepted, e.g. "0", "9" or "abc" show the message and restore
            // the stored length.
            if (string.IsNullOrEmpty(lengthText) || !int.TryParse(lengthText, out newLength) || newLength <= 0 || newLength > 8)
            {
                MessageBox.Show(MultiLanguage.GetText(21701));
                this.tbMessageLength.Text = this.m_WPFMessage.DataLength.ToString();
                return;
            }

            this.m_WPFMessage.DataLength = newLength;
            this.OnMessageParamChanged(this.m_WPFMessage, MessageParamType.Message_DataLength);
            this.ChangeChannelInfo();
            // A new byte count changes the channel layout grid, so its columns are rebuilt and the
            // channel view is redrawn after the change is propagated.
            this.SetColumns();
            this.RefreshChannelCanUI();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tbMessageOutPutCyc_LostFocus(object sender, RoutedEventArgs e)
        {
            string cycText = this.tbMessageOutPutCyc.Text;
            int outPutCyc = this.m_WPFMessage.OutPutCyc;
            if (outPutCyc.ToString() == cycText)
            {
                return;
            }

            int newCyc;
            // The cycle must lie between 10 and 3600 inclusive; unlike the length box, a rejected
            // entry is left in the box.
            if (string.IsNullOrEmpty(cycText) || !int.TryParse(cycText, out newCyc) || newCyc < 10 || newCyc > 3600)
            {
                MessageBox.Show(MultiLanguage.GetText(21702));
                return;
            }

            this.m_WPFMessage.OutPutCyc = newCyc;
            this.OnMessageParamChanged(this.m_WPFMessage, MessageParamType.Message_OutPutCyc);
            this.ChangeChannelInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tbMessageOutPutCyc_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            // Return commits the cycle the same way as leaving the box.
            this.tbMessageOutPutCyc_LostFocus(sender, e);
        }

        /// <summary>
        /// 报文属性参数改变：把界面上改过的这一项写回报文参数
        /// </summary>
        private void OnMessageParamChanged(WPFMessage message, MessageParamType type)
        {
            // Hands the single changed field, identified by type, to the message so it writes that
            // field back into its own CAN parameters.
            message.ModifyCANMessageParam(type);
        }
    }
}
