/*
 * Wraps one acquisition signal for a value-recording view. It keeps the display name and unit in
 * step with the signal through the signal's events, and holds a list of recorded SignalValue
 * entries, mirroring each new entry into a statistics signal created from the source. Readings
 * come either from the newest sample of the signal's serial buffer or from an average over a
 * window. Each reading is formatted to m_DigitalCount decimals and stored with a backup of its
 * unformatted text, so that ChangeDigitalCount can reformat it later. Subclasses override the
 * value and colour hooks, and Dispose detaches the signal handlers.
 */
using System.Collections.Generic;
using System.Windows;
using Channel;
using System.Drawing;
using System.Linq;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 通道
    /// </summary>
    public class BaseChannel
    {
        protected Signal m_Signal;

        private StatSignal m_StatSignal;

        /// <summary>
        /// totalDataCount seeds the running index used when saving entries into the statistics
        /// buffer. The unit is read once here and then kept current by SignalUnitChangedEvent once
        /// AddEvent has attached the handlers.
        /// </summary>
        public BaseChannel(Signal signal, NameType nameType,
            int digitalCount,
            long totalDataCount)//总数
        {
            RemoveEvent(signal);

            this.m_Signal = signal;
            this.m_StatSignal = StatSignal.CreateStatSignal(signal);

            this.m_DigitalCount = digitalCount;

            this.ChangeDisplayName(nameType);
            this.ChannelUnit = signal.GetUnit();

            this.SignalValues = new List<SignalValue>();

            this.RealOrBalanceValue = new SignalValue();

            this.m_TotalDataCount = totalDataCount;

            AddEvent(signal);
        }

        #region 更改

        /// <summary>
        /// Accepts any string that float.TryParse accepts, after rejecting null and empty, so
        /// non-numeric markers pass through reformatting unchanged.
        /// </summary>
        private static bool IsNum(string str)
        {
            float val;
            if (!string.IsNullOrEmpty(str) && float.TryParse(str, out val))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reformats from the backup text rather than from the shown text, so precision lowered
        /// once can be raised again later.
        /// </summary>
        private string GetRightValueAfterChangeDigitalCount(string str)
        {
            if (IsNum(str))
            {
                return GetValue(ObdeVio.ExtFun.ToFloat(str));
            }

            return str;
        }

        /// <summary>
        /// Rewrites only the shown Value of the live reading and of every recorded entry, always
        /// from m_BackUpValue, so repeated changes do not compound rounding; YValue and the
        /// statistics buffer are left as they were.
        /// </summary>
        public void ChangeDigitalCount(int digitalCount)
        {
            this.m_DigitalCount = digitalCount;

            this.RealOrBalanceValue.ChangeValue(GetRightValueAfterChangeDigitalCount(RealOrBalanceValue.m_BackUpValue));

            foreach (var item in this.SignalValues)
            {
                item.ChangeValue(GetRightValueAfterChangeDigitalCount(item.m_BackUpValue));
            }
        }
        #endregion

        #region 值

        /// <summary>
        /// Uses the short name for NameType.sname and the detailed description for any other type,
        /// falling back to a localized text when the result is empty. The type is stored so the
        /// name and base-change handlers can rebuild the same kind of name.
        /// </summary>
        protected virtual void ChangeDisplayName(NameType nameType)
        {
            this.m_NameType = nameType;

            string str = "";

            if (nameType == NameType.sname)
            {
                str = this.m_Signal.GetName();
            }
            else
            {
                str = this.m_Signal.GetSignalDetail();
            }

            if (string.IsNullOrEmpty(str))
            {
                str = MultiLanguage.GetText(38792);
            }

            this.DisplayName = str;
        }

        public Signal GetSourceSignal()
        {
            return this.m_Signal;
        }

        /// <summary>
        /// The statistics signal is created once in the constructor and receives one stored value
        /// per entry added through AddValue or AddAveValue.
        /// </summary>
        public Signal GetStatSignal()
        {
            return this.m_StatSignal;
        }

        public void ChangeNameType(NameType nameType)
        {
            ChangeDisplayName(nameType);
        }

        protected NameType m_NameType;

        private string _DisplayName;

        public string DisplayName
        {
            get { return _DisplayName; }
            set
            {
                _DisplayName = value;
            }
        }

        private string _ChannelUnit;

        public string ChannelUnit
        {
            get { return _ChannelUnit; }
            set
            {
                _ChannelUnit = value;
            }
        }

        private SignalValue _RealOrBalanceValue;

        public SignalValue RealOrBalanceValue
        {
            get { return _RealOrBalanceValue; }
            set { _RealOrBalanceValue = value; }
        }

        public float GetSampleFreq()
        {
            return this.m_Signal.GetSampleFreq();
        }

        /// <summary>
        /// Number of decimals passed to the formatter; the constructor always overwrites this
        /// default.
        /// </summary>
        int m_DigitalCount = 3;

        /// <summary>
        /// Running index into the statistics buffer. It is incremented before each save, so
        /// starting from 0 the first entry is saved at index 1.
        /// </summary>
        private long m_TotalDataCount = 0;

        /// <summary>
        /// A plain clear empties only the recorded list. Only when the flag is set is the
        /// statistics index reset to 0 and its buffer reset; otherwise numbering continues after
        /// the last saved index.
        /// </summary>
        public void ClearData(bool isClearStatSiganlBuffer = false)
        {
            ClearData(this);

            if (isClearStatSiganlBuffer)
            {
                this.m_TotalDataCount = 0;
                this.m_StatSignal.ResetBuffer();
            }
        }

        public static void ClearData(BaseChannel chn)
        {
            chn.SignalValues.Clear();
        }

        /// <summary>
        /// Clears each channel's list and then empties the outer list itself, so the caller ends up
        /// holding no channels.
        /// </summary>
        public static void ClearData(List<BaseChannel> lstChn)
        {
            for (int i = 0; i < lstChn.Count; i++)
            {
                BaseChannel.ClearData(lstChn[i]);
            }

            lstChn.Clear();
        }

        /// <summary>
        /// Applies the list overload to every inner list and then clears the outer list.
        /// </summary>
        public static void ClearData(List<List<BaseChannel>> lstlstChannel)
        {
            for (int i = 0; i < lstlstChannel.Count; i++)
            {
                BaseChannel.ClearData(lstlstChannel[i]);
            }

            lstlstChannel.Clear();
        }

        /// <summary>
        /// Default colour for every value; subclasses choose a colour from the backup text.
        /// </summary>
        protected virtual Color GetFontBrush(string str)
        {
            return Color.Black;
        }

        /// <summary>
        /// Takes the last data section that exists between 0 and the serial buffer end and uses its
        /// final sample index. For example, a last section starting at 1000 with 200 samples gives
        /// endPos 1199. No sections, or a negative result, gives 0, and the time string is produced
        /// for that position.
        /// </summary>
        public void GetCurrentPosAndTime(out long endPos, out string time)
        {
            List<DATAPOS> existsWrongSection = null;
            m_Signal.GetExistDatSection(0,
               0,
               m_Signal.GetSerialBufferEndPos(),
               out existsWrongSection);

            if (existsWrongSection != null && existsWrongSection.Count > 0)
            {
                var lastDataPos = existsWrongSection[existsWrongSection.Count - 1];

                endPos = lastDataPos.nTotalDataPos + lastDataPos.nPerDataCount - 1;

                if (endPos < 0)
                {
                    endPos = 0;
                }
            }
            else
            {
                endPos = 0;
            }

            time = GetSampleTime(endPos);
        }

        /// <summary>
        /// Converts the sample index to seconds by dividing by the sample rate, e.g. pos 500 at 100
        /// Hz is 5 s. It then offsets that from the signal's start time and formats the result to
        /// milliseconds.
        /// </summary>
        public string GetSampleTime(long pos)
        {
            var second = pos / (float)this.GetSampleFreq();

            var startSampleTime = m_Signal.GetStartSampleTime(0);

            int precise;
            string time = m_Signal.GetValueTime(startSampleTime, second, 0, out precise, 0).ToString("yyyy-MM-dd HH:mm:ss.fff");

            return time;
        }

        /// <summary>
        /// 缓存数据
        /// </summary>
        public List<SignalValue> SignalValues { get; set; }

        /// <summary>
        /// Gives an X range of 0 to the entry count, or 0 to 10 when nothing is recorded, so the
        /// axis always has a span.
        /// </summary>
        public void GetXMaxMin(out float min, out float max)
        {
            min = 0;

            if (SignalValues.Count > 0)
            {
                max = SignalValues.Count;
            }
            else
            {
                max = 10;
            }
        }

        #endregion

        /// <summary>
        /// 总时间
        /// </summary>
        public float GetTotalTime()
        {
            // Total samples divided by the sample rate, e.g. 6000 samples at 200 Hz is 30 s.
            return this.m_Signal.GetTotalDataCount() / (float)this.m_Signal.GetSampleFreq();
        }

        /// <summary>
        /// 存在数据
        /// </summary>
        public bool IsExistData()
        {
            return this.SignalValues.Count > 0;
        }

        #region private

        private void AddEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventSignalNameChanged += SignalNameChangedEvent;
                signal.EventUnitChanged += SignalUnitChangedEvent;
                signal.EventBaseChanged += signal_EventBaseChanged;
            }
        }

        private void RemoveEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventSignalNameChanged -= SignalNameChangedEvent;
                signal.EventUnitChanged -= SignalUnitChangedEvent;
                signal.EventBaseChanged -= signal_EventBaseChanged;
            }
        }

        /// <summary>
        /// Updates the live reading in place through the overridable GetShowStringFromBuffer and
        /// recolours it from its backup text; recorded entries are not touched.
        /// </summary>
        public void RefreshRealOrBalanceValue()
        {
            string str;
            string backstr;
            float yValue;
            GetShowStringFromBuffer(out str, out backstr, out yValue);

            RealOrBalanceValue.Value = (str);
            RealOrBalanceValue.YValue = (yValue);
            RealOrBalanceValue.m_BackUpValue = backstr;
            RealOrBalanceValue.FontColor = GetFontBrush(backstr);
        }

        /// <summary>
        /// A base change can alter the name or detail, so the name is rebuilt with the stored type.
        /// </summary>
        private void signal_EventBaseChanged(object sender, Algorithm.SignalEventArgs e)
        {
            ChangeDisplayName(m_NameType);
        }

        private void SignalUnitChangedEvent(object sender, SignalInfoChangeEventArgs e)
        {
            this.ChannelUnit = e.datachangesignal.GetUnit();
        }

        private void SignalNameChangedEvent(object sender, SignalInfoChangeEventArgs e)
        {
            ChangeDisplayName(m_NameType);
        }

        #endregion

        /// <summary>
        /// Clears the recorded entries but keeps the statistics buffer and index, then detaches the
        /// three handlers so the signal stops calling back into this channel.
        /// </summary>
        public void Dispose()
        {
            this.ClearData(false);

            RemoveEvent(m_Signal);
        }

        /// <summary>
        /// 从文件提取数据：原始数据（验证）
        /// </summary>
        protected float[] GetData(long startPos, long dataCount)
        {
            // A real-time signal is read through its associated signal, and any other signal is
            // read directly; if there is no signal to read, an empty array is returned.
            Signal ss = null;
            if (m_Signal.IsRealTime())
            {
                ss = m_Signal.AssicateSignal;
            }
            else
            {
                ss = m_Signal;
            }

            if (ss == null)
            {
                return new float[0];
            }

            float[] valBuffer2 = null;
            float[] tag = null;

            ss.ReadSerialDataFromFile(0, startPos, dataCount, ref valBuffer2, ref tag, false);

            return valBuffer2;
        }

        /// <summary>
        /// All outputs default to "0" when the buffer has no sample. Otherwise the newest sample is
        /// shown formatted, its full ToString text becomes the backup, and the raw value becomes Y.
        /// </summary>
        protected virtual void GetShowStringFromBuffer(out string showString, out string backUpShowString, out float yValue)
        {
            showString = "0";
            backUpShowString = "0";
            yValue = 0;

            float newBufferData;
            var res = GetNewBufferData(out newBufferData);
            if (!res)
            {
                return;
            }

            showString = GetValue(newBufferData);
            backUpShowString = (newBufferData).ToString();
            yValue = (newBufferData);
        }

        /// <returns>false:无数据</returns>
        protected bool GetNewBufferData(out float val)
        {
            val = 0;

            // The buffer end position is exclusive: 0 means the buffer is empty, and the newest
            // sample sits at endPos - 1, from which exactly one value is read.
            var endPos = m_Signal.GetSerialBufferEndPos();

            if (endPos == 0)
            {
                return false;
            }

            float[] tag1 = null;
            float[] valBuffer1 = null;

            m_Signal.ReadSerialDataFromBuffer(0, endPos - 1, 1, ref valBuffer1, ref tag1, false);

            if (valBuffer1.Length == 0)
            {
                return false;
            }

            val = valBuffer1[0];

            return true;
        }

        protected virtual void GetCurrentValue(out string showString, out string backupShowString, out float newYValue)
        {
            // Records the live reading's YValue as it stands, so RefreshRealOrBalanceValue must
            // have run for the value to be current. The new Y is the formatted text parsed back,
            // so it matches what is shown rather than the raw value.
            var yValue = RealOrBalanceValue.YValue;
            showString = GetValue(yValue);
            backupShowString = (yValue).ToString();
            newYValue = ObdeVio.ExtFun.ToFloat(GetValue(yValue));
        }

        protected virtual void GetAveValue(long dataPos, long aveCount, out string showString, out string backupShowString, out float newYValue)
        {
            float val = 0;

            // A start position past the last buffered sample is pulled back to it, e.g. with a
            // buffer end of 100, dataPos 150 becomes 99. An empty buffer gives -1 and leaves
            // dataPos unchanged. The mean is taken over whatever the read returns, and is 0 when
            // nothing is read.
            var endPos = m_Signal.GetSerialBufferEndPos() - 1;

            if (endPos >= 0 && dataPos > endPos)
            {
                dataPos = endPos;
            }

            float[] tag = null;
            float[] buffer = null;
            m_Signal.ReadSerialDataFromBuffer(0, dataPos, aveCount, ref buffer, ref tag, false);

            if (buffer != null && buffer.Length > 0)
            {
                val = buffer.Average();
            }

            showString = GetValue(val);
            backupShowString = val.ToString();
            newYValue = ObdeVio.ExtFun.ToFloat(GetValue(val));
        }

        /// <summary>
        /// Removes the entry only when the index exists; an index at or past the end is ignored,
        /// and the statistics buffer is not changed.
        /// </summary>
        public void DealRecord(int recordIndex)
        {
            if (this.SignalValues.Count > recordIndex)
            {
                this.SignalValues.RemoveAt(recordIndex);
            }
        }

        /// <summary>
        /// Snapshots the live reading as a new entry stamped with position, status and time, stores
        /// it, and raises the statistics signal's data-changed event.
        /// </summary>
        public void AddValue(long startPos, string sampleStatus, string getValueTime)
        {
            string showString;
            string backupShowString;
            float newYValue;
            GetCurrentValue(out showString, out backupShowString, out newYValue);

            var signalVal = GetValue(newYValue, showString, backupShowString, GetFontBrush(backupShowString),
                startPos, sampleStatus, getValueTime);

            AddSignalValue(signalVal);

            m_StatSignal.FireDataChangedEvent(false);
        }

        /// <summary>
        /// Same as AddValue, except that the entry holds the mean of aveCount buffer samples
        /// starting at startPos.
        /// </summary>
        public void AddAveValue(long startPos, long aveCount, string sampleStatus, string getValueTime)
        {
            string showString;
            string backupShowString;
            float newYValue;
            GetAveValue(startPos, aveCount, out showString, out backupShowString, out newYValue);

            var signalVal = GetValue(newYValue, showString, backupShowString, GetFontBrush(backupShowString),
                startPos, sampleStatus, getValueTime);

            AddSignalValue(signalVal);

            m_StatSignal.FireDataChangedEvent(false);
        }

        /// <summary>
        /// 从文件加载值
        /// </summary>
        public void AddValue(List<SignalValue> lstSignalValue)
        {
            // Loaded entries are appended as they are, without advancing m_TotalDataCount or
            // saving to the statistics buffer; AddStatSignalBuffer does that separately with an
            // explicit index.
            foreach (var item in lstSignalValue)
            {
                SignalValues.Add(item);
            }
        }

        public void AddStatSignalBuffer(float val, int index)
        {
            this.m_StatSignal.SaveStatDataToBuffer(0, 0, val, index, null);
        }

        /// <summary>
        /// Incrementing before the save keeps the list entries and the statistics indices in step.
        /// </summary>
        private void AddSignalValue(SignalValue val)
        {
            m_TotalDataCount++;

            SignalValues.Add(val);

            this.m_StatSignal.SaveStatDataToBuffer(0, 0, val.YValue, m_TotalDataCount, null);
        }

        /// <summary>
        /// 根据数据得到默认字符串
        /// </summary>
        protected string GetValue(float yValue)
        {
            // Every shown value goes through this formatter, so m_DigitalCount governs all display
            // text.
            var showVal = ObdeVio.ExtFun.ToString(yValue, m_DigitalCount, "f");

            return showVal;
        }

        private SignalValue GetValue(float newYValue, string yValue, string backUpValue, Color fontColor,
            long dataPos, string sampleStatus, string getValueTime)
        {
            return new SignalValue()
            {
                YValue = newYValue,
                Value = yValue,
                m_BackUpValue = backUpValue,
                FontColor = fontColor,
                m_DataPos = dataPos,

                SampleStatus = sampleStatus,
                GetValueTime = getValueTime
            };
        }
    }
}
