/*
 * Wraps one acquisition signal as a row object for grid-style binding: the display name, unit and
 * latest value raise PropertyChanged, and the collected samples sit in an observable list. The
 * constructor subscribes to the signal's name, unit, base and data events, and Dispose detaches
 * them again. AddValue reads one sample or an average from stored data, rounds it, and appends it
 * both to SignalValues and to a companion stat signal. LineRegress replaces every collected value
 * with a least-squares line and records that in LineRegressInfo, while HuiGuiCheXiao restores the
 * backed-up values. YBHChannel builds its name differently, and LineRegressInfo carries the
 * regression state to and from XML.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Algorithm;
using Display;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;


/* Channels are used to make it easy to display like DataGrid. */
namespace ViewControl
{
    /// <summary>Presents a channel.</summary>
    public class BaseChannel : INotifyPropertyChanged
    {
        #region 成员
        private const int DigitalCount = 3;
        /// <summary>
        /// Source signal set once by the constructor; every read, time conversion and event
        /// subscription in this class goes through it.
        /// </summary>
        protected Signal m_Signal = null;
        /// <summary>
        /// Companion signal built from the source; AddVale appends each collected value to its
        /// buffer.
        /// </summary>
        private StatSignal m_StatSignal = null;
        /// <summary>
        /// Remembered so the name, unit and base event handlers can rebuild the display name in the
        /// same mode the user last chose.
        /// </summary>
        protected NameType m_NameType;
        /// <summary>
        /// Its serial is fixed at construction, and LineRegress and HuiGuiCheXiao update it.
        /// Callers only ever receive clones of it.
        /// </summary>
        protected LineRegressInfo m_LineRegressInfo;
        #endregion

        #region 构造函数
        public BaseChannel(Signal signal, NameType nameType)
        {
            // Detaching first means AddEvent at the end leaves each of the four handlers attached
            // once for this signal.
            RemoveEvent(signal);
            m_Signal = signal;
            m_StatSignal = StatSignal.CreateStatSignal(signal);
            
            // This virtual call runs in the base constructor, so YBHChannel's override executes
            // before YBHChannel's own constructor body has set DataType.
            ChangeDisplayName(nameType);
            ChannelUnit = signal.GetUnit();
            SignalValues = new ObservableCollection<SignalValue>();
            RealTimeValue = new SignalValue();
            m_LineRegressInfo = new LineRegressInfo();
            // The serial is what IsSameLineRegressInfo compares first, which ties a regression
            // record to this signal.
            m_LineRegressInfo.m_SignalSerial = signal.GetSerialNumber();
            // Subscribed last, after RealTimeValue and the other fields exist, because a data
            // event dereferences RealTimeValue.
            AddEvent(signal);
        }
        #endregion

        #region 获取信号信息
        /// <summary>
        /// Takes the tag name or the detail text depending on the mode. An empty or null result
        /// falls back to a text fetched from MultiLanguage by id. Assigning DisplayName raises
        /// PropertyChanged so bound views refresh.
        /// </summary>
        protected virtual void ChangeDisplayName(NameType nameType)
        {
            m_NameType = nameType;
            string displayName = "";
            if (nameType == NameType.标记名称)
            {
                displayName = m_Signal.GetName();
            }
            else
            {
                displayName = m_Signal.GetSignalDetail();
            }
            if (string.IsNullOrEmpty(displayName))
            {
                displayName = MultiLanguage.GetText(33192);
            }

            DisplayName = displayName;
        }

        public Signal GetSourceSignal()
        {
            return m_Signal;
        }

        public Signal GetStatSignal()
        {
            return m_StatSignal;
        }
        #endregion

        #region ChangeNameType

        public void ChangeNameType(NameType nameType)
        {
            ChangeDisplayName(nameType);
        }
        #endregion
        #region DisplayName
        private string _DisplayName;
        /// <summary>Gets or sets the channel's display name.</summary>
        public string DisplayName
        {
            get { return _DisplayName; }
            set
            {
                _DisplayName = value;
                OnPropertyChanged("DisplayName");
            }
        }
        #endregion

