using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Channel
{
    /// <summary>
    /// CAN报文中的一个信号：起始位、长度、格式、系数和偏移
    /// </summary>
    public class CANSignalParam
    {
        public string m_cName = "";
        public string m_cUnit = "";
        public int m_nStartPos;         //起始位
        public int m_nLength;           //位长度
        public int m_nDataFormat;       //0-Intel 1-Motorola
        public int m_nDataType;         //0-无符号 1-有符号
        public int m_nValueType;        //物理值/原始值
        public float m_fFactor = 1;     //物理值 = 原始值 * 系数 + 偏移
        public float m_fOffset;
        public float m_fMaximum;
        public float m_fMinimum;
        public long m_nOutputValue;
        public int m_Color;
        public bool m_bUsed;
        public int m_nSignalType;       //对应信号的类型和序号
        public string m_SignalSerial = "";

        public void SetStartPos(int nStartPos) { m_nStartPos = nStartPos; }
        public void SetLength(int nLength) { m_nLength = nLength; }
        public void SetDataFormat(int nFormat) { m_nDataFormat = nFormat; }
        public void SetDataType(int nType) { m_nDataType = nType; }
        public void SetValueType(int nType) { m_nValueType = nType; }

        //原始值转物理值
        public double ToPhysicalValue(long nRawValue)
        {
            return nRawValue * m_fFactor + m_fOffset;
        }

        public CANSignalParam Clone()
        {
            return (CANSignalParam)MemberwiseClone();
        }

        public void Save(XmlElement node)
        {
            CalibrateParam.AddChild(node, "Name", m_cName);
            CalibrateParam.AddChild(node, "Unit", m_cUnit);
            CalibrateParam.AddChild(node, "StartPos", m_nStartPos.ToString());
            CalibrateParam.AddChild(node, "Length", m_nLength.ToString());
            CalibrateParam.AddChild(node, "DataFormat", m_nDataFormat.ToString());
            CalibrateParam.AddChild(node, "DataType", m_nDataType.ToString());
            CalibrateParam.AddChild(node, "Factor", m_fFactor.ToString("R"));
            CalibrateParam.AddChild(node, "Offset", m_fOffset.ToString("R"));
            CalibrateParam.AddChild(node, "Maximum", m_fMaximum.ToString("R"));
            CalibrateParam.AddChild(node, "Minimum", m_fMinimum.ToString("R"));
            CalibrateParam.AddChild(node, "Used", m_bUsed.ToString());
            CalibrateParam.AddChild(node, "Color", m_Color.ToString());
        }

        public void Load(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                string strValue = child.InnerText;
                switch (child.Name)
                {
                    case "Name": m_cName = strValue; break;
                    case "Unit": m_cUnit = strValue; break;
                    case "StartPos": Int32.TryParse(strValue, out m_nStartPos); break;
                    case "Length": Int32.TryParse(strValue, out m_nLength); break;
                    case "DataFormat": Int32.TryParse(strValue, out m_nDataFormat); break;
                    case "DataType": Int32.TryParse(strValue, out m_nDataType); break;
                    case "Factor": Single.TryParse(strValue, out m_fFactor); break;
                    case "Offset": Single.TryParse(strValue, out m_fOffset); break;
                    case "Maximum": Single.TryParse(strValue, out m_fMaximum); break;
                    case "Minimum": Single.TryParse(strValue, out m_fMinimum); break;
                    case "Used": Boolean.TryParse(strValue, out m_bUsed); break;
                    case "Color": Int32.TryParse(strValue, out m_Color); break;
                }
            }
        }
    }

    /// <summary>
    /// 一条CAN报文：ID、长度(DLC)、类型、输出周期和其中的信号
    /// </summary>
    public class CANMessageParam
    {
        public uint m_nMsgID;
        public string m_cMessage = "";      //报文名称
        public int m_nDLC = 8;              //数据长度(字节)，不超过8
        public int m_nMsgType;              //0-接收 其他-发送
        public byte m_nType;                //标准帧/扩展帧
        public int m_nOutputCyc;            //发送周期
        public List<CANSignalParam> m_SignalParam = new List<CANSignalParam>();

        //数据长度限制在0~8字节
        public void SetDLC(int nDLC)
        {
            m_nDLC = nDLC < 0 ? 0 : (nDLC > 8 ? 8 : nDLC);
        }

        //按信号名取信号参数，找不到时param不变
        public bool GetCANSignalParam(string strName, ref CANSignalParam param)
        {
            CANSignalParam find = m_SignalParam.Find(s => s.m_cName == strName);
            if (find == null)
                return false;
            param = find;
            return true;
        }

        public CANMessageParam Clone()
        {
            CANMessageParam param = (CANMessageParam)MemberwiseClone();
            param.m_SignalParam = m_SignalParam.ConvertAll(s => s.Clone());
            return param;
        }
    }

    /// <summary>
    /// CAN报文集合与xml串("Root"下每条报文一个"Message"节点，报文下每个信号一个"Signal"节点)的转换
    /// </summary>
    public class CANMessageManage
    {
        public List<CANMessageParam> m_lstCANMessageParam = new List<CANMessageParam>();

        public void SetCANMessageXML(string strXML)
        {
            m_lstCANMessageParam = new List<CANMessageParam>();
            XmlNode root = ExtFun.ToXmlDoc(strXML).SelectSingleNode("Root");
            if (root == null)
                return;
            foreach (XmlNode node in root.SelectNodes("Message"))
            {
                CANMessageParam param = new CANMessageParam();
                foreach (XmlNode child in node.ChildNodes)
                {
                    string strValue = child.InnerText;
                    switch (child.Name)
                    {
                        case "MsgID": UInt32.TryParse(strValue, out param.m_nMsgID); break;
                        case "Name": param.m_cMessage = strValue; break;
                        case "DLC": Int32.TryParse(strValue, out param.m_nDLC); break;
                        case "MsgType": Int32.TryParse(strValue, out param.m_nMsgType); break;
                        case "Type": Byte.TryParse(strValue, out param.m_nType); break;
                        case "OutputCyc": Int32.TryParse(strValue, out param.m_nOutputCyc); break;
                        case "Signal":
                            {
                                CANSignalParam signal = new CANSignalParam();
                                signal.Load(child);
                                param.m_SignalParam.Add(signal);
                            }
                            break;
                    }
                }
                //数据长度为1~8字节的报文才可用，同CAN页面(WPFMessage.CreateWPFMessage)
                if (param.m_nDLC > 0 && param.m_nDLC <= 8)
                    m_lstCANMessageParam.Add(param);
            }
        }

        public string GetCANMessageXML()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Root");
            doc.AppendChild(root);
            foreach (CANMessageParam param in m_lstCANMessageParam)
            {
                XmlElement node = doc.CreateElement("Message");
                CalibrateParam.AddChild(node, "MsgID", param.m_nMsgID.ToString());
                CalibrateParam.AddChild(node, "Name", param.m_cMessage);
                CalibrateParam.AddChild(node, "DLC", param.m_nDLC.ToString());
                CalibrateParam.AddChild(node, "MsgType", param.m_nMsgType.ToString());
                CalibrateParam.AddChild(node, "Type", param.m_nType.ToString());
                CalibrateParam.AddChild(node, "OutputCyc", param.m_nOutputCyc.ToString());
                foreach (CANSignalParam signal in param.m_SignalParam)
                {
                    XmlElement ele = doc.CreateElement("Signal");
                    signal.Save(ele);
                    node.AppendChild(ele);
                }
                root.AppendChild(node);
            }
            return root.OuterXml;
        }
    }
}
