using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using Channel;
using ObdeVio;

namespace ParamSetup
{
    /// <summary>
    /// 单个轴系的参数：采样周期、统计项、重采样、存储条件
    /// </summary>
    public class ShaftParam
    {
        public int m_nSampleCycle = 8;                 // 轴系处理周期
        public float m_fltSampleMinTime = 10;          // 转速台阶最小稳定时间
        public int[] m_bStat = new int[Enum.GetNames(typeof(SHAFTING_STAT_TYPE)).Length]; // 统计项是否选中
        public int m_nReSampleCycle;                   // 整周期重采样周期
        public int m_nReSamplePoints = 64;             // 整周期重采样点数
        public int m_nRenneliaLowerLimit;              // 转速下限
        public int m_nRenneliaUpperLimit;              // 转速上限
        public float m_fltDisPSPThreshold;             // 位移峰峰值阈值
        public int m_nRenneliaThresholdType;           // 转速阈值方式 SHAFT_RENNELIA_THRESHOLD_TYPE
        public float m_fltRenneliaAbsoluteThreshold;   // 转速绝对阈值
        public float m_fltRenneliaRelativeThreshold;   // 转速相对阈值
        public float m_fltVibRMSThreshold;             // 振动均方根阈值
        public float m_fltVibAbnormalRMSThreshold;     // 振动异常均方根阈值
        public float m_fltTimingSave;                  // 定时存储
        public float m_fltEncryptedSave;               // 加密存储

        public void Save(XmlElement node)
        {
            Add(node, "SampleCycle", m_nSampleCycle);
            Add(node, "SampleMinTime", m_fltSampleMinTime);
            Add(node, "Stat", string.Join(",", m_bStat));
            Add(node, "ReSampleCycle", m_nReSampleCycle);
            Add(node, "ReSamplePoints", m_nReSamplePoints);
            Add(node, "RenneliaLowerLimit", m_nRenneliaLowerLimit);
            Add(node, "RenneliaUpperLimit", m_nRenneliaUpperLimit);
            Add(node, "DisPSPThreshold", m_fltDisPSPThreshold);
            Add(node, "RenneliaThresholdType", m_nRenneliaThresholdType);
            Add(node, "RenneliaAbsoluteThreshold", m_fltRenneliaAbsoluteThreshold);
            Add(node, "RenneliaRelativeThreshold", m_fltRenneliaRelativeThreshold);
            Add(node, "VibRMSThreshold", m_fltVibRMSThreshold);
            Add(node, "VibAbnormalRMSThreshold", m_fltVibAbnormalRMSThreshold);
            Add(node, "TimingSave", m_fltTimingSave);
            Add(node, "EncryptedSave", m_fltEncryptedSave);
        }

        public void Load(XmlNode node)
        {
            foreach (XmlNode xn in node.ChildNodes)
            {
                string v = xn.InnerText;
                switch (xn.Name)
                {
                    case "SampleCycle": int.TryParse(v, out m_nSampleCycle); break;
                    case "SampleMinTime": float.TryParse(v, out m_fltSampleMinTime); break;
                    case "Stat":
                        string[] items = v.Split(',');
                        for (int i = 0; i < m_bStat.Length && i < items.Length; i++)
                            int.TryParse(items[i], out m_bStat[i]);
                        break;
                    case "ReSampleCycle": int.TryParse(v, out m_nReSampleCycle); break;
                    case "ReSamplePoints": int.TryParse(v, out m_nReSamplePoints); break;
                    case "RenneliaLowerLimit": int.TryParse(v, out m_nRenneliaLowerLimit); break;
                    case "RenneliaUpperLimit": int.TryParse(v, out m_nRenneliaUpperLimit); break;
                    case "DisPSPThreshold": float.TryParse(v, out m_fltDisPSPThreshold); break;
                    case "RenneliaThresholdType": int.TryParse(v, out m_nRenneliaThresholdType); break;
                    case "RenneliaAbsoluteThreshold": float.TryParse(v, out m_fltRenneliaAbsoluteThreshold); break;
                    case "RenneliaRelativeThreshold": float.TryParse(v, out m_fltRenneliaRelativeThreshold); break;
                    case "VibRMSThreshold": float.TryParse(v, out m_fltVibRMSThreshold); break;
                    case "VibAbnormalRMSThreshold": float.TryParse(v, out m_fltVibAbnormalRMSThreshold); break;
                    case "TimingSave": float.TryParse(v, out m_fltTimingSave); break;
                    case "EncryptedSave": float.TryParse(v, out m_fltEncryptedSave); break;
                }
            }
        }

        private static void Add(XmlElement node, string name, object value)
        {
            XmlElement ele = node.OwnerDocument.CreateElement(name);
            ele.InnerText = value.ToString();
            node.AppendChild(ele);
        }
    }

    /// <summary>
    /// 轴系参数：主轴、两台滑油泵、螺旋桨桨叶和各通道的轴系设备；与仪器交换的是它的 XML 文本
    /// </summary>
    public class ShaftingParam
    {
        private const string XML_ROOT = "ShaftingParam";
        private const string XML_CHANNEL = "Channel";

        public ShaftParam m_Spindle = new ShaftParam();
        public ShaftParam m_LubricationOilPumpOne = new ShaftParam();
        public ShaftParam m_LubricationOilPumpTwo = new ShaftParam();
        public int m_nPropellerBlade;      // 桨叶数
        public int m_nBladeDirection;      // 桨叶旋转方向 0 顺时针 1 逆时针
        public List<Channel_Key_Value> m_vecChnInfo = new List<Channel_Key_Value>();

