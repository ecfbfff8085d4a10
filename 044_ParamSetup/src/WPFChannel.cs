/*
 * Wraps one CAN signal definition as a bindable row for a WPF view, holding both the owning
 * message and the signal parameter object it was built from. CreateWPFChannel copies the parameter
 * fields into notifying properties and rejects signals whose bit position does not fit a 64-bit
 * frame. When the view edits a property, the caller invokes ModifyCANSignalParam with the matching
 * ChannelParamType to push that single value back, after re-reading the current parameters from
 * the message. Property setters raise PropertyChanged so bound controls update, and the derived
 * DLC text is re-announced whenever its inputs change.
 */
using System;
using System.Windows.Media;
using FenbeVel;
using System.ComponentModel;
using Channel;
using Algorithm;
using System.Collections.Generic;

namespace ParamSetup
{
    
    /// <summary>
    /// Instances come from CreateWPFChannel; an object built with the constructor has null
    /// m_WPFMessage and m_CANSignalParam, which ModifyCANSignalParam and SetAutoLength dereference.
    /// </summary>
    public class WPFChannel : INotifyPropertyChanged
    {
        /// <summary>
        /// Message that owns this signal; its ID supplies HexId, DDId and ShowID, and its
        /// parameters are re-read before every write-back.
        /// </summary>
        public WPFMessage m_WPFMessage;
        /// <summary>
        /// Parameter object kept in step with the bindable properties below; ModifyCANSignalParam
        /// refills it by name before changing one field.
        /// </summary>
        public CANSignalParam m_CANSignalParam;
        private int _Id;
        private String _HexId;
        private String _DDId;

