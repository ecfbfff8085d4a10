using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using Algorithm;
using Channel;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// A CAN signal of a work-flow message as the CAN windows show and edit it (after CANSetup's
    /// channel row): each edit is written into the step's WorkFlowCANSignalParam through
    /// ModifyCANSignalParam, and a row of the work-flow file is saved and read by SaveParam/LoadParam.
    /// </summary>
    public class WPFChannel : INotifyPropertyChanged
    {
        public WPFMessage m_WPFMessage;
        public WorkFlowCANSignalParam m_CANSignalParam;

        private int _Id;
        private string _chnName = "";
        private chnDataFormat _dataformat;
        private chnDataType _datatype;
        private int _startIndex;
        private int _DataLength;
        private float _coefficient;
        private float _offset;
        private Brush _brush;
        private int _ValueType;
        private long _OutputValue;
        private int _IsUseRelation;
        private int _IsUseCycleSend;
        private int _HasRelated;
        private SendRelation _RelationShip;
        private float _MultipleValue;
        private string _RelMessName = "";
        private string _RelChnName = "";
        private float _RelStartValue;
        private float _RelEndValue;
        private float _RelSpaceValue;

        /// <summary>
        /// Writes the field named by type from this row into the signal parameter.
        /// </summary>
        public void ModifyCANSignalParam(ChannelParamType type)
        {
            WorkFlowCANSignalParam p = m_CANSignalParam;
            switch (type)
            {
                case ChannelParamType.Channel_Name: p.m_cName = ChnName; break;
                case ChannelParamType.Channel_StartPos: p.SetStartPos(StartIndex); break;
                case ChannelParamType.Channel_Length: p.SetLength(DataLength); break;
                case ChannelParamType.Channel_Factor: p.m_fFactor = Coefficient; break;
                case ChannelParamType.Channel_Offset: p.m_fOffset = Offset; break;
                case ChannelParamType.Channel_DataFormat: p.SetDataFormat((int)Dataformat); break;
                case ChannelParamType.Channel_DataType: p.SetDataType((int)DataType); break;
                case ChannelParamType.Channel_ValueType: p.SetValueType(ValueType); break;
                case ChannelParamType.Channel_OutputValue: p.m_nOutputValue = OutputValue; break;
                case ChannelParamType.Channel_TimeSignalType:
                    if (RxCANSignal != null) p.m_nSignalType = RxCANSignal.GetSignalType();
                    break;
                case ChannelParamType.Channel_TimeSignalSerialNumber:
                    if (RxCANSignal != null) p.m_SignalSerial = RxCANSignal.GetSerialNumber();
                    break;
                case ChannelParamType.Channel_Color: p.m_Color = ForeBrush.ToArgb(); break;
                case ChannelParamType.Channel_IsUseCycleSend: p.m_IsUseCycleSend = IsUseCycleSend; break;
                case ChannelParamType.Channel_IsUseRelation: p.m_IsUseRelation = IsUseRelation; break;
                case ChannelParamType.Channel_HasRelated: p.m_HasRelated = HasRelated; break;
                case ChannelParamType.Channel_Relation: p.m_Relation = RelationShip; break;
                case ChannelParamType.Channel_MultipleValue: p.m_MultipleValue = MultipleValue; break;
                case ChannelParamType.Channel_RelMessName: p.m_RelMessName = RelMessName; break;
                case ChannelParamType.Channel_RelChnName: p.m_RelChnName = RelChnName; break;
                case ChannelParamType.Channel_RelStartValue: p.m_RelStartValue = RelStartValue; break;
                case ChannelParamType.Channel_RelEndValue: p.m_RelEndValue = RelEndValue; break;
                case ChannelParamType.Channel_RelSpaceValue: p.m_RelSpaceValue = RelSpaceValue; break;
            }
        }

        public int ID { get { return _Id; } set { _Id = value; OnPropertyChanged("ID"); } }
        public string ChnName { get { return _chnName; } set { _chnName = value; OnPropertyChanged("ChnName"); } }
        public chnDataFormat Dataformat { get { return _dataformat; } set { _dataformat = value; OnPropertyChanged("Dataformat"); } }
        public chnDataType DataType { get { return _datatype; } set { _datatype = value; OnPropertyChanged("DataType"); } }
        public int StartIndex { get { return _startIndex; } set { _startIndex = value; OnPropertyChanged("StartIndex"); } }
        public int DataLength { get { return _DataLength; } set { _DataLength = value; OnPropertyChanged("DataLength"); } }
        public float Coefficient { get { return _coefficient; } set { _coefficient = value; OnPropertyChanged("Coefficient"); } }
        public float Offset { get { return _offset; } set { _offset = value; OnPropertyChanged("Offset"); } }
        public Brush ForeBrush { get { return _brush; } set { _brush = value; OnPropertyChanged("ForeBrush"); } }
        public int ValueType { get { return _ValueType; } set { _ValueType = value; OnPropertyChanged("ValueType"); } }
        public long OutputValue { get { return _OutputValue; } set { _OutputValue = value; OnPropertyChanged("OutputValue"); } }
        public int IsUseRelation { get { return _IsUseRelation; } set { _IsUseRelation = value; OnPropertyChanged("IsUseRelation"); } }
        public int IsUseCycleSend { get { return _IsUseCycleSend; } set { _IsUseCycleSend = value; OnPropertyChanged("IsUseCycleSend"); } }
        public int HasRelated { get { return _HasRelated; } set { _HasRelated = value; OnPropertyChanged("HasRelated"); } }
        public SendRelation RelationShip { get { return _RelationShip; } set { _RelationShip = value; OnPropertyChanged("RelationShip"); } }
        public float MultipleValue { get { return _MultipleValue; } set { _MultipleValue = value; OnPropertyChanged("MultipleValue"); } }
        public string RelMessName { get { return _RelMessName; } set { _RelMessName = value; OnPropertyChanged("RelMessName"); } }
        public string RelChnName { get { return _RelChnName; } set { _RelChnName = value; OnPropertyChanged("RelChnName"); } }
        public float RelStartValue { get { return _RelStartValue; } set { _RelStartValue = value; OnPropertyChanged("RelStartValue"); } }
        public float RelEndValue { get { return _RelEndValue; } set { _RelEndValue = value; OnPropertyChanged("RelEndValue"); } }
        public float RelSpaceValue { get { return _RelSpaceValue; } set { _RelSpaceValue = value; OnPropertyChanged("RelSpaceValue"); } }

        /// <summary>
        /// The CAN time-calculation signal (type 32) a send channel takes its value from.
        /// </summary>
        public Signal RxCANSignal { get; set; }
        public List<Signal> AllTimeSignal { get; set; }
        public List<int> AllPosion { get; set; }

        public static WPFChannel CreateWPFChannel(WPFMessage message, WorkFlowCANSignalParam SignalParam, int id, string Name)
        {
            // Intel signals must end within the 64 bits of the frame, Motorola ones start in it.
            if ((SignalParam.m_nDataFormat == 0 && SignalParam.m_nLength + SignalParam.m_nStartPos > 64)
                || (SignalParam.m_nDataFormat != 0 && SignalParam.m_nStartPos > 63))
            {
                return null;
            }
            WPFChannel result = new WPFChannel();
            result.m_WPFMessage = message;
            result.m_CANSignalParam = SignalParam;
            result.ID = id;
            result.ChnName = string.IsNullOrEmpty(SignalParam.m_cName) ? Name : SignalParam.m_cName;
            result.StartIndex = SignalParam.m_nStartPos;
            result.DataLength = SignalParam.m_nLength;
            result.Coefficient = SignalParam.m_fFactor;
            result.Offset = SignalParam.m_fOffset;
            result.Dataformat = (chnDataFormat)SignalParam.m_nDataFormat;
            result.DataType = (chnDataType)SignalParam.m_nDataType;
            result.ValueType = SignalParam.m_nValueType;
            result.OutputValue = SignalParam.m_nOutputValue;
            result.IsUseCycleSend = SignalParam.m_IsUseCycleSend;
            result.IsUseRelation = SignalParam.m_IsUseRelation;
            result.HasRelated = SignalParam.m_HasRelated;
            result.RelationShip = SignalParam.m_Relation;
            result.MultipleValue = SignalParam.m_MultipleValue;
            result.RelMessName = SignalParam.m_RelMessName;
            result.RelChnName = SignalParam.m_RelChnName;
            result.RelStartValue = SignalParam.m_RelStartValue;
            result.RelEndValue = SignalParam.m_RelEndValue;
            result.RelSpaceValue = SignalParam.m_RelSpaceValue;
            result.AllPosion = new List<int>();
            result.AllTimeSignal = new List<Signal>();
            if (SignalParam.m_Color == 0)
            {
                // an unset colour gets a random one, kept in the parameter
                result.ForeBrush = GetRandomBrush();
                result.ModifyCANSignalParam(ChannelParamType.Channel_Color);
            }
            else
            {
                System.Drawing.Color c = System.Drawing.Color.FromArgb(SignalParam.m_Color);
                result.ForeBrush = new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
            }
            return result;
        }

        /// <summary>
        /// Shortens the length so the signal ends within the 64 bits; true when it did.
        /// </summary>
        public bool SetAutoLength(int startIndex)
        {
            if (DataLength + startIndex > 64)
            {
                DataLength = 64 - startIndex;
                m_CANSignalParam.SetLength(DataLength);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The channel's columns of a CAN row of the work-flow file, in the header's order
        /// (GetHearInfo.m_ListCAN from "channel信息名称" on).
        /// </summary>
        public List<string> SaveParam()
        {
            return new List<string>()
            {
                ChnName, ID.ToString(), ValueType.ToString(), OutputValue.ToString(), "",
                ((int)Dataformat).ToString(), ((int)DataType).ToString(), StartIndex.ToString(), DataLength.ToString(),
                Coefficient.ToString(), Offset.ToString(), IsUseRelation.ToString(), ((int)RelationShip).ToString(),
                MultipleValue.ToString(), RelMessName, RelChnName, IsUseCycleSend.ToString(),
                RelStartValue.ToString(), RelEndValue.ToString(), RelSpaceValue.ToString()
            };
        }

        /// <summary>
        /// Reads a whole CAN row (six message columns, then SaveParam's) into this channel and its
        /// signal parameter.
        /// </summary>
        public void LoadParam(List<string> lststr)
        {
            const int first = 6;
            Func<int, string> col = i => first + i < lststr.Count ? lststr[first + i] : "";
            int n;
            long l;
            float f;
            ChnName = col(0);
            if (int.TryParse(col(1), out n)) ID = n;
            if (int.TryParse(col(2), out n)) ValueType = n;
            if (long.TryParse(col(3), out l)) OutputValue = l;
            if (int.TryParse(col(5), out n)) Dataformat = (chnDataFormat)n;
            if (int.TryParse(col(6), out n)) DataType = (chnDataType)n;
            if (int.TryParse(col(7), out n)) StartIndex = n;
            if (int.TryParse(col(8), out n)) DataLength = n;
            if (float.TryParse(col(9), out f)) Coefficient = f;
            if (float.TryParse(col(10), out f)) Offset = f;
            if (int.TryParse(col(11), out n)) IsUseRelation = n;
            if (int.TryParse(col(12), out n)) RelationShip = (SendRelation)n;
            if (float.TryParse(col(13), out f)) MultipleValue = f;
            RelMessName = col(14);
            RelChnName = col(15);
            if (int.TryParse(col(16), out n)) IsUseCycleSend = n;
            if (float.TryParse(col(17), out f)) RelStartValue = f;
            if (float.TryParse(col(18), out f)) RelEndValue = f;
            if (float.TryParse(col(19), out f)) RelSpaceValue = f;
            // a send channel takes its value from the first CAN time-calculation signal, as a new one does
            if (m_WPFMessage != null && !m_WPFMessage.IsRx && AllTimeSignal != null && AllTimeSignal.Count > 0)
            {
                RxCANSignal = AllTimeSignal[0];
                ModifyCANSignalParam(ChannelParamType.Channel_TimeSignalType);
                ModifyCANSignalParam(ChannelParamType.Channel_TimeSignalSerialNumber);
            }
            foreach (ChannelParamType type in new ChannelParamType[] {
                ChannelParamType.Channel_Name, ChannelParamType.Channel_ValueType, ChannelParamType.Channel_OutputValue,
                ChannelParamType.Channel_DataFormat, ChannelParamType.Channel_DataType, ChannelParamType.Channel_StartPos,
                ChannelParamType.Channel_Length, ChannelParamType.Channel_Factor, ChannelParamType.Channel_Offset,
                ChannelParamType.Channel_IsUseRelation, ChannelParamType.Channel_Relation, ChannelParamType.Channel_MultipleValue,
                ChannelParamType.Channel_RelMessName, ChannelParamType.Channel_RelChnName, ChannelParamType.Channel_IsUseCycleSend,
                ChannelParamType.Channel_RelStartValue, ChannelParamType.Channel_RelEndValue, ChannelParamType.Channel_RelSpaceValue })
            {
                ModifyCANSignalParam(type);
            }
        }

        public static Brush GetRandomBrush()
        {
            Random ran = new Random(new object().GetHashCode());
            return new SolidColorBrush(Color.FromRgb((byte)ran.Next(127, 255), (byte)ran.Next(1, 255), (byte)ran.Next(1, 255)));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// A channel as the CAN window's channel list shows it; the window copies an edited name,
    /// coefficient or offset into its row, so those notify the grid.
    /// </summary>
    public class WPFShowChannel : INotifyPropertyChanged
    {
        private string _Name;
        private float _Coefficient;
        private float _Offset;
        public WPFShowChannel(WPFChannel channel)
        {
            ForeBrush = channel.ForeBrush;
            Name = channel.ChnName;
            Coefficient = channel.Coefficient;
            Offset = channel.Offset;
        }
        public Brush ForeBrush { get; set; }
        public string Name { get { return _Name; } set { _Name = value; OnPropertyChanged("Name"); } }
        public float Coefficient { get { return _Coefficient; } set { _Coefficient = value; OnPropertyChanged("Coefficient"); } }
        public float Offset { get { return _Offset; } set { _Offset = value; OnPropertyChanged("Offset"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// One cell of the CAN window's bit map (a header or a bit with the colour of its channel).
    /// </summary>
    public class WPFChannelSet : INotifyPropertyChanged
    {
        private string _val;
        private Brush _Brush;
        public string Value { get { return _val; } set { _val = value; OnPropertyChanged("Value"); } }
        public Brush Brush { get { return _Brush; } set { _Brush = value; OnPropertyChanged("Brush"); } }
        public int Posion { get; set; }
        public SetType Type { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