        #region ChannelFormat
        private string _ChannelUnit;
        /// <summary>Gets or sets the channel's display unit.</summary>
        public string ChannelUnit
        {
            get { return _ChannelUnit; }
            set
            {
                _ChannelUnit = value;
                OnPropertyChanged("ChannelUnit");
            }
        }
        #endregion

        #region RealTimeValue
        private SignalValue _RealTimeValue;
        /// <summary>Gets or sets the channel's realtime value.</summary>
        public SignalValue RealTimeValue
        {
            get { return _RealTimeValue; }
            set
            {
                _RealTimeValue = value;
                OnPropertyChanged("RealTimeValue");
            }
        }
        #endregion

        #region Slope 和 Intercept
        /// <summary>
        /// 获取线性回归状态.
        /// </summary>
        /// <returns></returns>
        public LineRegressInfo GetLineRegressInfo()
        {
            // All fields are strings, bools, floats or a nullable bool, so the memberwise copy can
            // be changed by the caller without touching this channel's record.
            return m_LineRegressInfo.Clone();
        }
        #endregion

        #region GetSampleFreq
        /// <summary>
        /// 获取采样频率.
        /// </summary>
        /// <returns></returns>
        public float GetSampleFreq()
        {
            return m_Signal.GetSampleFreq();
        }

        /// <summary>
        /// 获取当前位置及对应的时间
        /// </summary>
        /// <param name="endPos"></param>
        /// <param name="time"></param>
        public void GetCurrentPosAndTime(out long endPos, out string time)
        {
            // The buffer end position is turned into seconds by dividing by the sample rate. For
            // example, 500 samples at 100 Hz give 5 s after the recording start, formatted as a
            // date and time.
            endPos = m_Signal.GetSerialBufferEndPos();
            time = GetSampleTime(endPos / (float)GetSampleFreq());
        }

        /// <summary>
        /// 根据横坐标获取时间.
        /// </summary>
        /// <param name="xValue"></param>
        /// <returns></returns>
        private string GetSampleTime(float xValue)
        {
            long startTime = m_Signal.GetStartSampleTime(0);
            int addMilSec;
            // The extra milliseconds output is discarded, and the format stops at whole seconds.
            string time = m_Signal.GetValueTime(startTime, xValue, 0, out addMilSec).ToString("yyyy-MM-dd HH:mm:ss");
            return time;
        }
        #endregion

        #region SignalValues
        /// <summary>Gets or sets the channel's signal.</summary>
        public ObservableCollection<SignalValue> SignalValues
        { get; set; }
        #endregion

