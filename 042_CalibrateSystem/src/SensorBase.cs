/*
 * Holds one sensor's nominal parameters, unit choices, calibration schedule, three per-axis
 * direction records and three curve objects (CalibrateFreq, LineMage, ShockMage), all reached
 * through Get/Set pairs. Most numeric setters silently ignore out-of-range input. Setting the
 * sensor type or output type rebuilds the allowed unit lists and resets the current unit to a
 * default. SaveLayOut and LoadLayOut write and read the whole object as XML under fixed element
 * names. CopyData and Clone duplicate the state. WpfSensorType copies a few fields into string
 * properties, and static helpers compute and check signal magnitudes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using System.Xml;
using ObdeVio;
using System.Windows;

namespace CalibrateSystem
{
    /// <summary>
    /// Adds no members beyond a public parameterless constructor with an empty body; all behaviour
    /// comes from SensorBaseParamView.
    /// </summary>
    class SensorTypeParamView : SensorBaseParamView
    {
        public SensorTypeParamView()
        {
            
        }
    }

    /// <summary>
    /// Flat, settable string snapshot of a SensorType for list or grid display; the values are
    /// copied once, so later changes to the source sensor are not reflected here.
    /// </summary>
    public class WpfSensorType
    {
        /// <summary>
        /// Copies seven values through the source's getters; Index and the other SensorBase fields
        /// are not taken from the source.
        /// </summary>
        public WpfSensorType(SensorType st)
        {
            this.Factory = st.GetFactory();
            this.Model = st.GetModel();
            this.Direction = st.GetDirection();
            this.SensorType = st.GetSensorType();
            this.OutPutType = st.GetOutPutType();
            // Converted with float.ToString() and the current culture, so 10.5 may appear as
            // "10,5" on a machine that uses a comma decimal separator.
            this.StandardSensitivity = st.GetStandardSensitivity().ToString();
            this.SensitiveUnit = st.GetSensitiveUnit();
        }

        /// <summary>
        /// Not set by the constructor, so it stays 0 until the caller assigns it.
        /// </summary>
        public int Index { get; set; }
        public string Factory { get; set; }
        public string Model { get; set; }
        public string SensorType { get; set; }
        public string OutPutType { get; set; }
        public string Direction { get; set; }
        public string StandardSensitivity { get; set; }
        public string SensitiveUnit { get; set; }
    }

    /// <summary>
    /// Every field is private, and subclasses extend it by overriding CopyData, IsFeach,
    /// SaveSensorBase and LoadSensorBase.
    /// </summary>
    public class SensorBase
    {
        //sensorparam
        private const string XML_SENSORPARAM = "SensorParam";
        /// <summary>
        /// Child element names that SaveLayOut writes under the root and LoadLayOut looks up again;
        /// changing one means files written before the change are no longer found on load.
        /// </summary>
        private const string XML_CALIBRATEFREQ = "CalibrateFreq";
        private const string XML_LINEMAGE = "LineMage";
        private const string XML_SHOCKMAGE = "ShockMage";

        /// <summary>
        /// Element names of the individual parameters inside the SensorParam node, shared by
        /// SaveSensorBase and LoadSensorBase so both sides use the same names.
        /// </summary>
        private const string Xml_Factory = "Factory";
        private const string Xml_Model = "Model";
        private const string Xml_SensorType = "SensorType";
        private const string Xml_OutPutType = "OutPutType";
        private const string Xml_Direction = "Direction";
        private const string Xml_RefFreq = "RefFreq";
        private const string Xml_StandardSensitivity = "StandardSensitivity";
        private const string Xml_SensitiveUnit = "SensitiveUnit";
        private const string Xml_SensitiveError = "SensitiveError";
        private const string Xml_HorizonSensitive = "HorizonSensitive";
        private const string Xml_UnSureDegree = "UnSureDegree";
        private const string Xml_Rand = "Rand";
        private const string Xml_RandUnit = "RandUnit";
        private const string Xml_DifferentiateRate = "DifferentiateRate";
        private const string Xml_SNR = "SNR";
        private const string Xml_StandardLineRate = "StandardLineRate";
        private const string Xml_RefImpactCapacity = "RefImpactCapacity";
        private const string Xml_XDirection = "XDirection";
        private const string Xml_YDirection = "YDirection";
        private const string Xml_ZDirection = "ZDirection";
        private const string Xml_SensorQuality = "SensorQuality";
        private const string Xml_WorkTemperatureLow = "WorkTemperatureLow";
        private const string Xml_WorkTemperatureUp = "WorkTemperatureUp";
        private const string Xml_WorkTemperatureUnit = "WorkTemperatureUnit";
        private const string Xml_CalibrateTime = "CalibrateTime";
        private const string Xml_CalibrateCycle = "CalibrateCycle";
        private const string Xml_CalibrateCycleUnit = "CalibrateCycleUnit";
        private const string Xml_EditTime = "EditTime";
        private const string Xml_EditPerson = "EditPerson";
        /// <summary>
        /// Localized texts fetched once when the type is initialized; GetReCalibrateTime compares
        /// the cycle unit to them by plain string equality, and GetCalibrateCycleUnitList offers
        /// exactly these three.
        /// </summary>
        private static readonly String YearString = MultiLanguage.GetText(32272);
        private static readonly String MonthString = MultiLanguage.GetText(32273);
        private static readonly String DayString = MultiLanguage.GetText(32274);

        private string m_Factory;				    //生产厂家
        private string m_Model;						//型号
        private string m_SensorType;					//加速度传感器 速度传感器  
        private string m_OutPutType;					//输出类型 电荷 IEPE 
        private string m_Direction; 					//方向 单／三	
        private float m_RefFreq;						//基准频率
        private float m_StandardSensitivity;				//标称灵敏度(m/s2/V)
        private string m_SensitiveUnit;					//灵敏度单位
        /// <summary>
        /// Rebuilt in place by GetSensitiveUnitListAndDefaultValue whenever the sensor type or
        /// output type changes; callers get copies through GetSensitiveUnitList, never this list
        /// itself.
        /// </summary>
        private List<string> m_lstSensitiveUnit;	//灵敏度单位列表
        private float m_SensitiveError;				//灵敏度示值误差(%)
        private float m_HorizonSensitive;					//横向灵敏度(%)
        private float m_UnSureDegree;					//不确定度
        private float m_Rand;						//量程
        private string m_RandUnit;					//量程单位
        private List<string> m_lstRandUnit;			//量程单位
        private float m_DifferentiateRate;					//分辨率（m/s2/V）
        private float m_SNR;							//信噪比
        private float m_StandardLineRate;					//标称谐振频率
        private float m_RefImpactCapacity;					//基准横向冲击耐久度
        /// <summary>
        /// Created once in the constructor and handed out by reference through the
        /// GetDirection*Info methods, so a caller that edits the returned object edits this sensor.
        /// </summary>
        private DirectionInfo m_DirectX;				//X方向信息
        private DirectionInfo m_DirectY;				//Y方向信息
        private DirectionInfo m_DirectZ;				//Z方向信息
        private float m_SensorQuality;				//传感器质量
        private float m_WorkTemperatureLow;				//工作温度下限
        private float m_WorkTemperatureUp;				//工作温度上限
        private string m_WorkTemperatureUnit;				//工作温度单位
        private DateTime m_CalibrateTime;					//检定时间
        private float m_CalibrateCycle;					//检定周期
        private string m_CalibrateCycleUnit;				//检定周期单位
        /// <summary>
        /// Kept as text, filled by DateTime.Now.ToString() and saved and loaded unparsed;
        /// m_EditPerson has no constructor value and stays null until set or loaded.
        /// </summary>
        private string m_EditTime;
        private string m_EditPerson;

        /// <summary>
        /// Owned by this sensor; CopyData copies into them in place, while Clone replaces them with
        /// clones of their own.
        /// </summary>
        private CalibrateFreq m_CalibrateFreq;                  //灵敏度幅值－频率曲线
        private LineMage m_LineMage;						//线性度幅值－频率曲线
        private ShockMage m_ShockMage;                      //冲击幅值－频率曲线

        //构造函数
        internal SensorBase()
        {
            // The order matters here: m_SensorType and m_OutPutType are set before the unit
            // helpers read them through the getters.
            m_Factory = "";
            m_Model = "";
            m_SensorType = CommonDefine.JiaSuDu;		//加速度计
            m_OutPutType = CommonDefine.IEPE;			//IEPE
            m_Direction = CommonDefine.DanXiang;				//单向
            m_RefFreq = 160;
            m_StandardSensitivity = 10;
            m_lstSensitiveUnit = new List<string>();
            // Both lists must exist before these calls, because the helpers clear and fill the
            // list they are given instead of creating one.
            GetSensitiveUnitListAndDefaultValue(GetSensorType(), GetOutPutType(), ref m_lstSensitiveUnit, out m_SensitiveUnit);
            m_SensitiveError = 5;
            m_HorizonSensitive = 0.5F;
            m_UnSureDegree = 0;
            m_Rand = 1000;
            m_lstRandUnit = new List<string>();
            GetRandUnitListAndDefaultValue(GetSensorType(), ref m_lstRandUnit, out m_RandUnit);
            m_DifferentiateRate = 0;
            m_SNR = 0;
            m_StandardLineRate = 0;
            m_RefImpactCapacity = 0;
            m_DirectX = new DirectionInfo();
            m_DirectY = new DirectionInfo();
            m_DirectZ = new DirectionInfo();
            m_SensorQuality = 10;
            m_WorkTemperatureLow = -20;
            m_WorkTemperatureUp = 80;
            m_WorkTemperatureUnit = MultiLanguage.GetText(32270);
            // Defaults the calibration date to now, so GetReCalibrateTime returns now plus 365
            // days with the default cycle of 1 in YearString.
            m_CalibrateTime = DateTime.Now;
            m_CalibrateCycle = 1;
            m_CalibrateCycleUnit = YearString;
            m_EditTime = DateTime.Now.ToString();
            
            // Receives the sensor type set above, so the curve starts matched to the default type.
            m_CalibrateFreq = new CalibrateFreq(m_SensorType);
            m_LineMage = new LineMage();
            m_ShockMage = new ShockMage();
        }

        /// <summary>
        /// Overwrites this object in place from another sensor; lists and nested objects are filled
        /// by copying into the existing instances, so references handed out earlier stay valid and
        /// now show the new values.
        /// </summary>
        public virtual void CopyData(SensorBase sensorBase)
        {
            this.m_Factory = sensorBase.m_Factory;
            this.m_Model = sensorBase.m_Model;
            this.m_SensorType = sensorBase.m_SensorType;
            this.m_OutPutType = sensorBase.m_OutPutType;
            this.m_Direction = sensorBase.m_Direction;
            this.m_RefFreq = sensorBase.m_RefFreq;
            this.m_StandardSensitivity = sensorBase.m_StandardSensitivity;
            this.m_SensitiveUnit = sensorBase.m_SensitiveUnit;
            // Cleared and refilled instead of reassigned, so this object never shares a unit list
            // with the source.
            this.m_lstSensitiveUnit.Clear();
            foreach (string str in sensorBase.m_lstSensitiveUnit)
            {
                this.m_lstSensitiveUnit.Add(str);
            }
            this.m_SensitiveError = sensorBase.m_SensitiveError;
            this.m_HorizonSensitive = sensorBase.m_HorizonSensitive;
            this.m_UnSureDegree = sensorBase.m_UnSureDegree;
            this.m_Rand = sensorBase.m_Rand;
            this.m_RandUnit = sensorBase.m_RandUnit;
            this.m_lstRandUnit.Clear();
            foreach (string str in sensorBase.m_lstRandUnit)
            {
                this.m_lstRandUnit.Add(str);
            }
            this.m_DifferentiateRate = sensorBase.m_DifferentiateRate;
            this.m_SNR = sensorBase.m_SNR;
            this.m_StandardLineRate = sensorBase.m_StandardLineRate;
            this.m_RefImpactCapacity = sensorBase.m_RefImpactCapacity;
            // Each DirectionInfo copies into itself instead of taking the source's reference; the
            // three curve objects below are handled the same way.
            this.m_DirectX.CopyData(sensorBase.m_DirectX);
            this.m_DirectY.CopyData(sensorBase.m_DirectY);
            this.m_DirectZ.CopyData(sensorBase.m_DirectZ);
            this.m_SensorQuality = sensorBase.m_SensorQuality;
            this.m_WorkTemperatureLow = sensorBase.m_WorkTemperatureLow;
            this.m_WorkTemperatureUp = sensorBase.m_WorkTemperatureUp;
            this.m_WorkTemperatureUnit = sensorBase.m_WorkTemperatureUnit;
            this.m_CalibrateCycle = sensorBase.m_CalibrateCycle;
            this.m_CalibrateCycleUnit = sensorBase.m_CalibrateCycleUnit;
            this.m_EditTime = sensorBase.m_EditTime;
            this.m_EditPerson = sensorBase.m_EditPerson;

            this.m_CalibrateFreq.CopyData(sensorBase.m_CalibrateFreq);
            this.m_LineMage.CopyData(sensorBase.m_LineMage);
            this.m_ShockMage.CopyData(sensorBase.m_ShockMage);
        }

        /// <summary>
        /// Deep copy: the clone shares no list, direction or curve object with this instance.
        /// </summary>
        protected SensorBase Clone()
        {
            // MemberwiseClone copies every field, including value fields and immutable strings,
            // but the reference fields still point at this object's instances until the steps
            // below replace them.
            SensorBase cl = MemberwiseClone() as SensorBase;
            cl.m_lstSensitiveUnit = new List<string>();
            for (int i = 0; i < this.m_lstSensitiveUnit.Count; i++)
            {
                cl.m_lstSensitiveUnit.Add(this.m_lstSensitiveUnit[i]);
            }
            cl.m_lstRandUnit = new List<string>();
            for (int i = 0; i < this.m_lstRandUnit.Count; i++)
            {
                cl.m_lstRandUnit.Add(this.m_lstRandUnit[i]);
            }
            // New DirectionInfo and curve objects from their own Clone methods, so editing the
            // clone's axes or curves leaves the original unchanged.
            cl.m_DirectX = this.m_DirectX.Clone();
            cl.m_DirectY = this.m_DirectY.Clone();
            cl.m_DirectZ = this.m_DirectZ.Clone();
            cl.m_CalibrateFreq = this.m_CalibrateFreq.Clone();
            cl.m_LineMage = this.m_LineMage.Clone();
            cl.m_ShockMage = this.m_ShockMage.Clone();
            return cl;
        }

        // 设置检定时间
        public void SetCalibrateTime(DateTime dateTime)
        {
            m_CalibrateTime = dateTime;
        }

        //获取检定时间
        public DateTime GetCalibrateTime()
        {
            return m_CalibrateTime;
        }

        //获取复检时间
        public DateTime GetReCalibrateTime()
        {
            double day;
            // Approximates the cycle in days: a year counts as 365 days and a month as 30, so 2 in
            // MonthString gives 60 days. Any unit that equals neither text, DayString included, is
            // taken as a number of days.
            if (m_CalibrateCycleUnit == YearString)
            {
                day = m_CalibrateCycle * 365;
            }
            else if (m_CalibrateCycleUnit == MonthString)
            {
                day = m_CalibrateCycle * 30;
            }
            else
            {
                day = m_CalibrateCycle;
            }
            // AddDays accepts fractions, so a cycle of 1.5 years adds 547.5 days to the
            // calibration time.
            DateTime re = m_CalibrateTime.AddDays(day);
            return re;
        }

        #region 获得信息

        /// <summary>
        /// Returns the stored instance itself, not a copy.
        /// </summary>
        public DirectionInfo GetDirectionXInfo()
        {
            return m_DirectX;
        }
        public DirectionInfo GetDirectionYInfo()
        {
            return m_DirectY;
        }
        public DirectionInfo GetDirectionZInfo()
        {
            return m_DirectZ;
        }
        #endregion

        //生产厂家
        public string GetFactory()
        {
            return m_Factory;
        }

        public void SetFactory(string factory)
        {
            this.m_Factory = factory;
        }

        //型号
        public string GetModel()
        {
            return m_Model;
        }

        public void SetModel(string model)
        {
            this.m_Model = model;
        }

        // 传感器类型
        public string GetSensorType()
        {
            return m_SensorType;
        }
        /// <summary>
        /// Builds a new list on each call, so a caller may modify the result freely.
        /// </summary>
        public List<string> GetSensorTypeList()
        {
            return new List<string>(new string[] { CommonDefine.JiaSuDu, CommonDefine.SuDu });
        }
        /// <summary>
        /// Changing the type resets both unit lists and both current units to the new type's
        /// defaults, so any unit set before is lost; the curve object is told the new type as well.
        /// </summary>
        public void SetSensorType(string sensorType)
        {
            m_SensorType = sensorType;
            GetSensitiveUnitListAndDefaultValue(sensorType, GetOutPutType(), ref m_lstSensitiveUnit, out m_SensitiveUnit);
            GetRandUnitListAndDefaultValue(sensorType, ref m_lstRandUnit, out m_RandUnit);

            m_CalibrateFreq.SetSensorType(sensorType);
        }

        //输出类型 电荷 IEPE 电压
        public string GetOutPutType()
        {
            return m_OutPutType;
        }
        public List<string> GetOutPutTypeList()
        {
            return new List<string>(new string[] { CommonDefine.DianHe, CommonDefine.DianYa, CommonDefine.IEPE });
        }
        /// <summary>
        /// Unlike SetSensorType, only the sensitivity units depend on output type, so the range
        /// unit and the curve object are left unchanged.
        /// </summary>
        public void SetOutPutType(string outPutType)
        {
            m_OutPutType = outPutType;
            GetSensitiveUnitListAndDefaultValue(GetSensorType(), outPutType, ref m_lstSensitiveUnit, out m_SensitiveUnit);
        }

        //单向 三向
        public string GetDirection()
        {
            return m_Direction;
        }
        /// <summary>
        /// True only for an exact match with CommonDefine.DanXiang; any other direction string,
        /// including null, counts as not single.
        /// </summary>
        public bool IsDanXiang
        {
            get { return m_Direction == CommonDefine.DanXiang; }
        }
        public List<string> GetDirectionList()
        {
            return new List<string>(new string[] { CommonDefine.DanXiang, CommonDefine.SanXiang });
        }
        /// <summary>
        /// Static and built from three localized texts on each call; unlike the other lists it does
        /// not depend on any instance state.
        /// </summary>
        public static List<string> GetXYZDirection()
        {
            return new List<string>(new string[] { MultiLanguage.GetText(38026), MultiLanguage.GetText(38027), MultiLanguage.GetText(38028) });
        }
        public void SetDirection(string direction)
        {
            m_Direction = direction;
        }

        //标称基准参考频率
        public float GetRefFreq()
        {
            return m_RefFreq;
        }

        /// <summary>
        /// Negative values are ignored without error and the previous value is kept; zero is
        /// accepted. The other checked setters below follow the same rule with their own ranges.
        /// </summary>
        public void SetRefFreq(float refFreq)
        {
            if (refFreq < 0)
            {
                return;
            }
            m_RefFreq = refFreq;
        }

        //标称灵敏度
        public float GetStandardSensitivity()
        {
            return m_StandardSensitivity;
        }

        public void SetStandardSensitivity(float standardSensitivity)
        {
            if (standardSensitivity < 0)
            {
                return;
            }
            m_StandardSensitivity = standardSensitivity;
        }

        //标称灵敏度单位
        public string GetSensitiveUnit()
        {
            return m_SensitiveUnit;
        }
        public List<string> GetSensitiveUnitList()
        {
            return new List<string>(m_lstSensitiveUnit);
        }
        /// <summary>
        /// Fills lst with two unit texts chosen by sensor type and output type and reports the
        /// default through defaultUnit. Any pair it does not know leaves the list empty and the
        /// default "". The list is emptied in place, so the caller's list object keeps its
        /// identity.
        /// </summary>
        private static void GetSensitiveUnitListAndDefaultValue(string sensorType, string outputType, ref List<string> lst, out string defaultUnit)
        {
            defaultUnit = "";
            lst.Clear();
            if (sensorType == CommonDefine.JiaSuDu)
            {
                if (outputType == CommonDefine.DianHe)
                {
                    lst.Add(MultiLanguage.GetText(32258));
                    lst.Add(MultiLanguage.GetText(32259));
                    // For CommonDefine.JiaSuDu the second unit is the default, while
                    // CommonDefine.SuDu uses the first one.
                    defaultUnit = lst[1];
                }
                else if (outputType == CommonDefine.DianYa
                    | outputType == CommonDefine.IEPE)
                {
                    lst.Add(MultiLanguage.GetText(32262));
                    lst.Add(MultiLanguage.GetText(32263));
                    defaultUnit = lst[1];
                }
            }
            else if (sensorType == CommonDefine.SuDu)
            {
                if (outputType == CommonDefine.DianHe)
                {
                    lst.Add(MultiLanguage.GetText(32260));
                    lst.Add(MultiLanguage.GetText(32261));
                    defaultUnit = lst[0];
                }
                else if (outputType == CommonDefine.DianYa
                    | outputType == CommonDefine.IEPE)
                {
                    lst.Add(MultiLanguage.GetText(32264));
                    lst.Add(MultiLanguage.GetText(32265));
                    defaultUnit = lst[0];
                }
            }
        }
        /// <summary>
        /// Accepts any string, even one absent from the current unit list, and does not rebuild the
        /// list.
        /// </summary>
        public void SetSensitiveUnit(string unit)
        {
            m_SensitiveUnit = unit;
        }

        //灵敏度示值误差
        public float GetSensitiveError()
        {
            return m_SensitiveError;
        }

        /// <summary>
        /// Only values strictly between 0 and 100 are taken: 5 is stored, while 0 and 100 are
        /// ignored.
        /// </summary>
        public void SetSensitiveError(float sensitiveError)
        {
            if (sensitiveError <= 0 || sensitiveError >= 100)
            {
                return;
            }
            m_SensitiveError = sensitiveError;
        }

        //横向灵敏度
        public float GetHorizonSensitive()
        {
            return m_HorizonSensitive;
        }

        public void SetHorizonSensitive(float horizonSensitive)
        {
            if (horizonSensitive <= 0 || horizonSensitive >= 100)
            {
                return;
            }
            m_HorizonSensitive = horizonSensitive;
        }

        //不确定度
        public float GetUnSureDegree()
        {
            return m_UnSureDegree;
        }

        /// <summary>
        /// Zero is allowed here, unlike SetSensitiveError, so the accepted range is 0 up to but not
        /// including 100.
        /// </summary>
        public void SetUnSureDegree(float unSureDegree)
        {
            if (unSureDegree < 0 || unSureDegree >= 100)
            {
                return;
            }
            m_UnSureDegree = unSureDegree;
        }

        //量程
        public float GetRand()
        {
            return m_Rand;
        }

        /// <summary>
        /// Zero and negative ranges are ignored.
        /// </summary>
        public void SetRand(float rand)
        {
            if (rand <= 0)
            {
                return;
            }
            m_Rand = rand;
        }

        //量程单位
        public string GetRandUnit()
        {
            return m_RandUnit;
        }
        public List<string> GetRandUnitList()
        {
            return new List<string>(m_lstRandUnit);
        }
        /// <summary>
        /// Same pattern as the sensitivity helper but chosen by sensor type alone; an unknown type
        /// leaves the list empty and the unit "".
        /// </summary>
        private static void GetRandUnitListAndDefaultValue(string sensorType, ref List<string> lst, out string defaultUnit)
        {
            defaultUnit = "";
            lst.Clear();
            if (sensorType == CommonDefine.JiaSuDu)
            {
                lst.Add(MultiLanguage.GetText(32266));
                lst.Add(MultiLanguage.GetText(32267));
                defaultUnit = lst[1];
            }
            else if (sensorType == CommonDefine.SuDu)
            {
                lst.Add(MultiLanguage.GetText(32268));
                lst.Add(MultiLanguage.GetText(32269));
                defaultUnit = lst[0];
            }
        }
        public void SetRandUnit(string randUnit)
        {
            m_RandUnit = randUnit;
        }

        //分辨率
        public float GetDifferentiateRate()
        {
            return m_DifferentiateRate;
        }

        public void SetDifferentiateRate(float differentiateRate)
        {
            if (differentiateRate < 0)
            {
                return;
            }
            m_DifferentiateRate = differentiateRate;
        }

        //信噪比
        public float GetSNR()
        {
            return m_SNR;
        }

        /// <summary>
        /// No range check, so negative values are stored as given.
        /// </summary>
        public void SetSNR(float snr)
        {
            m_SNR = snr;
        }

        //标称谐振频率
        public float GetStandardLineRate()
        {
            return m_StandardLineRate;
        }

        public void SetStandardLineRate(float standardLineRate)
        {
            if (standardLineRate < 0)
            {
                return;
            }
            m_StandardLineRate = standardLineRate;
        }

        //基准冲击耐久度
        public float GetRefImpactCapacity()
        {
            return m_RefImpactCapacity;
        }

        public void SetRefImpactCapacity(float refImpactCapacity)
        {
            if (refImpactCapacity < 0)
            {
                return;
            }
            m_RefImpactCapacity = refImpactCapacity;
        }

        //重量
        public float GetSensorQuality()
        {
            return m_SensorQuality;
        }

        public void SetSensorQuality(float sensorQuality)
        {
            if (sensorQuality <= 0)
            {
                return;
            }
            m_SensorQuality = sensorQuality;
        }

        //工作温度下限
        public float GetWorkTemperatureLow()
        {
            return m_WorkTemperatureLow;
        }

        /// <summary>
        /// Neither temperature setter checks anything, including whether the lower limit stays
        /// below the upper one.
        /// </summary>
        public void SetWorkTemperatureLow(float workTemperatureLow)
        {
            m_WorkTemperatureLow = workTemperatureLow;
        }

        //工作温度上限
        public float GetWorkTemperatureUp()
        {
            return m_WorkTemperatureUp;
        }

        public void SetWorkTemperatureUp(float workTemperatureUp)
        {
            m_WorkTemperatureUp = workTemperatureUp;
        }

        //工作温度单位
        public string GetWorkTemperatureUnit()
        {
            return m_WorkTemperatureUnit;
        }
        public List<string> GetWorkTemperatureUnitList()
        {
            return new List<string>(new string[] { MultiLanguage.GetText(32270), MultiLanguage.GetText(32271) });
        }
        public void SetWorkTemperatureUnit(string temperUnit)
        {
            m_WorkTemperatureUnit = temperUnit;
        }

        //检定周期
        public float GetCalibrateCycle()
        {
            return m_CalibrateCycle;
        }

        /// <summary>
        /// Zero or negative cycles are ignored, so GetReCalibrateTime never adds a zero or negative
        /// span through this setter.
        /// </summary>
        public void SetCalibrateCycle(float calibrateCycle)
        {
            if (calibrateCycle <= 0)
            {
                return;
            }
            m_CalibrateCycle = calibrateCycle;
        }

        //检定周期单位
        public string GetCalibrateCycleUnit()
        {
            return m_CalibrateCycleUnit;
        }
        public List<string> GetCalibrateCycleUnitList()
        {
            return new List<string>(new string[] { YearString, MonthString, DayString });
        }
        /// <summary>
        /// Any text is stored; a value equal to neither YearString nor MonthString is later counted
        /// as days.
        /// </summary>
        public void SetCalibrateCycleUnit(string unit)
        {
            m_CalibrateCycleUnit = unit;
        }

        public string GetEditTime()
        {
            return m_EditTime;
        }

        public void SetEditTime(string editTime)
        {
            m_EditTime = editTime;
        }

        public string GetEditPerson()
        {
            return m_EditPerson;
        }

        public void SetEditPerson(string editPerson)
        {
            m_EditPerson = editPerson;
        }

        /// <summary>
        /// True as soon as any of the seven listed fields contains the search text; the remaining
        /// fields, including the curves and directions, are not searched.
        /// </summary>
        public virtual bool IsFeach(string searchStr)
        {
            if (IsFeach(m_Factory, searchStr))
            {
                return true;
            }
            if (IsFeach(m_Model, searchStr))
            {
                return true;
            }
            if (IsFeach(m_SensorType, searchStr))
            {
                return true;
            }
            if (IsFeach(m_OutPutType, searchStr))
            {
                return true;
            }
            if (IsFeach(m_Direction, searchStr))
            {
                return true;
            }
            // Searched as float.ToString() text, so "10" matches a sensitivity of 10 as well as
            // 100 or 0.10.
            if (IsFeach(m_StandardSensitivity.ToString(), searchStr))
            {
                return true;
            }
            if (IsFeach(m_SensitiveUnit, searchStr))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// string.Contains compares ordinally and is case-sensitive; an empty search text matches
        /// every non-empty source, while a null or empty source never matches.
        /// </summary>
        public static bool IsFeach(string sourceStr, string searchStr)
        {
            bool bFeach = false;
            if (!string.IsNullOrEmpty(sourceStr) && sourceStr.Contains(searchStr))
            {
                bFeach = true;
            }
            return bFeach;
        }


        #region CalibrateFreq ShockMage LineMage
        public CalibrateFreq GetCalibrateFreq()
        {
            return m_CalibrateFreq;
        }

        public LineMage GetLineMage()
        {
            return m_LineMage;
        }

        public ShockMage GetShockMage()
        {
            return m_ShockMage;
        }
        #endregion

        /// <summary>
        /// Appends four child elements to root in a fixed order; root must belong to an
        /// XmlDocument, because each element is created through root.OwnerDocument.
        /// </summary>
        public void SaveLayOut(XmlElement root)
        {
            XmlElement xmlSenserParam = root.OwnerDocument.CreateElement(XML_SENSORPARAM);
            SaveSensorBase(xmlSenserParam);
            root.AppendChild(xmlSenserParam);

            XmlElement xmlCali = root.OwnerDocument.CreateElement(XML_CALIBRATEFREQ);
            m_CalibrateFreq.SaveLayOut(xmlCali);
            root.AppendChild(xmlCali);

            XmlElement xmlLine = root.OwnerDocument.CreateElement(XML_LINEMAGE);
            m_LineMage.SaveLayOut(xmlLine);
            root.AppendChild(xmlLine);

            XmlElement xmlShock = root.OwnerDocument.CreateElement(XML_SHOCKMAGE);
            m_ShockMage.SaveLayOut(xmlShock);
            root.AppendChild(xmlShock);
        }

        /// <summary>
        /// Virtual so that subclasses can add their own parameters to the same SensorParam node;
        /// LoadSensorBase must read back the same names.
        /// </summary>
        protected virtual void SaveSensorBase(XmlElement sensorParamNode)
        {
            ExtFun.AddChild(sensorParamNode, Xml_Factory, m_Factory);
            ExtFun.AddChild(sensorParamNode, Xml_Model, m_Model);
            ExtFun.AddChild(sensorParamNode, Xml_SensorType, m_SensorType);
            ExtFun.AddChild(sensorParamNode, Xml_OutPutType, m_OutPutType);
            ExtFun.AddChild(sensorParamNode, Xml_Direction, m_Direction);
            ExtFun.AddChild(sensorParamNode, Xml_RefFreq, m_RefFreq);
            ExtFun.AddChild(sensorParamNode, Xml_StandardSensitivity, m_StandardSensitivity);
            ExtFun.AddChild(sensorParamNode, Xml_SensitiveUnit, m_SensitiveUnit);
            ExtFun.AddChild(sensorParamNode, Xml_SensitiveError, m_SensitiveError);
            ExtFun.AddChild(sensorParamNode, Xml_HorizonSensitive, m_HorizonSensitive);
            ExtFun.AddChild(sensorParamNode, Xml_UnSureDegree, m_UnSureDegree);
            ExtFun.AddChild(sensorParamNode, Xml_Rand, m_Rand);
            ExtFun.AddChild(sensorParamNode, Xml_RandUnit, m_RandUnit);
            ExtFun.AddChild(sensorParamNode, Xml_DifferentiateRate, m_DifferentiateRate);
            ExtFun.AddChild(sensorParamNode, Xml_SNR, m_SNR);
            ExtFun.AddChild(sensorParamNode, Xml_StandardLineRate, m_StandardLineRate);
            ExtFun.AddChild(sensorParamNode, Xml_RefImpactCapacity, m_RefImpactCapacity);

            // Each axis gets its own child element, filled by DirectionInfo.SaveLayOut before it
            // is attached.
            XmlElement m_XDirection = sensorParamNode.OwnerDocument.CreateElement(Xml_XDirection);
            m_DirectX.SaveLayOut(m_XDirection);
            sensorParamNode.AppendChild(m_XDirection);

            XmlElement m_YDirection = sensorParamNode.OwnerDocument.CreateElement(Xml_YDirection);
            m_DirectY.SaveLayOut(m_YDirection);
            sensorParamNode.AppendChild(m_YDirection);

            XmlElement m_ZDirection = sensorParamNode.OwnerDocument.CreateElement(Xml_ZDirection);
            m_DirectZ.SaveLayOut(m_ZDirection);
            sensorParamNode.AppendChild(m_ZDirection);

            ExtFun.AddChild(sensorParamNode, Xml_SensorQuality, m_SensorQuality);
            ExtFun.AddChild(sensorParamNode, Xml_WorkTemperatureLow, m_WorkTemperatureLow);
            ExtFun.AddChild(sensorParamNode, Xml_WorkTemperatureUp, m_WorkTemperatureUp);
            ExtFun.AddChild(sensorParamNode, Xml_WorkTemperatureUnit, m_WorkTemperatureUnit);
            // Stored as the long from ToBinary, which keeps the DateTime Kind, and read back with
            // FromBinary in LoadSensorBase.
            ExtFun.AddChild(sensorParamNode, Xml_CalibrateTime, m_CalibrateTime.ToBinary());
            ExtFun.AddChild(sensorParamNode, Xml_CalibrateCycle, m_CalibrateCycle);
            ExtFun.AddChild(sensorParamNode, Xml_CalibrateCycleUnit, m_CalibrateCycleUnit);
            ExtFun.AddChild(sensorParamNode, Xml_EditTime, m_EditTime);
            ExtFun.AddChild(sensorParamNode, Xml_EditPerson, m_EditPerson);
        }

        /// <summary>
        /// Finds each section by its element name directly under node, in the same order SaveLayOut
        /// wrote them, and hands it to the owning object.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            // 传感器属性node
            XmlNode xmlSensor = node.SelectSingleNode(XML_SENSORPARAM);
            LoadSensorBase(xmlSensor);

            // 灵敏度幅值－频率数据node
            XmlNode xmlCalibrate = node.SelectSingleNode(XML_CALIBRATEFREQ);
            m_CalibrateFreq.LoadLayOut(xmlCalibrate);

            // 线性度数据节点
            XmlNode xmlLine = node.SelectSingleNode(XML_LINEMAGE);
            m_LineMage.LoadLayOut(xmlLine);

            // 冲击数据节点
            XmlNode xmlShock = node.SelectSingleNode(XML_SHOCKMAGE);
            m_ShockMage.LoadLayOut(xmlShock);
        }

        /// <summary>
        /// Fields are read one by one through ExtFun.GetValue into the existing values. The unit
        /// lists are rebuilt from the loaded sensor type and output type.
        /// </summary>
        protected virtual void LoadSensorBase(XmlNode sensorParamNode)
        {
            ExtFun.GetValue(sensorParamNode, Xml_Factory, ref m_Factory);
            ExtFun.GetValue(sensorParamNode, Xml_Model, ref m_Model);
            ExtFun.GetValue(sensorParamNode, Xml_SensorType, ref m_SensorType);
            ExtFun.GetValue(sensorParamNode, Xml_OutPutType, ref m_OutPutType);
            // The lists must be rebuilt after the type and output type are read but before the
            // stored units are read; the helpers also overwrite the current units with defaults,
            // and the stored units read below replace those defaults when present.
            GetSensitiveUnitListAndDefaultValue(m_SensorType, m_OutPutType, ref m_lstSensitiveUnit, out m_SensitiveUnit);
            GetRandUnitListAndDefaultValue(m_SensorType, ref m_lstRandUnit, out m_RandUnit);
            ExtFun.GetValue(sensorParamNode, Xml_Direction, ref m_Direction);
            ExtFun.GetValue(sensorParamNode, Xml_RefFreq, ref m_RefFreq);
            ExtFun.GetValue(sensorParamNode, Xml_StandardSensitivity, ref m_StandardSensitivity);
            // Loaded values go straight into the fields without the setters' range checks.
            ExtFun.GetValue(sensorParamNode, Xml_SensitiveUnit, ref m_SensitiveUnit);
            ExtFun.GetValue(sensorParamNode, Xml_SensitiveError, ref m_SensitiveError);
            ExtFun.GetValue(sensorParamNode, Xml_HorizonSensitive, ref m_HorizonSensitive);
            ExtFun.GetValue(sensorParamNode, Xml_UnSureDegree, ref m_UnSureDegree);
            ExtFun.GetValue(sensorParamNode, Xml_Rand, ref m_Rand);
            ExtFun.GetValue(sensorParamNode, Xml_RandUnit, ref m_RandUnit);
            ExtFun.GetValue(sensorParamNode, Xml_DifferentiateRate, ref m_DifferentiateRate);
            ExtFun.GetValue(sensorParamNode, Xml_SNR, ref m_SNR);
            ExtFun.GetValue(sensorParamNode, Xml_StandardLineRate, ref m_StandardLineRate);
            ExtFun.GetValue(sensorParamNode, Xml_RefImpactCapacity, ref m_RefImpactCapacity);

            // Axis nodes are looked up among the SensorParam node's own children.
            XmlNode m_XDirection = sensorParamNode.SelectSingleNode(Xml_XDirection);
            m_DirectX.LoadLayOut(m_XDirection);

            XmlNode m_YDirection = sensorParamNode.SelectSingleNode(Xml_YDirection);
            m_DirectY.LoadLayOut(m_YDirection);

            XmlNode m_ZDirection = sensorParamNode.SelectSingleNode(Xml_ZDirection);
            m_DirectZ.LoadLayOut(m_ZDirection);

            ExtFun.GetValue(sensorParamNode, Xml_SensorQuality, ref m_SensorQuality);
            ExtFun.GetValue(sensorParamNode, Xml_WorkTemperatureLow, ref m_WorkTemperatureLow);
            ExtFun.GetValue(sensorParamNode, Xml_WorkTemperatureUp, ref m_WorkTemperatureUp);
            ExtFun.GetValue(sensorParamNode, Xml_WorkTemperatureUnit, ref m_WorkTemperatureUnit);
            // 0 means no stored calibration time, since the variable keeps 0 if GetValue does not
            // change it.
            long tmptime = 0;
            ExtFun.GetValue(sensorParamNode, Xml_CalibrateTime, ref tmptime);
            // A missing or zero timestamp falls back to the current time instead of 0001-01-01.
            if (tmptime == 0)
            {
                m_CalibrateTime = DateTime.Now;
            }
            else
            {
                m_CalibrateTime = DateTime.FromBinary(tmptime);
            }
            ExtFun.GetValue(sensorParamNode, Xml_CalibrateCycle, ref m_CalibrateCycle);
            ExtFun.GetValue(sensorParamNode, Xml_CalibrateCycleUnit, ref m_CalibrateCycleUnit);
            ExtFun.GetValue(sensorParamNode, Xml_EditTime, ref m_EditTime);
            ExtFun.GetValue(sensorParamNode, Xml_EditPerson, ref m_EditPerson);
        }


        /// <summary>
        /// True when virValue is within ±10% of mage: 95 / 100 = 0.95 passes, while 115 / 100 =
        /// 1.15 fails. A mage of 0 gives an infinite or NaN ratio and thus false.
        /// </summary>
        public static bool IsRightVir(float virValue, float mage)
        {
            float valueFactor = virValue / mage;
            return (valueFactor >= 0.9 && valueFactor <= 1.1);
        }

        /// <summary>
        /// Plain division, for example 10 / 2 = 5; a Sensitivity of 0 gives infinity or NaN instead
        /// of throwing, because these are floats.
        /// </summary>
        public static float GetMage(float standardVirValue, float Sensitivity)
        {
            return standardVirValue / Sensitivity;
        }

        // 计算新量值
        // uiMage:UI显示的信噪比量值
        // standardMage:该型传感器用HG-61校准时的信号源量值
        // lastSignalSourceAmp:上一台校准时的实际信号源量值
        public static float GetNewMage(float uiMage, float standardMage, float lastSignalSourceAmp)
        {
            // Scales the last source amplitude by uiMage / standardMage, evaluated left to right
            // as (last × ui) / standard: 2 × 50 / 100 = 1.
            return lastSignalSourceAmp * uiMage / standardMage;
        }
    }
}
