/*
 * Holds the settings of one water-press test as bindable properties: header text, two limit
 * values, two flags and 30 numbered GongKuang entries of pressure and time. It also carries the
 * signals, time spans and IO parameter items used with the test. SaveLayOut writes the header
 * fields and every entry under a root element, and LoadLayOut reads them back by the same tag
 * names, filling the entries in order. The setters store negative limit and pressure values as
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Algorithm;
using ObdeVio;


namespace ViewControl
{
    public class WaterPressModel : NotifyPropertyChanged
    {
        private const string XML_WATERGASMODEL = "WaterGasModel";
        private const string XML_TIME = "time";
        private const string XML_NAME = "name";
        private const string XML_NUMBER = "number";
        private const string XML_MODEL = "model";
        private const string XML_UPLOWVALUE = "uplowValue";
        private const string XML_ALARMVALUE = "alarmValue";
        private const string XML_ZHUSHUI1 = "zhushui1";
        private const string XML_ZHUSHUI2 = "zhushui2";
        private const string XML_BP1UPLOWVALUE = "bp1UplowValue";
        private const string XML_BP2UPLOWVALUE = "bp2UplowValue";
        private const string XML_BP1ALARMVALUE = "bp1AlarmValue";
        private const string XML_BP2ALARMVALUE = "bp2AlarmValue";
        private const string XML_ALLGONGKUANG = "AllGongKuang";

        private string time;
        private string name;
        private string number;
        private string model;
        private float uplowValue;
        private float alarmValue;
        private bool zhushui1;
        private bool zhushui2;
        /// <summary>
        /// Created with 30 entries in the constructor; LoadLayOut fills them by position and does
        /// not add or remove entries.
        /// </summary>
        private List<GongKuang> m_lstGongKuang;
        public string Time
        {
            get { return time; }
            set
            {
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
        public float UplowValue
        {
            get { return uplowValue; }
            set
            {
                if (uplowValue != value)
                {
                    // The change check runs before the clamp, so setting -5 while the value is 0
                    // stores 0 and still raises UplowValue.
                    if (value < 0)
                    {
                        value = 0;
                    }
                    uplowValue = value;
                    OnPropertyChanged("UplowValue");
                }
            }
        }
        public float AlarmValue
        {
            get { return alarmValue; }
            set
            {
                if (alarmValue != value)
                {
                    // Same clamp as UplowValue: -2, for example, is stored as 0.
                    if (value < 0)
                    {
                        value = 0;
                    }
                    alarmValue = value;
                    OnPropertyChanged("AlarmValue");
                }
            }
        }
        public bool Zhushui1
        {
            get { return zhushui1; }
            set
            {
                if (zhushui1 != value)
                {
                    zhushui1 = value;
                    OnPropertyChanged("Zhushui1");
                }
            }
        }
        public bool Zhushui2
        {
            get { return zhushui2; }
            set
            {
                if (zhushui2 != value)
                {
                    zhushui2 = value;
                    OnPropertyChanged("Zhushui2");
                }
            }
        }


        /// <summary>
        /// These signals are not written by SaveLayOut or read by LoadLayOut.
        /// </summary>
        public Signal D1;
        public Signal D2;
        public Signal D3;
        public Signal D4;
        public Signal D5;
        public Signal D6;
        public Signal BP1;
        public Signal BP2;

        /// <summary>
        /// Time spans, each with an instance index; Clear empties this list.
        /// </summary>
        public List<StartEndTime> BP12Time;

        /// <summary>
        /// Refilled by SetIOParam; the list object itself is kept, so existing references to it
        /// stay valid.
        /// </summary>
        public List<WPFParam> IOChnParamItems;

        /// <summary>
        /// Returns the live list, so callers edit the same entries that SaveLayOut writes.
        /// </summary>
        public List<GongKuang> GetGongkuang() { return m_lstGongKuang; }
        public WaterPressModel()
        {
            time = "";
            name = "";
            number = "";
            model = "";
            uplowValue = 0;
            alarmValue = 0;
            zhushui1 = true;
            zhushui2 = true;
            m_lstGongKuang = new List<GongKuang>();

            // Entries are numbered 1 to 30, so the first has Index 1; a loaded layout may
            // overwrite these numbers.
            for (int i = 0; i < 30; i++)
            {
                GongKuang gk = new GongKuang();
                gk.Index = i+1;
                m_lstGongKuang.Add(gk);
            }

            BP12Time = new List<StartEndTime>();
            IOChnParamItems = new List<WPFParam>();
        }
        /// <summary>
        /// Only the time spans are cleared; the settings, entries and IO items stay as they are.
        /// </summary>
        public void Clear()
        {
            BP12Time.Clear();
        }
        /// <summary>
        /// Copies the references from items into the existing list, replacing its contents; the
        /// WPFParam objects are shared with the caller, not cloned.
        /// </summary>
        public void SetIOParam(List<WPFParam> items)
        {
            IOChnParamItems.Clear();
            foreach (WPFParam p in items)
            {
                IOChnParamItems.Add(p);
            }
        }

        /// <summary>
        /// Writes the backing fields directly under root, then one Gongkuang element per entry
        /// inside a single AllGongKuang element. The entries are written in list order, which
        /// LoadLayOut relies on.
        /// </summary>
        public void SaveLayOut(XmlElement root)
        {
            root.AddChild(XML_TIME, time);
            root.AddChild(XML_NAME, name);
            root.AddChild(XML_NUMBER, number);
            root.AddChild(XML_MODEL, model);
            root.AddChild(XML_UPLOWVALUE, uplowValue);
            root.AddChild(XML_ALARMVALUE, alarmValue);
            root.AddChild(XML_ZHUSHUI1, zhushui1);
            root.AddChild(XML_ZHUSHUI2, zhushui2);
            // Elements are created from root's own document because an XmlDocument only accepts
            // nodes it owns.
            XmlElement allGongKuangRoot = root.OwnerDocument.CreateElement(XML_ALLGONGKUANG);
            foreach (GongKuang gongkuang in m_lstGongKuang)
            {
                XmlElement gongkuangRoot = root.OwnerDocument.CreateElement(GongKuang.XML_GONGKUANGITEM);
                gongkuang.SaveLayOut(gongkuangRoot);
                allGongKuangRoot.AppendChild(gongkuangRoot);
            }
            root.AppendChild(allGongKuangRoot);

        }
        public void LoadLayOut(XmlNode node)
        {
            // Values are read into the backing fields by ref, so no PropertyChanged is raised and
            // the setters' clamps are bypassed; views bound to the model do not see these changes
            // through notifications.
            node.GetValue(XML_TIME, ref time);
            node.GetValue(XML_NAME, ref name);
            node.GetValue(XML_NUMBER, ref number);
            node.GetValue(XML_MODEL, ref model);
            node.GetValue(XML_UPLOWVALUE, ref uplowValue);
            node.GetValue(XML_ALARMVALUE, ref alarmValue);
            node.GetValue(XML_ZHUSHUI1, ref zhushui1);
            node.GetValue(XML_ZHUSHUI2, ref zhushui2);
            XmlNode allGongKuangRoot = node.SelectSingleNode(XML_ALLGONGKUANG);
            if (allGongKuangRoot != null)
            {
                XmlNodeList list = allGongKuangRoot.SelectNodes(GongKuang.XML_GONGKUANGITEM);
                // The j-th saved element goes to the j-th entry. Fewer than 30 elements leave the
                // remaining entries untouched, while more than 30 would index past the list and
                // throw.
                for (int j = 0; j < list.Count; j++)
                {
                    m_lstGongKuang[j].LoadLayOut(list[j]);
                }
            }

        }
    }

    /// <summary>
    /// Start and end time of one span with its instance index, as stored in BP12Time.
    /// </summary>
    public class StartEndTime
    {
        public int InstandIndex;
        public double StartTime;
        public double EndTime;
    }
    /// <summary>
    /// One numbered entry of pressure and time, saved as index, pressure and time child elements.
    /// </summary>
    public class GongKuang : NotifyPropertyChanged
    {
        public const string XML_GONGKUANGITEM = "Gongkuang";
        const string XML_INDEX = "index";
        const string XML_PRESSURE = "pressure";
        const string XML_TIME = "time";
        private int index;
        private float pressure;
        private float time;
        public int Index
        {
            get { return index; }
            set
            {
                if (index != value)
                {
                    index = value;
                    OnPropertyChanged("Index");
                }
            }
        }
        public float Pressure
        {
            get { return pressure; }
            set
            {
                if (pressure != value)
                {
                    // Negative pressure is stored as 0; as with UplowValue, the change check comes
                    // first, so setting -1 on 0 still raises Pressure.
                    if (value < 0)
                    {
                        value = 0;
                    }
                    pressure = value;
                    OnPropertyChanged("Pressure");
                }
            }
        }
        public float Time
        {
            get { return time; }
            set
            {
                if (time != value)
                {
                    time = value;
                    OnPropertyChanged("Time");
                }
            }
        }
        public void SaveLayOut(XmlElement root)
        {
            root.AddChild(XML_INDEX, index);
            root.AddChild(XML_PRESSURE, pressure);
            root.AddChild(XML_TIME, time);

        }
        public void LoadLayOut(XmlNode node)
        {
            // Index is read as well, so a saved number replaces the one assigned in the
            // constructor.
            node.GetValue(XML_INDEX, ref index);
            node.GetValue(XML_PRESSURE, ref pressure);
            node.GetValue(XML_TIME, ref time);
        }
    }
}