        /// <summary>
        /// 从仪器给出的 XML 文本载入；空文本给出默认参数
        /// </summary>
        public void Load(string xml)
        {
            m_Spindle = new ShaftParam();
            m_LubricationOilPumpOne = new ShaftParam();
            m_LubricationOilPumpTwo = new ShaftParam();
            m_nPropellerBlade = 0;
            m_nBladeDirection = 0;
            m_vecChnInfo.Clear();

            XmlNode root = xml.ToXmlDoc().SelectSingleNode(XML_ROOT);
            if (root == null)
                return;
            foreach (XmlNode xn in root.ChildNodes)
            {
                switch (xn.Name)
                {
                    case "Spindle": m_Spindle.Load(xn); break;
                    case "LubricationOilPumpOne": m_LubricationOilPumpOne.Load(xn); break;
                    case "LubricationOilPumpTwo": m_LubricationOilPumpTwo.Load(xn); break;
                    case "PropellerBlade": int.TryParse(xn.InnerText, out m_nPropellerBlade); break;
                    case "BladeDirection": int.TryParse(xn.InnerText, out m_nBladeDirection); break;
                    case XML_CHANNEL:
                        Channel_Key_Value key = new Channel_Key_Value();
                        key.Load(xn);
                        m_vecChnInfo.Add(key);
                        break;
                }
            }
        }

        /// <summary>
        /// 存为下传仪器的 XML 文本
        /// </summary>
        public string Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(XML_ROOT);
            doc.AppendChild(root);
            SaveShaft(root, "Spindle", m_Spindle);
            SaveShaft(root, "LubricationOilPumpOne", m_LubricationOilPumpOne);
            SaveShaft(root, "LubricationOilPumpTwo", m_LubricationOilPumpTwo);
            XmlElement ele = doc.CreateElement("PropellerBlade");
            ele.InnerText = m_nPropellerBlade.ToString();
            root.AppendChild(ele);
            ele = doc.CreateElement("BladeDirection");
            ele.InnerText = m_nBladeDirection.ToString();
            root.AppendChild(ele);
            foreach (Channel_Key_Value key in m_vecChnInfo)
            {
                ele = doc.CreateElement(XML_CHANNEL);
                key.Save(ele);
                root.AppendChild(ele);
            }
            return doc.OuterXml;
        }

        private static void SaveShaft(XmlElement root, string name, ShaftParam shaft)
        {
            XmlElement ele = root.OwnerDocument.CreateElement(name);
            shaft.Save(ele);
            root.AppendChild(ele);
        }
    }

    /// <summary>
    /// 一个轴系的存储条件，绑定到存储条件页
    /// </summary>
    public class SaveConditionParam : INotifyPropertyChanged
    {
        /// <summary>
        /// 轴系类型，不通知界面
        /// </summary>
        public SHAFT_TYPE ShaftType;

        /// <summary>
        /// 转速阈值方式的序号，对应 RenneliaThresholdTypeList；与显示的 RenneliaThresholdType 互相跟随
        /// </summary>
        int _selectType;
        public int selectType { get { return _selectType; } set { _selectType = value; _renneliaThresholdType = RenneliaThresholdTypeList.ElementAtOrDefault(value); OnPropertyChanged("RenneliaThresholdType"); } }

        string _TxShaftType;
        public string TxShaftType { get { return _TxShaftType; } set { _TxShaftType = value; OnPropertyChanged("TxShaftType"); } }

        int _renneliaLowerLimit;
        public int RenneliaLowerLimit { get { return _renneliaLowerLimit; } set { _renneliaLowerLimit = value; OnPropertyChanged("RenneliaLowerLimit"); } }

        int _renneliaUpperLimit;
        public int RenneliaUpperLimit { get { return _renneliaUpperLimit; } set { _renneliaUpperLimit = value; OnPropertyChanged("RenneliaUpperLimit"); } }

        float _fltDisPSPThreshold;
        public float FltDisPSPThreshold { get { return _fltDisPSPThreshold; } set { _fltDisPSPThreshold = value; OnPropertyChanged("FltDisPSPThreshold"); } }

        float _fltRenneliaAbsoluteThreshold;
        public float FltRenneliaAbsoluteThreshold { get { return _fltRenneliaAbsoluteThreshold; } set { _fltRenneliaAbsoluteThreshold = value; OnPropertyChanged("FltRenneliaAbsoluteThreshold"); } }

        float _fltRenneliaRelativeThreshold;
        public float FltRenneliaRelativeThreshold { get { return _fltRenneliaRelativeThreshold; } set { _fltRenneliaRelativeThreshold = value; OnPropertyChanged("FltRenneliaRelativeThreshold"); } }

        float _fltVibRMSThreshold;
        public float FltVibRMSThreshold { get { return _fltVibRMSThreshold; } set { _fltVibRMSThreshold = value; OnPropertyChanged("FltVibRMSThreshold"); } }

        float _fltVibAbnormalRMSThreshold;
        public float FltVibAbnormalRMSThreshold { get { return _fltVibAbnormalRMSThreshold; } set { _fltVibAbnormalRMSThreshold = value; OnPropertyChanged("FltVibAbnormalRMSThreshold"); } }

        float _fltTimingSave;
        public float FltTimingSave { get { return _fltTimingSave; } set { _fltTimingSave = value; OnPropertyChanged("FltTimingSave"); } }

        float _fltEncryptTime;
        public float FltEncryptTime { get { return _fltEncryptTime; } set { _fltEncryptTime = value; OnPropertyChanged("FltEncryptTime"); } }

        public List<string> RenneliaThresholdTypeList { get; set; }

        string _renneliaThresholdType;
        public string RenneliaThresholdType { get { return _renneliaThresholdType; } set { _renneliaThresholdType = value; _selectType = RenneliaThresholdTypeList.IndexOf(value); OnPropertyChanged("RenneliaThresholdType"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
