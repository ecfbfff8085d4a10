/*
 * Copies per-channel setting strings between XML child elements and public fields, and reads and
 * writes named user-defined channel groups in an XML file. ChannelParamList28000.Load clears every
 * field and then sends each child element to SetValue, which finds its target through a shared
 * name-to-index table built on first use. Save writes the same fourteen elements back in a fixed
 * order. CustomChn pairs a name with a list of Channel_Key entries, and its static methods convert
 * these lists to and from a "Root" document at ValteRio.CustomChnFilePath. Both file methods
 * discard exceptions.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Channel
{
    /// <summary>
    /// 通道信息
    /// 属于通道的静态属性
    /// </summary>
    public class ChannelParamList28000
    {
        /// <summary>
        /// private member
        /// </summary>
        /// 通道信息静态属性
        private const string XML_CHNID = "ChnID";                   //通道号
        /// <summary>
        /// These element names are used both for lookup in SetValue and for writing in Save, so
        /// changing one changes the file format in both directions.
        /// </summary>
        private const string XML_WIZARDMODELIST = "WizardModeList"; //量测范围
        private const string XML_FTYPELIST = "FtypeList";           //滤波器类型
        private const string XML_BYPLIST = "BYPList";               //包络检波
        private const string XML_CPLLIST = "CPLList";               //耦合方式
        private const string XML_PRGLIST = "PRGList";
        private const string XML_REQLIST = "REQList";               //终端电阻
        private const string XML_IEPELIST = "IEPEList";             //ICP(内置) IEPE
        private const string XML_CHGCONVLIST = "ChgConvList";       //电荷转换
        private const string XML_BALMODELIST = "BalModeList";       //平衡模式
        private const string XML_BALRANGELIST = "BalRangeList";     //平衡范围
        private const string XML_SUPRANGELIST = "SupRangeList";     //抑制范围
        private const string XML_CHARGERESETLIST = "ChargeResetList";   //电荷前端复位
        private const string XML_INPUTCONFIGLIST = "InputConfigList";   //三角输入设定

        /// <summary>
        /// Built the first time SetValue runs with a non-null name and then shared by every
        /// instance.
        /// </summary>
        private static Dictionary<string, int> s_dictionaryValue;

        /// <summary>
        /// public member
        /// </summary>
        public int m_nChnID;                                        //通道号
        /// <summary>
        /// Each list field holds the element's InnerText exactly as read, with no parsing or
        /// checking.
        /// </summary>
        public string m_strWizardModeList;                          //量测范围   
        public string m_strFTYPEList;                               //滤波器类型
        public string m_strBYPList;                                 //包络检波
        public string m_strCPLList;                                 //耦合方式
        public string m_strPRGList;
        public string m_strREQList;                                 //终端电阻
        public string m_strIEPEList;                                //ICP(内置) IEPE
        public string m_strCHGCONVList;                             //电荷转换
        public string m_strBalModeList;                             //平衡模式
        public string m_strBalRangeList;                            //平衡范围
        public string m_strSupRangeList;                            //抑制范围
        public string m_strChargeResetList;                         //电荷前端复位
        public string m_strInputConfigList;                         //三角输入设定

        /// <summary>
        /// 复位
        /// </summary>
        private void Reset()
        {
            //通道字符串清空
            m_nChnID = -1;
            // Load calls this first, so an element missing from the node leaves -1 or "" and never
            // a value from an earlier Load.
            m_strWizardModeList = "";
            m_strFTYPEList = "";
            m_strBYPList = "";
            m_strCPLList = "";
            m_strPRGList = "";   
            m_strREQList = "";
            m_strIEPEList = "";
            m_strCHGCONVList = "";
            m_strBalModeList = "";
            m_strBalRangeList = "";
            m_strSupRangeList = "";
            m_strChargeResetList = "";
            m_strInputConfigList = "";
        }

        /// <summary>
        /// 装载
        /// </summary>
        public void Load(XmlNode node)
        {
            // Clearing before the loop lets the same instance be reused for another node without
            // keeping old values.
            Reset();
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                // Children are handled in document order, so if a name appears twice, the later
                // element's text overwrites the earlier one.
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);                    
            }
        }

        /// <summary>
        /// 为实体类赋值
        /// </summary>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            // A null name returns before the shared table is created.
            if (null == strName)
                return;
            if (null == s_dictionaryValue)
            {
                // Each index must match its case in the switch below, and the capacity of 14
                // equals the number of entries.
                s_dictionaryValue = new Dictionary<string, int>(14)
                {
                    {XML_CHNID, 0},
                    {XML_WIZARDMODELIST, 1},
                    {XML_FTYPELIST, 2},
                    {XML_BYPLIST, 3},
                    {XML_CPLLIST, 4},
                    {XML_PRGLIST, 5},
                    {XML_REQLIST, 6},
                    {XML_IEPELIST, 7},
                    {XML_CHGCONVLIST, 8},
                    {XML_BALMODELIST, 9},
                    {XML_BALRANGELIST, 10},
                    {XML_SUPRANGELIST, 11},
                    {XML_CHARGERESETLIST, 12},
                    {XML_INPUTCONFIGLIST, 13},
                };
            }
            int nValue;
            // The default string comparer is case-sensitive, so an element named "chnid" is not
            // found and is ignored, as is any other unknown name.
            if (s_dictionaryValue.TryGetValue(strName, out nValue))
            {
                switch (nValue)
                {
                    case 0:
                        // A failed parse sets the channel number to 0, not the -1 that Reset gave
                        // it: "7" gives 7, while "abc" or "" gives 0.
                        Int32.TryParse(strValue, out m_nChnID);
                        break;
                    case 1:
                        m_strWizardModeList = strValue;
                        break;
                    case 2:
                        m_strFTYPEList = strValue;
                        break;
                    case 3:
                        m_strBYPList = strValue;
                        break;
                    case 4:
                        m_strCPLList = strValue;
                        break;
                    case 5:
                        m_strPRGList = strValue;
                        break;
                    case 6:
                        m_strREQList = strValue;
                        break;
                    case 7:
                        m_strIEPEList = strValue;
                        break;
                    case 8:
                        m_strCHGCONVList = strValue;
                        break;
                    case 9:
                        m_strBalModeList = strValue;
                        break;
                    case 10:
                        m_strBalRangeList = strValue;
                        break;
                    case 11:
                        m_strSupRangeList = strValue;
                        break;
                    case 12:
                        m_strChargeResetList = strValue;
                        break;
                    case 13:
                        m_strInputConfigList = strValue;
                        break;
                    default:
                        break;
                }                
            }
        }

        /// <summary>
        /// 将实体类信息保存到目标XML结点内
        /// </summary>
        public void Save(XmlElement node)
        {
            // New elements are added after any children the node already has, so saving twice into
            // the same node duplicates them. Each element is created from node.OwnerDocument,
            // which it must share with node to be appended.
            XmlElement xmlNodeEle = node.OwnerDocument.CreateElement(XML_CHNID);
            // The number is written as decimal text, so the -1 from Reset is stored as "-1" and is
            // read back by TryParse.
            xmlNodeEle.InnerText = m_nChnID.ToString();
            node.AppendChild(xmlNodeEle);

            xmlNodeEle = node.OwnerDocument.CreateElement(XML_WIZARDMODELIST);
            xmlNodeEle.InnerText = m_strWizardModeList;
            node.AppendChild(xmlNodeEle);

            xmlNodeEle = node.OwnerDocument.CreateElement(XML_FTYPELIST);
            xmlNodeEle.InnerText = m_strFTYPEList;
            node.AppendChild(xmlNodeEle);

            xmlNodeEle = node.OwnerDocument.CreateElement(XML_BYPLIST);
            xmlNodeEle.InnerText = m_strBYPList;
            node.AppendChild(xmlNodeEle);

            xmlNodeEle = node.OwnerDocument.CreateElement(XML_CPLLIST);
            xmlNodeEle.InnerText = m_strCPLList;
            node.AppendChild(xmlNodeEle);

            xmlNodeEle = node.OwnerDocument.CreateElement(XML_PRGLIST);
            xmlNodeEle.InnerText = m_strPRGList;
            node.AppendChild(xmlNodeEle);

            xmlNodeEle = node.OwnerDocument.CreateElement(XML_REQLIST);
            xmlNodeEle.InnerText = m_strREQList;
            node.AppendChild(xmlNodeEle);

            xmlNodeEle = node.OwnerDocument.CreateElement(XML_IEPELIST);
            xmlNodeEle.InnerText = m_strIEPEList;
            node.AppendChild(xmlNodeEle);

            xmlNodeEle = node.OwnerDocument.CreateElement(XML_CHGCONVLIST);
            xmlNodeEle.InnerText = m_strCHGCONVList;
            node.AppendChild(xmlNodeEle);

            xmlNodeEle = node.OwnerDocument.CreateElement(XML_BALMODELIST);
            xmlNodeEle.InnerText = m_strBalModeList;
            node.AppendChild(xmlNodeEle);

            xmlNodeEle = node.OwnerDocument.CreateElement(XML_BALRANGELIST);
            xmlNodeEle.InnerText = m_strBalRangeList;
            node.AppendChild(xmlNodeEle);

            xmlNodeEle = node.OwnerDocument.CreateElement(XML_SUPRANGELIST);
            xmlNodeEle.InnerText = m_strSupRangeList;
            node.AppendChild(xmlNodeEle);

            xmlNodeEle = node.OwnerDocument.CreateElement(XML_CHARGERESETLIST);
            xmlNodeEle.InnerText = m_strChargeResetList;
            node.AppendChild(xmlNodeEle);

            xmlNodeEle = node.OwnerDocument.CreateElement(XML_INPUTCONFIGLIST);
            xmlNodeEle.InnerText = m_strInputConfigList;
            node.AppendChild(xmlNodeEle);
        }
    }
#region 用户自定义通道

    /// <summary>
    /// 用户自定义通道
    /// </summary>
    public class CustomChn
    {
        /// <summary>
        /// Serves both as the element name for each group in the file and as the default group
        /// name.
        /// </summary>
        private const string XML_CUSTOM = "CustomChn";
        private const string XML_NAME = "Name";

        protected string m_Name;
        public string Name { get { return m_Name; } set { m_Name = value; } }

        /// <summary>
        /// The constructor fills this with an empty list, and LoadCustomInfoFromFile adds to it
        /// directly.
        /// </summary>
        private List<Channel_Key> m_chns;
        public List<Channel_Key> Chns { get { return m_chns; } set { m_chns = value; } }

        public CustomChn()
        {
            // A group read from an element with no Name child keeps this default.
            Name = XML_CUSTOM;
            Chns = new List<Channel_Key>();
        }

        /// <summary>
        /// 获取用户自定义组合
        /// </summary>
        public static List<CustomChn> GetCustomChns()
        {
            // Never returns null. A missing file, an unreadable file or a file with no groups
            // gives an empty list.
            return LoadCustomInfoFromFile(ValteRio.CustomChnFilePath);
        }
        /// <summary>
        /// 保存
        /// </summary>
        public static void SaveCustomChns(List<CustomChn> customChns)
        {
            // Errors are not reported to the caller; the file is simply not rewritten.
            SaveCustomChnToFile(ValteRio.CustomChnFilePath, customChns);
        }
        //====================================================================================
        private static void SaveCustomChnToFile(string path, List<CustomChn> customChns)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // LoadCustomInfoFromFile looks for this root name, so the two must stay the same.
                XmlElement xmlRoot = xmlDoc.CreateElement("Root");
                xmlDoc.AppendChild(xmlRoot);
                for (int i = 0; i < customChns.Count; i++)
                {
                    CustomChn root = customChns[i];
                    XmlElement ele = xmlRoot.OwnerDocument.CreateElement(XML_CUSTOM);
                    XmlElement xmlNode = xmlRoot.OwnerDocument.CreateElement(XML_NAME);
                    xmlNode.InnerText = root.m_Name;
                    ele.AppendChild(xmlNode);
                    for (int j = 0; j < root.Chns.Count; j++)
                    {
                        // Each key gets its own ChannelKey element, whose contents are written by
                        // Channel_Key.Save; the Name element goes in first, ahead of the keys.
                        xmlNode = xmlRoot.OwnerDocument.CreateElement("ChannelKey");
                        root.Chns[j].Save(xmlNode);
                        ele.AppendChild(xmlNode);
                    }
                    xmlRoot.AppendChild(ele);
                }
                // The file is written only after the whole document is built, so an exception
                // while building leaves the existing file as it was.
                xmlDoc.Save(path);
            }
            catch (Exception)
            {
            }
        }
        private static List<CustomChn> LoadCustomInfoFromFile(string path)
        {
            // Created before the try block so that whatever has been collected can still be
            // returned if an exception is caught.
            List<CustomChn> customChns = new List<CustomChn>();
            try
            {
                //如果配置文件不存在,就不会执行后面程序
                XmlNode xmlRoot = Utility.GetXmlNode(path, "Root");
                // A null result means there is no usable Root node, and the caller gets an empty
                // list.
                if (null == xmlRoot)
                    return customChns;
                XmlNodeList eles = xmlRoot.SelectNodes(XML_CUSTOM);
                //如果不存在用户自定义通道，不会执行后面程序
                if (null == eles || eles.Count == 0)
                    return customChns;
                //保存每一个用户自定义通道
                for (int i = 0; i < eles.Count; i++)
                {
                    // A new instance starts with the name "CustomChn" and an empty key list.
                    CustomChn root = new CustomChn(); ;
                    XmlNode xmlNode = eles[i].SelectSingleNode(XML_NAME);
                    if (null != xmlNode)
                    {
                        root.Name = xmlNode.InnerText;
                    }
                    // Only direct children named ChannelKey are selected, and each one is loaded
                    // in document order.
                    XmlNodeList chns = eles[i].SelectNodes("ChannelKey");
                    for (int j = 0; j < chns.Count; j++)
                    {
                        Channel_Key chn = new Channel_Key();
                        // If Channel_Key.Load throws, the current group is lost because it has not
                        // been added yet, while groups already added stay in the returned list.
                        chn.Load(chns[j]);
                        root.Chns.Add(chn);
                    }
                    customChns.Add(root);//用户自定义添加
                }
            }
            catch (Exception)
            {
            }
            // Reached both after a normal loop and after a caught exception, which gives partial
            // results in the second case.
            return customChns;
        }
    }
#endregion
}
