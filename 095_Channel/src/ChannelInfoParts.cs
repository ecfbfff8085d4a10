using System;
using System.Collections.Generic;
using System.Xml;

namespace Channel
{
    /// <summary>
    /// 通道的触发设置(电平触发)
    /// </summary>
    public class ChnTrigInfo
    {
        public bool m_bTrigger;             //是否作为触发通道
        public float m_fltTriggerLevel;     //触发电平
        public float m_fltDBTrigValue;      //dB触发值
        public float m_fltTriggerValue;     //触发值
        public int m_nTriggerPolarity;      //触发极性
        public int m_nDealType;             //触发后的处理方式

        public void SetTriggerPolarity(int nPolarity)
        {
            m_nTriggerPolarity = nPolarity;
        }

        public void SetDealType(int nDealType)
        {
            m_nDealType = nDealType;
        }

        public ChnTrigInfo Clone()
        {
            return (ChnTrigInfo)MemberwiseClone();
        }
    }

    /// <summary>
    /// 通道的放大器(适调器)设置
    /// </summary>
    public class AmplifierInfo
    {
        public int m_nAmpChannelType;           //放大器通道类型
        public int m_cUpFrequency;              //上限频率(高通)
        public int m_cDnFrequency;              //下限频率(低通)
        public int m_cIntegral;                 //积分
        public int m_nIntegralType;             //积分类型
        public float m_fltAmpGainValue;         //增益
        public int m_cBridgeVoltage;            //桥压档位
        public int m_nBridgeVoltageMode;        //桥压方式
        public bool m_bCustomBridgeVol;         //自定义桥压
        public float m_fltBridgeVoltageValue;   //桥压值
        public int m_cElectricCurrent;          //恒流源档位
        public float m_fltCustomCurrentValue;   //自定义电流值

        public AmplifierInfo Clone()
        {
            return (AmplifierInfo)MemberwiseClone();
        }
    }

    /// <summary>
    /// 通道的采集设置
    /// </summary>
    public class AcquisitionInfo
    {
        public int m_cSignalInputMode;          //输入方式
        public int m_nAcqGainIndex;             //采集增益档位
        public int m_nAntiFilter;               //抗混滤波 0-OFF
        public bool m_bWidthFreq;               //宽频

        public AcquisitionInfo Clone()
        {
            return (AcquisitionInfo)MemberwiseClone();
        }
    }

    /// <summary>
    /// 测量量的公共信息
    /// </summary>
    public struct MeasureCommInfo
    {
        public MEASURETYPE nMeasureType;
    }

    /// <summary>
    /// 通道测量参数的基类，各测量类型(应变、IO、计数等)派生自它
    /// </summary>
    public class MeasureInfo
    {
        protected MeasureCommInfo m_CommInfo;

        public MeasureCommInfo GetMeasureCommInfo()
        {
            return m_CommInfo;
        }

        public void SetMeasureCommInfo(MeasureCommInfo info)
        {
            m_CommInfo = info;
        }

        public virtual MeasureInfo Clone()
        {
            return (MeasureInfo)MemberwiseClone();
        }

        //导出/导入通道参数时把测量参数写入、读出xml节点，派生类写各自的参数
        public virtual void Save(XmlElement node)
        {
        }

        public virtual void Load(XmlNode node)
        {
        }
    }

    /// <summary>
    /// 应变测量参数
    /// </summary>
    public class StrainParam : SignalBaseParam
    {
        public static bool m_b3818YOld;         //旧3818Y
        public static bool m_bUseCoief = true;  //应变使用系数

        public float m_fltSenseCoief = 2;       //灵敏度系数
        public float m_fltRStrain = 120;        //应变片电阻
        public float m_fltRLead;                //导线电阻
        public float m_fltElasticity;           //弹性模量
        public float m_fltPosion;               //泊松比
        public byte m_nStrainShowType;          //应变显示方式
        public int m_cBridge;
        public float m_fltDiameter = 1;         //孔径(显示为力时的截面直径)
        public int m_nMaterialType;             //材料类型
        public bool m_bNewCalBridgeType;        //新的桥路换算：系数只由灵敏度系数得出，不随桥压改变