        private string m_ShowID;
        private String _chnName;
        private String _chnUnit;
        private chnDataFormat _dataformat;
        private chnDataType _datatype;
        private int _startIndex;
        private int _DataLength;
        /// <summary>
        /// Stored as an int where any nonzero value means the signal is used, matching the m_bUsed
        /// conversion in both directions.
        /// </summary>
        private int _chnStatus;
        private float _coefficient;
        private float _offset;
        private float _maxScale;
        private float _minScale;
        private Boolean _isAuto;
        private Brush _brush;
        private int _ValueType;
        private Int64 _OutputValue;
        private Channel_Key _OutputChn;
        private bool _IsCanModifyParam;
        /// <summary>
        /// The message parameters are refreshed and the signal is looked up again by the name
        /// currently held in m_CANSignalParam, so the edit lands on the latest stored values. Only
        /// the one field named by type is then overwritten from this object's matching property.
        /// </summary>
        public void ModifyCANSignalParam(ChannelParamType type)
        {
            m_WPFMessage.RefreshCANMessageParam();
            m_WPFMessage.m_CANMessageParam.GetCANSignalParam(m_CANSignalParam.m_cName, ref m_CANSignalParam);

            switch (type)
            {
                case ChannelParamType.Channel_Name:
                    // The lookup above still used the old name; if the name were changed first,
                    // GetCANSignalParam would search for a name that is not stored yet.
                    m_CANSignalParam.m_cName = this.ChnName;
                    break;
                case ChannelParamType.Channel_Status:
                    m_CANSignalParam.m_bUsed = (this.ChnStatus != 0);
                    break;
                case ChannelParamType.Channel_Unit:
                    m_CANSignalParam.m_cUnit = this.ChnUnit;
                    break;
                case ChannelParamType.Channel_StartPos:
                    m_CANSignalParam.SetStartPos(this.StartIndex);
                    break;
                case ChannelParamType.Channel_Length:
                    m_CANSignalParam.SetLength(this.DataLength);
                    break;
                case ChannelParamType.Channel_Factor:
                    m_CANSignalParam.m_fFactor = this.Coefficient;
                    break;
                case ChannelParamType.Channel_Offset:
                    m_CANSignalParam.m_fOffset = this.Offset;
                    break;
                case ChannelParamType.Channel_DataFormat:
                    m_CANSignalParam.SetDataFormat((int)this.Dataformat);
                    break;
                case ChannelParamType.Channel_DataType:
                  
                    m_CANSignalParam.SetDataType((int)this.DataType);
                      
                    break;
                case ChannelParamType.Channel_Maximum:
                    m_CANSignalParam.m_fMaximum = this.MaxScale;
                    break;
                case ChannelParamType.Channel_Minimum:

                    m_CANSignalParam.m_fMinimum = this.MinScale;
                    break;
                case ChannelParamType.Channel_ValueType:
                    m_CANSignalParam.SetValueType(this.ValueType);
                    break;
                case ChannelParamType.Channel_OutputValue:
                    m_CANSignalParam.m_nOutputValue = this.OutputValue;                 
                    break;            
                // OutputChn has no counterpart written here, so this type only performs the
                // refresh and lookup.
                case ChannelParamType.Channel_OutputChn:
                    break;
                // TimeSignal is never set by CreateWPFChannel, so it must be assigned before this
                // case or the next one is requested.
                case ChannelParamType.Channel_TimeSignalType:
                    m_CANSignalParam.m_nSignalType = this.TimeSignal.GetSignalType();
                    break;
                case ChannelParamType.Channel_TimeSignalSerialNumber:
                     m_CANSignalParam.m_SignalSerial = this.TimeSignal.GetSerialNumber();
                     break;
                // CreateWPFChannel also uses this case to store a randomly chosen color when the
                // signal had none.
                case ChannelParamType.Channel_Color:
                     m_CANSignalParam.m_Color = this.ForeBrush.ToArgb();
                    break;
            }
        }
        /// <summary>
        /// ID, HexId, DDId, ChnStatus, ForeBrush and IsCanModifyParam raise PropertyChanged only
        /// when the value differs; the other setters raise it on every assignment, even when the
        /// value is unchanged.
        /// </summary>
        public Int32 ID
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    _Id = value;
                    this.OnPropertyChanged("ID");
                }
            }
        }
        public String HexId
        {
            get
            {
                return _HexId;
            }
            set
            {
                if (_HexId != value)
                {
                    _HexId = value;
                    this.OnPropertyChanged("HexId");
                }
            }

        }

        public String DDId
        {
            get
            {
                return _DDId;
            }
            set
            {
                if (_DDId != value)
                {
                    _DDId = value;
                    OnPropertyChanged("DDId");
                }
            }
        }

        
        /// <summary>
        /// Starts equal to HexId in CreateWPFChannel but has its own field, so changing one does
        /// not update the other.
        /// </summary>
        public String ShowID
        {
            get
            {
                return m_ShowID;
            }
            set
            {
                this.m_ShowID = value;
                this.OnPropertyChanged("ShowID");
            }
           
        }

        public String ChnName
        {
            get { return _chnName; }
            set
            {
                _chnName = value;
                this.OnPropertyChanged("ChnName");
            }
        }
        public String ChnUnit
        {
            get { return _chnUnit; }
            set
            {
                _chnUnit = value;
                this.OnPropertyChanged("ChnUnit");
            }
        }
        public chnDataFormat Dataformat
        {
            get { return _dataformat; }
            set
            {
                _dataformat = value;
                this.OnPropertyChanged("Dataformat");
            }
        }
        public chnDataType DataType
        {
            get { return _datatype; }
            set
            {
                _datatype = value;
                this.OnPropertyChanged("DataType");
            }
        }

        /// <summary>
        /// DLC is built from this value, so the setter also announces DLC to keep a bound display
        /// current.
        /// </summary>
        public int StartIndex
        {
            get { return _startIndex; }
            set
            {            
                    _startIndex = value;    
                this.OnPropertyChanged("StartIndex");
                this.OnPropertyChanged("DLC");
            }
        }

        public int DataLength
        {
            get { return _DataLength; }
            set
            {                             
                    _DataLength = value;
                this.OnPropertyChanged("DataLength");
                
                    this.OnPropertyChanged("DLC");
            }
        }
        /// <summary>
        /// Read-only text of start and length; for example, start 8 and length 16 gives "8(16)". It
        /// has no field and relies on the StartIndex and DataLength setters to announce changes.
        /// </summary>
        public String DLC
        {
            get 
            {
                return Convert.ToString(StartIndex) + "(" + Convert.ToString(DataLength) + ")";
            }
        }

        public int ChnStatus
        {
            get { return _chnStatus; }
            set
            {
                if (_chnStatus != value)
                {
                   _chnStatus = value;
                   this.OnPropertyChanged("ChnStatus");
                }
            }
        }
        public float Coefficient
        {
            get { return _coefficient; }
            set
            {
                _coefficient = value;
                this.OnPropertyChanged("Coefficient");
            }
        }
        public float Offset
        {
            get { return _offset; }
            set
            {
                _offset = value;
                this.OnPropertyChanged("Offset");
            }
        }
        public float MaxScale
        {
            get { return _maxScale; }
            set
            {
                _maxScale = value;
                this.OnPropertyChanged("MaxScale");
            }
        }
        public float MinScale
        {
            get { return _minScale; }
            set
            {
                _minScale = value;
                this.OnPropertyChanged("MinScale");
            }
        }
        public Boolean IsAuto
        {
            get { return _isAuto; }
            set
            {
                _isAuto = value;
                this.OnPropertyChanged("IsAuto");
            }
        }
        /// <summary>
        /// The brush is compared with !=, so assigning a different brush object with the same color
        /// still counts as a change.
        /// </summary>
        public Brush ForeBrush
        {
            get { return _brush; }
            set
            {
                if (_brush != value)
                {
                    _brush = value;
                    this.OnPropertyChanged("ForeBrush");
                }
            }

        }
        public int ValueType
        {
            get { return _ValueType; }
            set
            {
                _ValueType = value;
                this.OnPropertyChanged("ValueType");
            }
        }

        public long OutputValue
        {
            get { return _OutputValue; }
            set
            {
                _OutputValue = value;
                this.OnPropertyChanged("OutputValue");

            }
        }
        public Channel_Key OutputChn
        {
            get { return _OutputChn; }
            set
            {
                _OutputChn = value;
                this.OnPropertyChanged("OutputChn");
            }
        }
        public bool IsCanModifyParam
        {
            get { return _IsCanModifyParam; }
            set
            {
                if (_IsCanModifyParam != value)
                {
                    _IsCanModifyParam = value;
                    this.OnPropertyChanged("IsCanModifyParam");
                }
            }
        }

        /// <summary>
        /// TimeSignal, AllTimeSignal and AllPosion are plain storage; their setters raise no
        /// PropertyChanged, so bound views do not see reassignments.
        /// </summary>
        private Signal _timeSignal;
        private List<Signal> _allTimeSignal;
        private List<int> _allPosion;

        public Signal TimeSignal
        {
            get
            {
                return _timeSignal;
            }
            set
            {
                _timeSignal = value;
            }
        }

        public List<Signal> AllTimeSignal
        {
            get
            {
                return _allTimeSignal;
            }
            set
            {
                _allTimeSignal = value;
            }
        }

        public List<int> AllPosion
        {
            get
            {
                return _allPosion;
            }
            set
            {
                _allPosion = value;
            }
        }

        /// <summary>
        /// Returns null when the signal cannot fit a 64-bit frame, so callers must check the
        /// result. With data format 0, start plus length must not exceed 64; start 60 with length 8
        /// gives 68 and is rejected. With any other format only the start is checked, so start 60
        /// with length 8 is accepted and start 64 is rejected.
        /// </summary>
        public static WPFChannel CreateWPFChannel(WPFMessage message, CANSignalParam SignalParam, int id, String Name)
        {
            if ((SignalParam.m_nDataFormat == 0) &&
               (SignalParam.m_nLength + SignalParam.m_nStartPos > 64))
            {
                return null;
            }
            if (SignalParam.m_nDataFormat != 0 
                && SignalParam.m_nStartPos > 63)
            {
                return null;
            }

            WPFChannel result = new WPFChannel();
            result.m_WPFMessage = message;
            result.m_CANSignalParam = SignalParam;
            // No handler is attached yet, so these assignments raise PropertyChanged without
            // effect and only fill the fields.
            result.ChnStatus = (SignalParam.m_bUsed ? 1 : 0);
            result.ChnName = SignalParam.m_cName;
            result.ChnUnit = SignalParam.m_cUnit;
            result.StartIndex = SignalParam.m_nStartPos;
            result.DataLength = SignalParam.m_nLength;
            result.Coefficient = SignalParam.m_fFactor;
            result.Offset = SignalParam.m_fOffset;
            result.Dataformat = (chnDataFormat)SignalParam.m_nDataFormat;
            result.MaxScale = SignalParam.m_fMaximum;
            result.MinScale = SignalParam.m_fMinimum;
            result.DataType = (chnDataType)SignalParam.m_nDataType;
            result.ID = id;
            // The message ID becomes uppercase hexadecimal with an "h" suffix; for example, 291
            // gives "123h", while DDId keeps the decimal "291".
            result.HexId = Convert.ToString(message.ID, 16).ToUpper() + "h";
            result.DDId = message.ID.ToString();
            result.ShowID = Convert.ToString(message.ID, 16).ToUpper() + "h";
            result.IsAuto = false;
            result.ForeBrush = WPFChannel.GetParamColor(SignalParam.m_Color);
            result.ValueType = SignalParam.m_nValueType;
            result.OutputValue = SignalParam.m_nOutputValue;
            // Only AllPosion gets an empty list here; TimeSignal and AllTimeSignal stay null until
            // assigned.
            result.AllPosion = new List<int>();

          
            // The passed Name is a display fallback only; the name in m_CANSignalParam is not
            // changed here, and later lookups in ModifyCANSignalParam use that stored name.
            if (string.IsNullOrEmpty(result.ChnName))
            {
                result.ChnName = Name;
            }
            // A stored color of 0 would decode to a fully transparent brush, so a random brush is
            // chosen and written back through the message parameters.
            if (SignalParam.m_Color == 0)
            {
                result.ForeBrush = WPFChannel.GetRandomBrush();
                result.ModifyCANSignalParam(ChannelParamType.Channel_Color);
            }
            return result;
        }
        /// <summary>
        /// The int is read as packed ARGB with alpha in the top byte; for example, 0xFF00FF00 gives
        /// opaque green. The drawing color only splits the channels to build the WPF color.
        /// </summary>
        private static Brush GetParamColor(int color)
        {
            System.Drawing.Color color1 = System.Drawing.Color.FromArgb(color);
            System.Windows.Media.Color color2 = System.Windows.Media.Color.FromArgb(color1.A, color1.R, color1.G, color1.B);

            return new SolidColorBrush(color2);
        }
        /// <summary>
        /// Clips the length so the signal ends at bit 64; for example, length 16 at start 56
        /// becomes 8. The start comes from the argument, not StartIndex, and the parameter object
        /// is updated directly without the refresh and lookup done by ModifyCANSignalParam. Returns
        /// true only when clipping happened.
        /// </summary>
        public bool SetAutoLength(int startIndex)
        {
            bool isSuccess = false;
            if (this.DataLength + startIndex > 64)
            {
                this.DataLength = 64 - startIndex;                
                m_CANSignalParam.SetLength(this.DataLength);
                isSuccess = true;
            }
            return isSuccess;
        }
        public static Brush GetRandomBrush()
        {
            // Seeded from the hash code of a newly created object rather than the default
            // clock-based seed.
            Random ran = new Random(new object().GetHashCode());
            // The upper bound of Next is exclusive, so the first component lies in 127 to 254 and
            // the others in 1 to 254; FromRgb makes the color fully opaque.
            byte blue = (byte)ran.Next(127, 255);
            byte red = (byte)ran.Next(1, 255);
            byte green = (byte)ran.Next(1, 255);

            Color color = System.Windows.Media.Color.FromRgb(blue, red, green);
            Brush b = new SolidColorBrush(color);

            return b;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is null when nothing is subscribed, so it is checked before raising.
        /// </summary>
        private void OnPropertyChanged(String name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
