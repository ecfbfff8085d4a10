/*
 * Wraps a CANMessageParam so a WPF page can bind to a CAN message, raising PropertyChanged when
 * the bound values change. CreateWPFMessage builds an instance from a parameter object, sorts its
 * signals by start position and creates up to 64 WPFChannel children. Edits are written back one
 * field at a time by ModifyCANMessageParam, which first re-reads the stored message through
 * m_HardwareInfo, so m_HardwareInfo and m_CANMessageParam must both be set before any edit is
 * committed. Static helpers supply a random fill brush and decide whether parameters may be
 * edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Channel;
using System.Windows.Media;
using Algorithm;

namespace ParamSetup
{
    /// <summary>
    /// WPF页面绑定Message所需信息
    /// </summary>
    public class WPFMessage : INotifyPropertyChanged
    {
        /// <summary>
        /// CreateWPFMessage stores the caller's object itself here, and RefreshCANMessageParam
        /// passes this field by ref, so GetCANMessageParam may replace it.
        /// </summary>
        public CANMessageParam m_CANMessageParam;

        #region  带属性改变的绑定 成员

        /// <summary>
        /// 消息ID
        /// </summary>
        private uint m_ID;

        /// <summary>
        /// 消息ID  16进制
        /// </summary>
        private string m_HexId;

        /// <summary>
        /// 机序号
        /// </summary>
        private int m_MachineID;

        /// <summary>
        /// 显示的ID
        /// </summary>
        private string m_ShowID;

        /// <summary>
        /// 消息名称
        /// </summary>
        private string _msgName;

        /// <summary>
        /// 消息类型
        /// </summary>
        private MessageType m_messageType;

        /// <summary>
        /// 数据长度
        /// </summary>
        private int _DataLength;

        /// <summary>
        /// 通道列表
        /// </summary>
        private List<WPFChannel> _lstChn;

        /// <summary>
        /// 输出周期
        /// </summary>
        private int _OutPutCyc;

        /// <summary>
        /// 是否可以修改配置参数
        /// </summary>
        private bool _IsCanModifyParam;

        #endregion

        private List<WPFMessage> m_lstAllMsg;//所有消息

        private HardwareInfo m_BaseInfo;

        /// <summary>
        /// Only the name and the edit flag are initialised, so LstChannel stays null until
        /// assigned, which CreateWPFMessage does.
        /// </summary>
        public WPFMessage()
        {
            _msgName = "";
            _IsCanModifyParam = true;
        }

        public List<WPFMessage> lstMsg
        {
            get { return m_lstAllMsg; }
            set { m_lstAllMsg = value; }
        }

        public HardwareInfo m_HardwareInfo
        {
            get { return m_BaseInfo; }
            set { m_BaseInfo = value; }
        }

        /// <summary>
        /// 是否是接受信号
        /// </summary>
        private bool m_IsRx;

        /// <summary>
        /// Raises no change notification; CreateWPFMessage sets it, and it decides whether channels
        /// receive a signal candidate list.
        /// </summary>
        public bool IsRx
        {
            get { return m_IsRx; }
            set { m_IsRx = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RefreshCANMessageParam()
        {
            // Looks the message up by the ID already stored in m_CANMessageParam, not by the bound
            // ID property, so the stored entry is still found before a new ID is written back.
            CANChnParam chnParam = m_HardwareInfo.m_HardChannel.m_MeasureInfo as CANChnParam;
            chnParam.GetCANMessageParam((int)m_CANMessageParam.m_nMsgID, ref m_CANMessageParam);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ModifyCANMessageParam(MessageParamType type)
        {
            // Re-reading first makes the single field written below land on the current stored
            // copy, leaving its other fields as stored.
            RefreshCANMessageParam();

            // Only the field named by type is copied from the bound properties; all other fields
            // are left unchanged.
            switch (type)
            {
                case MessageParamType.Message_Name://修改操作
                    m_CANMessageParam.m_cMessage = MsgName;
                    break;

                case MessageParamType.Message_ID:
                    // After this, later refreshes look the message up under the new ID.
                    m_CANMessageParam.m_nMsgID = this.ID;
                    break;

                case MessageParamType.Message_Type:
                    m_CANMessageParam.m_nType = (byte)this.messageType;
                    break;

                case MessageParamType.Message_OutPutCyc:
                    m_CANMessageParam.m_nOutputCyc = OutPutCyc;
                    break;

                case MessageParamType.Message_DataLength:
                    // The length goes through SetDLC rather than a direct field write.
                    m_CANMessageParam.SetDLC(DataLength);
                    break;

                // The stored signal list is rebuilt from each channel's m_CANSignalParam in
                // LstChannel order.
                case MessageParamType.Message_SignalList:
                    //先清除，这样可以避免ID修改是操作
                    m_CANMessageParam.m_SignalParam.Clear();

                    // An empty channel list leaves the stored signal list empty.
                    if (LstChannel.Count != 0)
                    {
                        foreach (WPFChannel item in LstChannel)
                        {
                            m_CANMessageParam.m_SignalParam.Add(item.m_CANSignalParam);
                        }
                    }
                    break;
            }
        }

        #region  带属性改变的绑定

        #region 基本信息
        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsCanModifyParam
        {
            get
            {
                return _IsCanModifyParam;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Assigning the current value raises no event.
                if (value == _IsCanModifyParam)
                    return;
                _IsCanModifyParam = value;
                OnPropertyChanged("IsCanModifyParam");
            }
        }

        public uint ID
        {
            get { return m_ID; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Also refreshes the backing fields of HexaId and ShowID, but only notifies ID and
                // ShowID; for example, 26 gives a hex text of "1a" and a ShowID of "26".
                m_ID = value;
                m_HexId = Convert.ToString(value, 16);
                m_ShowID = value.ToString();
                OnPropertyChanged("ID");
                OnPropertyChanged("ShowID");
            }
        }

        public string HexaId
        {
            get { return m_HexId; }
            // Changes only the text, not ID.
            set
            {
                m_HexId = value;
                OnPropertyChanged("HexaId");
            }
        }

        public int MachineID
        {
            get { return m_MachineID; }
            set
            {
                m_MachineID = value;
                OnPropertyChanged("MachineID");
            }
        }

        public string ShowID
        {
            get { return m_ShowID; }
            set
            {
                m_ShowID = value;
                OnPropertyChanged("ShowID");
            }
        }

        public string MsgName
        {
            get { return _msgName; }
            set
            {
                _msgName = value;
                OnPropertyChanged("MsgName");
            }
        }

        public MessageType messageType
        {
            get { return m_messageType; }
            set
            {
                m_messageType = value;
                OnPropertyChanged("messageType");
            }
        }

        public int DataLength
        {
            get { return _DataLength; }
            set
            {
                _DataLength = value;
                OnPropertyChanged("DataLength");
            }
        }

        public List<WPFChannel> LstChannel
        {
            get { return _lstChn; }
            set
            {
                // Fires only when a different list instance is assigned; adding items to the
                // existing list raises nothing.
                if (_lstChn != value)
                {
                    _lstChn = value;
                    OnPropertyChanged("LstChannel");
                }
            }
        }

        public int OutPutCyc
        {
            get { return _OutPutCyc; }
            set
            {
                _OutPutCyc = value;
                OnPropertyChanged("OutPutCyc");
            }
        }

        /// <summary>
        /// Returns null when param is null or its DLC is 0 or above 8, so callers must check the
        /// result. ID is set first, then HexaId and ShowID are overwritten; for example, ID 416
        /// gives "1a0" and "1A0h".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static WPFMessage CreateWPFMessage(CANMessageParam param, HardwareInfo _baseInfo, List<WPFMessage> _lstMsg)
        {
            WPFMessage message;
            int count;
            int i;
            CANSignalParam signalParam;
            WPFChannel channel;
            List<int> lstType;
            List<Signal> lstSignal;

            if (param == null || param.m_nDLC == 0)
            {
                return null;
            }

            if (param.m_nDLC > 8)
            {
                return null;
            }

            WPFMessage newMessage = new WPFMessage();
            newMessage.m_CANMessageParam = param;
            newMessage.ID = param.m_nMsgID;
            newMessage.HexaId = Convert.ToString(param.m_nMsgID, 16);
            newMessage.ShowID = Convert.ToString(param.m_nMsgID, 16).ToUpper() + "h";
            // A message type of 0 marks a received message.
            newMessage.IsRx = param.m_nMsgType == 0;
            newMessage.MsgName = param.m_cMessage;
            newMessage.messageType = (MessageType)param.m_nType;
            newMessage.DataLength = param.m_nDLC;
            newMessage.OutPutCyc = param.m_nOutputCyc;
            newMessage.LstChannel = new List<WPFChannel>();
            newMessage.lstMsg = _lstMsg;
            newMessage.m_HardwareInfo = _baseInfo;
            // Writes the field directly, so no MachineID notification is raised.
            newMessage.m_MachineID = _baseInfo.m_HardChannel.m_nMachineID;
            message = newMessage;

            //处理消息名为空的消息
            if (string.IsNullOrEmpty(message.MsgName))
            {
                // The fallback uses the decimal ID; ID 416 gives "Message_416".
                message.MsgName = "Message_" + message.ID;
            }

            //排序信号
            if (param.m_SignalParam.Count != 0)
            {
                // Sorts the caller's own list in place, ascending by start position. List.Sort is
                // not stable, so signals that share a start position may change order.
                param.m_SignalParam.Sort(SortDataIndex);
                //创建WPFChannel成员
                count = param.m_SignalParam.Count < 64 ? param.m_SignalParam.Count : 64;
                for (i = 0; i < count; i++)
                {
                    signalParam = param.m_SignalParam[i];
                    channel = WPFChannel.CreateWPFChannel(message, signalParam, i, signalParam.m_cName);
                    if (channel != null)
                    {
                        message.LstChannel.Add(channel);
                    }

                    // Only transmit messages get a candidate list from the online query for signal
                    // types 1 and 2. The query runs once for each created channel.
                    if (!message.IsRx && channel != null)
                    {
                        lstType = new List<int>(){ 1, 2 };
                        // Each channel gets its own list instance filled by the query.
                        lstSignal = new List<Signal>();
                        _baseInfo.m_MainController.GetOnlineQuery().FindSignal(lstType, ref lstSignal, true, false);
                        channel.AllTimeSignal = lstSignal;
                    }
                }
            }

            return message;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int SortDataIndex(CANSignalParam item1, CANSignalParam item2)
        {
            // Orders signals ascending by m_nStartPos, returning -1, 0 or 1 explicitly.
            int startPos1, startPos2;

            startPos1 = item1.m_nStartPos;
            startPos2 = item2.m_nStartPos;

            if (startPos1 > startPos2)
                return 1;
            if (startPos1 < startPos2)
                return -1;
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Brush GetRandomBrush()
        {
            System.Random random;
            byte red;
            byte green;
            byte blue;
            Color color;
            Brush brush;

            // Seeded from the hash code of a new object on each call. Next's upper bound is
            // exclusive, so red falls in 127–254 and green and blue in 1–254; FromRgb makes the
            // colour fully opaque.
            random = new System.Random(new object().GetHashCode());
            red = (byte)random.Next(127, 255);
            green = (byte)random.Next(1, 255);
            blue = (byte)random.Next(1, 255);
            color = Color.FromRgb(red, green, blue);
            brush = new SolidColorBrush(color);
            return brush;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetIsCanModifyParam(Common.IMainController mainController)
        {
            bool canModify;

            canModify = false;
            if (mainController.IsChannelLock())
            {
                return canModify;
            }

            if (!mainController.IsCSCanModifyParam())
            {
                return canModify;
            }

            if (!DHUserMgr.Instance.IsCanModifyParam)
            {
                return canModify;
            }

            canModify = true;
            return canModify;
        }

        #endregion


        #endregion

        #region INotifyPropertyChanged 成员

        /// <summary>
        /// Null while nothing is subscribed, which OnPropertyChanged checks for.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Property names are passed as string literals, so renaming a property also requires
        /// updating its string here and in any bindings.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
