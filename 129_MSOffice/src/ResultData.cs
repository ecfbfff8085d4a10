/*
 * Holds the values recorded for one pressure point of a channel: the calculated result, the
 * electrical and physical values, the range, the status, and the sensor and resistance
 * coefficients in use when the point was taken. SetResult fills them all in one call. Save writes
 * each one as a named child element through ExtFun.AddChild, and Load reads the same names back.
 * Parent links the point to its owning CalcResult, and IsSelected marks it for the selection-based
 * operations there; Save writes neither of them.
 */
using System;
using System.Xml;
using ObdeVio;

namespace MSOffice
{
    public class ResultData : NotifyPropertyChanged
    {
        /// <summary>
        /// Child element names shared by Save and Load. Renaming one makes a value saved under the
        /// old name unreadable.
        /// </summary>
        public const string XML_SENSORSLOPE = "SensorSlope";
        public const string XML_SENSORINTER = "SensorInter";
        public const string Xml_Result = "Result";
        public const string XML_SENSORPCK = "SensorPck";
        public const string XML_INITPRESS = "InitPress";
        public const string XML_INITRESIS = "InitResis";
        public const string XML_LEADRESIS = "LeadResis";
        public const string XML_COIEF = "Coief";
        public const string Xml_PressUnit = "PressUnit";
        public const string XML_RESULTSTATUS = "ResultStatus";
        public const string XML_DIANXUEVALUE = "DianXueValue";
        public const string XML_WULIVALUE = "WuLiValue";
        public const string Xml_Range = "Range";
        /// <summary>
        /// Backing field for m_nID; Save does not write this value and Load does not read it.
        /// </summary>
        private int _m_nID;

        private bool _IsSelected = false;

        /// <summary>
        /// Assigned by CalcResult.AddResultData and CalcResult.Load, not by this class, and copied
        /// unchanged by Clone.
        /// </summary>
        private CalcResult _Parent;
        /// <summary>
        /// 结果所属的父对象
        /// </summary>
        public CalcResult Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }
        /// <summary>
        /// 压力点下标
        /// </summary>
        public int m_nID
        {
            get { return _m_nID; }
            // Raises change notification on every assignment, even when the value is unchanged.
            set
            {
                _m_nID = value;
                this.OnPropertyChanged("m_nID");
            }
        }
        /// <summary>
        ///  压力点电阻增长斜率K值
        /// </summary>
        public float Coief { set; get; }

        /// <summary>
        /// 传感器pck系数，传感器接头编码
        /// </summary>
        public float SensorPCK
        {
            get;
            set;
        }
        /// <summary>
        /// 采集前的基准压力
        /// </summary>
        public float InitPress
        {
            get;
            set;
        }
        /// <summary>
        /// 采集前的基准电阻
        /// </summary>
        public float InitResis
        {
            get;
            set;
        }
        /// <summary>
        /// 引线电阻
        /// </summary>
        public float LeadResis
        {
            get;
            set;
        }
        /// <summary>
        /// 压力点计算结果
        /// </summary>
        public double m_Result
        {
            get;
            set;
        }
        /// <summary>
        /// 传感器系数1（斜率）
        /// </summary>
        public double SensorSlope
        {
            get;
            set;
        }

        /// <summary>
        /// 传感器系数2（截距）
        /// </summary>
        public double SensorInter
        {
            get;
            set;
        }
        /// <summary>
        /// 采集界面上显示的单位（“Pa”，“bar”，”PSI“）
        /// </summary>
        public string PressUnit
        {
            get;
            set;
        }
        /// <summary>
        /// 当前压力点的电学值
        /// </summary>
        public double m_DianXueValue
        {
            get;
            set;
        }
        /// <summary>
        /// 当前压力点的物理值
        /// </summary>
        public double m_WuLiValue
        {
            get;
            set;
        }
        /// <summary>
        /// 当前压力点的量程档位
        /// </summary>
        public string m_Routine {
            get;
            set;
        }
        /// <summary>
        /// 通道状态
        /// </summary>
        public string ResultStatus { get; set; }


