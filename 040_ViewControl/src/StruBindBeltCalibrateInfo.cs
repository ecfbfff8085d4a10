/*
 * Defines plain data holders for calibration points, test results, calculation figures and a
 * channel-to-signal map, each with its own XML save and load. The calibration set writes into an
 * existing file under a fixed top-level element and replaces any earlier section with the same
 * name. The testing info and the channel map only append to an element supplied by the caller.
 * Loading clears the lists and rebuilds them from child elements in document order. A missing
 * element leaves a field unchanged, while unparseable text sets it to 0 through TryParse. Map
 * entries are saved as signal type, machine ID and channel ID, and at load time they are matched
 * against a signal list the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Windows;
using static ObdeVio.Utility;
using static ObdeVio.ExtFun;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 捆带机结构体
    /// </summary>
    public class StruBindBeltCalibrateInfo
    {
        /// <summary>
        /// Default section name used by both SaveToFile and LoadFromFile inside the file's
        /// top-level element.
        /// </summary>
        public const string XML_BINDBELTINFO_PARAM = "struBindBeltCalibrateInfo";

        //个测点信息
        private const string XML_LIST_MEASPOINTINFO = "mListStrMeasPointsInfo";

        //是否有修改过
        private const string XML_USEDFLAGNUM = "nIsUsedFlagNum";

        //捆带机已修改过（与数据库无关的设置）标志
        public int nIsUsedFlagNum;

        /// <summary>
        /// Starts at 1 and is neither written by SaveToXml nor read by LoadFromFile, so its value
        /// is not kept across a save and reload.
        /// </summary>
        public int    m_nCalibrateCalculateFalgs;
        public List<StrMeasPointsInfo> m_ListStrMeasPointsInfo;

        public StruBindBeltCalibrateInfo()
        {
            this.nIsUsedFlagNum = -1;
            this.m_nCalibrateCalculateFalgs = 1;
            this.m_ListStrMeasPointsInfo = new List<StrMeasPointsInfo>();
        }

        /// <summary>
        /// Resets the flag and the values inside each point, but keeps the point entries themselves
        /// and m_nCalibrateCalculateFalgs.
        /// </summary>
        public  void InitValue()
        {
            this.nIsUsedFlagNum = -1;
            if (m_ListStrMeasPointsInfo != null)
            {
                foreach(StrMeasPointsInfo node in m_ListStrMeasPointsInfo)
                {
                    node.InitValue();
                }
            }
        }
        /// <summary>
        /// Only updates a file that already exists; if the path is missing it returns without
        /// creating anything. Any earlier section with this name is removed before the new one is
        /// appended, so repeated saves leave exactly one section instead of piling up copies.
        /// </summary>
        public void SaveToFile(string filePath, string XML_ROOT = XML_BINDBELTINFO_PARAM)
        {
            if (!File.Exists(filePath)) return;

            XmlDocument doc = ObdeVio.Utility.NewXmlDoc(filePath);

            XmlNode root = doc.SelectSingleNode("StruBindBeltCalibrateSettingName");

            if (root.SelectSingleNode(XML_ROOT) != null)
            {
                root.RemoveChild(root.SelectSingleNode(XML_ROOT));
            }

            XmlElement node = doc.CreateElement(XML_ROOT);
            SaveToXml(node);
            root.AppendChild(node);


            doc.Save(filePath);
        }

        /// <summary>
        /// Writes the flag first, then one element per point, all with the same element name. Null
        /// points are skipped, so the reloaded list can be shorter than the saved one.
        /// </summary>
        public  void SaveToXml(XmlElement node)
        {
            XmlElement pNode = node.OwnerDocument.CreateElement(XML_USEDFLAGNUM);
            pNode.InnerText = nIsUsedFlagNum.ToString();
            node.AppendChild(pNode);

            foreach (StrMeasPointsInfo item in m_ListStrMeasPointsInfo)
            {
                if (item != null)
                {
                    pNode = node.OwnerDocument.CreateElement(XML_LIST_MEASPOINTINFO);
                    item.SaveToXml(pNode);
                    node.AppendChild(pNode);
                }
            }
        }

        /// <summary>
        /// Returns quietly, keeping the current state, when the file, the top-level element or the
        /// section is missing. Once the section is found, the point list is cleared and rebuilt
        /// from its children in document order. The flag element is read separately, and
        /// LoadFromXML ignores it because only point elements match its switch.
        /// </summary>
        public void LoadFromFile(string filePath, List<Signal> findsignal,string XML_ROOT = XML_BINDBELTINFO_PARAM)
        {
            if (!File.Exists(filePath)) return;

            XmlNode root = ObdeVio.Utility.GetXmlNode(filePath, "StruBindBeltCalibrateSettingName");
            if (root == null)
                return;

            XmlNode node = root.SelectSingleNode(XML_ROOT);
            if (node == null)
                return;

            XmlNode tmpNode = node.SelectSingleNode(XML_USEDFLAGNUM);
            if (tmpNode != null)
            {
                int.TryParse(tmpNode.InnerText, out nIsUsedFlagNum);
            }
            this.m_ListStrMeasPointsInfo.Clear();
            for (int j = 0; j < node.ChildNodes.Count; j++)
            {
                LoadFromXML(node.ChildNodes[j], node.ChildNodes[j].Name, node.ChildNodes[j].InnerText);
            }
        }

        /// <summary>
        /// Only point elements create entries; any other child name is ignored.
        /// </summary>
        public void LoadFromXML(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case XML_LIST_MEASPOINTINFO:
                    StrMeasPointsInfo newItem = new StrMeasPointsInfo();
                    newItem.LoadXMLFile(node);
                    m_ListStrMeasPointsInfo.Add(newItem);
                    break;
            }
        }
    }

    /// <summary>
    /// 标样点信息结构体
    /// </summary>
    public class StrMeasPointsInfo
    {
        private const string XML_CALIBRATEDATE = "lCalibrateDate";
        private const string XML_STRAINMEASVALUE = "fltStrainMeasValue";
        private const string XML_STARINAVEVALUE  = "fltStarinAveValue";
        private const string XML_CALCINFO = "mStruCalcInfo";
        private const string XML_USEDFLAGNUM = "nIsUsedFlagNum";


        public  int nIsUsedFlagNum;
        /// <summary>
        /// Kept as a raw long: it is written with ToString and read back with long.TryParse, with
        /// no date conversion in this class.
        /// </summary>
        public  long lCalibrateDate;
        public  List<float> fltStrainMeasValue;
        public  StruCalcInfo m_StruCalcInfo;

        public StrMeasPointsInfo()
        {
            this.fltStrainMeasValue = new List<float>();
            this.m_StruCalcInfo = new StruCalcInfo();
            this.nIsUsedFlagNum = -1;
        }
        public  void InitValue()
        {
            nIsUsedFlagNum = -1;
            // Zeroes the values in place rather than clearing them, so the number of strain values
            // survives a reset.
            for(int i=0; i<fltStrainMeasValue.Count;i++)
            {
                fltStrainMeasValue[i] = 0;
            }
            m_StruCalcInfo.InitValue();
        }
        public  void SaveToXml(XmlElement node)
        {
            XmlElement pNode = node.OwnerDocument.CreateElement(XML_CALIBRATEDATE);
            pNode.InnerText = lCalibrateDate.ToString();
            node.AppendChild(pNode);


            // Values are joined with commas, so {1.5, 2, 3} becomes "1.5,2,3" and an empty list
            // becomes an empty string. Values are written with the invariant culture, so the
            // decimal separator is always a dot and never clashes with the comma delimiter.
            pNode = node.OwnerDocument.CreateElement(XML_STRAINMEASVALUE);
            string strTmp = "";
            for (int i = 0; i < fltStrainMeasValue.Count;i++)
            {
                strTmp += fltStrainMeasValue[i].ToString(CultureInfo.InvariantCulture);
                if (i != (fltStrainMeasValue.Count - 1))
                {
                    strTmp +=",";
                }
            }
            pNode.InnerText = strTmp;
            node.AppendChild(pNode);

            pNode = node.OwnerDocument.CreateElement(XML_CALCINFO);
            m_StruCalcInfo.SaveToXml(pNode);
            node.AppendChild(pNode);

             pNode = node.OwnerDocument.CreateElement(XML_USEDFLAGNUM);
             pNode.InnerText = nIsUsedFlagNum.ToString();
            node.AppendChild(pNode);
        }

        /// <summary>
        /// Each field is overwritten only when its element exists, and a date or flag that is
        /// present but not a valid number becomes 0. The strain list is replaced only when its
        /// element exists.
        /// </summary>
        public  void LoadXMLFile(XmlNode node)
        {
            XmlNode tmpNode = node.SelectSingleNode(XML_CALIBRATEDATE);
            if (tmpNode != null)
            {
                long.TryParse(tmpNode.InnerText, out lCalibrateDate);
            }

            tmpNode = node.SelectSingleNode(XML_STRAINMEASVALUE);
            if (tmpNode != null)
            {
                this.fltStrainMeasValue.Clear();
                string strTmp = tmpNode.InnerText;
                float fltTmp;
                // Tokens that fail to parse are dropped, so "1.5,,x,3" loads as {1.5, 3}. An empty
                // string splits into one empty token, which fails to parse, so it loads as an
                // empty list.
                foreach (string node1 in strTmp.Split(','))
                {
                    if (float.TryParse(node1, NumberStyles.Float, CultureInfo.InvariantCulture, out fltTmp))
                    {
                        this.fltStrainMeasValue.Add(fltTmp);
                    }
                }
            }

            tmpNode = node.SelectSingleNode(XML_CALCINFO);
            if (tmpNode != null)
            {
                this.m_StruCalcInfo.LoadFromXML(tmpNode);
            }

            tmpNode = node.SelectSingleNode(XML_USEDFLAGNUM);
            if (tmpNode != null)
            {
                int.TryParse(tmpNode.InnerText, out nIsUsedFlagNum);
            }
        }
    }

    /// <summary>
    /// 捆带机试验结构体
    /// </summary>
    public class StruBindBeltTestingInfo
    {
        /// <summary>
        /// Section name used when appending this object to a caller's element.
        /// </summary>
        public const string XML_ROOT_NAME = "struBindBeltTestingInfo";

        private const string XML_BELTTESTINFO = "mListBeltTestIndo";
        private const string XML_CALCINFO = "mStruCalcInfo";
        private const string XML_TABLEPARAM = "mListTableParam";

        public long lTestDate;
        public List<BeltTestInfo> m_ListBeltTestIndo;
        public StruCalcInfo m_StruCalcInfo;

        public List<TableParam> m_ListTableParam;


        public StruBindBeltTestingInfo()
        {
            this.m_ListBeltTestIndo = new List<BeltTestInfo>();
            this.m_StruCalcInfo = new StruCalcInfo();

            m_ListTableParam = new List<TableParam>();
        }

        /// <summary>
        /// Builds the section in the owner document of rootXML and appends it there, without saving
        /// anything to disk. Each call appends another section, so calling it twice on the same
        /// element leaves two copies.
        /// </summary>
        public void SaveToFile(string filePath, XmlElement rootXML, string XML_ROOT = XML_ROOT_NAME)
        {
            XmlElement node = rootXML.OwnerDocument.CreateElement(XML_ROOT);
            SaveToXml(node);
            rootXML.AppendChild(node);
        }

        /// <summary>
        /// Writes test points, then table parameters, then calculation info. Null list entries are
        /// skipped. Loading dispatches by element name, so this order does not matter when reading
        /// back.
        /// </summary>
        private void SaveToXml(XmlElement node)
        {
            XmlElement pNode;
            
            //保存测量点信息
            foreach (BeltTestInfo node1 in m_ListBeltTestIndo)
            {
                if (node1 != null)
                {
                    pNode = node.OwnerDocument.CreateElement(XML_BELTTESTINFO);
                    node1.SaveToXml(pNode);
                    node.AppendChild(pNode);
                }
            }
            //保存表参数
            foreach (var item in m_ListTableParam)
            {
                if (item != null)
                {
                    pNode = node.OwnerDocument.CreateElement(XML_TABLEPARAM);
                    item.SaveToXml(pNode);
                    node.AppendChild(pNode);
                }
            }

            pNode = node.OwnerDocument.CreateElement(XML_CALCINFO);
            m_StruCalcInfo.SaveToXml(pNode);
            node.AppendChild(pNode);
        }

        /// <summary>
        /// Clears both lists but not m_StruCalcInfo, so if the section has no calculation element,
        /// the earlier calculation values stay. lTestDate is neither saved nor loaded here.
        /// </summary>
        public  void LoadXMLFromFile(XmlNode node)
        {
            this.m_ListBeltTestIndo.Clear();
            this.m_ListTableParam.Clear();
            for (int j = 0; j < node.ChildNodes.Count; j++)
            {
                LoadFromXML(node.ChildNodes[j], node.ChildNodes[j].Name, node.ChildNodes[j].InnerText);
            }
        }

        /// <summary>
        /// Each test point and table parameter element adds a new entry, while a calculation
        /// element overwrites the single shared StruCalcInfo. Unknown names are ignored.
        /// </summary>
        private void LoadFromXML(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case XML_BELTTESTINFO:
                    BeltTestInfo tTestInfo = new BeltTestInfo();
                    tTestInfo.LoadXMLFile(node);
                    m_ListBeltTestIndo.Add(tTestInfo);
                    break;

                case XML_TABLEPARAM:
                    TableParam tableParam = new TableParam();
                    tableParam.LoadFromXML(node);
                    m_ListTableParam.Add(tableParam);
                    break;
                case XML_CALCINFO:
                    m_StruCalcInfo.LoadFromXML(node);
                    break;
            }
        }
    }

    /// <summary>
    /// 测试点结构体
    /// </summary>
    public class BeltTestInfo
    {
        private const string XML_MEASUREVALUE = "fltMeasureValue";
        private const string XML_FORCEVALUE = "fltForceValue";
        private const string XML_TESTCALFLAGSVALUE = "nTestCalculateFalgs";

        public  float fltMeasureValue;
        public  float fltForceValue;
        public int m_nTestCalculateFalgs;

        public BeltTestInfo()
        {
            this.fltMeasureValue = 0.0f;
            this.fltForceValue = 0.0f;
            this.m_nTestCalculateFalgs = 1;
        }

        /// <summary>
        /// Numbers are written with the current culture's format, unlike the strain list, which
        /// uses the invariant culture.
        /// </summary>
        public void SaveToXml(XmlElement node)
        {
            XmlElement pNode = node.OwnerDocument.CreateElement(XML_MEASUREVALUE);
            pNode.InnerText = fltMeasureValue.ToString();
            node.AppendChild(pNode);

            pNode = node.OwnerDocument.CreateElement(XML_FORCEVALUE);
            pNode.InnerText = fltForceValue.ToString();
            node.AppendChild(pNode);

            pNode = node.OwnerDocument.CreateElement(XML_TESTCALFLAGSVALUE);
            pNode.InnerText = m_nTestCalculateFalgs.ToString();
            node.AppendChild(pNode);
        }

        /// <summary>
        /// Parses with the current culture to match SaveToXml. A missing element keeps the
        /// constructor default, and unparseable text gives 0.
        /// </summary>
        public void LoadXMLFile(XmlNode node)
        {
            XmlNode tmpNode = node.SelectSingleNode(XML_MEASUREVALUE);
            if (tmpNode != null)
            {
                float.TryParse(tmpNode.InnerText, out fltMeasureValue);
            }
            tmpNode = node.SelectSingleNode(XML_FORCEVALUE);
            if (tmpNode != null)
            {
                float.TryParse(tmpNode.InnerText, out fltForceValue);
            }
            tmpNode = node.SelectSingleNode(XML_TESTCALFLAGSVALUE);
            if (tmpNode != null)
            {
                int.TryParse(tmpNode.InnerText, out m_nTestCalculateFalgs);
            }
        }
    }


    // ** 捆带机通道图绑定表 **
    public class StruBindBeltChannelMapTable
    {
        public const string XML_ROOT_NAME = "struBindBeltChannelMapTable";

        private const string XML_TESTINGCHAN_MAP = "nTestingChanMap";    //HASH捆带机最末齿下表绑定位置（8*2 对应于通道图上平滑力2通道的位置）

        private const string XML_BAODAIINDEX = "m_nBaoDaiIndex";

        private const string XML_USEDFLAG = "bBindBeltUsedFlag";         //是否使用捆带机作为边标志（已修改）

        private const string XML_SignalInfo = "SignalInfo";
        private const string XML_SignalType = "SignalType";
        private const string XML_MachineID = "MachineID";
        private const string XML_MacChnID = "MacChnID";
        /// <summary>
        /// -1 is the initial state for both integers; ReInit returns them to it.
        /// </summary>
        public int m_bBindBeltUsedFlag;
        public int m_nBaoDaiIndex;
        public List<Signal> m_nTestingChanMap;
        

        public StruBindBeltChannelMapTable()
        {
            this.m_bBindBeltUsedFlag = -1;
            this.m_nBaoDaiIndex = -1;
            this.m_nTestingChanMap = new List<Signal>();
        }

        /// <summary>
        /// Sets each map slot to null but keeps the list length. A save after this therefore writes
        /// the same number of empty SignalInfo elements, which keeps slot positions intact.
        /// </summary>
        public void ReInit()
        {
            this.m_bBindBeltUsedFlag = -1;
            this.m_nBaoDaiIndex = -1;

            for (int i = 0; i < m_nTestingChanMap.Count; i++)
            {
                this.m_nTestingChanMap[i] = null;
            }
        }

        public void SaveToFile(string filePath, XmlElement xmlElement, string XML_ROOT = XML_ROOT_NAME)
        {
            XmlElement sNode = xmlElement.OwnerDocument.CreateElement(XML_ROOT);
            SaveToXml(sNode);
            xmlElement.AppendChild(sNode);
        }

        /// <summary>
        /// Each map slot becomes one SignalInfo element, and a null slot still writes an empty
        /// element. Because of this, the element order matches the list index on reload.
        /// </summary>
        private void SaveToXml(XmlElement node)
        {
            XmlElement newSignalElement;

            XmlElement pNode = node.OwnerDocument.CreateElement(XML_USEDFLAG);
            pNode.InnerText = m_bBindBeltUsedFlag.ToString();
            node.AppendChild(pNode);

            pNode = node.OwnerDocument.CreateElement(XML_BAODAIINDEX);
            pNode.InnerText = m_nBaoDaiIndex.ToString();
            node.AppendChild(pNode);

            pNode = node.OwnerDocument.CreateElement(XML_TESTINGCHAN_MAP);
            foreach (Signal item2 in m_nTestingChanMap)
            {
                newSignalElement = node.OwnerDocument.CreateElement(XML_SignalInfo);
                if (item2 != null)
                {
                    newSignalElement.AddChild(XML_SignalType, item2.GetSignalType());
                    newSignalElement.AddChild(XML_MachineID, item2.GetMachineID());
                    newSignalElement.AddChild(XML_MacChnID, item2.GetMacChnID());
                }
                pNode.AppendChild(newSignalElement);
            }
            node.AppendChild(pNode);
        }

        /// <summary>
        /// The used flag is parsed into a temporary and then assigned, so text that is present but
        /// invalid sets it to 0. The map is cleared only when its element exists; otherwise the
        /// current entries are kept.
        /// </summary>
        public void LoadFromXML(XmlNode node, List<Signal> findsignals, bool isAnalysis, Algorithm.ILookupSignal lookSignal = null)
        {
            int nTemp = 0;

            XmlNode tNode = node.SelectSingleNode(XML_USEDFLAG);
            if (tNode != null)
            {
                int.TryParse(tNode.InnerText, out nTemp);
                m_bBindBeltUsedFlag = nTemp;
            }

            tNode = node.SelectSingleNode(XML_BAODAIINDEX);
            if (tNode != null)
            {
                int.TryParse(tNode.InnerText, out m_nBaoDaiIndex);
            }

            tNode = node.SelectSingleNode(XML_TESTINGCHAN_MAP);
            if (tNode != null)
            {
                m_nTestingChanMap.Clear();
                XmlNodeList sList = tNode.SelectNodes(XML_SignalInfo);
                if (sList != null && sList.Count > 0)
                {
                    for (int i = 0; i < sList.Count; i++)
                    {
                        XmlNode xmlNode = sList[i];
                        int macID = 0;
                        int macChanID = 0;
                        int bindType = 0;
                        xmlNode.GetValue(XML_SignalType, ref bindType);
                        xmlNode.GetValue(XML_MachineID, ref macID);
                        xmlNode.GetValue(XML_MacChnID, ref macChanID);
                        Signal signalnode = null;
                        // Searches the whole list without stopping, so if several signals match
                        // the same type, machine ID and channel ID, the last one in findsignals
                        // wins. If none match, a null is added so later entries keep their
                        // positions.
                        foreach (var item in findsignals)
                        {
                            if (item.GetSignalType() == bindType && item.GetMachineID() == macID && item.GetMacChnID() == macChanID)
                            {
                                signalnode = item;
                            }
                        }
                        m_nTestingChanMap.Add(signalnode);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 计算用到的信息（标定到试验）
    /// </summary>
    public class StruCalcInfo
    {
        private const string XML_FORCEAVE = "fltForceAVE";
        private const string XML_STRAINAVE = "fltStrainAVE";
        private const string XML_Q3 = "fltQ3";
        private const string XML_EL = "fltEL";
        private const string XML_EH = "fltEH";
        public float fltForceAVE;
        public float fltStrainAVE;  // 均值应变
        public float fltQ3;
        public float fltEL;
        public float fltEH;

        /// <summary>
        /// Uses InitValue, so a new instance and a reset one both hold all zeros.
        /// </summary>
        public StruCalcInfo()
        {
            InitValue();
        }

        public void InitValue()
        {
            this.fltForceAVE = 0;
            this.fltStrainAVE = 0;
            this.fltQ3 = 0;
            this.fltEL = 0;
            this.fltEH = 0;
        }

        /// <summary>
        /// All five values are written with the current culture's number format and read back the
        /// same way by LoadFromXML.
        /// </summary>
        public void SaveToXml(XmlElement node)
        {
            XmlElement pNode = node.OwnerDocument.CreateElement(XML_FORCEAVE);
            pNode.InnerText = fltForceAVE.ToString();
            node.AppendChild(pNode);

            pNode = node.OwnerDocument.CreateElement(XML_STRAINAVE);
            pNode.InnerText = fltStrainAVE.ToString();
            node.AppendChild(pNode);

            pNode = node.OwnerDocument.CreateElement(XML_Q3);
            pNode.InnerText = fltQ3.ToString();
            node.AppendChild(pNode);

            pNode = node.OwnerDocument.CreateElement(XML_EL);
            pNode.InnerText = fltEL.ToString();
            node.AppendChild(pNode);

            pNode = node.OwnerDocument.CreateElement(XML_EH);
            pNode.InnerText = fltEH.ToString();
            node.AppendChild(pNode);
        }

        /// <summary>
        /// Each value keeps its previous content when its element is missing and becomes 0 when the
        /// text cannot be parsed.
        /// </summary>
        public void LoadFromXML(XmlNode node)
        {
            XmlNode tNode = node.SelectSingleNode(XML_FORCEAVE);
            if (tNode != null)
            {
                float.TryParse(tNode.InnerText, out fltForceAVE);
            }
            tNode =node.SelectSingleNode(XML_STRAINAVE);
            if (tNode != null)
            {
                float.TryParse(tNode.InnerText, out fltStrainAVE);
            }
            tNode =node.SelectSingleNode(XML_Q3);
            if (tNode != null)
            {
                float.TryParse(tNode.InnerText, out fltQ3);
            }
            tNode = node.SelectSingleNode(XML_EL);
            if (tNode != null)
            {
                float.TryParse(tNode.InnerText, out fltEL);
            }
            tNode =node.SelectSingleNode(XML_EH);
            if (tNode != null)
            {
                float.TryParse(tNode.InnerText, out fltEH);
            }
        }
    }
}
