/*
 * Holds a channel key's measured result (a status code, four numeric values, a path and three info
 * strings) and moves it to and from XML, one key at a time or as a list, in a string or a file.
 * Save writes only the fields that differ from the Reset defaults, and Load resets before reading,
 * so any element that is left out reads back as its default. Lists are wrapped in a Root element
 * with one channel-key element per item. ConvertListToXML and ConvertToFile write that shape, and
 * ConvertXMLToString and ReadChannelKeyFromFile read it back. Keysort and IPSort are comparison
 * methods that order keys by group ID or by IP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;

namespace Channel
{
    /// <summary>
    /// Adds no members of its own; the constructor passes the channel straight to the base class.
    /// </summary>
    public class Channel_Key_Status : Channel_Key
    {
        //--------------------------------------------------
        // Function Name: Channel_Key_Status
        // Abstract:Channel_Key_Status构造函数；
        //--------------------------------------------------
        public Channel_Key_Status(HardChannel channel)
            :
            base(channel)
        {

        }
    }

    public partial class Channel_Key_Value : Channel_Key
    {
        /// <summary>
        /// Reset sets this to 1, and Save writes it only when it differs from 1, so 1 is what a key
        /// gets when its node has no status element.
        /// </summary>
        public int m_bStatus; // 状态

        public string m_strPath; // 产品路径
        public string m_strInfo; // 详细信息
        public double m_fltValue; // 测量值
        public double m_fltValue2; // 第二个测试值
        /// <summary>
        /// Stored as a long, so Load parses it with Int64.TryParse instead of the double parser
        /// used for the other values.
        /// </summary>
        public long m_nValue3; // 第三个测试值

        public double m_fltValue4; // 第四个测试值
        public string m_strSecondInfo;
        public string m_strThirdInfo;

        //--------------------------------------------------
        // Function Name: Reset
        // Abstract:还原为默认设置
        //--------------------------------------------------
        public override void Reset()
        {
            // The base defaults are restored first, then this class's fields. Load relies on this
            // step to give every absent element its default value.
            base.Reset();
            m_bStatus = 1;
            m_strPath = "";
            m_fltValue = 0;
            m_fltValue2 = 0;
            m_nValue3 = 0;
            m_strInfo = "";
            m_fltValue4 = 0;
            m_strSecondInfo = "";
            m_strThirdInfo = "";
        }

        //--------------------------------------------------
        // Function Name: Save
        // Abstract:将通道的数值存放到文件中
        //--------------------------------------------------
        public override void Save(XmlElement node)
        {
            base.Save(node);

            XmlElement ele;
            // Each element is written only when its field differs from its Reset default, which
            // keeps the node small. For example, status 1, value 2.5 and empty strings produce
            // only a value element beyond what the base writes.
            if (m_bStatus != 1)
            {
                ele = node.OwnerDocument.CreateElement(XML_STATUS);
                ele.InnerText = m_bStatus.ToString();
                node.AppendChild(ele);
            }

            if (m_nValue3 != 0)
            {
                ele = node.OwnerDocument.CreateElement(XML_VALUE3);
                ele.InnerText = m_nValue3.ToString();
                node.AppendChild(ele);
            }

            if (m_fltValue != 0.0)
            {
                ele = node.OwnerDocument.CreateElement(XML_VALUE);
                ele.InnerText = m_fltValue.ToString();
                node.AppendChild(ele);
            }

            if (m_fltValue2 != 0.0)
            {
                ele = node.OwnerDocument.CreateElement(XML_VALUE2);
                ele.InnerText = m_fltValue2.ToString();
                node.AppendChild(ele);
            }

            if (m_fltValue4 != 0.0)
            {
                ele = node.OwnerDocument.CreateElement(XML_VALUE4);
                ele.InnerText = m_fltValue4.ToString();
                node.AppendChild(ele);
            }

            if (m_strPath != "")
            {
                ele = node.OwnerDocument.CreateElement(XML_PATH);
                ele.InnerText = m_strPath;
                node.AppendChild(ele);
            }

            if (m_strInfo != "")
            {
                ele = node.OwnerDocument.CreateElement(XML_INFO);
                ele.InnerText = m_strInfo;
                node.AppendChild(ele);
            }

            if (m_strSecondInfo != "")
            {
                ele = node.OwnerDocument.CreateElement(XML_SECOND_INFO);
                ele.InnerText = m_strSecondInfo;
                node.AppendChild(ele);
            }

            if (m_strThirdInfo != "")
            {
                ele = node.OwnerDocument.CreateElement(XML_THIRD_INFO);
                ele.InnerText = m_strThirdInfo;
                node.AppendChild(ele);
            }
        }

        //--------------------------------------------------
        // Function Name: Load
        // Abstract:从文件中读取数值
        //--------------------------------------------------
        public override void Load(XmlNode node)
        {
            // Resetting first matters because Save omits default fields. Without it, values from
            // an earlier load would survive wherever this node has no element.
            Reset();

            int i = 0;
            // Every child's name and text is passed to SetValue before the named elements below
            // are read.
            while (i < node.ChildNodes.Count)
            {
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
                i++;
            }

            XmlNode xn;
            // TryParse sets the field to 0 when the text does not parse. A malformed status
            // therefore becomes 0, not the default 1, and the same holds for the numeric values
            // below.
            xn = node.SelectSingleNode(XML_STATUS);
            if (xn != null)
            {
                Int32.TryParse(xn.InnerText, out m_bStatus);
            }
            xn = node.SelectSingleNode(XML_VALUE);
            if (xn != null)
            {
                Double.TryParse(xn.InnerText, out m_fltValue);
            }
            xn = node.SelectSingleNode(XML_VALUE2);
            if (xn != null)
            {
                Double.TryParse(xn.InnerText, out m_fltValue2);
            }

            //路径的配置信息

            xn = node.SelectSingleNode(XML_PATH);
            if (xn != null)
            {
                m_strPath = xn.InnerText;
            }
            xn = node.SelectSingleNode(XML_INFO);
            if (xn != null)
            {
                m_strInfo = xn.InnerText;
            }
            xn = node.SelectSingleNode(XML_VALUE3);
            if (xn != null)
            {
                Int64.TryParse(xn.InnerText, out m_nValue3);
            }

            xn = node.SelectSingleNode(XML_VALUE4);
            if (xn != null)
            {
                Double.TryParse(xn.InnerText, out m_fltValue4);
            }
            xn = node.SelectSingleNode(XML_SECOND_INFO);
            if (xn != null)
            {
                m_strSecondInfo = xn.InnerText;
            }

            xn = node.SelectSingleNode(XML_THIRD_INFO);
            if (xn != null)
            {
                m_strThirdInfo = xn.InnerText;
            }
        }

        //--------------------------------------------------
        // Function Name: Clone
        // Abstract:Clone通道信息；
        //--------------------------------------------------
        public Channel_Key_Value Clone()
        {
            // MemberwiseClone makes a shallow copy. Number fields are copied, while reference
            // fields, including inherited ones, point to the same objects as the original.
            Channel_Key_Value keyValue = (Channel_Key_Value)MemberwiseClone();
            return keyValue;
        }

        //--------------------------------------------------
        // Function Name: ConvertListToXML
        // Abstract: 将通道集合转换为XML串
        //--------------------------------------------------
        public static string ConvertListToXML(List<Channel_Key_Value> lstkey)
        {
            // The result is a Root element holding one channel-key element per list item, in list
            // order; an empty list gives an empty Root. Only the Root element's markup is
            // returned.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Root");
            doc.AppendChild(root);

            for (int i = 0; i < lstkey.Count; i++)
            {
                XmlElement e = root.OwnerDocument.CreateElement(XML_CHANNELKEY);
                lstkey[i].Save(e);
                root.AppendChild(e);
            }

            return root.OuterXml;
        }

        //--------------------------------------------------
        // Function Name: ConvertXMLToString
        // Abstract: 将XML串转换为通道集合
        //--------------------------------------------------
        public static bool ConvertXMLToString(string strXML, out List<Channel_Key_Value> lstChnKey)
        {
            XmlDocument xd;
            XmlNode root;
            // The list is created before parsing, so the out value is never null, even when the
            // method returns false.
            lstChnKey = new List<Channel_Key_Value>();
            xd = ExtFun.ToXmlDoc(strXML);
            // Only a top-level Root element is accepted. If it is missing, the method returns
            // false and the list stays empty.
            root = xd.SelectSingleNode("Root");
            xd = null;

            if (root != null)
            {
                foreach (XmlNode xn in root.SelectNodes(XML_CHANNELKEY))
                {
                    // Each item is built with a null channel, so the loaded keys are not attached
                    // to any hardware channel object.
                    Channel_Key_Value ch = new Channel_Key_Value(null);
                    ch.Load(xn);
                    lstChnKey.Add(ch);
                }
                return true;
            }

            return false;
        }

        //--------------------------------------------------
        // Function Name: Keysort
        // Abstract: 通道排序
        //--------------------------------------------------
        public static int Keysort(Channel_Key_Value first, Channel_Key_Value second)
        {
            // Orders keys by group ID, ascending. Group 3 against group 5 returns -1, group 5
            // against group 3 returns 1, and equal groups return 0.
            if (first.m_nChannelGroupID > second.m_nChannelGroupID)
                return 1;
            if (first.m_nChannelGroupID == second.m_nChannelGroupID)
                return 0;
            else
                return -1;
        }

        //--------------------------------------------------
        // Function Name: IPSort
        // Abstract: IP排序
        //--------------------------------------------------
        public static int IPSort(Channel_Key_Value first, Channel_Key_Value second)
        {
            // When either key has no IP, the pair falls back to the group-ID order of Keysort
            // instead of comparing addresses.
            if (string.IsNullOrEmpty(first.m_strIP))
                return Keysort(first, second);
            if (string.IsNullOrEmpty(second.m_strIP))
                return Keysort(first, second);
            // Both IP strings go through GetIp, and IPSortCommon compares the resulting arrays;
            // its result is returned unchanged.
            string[] arrfirst = Channel_Key.GetIp(first.m_strIP);
            string[] arrsecond = Channel_Key.GetIp(second.m_strIP);

            return Channel_Key.IPSortCommon(arrfirst, arrsecond);
        }

        //--------------------------------------------------
        // Function Name: ConvertToFile
        // Abstract: 将通道集合保存到文件
        //--------------------------------------------------
        public static void ConvertToFile(string filePath, List<Channel_Key_Value> lstChnKey)
        {
            // Any failure while building or saving is passed on to the caller, so an unwritten
            // file is reported.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Root");
            doc.AppendChild(root);

            // Builds the same Root layout as ConvertListToXML, so ReadChannelKeyFromFile can read
            // the file back.
            for (int i = 0; i < lstChnKey.Count; i++)
            {
                XmlElement e = root.OwnerDocument.CreateElement(XML_CHANNELKEY);
                lstChnKey[i].Save(e);
                root.AppendChild(e);
            }
            // XmlDocument.Save creates the file or overwrites an existing one at that path.
            doc.Save(filePath);
            doc = null;
        }

        //--------------------------------------------------
        // Function Name: ReadChannelKeyFromFile
        // Abstract: 从文件中读取通道集合
        //--------------------------------------------------
        public static void ReadChannelKeyFromFile(string filePath, out List<Channel_Key_Value> keys)
        {
            XmlDocument doc;
            doc = Utility.NewXmlDoc(filePath);
            if (doc != null)
            {
                // The boolean result is ignored. A document without a Root element still leaves
                // keys as an empty list.
                ConvertXMLToString(doc.InnerXml, out keys);
                return;
            }
            // When no document is obtained, callers still receive an empty list rather than null.
            keys = new List<Channel_Key_Value>();

        }
    }


    /// <summary>
    /// A plain holder pairing a trigger type number with a trigger name; it has no behaviour of its
    /// own.
    /// </summary>
    public class ExtraTrigInfo
    {
        public int nTrigType;
        public String strTrigName;
    }
}
