using System.Collections.Generic;

namespace Channel
{
    /// <summary>
    /// 信号参数的基类：名称、说明、单位、颜色、使用标志和传感器类型
    /// 一个通道可带多个子信号(m_ChnParams)，各测量类型的通道参数派生自它
    /// </summary>
    public class SignalBaseParam : MeasureInfo
    {
        public string m_Name = "";
        public string m_Detail = "";
        public string m_Unit = "";
        public int m_Color;
        public bool m_Used = true;
        public int m_nSensorType;
        public bool m_IsSwitchRenneliaToTorque;     //转速切换为扭矩
        public bool m_IsSwitchPulseToRennelia;      //脉冲切换为转速
        public SignalBaseParam[] m_ChnParams;       //子信号

        //绑定的键相通道
        public int m_nBindKeyID = -1;
        public int m_nBindKeyCellID = -1;

        //补偿通道
        public string m_strRepairMachineIP = "";
        public int m_nRepairChannelGroupID = -1;
        public int m_nRepairChannelID = -1;
        public int m_nRepairCellID = -1;

        public int GetSensorType()
        {
            return m_nSensorType;
        }

        //能否设置补偿通道
        public virtual bool IsCanSetRepairChn()
        {
            return false;
        }

        //转换标志、绑定的键相通道和各子信号(名称、单位、说明、颜色、使用)，派生类写完各自的参数后调用
        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "SwitchRenneliaToTorque", m_IsSwitchRenneliaToTorque.ToString());
            CalibrateParam.AddChild(node, "SwitchPulseToRennelia", m_IsSwitchPulseToRennelia.ToString());
            CalibrateParam.AddChild(node, "BindKeyID", m_nBindKeyID.ToString());
            CalibrateParam.AddChild(node, "BindKeyCellID", m_nBindKeyCellID.ToString());
            for (int i = 0; m_ChnParams != null && i < m_ChnParams.Length; i++)
            {
                System.Xml.XmlElement split = node.OwnerDocument.CreateElement("Split");
                CalibrateParam.AddChild(split, "Name", m_ChnParams[i].m_Name);
                CalibrateParam.AddChild(split, "Unit", m_ChnParams[i].m_Unit);
                CalibrateParam.AddChild(split, "Detail", m_ChnParams[i].m_Detail);
                CalibrateParam.AddChild(split, "Color", m_ChnParams[i].m_Color.ToString());
                CalibrateParam.AddChild(split, "Used", m_ChnParams[i].m_Used.ToString());
                node.AppendChild(split);
            }
        }

        public override void Load(System.Xml.XmlNode node)
        {
            List<SignalBaseParam> lstSplit = new List<SignalBaseParam>();
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                switch (child.Name)
                {
                    case "SwitchRenneliaToTorque": bool.TryParse(child.InnerText, out m_IsSwitchRenneliaToTorque); break;
                    case "SwitchPulseToRennelia": bool.TryParse(child.InnerText, out m_IsSwitchPulseToRennelia); break;
                    case "BindKeyID": int.TryParse(child.InnerText, out m_nBindKeyID); break;
                    case "BindKeyCellID": int.TryParse(child.InnerText, out m_nBindKeyCellID); break;
                    case "Split":
                        {
                            SignalBaseParam split = new SignalBaseParam();
                            foreach (System.Xml.XmlNode item in child.ChildNodes)
                            {
                                switch (item.Name)
                                {
                                    case "Name": split.m_Name = item.InnerText; break;
                                    case "Unit": split.m_Unit = item.InnerText; break;
                                    case "Detail": split.m_Detail = item.InnerText; break;
                                    case "Color": int.TryParse(item.InnerText, out split.m_Color); break;
                                    case "Used": bool.TryParse(item.InnerText, out split.m_Used); break;
                                }
                            }
                            lstSplit.Add(split);
                        }
                        break;
                }
            }
            m_ChnParams = lstSplit.ToArray();
        }

        public override MeasureInfo Clone()
        {
            SignalBaseParam param = (SignalBaseParam)MemberwiseClone();
            if (m_ChnParams != null)
            {
                param.m_ChnParams = new SignalBaseParam[m_ChnParams.Length];
                for (int i = 0; i < m_ChnParams.Length; i++)
                    param.m_ChnParams[i] = m_ChnParams[i] == null ? null : (SignalBaseParam)m_ChnParams[i].Clone();
            }
            return param;
        }
    }

    /// <summary>
    /// 脉冲计数通道参数
    /// </summary>
    public class PulseCounterChnParam : SignalBaseParam
    {
        //计数通道的传感器类型(GetSensorType)：计数传感器、扭矩，其他为旋变输出计数
        public enum CHANNEL_TYPE
        {
            CHANNEL_TYPE_SENSOR = 0,
            CHANNEL_TYPE_TORQUE = 1
        }

        public int m_nFreq;             //频率
        public int m_nPulse;            //每转脉冲数
        public bool m_bExtra;
        public int m_nTimerLoad;
        public float m_fltPosCoef;
        public float m_fltZeroValue;

        //计数通道可用补偿(温度)通道
        public override bool IsCanSetRepairChn()
        {
            return true;
        }

        //子信号在m_ChnParams中的序号，没有时为-1
        public int GetIndex(SignalBaseParam param)
        {
            return m_ChnParams == null ? -1 : System.Array.IndexOf(m_ChnParams, param);
        }

        //扭矩子信号在m_ChnParams中的序号：信号类型自瞬时(SIGNAL_TYPE_INSTANT_DEG_S)起依次排列，同TorqueADSignal
        public static int GetIndex(int nSignalType)
        {
            return nSignalType - Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S;
        }

        //传感器类型、频率、每转脉冲数、扩展、定时、位置系数和零值，及转换标志、键相通道和子信号
        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "SensorType", m_nSensorType.ToString());
            CalibrateParam.AddChild(node, "Freq", m_nFreq.ToString());
            CalibrateParam.AddChild(node, "Pulse", m_nPulse.ToString());
            CalibrateParam.AddChild(node, "Extra", m_bExtra.ToString());
            CalibrateParam.AddChild(node, "TimerLoad", m_nTimerLoad.ToString());
            CalibrateParam.AddChild(node, "PosCoef", m_fltPosCoef.ToString("R"));
            CalibrateParam.AddChild(node, "ZeroValue", m_fltZeroValue.ToString("R"));
            base.Save(node);
        }

        public override void Load(System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "SensorType": int.TryParse(strValue, out m_nSensorType); break;
                    case "Freq": int.TryParse(strValue, out m_nFreq); break;
                    case "Pulse": int.TryParse(strValue, out m_nPulse); break;
                    case "Extra": bool.TryParse(strValue, out m_bExtra); break;
                    case "TimerLoad": int.TryParse(strValue, out m_nTimerLoad); break;
                    case "PosCoef": float.TryParse(strValue, out m_fltPosCoef); break;
                    case "ZeroValue": float.TryParse(strValue, out m_fltZeroValue); break;
                }
            }
            base.Load(node);
        }
    }

    /// <summary>
    /// 转速通道参数
    /// </summary>
    public class RenneliaChnParam : SignalBaseParam
    {
        public int m_nFreq;
        public int m_nPulse;            //每转脉冲数
        public bool m_bUseTrig;
        public float m_fltTrigValue;    //触发电平
        public int m_nPtType;
        public int m_nLinkType;
        public float m_fltRLead;
        public float m_fltDiameter;     //直径

        public override bool IsCanSetRepairChn()
        {
            return true;
        }

        //传感器类型、频率、每转脉冲数、触发(开关、触发值)和直径，及转换标志、键相通道和子信号
        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "SensorType", m_nSensorType.ToString());
            CalibrateParam.AddChild(node, "Freq", m_nFreq.ToString());
            CalibrateParam.AddChild(node, "Pulse", m_nPulse.ToString());
            CalibrateParam.AddChild(node, "UseTrig", m_bUseTrig.ToString());
            CalibrateParam.AddChild(node, "TrigValue", m_fltTrigValue.ToString("R"));
            CalibrateParam.AddChild(node, "Diameter", m_fltDiameter.ToString("R"));
            base.Save(node);
        }

        public override void Load(System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "SensorType": int.TryParse(strValue, out m_nSensorType); break;
                    case "Freq": int.TryParse(strValue, out m_nFreq); break;
                    case "Pulse": int.TryParse(strValue, out m_nPulse); break;
                    case "UseTrig": bool.TryParse(strValue, out m_bUseTrig); break;
                    case "TrigValue": float.TryParse(strValue, out m_fltTrigValue); break;
                    case "Diameter": float.TryParse(strValue, out m_fltDiameter); break;
                }
            }
            base.Load(node);
        }
    }

    /// <summary>
    /// 热电偶温度通道参数
    /// </summary>
    public class ThermoTemperatureChnParam : SignalBaseParam
    {
        public int m_nThermoType;           //热电偶类型(THERMO_TYPE)
        public float m_fltCoolTemperature;  //冷端温度

        //冷端补偿通道
        public override bool IsCanSetRepairChn()
        {
            return true;
        }

        //热电偶类型、冷端温度和冷端补偿通道
        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "ThermoType", m_nThermoType.ToString());
            CalibrateParam.AddChild(node, "CoolTemperature", m_fltCoolTemperature.ToString("R"));
            CalibrateParam.AddChild(node, "RepairMachineIP", m_strRepairMachineIP);
            CalibrateParam.AddChild(node, "RepairChannelGroupID", m_nRepairChannelGroupID.ToString());
            CalibrateParam.AddChild(node, "RepairChannelID", m_nRepairChannelID.ToString());
            CalibrateParam.AddChild(node, "RepairCellID", m_nRepairCellID.ToString());
        }

        public override void Load(System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "ThermoType": int.TryParse(strValue, out m_nThermoType); break;
                    case "CoolTemperature": float.TryParse(strValue, out m_fltCoolTemperature); break;
                    case "RepairMachineIP": m_strRepairMachineIP = strValue; break;
                    case "RepairChannelGroupID": int.TryParse(strValue, out m_nRepairChannelGroupID); break;
                    case "RepairChannelID": int.TryParse(strValue, out m_nRepairChannelID); break;
                    case "RepairCellID": int.TryParse(strValue, out m_nRepairCellID); break;
                }
            }
        }
    }

    /// <summary>
    /// 热电阻温度通道参数
    /// </summary>
    public class PtTemperatureChnParam : SignalBaseParam
    {
        public int m_nPtType;           //热电阻类型
        public int m_nLinkType;         //接线方式
        public float m_fltRLead;        //导线电阻

        public int GetPtValue()
        {
            return m_nPtType;
        }

        //热电阻类型的0℃电阻值R0：1-Pt1000，其他-Pt100(类型编号是选定的)
        public static float GetPtValue(int nPtType)
        {
            return nPtType == 1 ? 1000f : 100f;
        }

        //热电阻类型、接线方式和导线电阻
        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "PtType", m_nPtType.ToString());
            CalibrateParam.AddChild(node, "LinkType", m_nLinkType.ToString());
            CalibrateParam.AddChild(node, "RLead", m_fltRLead.ToString("R"));
        }

        public override void Load(System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "PtType": int.TryParse(strValue, out m_nPtType); break;
                    case "LinkType": int.TryParse(strValue, out m_nLinkType); break;
                    case "RLead": float.TryParse(strValue, out m_fltRLead); break;
                }
            }
        }
    }

    /// <summary>
    /// 热分析电阻通道参数
    /// </summary>
    public class ResistanceHeatChnParam : SignalBaseParam
    {
        public float m_fltInitalVlt;
        public float m_fltInitalResistance;
        public float m_fltRLead;
        public bool m_bShowMV;

        //初始电压、初始电阻、导线电阻和显示mV
        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "InitalVlt", m_fltInitalVlt.ToString("R"));
            CalibrateParam.AddChild(node, "InitalResistance", m_fltInitalResistance.ToString("R"));
            CalibrateParam.AddChild(node, "RLead", m_fltRLead.ToString("R"));
            CalibrateParam.AddChild(node, "ShowMV", m_bShowMV.ToString());
        }

        public override void Load(System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "InitalVlt": float.TryParse(strValue, out m_fltInitalVlt); break;
                    case "InitalResistance": float.TryParse(strValue, out m_fltInitalResistance); break;
                    case "RLead": float.TryParse(strValue, out m_fltRLead); break;
                    case "ShowMV": bool.TryParse(strValue, out m_bShowMV); break;
                }
            }
        }
    }

    /// <summary>
    /// 压力传感器通道参数：压力 = 电压 * 斜率 + 截距
    /// </summary>
    public class PressChnParam : SignalBaseParam
    {
        public float m_fltSlope = 1;
        public float m_fltIntercept;
        public bool m_bShowMV;

        //传感器类型、斜率、截距和显示mV
        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "SensorType", m_nSensorType.ToString());
            CalibrateParam.AddChild(node, "Slope", m_fltSlope.ToString("R"));
            CalibrateParam.AddChild(node, "Intercept", m_fltIntercept.ToString("R"));
            CalibrateParam.AddChild(node, "ShowMV", m_bShowMV.ToString());
        }

        public override void Load(System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "SensorType": int.TryParse(strValue, out m_nSensorType); break;
                    case "Slope": float.TryParse(strValue, out m_fltSlope); break;
                    case "Intercept": float.TryParse(strValue, out m_fltIntercept); break;
                    case "ShowMV": bool.TryParse(strValue, out m_bShowMV); break;
                }
            }
        }
    }

    /// <summary>
    /// 输出测量通道参数
    /// </summary>
    public class OutMeasureChnParam : SignalBaseParam
    {
        public float m_fltPrefixPlus;
        public float m_fltPostPuls;
        public float m_fltInitalVlt;
        public float m_fltInitalResistance;
        public float m_fltRLead;
        public float m_fltSlope = 1;
        public float m_fltIntercept;

        //输出信号的名称、说明、传感器类型，前后级增益、初始电压电阻、导线电阻、斜率和截距
        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "Name", m_Name);
            CalibrateParam.AddChild(node, "Detail", m_Detail);
            CalibrateParam.AddChild(node, "SensorType", m_nSensorType.ToString());
            CalibrateParam.AddChild(node, "PrefixPlus", m_fltPrefixPlus.ToString("R"));
            CalibrateParam.AddChild(node, "PostPuls", m_fltPostPuls.ToString("R"));
            CalibrateParam.AddChild(node, "InitalVlt", m_fltInitalVlt.ToString("R"));
            CalibrateParam.AddChild(node, "InitalResistance", m_fltInitalResistance.ToString("R"));
            CalibrateParam.AddChild(node, "RLead", m_fltRLead.ToString("R"));
            CalibrateParam.AddChild(node, "Slope", m_fltSlope.ToString("R"));
            CalibrateParam.AddChild(node, "Intercept", m_fltIntercept.ToString("R"));
        }

        public override void Load(System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "Name": m_Name = strValue; break;
                    case "Detail": m_Detail = strValue; break;
                    case "SensorType": int.TryParse(strValue, out m_nSensorType); break;
                    case "PrefixPlus": float.TryParse(strValue, out m_fltPrefixPlus); break;
                    case "PostPuls": float.TryParse(strValue, out m_fltPostPuls); break;
                    case "InitalVlt": float.TryParse(strValue, out m_fltInitalVlt); break;
                    case "InitalResistance": float.TryParse(strValue, out m_fltInitalResistance); break;
                    case "RLead": float.TryParse(strValue, out m_fltRLead); break;
                    case "Slope": float.TryParse(strValue, out m_fltSlope); break;
                    case "Intercept": float.TryParse(strValue, out m_fltIntercept); break;
                }
            }
        }
    }

    /// <summary>
    /// RS422通道参数
    /// </summary>
    public class RS422Param : SignalBaseParam
    {
        public int m_BaudRate;                  //波特率
        public int m_VerfyStatus;               //校验
        public SignalBaseParam m_RS422BaseParam = new SignalBaseParam();

        //拆分的信号数
        public int GetSplitCount()
        {
            return m_ChnParams == null ? 0 : m_ChnParams.Length;
        }

        //波特率、校验和各拆分信号(名称、单位、说明、使用)
        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "BaudRate", m_BaudRate.ToString());
            CalibrateParam.AddChild(node, "VerfyStatus", m_VerfyStatus.ToString());
            base.Save(node);
        }

        public override void Load(System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                switch (child.Name)
                {
                    case "BaudRate": int.TryParse(child.InnerText, out m_BaudRate); break;
                    case "VerfyStatus": int.TryParse(child.InnerText, out m_VerfyStatus); break;
                }
            }
            base.Load(node);
        }
    }

    /// <summary>
    /// 视频通道参数
    /// </summary>
    public class VideoChnParam : SignalBaseParam
    {
        public int m_nType;                     //视频测量方式

        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "Type", m_nType.ToString());
        }

        public override void Load(System.Xml.XmlNode node)
        {
            System.Xml.XmlNode type = node.SelectSingleNode("Type");
            if (type != null)
                int.TryParse(type.InnerText, out m_nType);
        }
    }

    /// <summary>
    /// PWM通道参数
    /// </summary>
    public class PWMChnParam : SignalBaseParam
    {
        public bool m_bAlarmRespone;
        public List<IOChnAlarmInfo> m_lstAlarmInfo = new List<IOChnAlarmInfo>();

        //告警响应和各报警条件
        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "AlarmRespone", m_bAlarmRespone.ToString());
            foreach (IOChnAlarmInfo info in m_lstAlarmInfo)
            {
                System.Xml.XmlElement alarm = node.OwnerDocument.CreateElement("Alarm");
                info.Save(alarm);
                node.AppendChild(alarm);
            }
        }

        public override void Load(System.Xml.XmlNode node)
        {
            m_lstAlarmInfo = new List<IOChnAlarmInfo>();
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                switch (child.Name)
                {
                    case "AlarmRespone": bool.TryParse(child.InnerText, out m_bAlarmRespone); break;
                    case "Alarm":
                        IOChnAlarmInfo info = new IOChnAlarmInfo();
                        info.Load(child);
                        m_lstAlarmInfo.Add(info);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// PCI1553通道参数：终端地址表和选中标志
    /// </summary>
    public class PCI1553ChnParam : SignalBaseParam
    {
        public const int MAX_TABLE_COUNT = 32;

        public int m_nBusMode;                  //1-BC 2-RT 3-MT
        public int m_nTableCount;
        public int m_nSelCount;
        public bool[] m_bSel = new bool[MAX_TABLE_COUNT];
        public BCTable[] m_Table = System.Array.ConvertAll(new int[MAX_TABLE_COUNT], i => new BCTable());     //BC消息表

        //总线模式、选中的终端地址和前m_nTableCount条BC消息
        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "BusMode", m_nBusMode.ToString());
            CalibrateParam.AddChild(node, "TableCount", m_nTableCount.ToString());
            CalibrateParam.AddChild(node, "SelCount", m_nSelCount.ToString());
            for (int i = 0; i < MAX_TABLE_COUNT; i++)
            {
                if (m_bSel[i])
                    CalibrateParam.AddChild(node, "Sel", i.ToString());
            }
            for (int i = 0; i < m_nTableCount; i++)
            {
                System.Xml.XmlElement table = node.OwnerDocument.CreateElement("Table");
                CalibrateParam.AddChild(table, "SelA", m_Table[i].m_bSelA.ToString());
                CalibrateParam.AddChild(table, "SendAddress", m_Table[i].m_nSendAddress.ToString());
                CalibrateParam.AddChild(table, "SendSubAddress", m_Table[i].m_nSendSubAddress.ToString());
                CalibrateParam.AddChild(table, "ReceiveAddress", m_Table[i].m_nReceiveAddress.ToString());
                CalibrateParam.AddChild(table, "ReceiveSubAddress", m_Table[i].m_nReceiveSubAddress.ToString());
                CalibrateParam.AddChild(table, "CycTime", m_Table[i].m_nCycTime.ToString());
                CalibrateParam.AddChild(table, "DataCount", m_Table[i].m_nDataCount.ToString());
                node.AppendChild(table);
            }
        }

        public override void Load(System.Xml.XmlNode node)
        {
            int nTable = 0;
            foreach (System.Xml.XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "BusMode": int.TryParse(strValue, out m_nBusMode); break;
                    case "TableCount": int.TryParse(strValue, out m_nTableCount); break;
                    case "SelCount": int.TryParse(strValue, out m_nSelCount); break;
                    case "Sel": m_bSel[ObdeVio.ExtFun.ToInt(strValue)] = true; break;
                    case "Table":
                        BCTable table = m_Table[nTable++];
                        foreach (System.Xml.XmlNode item in child.ChildNodes)
                        {
                            switch (item.Name)
                            {
                                case "SelA": int.TryParse(item.InnerText, out table.m_bSelA); break;
                                case "SendAddress": int.TryParse(item.InnerText, out table.m_nSendAddress); break;
                                case "SendSubAddress": int.TryParse(item.InnerText, out table.m_nSendSubAddress); break;
                                case "ReceiveAddress": int.TryParse(item.InnerText, out table.m_nReceiveAddress); break;
                                case "ReceiveSubAddress": int.TryParse(item.InnerText, out table.m_nReceiveSubAddress); break;
                                case "CycTime": int.TryParse(item.InnerText, out table.m_nCycTime); break;
                                case "DataCount": int.TryParse(item.InnerText, out table.m_nDataCount); break;
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// CAN通道参数：验收码、屏蔽码、波特率和报文
    /// </summary>
    public class CANChnParam : SignalBaseParam
    {
        public byte[] m_cAcr = new byte[4];     //验收码
        public byte[] m_cAmr = new byte[4];     //屏蔽码
        public byte[] m_cID = new byte[4];
        public int m_nBaudrate;
        public List<CANMessageParam> m_MessageParam = new List<CANMessageParam>();

        //按报文ID取报文参数，找不到时param不变
        public bool GetCANMessageParam(int nMsgID, ref CANMessageParam param)
        {
            CANMessageParam find = m_MessageParam.Find(m => m.m_nMsgID == (uint)nMsgID);
            if (find == null)
                return false;
            param = find;
            return true;
        }

        public override MeasureInfo Clone()
        {
            CANChnParam param = (CANChnParam)base.Clone();
            param.m_cAcr = (byte[])m_cAcr.Clone();
            param.m_cAmr = (byte[])m_cAmr.Clone();
            param.m_cID = (byte[])m_cID.Clone();
            param.m_MessageParam = m_MessageParam.ConvertAll(m => m.Clone());
            return param;
        }

        //波特率和全部报文(报文xml同CANMessageManage)
        public override void Save(System.Xml.XmlElement node)
        {
            CalibrateParam.AddChild(node, "Baudrate", m_nBaudrate.ToString());
            CANMessageManage manage = new CANMessageManage();
            manage.m_lstCANMessageParam = m_MessageParam;
            System.Xml.XmlElement messages = node.OwnerDocument.CreateElement("Messages");
            messages.InnerXml = manage.GetCANMessageXML();
            node.AppendChild(messages);
        }

        public override void Load(System.Xml.XmlNode node)
        {
            System.Xml.XmlNode baudrate = node.SelectSingleNode("Baudrate");
            if (baudrate != null)
                int.TryParse(baudrate.InnerText, out m_nBaudrate);
            System.Xml.XmlNode root = node.SelectSingleNode("Messages/Root");
            if (root != null)
            {
                CANMessageManage manage = new CANMessageManage();
                manage.SetCANMessageXML(root.OuterXml);
                m_MessageParam = manage.m_lstCANMessageParam;
            }
        }
    }
}
