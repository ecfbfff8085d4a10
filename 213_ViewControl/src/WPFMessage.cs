/*
 * Presents one CAN message parameter as bindable properties and keeps the underlying
 * WorkFlowCANMessageParam in step with them. CreateWPFMessage builds an instance from a stored
 * parameter. It checks the data length and hardware, sorts the signals by start position and wraps
 * up to 64 of them as channels. SaveParam flattens the message into one row of text fields per
 * channel, and LoadParam reads such rows back. LoadParam then copies the values into the
 * underlying parameter through ModifyCANMessageParam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Channel;
using Algorithm;
using Common;
using System.Collections.ObjectModel;

namespace ViewControl
{
    public class WPFMessage : INotifyPropertyChanged
    {
        public WorkFlowCANMessageParam m_CANMessageParam;
        private uint m_ID;
        private string m_HexId;
        private int m_MachineID;
        private string m_ShowID;
        private string _msgName = "";
        private MessageType m_messageType;
        private int _DataLength;
        private List<WPFChannel> _lstChn;
        private int _OutPutCyc;
        private bool m_CanModify = true;

        /// <summary>
        /// Property setters do not write to m_CANMessageParam themselves. Callers pick which field
        /// to copy back, and LoadParam calls this for each field it reads.
        /// </summary>
        public void ModifyCANMessageParam(MessageParamType type)
        {
            switch(type)
            {
                case MessageParamType.Message_Name:
                    this.m_CANMessageParam.m_cMessage = this.MsgName;
                    break;
                case MessageParamType.Message_ID:
                    this.m_CANMessageParam.m_nMsgID = this.ID;
                    break;
                case MessageParamType.Message_DataLength:
                    this.m_CANMessageParam.SetDLC(this.DataLength);
                    break;
                case MessageParamType.Message_Type:
                    this.m_CANMessageParam.m_nType = (byte)messageType;
                    break;
                case MessageParamType.Message_OutPutCyc:
                    this.m_CANMessageParam.m_nOutputCyc = this.OutPutCyc;
                    break;
                case MessageParamType.Message_SignalList:
                    // The signal list is rebuilt from LstChannel in its current order, and an
                    // empty channel list leaves it empty.
                    this.m_CANMessageParam.m_WorkFlowSignalParam.Clear();
                    if (this.LstChannel.Count == 0)
                    {
                        return;
                    }
                    foreach (WPFChannel wpfchn in this.LstChannel)
                    {
                        this.m_CANMessageParam.m_WorkFlowSignalParam.Add(wpfchn.m_CANSignalParam);
                    }
                    break;
            }
        }



        #region 测试专用
        public ObservableCollection<WPFMessage> lstMsg
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// 基本信息
        /// </summary>
        public HardwareInfo m_HardwareInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 报文方向
        /// </summary>
        public bool IsRx
        {
            get;
            set;
        }

        /// <summary>
        /// 报文ID
        /// </summary>
        public uint ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
                // The ID setter also rewrites the hex text and sets ShowID to the decimal form.
                // CreateWPFMessage and LoadParam overwrite ShowID afterwards.
                m_HexId = Convert.ToString(value, 16);
                m_ShowID = m_ID.ToString();

                OnPropertyChanged("ID");
                OnPropertyChanged("ShowID");
            }
        }

        /// <summary>
        /// 报文16进制ID
        /// </summary>
        public string HexaId
        {
            get
            {
                return m_HexId;
            }
            set
            {
                m_HexId = value;
                OnPropertyChanged("HexaId");
            }
        }

        /// <summary>
        /// 报文机器ID
        /// </summary>
        public int MachineID
        {
            get
            {
                return m_MachineID;
            }
            set
            {
                m_MachineID = value;

                OnPropertyChanged("MachineID");
            }
        }

        /// <summary>
        /// 显示ID
        /// </summary>
        public string ShowID
        {
            get
            {
                return m_ShowID;
            }
            set
            {
                m_ShowID = value;

                OnPropertyChanged("ShowID");
            }
        }

        /// <summary>
        /// 报文名称
        /// </summary>
        public string MsgName
        {
            get
            {
                return _msgName;
            }
            set
            {
                _msgName = value;
                OnPropertyChanged("MsgName");
            }
        }

        /// <summary>
        /// 报文类型
        /// </summary>
        public MessageType messageType
        {
            get
            {
                return m_messageType;
            }
            set
            {
                m_messageType = value;
                OnPropertyChanged("messageType");
            }
        }

        /// <summary>
        /// 数据长度
        /// </summary>
        public int DataLength
        {
            get
            {
                return _DataLength;
            }
            set
            {
                _DataLength = value;
                OnPropertyChanged("DataLength");
            }
        }

        /// <summary>
        /// 通道列表
        /// </summary>
        public List<WPFChannel> LstChannel
        {
            get
            {
                return _lstChn;
            }
            set
            {
                // The change is raised only when a different list instance is assigned; changes
                // inside the list raise nothing.
                if (_lstChn != value)
                {
                    _lstChn = value;
                    OnPropertyChanged("LstChannel");
                }
            }
        }

        /// <summary>
        /// 发送周期
        /// </summary>
        public int OutPutCyc
        {
            get
            {
                return _OutPutCyc;
            }
            set
            {
                _OutPutCyc = value;
                OnPropertyChanged("OutPutCyc");
            }
        }

        public static WPFMessage CreateWPFMessage(WorkFlowCANMessageParam param, HardwareInfo _baseInfo,ObservableCollection<WPFMessage> _lstMsg)
        {
            //检查数据合法性
            if (param.m_nDLC == 0 || param.m_nDLC > 8 || _baseInfo.m_HardChannel == null)
            {
                return null;
            }
            WPFMessage wpfmsg = new WPFMessage();
            wpfmsg.m_CANMessageParam = param;
            wpfmsg.ID = param.m_nMsgID;
            wpfmsg.HexaId = Convert.ToString(param.m_nMsgID, 16);
            // Shown as upper-case hex with an h suffix, e.g. ID 431 gives "1AFh".
            wpfmsg.ShowID = Convert.ToString(param.m_nMsgID, 16).ToUpper() + "h";
            // Only type 0 counts as receive; any other value is treated as transmit.
            wpfmsg.IsRx = param.m_nMsgType == 0;
            wpfmsg.MsgName = param.m_cMessage;
            wpfmsg.messageType = (MessageType)param.m_nType;
            wpfmsg.DataLength = param.m_nDLC;
            wpfmsg.OutPutCyc = param.m_nOutputCyc;
            wpfmsg.LstChannel = new List<WPFChannel>();
            wpfmsg.lstMsg = _lstMsg;
            wpfmsg.m_HardwareInfo = _baseInfo;
            wpfmsg.m_MachineID = _baseInfo.m_HardChannel.m_nMachineID;
            WPFMessage tempmsg = wpfmsg;
            if (string.IsNullOrEmpty(tempmsg.MsgName))
            {
                // A missing name becomes "Message_" plus the decimal ID, e.g. "Message_431".
                tempmsg.MsgName = "Message_" + tempmsg.ID;
            }
            if (param.m_WorkFlowSignalParam.Count!=0)
            {
                // The sort reorders the caller's signal list in place.
                param.m_WorkFlowSignalParam.Sort(SortDataIndex);
                // At most the first 64 signals, in start-position order, become channels.
                int j = param.m_WorkFlowSignalParam.Count < 64 ? param.m_WorkFlowSignalParam.Count : 64;
                for (int k = 0; k < j; k++)
                {
                    WorkFlowCANSignalParam item = param.m_WorkFlowSignalParam[k];
                    WPFChannel tempchn = WPFChannel.CreateWPFChannel(wpfmsg, item, k, item.m_cName);
                    if (tempchn != null)
                    {
                        tempmsg.LstChannel.Add(tempchn);
                    }
                    //只有Tx报文时才需要加载CAN时间计算值
                    if (tempmsg.IsRx==false && tempchn != null)//如果报文是发送
                    {
                        List<int> lstType = new List<int>();
                        List<Signal> lstSignal = new List<Signal>();
                        lstType.Add(32);//CAN时间计算值
                       _baseInfo.m_MainController.GetOnlineQuery().FindSignal(lstType, ref lstSignal, true, false);

                       tempchn.AllTimeSignal=lstSignal;
                    }
                 
                }
            }
            return tempmsg;
        }
        /// <summary>
        /// Orders signals by ascending start position. List.Sort is not stable, so signals with
        /// equal start positions may change places.
        /// </summary>
        private static int SortDataIndex(WorkFlowCANSignalParam item1, WorkFlowCANSignalParam item2)
        {
            int nData1 = item1.m_nStartPos;
            int nData2 = item2.m_nStartPos;
            if (nData1 > nData2)
            {
                return 1;
            }
            else if (nData1 < nData2)
            {
                return -1;
            }
            return 0;
        }
        public bool CanModify
        {
            get { return m_CanModify; }
            set
            {
                m_CanModify = value;

                OnPropertyChanged("CanModify");
            }
        }
        #region 消息通知
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
        public List<List<string>> SaveParam()
        {
            List<List<string>> lstResult = new List<List<string>>();
            
            List<string> lstmessage = new List<string>();
            // Hardware index is written 1-based, e.g. machine 0 and channel 1 give "CAN1-2".
            string strindex = "CAN"+(m_HardwareInfo.m_HardChannel.m_nMachineID+1).ToString() + "-"
                + (m_HardwareInfo.m_HardChannel.m_nChannelID+1).ToString();
            lstmessage.Add(strindex);
            lstmessage.Add(this.MsgName);
            lstmessage.Add(this.ID.ToString());
            // The message type is saved by enum name, which LoadParam compares against
            // "StandardCan".
            lstmessage.Add(this.messageType.ToString());
            lstmessage.Add(this.DataLength.ToString());
            lstmessage.Add(this.OutPutCyc.ToString());
            // Each channel row repeats the six message fields before the channel's own fields. A
            // message with no channels writes a single row of the six fields.
            if (this.LstChannel.Count > 0)
            {
                foreach (var itema in this.LstChannel)
                {
                    List<string> lstAll = new List<string>();
                    lstAll.AddRange(lstmessage);
                    lstAll.AddRange(itema.SaveParam());
                    lstResult.Add(lstAll);
                }

            }
            else
            {
                lstResult.Add(lstmessage);
            }


            return lstResult;
        }
        /// <summary>
        /// Every row must carry the same message fields, and only the first row's are read. The
        /// message must already have its channel list and underlying parameter, as CreateWPFMessage
        /// provides.
        /// </summary>
        public void LoadParam(List<List<string>> lstoneParam)
        {
            uint tempID = 0;
            int tempread = 0;
            
            this.m_HardwareInfo = ExportAndImportFile.CreateHardwareInfo(lstoneParam[0][0]);
            this.MsgName = lstoneParam[0][1];
            // A field that fails to parse leaves 0, so a bad ID or length loads as 0.
            uint.TryParse(lstoneParam[0][2],out tempID);
            this.ID = tempID;
            // HexaId was just set by the ID setter, so this yields e.g. "1AFh".
            this.ShowID = HexaId.ToUpper() + "h";
            if (lstoneParam[0][3]=="StandardCan")
            {
                messageType = MessageType.StandardCan;
            }
            else
            {
                // Any text other than "StandardCan" is read as extended.
                messageType = MessageType.ExpandCan;
            }
          
            int.TryParse(lstoneParam[0][4], out tempread);
            this.DataLength=tempread;
            int.TryParse(lstoneParam[0][5 ],out tempread);
            this.OutPutCyc=tempread;
            this.ModifyCANMessageParam(MessageParamType.Message_ID);
            this.ModifyCANMessageParam(MessageParamType.Message_Name);
            this.ModifyCANMessageParam(MessageParamType.Message_Type);
            this.ModifyCANMessageParam(MessageParamType.Message_DataLength);
            this.ModifyCANMessageParam(MessageParamType.Message_OutPutCyc);
            // Channels are read only when the seventh field of the first row is non-empty. Each
            // row then adds one channel.
            if (!string.IsNullOrEmpty(lstoneParam[0][6]))
            {
                foreach (List<string> lstt in lstoneParam)
                {
                    WorkFlowCANSignalParam canparam = new WorkFlowCANSignalParam();
                    WPFChannel newchn = WPFChannel.CreateWPFChannel(this, canparam, (int)this.ID, this.MsgName);
                    List<int> lstType = new List<int>();
                    List<Signal> lstSignal = new List<Signal>();
                    lstType.Add(32);//CAN时间计算值
                    this.m_HardwareInfo.m_MainController.GetOnlineQuery().FindSignal(lstType, ref lstSignal, true, false);

                    newchn.AllTimeSignal = lstSignal;
                    newchn.LoadParam(lstt);
                    // The new signal parameter is added to the underlying message as well as to
                    // LstChannel, keeping the two lists the same length.
                    m_CANMessageParam.m_WorkFlowSignalParam.Add(canparam);
                    this.LstChannel.Add(newchn);
                }
            }
            
        }
    }
}