        public int m_nBridgeType;       //桥路方式(仪器的桥路编号)
        public bool m_bUseBridgeInitValue;  //使用初始值修正(整桥)
        public int m_nRepairBridgeType; //温度补偿通道可用的桥路

        //仪器桥路编号中的半桥、1/4桥(7、13为带350欧补全电阻的1/4桥)
        public static readonly int[] HALF_BRIDGE_TYPES = { 6, 15 };
        public static readonly int[] QUARTER_BRIDGE_TYPES = { 7, 13 };

        public static BRIDGE_TYPE GetBridgeType(int nBridgeType)
        {
            if (Array.IndexOf(HALF_BRIDGE_TYPES, nBridgeType) >= 0)
                return BRIDGE_TYPE.BRIDGE_HALF_TYPE;
            if (Array.IndexOf(QUARTER_BRIDGE_TYPES, nBridgeType) >= 0)
                return BRIDGE_TYPE.BRIDGE_QUARTER_TYPE;
            return BRIDGE_TYPE.BRIDGE_FULL_TYPE;
        }

        public BRIDGE_TYPE GetBridgeType()
        {
            return GetBridgeType(m_nBridgeType);
        }

        //桥路图序号：1/4桥0，半桥1，全桥2(BRIDGE_TYPE的值)
        public static int GetShowBridgePictureIndex(int nBridgeType)
        {
            return (int)GetBridgeType(nBridgeType);
        }

        public bool IsBridgeQuarterType()
        {
            return GetBridgeType() == BRIDGE_TYPE.BRIDGE_QUARTER_TYPE;
        }

        public static bool IsUseBridgeInitValue(StrainParam param)
        {
            return param != null && param.m_bUseBridgeInitValue;
        }

        public static bool IsHalfBridgeType(StrainParam param)
        {
            return param != null && Array.IndexOf(HALF_BRIDGE_TYPES, param.m_nBridgeType) >= 0;
        }

        public override void Save(XmlElement node)
        {
            CalibrateParam.AddChild(node, "BridgeType", m_nBridgeType.ToString());
            CalibrateParam.AddChild(node, "UseBridgeInitValue", m_bUseBridgeInitValue.ToString());
            CalibrateParam.AddChild(node, "SenseCoief", m_fltSenseCoief.ToString("R"));
            CalibrateParam.AddChild(node, "RStrain", m_fltRStrain.ToString("R"));
            CalibrateParam.AddChild(node, "RLead", m_fltRLead.ToString("R"));
            CalibrateParam.AddChild(node, "Elasticity", m_fltElasticity.ToString("R"));
            CalibrateParam.AddChild(node, "Posion", m_fltPosion.ToString("R"));
            CalibrateParam.AddChild(node, "StrainShowType", m_nStrainShowType.ToString());
            CalibrateParam.AddChild(node, "Diameter", m_fltDiameter.ToString("R"));
            CalibrateParam.AddChild(node, "MaterialType", m_nMaterialType.ToString());
            CalibrateParam.AddChild(node, "NewCalBridgeType", m_bNewCalBridgeType.ToString());
        }

