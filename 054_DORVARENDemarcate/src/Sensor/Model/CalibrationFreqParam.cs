/*
 * Holds a list of calibration frequencies, each with an amplitude and a use flag, together with
 * the settings that generate that list, and raises change notifications so a bound view follows
 * edits. Building an instance seeds the list from the "Sensors/Freq" node of the sensor
 * configuration file. After that, CreateCaliBrationFreq rebuilds the list,
 * UpdateCalibrationFreqList resizes it, and Load replaces it. SortCalibrationFreqList keeps
 * entries ordered by frequency with Ids 1 to n, and the shrink step of UpdateCalibrationFreqList
 * depends on that numbering. Save and Load write and read one XML child element per setting, with
 * the whole list packed into a single text element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using System.Xml;
using System.Collections.ObjectModel;
using System.Globalization;

namespace DORVAREN.Demarcate.Sensor.Model
{
    /// <summary>
    /// CreateCaliBrationFreq, SortCalibrationFreqList and UpdateCalibrationFreqList edit the list
    /// in place, so a view bound to CalibrationFreqList keeps the same collection; only the
    /// property setter, which Load uses, swaps in a new one.
    /// </summary>
    public class CalibrationFreqParam : NotifyPropertyChanged
    {
        #region XML列名

        /// <summary>
        /// Each constant is both the element name used by Save and SetValue and the name passed to
        /// OnPropertyChanged by the matching property, so changing one alters the saved format and
        /// the notification name together.
        /// </summary>
        protected const string XML_FREQNUM = "FreqNum";
        protected const string XML_DEFAULTAMPLITUDE = "DefaultAmplitude";
        protected const string XML_AMPLITUDEUNIT = "AmplitudeUnit";
        protected const string XML_CALIBRATIONFREQLIST = "CalibrationFreqList";

        protected const string XML_STARTFREQ = "StartFreq";
        protected const string XML_ENDFREQ = "EndFreq";
        protected const string XML_AUTOFREQTYPE = "AutoFreqType";
        protected const string XML_MULTIPLE = "Multiple";

        #endregion
        /// <summary>
        /// These are the values stored in CalibrationFreq.IsUse. GetUsedFreqList keeps only entries
        /// equal to IsUse. New entries from UpdateCalibrationFreqList, CreateCaliBrationFreq and
        /// GetFreqFromXml start at IsUse, while SetValue reads the flag from saved text.
        /// </summary>
        public const int IsUse = 1;
        public const int NotUse = 0;
        public const float DefaultEndFreq = 5000f;
        public const int MaxShift = 10;
        private int freqNum;
        private string amplitudeUnit;
        private float defaultAmplitude;
        private float startFreq;
        private float endFreq;
        private bool autoFreqType;
        private string multiple;

        /// <summary>
        /// 标定频率
        /// </summary>
        private ObservableCollection<CalibrationFreq> calibrationFreqList = new ObservableCollection<CalibrationFreq>();

        /// <summary>
        /// Building an instance runs GetFreqFromXml, so it reads the sensor configuration file.
        /// FreqNum is set to the loaded count so the two agree at the start, while StartFreq and
        /// EndFreq stay 0 until they are set or loaded.
        /// </summary>
        public CalibrationFreqParam()
        {
            AmplitudeUnit = "g";
            DefaultAmplitude = 1f;
            calibrationFreqList = GetFreqFromXml();
            FreqNum = calibrationFreqList.Count;
            AutoFreqType = true;
            Multiple = "1";
        }

        public ObservableCollection<CalibrationFreq> CalibrationFreqList
        {
            get { return calibrationFreqList;}
            set
            {
                calibrationFreqList = value;
                OnPropertyChanged(XML_CALIBRATIONFREQLIST);
            }
        }
        /// <summary>
        /// 频率个数
        /// </summary>
        public int FreqNum
        {
            get { return freqNum; }
            set
            {
                freqNum = value;
                OnPropertyChanged(XML_FREQNUM);
            }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string AmplitudeUnit
        {
            get { return amplitudeUnit; }
            set
            {
                amplitudeUnit = value;
                OnPropertyChanged(XML_AMPLITUDEUNIT);
            }
        }
        /// <summary>
        /// 默认幅值
        /// </summary>
        public float DefaultAmplitude
        {
            get { return defaultAmplitude; }
            set
            {
                defaultAmplitude = value;
                OnPropertyChanged(XML_DEFAULTAMPLITUDE);
            }
        }
        /// <summary>
        /// 起始频率
        /// </summary>
        public float StartFreq
        {
            get { return startFreq; }
            set
            {
                startFreq = value;
                OnPropertyChanged(XML_STARTFREQ);
            }
        }
        /// <summary>
        /// 截止频率
        /// </summary>
        public float EndFreq
        {
            get { return endFreq; }
            set
            {
                endFreq = value;
                OnPropertyChanged(XML_ENDFREQ);
            }
        }
        /// <summary>
        /// 自动生成频率类型选择
        /// </summary>
        /// <remarks>
        /// 在GUI界面上以单选框的RadioButton控件绑定到 AutoFreqType 而上面的 FreqNum 则绑定到文本框TextBox控件
        /// </remarks>
        public bool AutoFreqType
        {
            get { return autoFreqType; }
            set
            {
                autoFreqType = value;
                OnPropertyChanged(XML_AUTOFREQTYPE);
            }
        }
        /// <summary>
        /// 倍数
        /// </summary>
        public string Multiple
        {
            get { return multiple; }
            set
            {
                multiple = value;
                OnPropertyChanged(XML_MULTIPLE);
            }
        }

        /// <summary>
        /// 根据频率个数重新生成CalibrationFreqList
        /// </summary>
        public void UpdateCalibrationFreqList()
        {
            // Resizes the list to FreqNum without touching existing frequencies, and equal counts
            // change nothing. Growing from Count 3 to FreqNum 5 adds two entries at 160 with
            // DefaultAmplitude, then sorts them into place and renumbers the Ids. Shrinking relies
            // on Ids running 1 to Count, as sorting, GetFreqFromXml and SetValue leave them: Count
            // 5 with FreqNum 3 removes Ids 4 and 5.
            int freqNum = FreqNum;
            
            //小变大
            if (freqNum > calibrationFreqList.Count)
            {
                int more = freqNum - calibrationFreqList.Count;//多了几个
                for (int count = 0; count < more; count++)
                {
                    CalibrationFreq calibrationFreq = new CalibrationFreq();
                    calibrationFreq.Freq = 160f;
                    calibrationFreq.Amplitude =  DefaultAmplitude;
                    calibrationFreq.IsUse = CalibrationFreqParam.IsUse;
                    calibrationFreqList.Add(calibrationFreq);
                }
                SortCalibrationFreqList();
            }
            //大变小
            else if (freqNum < calibrationFreqList.Count)
            {
                // Matches are copied with ToList before removal, so the collection is not changed
                // while the Where query is still reading it. A FreqNum of 0 or less removes every
                // entry, since all Ids are at least 1.
                var removelist = calibrationFreqList.Where(s => s.Id > freqNum).ToList();
                for (int count = 0; count < removelist.Count; count++)
                {
                    calibrationFreqList.Remove(removelist[count]);
                }
            }
        }

        /// <summary>
        /// 根据频率列表的值排序
        /// </summary>
        public void SortCalibrationFreqList()
        {
            // The sorted copy is made before Clear, because clearing first would leave nothing to
            // sort, and refilling the same collection keeps bound views attached. OrderBy is
            // stable, so equal frequencies keep their relative order. Ids are reassigned from 1:
            // frequencies 500, 160 and 80 become 80, 160 and 500 with Ids 1, 2 and 3.
            List<CalibrationFreq> tempList = calibrationFreqList.OrderBy(s => s.Freq).ToList();
            calibrationFreqList.Clear();
            for (int count = 0; count < tempList.Count; count++)
            {
                tempList[count].Id = count + 1;
                calibrationFreqList.Add(tempList[count]);
            }
        }

        /// <summary>
        /// 按规则生成频率列表
        /// </summary>
        public void CreateCaliBrationFreq()
        {
            // Clears and refills the existing collection, then sorts it, so Ids end as 1 to
            // FreqNum, and a FreqNum of 0 or less leaves the list empty. Multiple is parsed with
            // the current culture. Text that is not a number throws FormatException after the list
            // has already been cleared.
            ObservableCollection<CalibrationFreq> m_CalibrationFreqList = this.CalibrationFreqList;
            int freqNum = this.FreqNum;
            m_CalibrationFreqList.Clear();
            float startFreq = this.StartFreq;
            float endFreq = this.EndFreq;
            float defaultAmplitude = this.DefaultAmplitude;
            float dMultiple = float.Parse(Multiple);

            if (this.AutoFreqType)
            {
                for (int count = 0; count < freqNum; count++)
                {
                    // Spacing is linear and includes both ends: StartFreq 100, EndFreq 500 and
                    // FreqNum 5 give 100, 200, 300, 400 and 500. With a single frequency,
                    // StartFreq is used directly instead of dividing by zero.
                    float fFreq = freqNum > 1 ? startFreq + count * (endFreq - startFreq) / (freqNum - 1) : startFreq;
                    CalibrationFreq entity = new CalibrationFreq();
                    entity.Freq = fFreq;
                    entity.Amplitude = defaultAmplitude;
                    entity.IsUse = CalibrationFreqParam.IsUse;
                    m_CalibrationFreqList.Add(entity);
                }
            }
            else
            {
                for (int count = 0; count < freqNum; count++)
                {
                    // Each step multiplies by 2 to the power 1/Multiple, and EndFreq plays no
                    // part. StartFreq 100 with Multiple "3" gives about 100, 125.99, 158.74 and
                    // 200 for counts 0 to 3. Because count is divided by a float, the division is
                    // not an integer one. A Multiple of 0 yields NaN for the first entry.
                    double d = startFreq * Math.Pow(2, (double)(count / dMultiple));
                    CalibrationFreq entity = new CalibrationFreq();
                    entity.Freq = (float)d;
                    entity.Amplitude = defaultAmplitude;
                    entity.IsUse = CalibrationFreqParam.IsUse;
                    m_CalibrationFreqList.Add(entity);
                }
            }
            SortCalibrationFreqList();
        }

        /// <summary>
        /// 从xml获取频率参数
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<CalibrationFreq> GetFreqFromXml()
        {
            // The Freq text holds "freq,amplitude" pairs separated by ';', which is two fields,
            // unlike the three that Save writes. Empty pieces, such as the one after a trailing
            // ';', are skipped, and Ids count only the kept entries. Order follows the text, not
            // frequency.
            ObservableCollection<CalibrationFreq> m_CalibrationFreqList = new ObservableCollection<CalibrationFreq>();

            string xmlPath = DemarcateCfgFile.DemarcateSensorCfg;

            XmlDocument xmlDoc = Utility.NewXmlDoc(xmlPath);
            // SelectSingleNode returns null when the node is absent, so text without a Sensors or
            // Freq node throws NullReferenceException at the following member access.
            XmlNode root = xmlDoc.SelectSingleNode("Sensors");

            XmlNode item = root.SelectSingleNode("Freq");

            string strFreq = item.InnerText;
            string[] freqs = strFreq.Split(';');
            int id = 1;
            foreach (var a in freqs)
            {
                if (!string.IsNullOrEmpty(a))
                {
                    CalibrationFreq calibrationFreq = new CalibrationFreq();
                    calibrationFreq.Id = id;
                    // Numbers parse with the current culture. An entry without a comma throws
                    // IndexOutOfRangeException at the second field, fields after the second are
                    // ignored, and the use flag is set rather than read.
                    calibrationFreq.Freq = float.Parse(a.Split(',')[0]);
                    calibrationFreq.Amplitude = float.Parse(a.Split(',')[1]);
                    calibrationFreq.IsUse = CalibrationFreqParam.IsUse;
                    m_CalibrationFreqList.Add(calibrationFreq);
                    id++;
                }
            }
            return m_CalibrationFreqList;
        }

        #region 保存、读取xml

        /// <summary>
        /// Appends one child per setting under node. SetValue matches by name, so element order
        /// does not matter on reading. Scalar numbers use ToString with the current culture, and
        /// AutoFreqType is written as "True" or "False", which bool.Parse reads back. Calling Save
        /// twice on one node appends duplicate elements, and Load then applies the later copy last.
        /// </summary>
        public void Save(XmlElement node)
        {
            XmlElement freqnum = node.OwnerDocument.CreateElement(XML_FREQNUM);
            freqnum.InnerText = FreqNum.ToString();
            node.AppendChild(freqnum);

            XmlElement defaultamplitude = node.OwnerDocument.CreateElement(XML_DEFAULTAMPLITUDE);
            defaultamplitude.InnerText = DefaultAmplitude.ToString();
            node.AppendChild(defaultamplitude);

            XmlElement amplitudeunit = node.OwnerDocument.CreateElement(XML_AMPLITUDEUNIT);
            amplitudeunit.InnerText = AmplitudeUnit;
            node.AppendChild(amplitudeunit);

            XmlElement calibrationfreqlist = node.OwnerDocument.CreateElement(XML_CALIBRATIONFREQLIST);
            string finalResult = "";
            foreach (var a in CalibrationFreqList)
            {
                // Each entry is written as "freq,amp,isUse;". SetValue reads the same three fields
                // back. Numbers use invariant-culture formatting, and Load parses them the same way.
                finalResult += a.Freq.ToString(CultureInfo.InvariantCulture) + "," + a.Amplitude.ToString(CultureInfo.InvariantCulture) + "," + a.IsUse + ";";
            }
            calibrationfreqlist.InnerText = finalResult;            
            node.AppendChild(calibrationfreqlist);

            XmlElement startfreq = node.OwnerDocument.CreateElement(XML_STARTFREQ);
            startfreq.InnerText = StartFreq.ToString();
            node.AppendChild(startfreq);

            XmlElement endfreq = node.OwnerDocument.CreateElement(XML_ENDFREQ);
            endfreq.InnerText = EndFreq.ToString();
            node.AppendChild(endfreq);

            XmlElement autofreqtype = node.OwnerDocument.CreateElement(XML_AUTOFREQTYPE);
            autofreqtype.InnerText = AutoFreqType.ToString();
            node.AppendChild(autofreqtype);

            XmlElement multiple = node.OwnerDocument.CreateElement(XML_MULTIPLE);
            // A null Multiple throws NullReferenceException here, and the constructor starts it at
            // "1".
            multiple.InnerText = Multiple.ToString();
            node.AppendChild(multiple);
        }

        /// <summary>
        /// Applies each child element in document order through SetValue. Names that match no
        /// constant are ignored, and a setting missing from the node keeps its current value.
        /// FreqNum is read separately from the list and is not checked against the loaded entry
        /// count.
        /// </summary>
        public void Load(XmlNode node)
        {
        
            for (int count = 0; count < node.ChildNodes.Count; count++)
            {
                SetValue(node.ChildNodes[count], node.ChildNodes[count].Name, node.ChildNodes[count].InnerText);
            }
        }

        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case XML_FREQNUM:
                    // This writes the field directly, so no notification is raised, and TryParse
                    // stores 0 when the text is not an integer.
                    int.TryParse(strValue, out this.freqNum);
                    break;
                case XML_DEFAULTAMPLITUDE:
                    // This also bypasses the property, so a bound view is not told that
                    // DefaultAmplitude changed.
                    this.defaultAmplitude = SensorParam.ReadNumber(strValue);
                    break;
                case XML_AMPLITUDEUNIT:
                    this.AmplitudeUnit = strValue;
                    break;
                case XML_CALIBRATIONFREQLIST:
                    // This replaces the collection through the property, so a bound view is
                    // notified. Reading stops at the first empty entry.
                    CalibrationFreqList = new ObservableCollection<CalibrationFreq>();
                    int id = 1;
                    string[] calicationFreq = strValue.Split(';').ToArray();
                    for (int count = 0; count < calicationFreq.Length; count++)
                    {
                        string freq = calicationFreq[count];
                        if (string.IsNullOrEmpty(freq))
                            break;
                        CalibrationFreq instance = new CalibrationFreq();
                        instance.Id = id;
                        // Each entry needs the three "freq,amp,isUse" fields that Save writes. The
                        // two-field form read by GetFreqFromXml would throw
                        // IndexOutOfRangeException at the third field. Ids restart at 1 in saved
                        // order, without sorting.
                        instance.Freq = float.Parse(freq.Split(',')[0], CultureInfo.InvariantCulture);
                        instance.Amplitude = float.Parse(freq.Split(',')[1], CultureInfo.InvariantCulture);
                        instance.IsUse = int.Parse(freq.Split(',')[2]);
                        calibrationFreqList.Add(instance);
                        id++;
                    }
                    break;
                case XML_STARTFREQ:
                    this.StartFreq = SensorParam.ReadNumber(strValue);
                    break;
                case XML_ENDFREQ:
                    this.EndFreq = SensorParam.ReadNumber(strValue);
                    break;
                case XML_AUTOFREQTYPE:
                    // bool.Parse accepts "True" or "False" in any letter case and throws
                    // FormatException on other text, which stops Load partway with the earlier
                    // settings already applied.
                    this.AutoFreqType = bool.Parse(strValue);
                    break;
                case XML_MULTIPLE:
                    this.Multiple = strValue;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Returns an empty string when every entry passes and Freq is present; otherwise it
        /// returns one localized line per out-of-range entry, plus a final message when Freq is
        /// missing.
        /// </summary>
        public string CheckCalibrationFreqParam(float Freq)
        {
            bool IsExistFreq = false;
            string Result = "";
            foreach (var a in CalibrationFreqList)
            {
                // Freq is matched by exact float equality. Only the flag assignment depends on
                // this test, so the range check below runs for every entry.
                if (a.Freq == Freq)
                    IsExistFreq = true;

                    float f = a.Freq;
                    float g = a.Amplitude;
                    // d grows with amplitude and falls with the square of frequency. k is the
                    // amplitude at which d would equal 10, truncated down to two decimals and
                    // capped at 20, which matches the limits tested below. For f = 10 and g = 2,
                    // (2π·10)² ≈ 3947.8, d ≈ 14.04 and k ≈ 1.42, so the entry is reported; for f =
                    // 160 and g = 1, d ≈ 0.027.
                    float d = g * (float)(19.6 * Math.Sqrt(2.0)) / (float)Math.Pow(2 * Math.PI * f, 2) * 1000;
                    float k = 10f * (float)Math.Pow(2 * Math.PI * f, 2) / ((float)(19.6 * Math.Sqrt(2.0)) * 1000f);
                    k = (float)Math.Floor((double)(k * 100)) / 100;
                    k = k < 20 ? k : 20;
                    // An entry is reported when d exceeds 10, the amplitude exceeds 20, or the
                    // frequency lies outside 5 to 20000. A frequency of 0 makes d infinite and is
                    // also caught by f < 5.
                    if (d > 10 || g > 20 || f < 5 || f > 20000)
                    {
                        Result = Result + string.Format(MultiLanguage.GetText(37973), f, g, k) + Environment.NewLine;
                    }
            }
            // This message is appended when no entry equals Freq, including when the list is
            // empty.
            if (!IsExistFreq)
            {
                Result = Result + MultiLanguage.GetText(37966);
            }
            return Result;
        }
        /// <summary>
        /// 获取所有打钩的频率列表
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<CalibrationFreq> GetUsedFreqList()
        {
            // The new collection holds the same CalibrationFreq objects, in list order, whose flag
            // equals IsUse, and any other flag value counts as unchecked. Editing a returned entry
            // changes the main list, but adding to or removing from the result does not.
            ObservableCollection<CalibrationFreq> MyIsUseFreqList = new ObservableCollection<CalibrationFreq>();
            foreach (var a in CalibrationFreqList)
            {
                if (a.IsUse == IsUse)
                { 
                    MyIsUseFreqList.Add(a);
                }
            }
            return MyIsUseFreqList;
        }
    }

    /// <summary>
    /// One row of the calibration list. Id is the 1-based position given by sorting or loading, and
    /// IsUse is compared with CalibrationFreqParam.IsUse and NotUse. Every setter raises a
    /// notification under the property's own name.
    /// </summary>
    public class CalibrationFreq : NotifyPropertyChanged
    {
        private int id;
        private float freq;
        private float amplitude;
        private int isUse;

        /// <summary>
        /// ID
        /// </summary>
        public int Id
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// 频率
        /// </summary>
        public float Freq
        {
            get { return freq; }
            set
            {
                freq = value;
                OnPropertyChanged("Freq");
            }
        }
        /// <summary>
        /// 幅值
        /// </summary>
        public float Amplitude
        {
            get { return amplitude; }
            set
            {
                amplitude = value;
                OnPropertyChanged("Amplitude");
            }
        }
        /// <summary>
        /// 是否选中
        /// </summary>
        public int IsUse
        {
            get { return isUse; }
            set
            {
                isUse = value;
                OnPropertyChanged("IsUse");
            }
        }
    }
}
