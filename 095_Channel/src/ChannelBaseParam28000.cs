using System;
using System.Xml;

namespace Channel
{
    /// <summary>
    /// 五网格(28000)调理卡通道参数基类：各卡共有的量程、滤波、增益等参数
    /// 派生类(28314C/28144V/28144I)在此基础上增加本卡的参数
    /// </summary>
    public class ChannelBaseParam28000
    {
        protected const string XML_WIZARDMODE = "WizardMode";   //量测范围
        protected const string XML_FSIN = "FSIN";               //输入满度
        protected const string XML_FSOUT = "FSOUT";             //输出满度
        protected const string XML_SEN = "SEN";                 //灵敏度
        protected const string XML_SENSOR = "SENSOR";           //传感器灵敏度
        protected const string XML_REQ = "REQ";                 //终端电阻
        protected const string XML_ACT = "ACT";
        protected const string XML_GAIN = "Gain";               //增益
        protected const string XML_PRG = "PRG";
        protected const string XML_POG = "POG";
        protected const string XML_FC = "FC";                   //截止频率
        protected const string XML_FTYPE = "FTYPE";             //滤波器类型
        protected const string XML_BYP = "BYP";                 //包络检波
        protected const string XML_CPL = "CPL";                 //耦合方式

        public string m_strWizardMode;
        public Single m_fltFSIN;
        public Single m_fltFSOUT;
        public Single m_fltSEN;
        public Single m_fltSENSOR;
        public Single m_fltREQ;
        public Single m_fltACT;
        public Single m_fltGain;
        public Single m_fltPRG;
        public Single m_fltPOG;
        public Single m_fltFC;
        public string m_strFTYPE;
        public string m_strBYP;
        public string m_strCPL;

        public ChannelBaseParam28000()
        {
            Reset();
        }

        public virtual void Reset()
        {
            m_strWizardMode = "";
            m_fltFSIN = 0.0f;
            m_fltFSOUT = 0.0f;
            m_fltSEN = 0.0f;
            m_fltSENSOR = 0.0f;
            m_fltREQ = 0.0f;
            m_fltACT = 0.0f;
            m_fltGain = 0.0f;
            m_fltPRG = 0.0f;
            m_fltPOG = 0.0f;
            m_fltFC = 0.0f;
            m_strFTYPE = "";
            m_strBYP = "";
            m_strCPL = "";
        }

        public virtual void Save(XmlElement node)
        {
            AddChild(node, XML_WIZARDMODE, m_strWizardMode);
            AddChild(node, XML_FSIN, m_fltFSIN.ToString());
            AddChild(node, XML_FSOUT, m_fltFSOUT.ToString());
            AddChild(node, XML_SEN, m_fltSEN.ToString());
            AddChild(node, XML_SENSOR, m_fltSENSOR.ToString());
            AddChild(node, XML_REQ, m_fltREQ.ToString());
            AddChild(node, XML_ACT, m_fltACT.ToString());
            AddChild(node, XML_GAIN, m_fltGain.ToString());
            AddChild(node, XML_PRG, m_fltPRG.ToString());
            AddChild(node, XML_POG, m_fltPOG.ToString());
            AddChild(node, XML_FC, m_fltFC.ToString());
            AddChild(node, XML_FTYPE, m_strFTYPE);
            AddChild(node, XML_BYP, m_strBYP);
            AddChild(node, XML_CPL, m_strCPL);
        }

        public virtual void Load(XmlNode node)
        {
            Reset();
            for (Int32 i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        protected virtual void SetValue(XmlNode node, String strName, String strValue)
        {
            switch (strName)
            {
                case XML_WIZARDMODE: m_strWizardMode = strValue; break;
                case XML_FSIN: Single.TryParse(strValue, out m_fltFSIN); break;
                case XML_FSOUT: Single.TryParse(strValue, out m_fltFSOUT); break;
                case XML_SEN: Single.TryParse(strValue, out m_fltSEN); break;
                case XML_SENSOR: Single.TryParse(strValue, out m_fltSENSOR); break;
                case XML_REQ: Single.TryParse(strValue, out m_fltREQ); break;
                case XML_ACT: Single.TryParse(strValue, out m_fltACT); break;
                case XML_GAIN: Single.TryParse(strValue, out m_fltGain); break;
                case XML_PRG: Single.TryParse(strValue, out m_fltPRG); break;
                case XML_POG: Single.TryParse(strValue, out m_fltPOG); break;
                case XML_FC: Single.TryParse(strValue, out m_fltFC); break;
                case XML_FTYPE: m_strFTYPE = strValue; break;
                case XML_BYP: m_strBYP = strValue; break;
                case XML_CPL: m_strCPL = strValue; break;
            }
        }

        private static void AddChild(XmlElement node, string strName, string strValue)
        {
            XmlElement xe = node.OwnerDocument.CreateElement(strName);
            xe.InnerText = strValue;
            node.AppendChild(xe);
        }
    }
}
