using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Channel
{
    /// <summary>
    /// 信号源(演示)通道的波形参数
    /// </summary>
    public class WaveChanParam : SignalBaseParam
    {
        public int m_nAnalogSignalChnVersion;
        public int m_nWaveFormType;     //波形类型
        public WaveForm m_WaveForm;     //波形附加参数(扫频、自定义、自由衰减、阶次正弦)，其余类型为null
        public float m_fltLevel;        //幅值
        public float m_fltFreq1;        //频率(扫频起始频率)
        public float m_fltFreq2;        //扫频终止频率
        public float m_fltPhase;
        public float m_fltCycle;
        public float m_fltScale;
        public float m_fltRefValueRange;
        public float m_fltUpTime;
        public float m_fltDownTime;

        public void SetWaveFormType(int nType)
        {
            m_nWaveFormType = nType;
            switch (nType)
            {
                case 3: m_WaveForm = new SaoWaveForm(); break;
                case 24: m_WaveForm = new CustomWaveForm(); break;
                case 50: m_WaveForm = new FreeDecreaseForm(); break;
                case 51: m_WaveForm = new OrderSineForm(); break;
                default: m_WaveForm = null; break;
            }
        }

        //信号源页读的波形参数：版本、波形类型、幅值、频率、相位、周期、占空、上升下降时间，扫频速率，自定义波形的通道与系数
        public override void Save(XmlElement node)
        {
            CalibrateParam.AddChild(node, "AnalogSignalChnVersion", m_nAnalogSignalChnVersion.ToString());
            CalibrateParam.AddChild(node, "WaveFormType", m_nWaveFormType.ToString());
            CalibrateParam.AddChild(node, "Level", m_fltLevel.ToString("R"));
            CalibrateParam.AddChild(node, "Freq1", m_fltFreq1.ToString("R"));
            CalibrateParam.AddChild(node, "Freq2", m_fltFreq2.ToString("R"));
            CalibrateParam.AddChild(node, "Phase", m_fltPhase.ToString("R"));
            CalibrateParam.AddChild(node, "Cycle", m_fltCycle.ToString("R"));
            CalibrateParam.AddChild(node, "Scale", m_fltScale.ToString("R"));
            CalibrateParam.AddChild(node, "UpTime", m_fltUpTime.ToString("R"));
            CalibrateParam.AddChild(node, "DownTime", m_fltDownTime.ToString("R"));
            SaoWaveForm sao = m_WaveForm as SaoWaveForm;
            if (sao != null)
                CalibrateParam.AddChild(node, "SweptRate", sao.m_fltValue.ToString("R"));
            CustomWaveForm custom = m_WaveForm as CustomWaveForm;
            if (custom != null)
            {
                CalibrateParam.AddChild(node, "CustomChnId", custom.m_nChnId.ToString());
                CalibrateParam.AddChild(node, "CustomA", custom.m_fltAValue.ToString("R"));
                CalibrateParam.AddChild(node, "CustomB", custom.m_fltBValue.ToString("R"));
            }
        }

        //波形类型在附加参数之前，读入时先按类型建立附加参数
        public override void Load(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "AnalogSignalChnVersion": Int32.TryParse(strValue, out m_nAnalogSignalChnVersion); break;
                    case "WaveFormType": SetWaveFormType(ExtFun.ToInt(strValue)); break;
                    case "Level": Single.TryParse(strValue, out m_fltLevel); break;
                    case "Freq1": Single.TryParse(strValue, out m_fltFreq1); break;
                    case "Freq2": Single.TryParse(strValue, out m_fltFreq2); break;
                    case "Phase": Single.TryParse(strValue, out m_fltPhase); break;
                    case "Cycle": Single.TryParse(strValue, out m_fltCycle); break;
                    case "Scale": Single.TryParse(strValue, out m_fltScale); break;
                    case "UpTime": Single.TryParse(strValue, out m_fltUpTime); break;
                    case "DownTime": Single.TryParse(strValue, out m_fltDownTime); break;
                    case "SweptRate": Single.TryParse(strValue, out ((SaoWaveForm)m_WaveForm).m_fltValue); break;
                    case "CustomChnId": Int32.TryParse(strValue, out ((CustomWaveForm)m_WaveForm).m_nChnId); break;
                    case "CustomA": Single.TryParse(strValue, out ((CustomWaveForm)m_WaveForm).m_fltAValue); break;
                    case "CustomB": Single.TryParse(strValue, out ((CustomWaveForm)m_WaveForm).m_fltBValue); break;
                }
            }
        }
    }

    /// <summary>
    /// 演示仪器一个通道的波形设置
    /// </summary>
    public class DemoWaveParam
    {
        public int m_nChannelID;
        public int m_nChannelType;
        public MeasureInfo m_WaveChnParam = new WaveChanParam();
    }

    /// <summary>
    /// 演示仪器各通道的波形参数与仪器xml串("Root"下每通道一个"DemoWaveParam"节点)的转换
    /// </summary>
    public class WaveParamManage
    {
        private const string XML_DEMOWAVEPARAM = "DemoWaveParam";

        public List<DemoWaveParam> m_lstDemoWaveParam = new List<DemoWaveParam>();

        public string GetWaveParamXML()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Root");
            doc.AppendChild(root);
            foreach (DemoWaveParam param in m_lstDemoWaveParam)
            {
                XmlElement node = doc.CreateElement(XML_DEMOWAVEPARAM);
                WaveChanParam wave = param.m_WaveChnParam as WaveChanParam ?? new WaveChanParam();
                CalibrateParam.AddChild(node, "ChannelID", param.m_nChannelID.ToString());
                CalibrateParam.AddChild(node, "ChannelType", param.m_nChannelType.ToString());
                CalibrateParam.AddChild(node, "WaveFormType", wave.m_nWaveFormType.ToString());
                CalibrateParam.AddChild(node, "Level", wave.m_fltLevel.ToString());
                CalibrateParam.AddChild(node, "Freq1", wave.m_fltFreq1.ToString());
                CalibrateParam.AddChild(node, "Freq2", wave.m_fltFreq2.ToString());
                CalibrateParam.AddChild(node, "Phase", wave.m_fltPhase.ToString());
                root.AppendChild(node);
            }
            return root.OuterXml;
        }

        public void SetWaveParamXML(string strXML)
        {
            m_lstDemoWaveParam = new List<DemoWaveParam>();
            XmlNode root = ExtFun.ToXmlDoc(strXML).SelectSingleNode("Root");
            if (root == null)
                return;
            foreach (XmlNode node in root.SelectNodes(XML_DEMOWAVEPARAM))
            {
                DemoWaveParam param = new DemoWaveParam();
                WaveChanParam wave = new WaveChanParam();
                param.m_WaveChnParam = wave;
                Int32.TryParse(GetText(node, "ChannelID"), out param.m_nChannelID);
                Int32.TryParse(GetText(node, "ChannelType"), out param.m_nChannelType);
                Int32.TryParse(GetText(node, "WaveFormType"), out wave.m_nWaveFormType);
                Single.TryParse(GetText(node, "Level"), out wave.m_fltLevel);
                Single.TryParse(GetText(node, "Freq1"), out wave.m_fltFreq1);
                Single.TryParse(GetText(node, "Freq2"), out wave.m_fltFreq2);
                Single.TryParse(GetText(node, "Phase"), out wave.m_fltPhase);
                m_lstDemoWaveParam.Add(param);
            }
        }

        private static string GetText(XmlNode node, string strName)
        {
            XmlNode child = node.SelectSingleNode(strName);
            return child == null ? "" : child.InnerText;
        }
    }
}