        /// <summary>
        /// 是否是选中状态，导出数据时使用
        /// </summary>
        public bool IsSelected
        {
            // Returns early when the value is unchanged, so notification fires only on a real
            // toggle. For example, SetAllResultDataSelectStatus(true) raises nothing for points
            // that are already selected.
            set
            {
                if (_IsSelected == value)
                    return;
                _IsSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
            get { return _IsSelected; }
        }

        /// <summary>
        /// Overwrites every stored value from its arguments except m_nID, IsSelected and Parent.
        /// The sensor slope and intercept arrive as double and are stored as double.
        /// </summary>
        public void SetResult(double _Result, double dianXueValue, double wuliValue, string strRoutine, string resultStatus, float sensorPck,
            double sensorSlope, double sensorInter, float initPress, float initResis, float leadResis,float coief,string pressUnit)
        {
            m_Result = _Result;
            m_WuLiValue = wuliValue;
            m_DianXueValue = dianXueValue;
            m_Routine = strRoutine;
            ResultStatus = resultStatus;
            SensorPCK = sensorPck;
            InitPress = initPress;
            InitResis = initResis;
            LeadResis = leadResis;
            SensorSlope = sensorSlope;
            SensorInter = sensorInter;
            Coief = coief;
            PressUnit = pressUnit;
        }
        /// <summary>
        /// Writes one child per value onto node. m_Routine is stored under the Range element name,
        /// and IsSelected, m_nID and Parent are not written.
        /// </summary>
        public void Save(XmlElement node)
        {
            ExtFun.AddChild(node, Xml_Result, m_Result);
            ExtFun.AddChild(node, XML_WULIVALUE, m_WuLiValue);
            ExtFun.AddChild(node, XML_DIANXUEVALUE, m_DianXueValue);
            ExtFun.AddChild(node, Xml_Range, m_Routine);

            ExtFun.AddChild(node, XML_SENSORPCK, SensorPCK);
            ExtFun.AddChild(node, XML_SENSORSLOPE, SensorSlope);
            ExtFun.AddChild(node, XML_SENSORINTER, SensorInter);
            ExtFun.AddChild(node, XML_RESULTSTATUS, ResultStatus);
            ExtFun.AddChild(node, XML_INITPRESS, InitPress);
            ExtFun.AddChild(node, XML_INITRESIS, InitResis);
            ExtFun.AddChild(node, XML_LEADRESIS, LeadResis);
            ExtFun.AddChild(node, XML_COIEF, Coief);
            ExtFun.AddChild(node, Xml_PressUnit, PressUnit);

        }
        /// <summary>
        /// Each value is read into a local passed by ref, because C# cannot pass a property as a
        /// ref argument, and is then copied to its property. Each local has the same type as its
        /// property (double, float or string).
        /// </summary>
        public void Load(XmlNode parentnode)
        {
            double result = 0;
            ExtFun.GetValue(parentnode, Xml_Result, ref result);
            m_Result = result;

            double dianXue = 0;
            ExtFun.GetValue(parentnode, XML_DIANXUEVALUE, ref dianXue);
            m_DianXueValue = dianXue;


            double wuLi = 0;
            ExtFun.GetValue(parentnode, XML_WULIVALUE, ref wuLi);
            m_WuLiValue = wuLi;

            // The Range element is read back into m_Routine, matching Save.
            string routine = "";
            ExtFun.GetValue(parentnode, Xml_Range, ref routine);
            m_Routine = routine;

            float sensorPck =0;
            ExtFun.GetValue(parentnode,XML_SENSORPCK,ref sensorPck);
            SensorPCK = sensorPck;


            double sensorSlope =0;
            ExtFun.GetValue(parentnode, XML_SENSORSLOPE,ref sensorSlope);
            SensorSlope = sensorSlope;

            double sensorInter = 0;
            ExtFun.GetValue(parentnode, XML_SENSORINTER, ref sensorInter);
            SensorInter = sensorInter;

            string status = "";
            ExtFun.GetValue(parentnode, XML_RESULTSTATUS, ref status);
            ResultStatus = status;

            float initPress = 0;
            ExtFun.GetValue(parentnode, XML_INITPRESS, ref initPress);
            InitPress = initPress;

            float initResis = 0;
            ExtFun.GetValue(parentnode, XML_INITRESIS, ref initResis);
            InitResis = initResis;

            float leadResis = 0;
            ExtFun.GetValue(parentnode, XML_LEADRESIS, ref leadResis);
            LeadResis = leadResis;


            float coief = 0;
            ExtFun.GetValue(parentnode, XML_COIEF, ref coief);
            Coief = coief;

            string pressUnit = "";
            ExtFun.GetValue(parentnode, Xml_PressUnit, ref pressUnit);
            PressUnit = pressUnit;
        }
        /// <summary>
        /// 克隆选中的结果
        /// </summary>
        /// <returns></returns>
        public ResultData Clone()
        {
            return this.MemberwiseClone() as ResultData;
        }

    }
}
