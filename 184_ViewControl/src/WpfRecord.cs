/*
 * Bindable row for one working condition: its name, index, value type, per-signal values with
 * sample positions, capture time and averaging interval. It is saved as one pipe-separated line in
 * the form name|values|index|0|timeBinary|valueType|interval and can be loaded from that line or
 * from an XML node. ReCal recomputes the numeric values from the signals through DealData, using
 * each value's stored position. Name, index and time-text setters raise PropertyChanged so bound
 * views refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using Display;
using ObdeVio;

namespace ViewControl
{
    public class WpfRecord : INotifyPropertyChanged
    {
        private string _GongKuangName;
        /// <summary>
        /// 工况名
        /// </summary>
        public string GongKuangName
        {
            get
            {
                return _GongKuangName;
            }
            set
            {
                _GongKuangName = value;
                // XML_GONGKUANGNAME equals the property name, so bindings receive the correct
                // name.
                OnPropertyChanged(XML_GONGKUANGNAME);
            }
        }

        /// <summary>
        /// 值得类型（瞬时值，平均值）
        /// </summary>
        public ValueType ValueType { get; set; }

        /// <summary>
        /// 参数值集合
        /// </summary>        
        public SignalValue[] SignalValues { get; set; }

        /// <summary>
        /// 工况名在记录中的索引
        /// </summary>
        public const int GongKuangNameIndex = 0;

        private int _Index;
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                _Index = value;
                // XML_INDEX is "Index", matching this property's name.
                OnPropertyChanged(XML_INDEX);
            }
        }

        /// <summary>
        /// 记录时间
        /// </summary>
        private DateTime m_DataTime;
        /// <summary>
        /// Field 4 of the saved line holds this binary time.
        /// </summary>
        public const int AbsoluteTimeBinaryIndex = 4;
        public long AbsoluteTimeBinary
        {
            get
            {
                // ToBinary keeps the DateTime kind; LoadLayOut restores it with FromBinary.
                return m_DataTime.ToBinary();
            }
        }

        private string _GetValueTime;
        public string GetValueTime
        {
            get
            {
                return _GetValueTime;
            }
            set
            {
                _GetValueTime = value;
                OnPropertyChanged("GetValueTime");
            }
        }
        /// <summary>
        /// Keeps the raw time for saving and a display string for binding; both are set together.
        /// </summary>
        public void SetGetValueTime(DateTime dateTime)
        {
            m_DataTime = dateTime;

            this.GetValueTime = dateTime.ToString();
        }

        /// <summary>
        /// 值得类型的索引
        /// </summary>
        private const int ValueTypeIndex = 5;
        
        /// <summary>
        /// 平均值区间
        /// </summary>
        private const int AveDataTakenIntervalIndex = 6;
        /// <summary>
        /// Window length passed to DealData, which multiplies it by the sample rate; it defaults to
        /// 1 and is used only for average-type records.
        /// </summary>
        public float AveDataTakenInterval;

        /// <summary>
        /// WPF模型记录
        /// </summary>
        public WpfRecord()
        {
            this.GongKuangName = "";
            this.ValueType = ValueType.Point;
            AveDataTakenInterval = 1;
        }

        /// <summary>
        /// 是否值集合存在值
        /// </summary>
        public bool IsExistValues
        {
            get
            {
                // SignalValues must be non-null; the constructor leaves it unset, and InitValues
                // or a load sets it.
                return this.SignalValues.Length > 0;
            }
        }

        public void InitValues(string[] currentValus, long[] lstPos)
        {
            // Empty, null or mismatched inputs leave an empty array; both load paths end here.
            if (currentValus == null || currentValus.Length <= 0 || lstPos == null || currentValus.Length != lstPos.Length)
            {
                this.SignalValues = new SignalValue[0];

                return;
            }

            // Existing SignalValue objects are reused when the count matches and replaced
            // otherwise.
            if (SignalValues == null || SignalValues.Length != currentValus.Length)
            {
                SignalValues = new SignalValue[currentValus.Length];
                for (int i = 0; i < currentValus.Length; i++)                
                    SignalValues[i] = new SignalValue();                
            }


            for (int i = 0; i < SignalValues.Length; i++)
            {
                SignalValue signalValue = SignalValues[i];
                signalValue.Value = currentValus[i];
                signalValue.Pos = lstPos[i];
            }
        }

        /// <summary>
        /// Pairs SignalValues[i] with lstAllSignal[i] by index; missing, null or statistical
        /// signals keep their stored text.
        /// </summary>
        public void ReCal(List<Algorithm.Signal> lstAllSignal, int digitalCount)
        {
            for (int i = 0; i < this.SignalValues.Length; i++)
            {
                if (SignalValues.Length <= i)
                    continue;
                Algorithm.Signal signal = null;
                if (lstAllSignal.Count > i)
                {
                    signal = lstAllSignal[i];
                }

                if (signal == null || signal.IsStatSerial())
                    continue;

                SignalValue signalValue = SignalValues[i];
                string strValue = signalValue.Value;
                float val = 0;
                // Text that is not a number is kept unchanged; empty text is recomputed starting
                // from 0.
                if (!string.IsNullOrEmpty(strValue ) && !float.TryParse(strValue, out val))
                     continue;

                    
                if (this.ValueType == ValueType.Ave)
                {
                    // If the read fails, val keeps the parsed old value or 0, and that value is
                    // rounded and written back.
                    DealData.GetAveValue(signal, signalValue.Pos, AveDataTakenInterval, ref val);
                }
                else
                {
                    DealData.GetPosValue(signal, signalValue.Pos, ref val);
                }

                signalValue.Value = ObdeVio.ExtFun.Round(val, digitalCount).ToString();
            }
        }

        /// <summary>
        /// 保存模型布局
        /// </summary>
        /// <param name="sw">写入流</param>
        public void SaveLayOut(System.IO.StreamWriter sw)
        {
            string strTemp = GetFileStreamString();

            sw.WriteLine(strTemp);
           

        }

        /// <summary>
        /// 获取模型布局的保存字符串
        /// </summary>
        /// <returns>用“|”隔开的记录字符串</returns>
        public string GetFileStreamString()
        {
            // For name "A" and two values this yields "A|64;100,3.2;100|2|0|T|V|1", where T is the
            // binary time and V the integer value type.
            string strTemp = "";
            strTemp += this.GongKuangName + "|";

            //值集合（值集合中的每项用“,”隔开）
            string strValues = "";
            SignalValue[] values = this.SignalValues;
            if (values != null && values.Length > 0)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    strValues += values[i].GetFileStreamString();

                    if (i != values.Length - 1)
                        strValues += ",";
                }
            }

            strTemp += strValues + "|";
            
            //索引（int）
            strTemp = strTemp + Index + "|";

            //值的记录索引（int64值，NULL：表示不记录，2001/02/1 15:00:12：表示记录离该绝对时间最近的点）
            strTemp += "0|";

            //绝对时间
            strTemp = strTemp + m_DataTime.ToBinary() + "|";

            //值类型
            strTemp = strTemp + (int)ValueType + "|" ;

            //平均值范围
            strTemp = strTemp + AveDataTakenInterval;
            

            return strTemp;

        }

        const string XML_GONGKUANGNAME = "GongKuangName";
        const string XML_VALUES = "Values";
        const string XML_INDEX = "Index";
        const string XML_POS = "Pos";
        const string XML_DATETIME = "DateTime";

        /// <summary>
        /// 加载模型布局
        /// </summary>
        /// <param name="str">记录字符串</param>
        public bool LoadLayOut(string str)
        {
            if (string.IsNullOrEmpty(str))
                return false;

            // Fields 0 to 4 are read without a length check, so a line with fewer than five fields
            // throws.
            string[] strs = str.Split('|');
            if (strs == null || strs.Length == 0)
                return false;

            //工况名
            this.GongKuangName = strs[0];

            //值得记录时间
            long time;
            // A non-numeric field leaves time at 0.
            long.TryParse(strs[3], out time);

            //值集合
            string strTempValues = strs[1];
            if (!string.IsNullOrEmpty(strTempValues))
            {
                string[] strsSignalValues = strTempValues.Split(',');

                List<string> listVals = new List<string>();
                List<long> listPos = new List<long>();

                for (int i = 0; i < strsSignalValues.Length; i++)
                {
                    string strTemp = strsSignalValues[i];
                    string val;
                    long pos;
                    // Entries without ";" take the field-3 position instead of their own.
                    SignalValue.GetSignalValue(strTemp, time,out val, out pos);

                    listVals.Add(val);
                    listPos.Add(pos);                
                }

                InitValues(listVals.ToArray(), listPos.ToArray());
            }
            else
            {
                InitValues(new string[0], new long[0]);
            }
            
            //索引
            Index = ObdeVio.ExtFun.ToInt(strs[2]);

            //值的发生绝对时间
            long val1 = 0;
            long.TryParse(strs[4], out val1);
            SetGetValueTime(DateTime.FromBinary(val1));


            //值的类型
            if (strs.Length > 5)
            {
                int valuetype = ObdeVio.ExtFun.ToInt(strs[5]);
                ValueType = (ValueType)valuetype;
            }

            //平均值区间
            if (strs.Length > 6)
            {
                AveDataTakenInterval = ObdeVio.ExtFun.ToFloat(strs[6]);
            }
           

            

            // True only if the values field was non-empty, even though the other fields were
            // applied.
            return !string.IsNullOrEmpty(strTempValues);
        }
       
        /// <summary>
        /// In the XML form every value shares the single Pos attribute, the index defaults to 1,
        /// and the value type and interval are not read.
        /// </summary>
        public bool LoadLayOut(XmlNode node)
        {
            //工况名
            string gongKuang = "";
            ObdeVio.ExtFun.GetValue(node, XML_GONGKUANGNAME, ref gongKuang);
            this.GongKuangName = gongKuang;

            //值集合
            string strTempValues = "";
            ObdeVio.ExtFun.GetValue(node, XML_VALUES, ref strTempValues);

            //值得记录时间
            long posTemp = 0;
            ObdeVio.ExtFun.GetValue(node, XML_POS, ref posTemp);

            if (!string.IsNullOrEmpty(strTempValues))
            {
                string[] strsTemp = strTempValues.Split(',');
                long[] strPos  = new long[strsTemp.Length];
                for (int i = 0; i < strPos.Length; i++)
                    strPos[i] = posTemp;

                InitValues(strsTemp, strPos);
            }
            else
            {
                InitValues(new string[0], new long[0]);
            }

            //索引
            int indexTemp = 1;
            ObdeVio.ExtFun.GetValue(node, XML_INDEX, ref indexTemp);
            Index = indexTemp;

            //值的发生绝对时间
            long val = 0;
            ObdeVio.ExtFun.GetValue(node, XML_DATETIME, ref val);
            SetGetValueTime(DateTime.FromBinary(val));

            return !string.IsNullOrEmpty(strTempValues);
        }

        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // Raised synchronously on the caller's thread.
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

}
