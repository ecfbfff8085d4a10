/*
 * Holds descriptive strings and float values that raise PropertyChanged when they change, along
 * with public Signal fields, two time-range lists and a parameter list that this class only
 * stores. The twelve private string and float fields are written as child elements by SaveLayOut
 * and read back under the same keys by LoadLayOut, so the XML_ constants are the persisted names;
 * signals and lists are not saved. ExportWindow hands this model to the Excel export together with
 * the selected signals.
 */
using System.Collections.Generic;
using System.Xml;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    public class WaterGasModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Changing any of these strings changes the element names, so layouts saved under the old
        /// name would not load into the field.
        /// </summary>
        private const string XML_TIME = "time";
        private const string XML_NAME = "name";
        private const string XML_NUMBER = "number";
        private const string XML_MODEL = "model";
        private const string XML_BP4BACKUPNAME = "bp4BackupName";
        private const string XML_D4BACKUPNAME = "d4BackupName";
        private const string XML_BP1VALUE = "bp1Value";
        private const string XML_BP2VALUE = "bp2Value";

        private const string XML_BP1UPLOWVALUE = "bp1UplowValue";
        private const string XML_BP2UPLOWVALUE = "bp2UplowValue";
        private const string XML_BP1ALARMVALUE = "bp1AlarmValue";
        private const string XML_BP2ALARMVALUE = "bp2AlarmValue";

        private string time;
        private string name;
        private string number;
        private string model;
        private string bp4BackupName;
        private string d4BackupName;

        private float bp1Value;
        private float bp2Value;

        private float bp1UplowValue;
        private float bp2UplowValue;
        private float bp1AlarmValue;
        private float bp2AlarmValue;

        /// <summary>
        /// Signal references are public fields without notification; nothing in this class sets,
        /// saves or clears them.
        /// </summary>
        public Signal D1;
        public Signal D2;
        public Signal D3;
        public Signal D4;
        public Signal D5;
        public Signal D6;

        public Signal BP1;
        public Signal BP2;

        public Signal BP3;
        public Signal BP4;

        /// <summary>
        /// Created in the constructor and emptied by Clear; neither list is written to XML.
        /// </summary>
        public List<StartEndTime> BP12Time;
        public List<StartEndTime> BP34Time;

        /// <summary>
        /// Filled by SetIOParam and not persisted by SaveLayOut.
        /// </summary>
        public List<WPFParam> IOChnParamItems;

        #region 属性值

        public string Time
        {
            get { return time; }
            set
            {
                // Each setter writes and notifies only when the value differs, so assigning the
                // same value twice raises one event; strings compare by content.
                if (time != value)
                {
                    time = value;
                    OnPropertyChanged("Time");
                }
            }
        }

        public string Model
        {
            get { return model; }
            set
            {
                if (model != value)
                {
                    model = value;
                    OnPropertyChanged("Model");
                }
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string Number
        {
            get { return number; }
            set
            {
                if (number != value)
                {
                    number = value;
                    OnPropertyChanged("Number");
                }
            }
        }

        public float BP1Value
        {
            get { return bp1Value; }
            set
            {
                // Floats are compared exactly, and NaN never equals itself, so assigning NaN
                // raises the event every time.
                if (bp1Value != value)
                {
                    bp1Value = value;
                    OnPropertyChanged("BP1Value");
                }
            }
        }

        public float BP2Value
        {
            get { return bp2Value; }
            set
            {
                if (bp2Value != value)
                {
                    bp2Value = value;
                    OnPropertyChanged("BP2Value");
                }
            }
        }

        public float BP1UplowValue
        {
            get { return bp1UplowValue; }
            set
            {
                if (bp1UplowValue != value)
                {
                    bp1UplowValue = value;
                    OnPropertyChanged("BP1UplowValue");
                }
            }
        }

        public float BP2UplowValue
        {
            get { return bp2UplowValue; }
            set
            {
                if (bp2UplowValue != value)
                {
                    bp2UplowValue = value;
                    OnPropertyChanged("BP2UplowValue");
                }
            }
        }

        public float BP1AlarmValue
        {
            get { return bp1AlarmValue; }
            set
            {
                if (bp1AlarmValue != value)
                {
                    bp1AlarmValue = value;
                    OnPropertyChanged("BP1AlarmValue");
                }
            }
        }

        public float BP2AlarmValue
        {
            get { return bp2AlarmValue; }
            set
            {
                if (bp2AlarmValue != value)
                {
                    bp2AlarmValue = value;
                    OnPropertyChanged("BP2AlarmValue");
                }
            }
        }

        /// <summary>
        /// 热备切换时,热备4名称
        /// </summary>
        public string BP4BackupName
        {
            get { return bp4BackupName; }
            set
            {
                if (bp4BackupName != value)
                {
                    bp4BackupName = value;
                    OnPropertyChanged("BP4BackupName");
                }
            }
        }

        /// <summary>
        /// 热备切换时,热备D4名称
        /// </summary>
        public string D4BackupName
        {
            get { return d4BackupName; }
            set
            {
                if (d4BackupName != value)
                {
                    d4BackupName = value;
                    OnPropertyChanged("D4BackupName");
                }
            }
        }

        #endregion

        /// <summary>
        /// The lists are created here so Clear, SetIOParam and callers reading them do not meet
        /// null.
        /// </summary>
        public WaterGasModel()
        {
            time = "";
            name = "";
            number = "";
            model = "";
            bp4BackupName = "";
            d4BackupName = "";
            bp1Value = 0.0f;
            bp2Value = 0.0f;
            bp1UplowValue = 0.0f;
            bp2UplowValue = 0.0f;
            bp1AlarmValue = 0.0f;
            bp2AlarmValue = 0.0f;
            BP12Time = new List<StartEndTime>();
            BP34Time = new List<StartEndTime>();
            IOChnParamItems = new List<WPFParam>();
        }

        /// <summary>
        /// Empties only the two time lists; strings, values, signals and IOChnParamItems are left
        /// as they are.
        /// </summary>
        public void Clear()
        {
            BP12Time.Clear();
            BP34Time.Clear();
        }

        public void SetIOParam(List<WPFParam> items)
        {
            // The existing list object is kept and refilled, so anyone holding IOChnParamItems
            // sees the new items; passing this same list leaves it empty, because it is cleared
            // before being read.
            IOChnParamItems.Clear();
            foreach (var item in items)
            {
                IOChnParamItems.Add(item);
            }
        }

        /// <summary>
        /// Writes the twelve fields in a fixed order; LoadLayOut reads them back by the same keys.
        /// </summary>
        public void SaveLayOut(XmlElement node)
        {
            node.AddChild(XML_TIME, time);
            node.AddChild(XML_NAME, name);
            node.AddChild(XML_NUMBER, number);
            node.AddChild(XML_MODEL, model);
            node.AddChild(XML_BP4BACKUPNAME, bp4BackupName);
            node.AddChild(XML_D4BACKUPNAME, d4BackupName);
            node.AddChild(XML_BP1VALUE, bp1Value);
            node.AddChild(XML_BP2VALUE, bp2Value);
            node.AddChild(XML_BP1UPLOWVALUE, bp1UplowValue);
            node.AddChild(XML_BP2UPLOWVALUE, bp2UplowValue);
            node.AddChild(XML_BP1ALARMVALUE, bp1AlarmValue);
            node.AddChild(XML_BP2ALARMVALUE, bp2AlarmValue);
        }

        public void LoadLayOut(XmlNode modelnode)
        {
            // Values go straight into the fields by ref, bypassing the setters, so no
            // PropertyChanged is raised and bound views are not told of the loaded values.
            modelnode.GetValue(XML_TIME, ref time);
            modelnode.GetValue(XML_NAME, ref name);
            modelnode.GetValue(XML_NUMBER, ref number);
            modelnode.GetValue(XML_MODEL, ref model);
            modelnode.GetValue(XML_BP4BACKUPNAME, ref bp4BackupName);
            modelnode.GetValue(XML_D4BACKUPNAME, ref d4BackupName);
            modelnode.GetValue(XML_BP1VALUE, ref bp1Value);
            modelnode.GetValue(XML_BP2VALUE, ref bp2Value);
            modelnode.GetValue(XML_BP1UPLOWVALUE, ref bp1UplowValue);
            modelnode.GetValue(XML_BP2UPLOWVALUE, ref bp2UplowValue);
            modelnode.GetValue(XML_BP1ALARMVALUE, ref bp1AlarmValue);
            modelnode.GetValue(XML_BP2ALARMVALUE, ref bp2AlarmValue);
        }
    }

    /// <summary>
    /// Plain time range record with an index; nothing here checks that StartTime is not after
    /// EndTime.
    /// </summary>
    public class StartEndTime
    {
        public int InstandIndex;
        public double StartTime;
        public double EndTime;
    }
}
