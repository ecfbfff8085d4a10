using System;
using System.Xml;

namespace Channel
{
    /// <summary>
    /// 舵机(Valrolor)/本机的功能状态：连续快照、高速存储、标点、清零、存储
    /// 由仪器返回的状态xml节点装载(子节点名为各标志名，值为0/1或True/False)
    /// </summary>
    public class ValrolorParam
    {
        private const string XML_CONTINUESNAP = "ContinueSnap";
        private const string XML_HIGHSTORE = "HighStore";
        private const string XML_SURVEY = "Survey";
        private const string XML_CLEARZERO = "ClearZero";
        private const string XML_STORE = "Store";

        public bool m_bContinueSnap;   //连续快照
        public bool m_bHighStore;      //高速存储
        public bool m_bSurvey;         //标点
        public bool m_bClearZero;      //清零
        public bool m_bStore;          //存储

        public void Reset()
        {
            m_bContinueSnap = false;
            m_bHighStore = false;
            m_bSurvey = false;
            m_bClearZero = false;
            m_bStore = false;
        }

        public void Load(XmlNode node)
        {
            Reset();
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode child = node.ChildNodes[i];
                bool bValue = ToBool(child.InnerText);
                switch (child.Name)
                {
                    case XML_CONTINUESNAP: m_bContinueSnap = bValue; break;
                    case XML_HIGHSTORE: m_bHighStore = bValue; break;
                    case XML_SURVEY: m_bSurvey = bValue; break;
                    case XML_CLEARZERO: m_bClearZero = bValue; break;
                    case XML_STORE: m_bStore = bValue; break;
                }
            }
        }

        public void Save(XmlElement node)
        {
            AddChild(node, XML_CONTINUESNAP, m_bContinueSnap);
            AddChild(node, XML_HIGHSTORE, m_bHighStore);
            AddChild(node, XML_SURVEY, m_bSurvey);
            AddChild(node, XML_CLEARZERO, m_bClearZero);
            AddChild(node, XML_STORE, m_bStore);
        }

        private static void AddChild(XmlElement node, string strName, bool bValue)
        {
            XmlElement ele = node.OwnerDocument.CreateElement(strName);
            ele.InnerText = bValue ? "1" : "0";
            node.AppendChild(ele);
        }

        //"1"或"True"为真
        private static bool ToBool(string strValue)
        {
            int nValue;
            if (Int32.TryParse(strValue, out nValue))
                return nValue != 0;
            bool bValue;
            return Boolean.TryParse(strValue, out bValue) && bValue;
        }
    }
}
