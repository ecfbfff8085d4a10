/*
 * Wraps one Channel_Key_Value as a bindable row that maps a command to a bit in one direction,
 * DAStoLCS or LCStoDAS. CreateDasLcs reads the command code from m_bStatus and the bit from
 * m_nValue3, then looks up the display text through GetCommand. Id, Command and Bit raise
 * PropertyChanged when set so bound views refresh; CommandId does not. SetBit is the path that
 * also writes the bit back into the wrapped Channel_Key_Value, so m_KeyValue must be set first, as
 * CreateDasLcs does.
 */
using System.ComponentModel;
using Channel;
using ObdeVio;

namespace ParamCommonControl.OutData
{
    internal class WpfDasLcs : INotifyPropertyChanged
    {
        #region 属性

        /// <summary>
        /// id
        /// </summary>
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;

                OnPropertyChanged("Id");
            }
        }
        private int _Id = 0;

        /// <summary>
        /// 指令对应的控制码
        /// </summary>
        public int CommandId { get; set; }

        /// <summary>
        /// 指令
        /// </summary>
        public string Command
        {
            get
            {
                return _Command;
            }
            set
            {
                _Command = value;
                OnPropertyChanged("Command");
            }
        }
        private string _Command = "";

        public long Bit
        {
            get
            {
                return _Bit;
            }
            set
            {
                _Bit = value;
                OnPropertyChanged("Bit");
            }
        }
        private long _Bit = 0;

        #endregion
        /// <summary>
        /// Record that CreateDasLcs reads from and SetBit writes into.
        /// </summary>
        public Channel_Key_Value m_KeyValue = null;
        /// <summary>
        /// Chooses which command table GetCommand uses for this row.
        /// </summary>
        public BitType m_BitType=BitType.DAStoLCS;

        #region 方法
        /// <summary>
        /// 设置具体数据位
        /// </summary>
        public void SetBit(long bit)
        {
            // Accepted bit numbers are 1 to 32; anything else keeps the current Bit, so SetBit(40)
            // with Bit 5 leaves Bit at 5 and still writes 5 into m_nValue3.
            if (bit < 1 || bit > 32)
            {
                bit = this.Bit;
            }
            this.Bit = bit;
            m_KeyValue.m_nValue3 = bit;
        }
        public static WpfDasLcs CreateDasLcs(int id,Channel_Key_Value keyValue,BitType bitType)
        {
            WpfDasLcs item = new WpfDasLcs();
            item.Id = id;
            item.m_KeyValue = keyValue;
            item.m_BitType = bitType;
            // Bit is assigned through the property rather than SetBit, so a stored value outside 1
            // to 32 is shown as it is and nothing is written back.
            int nCmdId = keyValue.m_bStatus;
            long bit=keyValue.m_nValue3;
            item.CommandId = nCmdId;
            item.Command = GetCommand(bitType, nCmdId);
            item.Bit =bit;
            return item;
        }
        /// <summary>
        /// Maps a command code to localized text using the table for the given direction. The two
        /// tables cover different codes (DAStoLCS: 0 to 7 and 10 to 23; LCStoDAS: 0 to 3 and 5 to
        /// 10). A code or direction without a case returns an empty string, so such a row shows a
        /// blank command.
        /// </summary>
        public static string GetCommand(BitType bitType,int commandId)
        {
            
            string strCommand = "";
            switch (bitType)
            {
                case BitType.DAStoLCS:
                    switch (commandId)
                    {
                        case 0:
                            strCommand = MultiLanguage.GetText(25820);
                            break;
                        case 1:
                            strCommand = MultiLanguage.GetText(25821);
                            break;
                        case 2:
                            strCommand = MultiLanguage.GetText(25822);
                            break;
                        case 3:
                            strCommand = MultiLanguage.GetText(25823);
                            break;
                        case 4:
                            strCommand = MultiLanguage.GetText(25824);
                            break;
                        case 5:
                            strCommand = MultiLanguage.GetText(25825);
                            break;
                        case 6:
                            strCommand = MultiLanguage.GetText(25826);
                            break;
                        case 7:
                            strCommand = MultiLanguage.GetText(25827);
                            break;
                        case 10:
                            strCommand = MultiLanguage.GetText(25845);
                            break;
                        case 11:
                            strCommand = MultiLanguage.GetText(25846);
                            break;
                        case 12:
                            strCommand = MultiLanguage.GetText(25847);
                            break;
                        case 13:
                            strCommand = MultiLanguage.GetText(25848);
                            break;
                        case 14:
                            strCommand = MultiLanguage.GetText(25852);
                            break;
                        case 15:
                            strCommand = MultiLanguage.GetText(25853);
                            break;
                        case 16:
                            strCommand = MultiLanguage.GetText(25854);
                            break;
                        case 17:
                            strCommand = MultiLanguage.GetText(25855);
                            break;
                        case 18:
                            strCommand = MultiLanguage.GetText(25856);
                            break;
                        case 19:
                            strCommand = MultiLanguage.GetText(25857);
                            break;
                        case 20:
                            strCommand = MultiLanguage.GetText(25858);
                            break;
                        case 21:
                            strCommand = MultiLanguage.GetText(25859);
                            break;
                        case 22:
                            strCommand = MultiLanguage.GetText(25860);
                            break;
                        case 23:
                            strCommand = MultiLanguage.GetText(25861);
                            break;
                        default:
                            break;
                    }
                    break;
                case BitType.LCStoDAS:
                        switch (commandId)
                        {
                            case 0:
                                strCommand = MultiLanguage.GetText(25816);
                                break;
                            case 1:
                                strCommand = MultiLanguage.GetText(25817);
                                break;
                            case 2:
                                strCommand = MultiLanguage.GetText(25818);
                                break;
                            case 3:
                                strCommand = MultiLanguage.GetText(25819);
                                break;
                            case 5:
                                strCommand = MultiLanguage.GetText(25843);
                                break;
                            case 6:
                                strCommand = MultiLanguage.GetText(25844);
                                break;
                            case 7:
                                strCommand = MultiLanguage.GetText(25849);
                                break;
                            case 8:
                                strCommand = MultiLanguage.GetText(25850);
                                break;
                            case 9:
                                strCommand = MultiLanguage.GetText(25851);
                                break;
                            case 10:
                                strCommand = MultiLanguage.GetText(25863);
                                break;
                            default:
                                break;
                        }
                    break;
                default:
                    break;
            }
            return strCommand;
        }
        #endregion
        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised only when a listener is attached; the name passed must match the property name
        /// for bindings to update.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