        public override void Load(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "BridgeType": Int32.TryParse(strValue, out m_nBridgeType); break;
                    case "UseBridgeInitValue": Boolean.TryParse(strValue, out m_bUseBridgeInitValue); break;
                    case "SenseCoief": Single.TryParse(strValue, out m_fltSenseCoief); break;
                    case "RStrain": Single.TryParse(strValue, out m_fltRStrain); break;
                    case "RLead": Single.TryParse(strValue, out m_fltRLead); break;
                    case "Elasticity": Single.TryParse(strValue, out m_fltElasticity); break;
                    case "Posion": Single.TryParse(strValue, out m_fltPosion); break;
                    case "StrainShowType": Byte.TryParse(strValue, out m_nStrainShowType); break;
                    case "Diameter": Single.TryParse(strValue, out m_fltDiameter); break;
                    case "MaterialType": Int32.TryParse(strValue, out m_nMaterialType); break;
                    case "NewCalBridgeType": Boolean.TryParse(strValue, out m_bNewCalBridgeType); break;
                }
            }
        }

        //可以设置补偿通道：半桥
        public override bool IsCanSetRepairChn()
        {
            return IsHalfBridgeType(this);
        }

        //补偿通道的桥路与本通道一致
        public bool IsRepairChnBridgeTypeValid()
        {
            return m_nRepairBridgeType == 0 || m_nRepairBridgeType == m_nBridgeType;
        }

        public bool IsNewCalBridgeType()
        {
            return m_bNewCalBridgeType;
        }

        //应变换算为显示量(应力、力)的系数，用本通道的弹性模量和孔径
        public double GetElasticityCoief(int nStrainShowType, string unit)
        {
            return Algorithm.Signal.GetStrainStressCoief(nStrainShowType, unit, m_fltElasticity, m_fltDiameter);
        }

        //应变计系数：每个显示单位对应的输出mV(以2V桥压计)，1/4桥时1με为 灵敏度系数/2000 mV；
        //bStrainOnly为真时不计显示方式的换算
        public double GetStrainmeterCoef(int nStrainShowType, bool bStrainOnly, string unit)
        {
            return GetStrainmeterCoef(nStrainShowType, bStrainOnly, unit, m_fltElasticity, m_fltDiameter);
        }

        public double GetStrainmeterCoef(int nStrainShowType, bool bStrainOnly, string unit, double elasticity, float diameter)
        {
            double dbCoef = m_fltSenseCoief / 2000.0;
            if (!bStrainOnly)
                dbCoef /= Algorithm.Signal.GetStrainStressCoief(nStrainShowType, unit, elasticity, diameter);
            return dbCoef;
        }

        //1/4桥导线电阻修正：桥臂总电阻rSum=导线+应变片+补全电阻，down2=rSum²，tmp1=桥压(V)*补全侧电阻；
        //输出电压dbSspin(mV)换成V后解出应变片电阻变化ΔR=U*rSum²/(tmp1-U*rSum)，再乘strainK1(1e6/(R*K))得με
        public static double GetBridgeCorrect(double dbSspin, double rSum, double down2, double tmp1, double strainK1)
        {
            double dbVolt = dbSspin / 1000.0;
            return dbVolt * down2 / (tmp1 - dbVolt * rSum) * strainK1;
        }

        //应变通道要显示的参数：测量类型配置的参数编号(按配置顺序)；桥路与自定义桥压不改变这张表
        public static List<int> GetDisplayParam(int nMeasureType, int nBridgeType, bool bCustomBridgeVol)
        {
            List<int> lstParamID = new List<int>();
            BaseMeasureInfo info;
            if (IniCfgQuery.GetMeasureInfo().TryGetValue(nMeasureType, out info) && info.lstParam != null)
            {
                foreach (MeasuerParam param in info.lstParam)
                    lstParamID.Add(param.ParamID);
            }
            return lstParamID;
        }
    }

    /// <summary>
    /// IO开出的一路报警条件：参考信号和上下限
    /// </summary>
    public class IOChnAlarmInfo
    {
        public int m_nChannelID;
        public int m_nSignalType;           //参考信号的类型和序号
        public string m_SignalSerial = "";
        public float m_fltTriggerLevel;
        public float m_fltRefUpValue;       //参考上限
        public float m_fltRefLowValue;      //参考下限
        public float m_fltAlarmValue;       //报警值
        public int m_nAvgDataCount;         //平均点数

        internal object MemberwiseCloneInfo()
        {
            return MemberwiseClone();
        }

        //报警条件写入、读出xml节点(IO开出的报警条件和PWM通道的报警列表)
        public void Save(XmlElement node)
        {
            CalibrateParam.AddChild(node, "ChannelID", m_nChannelID.ToString());
            CalibrateParam.AddChild(node, "SignalType", m_nSignalType.ToString());
            CalibrateParam.AddChild(node, "SignalSerial", m_SignalSerial);
            CalibrateParam.AddChild(node, "TriggerLevel", m_fltTriggerLevel.ToString("R"));
            CalibrateParam.AddChild(node, "RefUpValue", m_fltRefUpValue.ToString("R"));
            CalibrateParam.AddChild(node, "RefLowValue", m_fltRefLowValue.ToString("R"));
            CalibrateParam.AddChild(node, "AlarmValue", m_fltAlarmValue.ToString("R"));
            CalibrateParam.AddChild(node, "AvgDataCount", m_nAvgDataCount.ToString());
        }

        public void Load(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "ChannelID": Int32.TryParse(strValue, out m_nChannelID); break;
                    case "SignalType": Int32.TryParse(strValue, out m_nSignalType); break;
                    case "SignalSerial": m_SignalSerial = strValue; break;
                    case "TriggerLevel": Single.TryParse(strValue, out m_fltTriggerLevel); break;
                    case "RefUpValue": Single.TryParse(strValue, out m_fltRefUpValue); break;
                    case "RefLowValue": Single.TryParse(strValue, out m_fltRefLowValue); break;
                    case "AlarmValue": Single.TryParse(strValue, out m_fltAlarmValue); break;
                    case "AvgDataCount": Int32.TryParse(strValue, out m_nAvgDataCount); break;
                }
            }
        }
    }

    /// <summary>
    /// IO通道的一路开出触发设置
    /// </summary>
    public class OutTrigParam
    {
        public const int ALARM_COUNT = 3;

        public bool m_bUsed;
        public bool m_bTrigger;
        public int m_nTriggerPolarity;
        public int m_nTriggerDealType;
        public int m_nOutIndex;             //开出序号
        public int m_nDataType;             //开出数据类型
        public int m_nTrigMode;             //触发方式
        public float m_fltKeepTime;         //保持时间
        public bool m_bTrigOutOne = true;   //触发时输出1
        public bool m_DWCtrlStatus;
        public bool m_bAlarmRespone;        //报警响应
        public IOChnAlarmInfo[] m_lstAlarmInfo = new IOChnAlarmInfo[ALARM_COUNT];

        public OutTrigParam()
        {
            ResetAlarmInfo();
        }

        //报警条件复位为ALARM_COUNT个空条件
        public void ResetAlarmInfo()
        {
            for (int i = 0; i < ALARM_COUNT; i++)
                m_lstAlarmInfo[i] = new IOChnAlarmInfo();
        }

        public void SetDataType(int nDataType) { m_nDataType = nDataType; }
        public void SetTrigMode(int nTrigMode) { m_nTrigMode = nTrigMode; }
        public void SetTriggerPolarity(int nPolarity) { m_nTriggerPolarity = nPolarity; }
        public void SetTriggerDealType(int nDealType) { m_nTriggerDealType = nDealType; }

        //复制一份，报警条件也各自复制，改副本不影响原参数
        public OutTrigParam Clone()
        {
            OutTrigParam param = (OutTrigParam)MemberwiseClone();
            param.m_lstAlarmInfo = Array.ConvertAll(m_lstAlarmInfo, a => a == null ? null : (IOChnAlarmInfo)a.MemberwiseCloneInfo());
            return param;
        }

        //开出设置和它的ALARM_COUNT个报警条件
        public void Save(XmlElement node)
        {
            CalibrateParam.AddChild(node, "Used", m_bUsed.ToString());
            CalibrateParam.AddChild(node, "Trigger", m_bTrigger.ToString());
            CalibrateParam.AddChild(node, "TriggerPolarity", m_nTriggerPolarity.ToString());
            CalibrateParam.AddChild(node, "TriggerDealType", m_nTriggerDealType.ToString());
            CalibrateParam.AddChild(node, "OutIndex", m_nOutIndex.ToString());
            CalibrateParam.AddChild(node, "DataType", m_nDataType.ToString());
            CalibrateParam.AddChild(node, "TrigMode", m_nTrigMode.ToString());
            CalibrateParam.AddChild(node, "KeepTime", m_fltKeepTime.ToString("R"));
            CalibrateParam.AddChild(node, "TrigOutOne", m_bTrigOutOne.ToString());
            CalibrateParam.AddChild(node, "DWCtrlStatus", m_DWCtrlStatus.ToString());
            CalibrateParam.AddChild(node, "AlarmRespone", m_bAlarmRespone.ToString());
            foreach (IOChnAlarmInfo info in m_lstAlarmInfo)
            {
                XmlElement alarm = node.OwnerDocument.CreateElement("Alarm");
                info.Save(alarm);
                node.AppendChild(alarm);
            }
        }

        public void Load(XmlNode node)
        {
            int nAlarm = 0;
            foreach (XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "Used": Boolean.TryParse(strValue, out m_bUsed); break;
                    case "Trigger": Boolean.TryParse(strValue, out m_bTrigger); break;
                    case "TriggerPolarity": Int32.TryParse(strValue, out m_nTriggerPolarity); break;
                    case "TriggerDealType": Int32.TryParse(strValue, out m_nTriggerDealType); break;
                    case "OutIndex": Int32.TryParse(strValue, out m_nOutIndex); break;
                    case "DataType": Int32.TryParse(strValue, out m_nDataType); break;
                    case "TrigMode": Int32.TryParse(strValue, out m_nTrigMode); break;
                    case "KeepTime": Single.TryParse(strValue, out m_fltKeepTime); break;
                    case "TrigOutOne": Boolean.TryParse(strValue, out m_bTrigOutOne); break;
                    case "DWCtrlStatus": Boolean.TryParse(strValue, out m_DWCtrlStatus); break;
                    case "AlarmRespone": Boolean.TryParse(strValue, out m_bAlarmRespone); break;
                    case "Alarm": m_lstAlarmInfo[nAlarm++].Load(child); break;
                }
            }
        }
    }

    /// <summary>
    /// IO通道测量参数
    /// </summary>
    public class IOChnParam : MeasureInfo
    {
        public List<OutTrigParam> m_TrigParam = new List<OutTrigParam>();
        public int m_nIOCount;              //IO位数
        public int m_nIODirection;          //按位：1-开出 0-开入
        public int m_nIOOutTrigByMac;       //1-由仪器控制开出

        //第nBitIndex位是否开出，以及它在同方向各位中的序号
        public void GetIOStatus(int nBitIndex, out bool bOut, out int nIndex)
        {
            bOut = ((m_nIODirection >> nBitIndex) & 1) == 1;
            nIndex = 0;
            for (int i = 0; i < nBitIndex; i++)
            {
                if ((((m_nIODirection >> i) & 1) == 1) == bOut)
                    nIndex++;
            }
        }

        public override MeasureInfo Clone()
        {
            IOChnParam param = (IOChnParam)MemberwiseClone();
            param.m_TrigParam = new List<OutTrigParam>(m_TrigParam);
            return param;
        }

        //IO位数、方向、仪器控制开出和各路开出设置
        public override void Save(XmlElement node)
        {
            CalibrateParam.AddChild(node, "IOCount", m_nIOCount.ToString());
            CalibrateParam.AddChild(node, "IODirection", m_nIODirection.ToString());
            CalibrateParam.AddChild(node, "IOOutTrigByMac", m_nIOOutTrigByMac.ToString());
            foreach (OutTrigParam trig in m_TrigParam)
            {
                XmlElement ele = node.OwnerDocument.CreateElement("TrigParam");
                trig.Save(ele);
                node.AppendChild(ele);
            }
        }

        public override void Load(XmlNode node)
        {
            m_TrigParam = new List<OutTrigParam>();
            foreach (XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "IOCount": Int32.TryParse(strValue, out m_nIOCount); break;
                    case "IODirection": Int32.TryParse(strValue, out m_nIODirection); break;
                    case "IOOutTrigByMac": Int32.TryParse(strValue, out m_nIOOutTrigByMac); break;
                    case "TrigParam":
                        OutTrigParam trig = new OutTrigParam();
                        trig.Load(child);
                        m_TrigParam.Add(trig);
                        break;
                }
            }
        }
    }
}