        #region 事件
        private void AddEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventSignalNameChanged += SignalNameChangedEvent;
                signal.EventUnitChanged += SignalUnitChangedEvent;
                signal.EventBaseChanged += signal_EventBaseChanged;
                signal.EventDataChanged += SignalDataChangedEvent;
            }
        }

        private void RemoveEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventSignalNameChanged -= SignalNameChangedEvent;
                signal.EventUnitChanged -= SignalUnitChangedEvent;
                signal.EventBaseChanged -= signal_EventBaseChanged;
                signal.EventDataChanged -= SignalDataChangedEvent;
            }
        }

        private void SignalDataChangedEvent(object sender, DataChangedEventArgs e)
        {
            long serialPos = this.m_Signal.GetSerialBufferEndPos();
            // Zero means nothing has been buffered yet, so serialPos - 1 below would not be a
            // valid position.
            if (serialPos == 0)
            {
                return;
            }

            float[] valueArray = null;
            float[] xValues = null;
            // Reads a count of one starting at the last written position, so the result is the
            // most recent sample only.
            this.m_Signal.ReadSerialDataFromBuffer(0, serialPos - 1, 1, ref valueArray, ref xValues);
            if(valueArray.Length == 0)
            {
                return;
            }
            float value = GetValue(valueArray[0]);

            // Mutates the existing RealTimeValue instead of assigning a new one, so this class
            // raises no PropertyChanged for the RealTimeValue property here. The backup is kept
            // equal to the value.
            RealTimeValue.Value = value;
            RealTimeValue.m_BackUpValue = value;
        }

        void signal_EventBaseChanged(object sender, SignalEventArgs e)
        {
            ChangeDisplayName(m_NameType);
        }

        private void SignalUnitChangedEvent(object sender, SignalInfoChangeEventArgs e)
        {
            // The new unit is read from the signal carried in the event args, not from m_Signal.
            ChannelUnit = e.datachangesignal.GetUnit();
        }

        private void SignalNameChangedEvent(object sender, SignalInfoChangeEventArgs e)
        {
            ChangeDisplayName(m_NameType);
        }

        public void Dispose()
        {
            // Detaching stops the signal from calling back into this channel after it is
            // discarded.
            RemoveEvent(m_Signal);
        }
        #endregion

        #region 交互保存

        /// <summary>
        /// 获取数据值.
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="aveCount"></param>
        /// <returns></returns>
        private float[] GetData(long startPos, long aveCount)
        {
            Signal srcSignal = null;
            // For a realtime signal, stored samples are read from its associated signal. Otherwise
            // the signal itself is read. An absent source yields an empty array instead of a read.
            if (m_Signal.IsRealTime())
            {
                srcSignal = m_Signal.AssicateSignal;
            }
            else
            {
                srcSignal = m_Signal;
            }
            if(srcSignal == null)
            {
                return new float[0];
            }
            
            float[] valueArray = null;
            float[] timeArray = null;
            // Reads aveCount samples from file starting at startPos, with the first argument 0 as
            // in the other reads in this class.
            srcSignal.ReadSerialDataFromFile(0, startPos, aveCount, ref valueArray, ref timeArray);
            return valueArray;
        }

        /// <summary>
        /// 获取采集值.
        /// </summary>
        /// <param name="startPos"></param>
        public void AddValue(long startPos, string sampleStatus, string getValueTime)
        {
            float[] valueArray = GetData(startPos, 1);
            float value = 0f;
            // Anything other than exactly one returned sample leaves the value at 0, and that 0 is
            // still added as a row.
            if (valueArray.Length == 1)
            {
                value = valueArray[0];
            }

            SignalValue signalValue = GetValue(value, startPos, sampleStatus, getValueTime, false, 0);
            AddVale(signalValue);
        }

        /// <summary>
        /// 获取采集均值.
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="aveCount"></param>
        public void AddValue(long startPos, long aveCount, string sampleStatus, string getValueTime)
        {
            float[] valueArray = GetData(startPos, aveCount);
            float value = 0f;
            // Averages only when the full count came back. For example, aveCount 5 with values 1,
            // 2, 3, 4, 5 gives 3, and a short read gives 0.
            if (valueArray.Length == aveCount)
            {
                value = valueArray.Average();
            }

            SignalValue signalValue = GetValue(value, startPos, sampleStatus, getValueTime, true, aveCount);
            AddVale(signalValue);
        }

        /// <summary>
        /// Appends the row for the grid, writes the same value into the stat signal at its x
        /// position in seconds, and then fires that signal's data-changed event so its views pick
        /// up the new point.
        /// </summary>
        private void AddVale(SignalValue signalValue)
        {
            SignalValues.Add(signalValue);
            this.m_StatSignal.SaveStatDataToBuffer(0, 0, signalValue.Value, signalValue.m_XValue);
            this.m_StatSignal.FireDataChangedEvent(false);
        }

        /// <summary>
        /// 获取数据,处理之后的数据.
        /// </summary>
        /// <param name="yValue"></param>
        /// <returns></returns>
        private float GetValue(float yValue)
        {
            // Both realtime and collected values go through this ExtFun.Round call with 3, so they
            // are processed the same way.
            float value = ObdeVio.ExtFun.Round(yValue, 3);
            return value;
        }

        /// <summary>
        /// 根据y获取SignalValue.
        /// </summary>
        /// <param name="yValue"></param>
        /// <returns></returns>
        private SignalValue GetValue(float yValue, long dataPos, string sampleStatus, string getValueTime, bool isAve, long aveCount)
        {
            float value = GetValue(yValue);
            // m_XValue is the position in seconds. For example, position 250 at 50 Hz gives 5.0.
            // m_BackUpValue keeps the collected value so HuiGuiCheXiao can restore it after a
            // regression.
            SignalValue signalValue = new SignalValue()
            {
                Value = value,
                m_XValue = dataPos / (float)GetSampleFreq(),
                m_DataPos = dataPos,
                m_BackUpValue = value,
                SampleStatus = sampleStatus,
                GetValueTime = getValueTime,
                m_IsAve = isAve,
                m_AveCount = aveCount,
            };

            return signalValue;
        }
        #endregion

        #region 回归
        /// <summary>
        /// 回归.
        /// 
        /// </summary>
        /// <param name="lstVal"></param>
        public void LineRegress(List<SignalValue> lstVal)
        {
            // Fits the line through the (x in seconds, Value) pairs of the supplied list only,
            // then applies it to every row in SignalValues.
            List<float> lstY = new List<float>();
            List<float> lstX = new List<float>();
            for (int i = 0; i < lstVal.Count; i++)
            {
                lstX.Add(lstVal[i].m_XValue);
                lstY.Add(lstVal[i].Value);
            }

            float slope;
            float intercept;
            LeastSquare.Cal(lstX.ToArray(), lstY.ToArray(), out slope, out intercept);

            LineRegress(slope, intercept);
        }

        /// <summary>
        /// 回归.
        /// </summary>
        /// <param name="slope"></param>
        /// <param name="intercept"></param>
        public void LineRegress(float slope, float intercept)
        {
            // Each row becomes x·slope + intercept. For example, with slope 2 and intercept 1, a
            // row at x = 3 becomes 7. m_BackUpValue is left untouched for undoing.
            for (int i = 0; i < SignalValues.Count; i++)
            {
                SignalValue signalValue = SignalValues[i];
                signalValue.Value = signalValue.m_XValue * slope + intercept;
            }

            m_LineRegressInfo.m_IsRegress = true;
            m_LineRegressInfo.m_Slop = slope;
            m_LineRegressInfo.m_Intercept = intercept;
        }

        /// <summary>
        /// Restores every row from its backup and clears the regress flag. The last slope and
        /// intercept stay in the record.
        /// </summary>
        public void HuiGuiCheXiao()
        {
            for (int i = 0; i < SignalValues.Count; i++)
            {
                SignalValue signalValue = SignalValues[i];
                signalValue.Value = signalValue.m_BackUpValue;
            }

            m_LineRegressInfo.m_IsRegress = false;
        }
        #endregion

        #region INotifyPropertyChanged成员

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region 保存
        /// <summary>
        /// Writes one SignalValue child per collected row, creating each element through the owner
        /// document so it can be appended to valuesNode.
        /// </summary>
        public void SaveGetValueLayOut(XmlElement valuesNode)
        {
            XmlElement temp;
            foreach (SignalValue signalValue in this.SignalValues)
            {
                temp = valuesNode.OwnerDocument.CreateElement("SignalValue");
                signalValue.SaveLayOut(temp);
                valuesNode.AppendChild(temp);
            }
        }

        /// <summary>
        /// Static: builds new SignalValue objects from the SignalValue children and returns them
        /// without touching any channel. It returns an empty list when there are none.
        /// </summary>
        public static List<SignalValue> LoadGetValueLayOut(XmlNode node)
        {
            List<SignalValue> lstValue = new List<SignalValue>();
            XmlNodeList nodeList = node.SelectNodes("SignalValue");
            if (nodeList != null && nodeList.Count > 0)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    SignalValue signalValue = new SignalValue();
                    signalValue.LoadLayOut(nodeList[i]);
                    lstValue.Add(signalValue);
                }
            }

            return lstValue;
        }
        #endregion
    }

    class YBHChannel : BaseChannel
    {
        /// <summary>
        /// The base constructor has already run the override of ChangeDisplayName. DataType falls
        /// back to an empty string when the signal has no YBHDataType parameter.
        /// </summary>
        public YBHChannel(Signal signal, NameType nameType)
            : base(signal, nameType)
        {
            object yBHDataType;

            if (signal.GetParamValue("YBHDataType", null, out yBHDataType))
            {
                DataType = yBHDataType.ToString();
            }
            else
            {
                DataType = "";
            }
        }

        /// <summary>
        /// The name comes from the first source signal plus the YBHType parameter in brackets. For
        /// example, source "A" with type "X" gives "A(X)". With no source signals the name is
        /// empty, and there is no fallback text as in the base class.
        /// </summary>
        protected override void ChangeDisplayName(NameType nameType)
        {
            m_NameType = nameType;
            string displayName = "";
            List<Signal> lstSignal = m_Signal.GetSourceSignals();
            if (lstSignal.Count > 0)
            {
                displayName += lstSignal[0].GetName();

                object yBHType;
                if (m_Signal.GetParamValue("YBHType", null, out yBHType))
                {
                    displayName += "(";
                    displayName += yBHType.ToString();
                    displayName += ")";
                }
            }

            DisplayName = displayName;
        }

        public string DataType
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Plain mutable record of one signal's regression state, with XML element names for saving and
    /// loading it.
    /// </summary>
    public class LineRegressInfo
    {
        public const string XML_LineRegressInfos = "LineRegressInfos";
        public const string XML_LineRegressInfo = "LineRegressInfo";
        private const string XML_SignalSerial = "SignalSerial";
        private const string XML_IsRegress = "IsRegress";
        private const string XML_Slop = "Slop";
        private const string XML_Intercept = "Intercept";
        private const string XML_IsYingLi = "IsYingLi";

        public string m_SignalSerial;
        public bool m_IsRegress;
        public float m_Slop;
        public float m_Intercept;
        /// <summary>
        /// Tri-state value: null means unset. It is saved as -1, 1 or 0.
        /// </summary>
        public bool? m_IsYingLi;

        public LineRegressInfo()
        {
            m_SignalSerial = "";
            m_IsRegress = false;
            m_Slop = 0f;
            m_Intercept = 0f;
            m_IsYingLi = null;
        }

        /// <summary>
        /// 两个是否相同.
        /// </summary>
        /// <param name="info1"></param>
        /// <param name="info2"></param>
        /// <returns></returns>
        public static bool IsSameLineRegressInfo(LineRegressInfo info1, LineRegressInfo info2)
        {
            // Two records match when their serials are equal and their m_IsYingLi values are both
            // null or both set to the same bool. The regress flag, slope and intercept are not
            // compared.
            bool isSame = false;
            if (info1.m_SignalSerial == info2.m_SignalSerial)
            {
                if(!info1.m_IsYingLi.HasValue && !info2.m_IsYingLi.HasValue)
                {
                    isSame = true;
                }
                else if (info1.m_IsYingLi.HasValue && info2.m_IsYingLi.HasValue)
                {
                    if (info1.m_IsYingLi.Value == info2.m_IsYingLi.Value)
                    {
                        isSame = true;
                    }
                }
            }

            return isSame;
        }

        #region 克隆
        public LineRegressInfo Clone()
        {
            return MemberwiseClone() as LineRegressInfo;
        }
        #endregion

        #region 保存.
        public void SaveLayOut(XmlElement element)
        {
            element.AddChild(XML_SignalSerial, this.m_SignalSerial);
            element.AddChild(XML_IsRegress, this.m_IsRegress);
            element.AddChild(XML_Slop, this.m_Slop);
            element.AddChild(XML_Intercept, this.m_Intercept);
            // Maps the nullable bool to an int for XML: null becomes -1, true becomes 1 and false
            // becomes 0.
            int isYingLi;
            if(!m_IsYingLi.HasValue)
            {
                isYingLi = -1;
            }
            else if(m_IsYingLi.Value)
            {
                isYingLi = 1;
            }
            else
            {
                isYingLi = 0;
            }
            element.AddChild(XML_IsYingLi, isYingLi);
        }

        public void LoadLayOut(XmlNode node)
        {            
            node.GetValue(XML_SignalSerial, ref this.m_SignalSerial);
            node.GetValue(XML_IsRegress, ref this.m_IsRegress);
            node.GetValue(XML_Slop, ref this.m_Slop);
            node.GetValue(XML_Intercept, ref this.m_Intercept);
            // Starts at -1 so that, if GetValue leaves it unchanged, the result is null. Any
            // stored number other than -1 or 1 loads as false.
            int isYingLi = -1;
            node.GetValue(XML_IsYingLi, ref isYingLi);
            if(isYingLi == -1)
            {
                m_IsYingLi = null;
            }
            else if(isYingLi == 1)
            {
                m_IsYingLi = true;
            }
            else
            {
                m_IsYingLi = false;
            }
        }
        #endregion
    }
}
